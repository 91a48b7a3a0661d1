/*
 * Shows HH:MM:SS text in one of three modes: a fixed time set by setTime, the live system time, or
 * a countdown reduced by frame time. process updates the time, plays a tick only while the stage
 * status is GAME_STATUS_START, and then rewrites the text. init calls process once so the text is
 * filled straight away.
 */
using UnityEngine;

public class DigitalClock : MonoBehaviour 
{
	public const int TYPE_STILL = 0;
	public const int TYPE_NORMAL_CLOCK = 1;
	public const int TYPE_COUNT_DOWN = 2;
	
	private GameObject myClockObject;
	private TextMesh myClockText;
	
	private int myType;
	private float myTimeRemain;
	private int myHour;
	private int myMin;
	private int mySec;

	/// <summary>
	/// A tick fires only when the stored second is larger than the new one, which happens when
	/// seconds wrap from 59 to 0. The starting value of -1 never triggers a tick.
	/// </summary>
	private int myLastSec = -1;
	private float myLastTimeRemain = -1;
	
	public void init(int type)
	{
		
		myClockObject = transform.gameObject;
		myClockText = myClockObject.transform.FindChild("TimeText").GetComponent<TextMesh>();
		
		myType = type;	
		process();
	}
	
	public void process()
	{
		if(myType == TYPE_NORMAL_CLOCK)
		{
			myHour = System.DateTime.Now.Hour;
			myMin = System.DateTime.Now.Minute;
			mySec = System.DateTime.Now.Second;
			
			//1초가 넘어가면 헛 된 소리 내지 않는것.
			if(myLastSec > mySec && StageManager.getInstance().getStatus() == StageManager.GAME_STATUS_START)
			{
				AudioManager.playEff(GlobalRes.EFF_CLOCK_TICK);
			}
			myLastSec = mySec;
		}
		else if(myType == TYPE_COUNT_DOWN)
		{
			myTimeRemain -= Time.deltaTime;
			if(myTimeRemain < 0) myTimeRemain = 0;
			
			//1초가 넘어가면 소리 울리는것.
			if((int)myLastTimeRemain > (int)myTimeRemain && StageManager.getInstance().getStatus() == StageManager.GAME_STATUS_START)
			{
				AudioManager.playEff(GlobalRes.EFF_CLOCK_TICK);
			}
			myLastTimeRemain = myTimeRemain;
		}
		
		updateTimeText();
	}
	
	public void updateTimeText()
	{
		if(myType == TYPE_NORMAL_CLOCK || myType == TYPE_STILL)
		{
			myClockText.text = myHour.ToString("D2") + ":" + myMin.ToString("D2") + ":" + mySec.ToString("D2");
		}
		else
		{
			// The countdown is split from whole seconds. For example, 3725 becomes 01:02:05.
			myClockText.text = ((int)myTimeRemain / 60 / 60).ToString("D2") + ":" + ((int)myTimeRemain / 60 % 60).ToString("D2") + ":" + ((int)myTimeRemain % 60).ToString("D2");
		}
	}
	
	public void setTimeRemain(int second)
	{
		myTimeRemain = second;
		// Syncing the last value stops an extra tick on the next frame after a reset.
		myLastTimeRemain = myTimeRemain;
		updateTimeText();
	}
	
	public float getTimeRemain()
	{
		return myTimeRemain;
	}
	
	public void setTime(int hour, int min, int sec)
	{
		myHour = hour;
		myMin = min;
		mySec = sec;
		// Syncing the last second here prevents a wrap tick on the next frame after setting the
		// time.
		myLastSec = mySec;
	}
}
