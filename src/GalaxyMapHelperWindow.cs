/*
 * Runs the small palette window that stays beside the game buttons while the galaxy view is open.
 * It has two tabs: a Display/Filter tab with two menu buttons and two custom-type dropdowns, and a
 * Find tab that holds a single label. SubclassInit builds the controls once inside a unioned area
 * and files each one under its tab in tabSpecificControls. SwitchToTab hides every filed control
 * and then shows the controls of one tab. Each frame, PerformPreGUILogic decides whether the
 * window is drawn and picks the tab from the input mode. SubclassPreRender then fills the
 * dropdowns on first use, places the window and refreshes the text.
 */
using System.Collections.Generic;

public class GalaxyMapHelperWindow : AbstractZenmevelWindow
{
    public enum GalaxyViewHelperWindowTab
    {
        DisplayAndFilter,
        Find,
        /// <summary>
        /// Length is not a real tab, and no control list is ever filed under it.
        /// </summary>
        Length
    }
    const GalaxyViewHelperWindowTab DEFAULT_TAB = GalaxyViewHelperWindowTab.DisplayAndFilter;

    GalaxyViewHelperWindowTab currentTab = DEFAULT_TAB;
    /// <summary>
    /// Tells AddControlToCurrentTab which list to append to. Only SubclassInit changes it, through
    /// StartAddingControlsToTab.
    /// </summary>
    GalaxyViewHelperWindowTab tabCurrentlyAddingControlsTo = DEFAULT_TAB;

    /// <summary>
    /// Filled only during SubclassInit, which gives DisplayAndFilter and Find one list each. The
    /// lists are read afterwards to hide and show whole tabs at once.
    /// </summary>
    Dictionary<GalaxyViewHelperWindowTab, List<AbstractZenmevelControl>> tabSpecificControls = new Dictionary<GalaxyViewHelperWindowTab, List<AbstractZenmevelControl>>();

    ZenmevelButton galaxyDisplayButton;

    ZenmevelSingleSelectDropdown<ForegroundUnitType> customObjectTypeSelect;
    ZenmevelSingleSelectDropdown<ShipTypeData> customShipTypeSelect;

    ZenmevelButton galaxyFilterButton;

    ZenmevelLabel findLabel;

    /// <summary>
    /// The constructor is private, so the static Instance below is the only window. It sits in the
    /// bottom tier and cannot be dragged.
    /// </summary>
    private GalaxyMapHelperWindow()
        : base( WindowOrderTier.Bottom )
    {
        IsPaletteStyleWindow = true;
        AllowsDragging = false;
    }

    public static GalaxyMapHelperWindow Instance = new GalaxyMapHelperWindow();

    protected override void SubclassReinitializeForNewGame()
    {
    }

    /// <summary>
    /// IsForPreShow forces the hide/show pass even when the tab is unchanged. Everything is hidden
    /// first and any open dropdown or textbox is closed, so nothing from the old tab stays expanded
    /// over the new one.
    /// </summary>
    private void SwitchToTab(GalaxyViewHelperWindowTab NewTab, bool IsForPreShow)
    {
        if (currentTab != NewTab || IsForPreShow)
        {
            currentTab = NewTab;
            HideAllTabSpecificElements();
            ZenmevelGUIManager.Instance.CloseExpandedDropdownAndActiveTextbox();
            ShowElementsForTab(currentTab);
        }
    }

    /// <summary>
    /// Creating the list only when it is missing lets a second call for the same tab append to it
    /// instead of replacing it. Each tab also starts its own alternate content in the unioned area
    /// begun by SubclassInit.
    /// </summary>
    private void StartAddingControlsToTab(GalaxyViewHelperWindowTab Tab)
    {
        tabCurrentlyAddingControlsTo = Tab;

        if (!tabSpecificControls.ContainsKey(tabCurrentlyAddingControlsTo))
            tabSpecificControls.Add(tabCurrentlyAddingControlsTo, new List<AbstractZenmevelControl>());

        StartNewAlternateContentForUnionedArea();
    }

