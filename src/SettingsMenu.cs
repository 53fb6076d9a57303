/*
 * Builds a tabbed settings window that loads the shared GameSettings into GUI controls each time
 * it is shown and writes them back when the player saves. SubclassInit creates every control once.
 * Each tab's controls go into their own list, so SwitchToTab can hide every list and then reveal
 * one; controls built after the unioned area stay visible on all tabs. SubclassPreShow fills the
 * controls from the settings, snapshots the eight volume values and opens the Game tab. Volume
 * sliders write straight into the live settings as a preview, so Cancel and View Controls restore
 * the snapshot, while Save validates, copies every control into the settings, saves to disk and
 * takes a new snapshot.
 */
using UnityEngine;
using System;
using System.Diagnostics;
using System.Collections.Generic;

/// <summary>
/// A single shared window, ordered at the bottom tier. The controls it creates hold the edited
/// values only until Save copies them into Game.Instance.GameSettings.
/// </summary>
public class SettingsMenu : AbstractZenmevelWindow
{
    /// <summary>
    /// The only instance: the constructor is private, so every other class reaches the window
    /// through this static field, which is created when the type is first used.
    /// </summary>
    public static SettingsMenu Instance = new SettingsMenu();

    /// <summary>
    /// One button per real tab, indexed by the enum value cast to int. The array length is
    /// SettingsWindowTab.Length, which is 5, so the sentinel itself never gets a button.
    /// </summary>
    private readonly ZenmevelButton[] tabButtons = new ZenmevelButton[(int)SettingsWindowTab.Length];
    /// <summary>
    /// Maps each tab to the controls that belong to it. A tab's key exists only after
    /// StartAddingControlsToTab has run for it, and ShowElementsForTab reads this map without
    /// checking for the key.
    /// </summary>
    private Dictionary<SettingsWindowTab, List<AbstractZenmevelControl>> tabSpecificControls = new Dictionary<SettingsWindowTab, List<AbstractZenmevelControl>>();
    /// <summary>
    /// The tab that SubclassPreShow opens every time the window is shown, whichever tab was open
    /// when it was last closed.
    /// </summary>
    private const SettingsWindowTab DEFAULT_TAB = SettingsWindowTab.Game;

    /// <summary>
    /// Starts at the enum default, Game, before any switch. SwitchToTab reads it to restyle the
    /// previously selected button before overwriting it.
    /// </summary>
    private SettingsWindowTab currentTab;
    /// <summary>
    /// Build-time cursor used only while SubclassInit runs: AddControlToCurrentTab appends to
    /// whichever list this names.
    /// </summary>
    private SettingsWindowTab tabCurrentlyAddingControlsTo;

    /// <summary>
    /// Declaration order sets both the order of the tab buttons and their indices in tabButtons.
    /// </summary>
    private enum SettingsWindowTab
    {
        Game,
        Interface,
        Graphics,
        Audio,
        Advanced,
        /// <summary>
        /// Count sentinel rather than a tab: the button loop stops before it and the tabButtons
        /// array is sized by it.
        /// </summary>
        Length
    }

    /// <summary>
    /// Shows Configuration.CurrentDirectory and is disabled, so the player can read it but not edit
    /// it; Save never reads it back.
    /// </summary>
    private ZenmevelTextbox gameDataDirectoryTextbox;

    private ZenmevelTextbox networkPortTextbox;
    private ZenmevelTextbox maximumTransmissionUnitTextbox;
    private ZenmevelTextbox autosaveIntervalTextbox;

    private ZenmevelToggle dontOverwriteAutosavesToggle;
    private ZenmevelToggle automaticallyCheckForUpdatesOnGameStartToggle;
    private ZenmevelToggle chkSubmitHighScoresToSteam;
    private ZenmevelToggle useTBSFriendlyPauseToggle;
    private ZenmevelToggle playMusicAndDontDimScreenWhilePausedToggle;

    private ZenmevelSingleSelectDropdown<NetworkSyncSizeData> networkSyncSizeSelect;
    private ZenmevelToggle skipBatchNetworkSendingToggle;

    private ZenmevelToggle defaultPanSpeedIsFastToggle;
    private ZenmevelToggle defaultZoomSpeedIsFastToggle;
    private ZenmevelToggle mousePansViewWhenAtScreenEdgeToggle;
    private ZenmevelToggle restoreZoomWhenActivatingControlGroupToggle;
    private ZenmevelToggle zoomInHotkeysCenterOnCursorToggle;

    private ZenmevelHorizontalSlider<int> zoomIncrementsSlider;
    private ZenmevelHorizontalSlider<int> zoomMouseWheelSpeedSlider;
    private ZenmevelHorizontalSlider<int> zoomKeyboardSpeedSlider;
    private ZenmevelHorizontalSlider<int> panSpeedSlider;
    private ZenmevelHorizontalSlider<int> farZoomThresholdSlider;
    private ZenmevelSingleSelectDropdown<int> iconGroupingDistanceSelect;

    private ZenmevelToggle useGameWindowSizeToggle;

    private ZenmevelTextbox gameWindowWidthTextbox;
    private ZenmevelTextbox gameWindowHeightTextbox;

    private ZenmevelToggle isFullscreenToggle;

    private ZenmevelSingleSelectDropdown<ScreenResolutionData> fullscreenResolutionDropdown;
    /// <summary>
    /// Set by the resolution dropdown's change callback and by the matching search in
    /// SubclassPreShow. While it is null, Save leaves the stored fullscreen width and height
    /// untouched.
    /// </summary>
    private ScreenResolutionData currentlySelectedFullscreenResolutionData = null;

    private ZenmevelHorizontalSlider<int> fullscreenRefreshSlider;

    private ZenmevelToggle showShipRechargeBarsToggle;
    private ZenmevelToggle hideShipBarsInFarZoomToggle;
    private ZenmevelToggle omitNumeralFromMarkIShipIconsToggle;
    private ZenmevelToggle showInGameScoreByDefaultToggle;
    private ZenmevelToggle alwaysShowPlanetNamesInGalaxyMapToggle;
    private ZenmevelToggle alwaysDisplayWormholeNamesInFrontOfShipsToggle;
    private ZenmevelToggle showStrengthInsteadOfShipCountsInResourceBarToggle;
    private ZenmevelToggle showIntelSummaryByCursorToggle;
    private ZenmevelToggle showMinimapBoxOnTopOfShipBlipsToggle;
    private ZenmevelToggle disableHoldShiftToMultiPlaceToggle;
    private ZenmevelToggle treatLeftAndRightModifiersAsSeparateKeysToggle;
    private ZenmevelToggle disableGravWellDisplayToggle;
    private ZenmevelToggle disablePauseOnLostFocusToggle;
    private ZenmevelToggle showFPSInChatLogToggle;

    private ZenmevelToggle sortShipTexturesToggle;
    private ZenmevelToggle DisableNewTitleScreenToggle;
    private ZenmevelToggle disableStarBackgroundsToggle;
    private ZenmevelToggle disableNebulaBackgroundsToggle;
    private ZenmevelToggle disablePlanetDisplayToggle;
    private ZenmevelToggle disableJunkAndRockDisplayToggle;

    private ZenmevelToggle hideShotsToggle;
    private ZenmevelToggle hideExplosionsToggle;
    private ZenmevelToggle disableDamagedShipSmokeToggle;
    private ZenmevelToggle disableMunitionsAndShieldBoostingLinesToggle;
    private ZenmevelToggle disableForcefieldRotationToggle;
    private ZenmevelToggle reduceVisualStimulationToggle;

    private ZenmevelHorizontalSlider<int> nebulaAlphaSlider;

    private ZenmevelHorizontalSlider<int> musicVolumeSlider;
    /// <summary>
    /// Each Starting* field holds the volume captured when the window opened or last saved. Because
    /// sliders change the live settings as the player drags them, these values are what Cancel and
    /// View Controls restore.
    /// </summary>
    private int StartingMusicVolume;
    private ZenmevelHorizontalSlider<int> masterSoundVolumeSlider;
    private int StartingMasterSoundVolume;
    private ZenmevelHorizontalSlider<int> weaponSoundVolumeSlider;
    private int StartingWeaponVolume;
    private ZenmevelHorizontalSlider<int> explosionSoundVolumeSlider;
    private int StartingExplosionVolume;
    private ZenmevelHorizontalSlider<int> voiceSoundVolumeSlider;
    private int StartingVoiceVolume;
    private ZenmevelHorizontalSlider<int> interfaceSoundVolumeSlider;
    private int StartingInterfaceVolume;
    private ZenmevelHorizontalSlider<int> shipSoundsVolumeSlider;
    private int StartingShipSoundsVolume;
    private ZenmevelHorizontalSlider<int> alertsSoundVolumeSlider;
    private int StartingAlertsVolume;
    private ZenmevelToggle disableMusicToggle;
    private ZenmevelToggle disableSoundToggle;

    private ZenmevelToggle disableDangerousEventAutoPauseToggle;
    private ZenmevelToggle enabledAdvancedLoggingToggle;
    private ZenmevelToggle enabledReinforcementLoggingToggle;
    private ZenmevelToggle dontCompressSavegamesToggle;
    private ZenmevelToggle showBuildMenuForModularShipsInsteadOfShipDesignButtonToggle;

