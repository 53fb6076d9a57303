/*
 * Builds and runs one AI player's row of lobby dropdowns: primary and secondary AI type,
 * difficulty, color and handicap. The constructor adds each control to the parent window and sends
 * every selection change to HandleChangeToAIPlayer. That method acts only on the host: it copies
 * every control value into the matching Game.Instance.players entry, then sends a player update.
 * The three accessibility properties hold preset locks. Their setters enable or disable controls,
 * and the label, tooltip and update code read them to hide values. Initialize refills the AI type
 * lists while keeping the prior picks, and UpdatePositionForPreRender lays out and shows the
 * secondary select when the Vengeance expansion is enabled.
 */
using Zenmevel.Universal;
using System.Collections.Generic;
using UnityEngine;

public class LobbyAIPlayerControlSet
{
    /// <summary>
    /// Index into Game.Instance.players for the player these controls edit; the value 9 also gets
    /// special placement in UpdatePositionForPreRender.
    /// </summary>
    public readonly int PlayerNumber;
    public readonly ZenmevelSingleSelectDropdown<AITypeData> PlayerAITypeSelect;
    /// <summary>
    /// After Initialize, its list begins with a null entry that stands for "no secondary type", so
    /// null is a valid selection here.
    /// </summary>
    public readonly ZenmevelSingleSelectDropdown<AITypeData> PlayerSecondaryAITypeSelect;
    public readonly ZenmevelSingleSelectDropdown<FInt> PlayerAIDifficultySelect;
    public readonly ZenmevelSingleSelectDropdown<Color> PlayerColorSelect;
    public readonly ZenmevelSingleSelectDropdown<int> PlayerHandicapSelect;

    /// <summary>
    /// Backing fields for the Accessibility_ properties; assign through the properties so the
    /// controls' IsEnabled state follows, since the setters do that work.
    /// </summary>
    private LobbySettingAccessibility accessibility_AIType;
    private LobbySettingAccessibility accessibility_AIDifficulty;
    private LobbySettingAccessibility accessibility_Handicap;

