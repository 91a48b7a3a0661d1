/*
 * Opens and closes three numbered drawers with its own per-frame lerp, polling zoom-controller
 * children on each process call. While the main zoom controller is inactive, a closed drawer whose
 * zoom controller is inactive starts sliding to z = 0.5 and becomes current. When that drawer's
 * zoom controller turns active, it slides back. myTimer counts up to CameraControl.ZOOM_TIME when
 * opening and back down to 0 when closing, so both directions lerp between the same two stored
 * positions.
 */
using UnityEngine;

public class Drawer : MonoBehaviour 
{
	private static int TOTAL_DRAWER=3;
	
	private GameObject[] myDrawerList = new GameObject[TOTAL_DRAWER];
	private GameObject[] myDrawerZoomControllerList = new GameObject[TOTAL_DRAWER];
	private GameObject[] myDrawerTouchControllerList = new GameObject[TOTAL_DRAWER];
	private bool[] myIsCloseDrawerList = new bool[TOTAL_DRAWER];
	
	private bool myIsMovingDrawer;
	private float myTimer;
	
	private Vector3 myStartPos = Vector3.zero;
	private Vector3 myEndPos = Vector3.zero;
	
	/// <summary>
	/// -1 means no drawer is current, which is required before another drawer can open.
	/// </summary>
	private int myCurrDrawer = -1;
	
	private GameObject myDrawerMainZoomController;
	
	public void init()
	{
		myDrawerMainZoomController = transform.FindChild("ZoomController").gameObject;
		
		for(int i = 0; i < TOTAL_DRAWER; i++)
		{
			myIsCloseDrawerList[i] = true;
			myDrawerList[i] = gameObject.transform.FindChild("Drawer" + (i+1)).gameObject;
			myDrawerZoomControllerList[i] = myDrawerList[i].transform.FindChild("ZoomController" + (i+1)).gameObject;
			myDrawerTouchControllerList[i] = myDrawerList[i].transform.FindChild("Inside").FindChild("TouchController").gameObject;
		}
	}

	public void process()
	{
		if(myCurrDrawer == -1 && !myDrawerMainZoomController.activeSelf)
		{
			for(int i = 0; i < TOTAL_DRAWER; i++)
			{
				if(myDrawerZoomControllerList[i].activeSelf == false && myIsCloseDrawerList[i])
				{
					myIsCloseDrawerList[i] = false;
					myIsMovingDrawer = true;
					myCurrDrawer = i;
					
					// The start point is the closed position and is kept for closing, so only one
					// drawer's path is stored at a time.
					myStartPos = myDrawerList[i].transform.localPosition;
					myEndPos = new Vector3(myDrawerList[i].transform.localPosition.x, myDrawerList[i].transform.localPosition.y, 0.5f);
					AudioManager.playEff(GlobalRes.EFF_WOOD_BLOCK_MOVE);
				}
			}
		}
		if(myCurrDrawer != -1 && myDrawerZoomControllerList[myCurrDrawer].activeSelf == true && !myIsCloseDrawerList[myCurrDrawer])
		{
			myIsCloseDrawerList[myCurrDrawer] = true;
			myIsMovingDrawer = true;
			// The inside touch controller comes back when closing starts. When opening, it is
			// turned off only once the slide ends.
			myDrawerTouchControllerList[myCurrDrawer].SetActive(true);
			AudioManager.playEff(GlobalRes.EFF_WOOD_BLOCK_MOVE);
		}
		
		if(myIsMovingDrawer)
		{
			if(myIsCloseDrawerList[myCurrDrawer])
			{
				myTimer -= Time.deltaTime;
				
				if(myTimer <= 0)
				{
					myTimer = 0;
					myIsMovingDrawer = false;
				}
				
				// Closing runs the same lerp with the timer counting down. Halfway through
				// ZOOM_TIME, the drawer sits midway between the two positions.
				myDrawerList[myCurrDrawer].transform.localPosition = Vector3.Lerp(myStartPos, myEndPos, myTimer / CameraControl.ZOOM_TIME);
				
				// The timer is exactly 0 only after the clamp above. Then the drawer is released
				// so another can open.
				if(myTimer == 0)
				{
					myCurrDrawer = -1;
				}
			}
			else
			{
				myTimer += Time.deltaTime;
				
				if(myTimer >= CameraControl.ZOOM_TIME)
				{
					myTimer = CameraControl.ZOOM_TIME;
					myIsMovingDrawer = false;
				}
				
				myDrawerList[myCurrDrawer].transform.localPosition = Vector3.Lerp(myStartPos, myEndPos, myTimer / CameraControl.ZOOM_TIME);
				
				// Equality holds only after the clamp, so this runs once when opening completes.
				if(myTimer == CameraControl.ZOOM_TIME)
				{
					myDrawerTouchControllerList[myCurrDrawer].SetActive(false);
				}
			}
		}
	}
}
