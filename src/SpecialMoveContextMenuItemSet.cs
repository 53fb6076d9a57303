/*
 * A singleton context menu for issuing a configured move: a plain destination move, a formation
 * move or an arc move. HandleKeyBind, driven by the menu's key bind items and by hotkeys, toggles
 * the mode flags. Refresh rebuilds the item list only when those flags, or the placement state
 * held in ContextMenuWindow.Instance, differ from the Last* snapshot taken on the previous call.
 * CheckOutsideMouseDownEvent takes clicks on the world and stores them into the window's
 * DestinationPoint and PointOnCircle, or cancels a pending placement. IssueSpecialMoveOrder then
 * turns those points and flags into one ArcMove, SetFormation or SetMoveDestination command for
 * the selected objects. Points are cleared by assigning ZeroZeroInstance and are tested with
 * Mat.IsPointEmpty.
 */
using Zenmevel.Universal;
using System.Text;
using System.Collections.Generic;

/// <summary>
/// The context menu when specifically setting a move destination
/// </summary>
public class SpecialMoveContextMenuItemSet : ContextMenuItemSet<ContextMenuItem>
{
    /// <summary>
    /// The arc changes in 30-degree steps and is clamped between MIN_DEGREES and MAX_DEGREES; for
    /// example, 330 + 30 gives 360, and 360 + 30 is clamped back to 360.
    /// </summary>
    public const int DEGREES_OF_ARC_INCREMENT = 30;
    public const int MAX_DEGREES = 360;//360 is a circle
    public const int MIN_DEGREES = 30;

    /// <summary>
    /// Public mode flags, toggled by HandleKeyBind and read by Refresh and IssueSpecialMoveOrder.
    /// </summary>
    public bool IsGroupMove;
    public bool IsFormationMove;
    public bool IsAttackMove;
    public bool IsFreeRoamingDefenderMove;
    public bool IsQueuedMove;
    /// <summary>
    /// Right-click catching is stored separately for plain and arc moves and is read only through
    /// IsCatchingRightClicks. It starts off for plain moves and on for arc moves.
    /// </summary>
    private bool IsCatchingRightClicks_Move;
    private bool IsCatchingRightClicks_ArcMove = true;
    /// <summary>
    /// When set, a forced refresh keeps the current flags instead of reloading them from the
    /// selected ships.
    /// </summary>
    public bool IsRememberingModes;
    public bool IsArcMoveEnabled;
    public int DegreesOfArc = 360;//360 is a circle; defaults at 360, so a regular move
    public bool IsFilledArc;
    /// <summary>
    /// Public, unlike the other snapshot fields; it records the window's IsSettingPointOnCircle at
    /// the last refresh.
    /// </summary>
    public bool LastIsSettingPointOnCircle;

    //variables which help us determine if we need to refresh the context menu
    private bool LastIsGroupMove;
    private bool LastIsFormationMove;
    private bool LastIsAttackMove;
    private bool LastIsFreeRoamingDefenderMove;
    private bool LastIsQueuedMove;
    private bool LastIsCatchingRightClicks;
    private bool LastIsRememberingModes;
    private bool LastIsArcMoveEnabled;
    /// <summary>
    /// Starts at 360 to match DegreesOfArc, so the first unforced refresh sees no change in the
    /// arc.
    /// </summary>
    private int LastDegreesOfArc = 360;
    private bool LastIsFilledArc;
    private ZenmevelPoint LastPointOnCircle = ZenmevelPoint.ZeroZeroInstance;

    // ===================================================== // SINGLETON // ===================================================== //
    public static readonly SpecialMoveContextMenuItemSet Instance = new SpecialMoveContextMenuItemSet();
    /// <summary>
    /// Private, so Instance is the only object of this type.
    /// </summary>
    private SpecialMoveContextMenuItemSet()
    {
        InputContext = InputContext.ContextMenu_SpecialMove;//this needs to be set in order to get hotkey inputs when the context menu isn't open
    }
    // ======================================================================================================================= //

