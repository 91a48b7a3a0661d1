/*
 * Keeps the stage manager after base setup, and its per-frame process does nothing.
 */
using UnityEngine;

public class ItemCameraUI : BaseUI
{
	StageManager myStageManager;
	public Texture2D myBG;
	
	public void init(StageManager stageManager)
	{
		base.init();
		myStageManager = stageManager;
	}
	
	public void process()
	{
	}
}
