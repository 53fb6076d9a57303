/*
 * Turns typed chat text into either commands or gameplay cheats and carries them out. CheckCheat
 * runs on the typing side: it lowercases the text, treats anything starting with "cmd:" as a
 * command and everything else as a cheat, and matches it against localized strings. For a
 * recognized entry it queues an ExecuteCheat game command holding the local player number, the
 * current planet number and the text. RunCheat takes such a text with a player number and a
 * planet, walks a long if/else chain of the same localized keys, and applies the effect.
 * Unit-creating effects go through BuyShip or BuyShipMinorFaction, which queue AIBuyShip game
 * commands only on the host.
 */
using System;

/// <summary>
/// Has only static members. The empty constructor does no setup, so nothing has to be created or
/// initialized before calling CheckCheat, RunCheat or the BuyShip helpers.
/// </summary>
public class Cheats {

	public Cheats()
    {
    }

    /// <summary>
    /// Classifies one line of typed text. When the text names a known command or an allowed cheat,
    /// it is queued as an ExecuteCheat game command instead of being acted on directly; the HUD
    /// toggle is the one exception. Returns Command, Cheat or None so the caller can tell whether
    /// the text was consumed. Commands are accepted even when cheats are off. Cheats need
    /// Options.EnableCheats, and the grouped expansion cheats also need their expansion enabled.
    /// </summary>
    public static CheatType CheckCheat(string Text)
    {
        // Without a current local planet there is no planet number to put in a command. In that
        // case every text, command or cheat alike, is reported as None and nothing is queued.
        if ( Game.Instance.LocalCurrentPlanetNonSim == null )
            return CheatType.None;
        
        // Lowercasing makes matching case-insensitive on the typed side only. The comparisons
        // below are exact, so a localized key containing uppercase letters could never match after
        // this step. The lowercased text is also the text stored in the queued command, so any
        // code that later compares it must expect lowercase.
        Text = Text.ToLower();
        // The prefix alone decides the branch. A localized command value that does not itself
        // start with "cmd:" can never match in the command branch. A typed text starting with
        // "cmd:" is never tested against the cheat list, even when cheats are enabled.
        bool isCommand = Text.StartsWith("cmd:");

        int PlanetNumber = Game.Instance.LocalCurrentPlanetNonSim.PlanetNumber;
        // The sender is the player this process is logged in as. This number and PlanetNumber are
        // packed into the command next to the text.
        int LocalPlayerNumber = Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessLoggedInAs);
        if ( isCommand )
        {
            // Most entries need exact equality. The unit-logging command uses StartsWith because
            // it carries a trailing ",id" argument that RunCheat parses out of the same text.
            // Every command in this list is queued rather than run here, so its effect happens
            // wherever the queued command is processed, not at this call.
            if ( Text == Language.Current.GetValue( "Cmd_ActivateExpansion1" ) ||
                Text == Language.Current.GetValue( "Cmd_ActivateExpansion2" ) ||
                Text == Language.Current.GetValue( "Cmd_ActivateExpansion3" ) ||
                Text == Language.Current.GetValue( "Cmd_ActivateExpansion4" ) ||
                Text == Language.Current.GetValue( "Cmd_ActivateExpansion5" ) ||
                Text == Language.Current.GetValue( "Cmd_ActivateExpansion6" ) ||
                Text == Language.Current.GetValue( "Cmd_AddPlotAvenger1" ) ||
                Text == Language.Current.GetValue( "Cmd_AddPlotAvenger2" ) ||
                Text == Language.Current.GetValue( "Cmd_ActivateBrokenGolems1" ) ||
                Text == Language.Current.GetValue( "Cmd_ActivateBrokenGolems2" ) ||
                Text == Language.Current.GetValue( "Cmd_ActivateBrokenGolems3" ) ||
                Text == Language.Current.GetValue( "Cmd_ActivateSpirecraft1" ) ||
                Text == Language.Current.GetValue( "Cmd_ActivateSpirecraft2" ) ||
                Text == Language.Current.GetValue( "Cmd_ActivateSpirecraft3" ) ||
                Text == Language.Current.GetValue( "Cmd_ActivateCoreShieldGenerators" ) ||
                Text == Language.Current.GetValue( "Cmd_EnableCheats" ) ||
                Text == Language.Current.GetValue( "Cmd_CopyGameSetupToLobby" ) ||
                Text == Language.Current.GetValue( "Cmd_AllowDuplicateScenarios" ) ||
                Text == Language.Current.GetValue( "Cmd_AllowEnclavesDefendHomeworld" ) ||
                Text == Language.Current.GetValue( "Cmd_AllowEnclavesDefendNonHomeworld" ) ||
                Text == Language.Current.GetValue( "Cmd_AllowEnclavesAssistAttacks" ) ||
                Text == Language.Current.GetValue( "Cmd_AllowEnclavesAttackIndependently" ) ||
                Text == Language.Current.GetValue( "Cmd_DisallowEnclavesDefendHomeworld" ) ||
                Text == Language.Current.GetValue( "Cmd_DisallowEnclavesDefendNonHomeworld" ) ||
                Text == Language.Current.GetValue( "Cmd_DisallowEnclavesAssistAttacks" ) ||
                Text == Language.Current.GetValue( "Cmd_DisallowEnclavesAttackIndependently" ) ||
                Text == Language.Current.GetValue( "Cmd_LogStaticVariables" ) ||
                Text == Language.Current.GetValue( "Cmd_LogAILogicConcerningThisPlanet" ) ||
                Text.StartsWith( Language.Current.GetValue( "Cmd_LogAILogicConcerningThisUnit" ) ) ||
                Text == Language.Current.GetValue( "Cmd_LogAILogicConcerningThreatTargetChoice" ) ||
                Text == Language.Current.GetValue( "Cmd_LogAICPUTime" ) ||
                Text == Language.Current.GetValue( "Cmd_LogAICommands" ) ||
                Text == Language.Current.GetValue( "Cmd_UntangleMap" ) ||
                Text == Language.Current.GetValue( "Cmd_StopUntangleMap" ) )
            {
                // Fill packs the sender, the planet and the whole lowercased text. Any
                // comma-separated arguments therefore travel inside the text, and nothing is
                // parsed or validated at this point.
                GameCommand command = GameCommand.Create(GameCommandType.ExecuteCheat, false);
                command.Fill(LocalPlayerNumber, PlanetNumber, Text);
                Game.Instance.RequestGameCommand(command);
                return CheatType.Command;
            }

            // The HUD toggle is purely local. It flips the flag at once and creates no game
            // command, so typing it twice restores the previous state and no other process sees a
            // change.
            if ( Text == Language.Current.GetValue( "Cmd_ToggleHud" ) )
            {
                Game.Instance.IsHUDEnabled = !Game.Instance.IsHUDEnabled;
                return CheatType.Command;
            }
        }
        else
        {
            // Cheats are refused outright unless they are enabled in the options. With cheats off,
            // even a correct cheat string returns None, just like ordinary chat text.
            if ( !Game.Instance.Options.EnableCheats )
            {
                return CheatType.None;
            }

            // Four entries match by prefix so they can carry comma-separated arguments: the
            // knowledge amount, the AI-progress amount, the wave type and size, and the
            // specific-type spawn. Prefix matching also accepts the bare keys, which RunCheat
            // handles as default amounts. Each parenthesized group after the base list is
            // considered only when its expansion flag is set.
            if ( Text.StartsWith( Language.Current.GetValue( "Cheat_P10000Knowledge" ) ) ||
                Text == Language.Current.GetValue( "Cheat_P100000Metal" ) ||
                Text == Language.Current.GetValue( "Cheat_IVBomberStarship" ) ||
                Text == Language.Current.GetValue( "Cheat_M100AIProgress" ) ||
                Text.StartsWith(Language.Current.GetValue("Cheat_P100AIProgress")) ||
                Text == Language.Current.GetValue( "Cheat_NuclearMissiles" ) ||
                Text == Language.Current.GetValue( "Cheat_ArmoredMissiles" ) ||
                Text == Language.Current.GetValue( "Cheat_CoreLeeches" ) ||
                Text == Language.Current.GetValue( "Cheat_IVFighters" ) ||
                Text == Language.Current.GetValue( "Cheat_IVBombers" ) ||
                Text == Language.Current.GetValue( "Cheat_IVCruisers" ) ||
                Text == Language.Current.GetValue( "Cheat_CoreCruisers" ) ||
                Text == Language.Current.GetValue( "Cheat_ScoutAllPlanets" ) ||
                Text == Language.Current.GetValue( "Cheat_IIEngineers" ) ||
                Text == Language.Current.GetValue( "Cheat_IIReactors" ) ||
                Text == Language.Current.GetValue( "Cheat_NoShipCaps" ) ||
                Text == Language.Current.GetValue( "Cheat_NoParasitingCaps" ) ||
                Text == Language.Current.GetValue( "Cheat_AdvancedFat" ) ||
                Text == Language.Current.GetValue( "Cheat_CoreOfTheStar" ) ||
                Text == Language.Current.GetValue( "Cheat_ActivateTheOmega" ) ||
                Text == Language.Current.GetValue( "Cheat_Arena" ) ||
                Text == Language.Current.GetValue( "Cheat_SpawnAngryColonists" ) ||
                Text == Language.Current.GetValue( "Cheat_SpawnVagabonds" ) || 
                Text == Language.Current.GetValue( "Cheat_SpawnTheConners" ) ||
                Text == Language.Current.GetValue( "Cheat_ImmediatelySpawnCPA" ) ||
                Text.StartsWith(Language.Current.GetValue("Cheat_ImmediatelySpawnWave")) ||
                Text == Language.Current.GetValue( "Cheat_ImmediatelySpawnMassiveCPA" ) ||
                Text == Language.Current.GetValue( "Cheat_ImmediatelySpawnMassiveWave" ) ||
                Text == Language.Current.GetValue( "Cheat_ForceNormalMarauderSpawn" ) ||
                Text == Language.Current.GetValue( "Cheat_ForceNormalResistanceSpawn" ) ||
                Text == Language.Current.GetValue( "Cheat_SpawnARS" ) ||
                Text == Language.Current.GetValue( "Cheat_SpawnMilitaryCommandStation" ) ||
                Text == Language.Current.GetValue( "Cheat_FogOfWarToCompleteVisibility" ) ||
                Text == Language.Current.GetValue( "Cheat_RevealHiddenAITypes" ) ||
                Text == Language.Current.GetValue( "Cheat_SpawnAll" ) ||
                Text == Language.Current.GetValue( "Cheat_GenocideEyes" ) ||
                Text == Language.Current.GetValue( "Cheat_GenocideCounterAttackPosts" ) ||
                Text == Language.Current.GetValue( "Cheat_TachyonPlanet" ) ||
                Text == Language.Current.GetValue( "Cheat_EMPPlanet" ) ||
                Text == Language.Current.GetValue( "Cheat_DestroyAllUnitsOnPlanet" ) ||
                Text.StartsWith( Language.Current.GetValue( "Cheat_SpawnSpecificFGType" ) ) ||
                ( Game.Instance.Options.EnabledExpansions[(int)Expansion.ZenithRemnant] &&
                    ( Text == Language.Current.GetValue( "Cheat_BustedTeensy" ) ||
                      Text == Language.Current.GetValue( "Cheat_Teensy" ) ||
                      Text == Language.Current.GetValue( "Cheat_BustedOhm" ) ||
                      Text == Language.Current.GetValue( "Cheat_Ohm" ) ||
                      Text == Language.Current.GetValue( "Cheat_BustedShinra" ) ||
                      Text == Language.Current.GetValue( "Cheat_Shinra" ) ||
                      Text == Language.Current.GetValue( "Cheat_BustedCurse" ) ||
                      Text == Language.Current.GetValue( "Cheat_Curse" ) ||
                      Text == Language.Current.GetValue( "Cheat_BustedTroll" ) ||
                      Text == Language.Current.GetValue( "Cheat_Troll" ) ||
                      Text == Language.Current.GetValue( "Cheat_BustedAndTheHegemon" ) ||
                      Text == Language.Current.GetValue( "Cheat_AndTheHegemon" ) ||
                      Text == Language.Current.GetValue( "Cheat_BustedZombieBots" ) ||
                      Text == Language.Current.GetValue( "Cheat_ZombieBots" ) ||
                      Text == Language.Current.GetValue( "Cheat_GoGoTradePact" ) ||
                      Text == Language.Current.GetValue( "Cheat_SpawnMiners" ) ||
                      Text == Language.Current.GetValue( "Cheat_CallingMrMiles" ) ||
                      Text == Language.Current.GetValue( "Cheat_InvokeUnicron" ) ) ) ||
                ( Game.Instance.Options.EnabledExpansions[(int)Expansion.ChildrenOfNeinzul] &&
                    Text == Language.Current.GetValue( "Cheat_ForceFriendlyEnclaveSpawn" ) ) ||
                ( Game.Instance.Options.EnabledExpansions[(int)Expansion.LightOfTheSpire] &&
                    ( Text == Language.Current.GetValue( "Cheat_SetTestingTimesFlagForFallenSpire" ) ||
                        Text == Language.Current.GetValue( "Cheat_SpawnAsteroids" ) ||
                        Text == Language.Current.GetValue( "Cheat_SpawnAllSpirecraft" ) ||
                        Text == Language.Current.GetValue( "Cheat_SpawnImperialSpireVengeanceFleet" ) ||
                        Text == Language.Current.GetValue( "Cheat_SpawnAllFallenSpireMilitaryVessels" ) ) ) ||
                ( Game.Instance.Options.EnabledExpansions[(int)Expansion.AncientShadows] &&
                    ( Text == Language.Current.GetValue( "Cheat_GainXP" ) ||
                      Text == Language.Current.GetValue( "Cheat_GiveAllChampionUnlocks" ) ||
                      Text == Language.Current.GetValue( "Cheat_GiveChampionManyLevels" ) ||
                      Text == Language.Current.GetValue( "Cheat_AddDarkSpire" ) ) ) )
            {
                // Uses the same packing as the command branch. Returning Cheat rather than Command
                // lets the caller tell the two kinds apart.
                GameCommand command = GameCommand.Create(GameCommandType.ExecuteCheat, false);
                command.Fill(LocalPlayerNumber, PlanetNumber, Text);
                Game.Instance.RequestGameCommand(command);
                return CheatType.Cheat;
            }
        }
        // Reached for a "cmd:" text that matches no known command, and for cheat text that matches
        // nothing or whose expansion is off. Nothing has been queued in either case.
        return CheatType.None;
    }
    /// <summary>
    /// Executes one command or cheat for PlayerNumber on Planet. Commands change options, debug
    /// flags or faction logic. Cheats change resources, spawn units through BuyShip, or set flags
    /// on other players. Text is compared exactly against the localized keys with no lowercasing
    /// here. An unrecognized command only posts a local message, but an unrecognized cheat throws,
    /// so the key lists in CheckCheat and here have to be kept in step.
    /// </summary>
    public static void RunCheat( string Text, int PlayerNumber, Planet Planet )
    {
        // Indexes players directly, so PlayerNumber must be a valid index or this throws before
        // any branch runs.
        Player player = Game.Instance.players[PlayerNumber];
        // Sets the default drop point, (500,500) on the planet, for spawned units that get no
        // explicit position.
        ZenmevelPoint whereToPlaceThingsWithoutExplicitLocations = ZenmevelPoint.Create(
            500,
            500 );
        // When the planet's orbital command station is on the acting player's team, units appear
        // at its center instead. A station belonging to another team is ignored and the default
        // point stays. The point is computed once, before any branch runs, so a branch that
        // destroys the station still places new units at the old station's center.
        if ( Planet.OrbitalCommandStation != null &&
             Player.AreSameTeam( Planet.OrbitalCommandStation.UnitData.PlayerNumber, PlayerNumber ) )
            whereToPlaceThingsWithoutExplicitLocations = Planet.OrbitalCommandStation.LocationCenter;

        bool isCommand = Text.StartsWith("cmd:");
        if ( isCommand )
        {
            // Each expansion activation sets one EnabledExpansions flag and lets Options recompute
            // whatever depends on the set of expansions. Only the host then saves to
            // Autosave_Conversion.sav in the local application data folder and immediately loads
            // that file back, so the running game is rebuilt with the new setting. The same file
            // name is reused by every command that follows this pattern.
            if ( Text == Language.Current.GetValue( "Cmd_ActivateExpansion1" ) )
            {
                Game.Instance.Options.EnabledExpansions[(int)Expansion.ZenithRemnant] = true;
                Game.Instance.Options.DoOnEnabledExpansionsPossiblyChangedLogic();
                if ( Game.Instance.IsGameHostNonSim )
                {
                	string fileName = Configuration.GetLocalApplicationDataFolder()+"/Save/Autosave_Conversion.sav";
                	Game.Instance.DoSaveGame( fileName, true );
                	Game.Instance.DoLoadGame( fileName );
                }
            }
            else if ( Text == Language.Current.GetValue( "Cmd_ActivateExpansion2" ) )
            {
                Game.Instance.Options.EnabledExpansions[(int)Expansion.ChildrenOfNeinzul] = true;
                Game.Instance.Options.DoOnEnabledExpansionsPossiblyChangedLogic();
                if ( Game.Instance.IsGameHostNonSim )
                {
                    string fileName = Configuration.GetLocalApplicationDataFolder()+"/Save/Autosave_Conversion.sav";
                    Game.Instance.DoSaveGame( fileName, true );
                    Game.Instance.DoLoadGame( fileName );
                }
            }
            else if ( Text == Language.Current.GetValue( "Cmd_ActivateExpansion3" ) )
            {
                Game.Instance.Options.EnabledExpansions[(int)Expansion.LightOfTheSpire] = true;
                Game.Instance.Options.DoOnEnabledExpansionsPossiblyChangedLogic();
                if ( Game.Instance.IsGameHostNonSim )
                {
                    string fileName = Configuration.GetLocalApplicationDataFolder()+"/Save/Autosave_Conversion.sav";
                    Game.Instance.DoSaveGame( fileName, true );
                    Game.Instance.DoLoadGame( fileName );
                }
            }
            else if ( Text == Language.Current.GetValue( "Cmd_ActivateExpansion4" ) )
            {
                Game.Instance.Options.EnabledExpansions[(int)Expansion.AncientShadows] = true;
                Game.Instance.Options.DoOnEnabledExpansionsPossiblyChangedLogic();
                if ( Game.Instance.IsGameHostNonSim )
                {
                    string fileName = Configuration.GetLocalApplicationDataFolder()+"/Save/Autosave_Conversion.sav";
                    Game.Instance.DoSaveGame( fileName, true );
                    Game.Instance.DoLoadGame( fileName );
                }
            }
            else if ( Text == Language.Current.GetValue( "Cmd_ActivateExpansion5" ) )
            {
                // Follows the same set, recompute and host save-and-reload pattern as the
                // activations above, for a different expansion flag.
                Game.Instance.Options.EnabledExpansions[(int)Expansion.Vengeance] = true;
                Game.Instance.Options.DoOnEnabledExpansionsPossiblyChangedLogic();
                if ( Game.Instance.IsGameHostNonSim )
                {
                    string fileName = Configuration.GetLocalApplicationDataFolder()+"/Save/Autosave_Conversion.sav";
                    Game.Instance.DoSaveGame( fileName, true );
                    Game.Instance.DoLoadGame( fileName );
                }
            }
            else if ( Text == Language.Current.GetValue( "Cmd_ActivateExpansion6" ) )
            {
                Game.Instance.Options.EnabledExpansions[(int)Expansion.DestroyerOfWorlds] = true;
                Game.Instance.Options.DoOnEnabledExpansionsPossiblyChangedLogic();
                if ( Game.Instance.IsGameHostNonSim )
                {
                    string fileName = Configuration.GetLocalApplicationDataFolder()+"/Save/Autosave_Conversion.sav";
                    Game.Instance.DoSaveGame( fileName, true );
                    Game.Instance.DoLoadGame( fileName );
                }
            }
            else if ( Text == Language.Current.GetValue( "Cmd_AddPlotAvenger1" ) )
            {
                // Sets only the first entry of the first AI player's plot array to 1 and leaves
                // the other entries alone. There is no recompute call here. The host then rebuilds
                // the game through the same save-and-reload step.
                Game.Instance.Options.FirstAIPlayerPlots[0] = 1;
                if ( Game.Instance.IsGameHostNonSim )
                {
                    string fileName = Configuration.GetLocalApplicationDataFolder()+"/Save/Autosave_Conversion.sav";
                    Game.Instance.DoSaveGame( fileName, true );
                    Game.Instance.DoLoadGame( fileName );
                }
            }
            else if ( Text == Language.Current.GetValue( "Cmd_AddPlotAvenger2" ) )
            {
                // Does the same for the second AI player's plot array, first entry only.
                Game.Instance.Options.SecondAIPlayerPlots[0] = 1;
                if ( Game.Instance.IsGameHostNonSim )
                {
                    string fileName = Configuration.GetLocalApplicationDataFolder()+"/Save/Autosave_Conversion.sav";
                    Game.Instance.DoSaveGame( fileName, true );
                    Game.Instance.DoLoadGame( fileName );
                }
            }
            else if ( Text == Language.Current.GetValue( "Cmd_ActivateBrokenGolems1" ) ||
                Text == Language.Current.GetValue( "Cmd_ActivateBrokenGolems2" ) ||
                Text == Language.Current.GetValue( "Cmd_ActivateBrokenGolems3" ) )
            {
                // The three golem variants share one guard. If the expansion is off, a local
                // message explains why and the method returns with nothing changed.
                if ( !Game.Instance.Options.EnabledExpansions[(int)Expansion.ZenithRemnant] )
                {
                    ZenmevelGUIManager.Instance.AddLocalMessage( Language.Current.GetValue( "Cmd_ActivateMinorFactionExpansionNotEnabled" ) );
                    return;
                }
                // Slots 12, 13 and 14 are treated as mutually exclusive. If any of them is already
                // 1 or more, the command refuses with a conflict message rather than enabling a
                // second one. A slot is set below only when all three are below 1.
                if ( Game.Instance.Options.AIMinorFactions[12] >= 1 ||
                    Game.Instance.Options.AIMinorFactions[13] >= 1 ||
                    Game.Instance.Options.AIMinorFactions[14] >= 1 )
                {
                    ZenmevelGUIManager.Instance.AddLocalMessage( Language.Current.GetValue( "Cmd_ActivateMinorFactionConflict" ) );
                    return;
                }

                // The chosen text picks which slot becomes 1. For example, the second variant sets
                // slot 13 and leaves 12 and 14 at the values the check above proved to be below 1.
                if ( Text == Language.Current.GetValue( "Cmd_ActivateBrokenGolems1" ) )
                {
                    Game.Instance.Options.AIMinorFactions[12] = 1;
                }
                else if ( Text == Language.Current.GetValue( "Cmd_ActivateBrokenGolems2" ) )
                {
                    Game.Instance.Options.AIMinorFactions[13] = 1;
                }
                else if ( Text == Language.Current.GetValue( "Cmd_ActivateBrokenGolems3" ) )
                {
                    Game.Instance.Options.AIMinorFactions[14] = 1;
                }

                // The host saves and reloads only after a slot was actually set. Both early
                // returns above skip this step.
                if ( Game.Instance.IsGameHostNonSim )
                {
                    string fileName = Configuration.GetLocalApplicationDataFolder()+"/Save/Autosave_Conversion.sav";
                    Game.Instance.DoSaveGame( fileName, true );
                    Game.Instance.DoLoadGame( fileName );
                }
            }
            else if ( Text == Language.Current.GetValue( "Cmd_ActivateSpirecraft1" ) ||
                Text == Language.Current.GetValue( "Cmd_ActivateSpirecraft2" ) ||
                Text == Language.Current.GetValue( "Cmd_ActivateSpirecraft3" ) )
            {
                // Follows the golem pattern, but gated on a different expansion and using slots
                // 15, 16 and 17.
                if ( !Game.Instance.Options.EnabledExpansions[(int)Expansion.LightOfTheSpire] )
                {
                    ZenmevelGUIManager.Instance.AddLocalMessage( Language.Current.GetValue( "Cmd_ActivateMinorFactionExpansionNotEnabled" ) );
                    return;
                }
                if ( Game.Instance.Options.AIMinorFactions[15] >= 1 ||
                    Game.Instance.Options.AIMinorFactions[16] >= 1 ||
                    Game.Instance.Options.AIMinorFactions[17] >= 1 )
                {
                    ZenmevelGUIManager.Instance.AddLocalMessage( Language.Current.GetValue( "Cmd_ActivateMinorFactionConflict" ) );
                    return;
                }

                if ( Text == Language.Current.GetValue( "Cmd_ActivateSpirecraft1" ) )
                {
                    Game.Instance.Options.AIMinorFactions[15] = 1;
                }
                else if ( Text == Language.Current.GetValue( "Cmd_ActivateSpirecraft2" ) )
                {
                    Game.Instance.Options.AIMinorFactions[16] = 1;
                }
                else if ( Text == Language.Current.GetValue( "Cmd_ActivateSpirecraft3" ) )
                {
                    Game.Instance.Options.AIMinorFactions[17] = 1;
                }

                if ( Game.Instance.IsGameHostNonSim )
                {
                    string fileName = Configuration.GetLocalApplicationDataFolder()+"/Save/Autosave_Conversion.sav";
                    Game.Instance.DoSaveGame( fileName, true );
                    Game.Instance.DoLoadGame( fileName );
                }
            }
            else if ( Text == Language.Current.GetValue( "Cmd_ActivateCoreShieldGenerators" ) )
            {
                // The flag is set in the options, and the host save-and-reload makes the running
                // game pick it up.
                Game.Instance.Options.HasCoreShieldGenerators = true;
                if ( Game.Instance.IsGameHostNonSim )
                {
                    string fileName = Configuration.GetLocalApplicationDataFolder()+"/Save/Autosave_Conversion.sav";
                    Game.Instance.DoSaveGame( fileName, true );
                    Game.Instance.DoLoadGame( fileName );
                }
            }
            else if ( Text == Language.Current.GetValue( "Cmd_EnableCheats" ) )
            {
                // Counts players whose Type is Player. A count above one refuses the command, so
                // cheats can only be switched on when there are zero or one such players. Nothing
                // in this class sets EnableCheats back to false.
                int playerCount = 0;
                for ( int i = 0; i < Game.Instance.players.Length; i++ )
                {
                    if ( Game.Instance.players[i].Type == PlayerType.Player )
                    {
                        playerCount++;
                    }
                }
                if ( playerCount > 1 )
                {
                    // On refusal only a local message is shown, and the cheats flag keeps its
                    // current value.
                    ZenmevelGUIManager.Instance.AddLocalMessage( Language.Current.GetValue( "Cmd_EnableCheatsConflict" ) );
                    return;
                }
                Game.Instance.Options.EnableCheats = true;
            }
            else if ( Text == Language.Current.GetValue("Cmd_AllowDuplicateScenarios") )
            {
                // The scenario and enclave switches write straight into singleton logic objects.
                // They take effect immediately and skip the save-and-reload step.
                OffroadScenarioLogic.Instance.AllowDuplicateScenarios = true;
            }
            else if ( Text == Language.Current.GetValue("Cmd_AllowEnclavesDefendHomeworld") )
            {
                // Each Allow/Disallow pair writes the same property with true or false. Repeating
                // a command changes nothing, and the last one typed wins.
                MinorFactionLogic_RoamingEnclaves.Instance.AllowedToDefendHomeworld = true;
            }
            else if (Text == Language.Current.GetValue("Cmd_DisallowEnclavesDefendHomeworld"))
            {
                MinorFactionLogic_RoamingEnclaves.Instance.AllowedToDefendHomeworld = false;
            }
            else if ( Text == Language.Current.GetValue("Cmd_AllowEnclavesDefendNonHomeworld") )
            {
                MinorFactionLogic_RoamingEnclaves.Instance.AllowedToDefendOtherPlanets = true;
            }
            else if (Text == Language.Current.GetValue("Cmd_DisallowEnclavesDefendNonHomeworld"))
            {
                MinorFactionLogic_RoamingEnclaves.Instance.AllowedToDefendOtherPlanets = false;
            }
            else if ( Text == Language.Current.GetValue("Cmd_AllowEnclavesAssistAttacks") )
            {
                MinorFactionLogic_RoamingEnclaves.Instance.AllowedToAssistAttacks = true;
            }
            else if (Text == Language.Current.GetValue("Cmd_DisallowEnclavesAssistAttacks"))
            {
                MinorFactionLogic_RoamingEnclaves.Instance.AllowedToAssistAttacks = false;
            }
            else if ( Text == Language.Current.GetValue("Cmd_AllowEnclavesAttackIndependently") )
            {
                MinorFactionLogic_RoamingEnclaves.Instance.AllowedToAttackIndependently = true;
            }
            else if (Text == Language.Current.GetValue("Cmd_DisallowEnclavesAttackIndependently"))
            {
                MinorFactionLogic_RoamingEnclaves.Instance.AllowedToAttackIndependently = false;
            }
            else if (Text == Language.Current.GetValue("Cmd_CopyGameSetupToLobby"))
            {
                // Copies the current game's options into the lobby's remembered values, so a later
                // game setup can start from them.
                Game.Instance.CopyGameSetupFromCurrentOptionsToGameSettingsLastLobbyValues();
            }
            else if (Text == Language.Current.GetValue("Cmd_LogStaticVariables"))
            {
                // ReflectionLogger fills the builder with static variable values, and
                // Configuration writes the collected text under the name StaticVariableValues.txt.
                System.Text.StringBuilder b = new System.Text.StringBuilder();
                ReflectionLogger.LogStaticVariableValuesToStringBuilder(b);
                Configuration.WriteToInfoFile("StaticVariableValues.txt", b.ToString());
            }
            else if ( Text == Language.Current.GetValue("Cmd_LogAILogicConcerningThisPlanet") )
            {
                // -1 switches the planet filter off. It is chosen when the galaxy view is showing
                // or no planet is current. Otherwise the filter is the planet this process is
                // viewing, which may differ from the Planet argument.
                if ( Game.Instance.ShowGalaxyView || Game.Instance.LocalCurrentPlanetNonSim == null )
                {
                    AILoop.Debug_LogAILogicWaitsAgainstPlanetID = -1;
                }
                else
                {
                    AILoop.Debug_LogAILogicWaitsAgainstPlanetID = Game.Instance.LocalCurrentPlanetNonSim.PlanetNumber;
                }
            }
            else if (Text.StartsWith(Language.Current.GetValue("Cmd_LogAILogicConcerningThisUnit")))
            {
                // Expects the key followed by ",id". For example, key + ",1234" splits into two
                // parts and sets 1234. A bare key gives one part and sets -1. A non-numeric id
                // makes Convert throw, and the catch also falls back to -1.
                string[] splits = Text.Split( new char[]{','} );
                if ( splits.Length < 2 )
                {
                    AILoop.Debug_LogAILogicConcerningUnitID = -1;
                }
                else
                {
                    try
                    {
                        AILoop.Debug_LogAILogicConcerningUnitID = Convert.ToInt32( splits[1].Trim() );
                    }
                    catch ( Exception )
                    {
                        AILoop.Debug_LogAILogicConcerningUnitID = -1;
                    }
                }
            }
            else if ( Text == Language.Current.GetValue("Cmd_LogAILogicConcerningThreatTargetChoice") )
            {
                // The three AI log switches toggle, so typing the same command twice returns to
                // the previous state.
                AILoop.Debug_LogAIThreatTargetChoice = !AILoop.Debug_LogAIThreatTargetChoice;
            }
            else if ( Text == Language.Current.GetValue("Cmd_LogAICPUTime") )
            {
                AILoop.Debug_LogAICPUTime = !AILoop.Debug_LogAICPUTime;
            }
            else if ( Text == Language.Current.GetValue("Cmd_LogAICommands") )
            {
                AILoop.Debug_LogAICommands = !AILoop.Debug_LogAICommands;
            }
            else if ( Text == Language.Current.GetValue("Cmd_UntangleMap") )
            {
                // Untangling starts on behalf of the acting player, while stopping takes no
                // player.
                MapUntangling.StartUntanglingMap(PlayerNumber);
            }
            else if ( Text == Language.Current.GetValue("Cmd_StopUntangleMap") )
            {
                MapUntangling.StopUntanglingMap();
            }
            else
            {
                // An unknown command only posts a local message and returns normally, unlike an
                // unknown cheat, which throws.
                ZenmevelGUIManager.Instance.AddLocalMessage( "Unrecognized command: " + Text );
            }
        }
        else
        {
            // The game is marked as having used cheats before any matching is done. Even text that
            // ends in the unrecognized-cheat exception leaves this flag set.
            Game.Instance.Options.HasUsedCheats = true;
            // foundCheat drives the cascade. Each expansion block below runs only while nothing
            // has matched and its expansion is on. Inside, it assumes a match and resets to false
            // when none of its keys fit.
            bool foundCheat = true;
            // The bare key adds 10000. This exact check must come before the StartsWith check
            // below, because the bare key also starts with itself and would otherwise fall into
            // the argument form with no comma and do nothing.
            if ( Text == Language.Current.GetValue( "Cheat_P10000Knowledge" ) )
            {
                player.StoredKnowledge += 10000;
            }
            else if ( Text.StartsWith(Language.Current.GetValue("Cheat_P10000Knowledge")) )
            {
                // In the argument form key + ",n", exactly two parts are required. Any other
                // count, or an n that is not an integer, does nothing and gives no message. n is
                // clamped to [-50000, 50000]: ",90000" adds 50000 and ",-70000" subtracts 50000.
                string[] splits = Text.Split( new char[]{','} );
                if ( splits.Length == 2 )
			    {
                    try
                    {
                        int value = Convert.ToInt32( splits[1] );
                        if ( value < -50000 )
                            value = -50000;
                        else if ( value > 50000 )
                            value = 50000;
                        player.StoredKnowledge += value;
                    }
                    catch ( Exception )
                    {
                    }
			    }
            }
            else if ( Text == Language.Current.GetValue( "Cheat_P100000Metal" ) )
            {
                player.StoredMetal += 100000;
            }
            else if ( Text == Language.Current.GetValue( "Cheat_IVBomberStarship" ) )
            {
                // BuyShip only queues a purchase on the host. On any other process this cheat, and
                // every other cheat that spawns through BuyShip, has no effect.
                BuyShip(ForegroundObjectType.BomberStarshipIV, PlayerNumber, Planet.PlanetNumber, whereToPlaceThingsWithoutExplicitLocations );
            }
            else if ( Text == Language.Current.GetValue( "Cheat_M100AIProgress" ) )
            {
                // IncrementAIProgression is called on the Player type, not on the acting player.
                // The localized description labels the change as coming from a cheat.
                Player.IncrementAIProgression(-100, Language.Current.GetValue( "AIPChangeDescription_Cheat" ) );
            }
            else if (Text == Language.Current.GetValue("Cheat_P100AIProgress"))
            {
                Player.IncrementAIProgression(100, Language.Current.GetValue("AIPChangeDescription_Cheat"));
            }
            else if (Text.StartsWith(Language.Current.GetValue("Cheat_P100AIProgress")))
            {
                // Uses the same argument form as the knowledge cheat, clamped to [-2000, 2000].
                // For example, key + ",-150" lowers AI progress by 150, and key + ",5000" raises
                // it by 2000.
                string[] splits = Text.Split(new char[] { ',' });
                if (splits.Length == 2)
			    {
                    try
                    {
                        int value = Convert.ToInt32(splits[1]);
                        if (value < -2000)
                            value = -2000;
                        else if (value > 2000)
                            value = 2000;
                        Player.IncrementAIProgression(value, Language.Current.GetValue("AIPChangeDescription_Cheat"));
                    }
                    catch (Exception)
                    {
                    }
			    }
            }
            else if ( Text == Language.Current.GetValue( "Cheat_NuclearMissiles" ) )
            {
                // Queues one nuclear missile of each of the three tiers.
                BuyShip(ForegroundObjectType.NuclearMissile, PlayerNumber, Planet.PlanetNumber, whereToPlaceThingsWithoutExplicitLocations );
                BuyShip(ForegroundObjectType.NuclearMissileII, PlayerNumber, Planet.PlanetNumber, whereToPlaceThingsWithoutExplicitLocations );
                BuyShip(ForegroundObjectType.NuclearMissileIII, PlayerNumber, Planet.PlanetNumber, whereToPlaceThingsWithoutExplicitLocations );
            }
            else if ( Text == Language.Current.GetValue( "Cheat_ArmoredMissiles" ) )
            {
                // Each loop iteration queues one purchase command. That gives 5 armored missiles
                // here, 50 units for each of the following fleet cheats, and 10 for engineers and
                // reactors.
                for ( int i = 0; i < 5; i++ )
                    BuyShip(ForegroundObjectType.ArmoredMissile, PlayerNumber, Planet.PlanetNumber, whereToPlaceThingsWithoutExplicitLocations );
            }
            else if ( Text == Language.Current.GetValue( "Cheat_CoreLeeches" ) )
            {
                for ( int i = 0; i < 50; i++ )
                    BuyShip(ForegroundObjectType.CoreLeech, PlayerNumber, Planet.PlanetNumber, whereToPlaceThingsWithoutExplicitLocations );
            }
            else if ( Text == Language.Current.GetValue( "Cheat_IVFighters" ) )
            {
                for ( int i = 0; i < 50; i++ )
                    BuyShip(ForegroundObjectType.FighterIV, PlayerNumber, Planet.PlanetNumber, whereToPlaceThingsWithoutExplicitLocations );
            }
            else if ( Text == Language.Current.GetValue( "Cheat_IVBombers" ) )
            {
                for ( int i = 0; i < 50; i++ )
                    BuyShip(ForegroundObjectType.BomberIV, PlayerNumber, Planet.PlanetNumber, whereToPlaceThingsWithoutExplicitLocations );
            }
            else if ( Text == Language.Current.GetValue( "Cheat_IVCruisers" ) )
            {
                for ( int i = 0; i < 50; i++ )
                    BuyShip(ForegroundObjectType.CruiserIV, PlayerNumber, Planet.PlanetNumber, whereToPlaceThingsWithoutExplicitLocations );
            }
            else if ( Text == Language.Current.GetValue( "Cheat_CoreCruisers" ) )
            {
                for ( int i = 0; i < 50; i++ )
                    BuyShip(ForegroundObjectType.CoreBattleCruiser, PlayerNumber, Planet.PlanetNumber, whereToPlaceThingsWithoutExplicitLocations );
            }
            else if ( Text == Language.Current.GetValue( "Cheat_ScoutAllPlanets" ) )
            {
                // Marks every planet as scouted at the current game second. No units move and
                // nothing is spawned.
                foreach ( Planet p in Game.Instance.planets )
                {
                    p.LastScoutedGameSecond = Game.Instance.GameSecond;
                }
            }
            else if ( Text == Language.Current.GetValue( "Cheat_IIEngineers" ) )
            {
                for ( int i = 0; i < 10; i++ )
                    BuyShip(ForegroundObjectType.EngineerDroneII, PlayerNumber, Planet.PlanetNumber, whereToPlaceThingsWithoutExplicitLocations );
            }
            else if ( Text == Language.Current.GetValue( "Cheat_IIReactors" ) )
            {
                // The expansion flag is read again on each of the 10 iterations. It picks the
                // Zenith power generator when that expansion is on and the energy collector
                // otherwise.
                for ( int i = 0; i < 10; i++ )
                    if ( Game.Instance.Options.EnabledExpansions[(int)Expansion.ZenithRemnant] )
                        BuyShip(ForegroundObjectType.ZenithPowerGenerator, PlayerNumber, Planet.PlanetNumber, whereToPlaceThingsWithoutExplicitLocations );
                    else
                        BuyShip(ForegroundObjectType.EnergyCollector, PlayerNumber, Planet.PlanetNumber, whereToPlaceThingsWithoutExplicitLocations );
            }
            else if ( Text == Language.Current.GetValue( "Cheat_NoShipCaps" ) )
            {
                // Ship caps stay off for the rest of the game. Nothing in this class sets
                // UseShipCap back to true.
                Game.Instance.Options.UseShipCap = false;
            }
            else if ( Text == Language.Current.GetValue( "Cheat_NoParasitingCaps" ) )
            {
                // The parasite setting is only ever set to true here. The general ship cap is left
                // as it was.
                Game.Instance.Options.ParasitesSkipShipCap = true;
            }
            else if ( Text == Language.Current.GetValue( "Cheat_AdvancedFat" ) )
            {
                // Queues one advanced factory and one advanced starship constructor at the drop
                // point.
                BuyShip(ForegroundObjectType.AdvancedFactory, PlayerNumber, Planet.PlanetNumber, whereToPlaceThingsWithoutExplicitLocations );
                BuyShip(ForegroundObjectType.AdvancedStarshipConstructor, PlayerNumber, Planet.PlanetNumber, whereToPlaceThingsWithoutExplicitLocations );
            }
            else if ( Text == Language.Current.GetValue( "Cheat_CoreOfTheStar" ) )
            {
                 BuyShip(ForegroundObjectType.CoreStarship, PlayerNumber, Planet.PlanetNumber, whereToPlaceThingsWithoutExplicitLocations );
            }
            else if ( Text == Language.Current.GetValue( "Cheat_ActivateTheOmega" ) )
            {
                 BuyShip(ForegroundObjectType.OmegaDrive, PlayerNumber, Planet.PlanetNumber, whereToPlaceThingsWithoutExplicitLocations );
            }
            else if(Text == Language.Current.GetValue("Cheat_Arena"))
            {
                // Arena makes the acting player omnipotent and removes ship caps. It researches
                // every TechType value from UnlockSensor up to, but not including,
                // TechType.Length, then unlocks every bonus ship type. Last, it makes every
                // AI-type player omnipotent too, so both sides get the same advantage.
                player.IsOmnipotent = true;
                Game.Instance.Options.UseShipCap = false;
                for ( TechType i = TechType.UnlockSensor; i < TechType.Length; i++ )
                {
                    player.ResearchTech( i, true, false, false );
                }
                foreach(ShipType type in DatabaseContent.AllBonusShipTypes)
                {
                    player.UnlockBonusShipType(type, false);
                }
                foreach(Player P in Game.Instance.players)
                {
                    if(P.Type == PlayerType.AI)
                    {
                        P.IsOmnipotent = true;
                    }
                }
            }
            else if (Text == Language.Current.GetValue("Cheat_SpawnAngryColonists"))
            {
                // If the rebellion faction setting is below 1, it is raised to 1; a higher value
                // is left untouched. Only then is the player at index 8 asked to spawn the rebel
                // colony on this planet.
                if(Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.HumanColonyRebellions] < 1)
                {
                    Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.HumanColonyRebellions] = 1;
                }
                Game.Instance.players[8].SpawnRebelColony(Planet);
            }
            else if ( Text == Language.Current.GetValue("Cheat_SpawnVagabonds") )
            {
                // space starts at 100 and is passed both by reference and by value. The by-value
                // argument is evaluated as 100 at the call, so nothing SpawnMarauders does through
                // the reference changes that copy.
                int space = 100;
                if ( Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.HumanMarauders] < 1 )
                    Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.HumanMarauders] = 1;
                Game.Instance.players[8].SpawnMarauders( Planet, ref space, space, 80000 );
            }
            else if ( Text == Language.Current.GetValue("Cheat_SpawnTheConners") )
            {
                int space = 100;
                // Raises the resistance faction setting to at least 1, then spawns with the same
                // space and 80000 arguments as the marauder cheat.
                if ( Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.HumanResistanceFighters] < 1 )
                    Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.HumanResistanceFighters] = 1;
                Game.Instance.players[8].SpawnResistanceFighters( Planet, ref space, space, 80000 );
            }
            else if ( Text == Language.Current.GetValue("Cheat_ImmediatelySpawnCPA") )
            {
                // These force flags on the player at index 8 only request the event for its next
                // check. Nothing spawns during this call.
                Game.Instance.players[8].ForceCPAOnNextCheck = true;
            }
            else if (Text.StartsWith(Language.Current.GetValue("Cheat_ImmediatelySpawnWave")))
            {
                // The wave is forced whether or not arguments follow. The optional ",type,amount"
                // suffix only refines it.
                Game.Instance.players[8].ForceWaveOnNextCheck = true;

                string[] splits = Text.Split( new char[]{','} );
                // Exactly three parts are needed to touch the wave details. With any other count,
                // the previously stored type, planet and amount are left as they were.
                if ( splits.Length == 3 )
                {
                    ForegroundObjectType type = ForegroundObjectType.None;
                    int amount = -1;

                    string typeName = splits[1].Trim();
                    string amountName = splits[2].Trim();

                    bool isValidType = false;
                    bool isValidAmount = false;

                    // "any", in any letter case, is accepted as a type and leaves type at None, so
                    // only the amount constrains the wave.
                    if ( typeName.Equals("any",StringComparison.InvariantCultureIgnoreCase) )
                    {
                        isValidType = true;
                    }
                    else
                    {
                        try
                        {
                            // Enum.Parse with ignoreCase lets a lowercased type name match. A name
                            // that is not a member, or a number outside the UnitTypes array,
                            // throws and is caught. A type the player at index 8 has no unit type
                            // for leaves isValidType false.
                            type = (ForegroundObjectType)Enum.Parse( typeof(ForegroundObjectType), typeName, true );
                            ForegroundUnitType fot = Game.Instance.players[8].UnitTypes[(int)type];
                            if ( fot != null )
                                isValidType = true;
                        }
                        catch ( Exception )
                        {
                            isValidType = false;
                        }
                    }

                    if ( isValidType )
                    {
                        try
                        {
                            // The amount is parsed only after the type passed its check. A
                            // non-numeric amount is caught and marks the amount invalid.
                            amount = Convert.ToInt32( amountName );
                            isValidAmount = true;
                        }
                        catch ( Exception )
                        {
                            isValidAmount = false;
                        }
                    }

                    // A full success stores the type, the amount, and the planet that the acting
                    // player's synced data points at, which may differ from the Planet argument.
                    // For example, key + ",any,40" stores None, that planet and 40. Any failure
                    // clears all four fields to None or -1, which also cancels earlier wave
                    // details, while the force flag set above stays on.
                    if ( isValidType && isValidAmount )
                    {
                        Game.Instance.players[8].ForceWaveFGObjectType = type;
                        Game.Instance.players[8].ForceWavePlanetNumber = Game.Instance.players[PlayerNumber].SyncedLocalDataSim.PlanetNumber;
                        Game.Instance.players[8].ForGameCommandProcessing_ForceWaveFGObjectType = type;
                        Game.Instance.players[8].ForceWaveAmount = amount;
                    }
                    else
                    {
                        Game.Instance.players[8].ForceWaveFGObjectType = ForegroundObjectType.None;
                        Game.Instance.players[8].ForceWavePlanetNumber = -1;
                        Game.Instance.players[8].ForGameCommandProcessing_ForceWaveFGObjectType = ForegroundObjectType.None;
                        Game.Instance.players[8].ForceWaveAmount = -1;
                    }
                }
            }
            else if ( Text == Language.Current.GetValue("Cheat_ImmediatelySpawnMassiveCPA") )
            {
                // Sets both the next-check flag and the massive flag, so the next CPA check
                // produces a massive one.
                Game.Instance.players[8].ForceCPAOnNextCheck = true;
                Game.Instance.players[8].ForceMassiveCPA = true;
            }
            else if ( Text == Language.Current.GetValue("Cheat_ImmediatelySpawnMassiveWave") )
            {
                // Sets the amount to 100 directly but leaves the stored wave type and planet as
                // they were.
                Game.Instance.players[8].ForceWaveOnNextCheck = true;
                Game.Instance.players[8].ForceWaveAmount = 100;
            }
            else if ( Text == Language.Current.GetValue("Cheat_ForceNormalMarauderSpawn") )
            {
                Game.Instance.players[8].ForceMarauderSpawnOnNextCheck = true;
            }
            else if ( Text == Language.Current.GetValue("Cheat_ForceNormalResistanceSpawn") )
            {
                Game.Instance.players[8].ForceResistanceSpawnOnNextCheck = true;
            }
            else if ( Text == Language.Current.GetValue( "Cheat_SpawnARS" ) )
            {
                // The research station is queued for the player at index 8, not for the acting
                // player.
                BuyShip( ForegroundObjectType.AdvancedResearchStation, 8, Planet.PlanetNumber, whereToPlaceThingsWithoutExplicitLocations );
            }
            else if (Text == Language.Current.GetValue("Cheat_SpawnMilitaryCommandStation"))
            {
                // A planet whose PlayerHomePlanet is 0 or more is refused with a buzz sound, and
                // the method returns before anything is destroyed or queued.
                if ( Planet.PlayerHomePlanet >= 0 )
                {
                    Game.Instance.PlaySound( "Buzz", SoundType.Interface );
                    return;
                }
                // Any existing station is destroyed, whatever its owner, before the replacement is
                // queued. The replacement goes to the point computed at the top, which is the old
                // station's center only if that station was on the acting player's team.
                if ( Planet.OrbitalCommandStation != null )
                    Planet.OrbitalCommandStation.Die( DeathCause.Cheat, null );
                BuyShip( ForegroundObjectType.MilitaryOrbitalCommandStationIII, PlayerNumber, Planet.PlanetNumber, whereToPlaceThingsWithoutExplicitLocations );
            }
            else if (Text==Language.Current.GetValue("Cheat_FogOfWarToCompleteVisibility"))
            {
            	// Fog of war is switched off in the shared game options, not just for the acting
            	// player.
            	Game.Instance.Options.FowType = FogOfWarType.None;
            }
            else if ( Text == Language.Current.GetValue("Cheat_TachyonPlanet") )
            {
            	Planet.HitPlanetWithTachyon( null, 60, true );
            }
            else if ( Text == Language.Current.GetValue("Cheat_EMPPlanet") )
            {
            	Planet.HitPlanetWithEMP( null, 60, false, true );
            }
            else if ( Text == Language.Current.GetValue("Cheat_DestroyAllUnitsOnPlanet") )
            {
                // Every object in the planet's FgPlayerUnits and FgColdStorageUnits collections
                // dies with DeathCause.Cheat, without any owner check.
                foreach ( ForegroundObject fg in Planet.FgPlayerUnits )
                {
                    fg.Die( DeathCause.Cheat, null );
                }
                foreach ( ForegroundObject fg in Planet.FgColdStorageUnits )
                {
                    fg.Die( DeathCause.Cheat, null );
                }
            }
            else if ( Text == Language.Current.GetValue("Cheat_RevealHiddenAITypes") )
            {
                // Re-initializes the AI type of each AI-type player with false. Players of any
                // other type are skipped.
                for ( int i = 0; i < Game.Instance.players.Length; i++ )
                {
                    if ( Game.Instance.players[i].Type != PlayerType.AI )
                        continue;
                    Game.Instance.players[i].InitializeAIType( false );
                }
            }
            else if ( Text == Language.Current.GetValue("Cheat_SpawnAll") )
            {
                ForegroundObject currentProto;
                // Walks every ForegroundObjectType from None up to Length. It queues one of each
                // type that is a player unit, has a prototype, and either belongs to no expansion
                // or to an enabled one.
                for ( ForegroundObjectType type = ForegroundObjectType.None; type < ForegroundObjectType.Length; type++ )
                {
                    if ( !DatabaseContent.FgObjectIsPlayerUnit[(int)type] )
                        continue;
                    currentProto = DatabaseContent.FgPrototypes[(int)type];
                    if ( currentProto == null )
                        continue;
                    // Expansion.None marks a unit tied to no expansion, which is always allowed.
                    // Any other value has to be enabled in the options.
                    if ( currentProto.UnitData.Immutable.AssociatedExpansion != Expansion.None &&
                        !Game.Instance.Options.EnabledExpansions[(int)currentProto.UnitData.Immutable.AssociatedExpansion] )
                        continue;
                    BuyShip( type, PlayerNumber, Planet.PlanetNumber, whereToPlaceThingsWithoutExplicitLocations );
                }
            }
            else if ( Text == Language.Current.GetValue("Cheat_GenocideEyes") )
            {
                int count = 0;
                // Scans every object in the global table and kills those whose eye behavior is
                // anything other than None. Objects already flagged for removal or at zero health
                // are skipped, so they are neither killed again nor counted.
                foreach ( ForegroundObject fgo in Game.Instance.globalFgObjectsInternal.Values )
                {
                    if ( fgo.UnitData.Immutable.AIEyeBehaviorType == AIEyeBehaviorType.None )
                        continue;
                    if ( fgo.ToBeRemoved || fgo.Health <= 0 )
                        continue;
                    fgo.Die( DeathCause.Cheat, null );
                    count++;
                }
                // The count only feeds the localized message, which is shown only when at least
                // one object died.
                if ( count > 0 )
                    ZenmevelGUIManager.Instance.AddLocalMessage( string.Format( Language.Current.GetValue("CheatResponse_GenocideEyes"), count ) );
            }
            else if ( Text == Language.Current.GetValue("Cheat_GenocideCounterAttackPosts") )
            {
                int count = 0;
                foreach ( ForegroundObject fgo in Game.Instance.globalFgObjectsInternal.Values )
                {
                    // Matches the five counterattack guard post tiers. The continue inside the
                    // switch moves on to the next object in the foreach, skipping dead or removed
                    // posts. Other types fall out of the switch untouched. Kills here use their
                    // own DeathCause value.
                    switch ( fgo.UnitData.Immutable.Type )
                    {
                        case ForegroundObjectType.AIWarpCounterattackGuardPost:
                        case ForegroundObjectType.AIWarpCounterattackGuardPostII:
                        case ForegroundObjectType.AIWarpCounterattackGuardPostIII:
                        case ForegroundObjectType.AIWarpCounterattackGuardPostIV:
                        case ForegroundObjectType.AIWarpCounterattackGuardPostV:
                            if ( fgo.ToBeRemoved || fgo.Health <= 0 )
                                continue;
                            fgo.Die( DeathCause.Cheat_KillAllCounterPost, null );
                            count++;
                            break;
                    }
                }
                if ( count > 0 )
                    ZenmevelGUIManager.Instance.AddLocalMessage( string.Format( Language.Current.GetValue("CheatResponse_GenocideCounterAttackPosts"), count ) );
            }
            else if(Text.StartsWith(Language.Current.GetValue("Cheat_SpawnSpecificFGType")))
            {
                // The argument form is key,type,x,y[,count[,player]]. For example, key +
                // ",fighteriv,1000,2000,3" queues three FighterIV purchases at (1000,2000) for the
                // acting player, and appending ",5" gives them to player 5 instead. Fewer than
                // four parts does nothing.
                string[] splits = Text.Split( new char[]{','} );
                if(splits.Length >= 4)
                {
                    // Every field is parsed before any purchase is queued, so a bad field abandons
                    // the whole cheat with no message and no partial spawn. A count of 0 or less
                    // passes parsing but queues nothing.
                    try 
                    {
                        ForegroundObjectType spawnType = (ForegroundObjectType)Enum.Parse(typeof(ForegroundObjectType), splits[1], true);
                        int xLocation = int.Parse(splits[2]);
                        int ylocation = int.Parse(splits[3]);
                        int numberToSpawn = 1;
                        if(splits.Length > 4)
                        {
                            numberToSpawn = int.Parse(splits[4]);
                        }
                        int spawnedPlayerNumber = PlayerNumber;
                        if(splits.Length > 5)
                        {
                            spawnedPlayerNumber = int.Parse(splits[5]);
                        }
                        for(int i=0;i<numberToSpawn;i++)
                        {
                            BuyShip(spawnType, spawnedPlayerNumber, Planet.PlanetNumber, ZenmevelPoint.Create(xLocation, ylocation));
                        }
                    }
                    catch ( Exception ) {}
                }
            }
            else
            {
                foundCheat = false;
            }

            // Each expansion block tests foundCheat again. Text matched by the base chain never
            // reaches it, and the block for a disabled expansion is skipped entirely, leaving
            // foundCheat false.
            if(!foundCheat && Game.Instance.Options.EnabledExpansions[(int)Expansion.ZenithRemnant] )
            {
                foundCheat = true;
                // Each golem comes as a broken and an intact variant. Every key queues one unit of
                // that type for the acting player.
                if ( Text == Language.Current.GetValue( "Cheat_BustedTeensy" ) )
                {
                    BuyShip(ForegroundObjectType.BlackWidowGolemBroken, PlayerNumber, Planet.PlanetNumber, whereToPlaceThingsWithoutExplicitLocations );
                }
                else if ( Text == Language.Current.GetValue( "Cheat_Teensy" ) )
                {
                    BuyShip(ForegroundObjectType.BlackWidowGolem, PlayerNumber, Planet.PlanetNumber, whereToPlaceThingsWithoutExplicitLocations );
                }
                else if ( Text == Language.Current.GetValue( "Cheat_BustedOhm" ) )
                {
                    BuyShip(ForegroundObjectType.ArmoredGolemBroken, PlayerNumber, Planet.PlanetNumber, whereToPlaceThingsWithoutExplicitLocations );
                }
                else if ( Text == Language.Current.GetValue( "Cheat_Ohm" ) )
                {
                    BuyShip(ForegroundObjectType.ArmoredGolem, PlayerNumber, Planet.PlanetNumber, whereToPlaceThingsWithoutExplicitLocations );
                }
                else if ( Text == Language.Current.GetValue( "Cheat_BustedShinra" ) )
                {
                    BuyShip(ForegroundObjectType.ArtilleryGolemBroken, PlayerNumber, Planet.PlanetNumber, whereToPlaceThingsWithoutExplicitLocations );
                }
                else if ( Text == Language.Current.GetValue( "Cheat_Shinra" ) )
                {
                    BuyShip(ForegroundObjectType.ArtilleryGolem, PlayerNumber, Planet.PlanetNumber, whereToPlaceThingsWithoutExplicitLocations );
                }
                else if ( Text == Language.Current.GetValue( "Cheat_BustedCurse" ) )
                {
                    BuyShip(ForegroundObjectType.CursedGolemBroken, PlayerNumber, Planet.PlanetNumber, whereToPlaceThingsWithoutExplicitLocations );
                }
                else if ( Text == Language.Current.GetValue( "Cheat_Curse" ) )
                {
                    BuyShip(ForegroundObjectType.CursedGolem, PlayerNumber, Planet.PlanetNumber, whereToPlaceThingsWithoutExplicitLocations );
                }
                else if ( Text == Language.Current.GetValue( "Cheat_BustedTroll" ) )
                {
                    BuyShip(ForegroundObjectType.RegeneratorGolemBroken, PlayerNumber, Planet.PlanetNumber, whereToPlaceThingsWithoutExplicitLocations );
                }
                else if ( Text == Language.Current.GetValue( "Cheat_Troll" ) )
                {
                    BuyShip(ForegroundObjectType.RegeneratorGolem, PlayerNumber, Planet.PlanetNumber, whereToPlaceThingsWithoutExplicitLocations );
                }
                else if ( Text == Language.Current.GetValue( "Cheat_BustedAndTheHegemon" ) )
                {
                    BuyShip(ForegroundObjectType.HiveGolemBroken, PlayerNumber, Planet.PlanetNumber, whereToPlaceThingsWithoutExplicitLocations );
                }
                else if ( Text == Language.Current.GetValue( "Cheat_AndTheHegemon" ) )
                {
                    BuyShip(ForegroundObjectType.HiveGolem, PlayerNumber, Planet.PlanetNumber, whereToPlaceThingsWithoutExplicitLocations );
                }
                else if ( Text == Language.Current.GetValue( "Cheat_BustedZombieBots" ) )
                {
                    BuyShip(ForegroundObjectType.BotnetGolemBroken, PlayerNumber, Planet.PlanetNumber, whereToPlaceThingsWithoutExplicitLocations );
                }
                else if ( Text == Language.Current.GetValue( "Cheat_ZombieBots" ) )
                {
                    BuyShip(ForegroundObjectType.BotnetGolem, PlayerNumber, Planet.PlanetNumber, whereToPlaceThingsWithoutExplicitLocations );
                }
                else if(Text == Language.Current.GetValue("Cheat_GoGoTradePact"))
                {
                    // Minor-faction spawns first raise their faction setting to at least 1. The
                    // trade ship is bought for the player at index 8 through BuyShipMinorFaction,
                    // while the two golems further down are bought for player 0.
                    if ( Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.ZenithTraders] < 1 )
                        Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.ZenithTraders] = 1;
                    BuyShipMinorFaction( ForegroundObjectType.ZenithTradeShip, 8, Planet.PlanetNumber, whereToPlaceThingsWithoutExplicitLocations );
                }
                else if(Text == Language.Current.GetValue("Cheat_SpawnMiners"))
                {
                    if ( Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.ZenithMiners] < 1 )
                        Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.ZenithMiners] = 1;
                    // Miners are spawned by the player at index 8 directly rather than through a
                    // purchase command, so this call does not pass through BuyShip's host check.
                    Game.Instance.players[8].SpawnMiningGolem(Planet);
                }
                else if(Text == Language.Current.GetValue("Cheat_CallingMrMiles"))
                {
                    if ( Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.ZenithDysonSphere] < 1 )
                        Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.ZenithDysonSphere] = 1;
                    BuyShipMinorFaction( ForegroundObjectType.DysonSphereGolem, 0, Planet.PlanetNumber, whereToPlaceThingsWithoutExplicitLocations );
                }
                else if ( Text == Language.Current.GetValue("Cheat_InvokeUnicron") )
                {
                    if ( Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.ZenithDevourer] < 1 )
                        Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.ZenithDevourer] = 1;
                    BuyShipMinorFaction( ForegroundObjectType.DevourerGolem, 0, Planet.PlanetNumber, whereToPlaceThingsWithoutExplicitLocations );
                }
                else
                {
                    // None of this block's keys matched, so the cascade continues with the next
                    // enabled expansion.
                    foundCheat = false;
                }
            }

            if(!foundCheat && Game.Instance.Options.EnabledExpansions[(int)Expansion.ChildrenOfNeinzul] )
            {
                foundCheat = true;
                if ( Text == Language.Current.GetValue( "Cheat_ForceFriendlyEnclaveSpawn" ) )
                {
                    // Only sets the next-check flag on the player at index 8. The enclave appears
                    // when that check runs.
                    Game.Instance.players[8].ForceRoamingEnclaveSpawnOnNextCheck = true;
                }
                else
                {
                    foundCheat = false;
                }
            }

            if ( !foundCheat && Game.Instance.Options.EnabledExpansions[(int)Expansion.LightOfTheSpire] )
            {
                foundCheat = true;
                if(Text == Language.Current.GetValue("Cheat_SetTestingTimesFlagForFallenSpire"))
                {
                    // Toggles the test-timing flag, so using the cheat again restores the previous
                    // timing.
                    SpecialLogic_FallenSpire.Instance.UseTestTimingValues = !SpecialLogic_FallenSpire.Instance.UseTestTimingValues;
                }
                else if(Text == Language.Current.GetValue("Cheat_SpawnAsteroids"))
                {
                    // Queues one of each of the six asteroid types for the player at index 8, not
                    // for the acting player.
                    BuyShip(ForegroundObjectType.Adamantite, 8, Planet.PlanetNumber, whereToPlaceThingsWithoutExplicitLocations);
                    BuyShip(ForegroundObjectType.Titanite, 8, Planet.PlanetNumber, whereToPlaceThingsWithoutExplicitLocations);
                    BuyShip(ForegroundObjectType.Ebonite, 8, Planet.PlanetNumber, whereToPlaceThingsWithoutExplicitLocations);
                    BuyShip(ForegroundObjectType.Xampite, 8, Planet.PlanetNumber, whereToPlaceThingsWithoutExplicitLocations);
                    BuyShip(ForegroundObjectType.Pysite, 8, Planet.PlanetNumber, whereToPlaceThingsWithoutExplicitLocations);
                    BuyShip(ForegroundObjectType.Reptite, 8, Planet.PlanetNumber, whereToPlaceThingsWithoutExplicitLocations);
                }
                else if(Text == Language.Current.GetValue("Cheat_SpawnAllSpirecraft"))
                {
                    ForegroundObject currentProto;
                    // Makes the same walk as SpawnAll, but filters on IsSpirecraft instead of on
                    // the prototype's expansion.
                    for ( ForegroundObjectType type = ForegroundObjectType.None; type < ForegroundObjectType.Length; type++ )
                    {
                        if ( !DatabaseContent.FgObjectIsPlayerUnit[(int)type] )
                            continue;
                        currentProto = DatabaseContent.FgPrototypes[(int)type];
                        if ( currentProto == null )
                            continue;
                        if ( !currentProto.UnitData.Immutable.IsSpirecraft )
                            continue;
                        BuyShip( type, PlayerNumber, Planet.PlanetNumber, whereToPlaceThingsWithoutExplicitLocations );
                    }
                }
                else if(Text == Language.Current.GetValue("Cheat_SpawnAllFallenSpireMilitaryVessels"))
                {
                    // Queues one of each of the six listed vessel types for the acting player at
                    // the drop point.
                    BuyShip(ForegroundObjectType.SpireCruiser, PlayerNumber, Planet.PlanetNumber, whereToPlaceThingsWithoutExplicitLocations );
                    BuyShip(ForegroundObjectType.SpireHeavyBeamFrigate, PlayerNumber, Planet.PlanetNumber, whereToPlaceThingsWithoutExplicitLocations );
                    BuyShip(ForegroundObjectType.SpireDestroyer, PlayerNumber, Planet.PlanetNumber, whereToPlaceThingsWithoutExplicitLocations );
                    BuyShip(ForegroundObjectType.SpireBattleship, PlayerNumber, Planet.PlanetNumber, whereToPlaceThingsWithoutExplicitLocations );
                    BuyShip(ForegroundObjectType.SpireDreadnought, PlayerNumber, Planet.PlanetNumber, whereToPlaceThingsWithoutExplicitLocations );
                    BuyShip(ForegroundObjectType.SpireSuperDreadnought, PlayerNumber, Planet.PlanetNumber, whereToPlaceThingsWithoutExplicitLocations );
                }
                else if(Text == Language.Current.GetValue("Cheat_SpawnImperialSpireVengeanceFleet"))
                {
                    // Spawns the fleet with the super dreadnought type, aimed at whatever
                    // GetHumanHomeCommandStation returns, with -1 as the last argument. It does
                    // not go through BuyShip.
                    SpecialLogic_FallenSpire.Instance.SpawnImperialSpireAssaultFleet(ForegroundObjectType.ImperialSpireSuperDreadnought, EventAttackLogic.Instance.GetHumanHomeCommandStation(), -1);
                }
                else
                {
                    foundCheat = false;
                }
            }

            if ( !foundCheat && Game.Instance.Options.EnabledExpansions[(int)Expansion.AncientShadows] )
            {
                foundCheat = true;
                if ( Text == Language.Current.GetValue( "Cheat_GainXP" ) )
                {
                    // Every player for whom GetShouldReceiveExperiencePoints is true gains 1000,
                    // not only the acting player.
                    Player eachPlayer;
                    for ( int i = 0; i < Game.Instance.players.Length; i++ )
                    {
                        eachPlayer = Game.Instance.players[i];
                        if ( !eachPlayer.GetShouldReceiveExperiencePoints() )
                            continue;
                        eachPlayer.GainExperience( 1000 );
                    }
                }
                else if(Text == Language.Current.GetValue("Cheat_GiveAllChampionUnlocks") )
                {
                    // The static debug switch is forced on only around this one reward call and is
                    // then restored to its earlier value, so the switch's setting before and after
                    // the cheat is the same.
                    bool oldSetting = OffroadScenarioLogic.DEBUG_GIVE_EVERYTHING;
                    OffroadScenarioLogic.DEBUG_GIVE_EVERYTHING = true;
                    OffroadScenarioLogic.GiveSuccessRewards(OffroadScenarioType.HumanMinersVsHumanMarauders, 1, 1, 1, Mat.One, true, true, true, true);
                    OffroadScenarioLogic.DEBUG_GIVE_EVERYTHING = oldSetting;
                }
                else if ( Text == Language.Current.GetValue( "Cheat_GiveChampionManyLevels" ) )
                {
                    Player eachPlayer;
                    for ( int i = 0; i < Game.Instance.players.Length; i++ )
                    {
                        eachPlayer = Game.Instance.players[i];
                        if ( !eachPlayer.GetShouldReceiveExperiencePoints() )
                            continue;
                        // Grants 10,000,000 experience to each eligible player, using the same
                        // eligibility test as the smaller grant above.
                        eachPlayer.GainExperience( 10000000 );
                    }
                }
                else if(Text == Language.Current.GetValue("Cheat_AddDarkSpire"))
                {
                    // Only an off setting is raised, and it is raised to 4 rather than 1. An
                    // existing value of 1 or more is kept.
                    if ( Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.DarkSpire] < 1 )
                        Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.DarkSpire] =
                            4;

                    // The spawner is bought for player 0 through BuyShipMinorFaction at the drop
                    // point.
                    BuyShipMinorFaction( ForegroundObjectType.DarkSpireVengeanceSpawner, 0, Planet.PlanetNumber, whereToPlaceThingsWithoutExplicitLocations );
                }
                else
                {
                    foundCheat = false;
                }
            }

            // Text that matched none of the chains ends here, including an expansion cheat typed
            // while its expansion is off. The exception is thrown after HasUsedCheats was already
            // set.
            if ( !foundCheat )
            {
                throw new Exception( "Unrecognized cheat: " + Text );
            }
        }
    }
    /// <summary>
    /// Queues an AIBuyShip command for one unit of BuyType owned by PlayerNumber, placed at
    /// PlacementLocation on the planet. Only the host issues it; on other processes the call
    /// returns with no effect. The fields are filled in the order -1, type, owner, planet, x, y and
    /// a final -33.
    /// </summary>
    public static void BuyShip( ForegroundObjectType BuyType, int PlayerNumber, int PlanetNumber, ZenmevelPoint PlacementLocation )
    {
        if ( !Game.Instance.IsGameHostNonSim )
            return;
        GameCommand command = GameCommand.Create(GameCommandType.AIBuyShip, false);
        command.Fill(-1, (int)BuyType, PlayerNumber, PlanetNumber, PlacementLocation.X, PlacementLocation.Y, -33 );
        Game.Instance.RequestGameCommand( command );
    }
    /// <summary>
    /// Same as the four-argument overload, except the caller chooses the final field. Passing -33
    /// produces the same command as that overload.
    /// </summary>
    public static void BuyShip(ForegroundObjectType BuyType, int PlayerNumber, int PlanetNumber, ZenmevelPoint PlacementLocation, int ExtraCommand )
    {
        if (!Game.Instance.IsGameHostNonSim)
            return;
        GameCommand command = GameCommand.Create(GameCommandType.AIBuyShip, false);
        command.Fill(-1, (int)BuyType, PlayerNumber, PlanetNumber, PlacementLocation.X, PlacementLocation.Y, ExtraCommand);
        Game.Instance.RequestGameCommand(command);
    }
    /// <summary>
    /// Identical to BuyShip apart from the final field, which is -97 instead of -33. The cheats
    /// above use it for minor-faction units.
    /// </summary>
    public static void BuyShipMinorFaction( ForegroundObjectType BuyType, int PlayerNumber, int PlanetNumber, ZenmevelPoint PlacementLocation )
    {
        if ( !Game.Instance.IsGameHostNonSim )
            return;
        GameCommand command = GameCommand.Create(GameCommandType.AIBuyShip, false);
        command.Fill(-1, (int)BuyType, PlayerNumber, PlanetNumber, PlacementLocation.X, PlacementLocation.Y, -97 );
        Game.Instance.RequestGameCommand( command );
    }
}