    /// <summary>
    /// The base tier is fixed at Bottom. Dragging is disabled because SubclassPreRender repositions
    /// the window on every frame anyway.
    /// </summary>
    private SettingsMenu() : base(WindowOrderTier.Bottom)
    {
        this.AllowsDragging = false;
        this.SuppressesGameHUD = true;
    }

    /// <summary>
    /// Left empty: nothing in this window depends on the game in progress, and the controls are
    /// refreshed from settings in SubclassPreShow instead.
    /// </summary>
    protected override void SubclassReinitializeForNewGame()
    {
    }

    /// <summary>
    /// Moves the highlight to NewTab and swaps which controls are visible. IsForPreShow forces the
    /// full refresh even when NewTab is already current, so that reopening on the same tab still
    /// hides the controls of every other tab and restyles the button.
    /// </summary>
    private void SwitchToTab(SettingsWindowTab NewTab, bool IsForPreShow)
    {
        // When the player clicks the tab that is already open, nothing happens: the visibility and
        // styling stay as they are.
        if (this.currentTab != NewTab || IsForPreShow)
        {
            // The old button is restyled before currentTab is overwritten, because afterwards the
            // index would point at the new button and the old highlight would remain.
            this.tabButtons[(int)this.currentTab].RevertTextColorToDefault();
            this.tabButtons[(int)this.currentTab].Style = null;

            this.currentTab = NewTab;

            // The selected tab is marked with yellow text and a skin style taken from the current
            // skin's custom style list.
            this.tabButtons[(int)this.currentTab].TextColor = ColorMath.Yellow;
            this.tabButtons[(int)this.currentTab].Style = MainCameraLogic.Instance.CurrentSkin.customStyles[8];

            // Every tab is hidden first, so whatever tab was showing before, exactly one tab's
            // controls end up visible.
            this.HideAllTabSpecificElements();
            // Closes any open dropdown list or active textbox, so input focus does not stay on a
            // control that has just been hidden.
            ZenmevelGUIManager.Instance.CloseExpandedDropdownAndActiveTextbox();
            this.ShowElementsForTab(this.currentTab);
        }
    }

    /// <summary>
    /// Points the build cursor at Tab, creating its control list if needed, and starts a new
    /// alternate content for the unioned area. SubclassInit calls this once per tab, between
    /// BeginUnionedArea and EndUnionedArea.
    /// </summary>
    private void StartAddingControlsToTab(SettingsWindowTab Tab)
    {
        this.tabCurrentlyAddingControlsTo = Tab;
        // The check lets a tab be started a second time without Dictionary.Add throwing on a
        // duplicate key; any later controls are appended to the existing list.
        if (!tabSpecificControls.ContainsKey(this.tabCurrentlyAddingControlsTo))
        {
            this.tabSpecificControls.Add(this.tabCurrentlyAddingControlsTo, new List<AbstractZenmevelControl>());
        }
        StartNewAlternateContentForUnionedArea();
    }

    /// <summary>
    /// Registers a control that has already been created with the tab named by the build cursor.
    /// Calling this before any StartAddingControlsToTab throws, because the Game key would not
    /// exist yet.
    /// </summary>
    private void AddControlToCurrentTab(AbstractZenmevelControl Control)
    {
        this.tabSpecificControls[this.tabCurrentlyAddingControlsTo].Add(Control);
    }

    /// <summary>
    /// Hides every registered control across all tabs. Controls that were never registered, such as
    /// the tab buttons and the bottom row, are left alone.
    /// </summary>
    private void HideAllTabSpecificElements()
    {
        foreach (KeyValuePair<SettingsWindowTab, List<AbstractZenmevelControl>> kvp in this.tabSpecificControls)
        {
            foreach (AbstractZenmevelControl ca in kvp.Value)
            {
                ca.IsVisible = false;
            }
        }
    }

    /// <summary>
    /// Makes one tab's controls visible. Every enum value below Length has a list after
    /// SubclassInit, so the lookup succeeds for any tab a button can pass.
    /// </summary>
    private void ShowElementsForTab(SettingsWindowTab Tab)
    {
        List<AbstractZenmevelControl> controls = this.tabSpecificControls[Tab];
        foreach (AbstractZenmevelControl ca in controls)
        {
            ca.IsVisible = true;
        }
    }

    /// <summary>
    /// Snapshots the eight live volume settings. SubclassPreShow calls it after loading the
    /// sliders, so it records the values as they stood before any preview.
    /// </summary>
    private void RememberStartingVolume()
    {
        GameSettings settings = Game.Instance.GameSettings;
        this.StartingMasterSoundVolume = settings.MasterSoundVolume;
        this.StartingWeaponVolume = settings.WeaponVolume;
        this.StartingExplosionVolume = settings.ExplosionVolume;
        this.StartingVoiceVolume = settings.VoiceVolume;
        this.StartingInterfaceVolume = settings.InterfaceVolume;
        this.StartingShipSoundsVolume = settings.ShipSoundsVolume;
        this.StartingAlertsVolume = settings.AlertsVolume;
        this.StartingMusicVolume = settings.MusicVolume;
    }
    /// <summary>
    /// Writes the snapshot back into the live settings, undoing any preview made by dragging
    /// sliders. It does not touch the sliders themselves; SubclassPreShow reloads them the next
    /// time the window is shown.
    /// </summary>
    private void RevertToStartingVolume()
    {
        Game.Instance.GameSettings.MasterSoundVolume = this.StartingMasterSoundVolume;
        Game.Instance.GameSettings.WeaponVolume = this.StartingWeaponVolume;
        Game.Instance.GameSettings.ExplosionVolume = this.StartingExplosionVolume;
        Game.Instance.GameSettings.VoiceVolume = this.StartingVoiceVolume;
        Game.Instance.GameSettings.InterfaceVolume = this.StartingInterfaceVolume;
        Game.Instance.GameSettings.ShipSoundsVolume = this.StartingShipSoundsVolume;
        Game.Instance.GameSettings.AlertsVolume = this.StartingAlertsVolume;
        Game.Instance.GameSettings.MusicVolume = this.StartingMusicVolume;
    }
    /// <summary>
    /// Preview step. It copies all eight slider values into the live settings, not just the slider
    /// that moved, so moving one slider also pushes the current positions of the rest. Nothing is
    /// saved to disk here.
    /// </summary>
    private void TemporarilyChangeRealVolume()
    {
        Game.Instance.GameSettings.MasterSoundVolume = this.masterSoundVolumeSlider.GetSelectedItem();
        Game.Instance.GameSettings.WeaponVolume = this.weaponSoundVolumeSlider.GetSelectedItem();
        Game.Instance.GameSettings.ExplosionVolume = this.explosionSoundVolumeSlider.GetSelectedItem();
        Game.Instance.GameSettings.VoiceVolume = this.voiceSoundVolumeSlider.GetSelectedItem();
        Game.Instance.GameSettings.InterfaceVolume = this.interfaceSoundVolumeSlider.GetSelectedItem();
        Game.Instance.GameSettings.ShipSoundsVolume = this.shipSoundsVolumeSlider.GetSelectedItem();
        Game.Instance.GameSettings.AlertsVolume = this.alertsSoundVolumeSlider.GetSelectedItem();
        Game.Instance.GameSettings.MusicVolume = this.musicVolumeSlider.GetSelectedItem();
    }

