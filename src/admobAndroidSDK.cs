/*
 * Wraps a Java ad class in static calls for a plain banner and a mediation variant.
 * addadmobjavaclass must run first, since every other method needs the shared handle. The variants
 * have separate setup and show calls but share one hide call.
 */
using UnityEngine;

public class admobAndroidSDK : MonoBehaviour
{
	public static AndroidJavaClass adMobJavaClass;

	public static void addadmobjavaclass()
	{
     
		adMobJavaClass = new AndroidJavaClass ("com.jalnotia.admob.MainAdmob");
        
	}
    
    /// <summary>
    /// Only the exact, case-sensitive string "top" selects Top. Any other value, null included,
    /// selects Bottom.
    /// </summary>
    public static void gravity(string gy)
    {
        if(gy == "top")
        {  
            adMobJavaClass.CallStatic("Top");
        }
        else
        {
           adMobJavaClass.CallStatic("Bottom");
        }
    }


	public static void adMobInit(string AdmobAdsPublicID)
	{
    	
		adMobJavaClass.CallStatic("setupAdmobAds", AdmobAdsPublicID);
	}



	public static void showAdmob(bool show)
	{           
         if(show){
         adMobJavaClass.CallStatic("ShowAdmobAds");
         }
         else
	     {
          // This is the same hideAds call that showAdmobMediation uses.
          adMobJavaClass.CallStatic("hideAds");
         }
     }

	//mediation

	public static void adMobMediationInit(string AdmobMediationAdsPublicID)
	{
    	
		// Sets up the mediation variant with its own public ID through a separate Java method.
		adMobJavaClass.CallStatic("setupAdmobMediationAds", AdmobMediationAdsPublicID);
	}



	public static void showAdmobMediation(bool show)
	{           
         if(show){
         adMobJavaClass.CallStatic("ShowAdmobMediationAds");
         }
         else
	     {
          // Identical to the hide in showAdmob, so a false passed to either method makes the same
          // Java call.
          adMobJavaClass.CallStatic("hideAds");
         }
     }
	
}
