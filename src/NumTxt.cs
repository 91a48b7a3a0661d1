/*
 * Draws a string as a row of cloned character objects. Start collects the template children n00,
 * n01 and so on under NumberTxt, hides that container and draws myText. setText destroys the
 * current clones and draws again, while setAlignType only moves the existing clones. Each
 * character maps to a template by its distance from myStartChar, and the clones are laid out along
 * the local z axis.
 */
using UnityEngine;
using System.Collections.Generic;

public class NumTxt : MonoBehaviour {

	const int ALIGN_LEFT = 0;
	const int ALIGN_CENTER = 1;
	const int ALIGN_RIGHT = 2;
	
	/// <summary>
	/// The templates must exist as n00 up to n(myTotalTxt - 1); with myStartChar "0", the character
	/// '7' maps to n07.
	/// </summary>
	public int myTotalTxt;
	public float myTxtWidth;
	public string myStartChar;
	public string myText;

	public int myAlignType;
	
	bool myInitFlag;
	
	List<GameObject> myRefNumObjectList = new List<GameObject>();
	List<GameObject> myNumObjectList = new List<GameObject>();

	// Use this for initialization
	void Start () {
		myInitFlag = true;
		
		for (int i = 0; i < myTotalTxt; i++) {
			myRefNumObjectList.Add(gameObject.transform.FindChild("NumberTxt").FindChild("n" + i.ToString("D2")).gameObject);			
		}
		
		// Hiding the container hides only the templates; the clones are parented to this object,
		// so they stay visible.
		gameObject.transform.FindChild("NumberTxt").gameObject.SetActive(false);
		
		drawNumText();
	}
	
	public void setText(string text) {
		myText = text;

		for (int i = myNumObjectList.Count - 1; i >= 0; i--) {
			DestroyObject(myNumObjectList[i]);	
		}
		
		myNumObjectList.Clear();
		
		// Before Start has run, the new text is only stored, and Start draws it later.
		if (myInitFlag) {
			drawNumText();		
		}
	}
	
	public void setAlignType(int type) {
		// Any value other than 0, 1 or 2 falls back to centre alignment.
		if (type != ALIGN_LEFT && type != ALIGN_CENTER && type != ALIGN_RIGHT) {
			myAlignType = ALIGN_CENTER;
		} else {
			myAlignType = type;
		}
		
		arrangeAlignment();	
	}

	void drawNumText() {
		for (int i = 0; i < myText.Length; i++) {
			int refIndex = (myText[i] - myStartChar[0]);
			
			// Drawing stops at the first character outside the template range. Clones made for
			// earlier characters stay and are aligned.
			if (refIndex < 0 || refIndex >= myTotalTxt) {
				break;
			}

			GameObject obj = (GameObject)Instantiate(myRefNumObjectList[refIndex]);
			obj.transform.parent = gameObject.transform;
			obj.transform.rotation = myRefNumObjectList[refIndex].transform.rotation;
			obj.transform.localScale = myRefNumObjectList[refIndex].transform.localScale;

			myNumObjectList.Add(obj);
		}
		
		arrangeAlignment();	
	}
	
	void arrangeAlignment() {
		for (int i = 0; i < myNumObjectList.Count; i++) {
			switch (myAlignType) {
				case ALIGN_LEFT:
					// Left alignment starts half a width in, so with a width of 10 the centres are
					// 5, 15 and 25.
					myNumObjectList[i].transform.localPosition = new Vector3(0, 0, (i * myTxtWidth) + myTxtWidth / 2);
					break;
				case ALIGN_CENTER:
					// Centre alignment uses integer division. With a width of 10, a text of length
					// 3 gives -10, 0, 10; length 4 gives -20, -10, 0, 10, which the shift below
					// moves to -15, -5, 5, 15. Positions are based on myText.Length, not on the
					// number of clones drawn.
					myNumObjectList[i].transform.localPosition = new Vector3(0, 0, (i - myText.Length / 2) * myTxtWidth);
					if (myText.Length % 2 == 0) {
						myNumObjectList[i].transform.localPosition += new Vector3(0, 0, myTxtWidth / 2);
					}
					break;
				case ALIGN_RIGHT:
					// Right alignment puts the last character at -myTxtWidth / 2, and each earlier
					// character one width further into the negative.
					myNumObjectList[i].transform.localPosition = new Vector3(0, 0, -((myText.Length - i - 1) * myTxtWidth + myTxtWidth / 2));
					break;
			}
		}	
	}	
}
