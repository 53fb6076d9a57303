using System;
using System.Collections.Generic;
using System.Text;

public partial class Game
{
    //A full sync arrives as C_IExpect (its length) and then S_SendingSync pieces until that length is reached.
    private int fullSyncExpectedLength = -1;
    private readonly StringBuilder fullSyncReceived = new StringBuilder();
    //The foreground object format version of the sync or save being read (sent by C_StartSyncForegroundObjects).
    private int fullSyncForegroundObjectVersion = 0;
    //The players are written in seat order, so the n-th player record after C_ClearEntireGame is seat n.
    private int fullSyncNextPlayerNumber = 0;

    private static bool SplitEncodedData( string EncodedData, out NetworkMessageType Type, out string Content )
    {
        Type = NetworkMessageType.C_ClearEntireGame;
        Content = string.Empty;
        if ( EncodedData == null )
            return false;
        int separator = EncodedData.IndexOf( '|' );
        if ( separator <= 0 )
            return false;
        int typeNumber;
        // The type is sent as a byte; anything else (such as the version line of a save) is no message.
        if ( !int.TryParse( EncodedData.Substring( 0, separator ), out typeNumber ) || typeNumber < 0 || typeNumber > byte.MaxValue )
            return false;
        Type = (NetworkMessageType)typeNumber;
        Content = EncodedData.Substring( separator + 1 );
        return true;
    }

    #region Host side
    /// <summary>
    /// A message from a client ("type|content") to this host: PlayerNumber is the seat it plays (-1
    /// before it has one) and ConnectionIndex its connection (-1 for this process's own client).
    /// </summary>
    public void ServerReceivingEncodedData( int PlayerNumber, int ConnectionIndex, string EncodedData )
    {
        NetworkMessageType type;
        string content;
        if ( !SplitEncodedData( EncodedData, out type, out content ) )
            return;
        // Everything but a join needs a seat.
        if ( PlayerNumber < 0 || this.players == null || PlayerNumber >= this.players.Length )
            return;
        Player sender = this.players[PlayerNumber];

        switch ( type )
        {
            case NetworkMessageType.S_TurnStarting:
                this.ServerReceiveTurnStarting( sender, content );
                break;
            case NetworkMessageType.S_PingServer:
                sender.IsConnected = true;
                break;
            case NetworkMessageType.S_RequestGameSpeedChange:
                // "1" or "-1": added to the speed of the next turn the host sends.
                this.ServerNextGameSpeedOffset += Convert.ToInt32( content );
                break;
            case NetworkMessageType.S_ReportPause:
                // "1": the pause takes effect at the end of the current turn, for everyone. "0": the
                // game runs on, and the next turn resumes the clients.
                if ( content == "1" && this.RunStatus == RunStatus.Running )
                    this.IsPausing = true;
                else if ( content == "0" && this.RunStatus == RunStatus.Paused )
                    this.SetRunStatus( RunStatus.Running, false );
                break;
            case NetworkMessageType.S_LobbyPlayerUpdate:
                {
                    int playerNumber = this.ApplyPlayerUpdate( content );
                    if ( playerNumber >= 0 )
                        this.SendPlayerUpdate( playerNumber, -1, true );
                }
                break;
            case NetworkMessageType.S_LobbyReadinessUpdate:
                {
                    int playerNumber = this.ApplyReadinessUpdate( content );
                    if ( playerNumber >= 0 )
                        this.SendReadinessUpdate( playerNumber, -1, true );
                }
                break;
            case NetworkMessageType.S_LobbyChatMessage:
                this.SendLobbyChat( content, true );
                break;
            case NetworkMessageType.S_ChatMessage:
                this.SendIngameChat( content, true );
                break;
            case NetworkMessageType.S_PlanetControlChangeRequest:
                {
                    string[] parts = content.Split( '|' );
                    this.SendPlanetControlChangeNotice( Convert.ToInt32( parts[0] ), Convert.ToInt32( parts[1] ) );
                }
                break;
            case NetworkMessageType.S_PlanetBonusShipChangeRequest:
                {
                    string[] parts = content.Split( '|' );
                    this.SendPlanetBonusShipChangeNotice( Convert.ToInt32( parts[0] ), (ShipType)Convert.ToInt32( parts[1] ) );
                }
                break;
            case NetworkMessageType.S_LobbyQueryAllPlanetControl:
                foreach ( Planet planet in this.planets )
                {
                    if ( planet.ControllingPlayer >= 0 )
                        NetworkServerWrapper.Instance.SendPerPlayerMessage( false, NetworkMessageType.C_PlanetControlChangeSuccess,
                            planet.PlanetNumber + "|" + planet.ControllingPlayer, PlayerNumber );
                }
                break;
            case NetworkMessageType.S_LobbyQueryAllData:
                this.ServerSendAllDataTo( PlayerNumber );
                break;
        }
    }

