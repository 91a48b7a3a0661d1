/*
 * Wraps a Java ad class in static calls. addIMobilejavaclass must run first to create the shared
 * handle, which every other method uses. IMobileInit must receive three IDs.
 */
using UnityEngine;

public class ImobileAndroidSDK : MonoBehaviour
{

	public static AndroidJavaClass IMobileJavaClass;

	public static void addIMobilejavaclass()
	{
     
		IMobileJavaClass = new AndroidJavaClass ("com.jalnotia.imobile.IMobileSDK");
        
	}
    
    /// <summary>
    /// Only the exact, case-sensitive string "top" selects Top. Any other value, null included,
    /// selects Bottom.
    /// </summary>
    public static void gravity(string gy)
    {
        if(gy == "top")
        {  
            IMobileJavaClass.CallStatic("Top");
        }
        else
        {
           IMobileJavaClass.CallStatic("Bottom");
        }
    }


	public static void IMobileInit(string IMobilepublisherID,string IMobilemediaID,string IMobilespotID)
	{
    	
		// The three IDs are passed to the Java setup method as they are and in this order.
		IMobileJavaClass.CallStatic("setupIMobileAds", IMobilepublisherID,IMobilemediaID,IMobilespotID);
	}



	public static void showIMobile(bool show)
	{           
         if(show){
         IMobileJavaClass.CallStatic("ShowIMobileAds");
         }
         else
	     {
          // Hiding goes through a generic hideAds call rather than one named for this ad type.
          IMobileJavaClass.CallStatic("hideAds");
         }
     }
}
