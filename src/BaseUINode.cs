/*
 * Holds child elements and draws and updates them in ascending layer order. The list is re-sorted
 * only when addChild or setLayer has marked it dirty.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BaseUINode : BaseUIElement
{
    protected List<BaseUIElement> myElementList = new List<BaseUIElement>();
    protected bool myDirtyFlag;
    public bool myEnablePositionOffset = true;

    public BaseUINode()
    {
    }

    /// <summary>
    /// A child can belong to only one node, so remove it from its old parent first. It copies the
    /// node's callback receiver at the moment it is added.
    /// </summary>
    public void addChild(BaseUIElement child)
    {
        if (child.myNodeParent != null)
        {
            throw new Exception();
        }
        child.myNodeParent = this;
        child.myCallBackReceiver = myCallBackReceiver;
        myElementList.Add(child);
        myDirtyFlag = true;
    }

    /// <summary>
    /// Removing keeps the remaining order sorted, so the dirty flag is not set.
    /// </summary>
    public void removeChild(BaseUIElement child)
    {
        if (child.myNodeParent == null)
        {
            return;
        }
        child.myNodeParent = null;
        myElementList.Remove(child);
    }

	/// <summary>
	/// Returns the live list, not a copy. Edits made through it skip the dirty flag.
	/// </summary>
	public List<BaseUIElement> getAllChildren()
	{
		return myElementList;
	}

    /// <summary>
    /// Change layers through this method, not through myLayer directly, so that the next draw
    /// re-sorts.
    /// </summary>
    public void setLayer(BaseUIElement element, int layer)
    {
        element.myLayer = layer;
        myDirtyFlag = true;
    }

    protected void reorderElement()
    {
        if (!myDirtyFlag)
        {
            return;
        }
        // The sort is ascending by layer, so layers 500, 0 and 100 are drawn as 0, 100, 500, with
        // the highest on top. List.Sort is not stable, so elements on equal layers may swap.
        myElementList.Sort(delegate(BaseUIElement x, BaseUIElement y)
        {
            return x.myLayer - y.myLayer;
        });
        myDirtyFlag = false;
    }

    public override void drawElement()
    {
        reorderElement();
        if (myEnablePositionOffset)
        {
            // The group makes child rects relative to this node's rect and clips them to it. With
            // the offset disabled, children use the parent's coordinates.
            GUI.BeginGroup(myDrawRectAfterScale);
        }
        for (int i = 0; i < myElementList.Count; i++)
        {
            BaseUIElement childElement = myElementList[i];
            childElement.draw();
        }
        if (myEnablePositionOffset)
        {
            GUI.EndGroup();
        }
    }

    public void enablePositionOffset(bool flag)
    {
        myEnablePositionOffset = flag;
    }

    public override void process(float dt)
    {
        base.process(dt);
        for (int i = 0; i < myElementList.Count; i++)
        {
            BaseUIElement childElement = myElementList[i];
            childElement.process(dt);
        }
    }
}
