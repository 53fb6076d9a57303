/*
 * Shows unit type names in a paged grid of three columns, filtered by mark level, category, scope
 * and a case-insensitive name match. The filter controls only raise a data-dirty flag. On the next
 * SubclassPreRender, RefreshPossibleOpponentsData rebuilds the list and resets to the first page,
 * and RefreshPossibleOpponentsDisplay writes the cells. The paging buttons only raise a
 * display-dirty flag, so the existing list is redrawn without a rebuild. A page holds 54 entries,
 * 18 per column, filled column by column. The click and mouseover handlers map a grid cell back to
 * a list index with that same arithmetic.
 */
using Zenmevel.Universal;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A popup window that lists unit types by name, filtered by mark level, category, scope and name.
/// Hovering over an entry shows its details; clicking one picks it for the galaxy display and closes the window.
/// </summary>
public class UnitTypeSelectionWindow : AbstractZenmevelWindow
{
    /// <summary>
    /// One grid entry: the object type used to look up prototypes and player data, and the name
    /// shown and sorted on. Create copies both from the unit type's Immutable data.
    /// </summary>
    public struct ReferenceCombatMatchupLineItem
    {
        public ForegroundObjectType OpponentType;
        public String OpponentTypeShortName;

        public static ReferenceCombatMatchupLineItem Create( ForegroundUnitType OpponentUnitData )
        {
            ReferenceCombatMatchupLineItem ReferenceCombatMatchupLine;

            ReferenceCombatMatchupLine.OpponentType = OpponentUnitData.Immutable.Type;
            ReferenceCombatMatchupLine.OpponentTypeShortName = OpponentUnitData.Immutable.TypeName;

            ForegroundObject OpponentFgPrototype = DatabaseContent.FgPrototypes[ ( int )OpponentUnitData.Immutable.Type ];

            return ReferenceCombatMatchupLine;
        }
    }

    /// <summary>
    /// Rows per column. With three columns, one page holds 3 * 18 = 54 entries, the stride used in
    /// paging, drawing and both cell handlers.
    /// </summary>
    private const int MAX_ROWS_PER_PAGE = 18;

    /// <summary>
    /// Length is not a filter. It bounds the loop in SubclassInit that offers every value before it
    /// in the dropdown. Each option's label is the localization key "ReferenceMarkFilter_" plus the
    /// value's name.
    /// </summary>
    private enum ReferenceMarkFilter
    {
        NoFilter,
        MarkIShips,
        MarkIIShips,
        MarkIIIShips,
        MarkIVShips,
        MarkVShips,
        NoMarkShips,
        Length
    }

    /// <summary>
    /// Every scope except NoFilter is resolved by FillEligibleForegroundObjectTypes into a list of
    /// allowed object types. ShipsICanBuild is the default selection.
    /// </summary>
    private enum ReferenceScopeFilter
    {
        NoFilter,
        ShipsInMySelection,
        MyShipsOnThisPlanet,
        FriendlyShipsOnThisPlanet,
        HostileShipsOnThisPlanet,
        MyShipsInTheGalaxy,
        FriendlyShipsInTheGalaxy,
        HostileShipsInTheGalaxy,
        ShipsICanBuild,
        ShipsICanBuildOrUnlock,
        Length
    }

    /// <summary>
    /// Each option maps to a test in the category switch of RefreshPossibleOpponentsData.
    /// NonWarheadCombatants is the default selection.
    /// </summary>
    private enum ReferenceCategoryFilter
    {
        NoFilter,
        NonCombatants,
        NonWarheadCombatants,
        FleetShips,
        Starships,
        Turrets,
        Warheads,
        Length
    }

    /// <summary>
    /// Private, so the static Instance is the only window. It cannot be dragged and hides the game
    /// HUD while open.
    /// </summary>
    private UnitTypeSelectionWindow() : base( WindowOrderTier.Bottom )
    {
        this.AllowsDragging = false;
        this.SuppressesGameHUD = true;
    }

    public static UnitTypeSelectionWindow Instance = new UnitTypeSelectionWindow();

    // Refernce UI Elements
    private ZenmevelTextbox nameFilterTextbox;
    private ZenmevelSingleSelectDropdown<ReferenceMarkFilter> referenceMarkFilterSelect;
    private ZenmevelSingleSelectDropdown<ReferenceScopeFilter> referenceScopeFilterSelect;
    private ZenmevelSingleSelectDropdown<ReferenceCategoryFilter> referenceCategoryFilterSelect;