    /// <summary>
    /// "score string|turn|compressed commands|is trial": the client has started that turn. Its
    /// commands go with the next turn the host sends.
    /// </summary>
    private void ServerReceiveTurnStarting( Player Sender, string Content )
    {
        string[] parts = Content.Split( '|' );
        Sender.LastScoreString = parts[0];
        Sender.LastStartedTurn = Convert.ToInt32( parts[1] );
        Sender.IsLastStartedTurnSet = true;
        Sender.IsConnected = true;
        if ( parts.Length > 2 && parts[2].Length > 0 )
        {
            string[] lines = Compressor.DecompressStringGZip( parts[2], true ).Split( '\n' );
            foreach ( string line in lines )
            {
                GameCommand command = GameCommand.CreateFromStateString( line );
                if ( command.Data != null )
                    this.ServerCommands.Add( command );
            }
        }
        if ( parts.Length > 3 && parts[3].Length > 0 )
            Sender.IsTrialPlayer = Convert.ToBoolean( parts[3] );
    }

    /// <summary>
    /// A client that has just joined gets the lobby as it stands, or, once the game runs, a full
    /// sync of the game.
    /// </summary>
    private void ServerSendAllDataTo( int PlayerNumber )
    {
        if ( !this.InLobby )
        {
            this.DoFullSync( false, false, PlayerNumber, true );
            return;
        }
        foreach ( Player player in this.players )
        {
            this.SendPlayerUpdate( player.Number, PlayerNumber, true );
            this.SendReadinessUpdate( player.Number, PlayerNumber, true );
        }
        if ( this.Options.Campaign != null )
            this.SendLobbyMapUpdate( this.planets.Count, this.MapRandomSeed, this.Options.MapStyle, this.Options.Campaign.Type, PlayerNumber, true );
        this.SendLobbyGameOptionsUpdate( PlayerNumber );
    }
    #endregion

    #region Lobby data (both sides)
    /// <summary>
    /// Applies a player update in the form SendPlayerUpdate writes; returns the player's number,
    /// or -1 when the number is not a seat.
    /// </summary>
    private int ApplyPlayerUpdate( string Content )
    {
        string[] parts = Content.Split( '|' );
        int playerNumber = Convert.ToInt32( parts[0] );
        if ( playerNumber < 0 || playerNumber >= this.players.Length )
            return -1;
        Player player = this.players[playerNumber];
        player.Type = (PlayerType)Convert.ToInt32( parts[1] );
        player.Color = ColorMath.DeserializeFromInt( Convert.ToInt32( parts[2] ) );
        player.Name = parts[3];
        player.AIDifficulty = FInt.Create( Convert.ToInt64( parts[4] ), false );
        if ( parts[5].Length > 0 )
        {
            List<AIType> aiTypes = new List<AIType>();
            foreach ( string aiType in parts[5].Split( ',' ) )
                aiTypes.Add( (AIType)Convert.ToInt32( aiType ) );
            player.AITypeData = aiTypes.Count == 1 ? AITypeData.Dictionary[(int)aiTypes[0]] : new AITypeData( aiTypes );
        }
        player.HandicapInteger = Convert.ToInt32( parts[6] );
        player.IsTrialPlayer = Convert.ToBoolean( parts[7] );
        player.HideAITypeOnGalaxyStats = Convert.ToBoolean( parts[8] );
        player.HideAIDifficultyOnGalaxyStats = Convert.ToBoolean( parts[9] );
        player.HideHandicapOnGalaxyStats = Convert.ToBoolean( parts[10] );
        player.HumanPlayerRole = (HumanPlayerRole)Convert.ToInt32( parts[11] );
        player.SlotIsReservedInLobby = Convert.ToBoolean( parts[12] );
        if ( LobbyPlayer.Instance.ShouldBeDrawnNextGUIFrame )
            LobbyPlayer.Instance.UpdatePlayerDisplayFromData( playerNumber );
        return playerNumber;
    }

