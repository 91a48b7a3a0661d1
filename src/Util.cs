/*
 * Holds screen scaling and layout helpers, shared layer constants, and small asset, angle and
 * animation helpers. The UI is designed for a 640-point-wide screen. myUIScale converts design
 * points to pixels, and scaleByPhoneWithBound turns an anchor-relative rect into a pixel rect.
 * Static fields are set once, in textual order, on first access, so later resolution changes are
 * not picked up.
 */
using UnityEngine;
using System;

//global function

public class Util
{
    public static float SCREEN_WIDTH = 640f;

    /// <summary>
    /// This depends on SCREEN_WIDTH being set on the line above. A 1080-pixel-wide screen gives a
    /// scale of 1.6875.
    /// </summary>
    public static float myUIScale = Screen.width / SCREEN_WIDTH;

    /// <summary>
    /// This is the screen height in design points: 1920 pixels at a scale of 1.6875 gives about
    /// 1137.8.
    /// </summary>
    public static float SCREEN_HEIGHT = Screen.height / myUIScale;

    /// <summary>
    /// The seed is the current millisecond, a value from 0 to 999.
    /// </summary>
    public static System.Random m_rand = new System.Random(System.DateTime.Now.Millisecond);
    public static Vector2 SCREEN_CENTER = new Vector2(SCREEN_WIDTH / 2, SCREEN_HEIGHT / 2);

    /// <summary>
    /// Nodes sort by these values, so higher layers are drawn later and appear on top.
    /// </summary>
    public static int LAYER_BG = 0;
    public static int LAYER_OBJ = 100;
    public static int LAYER_UI = 500;
    public static int LAYER_PAUSE = 1000;
    /// <summary>
    /// Rect is a struct, so the caller's rect is not changed. Only the returned copy is scaled.
    /// </summary>
    public static Rect scaleByPhone(Rect inRect)
    {
        inRect.x = inRect.x * myUIScale;
        inRect.y = inRect.y * myUIScale;
        inRect.width = inRect.width * myUIScale;
        inRect.height = inRect.height * myUIScale;
        return inRect;
    }

    public static GUIStyle getDefaultGUIStyle(int fontSize, FontStyle style, Color color)
    {
        GUIStyle myStyle = new GUIStyle();
        myStyle.fontSize = (int)(fontSize * myUIScale);
        myStyle.fontStyle = style;
        myStyle.normal.textColor = color;
        return myStyle;
    }

    public static Rect scaleByPhone(Rect inRect, TextAnchor align)
    {
        return scaleByPhoneWithBound(inRect, SCREEN_WIDTH, SCREEN_HEIGHT, align);
    }

    /// <summary>
    /// The input x and y give the offset of the rect's centre from the chosen edge. Centre columns
    /// and middle rows ignore that offset and centre the rect. At a scale of 1 with a 640x1136
    /// bound, the rect 100,50,200,40 with LowerRight ends up at x 440 and y 1066.
    /// </summary>
    public static Rect scaleByPhoneWithBound(Rect inRect, float boundWidth, float boundHeight, TextAnchor align)
    {
        Rect newRect = scaleByPhone(inRect);
        // The bound is scaled too, because newRect is already in pixels.
        boundWidth *= myUIScale;
        boundHeight *= myUIScale;
        if (align == TextAnchor.LowerCenter || align == TextAnchor.LowerLeft || align == TextAnchor.LowerRight)
        {
            newRect.y = boundHeight - newRect.y - newRect.height + newRect.height / 2;
        }
        if (align == TextAnchor.UpperCenter || align == TextAnchor.UpperLeft || align == TextAnchor.UpperRight)
        {
            newRect.y -= newRect.height / 2;
        }

        if (align == TextAnchor.MiddleLeft || align == TextAnchor.LowerLeft || align == TextAnchor.UpperLeft)
        {
            newRect.x -= newRect.width / 2;
        }
        if (align == TextAnchor.MiddleRight || align == TextAnchor.LowerRight || align == TextAnchor.UpperRight)
        {
            newRect.x = boundWidth - newRect.x - newRect.width + newRect.width / 2;
        }
        if (align == TextAnchor.UpperCenter || align == TextAnchor.MiddleCenter || align == TextAnchor.LowerCenter)
        {
            newRect.x = boundWidth / 2 - newRect.width / 2;
        }
        if (align == TextAnchor.MiddleCenter || align == TextAnchor.MiddleLeft || align == TextAnchor.MiddleRight)
        {
            newRect.y = boundHeight / 2 - newRect.height / 2;
        }
        return newRect;
    }

    