    // Possible Opponents Grid
    private ZenmevelGrid referencePossibleOpponentsGrid;
    /// <summary>
    /// Matching entries in the order they are drawn. The display pass sorts them by name, and both
    /// cell handlers index into this list.
    /// </summary>
    private List<ReferenceCombatMatchupLineItem> referencePossibleOpponentsData = new List<ReferenceCombatMatchupLineItem>();
    /// <summary>
    /// Raised by any filter change and by opening the window. It causes a full rebuild plus a
    /// redraw on the next prerender.
    /// </summary>
    private bool referencePossibleOpponentsDataNeedsRefresh = false;
    /// <summary>
    /// Raised by paging (through UpdatePagingAfterPageChange). It redraws the current page from the
    /// existing list only.
    /// </summary>
    private bool referencePossibleOpponentsDisplayNeedsRefresh = false;
    /// <summary>
    /// Zero-based. The paging label shows it plus one, and the previous and next buttons keep it
    /// between 0 and the page count minus one.
    /// </summary>
    private int currentPageOfReferenceResults = 0;
    /// <summary>
    /// Pages of 54 entries, rounded up. It is 0 for an empty list, and then the label reads page 1
    /// of 0.
    /// </summary>
    private int currentNumberOfReferencePages = 0;
    private ZenmevelButton previousReferencePageButton;
    private ZenmevelButton nextReferencePageButton;
    private ZenmevelLabel pagingDescriptionLabel;

    // Temporary temporary list hack
    private List<ForegroundObjectType> RefreshPossibleOpponentsData_scopeEligibleForegroundObjectTypes = new List<ForegroundObjectType>();

    /// <summary>
    /// Clears the list and both flags. The page counters stay as they are until the next rebuild
    /// resets them.
    /// </summary>
    protected override void SubclassReinitializeForNewGame()
    {
        this.referencePossibleOpponentsDataNeedsRefresh = false;
        this.referencePossibleOpponentsDisplayNeedsRefresh = false;
        this.referencePossibleOpponentsData.Clear();
    }

    /// <summary>
    /// Only raises the draw flag. The list is refreshed on the next prerender because
    /// SubclassPreShow raises the data-dirty flag.
    /// </summary>
    public void Show()
    {
        this.ShouldBeDrawnNextGUIFrame = true;
    }

