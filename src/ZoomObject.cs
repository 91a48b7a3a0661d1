/*
 * Holds a zoom camera target; otherEvent zooms the stage camera to it over 0.5 seconds when one is
 * set.
 */
using UnityEngine;

public class ZoomObject : MonoBehaviour
{
	public GameObject myZoomCamObj;
	public GameObject myParentGameObject;
	public int myDepth = 1;

	private void otherEvent()
	{
		if (myZoomCamObj != null)
		{
			StageManager.getInstance().myCameraControl.zoomToObject(myZoomCamObj, gameObject, 0.5F);
		}
	}
}
