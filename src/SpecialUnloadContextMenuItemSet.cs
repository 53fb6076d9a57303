using Zenmevel.Universal;
using System;
using System.Collections.Generic;//for List and Comparison

/// <summary>
/// The context menu when specifically unloading a transport
/// </summary>
public class SpecialUnloadContextMenuItemSet : ContextMenuItemSet<SpecialUnloadContextMenuItem>
{
    private bool needsFullRefresh = true;
    private readonly List<ForegroundObject> tempTransportingObjects = new List<ForegroundObject>();

    // ===================================================== // SINGLETON // ===================================================== //
    public static readonly SpecialUnloadContextMenuItemSet Instance = new SpecialUnloadContextMenuItemSet();
    private SpecialUnloadContextMenuItemSet()
    {
        InputContext = InputContext.ContextMenu_SpecialUnload;//this needs to be set in order to get hotkey inputs when the context menu isn't open
    }
    // ======================================================================================================================= //


    public override bool Refresh(bool ForceFullRefresh)
    {
        List<ForegroundObject> selectedObjs = Game.Instance.selectedObjs;
        // An empty selection also ends up with no items, because no transports are found.
        if (selectedObjs == null)
        {
            MenuItems.Clear();
            return true;
        }

        //pre-check for any transporting objects
        tempTransportingObjects.Clear();
        foreach (ForegroundObject fgObj in selectedObjs)
        {
            if (fgObj.TransportObjects != null && fgObj.TransportObjects.Count > 0)
            {
                tempTransportingObjects.Add(fgObj);
            }
        }
        if (tempTransportingObjects.Count == 0)
        {
            MenuItems.Clear();
            return true;
        }

        bool needsNewContextMenuItems = false;
        if (needsFullRefresh || ForceFullRefresh)
        {
            MenuItems.Clear();
            // Index 0 is always the null-type unload-everything entry; the loops below depend on
            // it staying first.
            MenuItems.Add(new SpecialUnloadContextMenuItem(null));//first item is the list-wide 
            needsNewContextMenuItems = true;
        }

        //reset counts
        foreach (SpecialUnloadContextMenuItem item in MenuItems)
        {
            item.TransportedCount = 0;
        }

        //loop through the selected units
        bool needsNewMenuItem;
        foreach (ForegroundObject transportFgObj in tempTransportingObjects)
        {
            //loop through each object the transport is carrying
            foreach (ForegroundObject carriedFgObj in transportFgObj.TransportObjects)
            {
                // The first entry counts every carried unit, while the entries after it count per
                // unit type.
                MenuItems[0].TransportedCount++;//every unit could be transported, after all     
                needsNewMenuItem = true;
                for (int i = 1; i < MenuItems.Count; i++)//start at index = 1, since index 0 is dedicated to the list-wide unload, which we don't want to add to the TransportedCount
                {
                    if (MenuItems[i].TransportedType.Immutable.Type == carriedFgObj.UnitData.Immutable.Type)
                    {
                        MenuItems[i].TransportedCount++;
                        needsNewMenuItem = false;
                        break;//we break instead of continuing since we already found the right unit type
                    }
                }
                if (needsNewMenuItem)
                {
                    MenuItems.Add(new SpecialUnloadContextMenuItem(carriedFgObj.UnitData) { TransportedCount = 1 });
                    needsNewContextMenuItems = true;
                }
            }
        }
        tempTransportingObjects.Clear();

        //remove anything which has a TransportedCount of 0 (so a unit which was removed )
        for (int i = MenuItems.Count - 1; i >= 0; i--)//backwards since we're taking things away
        {
            if (MenuItems[i].TransportedCount == 0)
            {
                MenuItems.RemoveAt(i);
                needsNewContextMenuItems = true;
            }
        }

        //sort the resulting list
        if (needsNewContextMenuItems && MenuItems.Count > 1)//if we actually needed a new context menu item, assume the list needs a re-sort as well
        {
            // Null-type entries sort first, so the unload-all entry stays at index 0; the rest are
            // ordered by short name.
            MenuItems.Sort(delegate (SpecialUnloadContextMenuItem Left, SpecialUnloadContextMenuItem Right)
            {
                if (Left.TransportedType == null)
                {
                    if (Right.TransportedType == null)
                    {
                        return 0;
                    }
                    return -1;
                }
                if (Right.TransportedType == null)
                {
                    return 1;
                }
                return Left.TransportedType.Immutable.ShortName.CompareTo(Right.TransportedType.Immutable.ShortName);
            });
        }

        return true;
    }
}