    protected override void SubclassInit()
    {
        this.ToolbarText = Language.Current.GetValue( "UnitTypeSelectionWindow_Header" );

        this.BeginRow();
        {
            this.AddAutosizedOneLineLabel( Language.Current.GetValue( "UnitTypeSelectionWindow_NameFilter" ) );
            this.nameFilterTextbox = this.AddTextbox( 150, 26, string.Empty );

            // Each edit only marks the data dirty, so several changes within one frame cause a
            // single rebuild on the next prerender.
            this.nameFilterTextbox.OnChangeDelegate = delegate ( string OldText, string NewText )
            {
                referencePossibleOpponentsDataNeedsRefresh = true;
            };
        }
        this.EndRow();
        this.BeginRow();
        {
            List<ReferenceMarkFilter> referenceMarkFilterSelectItemList = new List<ReferenceMarkFilter>();
            // Walks every enum value from NoFilter up to, but not including, the Length sentinel.
            // The scope and category loops below do the same.
            int referenceMarkFilterListCounter = ( int )ReferenceMarkFilter.NoFilter;
            while ( referenceMarkFilterListCounter < ( int )ReferenceMarkFilter.Length )
            {
                referenceMarkFilterSelectItemList.Add( ( ReferenceMarkFilter )referenceMarkFilterListCounter );
                referenceMarkFilterListCounter++;
            }

            this.AddLabel( 50, 40, Language.Current.GetValue( "Reference_referenceMarkFilterSelect" ) );
            this.referenceMarkFilterSelect = AddSingleSelect( 200, 26, referenceMarkFilterSelectItemList,
                delegate ( UnitTypeSelectionWindow.ReferenceMarkFilter OldValue, UnitTypeSelectionWindow.ReferenceMarkFilter NewValue )
                {
                    this.referencePossibleOpponentsDataNeedsRefresh = true;
                },
                delegate ( UnitTypeSelectionWindow.ReferenceMarkFilter Item, bool IsForExpandedList )
                {
                    return Language.Current.GetValue( "ReferenceMarkFilter_" + Item.ToString() );
                }
            );
            this.referenceMarkFilterSelect.SetSelectedItem( ReferenceMarkFilter.NoFilter );

            AddLabel( 20, 20, string.Empty );

            List<ReferenceCategoryFilter> referenceCategoryFilterSelectItemList = new List<ReferenceCategoryFilter>();
            int referenceCategoryFilterSelectItemListCounter = ( int )ReferenceCategoryFilter.NoFilter;
            while ( referenceCategoryFilterSelectItemListCounter < ( int )ReferenceCategoryFilter.Length )
            {
                referenceCategoryFilterSelectItemList.Add( ( ReferenceCategoryFilter )referenceCategoryFilterSelectItemListCounter );
                referenceCategoryFilterSelectItemListCounter++;
            }

            this.AddLabel( 55, 40, Language.Current.GetValue( "Reference_referenceCategoryFilterSelect" ) );
            this.referenceCategoryFilterSelect = AddSingleSelect( 200, 26, referenceCategoryFilterSelectItemList,
                delegate ( UnitTypeSelectionWindow.ReferenceCategoryFilter OldValue, UnitTypeSelectionWindow.ReferenceCategoryFilter NewValue )
                {
                    this.referencePossibleOpponentsDataNeedsRefresh = true;
                },
                delegate ( UnitTypeSelectionWindow.ReferenceCategoryFilter Item, bool IsForExpandedList )
                {
                    return Language.Current.GetValue( "ReferenceCategory_" + Item.ToString() );
                }
            );
            // The default category lists combatants with attack power above zero, leaving out
            // launched missiles.
            this.referenceCategoryFilterSelect.SetSelectedItem( ReferenceCategoryFilter.NonWarheadCombatants );

            AddLabel( 20, 20, string.Empty );

            List<ReferenceScopeFilter> referenceScopeFilterSelectItemList = new List<ReferenceScopeFilter>();
            int referenceScopeFilterListCounter = ( int )ReferenceScopeFilter.NoFilter;
            while ( referenceScopeFilterListCounter < ( int )ReferenceScopeFilter.Length )
            {
                referenceScopeFilterSelectItemList.Add( ( ReferenceScopeFilter )referenceScopeFilterListCounter );
                referenceScopeFilterListCounter++;
            }

            this.AddLabel( 50, 40, Language.Current.GetValue( "Reference_referenceScopeSelect" ) );
            this.referenceScopeFilterSelect = AddSingleSelect( 200, 26, referenceScopeFilterSelectItemList,
                delegate ( UnitTypeSelectionWindow.ReferenceScopeFilter OldValue, UnitTypeSelectionWindow.ReferenceScopeFilter NewValue )
                {
                    this.referencePossibleOpponentsDataNeedsRefresh = true;
                },
                delegate ( UnitTypeSelectionWindow.ReferenceScopeFilter Item, bool IsForExpandedList )
                {
                    return Language.Current.GetValue( "ReferenceScope_" + Item.ToString() );
                }
            );
            // The default scope lists only the types the local player can build.
            this.referenceScopeFilterSelect.SetSelectedItem( ReferenceScopeFilter.ShipsICanBuild );
        }
        this.EndRow();

        // Created 920 pixels wide. Its width is reset after the window size is known further down.
        this.referencePossibleOpponentsGrid = this.AddZenmevelGrid( 920, 300 );
        this.referencePossibleOpponentsGrid.DisableDrawingOfBackground = true;
        this.referencePossibleOpponentsGrid.DisableDrawingOfDividers = true;
        this.referencePossibleOpponentsGrid.FreezeFirstRow = false;
        // Both delegates receive a row and column index, which the handlers turn into a list
        // index.
        this.referencePossibleOpponentsGrid.OverallClickDelegate = this.ReferenceGridOverallClickHandler;
        this.referencePossibleOpponentsGrid.OverallMouseoverDelegate = this.ReferenceGridOverallMouseoverHandler;

        {
            ZenmevelGridColumnDefinition columnDefinition;

            // Each of the three columns is between 300 and 310 pixels wide.
            int columnMinWidth = 300;

            // Column 01 - Type Name
            columnDefinition = this.referencePossibleOpponentsGrid.AddColumn();
            columnDefinition.MinimumWidth = columnMinWidth;
            columnDefinition.MaximumWidth = columnMinWidth + 10;

            // Column 02 - Type Name
            columnDefinition = this.referencePossibleOpponentsGrid.AddColumn();
            columnDefinition.MinimumWidth = columnMinWidth;
            columnDefinition.MaximumWidth = columnMinWidth + 10;

            // Column 03 - Type Name
            columnDefinition = this.referencePossibleOpponentsGrid.AddColumn();
            columnDefinition.MinimumWidth = columnMinWidth;
            columnDefinition.MaximumWidth = columnMinWidth + 10;
        }

        // Add some spacing...
        {
            this.AddLabel( 20, 40, string.Empty );
        }

        this.BeginRow();
        {
            // Add some spacing...
            {
                this.AddLabel( 20, 20, string.Empty );
            }

            // Paging buttons to toggle through the results.
            {
                this.previousReferencePageButton = this.AddButton( 30, 26, "<",
                    delegate ()
                    {
                        Game.Instance.PlaySound( "TabChange", SoundType.Interface );
                        // Stops at page 0. The label and the redraw flag are still refreshed when
                        // the page did not change.
                        if ( currentPageOfReferenceResults > 0 )
                        {
                            currentPageOfReferenceResults--;
                        }
                        UpdatePagingAfterPageChange();
                    }
                );
                this.pagingDescriptionLabel = this.AddLabel( 100, 20, string.Empty );
                this.nextReferencePageButton = this.AddButton( 30, 26, ">",
                    delegate ()
                    {
                        Game.Instance.PlaySound( "TabChange", SoundType.Interface );
                        // Stops at the last page. With 0 pages, 0 + 1 < 0 is false, so the page
                        // stays at 0.
                        if ( currentPageOfReferenceResults + 1 < currentNumberOfReferencePages )
                        {
                            currentPageOfReferenceResults++;
                        }
                        UpdatePagingAfterPageChange();
                    }
                );
            }

            ZenmevelButton btn = this.AddButton( 150, 26, Language.Current.GetValue( "Close" ), delegate ()
            {
                Game.Instance.PlaySound( "TabChange", SoundType.Interface );
                ShouldBeDrawnNextGUIFrame = false;
            } );

            // Runs before Bounds is read below, so the width clamp, the button placement and the
            // grid width use the window's laid-out size.
            this.SetFromControls();

            // Caps the width at 950. At 950 the 150-pixel Close button gets x = 950 - 150 - 2 =
            // 798, right-aligned with a 2-pixel margin, and the grid becomes 940 wide.
            if ( this.Bounds.width > 950f )
                this.SetWidth( 950 );
            btn.childBounds.x = this.Bounds.width - btn.childBounds.width - 2f;

            this.referencePossibleOpponentsGrid.SetWidth( ( int )this.Bounds.width - 10 );
        }
        this.EndRow();
    }