    /// <summary>
    /// "number|is ready"; returns the player's number, or -1 when the number is not a seat.
    /// </summary>
    private int ApplyReadinessUpdate( string Content )
    {
        string[] parts = Content.Split( '|' );
        int playerNumber = Convert.ToInt32( parts[0] );
        if ( playerNumber < 0 || playerNumber >= this.players.Length )
            return -1;
        this.players[playerNumber].IsReadyToStart = Convert.ToBoolean( parts[1] );
        if ( LobbyPlayer.Instance.ShouldBeDrawnNextGUIFrame )
            LobbyPlayer.Instance.UpdatePlayerReadinessFromData( playerNumber );
        return playerNumber;
    }
    #endregion

    #region Client side
    /// <summary>
    /// A message from the host ("type|content"); a line of a save is read the same way.
    /// </summary>
    public void ClientReceivingEncodedData( string EncodedData )
    {
        NetworkMessageType type;
        string content;
        if ( !SplitEncodedData( EncodedData, out type, out content ) )
            return;

        switch ( type )
        {
            #region Full sync and saves
            case NetworkMessageType.C_IExpect:
                this.fullSyncExpectedLength = Convert.ToInt32( content );
                this.fullSyncReceived.Length = 0;
                break;
            case NetworkMessageType.S_SendingSync:
                this.fullSyncReceived.Append( content );
                if ( this.fullSyncExpectedLength >= 0 && this.fullSyncReceived.Length >= this.fullSyncExpectedLength )
                {
                    string syncText = this.fullSyncReceived.ToString();
                    this.fullSyncReceived.Length = 0;
                    this.fullSyncExpectedLength = -1;
                    this.ApplyReceivedFullSync( syncText );
                }
                break;
            case NetworkMessageType.C_ClearEntireGame:
                this.ClearEntireGame( false, false );
                this.Turn = Convert.ToInt32( content );
                this.fullSyncNextPlayerNumber = 0;
                break;
            case NetworkMessageType.C_SyncOptions:
                this.Options.ReadStateString( content, false );
                break;
            case NetworkMessageType.C_SyncPlayer:
                if ( this.fullSyncNextPlayerNumber < this.players.Length )
                    this.players[this.fullSyncNextPlayerNumber].ReadStateString( content );
                this.fullSyncNextPlayerNumber++;
                break;
            case NetworkMessageType.C_SyncPlanet:
                {
                    string[] parts = content.Split( '|' );
                    Planet planet = new Planet( Convert.ToInt32( parts[0] ), Convert.ToInt32( parts[1] ), Convert.ToInt32( parts[2] ),
                        (PlanetType)Convert.ToInt32( parts[3] ), 0, true );
                    planet.ReadStateString( content );
                    this.AddPlanet( planet );
                }
                break;
            case NetworkMessageType.C_SyncLegacyJournalEntry:
                {
                    string[] parts = content.Split( '|' );
                    this.LegacyJournalEntries.Add( new LegacyJournalEntry( Compressor.DecompressStringGZip( parts[0], false ),
                        Compressor.DecompressStringGZip( parts[1], false ) ) );
                }
                break;
            case NetworkMessageType.C_SyncJournalEntry:
                this.JournalEntries.Add( JournalEntry.DeserializeFromString( content ) );
                break;
            case NetworkMessageType.C_SyncGalaxyWideStateVariables:
                this.ReadGalaxyWideStateVariables( content );
                break;
            case NetworkMessageType.C_StartSyncForegroundObjects:
                this.fullSyncForegroundObjectVersion = Convert.ToInt32( content );
                this.ClientReceivingData_tempParentToModuleFGNumberMappings.Clear();
                this.LinkLoadedPlanets();
                break;
            case NetworkMessageType.C_SyncSingleForegroundObject:
                {
                    ForegroundObject obj = new ForegroundObject();
                    if ( obj.ReadStateString( content, this.fullSyncForegroundObjectVersion ) )
                    {
                        if ( obj.OnlyForDuringLoadingData.LoadedPlanet != null )
                            obj.SetCurrentPlanet( obj.OnlyForDuringLoadingData.LoadedPlanet, true, true );
                        this.AddFgObject( obj );
                    }
                }
                break;
            case NetworkMessageType.C_FinishSyncForegroundObjects:
                this.LinkLoadedForegroundObjects();
                break;
            case NetworkMessageType.C_SyncComplete:
                this.ReadSyncComplete( content );
                break;
            case NetworkMessageType.C_BeginGameFromLobby:
                LobbyPlayer.Instance.BeginGameFromLobby();
                break;
            #endregion

            #region Seats and lobby
            case NetworkMessageType.C_LobbyPlayerNumberAssigned:
                {
                    // "number|name|options": the seat this process plays in the lobby.
                    string[] parts = content.Split( new char[] { '|' }, 3 );
                    int playerNumber = Convert.ToInt32( parts[0] );
                    this.SetLoggedInLocalPlayerNumberAs( playerNumber );
                    this.players[playerNumber].Type = PlayerType.Player;
                    this.players[playerNumber].Name = parts[1];
                    if ( parts.Length > 2 )
                        this.Options.ReadStateString( parts[2], true );
                    this.InLobby = true;
                    // The host seats the joiner without a name; the seat's update carries it.
                    this.SendPlayerUpdate( playerNumber, -1, true );
                    this.QueryAllLobbyData();
                }
                break;
            case NetworkMessageType.C_ReconnectPlayer:
                {
                    // "number|name": the seat this process takes back in a running game; the
                    // host answers the query with a full sync.
                    string[] parts = content.Split( '|' );
                    this.SetLoggedInLocalPlayerNumberAs( Convert.ToInt32( parts[0] ) );
                    this.DisconnectedFromServer = false;
                    this.QueryAllLobbyData();
                }
                break;
            case NetworkMessageType.C_LobbyGameIsFull:
                NetworkClientWrapper.Instance.ShutDown( true );
                this.ShowInternalPopup( Language.Current.GetValue( "Err_GeneralH" ), content );
                break;
            case NetworkMessageType.C_LobbyPlayerKicked:
                NetworkClientWrapper.Instance.ShutDown( true );
                this.ShutdownGame( false, true );
                // Out of the lobby as its Exit button leaves it, with word of why.
                this.InLobby = false;
                LobbyOptions.Instance.SetAllAccessibilityToNormal();
                this.ShowInternalPopup( Language.Current.GetValue( "Err_GeneralH" ), Language.Current.GetValue( "LobbyPlayerKicked" ) );
                break;
            case NetworkMessageType.C_LobbyPlayerUpdate:
                this.ApplyPlayerUpdate( content );
                break;
            case NetworkMessageType.C_LobbyReadinessUpdate:
                this.ApplyReadinessUpdate( content );
                break;
            case NetworkMessageType.C_LobbyMapUpdate:
                {
                    // "planets|seed|is first|map style|campaign"
                    string[] parts = content.Split( '|' );
                    this.ClearEntireGame( false, false );
                    LobbyOptions.Instance.GenerateMap( Convert.ToInt32( parts[1] ), Convert.ToInt32( parts[0] ), (MapStyle)Convert.ToInt32( parts[3] ),
                        (CampaignType)Convert.ToInt32( parts[4] ), Convert.ToBoolean( parts[2] ) );
                }
                break;
            case NetworkMessageType.C_LobbyGameOptionUpdate:
                this.Options.ReadStateString( content, true );
                break;
            case NetworkMessageType.HideLobby:
                LobbyOptions.Instance.ShouldBeDrawnNextGUIFrame = false;
                LobbyPlayer.Instance.ShouldBeDrawnNextGUIFrame = false;
                // A client leaves the lobby here, so the lobby does not show again (and ask the
                // host for its data once more) while the host makes the game, and waits for the
                // sync; the host leaves it when the game is made, just before its full sync.
                if ( !this.IsGameHostNonSim )
                {
                    this.InLobby = false;
                    ConnectionStatusWindow.Instance.Show( Language.Current.GetValue( "MultiStage_StartGameFromLobby_2" ) );
                }
                break;
            #endregion

            #region Chat and planets
            case NetworkMessageType.C_GameChat:
                this.AddLobbyMessage( content, false );
                break;
            case NetworkMessageType.C_PlayerChat:
                this.AddIngameChatMessageRaw( content, false );
                break;
            case NetworkMessageType.C_PlanetControlChangeSuccess:
                {
                    string[] parts = content.Split( '|' );
                    int planetNumber = Convert.ToInt32( parts[0] );
                    if ( planetNumber >= 0 && planetNumber < this.planets.Count )
                        this.planets[planetNumber].SetControllingPlayer( Convert.ToInt32( parts[1] ) );
                }
                break;
            case NetworkMessageType.C_PlanetBonusShipChangeNotice:
                {
                    string[] parts = content.Split( '|' );
                    int planetNumber = Convert.ToInt32( parts[0] );
                    if ( planetNumber >= 0 && planetNumber < this.planets.Count )
                        this.planets[planetNumber].SetStartingBonusShipType( (ShipType)Convert.ToInt32( parts[1] ) );
                }
                break;
            #endregion

            #region Turns
            case NetworkMessageType.ServerSentNextTurnData:
                {
                    NextTurnData turnData = new NextTurnData( content );
                    this.NextTurns.Add( turnData );
                    // A client follows the host's run state, which travels with each turn: a turn
                    // that is not a full run pauses it at the end of its turn, and a full run
                    // resumes it. The host's own state is already what it sent.
                    if ( !this.IsGameHostNonSim )
                    {
                        if ( !turnData.DoFullRun && this.RunStatus == RunStatus.Running )
                            this.IsPausing = true;
                        else if ( turnData.DoFullRun && this.RunStatus == RunStatus.Paused )
                            this.SetRunStatus( RunStatus.Running, false );
                    }
                }
                break;
            case NetworkMessageType.ServerHasHadDesync:
                this.HasHadDesync = true;
                break;
            #endregion
        }
    }