    /// <summary>
    /// Precondition: StartAddingControlsToTab must have run first. The dictionary is indexed
    /// directly, so a tab without a list would throw KeyNotFoundException.
    /// </summary>
    private void AddControlToCurrentTab(AbstractZenmevelControl Control)
    {
        tabSpecificControls[tabCurrentlyAddingControlsTo].Add(Control);
    }

    /// <summary>
    /// Hides the controls of every tab, not only the current one, so a switch never leaves stray
    /// controls visible.
    /// </summary>
    private void HideAllTabSpecificElements()
    {
        foreach (KeyValuePair<GalaxyViewHelperWindowTab, List<AbstractZenmevelControl>> pair in tabSpecificControls)
            foreach (AbstractZenmevelControl control in pair.Value)
                control.IsVisible = false;
    }

    /// <summary>
    /// The tab must have a list from SubclassInit. SubclassPreRender later overrides the visibility
    /// of the two dropdowns by display mode.
    /// </summary>
    private void ShowElementsForTab(GalaxyViewHelperWindowTab Tab)
    {
        List<AbstractZenmevelControl> controls = tabSpecificControls[Tab];

        foreach (AbstractZenmevelControl control in controls)
            control.IsVisible = true;
    }

    protected override void SubclassInit()
    {
        BeginUnionedArea();

        // DISPLAY/FILTER
        StartAddingControlsToTab(GalaxyViewHelperWindowTab.DisplayAndFilter);
        BeginRow();
        
        BeginVerticalGroupWithinRow();
        AddControlToCurrentTab(this.AddLabel(200, 20, Language.Current.GetValue("GalaxyMapHelperWindow_Displaying")));
        // The button text starts empty and SubclassPreRender sets it each frame. The menu opens at
        // the window origin plus the button's child offset: a window at (300, 700) with the button
        // at (0, 20) opens the menu at (300, 720).
        AddControlToCurrentTab( galaxyDisplayButton = this.AddButton( 200, 26, string.Empty, new ZenmevelButtonClickDelegate( delegate()
        {
            ZenmevelPoint menuPoint = ZenmevelPoint.Create( ( int ) Bounds.x + ( int ) galaxyDisplayButton.childBounds.x,
                ( int ) Bounds.y + ( int ) galaxyDisplayButton.childBounds.y );
            ContextMenuWindow.Instance.ShowGalaxyDisplayContextMenu( menuPoint );
        } ) ) );
        EndVerticalGroupWithinRow();

        // padding
        AddControlToCurrentTab(this.AddLabel(30, 20, string.Empty));
        
        BeginVerticalGroupWithinRow();
        AddControlToCurrentTab(this.AddLabel(200, 20, Language.Current.GetValue("GalaxyMapHelperWindow_Filter")));
        AddControlToCurrentTab( galaxyFilterButton = this.AddButton( 200, 26, string.Empty, new ZenmevelButtonClickDelegate( delegate()
        {
            ZenmevelPoint menuPoint = ZenmevelPoint.Create( ( int ) Bounds.x + ( int ) galaxyFilterButton.childBounds.x,
                ( int ) Bounds.y + ( int ) galaxyFilterButton.childBounds.y );
            ContextMenuWindow.Instance.ShowGalaxyFilterContextMenu( menuPoint );
        } ) ) );
        EndVerticalGroupWithinRow();
        EndRow();

        // The dropdown starts with no items; SubclassPreRender fills it. Picking an item writes
        // its type to Game.Instance.GalaxyDisplay_CustomObjectType. The same TypeName is shown in
        // both the collapsed view and the expanded list.
        AddControlToCurrentTab(customObjectTypeSelect = this.AddSingleSelect<ForegroundUnitType>( 350, 26, null, delegate( ForegroundUnitType Item,
            ForegroundUnitType OldItem )
        {
            Game.Instance.GalaxyDisplay_CustomObjectType = Item.Immutable.Type;
        }, delegate( ForegroundUnitType Item, bool IsForExpandedList )
        {
            return Item.Immutable.TypeName;
        } ) );
        customObjectTypeSelect.IncludeClearingButtonInDropdown = false;
        customObjectTypeSelect.AllowTextFiltering = true;
        customObjectTypeSelect.SetItemMouseoverDelegate( delegate( ForegroundUnitType Item )
        {
            // The local player's own entry for the type is shown when it exists; otherwise the
            // shared prototype is shown.
            Player player = Game.Instance.GetLocalPlayer( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor );
            if ( player.UnitTypes[ ( int ) Item.Immutable.Type ] != null )
                BuyTypeDetailWindow.Instance.Show( player.UnitTypes[ ( int ) Item.Immutable.Type ], true );
            else
                BuyTypeDetailWindow.Instance.Show( Item, true );
        } );

        AddControlToCurrentTab(customShipTypeSelect = this.AddSingleSelect<ShipTypeData>(350, 26, null, delegate (ShipTypeData Item,
            ShipTypeData OldItem)
        {
            Game.Instance.GalaxyDisplay_CustomShipType = Item.ShipType;
        }, delegate (ShipTypeData Item, bool IsForExpandedList)
        {
            return Item.Name;
        }));
        customShipTypeSelect.IncludeClearingButtonInDropdown = false;
        customShipTypeSelect.AllowTextFiltering = true;
        
        // Gives the ship-type dropdown the same bounds as the object-type dropdown.
        // SubclassPreRender makes at most one of the two visible, so they never overlap on screen.
        customShipTypeSelect.childBounds = customObjectTypeSelect.childBounds;

        // FIND
        StartAddingControlsToTab(GalaxyViewHelperWindowTab.Find);
        // The Find tab holds only this label, and its text is set each frame in SubclassPreRender.
        AddControlToCurrentTab(findLabel = this.AddLabel(400, 40, string.Empty));
        
        EndUnionedArea();

        SetFromControls();
    }

