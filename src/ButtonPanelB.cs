/*
 * Finds three child buttons named Button01 to Button03 and paints all of them with one material
 * from the list set in the inspector.
 */
using UnityEngine;
using System.Collections.Generic;

public class ButtonPanelB : MonoBehaviour
{
	private GameObject myPanelObject;
	private List<GameObject> myButtonObjectList = new List<GameObject>();
	
	public List<Material> myMaterialList = new List<Material>();
	
	public void init()
	{
		myPanelObject = transform.gameObject;
		for(int i=0; i < 3; i++)
		{
			myButtonObjectList.Add(myPanelObject.transform.FindChild("Button" + (i+1).ToString("D2")).transform.gameObject);
		}
	}
	
	public void setButtonOn(int buttonIndex)
	{
		for(int i=0; i < 3; i++)
		{
			// buttonIndex picks a material, not a button, so it must be below myMaterialList's
			// count.
			myButtonObjectList[i].renderer.material = myMaterialList[buttonIndex];
		}
	}
}
