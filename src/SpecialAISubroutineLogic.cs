/*
 * Runs the hybrid hive AI on two threads. On the main thread, spawners and construction modules
 * gain build points on each call and, at their threshold, queue spawn or placement commands, which
 * only the non-sim host sends. Avatars on the main thread gain maturity experience, change type,
 * and charge their construction modules once they reach their mission planet. On the AI thread,
 * BuildCurrentOngoingMissionData rebuilds a shared table of attack assignments that
 * PlanAndExecuteMissions reads, so it must run first in each cycle; PlanAndExecuteMissions then
 * gives an idle hybrid a weighted-random mission and drives or pops the mission at the head of its
 * list through turn-based removal commands. The scratch collections are static and reused, so
 * calls that share them must not overlap.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Zenmevel.Universal;

/// <summary>
/// All state lives in static fields, so every method shares the same scratch lists and mission
/// table. The main-thread methods use the spawn lists, and the AI-thread methods use the planning
/// lookups and the attack table, so no scratch collection is touched by both halves.
/// </summary>
public static class SpecialAISubroutineLogic
{
    //this is just for testing areas of the game where planets have a more limited resource pool
    public static readonly bool USE_TESTING_VALUES_FOR_HYBRIDS = false;

    #region Static pre-created collections for main thread spawning
    /// <summary>
    /// Candidate ship classes for one drone-spawn decision: the three base classes plus whichever
    /// unlocked bonus classes the spawner's player may use. It is cleared and refilled on every
    /// spawn attempt, so its contents are only meaningful within a single call.
    /// </summary>
    private static readonly List<ShipType> CheckForSpawn_PossibleSpawnShipTypes = new List<ShipType>();
    /// <summary>
    /// Player unit types whose ship level equals the spawner's own tech level, offered to hives at
    /// or above that level. The three lists below hold the level 1, 2 and 3 types that a
    /// lower-maturity hive falls back to, and each is filled only when the spawner's tech level
    /// reaches that level.
    /// </summary>
    private static readonly List<ForegroundUnitType> CheckForSpawn_PossibleSpawnTypes = new List<ForegroundUnitType>();
    private static readonly List<ForegroundUnitType> CheckForSpawn_PossibleMkISpawnTypes = new List<ForegroundUnitType>();
    private static readonly List<ForegroundUnitType> CheckForSpawn_PossibleMkIISpawnTypes = new List<ForegroundUnitType>();
    private static readonly List<ForegroundUnitType> CheckForSpawn_PossibleMkIIISpawnTypes = new List<ForegroundUnitType>();

    #endregion Static pre-created collections for main thread spawning

    #region Reported collections representing AI Unit facts gathered in lieu of walking the whole chart every time
    #region Hybrid ongoing mission data table
    /// <summary>
    /// Per-target-planet record of which hybrids hold an AttackPlanet mission and where they stand
    /// relative to the target. BuildCurrentOngoingMissionData clears and refills it, PlanNewMission
    /// reads it for bandwagoning, and the attack branch of
    /// IssueAnyCommandsNecessaryToFurtherMission uses it to move the group together and to give
    /// group orders only once per iteration.
    /// </summary>
    private static readonly HybridOngoingMissionDataTable OngoingHybridMissionData = new HybridOngoingMissionDataTable();
    /// <summary>
    /// Highest logged percentage of enemy strength so far. The hold-back log entry is written only
    /// when a new reading exceeds it, so a group waiting at the same strength does not log every
    /// cycle.
    /// </summary>
    private static int DebugOnly_LastPercentOfTargetPlanetStrength = 0;

    #endregion Hybrid ongoing mission data table
    #endregion Reported collections representing AI Unit facts gathered in lieu of walking the whole chart every time

    #region Pre-allocated sandbox collections (for thread performance)
    /// <summary>
    /// Whether the current hybrid type may take each main mission type. It is rewritten at the
    /// start of every PlanNewMission call, and keys are added lazily the first time a type is seen.
    /// </summary>
    private static readonly ZenmevelSparseLookup<AISubroutineMissionType, bool> PlanMission_EligibilityByMissionType = ZenmevelSparseLookup<AISubroutineMissionType, bool>.Create();
    /// <summary>
    /// For each mission type, the valid target planets mapped to their priority weight. The inner
    /// lookups are created once and cleared per call rather than reallocated.
    /// </summary>
    private static readonly ZenmevelSparseLookup<AISubroutineMissionType, ZenmevelSparseLookup<AIPlanet, int>> PlanMission_PotentialPlanetsByMissionType = ZenmevelSparseLookup<AISubroutineMissionType, ZenmevelSparseLookup<AIPlanet, int>>.Create();
    /// <summary>
    /// Sum of planet weights per mission type, reset to zero on every planning call before the
    /// weights are added up.
    /// </summary>
    private static readonly ZenmevelSparseLookup<AISubroutineMissionType, int> PlanMission_TotalPriorityByMissionType = ZenmevelSparseLookup<AISubroutineMissionType, int>.Create();
    /// <summary>
    /// The order here fixes the order in which planets are laid out for the weighted roll in
    /// PlanNewMission, so reordering changes which planet a given roll lands on. AttackPlanet
    /// coming first also means the bandwagon chance is taken before any other mission type's
    /// planets are weighed.
    /// </summary>
    private static readonly AISubroutineMissionType[] PlanMission_MainMissionsToCheckFor = new AISubroutineMissionType[] {
        AISubroutineMissionType.AttackPlanet, 
        AISubroutineMissionType.DefendPlanet, 
        AISubroutineMissionType.ColonizePlanet, 
        AISubroutineMissionType.BuildDefensiveStructure, 
        AISubroutineMissionType.BuildSubroutineFacility, 
        AISubroutineMissionType.RecoverArtifact,
        AISubroutineMissionType.BuildDysonAntagonizer,
        AISubroutineMissionType.BuildDysonConverter,
        AISubroutineMissionType.BuildDysonAnnihilator
    };

    #endregion Pre-allocated sandbox collections (for thread performance)

    #region Planet Priority white board (the AI Thread Work)
    public static Dictionary<int, List<AISubroutineMissionDescription>> InitialMissionTable = null;
    #endregion Planet Priority white board (the AI Thread Work)

    #region These are all to do with decisions the AI Unit makes themselves
    private static readonly ForegroundObjectType[] DroneSpawners = new ForegroundObjectType[] {
        ForegroundObjectType.SubroutineMkIDroneSpawner,
        ForegroundObjectType.SubroutineMkIIDroneSpawner,
        ForegroundObjectType.SubroutineMkIIIDroneSpawner,
        ForegroundObjectType.SubroutineMkIVDroneSpawner
    };
    private static readonly ForegroundObjectType[] EquipmentModuleFactories = new ForegroundObjectType[] {
        ForegroundObjectType.SubroutineMkIEquipmentModuleFactory,
        ForegroundObjectType.SubroutineMkIIEquipmentModuleFactory,
        ForegroundObjectType.SubroutineMkIIIEquipmentModuleFactory,
        ForegroundObjectType.SubroutineMkIVEquipmentModuleFactory
    };
    /// <summary>
    /// Construction module factories in the same tier order, searched when a build mission needs a
    /// construction module in the bay.
    /// </summary>
    private static readonly ForegroundObjectType[] ConstructionModuleFactories = new ForegroundObjectType[] {
        ForegroundObjectType.SubroutineMkIConstructionModuleFactory,
        ForegroundObjectType.SubroutineMkIIConstructionModuleFactory,
        ForegroundObjectType.SubroutineMkIIIConstructionModuleFactory,
        ForegroundObjectType.SubroutineMkIVConstructionModuleFactory
    };
    #endregion These are all to do with decisions the AI Unit makes themselves

    #region MAIN THREAD Logic
    /// <summary>
    /// Called per spawner on the main thread. It either adds build points or, once the spawner's
    /// threshold is reached, tries to produce its output. It handles two spawner kinds: outside
    /// auto-creators, which make ships or the Dyson pulse, and hybrid hive drone spawners, which
    /// make drones for allied hives in the same rollup.
    /// </summary>
    public static void ProcessSpawnerMainThreadLogic(ForegroundObject Spawner)
    {
        // A spawner tied to an AI plot does nothing unless at least one of the two AI players has
        // that plot at or above the required magnitude. AIPlot.Length here means there is no plot
        // requirement.
        if (Spawner.UnitData.Immutable.AutoCreatesOutsideRequiresAIPlot != AIPlot.Length
            && Game.Instance.Options.FirstAIPlayerPlots[(int)Spawner.UnitData.Immutable.AutoCreatesOutsideRequiresAIPlot] < Spawner.UnitData.Immutable.AutoCreatesOutsideRequiresAIPlotMagnitude
            && Game.Instance.Options.SecondAIPlayerPlots[(int)Spawner.UnitData.Immutable.AutoCreatesOutsideRequiresAIPlot] < Spawner.UnitData.Immutable.AutoCreatesOutsideRequiresAIPlotMagnitude)
        {
            return;
        }

        // The outside-creation branch runs only for spawners with a listed first output and no
        // abstracted per-ship factory build points. The first entry of the possibilities list is
        // also the type counted against the population cap.
        if (Spawner.UnitData.Immutable.AutoCreatesOutsidePossibilities != null
            && Spawner.UnitData.AbstractedAutoFactoryBuildPointsPerShip <= 0
            && Spawner.UnitData.Immutable.AutoCreatesOutsidePossibilities.Length >= 1
            && Spawner.UnitData.Immutable.AutoCreatesOutsidePossibilities[0] != ForegroundObjectType.None)
        {
            // Player number 8 reads the first AI player's plot levels; any other player number
            // reads the second AI player's.
            int[] plots = Spawner.UnitData.PlayerNumber == 8 ? Game.Instance.Options.FirstAIPlayerPlots : Game.Instance.Options.SecondAIPlayerPlots;
            // Below the threshold a call only charges. The spawn check happens on a later call, so
            // a spawner charges on one call and acts on the next at the earliest.
            if (Spawner.InternalBuildPoints < Spawner.UnitData.AutoCreateAtBuildPointCount)
            {
                // The base gain is 20 build points per call, doubled to 40 on a planet in full
                // cold storage.
                int buildPointsForThisSecond = 20;
                if (Spawner.CurrentPlanet != null && Spawner.CurrentPlanet.IsFullColdStorage)
                {
                    buildPointsForThisSecond += buildPointsForThisSecond;
                }
                // With the advanced subroutine plot active and the global defender-to-attacker
                // window still open, non-pulse spawners charge 64 times faster. Example: 20
                // becomes 1280 per call, or 2560 in cold storage.
                bool usesMatrix = plots[(int)AIPlot.EXP2_AdvancedSubroutines] >= 1;
                if (usesMatrix
                    && AIPlotLogic_AdvancedHybrids.Instance.ConvertDefendersToAttackersUntilGameSecond > Game.Instance.GameSecond
                    && !Spawner.UnitData.Immutable.AutoCreatesOutsideInsteadProducesDysonPulse)
                {
                    buildPointsForThisSecond <<= 6; //this is, incidentally, about 60 seconds' worth of build points being added a second
                }
                Spawner.InternalBuildPoints += buildPointsForThisSecond;
            }
            else
            {
                // Returning here, or at the enemy check below, leaves the build points at the
                // threshold. The spawn is therefore retried on the next call instead of being
                // lost.
                if (Spawner.CurrentRollup == null) return;

                // No output is made while 100 or more enemy military non-mine units are in the
                // spawner's rollup.
                if (Spawner.CurrentRollup.EnemyMilitaryNonMines.Count >= 100) return;

                bool canSpawn = true;
                // The cap limits how many units of the output type the spawner's player may own at
                // once.
                if (Spawner.UnitData.Immutable.AutoCreatesOutsideSpawningHasPopulationCap)
                {
                    int allowedTotal;
                    if (USE_TESTING_VALUES_FOR_HYBRIDS)
                    {
                        allowedTotal = 25;
                    }
                    else
                    {
                        // The base cap is a quarter of the normal planet count scaled by
                        // difficulty, and it can at most quadruple. Each spawner of this same type
                        // the player owns adds twice the difficulty modifier. Example: 80 planets
                        // with modifier 1 give 20 and a ceiling of 80; with 5 such spawners the
                        // cap becomes 20 + 10 = 30.
                        allowedTotal = (((FInt)Game.Instance.Options.TotalNormalPlanets) * Game.Instance.Options.TotalSpecialDifficultyModifier / ((FInt)4)).IntValue;
                        int maxAllowedTotal = allowedTotal * 4;

                        if (Spawner.UnitData.Player.UnitTypeCounts[(int)Spawner.UnitData.Immutable.Type] > 0)
                        {
                            allowedTotal += (((FInt)Spawner.UnitData.Player.UnitTypeCounts[(int)Spawner.UnitData.Immutable.Type] * ((FInt)2) * Game.Instance.Options.TotalSpecialDifficultyModifier).IntValue);
                        }
                        if (allowedTotal > maxAllowedTotal)
                        {
                            allowedTotal = maxAllowedTotal;
                        }
                    }

                    // Spawning is blocked only when the player already owns at least one output
                    // unit and that count has reached the cap. A count of zero never blocks, even
                    // if the computed cap is 0.
                    if (Spawner.UnitData.Player.UnitTypeCounts[(int)Spawner.UnitData.Immutable.AutoCreatesOutsidePossibilities[0]] > 0
                        && Spawner.UnitData.Player.UnitTypeCounts[(int)Spawner.UnitData.Immutable.AutoCreatesOutsidePossibilities[0]] >= allowedTotal)
                    {
                        canSpawn = false;
                    }
                }

                if (canSpawn)
                {
                    // The pulse variant is not gated by the host check and acts directly in this
                    // call. It kills every Dyson sphere golem, destroys every planet that is
                    // neither an obstacle nor offroad, and posts two local messages.
                    if (Spawner.UnitData.Immutable.AutoCreatesOutsideInsteadProducesDysonPulse)
                    {
                        if (Game.Instance.GameSettings.EnableAdvancedLogging)
                        {
                            Configuration.WriteToInfoFile("LogicLog_AIPlot_HybridHives_MainThread.txt",
                                  true, true, Configuration.ToTimespanString(Game.Instance.GameSecond) +
                                  "\tBlowing up the Dyson Sphere!");
                        }
                        //Special case this object so that it will destroy the galaxy
                        foreach (ForegroundObject fg in Game.Instance.globalFgObjectsInternal.Values)
                        {
                            if (fg.UnitData.Immutable.Type == ForegroundObjectType.DysonSphereGolem)
                            {
                                fg.Die(DeathCause.HybridsBlewUpTheMoon, null);
                            }
                        }
                        if (Game.Instance.GameSettings.EnableAdvancedLogging)
                        {
                            Configuration.WriteToInfoFile("LogicLog_AIPlot_HybridHives_MainThread.txt",
                                  true, true, Configuration.ToTimespanString(Game.Instance.GameSecond) +
                                  "\t(Dyson sphere explosion) Blowing up the Galaxy!");
                        }
                        foreach (Planet p in Game.Instance.planets)
                        {
                            if (!p.IsObstacle && !p.IsOffroad)
                            {
                                p.DestroyPlanet(true, true, true, true, true);
                            }
                        }
                        ZenmevelGUIManager.Instance.AddLocalMessage(new TextLine(String.Empty, Language.Current.GetValue("DysonSphereDestroyedBySubspacePulse"), FontType.ChatText, ColorMath.LightRed));
                        ZenmevelGUIManager.Instance.AddLocalMessage(new TextLine(String.Empty, Language.Current.GetValue("GalaxyDevestatedByDysonSphereDestruction"), FontType.ChatText, ColorMath.LightRed));
                    }
                    else if (Game.Instance.IsGameHostNonSim)
                    {
                        // Only the non-sim host requests the spawn. The command carries the
                        // spawner's planet, player, type, action status and position.
                        GameCommand command = GameCommand.Create(
                            GameCommandType.AutoCreateUnitOutside,
                            false);
                        command.Fill(-1, Spawner.CurrentPlanet.PlanetNumber, Spawner.UnitData.PlayerNumber, (int)Spawner.UnitData.Immutable.Type, (int)Spawner.ActionStatus, Spawner.LocationCenter.X, Spawner.LocationCenter.Y);
                        Game.Instance.RequestGameCommand(command);
                    }

                    // The reset follows every passed cap check, on host and non-host machines
                    // alike, so every copy of the spawner starts charging again from zero.
                    Spawner.InternalBuildPoints = 0;

                    // Single-use spawners remove themselves once they have produced.
                    if (Spawner.UnitData.Immutable.AutoCreatesOutsideConsumesSelf)
                    {
                        Spawner.Die(DeathCause.AutoCreateOutsideConsumesSelf, null);
                    }
                }
            }
        }
        else if (Spawner.UnitData.Immutable.AutoCreatesShipsOfThisTechLevelForHybridHives != 0)
        {
            // Hive drone spawners need a rollup both to charge and to find hives, so without one
            // they neither charge nor spawn.
            if (Spawner.CurrentRollup == null) return;
            //each tick this unit isn't spawning, it gets more build points
            if (Spawner.InternalBuildPoints < Spawner.UnitData.AutoCreateAtBuildPointCount)
            {
                // The charge rate matches the outside branch without the matrix speed-up: 20 per
                // call, or 40 in cold storage.
                if (Spawner.CurrentPlanet != null && Spawner.CurrentPlanet.IsFullColdStorage)
                {
                    Spawner.InternalBuildPoints += 40;
                }
                else
                {
                    Spawner.InternalBuildPoints += 20;
                }
            }
            else
            {

                // This is the same enemy ceiling as the outside branch. The build points are kept,
                // so the spawn is retried on the next call.
                if (Spawner.CurrentRollup.EnemyMilitaryNonMines.Count >= 100)
                {
                    return;
                }

                // When no allied hive is in the rollup, control falls straight to the reset below,
                // so the charge is spent without producing anything.
                if (Spawner.CurrentRollup.AlliedHybridHives.Count > 0) //don't bother unless there's someone to benefit
                {
                    // Base classes come first, then only those unlocked bonus classes the player
                    // is currently allowed to use.
                    CheckForSpawn_PossibleSpawnShipTypes.Clear();
                    CheckForSpawn_PossibleSpawnShipTypes.Add(ShipType.Fighter);
                    CheckForSpawn_PossibleSpawnShipTypes.Add(ShipType.Bomber);
                    CheckForSpawn_PossibleSpawnShipTypes.Add(ShipType.Cruiser);
                    for (int i = 0; i < Spawner.UnitData.Player.UnlockedBonusShipTypes.Count; i++)
                    {
                        if (Spawner.UnitData.Player.GetCanUseBonusType(Spawner.UnitData.Player.UnlockedBonusShipTypes[i]))
                        {
                            CheckForSpawn_PossibleSpawnShipTypes.Add(Spawner.UnitData.Player.UnlockedBonusShipTypes[i]);
                        }
                    }

                    CheckForSpawn_PossibleSpawnTypes.Clear();
                    CheckForSpawn_PossibleMkISpawnTypes.Clear();
                    CheckForSpawn_PossibleMkIISpawnTypes.Clear();
                    CheckForSpawn_PossibleMkIIISpawnTypes.Clear();
                    foreach (ShipType st in CheckForSpawn_PossibleSpawnShipTypes)
                    {
                        for (ForegroundObjectType objectType = ForegroundObjectType.Fighter; objectType < ForegroundObjectType.Length; objectType++)
                        {
                            if (Spawner.UnitData.Player.UnitTypes[(int)objectType] != null)
                            {
                                ForegroundUnitType checkingType = Spawner.UnitData.Player.UnitTypes[(int)objectType];
                                if (checkingType.Immutable.ShipType == st)
                                {
                                    if (checkingType.Immutable.ShipLevel == Spawner.UnitData.Immutable.AutoCreatesShipsOfThisTechLevelForHybridHives)
                                    {
                                        CheckForSpawn_PossibleSpawnTypes.Add(checkingType);
                                    }
                                    if (Spawner.UnitData.Immutable.AutoCreatesShipsOfThisTechLevelForHybridHives >= 1
                                        && checkingType.Immutable.ShipLevel == 1)
                                    {
                                        CheckForSpawn_PossibleMkISpawnTypes.Add(checkingType);
                                    }
                                    if (Spawner.UnitData.Immutable.AutoCreatesShipsOfThisTechLevelForHybridHives >= 2
                                        && checkingType.Immutable.ShipLevel == 2)
                                    {
                                        CheckForSpawn_PossibleMkIISpawnTypes.Add(checkingType);
                                    }
                                    if (Spawner.UnitData.Immutable.AutoCreatesShipsOfThisTechLevelForHybridHives >= 3
                                        && checkingType.Immutable.ShipLevel == 3)
                                    {
                                        CheckForSpawn_PossibleMkIIISpawnTypes.Add(checkingType);
                                    }
                                }
                            }
                        }
                    }

                    // With no type at the spawner's own level there is no spawn. The early return
                    // also keeps the build points for the next try.
                    if (CheckForSpawn_PossibleSpawnTypes.Count <= 0)
                    {
                        return; //this is ok, just wait 
                    }

                    // Each allied hive gets its own pick, so one charge can queue one drone for
                    // every hive in the rollup.
                    foreach (ForegroundObject synapse in Spawner.CurrentRollup.AlliedHybridHives)
                    {
                        AISubroutineTypeData subroutineTypeData = AISubroutineTypeData.Dictionary[(int)synapse.SubroutineType];
                        // A hive whose first command is a wormhole move counts as pulsing.
                        bool isHivePulsing = synapse.CurrentCommands != null && synapse.CurrentCommands.Count > 0 && synapse.CurrentCommands[0].Type == UnitCommandType.Wormhole;
                        ForegroundObjectType decisionSpawnerType = ForegroundObjectType.None;
                        List<ForegroundUnitType> possibleSpawnTypes = null;
                        // A hive exactly at the spawner's level, or above it and not pulsing,
                        // draws from the spawner's level list, while a pulsing hive above the
                        // level gets nothing. A hive below the level draws from the list for its
                        // own maturity of 1 to 3. Example: a level 3 spawner gives a maturity 2
                        // hive a Mk II drone and skips a pulsing maturity 4 hive.
                        if (subroutineTypeData.MaturityLevel >= Spawner.UnitData.Immutable.AutoCreatesShipsOfThisTechLevelForHybridHives)
                        {
                            if (subroutineTypeData.MaturityLevel == Spawner.UnitData.Immutable.AutoCreatesShipsOfThisTechLevelForHybridHives || (!isHivePulsing && subroutineTypeData.MaturityLevel > Spawner.UnitData.Immutable.AutoCreatesShipsOfThisTechLevelForHybridHives))
                            {
                                possibleSpawnTypes = CheckForSpawn_PossibleSpawnTypes;
                            }
                        }
                        else if (subroutineTypeData.MaturityLevel == 1 && Spawner.UnitData.Immutable.AutoCreatesShipsOfThisTechLevelForHybridHives >= 1)
                        {
                            possibleSpawnTypes = CheckForSpawn_PossibleMkISpawnTypes;
                        }
                        else if (subroutineTypeData.MaturityLevel == 2 && Spawner.UnitData.Immutable.AutoCreatesShipsOfThisTechLevelForHybridHives >= 2)
                        {
                            possibleSpawnTypes = CheckForSpawn_PossibleMkIISpawnTypes;
                        }
                        else if (subroutineTypeData.MaturityLevel == 3 && Spawner.UnitData.Immutable.AutoCreatesShipsOfThisTechLevelForHybridHives >= 3)
                        {
                            possibleSpawnTypes = CheckForSpawn_PossibleMkIIISpawnTypes;
                        }
                        if (possibleSpawnTypes == null)
                        {
                            continue;
                        }

                        // Plot levels come from the hive's owner rather than the spawner's,
                        // because the pick is made through the hive's subroutine data.
                        int[] plots = synapse.UnitData.PlayerNumber == 8 ? Game.Instance.Options.FirstAIPlayerPlots : Game.Instance.Options.SecondAIPlayerPlots;
                        // PickUnitTypeForDrone chooses from the selected list using those plots
                        // and the sim random source. A null or None result skips this hive.
                        ForegroundUnitType decisionUnitType = subroutineTypeData.PickUnitTypeForDrone(possibleSpawnTypes, plots, Game.Instance.GameRandomSim);
                        if (decisionUnitType == null) continue;

                        decisionSpawnerType = decisionUnitType.Immutable.Type;
                        if (decisionSpawnerType == ForegroundObjectType.None)
                        {
                            continue;
                        }

                        // A drone is requested only while the hive coordinates fewer than its
                        // maximum, and a null list counts as zero.
                        if (synapse.CoordinatedShips == null || synapse.CoordinatedShips.Count < subroutineTypeData.MaximumCoordinatedDrones)
                        {
                            if (Game.Instance.IsGameHostNonSim)
                            {
                                GameCommand command = GameCommand.Create(
                                    GameCommandType.AutoCreateDroneForHybridHive,
                                    false);
                                // The command names the spawner, the chosen drone type and the
                                // hive the drone is meant for.
                                command.Fill(-1, Spawner.FGObjectNumber, (int)decisionSpawnerType, synapse.FGObjectNumber);
                                Game.Instance.RequestGameCommand(command);
                            }
                        }  
                    }
                }
                // Build points reset once per charge, however many hives received drones.
                Spawner.InternalBuildPoints = 0;
            }
        }
    }

    /// <summary>
    /// Main-thread tick for a hybrid avatar. At most once per interval it grants maturity
    /// experience and may change the avatar's type. When the avatar sits on its first mission's
    /// planet, it also charges the avatar's construction modules.
    /// </summary>
    public static void ProcessSubroutineAvatarMainThreadLogic(ForegroundObject SubroutineAvatar)
    {
        // No work is done for a missing avatar, a unit with no subroutine type, or while the unit
        // relative chart is being exported.
        if (SubroutineAvatar == null || SubroutineAvatar.SubroutineType == AISubroutineType.None || Game.Instance.IsExportingUnitRelativeChart) return;

        // Experience is granted only once more than 10 game seconds have passed since the last
        // grant, so grants are at least 11 seconds apart.
        if (Game.Instance.GameSecond - SubroutineAvatar.LastGameSecond_SubroutineMaturityExperienceIncrement > 10)
        {
            AISubroutineTypeData subroutineTypeData = AISubroutineTypeData.Dictionary[(int)SubroutineAvatar.SubroutineType];
            int[] plots = SubroutineAvatar.UnitData.PlayerNumber == 8 ? Game.Instance.Options.FirstAIPlayerPlots : Game.Instance.Options.SecondAIPlayerPlots;
            bool usesMatrix = plots[(int)AIPlot.EXP2_AdvancedSubroutines] >= 1;
            // During the conversion window, a type with a rally-call target matures straight into
            // that type without experience. The timestamp is not updated on this path, so the next
            // call checks again against the new type's data.
            if (usesMatrix 
                && AIPlotLogic_AdvancedHybrids.Instance.ConvertDefendersToAttackersUntilGameSecond > Game.Instance.GameSecond
                && subroutineTypeData.GlobalRallyCallMaturesThisIntoType != AISubroutineType.None)
            {
                if (Game.Instance.GameSettings.EnableAdvancedLogging)
                {
                    Configuration.WriteToInfoFile("LogicLog_AIPlot_HybridHives_MainThread.txt",
                          true, true, Configuration.ToTimespanString(Game.Instance.GameSecond) +
                          "\tHybrid:" + SubroutineAvatar.SubroutineType.ToString() + " (" + SubroutineAvatar.FGObjectNumber +
                          " xp:" + SubroutineAvatar.SubroutineMaturityExperiencePoints +
                          ")  rally-call-maturing to " + subroutineTypeData.GlobalRallyCallMaturesThisIntoType.ToString() +
                          " on " + (SubroutineAvatar.CurrentPlanet == null ? "null-planet" : SubroutineAvatar.CurrentPlanet.Name));
                }
                MakeSubroutineAvatarMatureToType(SubroutineAvatar, subroutineTypeData.GlobalRallyCallMaturesThisIntoType);
            }
            else if (!subroutineTypeData.CanMature)
            {
                SubroutineAvatar.LastGameSecond_SubroutineMaturityExperienceIncrement = Game.Instance.GameSecond;
                AIPlotLogic_StandardHybrids.Instance.AddToCentralMaturityPointsBank(100);
            }
            else
            {
                // A type that can mature gains 100 of its own experience and adds 20 to the bank.
                // Example: with a requirement of 500, maturity comes on the fifth grant, at least
                // 44 seconds after the first.
                SubroutineAvatar.LastGameSecond_SubroutineMaturityExperienceIncrement = Game.Instance.GameSecond;
                SubroutineAvatar.SubroutineMaturityExperiencePoints += 100;
                AIPlotLogic_StandardHybrids.Instance.AddToCentralMaturityPointsBank(20);

                if (subroutineTypeData.CanMature && SubroutineAvatar.SubroutineMaturityExperiencePoints >= subroutineTypeData.RequiredMaturityExperiencePointsForMaturingOutOfThisType)
                {
                    // The target type is chosen from the owner's plot levels. A result of None or
                    // the same type leaves the avatar unchanged, and its experience keeps growing.
                    AISubroutineType mature = subroutineTypeData.GetTypeToMatureToSim(plots);
                    if (SubroutineAvatar.SubroutineType != mature && mature != AISubroutineType.None)
                    {
                        if (Game.Instance.GameSettings.EnableAdvancedLogging)
                        {
                            Configuration.WriteToInfoFile("LogicLog_AIPlot_HybridHives_MainThread.txt",
                                  true, true, Configuration.ToTimespanString(Game.Instance.GameSecond) +
                                  "\tHybrid:" + SubroutineAvatar.SubroutineType.ToString() + " (" + SubroutineAvatar.FGObjectNumber +
                                  " xp:" + SubroutineAvatar.SubroutineMaturityExperiencePoints +
                                  ")  maturing to " + mature.ToString() +
                                  " on " + (SubroutineAvatar.CurrentPlanet == null ? "null-planet" : SubroutineAvatar.CurrentPlanet.Name));
                        }
                        MakeSubroutineAvatarMatureToType(SubroutineAvatar, mature);
                    }                
                }
            }
        }

        //do this when it lands, so that the tacticalai unit can figure out the new module types
        if (SubroutineAvatar.CurrentPlanet != null
            && SubroutineAvatar.SubroutineMissions != null && SubroutineAvatar.SubroutineMissions.Count > 0 && SubroutineAvatar.SubroutineMissions[0].MissionLocationPlanetNumber == SubroutineAvatar.CurrentPlanet.PlanetNumber)
        {
            // Only these four mission types charge modules, and only while the avatar is on its
            // first mission's planet. IssueAnyCommandsNecessaryToFurtherMission sends the avatar
            // there once its construction bay is filled, so charging begins on arrival.
            switch (SubroutineAvatar.SubroutineMissions[0].MissionType)
            {
                case AISubroutineMissionType.BuildSubroutineFacility:
                case AISubroutineMissionType.BuildDefensiveStructure:
                case AISubroutineMissionType.ColonizePlanet:
                case AISubroutineMissionType.BuildDysonAntagonizer:
                    // Modules with no charge requirement are skipped here; the callee checks the
                    // same condition again.
                    foreach (ForegroundObject module in SubroutineAvatar.Modules)
                    {
                        if(module != null && module.UnitData.Immutable.ConstructionModuleChargeBuildPoints > 0)
                        {
                            ProcessConstructionModuleMainThreadLogic(module);
                        }
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Maturing resets experience to zero and drops every queued mission. The unit is flagged for
    /// an AI refresh, and PlanAndExecuteMissions then plans afresh for the new type because the
    /// list is empty.
    /// </summary>
    private static void MakeSubroutineAvatarMatureToType(ForegroundObject SubroutineAvatar, AISubroutineType newType)
    {
        SubroutineAvatar.SubroutineType = newType;
        SubroutineAvatar.SubroutineMaturityExperiencePoints = 0;
        if (SubroutineAvatar.SubroutineMissions != null)
        {
            SubroutineAvatar.SubroutineMissions.Clear();
        }
        SubroutineAvatar.IsAIRefreshNeededNonSim = true;
    }

    /// <summary>
    /// Charges one construction module per call, by 20 build points or 40 in full cold storage.
    /// When the module's charge requirement is met, it places its result set on the current planet
    /// and dies. Example: a requirement of 600 is met on the 30th call, or on the 15th in cold
    /// storage.
    /// </summary>
    public static void ProcessConstructionModuleMainThreadLogic(ForegroundObject ConstructionModule)
    {
        if (ConstructionModule.UnitData.Immutable.ConstructionModuleChargeBuildPoints <= 0) return;
        //each tick this unit gets more build points
        if (ConstructionModule.CurrentPlanet != null && ConstructionModule.CurrentPlanet.IsFullColdStorage)
        {
            ConstructionModule.InternalBuildPoints += 40;
        }
        else
        {
            ConstructionModule.InternalBuildPoints += 20;
        }

        if (ConstructionModule.InternalBuildPoints >= ConstructionModule.UnitData.Immutable.ConstructionModuleChargeBuildPoints)
        {
            ForegroundObjectType[] possibleResults;
            // Each entry of the results list is a set of types that are placed together. When
            // there are several sets, one is picked with the sim random source.
            if (ConstructionModule.UnitData.Immutable.ConstructionModulePossibleResults.Length == 1)
            {
                possibleResults = ConstructionModule.UnitData.Immutable.ConstructionModulePossibleResults[0];
            }
            else
            {
                possibleResults = ConstructionModule.UnitData.Immutable.ConstructionModulePossibleResults[Game.Instance.GameRandomSim.Next(0, ConstructionModule.UnitData.Immutable.ConstructionModulePossibleResults.Length)];
            }

            // The placement radius comes from the first type in the set: its force field radius,
            // else its counter-shooter radius, else its attack range. It stays 0 when the set is
            // empty or the type has no unit data.
            int spawnRadius = 0;
            if (possibleResults.Length > 0 && DatabaseContent.UnitTypes[(int)possibleResults[0]] != null)
            {
                ForegroundUnitType spawnType = DatabaseContent.UnitTypes[(int)possibleResults[0]];
                if (spawnType.Immutable.MaxForceFieldRadius > 0)
                {
                    spawnRadius = spawnType.Immutable.MaxForceFieldRadius;
                }
                else if (spawnType.Immutable.CounterShooterRadius > 0)
                {
                    spawnRadius = spawnType.Immutable.CounterShooterRadius;
                }
                else
                {
                    spawnRadius = spawnType.Immutable.AttackRange;
                }
            }
            ZenmevelPoint spawnTarget = ZenmevelPoint.Create(0, 0);
            // The flag marks any placement that was found, whether between wormholes, at the
            // command station or at a guard post, not only wormhole placements.
            bool foundWithinWormhole = false;
            if (ConstructionModule.CurrentPlanet != null && ConstructionModule.CurrentRollup != null)
            {
                #region Spawn halfway between two of the planet's wormholes
                // Looks for the first ordered pair of distinct wormholes closer together than the
                // placement radius and uses their midpoint, so the structure's radius reaches
                // both. Example: wormholes at (1000,2000) and (3000,4000) give (2000,3000). With a
                // radius of 0, no pair qualifies.
                if (!ConstructionModule.UnitData.Immutable.ConstructionModulePreferPlacingNearCommandStation)
                {
                    foreach (OtherObject firstWormhole in ConstructionModule.CurrentPlanet.FgWormholes)
                    {
                        foreach (OtherObject secondWormhole in ConstructionModule.CurrentPlanet.FgWormholes)
                        {
                            if (firstWormhole == secondWormhole) continue;
                            if (Mat.VeryBasicWrongRange(firstWormhole.LocationCenter, secondWormhole.LocationCenter) < spawnRadius)
                            {
                                spawnTarget.X = (firstWormhole.LocationCenter.X + secondWormhole.LocationCenter.X) >> 1;
                                spawnTarget.Y = (firstWormhole.LocationCenter.Y + secondWormhole.LocationCenter.Y) >> 1;
                                foundWithinWormhole = true;
                                break;
                            }
                        }
                        // The inner break only leaves the second loop; this check stops the first
                        // one too.
                        if (foundWithinWormhole) break;
                    }
                }
                #endregion Spawn halfway between two of the planet's wormholes
                #region Spawn near the command station
                // The fallbacks run in order: the planet's command station, then its first
                // non-wormhole guard post, and finally the fixed point (4000,4000) when nothing
                // else was found.
                if (!foundWithinWormhole && ConstructionModule.CurrentPlanet.OrbitalCommandStation != null)
                {
                    spawnTarget = ConstructionModule.CurrentPlanet.OrbitalCommandStation.LocationCenter;
                    foundWithinWormhole = true;
                }
                #endregion Spawn near the command station
                #region Spawn near the first guard post
                if (!foundWithinWormhole && ConstructionModule.CurrentPlanet.FgNonWormholeNonSpecialForcesGuardPosts.Count > 0)
                {
                    spawnTarget = ConstructionModule.CurrentPlanet.FgNonWormholeNonSpecialForcesGuardPosts[0].LocationCenter;
                    foundWithinWormhole = true;
                }
                #endregion Spawn near the first guard post
            }
            if (!foundWithinWormhole)
            {
                spawnTarget.X = 4000;
                spawnTarget.Y = 4000;
            }
      
            // Every type in the chosen set is placed at the same point, with one command each, and
            // only the non-sim host sends them.
            foreach (ForegroundObjectType spawningType in possibleResults)
            {
                if (Game.Instance.IsGameHostNonSim)
                {
                    GameCommand command = GameCommand.Create(
                        GameCommandType.PlaceNewShip,
                        false);
                    command.Fill(-1, -1, (int)spawningType, ConstructionModule.UnitData.PlayerNumber, ConstructionModule.CurrentPlanet.PlanetNumber, spawnTarget.X, spawnTarget.Y,
                        0, //These fields don't matter for an AI spawn
                        0, //These fields don't matter for an AI spawn
                        0); //These fields don't matter for an AI spawn
                    Game.Instance.RequestGameCommand(command);
                    if (Game.Instance.GameSettings.EnableAdvancedLogging)
                    {
                        Configuration.WriteToInfoFile("LogicLog_AIPlot_HybridHives_MainThread.txt",
                              true, true, Configuration.ToTimespanString(Game.Instance.GameSecond) +
                              "\tConstructionModule: " + ConstructionModule.UnitData.Immutable.Type + 
                              " Spawned:" + spawningType +
                              " on " + (ConstructionModule.CurrentPlanet == null ? "null-planet" : ConstructionModule.CurrentPlanet.Name));
                    }
                }
            }

            // The module is consumed on every machine once it is charged, whether or not that
            // machine is the host.
            ConstructionModule.Die(DeathCause.ConstructionModuleDeployed, null);
            ConstructionModule.InternalBuildPoints = 0;
        }
    }
    #endregion MAIN THREAD Logic

    #region AI Thread Logic. Make sure to review anything added here against the rules at the top of AILoop

    #region Create the Hybrid Ongoing Mission table
    /// <summary>
    /// AI-thread pass that rebuilds the attack-mission table from scratch, using the rollup in team
    /// slot 1 of each planet. It must run before this cycle's missions are executed, so that attack
    /// groups see current positions.
    /// </summary>
    public static void BuildCurrentOngoingMissionData()
    {
        // Clearing first makes units whose first mission is no longer an attack drop out of every
        // list.
        OngoingHybridMissionData.Clear();
        for (int i = 0; i < AILoop.Instance.globalPlanetsList.Count; i++)
        {
            AIPlanet planet = AILoop.Instance.globalPlanetsList[i];
            AIUnitRollup rollup = planet.TeamUnits[1]; //just look at synapses
            if (rollup != null)
            {
                BuildCurrentOngoingMissionData_Inner(rollup);
            }
        }
    }
    /// <summary>
    /// Files every unit whose first mission is AttackPlanet under its target planet. Every such
    /// unit goes into the overall list, and then into one of on-target, adjacent (near or away from
    /// the linking wormhole) or distant. A unit with no current planet is counted only in the
    /// overall list.
    /// </summary>
    private static void BuildCurrentOngoingMissionData_Inner(AIUnitRollup rollup)
    {
        foreach (AIUnit unit in rollup.AlliedAIUnitsWithUniqueBehavior)
        {
            if (unit.SubroutineType != AISubroutineType.None && unit.SubroutineMissions != null && unit.SubroutineMissions.Count > 0)
            {
                AISubroutineMissionDescription firstMission = unit.SubroutineMissions[0];
                if (firstMission.MissionType == AISubroutineMissionType.AttackPlanet)
                {
                    HybridOngoingMissionDataTableEntry data = OngoingHybridMissionData.GetDataFor(firstMission.MissionLocationPlanetNumber);
                    data.UnitsWithAttackMission.Add(unit);
                    if (unit.CurrentPlanet != null && unit.CurrentPlanet.PlanetNumber == firstMission.MissionLocationPlanetNumber)
                    {
                        data.UnitsWithAttackMissionOnTargetPlanet.Add(unit);
                    }
                    else if (unit.CurrentPlanet != null)
                    {
                        // Adjacency means the unit's planet has a wormhole leading to the target,
                        // and the first such wormhole is used.
                        AIPlanet.AIPlanetWormhole linkingWormhole = null;
                        foreach (AIPlanet.AIPlanetWormhole wormhole in unit.CurrentPlanet.Wormholes)
                        {
                            if (wormhole.LinkedPlanetID == firstMission.MissionLocationPlanetNumber)
                            {
                                linkingWormhole = wormhole;
                                break;
                            }
                        }
                        if (linkingWormhole != null)
                        {
                            data.UnitsWithAttackMissionOnAdjacentPlanet.Add(unit);
                            // Being within 5000 range of that wormhole counts as waiting at it.
                            // The attack logic uses the same 5000 threshold when deciding to move
                            // and to traverse.
                            if (Mat.VeryBasicWrongRange(unit.LocationCenter, linkingWormhole.LocationCenter) <= 5000)
                            {
                                data.UnitsWithAttackMissionAtWormholeOnAdjacentPlanet.Add(unit);
                            }
                            else
                            {
                                data.UnitsWithAttackMissionNotAtWormholeOnAdjacentPlanet.Add(unit);
                            }
                        }
                        else
                        {
                            data.UnitsWithAttackMissionOnDistantPlanet.Add(unit);
                        }
                    }
                }
            }
        }
    }
    #endregion Create the Hybrid Ongoing Mission table

    /// <summary>
    /// Entry point per hybrid unit on the AI thread. It makes sure a mission list exists, plans a
    /// mission if the list is empty, then works on the head of the list, popping missions that are
    /// complete or abandoned until it reaches one that still needs work.
    /// </summary>
    public static void PlanAndExecuteMissions(AIUnit SubroutineControlledUnit)
    {
        // Planning and execution both need the unit's planet and its rollup, so without either of
        // them nothing happens this cycle.
        if (SubroutineControlledUnit.CurrentPlanet == null) return;
        // Team slot 1 is the same rollup slot that BuildCurrentOngoingMissionData reads.
        AIUnitRollup rollup = SubroutineControlledUnit.CurrentPlanet.TeamUnits[1];
        if (rollup == null) return;

        #region Double-check that the mission list exists before we start using it
        // A null list is replaced so that the planning and popping below can use it.
        if (SubroutineControlledUnit.SubroutineMissions == null)
        {
            SubroutineControlledUnit.SubroutineMissions = new List<AISubroutineMissionDescription>();
        }
        #endregion Double-check that the mission list exists before we start using it

        #region If the list is currently empty, add a new mission
        // PlanNewMission may add nothing, in which case the loop below does not run.
        if (SubroutineControlledUnit.SubroutineMissions.Count <= 0)
        {
            PlanNewMission(SubroutineControlledUnit, rollup);
        }
        #endregion If the list is currently empty, add a new mission

        #region Execute a mission if we have one
        if (SubroutineControlledUnit.SubroutineMissions.Count > 0)
        {
            // Each pop is followed by i--, so the loop reads index 0 again and can pop several
            // finished missions in one call. It stops at the first mission still under way.
            for (int i = 0; i < SubroutineControlledUnit.SubroutineMissions.Count; i++)
            {
                AISubroutineMissionDescription firstMission = SubroutineControlledUnit.SubroutineMissions[i];
                if (CheckForMissionCompletion(SubroutineControlledUnit, firstMission))
                {
                    // The local list is trimmed at once so the next check in this call sees the
                    // following mission, while the command removes the mission from the synced
                    // unit state.
                    SubroutineControlledUnit.SubroutineMissions.RemoveAt(0);
                    i--; //since we removed one, report that as completing the current iteration, so the next one goes (if this iteration is complete too)
                    GameCommand command = GameCommand.Create(
                        GameCommandType.RemoveFirstAISubroutineMission, 
                        true); //this must be turn-based so that all of the replicas of the AI player stay in sync
                    command.Fill(SubroutineControlledUnit.FGObjectNumber);
                    SubroutineControlledUnit.LastAICommand = command.AICommand; //we must set this so that the old ai thread knows not to mess with this one for a while
                    AILoop.Instance.RequestCommand(command);
                }
                else if (IssueAnyCommandsNecessaryToFurtherMission(SubroutineControlledUnit, firstMission, rollup))
                {
                    // A true result from the further-mission step means the mission was abandoned,
                    // and it is popped in the same way as a finished one.
                    SubroutineControlledUnit.SubroutineMissions.RemoveAt(0);
                    i--; //since we removed one, report that as completing the current iteration, so the next one goes (if this iteration is complete too)
                    GameCommand command = GameCommand.Create(
                        GameCommandType.RemoveFirstAISubroutineMission,
                        true); //this must be turn-based so that all of the replicas of the AI player stay in sync
                    command.Fill(SubroutineControlledUnit.FGObjectNumber);
                    SubroutineControlledUnit.LastAICommand = command.AICommand; //we must set this so that the old ai thread knows not to mess with this one for a while
                    AILoop.Instance.RequestCommand(command);
                }
                else
                {
                    break;
                }
            }
        }
        #endregion Execute a mission if we have one
    }

    /// <summary>
    /// Decides whether a mission is over, either fulfilled or no longer worth pursuing, and true
    /// makes PlanAndExecuteMissions pop it. Mission types not listed fall through to true.
    /// </summary>
    private static bool CheckForMissionCompletion(AIUnit SubroutineControlledUnit, AISubroutineMissionDescription Mission)
    {
        // Type data is looked up on each call by the unit's current subroutine type, so a unit
        // that has matured is judged by its new type's limits.
        AISubroutineTypeData subroutineTypeData = AISubroutineTypeData.Dictionary[(int)SubroutineControlledUnit.SubroutineType];
        List<Pair<AIPlot, int>> EnabledPlots = AILoop.Instance.players[SubroutineControlledUnit.PlayerNumber].EnabledPlots; //We don't locally lock here, since this is already done in DecideWhatToControlledUnitDo
        switch (Mission.MissionType)
        {
            case AISubroutineMissionType.ReplenishDrones:
                // Drone replenishment ends only when the hive coordinates its full maximum, while
                // PlanNewMission starts it below half, so once begun the mission continues past
                // the half mark until the hive is full.
                if (SubroutineControlledUnit.NumberOfCoordinatedShips < subroutineTypeData.MaximumCoordinatedDrones)
                {
                    return false;
                }
                else return true;
            case AISubroutineMissionType.RefitModules:
                // A refit ends once no slot can take a higher-tech module.
                int unupgradedModuleSlots = GetNumberOfModuleSlotsInNeedOfRefit(SubroutineControlledUnit, subroutineTypeData, EnabledPlots);
                if (unupgradedModuleSlots > 0)
                {
                    return false;
                }
                else return true;
            // An attack ends when the target is unknown, unowned or already on our team, or when
            // health drops below 80%. The test is health*5 < max*4, so with a maximum of 1000, 799
            // ends the attack and 800 does not.
            case AISubroutineMissionType.AttackPlanet:
                AIPlanet targetPlanetForAttack = AILoop.Instance.TryGetAIPlanet(Mission.MissionLocationPlanetNumber);
                if (targetPlanetForAttack == null) return true;
                if (targetPlanetForAttack.ControllingPlayer < 0) return true;
                if (AIPlayer.AreSameTeam(SubroutineControlledUnit.PlayerNumber, targetPlanetForAttack.ControllingPlayer)) return true;
                if (SubroutineControlledUnit.GetHealth(true) * 5 < SubroutineControlledUnit.UnitData.MaxHealth * 4) return true;
                // Losing the plumbing return module also ends the attack. The next plan then comes
                // from PlanNewMission, which checks for slots needing a refit first.
                if (SubroutineControlledUnit.ModuleTypes != null && SubroutineControlledUnit.ModuleTypes.Length > (int)ShipAttachmentPointID.PlumbingReturn
                    && SubroutineControlledUnit.ModuleTypes[(int)ShipAttachmentPointID.PlumbingReturn] == ForegroundObjectType.None)
                {
                    return true; //if this got un-upgraded for some reason then we really need our guts back
                }
                return false;
            // Defending and building end when the planet is unknown, unowned or owned by another
            // team, or when the unit falls below 80% health.
            case AISubroutineMissionType.DefendPlanet:
            case AISubroutineMissionType.BuildSubroutineFacility:
            case AISubroutineMissionType.BuildDefensiveStructure:
                AIPlanet defendPlanet = AILoop.Instance.TryGetAIPlanet(Mission.MissionLocationPlanetNumber);
                if (defendPlanet == null) return true;
                if (defendPlanet.ControllingPlayer < 0) return true;
                if (!AIPlayer.AreSameTeam(SubroutineControlledUnit.PlayerNumber, defendPlanet.ControllingPlayer)) return true;
                if (SubroutineControlledUnit.GetHealth(true) * 5 < SubroutineControlledUnit.UnitData.MaxHealth * 4) return true;
                return false;
            // Colonizing ends once the planet is on our team, or when the planet is unknown.
            case AISubroutineMissionType.ColonizePlanet:
                AIPlanet colonizingPlanet = AILoop.Instance.TryGetAIPlanet(Mission.MissionLocationPlanetNumber);
                if (colonizingPlanet == null) return true;
                if (AIPlayer.AreSameTeam(SubroutineControlledUnit.PlayerNumber, colonizingPlanet.ControllingPlayer)) return true;
                return false;
            case AISubroutineMissionType.RecoverArtifact:
                if (SubroutineControlledUnit.SubroutineType == AISubroutineType.SuperHybridInvestigatorWithArtifact) return true;
                return false;
            // The Dyson missions form a chain. The antagonizer mission ends once an antagonizer
            // exists anywhere; the converter mission ends once a converter exists or when the
            // antagonizer is gone; the annihilator mission ends when the golem or the converter is
            // gone.
            case AISubroutineMissionType.BuildDysonAntagonizer:
                if (AILoop.Instance.GetGalaxyWideCountOfSpecialType(ForegroundObjectType.DysonAntagonizer) > 0)
                    return true;
                else
                    return false;
            case AISubroutineMissionType.BuildDysonConverter:
                if (AILoop.Instance.GetGalaxyWideCountOfSpecialType(ForegroundObjectType.DysonConverter) > 0) return true;
                if (AILoop.Instance.GetGalaxyWideCountOfSpecialType(ForegroundObjectType.DysonAntagonizer) <= 0) return true; //not sure how this could have happened, but...
                return false;
            case AISubroutineMissionType.BuildDysonAnnihilator:
                if (AILoop.Instance.GetGalaxyWideCountOfSpecialType(ForegroundObjectType.DysonSphereGolem) <= 0) return true;
                if (AILoop.Instance.GetGalaxyWideCountOfSpecialType(ForegroundObjectType.DysonConverter) <= 0) return true; //not sure how this could have happened, but...
                return false;
        }
        return true;
    }

    /// <summary>
    /// Issues this cycle's orders for one mission and returns true when the mission cannot
    /// continue, so that the caller drops it.
    /// </summary>
    private static bool IssueAnyCommandsNecessaryToFurtherMission(AIUnit SubroutineControlledUnit, AISubroutineMissionDescription Mission, AIUnitRollup Rollup)
    {

        AISubroutineTypeData subroutineTypeData = AISubroutineTypeData.Dictionary[(int)SubroutineControlledUnit.SubroutineType];
        List<Pair<AIPlot, int>> EnabledPlots = AILoop.Instance.players[SubroutineControlledUnit.PlayerNumber].EnabledPlots; //We don't locally lock here, since this is already done in DecideWhatToControlledUnitDo
        switch (Mission.MissionType)
        {
            case AISubroutineMissionType.ReplenishDrones:
                // The facility search starts at preference 1, which is the tier the hive's
                // maturity favours.
                int idealReplenishDroneFacilityTypeNumber = 1;
                ForegroundObjectType idealReplenishDroneFacilityType = GetPreferredFacilityType(subroutineTypeData.MaturityLevel, idealReplenishDroneFacilityTypeNumber, DroneSpawners);
                bool alliedDronesPresent = Rollup != null && Rollup.AlliedShipTypeCounts[(int)idealReplenishDroneFacilityType] > 0;
                if (!alliedDronesPresent)
                {
                    if (idealReplenishDroneFacilityType == ForegroundObjectType.SubroutineMkIDroneSpawner
                        || idealReplenishDroneFacilityType == ForegroundObjectType.SubroutineMkIIDroneSpawner
                        || idealReplenishDroneFacilityType == ForegroundObjectType.SubroutineMkIIIDroneSpawner)
                    {
                        alliedDronesPresent = Rollup != null && Rollup.AlliedShipTypeCounts[(int)ForegroundObjectType.HybridSyntheticStingerwing] > 0;
                    }
                }
                if (!alliedDronesPresent)
                {
                    if (idealReplenishDroneFacilityType == ForegroundObjectType.SubroutineMkIDroneSpawner
                        || idealReplenishDroneFacilityType == ForegroundObjectType.SubroutineMkIIDroneSpawner)
                    {
                        alliedDronesPresent = Rollup != null && Rollup.AlliedShipTypeCounts[(int)ForegroundObjectType.HybridSyntheticBomber] > 0;
                    }
                }
                if (!alliedDronesPresent)
                {
                    if (idealReplenishDroneFacilityType == ForegroundObjectType.SubroutineMkIDroneSpawner)
                    {
                        alliedDronesPresent = Rollup != null && Rollup.AlliedShipTypeCounts[(int)ForegroundObjectType.HybridSyntheticTalon] > 0;
                    }
                }
                // With a source present, the unit waits near its command station for drones.
                // Otherwise, unless it is already travelling, it routes to the nearest planet with
                // the spawner type, passing a limit of 100, and tries preferences 1 to 4 in turn
                // before giving up.
                if (alliedDronesPresent)
                {
                    MoveTowardsCommandStationIfApplicable(SubroutineControlledUnit, Rollup, true);
                }
                else if (SubroutineControlledUnit.NextWormholePathPlanet == null)
                {
                    List<AIPlanet> pathToFirstUsefulPlanet = null;
                    while (true)
                    {
                        pathToFirstUsefulPlanet = AIRouting.FindShortestPathToPlanetWithAtLeastOneOfThisObjectType(SubroutineControlledUnit.CurrentPlanet, idealReplenishDroneFacilityType, true, true, 100);
                        if (pathToFirstUsefulPlanet != null && pathToFirstUsefulPlanet.Count > 0)
                        {
                            AITactics.SetWormholePath(SubroutineControlledUnit, AIRouting.ConvertPathToString(pathToFirstUsefulPlanet), true); //set and store
                            break;
                        }
                        else if (idealReplenishDroneFacilityTypeNumber >= 4)
                        {
                            return true; //we don't know how to build drones or are otherwise able to, so abort this mission
                        }
                        else
                        {
                            idealReplenishDroneFacilityTypeNumber++;
                            idealReplenishDroneFacilityType = GetPreferredFacilityType(subroutineTypeData.MaturityLevel, idealReplenishDroneFacilityTypeNumber, DroneSpawners);
                        }
                    }
                }
                break;
            case AISubroutineMissionType.RefitModules:
                // Equipment refits follow the same pattern as drones, using equipment module
                // factories, with bastion ships also counting as factories for lower tiers.
                int availableFactoryLevel = 1;
                ForegroundObjectType availableFactoryType = GetPreferredFacilityType(subroutineTypeData.MaturityLevel, availableFactoryLevel, EquipmentModuleFactories);
                bool alliedFactoryPresent = false;
                // A crowded planet with 100 or more enemy units, or having been angered in the
                // last 30 seconds, makes the unit treat the factory as absent. The routing branch
                // below then runs.
                if (Rollup.EnemyUnits.Count >= 100)
                {
                    alliedFactoryPresent = false;
                }
                else if (AILoop.Instance.GameSecond - SubroutineControlledUnit.LastAngeredGameSecond < 30)
                {
                    alliedFactoryPresent = false;
                }
                else
                {
                    alliedFactoryPresent = Rollup != null && Rollup.AlliedShipTypeCounts[(int)availableFactoryType] > 0;
                    if (!alliedFactoryPresent)
                    {
                        if (availableFactoryType == ForegroundObjectType.SubroutineMkIEquipmentModuleFactory
                            || availableFactoryType == ForegroundObjectType.SubroutineMkIIEquipmentModuleFactory
                            || availableFactoryType == ForegroundObjectType.SubroutineMkIIIEquipmentModuleFactory)
                        {
                            alliedFactoryPresent = Rollup != null && Rollup.AlliedShipTypeCounts[(int)ForegroundObjectType.HybridSyntheticBastionBlue] > 0;
                        }
                    }
                    if (!alliedFactoryPresent)
                    {
                        if (availableFactoryType == ForegroundObjectType.SubroutineMkIEquipmentModuleFactory
                            || availableFactoryType == ForegroundObjectType.SubroutineMkIIEquipmentModuleFactory)
                        {
                            alliedFactoryPresent = Rollup != null && Rollup.AlliedShipTypeCounts[(int)ForegroundObjectType.HybridSyntheticBastionBlueAndRed] > 0;
                        }
                    }
                    if (!alliedFactoryPresent)
                    {
                        if (availableFactoryType == ForegroundObjectType.SubroutineMkIEquipmentModuleFactory)
                        {
                            alliedFactoryPresent = Rollup != null && Rollup.AlliedShipTypeCounts[(int)ForegroundObjectType.HybridSyntheticBastionAllColors] > 0;
                        }
                    }
                }
                if (alliedFactoryPresent)
                {
                    // Slots whose current module already meets the hybrid's maturity level are
                    // skipped, while empty slots and slots with unknown types are considered for a
                    // new module.
                    for (int i = 0; i < SubroutineControlledUnit.UnitData.Immutable.ShipAttachmentPoints.Length; i++)
                    {
                        ForegroundObjectType oldModuleType = SubroutineControlledUnit.ModuleTypes[i];
                        ForegroundUnitType oldModule;
                        if (DatabaseContent.UnitTypes[(int)oldModuleType] != null)
                        {
                            oldModule = DatabaseContent.UnitTypes[(int)oldModuleType];
                            if (oldModule.Immutable.ModuleTechLevel >= subroutineTypeData.MaturityLevel)
                            {
                                continue; //skip to the next one, as this one is already taken care of
                            }
                        }
                        else
                        {
                            oldModule = null;
                        }

                        ShipAttachmentPoint sap = SubroutineControlledUnit.UnitData.Immutable.ShipAttachmentPoints[i];
                        ForegroundObjectType newModuleType = subroutineTypeData.GetModuleToBuild(sap.AllowedObjectTypes, EnabledPlots, subroutineTypeData.MaturityLevel, 0); //we want to refit existing modules to be the same tech level as the subroutine itself
                        // A command is sent only when a different type is available, and each slot
                        // may get its own command in one call. The mission itself ends later
                        // through CheckForMissionCompletion, not here.
                        if (newModuleType != ForegroundObjectType.None && newModuleType != oldModuleType)
                        {
                            GameCommand command = GameCommand.Create(
                                GameCommandType.AIReplaceModule, 
                                true); //this must be sim-synch-ed, because we're doing work on units we don't own - furthermore, it has to be turn-based anyway, because these are complicated moves that require knowledge about sim events going on this sim
                            command.Fill(-1, SubroutineControlledUnit.FGObjectNumber, i, (int)oldModuleType, (int)newModuleType);
                            AILoop.Instance.RequestCommand(command);
                        }
                    }
                }
                else if (SubroutineControlledUnit.NextWormholePathPlanet == null)
                {
                    List<AIPlanet> pathToFirstUsefulPlanet = null;
                    while (true)
                    {
                        pathToFirstUsefulPlanet = AIRouting.FindShortestPathToPlanetWithAtLeastOneOfThisObjectType(SubroutineControlledUnit.CurrentPlanet, availableFactoryType, true, true, 100);
                        if (pathToFirstUsefulPlanet != null && pathToFirstUsefulPlanet.Count > 0)
                        {
                            AITactics.SetWormholePath(SubroutineControlledUnit, AIRouting.ConvertPathToString(pathToFirstUsefulPlanet), true); //set and store
                            break;
                        }
                        else if (availableFactoryLevel >= 4)
                        {
                            return true; //we don't know how to build modules or are otherwise able to, so abort this mission
                        }
                        else
                        {
                            availableFactoryLevel++;
                            availableFactoryType = GetPreferredFacilityType(subroutineTypeData.MaturityLevel, availableFactoryLevel, EquipmentModuleFactories);
                        }
                    }
                }
                break;
            case AISubroutineMissionType.AttackPlanet:
                // The table entry is null when no unit targeted this planet in the latest rebuild;
                // the group steps below then do nothing.
                AIPlanet targetPlanetForAttack = AILoop.Instance.TryGetAIPlanet(Mission.MissionLocationPlanetNumber);
                HybridOngoingMissionDataTableEntry ongoingMissionData = null;
                if (OngoingHybridMissionData.GetHasDataFor(Mission.MissionLocationPlanetNumber))
                {
                    ongoingMissionData = OngoingHybridMissionData.GetDataFor(Mission.MissionLocationPlanetNumber);
                }
                if (targetPlanetForAttack == null) return true; //abort, as we don't know what's there
                // On the target planet, the target is chosen in order: an enemy home command
                // station; else an advanced factory or starship constructor, unless the AI type
                // opts out; else any enemy command station. Within each step the last match in the
                // list wins, because the loops do not break.
                if (SubroutineControlledUnit.CurrentPlanet == targetPlanetForAttack)
                {
                    #region Attack a target

                    #region Pick a target from this planet

                    AIUnit targetUnit = null;

                    #region Try to find a command station
                    foreach (AIUnit otherEnemy in Rollup.AllCommandStations)
                    {
                        if (otherEnemy.Type == ForegroundObjectType.OrbitalCommandStationHome
                            && !AIPlayer.AreSameTeam(SubroutineControlledUnit.PlayerNumber, otherEnemy.PlayerNumber))
                        {
                            targetUnit = otherEnemy;
                        }
                    }
                    #endregion Try to find a command station

                    #region Try to find a non-game winning irreplaceable
                    if (targetUnit == null && !SubroutineControlledUnit.UnitData.Player.AITypeData.DoesNotTargetNonGameWinningIrreplaceables)
                    {
                        foreach (AIUnit irreplaceable in Rollup.EnemyToAIIrreplaceables)
                        {
                            if (irreplaceable.Type == ForegroundObjectType.AdvancedFactory ||
                                irreplaceable.Type == ForegroundObjectType.AdvancedStarshipConstructor)
                            {
                                targetUnit = irreplaceable;
                            }
                        }
                    }
                    #endregion Try to find a non-game winning irreplaceable

                    #region Try to find a command station under construction
                    if (targetUnit == null)
                    {
                        foreach (AIUnit otherEnemy in Rollup.AllCommandStations)
                        {
                            if (otherEnemy.UnitData.Immutable.ShipType == ShipType.Command_Station
                                && !AIPlayer.AreSameTeam(SubroutineControlledUnit.PlayerNumber, otherEnemy.PlayerNumber))
                            {
                                targetUnit = otherEnemy;
                            }
                        }
                    }
                    #endregion Try to find a command station under construction

                    #endregion Pick a target from this planet

                    // Only the first unit on the target to reach this point in an iteration gives
                    // the order, and it orders every unit with this target on the planet to attack
                    // the same unit. The flag is set only when AITactics.Attack reports success,
                    // so a failed order is retried by the next unit.
                    if (targetUnit != null && ongoingMissionData != null)
                    {
                        if (!ongoingMissionData.AlreadyGaveTargetingOrderThisIteration && AITactics.Attack(ongoingMissionData.UnitsWithAttackMissionOnTargetPlanet, targetUnit.FGObjectNumber, 0, 0, true, true, true))
                        {
                            ongoingMissionData.AlreadyGaveTargetingOrderThisIteration = true;
                        }
                    }
                    #endregion Attack a target
                }
                else if (SubroutineControlledUnit.NextWormholePathPlanet == null)
                {
                    // Off the target and not already travelling, the unit either routes toward the
                    // target or coordinates the jump through a direct wormhole.
                    if (SubroutineControlledUnit.CurrentPlanet != null)
                    {
                        #region Traverse to the new system

                        #region Find the wormhole for our target system
                        AIPlanet.AIPlanetWormhole wormhole = null;
                        foreach (AIPlanet.AIPlanetWormhole checkingWormhole in SubroutineControlledUnit.CurrentPlanet.Wormholes)
                        {
                            if (checkingWormhole != null && checkingWormhole.LinkedPlanet == targetPlanetForAttack)
                            {
                                wormhole = checkingWormhole;
                                break;
                            }
                        }
                        #endregion
                        #region If we don't have a direct path there
                        if (wormhole == null)
                        {
                            // The final planet is dropped so the unit stops one jump short, on a
                            // planet adjacent to the target. A later call there finds the direct
                            // wormhole and joins the group logic. Example: the path A, B, T
                            // becomes A, B.
                            List<AIPlanet> pathToTraverse = AIRouting.FindShortestPathBetweenPlanets(SubroutineControlledUnit.CurrentPlanet, targetPlanetForAttack, false, true, true);
                            if (pathToTraverse.Count <= 0)
                            {
                                //ok, whatever, we must have just been confused for a second
                                return true;
                            }
                            pathToTraverse.RemoveAt(pathToTraverse.Count - 1); //remove the final item in the list, which will be the target planet itself (we can't traverse to it directly)
                            if (pathToTraverse.Count > 0)
                            {
                                AITactics.SetWormholePath(SubroutineControlledUnit, AIRouting.ConvertPathToString(pathToTraverse), true); //set and store
                            }
                        }
                        #endregion
                        #region Otherwise consider a wormhole traversal
                        else if (ongoingMissionData != null)
                        {
                            // When more than an eighth of all attackers are still on distant
                            // planets, units near the target wait by their command station.
                            // Example: 16 attackers give 16 >> 3 = 2, so 3 distant attackers keep
                            // the adjacent ones waiting.
                            if (ongoingMissionData.UnitsWithAttackMission.Count >> 3 < ongoingMissionData.UnitsWithAttackMissionOnDistantPlanet.Count)
                            {
                                //too many are still far away, prepare yourselves first
                                MoveTowardsCommandStationIfApplicable(SubroutineControlledUnit, Rollup, true);
                            }
                            else
                            {
                                //consider holding back until I have a bigger force
                                #region consider waiting for a stronger attack
                                bool areWeHoldingBack = false;
                                FInt ourStrikeforceMainHullsStrengthOnPlanetsAdjacentToTheTarget = Mat.Zero;
                                FInt ourStrikeforceModulesStrengthOnPlanetsAdjacentToTheTarget = Mat.Zero;
                                FInt ourStrikeforceDronesStrengthOnPlanetsAdjacentToTheTarget = Mat.Zero;
                                FInt alliedStrengthOnTheTargetPlanet = Mat.Zero;
                                FInt theirStrength = Mat.Zero;
                                // Drone strength counts only drones in this planet's rollup that
                                // are coordinated by, and guarding, a unit on an adjacent planet
                                // with this attack mission.
                                AIUnitRollup CurrentPlanet_Rollup = SubroutineControlledUnit.CurrentPlanet.TeamUnits[1]; //use our last-cycle rollup
                                for (int i = 0; i < CurrentPlanet_Rollup.AlliedUnits.Count; i++)
                                {
                                    AIUnit candidateDrone = CurrentPlanet_Rollup.AlliedUnits[i];
                                    if (!candidateDrone.BeingCoordinatedByGuardedObject) continue;
                                    if (candidateDrone.GuardingUnit == null) continue;
                                    bool guardingFound = false;
                                    for (int j = 0; j < ongoingMissionData.UnitsWithAttackMissionOnAdjacentPlanet.Count; j++)
                                    {
                                        if (ongoingMissionData.UnitsWithAttackMissionOnAdjacentPlanet[j].FGObjectNumber == candidateDrone.GuardingUnitNumber)
                                        {
                                            guardingFound = true;
                                            break;
                                        }
                                    }
                                    if (!guardingFound) continue;
                                    ourStrikeforceDronesStrengthOnPlanetsAdjacentToTheTarget += candidateDrone.GetCurrentStrength(false);
                                }
                                // Adds the hull strength of every adjacent attacker plus the
                                // Strength of each module fitted on it.
                                for (int i = 0; i < ongoingMissionData.UnitsWithAttackMissionOnAdjacentPlanet.Count; i++)
                                {
                                    AIUnit candidateStrikeforce = ongoingMissionData.UnitsWithAttackMissionOnAdjacentPlanet[i];
                                    ourStrikeforceMainHullsStrengthOnPlanetsAdjacentToTheTarget += candidateStrikeforce.GetCurrentStrength(false);
                                    if (candidateStrikeforce.ModuleTypes != null && candidateStrikeforce.UnitData.Player != null)
                                    {
                                        for (int j = 0; j < candidateStrikeforce.ModuleTypes.Length; j++)
                                        {
                                            ForegroundObjectType moduleType = candidateStrikeforce.ModuleTypes[j]; 
                                            if (moduleType != ForegroundObjectType.None)
                                            {
                                                ForegroundUnitType module = candidateStrikeforce.UnitData.Player.UnitTypes[(int)moduleType];
                                                ourStrikeforceModulesStrengthOnPlanetsAdjacentToTheTarget += module.Strength;
                                            }
                                        }
                                    }
                                }
                                // Our side also adds the AI's local strength already on the
                                // target. The enemy's nearby mobile strength is divided by the
                                // attack eagerness multiplier.
                                alliedStrengthOnTheTargetPlanet = targetPlanetForAttack.GetAILocalStrength();
                                FInt theirMobileStrength = targetPlanetForAttack.GetHumanLocalAndNearbyMobileStrength();
                                theirMobileStrength /= AITactics.GetOverallAIEagernessToAttackMultiplier(null); //make it more conservative to cancel the attack, as this is already approximate
                                theirStrength = theirMobileStrength;
                                FInt totalStrike = (ourStrikeforceMainHullsStrengthOnPlanetsAdjacentToTheTarget + ourStrikeforceModulesStrengthOnPlanetsAdjacentToTheTarget + ourStrikeforceDronesStrengthOnPlanetsAdjacentToTheTarget + alliedStrengthOnTheTargetPlanet);
                                // The group holds back unless our total is at least twice the
                                // enemy figure. Example: an enemy strength of 600 with eagerness 2
                                // becomes 300, so the group needs 600 or more to proceed.
                                if (totalStrike < (theirStrength << 1))
                                {
                                    if (Game.Instance.GameSettings.EnableAdvancedLogging)
                                    {
                                        int percentOfTargetPlanetStrength = (int)((totalStrike * 100) / theirStrength);
                                        if (percentOfTargetPlanetStrength > DebugOnly_LastPercentOfTargetPlanetStrength)
                                        {
                                            DebugOnly_LastPercentOfTargetPlanetStrength = percentOfTargetPlanetStrength;
                                            Configuration.WriteToInfoFile("LogicLog_AIPlot_HybridHives_AIThread.txt",
                                                   true, true, Configuration.ToTimespanString(AILoop.Instance.GameSecond) +
                                                   "\tAttack Hybrids (count:" + ongoingMissionData.UnitsWithAttackMissionOnAdjacentPlanet.Count + ")  on (at least) " +
                                                   SubroutineControlledUnit.CurrentPlanet.Name + " holding back from attacking " + targetPlanetForAttack.Name +
                                                   " because 200 > our current percent of target planet strength (" + percentOfTargetPlanetStrength +") " +
                                                   " ourStrikeforceMainHullsStrengthOnPlanetsAdjacentToTheTarget:" + ourStrikeforceMainHullsStrengthOnPlanetsAdjacentToTheTarget.ReadableString +
                                                   " ourStrikeforceModulesStrengthOnPlanetsAdjacentToTheTarget:" + ourStrikeforceModulesStrengthOnPlanetsAdjacentToTheTarget.ReadableString +
                                                   " ourStrikeforceDronesStrengthOnPlanetsAdjacentToTheTarget:" + ourStrikeforceDronesStrengthOnPlanetsAdjacentToTheTarget.ReadableString +
                                                   " alliedStrengthOnTheTargetPlanet:" + alliedStrengthOnTheTargetPlanet.ReadableString +
                                                   " theirStrength:" + theirStrength.ReadableString);
                                        }
                                    }
                                    areWeHoldingBack = true;
                                }
                                #endregion

                                // When not holding back, the unit walks to within 5000 of the
                                // wormhole, unless it is already there or already heading to a
                                // point within 5000 of it.
                                if (!areWeHoldingBack)
                                {
                                    bool atWormhole = Mat.VeryBasicWrongRange(SubroutineControlledUnit.LocationCenter, wormhole.LocationCenter) <= 5000;
                                    if (!atWormhole)
                                    {
                                        // A non-empty destination within 5000 of the wormhole
                                        // counts as already heading there, so the move order is
                                        // not reissued on every cycle.
                                        bool headingToWormhole = !Mat.IsPointEmpty(SubroutineControlledUnit.DestinationPoint) && Mat.VeryBasicWrongRange(SubroutineControlledUnit.DestinationPoint, wormhole.LocationCenter) <= 5000;
                                        if (!headingToWormhole)
                                        {
                                            AITactics.Move(SubroutineControlledUnit, wormhole.LocationCenter, 0, 0);
                                        }
                                    }

                                    // The jump is ordered only after every adjacent attacker is at
                                    // its wormhole, and only once per iteration. The order sends
                                    // all units waiting at wormholes at the same moment, and the
                                    // unit giving it may be one of them.
                                    if (atWormhole && ongoingMissionData.UnitsWithAttackMissionNotAtWormholeOnAdjacentPlanet.Count <= 0)
                                    {
                                        if (!ongoingMissionData.AlreadyGaveWormholeTraversalOrderThisIteration)
                                        {
                                            if (Game.Instance.GameSettings.EnableAdvancedLogging)
                                            {
                                                Configuration.WriteToInfoFile("LogicLog_AIPlot_HybridHives_AIThread.txt",
                                                       true, true, Configuration.ToTimespanString(AILoop.Instance.GameSecond) +
                                                       "\tAttack Hybrids (count:" + ongoingMissionData.UnitsWithAttackMissionOnAdjacentPlanet.Count + ")  on (at least) " +
                                                       SubroutineControlledUnit.CurrentPlanet.Name + " charging " + targetPlanetForAttack.Name +
                                                       " ourStrikeforceMainHullsStrengthOnPlanetsAdjacentToTheTarget:" + ourStrikeforceMainHullsStrengthOnPlanetsAdjacentToTheTarget.ReadableString +
                                                       " ourStrikeforceModulesStrengthOnPlanetsAdjacentToTheTarget:" + ourStrikeforceModulesStrengthOnPlanetsAdjacentToTheTarget.ReadableString +
                                                       " ourStrikeforceDronesStrengthOnPlanetsAdjacentToTheTarget:" + ourStrikeforceDronesStrengthOnPlanetsAdjacentToTheTarget.ReadableString +
                                                       " alliedStrengthOnTheTargetPlanet:" + alliedStrengthOnTheTargetPlanet.ReadableString +
                                                       " theirStrength:" + theirStrength.ReadableString);
                                            }
                                            // The path string holds only the target planet number,
                                            // which is a single jump.
                                            if (AITactics.SetWormholePath(ongoingMissionData.UnitsWithAttackMissionAtWormholeOnAdjacentPlanet, Mission.MissionLocationPlanetNumber.ToString(), true))
                                            {
                                                ongoingMissionData.AlreadyGaveWormholeTraversalOrderThisIteration = true;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        #endregion
                        #endregion Traverse to the new system
                    }
                }
                break;
            case AISubroutineMissionType.DefendPlanet:
            case AISubroutineMissionType.RecoverArtifact:
            case AISubroutineMissionType.BuildDysonConverter:
            case AISubroutineMissionType.BuildDysonAnnihilator:
                // These mission types only need the unit to be present. On the planet it stays
                // near the command station; elsewhere it routes all the way to the planet.
                AIPlanet defendPlanet = AILoop.Instance.TryGetAIPlanet(Mission.MissionLocationPlanetNumber);
                if (defendPlanet == null) return true; //abort, as we don't know what's there
                if (SubroutineControlledUnit.CurrentPlanet == defendPlanet)
                {
                    #region Be located on the planet
                    MoveTowardsCommandStationIfApplicable(SubroutineControlledUnit, Rollup, true);
                    #endregion Be located on the planet
                }
                else if (SubroutineControlledUnit.NextWormholePathPlanet == null)
                {
                    #region Traverse to the new system
                    if (SubroutineControlledUnit.CurrentPlanet != null)
                    {
                        // Unlike the attack route, the full path is kept here, target included.
                        List<AIPlanet> pathToTraverse = AIRouting.FindShortestPathBetweenPlanets(SubroutineControlledUnit.CurrentPlanet, defendPlanet, false, true, false);
                        if (pathToTraverse.Count <= 0)
                        {
                            //ok, whatever, we must have just been confused for a second
                            return true;
                        }
                        else
                        {
                            AITactics.SetWormholePath(SubroutineControlledUnit, AIRouting.ConvertPathToString(pathToTraverse), true); //set and store
                        }
                    }
                    #endregion Traverse to the new system
                }
                break;
            case AISubroutineMissionType.BuildSubroutineFacility:
            case AISubroutineMissionType.BuildDefensiveStructure:
            case AISubroutineMissionType.BuildDysonAntagonizer:
                // An empty construction bay means the unit must first collect a construction
                // module. Once the bay is filled, it travels to the mission planet, where the main
                // thread charges the module until it deploys.
                if (SubroutineControlledUnit.ModuleTypes[SubroutineControlledUnit.UnitData.Immutable.ShipAttachmentPointIndexOfConstructionModuleBay] == ForegroundObjectType.None)
                {
                    int idealBuildModuleFacilityTypeNumber = 1;
                    ForegroundObjectType idealBuildModuleFacilityType = GetPreferredFacilityType(subroutineTypeData.MaturityLevel, idealBuildModuleFacilityTypeNumber, ConstructionModuleFactories);
                    bool alliedConstructionFactoryPresent = false;
                    // Only the 100-enemy rule applies here; the anger timer used for equipment
                    // refits is not checked.
                    if (Rollup.EnemyUnits.Count >= 100)
                    {
                        alliedConstructionFactoryPresent = false;
                    }
                    else
                    {
                        alliedConstructionFactoryPresent = Rollup != null && Rollup.AlliedShipTypeCounts[(int)idealBuildModuleFacilityType] > 0;
                        if (!alliedConstructionFactoryPresent)
                        {
                            if (idealBuildModuleFacilityType == ForegroundObjectType.SubroutineMkIConstructionModuleFactory
                                || idealBuildModuleFacilityType == ForegroundObjectType.SubroutineMkIIConstructionModuleFactory
                                || idealBuildModuleFacilityType == ForegroundObjectType.SubroutineMkIIIConstructionModuleFactory)
                            {
                                alliedConstructionFactoryPresent = Rollup != null && Rollup.AlliedShipTypeCounts[(int)ForegroundObjectType.HybridSyntheticAssemblerYellow] > 0;
                            }
                        }
                        if (!alliedConstructionFactoryPresent)
                        {
                            if (idealBuildModuleFacilityType == ForegroundObjectType.SubroutineMkIConstructionModuleFactory
                                || idealBuildModuleFacilityType == ForegroundObjectType.SubroutineMkIIConstructionModuleFactory)
                            {
                                alliedConstructionFactoryPresent = Rollup != null && Rollup.AlliedShipTypeCounts[(int)ForegroundObjectType.HybridSyntheticAssemblerYellowAndBlue] > 0;
                            }
                        }
                        if (!alliedConstructionFactoryPresent)
                        {
                            if (idealBuildModuleFacilityType == ForegroundObjectType.SubroutineMkIConstructionModuleFactory)
                            {
                                alliedConstructionFactoryPresent = Rollup != null && Rollup.AlliedShipTypeCounts[(int)ForegroundObjectType.HybridSyntheticAssemblerAllColors] > 0;
                            }
                        }
                    }
                    if (alliedConstructionFactoryPresent)
                    {
                        // Every slot below the maturity level is refitted, not only the
                        // construction bay, and GetModuleToBuild receives the maturity level in
                        // its last argument here.
                        for (int i = 0; i < SubroutineControlledUnit.UnitData.Immutable.ShipAttachmentPoints.Length; i++)
                        {
                            ForegroundObjectType oldModuleType = SubroutineControlledUnit.ModuleTypes[i];
                            ForegroundUnitType oldModule;
                            if (DatabaseContent.UnitTypes[(int)oldModuleType] != null)
                            {
                                oldModule = DatabaseContent.UnitTypes[(int)oldModuleType];
                                if (oldModule.Immutable.ModuleTechLevel >= subroutineTypeData.MaturityLevel)
                                {
                                    continue; //skip to the next one, as this one is already taken care of
                                }
                            }
                            else
                            {
                                oldModule = null;
                            }
                            ShipAttachmentPoint sap = SubroutineControlledUnit.UnitData.Immutable.ShipAttachmentPoints[i];
                            ForegroundObjectType newModuleType = subroutineTypeData.GetModuleToBuild(sap.AllowedObjectTypes, EnabledPlots, 0, subroutineTypeData.MaturityLevel);
                            if (newModuleType != ForegroundObjectType.None && newModuleType != oldModuleType)
                            {
                                GameCommand command = GameCommand.Create(
                                    GameCommandType.AIReplaceModule, 
                                    true); //this must be sim-synch-ed, because we're doing work on units we don't own - furthermore, it has to be turn-based anyway, because these are complicated moves that require knowledge about sim events going on this sim
                                command.Fill(-1, SubroutineControlledUnit.FGObjectNumber, i, (int)oldModuleType, (int)newModuleType);
                                AILoop.Instance.RequestCommand(command);
                            }
                        }
                    }
                    else if (SubroutineControlledUnit.NextWormholePathPlanet == null)
                    {
                        AIPlanet lastPath;
                        List<AIPlanet> pathToFirstUsefulPlanet = null;
                        while (true)
                        {
                            // Each retry starts from the current planet with the next tier, and
                            // preferences 1 to 4 are tried before the mission is abandoned.
                            lastPath = SubroutineControlledUnit.CurrentPlanet;
                            pathToFirstUsefulPlanet = AIRouting.FindShortestPathToPlanetWithAtLeastOneOfThisObjectType(lastPath, idealBuildModuleFacilityType, true, true, 100);
                            if (pathToFirstUsefulPlanet != null && pathToFirstUsefulPlanet.Count > 0)
                            {
                                AITactics.SetWormholePath(SubroutineControlledUnit, AIRouting.ConvertPathToString(pathToFirstUsefulPlanet), true); //set and store
                                break;
                            }
                            else if (idealBuildModuleFacilityTypeNumber >= 4)
                            {
                                return true; //we don't know how to build construction modules or are otherwise able to, so abort this mission
                            }
                            else
                            {
                                idealBuildModuleFacilityTypeNumber++;
                                idealBuildModuleFacilityType = GetPreferredFacilityType(subroutineTypeData.MaturityLevel, idealBuildModuleFacilityTypeNumber, ConstructionModuleFactories);
                            }
                        }
                    }
                }
                else
                {
                    AIPlanet targetPlanetForConstruction = AILoop.Instance.TryGetAIPlanet(Mission.MissionLocationPlanetNumber);
                    if (targetPlanetForConstruction == null) return true; //abort, as we don't know what's there


                    if (SubroutineControlledUnit.CurrentPlanet == targetPlanetForConstruction)
                    {
                        #region Be located on the planet
                        MoveTowardsCommandStationIfApplicable(SubroutineControlledUnit, Rollup, true);
                        #endregion Be located on the planet
                    }
                    else if (SubroutineControlledUnit.NextWormholePathPlanet == null)
                    {
                        #region Traverse to the new system
                        if (SubroutineControlledUnit.CurrentPlanet != null)
                        {
                            List<AIPlanet> pathToTraverse = AIRouting.FindShortestPathBetweenPlanets(SubroutineControlledUnit.CurrentPlanet, targetPlanetForConstruction, false, true, false);
                            if (pathToTraverse.Count <= 0)
                            {
                                //ok, whatever, we must have just been confused for a second
                                return true;
                            }
                            else
                            {
                                AITactics.SetWormholePath(SubroutineControlledUnit, AIRouting.ConvertPathToString(pathToTraverse), true); //set and store
                            }
                        }
                        #endregion Traverse to the new system
                    }
                }
                break;
            case AISubroutineMissionType.ColonizePlanet:
                // Colonizing needs the colonizer module in the resource charge bay. The module is
                // fitted where a FacilityConstructionModuleIV is present, unless 100 or more enemy
                // units are in the rollup.
                if (SubroutineControlledUnit.ModuleTypes[(int)ShipAttachmentPointID.ResourceChargeBay] != ForegroundObjectType.ColonizerModule)
                {
                    ForegroundObjectType factoryType = ForegroundObjectType.FacilityConstructionModuleIV;
                    bool alliedColonizerFactoryPresent = false;
                    if (Rollup.EnemyUnits.Count >= 100)
                    {
                        alliedColonizerFactoryPresent = false;
                    }
                    else
                    {
                        // Only the factory type itself counts as available; no other ship type is
                        // accepted, unlike the tiered searches above.
                        alliedColonizerFactoryPresent = Rollup != null && Rollup.AlliedShipTypeCounts[(int)factoryType] > 0;
                    }
                    if (alliedColonizerFactoryPresent)
                    {
                        GameCommand command = GameCommand.Create(
                            GameCommandType.AIReplaceModule, 
                            true); //this must be sim-synch-ed, because we're doing work on units we don't own - furthermore, it has to be turn-based anyway, because these are complicated moves that require knowledge about sim events going on this sim
                        command.Fill(-1, SubroutineControlledUnit.FGObjectNumber, (int)ShipAttachmentPointID.ResourceChargeBay, (int)SubroutineControlledUnit.ModuleTypes[(int)ShipAttachmentPointID.ResourceChargeBay], (int)ForegroundObjectType.ColonizerModule);
                        AILoop.Instance.RequestCommand(command);
                    }
                    else if (SubroutineControlledUnit.NextWormholePathPlanet == null)
                    {
                        AIPlanet lastPath;
                        List<AIPlanet> pathToFirstUsefulPlanet = null;
                        // There is no tier fallback here, so one failed path search abandons the
                        // mission, and the while loop runs at most once.
                        while (true)
                        {
                            lastPath = SubroutineControlledUnit.CurrentPlanet;
                            pathToFirstUsefulPlanet = AIRouting.FindShortestPathToPlanetWithAtLeastOneOfThisObjectType(lastPath, factoryType, true, true, 100);
                            if (pathToFirstUsefulPlanet != null && pathToFirstUsefulPlanet.Count > 0)
                            {
                                AITactics.SetWormholePath(SubroutineControlledUnit, AIRouting.ConvertPathToString(pathToFirstUsefulPlanet), true); //set and store
                                break;
                            }
                            else
                            {
                                //ok, so we don't know how to make the replacement module; let's just give up
                                return true;
                            }
                        }
                    }
                }
                else
                {
                    // With the colonizer fitted, the unit goes to the target planet and waits near
                    // the command station there.
                    AIPlanet targetPlanetForColony = AILoop.Instance.TryGetAIPlanet(Mission.MissionLocationPlanetNumber);
                    if (targetPlanetForColony == null) return true; //abort, as we don't know what's there

                    if (SubroutineControlledUnit.CurrentPlanet == targetPlanetForColony)
                    {
                        #region Be located on the planet
                        MoveTowardsCommandStationIfApplicable(SubroutineControlledUnit, Rollup, true);
                        #endregion Be located on the planet
                    }
                    else if (SubroutineControlledUnit.NextWormholePathPlanet == null)
                    {
                        #region Traverse to the new system
                        if (SubroutineControlledUnit.CurrentPlanet != null)
                        {
                            List<AIPlanet> pathToTraverse = AIRouting.FindShortestPathBetweenPlanets(SubroutineControlledUnit.CurrentPlanet, targetPlanetForColony, false, true, false);
                            if (pathToTraverse.Count <= 0)
                            {
                                //ok, whatever, we must have just been confused for a second
                                return true;
                            }
                            else
                            {
                                AITactics.SetWormholePath(SubroutineControlledUnit, AIRouting.ConvertPathToString(pathToTraverse), true); //set and store
                            }
                        }
                        #endregion Traverse to the new system
                    }
                }
                break;
        }
        return false; //don't pop this mission; this will prevent others from firing
    }

    #region AssignMission, and its data tables
    
    /// <summary>
    /// Gives a unit with no missions at most one new mission. A refit comes first, then drone
    /// replenishment below half strength, and otherwise a weighted random pick among mission types
    /// and planets. If no planet has any weight, nothing is added and planning is retried on the
    /// next cycle.
    /// </summary>
    private static void PlanNewMission(AIUnit SubroutineControlledUnit, AIUnitRollup Rollup)
    {
        AISubroutineTypeData subroutineTypeData = AISubroutineTypeData.Dictionary[(int)SubroutineControlledUnit.SubroutineType];
        List<Pair<AIPlot, int>> EnabledPlots = AILoop.Instance.players[SubroutineControlledUnit.PlayerNumber].EnabledPlots; //We don't locally lock here, since this is already done in DecideWhatToControlledUnitDo
        // Half of the maximum, rounded down: a maximum of 7 gives 3.
        int minimumDroneCountToMoveOn = subroutineTypeData.MaximumCoordinatedDrones >> 1;
        int unupgradedModuleSlots = GetNumberOfModuleSlotsInNeedOfRefit(SubroutineControlledUnit, subroutineTypeData, EnabledPlots);
        if (unupgradedModuleSlots > 0)
        {
            if (Game.Instance.GameSettings.EnableAdvancedLogging)
            {
                Configuration.WriteToInfoFile("LogicLog_AIPlot_HybridHives_AIThread.txt",
                       true, true, Configuration.ToTimespanString(AILoop.Instance.GameSecond) +
                       "\tHybrid " + SubroutineControlledUnit.SubroutineType.ToString() + " (" +
                       SubroutineControlledUnit.FGObjectNumber +
                       ")  taking refit modules mission");
            }
            SubroutineControlledUnit.AppendMission(new AISubroutineMissionDescription(AISubroutineMissionType.RefitModules, -1, ForegroundObjectType.None));
        }
        else if (SubroutineControlledUnit.NumberOfCoordinatedShips < minimumDroneCountToMoveOn)
        {

            if (Game.Instance.GameSettings.EnableAdvancedLogging)
            {
                Configuration.WriteToInfoFile("LogicLog_AIPlot_HybridHives_AIThread.txt",
                       true, true, Configuration.ToTimespanString(AILoop.Instance.GameSecond) +
                       "\tHybrid " + SubroutineControlledUnit.SubroutineType.ToString() + " (" +
                       SubroutineControlledUnit.FGObjectNumber +
                       ")  taking replenish drones mission");
            }
            SubroutineControlledUnit.AppendMission(new AISubroutineMissionDescription(AISubroutineMissionType.ReplenishDrones, -1, ForegroundObjectType.None));
        }
        else
        {
            AISubroutineMissionType missionType;
            #region Reset for mission allotment
            // The shared lookups are reset for every type, so nothing from a previous unit's
            // planning carries over.
            for (int i = 0; i < PlanMission_MainMissionsToCheckFor.Length; i++)
            {
                missionType = PlanMission_MainMissionsToCheckFor[i];
                if (!PlanMission_EligibilityByMissionType.GetHasKey(missionType))
                {
                    PlanMission_EligibilityByMissionType.AddPair(missionType, false);
                }
                // Eligibility depends on the hybrid type, the owner's enabled plots and the team.
                PlanMission_EligibilityByMissionType.SetItemForKey(missionType, subroutineTypeData.GetCanTakeMissionsOfType(missionType, EnabledPlots, Rollup.BasicTeamNumber));

                if (!PlanMission_PotentialPlanetsByMissionType.GetHasKey(missionType))
                {
                    PlanMission_PotentialPlanetsByMissionType.AddPair(missionType, ZenmevelSparseLookup<AIPlanet, int>.Create());
                }
                PlanMission_PotentialPlanetsByMissionType.GetItemForKey(missionType).Clear();

                if (!PlanMission_TotalPriorityByMissionType.GetHasKey(missionType))
                {
                    PlanMission_TotalPriorityByMissionType.AddPair(missionType, 0);
                }
                PlanMission_TotalPriorityByMissionType.SetItemForKey(missionType, 0);
            }
            #endregion Reset for mission allotment

            #region Special logic: Is there an opponent team with IV-capacity Synthetic Factories whose cost can be replaced?
            bool doesOpponentTeamHaveReplaceableMkIVCapacity = false;
            foreach (AIPlayer player in AILoop.Instance.players)
            {
                if (Rollup.BasicTeamNumber == AIPlayer.PlayerToTeam(player.Number)) continue; //skip the one from our own team
                
            }
            #endregion Special logic: Is there an opponent team with IV-capacity Synthetic Factories whose cost can be replaced?

            #region Set up eligible planets for missions
            AISubroutineMissionTypeData tempMissionData;
            // Obstacle and offroad planets never become targets. Each remaining planet is tested
            // against each eligible mission type and enters the set with a weight of 0.
            for (int i = 0; i < AILoop.Instance.globalPlanetsList.Count; i++)
            {
                AIPlanet candidatePlanet = AILoop.Instance.globalPlanetsList[i];
                if (candidatePlanet.IsObstacle || candidatePlanet.IsOffroad) continue;
                for (int j = 0; j < PlanMission_MainMissionsToCheckFor.Length; j++)
                {
                    missionType = PlanMission_MainMissionsToCheckFor[j];
                    if (!PlanMission_EligibilityByMissionType.GetItemForKey(missionType)) continue;
                    tempMissionData = AISubroutineMissionTypeData.Lookup[(int)missionType];
                    if (tempMissionData.GetIsPlanetValidTarget(candidatePlanet, Rollup.BasicTeamNumber))
                    {
                        PlanMission_PotentialPlanetsByMissionType.GetItemForKey(missionType).AddPair(candidatePlanet, 0);
                    }
                }
            }
            #endregion Set up eligible planets for missions

            #region Figure out priority ranks for each matching planet
            int totalPriority = 0;
            ZenmevelSparseLookup<AIPlanet, int> set;
            ZenmevelSparseLookupPair<AIPlanet, int> pair;
            #region Bandwagoning vars
            HybridOngoingMissionDataTableEntry missionInfoA;
            int highestAttackingHybridCountOnASinglePlanetSoFar = -1;
            AIPlanet bandwagonTargetPlanet = null;
            int countOfHybridsAttackingASingleSpecificPlanetAtATime = 0;
            #endregion Bandwagoning vars
            // Weights are written into the same pairs that the roll reads later, and they are
            // summed both per type and overall.
            for (int i = 0; i < PlanMission_MainMissionsToCheckFor.Length; i++)
            {
                missionType = PlanMission_MainMissionsToCheckFor[i];
                if (!PlanMission_EligibilityByMissionType.GetItemForKey(missionType)) continue;
                tempMissionData = AISubroutineMissionTypeData.Lookup[(int)missionType];
                set = PlanMission_PotentialPlanetsByMissionType.GetItemForKey(missionType);
                for (int j = 0; j < set.GetPairCount(); j++)
                {
                    pair = set.GetPairByIndex(j);
                    // GetPriorityValueForPlanet also receives the opponent MkIV flag from above.
                    pair.Value = tempMissionData.GetPriorityValueForPlanet(pair.Key, doesOpponentTeamHaveReplaceableMkIVCapacity);
                    PlanMission_TotalPriorityByMissionType.SetItemForKey(missionType, PlanMission_TotalPriorityByMissionType.GetItemForKey(missionType) + pair.Value);
                    totalPriority += pair.Value;
                    // While attack targets are weighed, the planet with the most units already
                    // assigned to attack it is tracked, and the strict comparison keeps the first
                    // such planet on ties.
                    if (missionType == AISubroutineMissionType.AttackPlanet && OngoingHybridMissionData.GetHasDataFor(pair.Key.PlanetNumber))
                    {
                        missionInfoA = OngoingHybridMissionData.GetDataFor(pair.Key.PlanetNumber);
                        if (missionInfoA != null && countOfHybridsAttackingASingleSpecificPlanetAtATime < missionInfoA.UnitsWithAttackMission.Count)
                        {
                            countOfHybridsAttackingASingleSpecificPlanetAtATime = missionInfoA.UnitsWithAttackMission.Count;
                            highestAttackingHybridCountOnASinglePlanetSoFar = pair.Key.PlanetNumber;
                            bandwagonTargetPlanet = pair.Key;
                        }
                    }
                }
                // After the attack planets are weighed, a 50% chance sends the unit to that
                // most-attacked planet and skips the roll.
                if (missionType == AISubroutineMissionType.AttackPlanet && highestAttackingHybridCountOnASinglePlanetSoFar != -1
                    && AILoop.Instance.AIRandom.Next(0, 100) < 50) //50% chance for Planet bandwagoning behavior
                {
                    if (Game.Instance.GameSettings.EnableAdvancedLogging)
                    {
                        Configuration.WriteToInfoFile("LogicLog_AIPlot_HybridHives_AIThread.txt",
                               true, true, Configuration.ToTimespanString(AILoop.Instance.GameSecond) +
                               "\tHybrid " + SubroutineControlledUnit.SubroutineType.ToString() + " (" +
                               SubroutineControlledUnit.FGObjectNumber +
                               ")  bandwagoning onto attack mission against " + bandwagonTargetPlanet.Name);
                    }
                    // The tracked planet number with the most attackers becomes the mission
                    // location.
                    SubroutineControlledUnit.AppendMission(new AISubroutineMissionDescription(AISubroutineMissionType.AttackPlanet, highestAttackingHybridCountOnASinglePlanetSoFar, ForegroundObjectType.None));
                    return; //we're done here; don't do any additional logic
                }
            }
            #endregion Figure out priority ranks for each matching planet
            // If all the weights sum to zero or less, the mission list stays empty.
            if (totalPriority <= 0) return; //abort, as there's nothing for us to do

            #region Roll the dice to pick a mission within a threshold
            // For the weighted roll, a number in [0, total) is reduced by each planet's weight, in
            // the fixed order, until it reaches zero or below. Example: with weights 5, 3 and 2
            // and a roll of 6, the value is 1 after the first planet and -2 after the second, so
            // the second planet is chosen.
            int randomNumber = AILoop.Instance.AIRandom.Next(0, totalPriority);
            for (int i = 0; i < PlanMission_MainMissionsToCheckFor.Length; i++)
            {
                missionType = PlanMission_MainMissionsToCheckFor[i];
                if (!PlanMission_EligibilityByMissionType.GetItemForKey(missionType)) continue;
                set = PlanMission_PotentialPlanetsByMissionType.GetItemForKey(missionType);
                for (int j = 0; j < set.GetPairCount(); j++)
                {
                    pair = set.GetPairByIndex(j);
                    randomNumber -= pair.Value;
                    if (randomNumber <= 0)
                    {
                        if (Game.Instance.GameSettings.EnableAdvancedLogging)
                        {
                            Configuration.WriteToInfoFile("LogicLog_AIPlot_HybridHives_AIThread.txt",
                                   true, true, Configuration.ToTimespanString(AILoop.Instance.GameSecond) +
                                   "\tHybrid " + SubroutineControlledUnit.SubroutineType.ToString() + " (" +
                                   SubroutineControlledUnit.FGObjectNumber +
                                   ")  taking mission: " + missionType.ToString() +
                                   " with related planet: " + pair.Key.Name);
                        }
                        // Only the chosen pair becomes a mission, and the return stops the roll
                        // from assigning a second one.
                        SubroutineControlledUnit.AppendMission(new AISubroutineMissionDescription(missionType, pair.Key.PlanetNumber, ForegroundObjectType.None));
                        return; //we're done here; don't do any additional logic
                    }
                }
            }
            #endregion Roll the dice to pick a mission within a threshold
        }
    }
    #endregion AssignMission

    #region Mission execution helper functions
    /// <summary>
    /// Counts module slots where some buildable allowed type has a higher tech level than the
    /// fitted module. An empty slot or unknown type counts whenever any such type exists, and each
    /// slot counts at most once.
    /// </summary>
    private static int GetNumberOfModuleSlotsInNeedOfRefit(AIUnit SubroutineControlledUnit, AISubroutineTypeData subroutineTypeData, List<Pair<AIPlot, int>> EnabledPlots)
    {
        int unupgradedModuleSlots = 0;
        for (int i = 0; i < SubroutineControlledUnit.ModuleTypes.Length; i++)
        {
            ForegroundObjectType oldModuleType = SubroutineControlledUnit.ModuleTypes[i];
            ForegroundUnitType oldModule;
            if (DatabaseContent.UnitTypes[(int)oldModuleType] != null)
            {
                oldModule = DatabaseContent.UnitTypes[(int)oldModuleType];
            }
            else
            {
                oldModule = null;
            }

            ShipAttachmentPoint sap = SubroutineControlledUnit.UnitData.Immutable.ShipAttachmentPoints[i];
            foreach (ForegroundObjectType ost in sap.AllowedObjectTypes)
            {
                // Types the hybrid cannot build, or that have no unit data, are ignored.
                if(subroutineTypeData.GetCanBuildModuleOfType(ost, EnabledPlots) && DatabaseContent.UnitTypes[(int)ost] != null)
                {
                    ForegroundUnitType ft = DatabaseContent.UnitTypes[(int)ost];
                    // Types that need a construction module factory are left to build missions and
                    // never make a slot count as needing a refit.
                    if (ft.Immutable.RequiresConstructionModuleFactory) continue;
                    if (oldModule == null || oldModule.Immutable.ModuleTechLevel < ft.Immutable.ModuleTechLevel)
                    {
                        unupgradedModuleSlots++;
                        break;
                    }
                }
            }
        }
        return unupgradedModuleSlots;
    }

    /// <summary>
    /// Keeps an idle unit near its team's command station. It has no effect when the unit is
    /// attacking and the cancel flag is set, already has a destination, has no allied command
    /// station in the rollup, or is within 4000 of that station. Only the first allied command
    /// station is used.
    /// </summary>
    private static void MoveTowardsCommandStationIfApplicable(AIUnit SubroutineControlledUnit, AIUnitRollup Rollup, bool CancelOrderIfCurrentlyAttackingSomething)
    {
        if (!CancelOrderIfCurrentlyAttackingSomething || SubroutineControlledUnit.ObjectToKill == null)
        {
            if (Mat.IsPointEmpty(SubroutineControlledUnit.DestinationPoint))
            {
                //we don't want to move toward our command station on any given tick if we don't have to, as it would make the strikeforce predictable
                AIUnit lastOurCommandStation = null;
                // AlliedCommandStations may be null or empty, and then no move happens.
                if (Rollup.AlliedCommandStations != null && Rollup.AlliedCommandStations.Count > 0)
                {
                    lastOurCommandStation = Rollup.AlliedCommandStations[0];
                }
                if (lastOurCommandStation != null && AIPlayer.AreSameTeam(SubroutineControlledUnit.PlayerNumber, lastOurCommandStation.PlayerNumber)
                    && Mat.VeryBasicWrongRange(SubroutineControlledUnit.LocationCenter, lastOurCommandStation.LocationCenter) > 4000)
                {
                    AITactics.Move(SubroutineControlledUnit, lastOurCommandStation.LocationCenter, 0, 0);
                }
            }
        }
    }

    /// <summary>
    /// Maps a maturity level and a preference rank from 1 to 4 to one of the four tiers in the
    /// given array.
    /// </summary>
    private static ForegroundObjectType GetPreferredFacilityType(int SeekerMaturityLevel, int PreferenceOrder, ForegroundObjectType[] FacilityTypeArray)
    {
        return FacilityTypeArray[GetPreferredFacilityTypeIndex(SeekerMaturityLevel, PreferenceOrder)];
    }

    private static int GetPreferredFacilityTypeIndex(int SeekerMaturityLevel, int PreferenceOrder)
    {
        switch (SeekerMaturityLevel)
        {
            case 1:
                switch (PreferenceOrder)
                {
                    case 1:
                        return 0;
                    case 2:
                        return 1;
                    case 3:
                        return 2;
                    case 4:
                        return 3;
                    default:
                        return 0;
                }
            case 2:
                switch (PreferenceOrder)
                {
                    case 1:
                        return 1;
                    case 2:
                        return 2;
                    case 3:
                        return 3;
                    case 4:
                        return 0;
                    default:
                        return 0;
                }
            case 3:
                switch (PreferenceOrder)
                {
                    case 1:
                        return 2;
                    case 2:
                        return 3;
                    case 3:
                        return 1;
                    case 4:
                        return 0;
                    default:
                        return 0;
                }
            case 4:
            case 5:
                switch (PreferenceOrder)
                {
                    case 1:
                        return 3;
                    case 2:
                        return 2;
                    case 3:
                        return 1;
                    case 4:
                        return 0;
                    default:
                        return 0;
                }
            default:
                return 0;
        }
    }
    #endregion Mission execution helper functions

    #region AI Logic called by CustomAIFactory.cs
    /// <summary>
    /// Scores a planet as a target. The score starts at 1, adds the MkIV value for an emergency
    /// hive tower, and adds it again for a broodship when the opponent has no replaceable MkIV
    /// capacity. It then adds per-count values for certain neighbours and for each resource point.
    /// </summary>
    public static int AssignPlanetPriority(bool DoesOpponentTeamHaveReplaceableMkIVCapacity, int PriorityValueForIrreplaceableMkIVCapacity, int PriorityValuePerIncreaseInThreatenedPlanetCount, int PriorityValuePerResourcePoint, AIPlanet Planet)
    {
        // Counts come from the controlling team's rollup, or from team slot 1 when the planet is
        // unowned or that rollup is missing.
        AIUnitRollup rollup = null;
        if (Planet.ControllingPlayer >= 0)
        {
            // The controlling player's team decides which rollup supplies the counts.
            rollup = Planet.TeamUnits[AIPlayer.PlayerToTeam(Planet.ControllingPlayer)];
        }
        AIUnitRollup ourRollup = Planet.TeamUnits[1];
        if (rollup == null) rollup = ourRollup;
        int score = 1;
        if (rollup.AlliedShipTypeCounts[(int)ForegroundObjectType.EmergencySyntheticHiveTowerMkIV] > 0)
        {
            score += PriorityValueForIrreplaceableMkIVCapacity;
        }
        if (!DoesOpponentTeamHaveReplaceableMkIVCapacity
            && rollup.AlliedShipTypeCounts[(int)ForegroundObjectType.SyntheticBroodship] > 0)
        {
            score += PriorityValueForIrreplaceableMkIVCapacity;
        }
        int threatenedPlanetCount = 0;
        // The count covers neighbours on the same team as this planet whose own neighbours are all
        // on that same team.
        for (int i = 0; i < Planet.LinkedPlanets.Count; i++)
        {
            AIPlanet candidate = Planet.LinkedPlanets[i];
            // Neighbours on another team are skipped.
            if (!AIPlayer.AreSameTeam(Planet.ControllingPlayer, candidate.ControllingPlayer)) continue;
            bool isEnemyNeighbor = false;
            for (int j = 0; j < candidate.LinkedPlanets.Count; j++)
            {
                AIPlanet candidate2 = candidate.LinkedPlanets[j];
                if (!AIPlayer.AreSameTeam(candidate.ControllingPlayer, candidate2.ControllingPlayer))
                {
                    isEnemyNeighbor = true;
                    break;
                }
            }
            if (!isEnemyNeighbor)
            {
                threatenedPlanetCount++;
            }
        }
        score += (PriorityValuePerIncreaseInThreatenedPlanetCount * threatenedPlanetCount);

        // Each ore field, island or plasma geyser counts as one point. Example: base 1, a tower
        // worth 50, two counted neighbours at 10 each and three resources at 5 each give 1 + 50 +
        // 20 + 15 = 86.
        int totalPermanentResourcePoints = 0;
        totalPermanentResourcePoints += rollup.AlliedShipTypeCounts[(int)ForegroundObjectType.Resource_OreField];
        totalPermanentResourcePoints += rollup.AlliedShipTypeCounts[(int)ForegroundObjectType.Resource_Island];
        totalPermanentResourcePoints += rollup.AlliedShipTypeCounts[(int)ForegroundObjectType.Resource_PlasmaGeyser];
        score += (PriorityValuePerResourcePoint * totalPermanentResourcePoints);

        return score;
    }
    #endregion AI Logic called by CustomAIFactory.cs

    #endregion AI Thread Logic. Make sure to review anything added here against the rules at the top of AILoop
}