    public override bool Refresh(bool ForceFullRefresh)
    {
        // With no selection the list is emptied and true is returned, so the caller treats the
        // menu as changed.
        List<ForegroundObject> selectedObjs = Game.Instance.selectedObjs;
        if (selectedObjs == null || selectedObjs.Count == 0)
        {
            MenuItems.Clear();
            return true;
        }

        //don't carry over the previous move destination point
        if (ForceFullRefresh)
        {
            // A forced refresh clears both points and turns their drawing on, so a new menu never
            // starts with an old placement.
            ContextMenuWindow.Instance.ShouldDrawDestination = true;
            ContextMenuWindow.Instance.DestinationPoint = ZenmevelPoint.ZeroZeroInstance;
            ContextMenuWindow.Instance.ShouldDrawArcRadius = true;
            ContextMenuWindow.Instance.PointOnCircle = ZenmevelPoint.ZeroZeroInstance;
        }

        //determine if we actually need a refresh
        bool NeedsRefresh;
        if (ForceFullRefresh)
        {
            NeedsRefresh = true;
            if (!IsRememberingModes)
            {
                // Fills the four move flags through out parameters from the current selection,
                // overwriting whatever was toggled earlier.
                Game.Instance.SetMoveFlagsFromSelectedShips(out IsGroupMove, out IsFormationMove, out IsAttackMove, out IsFreeRoamingDefenderMove);
            }
        }
        else
        {
            // Besides the flags, this compares the window's circle point and its placement flag,
            // so placing a point also rebuilds the menu and its explanation text.
            NeedsRefresh = LastIsGroupMove != IsGroupMove ||
                        LastIsFormationMove != IsFormationMove ||
                        LastIsAttackMove != IsAttackMove ||
                        LastIsFreeRoamingDefenderMove != IsFreeRoamingDefenderMove ||
                        LastIsQueuedMove != IsQueuedMove ||
                        LastIsCatchingRightClicks != IsCatchingRightClicks ||
                        LastIsRememberingModes != IsRememberingModes ||
                        LastIsArcMoveEnabled != IsArcMoveEnabled ||
                        LastDegreesOfArc != DegreesOfArc ||
                        LastIsFilledArc != IsFilledArc ||
                        LastPointOnCircle != ContextMenuWindow.Instance.PointOnCircle ||
                        LastIsSettingPointOnCircle != ContextMenuWindow.Instance.IsSettingPointOnCircle;
        }

        //register the last flags used
        LastIsGroupMove = IsGroupMove;
        // The snapshot is taken on every call, forced or not, so the next call compares against
        // the state seen now.
        LastIsFormationMove = IsFormationMove;
        LastIsAttackMove = IsAttackMove;
        LastIsFreeRoamingDefenderMove = IsFreeRoamingDefenderMove;
        LastIsQueuedMove = IsQueuedMove;
        LastIsCatchingRightClicks = IsCatchingRightClicks;
        LastIsRememberingModes = IsRememberingModes;
        LastIsArcMoveEnabled = IsArcMoveEnabled;
        LastDegreesOfArc = DegreesOfArc;
        LastIsFilledArc = IsFilledArc;
        LastPointOnCircle = ContextMenuWindow.Instance.PointOnCircle;
        LastIsSettingPointOnCircle = ContextMenuWindow.Instance.IsSettingPointOnCircle;

        //add some dynamic text for the arc move
        if (NeedsRefresh)
        {
            if (IsArcMoveEnabled)
            {
                // The arc explanation follows placement progress: first ask for the circle centre,
                // then for a point on the circle, and once both are placed, show a single space.
                if (Mat.IsPointEmpty(ContextMenuWindow.Instance.DestinationPoint))
                {
                    ExplanationBuffer.Add(Language.Current.GetValue("ArcMoveExplanation_1_SetCircleCenter"));
                }
                else if (Mat.IsPointEmpty(ContextMenuWindow.Instance.PointOnCircle))
                {
                    ExplanationBuffer.Add(Language.Current.GetValue("ArcMoveExplanation_2_SetPointOnCircle"));
                }
                else
                {
                    ExplanationBuffer.Add(' ');
                }
            }
            else
            {
                ExplanationBuffer.Add(' ');
            }

            //clear out the current menu items.
            MenuItems.Clear();

            // In arc mode, set-destination, formation, execute and the right-click toggle are left
            // out, and the degrees and filled-arc items are added instead.
            if (!IsArcMoveEnabled)
            {
                MenuItems.Add(new KeyBindContextMenuItem(KeyBind.ContextMenu_Move_SetDestination, Language.Current.GetValue("ContextMenu_SetDestination")));
            }
            if (IsArcMoveEnabled)
            {
                // The degrees item uses the two-bind constructor, so left click raises the arc and
                // right click lowers it. The current value is appended to the label, for example
                // the label followed by 120.
                MenuItems.Add(new KeyBindContextMenuItem(KeyBind.ContextMenu_Move_IncreaseDegreesOfArc, KeyBind.ContextMenu_Move_DecreaseDegreesOfArc, Language.Current.GetValue("ArcMove_DegreesOfArc") + DegreesOfArc));
                MenuItems.Add(new KeyBindContextMenuItem(KeyBind.ContextMenu_Move_ToggleIsFilledArc, (IsFilledArc ? "*" : string.Empty) + KeyBindData.GetDataForBind(KeyBind.ContextMenu_Move_ToggleIsFilledArc).Name));
            }
            // A leading "*" marks a toggle that is currently on.
            MenuItems.Add(new KeyBindContextMenuItem(KeyBind.ContextMenu_Move_ToggleGroupMove, (IsGroupMove ? "*" : string.Empty) + Language.Current.GetValue("ContextMenu_GroupMove")));
            if (!IsArcMoveEnabled)
            {
                MenuItems.Add(new KeyBindContextMenuItem(KeyBind.ContextMenu_Move_ToggleFormationMove, (IsFormationMove ? "*" : string.Empty) + Language.Current.GetValue("ContextMenu_FormationMove")));
            }
            // The stance label favours free-roaming over attack; when neither is set, it shows
            // fire-while-moving.
            MenuItems.Add(new KeyBindContextMenuItem(KeyBind.ContextMenu_Move_ToggleMoveStance, Language.Current.GetValue(IsFreeRoamingDefenderMove ? "ContextMenu_FreeRoamingDefenderMove" : IsAttackMove ? "ContextMenu_AttackMove" : "ContextMenu_FireWhileMoving")));
            MenuItems.Add(new KeyBindContextMenuItem(KeyBind.ContextMenu_Move_ToggleQueuedMove, (IsQueuedMove ? "*" : string.Empty) + Language.Current.GetValue("ContextMenu_QueuedMove")));
            if (!IsArcMoveEnabled)
            {                
                MenuItems.Add(new KeyBindContextMenuItem(KeyBind.ContextMenu_Move_Execute, Language.Current.GetValue("ContextMenu_Execute")));
            }
            if (!IsArcMoveEnabled)
            {
                MenuItems.Add(new KeyBindContextMenuItem(KeyBind.ContextMenu_Move_ToggleTreatRightClickAsShiftExecute, (IsCatchingRightClicks ? "*" : string.Empty) + KeyBindData.GetDataForBind(KeyBind.ContextMenu_Move_ToggleTreatRightClickAsShiftExecute).Name));
            }
            MenuItems.Add(new KeyBindContextMenuItem(KeyBind.ContextMenu_Move_ToggleRememberModes, (IsRememberingModes ? "*" : string.Empty) + KeyBindData.GetDataForBind(KeyBind.ContextMenu_Move_ToggleRememberModes).Name));
            // Back switches to the top-level object menu.
            MenuItems.Add(new SwitchMenuContextMenuItem(GenericForegroundObjectTopLevelContextMenuItemSet.Instance, Language.Current.GetValue("ContextMenu_Back")));

            // True means the list was rebuilt; false means nothing changed since the last call.
            return true;
        }

        return false;
    }

