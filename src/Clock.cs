/*
 * Drives an analog clock's hour and minute hands, either from the system time on each process call
 * or by dragging the minute hand. A touch that begins on the minute hand starts a drag. Moving and
 * ending the touch keep turning the screen position into a minute until release. Hand angles are
 * offsets from the rotations captured in init, so init must run first.
 */
using UnityEngine;

public class Clock : MonoBehaviour 
{
	public bool myShowCurrTime;
	public bool myIsEnableTouch;

	private StageManager myStageManager;
	private GameObject myHourGameObject;
	private GameObject myMinGameObject;
	private Vector3 myStartHourRot;
	private Vector3 myStartMinRot;
	private bool myIsMoving;
	
	private int myHour;
	private int myMinute;	
	
	public void init(StageManager stageManager)
	{
		myStageManager = stageManager;
		myHourGameObject = transform.FindChild("s01-clock-a01c").gameObject;
		myMinGameObject = transform.FindChild("s01-clock-a01b").gameObject;
		
		myStartHourRot = myHourGameObject.transform.localEulerAngles;
		myStartMinRot = myMinGameObject.transform.localEulerAngles;
	}
	
	public void process()
	{
		if(myShowCurrTime)
		{
			setTime(System.DateTime.Now.Hour, System.DateTime.Now.Minute);
		}
	}
	
	public void setTime(int hour, int minute)
	{
		// Hours are kept in 0..11, and the hour hand also moves with the minutes. For example,
		// 3:30 gives 3/12*360 + 30/60*30 = 105 degrees.
		myHour = hour % 12;
		myMinute = minute;
		myHourGameObject.transform.localEulerAngles = myStartHourRot - new Vector3(0, myHour/12f * 360 + myMinute/60f * 30, 0);
		myMinGameObject.transform.localEulerAngles = myStartMinRot - new Vector3(0, myMinute/60f * 360, 0);
	}
	
	public bool onTouchBegin(Vector3 touchPoint)
	{
		GameObject obj = myStageManager.getTouchItem(touchPoint);
		if(obj == null) return false;
		if(myStageManager.hasTouchObject(obj, myMinGameObject, false))
		{
			myIsMoving = true;
			changeTime(touchPoint);
			return true;
		}
		return false;
	}
	
	public bool onTouchMoving(Vector3 touchPoint)
	{
		if(myIsMoving)
		{
			changeTime(touchPoint);
			return true;
		}
		return false;
	}
	
	public bool onTouchEnd(Vector3 touchPoint)
	{
		if(myIsMoving)
		{
			changeTime(touchPoint);
			myIsMoving = false;
			return true;
		}
		return false;
	}
		
	public void changeTime(Vector3 touchPoint)
	{
        Vector3 centerPos = Camera.main.WorldToScreenPoint(myMinGameObject.transform.position);
        Vector3 targetDir = new Vector3(touchPoint.x - centerPos.x, touchPoint.y - centerPos.y, 0f);
        
        float angle = Mathf.Atan2(targetDir.y, targetDir.x) * Mathf.Rad2Deg;
		if(angle < 0) angle += 360;
		// Atan2 gives a counterclockwise angle from the right; this turns it into a clockwise
		// minute with 0 at the top. Angle 90 (up) gives 60 - (15 - 15) = 60, and mod 60 that is 0.
		// Angle 0 (right) gives 60 + 15 = 75, which becomes 15.
		int newMin = ((int)(60  - ((angle*60 / 360) - 15))) % 60;
		int newHour = myHour;
		// Dragging across the top changes the hour: going from above 45 to below 15 moves it
		// forward, and the reverse moves it back, wrapping between 11 and 0.
		if(myMinute > 45 && newMin < 15)
		{
			newHour++;
			if(newHour > 11) newHour = 0;
		}
		else if(newMin > 45 && myMinute < 15)
		{
			newHour--;
			if(newHour < 0) newHour = 11;
		}
		
		setTime(newHour, newMin);
	}
	
	public int getHour()
	{
		return myHour;
	}
	
	public int getMinute()
	{
		return myMinute;
	}
	
	public int compareTimeInMin(int hour, int minute)
	{
		// Signed difference in minutes from the given time, with its hour taken mod 12. A result
		// of 0 means both times show the same hand positions.
		return (myHour*60 + myMinute) - ((hour%12)*60 + minute);
	}
		
}
