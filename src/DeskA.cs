/*
 * Slides a desk's left and right drawers open and shut, based on the active state of
 * zoom-controller children polled on each process call. A drawer opens when both the desk's main
 * zoom controller and that closed drawer's own zoom controller are inactive, and it becomes
 * current. When the current drawer's zoom controller is active again, every open drawer slides
 * back. MoveController callbacks finish each move by toggling the drawer's inner touch controller.
 * Resetting myCurrDrawer to -1 lets the next drawer open.
 */
using UnityEngine;

public class DeskA : MonoBehaviour 
{	
	private static int TOTAL_DRAWER=2;
	private readonly string[] POS_STRING   = {"Left", "Right"};
	
	private GameObject[] myDrawerList = new GameObject[TOTAL_DRAWER];
	private GameObject[] myDrawerZoomControllerList = new GameObject[TOTAL_DRAWER];
	private GameObject[] myDrawerTouchControllerList = new GameObject[TOTAL_DRAWER];
	private bool[] myIsCloseDrawerList = new bool[TOTAL_DRAWER];
	/// <summary>
	/// -1 means no drawer is current, which is required before any drawer can open.
	/// </summary>
	private int myCurrDrawer = -1;
	private GameObject myDeskMainZoomController;
	
	private bool myIsMovingDrawer;
	
	public void init()
	{
		myDeskMainZoomController = transform.FindChild("ZoomController").gameObject;
		for(int i = 0; i < TOTAL_DRAWER; i++)
		{
			myIsCloseDrawerList[i] = true;
			myDrawerList[i] = gameObject.transform.FindChild("s02-desk-a01").transform.FindChild("Drawer" + POS_STRING[i]).gameObject;
			myDrawerZoomControllerList[i] = myDrawerList[i].transform.FindChild("ZoomController" + POS_STRING[i]).gameObject;
			myDrawerTouchControllerList[i] = myDrawerList[i].transform.FindChild("Inside").FindChild("TouchController").gameObject;
		}
	}

	public void process()
	{
		if(myCurrDrawer == -1 && !myDeskMainZoomController.activeSelf)
		{
			for(int i = 0; i < TOTAL_DRAWER; i++)
			{
				if(myDrawerZoomControllerList[i].activeSelf == false && myIsCloseDrawerList[i])
				{
					myIsCloseDrawerList[i] = false;
					myIsMovingDrawer = true;
					myCurrDrawer = i;
					
					// Target x is -0.7 for index 0 and 0.7 for index 1. Opening raises y to 2.4,
					// and closing returns it to 0.85.
					MoveController.moveTo(
						myDrawerList[i],
						new Vector3(-0.7f + 1.4f * i, 2.4f, -0.35f),
						CameraControl.ZOOM_TIME, true, this, "openDrawerDone");
					AudioManager.playEff(GlobalRes.EFF_WOOD_BLOCK_MOVE);
				}
				
			}
		}
		if(myCurrDrawer != -1 && myDrawerZoomControllerList[myCurrDrawer].activeSelf == true && !myIsCloseDrawerList[myCurrDrawer])
		{
			for(int i = 0; i < TOTAL_DRAWER; i++)
			{
				if(!myIsCloseDrawerList[i])
				{
					myIsCloseDrawerList[i] = true;
					myIsMovingDrawer = true;
					
					MoveController.moveTo(
						myDrawerList[i],
						new Vector3(-0.7f + 1.4f * i, 0.85f, -0.35f),
						CameraControl.ZOOM_TIME, true, this, "closeDrawerDone");
					AudioManager.playEff(GlobalRes.EFF_WOOD_BLOCK_MOVE);
				}
			}
		}
	}
	
	private void openDrawerDone()
	{
		myIsMovingDrawer = false;
		// The inside touch controller stays off while the drawer is open and is turned back on in
		// closeDrawerDone.
		myDrawerTouchControllerList[myCurrDrawer].SetActive(false);
	}
	
	private void closeDrawerDone()
	{
		myIsMovingDrawer = false;
		myDrawerTouchControllerList[myCurrDrawer].SetActive(true);
		// Clearing the current drawer lets the opening check in process run again.
		myCurrDrawer = -1;
	}
}