    /// <summary>
    /// A whole full sync has arrived. Every client reads every record and then starts playing; so
    /// does the host, its own client, so that it plays the very game the others read (the load
    /// checks drop the same units everywhere).
    /// </summary>
    private void ApplyReceivedFullSync( string SyncText )
    {
        string text = SyncText;
        try
        {
            text = Compressor.DecompressStringGZip( SyncText, false );
        }
        catch
        {
            //not compressed; read as it came
        }
        string[] lines = text.Split( '\n' );
        string beginFromLobbyHeader = ( (int)NetworkMessageType.C_BeginGameFromLobby ).ToString() + "|";

        this.FreezeGameLoop = true;
        bool beginsFromLobby = false;
        foreach ( string line in lines )
        {
            if ( line.Length == 0 )
                continue;
            if ( line.StartsWith( beginFromLobbyHeader ) )
                beginsFromLobby = true;
            this.ClientReceivingEncodedData( line );
        }
        this.InLobby = false;
        if ( !beginsFromLobby )
            LobbyPlayer.Instance.BeginGameAfterFullSync();
    }

    /// <summary>
    /// Planets read from a sync or save hold their links as planet numbers; once all are read the
    /// links are made.
    /// </summary>
    private void LinkLoadedPlanets()
    {
        foreach ( Planet planet in this.planets )
        {
            if ( planet.LinkedPlanetIds == null )
                continue;
            foreach ( int linkedNumber in planet.LinkedPlanetIds )
            {
                if ( linkedNumber >= 0 && linkedNumber < this.planets.Count )
                    planet.AddLinkedPlanet( this.planets[linkedNumber] );
            }
            planet.LinkedPlanetIds.Clear();
        }
        // Once every link is made, each gets its wormholes at their saved places.
        foreach ( Planet planet in this.planets )
            planet.SpawnNecessaryWormholes( false, planet.OnLoadOnly_WormholePoints, null, true );
    }

