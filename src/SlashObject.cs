/*
 * Marks a slashable piece; SlashTrigger sends SlashEvent to the parent object, which Start sets as
 * the target.
 */
using UnityEngine;

public class SlashObject : MonoBehaviour  {
	
	public bool myIsBlockSlash = false;
	public GameObject myTargetObject;
	
	protected bool myIsSlashed = false;
	
	private void Start() {
		myTargetObject = transform.parent.gameObject;
	}
	
	public virtual void SlashTrigger() {
		if(myTargetObject != null) {
			myTargetObject.SendMessage("SlashEvent", SendMessageOptions.DontRequireReceiver);
		}
	}
}
