/*
 * Saves, sends and rebuilds game state, and runs one-off setup steps for the Game class.
 * DoFullSync writes the whole game into one '|' and '@' delimited string, optionally
 * GZip-compressed. DoSaveGame writes that string to a file; on the host it is instead sent to
 * clients in chunks, after a length announcement. Commands queued by RequestGameCommand are
 * drained each turn by SendTurnStarting, which also sends a per-player score and ship summary.
 * InitializeGame starts a multi-stage process that ContinueInitializeGame advances one step per
 * call. The other methods cover AI strength levels, the last-lobby settings, screen resolution and
 * music file lists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Timers;
using UnityEngine;

public partial class Game
{
    #region NonUI Code

    /// <summary>
    /// Copies the current game setup into the GameSettings "Last*" fields and writes them to disk,
    /// so these are the values recorded as the last lobby's setup.
    /// </summary>
    public void CopyGameSetupFromCurrentOptionsToGameSettingsLastLobbyValues()
    {
        GameSettings s = this.GameSettings;
        CurrentOptions o = Options;

        // Only planets that are neither obstacles nor offroad count toward the planet total.
        int NumberOfPlanets = 0;
        for (int i = 0; i < Instance.planets.Count; i++)
        {
            if (Instance.planets[i].IsObstacle || Instance.planets[i].IsOffroad)
                continue;
            NumberOfPlanets++;
        }
        // Walks ValidPlanetCounts in order. It always takes the first entry, then each later entry
        // that is <= the planet count, and stops at the first one that exceeds it. With entries
        // 40, 60, 80 and 70 planets the result is 60; with 30 planets it stays 40, because the
        // first entry is kept regardless. An empty list leaves -1.
        int bestMatch = -1;
        for (int i = 0; i < Configuration.ValidPlanetCounts.Count; i++)
        {
            if (bestMatch == -1 || Configuration.ValidPlanetCounts[i] <= NumberOfPlanets)
                bestMatch = Configuration.ValidPlanetCounts[i];
            else
                break;
        }
        s.LastNumberOfPlanets = bestMatch;
        s.LastMapStyle = o.MapStyle;
        s.LastCampaignType = o.Campaign.Type;
        s.LastMapSeed = Instance.MapRandomSeed;
        s.LastShipDifficulty = o.AvailableShips;
        s.LastHasCloaking = o.HasCloaking;
        s.LastHasHeavyDefense = o.HasHeavyDefense;
        s.LastHasMines = o.HasMines;
        s.LastHasParasites = o.HasParasites;
        s.LastHasStarships = o.HasStarships;
        s.LastHasTeleporting = o.HasTeleporting;
        s.LastHasTractorBeams = o.HasTractorBeams;
        s.LastHasTurrets = o.HasTurrets;
        s.LastHasCoreShieldGenerators = o.HasCoreShieldGenerators;
        s.LastHasSwallowers = o.HasSwallowers;
        s.LastHasFastDrones = o.HasFastDrones;
        s.LastHasDireGuardianLairs = o.HasDireGuardianLairs;
        s.LastCombatStyle = o.CurrentCombatStyle;
        s.LastUnitCapScaleType = o.UnitCapScale.Type;
        s.LastPerformanceMode = o.Performance.Mode;
        s.LastFowType = o.FowType;
        s.LastEnableCheats = o.EnableCheats;
        s.LastShowsNonScoutedWormholeLinks = o.ShowsNonScoutedWormholeLinks;
        // Each copy loop runs over the length of the destination Last* array, so the matching
        // Options array must be at least that long.
        for (int i = 0; i < s.LastAIMinorFactions.Length; i++)
            s.LastAIMinorFactions[i] = o.AIMinorFactions[i];
        for (int i = 0; i < s.LastAIMods.Length; i++)
            s.LastAIMods[i] = o.AIMods[i];
        s.LastAutoAIProgressAmount = o.AutoAIProgressAmount;
        s.LastAutoAIProgressMinutes = o.AutoAIProgressMinutes;
        for (int i = 0; i < s.LastFirstAIPlayerPlots.Length; i++)
            s.LastFirstAIPlayerPlots[i] = o.FirstAIPlayerPlots[i];
        for (int i = 0; i < s.LastSecondAIPlayerPlots.Length; i++)
            s.LastSecondAIPlayerPlots[i] = o.SecondAIPlayerPlots[i];
        // Player slots 8 and 9 are read as the two AI players. Their settings are stored only when
        // the slot is filled and its Type is AI; otherwise the previous Last* values remain.
        Player AI1 = Instance.players[8];
        if (AI1 != null && AI1.Type == PlayerType.AI)
        {
            s.LastAI1Color = AI1.Color;
            // Difficulty is stored as an index into ValidPlayerAIDifficulties. If the AI's
            // difficulty is not in that list, the earlier saved index is left unchanged.
            int index = Configuration.ValidPlayerAIDifficulties.IndexOf(AI1.AIDifficulty);
            if (index >= 0) s.LastAI1Difficulty = index;
            s.LastAI1Handicap = AI1.HandicapInteger;
            s.LastAI1Type.Clear();
            s.LastAI1Type.AddRange(AI1.AITypeData.AITypes);
        }
        Player AI2 = Instance.players[9];
        if (AI2 != null && AI2.Type == PlayerType.AI)
        {
            s.LastAI2Color = AI2.Color;
            int index = Configuration.ValidPlayerAIDifficulties.IndexOf(AI2.AIDifficulty);
            if (index >= 0) s.LastAI2Difficulty = index;
            s.LastAI2Handicap = AI2.HandicapInteger;
            s.LastAI2Type.Clear();
            s.LastAI2Type.AddRange(AI2.AITypeData.AITypes);
        }
        s.SaveToDisk();
    }

    /// <summary>
    /// Gives every planet owned by OwnerPlanet's player an AIStrengthLevel from 0 to 100. The level
    /// is derived from the planet's DistanceFromOtherPlanet relative to the largest such distance
    /// among that player's planets. A null planet does nothing.
    /// </summary>
    public void CalculateAIStrengthsForPlanetOwnerSimOnly(Planet OwnerPlanet)
    {
        if (OwnerPlanet == null) return;

        // Only planets controlled by player numbers 0 to 7 go into this list, which is passed to
        // the distance search below.
        List<Planet> PlanetsAnyPlayerWantsToUse = new List<Planet>();   //we'll use this list for everything else, but it requires
                                                                        //that we be careful we don't ever have obstacles, etc in
                                                                        //it as desired
        foreach (Planet p in Instance.planets)
            if (p.ControllingPlayer >= 0 && p.ControllingPlayer < 8)    //obstacles dont count though
                PlanetsAnyPlayerWantsToUse.Add(p);
        

        int ControllingPlayer = OwnerPlanet.ControllingPlayer;
        List<Planet> planets = Instance.planets;
        
        // The loops below read planet.DistanceFromOtherPlanet after this call, so it must run
        // first.
        MapGenerator.FindDistancesFromOtherPlanetsSimOrNonSim( OwnerPlanet.ControllingPlayer, false, false, false, PlanetsAnyPlayerWantsToUse.ToArray() );

        // largest is the greatest distance among the owner's planets, and all their levels are
        // scaled against it.
        int largest = 0;
        foreach (Planet planet in planets)
        {
            if (planet.ControllingPlayer != ControllingPlayer)
                continue;
            if (largest < planet.DistanceFromOtherPlanet)
                largest = planet.DistanceFromOtherPlanet;
        }

        int backwardsdistance = 0;
        foreach (Planet planet in planets)
        {
            if (planet.ControllingPlayer != ControllingPlayer)
                continue;
            // Trace with largest 10: a distance of 7 gives backwards 3, so 30, inverted to 70. A
            // distance of 0 gives 10, so 100, inverted to 0. A distance of 10 gives 0, raised to
            // 2, so 20, inverted to 80.
            backwardsdistance = largest - planet.DistanceFromOtherPlanet;
            if (backwardsdistance < 2)  //a planet directly adjacent to the home planet is always going to be relatively safe, right?
                backwardsdistance = 2;
            planet.AIStrengthLevel = ((FInt)backwardsdistance / (FInt)largest * (FInt)100).IntValue;
            // The cap matters when the floor of 2 exceeds largest. With largest 1, backwards 2
            // gives 200, which is capped to 100 and then inverted to 0.
            if (planet.AIStrengthLevel > 100)
                planet.AIStrengthLevel = 100;
            planet.AIStrengthLevel = 100 - planet.AIStrengthLevel;

        }
    }

    #region Game Setup, Commands, etc

    /// <summary>
    /// Serializes the full game with DoFullSync in save mode, so nothing is sent over the network
    /// and no host check applies. The result is written to Filename, creating the directory if
    /// needed.
    /// </summary>
    public void DoSaveGame(string Filename, bool ShowDialogs)
    {
        bool compress = Instance.GameSettings.CompressSavegames;
        string text = DoFullSync(true, false, -1, compress);
        try
        {
            string directory = Path.GetDirectoryName(Filename);
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }

            // The text is written through an append helper, so any existing file is removed first.
            // Otherwise the new save would follow the old contents.
            if (File.Exists(Filename))
                File.Delete(Filename);

            // Compressed saves begin with a "COMP <version>" line ahead of the compressed payload.
            if (compress)
                Configuration.AppendTextToFile(Filename, "COMP " + GameVersionString + "\n");
            
            Configuration.AppendTextToFile(Filename, text);
        }
        catch (Exception arg)
        {
            ShowModelessPopup(Language.Current.GetValue("SaveFailedT"), Language.Current.GetValue("SaveFailed1") + "\n" + arg);
        }
        text = null;
        LogGameResult();
        // The chat text is prefixed with the local player number and '|'.
        if (ShowDialogs)
            SendIngameChat(Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessLoggedInAs) + "|" + Language.Current.GetValue("Saving1") + Path.GetFileName(Filename) + Language.Current.GetValue("Saving2"), true);
        InGameMenu.Instance.ShouldBeDrawnNextGUIFrame = false;
        SaveGameMenu.Instance.ShouldBeDrawnNextGUIFrame = false;
    }
    /// <summary>
    /// Builds the full game-state string and returns it, GZip-compressed when DoCompression is set.
    /// When IsForSave is false, it also announces the string's length and then sends it, either to
    /// every client (JustForPlayerNumber &lt; 0) or to that one player. Non-host processes get an
    /// empty string unless saving.
    /// </summary>
    public string DoFullSync(bool IsForSave, bool SendBeginFromLobby, int JustForPlayerNumber, bool DoCompression)
    {
        if (!IsGameHostNonSim && !IsForSave)
            return string.Empty;
        // A network sync stops the AI loop. Saving leaves it running.
        if (!IsForSave)
            AILoop.Instance.IsAIRunning = false;

        Configuration.PrepareForGarbageCollection(true);
        System.GC.Collect(); //just to let us know exactly how big of a StringBuilder to use

        // Sets the initial builder capacity. For example, 1000 foreground objects and 50 planets
        // give 145000 + 14500 + 6000 = 165500 characters.
        int bufferEstimate = globalFgObjectsInternal.Values.Count * 145;
        int lengthEstimate = (290 * planets.Count) + bufferEstimate + 6000;

        StringBuilder sb = new StringBuilder(lengthEstimate);
        sb.Append(GameVersion + "|" + GameVersionInternal);

        #region General Game Level Data

        //General data
        NetworkServerWrapper.Instance.AppendMessageHeader(sb, NetworkMessageType.C_ClearEntireGame);
        {
            // The ClearEntireGame block carries the turn, the options, one record per player and
            // per planet, both journal lists, and the galaxy-wide AI data, each record behind its
            // own message header.
            sb.Append(Instance.Turn);

            //Options

            NetworkServerWrapper.Instance.AppendMessageHeader(sb, NetworkMessageType.C_SyncOptions);
            Options.CreateStateString(sb);

            //Players

            foreach (Player p in players)
            {
                NetworkServerWrapper.Instance.AppendMessageHeader(sb, NetworkMessageType.C_SyncPlayer);
                p.CreateStateString(sb);
            }

            //Planets

            foreach (Planet p in planets)
            {
                NetworkServerWrapper.Instance.AppendMessageHeader(sb, NetworkMessageType.C_SyncPlanet);
                p.CreateStateString(sb);
            }

            //legacy journal entries
            foreach (LegacyJournalEntry entry in LegacyJournalEntries)
            {
                NetworkServerWrapper.Instance.AppendMessageHeader(sb, NetworkMessageType.C_SyncLegacyJournalEntry);
                entry.CreateStateString(sb);
            }

            //journal entries
            for( int i = 0; i < JournalEntries.Count; i++ )
            {
                NetworkServerWrapper.Instance.AppendMessageHeader(sb, NetworkMessageType.C_SyncJournalEntry);
                JournalEntries[i].SerializeToStringBuilder(sb);
            }

            //AI data
            NetworkServerWrapper.Instance.AppendMessageHeader(sb, NetworkMessageType.C_SyncGalaxyWideStateVariables);

            // The flag is passed as "not first" until some minor-faction or plot serializer
            // returns true. The closing '@' is written only if at least one of them wrote
            // something.
            bool isFirstAIData = true;
            AIMinorFactionData ad;
            for (int i = 0; i < AIMinorFactionData.List.Count; i++)
            {
                ad = AIMinorFactionData.List[i];
                if (ad.SerializeStateToStringBuilder(sb, !isFirstAIData))
                    isFirstAIData = false;
            }
            AIPlotData ap;
            for (int i = 0; i < AIPlotData.List.Count; i++)
            {
                ap = AIPlotData.List[i];
                if (ap.SerializeStateToStringBuilder(sb, !isFirstAIData))
                    isFirstAIData = false;
            }
            
            if ( !isFirstAIData )
                sb.Append('@');
        }


        #region Galaxy State (hack, hacking, special forces, threat fleets, and more)

        #region General Galaxy State

        //Hacking
        sb.Append("HackingState|1|");
            // Each named galaxy-state section has the form "Name|1|" followed by its data and a
            // terminating '@'.
            HackingLogic.Instance.SerializeStateToStringBuilder(sb);

        sb.Append('@');

        //Special forces
        sb.Append("SpecialForcesState|1|");
            SpecialForcesLogic.Instance.SerializeStateToStringBuilder(sb);

        sb.Append('@');

        //CounterChampionDirtyTricksLogic
        sb.Append("CounterChampionDirtyTricksLogic|1|");
        CounterChampionDirtyTricksLogic.Instance.SerializeStateToStringBuilder(sb);

        sb.Append('@');

        //Special Logic (Core Game Shenanigans)
        sb.Append("SpecialLogic_WaitingThreat|1|");
        SpecialLogic_CoreGameShenanigans.Instance.SerializeStateToStringBuilder( sb );

        sb.Append('@');

        //ThreatFleetLogic
        sb.Append("ThreatFleetState|1|");
            ThreatFleetLogic.Instance.SerializeStateToStringBuilder(sb);

        sb.Append('@');

        sb.Append("StrategicReservesState|1|");
        StrategicReservesLogic.Instance.SerializeStateToStringBuilder(sb);

        sb.Append('@');

        //OffroadScenarioLogic
        sb.Append("OffroadScenarioState|1|");
        // Offroad scenario data is written into its own buffer, and that buffer's text is
        // appended.
        ZenmevelSerializationBuffer prepare = new ZenmevelSerializationBuffer();
        OffroadScenarioLogic.Instance.SerializeScenarioDataTo(prepare);
        sb.Append(prepare.ToString());

        sb.Append('@');

        //NSRSEDIG
        sb.Append("NonSimRealSecondsElapsedDuringGame|1|").Append(Instance.NonSimRealSecondsElapsedDuringGame);

        #endregion General Galaxy State



        #endregion Galaxy State


        #region Foreground Data


        NetworkServerWrapper.Instance.AppendMessageHeader(sb, NetworkMessageType.C_StartSyncForegroundObjects);
        // A fixed value of 11 follows the start-of-foreground-objects header.
        sb.Append(11);
        foreach (ForegroundObject fgo in globalFgObjectsInternal.Values)
        {
            NetworkServerWrapper.Instance.AppendMessageHeader(sb, NetworkMessageType.C_SyncSingleForegroundObject);
            // Every foreground object gets its own header, and each is passed the current
            // HasHadDesync flag.
            fgo.CreateStateString(sb, HasHadDesync);
        }
        NetworkServerWrapper.Instance.AppendMessageHeader(sb, NetworkMessageType.C_FinishSyncForegroundObjects);

        #endregion

        #region Somewhat-overridable tutorial info

        Int32 tutorialActive;
        TutorialType tutorialNumber;
        Int32 tutorialStepNum;

        // Tutorial fields: active is 1 or 0. The tutorial number is -1 when none is running. The
        // step number is the first remaining step's number, or -1 when there is no tutorial or no
        // steps.
        tutorialActive = CurrentTutorial != null ? 1 : 0;
        tutorialNumber = tutorialActive == 1 ? CurrentTutorial.InternalTutorialNumber : (TutorialType)((int)-1);
        tutorialStepNum = tutorialActive == 1 && CurrentTutorial.Steps.Count > 0 ? CurrentTutorial.Steps[0].InternalStepNumber : -1;

        #endregion
        // This must be the last tag
        NetworkServerWrapper.Instance.AppendMessageHeader(sb, NetworkMessageType.C_SyncComplete);


        // The trailer after SyncComplete is positional and '|'-separated: turn, game second, three
        // tutorial fields, turn again, 0, map seed, "A", the options state again, then "T1".
        // Inserting or reordering a field shifts every later one.
        sb.Append(Turn).Append("|");
        sb.Append(GameSecond).Append("|");

        sb.Append(tutorialActive).Append("|");
        sb.Append((int)tutorialNumber).Append("|");
        sb.Append(tutorialStepNum).Append("|");

        sb.Append(Turn).Append("|");
        sb.Append(0).Append("|");
        sb.Append(MapRandomSeed).Append("|");

        sb.Append("A").Append("|"); //reserved to indicate lobby workshop type

        Options.CreateStateString(sb);

        sb.Append("|");
        sb.Append("T1");

        if (SendBeginFromLobby)
        {
            NetworkServerWrapper.Instance.AppendMessageHeader(sb, NetworkMessageType.C_BeginGameFromLobby);
        }

        #endregion


        // The builder is dropped and collected before compression, so only the finished string
        // stays alive.
        string retVal = sb.ToString();
        sb = null;
        GC.Collect(); // just after temporary string buffer allocation
        string compressedVersion = retVal;
        if (DoCompression)
        {
            compressedVersion = Compressor.CompressStringGZip(retVal, false);
        }

        if (!IsForSave)
        {
            // The receiver is first told how many characters to expect. The count is the length of
            // the possibly compressed string.
            if (JustForPlayerNumber < 0)
                NetworkServerWrapper.Instance.SendGlobalMessage<NetworkMessageType>(true, NetworkMessageType.C_IExpect, compressedVersion.Length.ToString());
            else
                NetworkServerWrapper.Instance.SendPerPlayerMessage<NetworkMessageType>(true, NetworkMessageType.C_IExpect, compressedVersion.Length.ToString(), JustForPlayerNumber);

            // Sets the numPerPacket value passed to the chunked send, from the NetworkSyncSize
            // setting. Fixed modes use 1, 100 or 1000. NOverN modes use length / N with a floor.
            // For example, NOver1200 on 480000 characters gives 400, while 120000 characters gives
            // 100, raised to the floor of 200. An unmatched setting keeps 1.
            int numPerPacket = 1;  //by default, for a lobby sync, send only one per loop
            switch (GameSettings.NetworkSyncSize)
            {
                case NetworkSyncSize.One:
                    numPerPacket = 1;
                    break;
                case NetworkSyncSize.OneHundred:
                    numPerPacket = 100;
                    break;
                case NetworkSyncSize.OneThousand:
                    numPerPacket = 1000;
                    break;
                case NetworkSyncSize.NOver1200:
                    numPerPacket = compressedVersion.Length / 1200;
                    if (numPerPacket < 200)
                        numPerPacket = 200;
                    break;
                case NetworkSyncSize.NOver1600:
                    numPerPacket = compressedVersion.Length / 1600;
                    if (numPerPacket < 150)
                        numPerPacket = 150;
                    break;
                case NetworkSyncSize.NOver2000:
                    numPerPacket = compressedVersion.Length / 2000;
                    if (numPerPacket < 100)
                        numPerPacket = 100;
                    break;
                case NetworkSyncSize.NOver2400:
                    numPerPacket = compressedVersion.Length / 2400;
                    if (numPerPacket < 50)
                        numPerPacket = 50;
                    break;
                case NetworkSyncSize.NOver400:
                    numPerPacket = compressedVersion.Length / 400;
                    if (numPerPacket < 200)
                        numPerPacket = 200;
                    break;
                case NetworkSyncSize.NOver800:
                    numPerPacket = compressedVersion.Length / 800;
                    if (numPerPacket < 800)
                        numPerPacket = 800;
                    break;
            }

            if(JustForPlayerNumber < 0)
                NetworkServerWrapper.Instance.SendGlobalMessage<NetworkMessageType>(true, NetworkMessageType.S_SendingSync, compressedVersion, numPerPacket);
            else
                NetworkServerWrapper.Instance.SendPerPlayerMessage<NetworkMessageType>(true, NetworkMessageType.S_SendingSync, compressedVersion, JustForPlayerNumber, numPerPacket);
        }

        // Runs for both saves and syncs. It closes the connection status window and returns the
        // string that was, or would have been, sent.
        GC.Collect();
        ConnectionStatusWindow.Instance.ShouldBeDrawnNextGUIFrame = false;

        return compressedVersion;
    }

    /// <summary>
    /// Sends the server one S_TurnStarting message with four '|'-separated parts: a state summary,
    /// the turn number, the GZip-compressed queued commands (empty if none), and the trial-mode
    /// flag written as True or False. Sending empties ClientRequestedCommands.
    /// </summary>
    public void SendTurnStarting(int OverridingTurn, bool SkipRandom)
    {
        string compressedCommands = string.Empty;
        if (ClientRequestedCommands.Count > 0)
        {
            SendTurnStarting_commandBuffer.Clear();
            foreach (GameCommand gc in ClientRequestedCommands)
            {
                // Counters are reset to 0 once they pass 2,000,000,000, which keeps the increment
                // below int.MaxValue so it never overflows.
                if (gc.AICommand > 0)
                {
                    if (AICommandSentCount > 2000000000)
                        AICommandSentCount = 0;
                    AICommandSentCount++;
                }
                else
                {
                    if (CommandSentCount > 2000000000)
                        CommandSentCount = 0;
                    CommandSentCount++;
                }
                // Commands are written one per line into the reused buffer, and the whole buffer
                // is compressed at once.
                gc.WriteStateString(SendTurnStarting_commandBuffer);
                SendTurnStarting_commandBuffer.Add('\n');
            }
            compressedCommands = Compressor.CompressStringGZip(SendTurnStarting_commandBuffer.ToString(), true);
            ClientRequestedCommands.Clear();
        }

        StringBuilder sb = new StringBuilder();
        foreach (Player player in players)
        {
            // Only players that are in the game as human or AI appear in the summary.
            if( !player.GetIsHumanOrAIPlayerInTheGame() )
                continue; //don't send shenanigans for other players, and also this will let me avoid sending statistics that make it possible to count the number of people still alive.
            if( sb.Length > 0 )
                sb.Append(" : ");
            // Each entry looks like "P0 Sc10 Sh5 En3 Ma100 Kn20", joined by " : ". Energy, metal
            // and knowledge are added only for PlayerType.Player.
            sb.Append("P");
            sb.Append(player.Number);
            sb.Append(" Sc");
            sb.Append(player.Score);
            sb.Append(" Sh");
            sb.Append(player.AllMyShipCount);
            if (player.Type == PlayerType.Player)
            {
                sb.Append(" En");
                sb.Append(player.NetEnergy);
                sb.Append(" Ma");
                sb.Append( player.StoredMetal );
                sb.Append(" Kn");
                sb.Append(player.StoredKnowledge);
            }
        }
        sb.Append(" : Rd");
        // Unless SkipRandom is set or there is no sim generator, this draws one value from
        // GameRandomSim. That advances its sequence, so whether it is skipped changes every later
        // draw. Otherwise 0 is written.
        sb.Append((SkipRandom || GameRandomSim == null ? 0 : GameRandomSim.Next()).ToString());
        sb.Append(" : Ash");
        sb.Append(AggregateShipHash.ToString());

        sb.Append("|");

        // A non-negative OverridingTurn replaces ProcessingTurn.
        sb.Append(OverridingTurn >= 0 ? OverridingTurn : ProcessingTurn);

        sb.Append("|");
        sb.Append(compressedCommands);
        sb.Append("|");


        sb.Append( IsTrialMode );
        NetworkClientWrapper.Instance.SendMessageToServer( NetworkMessageType.S_TurnStarting, sb.ToString() );
    }

    /// <summary>
    /// Queues a command for the next SendTurnStarting. Commands are ignored while exporting the
    /// unit chart or when Data is null.
    /// </summary>
    public void RequestGameCommand(GameCommand Command)
    {
        if (IsExportingUnitRelativeChart || Command.Data == null) return;
        // Non-AI commands are merged with an already queued non-AI command that IsRedundantCommand
        // matches. The queued entry takes the new Data, AICommand and Type and keeps its place in
        // the queue, and nothing is appended. AI commands are always appended.
        if (Command.AICommand <= 0)
        {
            for (int i = 0; i < ClientRequestedCommands.Count; i++)
            {
                GameCommand currentCommand = ClientRequestedCommands[i];
                bool result = currentCommand.AICommand <= 0 && currentCommand.IsRedundantCommand(Command);
                if (result)
                {
                    if (RedundantCommandCount > 2000000000)
                        RedundantCommandCount = 0;
                    RedundantCommandCount++;
                    currentCommand.Data = Command.Data;
                    currentCommand.AICommand = Command.AICommand;
                    currentCommand.Type = Command.Type;

                    return;
                }
            }
        }
        ClientRequestedCommands.Add(Command);
    }

    /// <summary>
    /// Lets a client ping the server at most once every 2 seconds of wall-clock time. The host
    /// never pings.
    /// </summary>
    public void PingServer()
    {
        if (IsGameHostNonSim)
            return;
        if ((DateTime.Now - LastServerPing).TotalSeconds < 2)
            return;
        LastServerPing = DateTime.Now;
        NetworkClientWrapper.Instance.SendMessageToServer(NetworkMessageType.S_PingServer, string.Empty);
    }

    #endregion Game Setup, Commands, etc
    #region Starting the Game, Mods, etc

    /// <summary>
    /// Starts the GameInit process. ContinueInitializeGame then does the actual work, one step per
    /// call.
    /// </summary>
    public void InitializeGame()
    {
        StartMultiStageProcess(MultiStageProcessType.GameInit);
        HasStartedInit = true;
    }

    /// <summary>
    /// Allocates 1024 × MegabytesToAllocate byte arrays of 1 KB each, drops them, and collects
    /// before and after. For example, 300 gives 307200 arrays, about 300 MB.
    /// </summary>
    public void StretchTheGC(int MegabytesToAllocate)
    {
        System.GC.Collect();
        object[] data = new object[1024 * MegabytesToAllocate];
        for (int i = 0; i < data.Length; i++)
            data[i] = new byte[1024];
        data = null;
        System.GC.Collect();
    }

    /// <summary>
    /// Runs the GameInit step given by CurrentMultiStageProcessStep. It returns false when no
    /// GameInit is active and from the final step 9. Every other step returns true, including step
    /// 5 while it is still repeating.
    /// </summary>
    private bool ContinueInitializeGame()
    {
        if (CurrentMultiStageProcess != MultiStageProcessType.GameInit) return false;

        switch (CurrentMultiStageProcessStep)
        {
            case 0:
                StretchTheGC(300);
                break;
            case 1:
                try
                {
                    // vendor.dat is optional, and read errors are ignored. A line starting with
                    // "http" sets VendorURL, with the last such line winning. A line starting with
                    // "Steamworks" marks the Steam version.
                    String path = Configuration.GetLocalApplicationDataFolder() + "vendor.dat";
                    if (File.Exists(path))
                        VendorLines = File.ReadAllLines(path);
                }
                catch { }
                try
                {
                    if (VendorLines != null)
                        foreach (String s in VendorLines)
                        {
                            if (s.StartsWith("http"))
                                VendorURL = s;
                            else if (s.StartsWith("Steamworks"))
                                Instance.IsSteamVersion = true;
                        }
                }
                catch { }
                break;
            case 2:
                ZenmevelDebugging.ZenmevelDebugLogSingleLine("audio load: " + Resources.LoadAll("InstantSounds", typeof(AudioClip)).Length, Verbosity.Silent);
                VoiceCommands.Intialize();

                break;
            case 3:
                break;
            case 4:
                try
                {
                    ScreenResolutionData.Initialize();
                    Instance.GameForm_Load();
                    SetScreenResolution();
                    // An invalid license key switches the base game to trial mode.
                    if (!IsValidLicenseKey(Instance.GameSettings.LicenseKey))
                        Instance.IsTrialModeBaseGame = true;

                    // Index 0 is left null, and indices 1 to 5 hold the MarkI to MarkV images.
                    ForegroundObject.ShipLevelImages = new GameImage[6];
                    ForegroundObject.ShipLevelImages[1] = Instance.LoadImage("MarkI");
                    ForegroundObject.ShipLevelImages[2] = Instance.LoadImage("MarkII");
                    ForegroundObject.ShipLevelImages[3] = Instance.LoadImage("MarkIII");
                    ForegroundObject.ShipLevelImages[4] = Instance.LoadImage("MarkIV");
                    ForegroundObject.ShipLevelImages[5] = Instance.LoadImage("MarkV");
                }
                catch (Exception e)
                {
                    MainCameraLogic.Instance.LogWritten("Load error: " + e.ToString(), e.StackTrace, LogType.Error, e);
                }

                // This is set outside the try, so step 5 always starts its database updates at 1,
                // even if loading above failed.
                ContinueInitializeGame_DatabaseUpdateStep = 1;
                break;
            case 5:
                // Runs one DatabaseContent.Update per visit and steps the counter back so step 5
                // comes up again. With NUMBER_OF_STEPS_IN_UPDATE 3, visits run updates 1, 2 and 3,
                // and the fourth visit returns without decrementing, so the process moves on.
                if (ContinueInitializeGame_DatabaseUpdateStep > DatabaseContent.NUMBER_OF_STEPS_IN_UPDATE)
                    return true; //move on, we did all our steps
                DatabaseContent.Update(ContinueInitializeGame_DatabaseUpdateStep);
                ContinueInitializeGame_DatabaseUpdateStep = ContinueInitializeGame_DatabaseUpdateStep + 1;
                CurrentMultiStageProcessStep--; //repeat this step until we're ready
                break;
            case 6:
                if (IsExportingUnitRelativeChart)
                    StartExportUnitRelativeChart(false);
                if (IsExportingExcelSecondaries)
                {
                    DatabaseContent.LoadUnitRelativeStrengths();
                    DatabaseContent.ExportExcelSecondaries(true);
                }
                break;
            case 7:
                try
                {
                    // Any load failure in this block is swallowed silently. Images after the
                    // failing one stay unset.
                    imgMainMenu = Instance.LoadImage("MainMenu", 1024);
                    // These two grid images are loaded without keeping the returned handle.
                    Instance.LoadImage("Misc/GUI_ZenmevelGrid_BackgroundNormal", true, TextureWrapMode.Repeat);
                    Instance.LoadImage("Misc/GUI_ZenmevelGrid_BorderNormal", true, TextureWrapMode.Repeat);

                    ForegroundObject.StrongForceFieldImage = Instance.LoadImage("ForceField/1");
                    ForegroundObject.TemporaryInvincibilityForceFieldImage = Instance.LoadImage("ForceField/2");
                    ForegroundObject.WeakForceFieldImage = Instance.LoadImage("ForceField/3");
                    ForegroundObject.ShipBasedForceFieldImage = Instance.LoadImage("ForceField/4");
                    ForegroundObject.CounterShotImage = Instance.LoadImage("Circles/512SolidRange");
                    ForegroundObject.EngineeringRangeImage = Instance.LoadImage("Circles/512SolidRange");

                    ForegroundObject.BeamRepairImage = Instance.LoadImage("Beams/Repair");
                    ForegroundObject.BeamRepairFailureImage = Instance.LoadImage("Beams/RepairFailure");
                    ForegroundObject.BeamTractorImage = Instance.LoadImage("Beams/Tractor");
                    ForegroundObject.BeamTachyonImage = Instance.LoadImage("Beams/Tachyon");
                    ForegroundObject.BeamCloakingBoostImage = Instance.LoadImage("Beams/CloakingBoost");
                    ForegroundObject.BeamShieldBoostImage = Instance.LoadImage("Beams/ShieldBoost");
                    ForegroundObject.BeamMunitionsBoostImage = Instance.LoadImage("Beams/MunitionsBoost");
                    ForegroundObject.BeamWeaponImage = Instance.LoadImage("Beams/Weapon0");
                    ForegroundObject.BeamWeaponIImage = Instance.LoadImage("Beams/WeaponI");
                    ForegroundObject.BeamWeaponIIImage = Instance.LoadImage("Beams/WeaponII");
                    ForegroundObject.BeamWeaponIIIImage = Instance.LoadImage("Beams/WeaponIII");
                    ForegroundObject.BeamWeaponIVImage = Instance.LoadImage("Beams/WeaponIV");
                    ForegroundObject.BeamWeaponVImage = Instance.LoadImage("Beams/WeaponV");

                    ForegroundObject.ControlGroupImages = new GameImage[10];
                    // Control group images 0 to 9 are loaded from "ControlGroup0" to
                    // "ControlGroup9".
                    for (int i = 0; i < 10; i++)
                        ForegroundObject.ControlGroupImages[i] = Instance.LoadImage("ControlGroup" + i);


                    //galaxy view
                    Planet.GalaxyImage = Instance.LoadImage("GalaxyView/Planet");
                    // Galaxy-view planet images use additive shading. Their color masks keep the
                    // default shader.
                    Planet.GalaxyImage.PreferredShader = ShaderType.Additive;
                    Planet.GalaxyMaskImage =  Instance.LoadImage("GalaxyView/PlanetColorMask");
                    Planet.GalaxyHomeImage = Instance.LoadImage("GalaxyView/HomePlanet");
                    Planet.GalaxyHomeImage.PreferredShader = ShaderType.Additive;
                    Planet.GalaxyHomeMaskImage = Instance.LoadImage("GalaxyView/HomePlanetColorMask");
                    Planet.GalaxySmallImage = Instance.LoadImage("GalaxyView/PlanetSmall");
                    Planet.GalaxySmallImage.PreferredShader = ShaderType.Additive;
                    Planet.GalaxyOffroadImage = Instance.LoadImage("GalaxyView/PlanetOffroad");
                    Planet.GalaxyOffroadImage.PreferredShader = ShaderType.Additive;
                    Planet.GalaxyOffroadSmallImage = Instance.LoadImage("GalaxyView/PlanetOffroadSmall");
                    Planet.GalaxyOffroadSmallImage.PreferredShader = ShaderType.Additive;
                    Planet.GalaxyNomadImage = Instance.LoadImage("GalaxyView/NomadPlanet");
                    Planet.GalaxyNomadImage.PreferredShader = ShaderType.Additive;
                    Planet.GalaxyNomadMaskImage = Instance.LoadImage("GalaxyView/NomadPlanetColorMask");
                    Planet.GalaxyNomadSmallImage = Instance.LoadImage("GalaxyView/NomadPlanetSmall");
                    Planet.GalaxyNomadSmallImage.PreferredShader = ShaderType.Additive;
                    Planet.GalaxyDestroyedImage = Instance.LoadImage("GalaxyView/DestroyedPlanet");
                    Planet.GalaxyDestroyedImage.PreferredShader = ShaderType.Additive;

                    //continue
                    Instance.InitializeImages();
                }
                catch
                {
                }
                break;
            case 8:
                // The lobby's first pre-show clears the game, which would end a chart export begun
                // in step 6.
                if (IsExportingUnitRelativeChart)
                    break;
                LobbyOptions.Instance.PreShow();
                LobbyPlayer.Instance.PreShow();
                break;
            case 9:
                Debug.Log("Starting check for updates -- if no more messages after this, then probably antivirus is killing me!");
                Instance.CheckForUpdates(MainCameraLogic.Instance);
                // With no profiles, the profile editor opens with a random color. Next(Length - 3)
                // picks from every AvailableColors entry except the last three. Otherwise, trial
                // mode shows the license keys window.
                if (GameSettings.PlayerProfiles.Count == 0)
                {
                    EditProfileWindow.Instance.Show(new PlayerProfile(string.Empty, Player.AvailableColors[Configuration.NonSimRandom.Next(Player.AvailableColors.Length - 3)]));
                }
                else
                if (Instance.IsTrialModeLocal)
                {
                    LicenseKeysWindow.Instance.ShouldBeDrawnNextGUIFrame = true;
                }
				return false;
			}
        return true;
    }

    /// <summary>
    /// Applies the saved resolution when the platform allows in-game changes. Fullscreen uses the
    /// fullscreen size and refresh rate, and windowed mode uses the window size.
    /// </summary>
    public static void SetScreenResolution()
    {
        if (!Instance.PlatformSupportsInGameResolutionChanges) return;

        var isfullscreen = Instance.GameSettings.IsFullscreen;
        var width = Instance.GameSettings.FullscreenWidth;
        var height = Instance.GameSettings.FullscreenHeight;
        var refreshRate = Instance.GameSettings.FullscreenPreferredRefreshRate;
        if (!isfullscreen)
        {
            width = Instance.GameSettings.WindowWidth;
            height = Instance.GameSettings.WindowHeight;
        }
        // Width is clamped to MIN_WIDTH to 6000 and height to 600 to 6000. For example, a saved
        // 800x400 window becomes 800x600 if MIN_WIDTH is no more than 800.
        if (width < MIN_WIDTH) width = MIN_WIDTH;
        if (height < 600) height = 600;
        if (width > 6000) width = 6000;
        if (height > 6000) height = 6000;

        // Screen.SetResolution is called only if something differs. The refresh rate is compared
        // only in fullscreen, so windowed mode ignores it.
        if (width != Screen.width ||
             height != Screen.height ||
             isfullscreen != Screen.fullScreen ||
             (isfullscreen && refreshRate != Screen.currentResolution.refreshRate))
        {
            if (isfullscreen)
            {
                Screen.SetResolution(width, height, isfullscreen, refreshRate);
            }
            else
            {
                Screen.SetResolution(width, height, isfullscreen);
            }

            // The actual size is read back from Screen, not taken from the requested values,
            // before the orthographic setup is refreshed.
            Instance.ActualWidth = Screen.width;
            Instance.ActualHeight = Screen.height;

            Instance.SetOrthographicPerfect();
        }
    }

    #endregion Starting the Game, Mods, etc

    #region File Watcher Stuff

    /// <summary>
    /// Rebuilds the in-game and title music lists, and clears their "remaining" lists, from .ogg
    /// files on disk. It also sets the victory and defeat track paths.
    /// </summary>
    public void PopulateMusicLists()
    {
        ingameMusicList.Clear();
        ingameMusicRemainingList.Clear();
        string[] files = Directory.GetFiles(Configuration.CurrentDirectory + "/Music/Ingame", "*.ogg");
        foreach (string example in files)
        {
            // Backslashes become forward slashes, so listed paths share one separator style.
            ingameMusicList.Add(example.Replace("\\", "/"));
        }
        titleMusicList.Clear();
        titleMusicRemainingList.Clear();
        titleMusicList.Add(Configuration.CurrentDirectory + "Music/TitleTheme.ogg");
        victoryMusic = Configuration.CurrentDirectory + "Music/Victory.ogg";
        defeatMusic = Configuration.CurrentDirectory + "Music/Defeat.ogg";

        String musicDir = String.Empty;
        // Expansion index 0 is skipped. Only expansions marked Available or TrialOnly add music,
        // and a missing Music or Ingame folder skips just that expansion's remaining files.
        for (int i = 1; i < ExpansionStatusesInternal.Length; i++)
        {
            switch (ExpansionStatusesInternal[i])
            {
                case ExpansionsStatus.TrialOnly:
                case ExpansionsStatus.Available: break;
                default:
                    continue;
            }
            musicDir = Configuration.CurrentDirectory + "/Expansions/" + i + "/Music/";
            if (!Directory.Exists(musicDir)) continue;
            // Both TitleTheme.ogg and TitleMusic.ogg are added when present, so one expansion can
            // add two title tracks.
            if (File.Exists(musicDir + "TitleTheme.ogg"))
                titleMusicList.Add(musicDir + "TitleTheme.ogg");
            if (File.Exists(musicDir + "TitleMusic.ogg"))
                titleMusicList.Add(musicDir + "TitleMusic.ogg");
            musicDir = musicDir + "Ingame/";
            if (!Directory.Exists(musicDir)) continue;
            files = Directory.GetFiles(musicDir, "*.ogg");
            foreach (string example in files)
            {
                ingameMusicList.Add(example.Replace("\\", "/"));
            }
        }
    }

    #endregion File Watcher Stuff

    #endregion NonUI Code

}