    /// <summary>
    /// Builds every control once. The layout is a row of tab buttons, then a unioned area holding
    /// the five tabs (each registered through StartAddingControlsToTab and AddControlToCurrentTab),
    /// then an always-visible row with the data directory and the window's action buttons.
    /// </summary>
    protected override void SubclassInit()
    {
        // The window title and every label text come from the current language table by key.
        this.ToolbarText = Language.Current.GetValue( "WindowHeader_Settings" );

        this.BeginRow();
        // Creates one button per tab in enum order. The label key is the enum name plus
        // "Settings"; for example, Game gives the key "GameSettings".
        for (SettingsWindowTab i = SettingsWindowTab.Game; i < SettingsWindowTab.Length; i++)
        {
            // A fresh local is captured on each pass. The for-loop variable i is a single shared
            // variable, so a delegate capturing it would see Length when clicked and index past
            // the end of tabButtons.
            SettingsWindowTab tabForDelegate = i;            
            tabButtons[(int)i] = this.AddButton( 120, 26, Language.Current.GetValue(i.ToString() + "Settings"), delegate { this.SwitchToTab(tabForDelegate, false); } );
        }
        this.EndRow();

        this.EndLayoutHorizontalSectionAndStartAnother();

        // Everything up to EndUnionedArea belongs to one of the tabs. Each
        // StartAddingControlsToTab call begins a new alternate content within this area.
        this.BeginUnionedArea();

        // Game

        this.StartAddingControlsToTab( SettingsWindowTab.Game );

        this.BeginRow();
        this.AddControlToCurrentTab(this.AddLabel(250, 20, Language.Current.GetValue("NetworkPort")));
        this.AddControlToCurrentTab(this.networkPortTextbox = this.AddTextbox( 70, 26, string.Empty ));
        // With integer validation and these delegates the port entry is limited to 0 through
        // 65535, the full range of a port number.
        this.networkPortTextbox.ValidationType = ZenmevelTextboxValidationType.INTEGER;
        this.networkPortTextbox.MinimumValueDelegate = delegate( ZenmevelTextbox a ) { return 0; };
        this.networkPortTextbox.MaximumValueDelegate = delegate( ZenmevelTextbox a ) { return 65535; };
        this.EndRow();

        this.BeginRow();
        this.AddControlToCurrentTab(this.AddLabel(250, 20, Language.Current.GetValue("MTU")));
        this.AddControlToCurrentTab(this.maximumTransmissionUnitTextbox = this.AddTextbox(70, 26, string.Empty));
        this.maximumTransmissionUnitTextbox.ValidationType = ZenmevelTextboxValidationType.INTEGER;
        // The MTU entry is limited to 0 through 99999 by the same delegate pattern.
        this.maximumTransmissionUnitTextbox.MinimumValueDelegate = delegate (ZenmevelTextbox a) { return 0; };
        this.maximumTransmissionUnitTextbox.MaximumValueDelegate = delegate (ZenmevelTextbox a) { return 99999; };
        this.EndRow();

        this.BeginRow();
        this.AddControlToCurrentTab(this.AddLabel(250, 40, Language.Current.GetValue("AutosaveEvery1")));
        this.AddControlToCurrentTab(this.autosaveIntervalTextbox = this.AddTextbox(70, 26, string.Empty));
        this.autosaveIntervalTextbox.ValidationType = ZenmevelTextboxValidationType.INTEGER;
        // The autosave interval accepts 0 through 999.
        this.autosaveIntervalTextbox.MinimumValueDelegate = delegate( ZenmevelTextbox a ) { return 0; };
        this.autosaveIntervalTextbox.MaximumValueDelegate = delegate (ZenmevelTextbox a) { return 999; };
        this.EndRow();
        this.AddControlToCurrentTab(this.dontOverwriteAutosavesToggle = this.AddToggle(360, 20, Language.Current.GetValue("chkKeepAutosaves")));
        this.AddControlToCurrentTab(this.automaticallyCheckForUpdatesOnGameStartToggle = this.AddToggle(360, 20, Language.Current.GetValue("chkAutomaticallyCheckForUpdates")));
        // The submit toggle is created only when SteamworksController.IsRunning; otherwise its
        // field stays null, which is why SubclassPreShow and Save test the same flag before
        // touching it.
        if (SteamworksController.IsRunning)
        {
            this.AddControlToCurrentTab(this.chkSubmitHighScoresToSteam = this.AddToggle(360, 20, Language.Current.GetValue("chkSubmitHighScoresToSteam")));
            this.chkSubmitHighScoresToSteam.SetMouseoverDelegate(
                delegate
                {
                    ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("chkSubmitHighScoresToSteam_Tooltip"), TooltipLinePriorityType.DropdownItem);
                }
                );
        }

        // Empty labels such as the next one serve as spacers between layout columns. They are
        // registered with the tab so they are hidden along with it.
        this.EndLayoutColumnAndStartAnother();
        this.AddControlToCurrentTab(this.AddLabel(30, 20, string.Empty));
        this.EndLayoutColumnAndStartAnother();

        this.AddControlToCurrentTab(this.AddLabel(300, 20, Language.Current.GetValue("TBSStyle")));
        this.AddControlToCurrentTab(this.useTBSFriendlyPauseToggle = this.AddToggle(360, 20, Language.Current.GetValue("TBSPause")));
        this.AddControlToCurrentTab(this.playMusicAndDontDimScreenWhilePausedToggle = this.AddToggle(360, 20, Language.Current.GetValue("MusicDimPause")));

        this.AddControlToCurrentTab(this.AddLabel(20, 30, string.Empty));
        this.AddControlToCurrentTab(this.AddLabel(400, 20, Language.Current.GetValue("NetworkPerformanceSettings")));
        this.BeginRow();
        this.AddControlToCurrentTab(this.AddLabel(180, 26, Language.Current.GetValue("NetworkSyncSize")));
        // The dropdown lists every entry of NetworkSyncSizeData.List and shows each entry's Name.
        // It has no change callback; Save reads its selected entry's Type.
        this.AddControlToCurrentTab(this.networkSyncSizeSelect = this.AddSingleSelect(300, 26, NetworkSyncSizeData.List, null, (item, isForExpandedList) => item.Name));
        this.EndRow();
        this.AddControlToCurrentTab(this.skipBatchNetworkSendingToggle = this.AddToggle(300, 20, Language.Current.GetValue("SkipBatchNetworkSending")));

        this.EndLayoutHorizontalSectionAndStartAnother();

        this.AddControlToCurrentTab(this.AddLabel(20, 30, string.Empty));
        // Help text and link buttons for networking. These are also registered to the Game tab, so
        // they only show there.
        this.AddControlToCurrentTab(this.AddLabel(300, 20, Language.Current.GetValue("grpNetworkHelp"), FontType.TinyBold));
        this.AddControlToCurrentTab(this.AddAutosizedMultiLineLabel(Language.Current.GetValue("lblNetworkingDetailedHelp"), FontType.TinyBold, 900));
        this.BeginRow();
        // Each link button plays the interface tab-change sound and then hands a web address to
        // Process.Start, which opens it with the system's default handler.
        this.AddControlToCurrentTab(this.AddButton(200, 20, Language.Current.GetValue("lnkPortForward"), delegate
        {
            Game.Instance.PlaySound( "TabChange", SoundType.Interface );
            Process.Start( "http://portforward.com/help/portforwarding.htm" );
        } ));
        this.AddControlToCurrentTab(this.AddButton(200, 20, Language.Current.GetValue("lnkWhatIsMyIP"), delegate
        {
            Game.Instance.PlaySound("TabChange", SoundType.Interface);
            Process.Start( "http://whatismyipaddress.com/" );
        } ));
        this.AddControlToCurrentTab(this.AddButton(250, 20, Language.Current.GetValue("lnkAIWarTechSupport"), delegate
        {
            Game.Instance.PlaySound("TabChange", SoundType.Interface);
            Process.Start( "http://gamestudio.example/forums/index.php/board,3.0.html" );
        } ));
        this.AddControlToCurrentTab(this.AddButton(200, 20, Language.Current.GetValue("lnkAIWarIRC"), delegate
        {
            Game.Instance.PlaySound("TabChange", SoundType.Interface);
            Process.Start( "http://gamestudio.example/irc/aiwar_irc.php" );
        } ));
        
        this.EndRow();

        // Interface

        this.StartAddingControlsToTab( SettingsWindowTab.Interface );

        this.AddControlToCurrentTab(this.AddLabel(360, 20, Language.Current.GetValue("ZoomPanSettings")));
        this.AddControlToCurrentTab(this.defaultPanSpeedIsFastToggle = this.AddToggle(360, 20, Language.Current.GetValue("DefPanSpeed")));
        this.AddControlToCurrentTab(this.defaultZoomSpeedIsFastToggle = this.AddToggle(360, 20, Language.Current.GetValue("DefZoomSpeed")));
        this.AddControlToCurrentTab(this.mousePansViewWhenAtScreenEdgeToggle = this.AddToggle(360, 20, Language.Current.GetValue("MousePan")));
        this.AddControlToCurrentTab(this.restoreZoomWhenActivatingControlGroupToggle = this.AddToggle(360, 20, Language.Current.GetValue("RestoreZoom")));
        this.AddControlToCurrentTab(this.zoomInHotkeysCenterOnCursorToggle = this.AddToggle(360, 20, Language.Current.GetValue("ZoomCenterOnCursor")));

