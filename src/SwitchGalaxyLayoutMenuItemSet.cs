/*
 * Builds the context-menu page for choosing a galaxy layout: the official one, your own alternate,
 * player 1 to 8 alternates, resetting your alternate to the official one, and a Back entry. The
 * single static Instance rebuilds its items in Refresh only when forced or when the list is empty,
 * and returns whether it rebuilt. Each layout entry is a key-bind item captioned with that bind's
 * name from KeyBindData, so the layout actions themselves are tied to the key binds. The Back
 * entry switches to the top-level menu set.
 */
using UnityEngine;

public class SwitchGalaxyLayoutMenuItemSet : ContextMenuItemSet<ContextMenuItem>
{
    private SwitchGalaxyLayoutMenuItemSet()
    {
        // Marks this page's input context so that its key binds apply while it is open.
        InputContext = InputContext.ContextMenu_SwitchGalaxyLayout;
    }

    public static readonly SwitchGalaxyLayoutMenuItemSet Instance = new SwitchGalaxyLayoutMenuItemSet();

    public override bool Refresh( bool ForceFullRefresh )
    {
        // After the first build the items are kept until a forced refresh.
        if ( ForceFullRefresh || this.MenuItems.Count <= 0 )
        {
            // Clearing first stops a forced refresh from adding the items a second time.
            MenuItems.Clear();

            MenuItems.Add(new KeyBindContextMenuItem(KeyBind.ContextMenu_SwitchGalaxyLayout_SwitchGalaxyLayoutToOfficial, KeyBindData.GetDataForBind( KeyBind.ContextMenu_SwitchGalaxyLayout_SwitchGalaxyLayoutToOfficial ).Name));
            MenuItems.Add(new KeyBindContextMenuItem(KeyBind.ContextMenu_SwitchGalaxyLayout_SwitchGalaxyLayoutToMyAlternate, KeyBindData.GetDataForBind(KeyBind.ContextMenu_SwitchGalaxyLayout_SwitchGalaxyLayoutToMyAlternate).Name));
            MenuItems.Add(new KeyBindContextMenuItem(KeyBind.ContextMenu_SwitchGalaxyLayout_SwitchGalaxyLayoutToPlayer1Alternate, KeyBindData.GetDataForBind(KeyBind.ContextMenu_SwitchGalaxyLayout_SwitchGalaxyLayoutToPlayer1Alternate).Name));
            MenuItems.Add(new KeyBindContextMenuItem(KeyBind.ContextMenu_SwitchGalaxyLayout_SwitchGalaxyLayoutToPlayer2Alternate, KeyBindData.GetDataForBind(KeyBind.ContextMenu_SwitchGalaxyLayout_SwitchGalaxyLayoutToPlayer2Alternate).Name));
            MenuItems.Add(new KeyBindContextMenuItem(KeyBind.ContextMenu_SwitchGalaxyLayout_SwitchGalaxyLayoutToPlayer3Alternate, KeyBindData.GetDataForBind(KeyBind.ContextMenu_SwitchGalaxyLayout_SwitchGalaxyLayoutToPlayer3Alternate).Name));
            MenuItems.Add(new KeyBindContextMenuItem(KeyBind.ContextMenu_SwitchGalaxyLayout_SwitchGalaxyLayoutToPlayer4Alternate, KeyBindData.GetDataForBind(KeyBind.ContextMenu_SwitchGalaxyLayout_SwitchGalaxyLayoutToPlayer4Alternate).Name));
            MenuItems.Add(new KeyBindContextMenuItem(KeyBind.ContextMenu_SwitchGalaxyLayout_SwitchGalaxyLayoutToPlayer5Alternate, KeyBindData.GetDataForBind(KeyBind.ContextMenu_SwitchGalaxyLayout_SwitchGalaxyLayoutToPlayer5Alternate).Name));
            MenuItems.Add(new KeyBindContextMenuItem(KeyBind.ContextMenu_SwitchGalaxyLayout_SwitchGalaxyLayoutToPlayer6Alternate, KeyBindData.GetDataForBind(KeyBind.ContextMenu_SwitchGalaxyLayout_SwitchGalaxyLayoutToPlayer6Alternate).Name));
            MenuItems.Add(new KeyBindContextMenuItem(KeyBind.ContextMenu_SwitchGalaxyLayout_SwitchGalaxyLayoutToPlayer7Alternate, KeyBindData.GetDataForBind(KeyBind.ContextMenu_SwitchGalaxyLayout_SwitchGalaxyLayoutToPlayer7Alternate).Name));
            MenuItems.Add(new KeyBindContextMenuItem(KeyBind.ContextMenu_SwitchGalaxyLayout_SwitchGalaxyLayoutToPlayer8Alternate, KeyBindData.GetDataForBind(KeyBind.ContextMenu_SwitchGalaxyLayout_SwitchGalaxyLayoutToPlayer8Alternate).Name));
            MenuItems.Add(new KeyBindContextMenuItem(KeyBind.ContextMenu_SwitchGalaxyLayout_ResetMyAlternateLayoutToOfficial, KeyBindData.GetDataForBind(KeyBind.ContextMenu_SwitchGalaxyLayout_ResetMyAlternateLayoutToOfficial).Name));

            // Back returns to the top-level menu, the page that opens this one.
            MenuItems.Add(new SwitchMenuContextMenuItem(TopLevelContextMenuItemSet.Instance, Language.Current.GetValue("ContextMenu_Back")));
            // True means the items were rebuilt; false means the existing list was kept.
            return true;
        }
        return false;
    }
}