    /// <summary>
    /// Primary and secondary AI type selects are placed inside one vertical group so they stack in
    /// a single column of the row; difficulty, color and handicap follow beside them.
    /// </summary>
    public LobbyAIPlayerControlSet(AbstractZenmevelWindow ParentWindow, int PlayerNumber)
    {
        this.PlayerNumber = PlayerNumber;
        {
            //Initialize contents
            ParentWindow.BeginVerticalGroupWithinRow();
            // Created with no items; Initialize supplies the AI type list. When the type is locked
            // and hidden, every item label becomes the hidden text so the choice is not revealed
            // even in the expanded list.
            PlayerAITypeSelect = ParentWindow.AddSingleSelect<AITypeData>(200, 26, null, delegate (AITypeData Item, AITypeData OldItem)
            {
                HandleChangeToAIPlayer();
            }, delegate (AITypeData Item, bool IsForExpandedList)
            {
                return Accessibility_AIType == LobbySettingAccessibility.LockAndDoNotShow ? Language.Current.GetValue("HiddenByPreset_Inline") : Item.Name;
            });
            // Tooltip lines are added only when no dropdown is expanded or this one is, so
            // hovering this control under another open list adds nothing.
            PlayerAITypeSelect.SetItemMouseoverDelegate(delegate (AITypeData Item)
            {
                //mouseover second-level
                if (ZenmevelGUIManager.Instance.ExpandedDropdown == null || ZenmevelGUIManager.Instance.ExpandedDropdown == PlayerAITypeSelect)
                {
                    string Line = string.Empty;
                    // ShowButLock puts the locked note and a blank line ahead of the normal text,
                    // LockAndDoNotShow gives only the hidden note, and Normal gives the normal
                    // text alone.
                    switch (Accessibility_AIType)
                    {
                        case LobbySettingAccessibility.ShowButLock:
                            Line = Language.Current.GetValue("LockedByPreset_Tooltip") + "\n\n";
                            break;
                        case LobbySettingAccessibility.LockAndDoNotShow:
                            Line = Language.Current.GetValue("HiddenByPreset_Tooltip");
                            break;
                    }
                    if (Accessibility_AIType != LobbySettingAccessibility.LockAndDoNotShow)
                    {
                        Line += Language.Current.GetValue("TAIType") + "\n" + Language.Current.GetValue("DAIType") + "\n" + Item.Description;
                    }
                    ZenmevelGUIManager.Instance.AddLineToNextTooltip(Line, TooltipLinePriorityType.DropdownItem, ParentWindow.GetTooltipAnchorX(), ParentWindow.GetTooltipAnchorY());
                }
            });
            // Widens the popup by 100 pixels over the 200-pixel select.
            PlayerAITypeSelect.AmountToAddToPopupWidth = 100; //Extend the list a bit since the select bar doesn't repeat the AI names

            PlayerSecondaryAITypeSelect = ParentWindow.AddSingleSelect<AITypeData>(200, 26, null, delegate (AITypeData Item, AITypeData OldItem)
            {
                HandleChangeToAIPlayer();
            }, delegate (AITypeData Item, bool IsForExpandedList)
            {
                // The null item is the "None" entry that Initialize puts at index 0; it must be
                // handled before Item.Name is read.
                if (Item == null)
                    return Language.Current.GetValue("AISecondaryType_None");
                return Accessibility_AIType == LobbySettingAccessibility.LockAndDoNotShow ? Language.Current.GetValue("HiddenByPreset_Inline") : Item.Name;
            });
            PlayerSecondaryAITypeSelect.SetItemMouseoverDelegate(delegate (AITypeData Item)
            {
                //mouseover second-level
                if (!PlayerSecondaryAITypeSelect.IsVisible || !Game.Instance.Options.EnabledExpansions[(int)Expansion.Vengeance])
                    return;
                if (ZenmevelGUIManager.Instance.ExpandedDropdown == null || ZenmevelGUIManager.Instance.ExpandedDropdown == PlayerSecondaryAITypeSelect)
                {
                    string Line = string.Empty;
                    switch (Accessibility_AIType)
                    {
                        case LobbySettingAccessibility.ShowButLock:
                            Line += Language.Current.GetValue("LockedByPreset_Tooltip") + "\n\n";
                            break;
                        case LobbySettingAccessibility.LockAndDoNotShow:
                            Line += Language.Current.GetValue("HiddenByPreset_Tooltip");
                            break;
                    }
                    if (Accessibility_AIType != LobbySettingAccessibility.LockAndDoNotShow)
                    {
                        // Hovering the None entry adds the heading lines with no description.
                        Line += Language.Current.GetValue("TAIType") + "\n" + Language.Current.GetValue("SecondaryAIType") + "\n" + (Item == null ? string.Empty : Item.Description);
                    }
                    ZenmevelGUIManager.Instance.AddLineToNextTooltip(Line, TooltipLinePriorityType.DropdownItem, ParentWindow.GetTooltipAnchorX(), ParentWindow.GetTooltipAnchorY());
                }
            });
            PlayerSecondaryAITypeSelect.AmountToAddToPopupWidth = 100; //Extend the list a bit since the select bar doesn't repeat the AI names


            ParentWindow.EndVerticalGroupWithinRow();

            // Items come from Configuration.ValidPlayerAIDifficulties. The label key is built from
            // the value with format "0.#", so 2.5 gives "AIDifficulty_2.5" and 3.0 gives
            // "AIDifficulty_3".
            PlayerAIDifficultySelect = ParentWindow.AddSingleSelect<FInt>(90, 26, Configuration.ValidPlayerAIDifficulties, delegate (FInt Item, FInt OldItem)
            {
                HandleChangeToAIPlayer();
            }, delegate (FInt Item, bool IsForExpandedList)
            {
                return Accessibility_AIDifficulty == LobbySettingAccessibility.LockAndDoNotShow ? Language.Current.GetValue("HiddenByPreset_InlineShort") : Language.Current.GetValue("AIDifficulty_" + Item.ToDoubleNonSim().ToString("0.#"));
            });
            PlayerAIDifficultySelect.SetItemMouseoverDelegate(delegate (FInt Item)
            {
                //mouseover second-level
                if (ZenmevelGUIManager.Instance.ExpandedDropdown == null || ZenmevelGUIManager.Instance.ExpandedDropdown == PlayerAIDifficultySelect)
                {
                    string Line = string.Empty;
                    switch (Accessibility_AIDifficulty)
                    {
                        case LobbySettingAccessibility.ShowButLock:
                            Line = Language.Current.GetValue("LockedByPreset_Tooltip") + "\n\n";
                            break;
                        case LobbySettingAccessibility.LockAndDoNotShow:
                            Line = Language.Current.GetValue("HiddenByPreset_Tooltip");
                            break;
                    }
                    if (Accessibility_AIDifficulty != LobbySettingAccessibility.LockAndDoNotShow)
                    {
                        Line += Language.Current.GetValue("TAIDiff") + "\n" + Language.Current.GetValue("DAIDiff") + "\n" + Language.Current.GetValue("NAIDiff");
                    }
                    ZenmevelGUIManager.Instance.AddLineToNextTooltip(Line, TooltipLinePriorityType.DropdownItem, ParentWindow.GetTooltipAnchorX(), ParentWindow.GetTooltipAnchorY());
                }
            });
            PlayerAIDifficultySelect.AmountToAddToPopupWidth = 50; //Extend the list a bit since the select bar is too small

            // The color select draws a solid 16-pixel texture of each color instead of text; the
            // offsets of 3 inset the swatch inside the 25 by 26 control.
            PlayerColorSelect = ParentWindow.AddSingleSelect<Color>(25, 26, Player.AvailableColors, delegate (Color Item, Color OldItem)
            {
                HandleChangeToAIPlayer();
            }, delegate (Color Item, bool IsForExpandedList)
            {
                return ColorMath.GetSolidColorTexture_SideLength16_Alpha1(Item);
            });
            PlayerColorSelect.InternalContentDrawingOffsetX = 3;
            PlayerColorSelect.InternalContentDrawingOffsetY = 3;

            // Handicap items from Configuration.ValidPlayerHandicaps show as a percentage, so 10
            // is labelled "10%", unless hidden by preset.
            PlayerHandicapSelect = ParentWindow.AddSingleSelect<int>(60, 26, Configuration.ValidPlayerHandicaps, delegate (int Item, int OldItem)
            {
                HandleChangeToAIPlayer();
            }, delegate (int Item, bool IsForExpandedList)
            {
                return Accessibility_AIHandicap == LobbySettingAccessibility.LockAndDoNotShow ? Language.Current.GetValue("HiddenByPreset_InlineShort") : Item.ToString() + "%";
            });
            PlayerHandicapSelect.SetItemMouseoverDelegate(delegate (int Item)
            {
                //mouseover second-level
                if (ZenmevelGUIManager.Instance.ExpandedDropdown == null || ZenmevelGUIManager.Instance.ExpandedDropdown == PlayerHandicapSelect)
                {
                    string Line = string.Empty;
                    switch (Accessibility_AIHandicap)
                    {
                        case LobbySettingAccessibility.ShowButLock:
                            Line = Language.Current.GetValue("LockedByPreset_Tooltip") + "\n\n";
                            break;
                        case LobbySettingAccessibility.LockAndDoNotShow:
                            Line = Language.Current.GetValue("HiddenByPreset_Tooltip");
                            break;
                    }
                    if (Accessibility_AIHandicap != LobbySettingAccessibility.LockAndDoNotShow)
                    {
                        Line += Language.Current.GetValue("THandicap") + "\n" + Language.Current.GetValue("DHandicap");
                    }
                    ZenmevelGUIManager.Instance.AddLineToNextTooltip(Line, TooltipLinePriorityType.DropdownItem, ParentWindow.GetTooltipAnchorX(), ParentWindow.GetTooltipAnchorY());
                }
            });
        }
    }

