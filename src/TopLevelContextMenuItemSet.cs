/*
 * Builds the root context menu: give resources, a layout submenu shown only in the galaxy view,
 * and Back. The items are rebuilt only when forced or when the list is empty.
 */
using UnityEngine;

public class TopLevelContextMenuItemSet : ContextMenuItemSet<ContextMenuItem>
{
    private TopLevelContextMenuItemSet()
    {
        InputContext = InputContext.ContextMenu_TopLevel;
    }

    public static readonly TopLevelContextMenuItemSet Instance = new TopLevelContextMenuItemSet();

    public override bool Refresh( bool ForceFullRefresh )
    {
        if ( ForceFullRefresh || this.MenuItems.Count <= 0 )
        {
            MenuItems.Clear();

            MenuItems.Add(new KeyBindContextMenuItem(KeyBind.ContextMenu_TopLevel_OpenGiveResourcesContextMenu, KeyBindData.GetDataForBind( KeyBind.ContextMenu_TopLevel_OpenGiveResourcesContextMenu ).Name));
            // Galaxy view is checked only at rebuild time, so the layout entry does not appear or
            // vanish until the next rebuild.
            if (Game.Instance.ShowGalaxyView)
                MenuItems.Add(new KeyBindContextMenuItem(KeyBind.ContextMenu_TopLevel_OpenContextMenu_SwitchGalaxyLayout, KeyBindData.GetDataForBind(KeyBind.ContextMenu_TopLevel_OpenContextMenu_SwitchGalaxyLayout).Name));
                
            // Back here has no target menu set.
            MenuItems.Add(new SwitchMenuContextMenuItem(null, Language.Current.GetValue("ContextMenu_Back")));
            return true;
        }
        return false;
    }
}