    protected override void SubclassPreShow()
    {
        {
            List<ForegroundUnitType> PossibleOpponentsFgTypes = new List<ForegroundUnitType>();

            foreach ( ForegroundObject FgPrototype in DatabaseContent.FgPrototypes )
            {
                if ( FgPrototype == null )
                {
                    continue;
                }

                ForegroundUnitType FgUnitType = FgPrototype.UnitData;

                if ( FgUnitType.Immutable.IsOmittedFromReferenceComparison || FgUnitType.Immutable.TypeName == string.Empty )
                {
                    continue;
                }

                PossibleOpponentsFgTypes.Add( FgUnitType );
            }

            PossibleOpponentsFgTypes.Sort( delegate ( ForegroundUnitType Left, ForegroundUnitType Right )
            {
                if ( Left == null || Right == null )
                {
                    return 0;
                }

                return Left.Immutable.TypeName.CompareTo( Right.Immutable.TypeName );
            } );
        }

        // Each opening forces a full rebuild, so scope results such as the current selection or
        // recently scouted planets are current when the window appears.
        this.referencePossibleOpponentsDataNeedsRefresh = true;
    }

    protected override bool SubclassPreRender()
    {
        this.CenterWindow();
        // Set after CenterWindow, so the top edge always sits 15 pixels below the bottom of the
        // resource window.
        this.SetY( ( int )ResourceWindow.Instance.Bounds.yMax + 15 );

        // A rebuild also redraws. Both flags are cleared afterwards because the rebuild raises the
        // display flag through UpdateReferencePagingInfo. Without clearing it, the next frame
        // would redraw the same page again.
        if ( this.referencePossibleOpponentsDataNeedsRefresh )
        {
            this.RefreshPossibleOpponentsData();
            this.RefreshPossibleOpponentsDisplay();
            this.referencePossibleOpponentsDataNeedsRefresh = false;
            this.referencePossibleOpponentsDisplayNeedsRefresh = false;
        }
        else if ( this.referencePossibleOpponentsDisplayNeedsRefresh )
        {
            this.RefreshPossibleOpponentsDisplay();
            this.referencePossibleOpponentsDisplayNeedsRefresh = false;
        }

        return true;
    }