    public override ContextMenuCheckOutsideMouseDownEventResultType CheckOutsideMouseDownEvent(ClickType ClickType)
    {
        if (ClickType == ClickType.Left)
        {
            // A pending destination placement is handled before a pending circle-point placement;
            // HandleKeyBind keeps at most one of them set at a time.
            if (ContextMenuWindow.Instance.IsSettingDestination)
            {
                ContextMenuWindow.Instance.DestinationPoint = ZenmevelMouseInput.NonGUIInstance.WorldPoint;
                ContextMenuWindow.Instance.IsSettingDestination = false;
                return ContextMenuCheckOutsideMouseDownEventResultType.EventHadResultShouldNotTryToCloseContextMenu;
            }
            if (ContextMenuWindow.Instance.IsSettingPointOnCircle)
            {
                ContextMenuWindow.Instance.PointOnCircle = ZenmevelMouseInput.NonGUIInstance.WorldPoint;
                ContextMenuWindow.Instance.IsSettingPointOnCircle = false;
                return ContextMenuCheckOutsideMouseDownEventResultType.EventHadResultShouldNotTryToCloseContextMenu;
            }
            // With nothing pending, a left click has no result here and the caller decides what to
            // do.
            return ContextMenuCheckOutsideMouseDownEventResultType.EventHadNoResult;
        }

        if (ClickType == ClickType.Right)
        {
            // When catching right clicks in plain mode, one right click sets the destination,
            // issues the move and asks to close. In arc mode, the first right click sets the
            // centre and starts circle-point placement; the next one sets the circle point and
            // issues the move.
            if (IsCatchingRightClicks)
            {
                if (!IsArcMoveEnabled || Mat.IsPointEmpty(ContextMenuWindow.Instance.DestinationPoint))
                {
                    ContextMenuWindow.Instance.DestinationPoint = ZenmevelMouseInput.NonGUIInstance.WorldPoint;
                    ContextMenuWindow.Instance.IsSettingDestination = false;
                    if (!IsArcMoveEnabled)
                    {
                        IssueSpecialMoveOrder();
                        return ContextMenuCheckOutsideMouseDownEventResultType.EventHadResultShouldTryToCloseContextMenu;
                    }
                    ContextMenuWindow.Instance.IsSettingPointOnCircle = true;
                    return ContextMenuCheckOutsideMouseDownEventResultType.EventHadResultShouldNotTryToCloseContextMenu;
                }
                // Reached only in arc mode once a centre is set, so this click completes the
                // circle.
                ContextMenuWindow.Instance.PointOnCircle = ZenmevelMouseInput.NonGUIInstance.WorldPoint;
                ContextMenuWindow.Instance.IsSettingDestination = false;
                ContextMenuWindow.Instance.IsSettingPointOnCircle = false;
                IssueSpecialMoveOrder();
                // Both points are cleared after issuing, so the next arc starts again from its
                // centre.
                ContextMenuWindow.Instance.PointOnCircle = ZenmevelPoint.ZeroZeroInstance;
                ContextMenuWindow.Instance.DestinationPoint = ZenmevelPoint.ZeroZeroInstance;
                return ContextMenuCheckOutsideMouseDownEventResultType.EventHadResultShouldTryToCloseContextMenu;
            }
            // When not catching, a right click only cancels a pending placement and keeps the menu
            // open.
            if (ContextMenuWindow.Instance.IsSettingDestination)
            {
                ContextMenuWindow.Instance.IsSettingDestination = false;
                return ContextMenuCheckOutsideMouseDownEventResultType.EventHadResultShouldNotTryToCloseContextMenu;
            }
            if (ContextMenuWindow.Instance.IsSettingPointOnCircle)
            {
                ContextMenuWindow.Instance.IsSettingPointOnCircle = false;
                return ContextMenuCheckOutsideMouseDownEventResultType.EventHadResultShouldNotTryToCloseContextMenu;
            }
            return ContextMenuCheckOutsideMouseDownEventResultType.EventHadNoResult;
        }

        // Click types other than left and right are ignored.
        return ContextMenuCheckOutsideMouseDownEventResultType.EventHadNoResult;
    }

