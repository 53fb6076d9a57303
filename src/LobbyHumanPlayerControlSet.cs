/*
 * Builds one human player slot's lobby row: slot state dropdown, ready toggle, role, color and
 * handicap. The slot state handler runs only on the host. It turns a selection into a kick or into
 * an open, closed or reserved slot, hides the other controls and releases any planets the slot
 * controlled. Role, color and handicap changes all go through
 * UseControlStateToUpdatePlayerStructureAndSendOverNetwork, which writes them into the Player
 * entry, applies role and color rules and sends a player update. Reserved slots get a numbered
 * default name from GetDefaultReservedNameForRole, chosen so it differs from the names of the
 * other human slots.
 */
using UnityEngine;
using Zenmevel.Universal;
using System.Collections.Generic;

public class LobbyHumanPlayerControlSet
{
    /// <summary>
    /// Dropdown choices, not player types: Closed and Reserved both become PlayerType.Closed, and
    /// Reserved also sets SlotIsReservedInLobby.
    /// </summary>
    public enum LobbyHumanPlayerSlotState
    {
        Closed,
        Open,
        Reserved,
    }
    /// <summary>
    /// Name given to open and closed slots, and returned by GetDefaultReservedNameForRole if it
    /// ends with no result.
    /// </summary>
    public const string EMPTY_PLAYER_SLOT_NAME = "???";

    /// <summary>
    /// Lists in order of displaying each optional item, beginning with the base game set and including later additions in each successive list
    /// </summary>
    public static readonly List<LobbyHumanPlayerSlotState> SlotStateListWithout4thExpansion;
    /// <summary>
    /// Built from the list without Reserved and then given Reserved at the end, so Closed and Open
    /// keep the same indices in both lists.
    /// </summary>
    public static readonly List<LobbyHumanPlayerSlotState> SlotStateListWith4thExpansion;
    static LobbyHumanPlayerControlSet()
    {
        SlotStateListWithout4thExpansion = new List<LobbyHumanPlayerSlotState>();
        SlotStateListWith4thExpansion = new List<LobbyHumanPlayerSlotState>();

        SlotStateListWithout4thExpansion.Add(LobbyHumanPlayerSlotState.Closed);
        SlotStateListWithout4thExpansion.Add(LobbyHumanPlayerSlotState.Open);

        SlotStateListWith4thExpansion.AddRange(SlotStateListWithout4thExpansion);
        SlotStateListWith4thExpansion.Add(LobbyHumanPlayerSlotState.Reserved); //Append to the end
    }
    public readonly ZenmevelSingleSelectDropdown<LobbyHumanPlayerSlotState> SlotStateSelect;
    public readonly int PlayerNumber;
    public readonly ZenmevelToggle PlayerIsReadyToggle;
    public readonly ZenmevelSingleSelectDropdown<HumanPlayerRoleData> RoleSelect;
    public readonly ZenmevelSingleSelectDropdown<Color> PlayerColorSelect;
    public readonly ZenmevelSingleSelectDropdown<int> PlayerHandicapSelect;