    /// <summary>
    /// Rebuilds the list from every database prototype, skipping null prototypes, types omitted
    /// from the reference comparison and types with an empty name. It then applies the mark, scope,
    /// category and name tests in that order, and any failing test skips the type. It ends by
    /// resetting paging to the first page.
    /// </summary>
    private void RefreshPossibleOpponentsData()
    {
        this.referencePossibleOpponentsData.Clear();

        string namePrefixFilter = this.nameFilterTextbox.GetText();
        ReferenceMarkFilter currentMarkFilter = this.referenceMarkFilterSelect.GetSelectedItem();
        ReferenceScopeFilter currentScopeFilter = this.referenceScopeFilterSelect.GetSelectedItem();

        this.RefreshPossibleOpponentsData_scopeEligibleForegroundObjectTypes.Clear();
        // The scope's eligible types are gathered once per rebuild, not once per prototype. The
        // list is cleared first because the fill method only appends.
        FillEligibleForegroundObjectTypes( this.RefreshPossibleOpponentsData_scopeEligibleForegroundObjectTypes, currentScopeFilter );

        ReferenceCategoryFilter currentCategoryFilter = this.referenceCategoryFilterSelect.GetSelectedItem();

        foreach ( ForegroundObject FgPrototype in DatabaseContent.FgPrototypes )
        {
            if ( FgPrototype == null )
            {
                continue;
            }

            ForegroundUnitType FgUnitType = FgPrototype.UnitData;

            if ( FgUnitType.Immutable.IsOmittedFromReferenceComparison || FgUnitType.Immutable.TypeName == string.Empty )
            {
                continue;
            }

            // Filter down to mark level.
            {
                bool includeInResults = false;
                // MarkI to MarkV keep ship levels 1 to 5, NoMarkShips keeps level 0, and NoFilter
                // keeps all. Any other value leaves includeInResults false.
                switch ( currentMarkFilter )
                {
                    case ReferenceMarkFilter.MarkIShips:
                        includeInResults = FgUnitType.Immutable.ShipLevel == 1;
                        break;

                    case ReferenceMarkFilter.MarkIIShips:
                        includeInResults = FgUnitType.Immutable.ShipLevel == 2;
                        break;

                    case ReferenceMarkFilter.MarkIIIShips:
                        includeInResults = FgUnitType.Immutable.ShipLevel == 3;
                        break;

                    case ReferenceMarkFilter.MarkIVShips:
                        includeInResults = FgUnitType.Immutable.ShipLevel == 4;
                        break;

                    case ReferenceMarkFilter.MarkVShips:
                        includeInResults = FgUnitType.Immutable.ShipLevel == 5;
                        break;

                    case ReferenceMarkFilter.NoMarkShips:
                        includeInResults = FgUnitType.Immutable.ShipLevel == 0;
                        break;

                    case ReferenceMarkFilter.NoFilter:
                        includeInResults = true;
                        break;
                }

                if ( !includeInResults )
                {
                    continue;
                }
            }

            // Filter down to scope.
            {
                // NoFilter skips the lookup, since the fill method adds nothing for it. For any
                // other scope, an empty eligible list removes every type. For example,
                // ShipsInMySelection with nothing selected gives an empty grid.
                if (currentScopeFilter != ReferenceScopeFilter.NoFilter && !RefreshPossibleOpponentsData_scopeEligibleForegroundObjectTypes.Contains(FgUnitType.Immutable.Type))
                {
                    continue;
                }
            }

            // Filter down to category.
            {
                bool includeInResults = false;
                switch ( currentCategoryFilter )
                {
                    case ReferenceCategoryFilter.NoFilter:
                        includeInResults = true;
                        break;

                    case ReferenceCategoryFilter.NonCombatants:
                        includeInResults = ( FgUnitType.AttackPower <= 0 );
                        break;

                    case ReferenceCategoryFilter.NonWarheadCombatants:
                        includeInResults = ( FgUnitType.AttackPower > 0 && ( FgUnitType.Immutable.ShipType != ShipType.Launched_Missile ) );
                        break;

                    case ReferenceCategoryFilter.FleetShips:
                        // Fleet ships are fighters, bombers, cruisers, or any ship type flagged
                        // true in BonusShipTypeDictionary, which is indexed by the ShipType's
                        // integer value.
                        includeInResults = ( FgUnitType.Immutable.ShipType == ShipType.Fighter || FgUnitType.Immutable.ShipType == ShipType.Bomber || FgUnitType.Immutable.ShipType == ShipType.Cruiser || DatabaseContent.BonusShipTypeDictionary[ ( int )FgUnitType.Immutable.ShipType ] );
                        break;

                    case ReferenceCategoryFilter.Starships:
                        includeInResults = FgUnitType.Immutable.IsStarship;
                        break;

                    case ReferenceCategoryFilter.Turrets:
                        includeInResults = FgUnitType.Immutable.IsTurret;
                        break;

                    case ReferenceCategoryFilter.Warheads:
                        includeInResults = FgUnitType.Immutable.ShipType == ShipType.Launched_Missile;
                        break;
                }

                if ( !includeInResults )
                {
                    continue;
                }
            }

            // Matches anywhere in the name, ignoring case: typing "SHIP" keeps any name that
            // contains "ship". An empty box skips this test.
            if ( namePrefixFilter.Length > 0 )
            {
                if ( !FgUnitType.Immutable.TypeName.ToLower().Contains( namePrefixFilter.ToLower() ) )
                    continue;
            }

            this.referencePossibleOpponentsData.Add( ReferenceCombatMatchupLineItem.Create( FgUnitType ) );
        }

        // Every rebuild returns to page 1 and recomputes the page count, so a narrower filter
        // cannot leave the view past the end of the list.
        UpdateReferencePagingInfo();
    }