    /// <summary>
    /// Units read from a sync or save name the units they guard, attack, assist, head for to board,
    /// chase or hold in tractor beams by number, with their orders; once all units are read those
    /// are set.
    /// </summary>
    private void LinkLoadedForegroundObjects()
    {
        foreach ( ForegroundObject obj in this.globalFgObjectsInternal.Values )
        {
            ForegroundObject.LoadedForegroundObjectData loaded = obj.OnlyForDuringLoadingData;
            if ( loaded == null )
                continue;
            if ( loaded.LoadedGuardingObjectNumber >= 0 )
                obj.SetGuardingObject( this.TryGetFgObject( loaded.LoadedGuardingObjectNumber ), loaded.LoadedGuardingIsObjectCoordinator );
            if ( loaded.LoadedObjectToKillNumber >= 0 )
                obj.SetObjectToKill( this.TryGetFgObject( loaded.LoadedObjectToKillNumber ), false, "load", false );
            if ( loaded.LoadedObjectToAssistNumber >= 0 )
                obj.SetObjectToAssist( this.TryGetFgObject( loaded.LoadedObjectToAssistNumber ), "load", false );
            if ( loaded.LoadedObjectToTransportNumber >= 0 )
                obj.ObjectToTransport = this.TryGetFgObject( loaded.LoadedObjectToTransportNumber );
            if ( loaded.LoadedTargetOfGalaxyWideChaseFGObjectNumber >= 0 )
                obj.TargetOfGalaxyWideChase = this.TryGetFgObject( loaded.LoadedTargetOfGalaxyWideChaseFGObjectNumber );
            if ( loaded.LoadedTractorBeamObjects != null )
            {
                foreach ( int number in loaded.LoadedTractorBeamObjects )
                {
                    ForegroundObject held = this.TryGetFgObject( number );
                    if ( held != null )
                        obj.AddTractorBeamObject( held );
                }
            }
            if ( loaded.LoadedUnitCommands != null )
            {
                foreach ( UnitCommand command in loaded.LoadedUnitCommands )
                {
                    if ( command != null )
                        obj.AddCommand( command, false, false );
                }
            }
        }
        foreach ( ForegroundObject obj in this.globalFgObjectsInternal.Values )
            obj.OnlyForDuringLoadingData = null;
        this.ClientReceivingData_tempParentToModuleFGNumberMappings.Clear();
    }

