/*
 * Keeps a fixed array of item slots and mirrors every add and remove onto the game UI and the item
 * camera. Both are fetched from StageManager in init, so init must run before items are added or
 * removed. Taps go through selectItemByIndex, which toggles single selection. Once
 * setMultiSelectItem has registered a pair and its result, it also watches for that pair being
 * selected together. When both are selected, the flagged items are removed, the result is added, a
 * sound plays and all selection is cleared.
 */
using UnityEngine;
using System.Collections.Generic;

public class InventoryManager 
{
    /// <summary>
    /// Empty slots are null, and the slot index is the value passed to the UI calls.
    /// </summary>
    public Item[] myItemList = new Item[GlobalRes.TOTAL_ITEM_BOX];

    private GameUI myGameUI;
    private ItemCameraControl myItemCameraControl;
    private bool myInitFlag = false;

    //for multi select
    private bool myMultiSelectFlag = false;
    private bool mySetupMultiSelectFlag = false;
    private Item myMultiSelectItemA;
    private Item myMultiSelectItemB;
	private Item myMultiSelectResultItem;
    private bool myIsToRemoveItemA;
    private bool myIsToRemoveItemB;

    public void init()
    {
        // Repeat calls return at once, so slots filled after the first init are not wiped.
        if (myInitFlag)
            return;

        myInitFlag = true;
        myGameUI = StageManager.getInstance().myUIManager.myGameUI;
        myItemCameraControl = StageManager.getInstance().myItemCameraControl;

        for (int i = 0; i < myItemList.Length; i++)
        {
            myItemList[i] = null;
        }
    }
	/// <summary>
	/// Fills the lowest empty slot. With checkOnly it only reports whether a free slot exists. It
	/// returns false when every slot is full.
	/// </summary>
	public bool addItem(Item item,bool checkOnly=false){
		
		
		for(int i=0;i<myItemList.Length;i++){
			if(myItemList[i]==null){
				if(!checkOnly){
					myItemList[i] = item;
					myGameUI.addItem(item,i);
					myItemCameraControl.addToItemCamera(item);
				}
				return true;
			}
		}
		return false;
	}

    /// <summary>
    /// Clears only the first slot holding itemID and hides that item's target object; an unknown ID
    /// does nothing.
    /// </summary>
    public void removeItem(int itemID)
    {
		for(int i=0;i<myItemList.Length;i++){
			if(myItemList[i]!=null&&myItemList[i].myItemID==itemID){
                myItemList[i].myTargetObject.SetActive(false);
				myItemList[i] = null;
				myGameUI.removeItem(i);
				return;
			}
		}
    }

	/// <summary>
	/// index must lie within the slot array; an empty slot returns false and changes nothing.
	/// </summary>
	public bool selectItemByIndex(int index){

        if (myItemList[index] == null)
            return false;

        // With no combination registered, a tap toggles this item and deselects every other item.
        if (!mySetupMultiSelectFlag)
        {
            //if not multi select mode
            for(int i = 0; i < myItemList.Length; i++)
            {
                if (i != index)
                {
                    if (myItemList[i] != null)
                    {
                        myItemList[i].myIsSelect = false;
                        myGameUI.setSelectItem(i, false, false);
                    }
                }
            }

            //to set selected item
            myItemList[index].myIsSelect = !myItemList[index].myIsSelect;
            myGameUI.setSelectItem(index, myItemList[index].myIsSelect, true);
			return true;
        }
        else
        {
            //if on multi select mode, set single process to multi select mode
            if (!myMultiSelectFlag)
            {
                //if is single select mode
                for (int i = 0; i < myItemList.Length; i++)
                {
                    if (i != index)
                    {
                        if (myItemList[i] != null)
                        {
                            myItemList[i].myIsSelect = false;
                            myGameUI.setSelectItem(i, false, false);
                        }
                    }
                }

                //to set selected item
                myItemList[index].myIsSelect = !myItemList[index].myIsSelect;
                myGameUI.setSelectItem(index, myItemList[index].myIsSelect, true);

                // Selecting A or B on its own arms multi-select mode for the next tap.
                List<Item> items = getSelectedItems();
                if (items.Count == 1)
                {
                    if (items[0] == myMultiSelectItemA || items[0] == myMultiSelectItemB)
                    {
                        //only select one of possible multi select item
                        //enter multi select mode
                        myMultiSelectFlag = true;
                    }
                }
                return true;
            }
            else
            {
                //in multi select mode
				
                if (myItemList[index].myIsSelect) {
                    myMultiSelectFlag = false;
                    //un-select case
                    myItemList[index].myIsSelect = !myItemList[index].myIsSelect;
                    myGameUI.setSelectItem(index, myItemList[index].myIsSelect, true);
					return true;
				}
                //to set selected item
                myItemList[index].myIsSelect = !myItemList[index].myIsSelect;
                myGameUI.setSelectItem(index, myItemList[index].myIsSelect, false);


                List<Item> items = getSelectedItems();
                // getSelectedItems lists items in slot order, so the pair is checked in both
                // orders.
                if (items.Count == 2)
                {
                    if ((items[0] == myMultiSelectItemA && items[1] == myMultiSelectItemB)
                       || (items[0] == myMultiSelectItemB && items[1] == myMultiSelectItemA))
                    {
                        //Combine Priority Remove Flag
						if (myIsToRemoveItemA)
                            removeItem(myMultiSelectItemA.myItemID);
                        if (myIsToRemoveItemB)
                            removeItem(myMultiSelectItemB.myItemID);

                        // Clearing the setup flag lets setMultiSelectItem register the next
                        // combination.
                        mySetupMultiSelectFlag = false;
                        myMultiSelectFlag = false;
                        addItem(myMultiSelectResultItem);
						
						//audio
                        AudioManager.playEff(GlobalRes.EFF_UI_ITEM_COMBINE);
                        unselectAllItems();
                        return true;
                    }
                }


                // Any other two-item selection ends here. unselectAllItems clears everything, then
                // the toggle turns the tapped item back on, so only that item stays selected and
                // multi-select mode ends.
                if (items.Count == 2)
                {
                    if (items[1] != myMultiSelectItemA || items[1] != myMultiSelectItemB)
                    {
                        unselectAllItems();
                        myMultiSelectFlag = false;
                        //un-select case
                        myItemList[index].myIsSelect = !myItemList[index].myIsSelect;
                        myGameUI.setSelectItem(index, myItemList[index].myIsSelect, true);
                        return true;
                    }
                } 

                return true;
            }
        }
    }

