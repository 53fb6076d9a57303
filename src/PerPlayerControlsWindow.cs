/*
 * Runs a single settings window, built once and kept as a static instance, where the local player
 * edits galaxy-wide, per-planet and per-control-group automation settings, ally enclave
 * permissions, modular ship designs and champion module unlocks. SubclassInit builds every control
 * once and files it under a tab, all stacked in one unioned area, so changing tabs only flips
 * visibility. SubclassPreShow loads the player's current data into the controls and then picks the
 * opening tab through SwitchToTab. SubclassPreRender runs each frame to keep the ship image,
 * module slot buttons and design buttons current. Edited settings are serialized and sent as game
 * commands, and NotifyOf methods make the window reload when new data arrives. Leaving a tab,
 * planet, control group, design or the window goes through
 * CheckForNeedToAskPlayerToConfirmAbandonUnsavedChanges first.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using UnityEngine;

/// <summary>
/// This is the window that lets you set up the values in PlayerGalaxySettings and PlayerPlanetSettings and PlayerControlGroupSetting
/// </summary>
public class PerPlayerControlsWindow : AbstractZenmevelWindow
{
    //"Global", "Per Planet", "Per Control Group", "Ally Control", "Ship Design", "Champion Unlocks"
    private enum PerPlayerControlsWindowTab
    {
        Global,
        PerPlanet,
        PerControlGroup,
        Allies,
        ShipDesign,
        ChampionUnlocks,
        /// <summary>
        /// Length is not a real tab. It counts the members above it, sizes tabButtons and ends the
        /// creation loop in SubclassInit. A new tab has to be added above it, needs a
        /// PerPlayerControlsWindowTab_Name_ language key for its button, and must be registered
        /// through StartAddingControlsToTab, or ShowElementsForTab will fail to find it in
        /// tabSpecificControls.
        /// </summary>
        Length
    }
    private const PerPlayerControlsWindowTab DEFAULT_TAB = PerPlayerControlsWindowTab.Global;
    /// <summary>
    /// Starts at Global, the enum's first member. SwitchToTabInner restores the default look of the
    /// button at this index before it moves on, so the value must always name a tab that has a
    /// button.
    /// </summary>
    private PerPlayerControlsWindowTab currentTab;
    /// <summary>
    /// Used only while SubclassInit builds the window. StartAddingControlsToTab sets it, and each
    /// later AddControlToCurrentTab call files its control under this tab until the next tab
    /// starts.
    /// </summary>
    private PerPlayerControlsWindowTab tabCurrentlyAddingControlsTo;
    /// <summary>
    /// Indexed by the tab enum cast to int, so element 0 is the Global button and element 5 is
    /// ChampionUnlocks. The same array is searched when sorting the draw order at the end of
    /// SubclassInit.
    /// </summary>
    private ZenmevelButton[] tabButtons = new ZenmevelButton[(int)PerPlayerControlsWindowTab.Length];
    /// <summary>
    /// The registry that HideAllTabSpecificElements and ShowElementsForTab walk. Any control that
    /// is made in SubclassInit without AddControlToCurrentTab stays visible on every tab.
    /// </summary>
    private Dictionary<PerPlayerControlsWindowTab, List<AbstractZenmevelControl>> tabSpecificControls = new Dictionary<PerPlayerControlsWindowTab, List<AbstractZenmevelControl>>();

    /// <summary>
    /// Global serves as "no request" here. ShowShipDesignFor, ShowChampionUnlocks and
    /// NotifyOfSyncPlayerGlobalSettingsOnCurrentLocalPlayer set it, and SubclassPreShow switches to
    /// it and then resets it to Global, so each request is used for one show only.
    /// </summary>
    private PerPlayerControlsWindowTab externallyRequestedTab = PerPlayerControlsWindowTab.Global;

    //Global tab
    private ZenmevelToggle isShipMovementGroupedToggle;
    private ZenmevelToggle pauseAllConstructorsToggle;
    private ZenmevelToggle allowTeamControlOfShipsToggle;
    /// <summary>
    /// The four galaxy-wide auto-build sliders take their value lists from validAutoBuildValues
    /// when created. ConstrainAutoBuildingControl may disable them, but it only replaces the item
    /// lists of the per-planet sliders.
    /// </summary>
    private ZenmevelHorizontalSlider<int> autoBuildEngineerISlider;
    private ZenmevelHorizontalSlider<int> autoBuildEngineerIISlider;
    private ZenmevelHorizontalSlider<int> autoBuildEngineerIIISlider;
    private ZenmevelHorizontalSlider<int> autoBuildRebuildersSlider;
    private ZenmevelToggle autoFRDMilitaryToggle;
    private ZenmevelToggle autoFRDEngineersToggle;
    private ZenmevelToggle autoFRDRebuildersToggle;
    private ZenmevelToggle fRDLimitedTo80000Toggle;
    private ZenmevelToggle engineersDoNotAutoAssistAlliesToggle;
    private ZenmevelToggle engineersDoNotAutoAssistQueuesToggle;
    private ZenmevelToggle makeFormationOffsetsStickyToggle;
    private ZenmevelToggle noEvadeBehaviorOnFriendlyPlanetsToggle;
    private ZenmevelToggle mRSRepairedShipsStayAtMRSToggle;
    private ZenmevelToggle engineersPreferNonMilitaryToggle;
    private ZenmevelToggle sniperFocusFireToggle;
    private ZenmevelToggle nonSniperFocusFireToggle;
    private ZenmevelToggle noRallyingToAlliedRallyPostToggle;
    private ZenmevelToggle reclaimedShipsRallyToRallyPostToggle;
    private ZenmevelToggle engineersDoNotAutoAssistLowPowerShipsToggle;
    private ZenmevelToggle nonMilitaryDoesNotRallyToRallyPostToggle;
    /// <summary>
    /// Holds an integer as text. TranslateGlobalControlsIntoSettingsObject turns it back with
    /// Convert.ToInt32, so the INTEGER validation and the 0 to 50000 range set in SubclassInit keep
    /// that conversion within range.
    /// </summary>
    private ZenmevelTextbox useAutoRetreatBehaviorForShipsWithAtLeastThisRangeTextbox;
    private ZenmevelToggle autoBuildEnergyCollectorToggle;
    private ZenmevelHorizontalSlider<int> autoBuildMatterConverterSlider;
    private ZenmevelHorizontalSlider<int> energyBufferToMaintainSlider;
    private ZenmevelTextbox engineersDoNotAutoAssistSelfBuildingProjectsThisLargeTextbox;
    private ZenmevelToggle mobileTractorsRallyToggle;
    private ZenmevelToggle preventWarheadFRDToggle;
    private ZenmevelToggle allowAllyRebuildersToRebuildMyRemainsToggle;
    private ZenmevelToggle preventGalaxyAutoBuildOnAllyPlanetsToggle;
    private ZenmevelToggle makeMultiPlanetFRDPatrolToggle;
    private ZenmevelToggle braveScoutsToggle;
    private ZenmevelToggle braveCloakerStarshipsToggle;
    private ZenmevelToggle harvesterAutobuildIgnoresCloakedShipsToggle;
    private ZenmevelToggle braveEnclaveStarshipsToggle;
    private ZenmevelToggle braveMobileSpaceDocksToggle;
    /// <summary>
    /// Ten choices, 0 through 9. This is the default slider range, and ConstrainAutoBuildingControl
    /// falls back to it when the player has no unit type for the slot or the ship cap is not
    /// positive.
    /// </summary>
    private int[] validAutoBuildValues = new int[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9 };

    //Per Planet tab
    private ZenmevelSingleSelectDropdown<int> planetNumberSelect;
    /// <summary>
    /// The per-planet auto-build sliders are created with no items. ConstrainAutoBuildingControl
    /// fills them each time UpdateControlAvailabilityForCurrentConfiguration runs on a switch to a
    /// settings tab, which happens before PopulatePerPlanetControlsFromCurrentlySelectedPlanet sets
    /// their values.
    /// </summary>
    private ZenmevelHorizontalSlider<int> planetAutoBuildEngineerISlider;
    private ZenmevelHorizontalSlider<int> planetAutoBuildEngineerIISlider;
    private ZenmevelHorizontalSlider<int> planetAutoBuildEngineerIIISlider;
    private ZenmevelHorizontalSlider<int> planetAutoBuildRebuildersSlider;
    private ZenmevelTextbox planetAlertOnXEnemyUnitsTextbox;
    private ZenmevelTextbox planetAlertOnXThreatUnitsTextbox;
    private ZenmevelTextbox planetSuppressRedirectIfLessThanThisManyAlliedMobileMilitaryTextbox;
    private ZenmevelTextbox planetSuppressLocalMilitaryBuildQueuesIfMoreThanThisManyAlliedMobileMilitaryTextbox;
    private ZenmevelToggle planetNonMilitaryDoesNotRallyToRallyPostToggle;
    private ZenmevelToggle planetAutoBuildEnergyCollectorToggle;
    private ZenmevelToggle planetAvoidThisPlanetDuringAutoPathingToggle;
    private ZenmevelHorizontalSlider<int> planetAutoBuildMatterConverterSlider;
    private ZenmevelTextbox planetEngineersDoNotAutoAssistSelfBuildingProjectsThisLargeTextbox;

    //Per Control Group tab
    private ZenmevelSingleSelectDropdown<int> controlGroupNumberSelect;
    /// <summary>
    /// Each control-group override uses the same three-entry list built in SubclassInit:
    /// UseDefault, OverrideOn, OverrideOff. The selected TernarySetting is copied straight into
    /// PlayerControlGroupSettings.
    /// </summary>
    private ZenmevelSingleSelectDropdown<TernarySetting> controlGroupAutoFRDMilitarySelect;
    private ZenmevelSingleSelectDropdown<TernarySetting> controlGroupAutoFRDEngineersSelect;
    private ZenmevelSingleSelectDropdown<TernarySetting> controlGroupAutoFRDRebuildersSelect;
    private ZenmevelSingleSelectDropdown<TernarySetting> controlGroupAutoKiteSelect;
    private ZenmevelSingleSelectDropdown<TernarySetting> controlGroupIsShipMovementGroupedSelect;
    private ZenmevelSingleSelectDropdown<TernarySetting> controlGroupMakeFormationOffsetsStickySelect;
    /// <summary>
    /// Accepts integers from 0 to 500000000. It is read with Convert.ToInt32 whenever the control
    /// group settings are translated, both when applying and when checking for unsaved changes.
    /// </summary>
    private ZenmevelTextbox controlGroupSuspendBuildingIfMPlusCLessThan;
    private ZenmevelToggle controlGroupBatchAutoExplore;

    //Ally Control tab
    private ZenmevelToggle enclavesAllowedToDefendHomeworldToggle;
    /// <summary>
    /// The enclave toggles do not read player settings. They are loaded from, and compared against,
    /// the flags on MinorFactionLogic_RoamingEnclaves.Instance, and ApplyChanges sends them as a
    /// ChangeAllySettings command.
    /// </summary>
    private ZenmevelToggle enclavesAllowedToDefendOtherPlanetsToggle;
    private ZenmevelToggle enclavesAllowedToAssistAttacksToggle;
    private ZenmevelToggle enclavesAllowedToAttackIndependentlyToggle;

    //Ship design tab
    private void ClearAllShipDesignRelatedData()
    {
        // Resets the design editor to nothing selected. The null checks let it run before
        // SubclassInit has created the button sets and image label, for example from
        // SubclassReinitializeForNewGame. It leaves shipDesignSelectedSlotIndex and
        // haveUnsavedDesignChanges alone, so callers that close the editor clear the unsaved flag
        // themselves.
        shipDesignSelectedUnitType = null;
        shipDesignSelectedDesign = null;
        targetDesignForSavingOrDeleting = null;
        shipDesignImage = null;
        fgObjectNumbersOfShipsBeingEdited.Clear();
        if (designableShipsButtonSet != null)
        {
            designableShipsButtonSet.ClearSelection();
            designableShipsButtonSet.ClearItems();
        }
        if (templateButtonSet != null)
        {
            templateButtonSet.ClearSelection();
            templateButtonSet.ClearItems();
        }
        if (shipTextureLabel != null)
        {
            shipTextureLabel.SetTexture(null);
        }
        if (availableModulesButtonSet != null)
        {
            availableModulesButtonSet.ClearSelection();
            availableModulesButtonSet.ClearItems();
        }
    }
    /// <summary>
    /// Lists the hulls that can take a design, one per button, and allows a single selection. Its
    /// click handler checks for unsaved changes before loading a new hull.
    /// </summary>
    private ZenmevelButtonToggleSet<ForegroundUnitType> designableShipsButtonSet;
    private ZenmevelButtonToggleSet<ModularShipTemplate> templateButtonSet;

    private ZenmevelLabel shipTextureLabel;

    /// <summary>
    /// A grow-only pool of 32 by 32 slot buttons. PopulateListOfSlotsForSelectedUnitType creates
    /// buttons on demand and reuses them across hulls, hiding any it does not need. They are never
    /// registered with a tab, so HideAllTabSpecificElements hides them separately.
    /// </summary>
    private readonly List<ZenmevelButton> shipModuleSlotButtons = new List<ZenmevelButton>();

    /// <summary>
    /// -1 means no slot is selected. The module list and module clicks stay inert until a slot
    /// button sets a real index, and every change of hull or design resets it to -1.
    /// </summary>
    private int shipDesignSelectedSlotIndex = -1;

    /// <summary>
    /// Shows the modules allowed in the selected slot, followed by a null entry that is labelled as
    /// empty and clears the slot.
    /// </summary>
    private ZenmevelButtonToggleSet<ForegroundUnitType> availableModulesButtonSet;

    private ZenmevelTextbox designNameTextbox;
    private ZenmevelTextbox designAbbreviationTextbox;

    /// <summary>
    /// None of these five buttons keeps the visibility it gets from ShowElementsForTab.
    /// SubclassPreRender recomputes each one every frame while the ship design tab is open.
    /// </summary>
    private ZenmevelButton saveDesignButton;
    private ZenmevelButton deleteDesignButton;
    private ZenmevelButton applyDesignToShipButton;
    private ZenmevelButton switchToHeroShipButton;
    private ZenmevelButton upgradeModulesButton;

    //if true, then next frame will repopulate the ship design tab
    public bool NeedToRefreshShipDesignTabDueToReceivedGameCommand = false;

    //Champion Unlocks tab
    private ZenmevelButtonToggleSet<ForegroundUnitType> championUnlocksButtonSet;

    /// <summary>
    /// Filters for the champion unlocks list. Each toggle repopulates the list when flipped, and
    /// all six start switched on in SubclassInit.
    /// </summary>
    private ZenmevelToggle showLightHardpointModulesToggle;
    private ZenmevelToggle showHeavyHardpointModulesToggle;
    private ZenmevelToggle showHumanUsableModulesToggle;
    private ZenmevelToggle showZenithUsableModulesToggle;
    private ZenmevelToggle showNeinzulUsableModulesToggle;
    private ZenmevelToggle showSpireUsableModulesToggle;


    /// <summary>
    /// The hull currently being designed. It decides the image, the slot layout, which saved
    /// designs are listed and which modules are offered.
    /// </summary>
    private ForegroundUnitType shipDesignSelectedUnitType;
    /// <summary>
    /// The working template the player edits. For a saved design it is Item.GetCopy() from
    /// CloseCurrentDesignAndOpenThisDesign. For a new design it is a freshly built template, and
    /// the same object is also stored in targetDesignForSavingOrDeleting.
    /// </summary>
    private ModularShipTemplate shipDesignSelectedDesign;
    /// <summary>
    /// The saved design that a save replaces or that Delete removes, matched by reference against
    /// the player's ShipDesigns. When it is the same object as shipDesignSelectedDesign the design
    /// is new, so SubclassPreRender hides Delete and a save appends instead of replacing.
    /// </summary>
    private ModularShipTemplate targetDesignForSavingOrDeleting;
    /// <summary>
    /// Set by name and abbreviation edits and by every module change. It drives the Save Design
    /// button and the ship design branch of the abandon-changes check.
    /// </summary>
    private bool haveUnsavedDesignChanges;
    /// <summary>
    /// The first animator image of the selected hull's prototype. SubclassPreRender polls its
    /// texture each frame, and slot positions are computed from its SpriteWidth.
    /// </summary>
    private IGameImage shipDesignImage;
    /// <summary>
    /// Set when slot positions may be stale, because the image label moved, the sprite had no width
    /// yet or an existing ship was loaded. SubclassPreRender rebuilds the slots once a texture
    /// exists and then clears it.
    /// </summary>
    private bool needToResetSlotPositionsWhenShipImageIsReady = false;
    /// <summary>
    /// Asks the next PopulateShipDesignControlsForNewShow to load the first edited ship's hull and
    /// installed modules. That call consumes the flag, so the ship is loaded once per request.
    /// </summary>
    private bool firstPopulateSinceSetToEditExistingShip = false;
    /// <summary>
    /// Stores object numbers rather than object references. Every use looks the ships up again with
    /// TryGetFgObject and skips the ones that come back null.
    /// </summary>
    private List<int> fgObjectNumbersOfShipsBeingEdited = new List<int>();


    /// <summary>
    /// Construct our window
    /// </summary>
    private PerPlayerControlsWindow() : base( WindowOrderTier.Bottom )
    {
        AllowsDragging = false; //for now, wasn't looking too good anyway
        SuppressesGameHUD = true; //we don't want it to be drawn over the server toolbar, so we'll disable hud while we're around
    }
    /// <summary>
    /// Created eagerly when the class loads, and the only instance, because the constructor is
    /// private. The window shows and hides by setting ShouldBeDrawnNextGUIFrame rather than being
    /// rebuilt.
    /// </summary>
    public static PerPlayerControlsWindow Instance = new PerPlayerControlsWindow(); //we'll generally want the toolbar to be able to access this whenever, so we just create it once

    /// <summary>
    /// Drops every design selection, button set entry and edited-ship number when a new game
    /// starts. The settings tabs need no reset here, because SubclassPreShow reloads them from the
    /// player each time the window is shown.
    /// </summary>
    protected override void SubclassReinitializeForNewGame()
    {
        ClearAllShipDesignRelatedData();
    }

    /// <summary>
    /// Switch to a new tab, but only if not currently on that tab
    /// </summary>
    private void SwitchToTab(PerPlayerControlsWindowTab NewTab, bool IsForPreShow)
    {
        // Passing IsForPreShow reruns the switch even when the tab is already current, so a fresh
        // show always reloads the tab's data and redraws its buttons.
        if (this.currentTab != NewTab || IsForPreShow)
        {
            if (NewTab == PerPlayerControlsWindowTab.ShipDesign)
            {
                //if granting the ship design tab, we need to preserve the usually ephemeral UnitType selection, so we'll have proof
                ForegroundUnitType preservedUnitType = shipDesignSelectedUnitType;
                // This populate runs before the abandon-changes check. It begins by clearing
                // shipDesignSelectedUnitType, which is why the hull was saved just above and is
                // put back below. A false result means no hull is designable, so the player gets a
                // popup. During PreShow the window is hidden and currentTab stays as it was.
                if (!PopulateShipDesignControlsForNewShow())
                {
                    Popup.Instance.Show(Language.Current.GetValue("ShipDesign_NoDesignableShips"));
                    if (IsForPreShow)
                    {
                        ShouldBeDrawnNextGUIFrame = false;
                    }
                    return;
                }
                // The saved hull is assigned without repopulating the design list or slots. The
                // selection survives so that SwitchToTabInner and later clicks still have a hull
                // to work from.
                if (preservedUnitType != null)
                {
                    this.shipDesignSelectedUnitType = preservedUnitType;
                }
            }
            // During PreShow no confirmation popup can appear, so the delegate runs at once.
            // Otherwise it runs only after the player accepts losing edits, and a cancel leaves
            // the tab unchanged because no cancel delegate is passed.
            CheckForNeedToAskPlayerToConfirmAbandonUnsavedChanges(new ZenmevelButtonClickDelegate(() =>
            {
                // currentTab is still the tab being left when this runs. Design data is cleared
                // only when leaving the ship design tab, so returning later starts from a fresh
                // populate.
                if (this.currentTab == PerPlayerControlsWindowTab.ShipDesign)
                {
                    //clear the design data only when confirmed as we're leaving the tab
                    ClearAllShipDesignRelatedData();
                }
                SwitchToTabInner(NewTab);
            }), null, IsForPreShow, false);
        }
    }
    //just our work on the change, doesn't do any confirmations
    private void SwitchToTabInner(PerPlayerControlsWindowTab NewTab)
    {
        // The old tab's button gets its default colour and style back before currentTab changes.
        // Reversing the order would leave the old button highlighted.
        this.tabButtons[(int)this.currentTab].RevertTextColorToDefault();
        this.tabButtons[(int)this.currentTab].Style = null;
        this.currentTab = NewTab;
        tabButtons[(int)this.currentTab].TextColor = ColorMath.Yellow;
        tabButtons[(int)this.currentTab].Style = MainCameraLogic.Instance.CurrentSkin.customStyles[(int)CustomStyle.Tab];
        // Everything is hidden first and then only the new tab's controls are shown. Any open
        // dropdown or active textbox is also closed, so an expanded list from the old tab cannot
        // stay floating over the new one.
        HideAllTabSpecificElements();
        ZenmevelGUIManager.Instance.CloseExpandedDropdownAndActiveTextbox();
        ShowElementsForTab(this.currentTab);
        // Only the four settings tabs have controls that depend on player control rights and
        // unlocked tech, so only they refresh availability. This also fills the per-planet slider
        // item lists that ConstrainAutoBuildingControl sets.
        if (NewTab == PerPlayerControlsWindowTab.PerPlanet || NewTab == PerPlayerControlsWindowTab.Global ||
            NewTab == PerPlayerControlsWindowTab.PerControlGroup || NewTab == PerPlayerControlsWindowTab.Allies)
        {
            this.UpdateControlAvailabilityForCurrentConfiguration();
        }
        // Switching to these tabs reloads stored values into the controls. Any unsaved edits were
        // already discarded or confirmed by the abandon-changes check before this runs.
        if (NewTab == PerPlayerControlsWindowTab.PerPlanet)
        {
            PopulatePerPlanetControlsFromCurrentlySelectedPlanet();
        }
        if (NewTab == PerPlayerControlsWindowTab.PerControlGroup)
        {
            PopulatePerControlGroupControlsFromCurrentlySelectedControlGroup();
        }
        // If ships are currently selected in the game, they become the ships being edited. A
        // second populate then loads the first ship's hull and modules into the editor, consuming
        // the flag that SetShipDesignToWorkWithTheseShips set.
        if(NewTab == PerPlayerControlsWindowTab.ShipDesign)
        {
            //refresh the working ships if we've got something in mind
            List<ForegroundObject> shipsToDesignIfValid = Game.Instance.GetListOfSelectedShipsToDesignIfValid();
            if (shipsToDesignIfValid != null)
            {
                SetShipDesignToWorkWithTheseShips(shipsToDesignIfValid);
                if (fgObjectNumbersOfShipsBeingEdited.Count > 0)
                {
                    firstPopulateSinceSetToEditExistingShip = true;
                    PopulateShipDesignControlsForNewShow();
                }
            }
        }
        if(NewTab == PerPlayerControlsWindowTab.ChampionUnlocks)
        {
            PopulateChampionUnlocksControlsForNewShow();
        }
    }

    /// <summary>
    /// For making the controls on a given tab
    /// </summary>
    private void StartAddingControlsToTab(PerPlayerControlsWindowTab Tab)
    {
        // Each tab's layout starts over at the top of the unioned area, so every tab draws at the
        // same screen position. Calling this twice for the same tab appends to its existing list
        // instead of replacing it.
        this.tabCurrentlyAddingControlsTo = Tab;
        if (!this.tabSpecificControls.ContainsKey(tabCurrentlyAddingControlsTo))
        {
            this.tabSpecificControls.Add(tabCurrentlyAddingControlsTo, new List<AbstractZenmevelControl>());
        }
        this.StartNewAlternateContentForUnionedArea();
    }
    private void AddControlToCurrentTab(AbstractZenmevelControl Control)
    {
        // This is a dictionary index, so it throws if StartAddingControlsToTab has not run first
        // for the current tab.
        this.tabSpecificControls[tabCurrentlyAddingControlsTo].Add(Control);
    }
    //quick hide of everything on every tab
    private void HideAllTabSpecificElements()
    {
        foreach (KeyValuePair<PerPlayerControlsWindowTab, List<AbstractZenmevelControl>> kvp in this.tabSpecificControls)
        {
            foreach (AbstractZenmevelControl control in kvp.Value)
            {
                control.IsVisible = false;
            }
        }
        // The slot buttons are not in tabSpecificControls, so they are hidden here by hand. Only
        // PopulateListOfSlotsForSelectedUnitType makes them visible again.
        for (int i = 0; i < shipModuleSlotButtons.Count; i++)
        {
            ZenmevelButton button = shipModuleSlotButtons[i];
            button.IsVisible = false;
        }
    }
    //show all elements for the given tab
    private void ShowElementsForTab(PerPlayerControlsWindowTab Tab)
    {
        // Throws if the tab was never registered during SubclassInit. It never shows slot buttons,
        // which the ship design populate handles itself.
        List<AbstractZenmevelControl> controls = this.tabSpecificControls[Tab];
        foreach (AbstractZenmevelControl control in controls)
        {
            control.IsVisible = true;
        }
    }

    /// <summary>
    /// Actually create our window and populate it with controls
    /// </summary>
    protected override void SubclassInit()
    {
        this.ToolbarText = Language.Current.GetValue("WindowHeader_PerPlayerControls");

        this.BeginRow();
        for ( PerPlayerControlsWindowTab tabForThisIteration = PerPlayerControlsWindowTab.Global; tabForThisIteration < PerPlayerControlsWindowTab.Length; tabForThisIteration++ )
        {
            Game.Instance.PlaySound( "TabChange", SoundType.Interface );
            // A C# for loop keeps one variable for all its iterations. Without this per-iteration
            // copy, every button's lambda would see the final value, Length, once the loop ends.
            PerPlayerControlsWindowTab tabForDelegate = tabForThisIteration; //Do not remove our delegate caches
            // The label key is built from the enum name, for example
            // "PerPlayerControlsWindowTab_Name_PerPlanet", so renaming a tab member changes which
            // language key is looked up.
            this.tabButtons[(int)tabForThisIteration] = AddButton( 150, 26, Language.Current.GetValue( "PerPlayerControlsWindowTab_Name_" + tabForThisIteration.ToString() ), () =>
            {
                SwitchToTab( tabForDelegate, false );
            } );
        }
        this.EndRow();

        this.EndLayoutHorizontalSectionAndStartAnother(); //We'll add buttons on this one area for switching the central area
        this.BeginUnionedArea(); //we're going to have a bunch of stuff that is at the same screen position but appears and disappears and appears and disappears
        // Shared widths for the column layouts below. The Allies tab and some toggles use these
        // values plus or minus an offset.
        const int RIGHT_LABEL_WIDTH = 250;
        const int RIGHT_HSLIDER_WIDTH = 210;
        const int RIGHT_TOGGLE_WIDTH = 320;
        const int MID_LABEL_WIDTH = 300;
        const int MID_TOGGLE_WIDTH = 240;

        //we'll use this on 2 different tabs, so we'll cache it up here
        List<TernarySetting> ternarySettingOptions = new List<TernarySetting>();
        // Insertion order is dropdown order, so UseDefault is listed first in every control-group
        // override dropdown.
        ternarySettingOptions.Add(TernarySetting.UseDefault);
        ternarySettingOptions.Add(TernarySetting.OverrideOn);
        ternarySettingOptions.Add(TernarySetting.OverrideOff);
        //this is cheesy as shit, but whatever, it's what we need
        List<int> validControlGroupValues = new List<int>();
        // Control groups 0 through 9. The number chosen also indexes
        // localPlayer.PerControlGroupSettings, so the range must match that collection.
        for (int i = 0; i < 10; i++)
        {
            validControlGroupValues.Add(i);
        }

        //Global tab
        StartAddingControlsToTab( PerPlayerControlsWindowTab.Global );
        // Global toggles are created with no change callback. Their values are read only when
        // applying or when checking for unsaved changes, so flipping one changes nothing until
        // Save or Apply.
        AddControlToCurrentTab(this.pauseAllConstructorsToggle = AddToggle(RIGHT_TOGGLE_WIDTH, 20, Language.Current.GetValue("PerPlayerControls_Global_PauseAllConstructorsToggle"), null));
        pauseAllConstructorsToggle.SetMouseoverDelegate(() =>
        {
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("PerPlayerControls_Global_PauseAllConstructorsToggle_Tooltip"), TooltipLinePriorityType.Normal);
        });
        AddControlToCurrentTab(this.allowTeamControlOfShipsToggle = AddToggle(RIGHT_TOGGLE_WIDTH, 20, Language.Current.GetValue("PerPlayerControls_Global_AllowTeamControlOfShips"), null));
        allowTeamControlOfShipsToggle.SetMouseoverDelegate(() =>
        {
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("PerPlayerControls_Global_AllowTeamControlOfShips_Tooltip"), TooltipLinePriorityType.Normal);
        });
        AddControlToCurrentTab(this.isShipMovementGroupedToggle = AddToggle(RIGHT_TOGGLE_WIDTH, 20, Language.Current.GetValue("PerPlayerControls_Global_IsShipMovementGrouped"), null));
        isShipMovementGroupedToggle.SetMouseoverDelegate(() =>
        {
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("PerPlayerControls_Global_IsShipMovementGrouped_Tooltip"), TooltipLinePriorityType.Normal);
        });
        AddControlToCurrentTab(this.makeFormationOffsetsStickyToggle = AddToggle(RIGHT_TOGGLE_WIDTH, 20, Language.Current.GetValue("PerPlayerControls_Global_MakeFormationOffsetsStickyToggle"), null));
        makeFormationOffsetsStickyToggle.SetMouseoverDelegate(() =>
        {
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("PerPlayerControls_Global_MakeFormationOffsetsStickyToggle_Tooltip"), TooltipLinePriorityType.Normal);
        });

        AddControlToCurrentTab(this.autoFRDMilitaryToggle = AddToggle(RIGHT_TOGGLE_WIDTH, 20, Language.Current.GetValue("PerPlayerControls_Global_AutoFRDMilitaryToggle"), null));
        autoFRDMilitaryToggle.SetMouseoverDelegate(() =>
        {
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("PerPlayerControls_Global_AutoFRDMilitaryToggle_Tooltip"), TooltipLinePriorityType.Normal);
        });
        AddControlToCurrentTab(this.fRDLimitedTo80000Toggle = AddToggle(RIGHT_TOGGLE_WIDTH, 20, Language.Current.GetValue("PerPlayerControls_Global_FRDLimitedTo80000Toggle"), null));
        fRDLimitedTo80000Toggle.SetMouseoverDelegate(() =>
        {
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("PerPlayerControls_Global_FRDLimitedTo80000Toggle_Tooltip"), TooltipLinePriorityType.Normal);
        });
        AddControlToCurrentTab(this.makeMultiPlanetFRDPatrolToggle = AddToggle(MID_TOGGLE_WIDTH, 20, Language.Current.GetValue("makeMultiPlanetFRDPatrolToggle"), null));
        makeMultiPlanetFRDPatrolToggle.SetMouseoverDelegate(() =>
        {
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("makeMultiPlanetFRDPatrolToggle_Tooltip"), TooltipLinePriorityType.Normal);
        });
        AddControlToCurrentTab(this.noEvadeBehaviorOnFriendlyPlanetsToggle = AddToggle(RIGHT_TOGGLE_WIDTH, 20, Language.Current.GetValue("PerPlayerControls_Global_NoEvadeBehaviorOnFriendlyPlanetsToggle"), null));
        noEvadeBehaviorOnFriendlyPlanetsToggle.SetMouseoverDelegate(() =>
        {
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("PerPlayerControls_Global_NoEvadeBehaviorOnFriendlyPlanetsToggle_Tooltip"), TooltipLinePriorityType.Normal);
        });

        AddControlToCurrentTab(this.braveScoutsToggle = AddToggle(MID_TOGGLE_WIDTH, 20, Language.Current.GetValue("braveScoutsToggle"), null));
        braveScoutsToggle.SetMouseoverDelegate(() =>
        {
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("braveScoutsToggle_Tooltip"), TooltipLinePriorityType.Normal);
        });
        AddControlToCurrentTab(this.braveCloakerStarshipsToggle = AddToggle(MID_TOGGLE_WIDTH, 20, Language.Current.GetValue("braveCloakerStarshipsToggle"), null));
        braveCloakerStarshipsToggle.SetMouseoverDelegate(() =>
        {
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("braveCloakerStarshipsToggle_Tooltip"), TooltipLinePriorityType.Normal);
        });
        AddControlToCurrentTab(this.braveEnclaveStarshipsToggle = AddToggle(MID_TOGGLE_WIDTH, 20, Language.Current.GetValue("braveEnclaveStarshipsToggle"), null));
        braveEnclaveStarshipsToggle.SetMouseoverDelegate(() =>
        {
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("braveEnclaveStarshipsToggle_Tooltip"), TooltipLinePriorityType.Normal);
        });
        AddControlToCurrentTab(this.braveMobileSpaceDocksToggle = AddToggle(MID_TOGGLE_WIDTH, 20, Language.Current.GetValue("braveMobileSpaceDocksToggle"), null));
        braveMobileSpaceDocksToggle.SetMouseoverDelegate(() =>
        {
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("braveMobileSpaceDocksToggle_Tooltip"), TooltipLinePriorityType.Normal);
        });

        AddControlToCurrentTab(this.sniperFocusFireToggle = AddToggle(RIGHT_TOGGLE_WIDTH, 20, Language.Current.GetValue("PerPlayerControls_Global_SniperFocusFireToggle"), null));
        sniperFocusFireToggle.SetMouseoverDelegate(() =>
        {
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("PerPlayerControls_Global_SniperFocusFireToggle_Tooltip"), TooltipLinePriorityType.Normal);
        });
        AddControlToCurrentTab(this.nonSniperFocusFireToggle = AddToggle(RIGHT_TOGGLE_WIDTH, 20, Language.Current.GetValue("PerPlayerControls_Global_NonSniperFocusFireToggle"), null));
        nonSniperFocusFireToggle.SetMouseoverDelegate(() =>
        {
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("PerPlayerControls_Global_NonSniperFocusFireToggle_Tooltip"), TooltipLinePriorityType.Normal);
        });
        AddControlToCurrentTab(this.mRSRepairedShipsStayAtMRSToggle = AddToggle(RIGHT_TOGGLE_WIDTH, 20, Language.Current.GetValue("PerPlayerControls_Global_MRSRepairedShipsStayAtMRSToggle"), null));
        mRSRepairedShipsStayAtMRSToggle.SetMouseoverDelegate(() =>
        {
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("PerPlayerControls_Global_MRSRepairedShipsStayAtMRSToggle_Tooltip"), TooltipLinePriorityType.Normal);
        });
        AddControlToCurrentTab(this.noRallyingToAlliedRallyPostToggle = AddToggle(RIGHT_TOGGLE_WIDTH, 20, Language.Current.GetValue("PerPlayerControls_Global_NoRallyingToAlliedRallyPostToggle"), null));
        noRallyingToAlliedRallyPostToggle.SetMouseoverDelegate(() =>
        {
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("PerPlayerControls_Global_NoRallyingToAlliedRallyPostToggle_Tooltip"), TooltipLinePriorityType.Normal);
        });
        AddControlToCurrentTab(this.reclaimedShipsRallyToRallyPostToggle = AddToggle(RIGHT_TOGGLE_WIDTH, 20, Language.Current.GetValue("PerPlayerControls_Global_ReclaimedShipsRallyToRallyPostToggle"), null));
        reclaimedShipsRallyToRallyPostToggle.SetMouseoverDelegate(() =>
        {
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("PerPlayerControls_Global_ReclaimedShipsRallyToRallyPostToggle_Tooltip"), TooltipLinePriorityType.Normal);
        });
        AddControlToCurrentTab(this.nonMilitaryDoesNotRallyToRallyPostToggle = AddToggle(RIGHT_TOGGLE_WIDTH, 20, Language.Current.GetValue("nonMilitaryDoesNotRallyToRallyPostToggle"), null));
        nonMilitaryDoesNotRallyToRallyPostToggle.SetMouseoverDelegate(() =>
        {
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("nonMilitaryDoesNotRallyToRallyPostToggle_Tooltip"), TooltipLinePriorityType.Normal);
        });
        AddControlToCurrentTab(this.mobileTractorsRallyToggle = AddToggle(RIGHT_TOGGLE_WIDTH, 20, Language.Current.GetValue("mobileTractorsRallyToggle"), null));
        mobileTractorsRallyToggle.SetMouseoverDelegate(() =>
        {
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("mobileTractorsRallyToggle_Tooltip"), TooltipLinePriorityType.Normal);
        });

        AddControlToCurrentTab(this.preventWarheadFRDToggle = AddToggle(RIGHT_TOGGLE_WIDTH, 20, Language.Current.GetValue("preventWarheadFRDToggle"), null));
        preventWarheadFRDToggle.SetMouseoverDelegate(() =>
        {
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("preventWarheadFRDToggle_Tooltip"), TooltipLinePriorityType.Normal);
        });

        // The controls that follow go into the second column of the Global tab. They are still
        // registered to Global because no new tab has been started.
        this.EndLayoutColumnAndStartAnother();

        AddControlToCurrentTab(AddLabel(RIGHT_LABEL_WIDTH, 20, Language.Current.GetValue("PerPlayerControls_Global_AutoBuildEngineerI")));
        AddControlToCurrentTab(this.autoBuildEngineerISlider = AddHorizontalSlider<int>(RIGHT_HSLIDER_WIDTH, 20, 40, this.validAutoBuildValues, null, null));
        autoBuildEngineerISlider.SetMouseoverDelegate(() =>
        {
            // Appends, to the localized text, a list of where the player's ships of this type sit.
            // -1 is passed as the planet number so the "this planet" suffix is not attached to any
            // entry.
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("PerPlayerControls_Global_AutoBuildEngineerI_Tooltip") + GetTooltipStringForAutoBuildingControl( ForegroundObjectType.EngineerDrone, -1 ), TooltipLinePriorityType.Normal);
        });
        AddControlToCurrentTab(AddLabel(RIGHT_LABEL_WIDTH, 20, Language.Current.GetValue("PerPlayerControls_Global_AutoBuildEngineerII")));
        AddControlToCurrentTab(this.autoBuildEngineerIISlider = AddHorizontalSlider<int>(RIGHT_HSLIDER_WIDTH, 20, 40, this.validAutoBuildValues, null, null));
        autoBuildEngineerIISlider.SetMouseoverDelegate(() =>
        {
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("PerPlayerControls_Global_AutoBuildEngineerII_Tooltip") + GetTooltipStringForAutoBuildingControl( ForegroundObjectType.EngineerDroneII, -1 ), TooltipLinePriorityType.Normal);
        });
        AddControlToCurrentTab(AddLabel(RIGHT_LABEL_WIDTH, 20, Language.Current.GetValue("PerPlayerControls_Global_AutoBuildEngineerIII")));
        AddControlToCurrentTab(this.autoBuildEngineerIIISlider = AddHorizontalSlider<int>(RIGHT_HSLIDER_WIDTH, 20, 40, this.validAutoBuildValues, null, null));
        autoBuildEngineerIIISlider.SetMouseoverDelegate(() =>
        {
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("PerPlayerControls_Global_AutoBuildEngineerIII_Tooltip") + GetTooltipStringForAutoBuildingControl( ForegroundObjectType.EngineerDroneIII, -1 ), TooltipLinePriorityType.Normal);
        });
        AddControlToCurrentTab(AddLabel(RIGHT_LABEL_WIDTH, 20, Language.Current.GetValue("PerPlayerControls_Global_AutoBuildRebuilders")));
        AddControlToCurrentTab(this.autoBuildRebuildersSlider = AddHorizontalSlider<int>(RIGHT_HSLIDER_WIDTH, 20, 40, this.validAutoBuildValues, null, null));
        autoBuildRebuildersSlider.SetMouseoverDelegate(() =>
        {
            // The rebuilder slider's tooltip counts ForegroundObjectType.MineLayer, the same type
            // that ConstrainAutoBuildingControl uses for the rebuilder sliders.
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("PerPlayerControls_Global_AutoBuildRebuilders_Tooltip") + GetTooltipStringForAutoBuildingControl(ForegroundObjectType.MineLayer, -1), TooltipLinePriorityType.Normal);
        });

        // Blank labels act as spacers. They go through AddControlToCurrentTab like everything else
        // so they hide with the tab and do not reserve space over other tabs.
        AddControlToCurrentTab(AddLabel(20, 20, string.Empty));

        AddControlToCurrentTab(this.autoFRDEngineersToggle = AddToggle(RIGHT_TOGGLE_WIDTH, 20, Language.Current.GetValue("PerPlayerControls_Global_AutoFRDEngineersToggle"), null));
        autoFRDEngineersToggle.SetMouseoverDelegate(() =>
        {
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("PerPlayerControls_Global_AutoFRDEngineersToggle_Tooltip"), TooltipLinePriorityType.Normal);
        });
        AddControlToCurrentTab(this.autoFRDRebuildersToggle = AddToggle(RIGHT_TOGGLE_WIDTH, 20, Language.Current.GetValue("autoFRDRebuildersToggle"), null));
        autoFRDRebuildersToggle.SetMouseoverDelegate(() =>
        {
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("autoFRDRebuildersToggle_Tooltip"), TooltipLinePriorityType.Normal);
        });
        AddControlToCurrentTab(this.engineersDoNotAutoAssistAlliesToggle = AddToggle(RIGHT_TOGGLE_WIDTH, 20, Language.Current.GetValue("PerPlayerControls_Global_EngineersDoNotAutoAssistAlliesToggle"), null));
        engineersDoNotAutoAssistAlliesToggle.SetMouseoverDelegate(() =>
        {
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("PerPlayerControls_Global_EngineersDoNotAutoAssistAlliesToggle_Tooltip"), TooltipLinePriorityType.Normal);
        });
        AddControlToCurrentTab(this.engineersDoNotAutoAssistQueuesToggle = AddToggle(RIGHT_TOGGLE_WIDTH, 20, Language.Current.GetValue("PerPlayerControls_Global_EngineersDoNotAutoAssistQueuesToggle"), null));
        engineersDoNotAutoAssistQueuesToggle.SetMouseoverDelegate(() =>
        {
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("PerPlayerControls_Global_EngineersDoNotAutoAssistQueuesToggle_Tooltip"), TooltipLinePriorityType.Normal);
        });
        AddControlToCurrentTab(this.engineersPreferNonMilitaryToggle = AddToggle(RIGHT_TOGGLE_WIDTH, 20, Language.Current.GetValue("PerPlayerControls_Global_EngineersPreferNonMilitaryToggle"), null));
        engineersPreferNonMilitaryToggle.SetMouseoverDelegate(() =>
        {
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("PerPlayerControls_Global_EngineersPreferNonMilitaryToggle_Tooltip"), TooltipLinePriorityType.Normal);
        });
        AddControlToCurrentTab(this.engineersDoNotAutoAssistLowPowerShipsToggle = AddToggle(RIGHT_TOGGLE_WIDTH, 20, Language.Current.GetValue("PerPlayerControls_Global_EngineersDoNotAutoAssistLowPowerShipsToggle"), null));
        engineersDoNotAutoAssistLowPowerShipsToggle.SetMouseoverDelegate(() =>
        {
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("PerPlayerControls_Global_EngineersDoNotAutoAssistLowPowerShipsToggle_Tooltip"), TooltipLinePriorityType.Normal);
        });

        AddControlToCurrentTab(AddLabel(RIGHT_LABEL_WIDTH + 50, 20, Language.Current.GetValue("engineersDoNotAutoAssistSelfBuildingProjectsThisLargeTextbox")));
        // Starts as "0", accepts integers only and is clamped between the two delegate values, 0
        // and 50000. Convert.ToInt32 on its text in TranslateGlobalControlsIntoSettingsObject
        // depends on that validation.
        AddControlToCurrentTab(this.engineersDoNotAutoAssistSelfBuildingProjectsThisLargeTextbox = AddTextbox(100, 26, "0"));
        engineersDoNotAutoAssistSelfBuildingProjectsThisLargeTextbox.ValidationType = ZenmevelTextboxValidationType.INTEGER;
        engineersDoNotAutoAssistSelfBuildingProjectsThisLargeTextbox.MinimumValueDelegate = delegate(ZenmevelTextbox Textbox) { return 0; };
        engineersDoNotAutoAssistSelfBuildingProjectsThisLargeTextbox.MaximumValueDelegate = delegate(ZenmevelTextbox Textbox) { return 50000; };
        engineersDoNotAutoAssistSelfBuildingProjectsThisLargeTextbox.SetMouseoverDelegate(() =>
        {
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("engineersDoNotAutoAssistSelfBuildingProjectsThisLargeTextbox_Tooltip"), TooltipLinePriorityType.Normal);
        });

        this.EndLayoutColumnAndStartAnother();

        AddControlToCurrentTab(this.autoBuildEnergyCollectorToggle = AddToggle(RIGHT_LABEL_WIDTH, 20, Language.Current.GetValue("autoBuildEnergyCollectorToggle"), null));
        autoBuildEnergyCollectorToggle.SetMouseoverDelegate(() =>
        {
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("autoBuildEnergyCollectorToggle_Tooltip"), TooltipLinePriorityType.Normal);
        });

        AddControlToCurrentTab(AddLabel(6, 6, string.Empty)); //blank toggle width is different, and this is to line them up right
        AddControlToCurrentTab(AddLabel(RIGHT_LABEL_WIDTH, 20, Language.Current.GetValue("autoBuildMatterConverterSlider")));
        AddControlToCurrentTab(this.autoBuildMatterConverterSlider = AddHorizontalSlider<int>(RIGHT_HSLIDER_WIDTH, 20, 40, this.validAutoBuildValues, null, null));
        autoBuildMatterConverterSlider.SetMouseoverDelegate(() =>
        {
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("autoBuildMatterConverterSlider_Tooltip"), TooltipLinePriorityType.Normal);
        });
        //this one is goofy, since it counts by multiples of 5
        int[] validValues = new int[101];
        // 101 entries from 0 to 100 times 5000. Index 1 is 5000, index 20 is 100000 and the last
        // is 500000. A stored EnergyBufferToMaintain that is not one of these multiples has no
        // matching slider entry.
        for (int i = 0; i < validValues.Length; i++)
        {
            validValues[i] = i * 5000;
        }
        AddControlToCurrentTab(AddLabel(RIGHT_LABEL_WIDTH, 20, Language.Current.GetValue("energyBufferToMaintainSlider")));
        // The only Global slider that does not use validAutoBuildValues. It gets the 101-value
        // list built just above and a wider third argument than the others.
        AddControlToCurrentTab(this.energyBufferToMaintainSlider = AddHorizontalSlider<int>(RIGHT_HSLIDER_WIDTH, 20, 70, validValues, null, null));
        energyBufferToMaintainSlider.SetMouseoverDelegate(() =>
        {
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("energyBufferToMaintainSlider_Tooltip"), TooltipLinePriorityType.Normal);
        });

        AddControlToCurrentTab(AddLabel(20, 20, string.Empty)); 
        AddControlToCurrentTab(this.preventGalaxyAutoBuildOnAllyPlanetsToggle = AddToggle(MID_TOGGLE_WIDTH, 20, Language.Current.GetValue("preventGalaxyAutoBuildOnAllyPlanetsToggle"), null));
        preventGalaxyAutoBuildOnAllyPlanetsToggle.SetMouseoverDelegate(() =>
        {
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("preventGalaxyAutoBuildOnAllyPlanetsToggle_Tooltip"), TooltipLinePriorityType.Normal);
        });
        AddControlToCurrentTab(this.allowAllyRebuildersToRebuildMyRemainsToggle = AddToggle(RIGHT_TOGGLE_WIDTH - 70, 20, Language.Current.GetValue("allowAllyRebuildersToRebuildMyRemainsToggle"), null));
        allowAllyRebuildersToRebuildMyRemainsToggle.SetMouseoverDelegate(() =>
        {
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("allowAllyRebuildersToRebuildMyRemainsToggle_Tooltip"), TooltipLinePriorityType.Normal);
        });
        AddControlToCurrentTab(this.harvesterAutobuildIgnoresCloakedShipsToggle = AddToggle(MID_TOGGLE_WIDTH, 20, Language.Current.GetValue("harvesterAutobuildIgnoresCloakedShipsToggle"), null));
        harvesterAutobuildIgnoresCloakedShipsToggle.SetMouseoverDelegate(() =>
        {
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("harvesterAutobuildIgnoresCloakedShipsToggle_Tooltip"), TooltipLinePriorityType.Normal);
        });
        AddControlToCurrentTab(AddLabel(20, 20, string.Empty));

        // Label and textbox form a pair. The textbox is range-checked from 0 to 50000 like the
        // engineer textbox above, and both start as "0" until SubclassPreShow loads real values.
        AddControlToCurrentTab(AddLabel(MID_TOGGLE_WIDTH, 20, Language.Current.GetValue("useAutoRetreatBehaviorForShipsWithAtLeastThisRangeTextbox")));
        AddControlToCurrentTab(this.useAutoRetreatBehaviorForShipsWithAtLeastThisRangeTextbox = AddTextbox(100, 26, "0"));
        useAutoRetreatBehaviorForShipsWithAtLeastThisRangeTextbox.ValidationType = ZenmevelTextboxValidationType.INTEGER;
        useAutoRetreatBehaviorForShipsWithAtLeastThisRangeTextbox.MinimumValueDelegate = delegate(ZenmevelTextbox Textbox) { return 0; };
        useAutoRetreatBehaviorForShipsWithAtLeastThisRangeTextbox.MaximumValueDelegate = delegate(ZenmevelTextbox Textbox) { return 50000; };
        useAutoRetreatBehaviorForShipsWithAtLeastThisRangeTextbox.SetMouseoverDelegate(() =>
        {
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("useAutoRetreatBehaviorForShipsWithAtLeastThisRangeTextbox_Tooltip"), TooltipLinePriorityType.Normal);
        });

        //the space shouldn't be different between the left and right columns, so let's add the remaining buffer space on a label on the left column
        AddControlToCurrentTab(AddLabel(20, 84, string.Empty));

        //Per Planet tab
        StartAddingControlsToTab( PerPlayerControlsWindowTab.PerPlanet );
        //we'll build the list of planet names in PreShow when we know it will be valid
        AddControlToCurrentTab( this.planetNumberSelect = this.AddSingleSelect<int>(300, 26, null, delegate (int Item, int OldItem)
        {
            //keep the old planet until the player has confirmed abandoning any unsaved changes
            planetNumberSelect.SetSelectedItem(OldItem);
            // The dropdown has already been put back on OldItem, so a cancel needs no delegate. On
            // confirmation the new planet is selected and its stored values are loaded, replacing
            // whatever was typed for the old planet.
            CheckForNeedToAskPlayerToConfirmAbandonUnsavedChanges(() =>
            {
                planetNumberSelect.SetSelectedItem(Item);
                PopulatePerPlanetControlsFromCurrentlySelectedPlanet();
            }, null, false, false);
        }, delegate (int Item, bool IsForExpandedList)
        {
            // Shows a planet by name, found with a linear search on PlanetNumber. A number whose
            // planet no longer exists shows as an empty string.
            for (int i = 0; i < Game.Instance.planets.Count; i++)
            {
                Planet planet = Game.Instance.planets[i];
                if (planet.PlanetNumber == Item)
                {
                    return planet.Name;
                }
            }
            return string.Empty;
        }) );
        AddControlToCurrentTab( AddLabel( RIGHT_LABEL_WIDTH, 20, Language.Current.GetValue( "PerPlayerControls_Global_PlanetAutoBuildEngineerI" ) ) );
        // The items argument is null here. The item list arrives later from
        // ConstrainAutoBuildingControl, and SetSelectionToFirstItemIfCurrentlyNull keeps a valid
        // selection after that.
        AddControlToCurrentTab( this.planetAutoBuildEngineerISlider = AddHorizontalSlider<int>( RIGHT_HSLIDER_WIDTH, 20, 40, null, null, null ) );
        planetAutoBuildEngineerISlider.SetMouseoverDelegate(() =>
        {
            // Unlike the Global tooltip, this passes the selected planet's number, so that
            // planet's line in the ship count list is marked as this planet.
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("PerPlayerControls_Global_PlanetAutoBuildEngineerI_Tooltip") +
                GetTooltipStringForAutoBuildingControl(ForegroundObjectType.EngineerDrone, this.planetNumberSelect.GetSelectedItem()), TooltipLinePriorityType.Normal);
        });
        AddControlToCurrentTab( AddLabel( RIGHT_LABEL_WIDTH, 20, Language.Current.GetValue( "PerPlayerControls_Global_PlanetAutoBuildEngineerII" ) ) );
        AddControlToCurrentTab( this.planetAutoBuildEngineerIISlider = AddHorizontalSlider<int>( RIGHT_HSLIDER_WIDTH, 20, 40, null, null, null) );
        planetAutoBuildEngineerIISlider.SetMouseoverDelegate(() =>
        {
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("PerPlayerControls_Global_PlanetAutoBuildEngineerII_Tooltip") + 
                GetTooltipStringForAutoBuildingControl(ForegroundObjectType.EngineerDroneII, this.planetNumberSelect.GetSelectedItem()), TooltipLinePriorityType.Normal);
        });
        AddControlToCurrentTab( AddLabel( RIGHT_LABEL_WIDTH, 20, Language.Current.GetValue( "PerPlayerControls_Global_PlanetAutoBuildEngineerIII" ) ) );
        AddControlToCurrentTab( this.planetAutoBuildEngineerIIISlider = AddHorizontalSlider<int>( RIGHT_HSLIDER_WIDTH, 20, 40, null, null, null) );
        planetAutoBuildEngineerIIISlider.SetMouseoverDelegate(() =>
        {
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("PerPlayerControls_Global_PlanetAutoBuildEngineerIII_Tooltip") + 
                GetTooltipStringForAutoBuildingControl(ForegroundObjectType.EngineerDroneIII, this.planetNumberSelect.GetSelectedItem()), TooltipLinePriorityType.Normal);
        });
        AddControlToCurrentTab( AddLabel( RIGHT_LABEL_WIDTH, 20, Language.Current.GetValue( "PerPlayerControls_Global_PlanetAutoBuildRebuilders" ) ) );
        AddControlToCurrentTab( this.planetAutoBuildRebuildersSlider = AddHorizontalSlider<int>( RIGHT_HSLIDER_WIDTH, 20, 40, null, null, null) );
        planetAutoBuildRebuildersSlider.SetMouseoverDelegate(() =>
        {
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("PerPlayerControls_Global_PlanetAutoBuildRebuilders_Tooltip") +
                GetTooltipStringForAutoBuildingControl(ForegroundObjectType.MineLayer, this.planetNumberSelect.GetSelectedItem()), TooltipLinePriorityType.Normal);
        });

        this.EndLayoutColumnAndStartAnother();

        AddControlToCurrentTab(AddLabel(20, 26, string.Empty));//We'll put the planet dropdown at the same level as the tab selectors
        // The label text and tooltip come from the alert type's data entry rather than a language
        // key. The textbox value becomes that alert's threshold, and 0 means no alert.
        AddControlToCurrentTab( AddLabel( MID_LABEL_WIDTH, 20, Language.Current.GetValue( "Alerts_AlertControlPrefix" ) + " " + PlanetAlertTypeData.Dictionary[PlanetAlertType.X_ENEMY_UNITS_PRESENT].Name ) );
        AddControlToCurrentTab( this.planetAlertOnXEnemyUnitsTextbox = AddTextbox( 100, 26, "0" ) );
        planetAlertOnXEnemyUnitsTextbox.ValidationType = ZenmevelTextboxValidationType.INTEGER;
        planetAlertOnXEnemyUnitsTextbox.MinimumValueDelegate = delegate( ZenmevelTextbox Textbox ) { return 0; };
        // Alert thresholds accept 0 to 999999. TranslatePerPlanetControlsIntoSettingsObject
        // creates an alert entry only for values above 0.
        planetAlertOnXEnemyUnitsTextbox.MaximumValueDelegate = delegate( ZenmevelTextbox Textbox ) { return 999999; };
        planetAlertOnXEnemyUnitsTextbox.SetMouseoverDelegate(() =>
        {
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(PlanetAlertTypeData.Dictionary[PlanetAlertType.X_ENEMY_UNITS_PRESENT].Description, TooltipLinePriorityType.Normal);
        });
        AddControlToCurrentTab( AddLabel( MID_LABEL_WIDTH, 20, Language.Current.GetValue( "Alerts_AlertControlPrefix" ) + " " + PlanetAlertTypeData.Dictionary[PlanetAlertType.X_THREAT_UNITS_PRESENT].Name ) );
        AddControlToCurrentTab( this.planetAlertOnXThreatUnitsTextbox = AddTextbox( 100, 26, "0" ) );
        planetAlertOnXThreatUnitsTextbox.ValidationType = ZenmevelTextboxValidationType.INTEGER;
        planetAlertOnXThreatUnitsTextbox.MinimumValueDelegate = delegate( ZenmevelTextbox Textbox ) { return 0; };
        planetAlertOnXThreatUnitsTextbox.MaximumValueDelegate = delegate( ZenmevelTextbox Textbox ) { return 999999; };
        planetAlertOnXThreatUnitsTextbox.SetMouseoverDelegate(() =>
        {
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(PlanetAlertTypeData.Dictionary[PlanetAlertType.X_THREAT_UNITS_PRESENT].Description, TooltipLinePriorityType.Normal);
        });
        AddControlToCurrentTab( AddLabel( MID_LABEL_WIDTH, 20, Language.Current.GetValue( "planetSuppressRedirectIfLessThanThisManyAlliedMobileMilitaryTextbox" ) ) );
        AddControlToCurrentTab( this.planetSuppressRedirectIfLessThanThisManyAlliedMobileMilitaryTextbox = AddTextbox( 100, 26, "0" ) );
        planetSuppressRedirectIfLessThanThisManyAlliedMobileMilitaryTextbox.ValidationType = ZenmevelTextboxValidationType.INTEGER;
        planetSuppressRedirectIfLessThanThisManyAlliedMobileMilitaryTextbox.MinimumValueDelegate = delegate( ZenmevelTextbox Textbox ) { return 0; };
        planetSuppressRedirectIfLessThanThisManyAlliedMobileMilitaryTextbox.MaximumValueDelegate = delegate( ZenmevelTextbox Textbox ) { return 999999; };
        planetSuppressRedirectIfLessThanThisManyAlliedMobileMilitaryTextbox.SetMouseoverDelegate(() =>
        {
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("planetSuppressRedirectIfLessThanThisManyAlliedMobileMilitaryTextbox_Tooltip"), TooltipLinePriorityType.Normal);
        });
        AddControlToCurrentTab( AddLabel( MID_LABEL_WIDTH, 20, Language.Current.GetValue( "planetSuppressLocalMilitaryBuildQueuesIfMoreThanThisManyAlliedMobileMilitaryTextbox" ) ) );
        AddControlToCurrentTab( this.planetSuppressLocalMilitaryBuildQueuesIfMoreThanThisManyAlliedMobileMilitaryTextbox = AddTextbox( 100, 26, "0" ) );
        planetSuppressLocalMilitaryBuildQueuesIfMoreThanThisManyAlliedMobileMilitaryTextbox.ValidationType = ZenmevelTextboxValidationType.INTEGER;
        planetSuppressLocalMilitaryBuildQueuesIfMoreThanThisManyAlliedMobileMilitaryTextbox.MinimumValueDelegate = delegate( ZenmevelTextbox Textbox ) { return 0; };
        planetSuppressLocalMilitaryBuildQueuesIfMoreThanThisManyAlliedMobileMilitaryTextbox.MaximumValueDelegate = delegate( ZenmevelTextbox Textbox ) { return 999999; };
        planetSuppressLocalMilitaryBuildQueuesIfMoreThanThisManyAlliedMobileMilitaryTextbox.SetMouseoverDelegate(() =>
        {
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("planetSuppressLocalMilitaryBuildQueuesIfMoreThanThisManyAlliedMobileMilitaryTextbox_Tooltip"), TooltipLinePriorityType.Normal);
        });
        AddControlToCurrentTab( AddLabel( MID_LABEL_WIDTH, 20, Language.Current.GetValue( "planetEngineersDoNotAutoAssistSelfBuildingProjectsThisLargeTextbox" ) ) );
        AddControlToCurrentTab( this.planetEngineersDoNotAutoAssistSelfBuildingProjectsThisLargeTextbox = AddTextbox( 100, 26, "0" ) );
        this.planetEngineersDoNotAutoAssistSelfBuildingProjectsThisLargeTextbox.ValidationType = ZenmevelTextboxValidationType.INTEGER;
        this.planetEngineersDoNotAutoAssistSelfBuildingProjectsThisLargeTextbox.MinimumValueDelegate = delegate( ZenmevelTextbox Textbox ) { return 0; };
        this.planetEngineersDoNotAutoAssistSelfBuildingProjectsThisLargeTextbox.MaximumValueDelegate = delegate( ZenmevelTextbox Textbox ) { return 50000; };
        this.planetEngineersDoNotAutoAssistSelfBuildingProjectsThisLargeTextbox.SetMouseoverDelegate(() =>
        {
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("planetEngineersDoNotAutoAssistSelfBuildingProjectsThisLargeTextbox_Tooltip"), TooltipLinePriorityType.Normal);
        });

        AddControlToCurrentTab(AddLabel(20, 20, string.Empty));
        // Uses a width of 360 rather than one of the shared constants. The next toggle is narrower
        // by the 70 offset used elsewhere.
        AddControlToCurrentTab( this.planetNonMilitaryDoesNotRallyToRallyPostToggle = AddToggle(360, 20, Language.Current.GetValue("planetNonMilitaryDoesNotRallyToRallyPostToggle"), null) );
        planetNonMilitaryDoesNotRallyToRallyPostToggle.SetMouseoverDelegate(() =>
        {
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("planetNonMilitaryDoesNotRallyToRallyPostToggle_Tooltip"), TooltipLinePriorityType.Normal);
        });
        AddControlToCurrentTab( this.planetAvoidThisPlanetDuringAutoPathingToggle = AddToggle(RIGHT_TOGGLE_WIDTH - 70, 20, Language.Current.GetValue("planetAvoidThisPlanetDuringAutoPathingToggle"), null) );
        planetAvoidThisPlanetDuringAutoPathingToggle.SetMouseoverDelegate(() =>
        {
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("planetAvoidThisPlanetDuringAutoPathingToggle_Tooltip"), TooltipLinePriorityType.Normal);
        });

        this.EndLayoutColumnAndStartAnother();

        AddControlToCurrentTab( this.planetAutoBuildEnergyCollectorToggle = AddToggle(RIGHT_TOGGLE_WIDTH - 70, 20, Language.Current.GetValue("planetAutoBuildEnergyCollectorToggle"), null) );
        planetAutoBuildEnergyCollectorToggle.SetMouseoverDelegate(() =>
        {
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("planetAutoBuildEnergyCollectorToggle_Tooltip"), TooltipLinePriorityType.Normal);
        });
        AddControlToCurrentTab( AddLabel( 6, 6, string.Empty ) ); //blank toggle width is different, and this is to line them up right
        AddControlToCurrentTab( AddLabel( RIGHT_LABEL_WIDTH, 20, Language.Current.GetValue( "planetAutoBuildMatterConverterSlider" ) ) );
        // The per-planet matter converter slider keeps the fixed 0 to 9 list.
        // ConstrainAutoBuildingControl never changes it, unlike the four per-planet unit sliders
        // above.
        AddControlToCurrentTab( this.planetAutoBuildMatterConverterSlider = AddHorizontalSlider<int>( RIGHT_HSLIDER_WIDTH, 20, 40, this.validAutoBuildValues, null, null) );
        planetAutoBuildMatterConverterSlider.SetMouseoverDelegate(() =>
        {
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("planetAutoBuildMatterConverterSlider_Tooltip"), TooltipLinePriorityType.Normal);
        });

        // add a little extra space before the buttons
        AddControlToCurrentTab( this.AddLabel( 20, 210, string.Empty ) );

        //Per Control Group tab
        StartAddingControlsToTab(PerPlayerControlsWindowTab.PerControlGroup);
        // Same confirm-before-change pattern as the planet dropdown: revert to OldItem, then
        // select Item and load that group's stored settings only after the player confirms.
        AddControlToCurrentTab(this.controlGroupNumberSelect = this.AddSingleSelect<int>(MID_LABEL_WIDTH, 26, validControlGroupValues, delegate (int Item, int OldItem)
        {
            //keep the old control group until the player has confirmed abandoning any unsaved changes
            controlGroupNumberSelect.SetSelectedItem(OldItem);
            CheckForNeedToAskPlayerToConfirmAbandonUnsavedChanges(() =>
            {
                controlGroupNumberSelect.SetSelectedItem(Item);
                PopulatePerControlGroupControlsFromCurrentlySelectedControlGroup();
            }, null, false, false);
        }, delegate (int Item, bool IsForExpandedList)
        {
            // The display text is the ControlGroup language string with the number appended, so
            // group 3 reads as that string followed by "3".
            return Language.ControlGroup + Item;
        }));
        // Group 0 is selected once, at creation. Later shows keep whichever group was chosen last,
        // because SubclassPreShow does not reset this dropdown.
        controlGroupNumberSelect.SetSelectedItem(0);

        AddControlToCurrentTab(AddLabel(20, 20, string.Empty));
        const int labelWidth = MID_LABEL_WIDTH;
        BeginRow();
        AddControlToCurrentTab(AddLabel(labelWidth, 20, Language.Current.GetValue("controlGroupAutoFRDMilitarySelect")));
        AddControlToCurrentTab(this.controlGroupAutoFRDMilitarySelect = this.AddSingleSelect<TernarySetting>(100, 26, ternarySettingOptions, null, GetDisplayValueForTernarySetting));
        // Moves the dropdown 4 units up inside its row. Every ternary row below repeats the same
        // shift so the rows stay alike.
        this.controlGroupAutoFRDMilitarySelect.childBounds.y -= 4;
        controlGroupAutoFRDMilitarySelect.SetMouseoverDelegate(() =>
        {
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("controlGroupAutoFRDMilitarySelect_Tooltip"), TooltipLinePriorityType.Normal);
        });
        EndRow();
        BeginRow();
        AddControlToCurrentTab(AddLabel(labelWidth, 20, Language.Current.GetValue("controlGroupAutoFRDEngineersSelect")));
        AddControlToCurrentTab(this.controlGroupAutoFRDEngineersSelect = this.AddSingleSelect<TernarySetting>(100, 26, ternarySettingOptions, null, GetDisplayValueForTernarySetting));
        this.controlGroupAutoFRDEngineersSelect.childBounds.y -= 4;
        controlGroupAutoFRDEngineersSelect.SetMouseoverDelegate(() =>
        {
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("controlGroupAutoFRDEngineersSelect_Tooltip"), TooltipLinePriorityType.Normal);
        });
        EndRow();
        BeginRow();
        AddControlToCurrentTab(AddLabel(labelWidth, 20, Language.Current.GetValue("controlGroupAutoFRDRebuildersSelect")));
        AddControlToCurrentTab(this.controlGroupAutoFRDRebuildersSelect = this.AddSingleSelect<TernarySetting>(100, 26, ternarySettingOptions, null, GetDisplayValueForTernarySetting));
        this.controlGroupAutoFRDRebuildersSelect.childBounds.y -= 4;
        controlGroupAutoFRDRebuildersSelect.SetMouseoverDelegate(() =>
        {
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("controlGroupAutoFRDRebuildersSelect_Tooltip"), TooltipLinePriorityType.Normal);
        });
        EndRow();
        BeginRow();
        AddControlToCurrentTab(AddLabel(labelWidth, 20, Language.Current.GetValue("controlGroupAutoKiteSelect")));
        AddControlToCurrentTab(this.controlGroupAutoKiteSelect = this.AddSingleSelect<TernarySetting>(100, 26, ternarySettingOptions, null, GetDisplayValueForTernarySetting));
        this.controlGroupAutoKiteSelect.childBounds.y -= 4;
        controlGroupAutoKiteSelect.SetMouseoverDelegate(() =>
        {
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("controlGroupAutoKiteSelect_Tooltip"), TooltipLinePriorityType.Normal);
        });
        EndRow();
        BeginRow();
        AddControlToCurrentTab(AddLabel(labelWidth, 20, Language.Current.GetValue("controlGroupIsShipMovementGroupedSelect")));
        AddControlToCurrentTab(this.controlGroupIsShipMovementGroupedSelect = this.AddSingleSelect<TernarySetting>(100, 26, ternarySettingOptions, null, GetDisplayValueForTernarySetting));
        this.controlGroupIsShipMovementGroupedSelect.childBounds.y -= 4;
        controlGroupIsShipMovementGroupedSelect.SetMouseoverDelegate(() =>
        {
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("controlGroupIsShipMovementGroupedSelect_Tooltip"), TooltipLinePriorityType.Normal);
        });
        EndRow();
        BeginRow();
        AddControlToCurrentTab(AddLabel(labelWidth, 20, Language.Current.GetValue("controlGroupMakeFormationOffsetsStickySelect")));
        AddControlToCurrentTab(this.controlGroupMakeFormationOffsetsStickySelect = this.AddSingleSelect<TernarySetting>(100, 26, ternarySettingOptions, null, GetDisplayValueForTernarySetting));
        this.controlGroupMakeFormationOffsetsStickySelect.childBounds.y -= 4;
        controlGroupMakeFormationOffsetsStickySelect.SetMouseoverDelegate(() =>
        {
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("controlGroupMakeFormationOffsetsStickySelect_Tooltip"), TooltipLinePriorityType.Normal);
        });
        EndRow();

        AddControlToCurrentTab(AddLabel(20, 20, string.Empty));
        AddControlToCurrentTab(AddLabel(MID_LABEL_WIDTH, 20, Language.Current.GetValue("controlGroupSuspendBuildingIfMPlusCLessThan")));
        // The widest range in the window, 0 to 500000000, still within int range for the
        // Convert.ToInt32 read in TranslatePerControlGroupControlsIntoSettingsObject.
        AddControlToCurrentTab(this.controlGroupSuspendBuildingIfMPlusCLessThan = AddTextbox(100, 26, "0"));
        controlGroupSuspendBuildingIfMPlusCLessThan.ValidationType = ZenmevelTextboxValidationType.INTEGER;
        controlGroupSuspendBuildingIfMPlusCLessThan.MinimumValueDelegate = delegate(ZenmevelTextbox Textbox) { return 0; };
        controlGroupSuspendBuildingIfMPlusCLessThan.MaximumValueDelegate = delegate(ZenmevelTextbox Textbox) { return 500000000; };
        controlGroupSuspendBuildingIfMPlusCLessThan.SetMouseoverDelegate(() =>
        {
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("controlGroupSuspendBuildingIfMPlusCLessThan_Tooltip"), TooltipLinePriorityType.Normal);
        });
        AddControlToCurrentTab(this.controlGroupBatchAutoExplore = AddToggle(MID_TOGGLE_WIDTH, 20, Language.Current.GetValue("controlGroupBatchAutoExplore"), null));
        controlGroupBatchAutoExplore.SetMouseoverDelegate(() =>
        {
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("controlGroupBatchAutoExplore_Tooltip"), TooltipLinePriorityType.Normal);
        });

        AddControlToCurrentTab(AddLabel(20, 120, string.Empty));

        //Ally Control tab
        StartAddingControlsToTab(PerPlayerControlsWindowTab.Allies);
        // Allies toggles are 120 wider than the Global right-column toggles, which gives room for
        // longer labels on this single-column tab.
        const int ALLIES_TOGGLE_WIDTH = RIGHT_TOGGLE_WIDTH + 120;
        AddControlToCurrentTab(this.enclavesAllowedToDefendHomeworldToggle = AddToggle(ALLIES_TOGGLE_WIDTH, 20, Language.Current.GetValue("enclavesAllowedToDefendHomeworldToggle"), null));
        enclavesAllowedToDefendHomeworldToggle.SetMouseoverDelegate(() =>
        {
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("enclavesAllowedToDefendHomeworldToggle_Tooltip"), TooltipLinePriorityType.Normal);
        });
        AddControlToCurrentTab(this.enclavesAllowedToDefendOtherPlanetsToggle = AddToggle(ALLIES_TOGGLE_WIDTH, 20, Language.Current.GetValue("enclavesAllowedToDefendOtherPlanetsToggle"), null));
        enclavesAllowedToDefendOtherPlanetsToggle.SetMouseoverDelegate(() =>
        {
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("enclavesAllowedToDefendOtherPlanetsToggle_Tooltip"), TooltipLinePriorityType.Normal);
        });
        AddControlToCurrentTab(this.enclavesAllowedToAssistAttacksToggle = AddToggle(ALLIES_TOGGLE_WIDTH, 20, Language.Current.GetValue("enclavesAllowedToAssistAttacksToggle"), null));
        enclavesAllowedToAssistAttacksToggle.SetMouseoverDelegate(() =>
        {
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("enclavesAllowedToAssistAttacksToggle_Tooltip"), TooltipLinePriorityType.Normal);
        });
        AddControlToCurrentTab(this.enclavesAllowedToAttackIndependentlyToggle = AddToggle(ALLIES_TOGGLE_WIDTH, 20, Language.Current.GetValue("enclavesAllowedToAttackIndependentlyToggle"), null));
        enclavesAllowedToAttackIndependentlyToggle.SetMouseoverDelegate(() =>
        {
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("enclavesAllowedToAttackIndependentlyToggle_Tooltip"), TooltipLinePriorityType.Normal);
        });

        //Ship design tab
        StartAddingControlsToTab(PerPlayerControlsWindowTab.ShipDesign);
        const int FIRST_COLUMN_WIDTH = 200;
        const int SECOND_COLUMN_WIDTH = 160;
        const int THIRD_COLUMN_WIDTH = 100;
        const int COLUMN_HEIGHT = 200;
        AddControlToCurrentTab(designableShipsButtonSet = AddButtonToggleSet<ForegroundUnitType>(FIRST_COLUMN_WIDTH, 200, ZenmevelSize.Create(200, 52), null,
          delegate (ForegroundUnitType Item, bool IsDoubleClick)
          {
              Game.Instance.PlaySound("TabChange", SoundType.Interface);
              // DoNotNeedToClearShipDesignData is true because the confirm delegate loads a new
              // hull itself. On cancel the button set has already moved its selection, so the
              // previous hull is selected again to match the editor's state.
              CheckForNeedToAskPlayerToConfirmAbandonUnsavedChanges(() =>
              {
                  CheckForControlUpdatesFromParentUnitTypeSelectionChange(Item);
              }, () =>
              {
                  designableShipsButtonSet.AddSelectedItem(shipDesignSelectedUnitType);
              }, false, true);
          }, delegate (ForegroundUnitType Item)
          {
              // Button text is the hull's TypeName, taken from the GUI content pool through
              // GetNextFree.
              return ZenmevelGUIContent.GetNextFree(Item.Immutable.TypeName);
          }
          ));
        designableShipsButtonSet.AllowMultiSelect = false;
        // Hovering a hull opens the detail window for that unit type. The same hookup is used on
        // the modules and champion unlocks lists.
        designableShipsButtonSet.SetItemMouseoverDelegate((Item) =>
        {
            BuyTypeDetailWindow.Instance.Show(Item, true);
        });

        EndLayoutColumnAndStartAnother();


        // Lists the saved designs for the selected hull, plus a null entry that stands for a new
        // design. A click loads the chosen design only after any unsaved edits are confirmed as
        // abandoned.
        AddControlToCurrentTab(templateButtonSet = AddButtonToggleSet<ModularShipTemplate>(SECOND_COLUMN_WIDTH, COLUMN_HEIGHT, ZenmevelSize.Create(SECOND_COLUMN_WIDTH, 26), null,
            (ModularShipTemplate Item, bool IsDoubleClick) =>
            {
                Game.Instance.PlaySound("TabChange", SoundType.Interface);
                CheckForNeedToAskPlayerToConfirmAbandonUnsavedChanges(() =>
                {
                    CloseCurrentDesignAndOpenThisDesign(Item);
                }, () =>
                {
                    //enforce the old design selection, to prevent it from changing
                    if (targetDesignForSavingOrDeleting == null || targetDesignForSavingOrDeleting == shipDesignSelectedDesign)
                    {
                        // When the target is null or equal to the working design, the editor holds
                        // a new design, so the null "New" entry is selected again. Otherwise the
                        // saved design that was open is selected again.
                        templateButtonSet.AddSelectedItem(null);
                    }
                    else
                    {
                        templateButtonSet.AddSelectedItem(targetDesignForSavingOrDeleting);
                    }
                }, false, true);
            }, delegate (ModularShipTemplate Item)
            {
                // The null entry is labelled with the ShipDesign_New string. Saved designs show
                // their DisplayName.
                ZenmevelGUIContent toReturn = ZenmevelGUIContent.GetNextFree();
                if(Item == null)
                {
                    toReturn.Text = Language.Current.GetValue("ShipDesign_New");
                }
                else
                {
                    toReturn.Text = Item.DisplayName;
                }
                return toReturn;
            }
            ));
        templateButtonSet.AllowMultiSelect = false;
        AddControlToCurrentTab(AddLabel(20, 80, string.Empty));

        BeginRow();
        AddControlToCurrentTab(AddLabel(60, 20, Language.Current.GetValue("ShipDesign_Name")));
        AddControlToCurrentTab(designNameTextbox = AddTextbox(SECOND_COLUMN_WIDTH + 20, 26, string.Empty));
        designNameTextbox.ValidationType = ZenmevelTextboxValidationType.SERIALIZATION_SAFE_TEXT;
        // The name is limited to 13 characters and the abbreviation below to 6, both limited to
        // serialization-safe text. Any edit marks the design unsaved, which makes Save Design
        // visible.
        designNameTextbox.MaxTextLength = 13;
        designNameTextbox.OnChangeDelegate = delegate (string Original, string Final)
        {
            haveUnsavedDesignChanges = true;
        };
        EndRow();
        BeginRow();
        AddControlToCurrentTab(AddLabel(60, 20, Language.Current.GetValue("ShipDesign_Abbreviation")));
        AddControlToCurrentTab(designAbbreviationTextbox = AddTextbox(80, 26, string.Empty));
        designAbbreviationTextbox.ValidationType = ZenmevelTextboxValidationType.SERIALIZATION_SAFE_TEXT;
        designAbbreviationTextbox.MaxTextLength = 6;
        designAbbreviationTextbox.OnChangeDelegate = delegate (string Original, string Final)
        {
            haveUnsavedDesignChanges = true;
        };
        EndRow();
        BeginRow();
        AddControlToCurrentTab(saveDesignButton = AddButton(THIRD_COLUMN_WIDTH + 20, 26, Language.Current.GetValue("ShipDesign_SaveDesign"),
            delegate ()
            {
                Game.Instance.PlaySound("TabChange", SoundType.Interface);
                // The boolean result is ignored here. On blank name or abbreviation
                // ApplyShipDesignChanges shows its own popup and leaves the unsaved flag set.
                ApplyShipDesignChanges();
            }));
        AddControlToCurrentTab(applyDesignToShipButton = AddButton(THIRD_COLUMN_WIDTH + 20, 26, Language.Current.GetValue("ShipDesign_ApplyDesignToShip"),
            delegate ()
            {
                Game.Instance.PlaySound("TabChange", SoundType.Interface);
                // The check runs with messages turned on, so a failure explains itself. After
                // confirmation the design is applied, the window hides and the editor is reset,
                // dropping the edited-ship list as well.
                if (CheckIfCanApplyDesignToShipBeingEdited(true))
                {
                    ConfirmPopup.Instance.Show(Language.Current.GetValue("ShipDesign_ConfirmApplyDesignToShip"), () =>
                    {
                        Game.Instance.PlaySound("TabChange", SoundType.Interface);
                        ApplyDesignToShipBeingEdited();
                        ShouldBeDrawnNextGUIFrame = false;
                        haveUnsavedDesignChanges = false;
                        ClearAllShipDesignRelatedData();
                    },
                    () =>
                    {
                        Game.Instance.PlaySound("TabChange", SoundType.Interface);
                    });
                }
            }));
        EndRow();
        BeginRow();
        AddControlToCurrentTab(deleteDesignButton = AddButton(THIRD_COLUMN_WIDTH + 20, 26, Language.Current.GetValue("ShipDesign_DeleteDesign"),
            delegate ()
            {
                Game.Instance.PlaySound("TabChange", SoundType.Interface);
                ConfirmPopup.Instance.Show(Language.Current.GetValue("ShipDesign_ConfirmDeletion"), () =>
                {
                    Game.Instance.PlaySound("TabChange", SoundType.Interface);
                    // Checked inside the confirmation because the target may have changed while
                    // the popup was open. A null target means nothing is sent.
                    if (targetDesignForSavingOrDeleting == null)
                    {
                        return;
                    }
                    PlayerGalaxySettings playerGalaxySettingsCopy = Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor).GalaxySettings.GetCopy();
                    List<PlayerShipDesign> existingShipDesigns = Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor).GalaxySettings.ShipDesigns;
                    List<PlayerShipDesign> copyShipDesigns = playerGalaxySettingsCopy.ShipDesigns;
                    // The match is by reference in the live list, and the same index is then
                    // removed from the copy's list, so this relies on the copy holding its designs
                    // in the same order. If nothing matches, the unchanged copy is still sent.
                    for (int i = 0; i < existingShipDesigns.Count; i++)
                    {
                        if (existingShipDesigns[i].Design == targetDesignForSavingOrDeleting)
                        {
                            copyShipDesigns.RemoveAt(i);
                            break;
                        }
                    }
                    // The whole serialized galaxy settings object travels in one
                    // SyncPlayerGlobalSettings command. The window refreshes when
                    // NotifyOfSyncPlayerGlobalSettingsOnCurrentLocalPlayer reports the result.
                    GameCommand gameCommand = GameCommand.Create(GameCommandType.SyncPlayerGlobalSettings, false);
                    gameCommand.Fill(new object[] { Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor), playerGalaxySettingsCopy.SerializeToString() });
                    Game.Instance.RequestGameCommand(gameCommand);
                    haveUnsavedDesignChanges = false;
                },
                () =>
                {
                    Game.Instance.PlaySound("TabChange", SoundType.Interface);
                });
            }));
        AddControlToCurrentTab(switchToHeroShipButton = AddButton(THIRD_COLUMN_WIDTH + 20, 26, Language.Current.GetValue("ShipDesign_HeroSwitchToShip"),
            delegate ()
            {
                Game.Instance.PlaySound("TabChange", SoundType.Interface);
                // The check runs with messages turned on. The existing comment refers to this
                // confirmation popup, which comes after any error popup the check already showed.
                if (CheckIfHeroCanSwitchToDesign(true))
                {
                    //second confirm in this circumstance, since this is a much bigger deal
                    ConfirmPopup.Instance.Show(Language.Current.GetValue("ShipDesign_ConfirmHeroSwitchToShip"), () =>
                    {
                        Game.Instance.PlaySound("TabChange", SoundType.Interface);
                        DoHeroSwitchToDesign();
                        ShouldBeDrawnNextGUIFrame = false;
                        haveUnsavedDesignChanges = false;
                        ClearAllShipDesignRelatedData();
                    },
                    () =>
                    {
                        Game.Instance.PlaySound("TabChange", SoundType.Interface);
                    });
                }
            }));
        EndRow();
        BeginRow();
        AddControlToCurrentTab(upgradeModulesButton = AddButton(THIRD_COLUMN_WIDTH * 2 + 60, 26, Language.Current.GetValue("ShipDesign_UpgradeModules"),
            delegate ()
            {
                Game.Instance.PlaySound("TabChange", SoundType.Interface);
                // Auto-upgrade changes only the working design in the editor. Nothing is sent
                // until the player saves or applies it.
                if (CheckIfHeroHasAutoUpgradeAvailable(true))
                {
                    DoAutoUpgrade();
                }
            }));
        EndRow();
        EndLayoutColumnAndStartAnother();


        // A 256 by 256 label that shows the hull texture. SubclassPreRender sets its position
        // every frame from the template list's bounds plus the hull's positioning offset.
        AddControlToCurrentTab(shipTextureLabel = AddLabel(256, 256, string.Empty));

        EndLayoutColumnAndStartAnother();


        AddControlToCurrentTab(availableModulesButtonSet = AddButtonToggleSet<ForegroundUnitType>(THIRD_COLUMN_WIDTH, COLUMN_HEIGHT, ZenmevelSize.Create(THIRD_COLUMN_WIDTH, 52), null,
            (ForegroundUnitType Item, bool IsDoubleClick) =>
            {
                Game.Instance.PlaySound("TabChange", SoundType.Interface);
                // Clicking a module writes it into the selected slot of the working design. The
                // null entry clears the slot. Without a selected slot the click does nothing.
                CheckForControlUpdatesFromModuleSelectionChange(Item);
            }, delegate(ForegroundUnitType Item)
            {
                if(Item == null)
                {
                    return ZenmevelGUIContent.GetNextFree(Language.Current.GetValue("ShipDesign_Empty"));
                }
                ZenmevelGUIContent toReturn = ZenmevelGUIContent.GetNextFree();
                Player player = Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);
                bool requiresNewUnlocking = false;
                // A module the player lacks the prerequisite for is labelled as either unlockable
                // or not, depending on whether the tech's PurchaseCost exceeds the player's
                // available module unlock points.
                if (!Item.Immutable.GetDoesPlayerHavePrerequisite(player))
                {
                    requiresNewUnlocking = true;
                }
                if(requiresNewUnlocking)
                {
                    Tech prereqTech = DatabaseContent.TechPrototypes[(int)Item.Immutable.Prerequisite];
                    if (prereqTech.PurchaseCost > player.GetAvailableModuleUnlockPoints())
                    {
                        toReturn.Text = Language.Current.GetValue("LockedModule_CannotUnlock");
                    }
                    else
                    {
                        toReturn.Text = Language.Current.GetValue("LockedModule_CanUnlock");
                    }
                }
                // The module picture is attached only when the prototype's first image reports
                // through CheckIfNeedsToLoad that it is loaded. Unloaded images leave the button
                // text-only until the list is rebuilt.
                ForegroundObject fgPrototype = DatabaseContent.FgPrototypes[(int)Item.Immutable.Type];
                if (fgPrototype != null && fgPrototype.UnitData.Immutable.Animator.Images != null &&
                    fgPrototype.UnitData.Immutable.Animator.Images.Length > 0 &&
                    fgPrototype.UnitData.Immutable.Animator.Images[0] != null &&
                    !fgPrototype.UnitData.Immutable.Animator.Images[0].CheckIfNeedsToLoad() )
                {
                    toReturn.BottomImage = fgPrototype.UnitData.Immutable.Animator.Images[0].GetTexture();
                }
                return toReturn;
            }));
        availableModulesButtonSet.AllowMultiSelect = false;
        availableModulesButtonSet.SetItemMouseoverDelegate((Item) =>
        {
            BuyTypeDetailWindow.Instance.Show(Item, true);
        });




        //Champion Unlocks tab
        StartAddingControlsToTab(PerPlayerControlsWindowTab.ChampionUnlocks);
        // Each champion unlock button is 120 by 68. The set is 8 buttons wide, that is 960, and
        // 300 tall.
        int championUnlockButtonSetButtonWidth = 100 + 20;
        int championUnlockButtonSetButtonHeight = 68;
        AddControlToCurrentTab(championUnlocksButtonSet = AddButtonToggleSet<ForegroundUnitType>(championUnlockButtonSetButtonWidth * 8, 300, ZenmevelSize.Create(championUnlockButtonSetButtonWidth, championUnlockButtonSetButtonHeight), null,
            delegate (ForegroundUnitType Item, bool IsDoubleClick)
            {
                Game.Instance.PlaySound("TabChange", SoundType.Interface);

                Player localPlayer = Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);
                bool requiresNewUnlocking = false;
                // A null item skips the unlock branch and goes to the module-selection path, which
                // clears the selected slot in the ship design editor if one is selected.
                if (Item != null && !Item.Immutable.GetDoesPlayerHavePrerequisite(localPlayer))
                {
                    requiresNewUnlocking = true;
                }
                if (requiresNewUnlocking)
                {
                    Tech prereqTech = DatabaseContent.TechPrototypes[(int)Item.Immutable.Prerequisite];
                    // When the tech costs more than the available unlock points, the player only
                    // gets an explanation. Otherwise a confirmation sends a ResearchTech command
                    // with the tech type and player number, and nothing changes locally until that
                    // command is processed.
                    if (prereqTech.PurchaseCost > localPlayer.GetAvailableModuleUnlockPoints())
                    {
                        Popup.Instance.Show(string.Format(Language.Current.GetValue("NotEnoughUnlockPointsToUnlock"),
                            Item.Immutable.TypeName, prereqTech.PurchaseCost, localPlayer.GetAvailableModuleUnlockPoints()));
                    }
                    else
                    {
                        ConfirmPopup.Instance.Show(string.Format(Language.Current.GetValue("ConfirmSpendUnlockPointsOn"),
                            Item.Immutable.TypeName, prereqTech.PurchaseCost, localPlayer.GetAvailableModuleUnlockPoints()),
                            delegate ()
                        {
                            GameCommand gameCommand = GameCommand.Create(GameCommandType.ResearchTech, false);
                            gameCommand.Fill((int)prereqTech.Type, localPlayer.Number);
                            Game.Instance.RequestGameCommand(gameCommand);
                        }, null);
                    }
                }
                else
                {
                    // An already unlocked module goes down the ship design path. That path only
                    // acts when a hull, design and slot are all selected, which is usually not the
                    // case on this tab.
                    CheckForControlUpdatesFromModuleSelectionChange(Item);
                }
            },
            delegate(ForegroundUnitType Item)
            {
                if(Item == null)
                {
                    return ZenmevelGUIContent.GetNextFree(Language.Current.GetValue("ShipDesign_Empty"));
                }
                ZenmevelGUIContent toReturn = ZenmevelGUIContent.GetNextFree();
                Player player = Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);
                bool requiresNewUnlocking = false;
                if (!Item.Immutable.GetDoesPlayerHavePrerequisite(player))
                {
                    requiresNewUnlocking = true;
                }
                if(requiresNewUnlocking)
                {
                    Tech prereqTech = DatabaseContent.TechPrototypes[(int)Item.Immutable.Prerequisite];
                    // Locked modules show their unlock cost, in light red when unaffordable and
                    // light yellow when affordable. Unlocked ones show the MaxAlreadyUnlocked text
                    // in light green.
                    toReturn.Text = string.Format(Language.Current.GetValue("UnlockFor"), prereqTech.PurchaseCost);
                    if(prereqTech.PurchaseCost > player.GetAvailableModuleUnlockPoints())
                    {
                        toReturn.TextMainColor = ColorMath.LightRed;
                    }
                    else
                    {
                        toReturn.TextMainColor = ColorMath.LightYellow;
                    }
                }
                else
                {
                    toReturn.Text = Language.Current.GetValue("MaxAlreadyUnlocked");
                    toReturn.TextMainColor = ColorMath.LightGreen;
                }
                ZenmevelSize toReturnSize = ZenmevelGUIManager.Instance.MeasureTextViaRenderer(toReturn.Text, toReturn.TextFont);
                // The text sits in the bottom-right corner of the button. For text measuring 50 by
                // 14, the offset is X = 120 - 50 - 4 = 66 and Y = 68 - 14 - 1 = 53.
                toReturn.TextOffset.X = championUnlockButtonSetButtonWidth - toReturnSize.Width - 4;
                toReturn.TextOffset.Y = championUnlockButtonSetButtonHeight - toReturnSize.Height - 1;
                ForegroundObject fgPrototype = DatabaseContent.FgPrototypes[(int)Item.Immutable.Type];
                if (fgPrototype != null)
                {
                    string secondaryText = null;
                    switch(fgPrototype.UnitData.Immutable.ShipLevel)
                    {
                        case 1:
                            secondaryText = Language.Current.GetValue("LockedModuleCurrentNone");
                            break;
                        case 2:
                            secondaryText = string.Format(Language.Current.GetValue("LockedModuleCurrent"), "I");
                            break;
                        case 3:
                            secondaryText = string.Format(Language.Current.GetValue("LockedModuleCurrent"), "II");
                            break;
                        case 4:
                            secondaryText = string.Format(Language.Current.GetValue("LockedModuleCurrent"), "III");
                            break;
                        case 5:
                            if (requiresNewUnlocking)
                            {
                                secondaryText = string.Format(Language.Current.GetValue("LockedModuleCurrent"), "IV");
                            }
                            else
                            {
                                secondaryText = string.Format(Language.Current.GetValue("LockedModuleCurrent"), "V");
                            }
                            break;
                    }
                    if (secondaryText != null)
                    {
                        toReturn.SecondaryText = secondaryText;
                        ZenmevelSize secondaryTextSize = ZenmevelGUIManager.Instance.MeasureTextViaRenderer(toReturn.SecondaryText, toReturn.SecondaryTextFont);
                        // Right-aligned like the main text, 4 in from the right edge, but pinned 2
                        // from the top, so the two labels sit in opposite corners.
                        toReturn.SecondaryTextOffset.X = championUnlockButtonSetButtonWidth - secondaryTextSize.Width - 4;
                        toReturn.SecondaryTextOffset.Y = 2;
                    }
                    if (fgPrototype.UnitData.Immutable.Animator.Images != null &&
                        fgPrototype.UnitData.Immutable.Animator.Images.Length > 0 &&
                        fgPrototype.UnitData.Immutable.Animator.Images[0] != null &&
                        !fgPrototype.UnitData.Immutable.Animator.Images[0].CheckIfNeedsToLoad() )
                    {
                        toReturn.BottomImage = fgPrototype.UnitData.Immutable.Animator.Images[0].GetTexture();
                        // The image is shifted 28 to the left, leaving the right side of the
                        // button for the two text labels.
                        toReturn.BottomImageOffset.X = -28;
                    }
                }
                return toReturn;
            }
            ));
        championUnlocksButtonSet.AllowMultiSelect = false;
        championUnlocksButtonSet.SetItemMouseoverDelegate((Item) =>
        {
            BuyTypeDetailWindow.Instance.Show(Item, true);
        });

        BeginRow();
        BeginVerticalGroupWithinRow();
        AddControlToCurrentTab(showLightHardpointModulesToggle = AddToggle(150, 20, Language.Current.GetValue("showLightHardpointModulesToggle"), delegate(bool NewValue)
        {
            // Any filter change rebuilds the whole list from the player's unit types. The delegate
            // returns true in every case.
            PopulateChampionUnlocksControlsForNewShow();
            return true;
        }));
        showLightHardpointModulesToggle.SetMouseoverDelegate(() =>
        {
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("showLightHardpointModulesToggle_Tooltip"), TooltipLinePriorityType.Normal);
        });
        showLightHardpointModulesToggle.SetIsOn(true);
        AddControlToCurrentTab(showHeavyHardpointModulesToggle = AddToggle(150, 20, Language.Current.GetValue("showHeavyHardpointModulesToggle"), delegate (bool NewValue)
        {
            PopulateChampionUnlocksControlsForNewShow();
            return true;
        }));
        showHeavyHardpointModulesToggle.SetMouseoverDelegate(() =>
        {
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("showHeavyHardpointModulesToggle_Tooltip"), TooltipLinePriorityType.Normal);
        });
        showHeavyHardpointModulesToggle.SetIsOn(true);
        EndVerticalGroupWithinRow();
        // Spacers between the three vertical groups of filter toggles, registered to the tab so
        // they hide with it.
        AddControlToCurrentTab(AddLabel(20, 20, string.Empty));
        BeginVerticalGroupWithinRow();
        AddControlToCurrentTab(showHumanUsableModulesToggle = AddToggle(240, 20, Language.Current.GetValue("showHumanUsableModulesToggle"), delegate (bool NewValue)
        {
            PopulateChampionUnlocksControlsForNewShow();
            return true;
        }));
        showHumanUsableModulesToggle.SetMouseoverDelegate(() =>
        {
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("showHumanUsableModulesToggle_Tooltip"), TooltipLinePriorityType.Normal);
        });
        showHumanUsableModulesToggle.SetIsOn(true);
        AddControlToCurrentTab(showZenithUsableModulesToggle = AddToggle(240, 20, Language.Current.GetValue("showZenithUsableModulesToggle"), delegate (bool NewValue)
        {
            PopulateChampionUnlocksControlsForNewShow();
            return true;
        }));
        showZenithUsableModulesToggle.SetMouseoverDelegate(() =>
        {
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("showZenithUsableModulesToggle_Tooltip"), TooltipLinePriorityType.Normal);
        });
        showZenithUsableModulesToggle.SetIsOn(true);
        EndVerticalGroupWithinRow();
        AddControlToCurrentTab(AddLabel(20, 20, string.Empty));
        BeginVerticalGroupWithinRow();
        AddControlToCurrentTab(showNeinzulUsableModulesToggle = AddToggle(240, 20, Language.Current.GetValue("showNeinzulUsableModulesToggle"), delegate (bool NewValue)
        {
            PopulateChampionUnlocksControlsForNewShow();
            return true;
        }));
        showNeinzulUsableModulesToggle.SetMouseoverDelegate(() =>
        {
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("showNeinzulUsableModulesToggle_Tooltip"), TooltipLinePriorityType.Normal);
        });
        showNeinzulUsableModulesToggle.SetIsOn(true);
        AddControlToCurrentTab(showSpireUsableModulesToggle = AddToggle(240, 20, Language.Current.GetValue("showSpireUsableModulesToggle"), delegate (bool NewValue)
        {
            PopulateChampionUnlocksControlsForNewShow();
            return true;
        }));
        showSpireUsableModulesToggle.SetMouseoverDelegate(() =>
        {
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("showSpireUsableModulesToggle_Tooltip"), TooltipLinePriorityType.Normal);
        });
        showSpireUsableModulesToggle.SetIsOn(true);
        EndVerticalGroupWithinRow();
        EndRow();

        // The last tab-specific control. EndUnionedArea follows, and everything after it is laid
        // out below the union and shown on every tab.
        AddControlToCurrentTab(AddLabel(20, 40, string.Empty));

        //then clear our unioning
        this.EndUnionedArea();

        //Save and cancel buttons go down below all that
        this.AddLabel( 20, 50, string.Empty );
        // This bottom row is not registered to any tab, so it stays visible whatever tab is open.
        this.BeginRow();
        AddLabel(50, 20, string.Empty);
        AddButton(200, 26, Language.Current.GetValue("SaveControlSet"), delegate ()
        {
            Game.Instance.PlaySound("TabChange", SoundType.Interface);
            // Writes the player's stored galaxy settings, not the current control values, so
            // Global edits that were not applied are not included in the saved file.
            SaveCurrentControlSetToDisk();
        });
        AddButton(200, 26, Language.Current.GetValue("LoadControlSet"), delegate ()
        {
            Game.Instance.PlaySound("TabChange", SoundType.Interface);
            ConfirmPopup.Instance.Show(Language.Current.GetValue("AreYouSureYouWantToLoadControlSet"), delegate ()
            {
                // Loading sends the file's settings to the game as a command. The controls update
                // when the sync notification arrives, not at once.
                LoadControlSetFromDiskIntoCurrentControlSet();
            }, null);
        });
        AddLabel(40, 20, string.Empty);
        ZenmevelButton cancelButton = this.AddButton( 150, 26, Language.Current.GetValue( "Cancel" ), delegate()
        {
            Game.Instance.PlaySound( "TabChange", SoundType.Interface );
            // Cancel hides the window only after any unsaved edits on the current tab are
            // confirmed as abandoned.
            CheckForNeedToAskPlayerToConfirmAbandonUnsavedChanges(delegate{ ShouldBeDrawnNextGUIFrame = false; }, null, false, false);
        } );
        AddButton( 150, 26, Language.Current.GetValue( "Save" ), delegate()
        {
            Game.Instance.PlaySound( "TabChange", SoundType.Interface );
            // ApplyChanges sends only the current tab's settings. The window closes and the design
            // editor resets only when it returns true, which fails only for a ship design with
            // blank name or abbreviation.
            if ( ApplyChanges() )
            {
                ShouldBeDrawnNextGUIFrame = false;
                haveUnsavedDesignChanges = false;
                ClearAllShipDesignRelatedData();
            }
        } );
        AddButton( 150, 26, Language.Current.GetValue( "Apply" ), delegate()
        {
            Game.Instance.PlaySound( "TabChange", SoundType.Interface );
            // Apply sends the same data as Save but leaves the window open and keeps the design
            // editor's state.
            if (ApplyChanges())
            {
                haveUnsavedDesignChanges = false;
            }
        } );
        this.EndRow();

        SetFromControls();

        //and now that the buttons have sorted out their area, we can fill in the button pane controls with that in mind
        designableShipsButtonSet.SetHeight((int)(cancelButton.childBounds.yMin - designableShipsButtonSet.childBounds.yMin) - 10);
        // All three lists use the designable-ships list's top edge as their reference and stop 10
        // above the Cancel button. For a top edge at 100 and Cancel at 500, each gets a height of
        // 390.
        templateButtonSet.SetHeight((int)(cancelButton.childBounds.yMin - designableShipsButtonSet.childBounds.yMin) - 10);
        availableModulesButtonSet.SetHeight((int)(cancelButton.childBounds.yMin - designableShipsButtonSet.childBounds.yMin) - 10);

        //last, for the z order, we want our tab buttons to be visible above all the controls as they click around, so we'll put them in back of everything
        //Controls are drawn in the order they're added, so it takes a sort operation to do this
        this.controls.Sort( delegate(AbstractZenmevelControl Left, AbstractZenmevelControl Right)
        {
            // Tab buttons are moved after every other control, and any pair without exactly one
            // tab button compares equal. Controls are drawn in list order, so the tab buttons draw
            // last.
            bool leftInArray = Configuration.ArrayContains(tabButtons, Left);
            bool rightInArray = Configuration.ArrayContains(tabButtons, Right);
            if (leftInArray != rightInArray)
            {
                if (leftInArray)
                {//The button is left, so that percolates it to the end, to be drawn last and therefore on top
                    return 1;
                }
                else //(rightInArray)
                {
                    return -1;
                }
            }
            return 0;
        } );
    }

    /// <summary>
    /// Right before we appear on screen let's load up our data from the player object
    /// </summary>
    protected override void SubclassPreShow()
    {
        // Every show reloads all Global and Allies controls from stored data, so edits left
        // unapplied when the window was last closed are lost.
        Player localPlayer = Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);
        this.TranslateGlobalSettingsIntoControls(localPlayer);

        //build the list of planets the player is allowed to pick from
        List<int> validPlanetNumbers = new List<int>();
        foreach (Planet planet in Game.Instance.planets)
        {
            // Obstacles and planets unknown to humans are never offered. With fog of war on, a
            // planet also needs a LastScoutedGameSecond above 0.
            if (planet.IsObstacle)
            {
                continue;
            }
            if (!planet.KnownToHumans())
            {
                continue;
            }
            //with fog of war on, only planets that have been scouted are offered
            if (Game.Instance.Options.FowType != FogOfWarType.None && planet.LastScoutedGameSecond <= 0)
            {
                continue;
            }
            validPlanetNumbers.Add(planet.PlanetNumber);
        }
        // The comparator indexes Game.Instance.planets by planet number, so the sort relies on
        // each planet's number matching its position in that list.
        validPlanetNumbers.Sort(delegate (int Left, int Right)
        {
            return Game.Instance.planets[Left].Name.CompareTo(Game.Instance.planets[Right].Name);
        });
        this.planetNumberSelect.SetItems(validPlanetNumbers);
        // If a current planet is being viewed, it is preselected.
        // SetSelectionToFirstItemIfCurrentlyNull then falls back to the first name alphabetically
        // when no selection exists.
        if (Game.Instance.LocalCurrentPlanetNonSim != null)
        {
            this.planetNumberSelect.SetSelectedItem(Game.Instance.LocalCurrentPlanetNonSim.PlanetNumber);
        }
        this.planetNumberSelect.SetSelectionToFirstItemIfCurrentlyNull();

        // Both branches pass IsForPreShow as true, so the tab is reloaded even if it is already
        // current. A pending request is used once and then reset to Global.
        if (externallyRequestedTab != PerPlayerControlsWindowTab.Global)
        {
            SwitchToTab(externallyRequestedTab, true);
            externallyRequestedTab = PerPlayerControlsWindowTab.Global;
        }
        else
        {
            SwitchToTab(PerPlayerControlsWindowTab.Global, true);
        }
    }

    /// <summary>
    /// Mirrors TranslateGlobalControlsIntoSettingsObject field by field. A new setting has to be
    /// added to both and to UpdateControlAvailabilityForCurrentConfiguration, or the
    /// abandon-changes check compares a control that was never loaded. The Allies confirm path also
    /// calls this to revert the enclave toggles.
    /// </summary>
    private void TranslateGlobalSettingsIntoControls(Player localPlayer)
    {
        pauseAllConstructorsToggle.SetIsOn(localPlayer.GalaxySettings.PauseAllConstructors);
        isShipMovementGroupedToggle.SetIsOn(localPlayer.GalaxySettings.IsShipMovementGrouped);
        allowTeamControlOfShipsToggle.SetIsOn(localPlayer.GalaxySettings.AllowTeamControlOfShips);
        this.autoBuildEngineerISlider.SetSelectedItem(localPlayer.GalaxySettings.AutoBuildEngineerI);
        this.autoBuildEngineerIISlider.SetSelectedItem(localPlayer.GalaxySettings.AutoBuildEngineerII);
        this.autoBuildEngineerIIISlider.SetSelectedItem(localPlayer.GalaxySettings.AutoBuildEngineerIII);
        this.autoBuildRebuildersSlider.SetSelectedItem(localPlayer.GalaxySettings.AutoBuildRebuilder);
        this.autoFRDMilitaryToggle.SetIsOn(localPlayer.GalaxySettings.AutoFRDMilitary);
        this.autoFRDEngineersToggle.SetIsOn(localPlayer.GalaxySettings.AutoFRDEngineers);
        this.autoFRDRebuildersToggle.SetIsOn(localPlayer.GalaxySettings.AutoFRDRebuilders);
        this.fRDLimitedTo80000Toggle.SetIsOn(localPlayer.GalaxySettings.FRDLimitedTo80000);
        this.engineersDoNotAutoAssistAlliesToggle.SetIsOn(localPlayer.GalaxySettings.EngineersDoNotAutoAssistAllies);
        this.engineersDoNotAutoAssistQueuesToggle.SetIsOn(localPlayer.GalaxySettings.EngineersDoNotAutoAssistQueues);
        this.makeFormationOffsetsStickyToggle.SetIsOn(localPlayer.GalaxySettings.MakeFormationOffsetsSticky);
        this.noEvadeBehaviorOnFriendlyPlanetsToggle.SetIsOn(localPlayer.GalaxySettings.NoEvadeBehaviorOnFriendlyPlanets);
        this.mRSRepairedShipsStayAtMRSToggle.SetIsOn(localPlayer.GalaxySettings.MRSRepairedShipsStayAtMRS);
        this.engineersPreferNonMilitaryToggle.SetIsOn(localPlayer.GalaxySettings.EngineersPreferNonMilitary);
        this.sniperFocusFireToggle.SetIsOn(localPlayer.GalaxySettings.SniperFocusFire);
        this.nonSniperFocusFireToggle.SetIsOn(localPlayer.GalaxySettings.NonSniperFocusFire);
        this.noRallyingToAlliedRallyPostToggle.SetIsOn(localPlayer.GalaxySettings.NoRallyingToAlliedRallyPost);
        this.reclaimedShipsRallyToRallyPostToggle.SetIsOn(localPlayer.GalaxySettings.ReclaimedShipsRallyToRallyPost);
        this.engineersDoNotAutoAssistLowPowerShipsToggle.SetIsOn(localPlayer.GalaxySettings.EngineersDoNotAutoAssistLowPowerShips);
        this.nonMilitaryDoesNotRallyToRallyPostToggle.SetIsOn(localPlayer.GalaxySettings.NonMilitaryDoesNotRallyToRallyPost);
        this.useAutoRetreatBehaviorForShipsWithAtLeastThisRangeTextbox.SetText(localPlayer.GalaxySettings.UseAutoRetreatBehaviorForShipsWithAtLeastThisRange.ToString());
        this.autoBuildEnergyCollectorToggle.SetIsOn(localPlayer.GalaxySettings.AutoBuildEnergyCollector);
        this.autoBuildMatterConverterSlider.SetSelectedItem(localPlayer.GalaxySettings.AutoBuildMatterConverter);
        this.energyBufferToMaintainSlider.SetSelectedItem(localPlayer.GalaxySettings.EnergyBufferToMaintain);
        this.engineersDoNotAutoAssistSelfBuildingProjectsThisLargeTextbox.SetText(localPlayer.GalaxySettings.EngineersDoNotAutoAssistSelfBuildingProjectsThisLarge.ToString());
        this.mobileTractorsRallyToggle.SetIsOn(localPlayer.GalaxySettings.MobileTractorsRally);
        this.preventWarheadFRDToggle.SetIsOn(localPlayer.GalaxySettings.PreventWarheadFRD);
        this.allowAllyRebuildersToRebuildMyRemainsToggle.SetIsOn(localPlayer.GalaxySettings.AllowAllyRebuildersToRebuildMyRemains);
        this.preventGalaxyAutoBuildOnAllyPlanetsToggle.SetIsOn(localPlayer.GalaxySettings.PreventGalaxyAutoBuildOnAllyPlanets);
        this.makeMultiPlanetFRDPatrolToggle.SetIsOn(localPlayer.GalaxySettings.MakeMultiPlanetFRDPatrol);
        this.braveScoutsToggle.SetIsOn(localPlayer.GalaxySettings.MakeScoutsBrave);
        this.braveCloakerStarshipsToggle.SetIsOn(localPlayer.GalaxySettings.MakeCloakerStarshipsBrave);
        this.harvesterAutobuildIgnoresCloakedShipsToggle.SetIsOn(localPlayer.GalaxySettings.HarvesterAutobuildIgnoresCloakedShips);
        this.braveEnclaveStarshipsToggle.SetIsOn(localPlayer.GalaxySettings.MakeEnclaveStarshipsBrave);
        this.braveMobileSpaceDocksToggle.SetIsOn(localPlayer.GalaxySettings.MakeMobileSpaceDocksBrave);
        // The enclave values come from MinorFactionLogic_RoamingEnclaves rather than from the
        // player, so they are loaded here together with the galaxy settings on every show.
        this.enclavesAllowedToDefendHomeworldToggle.SetIsOn(MinorFactionLogic_RoamingEnclaves.Instance.AllowedToDefendHomeworld);
        this.enclavesAllowedToDefendOtherPlanetsToggle.SetIsOn(MinorFactionLogic_RoamingEnclaves.Instance.AllowedToDefendOtherPlanets);
        this.enclavesAllowedToAssistAttacksToggle.SetIsOn(MinorFactionLogic_RoamingEnclaves.Instance.AllowedToAssistAttacks);
        this.enclavesAllowedToAttackIndependentlyToggle.SetIsOn(MinorFactionLogic_RoamingEnclaves.Instance.AllowedToAttackIndependently);
    }

    /// <summary>
    /// Every frame to keep the images good, and then re-center us
    /// </summary>
    protected override bool SubclassPreRender()
    {
        this.CenterWindow(); //stay centered as our window resizes on different tabs

        // Checked every frame. The champion tab button is both hidden and disabled unless the game
        // currently has a champion player.
        this.tabButtons[(int)PerPlayerControlsWindowTab.ChampionUnlocks].IsEnabled = this.tabButtons[(int)PerPlayerControlsWindowTab.ChampionUnlocks].IsVisible = OffroadScenarioLogic.Instance.GetDoesGameHaveAnyChampionPlayers();

        //load our ship image if necessary
        if (currentTab == PerPlayerControlsWindowTab.ShipDesign)
        {
            // The texture is set only when it changes. TextureScaleDownShift uses the hull's size
            // shift, and is 0 when no hull is selected.
            Texture2D image = shipDesignImage == null ? null : shipDesignImage.GetTexture();
            if(shipTextureLabel.GetTexture() != image)
            {
                shipTextureLabel.SetTexture(image);
                if (shipDesignSelectedUnitType != null)
                {
                    shipTextureLabel.TextureScaleDownShift = shipDesignSelectedUnitType.Immutable.ShipDesignSizeShiftTowardsSmaller;
                }
                else
                {
                    shipTextureLabel.TextureScaleDownShift = 0;
                }
            }
            Vector2 imageBounds;
            // The ship image sits 10 to the right of the template list, aligned with its top, and
            // then moves by the hull's positioning offset. Any movement marks the slot buttons for
            // repositioning.
            imageBounds.x = templateButtonSet.childBounds.xMax + 10;
            imageBounds.y = templateButtonSet.childBounds.y;
            if(shipDesignSelectedUnitType != null)
            {
                imageBounds.x += shipDesignSelectedUnitType.Immutable.ShipDesignPositioningOffset.X;
                imageBounds.y += shipDesignSelectedUnitType.Immutable.ShipDesignPositioningOffset.Y;
            }
            if(shipTextureLabel.childBounds.x != imageBounds.x || shipTextureLabel.childBounds.y != imageBounds.y)
            {
                shipTextureLabel.childBounds.x = imageBounds.x;
                shipTextureLabel.childBounds.y = imageBounds.y;
                needToResetSlotPositionsWhenShipImageIsReady = true;
            }
            // Pins the module list 2 inside the window's right edge. A window 900 wide with a
            // 100-wide list puts it at x = 798.
            availableModulesButtonSet.childBounds.x = Bounds.width - availableModulesButtonSet.childBounds.width - 2;
            // Slot positions depend on the sprite's width, so the slots are rebuilt only once the
            // texture exists, and the flag is cleared only then.
            if (needToResetSlotPositionsWhenShipImageIsReady && image != null)
            {
                PopulateListOfSlotsForSelectedUnitType();
                needToResetSlotPositionsWhenShipImageIsReady = false;
            }
            if (NeedToRefreshShipDesignTabDueToReceivedGameCommand)
            {
                // After a settings command arrives, the lists are rebuilt and every selection is
                // dropped. The saved hull is then selected again and a blank design started, so
                // after a save the editor shows a new design for the same hull.
                ForegroundUnitType preservedUnitType = shipDesignSelectedUnitType;
                PopulateShipDesignControlsForNewShow();
                shipDesignSelectedUnitType = null;
                shipDesignSelectedDesign = null;
                targetDesignForSavingOrDeleting = null;
                shipDesignSelectedSlotIndex = -1;
                if (preservedUnitType != null)
                {
                    CheckForControlUpdatesFromParentUnitTypeSelectionChange(preservedUnitType);
                    TryToStartNewDesign();
                }
            }
            // Delete shows only for a saved design that is open as a separate working copy. A new
            // design, whose target is the working object itself, cannot be deleted.
            if (targetDesignForSavingOrDeleting != null && targetDesignForSavingOrDeleting != shipDesignSelectedDesign)
            {
                deleteDesignButton.IsVisible = true;
            }
            else
            {
                deleteDesignButton.IsVisible = false;
            }
            saveDesignButton.IsVisible = haveUnsavedDesignChanges;
            applyDesignToShipButton.IsVisible = CheckIfCanApplyDesignToShipBeingEdited(false);
            switchToHeroShipButton.IsVisible = CheckIfHeroCanSwitchToDesign(false);
            upgradeModulesButton.IsVisible = CheckIfHeroHasAutoUpgradeAvailable(false);
        }
        // Cleared every frame, on any tab. A refresh requested while another tab is showing is
        // therefore dropped, and the ship design tab reloads through its own populate when next
        // opened.
        NeedToRefreshShipDesignTabDueToReceivedGameCommand = false;

        //drop ourselves down below the resource window, if the resource window is visible
        if ( ResourceWindow.Instance.ShouldBeDrawnNextGUIFrame )
        {
            //If the top label of that tooltip is above the bottom label of our tooltip, then shift us down to the bottom
            if ( this.Bounds.yMin < ResourceWindow.Instance.Bounds.yMax )
            {
                //We cannot do a x += or y += relative shift, because our positioning is in admin space
                this.SetY( (int)ResourceWindow.Instance.Bounds.yMax + 15 );
            }
        }
        return base.SubclassPreRender(); //okay to continue drawing
    }

    /// <summary>
    /// Collects the data from all sorts of locations and packages it all up into commands sent to the server
    /// </summary>
    private bool ApplyChanges()
    {
        // Only the current tab is applied. Edits made on other tabs were already resolved by the
        // abandon-changes check when the player left them.
        if (currentTab == PerPlayerControlsWindowTab.Global)
        {
            PlayerGalaxySettings playerGalaxySettings = TranslateGlobalControlsIntoSettingsObject();
            //override our game-wide control values for your local player
            GameCommand gameCommand = GameCommand.Create(GameCommandType.SyncPlayerGlobalSettings, false);
            // The command carries the local player's number and the full serialized settings,
            // starting from a copy of the stored settings so fields not shown on this tab are
            // kept.
            gameCommand.Fill(Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor), playerGalaxySettings.SerializeToString());
            Game.Instance.RequestGameCommand(gameCommand);
        }

        if (currentTab == PerPlayerControlsWindowTab.PerPlanet)
        {
            PlayerPlanetSettings playerPlanetSettings = TranslatePerPlanetControlsIntoSettingsObject();
            // A null result means the selected planet is gone or an obstacle. Nothing is sent, but
            // ApplyChanges still returns true.
            if (playerPlanetSettings != null)
            {
                StringBuilder settingsBuilder = new StringBuilder();
                playerPlanetSettings.SerializeToStringBuilder(settingsBuilder);
                GameCommand gameCommand = GameCommand.Create(GameCommandType.SyncPlayerPlanetSettings, false);
                // The command carries the player, the planet number and the serialized planet
                // settings, so only the selected planet's entry is replaced.
                gameCommand.Fill(Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor), planetNumberSelect.GetSelectedItem(), settingsBuilder.ToString());
                Game.Instance.RequestGameCommand(gameCommand);
            }
        }
        if (currentTab == PerPlayerControlsWindowTab.PerControlGroup)
        {
            PlayerControlGroupSettings playerControlGroupSettings = TranslatePerControlGroupControlsIntoSettingsObject();
            StringBuilder settingsBuilder = new StringBuilder();
            playerControlGroupSettings.SerializeToStringBuilder(settingsBuilder);
            GameCommand gameCommand = GameCommand.Create(GameCommandType.SyncPlayerControlGroupSettings, false);
            gameCommand.Fill(Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor), controlGroupNumberSelect.GetSelectedItem(), settingsBuilder.ToString());
            Game.Instance.RequestGameCommand(gameCommand);
        }
        if (this.currentTab == PerPlayerControlsWindowTab.Allies)
        {
            GameCommand gameCommand = GameCommand.Create(GameCommandType.ChangeAllySettings, false);
            gameCommand.Fill(this.enclavesAllowedToDefendHomeworldToggle.GetIsOn(), this.enclavesAllowedToDefendOtherPlanetsToggle.GetIsOn(), this.enclavesAllowedToAssistAttacksToggle.GetIsOn(), this.enclavesAllowedToAttackIndependentlyToggle.GetIsOn());
            Game.Instance.RequestGameCommand(gameCommand);
        }
        if (this.currentTab == PerPlayerControlsWindowTab.ShipDesign)
        {
            if (haveUnsavedDesignChanges)
            {
                // Only the ship design tab can fail. A blank name or abbreviation returns false so
                // Save keeps the window open.
                if (!ApplyShipDesignChanges())
                {
                    return false;
                }
            }
        }


        // Reaching here means anything needed has been sent. The commands are only requests, and
        // their results arrive later through game updates.
        return true;
    }

    private PlayerControlGroupSettings TranslatePerControlGroupControlsIntoSettingsObject()
    {
        // Every field comes straight from a control, and the textbox goes through Convert.ToInt32.
        // The abandon-changes check also calls this, so the conversion runs every time the player
        // leaves this tab.
        PlayerControlGroupSettings controlGroupSettings = new PlayerControlGroupSettings()
        {
            AutoFRDMilitary = controlGroupAutoFRDMilitarySelect.GetSelectedItem(),
            AutoFRDEngineer = controlGroupAutoFRDEngineersSelect.GetSelectedItem(),
            AutoFRDRebuilder = controlGroupAutoFRDRebuildersSelect.GetSelectedItem(),
            AutoKite = controlGroupAutoKiteSelect.GetSelectedItem(),
            IsShipMovementGrouped = controlGroupIsShipMovementGroupedSelect.GetSelectedItem(),
            MakeFormationOffsetsSticky = controlGroupMakeFormationOffsetsStickySelect.GetSelectedItem(),
            SuspendBuildingIfMPlusCLessThan = Convert.ToInt32(controlGroupSuspendBuildingIfMPlusCLessThan.GetText()),
            BatchAutoExplore = controlGroupBatchAutoExplore.GetIsOn()
        };
        return controlGroupSettings;
    }
    private PlayerPlanetSettings TranslatePerPlanetControlsIntoSettingsObject()
    {
        //Ensure that the selected planet still exists, and has not been obliterated!
        Int32 ourPlanetNumber = this.planetNumberSelect.GetSelectedItem();
        bool foundAtLeastOnePlanet = false;
        {
            Planet p;
            int i = 0;
            // Obstacles are skipped, so a selected planet that has become an obstacle counts as
            // missing. Callers treat null as "nothing to save or compare".
            for (; i < Game.Instance.planets.Count; i++)
            {
                p = Game.Instance.planets[i];
                if (p.IsObstacle)
                {
                    continue;
                }
                if (p.PlanetNumber == ourPlanetNumber)
                {
                    foundAtLeastOnePlanet = true;
                    break;
                }
            }
        }
        if ( !foundAtLeastOnePlanet )
        {
            return null;
        }

        PlayerPlanetSettings playerPlanetSettings = new PlayerPlanetSettings();
        playerPlanetSettings.AutoBuildEngineerI = this.planetAutoBuildEngineerISlider.GetSelectedItem();
        playerPlanetSettings.AutoBuildEngineerII = this.planetAutoBuildEngineerIISlider.GetSelectedItem();
        playerPlanetSettings.AutoBuildEngineerIII = this.planetAutoBuildEngineerIIISlider.GetSelectedItem();
        playerPlanetSettings.AutoBuildRebuilder = this.planetAutoBuildRebuildersSlider.GetSelectedItem();
        //alerts
        int alertOnEnemyCount = Convert.ToInt32(this.planetAlertOnXEnemyUnitsTextbox.GetText());
        if (alertOnEnemyCount > 0)
        {
            if (playerPlanetSettings.Alerts == null)
            {
                playerPlanetSettings.Alerts = new List<PlayerPlanetAlert>();
            }
            playerPlanetSettings.Alerts.Add(PlayerPlanetAlert.Create(PlanetAlertType.X_ENEMY_UNITS_PRESENT, alertOnEnemyCount));
        }
        int alertOnThreatCount = Convert.ToInt32(this.planetAlertOnXThreatUnitsTextbox.GetText());
        if (alertOnThreatCount > 0)
        {
            if (playerPlanetSettings.Alerts == null)
            {
                playerPlanetSettings.Alerts = new List<PlayerPlanetAlert>();
            }
            playerPlanetSettings.Alerts.Add(PlayerPlanetAlert.Create(PlanetAlertType.X_THREAT_UNITS_PRESENT, alertOnThreatCount));
        }
        // Both suppression thresholds are written even when 0. Unlike the alerts, they have no
        // "off" entry to leave out.
        playerPlanetSettings.SuppressRedirectIfLessThanThisManyAlliedMobileMilitary = Convert.ToInt32(this.planetSuppressRedirectIfLessThanThisManyAlliedMobileMilitaryTextbox.GetText());
        playerPlanetSettings.SuppressLocalMilitaryBuildQueuesIfMoreThanThisManyAlliedMobileMilitary = Convert.ToInt32(this.planetSuppressLocalMilitaryBuildQueuesIfMoreThanThisManyAlliedMobileMilitaryTextbox.GetText());
        playerPlanetSettings.PlanetSpecificNonMilitaryDoesNotRallyToRallyPost = this.planetNonMilitaryDoesNotRallyToRallyPostToggle.GetIsOn();
        playerPlanetSettings.AutoBuildEnergyCollector = this.planetAutoBuildEnergyCollectorToggle.GetIsOn();
        playerPlanetSettings.AutoBuildMatterConverter = this.planetAutoBuildMatterConverterSlider.GetSelectedItem();
        playerPlanetSettings.AvoidThisPlanetDuringAutoPathing = this.planetAvoidThisPlanetDuringAutoPathingToggle.GetIsOn();
        playerPlanetSettings.EngineersDoNotAutoAssistSelfBuildingProjectsThisLarge = Convert.ToInt32(this.planetEngineersDoNotAutoAssistSelfBuildingProjectsThisLargeTextbox.GetText());
        return playerPlanetSettings;
    }
    private PlayerGalaxySettings TranslateGlobalControlsIntoSettingsObject()
    {
        //converting the controls to data to be saved
        PlayerGalaxySettings playerGalaxySettings = Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor).GalaxySettings.GetCopy();

        playerGalaxySettings.IsShipMovementGrouped = this.isShipMovementGroupedToggle.GetIsOn();
        playerGalaxySettings.PauseAllConstructors = this.pauseAllConstructorsToggle.GetIsOn();
        playerGalaxySettings.AllowTeamControlOfShips = this.allowTeamControlOfShipsToggle.GetIsOn();
        playerGalaxySettings.AutoBuildEngineerI = this.autoBuildEngineerISlider.GetSelectedItem();
        playerGalaxySettings.AutoBuildEngineerII = this.autoBuildEngineerIISlider.GetSelectedItem();
        playerGalaxySettings.AutoBuildEngineerIII = this.autoBuildEngineerIIISlider.GetSelectedItem();
        playerGalaxySettings.AutoBuildRebuilder = this.autoBuildRebuildersSlider.GetSelectedItem();
        playerGalaxySettings.AutoFRDMilitary = this.autoFRDMilitaryToggle.GetIsOn();
        playerGalaxySettings.AutoFRDEngineers = this.autoFRDEngineersToggle.GetIsOn();
        playerGalaxySettings.AutoFRDRebuilders = this.autoFRDRebuildersToggle.GetIsOn();
        playerGalaxySettings.FRDLimitedTo80000 = this.fRDLimitedTo80000Toggle.GetIsOn();
        playerGalaxySettings.EngineersDoNotAutoAssistAllies = this.engineersDoNotAutoAssistAlliesToggle.GetIsOn();
        playerGalaxySettings.EngineersDoNotAutoAssistQueues = this.engineersDoNotAutoAssistQueuesToggle.GetIsOn();
        playerGalaxySettings.MakeFormationOffsetsSticky = this.makeFormationOffsetsStickyToggle.GetIsOn();
        playerGalaxySettings.NoEvadeBehaviorOnFriendlyPlanets = this.noEvadeBehaviorOnFriendlyPlanetsToggle.GetIsOn();
        playerGalaxySettings.MRSRepairedShipsStayAtMRS = this.mRSRepairedShipsStayAtMRSToggle.GetIsOn();
        playerGalaxySettings.EngineersPreferNonMilitary = this.engineersPreferNonMilitaryToggle.GetIsOn();
        playerGalaxySettings.SniperFocusFire = this.sniperFocusFireToggle.GetIsOn();
        playerGalaxySettings.NonSniperFocusFire = this.nonSniperFocusFireToggle.GetIsOn();
        playerGalaxySettings.NoRallyingToAlliedRallyPost = this.noRallyingToAlliedRallyPostToggle.GetIsOn();
        playerGalaxySettings.ReclaimedShipsRallyToRallyPost = this.reclaimedShipsRallyToRallyPostToggle.GetIsOn();
        playerGalaxySettings.EngineersDoNotAutoAssistLowPowerShips = this.engineersDoNotAutoAssistLowPowerShipsToggle.GetIsOn();
        playerGalaxySettings.NonMilitaryDoesNotRallyToRallyPost = this.nonMilitaryDoesNotRallyToRallyPostToggle.GetIsOn();
        playerGalaxySettings.UseAutoRetreatBehaviorForShipsWithAtLeastThisRange = Convert.ToInt32(this.useAutoRetreatBehaviorForShipsWithAtLeastThisRangeTextbox.GetText());
        playerGalaxySettings.AutoBuildEnergyCollector = this.autoBuildEnergyCollectorToggle.GetIsOn();
        playerGalaxySettings.AutoBuildMatterConverter = this.autoBuildMatterConverterSlider.GetSelectedItem();
        playerGalaxySettings.EnergyBufferToMaintain = this.energyBufferToMaintainSlider.GetSelectedItem();
        playerGalaxySettings.EngineersDoNotAutoAssistSelfBuildingProjectsThisLarge = Convert.ToInt32(this.engineersDoNotAutoAssistSelfBuildingProjectsThisLargeTextbox.GetText());
        playerGalaxySettings.MobileTractorsRally = this.mobileTractorsRallyToggle.GetIsOn();
        playerGalaxySettings.PreventWarheadFRD = this.preventWarheadFRDToggle.GetIsOn();
        playerGalaxySettings.AllowAllyRebuildersToRebuildMyRemains = this.allowAllyRebuildersToRebuildMyRemainsToggle.GetIsOn();
        playerGalaxySettings.PreventGalaxyAutoBuildOnAllyPlanets = this.preventGalaxyAutoBuildOnAllyPlanetsToggle.GetIsOn();
        playerGalaxySettings.MakeMultiPlanetFRDPatrol = this.makeMultiPlanetFRDPatrolToggle.GetIsOn();
        playerGalaxySettings.MakeScoutsBrave = this.braveScoutsToggle.GetIsOn();
        playerGalaxySettings.MakeCloakerStarshipsBrave = this.braveCloakerStarshipsToggle.GetIsOn();
        playerGalaxySettings.HarvesterAutobuildIgnoresCloakedShips = this.harvesterAutobuildIgnoresCloakedShipsToggle.GetIsOn();
        playerGalaxySettings.MakeEnclaveStarshipsBrave = this.braveEnclaveStarshipsToggle.GetIsOn();
        playerGalaxySettings.MakeMobileSpaceDocksBrave = this.braveMobileSpaceDocksToggle.GetIsOn();

        return playerGalaxySettings;
    }
    private void SaveCurrentControlSetToDisk()
    {
        Player localPlayer = Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);
        // Both paths sit directly in the local application data folder. The .dat file is the one
        // loaded first, and the .bak file is read only when the .dat file is missing.
        string filePath = Configuration.GetLocalApplicationDataFolder() + "copiedGlobalControlSet.dat";
        string backupFilePath = Configuration.GetLocalApplicationDataFolder() + "copiedGlobalControlSet.bak";

        //First, we'll wipe out the existing backup, then move the regular file to the backup
        try
        {
            // Every file step has its own try with an empty catch, so a failure in one step does
            // not stop the later ones and nothing is reported to the player.
            if (File.Exists(filePath))
            {
                if (File.Exists(backupFilePath))
                {
                    File.Delete(backupFilePath);
                }
                File.Move(filePath, backupFilePath);
            }
        }
        catch
        {
            //don't care
        }

        try
        {
            if (File.Exists(backupFilePath))
            {
                File.Delete(backupFilePath);
            }
        }
        catch
        {
        }
        //write the backup file first, then the main file, so that either one can be read back later
        try
        {
            // When every step succeeds, both files end up holding the same serialization of the
            // player's stored galaxy settings, written backup first and main file second.
            Configuration.AppendTextToFile(backupFilePath, localPlayer.GalaxySettings.SerializeToString(), 0);
        }
        catch
        {
        }
        try
        {
            if (File.Exists(filePath))
            {
                //try to get rid of the old file
                File.Delete(filePath);
            }
        }
        catch
        {
        }
        try
        {
            Configuration.AppendTextToFile(filePath, localPlayer.GalaxySettings.SerializeToString(), 0);
        }
        catch
        {
        }
    }
    private void LoadControlSetFromDiskIntoCurrentControlSet()
    {
        PlayerGalaxySettings copiedGlobalControlSet = null;
        string filePath = Configuration.GetLocalApplicationDataFolder() + "copiedGlobalControlSet.dat";
        // The backup is read only when the main file does not exist. If the main file exists but
        // fails to parse, the error is logged and nothing is loaded.
        if (File.Exists(filePath))
        {
            try
            {
                copiedGlobalControlSet = PlayerGalaxySettings.DeserializeFromString(File.ReadAllText(filePath));
            }
            catch (Exception ex)
            {
                Debug.Log(ex);
            }
        }
        else
        {
            //our primary didn't exist! Let's try to read from the backup instead
            filePath = Configuration.GetLocalApplicationDataFolder() + "copiedGlobalControlSet.bak";
            if (File.Exists(filePath))
            {
                try
                {
                    copiedGlobalControlSet = PlayerGalaxySettings.DeserializeFromString(File.ReadAllText(filePath));
                }
                catch (Exception ex)
                {
                    Debug.Log(ex);
                }
            }
        }


        //don't care if nothing got loaded; these controls will auto-populate properly
        if (copiedGlobalControlSet != null)
        {
            // The loaded settings replace the player's galaxy settings in full, including
            // ShipDesigns, through the same command that Apply uses.
            GameCommand gameCommand = GameCommand.Create(GameCommandType.SyncPlayerGlobalSettings, false);
            gameCommand.Fill(Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor), copiedGlobalControlSet.SerializeToString());
            Game.Instance.RequestGameCommand(gameCommand);
        }
    }

    private void UpdateControlAvailabilityForCurrentConfiguration()
    {
        // Resolves the player whose settings these tabs show and takes that player's object for
        // the checks below.
        int whichPlayerIsTheTabAbout = Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);
        Player tabAboutPlayer = Game.Instance.players[whichPlayerIsTheTabAbout];
        bool forceTabAboutPlayerToBeNotLocal = false;
        //if we're not editing our own tab
        if (whichPlayerIsTheTabAbout != Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor))
        {
            //but the Tab player isn't allowing you full control of their tab
            if (!tabAboutPlayer.GetEffectiveAllowsLocalControl())
            {
                //then yes, they're forcing us to consider it local even if it might not be
                forceTabAboutPlayerToBeNotLocal = true;
            }
        }
        //Controls are only editable if they're allowed for this particular player
        isShipMovementGroupedToggle.IsEnabled = !forceTabAboutPlayerToBeNotLocal;
        pauseAllConstructorsToggle.IsEnabled = !forceTabAboutPlayerToBeNotLocal;
        allowTeamControlOfShipsToggle.IsEnabled = !forceTabAboutPlayerToBeNotLocal;
        autoBuildEngineerISlider.IsEnabled = !forceTabAboutPlayerToBeNotLocal;
        autoBuildEngineerIISlider.IsEnabled = !forceTabAboutPlayerToBeNotLocal;
        autoBuildEngineerIIISlider.IsEnabled = !forceTabAboutPlayerToBeNotLocal;
        autoBuildRebuildersSlider.IsEnabled = !forceTabAboutPlayerToBeNotLocal;
        autoFRDMilitaryToggle.IsEnabled = !forceTabAboutPlayerToBeNotLocal;
        autoFRDEngineersToggle.IsEnabled = !forceTabAboutPlayerToBeNotLocal;
        autoFRDRebuildersToggle.IsEnabled = !forceTabAboutPlayerToBeNotLocal;
        fRDLimitedTo80000Toggle.IsEnabled = !forceTabAboutPlayerToBeNotLocal;
        engineersDoNotAutoAssistAlliesToggle.IsEnabled = !forceTabAboutPlayerToBeNotLocal;
        engineersDoNotAutoAssistQueuesToggle.IsEnabled = !forceTabAboutPlayerToBeNotLocal;
        makeFormationOffsetsStickyToggle.IsEnabled = !forceTabAboutPlayerToBeNotLocal;
        noEvadeBehaviorOnFriendlyPlanetsToggle.IsEnabled = !forceTabAboutPlayerToBeNotLocal;
        mRSRepairedShipsStayAtMRSToggle.IsEnabled = !forceTabAboutPlayerToBeNotLocal;
        engineersPreferNonMilitaryToggle.IsEnabled = !forceTabAboutPlayerToBeNotLocal;
        sniperFocusFireToggle.IsEnabled = !forceTabAboutPlayerToBeNotLocal;
        nonSniperFocusFireToggle.IsEnabled = !forceTabAboutPlayerToBeNotLocal;
        noRallyingToAlliedRallyPostToggle.IsEnabled = !forceTabAboutPlayerToBeNotLocal;
        reclaimedShipsRallyToRallyPostToggle.IsEnabled = !forceTabAboutPlayerToBeNotLocal;
        engineersDoNotAutoAssistLowPowerShipsToggle.IsEnabled = !forceTabAboutPlayerToBeNotLocal;
        useAutoRetreatBehaviorForShipsWithAtLeastThisRangeTextbox.IsEnabled = !forceTabAboutPlayerToBeNotLocal;
        nonMilitaryDoesNotRallyToRallyPostToggle.IsEnabled = !forceTabAboutPlayerToBeNotLocal;
        autoBuildEnergyCollectorToggle.IsEnabled = !forceTabAboutPlayerToBeNotLocal;
        autoBuildMatterConverterSlider.IsEnabled = !forceTabAboutPlayerToBeNotLocal;
        energyBufferToMaintainSlider.IsEnabled = !forceTabAboutPlayerToBeNotLocal;
        engineersDoNotAutoAssistSelfBuildingProjectsThisLargeTextbox.IsEnabled = !forceTabAboutPlayerToBeNotLocal;
        mobileTractorsRallyToggle.IsEnabled = !forceTabAboutPlayerToBeNotLocal;
        preventWarheadFRDToggle.IsEnabled = !forceTabAboutPlayerToBeNotLocal;
        allowAllyRebuildersToRebuildMyRemainsToggle.IsEnabled = !forceTabAboutPlayerToBeNotLocal;
        preventGalaxyAutoBuildOnAllyPlanetsToggle.IsEnabled = !forceTabAboutPlayerToBeNotLocal;
        makeMultiPlanetFRDPatrolToggle.IsEnabled = !forceTabAboutPlayerToBeNotLocal;
        braveScoutsToggle.IsEnabled = !forceTabAboutPlayerToBeNotLocal;
        braveCloakerStarshipsToggle.IsEnabled = !forceTabAboutPlayerToBeNotLocal;
        this.braveEnclaveStarshipsToggle.IsEnabled = !forceTabAboutPlayerToBeNotLocal;
        this.braveMobileSpaceDocksToggle.IsEnabled = !forceTabAboutPlayerToBeNotLocal;
        harvesterAutobuildIgnoresCloakedShipsToggle.IsEnabled = !forceTabAboutPlayerToBeNotLocal;
        planetAutoBuildEngineerISlider.IsEnabled = !forceTabAboutPlayerToBeNotLocal;
        planetAutoBuildEngineerIISlider.IsEnabled = !forceTabAboutPlayerToBeNotLocal;
        planetAutoBuildEngineerIIISlider.IsEnabled = !forceTabAboutPlayerToBeNotLocal;
        planetAutoBuildRebuildersSlider.IsEnabled = !forceTabAboutPlayerToBeNotLocal;
        planetAlertOnXEnemyUnitsTextbox.IsEnabled = !forceTabAboutPlayerToBeNotLocal;
        planetAlertOnXThreatUnitsTextbox.IsEnabled = !forceTabAboutPlayerToBeNotLocal;
        planetSuppressRedirectIfLessThanThisManyAlliedMobileMilitaryTextbox.IsEnabled = !forceTabAboutPlayerToBeNotLocal;
        planetSuppressLocalMilitaryBuildQueuesIfMoreThanThisManyAlliedMobileMilitaryTextbox.IsEnabled = !forceTabAboutPlayerToBeNotLocal;
        planetNonMilitaryDoesNotRallyToRallyPostToggle.IsEnabled = !forceTabAboutPlayerToBeNotLocal;
        planetAutoBuildEnergyCollectorToggle.IsEnabled = !forceTabAboutPlayerToBeNotLocal;
        planetAutoBuildMatterConverterSlider.IsEnabled = !forceTabAboutPlayerToBeNotLocal;
        planetAvoidThisPlanetDuringAutoPathingToggle.IsEnabled = !forceTabAboutPlayerToBeNotLocal;
        planetEngineersDoNotAutoAssistSelfBuildingProjectsThisLargeTextbox.IsEnabled = !forceTabAboutPlayerToBeNotLocal;

        {
            // The first and the last calls pass TechType.None, so those sliders are never disabled
            // for missing tech. Engineer II and III sliders are disabled until their unlock tech
            // is owned.
            ConstrainAutoBuildingControl(tabAboutPlayer, ForegroundObjectType.EngineerDrone, TechType.None, this.autoBuildEngineerISlider, this.planetAutoBuildEngineerISlider);
            ConstrainAutoBuildingControl(tabAboutPlayer, ForegroundObjectType.EngineerDroneII, TechType.UnlockEngineerDroneII, this.autoBuildEngineerIISlider, this.planetAutoBuildEngineerIISlider);
            ConstrainAutoBuildingControl(tabAboutPlayer, ForegroundObjectType.EngineerDroneIII, TechType.UnlockEngineerDroneIII, this.autoBuildEngineerIIISlider, this.planetAutoBuildEngineerIIISlider);
            ConstrainAutoBuildingControl(tabAboutPlayer, ForegroundObjectType.MineLayer, TechType.None, this.autoBuildRebuildersSlider, this.planetAutoBuildRebuildersSlider);
        }

        enclavesAllowedToDefendHomeworldToggle.IsEnabled = !forceTabAboutPlayerToBeNotLocal;
        enclavesAllowedToDefendOtherPlanetsToggle.IsEnabled = !forceTabAboutPlayerToBeNotLocal;
        enclavesAllowedToAssistAttacksToggle.IsEnabled = !forceTabAboutPlayerToBeNotLocal;
        enclavesAllowedToAttackIndependentlyToggle.IsEnabled = !forceTabAboutPlayerToBeNotLocal;
    }
    private void ConstrainAutoBuildingControl(Player Player, ForegroundObjectType FGType, TechType TechType, ZenmevelHorizontalSlider<int> GalaxyWideControl, ZenmevelHorizontalSlider<int> PlanetControl)
    {
        // Can only disable. Re-enabling comes from the block that runs before it in
        // UpdateControlAvailabilityForCurrentConfiguration, on every tab switch.
        if (TechType != TechType.None && !Player.UnlockedTechTypes.Contains(TechType))
        {
            GalaxyWideControl.IsEnabled = false;
            PlanetControl.IsEnabled = false;
        }
        //check the limit
        int[] possibleValues;
        if (Player.UnitTypes[(int)FGType] != null)
        {
            ForegroundUnitType unitType = Player.UnitTypes[(int)FGType];
            int limit = unitType.GetEffectiveShipCap(null, true);
            if (limit > 0)
            {
                // A cap of 4 gives the choices 0, 1, 2 and 3, so the highest choice is cap minus
                // one. A cap of 0 or less falls back to the fixed 0 to 9 list.
                possibleValues = new int[limit];
                for (int j = 0; j < possibleValues.Length; j++)
                {
                    possibleValues[j] = j;
                }
            }
            else
            {
                possibleValues = validAutoBuildValues;
            }
        }
        else
        {
            possibleValues = validAutoBuildValues;
        }
        // Only the per-planet slider's items are replaced. The galaxy-wide slider keeps the list
        // it was created with. A selection lost by the new list is reset to the first item, 0.
        PlanetControl.SetItems(possibleValues);
        PlanetControl.SetSelectionToFirstItemIfCurrentlyNull();
    }
    private string GetTooltipStringForAutoBuildingControl(ForegroundObjectType FGType, int PlanetNumber)
    {
        int whichPlayerIsTheTabAbout = Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);
        if (whichPlayerIsTheTabAbout != Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor))
        {
            //this should only be possible in FFA
            if (!Player.AreSameTeam(whichPlayerIsTheTabAbout, Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor)))
            {
                return string.Empty;
            }
        }
        StringBuilder toReturn = new StringBuilder();
        PlanetUnitRollup planetUnitRollup;
        int ourShipCount;
        // Reads the rollup at index 0 of each planet's TeamUnits and lists each planet holding at
        // least one of the player's ships of this type. For example, "3 On Alpha (This planet)",
        // where On and ThisPlanet are localized.
        foreach (Planet planet in Game.Instance.planets)
        {
            planetUnitRollup = planet.TeamUnits[0];
            ourShipCount = planetUnitRollup.GetNumberOfMyShipsOfType(Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor), FGType);
            if (ourShipCount > 0)
            {
                toReturn.AppendLine(ourShipCount + " " + Language.Current.GetValue("On") + " " + planet.Name + (planet.PlanetNumber == PlanetNumber ? " (" + Language.Current.GetValue("ThisPlanet") + ")" : string.Empty));
            }
        }
        if (toReturn.Length > 0)
        {
            // The two leading newlines put a blank line between this list and the localized
            // tooltip text it is appended to. No ships means no addition at all.
            return "\n\n" + toReturn.ToString();
        }
        return string.Empty;
    }




    private void PopulatePerPlanetControlsFromCurrentlySelectedPlanet()
    {//only happens when the user asks for it, because otherwise it could happen in the middle of them editing the stuff
        int selectedPlanetNumber = this.planetNumberSelect.GetSelectedItem();
        Player localPlayer = Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);
        // A planet with no entry gets a default settings object added to the player's dictionary,
        // so the lookup below always succeeds. This changes the player data even if nothing is
        // later applied.
        if (!localPlayer.PerPlanetSettings.ContainsKey(selectedPlanetNumber))
        {
            localPlayer.PerPlanetSettings[selectedPlanetNumber] = new PlayerPlanetSettings();
        }
        PlayerPlanetSettings playerPlanetSettings = localPlayer.PerPlanetSettings[selectedPlanetNumber];
        this.planetAutoBuildEngineerISlider.SetSelectedItem(playerPlanetSettings.AutoBuildEngineerI);
        this.planetAutoBuildEngineerIISlider.SetSelectedItem(playerPlanetSettings.AutoBuildEngineerII);
        this.planetAutoBuildEngineerIIISlider.SetSelectedItem(playerPlanetSettings.AutoBuildEngineerIII);
        this.planetAutoBuildRebuildersSlider.SetSelectedItem(playerPlanetSettings.AutoBuildRebuilder);
        //alerts
        this.planetAlertOnXEnemyUnitsTextbox.SetText("0");
        if (playerPlanetSettings.Alerts != null)
        {
            for (int i = 0; i < playerPlanetSettings.Alerts.Count; i++)
            {
                if (playerPlanetSettings.Alerts[i].AlertType == PlanetAlertType.X_ENEMY_UNITS_PRESENT && playerPlanetSettings.Alerts[i].Int1 > 0)
                {
                    this.planetAlertOnXEnemyUnitsTextbox.SetText(playerPlanetSettings.Alerts[i].Int1.ToString());
                    break;
                }
            }
        }
        this.planetAlertOnXThreatUnitsTextbox.SetText("0");
        if (playerPlanetSettings.Alerts != null)
        {
            for (int i = 0; i < playerPlanetSettings.Alerts.Count; i++)
            {
                if (playerPlanetSettings.Alerts[i].AlertType == PlanetAlertType.X_THREAT_UNITS_PRESENT && playerPlanetSettings.Alerts[i].Int1 > 0)
                {
                    this.planetAlertOnXThreatUnitsTextbox.SetText(playerPlanetSettings.Alerts[i].Int1.ToString());
                    break;
                }
            }
        }
        this.planetSuppressRedirectIfLessThanThisManyAlliedMobileMilitaryTextbox.SetText(playerPlanetSettings.SuppressRedirectIfLessThanThisManyAlliedMobileMilitary.ToString());
        this.planetSuppressLocalMilitaryBuildQueuesIfMoreThanThisManyAlliedMobileMilitaryTextbox.SetText(playerPlanetSettings.SuppressLocalMilitaryBuildQueuesIfMoreThanThisManyAlliedMobileMilitary.ToString());
        this.planetNonMilitaryDoesNotRallyToRallyPostToggle.SetIsOn(playerPlanetSettings.PlanetSpecificNonMilitaryDoesNotRallyToRallyPost);
        this.planetAutoBuildEnergyCollectorToggle.SetIsOn(playerPlanetSettings.AutoBuildEnergyCollector);
        this.planetAutoBuildMatterConverterSlider.SetSelectedItem(playerPlanetSettings.AutoBuildMatterConverter);
        this.planetAvoidThisPlanetDuringAutoPathingToggle.SetIsOn(playerPlanetSettings.AvoidThisPlanetDuringAutoPathing);
        this.planetEngineersDoNotAutoAssistSelfBuildingProjectsThisLargeTextbox.SetText(playerPlanetSettings.EngineersDoNotAutoAssistSelfBuildingProjectsThisLarge.ToString());
    }

    public void PopulatePerControlGroupControlsFromCurrentlySelectedControlGroup()
    {
        int selectedControlGroup = this.controlGroupNumberSelect.GetSelectedItem();
        Player localPlayer = Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);
        // Indexed directly by the selected group number, 0 to 9, so PerControlGroupSettings has to
        // hold an entry for each of them.
        PlayerControlGroupSettings controlGroupSettings = localPlayer.PerControlGroupSettings[selectedControlGroup];
        this.controlGroupAutoFRDMilitarySelect.SetSelectedItem(controlGroupSettings.AutoFRDMilitary);
        this.controlGroupAutoFRDEngineersSelect.SetSelectedItem(controlGroupSettings.AutoFRDEngineer);
        this.controlGroupAutoFRDRebuildersSelect.SetSelectedItem(controlGroupSettings.AutoFRDRebuilder);
        this.controlGroupAutoKiteSelect.SetSelectedItem(controlGroupSettings.AutoKite);
        this.controlGroupIsShipMovementGroupedSelect.SetSelectedItem(controlGroupSettings.IsShipMovementGrouped);
        this.controlGroupMakeFormationOffsetsStickySelect.SetSelectedItem(controlGroupSettings.MakeFormationOffsetsSticky);
        this.controlGroupSuspendBuildingIfMPlusCLessThan.SetText(controlGroupSettings.SuspendBuildingIfMPlusCLessThan.ToString());
        this.controlGroupBatchAutoExplore.SetIsOn(controlGroupSettings.BatchAutoExplore);
    }
    private bool PopulateShipDesignControlsForNewShow()
    {
        // Passing null clears the hull so everything rebuilds from a blank state. A false return
        // from the hull list means no hull is designable and the populate stops there.
        CheckForControlUpdatesFromParentUnitTypeSelectionChange(null);
        if (!this.PopulateUnitTypesEligibleForDesign())
        {
            return false;
        }
        this.PopulateDesignsForSelectedUnitType();
        this.PopulateListOfSlotsForSelectedUnitType();
        this.PopulateModulesAvailableForSelectedSlot();
        haveUnsavedDesignChanges = false;
        designNameTextbox.SetText(string.Empty);
        designAbbreviationTextbox.SetText(string.Empty);

        // For a requested ship, its hull is loaded, a blank design started, and the ship's
        // installed modules copied into that design by slot index. ForceRefresh is then used
        // because the design object itself has not changed.
        if (firstPopulateSinceSetToEditExistingShip)
        {
            firstPopulateSinceSetToEditExistingShip = false;
            if (fgObjectNumbersOfShipsBeingEdited.Count > 0)
            {
                ForegroundObject firstShipBeingDesigned = Game.Instance.TryGetFgObject(fgObjectNumbersOfShipsBeingEdited[0]);
                if (firstShipBeingDesigned != null &&
                    firstShipBeingDesigned.UnitData.Immutable.ShipAttachmentPoints != null)
                {
                    CheckForControlUpdatesFromParentUnitTypeSelectionChange(firstShipBeingDesigned.UnitData);
                    TryToStartNewDesign();
                    ModularShipTemplate template = shipDesignSelectedDesign;
                    if (template != null)
                    {
                        if (firstShipBeingDesigned.Modules != null)
                        {
                            ForegroundObject module;
                            for (int i = 0; i < firstShipBeingDesigned.Modules.Length; i++)
                            {
                                module = firstShipBeingDesigned.Modules[i];
                                if (module != null)
                                {
                                    // The module array index is used directly as the design slot
                                    // index. The template's array has one entry per attachment
                                    // point of the hull, so this relies on the ship's module array
                                    // being no longer than that.
                                    template.ModuleTypes[i] = module.UnitData.Immutable.Type;
                                }
                            }
                        }
                        CheckForControlUpdatesFromDesignSelectionChange(template, true);
                        needToResetSlotPositionsWhenShipImageIsReady = true;
                    }
                }
            }
        }
        return true;
    }
    private void CheckForControlUpdatesFromParentUnitTypeSelectionChange(ForegroundUnitType NewlySelectedItem)
    {
        //if we're not changing anything, then we don't care
        if (shipDesignSelectedUnitType == NewlySelectedItem)
        {
            return;
        }
        this.shipDesignSelectedUnitType = NewlySelectedItem;
        this.shipDesignSelectedDesign = null;
        this.targetDesignForSavingOrDeleting = null;
        this.shipDesignSelectedSlotIndex = -1;
        // The image is set before the slot list because slot positions are computed from
        // shipDesignImage. The final TryToStartNewDesign means every hull change lands on a blank
        // new design with no unsaved changes.
        ShipDesignSetShipImage();
        this.PopulateDesignsForSelectedUnitType();
        this.PopulateListOfSlotsForSelectedUnitType();
        this.PopulateModulesAvailableForSelectedSlot();
        TryToStartNewDesign();
        haveUnsavedDesignChanges = false;
    }
    private void CheckForControlUpdatesFromDesignSelectionChange(ModularShipTemplate NewlySelectedItem, bool ForceRefresh)
    {
        //if we're not changing anything, then we don't care
        if (!ForceRefresh && shipDesignSelectedDesign == NewlySelectedItem)
        {
            return;
        }
        this.shipDesignSelectedDesign = NewlySelectedItem;
        this.shipDesignSelectedSlotIndex = -1;
        this.PopulateListOfSlotsForSelectedUnitType();
        this.PopulateModulesAvailableForSelectedSlot();
        if (this.shipDesignSelectedDesign == null)
        {
            designNameTextbox.SetText(string.Empty);
            designAbbreviationTextbox.SetText(string.Empty);
        }
        else
        {
            designNameTextbox.SetText(shipDesignSelectedDesign.DisplayName);
            designAbbreviationTextbox.SetText(shipDesignSelectedDesign.Abbreviation);
        }
    }
    private void CheckForControlUpdatesFromSlotSelectionChange(int NewlySelectedItem, bool IsTryingToCopyModule)
    {
        //if we're not changing anything, then we don't care
        if (this.shipDesignSelectedSlotIndex == NewlySelectedItem)
        {
            return;
        }
        // Shift-clicking another slot copies the selected slot's module into it and leaves the
        // selection where it was. Copying from slot 2 holding X to slot 5 works only if slot 5
        // allows X or X is None. An illegal copy is silently ignored.
        if (IsTryingToCopyModule)
        {//we're trying to repurpose an already existing slot for this new slot
            if (this.shipDesignSelectedDesign != null && this.shipDesignSelectedDesign.ModuleTypes != null && this.shipDesignSelectedSlotIndex >= 0 && this.shipDesignSelectedSlotIndex < this.shipDesignSelectedDesign.ModuleTypes.Length &&
                NewlySelectedItem >= 0 && NewlySelectedItem < this.shipDesignSelectedDesign.ModuleTypes.Length && this.shipDesignSelectedUnitType != null &&
                this.shipDesignSelectedUnitType.Immutable.ShipAttachmentPoints != null && NewlySelectedItem < this.shipDesignSelectedUnitType.Immutable.ShipAttachmentPoints.Length)
            {
                ForegroundObjectType moduleToCopy = this.shipDesignSelectedDesign.ModuleTypes[this.shipDesignSelectedSlotIndex];
                ShipAttachmentPoint slotToInsertInto = this.shipDesignSelectedUnitType.Immutable.ShipAttachmentPoints[NewlySelectedItem];
                if (slotToInsertInto != null)
                {
                    if (Configuration.ArrayContains(slotToInsertInto.AllowedObjectTypes, moduleToCopy) || moduleToCopy == ForegroundObjectType.None)
                    {
                        //this is legal to put module A into the slot for B
                        this.shipDesignSelectedDesign.ModuleTypes[NewlySelectedItem] = moduleToCopy;
                        haveUnsavedDesignChanges = true;
                        this.PopulateListOfSlotsForSelectedUnitType();
                        HighlightSelectedSlot();
                    }
                }
            }
        }
        else
        {//regular selection
            // A plain click moves the selection. The slot buttons keep their positions and only
            // the highlight and the module list change.
            this.shipDesignSelectedSlotIndex = NewlySelectedItem;
            //don't need to repopulate, but we do need to highlight the new selected slot
            HighlightSelectedSlot();
            //we will definitely need to repopulate the new available modules, for the new slot
            this.PopulateModulesAvailableForSelectedSlot();
        }
    }
    private void HighlightSelectedSlot()
    {
        {
            ZenmevelButton button;
            int i = 0;
            for (; i < shipModuleSlotButtons.Count; i++)
            {
                button = shipModuleSlotButtons[i];
                if (i == shipDesignSelectedSlotIndex)
                {
                    button.Style = UnityEngine.GUI.skin.customStyles[(int)CustomStyle.Tab];
                }
                else
                {
                    button.Style = null;
                }
            }
        }
    }
    private void CheckForControlUpdatesFromModuleSelectionChange(ForegroundUnitType NewlySelectedItem)
    {
        //if we don't have all our context, do nothing
        if (shipDesignSelectedUnitType == null || shipDesignSelectedDesign == null || shipDesignSelectedSlotIndex < 0)
        {
            return;
        }
        if (shipDesignSelectedUnitType.Immutable.ShipAttachmentPoints == null ||
            shipDesignSelectedUnitType.Immutable.ShipAttachmentPoints.Length <= this.shipDesignSelectedSlotIndex)
        {
            return;
        }
        ShipAttachmentPoint selectedSlot = shipDesignSelectedUnitType.Immutable.ShipAttachmentPoints[this.shipDesignSelectedSlotIndex];
        if (shipDesignSelectedDesign.ModuleTypes == null ||
            shipDesignSelectedDesign.ModuleTypes.Length <= this.shipDesignSelectedSlotIndex)
        {
            return;
        }
        ForegroundObjectType originalTypeInThisSlot = shipDesignSelectedDesign.ModuleTypes[this.shipDesignSelectedSlotIndex];
        if (NewlySelectedItem != null)
        {
            // A module that the slot's AllowedObjectTypes does not list is refused, as is choosing
            // the module already in the slot. Only a real change marks the design unsaved and
            // rebuilds the slots.
            if (selectedSlot.AllowedObjectTypes == null ||
                !Configuration.ArrayContains(selectedSlot.AllowedObjectTypes, NewlySelectedItem.Immutable.Type))
            {
                //this is not a legal value here... abort!
                return;
            }
            if (originalTypeInThisSlot == NewlySelectedItem.Immutable.Type)
            {
                //it's already in the list, so we don't need to actually do anything
                return;
            }
            shipDesignSelectedDesign.ModuleTypes[this.shipDesignSelectedSlotIndex] = NewlySelectedItem.Immutable.Type;
            haveUnsavedDesignChanges = true;
        }
        else //NewlySelectedType == null
        {
            // Choosing the empty entry writes None, unless the slot is already None.
            if (originalTypeInThisSlot == ForegroundObjectType.None)
            {
                //it's already null, so we don't need to actually do anything
                return;
            }
            shipDesignSelectedDesign.ModuleTypes[this.shipDesignSelectedSlotIndex] = ForegroundObjectType.None;
            haveUnsavedDesignChanges = true;
        }
        this.PopulateListOfSlotsForSelectedUnitType();
        HighlightSelectedSlot();
    }
    private void ShipDesignSetShipImage()
    {
        if (shipDesignSelectedUnitType == null)
        {
            this.shipDesignImage = null;
            return;
        }
        // Takes the first image of the hull prototype's animator. CheckIfNeedsToLoad is called and
        // its result ignored. SubclassPreRender then checks the texture each frame until it
        // appears.
        if (DatabaseContent.FgPrototypes[(int)shipDesignSelectedUnitType.Immutable.Type] != null)
        {
            ForegroundObject parentObject = DatabaseContent.FgPrototypes[(int)shipDesignSelectedUnitType.Immutable.Type];
            if (parentObject != null)
            {
                ForegroundObjectAnimator animator = parentObject.UnitData.Immutable.Animator;
                if (animator != null && animator.Images != null && animator.Images.Length > 0)
                {
                    IGameImage image = animator.Images[0];
                    this.shipDesignImage = image;
                    if (image != null)
                    {
                        image.CheckIfNeedsToLoad();
                    }
                }
            }
        }
    }
    private bool PopulateUnitTypesEligibleForDesign()
    {
        Player localPlayer = Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);
        ForegroundUnitType preservedSelectedUnitType = this.shipDesignSelectedUnitType;
        this.designableShipsButtonSet.ClearItems();
        ForegroundUnitType[] localPlayerUnitTypes = localPlayer.UnitTypes;
        // The field list is cleared before and after use, so no entries survive between calls.
        PopulateUnitTypesEligibleForDesign_tempList.Clear();
        localPlayer.FillListWithTypesBuildableByThisPlayer(PopulateUnitTypesEligibleForDesign_tempList, false, true);
        {
            ForegroundUnitType ourUnitType;
            ForegroundObjectType unitTypeType;
            int i = 0;
            for (; i < PopulateUnitTypesEligibleForDesign_tempList.Count; i++)
            {
                unitTypeType = PopulateUnitTypesEligibleForDesign_tempList[i];
                if (localPlayerUnitTypes[(int)unitTypeType] == null)
                {
                    continue;
                }
                ourUnitType = localPlayerUnitTypes[(int)unitTypeType];
                //anything that doesn't have ShipAttachmentPoints is not a ship, and we don't care about it on this tab
                if (ourUnitType.Immutable.ShipAttachmentPoints == null || ourUnitType.Immutable.ShipAttachmentPoints.Length <= 0 || ourUnitType.Immutable.ShipAttachmentPoints[0].AllowedObjectTypes == null || ourUnitType.Immutable.ShipAttachmentPoints[0].AllowedObjectTypes.Length <= 0 || ourUnitType.Immutable.ShipAttachmentPoints[0].AllowedObjectTypes[0] == ForegroundObjectType.None)
                {
                    continue;
                }
                if (!ourUnitType.Immutable.GetDoesPlayerHavePrerequisite(localPlayer))
                {
                    continue;
                }
                //not available due to a higher-tier copy being already unlocked
                if (ourUnitType.Immutable.ShipDesignOnly_GetDoesPlayerHaveUnlockedThatWhichObsoletesThis(localPlayer))
                {
                    continue;
                }
                designableShipsButtonSet.AddItem(ourUnitType);
            }
        }
        PopulateUnitTypesEligibleForDesign_tempList.Clear();

        //re-select it if it still exists in the list
        if (preservedSelectedUnitType != null)
        {
            // The earlier hull is selected again if it is still in the list. A false result, with
            // no designable hulls, lets SwitchToTab show its popup.
            this.designableShipsButtonSet.AddSelectedItem(preservedSelectedUnitType);
        }

        ShipDesignSetShipImage();

        if (designableShipsButtonSet.GetItems().Count <= 0)
        {
            return false;
        }
        return true;
    }
    private readonly List<ForegroundObjectType> PopulateUnitTypesEligibleForDesign_tempList = new List<ForegroundObjectType>();
    private void PopulateDesignsForSelectedUnitType()
    {
        Player localPlayer = Game.Instance.GetLocalPlayer( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor );
        ForegroundUnitType preservedSelectedUnitType = this.shipDesignSelectedUnitType;
        ModularShipTemplate preservedSelectedDesign = this.shipDesignSelectedDesign;
        templateButtonSet.ClearItems();
        if (preservedSelectedUnitType == null)
        {
            return;
        }
        if (localPlayer.GalaxySettings.ShipDesigns != null)
        {
            PlayerShipDesign shipDesignCheckTemp;
            int i = 0;
            for (; i < localPlayer.GalaxySettings.ShipDesigns.Count; i++)
            {
                shipDesignCheckTemp = localPlayer.GalaxySettings.ShipDesigns[i];
                // Saved designs are matched to the hull by ParentShipType, so every design of that
                // hull type is listed. The null "New" entry is always added last.
                if (shipDesignCheckTemp.Design.ParentShipType == preservedSelectedUnitType.Immutable.Type)
                {
                    templateButtonSet.AddItem(shipDesignCheckTemp.Design);
                }
            }
        }
        templateButtonSet.AddItem(null);
        if (preservedSelectedDesign != null)
        {
            // The working design is selected again and its name and abbreviation are loaded into
            // the text boxes. With no design both boxes are emptied.
            this.templateButtonSet.AddSelectedItem(preservedSelectedDesign);
            //And throw it into the name boxes 
            designNameTextbox.SetText(preservedSelectedDesign.DisplayName);
            designAbbreviationTextbox.SetText(preservedSelectedDesign.Abbreviation);
        }
        else
        {
            designNameTextbox.SetText(string.Empty);
            designAbbreviationTextbox.SetText(string.Empty);
        }
    }
    private void PopulateListOfSlotsForSelectedUnitType()
    {
        ForegroundUnitType preservedSelectedUnitType = this.shipDesignSelectedUnitType;
        ModularShipTemplate preservedSelectedDesign = this.shipDesignSelectedDesign;
        Player localPlayer = Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);

        //first pass, hide all buttons
        for (int i = 0; i < shipModuleSlotButtons.Count; i++)
        {
            ZenmevelButton button = shipModuleSlotButtons[i];
            button.Style = null;
            button.IsVisible = false;
        }

        // Every slot button is hidden and unstyled first. Without a hull or attachment points the
        // method ends there, leaving the slots empty.
        if (preservedSelectedUnitType == null || preservedSelectedUnitType.Immutable.ShipAttachmentPoints == null || preservedSelectedUnitType.Immutable.ShipAttachmentPoints.Length <= 0)
        {
            return;
        }
        // Slot positions use the sprite width, shifted right by the hull's size shift. For
        // example, a width of 256 with a shift of 1 gives 128.
        int shipTextureDimensions = shipDesignImage.SpriteWidth;
        if (shipDesignSelectedUnitType.Immutable.ShipDesignSizeShiftTowardsSmaller > 0)
        {
            shipTextureDimensions >>= shipDesignSelectedUnitType.Immutable.ShipDesignSizeShiftTowardsSmaller;
        }

        {
            ShipAttachmentPoint shipAttachmentPoint;
            ForegroundUnitType itemInThisSlotType;
            int i = 0;
            for (; i < preservedSelectedUnitType.Immutable.ShipAttachmentPoints.Length; i++)
            {
                if (i >= shipModuleSlotButtons.Count)
                {
                    // A per-iteration copy of the slot index for the click lambda. Holding Shift
                    // turns the click into a module copy instead of a selection.
                    int slotIndexForDelegate = i;
                    shipModuleSlotButtons.Add(AddButton(32, 32, string.Empty, delegate ()
                    {
                        Game.Instance.PlaySound("TabChange", SoundType.Interface);
                        bool isCopy = false;
                        if (UnityEngine.Input.GetKey(KeyCode.LeftShift) || UnityEngine.Input.GetKey(KeyCode.RightShift))
                        {
                            isCopy = true;
                        }
                        CheckForControlUpdatesFromSlotSelectionChange(slotIndexForDelegate, isCopy);
                    }));
                }
                ZenmevelButton button = shipModuleSlotButtons[i];
                shipAttachmentPoint = preservedSelectedUnitType.Immutable.ShipAttachmentPoints[i];
                button.OverlayImage = null;
                button.SetMouseoverDelegate(null);
                // A filled slot shows the module's first image as an overlay and opens that
                // module's detail window on hover. Empty slots have both cleared so nothing is
                // left from an earlier hull.
                if (this.shipDesignSelectedDesign != null && shipDesignSelectedDesign.ModuleTypes != null &&
                    shipDesignSelectedDesign.ModuleTypes.Length > i && shipDesignSelectedDesign.ModuleTypes[i] != ForegroundObjectType.None &&
                    localPlayer.UnitTypes[(int)shipDesignSelectedDesign.ModuleTypes[i]] != null)
                {
                    itemInThisSlotType = localPlayer.UnitTypes[(int)shipDesignSelectedDesign.ModuleTypes[i]];
                    if (itemInThisSlotType.Immutable.Animator.Images != null &&
                        itemInThisSlotType.Immutable.Animator.Images.Length > 0 &&
                        itemInThisSlotType.Immutable.Animator.Images[0] != null)
                    {
                        button.OverlayImage = itemInThisSlotType.Immutable.Animator.Images[0];
                    }
                    ForegroundUnitType unitTypeForDelegate = itemInThisSlotType;
                    button.SetMouseoverDelegate(() =>
                    {
                        BuyTypeDetailWindow.Instance.Show(unitTypeForDelegate, true);
                    });
                }
                // Each button is centred on its attachment point. With label x = 400, size 128,
                // XOffset 40 and shift 1, x = 400 + 64 + 20 - 16 = 468 for a 32-wide button.
                button.childBounds.x = shipTextureLabel.childBounds.x + shipTextureDimensions / 2 + ((shipAttachmentPoint.XOffset) >> shipDesignSelectedUnitType.Immutable.ShipDesignSizeShiftTowardsSmaller) - button.childBounds.width / 2;
                button.childBounds.y = shipTextureLabel.childBounds.y + shipTextureDimensions / 2 + ((shipAttachmentPoint.YOffset) >> shipDesignSelectedUnitType.Immutable.ShipDesignSizeShiftTowardsSmaller) - button.childBounds.height / 2;

                //keep trying to populate if the image hasn't been notified as ready yet
                if (shipDesignImage.SpriteWidth <= 0)
                {
                    this.needToResetSlotPositionsWhenShipImageIsReady = true;
                }
                button.IsVisible = true;
            }
        }
    }
    private void PopulateModulesAvailableForSelectedSlot()
    {
        Player localPlayer = Game.Instance.GetLocalPlayer( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor );
        ForegroundUnitType preservedSelectedUnitType = this.shipDesignSelectedUnitType;
        ModularShipTemplate preservedSelectedDesign = this.shipDesignSelectedDesign;
        ShipAttachmentPoint currentSelectedSlot = null;
        ForegroundObjectType originalTypeInThisSlot = ForegroundObjectType.None;
        // Reads the selected slot and the module now in it only when both arrays cover the index.
        // Otherwise the list is left empty.
        if (shipDesignSelectedSlotIndex >= 0)
        {
            if (preservedSelectedUnitType != null && preservedSelectedUnitType.Immutable.ShipAttachmentPoints != null && preservedSelectedUnitType.Immutable.ShipAttachmentPoints.Length > shipDesignSelectedSlotIndex)
            {
                currentSelectedSlot = preservedSelectedUnitType.Immutable.ShipAttachmentPoints[shipDesignSelectedSlotIndex];
            }
            if (preservedSelectedDesign != null && preservedSelectedDesign.ModuleTypes != null && preservedSelectedDesign.ModuleTypes.Length > shipDesignSelectedSlotIndex)
            {
                originalTypeInThisSlot = preservedSelectedDesign.ModuleTypes[shipDesignSelectedSlotIndex];
            }
        }
        availableModulesButtonSet.ClearItems();
        if (currentSelectedSlot == null || currentSelectedSlot.AllowedObjectTypes == null)
        {
            return;
        }
        ForegroundUnitType[] localPlayerUnits = localPlayer.UnitTypes;
        {
            ForegroundObjectType allowedObjectType;
            ForegroundUnitType ourUnitType;
            Tech supersedingTech;
            int i = 0;
            for (; i < currentSelectedSlot.AllowedObjectTypes.Length; i++)
            {
                allowedObjectType = currentSelectedSlot.AllowedObjectTypes[i];
                if (localPlayerUnits[(int)allowedObjectType] == null)
                {
                    continue;
                }
                ourUnitType = localPlayerUnits[(int)allowedObjectType];
                if (!ourUnitType.Immutable.GetDoesPlayerHavePrerequisite(localPlayer))
                {
                    continue;
                }
                //do not show module upgrades that the player doesn't have the ability to upgrade to yet
                if (ourUnitType.Immutable.SpecialModuleType.GetShouldNotShowOnShipDesignWindowIfHigherMarkEligible() && ourUnitType.Immutable.ShipLevel < this.shipDesignSelectedUnitType.Immutable.ShipLevel + 1)
                {
                    supersedingTech = ourUnitType.Immutable.HeroModulesOnly_GetSupersedingTech();
                    if (supersedingTech != null)
                    {
                        if (localPlayer.UnlockedTechTypes.Contains(supersedingTech.Type))
                        {
                            //means the current module is obsolete, so do not offer it to be chosen
                            continue;
                        }
                    }
                }
                availableModulesButtonSet.AddItem(ourUnitType);
                // The module already in the slot is preselected so the list shows the slot's
                // current contents.
                if (originalTypeInThisSlot != ForegroundObjectType.None && allowedObjectType == originalTypeInThisSlot)
                {
                    availableModulesButtonSet.AddSelectedItem(ourUnitType);
                }
            }
        }
        //finally, add a blank entry at the end
        availableModulesButtonSet.AddItem(null);
    }
    private void TryToStartNewDesign()
    {
        //if we don't have a context, we can't start a new design
        if (shipDesignSelectedUnitType == null || shipDesignSelectedUnitType.Immutable.ShipAttachmentPoints == null || shipDesignSelectedUnitType.Immutable.ShipAttachmentPoints.Length <= 0)
        {
            return;
        }
        // The new template has one entry per attachment point, each holding the enum's default
        // value. It is both the working design and the target, which marks it as new.
        ModularShipTemplate toCreate = new ModularShipTemplate(shipDesignSelectedUnitType.Immutable.Type, new ForegroundObjectType[shipDesignSelectedUnitType.Immutable.ShipAttachmentPoints.Length]);
        CheckForControlUpdatesFromDesignSelectionChange(toCreate, false);
        this.targetDesignForSavingOrDeleting = toCreate;
        // Selects the null "New" entry and empties both text boxes, since a new design has no name
        // or abbreviation yet.
        this.templateButtonSet.AddSelectedItem(null);
        designNameTextbox.SetText(string.Empty);
        designAbbreviationTextbox.SetText(string.Empty);
    }
    private bool ApplyShipDesignChanges()
    {
        //can't save null
        if (shipDesignSelectedDesign == null)
        {
            // No design or no target counts as success, so Save and Apply can still close the
            // window.
            return true; //not really an error, but there's nothing to do
        }
        if (this.targetDesignForSavingOrDeleting == null)
        {
            return true; //not really an error, but there's nothing to do
        }
        //update our display name
        string designDisplayNameText = this.designNameTextbox.GetText();
        string designDisplayAbbreviationText = this.designAbbreviationTextbox.GetText();
        // Both strings are required. A blank one shows a popup and returns false without sending
        // anything.
        if (designDisplayNameText == string.Empty || designDisplayAbbreviationText == string.Empty)
        {
            Popup.Instance.Show(Language.Current.GetValue("ShipDesign_CannotSaveWithBlankStrings"));
            return false;
        }
        this.shipDesignSelectedDesign.DisplayName = designDisplayNameText;
        this.shipDesignSelectedDesign.Abbreviation = designDisplayAbbreviationText;
        //add our design to the PlayerShipDesigns setting
        PlayerGalaxySettings playerGalaxySettingsCopy = Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor).GalaxySettings.GetCopy();
        List<PlayerShipDesign> existingShipDesigns = Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor).GalaxySettings.ShipDesigns;
        List<PlayerShipDesign> copyShipDesigns = playerGalaxySettingsCopy.ShipDesigns;
        bool foundPreexistingDesign = false;
        // An open saved design is replaced at its index in the copy. A new design finds no match
        // and is appended, wrapped by PlayerShipDesign.Create.
        for (int i = 0; i < existingShipDesigns.Count; i++)
        {
            if (existingShipDesigns[i].Design == this.targetDesignForSavingOrDeleting)
            {
                copyShipDesigns[i].Design = this.shipDesignSelectedDesign;
                foundPreexistingDesign = true;
                break;
            }
        }
        if (!foundPreexistingDesign)
        {
            copyShipDesigns.Add(PlayerShipDesign.Create(this.shipDesignSelectedDesign));
        }
        GameCommand gameCommand = GameCommand.Create( GameCommandType.SyncPlayerGlobalSettings, false );
        gameCommand.Fill( Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ), playerGalaxySettingsCopy.SerializeToString() );
        Game.Instance.RequestGameCommand(gameCommand);
        haveUnsavedDesignChanges = false;
        return true;
    }
    private void CloseCurrentDesignAndOpenThisDesign(ModularShipTemplate Item)
    {
        // Null is the "New" entry. Otherwise a copy is edited so the saved list is not changed
        // until Save, and the original is kept as the target used to find and replace it.
        if (Item == null)
        {
            TryToStartNewDesign();
        }
        else
        {
            CheckForControlUpdatesFromDesignSelectionChange(Item.GetCopy(), false);
            this.targetDesignForSavingOrDeleting = Item;
        }
        haveUnsavedDesignChanges = false;
    }
    private bool CheckIfCanApplyDesignToShipBeingEdited(bool ShowErrorMessages)
    {
        //can't apply a nonexistent design
        if (this.shipDesignSelectedDesign == null)
        {
            return false;
        }
        if (fgObjectNumbersOfShipsBeingEdited.Count <= 0)
        {
            return false;
        }
        bool foundAtLeastOneShip = false;
        ForegroundObject ship;
        Player playerToUse = null;
        for (int i = 0; i < fgObjectNumbersOfShipsBeingEdited.Count; i++)
        {
            ship = Game.Instance.TryGetFgObject(fgObjectNumbersOfShipsBeingEdited[i]);
            if (ship == null || ship.UnitData.Immutable.ShipAttachmentPoints == null || ship.Modules == null)
            {
                continue;
            }
            if (ship.UnitData.Immutable.Type != shipDesignSelectedDesign.ParentShipType)
            {
                return false;
            }
            foundAtLeastOneShip = true;

            if (playerToUse == null)
            {
                playerToUse = ship.UnitData.Player;
            }
            else if (playerToUse != ship.UnitData.Player)
            {
                if (ShowErrorMessages)
                {
                    Popup.Instance.Show(Language.Current.GetValue("ShipDesign_CannotApplyDesignToShipsOfMultipleDifferentPlayers"));
                }
                return false;
            }
            if (playerToUse != null)
            {
                if (!playerToUse.GetHasTechForShipDesign(ship.UnitData, shipDesignSelectedDesign))
                {
                    if (ShowErrorMessages)
                    {
                        Popup.Instance.Show(Language.Current.GetValue("ShipDesign_CannotApplyDesignDueToMissingTech"));
                    }
                    return false;
                }
            }
            // The loop ends after the first usable ship, so only that ship's type, owner and tech
            // are checked. Ships that no longer exist are skipped before it.
            break;
        }
        if (!foundAtLeastOneShip)
        {
            return false;
        }
        if (playerToUse == null)
        {
            return false;
        }
        return true;
    }
    /// <summary>
    /// Each edited ship has its buy queue cleared and is then compared slot by slot. An empty slot
    /// gets a build queued, a different module is scrapped and replaced, and a matching module is
    /// left alone. Each queue command passes the slot index last.
    /// </summary>
    private bool ApplyDesignToShipBeingEdited()
    {
        //can't apply a nonexistent design
        if (this.shipDesignSelectedDesign == null)
        {
            return false;
        }
        if (fgObjectNumbersOfShipsBeingEdited.Count <= 0)
        {
            return false;
        }
        bool foundAtLeastOneShip = false;
        for (int j = 0; j < fgObjectNumbersOfShipsBeingEdited.Count; j++)
        {
            ForegroundObject ship = Game.Instance.TryGetFgObject(fgObjectNumbersOfShipsBeingEdited[j]);
            if (ship == null || ship.UnitData.Immutable.ShipAttachmentPoints == null || ship.Modules == null)
            {
                continue;
            }
            Player playerToUse = ship.UnitData.Player;
            if (playerToUse == null)
            {
                continue;
            }
            GameCommand gc = GameCommand.Create(GameCommandType.ClearBuyQueue, false);
            gc.Fill(ship.FGObjectNumber);
            Game.Instance.RequestGameCommand(gc);
            {
                ForegroundObject module;
                ForegroundObjectType moduleType;
                // Runs only over slots both arrays have, so any extra entries in either array are
                // left untouched.
                for (int i = 0; i < ship.Modules.Length && i < shipDesignSelectedDesign.ModuleTypes.Length; i++)
                {
                    module = ship.Modules[i];
                    moduleType = shipDesignSelectedDesign.ModuleTypes[i];
                    //we don't have a module in that spot
                    if (module == null)
                    {
                        if (moduleType != ForegroundObjectType.None)
                        {
                            gc = GameCommand.Create(GameCommandType.AdjustBuyQueue, false);
                            gc.Fill(ship.FGObjectNumber, (int)moduleType, 1, 0, -1, 1, i);
                            Game.Instance.RequestGameCommand(gc);
                        }
                    }
                    else if (module.UnitData.Immutable.Type != moduleType)
                    {
                        gc = GameCommand.Create(GameCommandType.ScrapUnits, false);
                        gc.Fill(module.FGObjectNumber.ToString());          
                        Game.Instance.RequestGameCommand(gc);
                        if (moduleType != ForegroundObjectType.None)
                        {
                            gc = GameCommand.Create(GameCommandType.AdjustBuyQueue, false);
                            gc.Fill(ship.FGObjectNumber, (int)moduleType, 1, 0, -1, 1, i);
                            Game.Instance.RequestGameCommand(gc);
                        }
                    }
                }
                // Hero ships also get a SwitchHeroShip command with the module types as
                // comma-separated integers, so three slots produce a string like "5,0,9".
                if (ship.UnitData.Immutable.IsHeroShip)
                {
                    ZenmevelCharacterBuffer buffer = new ZenmevelCharacterBuffer();
                    for (int j2 = 0; j2 < shipDesignSelectedDesign.ModuleTypes.Length; j2++)
                    {
                        if (buffer.GetLength() > 0)
                        {
                            buffer.Add(',');
                        }
                        buffer.Add((int)shipDesignSelectedDesign.ModuleTypes[j2]);
                    }
                    gc = GameCommand.Create(GameCommandType.SwitchHeroShip, false);
                    gc.Fill(ship.UnitData.Player.Number, (int)ship.UnitData.Immutable.Type, buffer.ToString());
                    Game.Instance.RequestGameCommand(gc);
                }
            }
            foundAtLeastOneShip = true;
        }
        return foundAtLeastOneShip;
    }
    private bool CheckIfHeroCanSwitchToDesign(bool ShowErrorMessages)
    {
        //can't apply a nonexistent design
        if (this.shipDesignSelectedDesign == null)
        {
            return false;
        }
        Player localPlayer = Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);
        // Only FreeAgent or NormalAndFreeAgent players can switch. Switching to the hero type
        // already in use is refused, as is a hull that is not a hero ship.
        if (localPlayer.HumanPlayerRole != HumanPlayerRole.FreeAgent && localPlayer.HumanPlayerRole != HumanPlayerRole.NormalAndFreeAgent)
        {
            return false;
        }
        if (localPlayer.CurrentlySelectedHeroUnitType == shipDesignSelectedDesign.ParentShipType)
        {
            return false;
        }
        ForegroundUnitType heroShipForSwitching = localPlayer.UnitTypes[(int)shipDesignSelectedDesign.ParentShipType];
        if (!heroShipForSwitching.Immutable.IsHeroShip)
        {
            return false;
        }
        // Only the missing-tech case shows a message. The other refusals just return false, which
        // hides the switch button in SubclassPreRender.
        if (!localPlayer.GetHasTechForShipDesign(localPlayer.UnitTypes[(int)shipDesignSelectedDesign.ParentShipType], shipDesignSelectedDesign))
        {
            if (ShowErrorMessages)
            {
                Popup.Instance.Show(Language.Current.GetValue("ShipDesign_CannotApplyDesignDueToMissingTech"));
            }
            return false;
        }
        return true;
    }
    private bool DoHeroSwitchToDesign()
    {
        //can't apply a nonexistent design
        if (this.shipDesignSelectedDesign == null)
        {
            return false;
        }
        Player localPlayer = Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);
        ZenmevelCharacterBuffer buffer = new ZenmevelCharacterBuffer();
        // Builds the same comma-separated module list that ApplyDesignToShipBeingEdited sends for
        // hero ships, here for the design's parent hull type.
        for (int j2 = 0; j2 < shipDesignSelectedDesign.ModuleTypes.Length; j2++)
        {
            if (buffer.GetLength() > 0)
            {
                buffer.Add(',');
            }
            buffer.Add((int)shipDesignSelectedDesign.ModuleTypes[j2]);
        }
        GameCommand gc = GameCommand.Create(GameCommandType.SwitchHeroShip, false);
        gc.Fill(localPlayer.Number, (int)shipDesignSelectedDesign.ParentShipType, buffer.ToString());
        Game.Instance.RequestGameCommand(gc);
        return true;
    }
    private bool CheckIfHeroHasAutoUpgradeAvailable(bool ShowErrorMessages)
    {
        //can't apply a nonexistent design
        if (this.shipDesignSelectedDesign == null || this.shipDesignSelectedDesign.ModuleTypes == null)
        {
            return false;
        }
        Player localPlayer = Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);
        if (localPlayer.HumanPlayerRole != HumanPlayerRole.FreeAgent && localPlayer.HumanPlayerRole != HumanPlayerRole.NormalAndFreeAgent)
        {
            return false;
        }
        ForegroundUnitType heroShipForSwitching = localPlayer.UnitTypes[(int)shipDesignSelectedDesign.ParentShipType];
        if (!heroShipForSwitching.Immutable.IsHeroShip)
        {
            return false;
        }
        {
            ForegroundObjectType currentModuleType;
            ForegroundObjectType proposedUpgradeType;
            // Returns true at the first slot whose upgrade is a different type that is not None.
            // It needs the same role and hero hull as a hero switch.
            for (int i = 0; i < shipDesignSelectedDesign.ModuleTypes.Length; i++)
            {
                currentModuleType = shipDesignSelectedDesign.ModuleTypes[i];
                proposedUpgradeType = heroShipForSwitching.GetAutoUpgradeModuleTypeForBaseModuleType(currentModuleType);
                if (currentModuleType == proposedUpgradeType || proposedUpgradeType == ForegroundObjectType.None)
                {
                    continue;
                }
                return true;
            }
        }
        return false;
    }
    private void DoAutoUpgrade()
    {
        //can't apply a nonexistent design
        if (this.shipDesignSelectedDesign == null || this.shipDesignSelectedDesign.ModuleTypes == null)
        {
            return;
        }
        Player localPlayer = Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);
        if (localPlayer.HumanPlayerRole != HumanPlayerRole.FreeAgent && localPlayer.HumanPlayerRole != HumanPlayerRole.NormalAndFreeAgent)
        {
            return;
        }
        ForegroundUnitType heroShipForSwitching = localPlayer.UnitTypes[(int)shipDesignSelectedDesign.ParentShipType];
        if (!heroShipForSwitching.Immutable.IsHeroShip)
        {
            return;
        }
        {
            ForegroundObjectType currentModuleType;
            ForegroundObjectType proposedUpgradeType;
            // Replaces every slot that has an upgrade, marks the design unsaved and rebuilds the
            // slots. Nothing is sent to the game.
            for (int i = 0; i < shipDesignSelectedDesign.ModuleTypes.Length; i++)
            {
                currentModuleType = shipDesignSelectedDesign.ModuleTypes[i];
                proposedUpgradeType = heroShipForSwitching.GetAutoUpgradeModuleTypeForBaseModuleType(currentModuleType);
                if (currentModuleType == proposedUpgradeType || proposedUpgradeType == ForegroundObjectType.None)
                {
                    continue;
                }
                shipDesignSelectedDesign.ModuleTypes[i] = proposedUpgradeType;
                haveUnsavedDesignChanges = true;
            }
        }
        PopulateListOfSlotsForSelectedUnitType();
    }
    public void ShowShipDesignFor(List<ForegroundObject> FGObjects)
    {
        // An empty request is ignored. Otherwise the window is asked to show and PreShow then
        // opens the ship design tab for these ships.
        if (FGObjects == null || FGObjects.Count <= 0)
        {
            return;
        }
        this.ShouldBeDrawnNextGUIFrame = true;
        this.externallyRequestedTab = PerPlayerControlsWindowTab.ShipDesign;
        SetShipDesignToWorkWithTheseShips(FGObjects);
    }
    private void SetShipDesignToWorkWithTheseShips(List<ForegroundObject> FGObjects)
    {
        // The list is replaced, not appended to. The flag makes the next populate load the first
        // ship's hull and modules.
        fgObjectNumbersOfShipsBeingEdited.Clear();
        for (int i = 0; i < FGObjects.Count; i++)
        {
            fgObjectNumbersOfShipsBeingEdited.Add(FGObjects[i].FGObjectNumber);
        }
        firstPopulateSinceSetToEditExistingShip = true;
    }
    private bool PopulateChampionUnlocksControlsForNewShow()
    {
        // Callers ignore the result. An empty list just shows no buttons.
        if (!this.PopulateChampionUnlocksUnitTypes())
        {
            return false;
        }
        return true;
    }
    private bool PopulateChampionUnlocksUnitTypes()
    {
        Player localPlayer = Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);
        championUnlocksButtonSet.ClearItems();
        foreach (ForegroundUnitType checkUnitType in localPlayer.UnitTypes)
        {
            // Only hero modules are listed. A locked module appears only if it is not
            // DoNotShowUnlessUnlocked and its tech's own prerequisite is owned, which limits the
            // list to the next tier.
            if (checkUnitType == null)
            {
                continue;
            }
            //Must be a hero module
            if (!checkUnitType.Immutable.SpecialModuleType.GetIsHeroType())
            {
                continue;
            }
            if (!checkUnitType.Immutable.GetDoesPlayerHavePrerequisite(localPlayer))
            {
                if (checkUnitType.Immutable.DoNotShowUnlessUnlocked)
                {
                    continue;
                }
                Tech prereqTech = DatabaseContent.TechPrototypes[(int)checkUnitType.Immutable.Prerequisite];
                if (prereqTech.Prerequisite != TechType.None)
                {
                    if (!localPlayer.UnlockedTechTypes.Contains(prereqTech.Prerequisite))
                    {
                        continue;
                    }
                }
            }
            else
            {
                //Otherwise we already know it, so skip it if a higher tier supersedes it
                if (checkUnitType.Immutable.HeroModulesOnly_GetSupersedingTech() != null)
                {
                    continue;
                }
            }
            // The size and faction filters are applied last. A module shows if it is usable by any
            // hull that has its filter switched on.
            if (!showLightHardpointModulesToggle.GetIsOn() && checkUnitType.Immutable.SpecialModuleType == SpecialModuleType.HeroSmall)
            {
                continue;
            }
            if (!showHeavyHardpointModulesToggle.GetIsOn() && checkUnitType.Immutable.SpecialModuleType == SpecialModuleType.HeroLarge)
            {
                continue;
            }
            if (!GetIsModuleUsableByAnyOf(checkUnitType.Immutable.Type, showHumanUsableModulesToggle.GetIsOn(), showZenithUsableModulesToggle.GetIsOn(), showNeinzulUsableModulesToggle.GetIsOn(), showSpireUsableModulesToggle.GetIsOn()))
            {
                continue;
            }
            championUnlocksButtonSet.AddItem(checkUnitType);
        }
        
        if (championUnlocksButtonSet.GetItems().Count <= 0)
        {
            return false;
        }
        return true;
    }
    private bool GetIsModuleUsableByAnyOf(ForegroundObjectType ModuleType, bool CheckHumans, bool CheckZenith, bool CheckNeinzul, bool CheckSpire)
    {
        // Checked in order with a short-circuit, so the first usable hull returns true. All
        // switches off means no module passes.
        if (CheckHumans && GetIsModuleUsableBy(ModuleType, ForegroundObjectType.HeroHumanBattleship))
        {
            return true;
        }
        if (CheckZenith && GetIsModuleUsableBy(ModuleType, ForegroundObjectType.HeroZenithBattleship))
        {
            return true;
        }
        if (CheckNeinzul && GetIsModuleUsableBy(ModuleType, ForegroundObjectType.HeroNeinzulBattleship))
        {
            return true;
        }
        if (CheckSpire && GetIsModuleUsableBy(ModuleType, ForegroundObjectType.HeroSpireBattleship))
        {
            return true;
        }
        return false;
    }

    private bool GetIsModuleUsableBy(ForegroundObjectType ModuleType, ForegroundObjectType ShipType)
    {
        // A module counts as usable when any attachment point on that hero hull's database unit
        // type lists it among its allowed types.
        ForegroundUnitTypeImmutable ship = DatabaseContent.UnitTypes[(int)ShipType].Immutable;
        {
            ShipAttachmentPoint shipAttachmentPoint;
            int i = 0;
            for (; i < ship.ShipAttachmentPoints.Length; i++)
            {
                shipAttachmentPoint = ship.ShipAttachmentPoints[i];
                if (Configuration.ArrayContains(shipAttachmentPoint.AllowedObjectTypes, ModuleType))
                {
                    return true;
                }
            }
        }
        return false;
    }

    public void ShowChampionUnlocks(List<ForegroundObject> FGObjects)
    {
        // The list is used only for the empty check. The tab shows modules for the local player,
        // not for the listed objects.
        if (FGObjects == null || FGObjects.Count <= 0)
        {
            return;
        }
        this.ShouldBeDrawnNextGUIFrame = true;
        this.externallyRequestedTab = PerPlayerControlsWindowTab.ChampionUnlocks;
    }

    public void NotifyOfNewlyUnlockedTech()
    {
        //this is so it can upgrade arrays intelligently upon upgrade
        if (this.currentTab == PerPlayerControlsWindowTab.ShipDesign)
        {
            PopulateModulesAvailableForSelectedSlot();
        }
        if (this.currentTab == PerPlayerControlsWindowTab.ChampionUnlocks)
        {
            PopulateChampionUnlocksControlsForNewShow();
        }
    }

    public void NotifyOfSyncPlayerGlobalSettingsOnCurrentLocalPlayer()
    {
        //if the window is currently open, then this lets what is currently open reload after the new data comes in
        if (this.ShouldBeDrawnNextGUIFrame)
        {
            this.externallyRequestedTab = this.currentTab;
        }
        //and clearly this should force a re-populating
        NeedsPreShow = true;
        NeedToRefreshShipDesignTabDueToReceivedGameCommand = true;
    }

    public string GetDisplayValueForTernarySetting(TernarySetting Item, bool IsForExpandedList)
    {
        // The key is "TernarySetting_" plus the enum name, for example
        // "TernarySetting_OverrideOn".
        return Language.Current.GetValue("TernarySetting_" + Item.ToString());
    }
    //if IsForPreShow is true, we don't pop up the window, because it's the thing happening directly as a result of the show request. And also we're not yet confident PreShow will succeed.
    private void CheckForNeedToAskPlayerToConfirmAbandonUnsavedChanges(ZenmevelButtonClickDelegate ConfirmDelegate, ZenmevelButtonClickDelegate CancelDelegate, bool IsForPreShow, bool DoNotNeedToClearShipDesignData)
    {
        // Compares each settings tab with stored data. When something differs, a confirmation
        // popup runs the continuation and the method returns without running it directly. With no
        // difference, or on ChampionUnlocks, or during PreShow, the continuation runs at once
        // below.
        if (!IsForPreShow)
        {
            switch (this.currentTab)
            {
                case PerPlayerControlsWindowTab.ShipDesign:
                    if (haveUnsavedDesignChanges)
                    {
                        ConfirmPopup.Instance.Show(Language.Current.GetValue("ShipDesign_ConfirmAbandonUnsavedChanges"), () =>
                        {
                            Game.Instance.PlaySound("TabChange", SoundType.Interface);
                            if (ConfirmDelegate != null)
                            {
                                ConfirmDelegate();
                            }
                            // The continuation runs before the design data is cleared. Hull and
                            // design switches pass true and keep the data they just loaded. Other
                            // callers have it cleared.
                            haveUnsavedDesignChanges = false;
                            if (!DoNotNeedToClearShipDesignData)
                            {
                                ClearAllShipDesignRelatedData();
                            }
                        }, () =>
                        {
                            Game.Instance.PlaySound("TabChange", SoundType.Interface);
                            if (CancelDelegate != null)
                            {
                                CancelDelegate();
                            }
                        });
                        return;
                    }
                    break;
                case PerPlayerControlsWindowTab.Global:
                    // The comparison ignores ship designs. On confirmation the controls are
                    // reloaded from stored settings before the continuation runs.
                    PlayerGalaxySettings translatedSettings = TranslateGlobalControlsIntoSettingsObject();
                    PlayerGalaxySettings existingSettings = Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor).GalaxySettings;
                    if (translatedSettings.GetHasNonShipDesignDifferencesWith(existingSettings))
                    {
                        ConfirmPopup.Instance.Show(Language.Current.GetValue("Global_ConfirmAbandonUnsavedChanges"), () =>
                        {
                            Game.Instance.PlaySound("TabChange", SoundType.Interface);
                            TranslateGlobalSettingsIntoControls(Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor));
                            if (ConfirmDelegate != null)
                            {
                                ConfirmDelegate();
                            }
                        }, () =>
                        {
                            Game.Instance.PlaySound("TabChange", SoundType.Interface);
                            if (CancelDelegate != null)
                            {
                                CancelDelegate();
                            }
                        });
                        return;
                    }
                    break;
                case PerPlayerControlsWindowTab.PerPlanet:
                    // A gone or obstacle planet is not compared, so no popup appears. A planet
                    // with no stored entry is compared against new defaults, so untouched defaults
                    // are not flagged.
                    PlayerPlanetSettings translatedPlanetSettings = TranslatePerPlanetControlsIntoSettingsObject();
                    if (translatedPlanetSettings != null)
                    {
                        PlayerPlanetSettings localPlayerVersion;
                        bool foundPlanetSettings = Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor).PerPlanetSettings.TryGetValue(this.planetNumberSelect.GetSelectedItem(), out localPlayerVersion);
                        if (!foundPlanetSettings || localPlayerVersion == null)
                        {
                            localPlayerVersion = new PlayerPlanetSettings();
                        }
                        if (translatedPlanetSettings.GetHasNonShipDesignDifferencesWith(localPlayerVersion))
                        {
                            ConfirmPopup.Instance.Show(Language.Current.GetValue("PerPlanet_ConfirmAbandonUnsavedChanges"), () =>
                            {
                                Game.Instance.PlaySound("TabChange", SoundType.Interface);
                                PopulatePerPlanetControlsFromCurrentlySelectedPlanet();
                                if (ConfirmDelegate != null)
                                {
                                    ConfirmDelegate();
                                }
                            }, () =>
                            {
                                Game.Instance.PlaySound("TabChange", SoundType.Interface);
                                if (CancelDelegate != null)
                                {
                                    CancelDelegate();
                                }
                            });
                            return;
                        }
                    }
                    break;
                case PerPlayerControlsWindowTab.PerControlGroup:
                    // Compared against the stored settings for the selected group. On confirmation
                    // that group's values are reloaded before the continuation runs.
                    PlayerControlGroupSettings translatedControlGroupSettings = TranslatePerControlGroupControlsIntoSettingsObject();
                    PlayerControlGroupSettings localPlayerControlGroupSettings = Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor).PerControlGroupSettings[this.controlGroupNumberSelect.GetSelectedItem()];
                    if (translatedControlGroupSettings.GetHasNonShipDesignDifferencesWith(localPlayerControlGroupSettings))
                    {
                        ConfirmPopup.Instance.Show(Language.Current.GetValue("PerControlGroup_ConfirmAbandonUnsavedChanges"), () =>
                        {
                            Game.Instance.PlaySound("TabChange", SoundType.Interface);
                            PopulatePerControlGroupControlsFromCurrentlySelectedControlGroup();
                            if (ConfirmDelegate != null)
                            {
                                ConfirmDelegate();
                            }
                        }, () =>
                        {
                            Game.Instance.PlaySound("TabChange", SoundType.Interface);
                            if (CancelDelegate != null)
                            {
                                CancelDelegate();
                            }
                        });
                        return;
                    }
                    break;
                case PerPlayerControlsWindowTab.Allies:
                    bool foundDifference = false;
                    // Any of the four toggles differing from the enclave logic counts as a change.
                    // On confirmation TranslateGlobalSettingsIntoControls reloads these toggles,
                    // together with the Global ones.
                    if (this.enclavesAllowedToDefendHomeworldToggle.GetIsOn() != MinorFactionLogic_RoamingEnclaves.Instance.AllowedToDefendHomeworld)
                    {
                        foundDifference = true;
                    }
                    if (this.enclavesAllowedToDefendOtherPlanetsToggle.GetIsOn() != MinorFactionLogic_RoamingEnclaves.Instance.AllowedToDefendOtherPlanets)
                    {
                        foundDifference = true;
                    }
                    if (this.enclavesAllowedToAssistAttacksToggle.GetIsOn() != MinorFactionLogic_RoamingEnclaves.Instance.AllowedToAssistAttacks)
                    {
                        foundDifference = true;
                    }
                    if (this.enclavesAllowedToAttackIndependentlyToggle.GetIsOn() != MinorFactionLogic_RoamingEnclaves.Instance.AllowedToAttackIndependently)
                    {
                        foundDifference = true;
                    }
                    if (!foundDifference)
                    {
                        break;
                    }
                    ConfirmPopup.Instance.Show(Language.Current.GetValue("Allies_ConfirmAbandonUnsavedChanges"), () =>
                    {
                        Game.Instance.PlaySound("TabChange", SoundType.Interface);
                        TranslateGlobalSettingsIntoControls(Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor));
                        if (ConfirmDelegate != null)
                        {
                            ConfirmDelegate();
                        }
                    }, () =>
                    {
                        Game.Instance.PlaySound("TabChange", SoundType.Interface);
                        if (CancelDelegate != null)
                        {
                            CancelDelegate();
                        }
                    });
                    return;
            }
        }
        // Reached with no difference found, on ChampionUnlocks, or during PreShow, so the
        // continuation runs at once and no cancel delegate is called.
        if (ConfirmDelegate != null)
        {
            ConfirmDelegate();
        }
    }
}
