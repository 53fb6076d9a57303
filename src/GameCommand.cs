using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;

/// <summary>
/// A lock-step order: a machine fills one and requests it, the host packs it into the next turn,
/// and every machine runs Execute on it in the same order, so the simulation stays the same
/// everywhere. Data holds the arguments as given by Fill; after the trip through the message text
/// they come back as strings, which the Get helpers convert.
/// </summary>
public class GameCommand
{
    public GameCommandType Type;
    public object[] Data;
    /// <summary>
    /// The AI command number, greater than 0 for commands issued by the AI thread; 0 for all others.
    /// </summary>
    public int AICommand;

    private const int MINOR_FACTION_PURCHASE_MARKER = -97;
    /// <summary>
    /// The room each unit gets in a formation or along an arc.
    /// </summary>
    private const int FORMATION_POINT_RADIUS = 40;

    private GameCommand() {}

    public static GameCommand Create( GameCommandType Type )
    {
        return Create( Type, false );
    }

    /// <summary>
    /// An AI command takes the next AI command number, which the AI units remember so they leave
    /// the unit alone until the command has come back through a turn.
    /// </summary>
    public static GameCommand Create( GameCommandType Type, bool IsAICommand )
    {
        GameCommand command = new GameCommand();
        command.Type = Type;
        // Both the AI thread and the main thread number AI commands, so the counter moves atomically.
        if ( IsAICommand )
            command.AICommand = Interlocked.Increment( ref AILoop.Instance.NextAICommand ) - 1;
        return command;
    }

    public void Fill( params object[] FillData )
    {
        this.Data = FillData;
    }

    #region Getters
    public int GetInt( int index )
    {
        if ( this.Data.Length <= index )
            throw new Exception( "Index " + index + " too large for " + this.Type + "(" + this.Data.Length + ")" );
        return Convert.ToInt32( this.Data[index].ToString() );
    }

    /// <summary>
    /// Bools may come as bools or as 0/1; after the message trip both are text.
    /// </summary>
    public bool GetBool( int index )
    {
        string text = this.Data[index].ToString();
        if ( text == "0" )
            return false;
        if ( text == "1" )
            return true;
        return Convert.ToBoolean( text );
    }

    public string GetString( int index )
    {
        if ( this.Data.Length <= index || this.Data[index] == null )
            return string.Empty;
        return this.Data[index].ToString();
    }

    private int GetIntOrDefault( int index, int Default )
    {
        if ( this.Data.Length <= index )
            return Default;
        return GetInt( index );
    }

    private Planet GetPlanet( int index )
    {
        int planetNumber = GetInt( index );
        if ( planetNumber < 0 || planetNumber >= Game.Instance.planets.Count )
            return null;
        return Game.Instance.planets[planetNumber];
    }

    private ForegroundObject GetObject( int index )
    {
        return Game.Instance.TryGetFgObject( GetInt( index ) );
    }

    /// <summary>
    /// A list argument is a comma-separated list of object numbers, as in "12,40,41"; numbers of
    /// objects that no longer exist are skipped.
    /// </summary>
    private List<ForegroundObject> GetObjectList( int index )
    {
        List<ForegroundObject> result = new List<ForegroundObject>();
        string text = GetString( index );
        if ( text.Length == 0 )
            return result;
        string[] parts = text.Split( ',' );
        for ( int i = 0; i < parts.Length; i++ )
        {
            if ( parts[i].Length == 0 )
                continue;
            ForegroundObject obj = Game.Instance.TryGetFgObject( Convert.ToInt32( parts[i] ) );
            if ( obj != null && !obj.ToBeRemoved )
                result.Add( obj );
        }
        return result;
    }

    /// <summary>
    /// Creating commands carry -1 in place of the new object number; the number is then counted on
    /// from the last one, the same on every machine since all run the commands in the same order.
    /// </summary>
    private int GetNewObjectNumber()
    {
        int number = GetInt( 0 );
        if ( number >= 0 )
            return number;
        Game.Instance.GlobalLastFGObjectNumber++;
        return Game.Instance.GlobalLastFGObjectNumber;
    }
    #endregion

    #region Message Text
    /// <summary>
    /// Format: type, AI command number, item count, then each item as a length-prefixed string, all
    /// comma-separated: "12,0,2,2,15,3,abc,"; an empty item is just "0,".
    /// ZenmevelDeserializationBuffer reads it back.
    /// </summary>
    public void WriteStateString( ZenmevelCharacterBuffer Buffer )
    {
        Buffer.Add( (int)this.Type ).Add( ',' );
        Buffer.Add( this.AICommand ).Add( ',' );
        if ( this.Data == null )
        {
            Buffer.Add( -1 ).Add( ',' );
            return;
        }
        Buffer.Add( this.Data.Length ).Add( ',' );
        for ( int i = 0; i < this.Data.Length; i++ )
        {
            string item = this.Data[i] == null ? string.Empty : this.Data[i].ToString();
            // An empty item is only its length, since the reader skips no text after a length of 0.
            Buffer.Add( item.Length ).Add( ',' );
            if ( item.Length > 0 )
                Buffer.Add( item ).Add( ',' );
        }
    }