    /// <summary>
    /// Appends the distinct object types allowed by Scope to List, which the caller clears first.
    /// NoFilter adds nothing. Only the branch that matches Scope runs its body.
    /// </summary>
    private static void FillEligibleForegroundObjectTypes(List<ForegroundObjectType> List, ReferenceScopeFilter Scope)
    {
        // Nothing to filter here.
        if (Scope == ReferenceScopeFilter.NoFilter)
        {
            return;
        }

        // Filter by items selected on the battlespace.
        if (Scope == ReferenceScopeFilter.ShipsInMySelection)
        {
            List<ForegroundObject> selectedObjs = Game.Instance.selectedObjs;
            // A null or empty selection adds nothing, so this scope then matches no types.
            if ( selectedObjs != null && selectedObjs.Count > 0 )
            {
                for (int i = 0; i < selectedObjs.Count; i++)
                {
                    var fgo = selectedObjs[ i ];
                    if ( !List.Contains( fgo.UnitData.Immutable.Type ) )
                    {
                        List.Add( fgo.UnitData.Immutable.Type );
                    }
                }
            }
        }

        // Filter by all items on a planet.
        if ( Scope == ReferenceScopeFilter.MyShipsOnThisPlanet ||
            Scope == ReferenceScopeFilter.MyShipsInTheGalaxy ||
            Scope == ReferenceScopeFilter.FriendlyShipsOnThisPlanet ||
            Scope == ReferenceScopeFilter.FriendlyShipsInTheGalaxy ||
            Scope == ReferenceScopeFilter.HostileShipsOnThisPlanet ||
            Scope == ReferenceScopeFilter.HostileShipsInTheGalaxy )
        {
            // Only the "on this planet" scopes narrow to one planet, and only when a current
            // planet exists. With no current planet they fall back to every planet, like the
            // galaxy scopes.
            bool filterToSpecificPlanet = ( Game.Instance.LocalCurrentPlanetNonSim != null && ( Scope == ReferenceScopeFilter.MyShipsOnThisPlanet || Scope == ReferenceScopeFilter.FriendlyShipsOnThisPlanet || Scope == ReferenceScopeFilter.HostileShipsOnThisPlanet ) );
            bool filterToMyArmies = ( Scope == ReferenceScopeFilter.MyShipsOnThisPlanet || Scope == ReferenceScopeFilter.MyShipsInTheGalaxy );
            bool filterToMyTeamsArmies = ( Scope == ReferenceScopeFilter.FriendlyShipsOnThisPlanet || Scope == ReferenceScopeFilter.FriendlyShipsInTheGalaxy );

            // This player's number selects the team rollup below and, for the "my ships" scopes,
            // the units owned by this player.
            int player = Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor );
            for ( int i = 0; i < Game.Instance.planets.Count; i++ )
            {
                Planet planet = Game.Instance.planets[ i ];
                if ( filterToSpecificPlanet && planet != Game.Instance.LocalCurrentPlanetNonSim )
                {
                    continue;
                }

                // Obstacle planets, planets unknown to humans and planets last scouted more than
                // 10 game seconds ago are skipped. For example, a planet last scouted at second
                // 100 is skipped at second 111 (110 < 111) but kept at second 110.
                if ( planet.IsObstacle )
                    continue;
                if ( !planet.KnownToHumans() )
                    continue;
                if ( planet.LastScoutedGameSecond + 10 < Game.Instance.GameSecond )
                    continue;

                // The rollup is indexed by the player's team. The allied list serves the "my" and
                // "friendly" scopes, and the enemy list serves the hostile scopes.
                PlanetUnitRollup teamUnitRollup = planet.TeamUnits[ Player.PlayerToTeam( player, false ) ];

                List<ForegroundObject> fgos;
                if ( filterToMyArmies || filterToMyTeamsArmies )
                {
                    fgos = teamUnitRollup.AlliedUnits;
                }
                else
                {
                    fgos = teamUnitRollup.EnemyUnits;
                }

                for ( int j = 0; j < fgos.Count; j++ )
                {
                    ForegroundObject fgo = fgos[ j ];

                    // The "my" scopes also drop allied units owned by another player and units
                    // whose action status is MinorFaction. The "friendly" scopes keep every allied
                    // unit.
                    if ( filterToMyArmies &&
                        ( fgo.UnitData.PlayerNumber != player ||
                          fgo.ActionStatus == ActionStatus.MinorFaction ) )
                    {
                        continue;
                    }

                    // The Contains check keeps each type in the list once, however many units of
                    // it are found.
                    if ( !List.Contains( fgo.UnitData.Immutable.Type ) )
                    {
                        List.Add( fgo.UnitData.Immutable.Type );
                    }
                }
            }
        }

