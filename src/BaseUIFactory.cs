/*
 * Builds immediate-mode GUI elements for the element tree. Each add method prepares a rect and an
 * optional style, then calls addUIElement. addUIElement picks the subclass by type and fills the
 * shared fields. Sizes in points and font sizes are multiplied by Util.myUIScale. Rects are placed
 * by the element's own setDrawRect, which receives the alignment.
 */
using UnityEngine;

public class BaseUIFactory
{
	public static float WIDTH = 640f;
    public static float HEIGHT = 1136f;

    /// <summary>
    /// The rect takes its size from the texture's pixel width and height, so pos only gives the
    /// anchor offset.
    /// </summary>
    public static BaseUIElement addTexture(Vector2 pos, TextAnchor align, string texture, int layer)
    {
        return addUIElement(BaseUIElement.UIElementType.UIELEMENT_TEXTURE, Util.getTextureRectByPos(pos, texture), align,
                        string.Empty, null, Resources.Load(texture) as Texture2D, layer);
    }

    /// <summary>
    /// The font size is scaled to the screen: 24 at a myUIScale of 1.5 becomes 36, and the int cast
    /// truncates fractions. Text is always centred inside drawRect; align only places the rect
    /// itself.
    /// </summary>
    public static BaseUIElement addLabel(Rect drawRect, TextAnchor align, string text, string font, int fontSize, int layer)
    {
        GUIStyle style = new GUIStyle();
        style.fontSize = (int)(fontSize * Util.myUIScale);
        style.font = Resources.Load(font) as Font;
        style.alignment = TextAnchor.MiddleCenter;
        return addUIElement(BaseUIElement.UIElementType.UIELEMENT_LABEL, drawRect, align, text, style, null, layer);
    }

    /// <summary>
    /// With a null style, the button is drawn however BaseUIButton handles a missing style.
    /// callBack is stored as the message name the button sends.
    /// </summary>
    public static BaseUIElement addButton(Rect drawRect, TextAnchor align, string text, string callBack, int layer)
    {
        BaseUIElement button = addUIElement(BaseUIElement.UIElementType.UIELEMENT_BUTTON, drawRect, align,
            text, null, null, layer);
        button.myCallBackMessage = callBack;
        return button;
    }

    public static BaseUIElement addButton(Rect drawRect, TextAnchor align, string text, string font, int fontSize, string callBack, int layer)
    {
        // The string converts implicitly to the current GUI skin's "button" style, so the look
        // comes from the active skin.
        GUIStyle style = new GUIStyle("button");
        style.fontSize = (int)(fontSize * Util.myUIScale);
        style.font = Resources.Load(font) as Font;
        style.alignment = TextAnchor.MiddleCenter;
        BaseUIElement button = addUIElement(BaseUIElement.UIElementType.UIELEMENT_BUTTON, drawRect, align,
            text, style, null, layer);
        button.myCallBackMessage = callBack;
        return button;
    }

    /// <summary>
    /// An image button with no text: normalImage sets both the size and the idle background, and
    /// downImage is shown while pressed.
    /// </summary>
    public static BaseUIElement addButton(Vector2 pos, TextAnchor align, string normalImage, string downImage, string callBack, int layer)
    {
        Rect buttonRect = Util.getTextureRectByPos(pos, normalImage);
        GUIStyle newStyle = new GUIStyle();
        newStyle.normal.background = Resources.Load(normalImage) as Texture2D;
        newStyle.active.background = Resources.Load(downImage) as Texture2D;
        BaseUIElement button = addUIElement(BaseUIElement.UIElementType.UIELEMENT_BUTTON, buttonRect, align,
            string.Empty, newStyle, null, layer);
        button.myCallBackMessage = callBack;
        return button;
    }

    public static BaseUINode addNode(Vector2 pos, TextAnchor align, int layer)
    {
        // The node covers the whole design-space screen, and the cast succeeds because
        // addUIElement creates a BaseUINode for this type.
        return addUIElement(BaseUIElement.UIElementType.UIELEMENT_NODE, new Rect(pos.x, pos.y, Util.SCREEN_WIDTH, Util.SCREEN_HEIGHT), align,
                        string.Empty, null, null, layer) as BaseUINode;
    }

    public static BaseUIScrollView addScrollView(Rect drawRect, TextAnchor align, Rect contentRect, int layer)
    {
        BaseUIScrollView scrollView = addUIElement(BaseUIElement.UIElementType.UIELEMENT_SCROLLVIEW, drawRect, align,
                        string.Empty, null, null, layer) as BaseUIScrollView;
        scrollView.myContentRect = contentRect;
        // Only the content size is scaled, not its x and y. For example, 640x2000 at a scale of
        // 1.5 becomes 960x3000.
        scrollView.myContentRect.width *= Util.myUIScale;
        scrollView.myContentRect.height *= Util.myUIScale;
        // The view starts scrolled to the top-left corner.
        scrollView.myScrollPos = new Vector2(0, 0);
        return scrollView;
    }

    public static BaseUIElement addUIElement(BaseUIElement.UIElementType type, Rect drawRect, TextAnchor align, string text, GUIStyle style, Texture2D texture, int layer)
    {
        BaseUIElement newElement = null;
        // An unlisted type falls back to a plain BaseUIElement, and then the "as" casts in addNode
        // and addScrollView would give null.
        switch (type)
        {
            case BaseUIElement.UIElementType.UIELEMENT_NODE:
                newElement = new BaseUINode();
                break;
            case BaseUIElement.UIElementType.UIELEMENT_TEXTURE:
                newElement = new BaseUITexture();
                break;
            case BaseUIElement.UIElementType.UIELEMENT_BUTTON:
                newElement = new BaseUIButton();
                break;
            case BaseUIElement.UIElementType.UIELEMENT_LABEL:
                newElement = new BaseUILabel();
                break;
            case BaseUIElement.UIElementType.UIELEMENT_SCROLLVIEW:
                newElement = new BaseUIScrollView();
                break;
            default:
                newElement = new BaseUIElement();
                break;
        }
        newElement.myType = type;
        newElement.setDrawRect(drawRect, align);
        newElement.myText = text;
        newElement.myGUIStyle = style;
        newElement.myTexture = texture;
        newElement.myLayer = layer;
        return newElement;

    }
}
