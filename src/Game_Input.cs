using System;
using System.Collections.Generic;
using UnityEngine;

public partial class Game
{
    //Keys
    public bool[] ActiveKeyBinds = new bool[Enum.GetValues( typeof( KeyBind ) ).Length];
    public bool[] ActiveKeyboardKeyCodes = new bool[Game.GetKeyCodeCount()]; //indexed by KeyCode value
    public readonly List<KeyBind> KeyBindsActivatedByGUIAliasLastFrame = new List<KeyBind>();
    public bool CanDoFullInputCheck = false;

    /// <summary>
    /// The in-game menu is open; key presses other than the modifiers are then not taken.
    /// </summary>
    public bool IsMenuShowing
    {
        get { return InGameMenu.Instance != null && InGameMenu.Instance.ShouldBeDrawnNextGUIFrame; }
    }

    private static int GetKeyCodeCount()
    {
        int highest = 0;
        foreach ( KeyCode code in Enum.GetValues( typeof( KeyCode ) ) )
        {
            if ( (int)code > highest )
                highest = (int)code;
        }
        return highest + 1;
    }

    //Mouse
    private InputMode inputMode = InputMode.Normal;
    private ZenmevelRectangle SelectionRectangle = ZenmevelRectangle.Create( -1, -1, -1, -1 );
    private ZenmevelPoint SelectionOrigin = ZenmevelPoint.Create( 0, 0 );
    public bool SkipNextMouseUp = false;
    public bool IsMouseDownLeftOnEmpty = false;
    private bool IsMouseDownGalaxyView = false;
    private ZenmevelPoint lastMiddleDragPoint = ZenmevelPoint.Create( -9999, -9999 );
    public float DeltaTimeSinceLastDoubleClickSelect = 0f;
    public bool HadButtonMouseOver = false;

    //Buttons
    public List<GameButton[]> ButtonRows = new List<GameButton[]>();
    public GameButton[] GlobalButtonRow = null;
    public GameButton BuyTechButton = null;
    private GameButton ProductionPlayPauseButton = null;
    private GameButton GiveButton = null;
    private GameButton UnloadButton = null;
    public GameListbox PopupListbox = null;

