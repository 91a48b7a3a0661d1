/*
 * Base menu with an enable flag and an empty, overridable Draw.
 */
using UnityEngine;

public class UIMenu : MonoBehaviour
{
	protected bool myIsEnable=false;

	void Start()
	{

	}

	public virtual void Draw()
	{

	}

	public void SetIsEnable(bool enable)
	{
		myIsEnable=enable;
	}

	public bool getisEnable()
	{
		return myIsEnable;
	}
}