        // Shared label width, so the slider rows on the Interface tab line up.
        int column = 200;
        this.BeginRow();
        this.AddControlToCurrentTab(this.AddLabel(column, 20, Language.Current.GetValue("ZoomIncrements")));
        // The slider's allowed values come from Configuration.ValidZoomIncrements; the button next
        // to it sets it back to the fixed value 20. Each slider below follows the same pattern
        // with its own list and default.
        this.AddControlToCurrentTab(this.zoomIncrementsSlider = this.AddHorizontalSlider( 120, 20, 0, Configuration.ValidZoomIncrements ));
        this.AddControlToCurrentTab(this.AddButton( 120, 26, Language.Current.GetValue("SetToDef"), delegate { this.zoomIncrementsSlider.SetSelectedItem( 20 ); } ));
        this.EndRow();
        this.BeginRow();
        this.AddControlToCurrentTab(this.AddLabel(column, 20, Language.Current.GetValue("MouseWheelZoomSpeed")));
        this.AddControlToCurrentTab(this.zoomMouseWheelSpeedSlider = this.AddHorizontalSlider( 120, 20, 0, Configuration.ValidZoomSpeeds ));
        this.AddControlToCurrentTab(this.AddButton( 120, 26, Language.Current.GetValue("SetToDef"), delegate { this.zoomMouseWheelSpeedSlider.SetSelectedItem( 10 ); } ));
        this.EndRow();
        this.BeginRow();
        this.AddControlToCurrentTab(this.AddLabel(column, 20, Language.Current.GetValue("KeyboardZoomSpeed")));
        this.AddControlToCurrentTab(this.zoomKeyboardSpeedSlider = this.AddHorizontalSlider( 120, 20, 0, Configuration.ValidZoomSpeeds ));
        this.AddControlToCurrentTab(this.AddButton( 120, 26, Language.Current.GetValue("SetToDef"), delegate { this.zoomKeyboardSpeedSlider.SetSelectedItem( 10 ); } ));
        this.EndRow();
        this.BeginRow();
        this.AddControlToCurrentTab(this.AddLabel(column, 20, Language.Current.GetValue("PanSpeed")));
        this.AddControlToCurrentTab(this.panSpeedSlider = this.AddHorizontalSlider( 120, 20, 0, Configuration.ValidPanSpeeds ));
        this.AddControlToCurrentTab(this.AddButton( 120, 26, Language.Current.GetValue("SetToDef"), delegate { this.panSpeedSlider.SetSelectedItem( 4 ); } ));
        this.EndRow();
        this.BeginRow();
        this.AddControlToCurrentTab(this.AddLabel(column, 20, Language.Current.GetValue("ShowIconsAt")));
        this.AddControlToCurrentTab(this.farZoomThresholdSlider = this.AddHorizontalSlider( 120, 20, 0, Configuration.ValidFarZoomThresholds ));
        this.AddControlToCurrentTab(this.AddButton( 120, 26, Language.Current.GetValue("SetToDef"), delegate { this.farZoomThresholdSlider.SetSelectedItem( 21 ); } ));
        this.EndRow();
        this.BeginRow();
        this.AddControlToCurrentTab(this.AddLabel(column, 20, Language.Current.GetValue("IconGroupingDistance")));
        // The item formatter labels two entries: 0 shows as "0 " followed by the None text, 12 as
        // "12 " followed by the Recommended text, and any other value as its bare number.
        this.AddControlToCurrentTab(this.iconGroupingDistanceSelect = this.AddSingleSelect(180, 26, Configuration.ValidIconGroupingDistances,null, (item, isForExpandedList) =>
            item == 0 ? item + " " + Language.Current.GetValue("IconGroupingDistanceNone") : item == 12 ? item + " " + Language.Current.GetValue("IconGroupingDistanceRecommended") : item.ToString()
        ));
        this.EndRow();

        this.AddControlToCurrentTab(this.AddLabel(20, 20, string.Empty));

        this.AddControlToCurrentTab(this.AddLabel(300, 20, Language.Current.GetValue("WindowSettings")));
        this.BeginRow();
        // The window size boxes only accept integers here; their range is checked in Save (800 to
        // 6000 wide, 600 to 6000 high).
        this.AddControlToCurrentTab(this.useGameWindowSizeToggle = this.AddToggle( 170, 20, Language.Current.GetValue("SizeWindow")));
        this.AddControlToCurrentTab(this.gameWindowWidthTextbox = this.AddTextbox( 80, 26, string.Empty ));
        this.gameWindowWidthTextbox.ValidationType = ZenmevelTextboxValidationType.INTEGER;
        this.AddControlToCurrentTab(this.AddLabel( 20, 20, "x" ));
        this.AddControlToCurrentTab(this.gameWindowHeightTextbox = this.AddTextbox( 80, 26, string.Empty ));
        this.gameWindowHeightTextbox.ValidationType = ZenmevelTextboxValidationType.INTEGER;
        this.EndRow();

        this.AddControlToCurrentTab(this.AddLabel(20, 20, string.Empty));

        this.AddControlToCurrentTab(this.AddLabel(300, 20, Language.Current.GetValue("ShipDisplay")));
        this.AddControlToCurrentTab(this.showShipRechargeBarsToggle = this.AddToggle(300, 20, Language.Current.GetValue("ShowRechargeBars")));
        this.AddControlToCurrentTab(this.hideShipBarsInFarZoomToggle = this.AddToggle(300, 20, Language.Current.GetValue("HideBarsInFarZoom")));
        this.AddControlToCurrentTab(this.omitNumeralFromMarkIShipIconsToggle = this.AddToggle(300, 20, Language.Current.GetValue("OmitMarkINums")));

        // The column break moves the remaining Interface controls into a second column, after a
        // 30-wide spacer.
        this.EndLayoutColumnAndStartAnother();
        this.AddControlToCurrentTab(this.AddLabel( 30, 20, string.Empty ));
        this.EndLayoutColumnAndStartAnother();