    /// <summary>
    /// The AI faction and plot states, then the '@'-separated "name|version|data" sections that
    /// DoFullSync writes for the galaxy-wide logics.
    /// </summary>
    private void ReadGalaxyWideStateVariables( string Content )
    {
        string[] sections = Content.Split( '@' );
        foreach ( string section in sections )
        {
            if ( section.Length == 0 )
                continue;
            string[] parts = section.Split( new char[] { '|' }, 3 );
            if ( parts.Length < 3 )
                continue;
            string data = parts[2];
            switch ( parts[0] )
            {
                case "MinorFactionState":
                    {
                        AIMinorFactionData faction = AIMinorFactionData.Dictionary[Convert.ToInt32( parts[1] )];
                        if ( faction != null )
                            faction.ReadStateFromString( data );
                    }
                    break;
                case "AIPlotState":
                    {
                        AIPlotData plot = AIPlotData.Dictionary[Convert.ToInt32( parts[1] )];
                        if ( plot != null )
                            plot.ReadStateFromString( data );
                    }
                    break;
                case "HackingState":
                    HackingLogic.Instance.ReadStateFromString( data );
                    break;
                case "SpecialForcesState":
                    SpecialForcesLogic.Instance.ReadStateFromString( data );
                    break;
                case "CounterChampionDirtyTricksLogic":
                    CounterChampionDirtyTricksLogic.Instance.ReadStateFromString( data );
                    break;
                case "SpecialLogic_WaitingThreat":
                    SpecialLogic_CoreGameShenanigans.Instance.ReadStateFromString( data );
                    break;
                case "ThreatFleetState":
                    ThreatFleetLogic.Instance.ReadStateFromString( data );
                    break;
                case "StrategicReservesState":
                    StrategicReservesLogic.Instance.ReadStateFromString( data );
                    break;
                case "OffroadScenarioState":
                    OffroadScenarioLogic.Instance.DeserializeScenarioDataFrom( ZenmevelDeserializationBuffer.Create( data ) );
                    break;
                case "NonSimRealSecondsElapsedDuringGame":
                    this.NonSimRealSecondsElapsedDuringGame = Convert.ToInt32( data );
                    break;
            }
        }
    }

    /// <summary>
    /// "turn|game second|tutorial active|tutorial|tutorial step|turn|0|map seed|A|options|T1", the
    /// last record of a sync or save.
    /// </summary>
    private void ReadSyncComplete( string Content )
    {
        string[] parts = Content.Split( new char[] { '|' }, 10 );
        this.Turn = Convert.ToInt32( parts[0] );
        this.ProcessingTurn = this.Turn;
        this.GameSecond = Convert.ToInt32( parts[1] );
        this.MapRandomSeed = Convert.ToInt32( parts[7] );
        if ( parts.Length > 9 )
        {
            string options = parts[9];
            int end = options.LastIndexOf( '|' );
            if ( end >= 0 )
                options = options.Substring( 0, end );
            this.Options.ReadStateString( options, false );
        }
    }
    #endregion

    /// <summary>
    /// Once a frame: while this process plays as a client of another one, it pings the host
    /// (PingServer sends at most every 2 seconds) so the host knows it is still there.
    /// </summary>
    public void DoNetworkHandling()
    {
        if ( this.IsGameHostNonSim || this.DisconnectedFromServer )
            return;
        if ( !NetworkClientWrapper.Instance.IsClientRunning )
            return;
        if ( this.RunStatus == RunStatus.Running || this.RunStatus == RunStatus.Paused )
            this.PingServer();
    }
}
