/*
 * Wraps a Java ad class in static calls. addwingItjavaclass must run first, because every other
 * method uses the shared handle it creates and fails while it is null.
 */
using UnityEngine;

public class WingItAndroidSDK : MonoBehaviour
{
	public static AndroidJavaClass wingItJavaClass;

	public static void addwingItjavaclass()
	{
		wingItJavaClass = new AndroidJavaClass ("com.jalnotia.wingit.WingItSDK");
	}
    
    /// <summary>
    /// Only the exact, case-sensitive string "top" selects Top. Any other value, null included,
    /// selects Bottom.
    /// </summary>
    public static void gravity(string gy)
    {
        if(gy == "top")
        {  
            wingItJavaClass.CallStatic("Top");
        }
        else
        {
           wingItJavaClass.CallStatic("Bottom");
        }
    }

	public static void wingItInit(string wingItId)
	{
		wingItJavaClass.CallStatic("setupWingItAds", wingItId);
	}

	public static void showwingIt(bool show)
	{           
        if (show)
        {
            wingItJavaClass.CallStatic("ShowWingItAds");
        }
        else
        {
			// Hiding goes through the generic hideAds Java method.
			wingItJavaClass.CallStatic("hideAds");
        }
     }
}
