/*
 * Gives static access to a Java helper class for web views, sharing and loading dialogs, and to a
 * third-party plugin. The static constructor gets the current activity and the helper class once,
 * on first use. It skips this in the macOS editor, where the handles stay null, so each helper
 * call does nothing or returns false. The plugin section keeps its own activity and class handles.
 * showGameFeat makes temporary handles and disposes of them at the end.
 */
using UnityEngine;
using System;

public class CommonFunction
{
    private static AndroidJavaObject myCommonFunctionJavaClass;
    private static AndroidJavaObject myActivityContext;

    private static AndroidJavaClass plugin;
    private static AndroidJavaClass unityPlayer;
    private static AndroidJavaClass gfAppController;
    private static AndroidJavaObject activity;

    static CommonFunction()
    {
        if (Application.platform == RuntimePlatform.OSXEditor)
        {
            return;
        }
        using (AndroidJavaClass unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            myActivityContext = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");
        }

        myCommonFunctionJavaClass = new AndroidJavaClass("com.jalnotia.gameengine.CommonFunction");
    }

    /// <summary>
    /// Input.GetKeyDown is true only in the frame of the press, so call this once per frame. On
    /// Android, Escape is the back key: it goes back in the page history if it can, and otherwise
    /// closes the web view.
    /// </summary>
    public static void handleWebViewBackButton()
    {
        if (Input.GetKeyDown(KeyCode.Escape)
            && isShowing())
        {
            if (canGoBack())
            {
                goBack();
            }
            else
            {
                hideWebView();
            }
        }
    }

    public static void Dispose()
    {
        if (myActivityContext != null)
        {
            myActivityContext.Dispose();
        }
        if (myCommonFunctionJavaClass != null)
        {
            myCommonFunctionJavaClass.Dispose();
        }
    }

    public static int getTestInt()
    {
        if (myCommonFunctionJavaClass != null)
        {
            return myCommonFunctionJavaClass.CallStatic<int>("getTestInt");
        }
        // Returns 0 when the Java class was never created.
        return 0;
    }
    #region CommonFunctionJavaClass
    public static void init()
    {
        // Hands the activity context to Java first, then sets up sharing.
        CallMethod("init", new object[] { myActivityContext });
        CallMethod("initGameShare");
    }

    public static void initWebView()
    {
        CallMethod("initWebView");
    }

    public static void hideWebView()
    {
        CallMethod("hideWebView");
    }

    public static bool isWebViewVisible()
    {
        return CallBoolMethod("isWebViewVisible");
    }

    public static void openUrl(string pUrl, bool pInAppBrowser)
    {
        CallMethod("openUrl", new object[] { pUrl, pInAppBrowser });
    }

    public static void preLoadUrl(string pUrl)
    {
        CallMethod("preLoadUrl", new object[] { pUrl });
    }

    public static bool isUrlPreLoaded()
    {
        return CallBoolMethod("isUrlPreLoaded");
    }

    public static void showPreLoadedUrl()
    {
        CallMethod("showPreLoadedUrl");
    }

    public static bool isShowing()
    {
        return CallBoolMethod("isShowing");
    }

    public static bool canGoBack()
    {
        return CallBoolMethod("canGoBack");
    }

    public static void goBack()
    {
        CallMethod("goBack");
    }

    public static void initWebViewIcon()
    {
        CallMethod("initWebViewIcon");
    }

    public static void showWebViewIcon()
    {
        CallMethod("showWebViewIcon");
    }

    public static void hideWebViewIcon()
    {
        CallMethod("hideWebViewIcon");
    }

    public static void setWebViewIconGravity(int g)
    {
        // The Java method called here is setWebViewGravity, which differs from this wrapper's
        // name.
        CallMethod("setWebViewGravity", new object[] { g });
    }

    public static void setGameShareInfo(string title, string desc, string url, string image)
    {
        CallMethod("setGameShareInfo", new object[] { title, desc, url, image });
    }

