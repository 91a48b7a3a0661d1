/*
 * Wraps a Java ad class in static calls. addSmartMadjavaclass must run first to create the shared
 * handle, and every other method needs it. Besides the banner setup and show calls, there is a
 * page-style call that takes its IDs directly.
 */
using UnityEngine;

public class SmartMadAndroidSDK : MonoBehaviour
{
	public static AndroidJavaClass SmartMadJavaClass;

	public static void addSmartMadjavaclass()
	{
		SmartMadJavaClass = new AndroidJavaClass ("com.jalnotia.smartmad.Smart_Mad");
	}
    
    /// <summary>
    /// Only the exact, case-sensitive string "top" selects Top. Any other value, null included,
    /// selects Bottom.
    /// </summary>
    public static void gravity(string gy)
    {
        if(gy == "top")
        {  
            SmartMadJavaClass.CallStatic("Top");
        }
        else
        {
           SmartMadJavaClass.CallStatic("Bottom");
        }
    }

	public static void SmartMadInit(string SM_APP_ID,string AdSpaceId)
	{
		SmartMadJavaClass.CallStatic("setupSmartMadAds", SM_APP_ID,AdSpaceId);
	}


	public static void ShowSmartMadPage( string SM_APP_ID,string AdSpaceId)
	{
		// Passes the app and ad space IDs again on every call instead of relying on the values
		// given to the setup method.
		SmartMadJavaClass.CallStatic("showSmartMadpageAds", SM_APP_ID,AdSpaceId);
	}



	public static void showSmartMad(bool show)
	{           
        if (show)
        {
            SmartMadJavaClass.CallStatic("ShowSmartMadAds");
        }
        else
        {
			// Hiding uses the generic hideAds Java method.
			SmartMadJavaClass.CallStatic("hideAds");
        }
     }
}