    /// <summary>
    /// Only Normal leaves the controls enabled; ShowButLock and LockAndDoNotShow both disable the
    /// primary and secondary AI type selects.
    /// </summary>
    public LobbySettingAccessibility Accessibility_AIType
    {
        get { return accessibility_AIType; }
        set
        {
            accessibility_AIType = value;
            PlayerAITypeSelect.IsEnabled = accessibility_AIType == LobbySettingAccessibility.Normal;
            PlayerSecondaryAITypeSelect.IsEnabled = accessibility_AIType == LobbySettingAccessibility.Normal;
        }
    }
    public LobbySettingAccessibility Accessibility_AIDifficulty
    {
        get { return accessibility_AIDifficulty; }
        set
        {
            accessibility_AIDifficulty = value;
            PlayerAIDifficultySelect.IsEnabled = accessibility_AIDifficulty == LobbySettingAccessibility.Normal;
        }
    }
    public LobbySettingAccessibility Accessibility_AIHandicap
    {
        get { return accessibility_Handicap; }
        set
        {
            accessibility_Handicap = value;
            PlayerHandicapSelect.IsEnabled = accessibility_Handicap == LobbySettingAccessibility.Normal;
        }
    }

    /// <summary>
    /// Rebuilds both AI type lists for this slot. IsFirstAIPlayer is passed on to FillWorkingList,
    /// which fills the shared AITypeData.WorkingList.
    /// </summary>
    public void Initialize(bool IsFirstAIPlayer)
    {
        // Current selections are read before the lists are replaced so they can be applied again
        // afterwards.
        AITypeData CurrentPrimary = PlayerAITypeSelect.GetSelectedItem();
        AITypeData CurrentSecondary = PlayerSecondaryAITypeSelect.GetSelectedItem();
        
        {
            //First AI PLayer can use these AI types, all the AI players can use these other AI types
            AITypeData.FillWorkingList(true, true, true, true, false, true, true, IsFirstAIPlayer);
            PlayerAITypeSelect.SetItems(AITypeData.WorkingList);
            if (CurrentPrimary != null)
                PlayerAITypeSelect.SetSelectedItem(AITypeData.Dictionary[(int)CurrentPrimary.AITypes[0]]);
            // If nothing is selected at this point, Random_Moderate becomes the default primary
            // type.
            if (PlayerAITypeSelect.GetSelectedItem() == null)
                PlayerAITypeSelect.SetSelectedItem(AITypeData.Dictionary[(int)AIType.Random_Moderate]); //Use this as a default

            // ItemTextColors is keyed by list index, so old entries are cleared before the new
            // list is colored. Random types get light red, technologist types red, and all others
            // keep no entry.
            if (PlayerAITypeSelect.ItemTextColors == null)
                PlayerAITypeSelect.ItemTextColors = new Dictionary<int, Color>();
            else
                PlayerAITypeSelect.ItemTextColors.Clear();
            for (int i = 0; i < AITypeData.WorkingList.Count; i++)
            {
                if (AITypeData.WorkingList[i].IsRandom)
                    PlayerAITypeSelect.ItemTextColors[i] = ColorMath.LightRed;
                else if (AITypeData.WorkingList[i].IsTechnologist)
                    PlayerAITypeSelect.ItemTextColors[i] = ColorMath.Red;
            }

            // The secondary list is null followed by the whole working list, so every real type
            // sits one index later. For example, a working list of 5 gives 6 entries with None at
            // index 0.
            List<AITypeData> SecondaryAITypes = new List<AITypeData>();
            SecondaryAITypes.Add(null);
            SecondaryAITypes.AddRange(AITypeData.WorkingList);
            PlayerSecondaryAITypeSelect.SetItems(SecondaryAITypes);
            if (CurrentSecondary != null)
                PlayerSecondaryAITypeSelect.SetSelectedItem(AITypeData.Dictionary[(int)CurrentSecondary.AITypes[0]]);
            else
                PlayerSecondaryAITypeSelect.SetSelectedItem(null); //Don't use a default

            if (PlayerSecondaryAITypeSelect.ItemTextColors == null)
                PlayerSecondaryAITypeSelect.ItemTextColors = new Dictionary<int, Color>();
            else
                PlayerSecondaryAITypeSelect.ItemTextColors.Clear();
            // Runs Count + 1 times to cover the None entry, and reads WorkingList[i - 1] to
            // account for the one-index shift.
            for (int i = 0; i < AITypeData.WorkingList.Count + 1; i++)
            {
                if (i == 0)
                    PlayerSecondaryAITypeSelect.ItemTextColors[i] = ColorMath.LightYellow; //Special color for the None option
                else if (AITypeData.WorkingList[i - 1].IsRandom)
                    PlayerSecondaryAITypeSelect.ItemTextColors[i] = ColorMath.LightRed;
                else if (AITypeData.WorkingList[i - 1].IsTechnologist)
                    PlayerSecondaryAITypeSelect.ItemTextColors[i] = ColorMath.Red;
            }
        }
    }