    public static void showGameShareTwitter()
    {
        CallMethod("showGameShareTwitter");
    }

    public static void showGameShare()
    {
        CallMethod("showGameShare");
    }

    public static void initAidSDK(string sdkid)
    {
        CallMethod("initAidSDK", new object[] { sdkid });
    }

    public static void showAidSDKDialog()
    {
        CallMethod("showAidSDKDialog");
    }

    public static void startAidSDKLoading()
    {
        CallMethod("startAidSDKLoading");
    }

    public static void stopAidSDKLoading()
    {
        CallMethod("stopAidSDKLoading");
    }
    #endregion
    #region GameFeatPluginJavaClass
    public static void initGameFeat()
    {
        // Each call creates new Java handles and replaces the stored ones; a resume disposes the
        // old ones first.
        if (Application.platform == RuntimePlatform.OSXEditor)
        {
            return;
        }
        unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        plugin = new AndroidJavaClass("jp.basicinc.gamefeat.android.unity.GameFeatUnityPlugin");
        plugin.CallStatic("activateGF", activity, false, true, true);
    }

    /// <summary>
    /// Acts only when pauseStatus is false, which is the resume case of a pause callback. It
    /// releases the previous handles and then gets the current activity again before reactivating.
    /// </summary>
    public static void processGameFeat(bool pauseStatus)
    {
        if (Application.platform == RuntimePlatform.OSXEditor)
        {
            return;
        }
        if (pauseStatus == false)
        {
            // The plugin handle is used as the sign that all three handles exist from an earlier
            // activation.
            if (plugin != null)
            {
                plugin.Dispose();
                activity.Dispose();
                unityPlayer.Dispose();
            }
            unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            plugin = new AndroidJavaClass("jp.basicinc.gamefeat.android.unity.GameFeatUnityPlugin");
            plugin.CallStatic("activateGF", activity, false, true, true);
        }
    }

    public static void showGameFeat()
    {
        if (Application.platform == RuntimePlatform.OSXEditor)
        {
            return;
        }
        AndroidJavaClass popupPlugin = new AndroidJavaClass("jp.basicinc.gamefeat.android.unity.GameFeatUnityPlugin");
        AndroidJavaClass unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");

        // All three temporary handles are disposed of right after the popup request.
        popupPlugin.CallStatic("setPopupProbability", 1);
        popupPlugin.CallStatic("loadPopupAd", currentActivity,"Main Camera");
        currentActivity.Dispose();
        unityPlayerClass.Dispose();
        popupPlugin.Dispose();
    }

    #endregion

    /// <summary>
    /// Does nothing when the Java class is missing, as in the macOS editor.
    /// </summary>
    private static void CallMethod(string methodName, params object[] args)
    {
        if (myCommonFunctionJavaClass != null)
        {
            myCommonFunctionJavaClass.CallStatic(methodName, args);
        }
    }

    private static void CallMethod(string methodName)
    {
        if (myCommonFunctionJavaClass != null)
        {
            myCommonFunctionJavaClass.CallStatic(methodName);
        }
    }

    /// <summary>
    /// Gives false when the Java class is missing, so isShowing stays false there and
    /// handleWebViewBackButton never acts.
    /// </summary>
    private static bool CallBoolMethod(string methodName)
    {
        if (myCommonFunctionJavaClass != null)
        {
            return myCommonFunctionJavaClass.CallStatic<bool>(methodName);
        }
        return false;
    }

    /// <summary>
    /// Posts the action to the activity's UI thread as a Java runnable, and a null action is
    /// ignored. It relies on myActivityContext being set.
    /// </summary>
    private static void RunOnUIThread(Action action)
    {
        myActivityContext.Call("runOnUiThread", new AndroidJavaRunnable(() =>
        {
            if (action != null)
            {
                action();
            }
        }));
    }

}