        this.AddControlToCurrentTab(this.AddLabel(300, 20, Language.Current.GetValue("MiscInterface")));
        this.AddControlToCurrentTab(this.showInGameScoreByDefaultToggle = this.AddToggle(300, 20, Language.Current.GetValue("DefScore")));
        this.AddControlToCurrentTab(this.alwaysShowPlanetNamesInGalaxyMapToggle = this.AddToggle(300, 20, Language.Current.GetValue("AlwaysPlanetNames")));
        this.AddControlToCurrentTab(this.alwaysDisplayWormholeNamesInFrontOfShipsToggle = this.AddToggle(400, 20, Language.Current.GetValue("AlwaysWormholeNames")));
        this.AddControlToCurrentTab(this.showStrengthInsteadOfShipCountsInResourceBarToggle = this.AddToggle(400, 20, Language.Current.GetValue("ShowFirepowerInsteadOfShipCountsInResourceBar")));
        this.AddControlToCurrentTab(this.showIntelSummaryByCursorToggle = this.AddToggle(300, 20, Language.Current.GetValue("IntelByCursor")));
        this.AddControlToCurrentTab(this.showMinimapBoxOnTopOfShipBlipsToggle = this.AddToggle(300, 20, Language.Current.GetValue("MinimapBoxAboveBlips")));
        this.AddControlToCurrentTab(this.disableHoldShiftToMultiPlaceToggle = this.AddToggle(300, 20, Language.Current.GetValue("disableHoldShiftToMultiPlaceToggle")));
        // Tooltips are supplied through mouseover delegates, which add a line to the next tooltip
        // while the pointer is over the control.
        disableHoldShiftToMultiPlaceToggle.SetMouseoverDelegate(() => { ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("disableHoldShiftToMultiPlaceToggle_Tooltip")); });
        this.AddControlToCurrentTab(this.treatLeftAndRightModifiersAsSeparateKeysToggle = this.AddToggle(300, 20, Language.Current.GetValue("treatLeftAndRightModifiersAsSeparateKeysToggle")));
        treatLeftAndRightModifiersAsSeparateKeysToggle.SetMouseoverDelegate(() => { ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("treatLeftAndRightModifiersAsSeparateKeysToggle_Tooltip")); });
        this.AddControlToCurrentTab(this.disableGravWellDisplayToggle = this.AddToggle(300, 20, Language.Current.GetValue("disableGravWellDisplayToggle")));
        disableGravWellDisplayToggle.SetMouseoverDelegate(() => { ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("disableGravWellDisplayToggle_Tooltip")); });
        this.AddControlToCurrentTab(this.disablePauseOnLostFocusToggle = this.AddToggle(300, 20, Language.Current.GetValue("disablePauseOnLostFocusToggle")));
        disablePauseOnLostFocusToggle.SetMouseoverDelegate(() => { ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("disablePauseOnLostFocusToggle_Tooltip")); });
        this.AddControlToCurrentTab(this.showFPSInChatLogToggle = this.AddToggle(360, 20, Language.Current.GetValue("Settings_ShowFPSInChatLog")));
        showFPSInChatLogToggle.SetMouseoverDelegate(() => { ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("Settings_ShowFPSInChatLog_Tooltip")); });

        this.AddControlToCurrentTab(this.AddLabel(30, 15, string.Empty));
        this.AddControlToCurrentTab(this.AddLabel(300, 26, Language.Current.GetValue("Settings_FullscreenResolution")));
        // Created with no items: the resolution list is filled in SubclassPreShow, and only on
        // platforms that support in-game resolution changes. Choosing an entry just records it in
        // currentlySelectedFullscreenResolutionData.
        this.AddControlToCurrentTab(this.fullscreenResolutionDropdown = this.AddSingleSelect(360, 26, null, delegate(ScreenResolutionData NewSelection, ScreenResolutionData OldSelection)
        {
            currentlySelectedFullscreenResolutionData = NewSelection;
        }, (item, isForExpandedList) => item.Name));
        this.AddControlToCurrentTab(this.isFullscreenToggle = this.AddToggle(360, 20, Language.Current.GetValue("Settings_chkIsFullscreen")));
        isFullscreenToggle.SetMouseoverDelegate(() => { ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("Settings_chkIsFullscreen_ToolTip")); });
        this.AddControlToCurrentTab(this.AddLabel(300, 26, Language.Current.GetValue("Settings_FullscreenRefresh")));
        // The refresh slider offers every whole number from 0 to 299, each value equal to its
        // index.
        int[] refreshValues = new int[300];
        for (int i = 0; i < refreshValues.Length; i++)
        {
            refreshValues[i] = i;
        }
        this.AddControlToCurrentTab(fullscreenRefreshSlider = this.AddHorizontalSlider( 300, 20, 50, refreshValues ));
        fullscreenRefreshSlider.SetMouseoverDelegate(() => { ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("Settings_FullscreenRefresh_Tooltip")); });

        this.AddControlToCurrentTab(this.AddLabel( 20, 100, string.Empty ));

        // Graphics

        this.StartAddingControlsToTab( SettingsWindowTab.Graphics );

        // The Graphics tab starts a full-width row, then breaks into a horizontal section of two
        // columns for backgrounds and effects.
        this.AddControlToCurrentTab(this.sortShipTexturesToggle = this.AddToggle(900, 20, Language.Current.GetValue("SortTextures")));
        this.AddControlToCurrentTab(this.AddLabel(20, 30, string.Empty));
        this.EndLayoutHorizontalSectionAndStartAnother();
        this.AddControlToCurrentTab(this.AddLabel(300, 20, Language.Current.GetValue("Backgrounds")));
        this.AddControlToCurrentTab(this.DisableNewTitleScreenToggle = this.AddToggle(300, 20, Language.Current.GetValue("DisableNewTitleScreen")));
        this.AddControlToCurrentTab(this.disableStarBackgroundsToggle = this.AddToggle(300, 20, Language.Current.GetValue("DisableStarBGs")));
        this.AddControlToCurrentTab(this.disableNebulaBackgroundsToggle = this.AddToggle(300, 20, Language.Current.GetValue("DisableNebulaBGs")));
        this.AddControlToCurrentTab(this.disablePlanetDisplayToggle = this.AddToggle(300, 20, Language.Current.GetValue("DisablePlanetDisplay")));
        this.AddControlToCurrentTab(this.disableJunkAndRockDisplayToggle = this.AddToggle(300, 20, Language.Current.GetValue("DisableJunkRock")));
        this.AddControlToCurrentTab(this.AddLabel(30, 8, string.Empty));
        this.BeginRow();
        this.AddControlToCurrentTab(this.AddLabel(120, 20, Language.Current.GetValue("nebulaAlphaSlider")));
        // 101 entries so both ends are included: the slider covers 0 through 100 in steps of 1.
        int[] nebulaAlphaValues = new int[101];
        for (int i = 0; i <= 100; i++)
        {
            nebulaAlphaValues[i] = i;
        }
        this.AddControlToCurrentTab(nebulaAlphaSlider = this.AddHorizontalSlider( 120, 20, 0, nebulaAlphaValues ));
        nebulaAlphaSlider.SetMouseoverDelegate(() => { ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("nebulaAlphaSlider_Tooltip")); });
        this.EndRow();
        this.EndLayoutColumnAndStartAnother();
        this.AddControlToCurrentTab(this.AddLabel(30, 20, string.Empty));
        this.EndLayoutColumnAndStartAnother();
        this.AddControlToCurrentTab(this.AddLabel(300, 20, Language.Current.GetValue("SpecialFX")));
        this.AddControlToCurrentTab(this.hideShotsToggle = this.AddToggle(360, 20, Language.Current.GetValue("HideShots")));
        this.AddControlToCurrentTab(this.hideExplosionsToggle = this.AddToggle(360, 20, Language.Current.GetValue("HideExplosions")));
        this.AddControlToCurrentTab(this.disableDamagedShipSmokeToggle = this.AddToggle(360, 20, Language.Current.GetValue("DisableDamagedShipSmoke")));
        this.AddControlToCurrentTab(this.disableMunitionsAndShieldBoostingLinesToggle = this.AddToggle(360, 20, Language.Current.GetValue("DisableBoostLines")));
        this.AddControlToCurrentTab(this.disableForcefieldRotationToggle = this.AddToggle(360, 20, Language.Current.GetValue("DisableForceFieldRotation")));
        this.AddControlToCurrentTab(this.reduceVisualStimulationToggle = this.AddToggle(360, 20, Language.Current.GetValue("ReduceVisualStimulationToggle")));
        reduceVisualStimulationToggle.SetMouseoverDelegate(() => { ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("ReduceVisualStimulationToggle_Tooltip")); });

        // Audio

        this.StartAddingControlsToTab( SettingsWindowTab.Audio );

        this.BeginRow();
        this.AddControlToCurrentTab(this.AddLabel(200, 20, Language.Current.GetValue("MusicVolume")));
        // Every volume slider calls TemporarilyChangeRealVolume on change, so the player hears a
        // new level at once without saving.
        this.AddControlToCurrentTab(this.musicVolumeSlider = this.AddHorizontalSlider(360, 20, 0, Configuration.ValidVolumes, delegate(int NewItem) { TemporarilyChangeRealVolume(); }));
        this.EndRow();
        this.BeginRow();
        this.AddControlToCurrentTab(this.AddLabel(200, 20, Language.Current.GetValue("MasterSoundVolume")));
        this.AddControlToCurrentTab(this.masterSoundVolumeSlider = this.AddHorizontalSlider(360, 20, 0, Configuration.ValidVolumes, delegate(int NewItem) { TemporarilyChangeRealVolume(); }));
        masterSoundVolumeSlider.SetMouseoverDelegate(() => { ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("MasterSoundVolume_Tooltip")); });
        this.EndRow();
        this.BeginRow();
        this.AddControlToCurrentTab(this.AddLabel(200, 20, Language.Current.GetValue("WeaponVolume")));
        this.AddControlToCurrentTab(this.weaponSoundVolumeSlider = this.AddHorizontalSlider(360, 20, 0, Configuration.ValidVolumes, delegate(int NewItem) { TemporarilyChangeRealVolume(); }));
        this.EndRow();
        this.BeginRow();
        this.AddControlToCurrentTab(this.AddLabel(200, 20, Language.Current.GetValue("ExplosionVolume")));
        this.AddControlToCurrentTab(this.explosionSoundVolumeSlider = this.AddHorizontalSlider(360, 20, 0, Configuration.ValidVolumes, delegate(int NewItem) { TemporarilyChangeRealVolume(); }));
        this.EndRow();
        this.BeginRow();
        this.AddControlToCurrentTab(this.AddLabel(200, 20, Language.Current.GetValue("VoiceVolume")));
        this.AddControlToCurrentTab(this.voiceSoundVolumeSlider = this.AddHorizontalSlider(360, 20, 0, Configuration.ValidVolumes, delegate(int NewItem) { TemporarilyChangeRealVolume(); }));
        this.EndRow();
        this.BeginRow();
        this.AddControlToCurrentTab(this.AddLabel(200, 20, Language.Current.GetValue("InterfaceVolume")));
        this.AddControlToCurrentTab(this.interfaceSoundVolumeSlider = this.AddHorizontalSlider(360, 20, 0, Configuration.ValidVolumes, delegate(int NewItem) { TemporarilyChangeRealVolume(); }));
        this.EndRow();
        this.BeginRow();
        this.AddControlToCurrentTab(this.AddLabel(200, 20, Language.Current.GetValue("ShipVolume")));
        this.AddControlToCurrentTab(this.shipSoundsVolumeSlider = this.AddHorizontalSlider(360, 20, 0, Configuration.ValidVolumes, delegate(int NewItem) { TemporarilyChangeRealVolume(); }));
        this.EndRow();
        this.BeginRow();
        this.AddControlToCurrentTab(this.AddLabel(200, 20, Language.Current.GetValue("AlertVolume")));
        this.AddControlToCurrentTab(this.alertsSoundVolumeSlider = this.AddHorizontalSlider(360, 20, 0, Configuration.ValidVolumes, delegate(int NewItem) { TemporarilyChangeRealVolume(); }));

        this.EndRow();
        this.BeginRow();
        // Sets all eight sliders to fixed levels (music 90, master 75, weapon 70, explosion 80,
        // voice 98, interface 95, ship 70, alerts 80). The explicit preview call that follows
        // makes sure the live settings match after the last slider has been set.
        this.AddControlToCurrentTab(this.AddButton(200, 26, Language.Current.GetValue("SetDefaultLevels"), delegate
        {
            this.musicVolumeSlider.SetSelectedItem( 90);
            this.masterSoundVolumeSlider.SetSelectedItem( 75);
            this.weaponSoundVolumeSlider.SetSelectedItem( 70);
            this.explosionSoundVolumeSlider.SetSelectedItem( 80);
            this.voiceSoundVolumeSlider.SetSelectedItem( 98);
            this.interfaceSoundVolumeSlider.SetSelectedItem( 95);
            this.shipSoundsVolumeSlider.SetSelectedItem( 70);
            this.alertsSoundVolumeSlider.SetSelectedItem( 80);
            TemporarilyChangeRealVolume();
        }));

        // The disable toggles take effect only on Save; the previous DisableMusic value decides
        // whether Save flags that music was just enabled.
        this.AddControlToCurrentTab(this.disableMusicToggle = this.AddToggle(175, 20, Language.Current.GetValue("DisableMusic")));
        this.AddControlToCurrentTab(this.disableSoundToggle = this.AddToggle(175, 20, Language.Current.GetValue("DisableSound")));
        
        this.EndRow();

        // Advanced

        this.StartAddingControlsToTab( SettingsWindowTab.Advanced );

        this.AddControlToCurrentTab(this.disableDangerousEventAutoPauseToggle = this.AddToggle(360, 20, Language.Current.GetValue("disableDangerousEventAutoPauseToggle")));
        disableDangerousEventAutoPauseToggle.SetMouseoverDelegate(() => { ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("disableDangerousEventAutoPauseToggle_Tooltip")); });
        this.AddControlToCurrentTab(this.enabledAdvancedLoggingToggle = this.AddToggle(360, 20, Language.Current.GetValue("enabledAdvancedLoggingToggle")));
        enabledAdvancedLoggingToggle.SetMouseoverDelegate(() => { ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("enabledAdvancedLoggingToggle_Tooltip")); });
        this.AddControlToCurrentTab(this.enabledReinforcementLoggingToggle = this.AddToggle(360, 20, Language.Current.GetValue("enabledReinforcementLoggingToggle")));
        enabledReinforcementLoggingToggle.SetMouseoverDelegate(() => { ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("enabledReinforcementLoggingToggle_Tooltip")); });
        this.AddControlToCurrentTab(this.showBuildMenuForModularShipsInsteadOfShipDesignButtonToggle = this.AddToggle(360, 20, Language.Current.GetValue("showBuildMenuForModularShipsInsteadOfShipDesignButtonToggle")));
        showBuildMenuForModularShipsInsteadOfShipDesignButtonToggle.SetMouseoverDelegate(() => { ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("showBuildMenuForModularShipsInsteadOfShipDesignButtonToggle_Tooltip")); });
        this.AddControlToCurrentTab(this.dontCompressSavegamesToggle = this.AddToggle(360, 20, Language.Current.GetValue("dontCompressSavegamesToggle")));
        dontCompressSavegamesToggle.SetMouseoverDelegate(() => { ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("dontCompressSavegamesToggle_Tooltip")); });
        this.AddControlToCurrentTab(this.AddLabel(30, 8, string.Empty));

        // Closes the tab area. Everything added after this point is not registered with any tab,
        // so it stays visible whichever tab is open.
        this.EndUnionedArea();

        this.AddLabel(20, 10, string.Empty);

        this.BeginRow();
        this.AddLabel(394, 20, Language.Current.GetValue("GameDataDir"));
        // Read-only display of the data directory; it is refreshed in SubclassPreShow and ignored
        // by Save.
        this.gameDataDirectoryTextbox = this.AddTextbox(500, 26, string.Empty);
        this.gameDataDirectoryTextbox.IsEnabled = false;
        this.EndRow();

        this.BeginRow();

        // Leaves without saving and opens the input bindings window in its place. The volume
        // preview is undone first, so the live sound levels match the stored settings again.
        this.AddButton( 150, 26, Language.Current.GetValue("ViewControls"), delegate
                {
                    Game.Instance.PlaySound( "TabChange", SoundType.Interface );
                    this.RevertToStartingVolume();
                    this.ShouldBeDrawnNextGUIFrame = false;
                    InputBindingsMenu.Instance.ShouldBeDrawnNextGUIFrame = true;
                }
                    );

        this.AddLabel( 100, 20, string.Empty );

        // The import button exists only in the Windows player and editor. On other platforms a
        // blank label of the same 150 width keeps the buttons after it in the same place.
        if( Application.platform == RuntimePlatform.WindowsPlayer ||
            Application.platform == RuntimePlatform.WindowsEditor )
        {
            this.AddButton( 150, 26, Language.Current.GetValue("ImportSettings"), delegate
                {
                    // The importer runs only after the player confirms in the popup; declining
                    // does nothing.
                    ConfirmPopup.Instance.Show( Language.Current.GetValue("ConfirmOpenSettingsImporter"), delegate
                        {
                            Game.Instance.RunExternalImporter( false );
                        }, null );
                }
            );
        }
        else
        {
            this.AddLabel( 150, 20, string.Empty );
        }

        this.AddLabel( 190, 20, string.Empty );
        // Discards all edits. Only the volumes need an explicit revert, because they are the only
        // values previewed in the live settings; everything else reaches the settings only through
        // Save.
        this.AddButton( 150, 26, Language.Current.GetValue("Cancel"), delegate
                {
                    Game.Instance.PlaySound( "TabChange", SoundType.Interface );
                    this.RevertToStartingVolume();
                    this.ShouldBeDrawnNextGUIFrame = false;
                }
                    );
        // Validates the window size, then copies every control into the shared settings, restarts
        // networking if the port or MTU changed, saves to disk, applies the resolution and takes a
        // new volume snapshot before closing.
        this.AddButton( 150, 26, Language.Current.GetValue("Save"), delegate
                {
                    Game.Instance.PlaySound( "TabChange", SoundType.Interface );

                    GameSettings settings = Game.Instance.GameSettings;

                    // These integer textboxes give "0" for empty text, and set no minimum or
                    // maximum delegate, so their range is checked here.
                    int windowWidth = Convert.ToInt32(this.gameWindowWidthTextbox.GetText());
                    int windowHeight = Convert.ToInt32(this.gameWindowHeightTextbox.GetText());

                    // A failed check returns before anything is written, so the window stays open
                    // and nothing is saved. For example, width 1024 and height 500 passes this
                    // check and then fails the height check.
                    if (windowWidth > 6000 || windowWidth < 800)
                    {
                        Game.Instance.ShowPopup(Language.Current.GetValue("InvalidSettings"), Language.Current.GetValue("InvalidWindowWidth"));
                        return;
                    }
                    if (windowHeight > 6000 || windowHeight < 600)
                    {
                        Game.Instance.ShowPopup(Language.Current.GetValue("InvalidSettings"), Language.Current.GetValue("InvalidWindowHeight"));
                        return;
                    }

                    if (!this.disableMusicToggle.GetIsOn() && settings.DisableMusic)
                    {
                        Game.Instance.WasMusicJustEnabled = true;
                    }

                    // Computed before the new values are stored, since afterwards both sides would
                    // be equal. For example, changing the port from 27000 to 27001 makes this true
                    // even if the MTU is unchanged.
                    bool networkingShutdownNeeded = Convert.ToInt32(this.networkPortTextbox.GetText()) != settings.NetworkPort;
                    networkingShutdownNeeded |= Convert.ToInt32(this.maximumTransmissionUnitTextbox.GetText()) != settings.MaximumTransmissionUnit;

                    settings.NetworkPort = Convert.ToInt32(this.networkPortTextbox.GetText());
                    settings.MaximumTransmissionUnit = Convert.ToInt32(this.maximumTransmissionUnitTextbox.GetText());
                    settings.AutosaveInterval = Convert.ToInt32(this.autosaveIntervalTextbox.GetText());
                    settings.KeepAutosaves = this.dontOverwriteAutosavesToggle.GetIsOn();
                    settings.AutomaticallyCheckForUpdates = this.automaticallyCheckForUpdatesOnGameStartToggle.GetIsOn();
                    // Guarded by the same flag that decided whether the toggle was created;
                    // otherwise the stored value is kept as it was.
                    if (SteamworksController.IsRunning)
                    {
                        settings.SubmitHighScoresToSteam = this.chkSubmitHighScoresToSteam.GetIsOn();
                    }
                    settings.UseTBSFriendlyPause = this.useTBSFriendlyPauseToggle.GetIsOn();
                    settings.KeepPlayingMusicWhilePaused = this.playMusicAndDontDimScreenWhilePausedToggle.GetIsOn();
                    // The stored value is the entry's Type rather than the entry; SubclassPreShow
                    // maps it back through NetworkSyncSizeData.Dictionary.
                    settings.NetworkSyncSize = this.networkSyncSizeSelect.GetSelectedItem().Type;
                    settings.SkipBatchNetworkSending = this.skipBatchNetworkSendingToggle.GetIsOn();
                    settings.ReversePanSpeed = this.defaultPanSpeedIsFastToggle.GetIsOn();
                    settings.ReverseZoomSpeed = this.defaultZoomSpeedIsFastToggle.GetIsOn();
                    settings.AllowEdgePanning = this.mousePansViewWhenAtScreenEdgeToggle.GetIsOn();
                    settings.RestoreZoomWhenActivatingControlGroup = this.restoreZoomWhenActivatingControlGroupToggle.GetIsOn();
                    settings.ZoomInHotkeysCenterOnCursor = this.zoomInHotkeysCenterOnCursorToggle.GetIsOn();
                    settings.ZoomIncrements = this.zoomIncrementsSlider.GetSelectedItem();
                    settings.MouseWheelZoomSpeed = this.zoomMouseWheelSpeedSlider.GetSelectedItem();
                    settings.KeyboardZoomSpeed = this.zoomKeyboardSpeedSlider.GetSelectedItem();
                    settings.PanLevel = this.panSpeedSlider.GetSelectedItem();
                    settings.ShowIconsAt = this.farZoomThresholdSlider.GetSelectedItem();
                    settings.IconGroupingDistance = this.iconGroupingDistanceSelect.GetSelectedItem();
                    settings.SizeWindow = this.useGameWindowSizeToggle.GetIsOn();
                    settings.WindowWidth = Convert.ToInt32(this.gameWindowWidthTextbox.GetText());
                    settings.WindowHeight = Convert.ToInt32(this.gameWindowHeightTextbox.GetText());
                    
                    settings.ShowShipRechargeBars = this.showShipRechargeBarsToggle.GetIsOn();
                    settings.HideShipBarsInFarZoom = this.hideShipBarsInFarZoomToggle.GetIsOn();
                    settings.OmitMarkINumerals = this.omitNumeralFromMarkIShipIconsToggle.GetIsOn();
                    settings.ShowScoreByDefault = this.showInGameScoreByDefaultToggle.GetIsOn();
                    settings.AlwaysShowPlanetNames = this.alwaysShowPlanetNamesInGalaxyMapToggle.GetIsOn();
                    settings.AlwaysDisplayWormholeNamesTopmost = this.alwaysDisplayWormholeNamesInFrontOfShipsToggle.GetIsOn();
                    settings.ShowStrengthInsteadOfShipCountsInResourceBar = this.showStrengthInsteadOfShipCountsInResourceBarToggle.GetIsOn();
                    settings.ShowIntelSummaryByCursor = this.showIntelSummaryByCursorToggle.GetIsOn();
                    settings.ShowMinimapBoxOnTopOfShipBlips = this.showMinimapBoxOnTopOfShipBlipsToggle.GetIsOn();
                    settings.DisableHoldShiftToMultiPlace = this.disableHoldShiftToMultiPlaceToggle.GetIsOn();
                    settings.TreatLeftAndRightModifiersAsSeparateKeys = this.treatLeftAndRightModifiersAsSeparateKeysToggle.GetIsOn();
                    settings.DisableGravWellDisplay = this.disableGravWellDisplayToggle.GetIsOn();
                    settings.DisablePauseOnLostFocus = this.disablePauseOnLostFocusToggle.GetIsOn();
                    settings.ShowFPSInChatLog = this.showFPSInChatLogToggle.GetIsOn();
                    // Null means nothing was selected or matched, in which case the stored
                    // fullscreen width and height are kept.
                    if( this.currentlySelectedFullscreenResolutionData != null )
                    {
                        settings.FullscreenWidth = this.currentlySelectedFullscreenResolutionData.Width;
                        settings.FullscreenHeight = this.currentlySelectedFullscreenResolutionData.Height;
                    }
                    settings.FullscreenPreferredRefreshRate = this.fullscreenRefreshSlider.GetSelectedItem();
                    settings.IsFullscreen = this.isFullscreenToggle.GetIsOn();
                    
                    settings.SortShipTextures = this.sortShipTexturesToggle.GetIsOn();
                    settings.DisableNewTitleScreen = this.DisableNewTitleScreenToggle.GetIsOn();
                    settings.DisableStarfields = this.disableStarBackgroundsToggle.GetIsOn();
                    settings.DisableNebulae = this.disableNebulaBackgroundsToggle.GetIsOn();
                    settings.DisablePlanetDisplay = this.disablePlanetDisplayToggle.GetIsOn();
                    settings.DisableJunkRockDisplay = this.disableJunkAndRockDisplayToggle.GetIsOn();
                    settings.HideShots = this.hideShotsToggle.GetIsOn();
                    settings.HideExplosions = this.hideExplosionsToggle.GetIsOn();
                    settings.DisableDamagedShipSmoke = this.disableDamagedShipSmokeToggle.GetIsOn();
                    settings.DisableBoostLines = this.disableMunitionsAndShieldBoostingLinesToggle.GetIsOn();
                    settings.DisableForceFieldRotation = this.disableForcefieldRotationToggle.GetIsOn();
                    settings.ReduceVisualStimulation = this.reduceVisualStimulationToggle.GetIsOn();
                    settings.NebulaAlpha = this.nebulaAlphaSlider.GetSelectedItem();
                    settings.MusicVolume = this.musicVolumeSlider.GetSelectedItem();
                    settings.MasterSoundVolume = this.masterSoundVolumeSlider.GetSelectedItem();
                    settings.WeaponVolume = this.weaponSoundVolumeSlider.GetSelectedItem();
                    settings.ExplosionVolume = this.explosionSoundVolumeSlider.GetSelectedItem();
                    settings.VoiceVolume = this.voiceSoundVolumeSlider.GetSelectedItem();
                    settings.InterfaceVolume = this.interfaceSoundVolumeSlider.GetSelectedItem();
                    settings.ShipSoundsVolume = this.shipSoundsVolumeSlider.GetSelectedItem();
                    settings.AlertsVolume = this.alertsSoundVolumeSlider.GetSelectedItem();
                    settings.DisableMusic = this.disableMusicToggle.GetIsOn();
                    settings.DisableSound = this.disableSoundToggle.GetIsOn();
                    settings.DisableDangerousEventAutoPause = this.disableDangerousEventAutoPauseToggle.GetIsOn();
                    settings.EnableAdvancedLogging = this.enabledAdvancedLoggingToggle.GetIsOn();
                    settings.EnableReinforcementLogging = this.enabledReinforcementLoggingToggle.GetIsOn();
                    settings.ShowBuildMenuForModularShipsInsteadOfShipDesignButton = this.showBuildMenuForModularShipsInsteadOfShipDesignButtonToggle.GetIsOn();
                    // Inverted on purpose: the toggle means do not compress, while the setting
                    // records compression. SubclassPreShow inverts it again when loading.
                    settings.CompressSavegames = !this.dontCompressSavegamesToggle.GetIsOn();

                    // Both the client and the server are shut down so that neither keeps running
                    // on the old port or MTU.
                    if (networkingShutdownNeeded)
                    {
                        NetworkClientWrapper.Instance.ShutDown(true);
                        NetworkServerWrapper.Instance.ShutDown(true);
                    }

                    // Saving happens after every field is set, and SetScreenResolution then
                    // applies the window and fullscreen values stored above.
                    settings.SaveToDisk();
                    Game.SetScreenResolution();

                    // The snapshot is replaced by the saved volumes, so a later Cancel in the same
                    // session does not roll back to levels from before this save.
                    this.StartingMasterSoundVolume = settings.MasterSoundVolume;
                    this.StartingWeaponVolume = settings.WeaponVolume;
                    this.StartingExplosionVolume = settings.ExplosionVolume;
                    this.StartingVoiceVolume = settings.VoiceVolume;
                    this.StartingInterfaceVolume = settings.InterfaceVolume;
                    this.StartingShipSoundsVolume = settings.ShipSoundsVolume;
                    this.StartingAlertsVolume = settings.AlertsVolume;
                    this.StartingMusicVolume = settings.MusicVolume;

                    this.ShouldBeDrawnNextGUIFrame = false;
                }
                    );
        this.EndRow();

        // Runs last, once every control has been created and added.
        this.SetFromControls();
    }

    /// <summary>
    /// Runs before each showing. It loads every control from the stored settings, discarding any
    /// edits left over from a cancelled visit, then snapshots the volumes and opens the default
    /// tab.
    /// </summary>
    protected override void SubclassPreShow()
    {
        GameSettings settings = Game.Instance.GameSettings;

        // Refreshed each time so it reflects the current Configuration.CurrentDirectory.
        this.gameDataDirectoryTextbox.SetText(Configuration.CurrentDirectory);

        this.networkPortTextbox.SetText(settings.NetworkPort.ToString());
        this.maximumTransmissionUnitTextbox.SetText(settings.MaximumTransmissionUnit.ToString());
        this.autosaveIntervalTextbox.SetText(settings.AutosaveInterval.ToString());
        this.dontOverwriteAutosavesToggle.SetIsOn(settings.KeepAutosaves);
        this.automaticallyCheckForUpdatesOnGameStartToggle.SetIsOn(settings.AutomaticallyCheckForUpdates);
        // The toggle exists only while SteamworksController.IsRunning, matching the check in
        // SubclassInit.
        if (SteamworksController.IsRunning)
        {
            this.chkSubmitHighScoresToSteam.SetIsOn(settings.SubmitHighScoresToSteam);
        }
        this.useTBSFriendlyPauseToggle.SetIsOn(settings.UseTBSFriendlyPause);
        this.playMusicAndDontDimScreenWhilePausedToggle.SetIsOn(settings.KeepPlayingMusicWhilePaused);
        // Maps the stored type back to its list entry, so the dropdown selects an instance that is
        // in its own list.
        this.networkSyncSizeSelect.SetSelectedItem(NetworkSyncSizeData.Dictionary[settings.NetworkSyncSize]);
        this.skipBatchNetworkSendingToggle.SetIsOn(settings.SkipBatchNetworkSending);
        this.defaultPanSpeedIsFastToggle.SetIsOn(settings.ReversePanSpeed);
        this.defaultZoomSpeedIsFastToggle.SetIsOn(settings.ReverseZoomSpeed);
        this.mousePansViewWhenAtScreenEdgeToggle.SetIsOn(settings.AllowEdgePanning);
        this.restoreZoomWhenActivatingControlGroupToggle.SetIsOn(settings.RestoreZoomWhenActivatingControlGroup);
        this.zoomInHotkeysCenterOnCursorToggle.SetIsOn(settings.ZoomInHotkeysCenterOnCursor);
        this.zoomIncrementsSlider.SetSelectedItem(settings.ZoomIncrements);
        this.zoomMouseWheelSpeedSlider.SetSelectedItem(settings.MouseWheelZoomSpeed);
        this.zoomKeyboardSpeedSlider.SetSelectedItem(settings.KeyboardZoomSpeed);
        this.panSpeedSlider.SetSelectedItem(settings.PanLevel);
        this.farZoomThresholdSlider.SetSelectedItem(settings.ShowIconsAt);
        this.iconGroupingDistanceSelect.SetSelectedItem(settings.IconGroupingDistance);
        this.useGameWindowSizeToggle.SetIsOn(settings.SizeWindow);
        this.isFullscreenToggle.SetIsOn(settings.IsFullscreen);
        this.fullscreenRefreshSlider.SetSelectedItem(settings.FullscreenPreferredRefreshRate);
        this.gameWindowWidthTextbox.SetText(settings.WindowWidth.ToString());
        this.gameWindowHeightTextbox.SetText(settings.WindowHeight.ToString());
        this.showShipRechargeBarsToggle.SetIsOn(settings.ShowShipRechargeBars);
        this.hideShipBarsInFarZoomToggle.SetIsOn(settings.HideShipBarsInFarZoom);
        this.omitNumeralFromMarkIShipIconsToggle.SetIsOn(settings.OmitMarkINumerals);
        this.showInGameScoreByDefaultToggle.SetIsOn(settings.ShowScoreByDefault);
        this.alwaysShowPlanetNamesInGalaxyMapToggle.SetIsOn(settings.AlwaysShowPlanetNames);
        this.alwaysDisplayWormholeNamesInFrontOfShipsToggle.SetIsOn(settings.AlwaysDisplayWormholeNamesTopmost);
        this.showStrengthInsteadOfShipCountsInResourceBarToggle.SetIsOn(settings.ShowStrengthInsteadOfShipCountsInResourceBar);
        this.showIntelSummaryByCursorToggle.SetIsOn(settings.ShowIntelSummaryByCursor);
        this.showMinimapBoxOnTopOfShipBlipsToggle.SetIsOn(settings.ShowMinimapBoxOnTopOfShipBlips);
        this.disableHoldShiftToMultiPlaceToggle.SetIsOn(settings.DisableHoldShiftToMultiPlace);
        this.treatLeftAndRightModifiersAsSeparateKeysToggle.SetIsOn(settings.TreatLeftAndRightModifiersAsSeparateKeys);
        this.disableGravWellDisplayToggle.SetIsOn(settings.DisableGravWellDisplay);
        this.disablePauseOnLostFocusToggle.SetIsOn(settings.DisablePauseOnLostFocus);
        this.showFPSInChatLogToggle.SetIsOn(settings.ShowFPSInChatLog);
        // The fullscreen resolution list is filled only here, so on platforms without in-game
        // resolution changes nothing is selected in it, and Save leaves the stored size alone.
        if( Game.Instance.PlatformSupportsInGameResolutionChanges )
        {
            // Reset first, so a value chosen on an earlier visit does not survive into this one.
            // The search tries the stored fullscreen size first, then the current actual size. For
            // example, if the stored 1920 by 1080 is not in the list but the actual 1280 by 720
            // is, the latter is selected and Save would then store it.
            this.currentlySelectedFullscreenResolutionData = null;
            foreach( ScreenResolutionData currentData in ScreenResolutionData.List )
            {
                if( settings.FullscreenWidth == currentData.Width &&
                    settings.FullscreenHeight == currentData.Height )
                {
                    this.currentlySelectedFullscreenResolutionData = currentData;
                    break;
                }
            }
            // Fallback used only when the stored size has no entry in the list; if neither search
            // matches, the selection stays null and Save keeps the stored size.
            if( this.currentlySelectedFullscreenResolutionData == null )
            {
                foreach( ScreenResolutionData currentData in ScreenResolutionData.List )
                {
                    if( Game.Instance.ActualWidth == currentData.Width &&
                        Game.Instance.ActualHeight == currentData.Height )
                    {
                        this.currentlySelectedFullscreenResolutionData = currentData;
                        break;
                    }
                }
            }
            // The items are set before the selection, so the chosen entry is already in the
            // dropdown's list when it is selected.
            this.fullscreenResolutionDropdown.SetItems(ScreenResolutionData.List);
            this.fullscreenResolutionDropdown.SetSelectedItem(this.currentlySelectedFullscreenResolutionData);
        }

        this.sortShipTexturesToggle.SetIsOn(settings.SortShipTextures);
        this.DisableNewTitleScreenToggle.SetIsOn(settings.DisableNewTitleScreen);
        this.disableStarBackgroundsToggle.SetIsOn(settings.DisableStarfields);
        this.disableNebulaBackgroundsToggle.SetIsOn(settings.DisableNebulae);
        this.disablePlanetDisplayToggle.SetIsOn(settings.DisablePlanetDisplay);
        this.disableJunkAndRockDisplayToggle.SetIsOn(settings.DisableJunkRockDisplay);
        this.hideShotsToggle.SetIsOn(settings.HideShots);
        this.hideExplosionsToggle.SetIsOn(settings.HideExplosions);
        this.disableDamagedShipSmokeToggle.SetIsOn(settings.DisableDamagedShipSmoke);
        this.disableMunitionsAndShieldBoostingLinesToggle.SetIsOn(settings.DisableBoostLines);
        this.disableForcefieldRotationToggle.SetIsOn(settings.DisableForceFieldRotation);
        this.reduceVisualStimulationToggle.SetIsOn(settings.ReduceVisualStimulation);
        this.nebulaAlphaSlider.SetSelectedItem(settings.NebulaAlpha);
        this.musicVolumeSlider.SetSelectedItem(settings.MusicVolume);
        this.masterSoundVolumeSlider.SetSelectedItem(settings.MasterSoundVolume);
        this.weaponSoundVolumeSlider.SetSelectedItem(settings.WeaponVolume);
        this.explosionSoundVolumeSlider.SetSelectedItem(settings.ExplosionVolume);
        this.voiceSoundVolumeSlider.SetSelectedItem(settings.VoiceVolume);
        this.interfaceSoundVolumeSlider.SetSelectedItem(settings.InterfaceVolume);
        this.shipSoundsVolumeSlider.SetSelectedItem(settings.ShipSoundsVolume);
        this.alertsSoundVolumeSlider.SetSelectedItem(settings.AlertsVolume);
        this.disableMusicToggle.SetIsOn(settings.DisableMusic);
        this.disableSoundToggle.SetIsOn(settings.DisableSound);
        this.disableDangerousEventAutoPauseToggle.SetIsOn(settings.DisableDangerousEventAutoPause);
        this.enabledAdvancedLoggingToggle.SetIsOn(settings.EnableAdvancedLogging);
        this.enabledReinforcementLoggingToggle.SetIsOn(settings.EnableReinforcementLogging);
        this.showBuildMenuForModularShipsInsteadOfShipDesignButtonToggle.SetIsOn(settings.ShowBuildMenuForModularShipsInsteadOfShipDesignButton);
        // Loaded inverted, mirroring how Save stores CompressSavegames.
        this.dontCompressSavegamesToggle.SetIsOn(!settings.CompressSavegames);

        // Taken after the sliders have been loaded and before any preview, so the snapshot equals
        // the stored volumes.
        this.RememberStartingVolume();

        // Forced refresh: even if the last tab used was Game, this rehighlights its button and
        // hides the other tabs.
        this.SwitchToTab(DEFAULT_TAB, true);
    }

    /// <summary>
    /// Called before rendering. It recenters the window, then moves it down when it would overlap
    /// the resource window, or to near the top when both cannot fit.
    /// </summary>
    protected override bool SubclassPreRender()
    {
        this.CenterWindow();

        // The adjustment applies only while the resource window is drawn; otherwise the centered
        // position is kept.
        if (ResourceWindow.Instance.ShouldBeDrawnNextGUIFrame == true)
        {
            // The adjustment runs only if this window, the resource window and a 10 pixel gap fit
            // within the actual screen height. For example, 500 + 40 + 10 = 550 fits on a 720-high
            // screen.
            if ((this.Bounds.height + ResourceWindow.Instance.Bounds.height + 10) < Game.Instance.ActualHeight)
            {
                // The window is pushed down only when its top edge is above the resource window's
                // bottom edge. For example, with a resource bottom edge of 60 and a window top of
                // 50, the window moves to 75, a 15 pixel gap below it.
                if (this.Bounds.yMin < ResourceWindow.Instance.Bounds.yMax)
                {
                    this.SetY(((int)ResourceWindow.Instance.Bounds.yMax) + 15);
                }
            }
            else
            {
                // When both windows cannot fit, the window is pinned 15 pixels from the top
                // instead, and may overlap the resource window.
                this.SetY(15);
            }
        }

        // The base result is returned unchanged after positioning, so this window leaves the
        // decision on whether to render to the base class.
        return base.SubclassPreRender();
    }
}
