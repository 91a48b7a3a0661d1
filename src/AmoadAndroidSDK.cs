/*
 * Wraps a Java ad class in static calls. addamoadjavaclass must run first, because every other
 * method uses the shared handle it creates and fails while it is null.
 */
using UnityEngine;

public class AmoadAndroidSDK : MonoBehaviour
{
	public static AndroidJavaClass amoadJavaClass;

	public static void addamoadjavaclass()
	{
		amoadJavaClass = new AndroidJavaClass ("com.jalnotia.amoad.AmoadSDK");	
	}
    
    /// <summary>
    /// Only the exact, case-sensitive string "top" selects Top. Any other value, null included,
    /// selects Bottom.
    /// </summary>
    public static void gravity(string gy)
    {
        if(gy == "top")
        {  
            amoadJavaClass.CallStatic("Top");
        }
        else
        {
           amoadJavaClass.CallStatic("Bottom");
        }
    }

    public static void amoadInit(string amoadID)
	{    	
		amoadJavaClass.CallStatic("setupAmoadAds", amoadID);
	}



	public static void showAmoad(bool show)
	{           
        if (show)
        {
            amoadJavaClass.CallStatic("ShowAmoadAds");
        }
        else
        {
			amoadJavaClass.CallStatic("hideAds");
        }
     }
}
