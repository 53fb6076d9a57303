/// <summary>
/// Builds one row of player-editing controls in a parent window: a name textbox, an active/disabled
/// state dropdown, a role dropdown and a colour swatch dropdown, added to the parent in that order.
/// The state dropdown uses a shared static list and the colour dropdown uses
/// Player.AvailableColors. The role dropdown starts with no items, so its items have to be supplied
/// before it can be used.
/// </summary>
public class ManagePlayersLineItem
{
    public enum LineItemState
    {
        Active,
        Disabled
    }

    /// <summary>
    /// Item list shared by every row's state dropdown, filled once by the static constructor with
    /// both enum values.
    /// </summary>
    static readonly System.Collections.Generic.List<ManagePlayersLineItem.LineItemState> StateList;

    static ManagePlayersLineItem()
    {
        ManagePlayersLineItem.StateList = new System.Collections.Generic.List<ManagePlayersLineItem.LineItemState>();
        ManagePlayersLineItem.StateList.Add(ManagePlayersLineItem.LineItemState.Active);
        ManagePlayersLineItem.StateList.Add(ManagePlayersLineItem.LineItemState.Disabled);
    }

    public readonly ZenmevelTextbox NameTextbox;
    public readonly ZenmevelSingleSelectDropdown<ManagePlayersLineItem.LineItemState> StateSelect;
    public readonly ZenmevelSingleSelectDropdown<HumanPlayerRoleData> RoleSelect;
    public readonly ZenmevelSingleSelectDropdown<UnityEngine.Color> ColorSelect;

    public ManagePlayersLineItem(AbstractZenmevelWindow ParentWindow)
    {
        this.NameTextbox = ParentWindow.AddTextbox(150, 26, string.Empty);
        this.StateSelect = ParentWindow.AddSingleSelect<ManagePlayersLineItem.LineItemState>(100, 26, ManagePlayersLineItem.StateList, null, delegate(ManagePlayersLineItem.LineItemState Item, bool IsForExpandedList) {
            return Language.Current.GetValue("ManagePlayers_Status" + Item.ToString());
        });
        this.RoleSelect = ParentWindow.AddSingleSelect<HumanPlayerRoleData>(130, 26, null, null, delegate(HumanPlayerRoleData Item, bool IsForExpandedList) {
            return Language.Current.GetValue("ManagePlayers_HumanPlayerRole_" + Item.Role.ToString ());
        });
        // Each colour is drawn as a solid-colour texture rather than as text, and the two offsets
        // below move that swatch in by 3 on each axis.
        this.ColorSelect = ParentWindow.AddSingleSelect<UnityEngine.Color>(25, 26, Player.AvailableColors, null, delegate(UnityEngine.Color Item, bool IsForExpandedList) {
        return ColorMath.GetSolidColorTexture_SideLength16_Alpha1(Item);
        });
        this.ColorSelect.InternalContentDrawingOffsetX = 3;
        this.ColorSelect.InternalContentDrawingOffsetY = 3;
    }
}
