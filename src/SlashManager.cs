/*
 * Turns a screen-space swipe into the set of SlashObjects it crosses. It casts camera rays on the
 * slash layer at evenly spaced points from the start to the end. The collected list is emptied
 * when any object hit blocks slashing. The same list field is reused and returned, so a later
 * slash call clears the list an earlier caller still holds.
 */
using System.Collections.Generic;
using UnityEngine;

public class SlashManager {
    private const float SLASH_PADDING = 30;

    List<SlashObject> mySlashPointList = new List<SlashObject>();
    public List<SlashObject> slash(Vector3 startPos, Vector3 endPos) {

        // Spacing grows with the UI scale and must stay above zero, or the walk never passes
        // endPos. Example: spacing 30, start (0,0), end (100,0) casts at x 0, 30, 60 and 90, then
        // the step to 120 overshoots and snaps to 100.
        float slashPadding = SLASH_PADDING * Util.myUIScale;

        float angle = Mathf.Atan2(endPos.y - startPos.y, endPos.x - startPos.x);

        float deltaY = slashPadding * Mathf.Sin(angle);

        float deltaX = slashPadding * Mathf.Cos(angle);
        

        Vector3 rayPoint = new Vector3(startPos.x, startPos.y, 0);

        bool isFinished = false;

        mySlashPointList.Clear();
        while(!isFinished)
        {
            slashRayControl(rayPoint);

            rayPoint.y = rayPoint.y + deltaY;
            rayPoint.x = rayPoint.x + deltaX;

            if (Vector3.Distance(rayPoint, startPos) > Vector3.Distance(endPos, startPos))
            {
                rayPoint = endPos;
                slashRayControl(rayPoint);
                isFinished = true;
            }
        }

        if (!isSlashSucess())
        {
            mySlashPointList.Clear();
        }
        return mySlashPointList;
    }

    void slashRayControl(Vector3 rayPoint)
    {
        Ray ray = Camera.main.ScreenPointToRay(rayPoint);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, 1000, GlobalRes.LAYER_SLASH))
        {
            
            SlashObject obj = hit.transform.GetComponent<SlashObject>();
            // Each object is kept once, even when several sample rays hit it.
            if (obj != null && !mySlashPointList.Contains(obj))
            {
                mySlashPointList.Add(obj);
            }
        }
    }

    bool isSlashSucess()
    {
        for (int i = 0; i < mySlashPointList.Count; i++)
        {
            if (mySlashPointList[i].myIsBlockSlash)
                return false;
        }
        return true;
    }

    public GameObject getSlashItem(Vector3 touchPoint)
    {
        Ray ray = Camera.main.ScreenPointToRay(touchPoint);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, 1000, GlobalRes.LAYER_SLASH))
        {
            return hit.transform.gameObject;
        }
        return null;
    }

    public bool isSlashWholeObject(Vector3 startPoint, Vector3 endPoint, SlashObject slashObject)
    {
        // Returns true only when neither endpoint's first hit is this object, that is, the swipe
        // began and ended off it.
        if (getSlashItem(startPoint) != slashObject.gameObject && getSlashItem(endPoint) != slashObject.gameObject)
        {
            return true;
        }
        return false;
    }

}