    public override void PerformPreGUILogic()
    {
        // The window is hidden with no game, in the lobby, while exporting the chart, at game
        // start, behind a HUD-suppressing window, or when the galaxy view is off.
        if ( Game.Instance == null || Game.Instance.InLobby || Game.Instance.IsExportingUnitRelativeChart || Game.Instance.RunStatus == RunStatus.GameStart ||
            ZenmevelGUIManager.Instance.GetHasOpenGameHUDSuppressingWindow() || !Game.Instance.ShowGalaxyView )
            ShouldBeDrawnNextGUIFrame = false;
        else
        {
            ShouldBeDrawnNextGUIFrame = true;
            // The tab follows the input mode: FindShips selects Find, and any other mode returns
            // to the default tab.
            if (Game.Instance.InputMode == InputMode.FindShips)
            {
                if (currentTab != GalaxyViewHelperWindowTab.Find)
                    SwitchToTab(GalaxyViewHelperWindowTab.Find, false);
            }
            else
            {
                if (currentTab != DEFAULT_TAB)
                    SwitchToTab(GalaxyViewHelperWindowTab.DisplayAndFilter, false);
            }
        }
    }

    protected override bool SubclassPreRender()
    {
        // The items are built lazily on the first render that finds the list empty. If no
        // prototype passes the filters, the build runs again next frame.
        if (customObjectTypeSelect.GetItems().Count <= 0)
        {
            List<ForegroundUnitType> items = new List<ForegroundUnitType>();

            foreach ( ForegroundObject cur in DatabaseContent.FgPrototypes )
            {
                if ( cur == null ) continue;
                ForegroundUnitType unitType = cur.UnitData;
                if ( unitType == null || unitType.Immutable == null ) continue;
                // Skips types excluded from reference comparison and types with an empty name.
                if ( unitType.Immutable.IsOmittedFromReferenceComparison || unitType.Immutable.TypeName == string.Empty ) continue;
                items.Add( unitType);
            }

            // Sorts by TypeName with string.CompareTo, which compares by culture. The null guard
            // treats a null pair as equal.
            items.Sort( delegate( ForegroundUnitType Left, ForegroundUnitType Right )
            {
                if ( Left == null || Right == null ) return 0;
                return Left.Immutable.TypeName.CompareTo( Right.Immutable.TypeName );
            } );

            customObjectTypeSelect.SetItems( items );
            // Preselects the prototype that matches the game's current custom object type.
            customObjectTypeSelect.SetSelectedItem(DatabaseContent.FgPrototypes[(int)Game.Instance.GalaxyDisplay_CustomObjectType].UnitData);
        }

            if (customShipTypeSelect.GetItems().Count <= 0)
            {
                List<ShipTypeData> items = new List<ShipTypeData>();

                // Takes each ShipType from Scout up to Length, not including Length. Values placed
                // before Scout in the enum are not offered.
                for (ShipType cur = ShipType.Scout; cur < ShipType.Length; cur++)
                {
                    ShipTypeData data = ShipTypeData.Dictionary[(int)cur];
                    items.Add(data);
                }

                items.Sort(delegate (ShipTypeData Left, ShipTypeData Right)
                {
                    if (Left == null || Right == null) return 0;
                    return Left.Name.CompareTo(Right.Name);
                });

                customShipTypeSelect.SetItems(items);
                customShipTypeSelect.SetSelectedItem(ShipTypeData.Dictionary[(int)Game.Instance.GalaxyDisplay_CustomShipType]);
            }
        

        // first, position relative to the button sets window
        AbstractZenmevelWindow relativeTo = GameButtonWindow.Instances[0];
        // Places the window 15 px to the right of the first game button window, with their bottoms
        // level. If that window ends at xMax 330 and yMax 700 and this one is 100 high, it goes to
        // (345, 600). GameButtonWindow.Initialize adds the Global window first.
        SetPosition(relativeTo.Bounds.xMax + 15, relativeTo.Bounds.yMax - Bounds.height);

        if (currentTab == GalaxyViewHelperWindowTab.DisplayAndFilter)
        {
            // Both button captions are localized by looking up the enum value's name.
            galaxyDisplayButton.SetText(Language.CurrentGalaxyDisplay.GetValue(Game.Instance.GalaxyDisplay.ToString()));
            galaxyFilterButton.SetText(Language.CurrentGalaxyDisplayFilter.GetValue(Game.Instance.GalaxyFilter.ToString()));

            // Overrides the tab-wide visibility. Only the dropdown that matches the display mode
            // is shown and enabled, and both are hidden in any other mode.
            customObjectTypeSelect.IsEnabled = customObjectTypeSelect.IsVisible = Game.Instance.GalaxyDisplay == GalaxyDisplayMode.Custom;
            customShipTypeSelect.IsEnabled = customShipTypeSelect.IsVisible = Game.Instance.GalaxyDisplay == GalaxyDisplayMode.CustomShipType;

        }

        if ( currentTab == GalaxyViewHelperWindowTab.Find )
        {
            // A unit type being searched wins unless it is an ore field. Otherwise a ship type is
            // shown if one is set and has data; otherwise the label is cleared.
            if ( Game.Instance.FindShipType != null && Game.Instance.FindShipType.Immutable.Type != ForegroundObjectType.Resource_OreField )
                findLabel.SetText( Language.Current.GetValue("GalaxyMapHelperWindow_Finding") + " " + Game.Instance.FindShipType.Immutable.ShortName );
            else if ( Game.Instance.FindShipShipType != ShipType.None && ShipTypeData.Dictionary[ ( int ) Game.Instance.FindShipShipType ] != null )
                findLabel.SetText( Language.Current.GetValue("GalaxyMapHelperWindow_Finding") + " " + ShipTypeData.Dictionary[ ( int ) Game.Instance.FindShipShipType ].Name );
            else
                findLabel.SetText( string.Empty );
        }

        SetFromControls();
        return true;
    }
}
