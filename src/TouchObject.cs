using UnityEngine;

public class TouchObject : MonoBehaviour
{
	/// <summary>
	/// A camera target taken from a touched object.
	/// </summary>
	public GameObject myTargetCameraObj; //if this object touch, camara will move to this
}