    /// <summary>
    /// Does nothing without a destination; in arc mode, it also does nothing without a circle point
    /// or when the circle point equals the centre.
    /// </summary>
    public void IssueSpecialMoveOrder()
    {
        if (Mat.IsPointEmpty(ContextMenuWindow.Instance.DestinationPoint))
        {
            return;
        }
        if (IsArcMoveEnabled)
        {
            if (Mat.IsPointEmpty(ContextMenuWindow.Instance.PointOnCircle))
            {
                return;
            }
            if (ContextMenuWindow.Instance.DestinationPoint.X == ContextMenuWindow.Instance.PointOnCircle.X &&
                ContextMenuWindow.Instance.DestinationPoint.Y == ContextMenuWindow.Instance.PointOnCircle.Y)
            {
                return;//if the points are the same, that means we don't really know what we're doing, so let's not just bother sending a command for this.
            }
        }

        StringBuilder SelectedShipsAsCommaDelimitedFGObjectNumberList = new StringBuilder();
        int SelectedUnitCount = 0;
        int SelectedFormationListCount = 0;
        // Passed by ref because the call may clear it, which tells this method whether a group
        // move actually took place.
        bool tempIsGroupMove = SpecialMoveContextMenuItemSet.Instance.IsGroupMove;
        // Writes the selected objects into the builder as a comma-delimited list of object numbers
        // and fills in the unit and formation counts.
        Game.Instance.GetSelectedShipsAsCommaDelimitedFGObjectNumberList(
            SelectedShipsAsCommaDelimitedFGObjectNumberList,
            ref SelectedUnitCount,
            ref SelectedFormationListCount,
            false,
            false,
            ref tempIsGroupMove);

        // Both counts are zeroed so a move that is not a group move carries 0 for each.
        if (!tempIsGroupMove)//didn't actually become group move, for better or worse.
        {
            SelectedUnitCount = 0;
            SelectedFormationListCount = 0;
        }

        // An empty list means nothing was eligible, and no command is sent.
        if (SelectedShipsAsCommaDelimitedFGObjectNumberList.Length > 0)
        {
            GameCommand Command;
            if (IsArcMoveEnabled)
            {
                // The radius is the distance from the centre to the circle point, and the angle
                // from the centre to that point is sent as AngleBeforeArc.
                int Radius = Mat.DistanceBetweenPoints(ContextMenuWindow.Instance.DestinationPoint, ContextMenuWindow.Instance.PointOnCircle);
                int AngleBeforeArc = Mat.AngleBetweenPointsDegrees(ContextMenuWindow.Instance.DestinationPoint, ContextMenuWindow.Instance.PointOnCircle).IntValue;
                Command = GameCommand.Create(GameCommandType.ArcMove, false);
                Command.Fill(SelectedShipsAsCommaDelimitedFGObjectNumberList,
                    ContextMenuWindow.Instance.DestinationPoint.X,
                    ContextMenuWindow.Instance.DestinationPoint.Y,
                    IsFreeRoamingDefenderMove ? 2 : (IsAttackMove ? 1 : 0),
                    IsQueuedMove ? 1 : 0,
                    SelectedUnitCount,
                    SelectedFormationListCount,
                    0,
                    Radius,
                    AngleBeforeArc,
                    DegreesOfArc,
                    IsFilledArc ? 1 : 0);
            }
            else if (SpecialMoveContextMenuItemSet.Instance.IsFormationMove)
            {
                // Formation moves are checked only when arc mode is off, since the arc branch
                // comes first.
                Command = GameCommand.Create(GameCommandType.SetFormation, false);
                Command.Fill(SelectedShipsAsCommaDelimitedFGObjectNumberList,
                    ContextMenuWindow.Instance.DestinationPoint.X,
                    ContextMenuWindow.Instance.DestinationPoint.Y,
                    SpecialMoveContextMenuItemSet.Instance.IsFreeRoamingDefenderMove ? 2 : (SpecialMoveContextMenuItemSet.Instance.IsAttackMove ? 1 : 0),
                    SpecialMoveContextMenuItemSet.Instance.IsQueuedMove ? 1 : 0,
                    SelectedUnitCount,
                    SelectedFormationListCount,
                    1);
            }
            else
            {
                Command = GameCommand.Create(GameCommandType.SetMoveDestination, false);
                Command.Fill(SelectedShipsAsCommaDelimitedFGObjectNumberList,
                    ContextMenuWindow.Instance.DestinationPoint.X,
                    ContextMenuWindow.Instance.DestinationPoint.Y,
                    SpecialMoveContextMenuItemSet.Instance.IsFreeRoamingDefenderMove ? 2 : (SpecialMoveContextMenuItemSet.Instance.IsAttackMove ? 1 : 0),
                    SpecialMoveContextMenuItemSet.Instance.IsQueuedMove ? 1 : 0,
                    SelectedUnitCount,
                    SelectedFormationListCount);
            }
            // The command is requested from the game instead of being applied here.
            Game.Instance.RequestGameCommand(Command);
        }
    }