    /// <summary>
    /// The host changed one of the AI settings for this player.
    /// </summary>
    public void HandleChangeToAIPlayer()
    {
        // Every control's change delegate calls this, but only the host writes player data and
        // sends it; on other processes the call does nothing.
        if (!Game.Instance.IsGameHostNonSim)
        {
            return; //Verify we're the host first
        }

        // The Player entry is changed in place, and the whole update is sent once at the end.
        Player Player = Game.Instance.players[this.PlayerNumber];
        {
            //Initialize with info from the controls
            AITypeData SelectedAIType = this.PlayerAITypeSelect.GetSelectedItem();
            if (SelectedAIType != null)
                Player.AITypeData = SelectedAIType;
            else
            {
                //Should never be seen
                Player.AITypeData = AITypeData.Dictionary[(int)AIType.None];
                // Falls back to the None type and moves the select to its first item so the
                // control is not left empty.
                PlayerAITypeSelect.SetSelectionToFirstItemIfCurrentlyNull();
            }

            // With Vengeance on and a secondary chosen, the player's type data is replaced by a
            // new combined AITypeData listing [primary, secondary]. Primary comes from the value
            // set just above. Without a secondary, the primary stays alone.
            if (Game.Instance.Options.EnabledExpansions[(int)Expansion.Vengeance])
            {
                //Secondary AI will be added
                AITypeData SelectedSecondaryAIType = this.PlayerSecondaryAITypeSelect.GetSelectedItem();
                if (SelectedSecondaryAIType != null)
                {
                    List<AIType> ValidAITypes = new List<AIType>();
                    ValidAITypes.Add(Player.AITypeData.AITypes[0]); //Primary
                    ValidAITypes.Add(SelectedSecondaryAIType.AITypes[0]); //Secondary
                    Player.AITypeData = new AITypeData(ValidAITypes);
                }
            }
            Player.AIDifficulty = this.PlayerAIDifficultySelect.GetSelectedItem();

            Player.Color = this.PlayerColorSelect.GetSelectedItem();
            Player.HandicapInteger = this.PlayerHandicapSelect.GetSelectedItem();


            // Name is computed after type, difficulty, color and handicap have all been written to
            // the player.
            Player.Name = Player.ComputeAIPlayerName(false, false);

            // The galaxy-stats hide flags are set only by LockAndDoNotShow; ShowButLock still lets
            // the values be seen.
            Player.HideAITypeOnGalaxyStats = Accessibility_AIType == LobbySettingAccessibility.LockAndDoNotShow;
            Player.HideAIDifficultyOnGalaxyStats = Accessibility_AIDifficulty == LobbySettingAccessibility.LockAndDoNotShow;
            Player.HideHandicapOnGalaxyStats = Accessibility_AIHandicap == LobbySettingAccessibility.LockAndDoNotShow;
        }

        Game.Instance.SendPlayerUpdate(this.PlayerNumber, -1, false);
    }
    /// <summary>
    /// Run before drawing: places the row for player 9, shows the secondary select only with
    /// Vengeance, and stacks it 2 pixels below the primary select at the same x.
    /// </summary>
    public void UpdatePositionForPreRender()
    {
        bool TwoAIsEnabled = Game.Instance.Options.EnabledExpansions[(int)Expansion.Vengeance];
        // Only player 9's row moves. Its selects are aligned 2 pixels below the lowest AI type
        // select of control set 0, so a bottom edge at 140 puts the row at y 142.
        if (PlayerNumber == 9)
        {
            //Set the y position of the AI 10's selects according to whether or not the secondary type is shown
            float YPosition;
            if (TwoAIsEnabled)
            {
                //When secondary type visible, align under that
                YPosition = LobbyPlayer.Instance.AIPlayerControlSets[0].PlayerSecondaryAITypeSelect.childBounds.yMax + 2;
            }
            else
            {
                //Otherwise only align under the primary type
                YPosition = LobbyPlayer.Instance.AIPlayerControlSets[0].PlayerAITypeSelect.childBounds.yMax + 2;
            }
            PlayerAITypeSelect.childBounds.y = YPosition;
            PlayerAIDifficultySelect.childBounds.y = YPosition;
            PlayerColorSelect.childBounds.y = YPosition;
            PlayerHandicapSelect.childBounds.y = YPosition;
        }

        PlayerSecondaryAITypeSelect.IsVisible = TwoAIsEnabled;
        // The secondary select is editable only when it is shown and this process is the host;
        // the AI type lock must also be Normal.
        PlayerSecondaryAITypeSelect.IsEnabled = PlayerSecondaryAITypeSelect.IsVisible && Game.Instance.IsGameHostNonSim && accessibility_AIType == LobbySettingAccessibility.Normal;
        PlayerSecondaryAITypeSelect.childBounds.x = PlayerAITypeSelect.childBounds.x;
        PlayerSecondaryAITypeSelect.childBounds.y = PlayerAITypeSelect.childBounds.yMax + 2;
    }
}
