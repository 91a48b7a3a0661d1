/*
 * Posts device and app details to a remote endpoint and turns the XML reply into ad settings on
 * the AdvertisementManager. startLogin finds the manager, resets connection, applies defaults and
 * starts the login coroutine. That coroutine sends the form, waits for the reply, wraps it in a
 * ROOT element and reads one block per ad network, then the fullscreen, icon and dialog ad blocks.
 * findNodeValue pulls single text values out of a block, and checkAppInstalled lets house, icon
 * and dialog ads be skipped when the advertised app is already on the device. The static inited
 * flag means a reply is processed at most once, across all instances.
 */
using System;
using System.Runtime.InteropServices;
using System.Xml;
using System.Collections;
using UnityEngine;

public class ApplicationLogin : MonoBehaviour {
	/// <summary>
	/// Found by path in startLogin and assigned there, so any value set in the inspector is
	/// replaced.
	/// </summary>
	public AdvertisementManager adsManager;
	/// <summary>
	/// Set false by startLogin and true once this instance reaches the reply, even an empty one; it
	/// stays false if another login already set inited.
	/// </summary>
	public bool connection;

	/// <summary>
	/// Starts as the ID saved in PlayerPrefs and is replaced by USERID from the reply, which is
	/// saved back under the same key.
	/// </summary>
	private string mySpalsUserID;
	/// <summary>
	/// Static, so it is shared by every instance; once set, later replies are not parsed at all.
	/// </summary>
	private static bool inited = false;

	/// <summary>
	/// Bound to a symbol linked into the app binary ("__Internal"); isApplicationInstalled wraps
	/// it.
	/// </summary>
	[DllImport("__Internal")]
	public static extern int isApplicationInstalled_(string urlscheme);

	/// <summary>
	/// Set by login to "ja" or "en" from the device language; empty until then.
	/// </summary>
	public string myLanguage = string.Empty;

	/// <summary>
	/// Number of numbered icon slots read from ICONAD, IMG1_URL through IMG10_URL.
	/// </summary>
	private static int MAXLINKS=10;

	/// <summary>
	/// Must run before anything reads adsManager, since it is assigned only here. defualtads runs
	/// before the request starts, so every set...Key call made from the reply comes after it.
	/// </summary>
	public void startLogin() {
		GameObject adsMangerObj = GameObject.Find ("Code/AdvertisementManager");
		adsManager = adsMangerObj.GetComponent<AdvertisementManager> ();
		connection = false;
		adsManager.defualtads ();
		StartCoroutine (login ());
	}

	/// <summary>
	/// xmlノード取得
	/// </summary>
	/// <param name="root">Root.</param>
	/// <param name="key">Key.</param>
	private string findNodeValue(XmlElement root, string key )
	{
		// GetElementsByTagName searches every descendant, so the first match in document order is
		// used even if it sits deeper inside the block.
		XmlNodeList nodeList = root.GetElementsByTagName(key);
		if(nodeList != null && nodeList.Count > 0 && nodeList.ToString().Length > 0)
		{
			// If the first child is an element instead of text, its Value is null, so the key also
			// reads as missing.
			XmlElement node = (XmlElement)nodeList.Item(0);
			// An empty element, such as <KEY/>, counts as missing.
			return node.FirstChild == null ? null : node.FirstChild.Value;
		}
		else return null;
	}