    public LobbyHumanPlayerControlSet(AbstractZenmevelWindow ParentWindow, int PlayerNumber)
    {
        this.PlayerNumber = PlayerNumber;
        {
            //Initialize contents
            SlotStateSelect = ParentWindow.AddSingleSelect<LobbyHumanPlayerSlotState>(150, 26, SlotStateListWithout4thExpansion, delegate(LobbyHumanPlayerSlotState Item, LobbyHumanPlayerSlotState OldItem)
            {
                //Selection changed
                if (!Game.Instance.IsGameHostNonSim)
                    return;
                // The old type and name are kept so that an update is sent only when one of them
                // really changes.
                Player Player = Game.Instance.players[this.PlayerNumber];
                PlayerType OldType = Player.Type;
                string OldName = Player.Name; //Save this too so we can catch name changes for reserved slots

                // Type is set to Player before branching, and each later branch either returns or
                // sets the real type. Comparing with OldType then shows whether anything changed:
                // choosing Closed on an already closed slot ends with the same type and name, so
                // nothing is sent.
                Player.Type = PlayerType.Player; //Use this as a basis to check whether an actual change has occured, so we can trigger other effects

                // With a human in the slot, Closed or Reserved kicks them through KickPlayer and
                // stops here; the slot's fields are not changed by this handler.
                if (OldType == PlayerType.Player)
                {
                    if (Item == LobbyHumanPlayerSlotState.Closed || Item == LobbyHumanPlayerSlotState.Reserved)
                    {
                        //Kicking a human player
                        Game.Instance.KickPlayer(PlayerNumber);
                        return; //Don't continue handling this event
                    }
                }
                // Choosing Open while a human holds the slot is ignored.
                if (OldType == PlayerType.Player && Item == LobbyHumanPlayerSlotState.Open)
                {
                    //Don't update with the player's information being cleared, that state isn't supported
                    return; //Don't continue handling this event
                }

                if (Item == LobbyHumanPlayerSlotState.Closed || Item == LobbyHumanPlayerSlotState.Open || Item == LobbyHumanPlayerSlotState.Reserved)
                {
                    //Transitioning from a human player to a non-human player, clear out some stuff
                    if (Item == LobbyHumanPlayerSlotState.Open)
                    {
                        Player.Type = PlayerType.Open;
                        Player.SlotIsReservedInLobby = false;
                        Player.Name = EMPTY_PLAYER_SLOT_NAME;
                    }
                    else if (Item == LobbyHumanPlayerSlotState.Reserved)
                    {
                        Player.Type = PlayerType.Closed;
                        Player.SlotIsReservedInLobby = true;
                        Player.HumanPlayerRole = HumanPlayerRole.FreeAgent;
                        Player.Name = GetDefaultReservedNameForRole(Player.HumanPlayerRole);
                    }
                    else
                    {
                        Player.Type = PlayerType.Closed;
                        Player.SlotIsReservedInLobby = false;
                        Player.Name = EMPTY_PLAYER_SLOT_NAME;
                    }

                    //Before the next refresh of the galaxy setup window, it will update the select menus, but we should immediately hide these
                    PlayerColorSelect.IsVisible = false;
                    RoleSelect.IsVisible = false;
                    PlayerHandicapSelect.IsVisible = false;
                    PlayerIsReadyToggle.IsVisible = false;

                    //This also signals that the slot is no longer being used by a human player, clear any homeworlds they had
                    List<Planet> Homeworlds = Game.Instance.planets;
                    for (int i = 0; i < Homeworlds.Count; i++)
                    {
                        Planet Planet = Homeworlds[i];
                        if (Planet.ControllingPlayer == PlayerNumber)
                            Game.Instance.SendPlanetControlChangeNotice(Planet.PlanetNumber, -1); //Redundant-ish
                    }
                }
                if (Player.Type == PlayerType.Player)
                {
                    //Show these now
                    PlayerIsReadyToggle.IsVisible = true;
                    RoleSelect.IsVisible = true;
                    PlayerColorSelect.IsVisible = true;
                    PlayerHandicapSelect.IsVisible = true;

                    // Each of these controls can be changed only on the process whose UI belongs
                    // to this slot's player.
                    PlayerIsReadyToggle.IsEnabled = this.PlayerNumber == Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor); //Host manages this
                    RoleSelect.IsEnabled = this.PlayerNumber == Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);
                    PlayerHandicapSelect.IsEnabled = this.PlayerNumber == Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);
                    PlayerColorSelect.IsEnabled = this.PlayerNumber == Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);

                    Player.HumanPlayerRole = HumanPlayerRole.Normal; //Reset
                }
                // Sends the player update only when the slot's type or name differs from before.
                if (OldType != Player.Type || OldName != Player.Name)
                {
                    Game.Instance.SendPlayerUpdate(this.PlayerNumber, -1, false);
                }
            },
            delegate (LobbyHumanPlayerSlotState Item, bool IsForExpandedList)
            {
                // Closed and Reserved show the kick wording to the host while a human holds the
                // slot. Open shows the player's name, with the trial suffix for trial players, or
                // the open-slot text. With Ancient Shadows enabled, the collapsed label uses the
                // champion variant.
                switch (Item)
                {
                    case LobbyHumanPlayerSlotState.Closed:
                        Player Player = Game.Instance.players[this.PlayerNumber];
                        return Game.Instance.IsGameHostNonSim && Player.Type == PlayerType.Player ? Language.Current.GetValue("KickPlayer") : Language.Current.GetValue("SlotClosed");
                    case LobbyHumanPlayerSlotState.Reserved:
                        Player = Game.Instance.players[this.PlayerNumber];
                        return Game.Instance.IsGameHostNonSim && Player.Type == PlayerType.Player ? Language.Current.GetValue("KickPlayerAndReserveSlot") : Language.Current.GetValue("SlotReserved");
                    case LobbyHumanPlayerSlotState.Open:
                        Player = Game.Instance.players[this.PlayerNumber];
                        return Player.Type == PlayerType.Player ? Player.Name + (Player.IsTrialPlayer || (Player.Number == Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor) && Game.IsTrialMode) ? Language.Current.GetValue("TrialPlayer") : string.Empty) : (Game.Instance.Options.EnabledExpansions[(int)Expansion.AncientShadows] && !IsForExpandedList ? Language.Current.GetValue("SlotOpenCanAddChampion") : Language.Current.GetValue("SlotOpen"));
                    default:
                        return "Error: unexpected state";
                }
            });

            SlotStateSelect.SetItemMouseoverDelegate(delegate (LobbyHumanPlayerSlotState Item)
            {
                //mouseover second-level
                if (ZenmevelGUIManager.Instance.ExpandedDropdown == null || ZenmevelGUIManager.Instance.ExpandedDropdown == SlotStateSelect)
                {
                    // The tooltip key is built from the enum name, for example
                    // "LobbyHumanPlayerSlotState_Open_Tooltip".
                    ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("LobbyHumanPlayerSlotState_" + Item.ToString() + "_Tooltip"), TooltipLinePriorityType.DropdownItem);
                }
            });

            PlayerIsReadyToggle = ParentWindow.AddToggle(20, 20, string.Empty, null);
            // Copies the toggle state into IsReadyToStart and sends a readiness update for this
            // slot.
            PlayerIsReadyToggle.SetChangedDelegate(delegate (bool Item)
            {
                //Changed
                Player Player = Game.Instance.players[this.PlayerNumber];
                Player.IsReadyToStart = PlayerIsReadyToggle.GetIsOn();
                
                Game.Instance.SendReadinessUpdate(this.PlayerNumber, -1, false);

                return true;
            });

            // Created with no items.
            RoleSelect = ParentWindow.AddSingleSelect<HumanPlayerRoleData>(120, 26, null, delegate (HumanPlayerRoleData Item, HumanPlayerRoleData OldItem)
            {
                //Selection changed
                UseControlStateToUpdatePlayerStructureAndSendOverNetwork();
            },
            delegate (HumanPlayerRoleData Item, bool IsForExpandedList)
            {
                // Label and tooltip keys are built from the role enum name.
                return Language.Current.GetValue("ManagePlayers_HumanPlayerRole_" + Item.Role.ToString());
            });

            RoleSelect.SetItemMouseoverDelegate(delegate (HumanPlayerRoleData Item)
            {
                //mouseover second-level
                if (ZenmevelGUIManager.Instance.ExpandedDropdown == null || ZenmevelGUIManager.Instance.ExpandedDropdown == RoleSelect)
                {
                    ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("HumanPlayerRole_" + Item.Role.ToString() + "_Tooltip"), TooltipLinePriorityType.DropdownItem);
                }
            });

            PlayerColorSelect = ParentWindow.AddSingleSelect<Color>(25, 26, Player.AvailableColors, delegate (Color Item, Color OldItem)
            {
                //Selection changed
                UseControlStateToUpdatePlayerStructureAndSendOverNetwork();
            },
            delegate (Color Item, bool IsForExpandedList)
            {
                return ColorMath.GetSolidColorTexture_SideLength16_Alpha1(Item);
            });
            PlayerColorSelect.InternalContentDrawingOffsetX = 3;
            PlayerColorSelect.InternalContentDrawingOffsetY = 3;

            PlayerHandicapSelect = ParentWindow.AddSingleSelect<int>(60, 26, Configuration.ValidPlayerHandicaps, delegate (int Item, int OldItem)
            {
                //Selection changed
                UseControlStateToUpdatePlayerStructureAndSendOverNetwork();
            },
            delegate (int Item, bool IsForExpandedList)
            {
                return Item.ToString() + "%";
            });
            PlayerHandicapSelect.SetItemMouseoverDelegate(delegate (int Item)
            {
                //mouseover second-level
                if (ZenmevelGUIManager.Instance.ExpandedDropdown == null || ZenmevelGUIManager.Instance.ExpandedDropdown == PlayerHandicapSelect)
                {
                    ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("THandicap") + "\n" + Language.Current.GetValue("DHandicap"), TooltipLinePriorityType.DropdownItem, ParentWindow.GetTooltipAnchorX(), ParentWindow.GetTooltipAnchorY());
                }
            });
        }
    }
    /// <summary>
    /// RoleName is a localized format string filled with a counter starting at 1. The counter rises
    /// until no other human control set's player has that name, and this slot is skipped so its own
    /// current name never blocks it. If "X 1" and "X 2" are taken elsewhere, the result is "X 3".
    /// </summary>
    private string GetDefaultReservedNameForRole(HumanPlayerRole Role)
    {
        string RoleName = Language.Current.GetValue("DefaultReservedNameForRole_" + Role);

        int Num = 0;
        string Result = null;

        bool Break = true;
        // Break means "keep searching": it is cleared before each pass and set again on a name
        // conflict.
        while (Break)
        {
            Num++; //Always start at 1
            Result = string.Format(RoleName, Num);
            Break = false;

            //Check for desired result already being taken
            for (int i = 0; i < LobbyPlayer.Instance.HumanPlayerControlSets.Count; i++)
            {
                LobbyHumanPlayerControlSet HumanPlayer = LobbyPlayer.Instance.HumanPlayerControlSets[i];
                if (HumanPlayer == this)
                    continue;
                Player Player = Game.Instance.players[HumanPlayer.PlayerNumber];
                if (Player.Name == Result)
                {
                    //Conflict, try next number
                    Break = true;
                    break;
                }
            }
        }
        return Result == null ? EMPTY_PLAYER_SLOT_NAME : Result;
    }
    /// <summary>
    /// Writes the role, color and handicap controls into this slot's Player entry and sends it.
    /// RoleSelect must have a selected item, since its Role is read without a null check.
    /// </summary>
    public void UseControlStateToUpdatePlayerStructureAndSendOverNetwork()
    {
        Player Player = Game.Instance.players[PlayerNumber];
        Player.HumanPlayerRole = RoleSelect.GetSelectedItem().Role;
        // A Closed type reaching this point is a reserved slot, so its default name is rebuilt for
        // the new role.
        if (Player.Type == PlayerType.Closed)
        {
            //This is a reserved slot
            Player.Name = GetDefaultReservedNameForRole(Player.HumanPlayerRole);
        }
        Player.Color = PlayerColorSelect.GetSelectedItem();
        Player.HandicapInteger = PlayerHandicapSelect.GetSelectedItem();

        // HelperOnly and FreeAgent roles always end with handicap 0, overriding whatever the
        // handicap select holds.
        switch (Player.HumanPlayerRole)
        {
            case HumanPlayerRole.HelperOnly:
            case HumanPlayerRole.FreeAgent:
                Player.HandicapInteger = 0;
                break;
        }

        // A white pick is stored as RoyalBlue instead.
        if (Player.Color == ColorMath.White)
            Player.Color = ColorMath.RoyalBlue; //White is reserved for AI piles

        Game.Instance.SendPlayerUpdate(PlayerNumber, -1, false);

        // If the updated player may not select homeworlds, every planet this slot controls gets a
        // control change notice with -1, after the update has been sent.
        if (!Player.GetMaySelectHomeworlds()) //Redundant-ish
        {
            List<Planet> Homeworlds = Game.Instance.planets;
            for (int i = 0; i < Homeworlds.Count; i++)
            {
                Planet Planet = Homeworlds[i];
                if (Planet.ControllingPlayer == PlayerNumber)
                    Game.Instance.SendPlanetControlChangeNotice(Planet.PlanetNumber, -1); //Redundant-ish
            }
        }
    }
}
