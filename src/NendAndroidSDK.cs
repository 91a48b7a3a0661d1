/*
 * Wraps a Java ad class in static calls for two ad kinds. addNendjavaclass must run first, because
 * every other method uses the shared handle it creates. Each kind has its own setup with a spot ID
 * and a key, and its own show call.
 */
using UnityEngine;

public class NendAndroidSDK : MonoBehaviour
{
	public static AndroidJavaClass NendJavaClass;

	public static void addNendjavaclass()
	{
		NendJavaClass = new AndroidJavaClass ("com.jalnotia.nend.NendSDK");
	}
    
    /// <summary>
    /// Only the exact, case-sensitive string "top" selects Top. Any other value, null included,
    /// selects Bottom.
    /// </summary>
    public static void gravity(string gy)
    {
        if(gy == "top")
        {  
            NendJavaClass.CallStatic("Top");
        }
        else
        {
           NendJavaClass.CallStatic("Bottom");
        }
    }

	public static void NendInit(string NendSpotID,string NendApiKey)
	{
		NendJavaClass.CallStatic("setupNendAds", NendSpotID,NendApiKey);
	}



	public static void showNend(bool show)
	{           
        if (show)
        {
            NendJavaClass.CallStatic("ShowNendAds");
        }
        else
        {
            // The same hideAds call is used by both ad kinds in this class.
            NendJavaClass.CallStatic("hideAds");
        }
	}


////////////////Nend Appbank Ad Codes///////////////////////
public static void NendAppBankInit(string NendAppBankSpotID,string NendAppBankApiKey)
	{
		// Takes the same two kinds of values as NendInit, but passes them to a separate Java setup
		// method.
		NendJavaClass.CallStatic("setupNendAppBankAds", NendAppBankSpotID,NendAppBankApiKey);
	}



	public static void showNendAppBank(bool show)
	{           
        if (show)
        {
            NendJavaClass.CallStatic("ShowNendAppBankAds");
        }
        else
        {
            // Identical to hiding in showNend, so either method's false case makes the same Java
            // call.
            NendJavaClass.CallStatic("hideAds");
        }
	}

}
