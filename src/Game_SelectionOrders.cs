/*
 * Turns the local player's selection into orders and also handles view switching, key state and
 * edge scrolling. Orders never change units directly: each builds a comma-separated list of
 * FGObjectNumber values, fills a GameCommand and hands it to RequestGameCommand. The selection
 * lives in selectedObjs, and each ForegroundObject in it also carries IsSelectedNonSim, which the
 * scrap and decolonize helpers read from the units on LocalCurrentPlanetNonSim. ActiveKeyBinds is
 * shared state: LogKeyDown sets flags, and other methods read them for amounts, speed modes and
 * pan speed. The InputMode setter does ship-placement cleanup, so other code should assign the
 * property, not the backing field.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public partial class Game
{
    private void CheckForSwitchToGalaxyDisplay( GalaxyDisplayMode modeToTry )
    {
        // Because && binds tighter than ||, the switch happens whenever the current mode is
        // neither Custom nor CustomShipType, or else no dropdown is expanded; only a custom mode
        // with an open dropdown blocks it. Each accepted switch is also saved to disk as the last
        // display mode.
        if ( GalaxyDisplay != GalaxyDisplayMode.Custom && GalaxyDisplay != GalaxyDisplayMode.CustomShipType || ZenmevelGUIManager.Instance.ExpandedDropdown == null )
        {
            GalaxyDisplay = modeToTry;
            Instance.GameSettings.LastGalaxyDisplay = GalaxyDisplay;
            Instance.GameSettings.SaveToDisk();
        }
    }
    
    public void TryToOpenShipDesignForSelection()
    {
        List<ForegroundObject> shipsToDesign = GetListOfSelectedShipsToDesignIfValid();
        if ( shipsToDesign != null && shipsToDesign.Count > 0 )
        {
            // For a lone selected hero ship owned by a player other than the one the UI is
            // showing, the UI player is switched first so the design window opens for the owner;
            // the switch must come before ShowShipDesignFor.
            if ( selectedObjs.Count == 1 && shipsToDesign.Count == 1 &&
                 shipsToDesign[0].UnitData.Immutable.IsHeroShip &&
                 shipsToDesign[0].UnitData.Player.Number !=
                 GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) )
                Instance.SetUserInterfaceLocalPlayerNumber( shipsToDesign[0].UnitData.Player.Number, true );
            PerPlayerControlsWindow.Instance.ShowShipDesignFor( shipsToDesign );
        }
    }

    /// <summary>
    /// Returns null when nothing is selected or when the designable ships differ in type or owner,
    /// and an empty list when none of them is designable and controllable. For example, two ships
    /// of type A followed by one of type B yields null, not the two A ships.
    /// </summary>
    public List<ForegroundObject> GetListOfSelectedShipsToDesignIfValid()
    {
        List<ForegroundObject> toReturn = null;
        if ( selectedObjs.Count > 0 )
        {
            toReturn = new List<ForegroundObject>();
            for ( int i = 0; i < selectedObjs.Count; i++ )
            {
                ForegroundObject obj = selectedObjs[i];
                // Ships without attachment points cannot be designed and are skipped before any
                // comparison, so they never void the list.
                if ( obj.UnitData.Immutable.ShipAttachmentPoints == null ||
                     obj.UnitData.Immutable.ShipAttachmentPoints.Length <= 0 ) continue;
                // The type and owner checks run against the first accepted ship before the control
                // check below, so a ship the player cannot control still voids the whole list if
                // it differs.
                if ( toReturn.Count > 0 )
                {
                    if ( toReturn[0].UnitData.Immutable.Type != obj.UnitData.Immutable.Type )
                    {
                        toReturn = null;
                        break;
                    }
                    if ( toReturn[0].UnitData.PlayerNumber != obj.UnitData.PlayerNumber )
                    {
                        toReturn = null;
                        break;
                    }
                }
                // Only ships whose player allows local control are added; the others were still
                // compared above.
                if ( !obj.UnitData.Player.GetEffectiveAllowsLocalControl() ) continue;
                toReturn.Add( obj );
            }
        }
        return toReturn;
    }
    
    /// <summary>
    /// The same index selects both the player and the indicator slot, so the players array and
    /// IsIndicated_ByPlayerOrdinal must share ordering. Players that may not be given resources or
    /// ships keep their indicator unchanged.
    /// </summary>
    private static void ToggleGivingToPlayerHelper( int PlayerIndex )
    {
        if ( Instance.players[ PlayerIndex ].GetMayBeGivenResourcesOrShips() )
            GiveResourcesContextMenuItemSet.Instance.IsIndicated_ByPlayerOrdinal[ PlayerIndex ] = !GiveResourcesContextMenuItemSet.Instance.IsIndicated_ByPlayerOrdinal[ PlayerIndex ];
    }


    /// <summary>
    /// Each object's flag is cleared before the list is emptied, so no object is left marked
    /// selected while missing from selectedObjs.
    /// </summary>
    public void ClearLocalShipSelection()
    {
        for ( int i = 0; i < selectedObjs.Count; i++ )
        {
            ForegroundObject obj = selectedObjs[i];
            obj.IsSelectedNonSim = false;
        }
        selectedObjs.Clear();
    }
    
    /// <summary>
    /// Walks the units on the current planet, not selectedObjs, so selected units elsewhere never
    /// trigger the extra confirmation. Returns true at the first unit that passes the scrap filter
    /// and is flagged for double confirmation.
    /// </summary>
    private bool GetDoesCurrentSelectionIncludeShipsThatShouldCauseDoubleConfirmationOfScrapping()
    {
        List<ForegroundObject> fgUnits = LocalCurrentPlanetNonSim.FgPlayerUnits;
        foreach ( ForegroundObject unit in fgUnits )
        {
            // Shared scrap filter: a unit must be selected, scrappable, selectable and in Normal
            // action status.
            if ( !unit.IsSelectedNonSim ||
                 !unit.UnitData.Immutable.CanScrap ||
                 !unit.CanBeSelectedNonSim ||
                 unit.ActionStatus != ActionStatus.Normal )
                continue;
            
            // Units barred from scrapping on enemy planets are skipped when their planet is held
            // by a player above zero who is not on the unit's team.
            if ( unit.UnitData.Immutable.CannotScrapOnEnemyPlanet &&
                 unit.CurrentPlanet != null &&
                 unit.CurrentPlanet.ControllingPlayer > 0 &&
                 !Player.AreSameTeam( unit.UnitData.PlayerNumber, unit.CurrentPlanet.ControllingPlayer ) )
                continue;

            if ( unit.IsSelectedNonSim &&
                 unit.UnitData.Immutable.CanScrap &&
                 unit.CanBeSelectedNonSim &&
                 unit.ActionStatus == ActionStatus.Normal &&
                 unit.UnitData.Immutable.ShouldCauseDoubleConfirmationOfScrapping )
                return true;
        }
        return false;
    }

    /// <summary>
    /// Offers decolonizing only when a selected Command_Station passes the same scrap filter and an
    /// AI player has the EXP6_Preemption plot.
    /// </summary>
    private bool GetDoesCurrentSelectionIncludeShipsThatShouldOfferDecolonizeOption()
    {
        List<ForegroundObject> fgUnits = LocalCurrentPlanetNonSim.FgPlayerUnits;
        foreach ( ForegroundObject unit in fgUnits )
        {
            if ( !unit.IsSelectedNonSim ||
                 !unit.UnitData.Immutable.CanScrap ||
                 !unit.CanBeSelectedNonSim ||
                 unit.ActionStatus != ActionStatus.Normal )
                continue;

            if ( unit.UnitData.Immutable.CannotScrapOnEnemyPlanet &&
                 unit.CurrentPlanet != null &&
                 unit.CurrentPlanet.ControllingPlayer > 0 &&
                 !Player.AreSameTeam( unit.UnitData.PlayerNumber, unit.CurrentPlanet.ControllingPlayer ) )
                continue;

            if ( unit.IsSelectedNonSim &&
                 unit.UnitData.Immutable.CanScrap &&
                 unit.CanBeSelectedNonSim &&
                 unit.ActionStatus == ActionStatus.Normal &&
                 unit.UnitData.Immutable.ShipType == ShipType.Command_Station )
            {
                // Either the first or the second AI player having a value above zero for this plot
                // is enough.
                if ( Instance.Options.FirstAIPlayerPlots[(int)AIPlot.EXP6_Preemption] > 0 ||
                     Instance.Options.FirstAIPlayerPlots[(int)AIPlot.EXP6_Preemption] > 0 ||
                     Instance.Options.SecondAIPlayerPlots[(int)AIPlot.EXP6_Preemption] > 0 ||
                     Instance.Options.SecondAIPlayerPlots[(int)AIPlot.EXP6_Preemption] > 0 )
                    return true;
            }
        }
        return false;
    }
    
    
    /// <summary>
    /// Collects every unit passing the scrap filter into one ScrapUnits command; with none, nothing
    /// is sent.
    /// </summary>
    private void ActuallyPerformScrapOperationHelper()
    {
        List<ForegroundObject> fgUnits = LocalCurrentPlanetNonSim.FgPlayerUnits;
        StringBuilder scrapList = new StringBuilder();
        foreach ( ForegroundObject unit in fgUnits )
        {
            if ( !unit.IsSelectedNonSim ||
                 !unit.UnitData.Immutable.CanScrap ||
                 !unit.CanBeSelectedNonSim ||
                 unit.ActionStatus != ActionStatus.Normal )
                continue;
            
            if ( unit.UnitData.Immutable.CannotScrapOnEnemyPlanet &&
                 unit.CurrentPlanet != null &&
                 unit.CurrentPlanet.ControllingPlayer > 0 &&
                 !Player.AreSameTeam( unit.UnitData.PlayerNumber, unit.CurrentPlanet.ControllingPlayer ) )
                continue;

            if ( unit.IsSelectedNonSim &&
                 unit.UnitData.Immutable.CanScrap &&
                 unit.CanBeSelectedNonSim &&
                 unit.ActionStatus == ActionStatus.Normal )
            {
                // Produces a list such as "12,40" with no leading or trailing comma.
                if ( scrapList.Length > 0 )
                    scrapList.Append( "," );
                scrapList.Append( unit.FGObjectNumber );
            }
        }
        if ( scrapList.Length > 0 )
        {
            GameCommand command = GameCommand.Create( GameCommandType.ScrapUnits, false );
            command.Fill( scrapList.ToString() );
            Instance.RequestGameCommand( command );
        }
    }
    
    /// <summary>
    /// Sends one decolonization command for the current planet if any selected Command_Station
    /// passes the scrap filter.
    /// </summary>
    private void ActuallyPerformDecolonizeOperationHelper()
    {
        List<ForegroundObject> fgUnits = LocalCurrentPlanetNonSim.FgPlayerUnits;
        bool isDecolony = false;

        foreach ( ForegroundObject unit in fgUnits )
        {
            if ( !unit.IsSelectedNonSim ||
                 !unit.UnitData.Immutable.CanScrap ||
                 !unit.CanBeSelectedNonSim ||
                 unit.ActionStatus != ActionStatus.Normal )
                continue;
            
            if ( unit.UnitData.Immutable.CannotScrapOnEnemyPlanet &&
                 unit.CurrentPlanet != null &&
                 unit.CurrentPlanet.ControllingPlayer > 0 &&
                 !Player.AreSameTeam( unit.UnitData.PlayerNumber, unit.CurrentPlanet.ControllingPlayer ) )
                continue;

            if ( unit.IsSelectedNonSim &&
                 unit.UnitData.Immutable.CanScrap &&
                 unit.CanBeSelectedNonSim &&
                 unit.ActionStatus == ActionStatus.Normal &&
                 unit.UnitData.Immutable.ShipType == ShipType.Command_Station )
            {
                isDecolony = true;
                // The command names the planet rather than units, so one matching station is
                // enough and the search stops.
                break;
            }
        }
        
        if ( isDecolony )
        {
            GameCommand command = GameCommand.Create( GameCommandType.IntializePlanetDecolonization, false );
            command.Fill( LocalCurrentPlanetNonSim.PlanetNumber );
            Instance.RequestGameCommand( command );
        }
    }


    /// <summary>
    /// Shift wins over Ctrl: with both held the amount is 100000; with neither it is 1000.
    /// </summary>
    private int GetGiveResourcesAmountForThisKeyPress()
    {
        int amount;
        if ( ActiveKeyBinds[(int)KeyBind.GiveResourcesToPlayer_Shift_Costs100k] )
            amount = 100000;
        else if ( ActiveKeyBinds[(int)KeyBind.GiveResourcesToPlayer_Ctrl_Costs10k] )
            amount = 10000;
        else
            amount = 1000;
        return amount;
    }

    /// <summary>
    /// Closes the context menu unless the References bind is held.
    /// </summary>
    public void CheckForContextMenuAutoClose()
    {
        if ( !ActiveKeyBinds[(int)KeyBind.References] )
            ContextMenuWindow.Instance.ShouldBeDrawnNextGUIFrame = false;
    }

    /// <summary>
    /// Sends one StopUnit command for the whole selection, each object's number followed by those
    /// of its modules. A ship 7 with modules [9, null] adds "7,9,-1", since a null module slot is
    /// written as -1.
    /// </summary>
    public void IssueOrderToSelection_Stop()
    {
        StringBuilder sb = new StringBuilder();
        foreach ( ForegroundObject fg in selectedObjs )
        {
            if ( sb.Length > 0 ) sb.Append( "," );
            sb.Append( fg.FGObjectNumber );
            if ( fg.Modules != null )
            {
                foreach ( ForegroundObject module in fg.Modules )
                    sb.Append( "," ).Append( module == null ? -1 : module.FGObjectNumber );
            }
        }
        if ( sb.Length > 0 )
        {
            GameCommand command = GameCommand.Create( GameCommandType.StopUnit, false );
            command.Fill( sb.ToString() );
            RequestGameCommand( command );
        }
    }
    
    /// <summary>
    /// Assigns each transportable selected unit to one nearby allied transport and sends
    /// SetTransportTarget commands grouped per transport.
    /// </summary>
    public void IssueOrderToSelection_AutoLoad()
    {
        bool anyAreTransports = false;
        for ( int i = 0; i < selectedObjs.Count; i++ )
        {
            ForegroundObject fg = selectedObjs[i];
            // If any selected object is a transport that accepts ships, only selected transports
            // are considered as destinations below.
            if ( fg.UnitData.Immutable.TransportCapacity > 0 && !fg.UnitData.Immutable.BlocksShipsFromEnteringTransport )
            {
                anyAreTransports = true;
                break;
            }
        }
        
        
        // Maps a transport number to the unit numbers planned for it, so capacity checks include
        // loads planned earlier in this same call.
        Dictionary<int,List<int>> toAssignTo = new Dictionary<int, List<int>>();
        bool isAnyWarpChosenForTransport = false;
        for ( int i = 0; i < selectedObjs.Count; i++ )
        {
            ForegroundObject fg = selectedObjs[i];
            if ( !fg.UnitData.Immutable.CanBeTransported )
                continue;
            // Units without a planet or rollup have no transport list and are skipped.
            if ( fg.CurrentPlanet == null || fg.CurrentRollup == null )
                continue;
            var rollup = fg.CurrentRollup;
            List<ForegroundObject> transports = rollup.HumanAlliedTransports;
            if ( transports == null || transports.Count <= 0 ) continue;
            
            ForegroundObject chosenTransport = null;
            int roughDistance = 0;
            int roughFullness = 0;
            for ( int j = 0; j < transports.Count; j++ )
            {
                ForegroundObject transport = transports[j];
                if ( transport.UnitData.Immutable.BlocksShipsFromEnteringTransport ) continue;
                if ( anyAreTransports && !selectedObjs.Contains( transport ) ) continue; //find explict transports if we have some
                // Fullness is the count already carried plus the count planned here; a transport
                // at or above TransportCapacity is skipped.
                int capacity = transport.TransportObjects == null ? 0 : transport.TransportObjects.Count;
                if ( toAssignTo.ContainsKey( transport.FGObjectNumber ) )
                    capacity += toAssignTo[transport.FGObjectNumber].Count;
                if ( capacity >= transport.UnitData.Immutable.TransportCapacity ) continue; //if it's too full, don't bother
                int newDistance = Mat.VeryBasicWrongRange( fg.LocationCenter, transport.LocationCenter );

                bool useThis = chosenTransport == null;
                // A candidate replaces the current pick only when it is no farther; when it is not
                // more than 5000 nearer it must also be at least as full. With a pick at distance
                // 10000 holding 2, a candidate at 12000 holding 3 is skipped by the distance
                // check, one at 8000 holding 1 is skipped as less full, and one at 4000 holding 0
                // is taken.
                if ( !useThis )
                {
                    //distance primary biase, fullness secondary
                    if ( newDistance + 5000 < roughDistance ) { useThis = true; }
                    else if ( roughDistance + 5000 < newDistance ) { continue; }
                    else if ( capacity > roughFullness ) { useThis = true; }
                    else if ( roughFullness > capacity ) { continue; }

                    if ( newDistance < roughDistance ) { useThis = true; }
                    else if ( roughDistance < newDistance ) { continue; }
                }

                if ( useThis )
                {
                    chosenTransport = transport;
                    roughDistance = newDistance;
                    roughFullness = capacity;
                }
            }

            if ( chosenTransport != null )
            {
                if ( !toAssignTo.ContainsKey( chosenTransport.FGObjectNumber ) )
                    toAssignTo[chosenTransport.FGObjectNumber] = new List<int>();
                // The Contains check keeps a unit from being listed twice for the same transport.
                if ( !toAssignTo[chosenTransport.FGObjectNumber].Contains( fg.FGObjectNumber ) )
                    toAssignTo[chosenTransport.FGObjectNumber].Add( fg.FGObjectNumber );
                // Any assigned unit that does not teleport sets this flag, which feeds each ship's
                // group-move default below.
                if ( !fg.UnitData.Immutable.UsesTeleportation )
                    isAnyWarpChosenForTransport = true;
            }
        }

        // Slow wins over fast if both binds are held: 2 is slow, 1 is fast, 0 is unspecified.
        int specifiedSpeedMode = ActiveKeyBinds[(int)KeyBind.AutoLoadSetSlowTransport] ? 2 : 
                                 ActiveKeyBinds[(int)KeyBind.AutoLoadSetFastTransport] ? 1 : 0;
            
        int specifiedSlingshotMode = Instance.ActiveKeyBinds[(int)KeyBind.OrderFtlGolShipWithMod] ? 1 : 0;
            
        // These keep the lowest MoveSpeed among group-moving ships, split by immunity to speed
        // boosting, with 0 meaning none seen. They are not reset per transport, so a later command
        // carries minimums that include ships from transports already handled. Speeds 800 and 600
        // on boostable ships give 600.
        int maxFastestMoveSpeedSelection = 0;
        int maxSlowestMoveSpeedSelection = 0;

        foreach ( int transportNumber in toAssignTo.Keys )
        {
            List<int> toCheck = toAssignTo[transportNumber];
            if ( toCheck.Count <= 0 ) continue;
            StringBuilder usingGroupMove = new StringBuilder();
            StringBuilder notUsingGroupMove = new StringBuilder();
            for ( int i = 0; i < toCheck.Count; i++ )
            {
                int shipNumberToChange = toCheck[i];
                // Numbers that no longer resolve to an object are dropped.
                ForegroundObject shipToChange = TryGetFgObject( shipNumberToChange );
                if ( shipToChange == null )
                    continue;

                StringBuilder currentListToUse;
                if ( shipToChange.GetEffectiveShouldDefaultToGroupMoveNonSim( isAnyWarpChosenForTransport ) )
                {
                    // Ships with MoveSpeed below 1 still go into the group-move list but do not
                    // affect the speed minimums.
                    if ( shipToChange.UnitData.MoveSpeed >= 1 )
                    {
                        if ( shipToChange.UnitData.Immutable.ImmuneToSpeedBoosting )
                        {
                            //if speeds are immune to boosting, then the slowest speed only, I guess?
                            if ( maxSlowestMoveSpeedSelection <= 0 )
                                maxSlowestMoveSpeedSelection = shipToChange.UnitData.MoveSpeed;
                            else if ( shipToChange.UnitData.MoveSpeed < maxSlowestMoveSpeedSelection )
                                maxSlowestMoveSpeedSelection = shipToChange.UnitData.MoveSpeed;
                        }
                        else
                        {
                            //if speeds are not, then we'll just take the slowest for both
                            if ( maxFastestMoveSpeedSelection <= 0 )
                                maxFastestMoveSpeedSelection = shipToChange.UnitData.MoveSpeed;
                            else if ( shipToChange.UnitData.MoveSpeed < maxFastestMoveSpeedSelection )
                                maxFastestMoveSpeedSelection = shipToChange.UnitData.MoveSpeed;
                        }
                        
                        
                        
                    }
                    currentListToUse = usingGroupMove;
                }
                else
                {
                    currentListToUse = notUsingGroupMove;
                }

                if ( currentListToUse.Length > 0 )
                    currentListToUse.Append( ',' );
                currentListToUse.Append( shipNumberToChange );
            }

            // Group-moving ships get the speed minimums; the other list is sent as a separate
            // command with both caps 0.
            if ( usingGroupMove.Length > 0 )
            {
                GameCommand command = GameCommand.Create( GameCommandType.SetTransportTarget, false );
                command.Fill( usingGroupMove.ToString(), transportNumber, specifiedSpeedMode, specifiedSlingshotMode, maxFastestMoveSpeedSelection, maxSlowestMoveSpeedSelection );
                RequestGameCommand( command );
            }

            if ( notUsingGroupMove.Length > 0 )
            {
                GameCommand command = GameCommand.Create( GameCommandType.SetTransportTarget, false );
                command.Fill( notUsingGroupMove.ToString(), transportNumber, specifiedSpeedMode, specifiedSlingshotMode, 0, 0 );
                RequestGameCommand( command );
            }
        }
    }
    
    /// <summary>
    /// Sends cloaked, non-hero scouts that can move to the nearest unscouted known planets, one
    /// target each in turn.
    /// </summary>
    public void IssueOrderToSelection_AutoPicket()
    {
        List<ForegroundObject> fgs = new List<ForegroundObject>();
        Planet whereStationed = null;
        for ( int i = 0; i < selectedObjs.Count; i++ )
        {
            ForegroundObject fg = selectedObjs[i];
            if ( !fg.UnitData.Immutable.IsScout )
                continue;
            if ( fg.UnitData.Immutable.IsHeroShip )
                continue;
            if ( !fg.UnitData.Immutable.HasCloaking )
                continue;
            if ( fg.UnitData.MoveSpeed <= 0 )
                continue;
            if ( fg.EffectiveMoveSpeed <= 0 )
                continue;
            if ( fg.CurrentPlanet != null )
            {
                // The first eligible scout's planet becomes the station; eligible scouts on other
                // planets are ignored.
                if ( whereStationed == null )
                    whereStationed = fg.CurrentPlanet;
                if ( fg.CurrentPlanet == whereStationed )
                    fgs.Add( fg );
            }
        }

        // With no eligible scout there is nothing to send.
        if ( whereStationed == null ) return;
        
        List<Planet> possibleTargets = new List<Planet>();
        for ( int i = 0; i < planets.Count; i++ )
        {
            Planet planet = planets[i];
            // Obstacle, offroad and the station planet itself are never targets.
            if ( planet.IsObstacle || planet.IsOffroad ) continue;
            if ( planet == whereStationed ) continue;
            if ( !planet.KnownToHumans() )
                continue;
            // Planets scouted within the last 5 game seconds are left out.
            if ( Instance.GameSecond - planet.LastScoutedGameSecond < 5 )
                continue;
            possibleTargets.Add( planet );
        }
        
        if ( possibleTargets.Count <= 0 ) return;
        
        // This fills DistanceFromFirstPlanet from the station planet, so it must run before the
        // sort reads those values.
        MapGenerator.FindDistancesFromFirstPlanet( whereStationed );
        possibleTargets.Sort((Planet Left, Planet Right) => {
            return Left.DistanceFromFirstPlanet.CompareTo( Right.DistanceFromFirstPlanet );
        });
        
        int planetToUseIndex = 0;
        // Targets are handed out round-robin from nearest: three scouts and two targets get
        // targets 0, 1, then 0 again.
        for ( int i = 0; i < fgs.Count; i++ )
        {
            ForegroundObject fg = fgs[i];
            Planet targetPlanet = possibleTargets[planetToUseIndex];
            planetToUseIndex++;
            if ( planetToUseIndex >= possibleTargets.Count )
                planetToUseIndex = 0;
            
            GameCommand command = GameCommand.Create( GameCommandType.SetWormholePath, false );
            command.Fill( fg.FGObjectNumber, "A" + targetPlanet.PlanetNumber, 0, 0, 0, 0, 1 );
            RequestGameCommand( command );
        }
    }

    /// <summary>
    /// Puts every selected non-hero scout on auto-explore in one command.
    /// </summary>
    public void IssueOrderToSelection_SetAutoExplore()
    {
        StringBuilder sb = new StringBuilder();
        bool first = true;
        foreach ( ForegroundObject fg in Instance.selectedObjs )
        {
            if ( !fg.UnitData.Immutable.IsScout ) continue;
            if ( fg.UnitData.Immutable.IsHeroShip ) continue;
            if ( first )
                first = false;
            else
                sb.Append( "," );
            sb.Append( fg.FGObjectNumber );
        }
        if ( sb.Length > 0 )
        {
            GameCommand command = GameCommand.Create( GameCommandType.SetAutoExplore, false );
            command.Fill( sb );
            Instance.RequestGameCommand( command );
        }
    }
    
    /// <summary>
    /// Selects mobile units with base knowledge production and sends them the same SetAutoExplore
    /// command that the scout order uses.
    /// </summary>
    public void IssueOrderToSelection_SetAutoGatherKnowledge()
    {
        StringBuilder sb = new StringBuilder();
        bool first = true;
        foreach ( ForegroundObject fg in Instance.selectedObjs )
        {
            if ( fg.UnitData.Immutable.BaseKnowledgeProduction > 0 && fg.UnitData.MoveSpeed > 0 )
            {
                if ( first )
                    first = false;
                else
                    sb.Append( "," );
                sb.Append( fg.FGObjectNumber );
            }
        }
        if ( sb.Length > 0 )
        {
            GameCommand command = GameCommand.Create( GameCommandType.SetAutoExplore, false );
            command.Fill( sb );
            Instance.RequestGameCommand( command );
        }
    }

    public void SwitchBetweenPlanetAndGalaxyView()
    {
        // Alerts are hidden only when entering galaxy view; the context menu and forced minimap
        // are closed either way.
        this.ShowGalaxyView = !ShowGalaxyView;
        if ( ShowGalaxyView )
            AlertsWindow.Instance.ShouldBeDrawnNextGUIFrame = false;
        
        ContextMenuWindow.Instance.ShouldBeDrawnNextGUIFrame = false;
        MapButtonContextMenuItemSet.Instance.ForcingMinimapOpen = false;
        // Going through the property runs the ship-placement cleanup when leaving that mode.
        InputMode = InputMode.Normal;
    }

    /// <summary>
    /// Ctrl, Alt and Shift are recorded even while a menu is showing so modifier state stays
    /// current; every other bind is ignored then.
    /// </summary>
    public void LogKeyDown(KeyBind Bind)
    {
        switch ( Bind )
        {
            case KeyBind.Ctrl:
            case KeyBind.Alt:
            case KeyBind.Shift:
                ActiveKeyBinds[ (int)Bind ] = true;
                break;
        }

        if ( Instance.IsMenuShowing ) return; //if menu is open, no changes made _after_ that
        ActiveKeyBinds[(int)Bind] = true;
    }

    /// <summary>
    /// Leaving ShipPlacement resets the default single-placement template and makes it current
    /// again. Entering ShipPlacement is silently refused, leaving the mode unchanged, when the
    /// template is null, empty or its first item is None. Any accepted assignment, even of the
    /// current value, clears the popup list.
    /// </summary>
    public InputMode InputMode
    {
        get
        {
            return inputMode;
        }
        set
        {
            if ( inputMode == InputMode.ShipPlacement && inputMode != value )
            {
                DefaultSinglePlacementConstructionTemplate.UnitPlacements[0].RightItem = ForegroundObjectType.None;
                ShipPlacementConstructionTemplate = DefaultSinglePlacementConstructionTemplate;
            }
            if ( value == InputMode.ShipPlacement )
            {
                if ( ShipPlacementConstructionTemplate == null || ShipPlacementConstructionTemplate.UnitPlacements.Count <= 0 ||
                     ShipPlacementConstructionTemplate.UnitPlacements[0].RightItem == ForegroundObjectType.None )
                    return;
            }

            if ( PopupListbox != null )
                PopupListbox.ClearItems();

            inputMode = value;
        }
    }

    /// <summary>
    /// Keyboard scrolling runs per held direction, so opposite keys held together both apply. Edge
    /// scrolling runs last and reads the viewport after the keyboard moves and centering.
    /// </summary>
    public void ScrollHandling()
    {
        if ( ActiveKeyBinds[ (int)KeyBind.ScrollUp ] )
            KeyScroll( 0, -1 );
        if ( ActiveKeyBinds[ (int)KeyBind.ScrollDown ] )
            KeyScroll( 0, 1 );
        if ( ActiveKeyBinds[ (int)KeyBind.ScrollLeft ] )
            KeyScroll( -1, 0 );
        if ( ActiveKeyBinds[ (int)KeyBind.ScrollRight ] )
            KeyScroll( 1, 0 );

        CheckZoom();

        if (ActiveKeyBinds[(int)KeyBind.Center])
            SetViewportCenteredOnSelectedUnits();

        MouseScroll();
    }

    /// <summary>
    /// Pans the planet view when the mouse is within 10 pixels of a screen edge. The debug text
    /// exists only while both edge-scrolling debugging and debug output are on; otherwise sb is
    /// null, which is why every append repeats that check.
    /// </summary>
    public void MouseScroll()
    {
        if ( GetApplicationShouldActAsIfItDoesNotHaveFocus( false, false ) ) return;
        
        StringBuilder sb = null;
        if (Instance.GameSettings.EnableEdgeScrollingDebugging && Instance.DebugOutputOn )
        {
            sb = new StringBuilder();
            sb.Append("Game.MouseScroll(), game second: ").AppendLine( Instance.GameSecond.ToString() );
            sb.Append("ScreenPoint: ").AppendLine(ZenmevelMouseInput.NonGUIInstance.ScreenPoint.ToString());
            sb.Append("WorldPoint: ").AppendLine(ZenmevelMouseInput.NonGUIInstance.WorldPoint.ToString());
            sb.Append("Input.mousePosition: ").AppendLine(Input.mousePosition.ToString());
        }

        // Galaxy view, disabled edge panning and the game-start state each end the call without
        // panning.
        if ( ShowGalaxyView || !this.GameSettings.AllowEdgePanning )
        {
            if (Instance.GameSettings.EnableEdgeScrollingDebugging && Instance.DebugOutputOn )
            {
                if ( ShowGalaxyView )
                    sb.AppendLine( "Cancelled for ShowGalaxyView." );
                if ( !this.GameSettings.AllowEdgePanning )
                    sb.AppendLine("Cancelled for !this.GameSettings.AllowEdgePanning.");

                Configuration.WriteToInfoFile("EdgeScrollingDebuggingInfo.txt", sb.ToString());
            }
            return;
        }

        if (RunStatus == RunStatus.GameStart)
        {
            if (Instance.GameSettings.EnableEdgeScrollingDebugging && Instance.DebugOutputOn)
            {
                sb.AppendLine("Cancelled for this.RunStatus == RunStatus.GameStart.");

                Configuration.WriteToInfoFile("EdgeScrollingDebuggingInfo.txt", sb.ToString());
            }
            return;
        }

        // The step shrinks as zoom grows and is at least 1. BasePanSpeed 600, a delta time of 0.02
        // and zoom 2 give ceiling(600 * 0.02 / 2) = 6.
        int moveAmount = (int)Math.Ceiling( this.GameSettings.BasePanSpeed.ToDoubleNonSim() * Instance.RealControlsDeltaTime / Zoom.ToFloatNonSim() );
        if ( moveAmount < 1 )
            moveAmount = 1;
        // With ReversePanSpeed the step doubles while the modifier is not held; otherwise it
        // doubles while it is held.
        if ( this.GameSettings.ReversePanSpeed )
        {
            if ( !ActiveKeyBinds[ (int)KeyBind.PanSpeedModifier ] )
                moveAmount = moveAmount * 2;
        }
        else
        {
            if ( ActiveKeyBinds[ (int)KeyBind.PanSpeedModifier ] )
                moveAmount = moveAmount * 2;
        }
        if (Instance.GameSettings.EnableEdgeScrollingDebugging && Instance.DebugOutputOn)
        {
            sb.Append("moveAmount: ").AppendLine(moveAmount.ToString());
        }

        int centerX = ViewportCenterX;
        int centerY = ViewportCenterY;
        if (Instance.GameSettings.EnableEdgeScrollingDebugging && Instance.DebugOutputOn)
        {
            sb.Append("Original centerX: ").AppendLine(centerX.ToString());
            sb.Append("Original centerY: ").AppendLine(centerY.ToString());
        }

        // Horizontal and vertical edges are checked independently, so a corner pans diagonally.
        if ( ZenmevelMouseInput.NonGUIInstance.ScreenPoint.X <= 10 )
        {
            centerX -= moveAmount;
            if (Instance.GameSettings.EnableEdgeScrollingDebugging && Instance.DebugOutputOn)
                sb.Append("X Case Left, centerX: ").AppendLine(centerX.ToString());
        }
        else if ( ZenmevelMouseInput.NonGUIInstance.ScreenPoint.X >= this.ActualWidth - 10 )
        {
            centerX += moveAmount;
            if (Instance.GameSettings.EnableEdgeScrollingDebugging && Instance.DebugOutputOn)
                sb.Append("X Case Right, centerX: ").AppendLine(centerX.ToString());
        }
        else if (Instance.GameSettings.EnableEdgeScrollingDebugging && Instance.DebugOutputOn)
            sb.AppendLine("X Case No Change" );

        if ( ZenmevelMouseInput.NonGUIInstance.ScreenPoint.Y <= 10 )
        {
            centerY -= moveAmount;
            if (Instance.GameSettings.EnableEdgeScrollingDebugging && Instance.DebugOutputOn)
                sb.Append("Y Case Up, centerY: ").AppendLine(centerY.ToString());
        }
        else if ( ZenmevelMouseInput.NonGUIInstance.ScreenPoint.Y >= this.ActualHeight - 10 )
        {
            centerY += moveAmount;
            if (Instance.GameSettings.EnableEdgeScrollingDebugging && Instance.DebugOutputOn)
                sb.Append("Y Case Down, centerY: ").AppendLine(centerY.ToString());
        }
        else if (Instance.GameSettings.EnableEdgeScrollingDebugging && Instance.DebugOutputOn)
            sb.AppendLine("Y Case No Change");

        // The viewport is set only when a coordinate changed.
        if ( centerX != ViewportCenterX || centerY != ViewportCenterY )
        {
            SetViewportCenter( centerX, centerY );
            if (Instance.GameSettings.EnableEdgeScrollingDebugging && Instance.DebugOutputOn)
                sb.AppendLine("Called SetViewportCenter");
        }
        else if (Instance.GameSettings.EnableEdgeScrollingDebugging && Instance.DebugOutputOn)
            sb.AppendLine("Did Not Call SetViewportCenter (no scroll)");

        if (Instance.GameSettings.EnableEdgeScrollingDebugging && Instance.DebugOutputOn)
        {
            Configuration.WriteToInfoFile("EdgeScrollingDebuggingInfo.txt", sb.ToString());
        }
    }
}
