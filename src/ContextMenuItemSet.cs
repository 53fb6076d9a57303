/*
 * Defines the context menus as sets of items that are rebuilt from game state and copied into a
 * button set. The generic PopulateButtonSet calls each set's Refresh and refills the buttons when
 * Refresh reports a rebuild or a full refresh is forced. Each Refresh keeps last-seen copies of
 * its inputs, so an ordinary call compares them and rebuilds MenuItems only on change. The
 * arc-place set runs a two-click sequence through CheckOutsideMouseDownEvent to take two world
 * points. Its key binds then change the ship count, line count and packing, and each change
 * rebuilds the game's shared ShipPlacementConstructionTemplate as a grid of offsets.
 */
using System;
using System.Collections.Generic;
using Zenmevel.Universal;

    /// <summary>
    /// Base type for every context menu set; subclasses decide how MenuItems are produced, and the
    /// generic subclass below turns them into buttons.
    /// </summary>
    public abstract class ContextMenuItemSet
    {
        /// <summary>
        /// Input context for this menu; each subclass shown sets it in its private constructor.
        /// </summary>
        public InputContext InputContext;
        /// <summary>
        /// Extra text shown with the menu; only the arc-place set fills it here, clearing it before
        /// each rebuild.
        /// </summary>
        public readonly ZenmevelCharacterDoubleBuffer ExplanationBuffer = new ZenmevelCharacterDoubleBuffer();
        protected ContextMenuItemSet() { }

        private static List<ContextMenuItemSet> instances = null;
        /// <summary>
        /// Builds the registry on the first call and returns the same list afterwards, so the order
        /// of the Add calls is the order callers see.
        /// </summary>
        public static List<ContextMenuItemSet> GetInstances()
        {
            if ( instances == null )
            {
                instances = new List<ContextMenuItemSet>();
                instances.Add( TopLevelContextMenuItemSet.Instance );
                instances.Add( GiveResourcesContextMenuItemSet.Instance );
                instances.Add( SwitchGalaxyLayoutMenuItemSet.Instance );
                instances.Add( MapButtonContextMenuItemSet.Instance );
                instances.Add( GenericForegroundObjectTopLevelContextMenuItemSet.Instance );
                instances.Add( SpecialUnloadContextMenuItemSet.Instance );
                instances.Add( SpecialMoveContextMenuItemSet.Instance );
                instances.Add( ArcPlaceContextMenuItemSet.Instance );
            }
            return instances;
        }
        private static List<ContextMenuItemSet> instancesWithBindings;
        /// <summary>
        /// Same lazy pattern as GetInstances, holding the same sets except
        /// MapButtonContextMenuItemSet.
        /// </summary>
        public static List<ContextMenuItemSet> GetInstancesWithBindings()
        {
            if ( instancesWithBindings == null )
            {
                instancesWithBindings = new List<ContextMenuItemSet>();
                instancesWithBindings.Add( TopLevelContextMenuItemSet.Instance );
                instancesWithBindings.Add( GiveResourcesContextMenuItemSet.Instance );
                instancesWithBindings.Add( SwitchGalaxyLayoutMenuItemSet.Instance );
                instancesWithBindings.Add( GenericForegroundObjectTopLevelContextMenuItemSet.Instance );
                instancesWithBindings.Add( SpecialUnloadContextMenuItemSet.Instance );
                instancesWithBindings.Add( SpecialMoveContextMenuItemSet.Instance );
                instancesWithBindings.Add( ArcPlaceContextMenuItemSet.Instance );
            }
            return instancesWithBindings;
        }

        /// <summary>
        /// Contract used by PopulateButtonSet: return true when MenuItems was rebuilt (or cleared)
        /// and the buttons must be refilled, false when nothing changed.
        /// </summary>
        public abstract bool Refresh( bool ForceFullRefresh );
        public abstract void PopulateButtonSet( ZenmevelButtonSet<ContextMenuItem> ButtonSet, bool ForceFullRefresh );

        /// <summary>
        /// Default for sets that ignore clicks outside the menu; the arc-place set overrides it to
        /// capture world points.
        /// </summary>
        public virtual ContextMenuCheckOutsideMouseDownEventResultType CheckOutsideMouseDownEvent( ClickType ClickType )
        {
            return ContextMenuCheckOutsideMouseDownEventResultType.EventHadNoResult;
        }
    } 
    /// <summary>
    /// Adds a typed MenuItems list and the logic that copies it into a button set.
    /// </summary>
    public abstract class ContextMenuItemSet<ItemType> : ContextMenuItemSet where ItemType : ContextMenuItem
    {
        public readonly List<ItemType> MenuItems = new List<ItemType>();
        protected ContextMenuItemSet() { }
        public override void PopulateButtonSet( ZenmevelButtonSet<ContextMenuItem> ButtonSet, bool ForceFullRefresh )
        {
            // Refresh is evaluated first so it runs even on a forced refresh and updates its
            // last-seen snapshot; with the operands swapped, a forced call would skip Refresh and
            // the menu would show stale items.
            if ( Refresh( ForceFullRefresh ) || ForceFullRefresh )
            {
                // Clearing before adding keeps the buttons an exact copy of MenuItems, in the same
                // order.
                ButtonSet.ClearItems();
                foreach ( ItemType menuItem in MenuItems )
                {
                    ButtonSet.AddItem( menuItem );
                }
            }
        }
    }

    /// <summary>
    /// Wraps a GameListboxItem so it can be shown as a context menu entry, using the item's Text as
    /// its label.
    /// </summary>
    public class LegacyPopupListboxContextMenuItem : ContextMenuItem
    {
        private readonly GameListboxItem internalItem;
        public LegacyPopupListboxContextMenuItem( GameListboxItem Item )
        {
            this.internalItem = Item;
        }
        public override void HandleClick( ContextMenuClickData ClickData )
        {
            // The popup listbox is cleared only when the wrapped item reports that its click was
            // handled.
            if ( internalItem.DoTypeClicked( ClickData.IsLeftClick ) )
            {
                Game.Instance.PopupListbox.ClearItems();
            }
        }
        public override string GetStringForDisplay()
        {
            return this.internalItem.Text;
        }
    }
    /// <summary>
    /// Lets the player lay out a group of ships by clicking two world points and then tuning count,
    /// line count and packing with key binds.
    /// </summary>
    public class ArcPlaceContextMenuItemSet : ContextMenuItemSet<ContextMenuItem>
    {
        private ArcPlaceContextMenuItemSet()
        {
            this.InputContext = InputContext.ContextMenu_ArcPlace;
        }
        public static readonly ArcPlaceContextMenuItemSet Instance = new ArcPlaceContextMenuItemSet();

        /// <summary>
        /// Each last_ field mirrors a live setting as of the previous Refresh; the matching start
        /// values (10 and 1) mean no change is seen until a key bind alters them.
        /// </summary>
        int last_shipsToPlace = 10;
        int shipsToPlace = 10;

        int last_linesToPlace = 1;
        int linesToPlace = 1;
        private bool packItIn;
        private bool last_packItIn;

        /// <summary>
        /// Unit type taken from the default placement template on a forced refresh;
        /// RecalculateConstructionTemplate reads its radius and type, so it must be set before
        /// points are captured.
        /// </summary>
        public ForegroundUnitType DataOfUnitBeingPlaced;

        /// <summary>
        /// Previous destination and circle points, compared against ContextMenuWindow in the next
        /// Refresh.
        /// </summary>
        ZenmevelPoint last_point1 = ZenmevelPoint.ZeroZeroInstance;
        ZenmevelPoint last_point2 = ZenmevelPoint.ZeroZeroInstance;

        public override bool Refresh( bool ForceFullRefresh )
        {
            List<ForegroundObject> objects = Game.Instance.selectedObjs;
            // With no selection the menu is emptied and true is returned so the button set is
            // cleared too.
            if ( objects == null || objects.Count == 0 )
            {
                this.MenuItems.Clear();
                return true;
            }

            bool refreshNeeded;
            // A forced refresh starts a new placement: it turns on the destination and radius
            // drawing and resets both points to ZeroZeroInstance.
            if ( ForceFullRefresh )
            {
                refreshNeeded = true;
                ContextMenuWindow.Instance.ShouldDrawDestination = true;
                ContextMenuWindow.Instance.DestinationPoint = ZenmevelPoint.ZeroZeroInstance;
                ContextMenuWindow.Instance.ShouldDrawArcRadius = true;
                ContextMenuWindow.Instance.PointOnCircle = ZenmevelPoint.ZeroZeroInstance;

                ConstructionTemplate template = Game.Instance.ShipPlacementConstructionTemplate;
                // Proceeds only when the active template is the default single-placement one with
                // at least one placement; otherwise the menu is empty.
                if ( template == null || template != Game.Instance.DefaultSinglePlacementConstructionTemplate || template.UnitPlacements.Count <= 0 )
                {
                    this.MenuItems.Clear();
                    return true;
                }
                // The unit to place is the type of the template's first placement.
                ForegroundObjectType type = template.UnitPlacements[0].RightItem;
                if ( type == ForegroundObjectType.None )
                {
                    this.MenuItems.Clear();
                    return true;
                }

                Player player = Game.Instance.GetLocalPlayer( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor );
                // The enum value of the type is the index into the player's UnitTypes.
                this.DataOfUnitBeingPlaced = player.UnitTypes[(int)type];
            }
            else
            {
                // Without a forced refresh, a rebuild is needed when any count, the pack flag or
                // either clicked point differs from the last snapshot.
                refreshNeeded = ( this.last_shipsToPlace != this.shipsToPlace ) ||
                                ( this.last_linesToPlace != this.linesToPlace ) ||
                                ( this.last_packItIn != this.packItIn ) ||
                                ( this.last_point1 != ContextMenuWindow.Instance.DestinationPoint ) ||
                                ( this.last_point2 != ContextMenuWindow.Instance.PointOnCircle );
            }

            // The snapshot is updated on every call, so the next Refresh compares against this
            // call's values whether or not a rebuild happened.
            this.last_shipsToPlace = this.shipsToPlace;
            this.last_linesToPlace = this.linesToPlace;
            this.last_packItIn = this.packItIn;
            this.last_point1 = ContextMenuWindow.Instance.DestinationPoint;
            this.last_point2 = ContextMenuWindow.Instance.PointOnCircle;

            if ( refreshNeeded )
            {
                this.ExplanationBuffer.Clear();

                // The explanation follows the progress of the placement: first the circle center
                // is missing, then the point on the circle, and after both the quantities are
                // requested.
                if ( Mat.IsPointEmpty( ContextMenuWindow.Instance.DestinationPoint ) )
                    this.ExplanationBuffer.Add( Language.Current.GetValue( "ArcPlaceExplanation_1_SetCircleCenter" ) );
                else if ( Mat.IsPointEmpty( ContextMenuWindow.Instance.PointOnCircle ) )
                    this.ExplanationBuffer.Add( Language.Current.GetValue( "ArcPlaceExplanation_2_SetPointOnCircle" ) );
                else
                {
                    this.ExplanationBuffer.Add( Language.Current.GetValue( "ArcPlaceExplanation_3_SpecifyQuantity" ) );
                }

                MenuItems.Clear();
                // The labels show the current values; the two-bind item ties increase and decrease
                // to a single entry.
                MenuItems.Add( new KeyBindContextMenuItem( KeyBind.ContextMenu_ArcPlace_IncreaseShipsToPlace, KeyBind.ContextMenu_ArcPlace_DecreaseShipsToPlace, Language.Current.GetValue( "ArcPlace_ShipsToPlace" ) + shipsToPlace ) );
                MenuItems.Add( new KeyBindContextMenuItem( KeyBind.ContextMenu_ArcPlace_IncreaseLinesToPlace, KeyBind.ContextMenu_ArcPlace_DecreaseLinesToPlace, Language.Current.GetValue( "ArcPlace_LinesToPlace" ) + linesToPlace ) );
                // A leading asterisk marks packing as on.
                MenuItems.Add( new KeyBindContextMenuItem( KeyBind.ContextMenu_ArcPlace_TogglePackItIn, ( this.packItIn ? "*" : string.Empty ) + KeyBindData.GetDataForBind( KeyBind.ContextMenu_ArcPlace_TogglePackItIn ).Name ) );
                // Back returns to the general selection menu.
                MenuItems.Add( new SwitchMenuContextMenuItem( GenericForegroundObjectTopLevelContextMenuItemSet.Instance, Language.Current.GetValue( "ContextMenu_Back" ) ) );
                return true;
            }

            // Nothing changed, so PopulateButtonSet leaves the buttons as they are.
            return false;
        }

        /// <summary>
        /// Two-step capture of world points: in destination mode a click stores the destination and
        /// switches to point-on-circle mode; in that mode a click stores the second point, rebuilds
        /// the template and ends both modes. Any other click clears both modes and returns no
        /// result, so the menu may close.
        /// </summary>
        public override ContextMenuCheckOutsideMouseDownEventResultType CheckOutsideMouseDownEvent( ClickType ClickType )
        {
            if ( ContextMenuWindow.Instance.IsSettingDestination )
            {
                ContextMenuWindow.Instance.DestinationPoint = ZenmevelMouseInput.NonGUIInstance.WorldPoint;
                ContextMenuWindow.Instance.IsSettingDestination = false;
                ContextMenuWindow.Instance.IsSettingPointOnCircle = true;
                return ContextMenuCheckOutsideMouseDownEventResultType.EventHadResultShouldNotTryToCloseContextMenu;
            }
            else if ( ContextMenuWindow.Instance.IsSettingPointOnCircle )
            {
                ContextMenuWindow.Instance.PointOnCircle = ZenmevelMouseInput.NonGUIInstance.WorldPoint;
                // The template is rebuilt right after PointOnCircle is stored, while both points
                // are known.
                RecalculateConstructionTemplate();
                ContextMenuWindow.Instance.IsSettingDestination = false;
                ContextMenuWindow.Instance.IsSettingPointOnCircle = false;
                return ContextMenuCheckOutsideMouseDownEventResultType.EventHadResultShouldNotTryToCloseContextMenu;
            }
            else
            {
                ContextMenuWindow.Instance.IsSettingDestination = false;
                ContextMenuWindow.Instance.IsSettingPointOnCircle = false;
                return ContextMenuCheckOutsideMouseDownEventResultType.EventHadNoResult;
            }
        }

        /// <summary>
        /// Rebuilds Game.Instance.ShipPlacementConstructionTemplate as offsets of one unit type: a
        /// first line of spots between the two points, then copies of that line shifted to
        /// alternating sides.
        /// </summary>
        private void RecalculateConstructionTemplate()
        {
            // Either point missing leaves the current template untouched.
            if ( Mat.IsPointEmpty( ContextMenuWindow.Instance.DestinationPoint ) ) return;
            if ( Mat.IsPointEmpty( ContextMenuWindow.Instance.PointOnCircle ) ) return;

            //safety here
            if ( ContextMenuWindow.Instance.DestinationPoint.X == ContextMenuWindow.Instance.PointOnCircle.X &&
                 ContextMenuWindow.Instance.DestinationPoint.Y == ContextMenuWindow.Instance.PointOnCircle.Y )
                return;

            // Local copies of the two world points handed to the line filler.
            ZenmevelPoint point1;
            point1.X = ContextMenuWindow.Instance.DestinationPoint.X;
            point1.Y = ContextMenuWindow.Instance.DestinationPoint.Y;
            ZenmevelPoint point2;
            point2.X = ContextMenuWindow.Instance.PointOnCircle.X;
            point2.Y = ContextMenuWindow.Instance.PointOnCircle.Y;

            List<ZenmevelPoint> spotsToPutShipsOn = new List<ZenmevelPoint>();

            // The unit's lone radius is carried into FInt arithmetic by multiplying with
            // FInt.FromParts( 1, 0 ); the diameter is passed on as the spot spacing.
            int radius = this.DataOfUnitBeingPlaced.Immutable.LoneUnitRadius;
            FInt spotRadius = radius * FInt.FromParts( 1, 0 );
            FInt spotDiameter = spotRadius * 2;


            // Fills the list with the points of the first line between the two points, given
            // shipsToPlace, the spot diameter and packItIn.
            ShapeMoveFunctions.FillListWithPointsOnLine_NonSim( spotsToPutShipsOn, point1, point2, this.shipsToPlace, spotDiameter, this.packItIn );
            if ( spotsToPutShipsOn.Count > 0 )
            {
                //recenter it
                ZenmevelPoint middleOfList;
                // The midpoint of the first and last spots of the first line (integer division);
                // with ends (0,0) and (100,40) it is (50,20). It is taken before extra lines are
                // added, so only the first line is centered on the origin.
                middleOfList.X = ( spotsToPutShipsOn[0].X + spotsToPutShipsOn[spotsToPutShipsOn.Count - 1].X ) / 2;
                middleOfList.Y = ( spotsToPutShipsOn[0].Y + spotsToPutShipsOn[spotsToPutShipsOn.Count - 1].Y ) / 2;

                // The length of the first line is fixed here so the loops below copy only the
                // first line and never the copies they append.
                int oldCount = spotsToPutShipsOn.Count;

                int dx;
                int dy;

                // With a single spot there is no neighbour to give a step, so twice the diameter
                // is used along X; with a diameter of 20, dx is 40 and dy is 0.
                if ( spotsToPutShipsOn.Count == 1 )
                {
                    dx = ( spotDiameter * 2 ).GetNearestIntPreferringHigher();
                    dy = 0;
                }
                else
                {
                    // The step between the first two spots gives the direction and spacing of the
                    // line.
                    dx = spotsToPutShipsOn[1].X - spotsToPutShipsOn[0].X;
                    dy = spotsToPutShipsOn[1].Y - spotsToPutShipsOn[0].Y;
                }

                // sideStep runs -1, +1, -2, +2, and so on: i=1 gives 1, negated to -1; i=2 gives
                // 1; i=3 gives 2, negated to -2. Extra lines therefore alternate sides and move
                // outward, and the final count is oldCount times linesToPlace.
                for ( int i = 1; i < this.linesToPlace; i++ )
                {
                    //with each new one, go alternately to the left or the right, widening step by step
                    int sideStep = (i - 1) / 2 + 1;
                    if ( i % 2 == 1 )
                        sideStep *= -1; //to the right

                    ZenmevelPoint adjust;
                    // (dy, -dx) is at a right angle to the line step and has the same length, so
                    // lines are as far apart as ships within a line; for dx=20, dy=0 and sideStep
                    // -1 the shift is (0, 20).
                    adjust.X = dy * sideStep; //we want to move along an axis straight at a right angle from the normally pointed dir
                    adjust.Y = -dx * sideStep; //x for y, negative for x
                    for ( int j = 0; j < oldCount; j++ )
                    {
                        ZenmevelPoint oldPoint = spotsToPutShipsOn[j];
                        spotsToPutShipsOn.Add( ZenmevelPoint.Create( oldPoint.X + adjust.X, oldPoint.Y + adjust.Y ) );
                    }
                }

                //now recenter the entire list
                for ( int i = 0; i < spotsToPutShipsOn.Count; i++ )
                {
                    // ZenmevelPoint is a struct, so the shifted copy must be written back into the
                    // list, as the next lines do.
                    ZenmevelPoint point = spotsToPutShipsOn[i];
                    point.X -= middleOfList.X;
                    point.Y -= middleOfList.Y;
                    spotsToPutShipsOn[i] = point;
                }
            }

            // A new template replaces the shared one; if the filler produced no spots it holds no
            // placements.
            Game.Instance.ShipPlacementConstructionTemplate = new ConstructionTemplate();
            foreach ( ZenmevelPoint spotToPutShipOn in spotsToPutShipsOn )
            {
                // Each offset is paired with the type of the unit being placed.
                Game.Instance.ShipPlacementConstructionTemplate.UnitPlacements.Add( new RefPair<ZenmevelPoint, ForegroundObjectType>( spotToPutShipOn, this.DataOfUnitBeingPlaced.Immutable.Type ) );
            }
        }

        /// <summary>
        /// Applies a key bind to the placement settings and rebuilds the template at once; the next
        /// Refresh sees the changed values and rebuilds the menu.
        /// </summary>
        public void HandleKeyBind(KeyBind Bind )
        {
            switch ( Bind )
            {
                case KeyBind.ContextMenu_ArcPlace_IncreaseShipsToPlace:
                case KeyBind.ContextMenu_ArcPlace_DecreaseShipsToPlace:
                    // The step is 1, times 10 with the thousands modifier, times 5 with the
                    // hundreds modifier, so 50 with both. It is negated for decrease, then the
                    // count is clamped to 1..9999; for example 10 decreased with both modifiers
                    // gives -40 and is clamped to 1.
                    int increaseConsoleCount = 1;
                    if ( Game.Instance.ActiveKeyBinds[(int)KeyBind.ModifierIfPressIsThousands] )
                        increaseConsoleCount *= 10;
                    if ( Game.Instance.ActiveKeyBinds[(int)KeyBind.ModifierIfPressIsHundreds] )
                        increaseConsoleCount *= 5;

                    if ( Bind == KeyBind.ContextMenu_ArcPlace_DecreaseShipsToPlace )
                        increaseConsoleCount *= -1;

                    this.shipsToPlace += increaseConsoleCount;
                    if ( this.shipsToPlace < 1 )
                        this.shipsToPlace = 1;
                    if ( this.shipsToPlace > 9999 )
                        this.shipsToPlace = 9999;

                    // If the points are not set yet the template is left unchanged, but the new
                    // count is kept and used later.
                    RecalculateConstructionTemplate();
                    break;
                case KeyBind.ContextMenu_ArcPlace_IncreaseLinesToPlace:
                case KeyBind.ContextMenu_ArcPlace_DecreaseLinesToPlace:
                    // The line count always moves by exactly one, with the same 1..9999 clamp.
                    int increaseLinesToPlace = 1;

                    if ( Bind == KeyBind.ContextMenu_ArcPlace_DecreaseLinesToPlace )
                        increaseLinesToPlace *= -1;

                    this.linesToPlace += increaseLinesToPlace;
                    if ( this.linesToPlace < 1 )
                        this.linesToPlace = 1;
                    if ( this.linesToPlace > 9999 )
                        this.linesToPlace = 9999;

                    RecalculateConstructionTemplate();
                    break;
                case KeyBind.ContextMenu_ArcPlace_TogglePackItIn:
                    // Toggles packing, which is passed to the line filler on the next rebuild.
                    this.packItIn = !this.packItIn;
                    RecalculateConstructionTemplate();
                    break;
            }
        }
    }

    /// <summary>
    /// Top-level menu for selected objects; its entries depend on what the selection can do.
    /// </summary>
    public class GenericForegroundObjectTopLevelContextMenuItemSet : ContextMenuItemSet<ContextMenuItem>
    {
        private GenericForegroundObjectTopLevelContextMenuItemSet()
        {
            this.InputContext = InputContext.ContextMenu_Selection_TopLevel;
        }
        public static readonly GenericForegroundObjectTopLevelContextMenuItemSet Instance = new GenericForegroundObjectTopLevelContextMenuItemSet();

        /// <summary>
        /// Items are built only on a forced refresh; ordinary calls return false and keep the
        /// current list.
        /// </summary>
        public override bool Refresh( bool ForceFullRefresh )
        {
            List<ForegroundObject> objects = Game.Instance.selectedObjs;
            // An empty selection empties the menu and reports a rebuild so the buttons are
            // cleared.
            if ( objects == null || objects.Count == 0 )
            {
                this.MenuItems.Clear();
                return true;
            }

            if ( ForceFullRefresh )
            {
                this.MenuItems.Clear();
                // Special move and Stop are always the first two entries.
                MenuItems.Add( new KeyBindContextMenuItem( KeyBind.SelectionContextMenuTop_OpenMoveContextMenu, Language.Current.GetValue( "ContextMenu_SpecialMove" ) ) );
                MenuItems.Add( new KeyBindContextMenuItem( KeyBind.SelectionContextMenuTop_Stop, Language.Current.GetValue( "ContextMenu_Stop" ) ) );

                bool showAutoExplore = false;
                bool showAutoGatherKnowledge = false;
                bool atLeastOneEligible = false;
                ForegroundObjectType uniqueUnitType = ForegroundObjectType.None;
                bool allOfUniqueUnitType = false;
                bool mixOfForms = false;

                bool canBeTransported = false;
                bool canScrap = false;

                // A single pass sets each flag when at least one selected unit qualifies.
                foreach ( ForegroundObject fg in objects )
                {
                    if ( fg.UnitData.Immutable.CanScrap )
                        canScrap = true;
                    if ( fg.UnitData.Immutable.IsScout && !fg.UnitData.Immutable.IsHeroShip )
                        showAutoExplore = true;
                    if ( fg.UnitData.Immutable.IsEligibleForConstructionTemplates )
                        atLeastOneEligible = true;
                    if ( fg.UnitData.Immutable.BaseKnowledgeProduction > 0 && fg.UnitData.MoveSpeed > 0 )
                        showAutoGatherKnowledge = true;

                    if ( fg.UnitData.Immutable.CanBeTransported )
                        canBeTransported = true;

                    // Only units with ship attachment points are compared here;
                    // allOfUniqueUnitType stays true while they all share one type. Once a second
                    // type appears, mixOfForms stops further checks and the flag stays false.
                    if ( !mixOfForms )
                    {
                        if ( fg.UnitData.Immutable.ShipAttachmentPoints != null && fg.UnitData.Immutable.ShipAttachmentPoints.Length > 0 )
                        {
                            if ( ( uniqueUnitType == ForegroundObjectType.None ) || uniqueUnitType == fg.UnitData.Immutable.Type )
                            {
                                uniqueUnitType = fg.UnitData.Immutable.Type;
                                allOfUniqueUnitType = true;
                            }
                            else
                            {
                                if ( uniqueUnitType != fg.UnitData.Immutable.Type )
                                {
                                    allOfUniqueUnitType = false;
                                    mixOfForms = true;
                                    continue;
                                }
                            }
                        }
                    }
                }

                // From here the entries are added in a fixed order: auto-load, auto-explore with
                // auto-picket, auto-gather, scrap, arc place, the two reference entries, then ship
                // design.
                if ( canBeTransported )
                    MenuItems.Add( new KeyBindContextMenuItem( KeyBind.SelectionContextMenuTop_AutoLoad, KeyBindData.GetDataForBind( KeyBind.SelectionContextMenuTop_AutoLoad ).Name ) );

                if ( showAutoExplore )
                {
                    MenuItems.Add( new KeyBindContextMenuItem( KeyBind.SelectionContextMenuTop_SetAutoExplore, Language.Current.GetValue( "ContextMenu_SetAutoExplore" ) ) );
                    MenuItems.Add( new KeyBindContextMenuItem( KeyBind.AutoPicket, KeyBindData.GetDataForBind( KeyBind.AutoPicket ).Name ) );
                }

                if ( showAutoGatherKnowledge )
                    MenuItems.Add( new KeyBindContextMenuItem( KeyBind.SelectionContextMenuTop_SetAutoGatherKnowledge, Language.Current.GetValue( "ContextMenu_SetAutoGatherKnowledge" ) ) );

                if ( canScrap )
                    MenuItems.Add( new ClickDelegateContextMenuItem( delegate( ContextMenuClickData a )
                                                                          {
                                                                              ContextMenuWindow.Instance.ShouldBeDrawnNextGUIFrame = false;
                                                                              Game.Instance.ScrapSelectionAfterConfirming();
                                                                          }, Language.Current.GetValue( "ContextMenu_Scrap" ) ) );

                bool atLeastOneEconomy = false;
                if ( objects.Count > 0 )
                {
                    ForegroundObject fg = objects[0];
                    if ( fg.UnitData.Immutable.BuyCategories != null )
                    {
                        foreach ( BuyCategory cat in fg.UnitData.Immutable.BuyCategories )
                        {
                            if ( cat == BuyCategory.Economy )
                            {
                                atLeastOneEconomy = true;
                                break;
                            }
                        }
                    }
                }

                // Arc placement is offered only when the default single-placement template holds a
                // real unit type and the local player has a non-null entry for it, the same state
                // ArcPlaceContextMenuItemSet.Refresh needs.
                ConstructionTemplate toggleTemplate = Game.Instance.ShipPlacementConstructionTemplate;
                if ( toggleTemplate == Game.Instance.DefaultSinglePlacementConstructionTemplate && toggleTemplate.UnitPlacements.Count > 0 && toggleTemplate.UnitPlacements[0].RightItem != ForegroundObjectType.None )
                {
                    Player player = Game.Instance.GetLocalPlayer( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor );
                    ForegroundUnitType type = player.UnitTypes[(int)toggleTemplate.UnitPlacements[0].RightItem];
                    if ( type != null )
                        MenuItems.Add( new KeyBindContextMenuItem( KeyBind.SelectionContextMenuTop_OpenArcPlaceContextMenu, Language.Current.GetValue( "ContextMenu_ArcPlace" ) ) );
                }

                bool humanOnly = false;
                {
                    foreach ( Player otherPlayer in Game.Instance.players )
                    {
                        if ( otherPlayer.Number == Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) )
                            continue; //skip self
                        if ( !otherPlayer.GetIsHumanOrAIPlayerInTheGame() )
                            continue;
                        humanOnly = true;
                        break;
                    }
                }

                MenuItems.Add( new KeyBindContextMenuItem(KeyBind.SelectionContextMenuTop_OpenReferenceForShip, KeyBindData.GetDataForBind(KeyBind.SelectionContextMenuTop_OpenReferenceForShip ).Name ) );

                // The target reference entry appears if any selected object has a kill target
                // whose type is not None; the first one found ends the search.
                ForegroundObject singleTargetLocked = null;
                foreach ( ForegroundObject obj in Game.Instance.selectedObjs )
                {
                    if ( obj.ObjectToKill != null && obj.ObjectToKill.UnitData.Immutable.Type != ForegroundObjectType.None )
                    {
                        singleTargetLocked = obj.ObjectToKill;
                        break;
                    }
                }
                if ( singleTargetLocked != null )
                    MenuItems.Add( new KeyBindContextMenuItem( KeyBind.SelectionContextMenuTop_OpenReferenceForTarget, KeyBindData.GetDataForBind( KeyBind.SelectionContextMenuTop_OpenReferenceForTarget ).Name ) );

                // Ship design is offered only when every selected unit with attachment points has
                // the same type.
                if ( allOfUniqueUnitType )
                    MenuItems.Add( new KeyBindContextMenuItem( KeyBind.SelectionContextMenuTop_OpenShipDesignForTarget, KeyBindData.GetDataForBind( KeyBind.SelectionContextMenuTop_OpenShipDesignForTarget ).Name ) );

                return true;
            }

            return false;
        }
    }
    /// <summary>
    /// Menu for choosing recipients among up to eight players and an amount of metal to give them.
    /// </summary>
    public class GiveResourcesContextMenuItemSet : ContextMenuItemSet<ContextMenuItem>
    {
        private GiveResourcesContextMenuItemSet()
        {
            this.InputContext = InputContext.ContextMenu_GiveResources;
        }
        public static readonly GiveResourcesContextMenuItemSet Instance = new GiveResourcesContextMenuItemSet();

        /// <summary>
        /// Amount of metal to give, shown in the metal entry; lastAmountOfMetalToGive is its copy
        /// from the previous Refresh.
        /// </summary>
        public int AmountOfMetalToGive;
        private int lastAmountOfMetalToGive;
        /// <summary>
        /// One flag per player ordinal 0..7, marking chosen recipients; the last-seen array has the
        /// same length and is compared in Refresh.
        /// </summary>
        public bool[] IsIndicated_ByPlayerOrdinal = new bool[8];
        private bool[] lastIsIndicated_ByPlayerOrdinal = new bool[8];

        public override bool Refresh( bool ForceFullRefresh )
        {
            bool refreshNeeded;
            if ( ForceFullRefresh )
                refreshNeeded = true;
            else
            {
                // A rebuild is needed when the amount changed or any recipient flag changed; the
                // flag scan stops at the first difference.
                refreshNeeded = this.lastAmountOfMetalToGive != this.AmountOfMetalToGive;
                if ( !refreshNeeded )
                {
                    for ( int i = 0; i < 8; i++ )
                    {
                        if ( this.lastIsIndicated_ByPlayerOrdinal[i] != this.IsIndicated_ByPlayerOrdinal[i] )
                        {
                            refreshNeeded = true;
                            break;
                        }
                    }
                }
            }

            // The flags are copied element by element so the snapshot stays separate from the live
            // array and later changes are still detected.
            this.lastAmountOfMetalToGive = this.AmountOfMetalToGive;
            for ( int i = 0; i < 8; i++ )
            {
                this.lastIsIndicated_ByPlayerOrdinal[i] = this.IsIndicated_ByPlayerOrdinal[i];
            }

            if ( refreshNeeded )
            {
                MenuItems.Clear();

                // Requires Game.Instance.players to have at least eight entries; the local player
                // and players that may not receive resources get no entry.
                for ( int i = 0; i < 8; i++ )
                {
                    if ( Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) == i )
                        continue; //skip ourselves

                    Player other = Game.Instance.players[i];
                    if ( !other.GetMayBeGivenResourcesOrShips() )
                        continue;

                    KeyBind toggleBind = GetKeyBindForTogglingGivingToPlayerNumber( i );

                    // An asterisk before the name marks a chosen recipient.
                    MenuItems.Add( new KeyBindContextMenuItem( toggleBind, ( IsIndicated_ByPlayerOrdinal[i] ? "*" : string.Empty ) + other.Name ));
                }

                // Metal entry with increase and decrease binds, then Give and Back; Back returns
                // to the top-level set.
                MenuItems.Add( new KeyBindContextMenuItem( KeyBind.ContextMenu_GiveResources_IncreaseMetal, KeyBind.ContextMenu_GiveResources_DecreaseMetal, Language.Metal + ":" + AmountOfMetalToGive ) );
                MenuItems.Add( new KeyBindContextMenuItem( KeyBind.ContextMenu_GiveResources_ExecuteGive, KeyBindData.GetDataForBind( KeyBind.ContextMenu_GiveResources_ExecuteGive ).Name ) );
                MenuItems.Add( new SwitchMenuContextMenuItem( TopLevelContextMenuItemSet.Instance, Language.Current.GetValue( "ContextMenu_Back" ) ) );

                return true;
            }

            return false;
        }
        /// <summary>
        /// Maps ordinal 0..7 to the toggle binds for players 1..8, so 2 gives
        /// ToggleGivingToPlayer3; anything outside that range gives KeyBind.None.
        /// </summary>
        static KeyBind GetKeyBindForTogglingGivingToPlayerNumber( int PlayerNumber )
        {
            if ( PlayerNumber < 0 || PlayerNumber >= 8 )
                return KeyBind.None;

            switch ( PlayerNumber )
            {
                case 0: return KeyBind.ContextMenu_GiveResources_ToggleGivingToPlayer1;
                case 1: return KeyBind.ContextMenu_GiveResources_ToggleGivingToPlayer2;
                case 2: return KeyBind.ContextMenu_GiveResources_ToggleGivingToPlayer3;
                case 3: return KeyBind.ContextMenu_GiveResources_ToggleGivingToPlayer4;
                case 4: return KeyBind.ContextMenu_GiveResources_ToggleGivingToPlayer5;
                case 5: return KeyBind.ContextMenu_GiveResources_ToggleGivingToPlayer6;
                case 6: return KeyBind.ContextMenu_GiveResources_ToggleGivingToPlayer7;
                case 7: return KeyBind.ContextMenu_GiveResources_ToggleGivingToPlayer8;
            }

            return KeyBind.None;
        }
    }
    /// <summary>
    /// Menu for the map button; it offers the minimap and galaxy map, or planet view when the
    /// galaxy view is shown.
    /// </summary>
    public class MapButtonContextMenuItemSet : ContextMenuItemSet<ContextMenuItem>
    {
        private MapButtonContextMenuItemSet()
        {
            this.InputContext = InputContext.ContextMenu_MapButton;
        }
        public static readonly MapButtonContextMenuItemSet Instance = new MapButtonContextMenuItemSet();

        /// <summary>
        /// Set to true by the minimap entry; nothing in this class resets it.
        /// </summary>
        public bool ForcingMinimapOpen;

        public override bool Refresh( bool ForceFullRefresh )
        {
            // Items are built only on a forced refresh, and Refresh always returns false, so
            // PopulateButtonSet refills the buttons only when forced.
            if ( ForceFullRefresh )
            {
                this.MenuItems.Clear();
                if ( !Game.Instance.ShowGalaxyView )
                {
                    this.MenuItems.Add( new ClickDelegateContextMenuItem( delegate( ContextMenuClickData a )
                                                                          {
                                                                              // The view is checked again at click time because it
                                                                              // may have changed since the menu was built; the
                                                                              // click then does nothing.
                                                                              if ( !Game.Instance.ShowGalaxyView ) //block alt enter
                                                                              {
                                                                                  Game.Instance.PlaySound( "TabChange", SoundType.Interface );
                                                                                  this.ForcingMinimapOpen = true;
                                                                                  ContextMenuWindow.Instance.ShouldBeDrawnNextGUIFrame = false;
                                                                              }
                                                                          }, Language.Current.GetValue( "ContextMenu_Minimap" ) ) );
                    MenuItems.Add( new ClickDelegateContextMenuItem( delegate( ContextMenuClickData a )
                                                                          {
                                                                              if ( !Game.Instance.ShowGalaxyView ) //block alt enter
                                                                              {
                                                                                  Game.Instance.PlaySound( "TabChange", SoundType.Interface );
                                                                                  Game.Instance.SwitchBetweenPlanetAndGalaxyView();
                                                                                  ContextMenuWindow.Instance.ShouldBeDrawnNextGUIFrame = false;
                                                                              }
                                                                          }, Language.Current.GetValue( "ContextMenu_OpenGalaxyMap" ) ) );
                }
                else
                {
                    this.MenuItems.Add( new ClickDelegateContextMenuItem( delegate( ContextMenuClickData a )
                                                                          {
                                                                              if ( Game.Instance.ShowGalaxyView ) //block alt enter
                                                                              {
                                                                                  Game.Instance.PlaySound( "TabChange", SoundType.Interface );
                                                                                  Game.Instance.SwitchBetweenPlanetAndGalaxyView();
                                                                                  ContextMenuWindow.Instance.ShouldBeDrawnNextGUIFrame = false;
                                                                              }
                                                                          }, Language.Current.GetValue( "ContextMenu_PlanetView" ) ) );
                }
            }

            // Always false; a forced refresh still repopulates because PopulateButtonSet also
            // checks ForceFullRefresh.
            return false;
        }
    }