    /// <summary>
    /// The size is the texture's pixel size, unscaled. A missing resource gives null here, and
    /// reading its width then throws.
    /// </summary>
    public static Rect getTextureRectByPos(Vector2 pos, string normalImage)
    {
        Texture2D texButton = Resources.Load(normalImage) as Texture2D;
        return new Rect(pos.x, pos.y, texButton.width, texButton.height);
    }

    private static Shader myTransparent = null;
    public static Shader getTransparentShader()
    {
        // If Shader.Find returned null, the cache stays empty and the lookup is tried again on the
        // next call.
        if (myTransparent != null)
        {
            return myTransparent;
        }
        myTransparent = Shader.Find("Transparent/Diffuse");
        return myTransparent;
    }

    /// <summary>
    /// Walks the states in the Animation's own enumeration order and logs each name up to the
    /// match. An index past the end gives null.
    /// </summary>
    public static AnimationState getAnimationClipByIndex(Animation anim, int index)
    {
        int currentIndex = 0;
        foreach (AnimationState animState in anim)
        {
            Debug.Log(animState.name);
            if (currentIndex == index)
            {
                return animState;
            }
            currentIndex++;
        }
        Debug.Log("Out index!!!");
        return null;
    }

    /// <summary>
    /// Chooses the language folder by the game's language: Japanese loads "Texture/UI/JP/" plus the
    /// path, and every other language uses the "EN/" folder.
    /// </summary>
    public static Texture2D getUITextureWithPath(string Path)
    {
        string sUiTextureThPath = "Texture/UI/";
        string sLanguage = "EN/";
        if (Game.getInstance().myLanguageID == GlobalRes.LANG_JAP)
        {
            sLanguage = "JP/";
        }
        string sTexturePath = sUiTextureThPath + sLanguage + Path;
        return Resources.Load(sTexturePath) as Texture2D;

    }

    /// <summary>
    /// Maps the angle into the range (-180, 180]. For example, 370 becomes 10, and both -180 and
    /// 540 become 180.
    /// </summary>
    public static float normalizeAngle(float angle)
    {
        float result = angle;
        for (; result <= -180; result += 360) ;
        for (; result > 180; result -= 360) ;
        return result;
    }

    public static Vector3 getConvertedPoint(Vector3 touchPoint)
    {
        // Flips the y value from the bottom-origin touch coordinates to the top-origin GUI
        // coordinates, and z becomes 0. On a 1920-pixel-high screen, a y of 100 becomes 1820.
        return new Vector2(touchPoint.x, Screen.height - touchPoint.y);
    }

    public static void delayCallback(MonoBehaviour targetGameObject, string callback, float delayTime)
    {
        // Passes no animation or animation name, so only the callback and the delay reach the
        // controller.
        runAnimation(targetGameObject, null, null, callback, delayTime);
    }

    public static void delayCallback(GameObject targetGameObject, string callback, float delayTime)
    {
        runAnimation(targetGameObject, null, null, callback, delayTime);
    }

    public static void runAnimation(MonoBehaviour targetGameObject, Animation animation, string animationName, string callback = null, float delayTime = 0)
    {
        // Gets the GameObject from Game.loadGameObject and passes the whole request to its
        // AnimationController component.
        GameObject animGameObject = Game.loadGameObject("Code/AnimationController");
        AnimationController animController = animGameObject.GetComponent<AnimationController>();
        animController.runAnimation(targetGameObject, animation, animationName, callback, delayTime);
    }

    public static void runAnimation(GameObject targetGameObject, Animation animation, string animationName, string callback = null, float delayTime = 0)
    {
        GameObject animGameObject = Game.loadGameObject("Code/AnimationController");
        AnimationController animController = animGameObject.GetComponent<AnimationController>();
        animController.runAnimation(targetGameObject, animation, animationName, callback, delayTime);
    }

    public static bool isIPadSize()
    {
        float screenDot;
        float screenLength;

        screenDot = Screen.width;

        // Gives the screen width, the short side in the portrait layout, in inches. Screen.dpi can
        // be 0, in which case the division gives infinity and the result is true.
        screenLength = screenDot / Screen.dpi;

        // The threshold is 3.1 inches of width. For example, 1536 pixels at 264 dpi is about 5.8
        // inches and returns true, while 640 pixels at 326 dpi is about 2 inches and returns
        // false.
        if (screenLength >= 3.1f)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
}
