/*
 * Base for IMGUI elements, holding an unscaled rect, a scaled rect derived from it for drawing,
 * colour, text, texture and callback target. It also holds at most one running spawn that groups
 * all its current actions. Each frame, process advances that spawn and draw renders through
 * drawElement, honouring the visible and enable flags.
 */
using UnityEngine;

public class BaseUIElement
{
	
	public enum UIElementType
    {
        UIELEMENT_TEXTURE = 1,
        UIELEMENT_LABEL = 2,
        UIELEMENT_BUTTON = 3,
        UIELEMENT_NODE = 4,
        UIELEMENT_SCROLLVIEW = 5,
    }

    public UIElementType myType;

    public int myLayer;

    public Rect myDrawRect;
    /// <summary>
    /// Derived in setDrawRect from myDrawRect and myScale; setPos and setScale both go through
    /// setDrawRect to keep it in step.
    /// </summary>
    protected Rect myDrawRectAfterScale;
    public TextAnchor myAlignment;
    
    public string myText;
    public GUIStyle myGUIStyle;
    public Texture2D myTexture;

    public Vector2 myScale = Vector2.one;
    public Color myColor = Color.white;
    public float myRotation;


    public string myCallBackMessage;
    public MonoBehaviour myCallBackReceiver;

    public BaseUINode myNodeParent;

	public bool myVisibleFlag = true;
	public bool myEnableFlag = true;

    public BaseUISpawn myAction;
    
    public BaseUIElement()
    {
    }

	public void setVisible( bool flag ) {
		myVisibleFlag = flag;
	}
    public void setEnableFlag(bool flag)
    {
        myEnableFlag = flag;
    }

    public void setDrawRect(Rect rect,TextAnchor align)
    {
        myDrawRect = rect;
        myAlignment = align;

        // Scale multiplies width and height only, keeping x and y; a 100×40 rect at scale (2,1)
        // becomes 200×40 before Util.scaleByPhone applies the alignment.
        myDrawRectAfterScale = Util.scaleByPhone(new Rect(myDrawRect.x, myDrawRect.y, myDrawRect.width * myScale.x, myDrawRect.height * myScale.y), align);
    }

    public void setPos( Vector2 pos)
    {
        setPos( pos,myAlignment );
    }

    public void setPos( Vector2 pos,TextAnchor align)
    {
        // Keeps the current size and replaces only the position.
        Rect rect = new Rect( pos.x,pos.y,myDrawRect.width,myDrawRect.height);

        setDrawRect( rect ,align);
    }

    public Vector2 getPos()
    {
        return new Vector2(myDrawRect.x, myDrawRect.y);
    }

    public void setScale(Vector2 scale)
    {
        myScale = scale;

        setDrawRect(myDrawRect, myAlignment);
    }

    public void setAlpha ( float alpha ) {
        myColor.a = alpha;
    }
    
    public float getAlpha ( ) {
        return myColor.a;
    }

    public void setColor ( Color color ) {
        myColor = color;
    }

    public void setTexture ( string texture ) {
        // Resources.Load returns null for a missing asset, leaving myTexture null; an asset that
        // isn't a Texture2D makes the cast throw.
        myTexture = (Texture2D)Resources.Load(texture);
    }

    public void setTexture ( Texture2D texture ) {
        myTexture = texture;
    }

	public bool isVisible( ) {
		return myVisibleFlag;
	}

	public void setRotation( float rotation ){
		myRotation = rotation;
	}

    /// <summary>
    /// Returns the outermost node above this element, never the element itself, and null when it
    /// has no parent.
    /// </summary>
    public BaseUIElement getTopParent()
    {
        BaseUIElement target = myNodeParent;

        if (target == null)
        {
            return null;
        }

        while (target.myNodeParent != null)
        {
            target = target.myNodeParent;
        }

        return target;
    }
    
    public Rect getScaledDrawRect()
    {
        return myDrawRectAfterScale;
    }

    public virtual void draw()
    {
	
		if( !myVisibleFlag ) {
			return;
		}
		
		bool backEnableFlag = GUI.enabled;
		// Only a disabled element changes GUI.enabled, restoring it after drawing; an enabled one
		// draws with whatever state its caller set.
		if( !myEnableFlag ) {
			GUI.enabled = myEnableFlag;
		}


        drawElement();

		if( !myEnableFlag ) {
			GUI.enabled = backEnableFlag;
		}
		
    }
	public virtual void process(float dt)
	{
		if (myAction == null){
			return;
		}

		myAction.process(dt);

		// Dropping the finished spawn lets the next runAction start a fresh one from time 0.
		if (myAction.isDone() == true){

			myAction = null;
		}
	}

    public virtual void drawElement()
    {        
    }

    /// <summary>
    /// Adds the action to the running spawn, creating one on first use, and starts it at once from
    /// the element's current state. For example, adding a 1 s move 0.5 s into a 1 s spawn extends
    /// the spawn to 1.5 s.
    /// </summary>
    public void runAction (BaseUIAction action)
    {
        if (myAction == null){
            myAction = BaseUIActionFactory.addSpawn( null);
            myAction.startAction( this );
        }
       
        myAction.addAction( action);
        action.startAction( this );
    }


}