    /// <summary>
    /// An empty line (the one after the last newline) gives a command with null Data, which the
    /// turn reader drops.
    /// </summary>
    public static GameCommand CreateFromStateString( string StateString )
    {
        GameCommand result = new GameCommand();
        if ( StateString == null || StateString.Length == 0 )
            return result;
        ZenmevelDeserializationBuffer buffer = ZenmevelDeserializationBuffer.Create( StateString );
        result.Type = (GameCommandType)buffer.ReadInt32();
        result.AICommand = buffer.ReadInt32();
        int count = buffer.ReadInt32();
        if ( count < 0 )
            return result;
        result.Data = new object[count];
        for ( int i = 0; i < count; i++ )
            result.Data[i] = buffer.ReadString();
        return result;
    }

    public string GetStringForDisplay()
    {
        StringBuilder builder = new StringBuilder();
        builder.Append( this.Type.ToString() );
        if ( this.AICommand > 0 )
            builder.Append( " (AI " ).Append( this.AICommand ).Append( ")" );
        builder.Append( ":" );
        if ( this.Data != null )
        {
            for ( int i = 0; i < this.Data.Length; i++ )
            {
                if ( i > 0 )
                    builder.Append( "@" );
                builder.Append( this.Data[i] == null ? string.Empty : this.Data[i].ToString() );
            }
        }
        return builder.ToString();
    }

    public void DebugWriteDescriptionToBuffer( ZenmevelCharacterBuffer Buffer )
    {
        Buffer.Add( GetStringForDisplay() ).Add( Environment.NewLine );
    }
    #endregion

    /// <summary>
    /// A later human command makes a queued one redundant when both only set the same state on the
    /// same target, so only the newest value needs to go out: a buy queue switch for the same object,
    /// a priority for the same planet, or a player's settings sync.
    /// </summary>
    public bool IsRedundantCommand( GameCommand Other )
    {
        if ( Other == null || Other.Type != this.Type || this.Data == null || Other.Data == null )
            return false;
        switch ( this.Type )
        {
            case GameCommandType.SetBuyQueueEnabled:
            case GameCommandType.SetBuyQueueLooping:
            case GameCommandType.ChangePerformanceProfile:
            case GameCommandType.ChangeAllySettings:
                return this.GetString( 0 ) == Other.GetString( 0 );
            case GameCommandType.SetPlanetPriority:
                return this.GetString( 0 ) == Other.GetString( 0 ) && this.GetString( 2 ) == Other.GetString( 2 );
            case GameCommandType.AllocateFgObjectNumber:
                return this.GetString( 1 ) == Other.GetString( 1 );
            case GameCommandType.SetPlanetName:
            case GameCommandType.SetPlanetNotes:
            case GameCommandType.SyncPlayerGlobalSettings:
            case GameCommandType.SyncPlayerLocalData:
                return this.GetString( 0 ) == Other.GetString( 0 );
            case GameCommandType.SyncPlayerPlanetSettings:
            case GameCommandType.SyncPlayerControlGroupSettings:
                return this.GetString( 0 ) == Other.GetString( 0 ) && this.GetString( 1 ) == Other.GetString( 1 );
        }
        return false;
    }