    /// <summary>
    /// The player the buy and tech buttons act for: the one whose view this process shows.
    /// </summary>
    public int relatedPlayer
    {
        get { return this.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ); }
    }

    public readonly Dictionary<string, BuyCategory> LastBuyGroupCategories = new Dictionary<string, BuyCategory>(); //by Buy.Group
    public readonly TechType[] LastTechGroupCategories = new TechType[3]; //by tech group 1 and 2

    //Selection
    public List<ForegroundObject> selectedObjs = new List<ForegroundObject>();
    public ForegroundObject objectWithCursorOver = null;
    public ForegroundObject buildingObject = null;
    public ZenmevelPoint SelectedCenter = ZenmevelPoint.Create( 0, 0 );
    public int LastCurrentPlanetShipTypesGameSecond = 0;

    /// <summary>
    /// Set whenever the selection changes; selectedObjs, the selection summary flags below and the
    /// buttons that act on the selection are rebuilt by RefreshSelectionIfChanged.
    /// </summary>
    public bool SelectedChangedNonSim = true;
    //one more than the control groups: the summaries also ask about group 10, their catch-all group
    private readonly bool[] selectedObjControlGroupsInternal = new bool[ControlGroupTracker.NUMBER_OF_CONTROL_GROUPS + 1];
    private readonly bool[] selectedObjIconsMyInternal = new bool[GroupIdentifier.MAXIMUM_POSSIBLE_DISTINCT_GROUP_IDENTIFIERS];
    private readonly bool[] selectedObjIconsAlliesInternal = new bool[GroupIdentifier.MAXIMUM_POSSIBLE_DISTINCT_GROUP_IDENTIFIERS];

    /// <summary>True for each control group that a selected unit of the local player belongs to.</summary>
    public bool[] selectedObjControlGroups
    {
        get
        {
            this.RefreshSelectionIfChanged();
            return this.selectedObjControlGroupsInternal;
        }
    }

    /// <summary>True for each group identifier that a selected unit of the local player has.</summary>
    public bool[] selectedObjIconsMy
    {
        get
        {
            this.RefreshSelectionIfChanged();
            return this.selectedObjIconsMyInternal;
        }
    }

    /// <summary>True for each group identifier that a selected unit of another player has.</summary>
    public bool[] selectedObjIconsAllies
    {
        get
        {
            this.RefreshSelectionIfChanged();
            return this.selectedObjIconsAlliesInternal;
        }
    }

    private void RefreshSelectionSummary()
    {
        Array.Clear( this.selectedObjControlGroupsInternal, 0, this.selectedObjControlGroupsInternal.Length );
        Array.Clear( this.selectedObjIconsMyInternal, 0, this.selectedObjIconsMyInternal.Length );
        Array.Clear( this.selectedObjIconsAlliesInternal, 0, this.selectedObjIconsAlliesInternal.Length );

        int localPlayerNumber = this.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor );
        for ( int i = 0; i < this.selectedObjs.Count; i++ )
        {
            ForegroundObject obj = this.selectedObjs[i];
            int groupIdentifier = obj.UnitData.Immutable.GroupIdentifierField;
            if ( obj.UnitData.PlayerNumber == localPlayerNumber )
            {
                if ( groupIdentifier >= 0 )
                    this.selectedObjIconsMyInternal[groupIdentifier] = true;
                if ( obj.ControlGroup != null )
                {
                    for ( int group = 0; group < ControlGroupTracker.NUMBER_OF_CONTROL_GROUPS; group++ )
                    {
                        if ( obj.ControlGroup[group] )
                            this.selectedObjControlGroupsInternal[group] = true;
                    }
                }
            }
            else if ( groupIdentifier >= 0 )
                this.selectedObjIconsAlliesInternal[groupIdentifier] = true;
        }
    }

    //Finding ships on the galaxy map
    public ForegroundUnitType FindShipType = null;
    public ShipType FindShipShipType = ShipType.None;
    public bool IsFindByShipShipType = false;

    //Ship placement
    public ConstructionTemplate ShipPlacementConstructionTemplate = null;
    public ConstructionTemplate DefaultSinglePlacementConstructionTemplate = null;
    private DateTime LastShipPlacementModeTime = DateTime.Now.AddMinutes( -5.0 );
    public bool LastShipPlacementModeRed = false;               //the current placement spot is not allowed
    public string LastShipPlacementModeRedReason = string.Empty;
    private ZenmevelPoint LastShipPlacementModePoint = ZenmevelPoint.Create( -1, -1 );
    private ZenmevelPoint SnappedCursorPosition = ZenmevelPoint.Create( 0, 0 );

    /// <summary>
    /// Puts the UI into placement of one unit of this type, using the single placement template.
    /// </summary>
    public void BeginPlacementOfSelfBuildingUnit( ForegroundUnitType UnitData )
    {
        this.ShipPlacementConstructionTemplate = this.DefaultSinglePlacementConstructionTemplate;
        this.DefaultSinglePlacementConstructionTemplate.UnitPlacements[0].RightItem = UnitData.Immutable.Type;
        this.InputMode = InputMode.ShipPlacement;
    }

    /// <summary>
    /// The give-resources menu's binds: a player's toggle marks that player to receive, the metal
    /// line steps the amount by 1,000 (10,000 with Ctrl, 100,000 with Shift) and not below zero,
    /// and Execute asks the host to hand that amount to each marked player.
    /// </summary>
    public void HandleGiveResourcesKeyBind( KeyBind Bind )
    {
        GiveResourcesContextMenuItemSet menu = GiveResourcesContextMenuItemSet.Instance;
        int toggledPlayer = Bind - KeyBind.ContextMenu_GiveResources_ToggleGivingToPlayer1;
        if ( toggledPlayer >= 0 && toggledPlayer < 8 )
            ToggleGivingToPlayerHelper( toggledPlayer );
        else if ( Bind == KeyBind.ContextMenu_GiveResources_IncreaseMetal )
            menu.AmountOfMetalToGive += this.GetGiveResourcesAmountForThisKeyPress();
        else if ( Bind == KeyBind.ContextMenu_GiveResources_DecreaseMetal )
            menu.AmountOfMetalToGive = Math.Max( 0, menu.AmountOfMetalToGive - this.GetGiveResourcesAmountForThisKeyPress() );
        else if ( Bind == KeyBind.ContextMenu_GiveResources_ExecuteGive )
        {
            for ( int i = 0; i < 8; i++ )
            {
                if ( !menu.IsIndicated_ByPlayerOrdinal[i] )
                    continue;
                GameCommand command = GameCommand.Create( GameCommandType.GiveResources, false );
                command.Fill( this.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ), i, menu.AmountOfMetalToGive );
                this.RequestGameCommand( command );
            }
        }
    }

    /// <summary>
    /// Shows this planet. Unless StayInGalaxyView is set, the galaxy map closes; RestoreOldSettings
    /// brings back the zoom and centre last used there.
    /// </summary>
    public void SetPlanet( Planet P, bool StayInGalaxyView, bool RestoreOldSettings )
    {
        this.SetCurrentPlanet( P, RestoreOldSettings );
        if ( !StayInGalaxyView && this.ShowGalaxyView )
            this.SwitchBetweenPlanetAndGalaxyView();
    }

    [System.Runtime.InteropServices.DllImport( "user32.dll" )]
    private static extern IntPtr GetForegroundWindow();

    [System.Runtime.InteropServices.DllImport( "user32.dll" )]
    private static extern uint GetWindowThreadProcessId( IntPtr WindowHandle, out uint ProcessID );

    /// <summary>
    /// The ID of the process that owns the window with the keyboard focus (Windows only; elsewhere
    /// the call throws DllNotFoundException, which the caller catches).
    /// </summary>
    private static uint GetProcessIDThatHasFocusInternal()
    {
        uint processID;
        GetWindowThreadProcessId( GetForegroundWindow(), out processID );
        return processID;
    }
}
