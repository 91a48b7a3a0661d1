/*
 * Shows one colored panel button that can be switched on or off, with or without its press
 * animation, and swaps its material through StageManager to match its state. init must run first
 * to set the color and find the skinned mesh. The on/off flag stops repeated calls from replaying
 * animations and sounds.
 */
using UnityEngine;

public class ButtonPanelA : MonoBehaviour 
{
	public const int BTN_COLOR_RED	 = 0;
	public const int BTN_COLOR_BLUE	 = 1;
	public const int BTN_COLOR_GREEN = 2;
	
	private readonly string ANIME_ON        = GlobalRes.ANIME_BUTTON_ON;
	private readonly string ANIME_ON_IDLE   = "s01-button-a01-on-idle";
	private readonly string ANIME_OFF       = GlobalRes.ANIME_BUTTON_OFF;
	private readonly string ANIME_OFF_IDLE  = "s01-button-a01-off-idle";
	
	/// <summary>
	/// Stays -1 until init sets a real color.
	/// </summary>
	private int myColor=-1;
	private bool myIsSwitchedOn;
	
	private GameObject myPanelObject;
	private SkinnedMeshRenderer myPanelSkinnedMeshRenderer;

	public void init(int color)
	{
		myColor = color;
	
		myPanelObject = transform.gameObject;
		
		myPanelSkinnedMeshRenderer 
			= myPanelObject.transform.FindChild("s01-button-a01").GetComponent<SkinnedMeshRenderer>();
			myIsSwitchedOn = false;
		setButtonColor();
	}
	
	public void switchOn(bool hasAnimation)
	{
		//이상한 순서 방지.
		if(myIsSwitchedOn) return;
		
		myIsSwitchedOn = true;
		if(hasAnimation)
		{
			myPanelObject.animation.Play(ANIME_ON);
			AudioManager.playEff(GlobalRes.EFF_BUTTON_LARGE);
			// With animation, the lit material is applied 0.3 seconds later through a delayed call
			// by method name. Switching off swaps the material at once.
			Util.delayCallback(this.gameObject, "setButtonColor", 0.3f);
		}
		else
		{
			myPanelObject.animation.Play(ANIME_ON_IDLE);
			setButtonColor();
		}
	}
	
	public void switchOff(bool hasAnimation)
	{
		//이상한 순서 방지.
		if(!myIsSwitchedOn) return;
		
		myIsSwitchedOn = false;
		if(hasAnimation)
		{
			myPanelObject.animation.Play(ANIME_OFF);
			AudioManager.playEff(GlobalRes.EFF_BUTTON_LARGE);
		}
		else myPanelObject.animation.Play(ANIME_OFF_IDLE);
		setButtonColor();
	}
	
	private void setButtonColor()
	{
		if(myIsSwitchedOn)
		{
			// Each color owns two adjacent material indexes, even for off and odd for on. For
			// example, BTN_COLOR_GREEN (2) uses 4 when off and 5 when on.
			StageManager.getInstance().setMeshRenderer(myPanelSkinnedMeshRenderer, myColor * 2 + 1);
		}
		else 
		{
			StageManager.getInstance().setMeshRenderer(myPanelSkinnedMeshRenderer, myColor * 2);
		}
	}
}