    //-1 for not selected
    public int getSelectedItemIndex()
    {
        // The scan starts at slot 0, so when several items are selected the lowest index wins.
        for (int i = 0; i < myItemList.Length; i++)
        {
            if (myItemList[i] == null)
                continue;
            if (myItemList[i].myIsSelect)
                return i;
        }
        return -1;
    }

    public void setEnableMultiSelection(bool enable)
    {
        // Sets the multi-select state directly, without the pair check that normally arms it.
        myMultiSelectFlag = enable;
    }

    public void unselectAllItems()
    {
		for(int i = 0; i < myItemList.Length; i++)
        {
            if (myItemList[i] != null)
            {
                myItemList[i].myIsSelect = false;
            }
            // The UI is reset for empty slots as well.
            myGameUI.setSelectItem(i, false, false);
        }
    }

    public int getItemIdByIndex(int index)
    {
        if (myItemList[index] == null)
            return -1;
        return myItemList[index].myItemID;
    }

    public bool hasSelectedItem()
    {
        for (int i = 0; i < myItemList.Length; i++)
        {
            if (myItemList[i] == null)
                continue;
            if (myItemList[i].myIsSelect)
                return true;
        }
		return false;
    }

    public bool isItemSelected(int itemID)
    {
        // Matches the first slot with that ID; an ID that is not held counts as unselected.
        for (int i = 0; i < myItemList.Length; i++)
        {
            if (myItemList[i] != null && myItemList[i].myItemID == itemID)
                return myItemList[i].myIsSelect;
        }
        return false;
    }

    public List<Item> getSelectedItems()
    {
        List<Item> selectedItem = new List<Item>();
        for (int i = 0; i < myItemList.Length; i++)
        {
            if (myItemList[i] == null)
                continue;
            if (myItemList[i].myIsSelect)
                selectedItem.Add(myItemList[i]);
        }
        return selectedItem;
    }


    /// <summary>
    /// Only one combination can be pending; later calls are logged and ignored until the pair is
    /// combined. Both items are removed on combining unless their flags say otherwise.
    /// </summary>
    public void setMultiSelectItem(Item itemA, Item itemB,Item combineItem, bool isToRemoveItemA = true, bool isToRemoveItemB = true)
    {
        if (mySetupMultiSelectFlag)
        {
            Debug.Log("Another set of Multiselect is setup");
            return;
        }

        mySetupMultiSelectFlag = true;
        myMultiSelectItemA = itemA;
        myMultiSelectItemB = itemB;
        myIsToRemoveItemA = isToRemoveItemA;
        myIsToRemoveItemB = isToRemoveItemB;
        myMultiSelectResultItem = combineItem;
    }

    public void process()
    {
    }

}