    /// <summary>
    /// Reads and writes whichever right-click field belongs to the current mode, so toggling it in
    /// arc mode leaves the plain-move setting alone.
    /// </summary>
    public bool IsCatchingRightClicks
    {
        get
        {
            if (IsArcMoveEnabled)
            {
                return IsCatchingRightClicks_ArcMove;
            }
            return IsCatchingRightClicks_Move;
        }
        set
        {
            if (IsArcMoveEnabled)
            {
                IsCatchingRightClicks_ArcMove = value;
            }
            else
            {
                IsCatchingRightClicks_Move = value;
            }
        }
    }

    public void HandleKeyBind(KeyBind Bind)
    {
        switch (Bind)
        {
            case KeyBind.ContextMenu_Move_SetDestination:
                // Toggling destination placement also cancels circle-point placement, so only one
                // placement is pending at a time.
                ContextMenuWindow.Instance.IsSettingDestination = !ContextMenuWindow.Instance.IsSettingDestination;
                ContextMenuWindow.Instance.IsSettingPointOnCircle = false;
                break;
            case KeyBind.ContextMenu_Move_ToggleGroupMove:
                IsGroupMove = !IsGroupMove;
                break;
            case KeyBind.ContextMenu_Move_ToggleFormationMove:
                IsFormationMove = !IsFormationMove;
                break;
            case KeyBind.ContextMenu_Move_ToggleMoveStance:
                // The stance cycles from fire-while-moving to attack, from attack to free-roaming,
                // and from free-roaming back to fire-while-moving.
                if (!IsAttackMove)
                {
                    if (!IsFreeRoamingDefenderMove)
                    {
                        IsAttackMove = true;
                    }
                    else
                    {
                        IsFreeRoamingDefenderMove = false;
                    }
                }
                else
                {
                    IsAttackMove = false;
                    IsFreeRoamingDefenderMove = true;
                }
                break;
            case KeyBind.ContextMenu_Move_ToggleQueuedMove:
                IsQueuedMove = !IsQueuedMove;
                break;
            case KeyBind.ContextMenu_Move_Execute:
                // Execute issues the order straight away from the points already placed, subject
                // to the same checks.
                IssueSpecialMoveOrder();
                break;
            case KeyBind.ContextMenu_Move_ToggleTreatRightClickAsShiftExecute:
                IsCatchingRightClicks = !IsCatchingRightClicks;
                break;
            case KeyBind.ContextMenu_Move_ToggleRememberModes:
                IsRememberingModes = !IsRememberingModes;
                break;
            case KeyBind.ContextMenu_Move_IncreaseDegreesOfArc:
                // The arc-only binds return early when arc mode is off, leaving their values
                // unchanged.
                if (!IsArcMoveEnabled)
                {
                    return;
                }
                DegreesOfArc += DEGREES_OF_ARC_INCREMENT;
                if (DegreesOfArc > MAX_DEGREES)
                {
                    DegreesOfArc = MAX_DEGREES;
                }
                break;
            case KeyBind.ContextMenu_Move_DecreaseDegreesOfArc:
                if (!IsArcMoveEnabled)
                {
                    return;
                }
                // For example, 30 - 30 gives 0, which is clamped up to MIN_DEGREES, 30.
                DegreesOfArc -= DEGREES_OF_ARC_INCREMENT;
                if (DegreesOfArc < MIN_DEGREES)
                {
                    DegreesOfArc = MIN_DEGREES;
                }
                break;
            case KeyBind.ContextMenu_Move_ToggleIsFilledArc:
                if (!IsArcMoveEnabled)
                {
                    return;
                }
                IsFilledArc = !IsFilledArc;
                break;
            case KeyBind.ContextMenu_Move_ToggleIsSettingPointOnCircle:
                if (!IsArcMoveEnabled)
                {
                    return;
                }
                // Mirrors set-destination: toggling circle-point placement cancels any pending
                // destination placement.
                ContextMenuWindow.Instance.IsSettingPointOnCircle = !ContextMenuWindow.Instance.IsSettingPointOnCircle;
                ContextMenuWindow.Instance.IsSettingDestination = false;
                break;
        }
    }
}