	/// <summary>
	/// Yields once for the request; everything after the yield runs in the frame it resumes, with
	/// no further yields.
	/// </summary>
	private IEnumerator login () {

		WWWForm form = new WWWForm();
		Hashtable headers = form.headers;

		// GetString returns an empty string when the key has never been saved, which the id check
		// below relies on.
		mySpalsUserID = PlayerPrefs.GetString ("KEY_SPALS_ID");

		// Builds an HTTP Basic Authorization value from the fixed credential string, UTF-8 encoded
		// then base64.
		var auth = "Basic " + Convert.ToBase64String( System.Text.Encoding.UTF8.GetBytes( "USERNAME:PASSWORD" ) );

		form.AddField ("pn", "com.example.escapehell");
		form.AddField ("pv", "1.0.0");
		form.AddField ("ov", SystemInfo.operatingSystem);

		form.AddField ("model", SystemInfo.deviceModel);

		string lang = Application.systemLanguage.ToString();
		// Both tests compare against the enum name, so only a Japanese system language gives "ja";
		// every other language falls back to "en".
		if(lang.CompareTo("Japanese")==0||lang==SystemLanguage.Japanese.ToString())
		{
			lang="ja";
		}
		else
		{
			lang="en";
		}
		myLanguage = lang;
		form.AddField ("lang", lang);
		Debug.Log("Lang: "+lang);

		// On first run the ID is empty and no id field is sent; the reply's USERID then fills it.
		if (mySpalsUserID != string.Empty)
		{
			form.AddField ("id", mySpalsUserID);
		}

		Debug.Log("UserID="+mySpalsUserID);

		// Added to the header table taken from the form, so the form's own Content-Type is sent
		// alongside it.
		headers.Add("Authorization", auth );

		WWW w = new WWW("https://ads.example/spals/post/post_android.php", form.data, headers);

		// Suspends until the request finishes; w.error is not read, so the code below runs whether
		// or not the request succeeded.
		yield return w;

		Debug.Log("Login success! getting data");

		// After the yield w.isDone is already true, so this loop body runs once and leaves through
		// one of its two breaks.
		while (true) 
		{
			if(w.isDone)
			{

				// Every & is escaped so raw ampersands, as in query strings of returned URLs,
				// don't make the XML ill-formed.
				String response = w.text.Replace("&", "&amp;");

				// A later login, from this or another instance, stops here and leaves connection
				// false.
				if(inited) {
					break;
				}

				connection = true;

				if(response != string.Empty)
				{
					// XML
					XmlDocument doc = new System.Xml.XmlDocument();
					// Stops the parser from fetching external resources such as a DTD.
					doc.XmlResolver = null;
					// Wrapping in ROOT lets the reply be a list of sibling blocks with no single
					// top-level element; an ill-formed reply throws here and ends the coroutine
					// before inited is set.
					doc.Load(new System.IO.StringReader("<ROOT>"+response+"</ROOT>"));

					// ルート
					XmlNodeList rootList = doc.ChildNodes;
					// Item(0) is the ROOT element, since nothing precedes it in the wrapped text.
					XmlElement root = (XmlElement)rootList.Item(0);

					XmlNodeList userID = root.GetElementsByTagName("USERID");
					// Only a USERID with text content replaces and persists the ID.
					if(userID != null && userID.Count > 0 && userID.ToString().Length > 0 && userID.Item(0).FirstChild != null) {
						XmlElement nod = (XmlElement)userID.Item(0);
						mySpalsUserID = nod.FirstChild.Value;
						PlayerPrefs.SetString("KEY_SPALS_ID",mySpalsUserID);
					}

					//=======================
					// Adwhirl
					//=======================
					XmlNodeList adwhirlAds = root.GetElementsByTagName("ADWHIRL");
					// A missing block gives an empty list rather than null, so Item(0) returns
					// null and the nod check skips it; the same holds for every block below.
					if (adwhirlAds != null) {
						XmlElement nod = (XmlElement)adwhirlAds.Item (0);
						if (nod != null) {
							string key = findNodeValue (nod, "KEY");
							// A missing RATIO becomes 0; a non-numeric one makes int.Parse throw,
							// which ends the coroutine before the later blocks are read.
							int ratio = int.Parse (findNodeValue (nod, "RATIO") ?? "0");
							Debug.Log ("adwhirl:" + key);
							// Settings reach the manager only when the required keys are present;
							// RATIO alone is not enough.
							if (key != null) {
								adsManager.setAdwhirlKey (key, ratio);
								
							}
						}
					}

					// Uses the local lang, so this fixed setting is applied only on non-Japanese
					// devices, and only when the reply is non-empty.
					if (lang == "en") {
						adsManager.setSmartMadAndroidKey("SMARTMAD_APP_ID","SMARTMAD_SPACE_ID",100);
					}


					//=======================
					// NEND
					//=======================

					XmlNodeList nendAds = root.GetElementsByTagName("NEND");

					if (nendAds != null) {
						XmlElement nod = (XmlElement)nendAds.Item(0);
						if (nod != null) {
							string key = findNodeValue(nod,"APIKEY");
							string spot = findNodeValue(nod,"SPOTID");
							Debug.Log("nendkey: "+key);
							Debug.Log("nendspot: "+spot);
							int ratio = int.Parse(findNodeValue(nod,"RATIO") ?? "0");
							Debug.Log("nendAds:"+ratio);
							if(key!=null&&spot!=null) {
								adsManager.setNendKey(spot,key,ratio);

							}
						}
					}

					// Read with the same keys as the NEND block but passed to a separate setter.
					XmlNodeList NendAppBankAds = root.GetElementsByTagName("APPBANK");

					if(NendAppBankAds != null)
					{
						XmlElement nod = (XmlElement)NendAppBankAds.Item(0);
						if(nod != null) {
							string key = findNodeValue(nod,"APIKEY");
							string spot = findNodeValue(nod,"SPOTID");
							Debug.Log("NendAppBankkey: "+key);
							Debug.Log("NendAppBankspot: "+spot);
							int ratio = int.Parse(findNodeValue(nod,"RATIO") ?? "0");
							Debug.Log("NendAppBankAds:"+ratio);
							if(key!=null&&spot!=null) {
								adsManager.setNendAppBankKey(spot,key,ratio);
							}
						}
					}

					//=======================
					// ADMOB
					//=======================

					XmlNodeList AdmobAds = root.GetElementsByTagName("ADMOB");

					if (AdmobAds != null) {
						XmlElement nod = (XmlElement)AdmobAds.Item (0);
						if (nod != null) {
							Debug.Log ("has key");
							string key = findNodeValue(nod,"PUBLISHERID");
							int ratio = int.Parse(findNodeValue(nod,"RATIO") ?? "0");
							Debug.Log ("admob:"+ratio);
							if (key != null) {
								adsManager.setAdmobKey(key, ratio);
							}
							Debug.Log ("admob: " + key );
						}
					}

					XmlNodeList AdmobMediationAds = root.GetElementsByTagName("ADMEDIATION");

					if (AdmobMediationAds != null) {
						XmlElement nod = (XmlElement)AdmobMediationAds.Item (0);
						if (nod != null) {
							Debug.Log ("has key");
							string key = findNodeValue(nod,"KEY");
							int ratio = int.Parse(findNodeValue(nod,"RATIO") ?? "0");
							Debug.Log ("AdmobMediation:"+ratio);
							if (key != null) {
								adsManager.setAdmobMediationKey(key, ratio);
							}
							Debug.Log ("AdmobMediation: " + key );
						}
					}

					//=======================
					// WingIt
					//=======================

					XmlNodeList WingItAds = root.GetElementsByTagName("WINGIT");

					if (WingItAds != null) {
						XmlElement nod = (XmlElement)WingItAds.Item (0);
						if (nod != null) {
							Debug.Log ("has key");
							string key = findNodeValue(nod,"ID");
							int ratio = int.Parse(findNodeValue(nod,"RATIO") ?? "0");
							Debug.Log ("WingIt:"+ratio);
							if (key != null) {
								adsManager.setWingItKey(key, ratio);
							}
							Debug.Log ("WingIt: " + key );
						}
					}

					//=======================
					// AMOAD
					//=======================
					
					XmlNodeList AmoadAds = root.GetElementsByTagName("AMOAD");
					
					if (AmoadAds != null) {
						XmlElement nod = (XmlElement)AmoadAds.Item (0);
						if (nod != null) {
							Debug.Log ("has key");
							string key = findNodeValue(nod,"SID");
							int ratio = int.Parse(findNodeValue(nod,"RATIO") ?? "0");
							Debug.Log ("AMOAD:"+ratio);
							if (key != null) {
								adsManager.setAmoadKey(key, ratio);
							}
							Debug.Log ("AMOAD: " + key );
						}
					}

					//=======================
					// iMobile
					//=======================
					
					XmlNodeList IMobileAds = root.GetElementsByTagName("IMOBILE");
					
					if (IMobileAds != null) {
						XmlElement nod = (XmlElement)IMobileAds.Item (0);
						if (nod != null) {
							Debug.Log ("has key");
							string publisherID = findNodeValue(nod,"PUBLISHERID");
							string mediaID = findNodeValue(nod,"MEDIAID");
							string spotID = findNodeValue(nod,"SPOTID");
							int ratio = int.Parse(findNodeValue(nod,"RATIO") ?? "0");
							Debug.Log ("Imobile:"+ratio);
							// All three IDs are needed; any missing one skips the call.
							if (publisherID != null && mediaID!=null && spotID!=null ) {
								adsManager.setImoileKey(publisherID,mediaID,spotID, ratio);
							}
							Debug.Log ("IMobile: " + publisherID );
							Debug.Log ("IMobile: " + mediaID );
							Debug.Log ("IMobile: " + spotID );
						}
					}

					//===============================
					// fullscreen ads
					//===============================

					bool rc = false;
					// HOUSEAD, HOUSEAD2 and HOUSEAD3 are tried in order, stopping at the first
					// that getHouseAds accepts. A later block therefore serves when an earlier one
					// is missing, lacks an image or promotes an installed app.
					XmlNodeList houseAds = root.GetElementsByTagName("HOUSEAD");
					rc = getHouseAds( houseAds );
					
					if(!rc) {
						
						houseAds = root.GetElementsByTagName("HOUSEAD2");
						rc = getHouseAds( houseAds );
					}
					
					if(!rc) {
						
						houseAds = root.GetElementsByTagName("HOUSEAD3");
						rc = getHouseAds( houseAds );
					}



					//===============================
					// icon ads
					//===============================

					XmlNodeList iconAds = root.GetElementsByTagName("ICONAD");
					
					if(iconAds != null)
					{
						XmlElement nod = (XmlElement)iconAds.Item(0);
						
						if(nod != null)
						{
							// Counts accepted slots and is also the next free index, so accepted
							// icons are packed without gaps.
							int iconAdsCount = 0;
							
							// Keys are numbered from 1; for example, if slot 1 lacks IMG1_URL and
							// slot 2 is complete, slot 2 goes to index 0 and the total is 1.
							for(int i=0; i< MAXLINKS; i++)
							{
								string iconURL = findNodeValue(nod,"IMG"+(i+1)+"_URL");
								string linkURL = findNodeValue(nod,"LINK"+(i+1)+"_URL");
								string urlScheme = findNodeValue(nod,"URL_SCHEME"+(i+1));
								
								// A slot needs both an image and a package name to check, and is
								// dropped when that app is installed; the link is optional.
								if(iconURL != null && urlScheme!=null && !checkAppInstalled(urlScheme) ) {
									// Images and links are packed into slots 0..count-1 in order,
									// so a slot's link is its image's.
									StartCoroutine( adsManager.setIconImage(iconURL,iconAdsCount) );
									if(linkURL!=null) {
										adsManager.setIconLink(linkURL,iconAdsCount);
									}
									iconAdsCount++;
								}
							}
							
							// Called with the number of accepted slots, which may be 0;
							// setIconImage is a coroutine, so images started above may still be
							// loading.
							adsManager.setTotalIcon(iconAdsCount);
						}
						

					}



					//===============================
					// dialog ads
					//===============================
					
					XmlNodeList dialogAds = root.GetElementsByTagName("DIALOGAD");
					// Same fallback order as the house ads.
					rc = getDialogAds( dialogAds );
					
					if(!rc) {

						dialogAds = root.GetElementsByTagName("DIALOGAD2");
						rc = getDialogAds( dialogAds );
					}
					
					if(!rc) {
						
						dialogAds = root.GetElementsByTagName("DIALOGAD3");
						rc = getDialogAds( dialogAds );
					}

					// Only dialog ads are switched off explicitly; when no house ad is accepted
					// nothing is changed on the manager for them.
					if(!rc) {
						adsManager.myIsDialogAdsOn = false;
					}

					
				}

				// Reached only after a pass that didn't throw, so a failed parse leaves later
				// logins free to try again.
				inited = true;
				break;
			}
		}
	}