        // Filter by everything I can build or unlock.
        if (Scope == ReferenceScopeFilter.ShipsICanBuild || Scope == ReferenceScopeFilter.ShipsICanBuildOrUnlock)
        {
            var player = Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);
            var includeUnbuiltButUnlocked = Scope == ReferenceScopeFilter.ShipsICanBuildOrUnlock;

            // The player fills the list itself. The second argument is true only for
            // ShipsICanBuildOrUnlock.
            player.FillListWithTypesBuildableByThisPlayer(List, includeUnbuiltButUnlocked, false);
        }
    }

    /// <summary>
    /// Sorts the list by name, clears the grid, makes sure 18 rows exist and fills the current page
    /// column by column. Any cell with no entry is left with its cleared contents.
    /// </summary>
    private void RefreshPossibleOpponentsDisplay()
    {
        this.referencePossibleOpponentsDisplayNeedsRefresh = false;

        // The sort runs in the same prerender as every rebuild, so the list is already in name
        // order when the click and mouseover handlers index into it.
        this.referencePossibleOpponentsData.Sort( delegate ( ReferenceCombatMatchupLineItem Left, ReferenceCombatMatchupLineItem Right )
        {
            return Left.OpponentTypeShortName.CompareTo( Right.OpponentTypeShortName );
        } );

        this.referencePossibleOpponentsGrid.ClearRowCellContents( 0, false );

        // Add additional rows if needed.
        {
            ZenmevelGridRow newRow;

            // Add the missing rows so they can be set.
            int newRowsToAddCount = MAX_ROWS_PER_PAGE - this.referencePossibleOpponentsGrid.Rows.Count;
            for ( int i = 0; i < newRowsToAddCount; i++ )
            {
                newRow = this.referencePossibleOpponentsGrid.AddRow();
                newRow.AddCell( string.Empty, false );
                newRow.AddCell( string.Empty, false );
                newRow.AddCell( string.Empty, false );
            }
        }

        // The page offset is page * 54. Column 0 shows entries offset + 0..17, column 1 offset +
        // 18..35, column 2 offset + 36..53. For example, with 60 entries, page 1 has offset 54, so
        // rows 0 to 5 of column 0 show entries 54 to 59 and the other columns stay empty.
        int pageOffset = this.currentPageOfReferenceResults * ( MAX_ROWS_PER_PAGE * 3 );
        for ( int i = 0; i < MAX_ROWS_PER_PAGE && i + pageOffset < this.referencePossibleOpponentsData.Count; i++ )
        {
            ZenmevelGridRow gridRow = this.referencePossibleOpponentsGrid.Rows[ i ];

            ReferenceCombatMatchupLineItem combatMatchupLineItem = this.referencePossibleOpponentsData[ i + pageOffset ];
            gridRow.Cells[ 0 ].Text = combatMatchupLineItem.OpponentTypeShortName;
            gridRow.Cells[ 0 ].ShouldDrawAsButton = true;
        }

        for ( int i = 0; i < MAX_ROWS_PER_PAGE && ( i + MAX_ROWS_PER_PAGE + pageOffset ) < this.referencePossibleOpponentsData.Count; i++ )
        {
            ZenmevelGridRow gridRow = this.referencePossibleOpponentsGrid.Rows[ i ];

            ReferenceCombatMatchupLineItem combatMatchupLineItem = this.referencePossibleOpponentsData[ i + MAX_ROWS_PER_PAGE + pageOffset ];
            gridRow.Cells[ 1 ].Text = combatMatchupLineItem.OpponentTypeShortName;
            gridRow.Cells[ 1 ].ShouldDrawAsButton = true;
        }

        for ( int i = 0; i < MAX_ROWS_PER_PAGE && ( i + MAX_ROWS_PER_PAGE + MAX_ROWS_PER_PAGE + pageOffset ) < this.referencePossibleOpponentsData.Count; i++ )
        {
            ZenmevelGridRow gridRow = this.referencePossibleOpponentsGrid.Rows[ i ];

            ReferenceCombatMatchupLineItem combatMatchupLineItem = this.referencePossibleOpponentsData[ i + MAX_ROWS_PER_PAGE + MAX_ROWS_PER_PAGE + pageOffset ];
            gridRow.Cells[ 2 ].Text = combatMatchupLineItem.OpponentTypeShortName;
            gridRow.Cells[ 2 ].ShouldDrawAsButton = true;
        }
    }

    /// <summary>
    /// Inverts the display layout: index = page * 54 + row + 18 * column. For example, page 0, row
    /// 3, column 2 gives 3 + 36 = 39. Clicks on empty cells fall outside the list and are ignored.
    /// </summary>
    private void ReferenceGridOverallClickHandler( int RowIndex, int ColumnIndex )
    {
        int arrIndex = ( ( MAX_ROWS_PER_PAGE * 3 ) * currentPageOfReferenceResults ) + RowIndex;
        if ( ColumnIndex >= 1 )
        {
            arrIndex += MAX_ROWS_PER_PAGE;
        }
        if ( ColumnIndex >= 2 )
        {
            arrIndex += MAX_ROWS_PER_PAGE;
        }

        if ( arrIndex < 0 || arrIndex >= this.referencePossibleOpponentsData.Count )
            return;

        ReferenceCombatMatchupLineItem combatMatchupLineItem = this.referencePossibleOpponentsData[ arrIndex ];

        // The window closes and the galaxy display type is set only when a prototype exists for
        // the type.
        if ( DatabaseContent.FgPrototypes[ ( int )combatMatchupLineItem.OpponentType ] != null )
        {
            this.ShouldBeDrawnNextGUIFrame = false;
            Game.Instance.GalaxyDisplay_CustomObjectType = combatMatchupLineItem.OpponentType;
        }
    }

    /// <summary>
    /// Uses the same cell-to-index mapping as the click handler. It prefers this player's own unit
    /// type data and falls back to the database prototype's when the player has none.
    /// </summary>
    private void ReferenceGridOverallMouseoverHandler( int RowIndex, int ColumnIndex )
    {
        int arrIndex = ( ( MAX_ROWS_PER_PAGE * 3 ) * currentPageOfReferenceResults ) + RowIndex;
        if ( ColumnIndex >= 1 )
        {
            arrIndex += MAX_ROWS_PER_PAGE;
        }
        if ( ColumnIndex >= 2 )
        {
            arrIndex += MAX_ROWS_PER_PAGE;
        }

        if ( arrIndex < 0 || arrIndex >= this.referencePossibleOpponentsData.Count )
            return;

        ReferenceCombatMatchupLineItem combatMatchupLineItem = this.referencePossibleOpponentsData[ arrIndex ];

        Player player = Game.Instance.GetLocalPlayer( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor );
        if ( player.UnitTypes[ ( int )combatMatchupLineItem.OpponentType ] != null )
        {
            BuyTypeDetailWindow.Instance.Show( player.UnitTypes[ ( int )combatMatchupLineItem.OpponentType ], true );
        }
        else if ( DatabaseContent.FgPrototypes[ ( int )combatMatchupLineItem.OpponentType ] != null )
        {
            BuyTypeDetailWindow.Instance.Show( DatabaseContent.FgPrototypes[ ( int )combatMatchupLineItem.OpponentType ].UnitData, true );
        }
    }

    /// <summary>
    /// Page count is the list size divided by 54, rounded up. For example, 110 entries give 110 /
    /// 54 = 2 plus 1 for the remainder of 2, so 3 pages; 0 entries give 0 pages.
    /// </summary>
    private void UpdateReferencePagingInfo()
    {
        currentPageOfReferenceResults = 0;
        currentNumberOfReferencePages = ( this.referencePossibleOpponentsData.Count / ( MAX_ROWS_PER_PAGE * 3 ) );
        if ( this.referencePossibleOpponentsData.Count % ( MAX_ROWS_PER_PAGE * 3 ) > 0 )
        {
            currentNumberOfReferencePages += 1;
        }

        UpdatePagingAfterPageChange();
    }

    /// <summary>
    /// Refreshes the "page X of Y" label and raises the display flag, so the grid is redrawn on the
    /// next prerender instead of immediately.
    /// </summary>
    private void UpdatePagingAfterPageChange()
    {
        this.pagingDescriptionLabel.SetText( Language.Current.GetValue( "Page" ) + " " + ( currentPageOfReferenceResults + 1 ) + " " + Language.Current.GetValue( "Of" ) + " " + currentNumberOfReferencePages );
        this.referencePossibleOpponentsDisplayNeedsRefresh = true;
    }
}