    #region Execute
    public void Execute()
    {
        if ( this.Data == null )
            return;
        if ( this.AICommand > Game.Instance.LastAICommandNonSim )
            Game.Instance.LastAICommandNonSim = this.AICommand;

        switch ( this.Type )
        {
            case GameCommandType.SetMoveDestination:
            case GameCommandType.SetFormation:
            case GameCommandType.ArcMove:
                ExecuteMove();
                break;
            case GameCommandType.SetAttackTarget:
                ExecuteTargetOrder( UnitCommandType.Attack );
                break;
            case GameCommandType.SetAssistTarget:
                ExecuteTargetOrder( UnitCommandType.Assist );
                break;
            case GameCommandType.SetTransportTarget:
                ExecuteTargetOrder( UnitCommandType.GetInTransport );
                break;
            case GameCommandType.SetWormholePath:
                ExecuteWormholePath();
                break;
            case GameCommandType.StopUnit:
                foreach ( ForegroundObject obj in GetObjectList( 0 ) )
                    obj.ClearCommands( true, false, false, true );
                break;
            case GameCommandType.SetGatherPoint:
                {
                    ForegroundObject obj = GetObject( 0 );
                    if ( obj != null )
                        obj.GatherPoint = ZenmevelPoint.Create( GetInt( 1 ), GetInt( 2 ) );
                }
                break;
            case GameCommandType.SetAutoExplore:
                foreach ( ForegroundObject obj in GetObjectList( 0 ) )
                    obj.IsAutoExploring = !obj.IsAutoExploring;
                break;
            case GameCommandType.UnloadTransport:
                {
                    // Data: transport, then optionally a type and how many of it to let out;
                    // without them everything comes out.
                    ForegroundObject obj = GetObject( 0 );
                    if ( obj == null )
                        break;
                    if ( this.Data.Length >= 3 )
                    {
                        if ( obj.TransportUnloadQueue == null )
                            obj.TransportUnloadQueue = new List<TransportUnloadQueueItem>();
                        obj.TransportUnloadQueue.Add( new TransportUnloadQueueItem( (ForegroundObjectType)GetInt( 1 ), GetInt( 2 ) ) );
                    }
                    obj.Unloading = true;
                }
                break;
            case GameCommandType.SetBuyQueueEnabled:
                {
                    ForegroundObject obj = GetObject( 0 );
                    if ( obj != null )
                        obj.IsBuyQueueEnabled = GetBool( 1 );
                }
                break;
            case GameCommandType.SetBuyQueueLooping:
                {
                    ForegroundObject obj = GetObject( 0 );
                    if ( obj != null )
                        obj.IsBuyQueueLooping = GetBool( 1 );
                }
                break;
            case GameCommandType.ClearBuyQueue:
                {
                    ForegroundObject obj = GetObject( 0 );
                    if ( obj != null && obj.BuyQueue != null )
                        obj.BuyQueue.Clear();
                }
                break;
            case GameCommandType.AdjustBuyQueue:
                ExecuteAdjustBuyQueue();
                break;
            case GameCommandType.ScrapUnits:
                foreach ( ForegroundObject obj in GetObjectList( 0 ) )
                {
                    if ( !obj.UnitData.Immutable.CanScrap )
                        continue;
                    // A unit still building gives back the metal put into it so far.
                    if ( obj.IsSelfBuilding )
                        obj.UnitData.ReturnCostsToPlayer( obj.UnitData.Player, obj.StoredBuildMetal );
                    if ( obj.UnitData.Player != null )
                        obj.UnitData.Player.Stats.TotalShipsSold++;
                    obj.Die( DeathCause.Instakilled, null );
                }
                break;
            case GameCommandType.PlaceNewShip:
            case GameCommandType.PlaceConstructionTemplate:
                ExecutePlaceNewShip();
                break;
            case GameCommandType.AIBuyShip:
                ExecuteAIBuyShip();
                break;
            case GameCommandType.AICreateBarracks:
                ExecuteAICreateBarracks();
                break;
            case GameCommandType.SpawnEventAttack:
                ExecuteSpawnEventAttack();
                break;
            case GameCommandType.AutoCreateUnitInside:
            case GameCommandType.AutoCreateDroneForHybridHive:
                {
                    ForegroundObject parent = GetObject( 1 );
                    if ( parent != null && parent.CurrentPlanet != null )
                        AddShip( GetNewObjectNumber(), parent.LocationCenter.X, parent.LocationCenter.Y, parent.CurrentPlanet,
                            (ForegroundObjectType)GetInt( 2 ), parent.UnitData.PlayerNumber, null, -1 );
                }
                break;
            case GameCommandType.AutoCreateUnitOutside:
                {
                    Planet planet = GetPlanet( 1 );
                    if ( planet != null )
                        AddShip( GetNewObjectNumber(), GetInt( 5 ), GetInt( 6 ), planet, (ForegroundObjectType)GetInt( 3 ), GetInt( 2 ), null, -1 );
                }
                break;
            case GameCommandType.ReplicateUnit:
                {
                    ForegroundObject original = GetObject( 1 );
                    if ( original != null && original.CurrentPlanet != null )
                        AddShip( GetNewObjectNumber(), original.LocationCenter.X, original.LocationCenter.Y, original.CurrentPlanet,
                            original.UnitData.Immutable.Type, original.UnitData.PlayerNumber, null, -1 );
                }
                break;
            case GameCommandType.ReclaimUnits:
                ExecuteReclaimUnits();
                break;
            case GameCommandType.MetamorphoseUnit:
                ExecuteMetamorphose();
                break;
            case GameCommandType.GiveResources:
                Game.Instance.players[GetInt( 0 )].GiveMetalTo( Game.Instance.players[GetInt( 1 )], (FInt)GetInt( 2 ) );
                break;
            case GameCommandType.GiveUnits:
                ExecuteGiveUnits();
                break;
            case GameCommandType.AIReplaceModule:
                ExecuteReplaceModule();
                break;
            case GameCommandType.AllocateFgObjectNumber:
                {
                    // The constructor's next build may only come out once it has its number.
                    ForegroundObject constructor = GetObject( 1 );
                    int number = GetNewObjectNumber();
                    if ( constructor != null && constructor.NextBuildFGObjectNumber <= 0 )
                        constructor.NextBuildFGObjectNumber = number;
                }
                break;
            case GameCommandType.AppendAISubroutineMission:
                {
                    ForegroundObject obj = GetObject( 0 );
                    if ( obj != null )
                    {
                        if ( obj.SubroutineMissions == null )
                            obj.SubroutineMissions = new List<AISubroutineMissionDescription>();
                        obj.SubroutineMissions.Add( new AISubroutineMissionDescription( GetString( 1 ) ) );
                    }
                }
                break;
            case GameCommandType.RemoveFirstAISubroutineMission:
                {
                    ForegroundObject obj = GetObject( 0 );
                    if ( obj != null && obj.SubroutineMissions != null && obj.SubroutineMissions.Count > 0 )
                        obj.SubroutineMissions.RemoveAt( 0 );
                }
                break;
            case GameCommandType.ResearchTech:
                {
                    int playerNumber = GetInt( 1 );
                    Game.Instance.players[playerNumber].ResearchTech( (TechType)GetInt( 0 ), false, true, false );
                }
                break;
            case GameCommandType.ExecuteCheat:
                Cheats.RunCheat( GetString( 2 ), GetInt( 0 ), GetPlanet( 1 ) );
                break;
            case GameCommandType.SetPlanetPriority:
                {
                    Planet planet = GetPlanet( 2 );
                    if ( planet != null )
                        planet.PlanetPriorities[GetInt( 0 )] = GetInt( 1 );
                }
                break;
            case GameCommandType.SetPlanetNotes:
                {
                    Planet planet = GetPlanet( 0 );
                    if ( planet != null )
                        planet.Notes = Compressor.DecompressStringGZip( GetString( 1 ), false );
                }
                break;
            case GameCommandType.SetPlanetName:
                {
                    Planet planet = GetPlanet( 0 );
                    string name = Compressor.DecompressStringGZip( GetString( 1 ), false );
                    if ( planet != null && name.Length > 0 )
                        planet.Name = name;
                }
                break;
            case GameCommandType.CreateFlare:
                {
                    Planet planet = GetPlanet( 3 );
                    if ( planet != null )
                        planet.Flares.Add( new Flare( GetInt( 0 ), ZenmevelPoint.Create( GetInt( 1 ), GetInt( 2 ) ), planet ) );
                }
                break;
            case GameCommandType.UpdateAlternateGalaxyLayout:
                {
                    Planet planet = GetPlanet( 1 );
                    if ( planet != null )
                        planet.DisplayOnly_MoveAlternateLayoutPositionTo( GetInt( 0 ),
                            ZenmevelPoint.Create( ( (FInt)GetInt( 2 ) / Game.Instance.WidthScaleFGalaxy ).IntValue, ( (FInt)GetInt( 3 ) / Game.Instance.HeightScaleFGalaxy ).IntValue ),
                            false, true );
                }
                break;
            case GameCommandType.IntializePlanetDecolonization:
                {
                    Planet planet = GetPlanet( 0 );
                    if ( planet != null && planet.OrbitalCommandStation != null )
                        planet.OrbitalCommandStation.Die( DeathCause.PlanetDecolonization, null );
                }
                break;
            case GameCommandType.AddInboundWave:
                {
                    InboundWave wave = InboundWave.ReadCommaString( GetString( 0 ) );
                    if ( wave != null )
                    {
                        wave.ToPlanet.InboundWaves.Add( wave );
                        Game.Instance.InboundWaves.Add( wave );
                        Game.Instance.InboundWavesSorted = null;
                    }
                }
                break;
            case GameCommandType.SyncPlayerGlobalSettings:
                {
                    Player player = Game.Instance.players[GetInt( 0 )];
                    player.GalaxySettings = PlayerGalaxySettings.DeserializeFromString( GetString( 1 ) );
                    if ( player.Number == Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) )
                        PerPlayerControlsWindow.Instance.NotifyOfSyncPlayerGlobalSettingsOnCurrentLocalPlayer();
                }
                break;
            case GameCommandType.SyncPlayerPlanetSettings:
                {
                    Player player = Game.Instance.players[GetInt( 0 )];
                    player.PerPlanetSettings[GetInt( 1 )] = PlayerPlanetSettings.DeserializeFromString( GetString( 2 ) );
                }
                break;
            case GameCommandType.SyncPlayerControlGroupSettings:
                {
                    Player player = Game.Instance.players[GetInt( 0 )];
                    player.PerControlGroupSettings[GetInt( 1 )] = PlayerControlGroupSettings.DeserializeFromString( GetString( 2 ) );
                }
                break;
            case GameCommandType.SyncPlayerLocalData:
                Game.Instance.players[GetInt( 0 )].SyncedLocalDataSim = PlayerSyncedLocalData.DeserializeFromString( GetString( 1 ) );
                break;
            case GameCommandType.ChangeAllySettings:
                MinorFactionLogic_RoamingEnclaves.Instance.AllowedToDefendHomeworld = GetBool( 0 );
                MinorFactionLogic_RoamingEnclaves.Instance.AllowedToDefendOtherPlanets = GetBool( 1 );
                MinorFactionLogic_RoamingEnclaves.Instance.AllowedToAssistAttacks = GetBool( 2 );
                MinorFactionLogic_RoamingEnclaves.Instance.AllowedToAttackIndependently = GetBool( 3 );
                break;
            case GameCommandType.ChangePerformanceProfile:
                Game.Instance.Options.Performance = PerformanceModeData.Dictionary[GetInt( 0 )];
                break;
            case GameCommandType.SwitchHeroShip:
                ExecuteSwitchHeroShip();
                break;
            case GameCommandType.DoAutosave:
                Game.Instance.DoSaveGame( Configuration.GetLocalApplicationDataFolder() + "/Save/Autosave.sav", true );
                break;
            case GameCommandType.PlayAIVoiceCommandServer:
                VoiceCommands.ExecuteAIVoiceCommand( (AIVoiceCommand)GetInt( 0 ) );
                break;
            case GameCommandType.PlayAIVoiceCommandClient:
                Game.Instance.PlaySound( GetString( 0 ), SoundType.Alerts );
                ZenmevelGUIManager.Instance.AddLocalMessage( VoiceCommands.VoiceItemsByFilename[GetString( 0 )].LocaText, ColorMath.LightRed );
                break;
        }
    }

    /// <summary>
    /// Data: unit list, x, y, then the queue mode (0 replaces the orders, 1 queues behind them, 2
    /// overrides) and the group fields, which the callers order differently, so the move itself
    /// sets no group speed. A formation move spreads the units over a square around
    /// the point; an arc move (radius, start angle, degrees of arc, filled at indexes 8 to 11) puts
    /// them along the arc, or over the whole sector when filled.
    /// </summary>
    private void ExecuteMove()
    {
        List<ForegroundObject> units = GetObjectList( 0 );
        ZenmevelPoint destination = ZenmevelPoint.Create( GetInt( 1 ), GetInt( 2 ) );
        int queueMode = GetIntOrDefault( 3, 0 );

        List<ZenmevelPoint> spots = new List<ZenmevelPoint>();
        if ( this.Type == GameCommandType.ArcMove && this.Data.Length > 11 )
        {
            int radius = GetInt( 8 );
            FInt startAngle = (FInt)GetInt( 9 );
            FInt degreesOfArc = (FInt)GetInt( 10 );
            if ( GetInt( 11 ) == 1 )
                ShapeMoveFunctions.FillListWithPointsInCircleFromOuterEdge( spots, destination, radius, startAngle, degreesOfArc, (FInt)FORMATION_POINT_RADIUS, units.Count );
            else
                ShapeMoveFunctions.FillListWithPointsOnCircle( spots, destination, radius, startAngle, degreesOfArc, (FInt)FORMATION_POINT_RADIUS, units.Count, true );
        }
        else if ( this.Type == GameCommandType.SetFormation && units.Count > 1 )
            ShapeMoveFunctions.FillListWithPointsInSquare( spots, destination, units.Count, FORMATION_POINT_RADIUS * 2 );

        for ( int i = 0; i < units.Count; i++ )
        {
            ForegroundObject unit = units[i];
            ZenmevelPoint spot = spots.Count > 0 ? spots[i % spots.Count] : destination;
            if ( queueMode != 1 )
                unit.ClearCommands( true, false, false, true );
            UnitCommand command = UnitCommand.Create();
            command.Fill( UnitCommandType.Move, spot.X, spot.Y, 0, 0 );
            unit.AddCommand( command, false, false );
        }
    }

    /// <summary>
    /// Data: unit list, target object number, queue mode, then the hold-fire or escort mode and the
    /// group speed fields.
    /// </summary>
    private void ExecuteTargetOrder( UnitCommandType OrderType )
    {
        List<ForegroundObject> units = GetObjectList( 0 );
        ForegroundObject target = GetObject( 1 );
        if ( target == null )
            return;
        int queueMode = GetIntOrDefault( 2, 0 );
        int mode = GetIntOrDefault( 3, 0 );
        int slowestSpeed = GetIntOrDefault( 5, 0 );
        for ( int i = 0; i < units.Count; i++ )
        {
            ForegroundObject unit = units[i];
            if ( unit == target )
                continue;
            if ( queueMode != 1 )
                unit.ClearCommands( true, false, false, true );
            UnitCommand command = UnitCommand.Create();
            command.Fill( OrderType, target.FGObjectNumber, mode, slowestSpeed );
            unit.AddCommand( command, false, false );
        }
    }

    /// <summary>
    /// Data: unit list, path, queue mode. The path is "A" and a planet number for the shortest
    /// route from where each unit is, or planet numbers joined with colons, as in "4:9:15".
    /// </summary>
    private void ExecuteWormholePath()
    {
        List<ForegroundObject> units = GetObjectList( 0 );
        string path = GetString( 1 );
        int queueMode = GetIntOrDefault( 2, 0 );
        for ( int i = 0; i < units.Count; i++ )
        {
            ForegroundObject unit = units[i];
            if ( unit.CurrentPlanet == null )
                continue;
            List<int> planetNumbers = new List<int>();
            if ( path.StartsWith( "A" ) )
            {
                Planet destination = Game.Instance.planets[Convert.ToInt32( path.Substring( 1 ) )];
                List<Planet> route = Game.Instance.FindShortestPathBetweenPlanetsSimOrNonSim( unit.CurrentPlanet, destination, unit.UnitData.PlayerNumber, true, false, true, false, false );
                for ( int j = 0; j < route.Count; j++ )
                {
                    if ( route[j] != unit.CurrentPlanet )
                        planetNumbers.Add( route[j].PlanetNumber );
                }
            }
            else
            {
                string[] parts = path.Split( ':' );
                for ( int j = 0; j < parts.Length; j++ )
                {
                    if ( parts[j].Length > 0 && Convert.ToInt32( parts[j] ) != unit.CurrentPlanet.PlanetNumber )
                        planetNumbers.Add( Convert.ToInt32( parts[j] ) );
                }
            }
            if ( queueMode != 1 )
                unit.ClearCommands( true, false, false, true );
            for ( int j = 0; j < planetNumbers.Count; j++ )
            {
                UnitCommand command = UnitCommand.Create();
                command.Fill( UnitCommandType.Wormhole, planetNumbers[j], 0, 0 );
                unit.AddCommand( command, false, false );
            }
        }
    }

    /// <summary>
    /// Data: object, type, count to add, +1/-1 step (left or right click), template index, then
    /// optionally the module flag and slot. A count that falls to 0 removes the entry.
    /// </summary>
    private void ExecuteAdjustBuyQueue()
    {
        ForegroundObject obj = GetObject( 0 );
        if ( obj == null )
            return;
        // The queue row of a selected builder is rebuilt with the selection's menus.
        if ( obj.IsSelectedNonSim )
            Game.Instance.SelectedChangedNonSim = true;
        ForegroundObjectType type = (ForegroundObjectType)GetInt( 1 );
        int change = GetInt( 2 ) + GetInt( 3 );
        int templateIndex = GetIntOrDefault( 4, -1 );
        if ( obj.BuyQueue == null )
            obj.BuyQueue = new List<BuyQueueItem>();
        BuyQueueItem item = null;
        for ( int i = 0; i < obj.BuyQueue.Count; i++ )
        {
            if ( obj.BuyQueue[i].TypeToBuild == type && obj.BuyQueue[i].TemplateIndex == templateIndex )
            {
                item = obj.BuyQueue[i];
                break;
            }
        }
        if ( item == null )
        {
            if ( change <= 0 )
                return;
            List<int> moduleIndices = null;
            if ( this.Data.Length > 6 )
            {
                moduleIndices = new List<int>();
                moduleIndices.Add( GetInt( 6 ) );
            }
            obj.BuyQueue.Add( new BuyQueueItem( obj, change, 0, type, templateIndex, moduleIndices ) );
            return;
        }
        item.NumberScheduled += change;
        if ( item.NumberScheduled <= 0 )
            obj.BuyQueue.Remove( item );
    }

    private ForegroundObject AddShip( int Number, int X, int Y, Planet Planet, ForegroundObjectType Type, int PlayerNumber, ForegroundObject ParentShip, int SlotIndex )
    {
        AddFGObjectFailureReason reason;
        return Game.Instance.AddFgObject( Number, X, Y, Planet, Type, PlayerNumber, false, false, false, false, false, true, false,
            ActionStatus.Normal, ParentShip, SlotIndex, false, false, false, false, null, out reason );
    }

    /// <summary>
    /// Data: new object number, builder, type, player, planet, x, y (or, for a construction template,
    /// a list of "x,y" points joined with '@'), then the flags.
    /// </summary>
    private void ExecutePlaceNewShip()
    {
        Planet planet = GetPlanet( 4 );
        if ( planet == null )
            return;
        ForegroundObjectType type = (ForegroundObjectType)GetInt( 2 );
        int playerNumber = GetInt( 3 );
        List<ZenmevelPoint> points = new List<ZenmevelPoint>();
        if ( this.Type == GameCommandType.PlaceConstructionTemplate )
        {
            string[] parts = GetString( 5 ).Split( '@' );
            for ( int i = 0; i < parts.Length; i++ )
            {
                string[] xy = parts[i].Split( ',' );
                if ( xy.Length >= 2 )
                    points.Add( ZenmevelPoint.Create( Convert.ToInt32( xy[0] ), Convert.ToInt32( xy[1] ) ) );
            }
        }
        else
            points.Add( ZenmevelPoint.Create( GetInt( 5 ), GetInt( 6 ) ) );

        for ( int i = 0; i < points.Count; i++ )
        {
            AddFGObjectFailureReason reason;
            int number = this.Type == GameCommandType.PlaceConstructionTemplate ? GetNewObjectNumberForIndex( i ) : GetNewObjectNumber();
            Game.Instance.AddFgObject( number, points[i].X, points[i].Y, planet, type, playerNumber, false, true, true, true, false, false, false,
                ActionStatus.Normal, null, -1, false, false, false, false, null, out reason );
        }
    }

    private int GetNewObjectNumberForIndex( int Index )
    {
        int first = GetInt( 0 );
        if ( first >= 0 )
            return first + Index;
        Game.Instance.GlobalLastFGObjectNumber++;
        return Game.Instance.GlobalLastFGObjectNumber;
    }

    /// <summary>
    /// Data: new object number, type, player, planet, x, y, then a marker of who asked for it (for
    /// example -33 for the AI's normal buying, -97 for a minor faction's own spawn).
    /// </summary>
    private void ExecuteAIBuyShip()
    {
        Planet planet = GetPlanet( 3 );
        if ( planet == null )
            return;
        int playerNumber = GetInt( 2 );
        if ( playerNumber < 0 || playerNumber >= Game.Instance.players.Length )
            return;
        // -97 marks a minor faction's own spawn.
        ActionStatus status = GetIntOrDefault( 6, 0 ) == MINOR_FACTION_PURCHASE_MARKER ? ActionStatus.MinorFaction : ActionStatus.Normal;
        AddFGObjectFailureReason reason;
        Game.Instance.AddFgObject( GetNewObjectNumber(), GetInt( 4 ), GetInt( 5 ), planet, (ForegroundObjectType)GetInt( 1 ), playerNumber, false, false, false, false, false, true, false,
            status, null, -1, false, false, false, false, null, out reason );
    }

    /// <summary>
    /// Data: new object number, carrier type, player, planet, x, y, the types it holds joined with
    /// ',', behaviour. The ships that were gathered into it are already gone; the carrier holds
    /// them until it deploys.
    /// </summary>
    private void ExecuteAICreateBarracks()
    {
        Planet planet = GetPlanet( 3 );
        if ( planet == null )
            return;
        ForegroundObject carrier = AddShip( GetNewObjectNumber(), GetInt( 4 ), GetInt( 5 ), planet, (ForegroundObjectType)GetInt( 1 ), GetInt( 2 ), null, -1 );
        if ( carrier == null )
            return;
        if ( carrier.BarracksContainedUnits == null )
            carrier.BarracksContainedUnits = new List<ForegroundObjectType>();
        string[] types = GetString( 6 ).Split( ',' );
        for ( int i = 0; i < types.Length; i++ )
        {
            if ( types[i].Length > 0 )
                carrier.BarracksContainedUnits.Add( (ForegroundObjectType)Convert.ToInt32( types[i] ) );
        }
        carrier.AIBehaviorType = (AIBehaviorType)GetInt( 7 );
    }

    /// <summary>
    /// Data: minus the ship count, player, planet, x, y, target object (-1 to patrol), the
    /// composition as "type,count" entries joined with '$', coordination type. The ships go after the
    /// target once placed.
    /// </summary>
    private void ExecuteSpawnEventAttack()
    {
        Planet planet = GetPlanet( 2 );
        if ( planet == null )
            return;
        int playerNumber = GetInt( 1 );
        ForegroundObject target = GetObject( 5 );
        string[] entries = GetString( 6 ).Split( '$' );
        for ( int i = 0; i < entries.Length; i++ )
        {
            string[] parts = entries[i].Split( ',' );
            if ( parts.Length < 2 )
                continue;
            ForegroundObjectType type = (ForegroundObjectType)Convert.ToInt32( parts[0] );
            int count = Convert.ToInt32( parts[1] );
            for ( int j = 0; j < count; j++ )
            {
                Game.Instance.GlobalLastFGObjectNumber++;
                ForegroundObject ship = AddShip( Game.Instance.GlobalLastFGObjectNumber, GetInt( 3 ), GetInt( 4 ), planet, type, playerNumber, null, -1 );
                if ( ship != null && target != null )
                    ship.SetObjectToKill( target, true, "evt", true );
            }
        }
    }

    /// <summary>
    /// Data: new object number, reclaiming player, planet, amount, x, y, the dying ship's type, and 1
    /// for a zombie reclamator.
    /// </summary>
    private void ExecuteReclaimUnits()
    {
        Planet planet = GetPlanet( 2 );
        if ( planet == null || this.Data.Length < 7 )
            return;
        AddFGObjectFailureReason reason;
        // A zombie reclamator raises the ship as a zombie.
        ActionStatus status = GetIntOrDefault( 7, 0 ) == 1 ? ActionStatus.Zombie : ActionStatus.Normal;
        ForegroundObject reclaimed = Game.Instance.AddFgObject( GetNewObjectNumber(), GetInt( 4 ), GetInt( 5 ), planet, (ForegroundObjectType)GetInt( 6 ), GetInt( 1 ), false, false, false, true, false, true, false,
            status, null, -1, false, false, true, false, null, out reason );
        if ( reclaimed != null )
            reclaimed.UnitData.Player.Stats.TotalShipsReclaimed++;
    }

    /// <summary>
    /// Data: new object number, unit. The unit becomes the type it metamorphoses into, in place.
    /// </summary>
    private void ExecuteMetamorphose()
    {
        ForegroundObject unit = GetObject( 1 );
        if ( unit == null || unit.CurrentPlanet == null )
            return;
        ForegroundObjectType newType = unit.UnitData.Immutable.BuildLimitedToType;
        ForegroundObject created = AddShip( GetNewObjectNumber(), unit.LocationCenter.X, unit.LocationCenter.Y, unit.CurrentPlanet, newType, unit.UnitData.PlayerNumber, null, -1 );
        if ( created != null )
            unit.Die( DeathCause.AutoupgradedUnit, null );
    }

    /// <summary>
    /// Data: new object number, unit, receiving player, flag. The unit is recreated for the other
    /// player at the same place and the original removed.
    /// </summary>
    private void ExecuteGiveUnits()
    {
        ForegroundObject unit = GetObject( 1 );
        if ( unit == null || unit.CurrentPlanet == null )
            return;
        AddFGObjectFailureReason reason;
        ForegroundObject given = Game.Instance.AddFgObject( GetNewObjectNumber(), unit.LocationCenter.X, unit.LocationCenter.Y, unit.CurrentPlanet, unit.UnitData.Immutable.Type, GetInt( 2 ),
            false, false, false, false, true, true, true, ActionStatus.Normal, null, -1, false, true, false, false, null, out reason );
        if ( given == null )
            return;
        unit.UnitData.Player.Stats.TotalShipsGiven++;
        given.UnitData.Player.Stats.TotalShipsReceived++;
        unit.Die( DeathCause.CommandStationBeingGifted, null );
    }

    /// <summary>
    /// Data: new object number, ship, slot, old module type (0 for any), new module type.
    /// </summary>
    private void ExecuteReplaceModule()
    {
        ForegroundObject ship = GetObject( 1 );
        if ( ship == null || ship.CurrentPlanet == null || ship.Modules == null )
            return;
        int slot = GetInt( 2 );
        if ( slot < 0 || slot >= ship.Modules.Length )
            return;
        ForegroundObjectType oldType = (ForegroundObjectType)GetInt( 3 );
        ForegroundObject oldModule = ship.Modules[slot];
        if ( oldModule != null )
        {
            if ( (int)oldType != 0 && oldModule.UnitData.Immutable.Type != oldType )
                return;
            oldModule.Die( DeathCause.AutoupgradedUnit, null );
        }
        AddShip( GetNewObjectNumber(), ship.LocationCenter.X, ship.LocationCenter.Y, ship.CurrentPlanet, (ForegroundObjectType)GetInt( 4 ), ship.UnitData.PlayerNumber, ship, slot );
    }

    /// <summary>
    /// Data: player, hero type, the design's module types in slot order joined with ','. The
    /// player's hero of that type takes the modules; with no hero of that type, the first hero is
    /// rebuilt as that type first, at the same place.
    /// </summary>
    private void ExecuteSwitchHeroShip()
    {
        Player player = Game.Instance.players[GetInt( 0 )];
        ForegroundObjectType heroType = (ForegroundObjectType)GetInt( 1 );
        string[] moduleParts = GetString( 2 ).Split( ',' );
        ForegroundObject hero = null;
        for ( int i = 0; i < player.HumanHeroShips.Count; i++ )
        {
            if ( player.HumanHeroShips[i].UnitData.Immutable.Type == heroType )
            {
                hero = player.HumanHeroShips[i];
                break;
            }
        }
        if ( hero == null )
        {
            if ( player.HumanHeroShips.Count == 0 )
                return;
            ForegroundObject oldHero = player.HumanHeroShips[0];
            if ( oldHero.CurrentPlanet == null )
                return;
            Game.Instance.GlobalLastFGObjectNumber++;
            hero = AddShip( Game.Instance.GlobalLastFGObjectNumber, oldHero.LocationCenter.X, oldHero.LocationCenter.Y, oldHero.CurrentPlanet, heroType, player.Number, null, -1 );
            if ( hero == null )
                return;
            oldHero.Die( DeathCause.AutoupgradedUnit, null );
        }
        if ( hero.Modules == null || hero.CurrentPlanet == null )
            return;
        for ( int slot = 0; slot < moduleParts.Length && slot < hero.Modules.Length; slot++ )
        {
            if ( moduleParts[slot].Length == 0 )
                continue;
            ForegroundObjectType moduleType = (ForegroundObjectType)Convert.ToInt32( moduleParts[slot] );
            ForegroundObject current = hero.Modules[slot];
            if ( current != null && current.UnitData.Immutable.Type == moduleType )
                continue;
            if ( current != null )
                current.Die( DeathCause.AutoupgradedUnit, null );
            if ( moduleType == ForegroundObjectType.None )
                continue;
            Game.Instance.GlobalLastFGObjectNumber++;
            AddShip( Game.Instance.GlobalLastFGObjectNumber, hero.LocationCenter.X, hero.LocationCenter.Y, hero.CurrentPlanet, moduleType, player.Number, hero, slot );
        }
    }
    #endregion
}