	/// <summary>
	/// Returns true once an image URL is applied; false when the block is absent, promotes an
	/// installed app, or has no IMG_URL. Link and frequency are optional, and a non-numeric
	/// FREQUENCY throws after the image load has already been started.
	/// </summary>
	public bool getHouseAds( XmlNodeList houseAds ) {
		
		if(houseAds != null)
		{
			XmlElement nod = (XmlElement)houseAds.Item(0);
			
			if(nod != null)
			{
				string imgURL = findNodeValue(nod,"IMG_URL");
				string linkURL = findNodeValue(nod,"LINK_URL");
				string freq = findNodeValue(nod,"FREQUENCY");
				string urlScheme = findNodeValue(nod,"URL_SCHEME");

				// Checked before anything is applied, so a rejected block leaves the manager
				// untouched.
				if(urlScheme!=null && checkAppInstalled(urlScheme) ) {
					return false;
				}

				if(imgURL != null ) {
					StartCoroutine( adsManager.setHouseImage(imgURL) );
					if(linkURL!=null) {
						adsManager.setHouseLink(linkURL);
					}
					if(freq!=null) {
						adsManager.setHouseFreq(int.Parse(freq));
					}
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Unlike getHouseAds, any present block whose app isn't installed is accepted, even if TEXT,
	/// LINK_URL and FREQUENCY are all missing.
	/// </summary>
	public bool getDialogAds( XmlNodeList dialogAds ) {
		
		if(dialogAds != null)
		{
			XmlElement nod = (XmlElement)dialogAds.Item(0);
			
			if(nod != null)
			{
				string txt = findNodeValue(nod,"TEXT");
				string linkURL = findNodeValue(nod,"LINK_URL");
				string freq = findNodeValue(nod,"FREQUENCY");
				string urlScheme = findNodeValue(nod,"URL_SCHEME");
				
				if(urlScheme!=null && checkAppInstalled(urlScheme) ) {
					return false;
				}
				if(txt != null) {
					adsManager.setDialogText(txt);
				}
				if(linkURL!=null) {
					adsManager.setDialogLink(linkURL);
				}
				if(freq!=null) {
					adsManager.setDialogFreq(int.Parse(freq));
				}
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Asks the Android PackageManager through JNI for all installed packages and compares each
	/// package name exactly with the argument. Each call walks the full list, and it runs once per
	/// candidate icon slot and ad block.
	/// </summary>
	private static bool checkAppInstalled( string urlscheme ) {
		AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaObject pm = activity.Call<AndroidJavaObject>("getPackageManager");

		Debug.Log(" ********LaunchOtherApp ");

		// Flag 0 asks for basic package info with no extra data.
		AndroidJavaObject list = pm.Call<AndroidJavaObject>("getInstalledPackages",new object[]{ 0});
		int size = list.Call<int>("size");
		
		for( int i=0; i<size; ++i) {
			AndroidJavaObject packageInfo = list.Call<AndroidJavaObject>("get",new object[] { i });
			string packageName = packageInfo.Get<String>("packageName");
			// Each PackageInfo proxy is disposed as soon as its name has been read.
			packageInfo.Dispose();
			Debug.Log( packageName );
			if( packageName.CompareTo(urlscheme)==0 ) {
				return true;
			}
		}

		return false;
	}
	
	/// <summary>
	/// Returns the native result, or 0 in the macOS editor, where the native symbol isn't
	/// available.
	/// </summary>
	public int isApplicationInstalled( string urlscheme ) {
		if(Application.platform != RuntimePlatform.OSXEditor ) {
			return(isApplicationInstalled_(urlscheme));
		}
		return 0;
	}

}
