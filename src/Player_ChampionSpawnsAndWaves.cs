/*
 * Runs an AI player's timed spawning: champion top-ups, respawn placement, minor-faction mining
 * golems and rebel colonies, hacking-response strength and buy choice, and the accumulator that
 * releases normal waves. The Check methods gate themselves on Game.Instance.GameSecond, through a
 * modulo test, a minimum second, or a stored last-event second compared against an interval with
 * random jitter. They then filter Game.Instance.planets into candidates and pick among them with
 * GameRandomSim. The champion and respawn methods never create ships directly: only when
 * Game.Instance.IsGameHostNonSim holds do they build an AIBuyShip GameCommand and pass it to
 * RequestGameCommand, with champion coordinates drawn from Configuration.NonSimRandom. State
 * carried between calls lives in player fields such as ChampionCounter, LastMiningGolemGameSecond,
 * LastRebelColonyGameSecond, AccumulatedStrengthForNextWave and the ForceWave request fields,
 * which CheckForWave reads and clears before anything else.
 */
using System;
using System.Collections.Generic;

public partial class Player {
    /// <summary>
    /// Starts from a base of 14 and applies three multipliers in a fixed order: the handicap
    /// multiplier, the difficulty-caused special modifier and HackingLogic's knowledge-raid
    /// multiplier. With advanced logging on, each intermediate value is appended to the shared
    /// HackingLogic.temp_HackingResponseLoggingBuffer, so whoever reads that buffer sees the whole
    /// chain. Example: handicap 1, modifier 2 and raid multiplier 1 give 14 × 1 × 2 × 1 = 28.
    /// </summary>
    public FInt GetHackingResponsePulseBaseStrength_NonSuperterminal(bool IsForSim, bool IsForPostResponse) {
        FInt spawnStrength = FInt.FromParts(14, 0);
        if (Game.Instance.GameSettings.EnableAdvancedLogging) {
            HackingLogic.temp_HackingResponseLoggingBuffer.Add(Environment.NewLine).Add("spawnStrength = base value = ").Add(spawnStrength.ReadableString);
        }
        spawnStrength *= GetHandicapMultiplier(false);
        if (Game.Instance.GameSettings.EnableAdvancedLogging) {
            HackingLogic.temp_HackingResponseLoggingBuffer.Add(Environment.NewLine).Add("spawnStrength *= handicap = ").Add(spawnStrength.ReadableString);
        }
        spawnStrength *= Game.Instance.Options.GetDifficultyCausedSpecialDifficultyModifier(true);
        if (Game.Instance.GameSettings.EnableAdvancedLogging) {
            HackingLogic.temp_HackingResponseLoggingBuffer.Add(Environment.NewLine).Add("spawnStrength *= Game.Instance.Options.GetDifficultyCausedSpecialDifficultyModifier = ").Add(spawnStrength.ReadableString);
        }
        // Only this factor depends on the method's arguments; IsForSim and IsForPostResponse are
        // passed straight through, while the first two factors come from player and game options
        // alone.
        FInt multiplierForKnowledgeRaidSpawns = HackingLogic.Instance.GetMultiplierForKnowledgeRaidSpawns(IsForSim, IsForPostResponse);
        spawnStrength *= multiplierForKnowledgeRaidSpawns;
        if (Game.Instance.GameSettings.EnableAdvancedLogging) {
            HackingLogic.temp_HackingResponseLoggingBuffer.Add(Environment.NewLine).Add("spawnStrength *= multiplierForSabotageResponseSpawn = ").Add(spawnStrength.ReadableString);
        }
        return spawnStrength;
    }

    /// <summary>
    /// Runs its outer check only when GameSecond is a multiple of 25, so ChampionCounter grows by
    /// exactly 25 per check once past second 60. A spawn fires once the counter reaches 1200, which
    /// is 48 checks or about 20 minutes of game time, and then the counter resets to 0. The local
    /// forceSpawn is a bypass switch that is always false here.
    /// </summary>
    private void CheckForHeroicAIChampionSpawn() {
        bool forceSpawn = false;
        int checkIntervalSeconds = 25;
        if (Game.Instance.GameSecond % checkIntervalSeconds == 0 || forceSpawn) {
            int minimumGameSecond = 60;
            if (Game.Instance.GameSecond > minimumGameSecond || forceSpawn) {
                ChampionCounter += checkIntervalSeconds;
                int spawnThreshold = 1200;
                if (ChampionCounter >= spawnThreshold || forceSpawn) {
                    // The candidate list is a member field reused as scratch space, so it is
                    // cleared before the scan and again once a planet has been picked.
                    CheckForPreservationWardenOrChampionSpawn_PossibleSpawnPlanets.Clear();
                    bool foundOwnPlanet = false;
                    bool foundOwnHomePlanet = false;
                    foreach (Planet planet in Game.Instance.planets) {
                        // Planets held by player numbers below 8, obstacles and offroad planets
                        // never qualify.
                        if (planet.ControllingPlayer < 8 || planet.IsObstacle || planet.IsOffroad) {
                            continue;
                        }
                        // Candidates form three tiers: any qualifying planet, this player's own
                        // planets, and this player's original home planets. The first own planet
                        // clears the list, after which foreign planets are skipped; the first own
                        // home planet clears it again, after which own non-home planets are
                        // skipped. Example: scanning A (another player), B (own), C (own home), D
                        // (own) adds A, clears for B, clears again for C and skips D, ending with
                        // only C.
                        if (planet.ControllingPlayer == Number) {
                            if (!foundOwnPlanet) {
                                CheckForPreservationWardenOrChampionSpawn_PossibleSpawnPlanets.Clear();
                                foundOwnPlanet = true;
                            }
                            if (planet.WasOriginallyHomePlanet) {
                                if (!foundOwnHomePlanet) {
                                    CheckForPreservationWardenOrChampionSpawn_PossibleSpawnPlanets.Clear();
                                    foundOwnHomePlanet = true;
                                }
                            } else if (foundOwnHomePlanet) {
                                continue;
                            }
                        } else if (foundOwnPlanet) {
                            continue;
                        }
                        CheckForPreservationWardenOrChampionSpawn_PossibleSpawnPlanets.Add(planet);
                    }
                    // With no candidate the method returns before the reset at the end, so
                    // ChampionCounter stays at or above the threshold and the search repeats at
                    // every later 25-second check until a planet qualifies.
                    if (CheckForPreservationWardenOrChampionSpawn_PossibleSpawnPlanets.Count == 0) {
                        return;
                    }
                    Planet spawnPlanet;
                    if (CheckForPreservationWardenOrChampionSpawn_PossibleSpawnPlanets.Count == 1) {
                        spawnPlanet = CheckForPreservationWardenOrChampionSpawn_PossibleSpawnPlanets[0];
                    } else {
                        // A single candidate is taken directly; otherwise GameRandomSim picks an
                        // index across the whole list.
                        spawnPlanet = CheckForPreservationWardenOrChampionSpawn_PossibleSpawnPlanets[Game.Instance.GameRandomSim.Next(0, CheckForPreservationWardenOrChampionSpawn_PossibleSpawnPlanets.Count)];
                    }
                    CheckForPreservationWardenOrChampionSpawn_PossibleSpawnPlanets.Clear();
                    ForegroundObjectType foregroundObjectType = ForegroundObjectType.None;
                    // One roll from 1 to 4 selects the hull within the tier that AITechLevel
                    // chooses below.
                    int raceRoll = Game.Instance.GameRandomSim.NextWithInclusiveUpperBound(1, 4);
                    // AITechLevel 1, 2 and 3 pick frigate, destroyer and cruiser hulls; any other
                    // value, including 0 or anything above 3, falls to the battleship table. In
                    // the first tier, roll 1 yields AIFreeAgentBasicCommandShip rather than a
                    // Human hull.
                    switch (AITechLevel) {
                        case 1:
                            switch (raceRoll) {
                                case 1:
                                    foregroundObjectType = ForegroundObjectType.AIFreeAgentBasicCommandShip;
                                    break;
                                case 2:
                                    foregroundObjectType = ForegroundObjectType.AIHeroZenithFrigate;
                                    break;
                                case 3:
                                    foregroundObjectType = ForegroundObjectType.AIHeroNeinzulFrigate;
                                    break;
                                case 4:
                                    foregroundObjectType = ForegroundObjectType.AIHeroSpireFrigate;
                                    break;
                            }
                            break;
                        case 2:
                            switch (raceRoll) {
                                case 1:
                                    foregroundObjectType = ForegroundObjectType.AIHeroHumanDestroyer;
                                    break;
                                case 2:
                                    foregroundObjectType = ForegroundObjectType.AIHeroZenithDestroyer;
                                    break;
                                case 3:
                                    foregroundObjectType = ForegroundObjectType.AIHeroNeinzulDestroyer;
                                    break;
                                case 4:
                                    foregroundObjectType = ForegroundObjectType.AIHeroSpireDestroyer;
                                    break;
                            }
                            break;
                        case 3:
                            switch (raceRoll) {
                                case 1:
                                    foregroundObjectType = ForegroundObjectType.AIHeroHumanCruiser;
                                    break;
                                case 2:
                                    foregroundObjectType = ForegroundObjectType.AIHeroZenithCruiser;
                                    break;
                                case 3:
                                    foregroundObjectType = ForegroundObjectType.AIHeroNeinzulCruiser;
                                    break;
                                case 4:
                                    foregroundObjectType = ForegroundObjectType.AIHeroSpireCruiser;
                                    break;
                            }
                            break;
                        default:
                            switch (raceRoll) {
                                case 1:
                                    foregroundObjectType = ForegroundObjectType.AIHeroHumanBattleship;
                                    break;
                                case 2:
                                    foregroundObjectType = ForegroundObjectType.AIHeroZenithBattleship;
                                    break;
                                case 3:
                                    foregroundObjectType = ForegroundObjectType.AIHeroNeinzulBattleship;
                                    break;
                                case 4:
                                    foregroundObjectType = ForegroundObjectType.AIHeroSpireBattleship;
                                    break;
                            }
                            break;
                    }
                    if (foregroundObjectType != 0) {
                        // The count is the integer part of TotalSpecialDifficultyModifier. When
                        // that is below 1 no champion spawns, yet the counter is still reset, so
                        // the next attempt waits another full cycle.
                        int championsToSpawn = Game.Instance.Options.TotalSpecialDifficultyModifier.IntValue;
                        for (int i = 0; i < championsToSpawn; i++) {
                            // The planet and type rolls and the counter reset happen regardless of
                            // this test; only when IsGameHostNonSim holds is an AIBuyShip command
                            // queued, once per champion.
                            if (Game.Instance.IsGameHostNonSim) {
                                GameCommand gameCommand = GameCommand.Create(GameCommandType.AIBuyShip, false);
                                // Every champion in this batch has the same type and spawnPlanet,
                                // but each gets its own pair of coordinates from
                                // Configuration.NonSimRandom.Next(4000, 10000).
                                gameCommand.Fill(-1, (int)foregroundObjectType, Number, spawnPlanet.PlanetNumber, Configuration.NonSimRandom.Next(4000, 10000), Configuration.NonSimRandom.Next(4000, 10000), -33);
                                Game.Instance.RequestGameCommand(gameCommand);
                            }
                        }
                    }
                    ChampionCounter = 0;
                }
            }
        }
    }

    /// <summary>
    /// Tops up the homeworld's strategic reserve of frigate-tier champions. The check interval of
    /// 55 + Number staggers AI players, so player 8 checks every 63 seconds and player 9 every 64.
    /// The target is champions in game × AIDifficulty × highest champion mark unlocked, halved,
    /// scaled down by AI progression and floored at 1.
    /// </summary>
    private void CheckForDefensiveNemesisChampionSpawn() {
        bool forceSpawn = false;
        int checkIntervalSeconds = 55 + Number;
        if (Game.Instance.GameSecond % checkIntervalSeconds == 0 || forceSpawn) {
            // A zero from any of the three factors leaves the target at zero and ends the check,
            // before the floor of 1 further down could apply.
            FInt targetCount = OffroadScenarioLogic.Instance.GetNumberOfChampionsInGame() * AIDifficulty * OffroadScenarioLogic.Instance.GetHighestChampionMarkUnlocked();
            if (targetCount <= Mat.Zero) {
                return;
            }
            targetCount /= 2;
            // A higher AIProgressionLevelEffective gives a smaller scale factor. At 150 or more
            // the target is exactly 1 whatever the product, and below 30 the halved value is used
            // unscaled.
            if (AIProgressionLevelEffective >= 150) {
                targetCount = Mat.One;
            } else if (AIProgressionLevelEffective >= 130) {
                targetCount *= FInt.FromParts(0, 100);
            } else if (AIProgressionLevelEffective >= 110) {
                targetCount *= FInt.FromParts(0, 250);
            } else if (AIProgressionLevelEffective >= 90) {
                targetCount *= FInt.FromParts(0, 400);
            } else if (AIProgressionLevelEffective >= 70) {
                targetCount *= FInt.FromParts(0, 550);
            } else if (AIProgressionLevelEffective >= 50) {
                targetCount *= FInt.FromParts(0, 700);
            } else if (AIProgressionLevelEffective >= 30) {
                targetCount *= FInt.FromParts(0, 850);
            }
            if (targetCount < Mat.One) {
                targetCount = Mat.One;
            }
            int reserveHeroCount = 0;
            // The homeworld is both where reserve units are counted and where new ones appear; a
            // non-AI player or a missing homeworld ends the check.
            Planet planet = AIPlayerOnly_GetHomeworld();
            if (planet == null) {
                return;
            }
            for (int i = 0; i < planet.FgPlayerUnits.Count; i++) {
                ForegroundObject foregroundObject = planet.FgPlayerUnits[i];
                if (foregroundObject.AIBehaviorType != AIBehaviorType.StrategicReserve) {
                    continue;
                }
                // Only homeworld units with StrategicReserve behavior whose type is one of the
                // four frigate-tier champions are counted; the default branch skips every other
                // type.
                switch (foregroundObject.UnitData.Immutable.Type) {
                    default:
                        continue;
                    case ForegroundObjectType.AIFreeAgentBasicCommandShip:
                    case ForegroundObjectType.AIHeroZenithFrigate:
                    case ForegroundObjectType.AIHeroNeinzulFrigate:
                    case ForegroundObjectType.AIHeroSpireFrigate:
                        break;
                }
                reserveHeroCount++;
            }
            // Returns once the reserve already meets the target, comparing the integer count
            // against the fractional target.
            if (!(reserveHeroCount < targetCount) && !forceSpawn) {
                return;
            }
            ForegroundObjectType foregroundObjectType;
            // One roll picks the type for every ship spawned in this check; roll 4, or any other
            // value, becomes a Spire frigate.
            switch (Game.Instance.GameRandomSim.NextWithInclusiveUpperBound(1, 4)) {
                case 1:
                    foregroundObjectType = ForegroundObjectType.AIFreeAgentBasicCommandShip;
                    break;
                case 2:
                    foregroundObjectType = ForegroundObjectType.AIHeroZenithFrigate;
                    break;
                case 3:
                    foregroundObjectType = ForegroundObjectType.AIHeroNeinzulFrigate;
                    break;
                default:
                    foregroundObjectType = ForegroundObjectType.AIHeroSpireFrigate;
                    break;
            }
            if (foregroundObjectType == ForegroundObjectType.None) {
                return;
            }
            // The deficit is truncated to an integer and capped at one tenth of the target, at
            // least 1, so a large deficit is filled over several checks. Example: 3 champions ×
            // difficulty 7 × mark 2 = 42, halved to 21 with progression under 30. With 5 reserve
            // units the deficit is 16, capped at floor(21 / 10) = 2 ships this check.
            int shipsToSpawn = (targetCount - reserveHeroCount).IntValue;
            int maxSpawnsPerCheck = (targetCount / 10).IntValue;
            if (maxSpawnsPerCheck < 1) {
                maxSpawnsPerCheck = 1;
            }
            if (shipsToSpawn > maxSpawnsPerCheck) {
                shipsToSpawn = maxSpawnsPerCheck;
            }
            for (int j = 0; j < shipsToSpawn; j++) {
                if (Game.Instance.IsGameHostNonSim) {
                    GameCommand gameCommand = GameCommand.Create(GameCommandType.AIBuyShip, false);
                    // New ships appear on the homeworld, each with its own random coordinates, and
                    // only the non-sim host queues the commands.
                    gameCommand.Fill(-1, (int)foregroundObjectType, Number, planet.PlanetNumber, Configuration.NonSimRandom.Next(4000, 10000), Configuration.NonSimRandom.Next(4000, 10000), -460);
                    Game.Instance.RequestGameCommand(gameCommand);
                }
            }
        }
    }

    /// <summary>
    /// Keeps a number of champions busy outside the reserve, counted across this player's whole
    /// Champions list. Nothing happens before game second 3600. Until at least one scenario has
    /// finished, successfully or not, nothing happens before second 10800 either. The check
    /// interval is 289 + Number seconds.
    /// </summary>
    private void CheckForOffensiveNemesisChampionSpawn() {
        bool forceSpawn = false;
        if (Game.Instance.GameSecond < 3600 && !forceSpawn) {
            return;
        }
        if (OffroadScenarioLogic.Instance.GetNumberOfScenariosCompletedSuccessfullyOrUnsuccessfully() <= 0 && Game.Instance.GameSecond < 10800 && !forceSpawn) {
            return;
        }
        int checkIntervalSeconds = 289 + Number;
        if (Game.Instance.GameSecond % checkIntervalSeconds == 0 || forceSpawn) {
            // AIDifficulty is divided by 7 here, so difficulty 7 contributes a factor of 1.
            // Example: 2 champions × 1 × mark 1 = 2, halved to 1.
            FInt targetCount = OffroadScenarioLogic.Instance.GetNumberOfChampionsInGame() * (AIDifficulty / 7) * OffroadScenarioLogic.Instance.GetHighestChampionMarkUnlocked();
            if (targetCount <= Mat.Zero) {
                return;
            }
            targetCount /= 2;
            // Only player 8 gets a floor of 1. For another player, a target of 0.5 still passes
            // the comparison below with zero champions, but the truncated deficit of 0.5 is 0, so
            // no ship spawns.
            if (targetCount < Mat.One && Number == 8) {
                targetCount = Mat.One;
            }
            int offensiveChampionCount = 0;
            Planet planet = AIPlayerOnly_GetHomeworld();
            if (planet == null) {
                return;
            }
            // Champions with SpecialForces or StrategicReserve behavior are not counted, so only
            // champions on other duties count against the target, wherever they currently are.
            for (int i = 0; i < Champions.Count; i++) {
                ForegroundObject foregroundObject = Champions[i];
                switch (foregroundObject.AIBehaviorType) {
                    default:
                        offensiveChampionCount++;
                        break;
                    case AIBehaviorType.SpecialForces:
                    case AIBehaviorType.StrategicReserve:
                        break;
                }
            }
            if (!(offensiveChampionCount < targetCount) && !forceSpawn) {
                return;
            }
            ForegroundObjectType foregroundObjectType;
            switch (Game.Instance.GameRandomSim.NextWithInclusiveUpperBound(1, 4)) {
                case 1:
                    foregroundObjectType = ForegroundObjectType.AIFreeAgentBasicCommandShip;
                    break;
                case 2:
                    foregroundObjectType = ForegroundObjectType.AIHeroZenithFrigate;
                    break;
                case 3:
                    foregroundObjectType = ForegroundObjectType.AIHeroNeinzulFrigate;
                    break;
                default:
                    foregroundObjectType = ForegroundObjectType.AIHeroSpireFrigate;
                    break;
            }
            if (foregroundObjectType == ForegroundObjectType.None) {
                return;
            }
            // Uses the same deficit rule as the defensive check: truncated, then capped at a tenth
            // of the target, at least 1 per check. Example: target 25 with 3 counted champions
            // gives 22, capped to 2.
            int shipsToSpawn = (targetCount - offensiveChampionCount).IntValue;
            int maxSpawnsPerCheck = (targetCount / 10).IntValue;
            if (maxSpawnsPerCheck < 1) {
                maxSpawnsPerCheck = 1;
            }
            if (shipsToSpawn > maxSpawnsPerCheck) {
                shipsToSpawn = maxSpawnsPerCheck;
            }
            for (int j = 0; j < shipsToSpawn; j++) {
                if (Game.Instance.IsGameHostNonSim) {
                    GameCommand gameCommand = GameCommand.Create(GameCommandType.AIBuyShip, false);
                    // Offensive champions are also bought at the homeworld.
                    gameCommand.Fill(-1, (int)foregroundObjectType, Number, planet.PlanetNumber, Configuration.NonSimRandom.Next(4000, 10000), Configuration.NonSimRandom.Next(4000, 10000), -570);
                    Game.Instance.RequestGameCommand(gameCommand);
                }
            }
        }
    }

    /// <summary>
    /// Returns the first planet in Game.Instance.planets that is neither obstacle nor offroad, was
    /// originally a home planet and records this player as PlayerHomePlanet. The current
    /// ControllingPlayer is not checked, so the planet is returned even when another player now
    /// holds it. Null comes back for non-AI players or when no planet matches.
    /// </summary>
    public Planet AIPlayerOnly_GetHomeworld() {
        if (Type != PlayerType.AI) {
            return null;
        }
        for (int i = 0; i < Game.Instance.planets.Count; i++) {
            Planet planet = Game.Instance.planets[i];
            if (planet.IsObstacle || planet.IsOffroad) {
                continue;
            }
            if (!planet.WasOriginallyHomePlanet) {
                continue;
            }
            if (planet.PlayerHomePlanet != Number) {
                continue;
            }
            return planet;
        }
        return null;
    }

    /// <summary>
    /// Chooses where a respawned ship appears. It prefers an allied planet with a home-type command
    /// station, then an allied planet with any other command station, then any planet without a
    /// station. Within each tier it picks the planet with the fewest units in
    /// TeamUnits[0].EnemyUnits. LastHomeCoreCreatedSecond is stamped first, even if no planet is
    /// found and no command is sent.
    /// </summary>
    private void DoRespawn(ForegroundObjectType placementType, bool IsHeroRespawn) {
        LastHomeCoreCreatedSecond = Game.Instance.GameSecond;
        Planet planet = null;
        Planet homeStationPlanet = null;
        // 100000 serves as the starting minimum for each tier. A planet enters a tier only with
        // fewer enemies than the current holder, so on ties the earlier planet in the list is
        // kept.
        int homeStationEnemyCount = 100000;
        Planet otherStationPlanet = null;
        int otherStationEnemyCount = 100000;
        Planet noStationPlanet = null;
        int noStationEnemyCount = 100000;
        int enemyCount = 0;
        ZenmevelPoint losCenter = ZenmevelPoint.Create(0, 0);
        foreach (Planet candidate in Game.Instance.planets) {
            // Obstacles are skipped, but offroad planets are not.
            if (candidate.IsObstacle) {
                continue;
            }
            enemyCount = candidate.TeamUnits[0].EnemyUnits.Count;
            if (candidate.OrbitalCommandStation != null) {
                // A planet whose station belongs to a non-allied controller drops out of all three
                // tiers, because the no-station branch is reached only when OrbitalCommandStation
                // is null.
                if (AreSameTeam(candidate.ControllingPlayer, Number)) {
                    if (candidate.OrbitalCommandStation.UnitData.Immutable.Type == ForegroundObjectType.OrbitalCommandStationHome) {
                        // For a hero respawn, a home station owned by this player itself wins
                        // outright and ends the scan, whatever its enemy count.
                        if (IsHeroRespawn && candidate.OrbitalCommandStation.UnitData.PlayerNumber == Number) {
                            homeStationEnemyCount = enemyCount;
                            homeStationPlanet = candidate;
                            break;
                        }
                        if (enemyCount < homeStationEnemyCount) {
                            homeStationEnemyCount = enemyCount;
                            homeStationPlanet = candidate;
                        }
                    } else if (enemyCount < otherStationEnemyCount) {
                        otherStationEnemyCount = enemyCount;
                        otherStationPlanet = candidate;
                    }
                }
            } else if (enemyCount < noStationEnemyCount) {
                noStationEnemyCount = enemyCount;
                noStationPlanet = candidate;
            }
        }
        // Tier order decides before enemy counts do: a home-station planet with 50 enemies beats
        // an other-station planet with none.
        if (homeStationPlanet != null) {
            planet = homeStationPlanet;
        } else if (otherStationPlanet != null) {
            planet = otherStationPlanet;
        } else {
            planet = noStationPlanet;
        }
        // Station planets place the ship at the station's center; a no-station planet leaves
        // losCenter at (0, 0).
        if (planet != null && planet.OrbitalCommandStation != null) {
            losCenter = planet.OrbitalCommandStation.LocationCenter;
        }
        // Nothing is queued when no planet qualifies or placementType is the enum's zero value,
        // and only the non-sim host queues the command.
        if (Game.Instance.IsGameHostNonSim && planet != null && placementType != 0) {
            GameCommand gameCommand = GameCommand.Create(GameCommandType.AIBuyShip, false);
            gameCommand.Fill(-1, (int)placementType, Number, planet.PlanetNumber, losCenter.X, losCenter.Y, -1);
            Game.Instance.RequestGameCommand(gameCommand);
        }
    }

    /// <summary>
    /// Spawns mining golems for the minor faction whose intensity is AIMinorFactions[4], checked
    /// every 80 game seconds. Intensity 1 to 10 sets the base interval, its jitter and spawnCount,
    /// with higher intensity meaning shorter waits and more planets. Any other positive value keeps
    /// the defaults, which match intensity 4.
    /// </summary>
    private void CheckForZenithMiningGolem() {
        if (Game.Instance.Options.AIMinorFactions[4] <= 0) {
            return;
        }
        if (Game.Instance.GameSecond % 80 != 0) {
            return;
        }
        int intervalSeconds = 14400;
        int intervalJitter = 3000;
        int spawnCount = 2;
        switch (Game.Instance.Options.AIMinorFactions[4]) {
            case 1:
                intervalSeconds = 57600;
                intervalJitter = 12000;
                spawnCount = 1;
                break;
            case 2:
                intervalSeconds = 28800;
                intervalJitter = 6000;
                spawnCount = 1;
                break;
            case 3:
                intervalSeconds = 28800;
                intervalJitter = 6000;
                spawnCount = 2;
                break;
            case 4:
                intervalSeconds = 14400;
                intervalJitter = 3000;
                spawnCount = 2;
                break;
            case 5:
                intervalSeconds = 10000;
                intervalJitter = 2100;
                spawnCount = 2;
                break;
            case 6:
                intervalSeconds = 10000;
                intervalJitter = 2100;
                spawnCount = 3;
                break;
            case 7:
                intervalSeconds = 8000;
                intervalJitter = 1680;
                spawnCount = 3;
                break;
            case 8:
                intervalSeconds = 8000;
                intervalJitter = 1680;
                spawnCount = 4;
                break;
            case 9:
                intervalSeconds = 8000;
                intervalJitter = 1680;
                spawnCount = 5;
                break;
            case 10:
                intervalSeconds = 8000;
                intervalJitter = 1680;
                spawnCount = 6;
                break;
        }
        // Spawning waits until LastMiningGolemGameSecond falls below now minus the interval plus a
        // fresh jitter roll, so the effective wait varies from check to check. Example at
        // intensity 4, with the last spawn at 5000 and now at 20000: the bound is 5600 plus a roll
        // between -3000 and 3000, so the check proceeds when the roll exceeds -600.
        if (LastMiningGolemGameSecond >= Game.Instance.GameSecond - intervalSeconds + Game.Instance.GameRandomSim.Next(-intervalJitter, intervalJitter)) {
            return;
        }
        List<Planet> candidatePlanets = new List<Planet>();
        List<Planet> nonAlliedPlanets = new List<Planet>();
        // Candidates exclude obstacles and offroad, destroyed and originally-home planets. Among
        // the remaining planets, those not on this player's team also become the distance sources.
        foreach (Planet planet in Game.Instance.planets) {
            if (planet.IsObstacle || planet.IsOffroad || planet.IsDestroyed) {
                continue;
            }
            if (planet.WasOriginallyHomePlanet) {
                continue;
            }
            if (!AreSameTeam(Number, planet.ControllingPlayer)) {
                nonAlliedPlanets.Add(planet);
            }
            candidatePlanets.Add(planet);
        }
        // Fills each planet's DistanceFromOtherPlanet relative to the non-allied set; the filter
        // below then keeps only candidates at distance 1 or less.
        MapGenerator.FindDistancesFromOtherPlanetsSimOrNonSim(Number, false, false, false, nonAlliedPlanets.ToArray());
        for (int i = 0; i < candidatePlanets.Count; i++) {
            if (candidatePlanets[i].DistanceFromOtherPlanet > 1) {
                // Decrementing i after RemoveAt re-examines the element that shifted into the
                // removed slot.
                candidatePlanets.RemoveAt(i);
                i--;
            }
        }
        // When candidates exist, LastMiningGolemGameSecond is not changed here. When none exist,
        // the timer resets so the next try waits a full interval. The loop runs spawnCount + 1 times
        // over distinct planets, and each planet gets one golem per counted player, with at least
        // one.
        if (candidatePlanets.Count > 0) {
            int golemsPerPlanet = 0;
            // Example: intensity 1 has spawnCount 1, so up to 2 planets are used; with 3 players
            // counted, each planet gets 3 golems, 6 in total.
            for (int j = 0; j < Game.Instance.players.Length; j++) {
                Player player = Game.Instance.players[j];
                if (player.GetShouldCountForNumberOfMiningGolemsPerSpawn()) {
                    golemsPerPlanet++;
                }
            }
            if (golemsPerPlanet < 1) {
                golemsPerPlanet = 1;
            }
            for (int k = 0; k <= spawnCount; k++) {
                if (candidatePlanets.Count > 0) {
                    Planet spawnPlanet = candidatePlanets[Game.Instance.GameRandomSim.Next(0, candidatePlanets.Count)];
                    // Removing the picked planet keeps it from being chosen twice; once the list
                    // runs dry, the loop breaks early.
                    candidatePlanets.Remove(spawnPlanet);
                    for (int l = 0; l < golemsPerPlanet; l++) {
                        SpawnMiningGolem(spawnPlanet);
                    }
                    continue;
                }
                break;
            }
        } else {
            LastMiningGolemGameSecond = Game.Instance.GameSecond;
        }
    }

    /// <summary>
    /// Turns an allied low-tech planet into a rebel colony for the minor faction whose intensity is
    /// AIMinorFactions[2], checked every 80 game seconds. Intervals run from 60000 seconds at
    /// intensity 1 down to 12000 at intensity 10, and other positive values keep the intensity-4
    /// defaults.
    /// </summary>
    private void CheckForHumanColonyRebellion() {
        if (Game.Instance.Options.AIMinorFactions[2] <= 0) {
            return;
        }
        if (Game.Instance.GameSecond % 80 != 0) {
            return;
        }
        // A stored second below 1700 is replaced by 2700 plus a roll between -1000 and 1000, which
        // lands at 1700 or more, so this seeding happens once. Example at intensity 10 with a seed
        // of 2700: the check passes once 2700 is below now - 12000 + roll, with the roll between
        // -2000 and 2000, so somewhere around second 12700 to 16700.
        if (LastRebelColonyGameSecond < 1700) {
            LastRebelColonyGameSecond = 2700 + Game.Instance.GameRandomSim.Next(-1000, 1000);
        }
        int intervalSeconds = 36000;
        int intervalJitter = 8000;
        switch (Game.Instance.Options.AIMinorFactions[2]) {
            case 1:
                intervalSeconds = 60000;
                intervalJitter = 14000;
                break;
            case 2:
                intervalSeconds = 52000;
                intervalJitter = 12000;
                break;
            case 3:
                intervalSeconds = 44000;
                intervalJitter = 10000;
                break;
            case 4:
                intervalSeconds = 36000;
                intervalJitter = 8000;
                break;
            case 5:
                intervalSeconds = 32000;
                intervalJitter = 7000;
                break;
            case 6:
                intervalSeconds = 28000;
                intervalJitter = 6000;
                break;
            case 7:
                intervalSeconds = 24000;
                intervalJitter = 5000;
                break;
            case 8:
                intervalSeconds = 20000;
                intervalJitter = 4000;
                break;
            case 9:
                intervalSeconds = 16000;
                intervalJitter = 3000;
                break;
            case 10:
                intervalSeconds = 12000;
                intervalJitter = 2000;
                break;
        }
        if (LastRebelColonyGameSecond >= Game.Instance.GameSecond - intervalSeconds + Game.Instance.GameRandomSim.Next(-intervalJitter, intervalJitter)) {
            return;
        }
        List<Planet> candidatePlanets = new List<Planet>();
        List<Planet> otherTeamPlanets = new List<Planet>();
        foreach (Planet planet in Game.Instance.planets) {
            // Planets with ControllingPlayer below 0 are skipped along with obstacles and offroad
            // and destroyed ones. Non-team planets become distance sources only. Team planets
            // qualify unless they were home planets, are core AI planets or have
            // AIOriginalTechLevel above 2.
            if (planet.IsObstacle || planet.IsOffroad || planet.IsDestroyed || planet.ControllingPlayer < 0) {
                continue;
            }
            if (!AreSameTeam(Number, planet.ControllingPlayer)) {
                otherTeamPlanets.Add(planet);
                continue;
            }
            if (planet.WasOriginallyHomePlanet || planet.IsCoreAIPlanet || planet.AIOriginalTechLevel > 2) {
                continue;
            }
            candidatePlanets.Add(planet);
        }
        MapGenerator.FindDistancesFromOtherPlanetsSimOrNonSim(Number, false, false, false, otherTeamPlanets.ToArray());
        // minDistance ends as the largest candidate distance from 1 to 3, and maxDistance as the
        // smallest distance above 5; the filter then keeps candidates inside that band. Example:
        // distances 1, 2, 3, 4, 6 and 8 give a band of 3 to 6, keeping 3, 4 and 6. With no
        // distance from 1 to 3 the lower bound stays 0, and with none above 5 the upper bound
        // stays 10000.
        int minDistance = 0;
        int maxDistance = 10000;
        foreach (Planet candidate in candidatePlanets) {
            if (candidate.DistanceFromOtherPlanet > minDistance && candidate.DistanceFromOtherPlanet < 4) {
                minDistance = candidate.DistanceFromOtherPlanet;
            }
            if (candidate.DistanceFromOtherPlanet < maxDistance && candidate.DistanceFromOtherPlanet > 5) {
                maxDistance = candidate.DistanceFromOtherPlanet;
            }
        }
        for (int i = 0; i < candidatePlanets.Count; i++) {
            if (candidatePlanets[i].DistanceFromOtherPlanet < minDistance || candidatePlanets[i].DistanceFromOtherPlanet > maxDistance) {
                candidatePlanets.RemoveAt(i);
                i--;
            }
        }
        if (candidatePlanets.Count > 0) {
            // One planet is picked at random; with no candidate, the timer resets so the next
            // attempt waits a full interval.
            SpawnRebelColony(candidatePlanets[Game.Instance.GameRandomSim.Next(0, candidatePlanets.Count)]);
        } else {
            LastRebelColonyGameSecond = Game.Instance.GameSecond;
        }
    }

    /// <summary>
    /// Levels above 4 are clamped to 4, but no lower clamp is applied. An AI type that uses only
    /// starships, checked first, or only guardians ignores the roll. Otherwise the roll picks a
    /// per-mark table, and every unlisted roll type uses the normal table. The table entry, cast to
    /// int, indexes AIBuyCategoriesBase.
    /// </summary>
    public Buy GetBuyForRoll(Hacking_WildRollResultType RollType, int EffectiveTechlevel) {
        if (EffectiveTechlevel > 4) {
            EffectiveTechlevel = 4;
        }
        if (AITypeData.UsesOnlyStarships) {
            return AIBuyCategoriesBase[(int)HackingResponse_StarshipsByMark[EffectiveTechlevel]];
        }
        if (AITypeData.UsesOnlyGuardians) {
            return AIBuyCategoriesBase[(int)HackingResponse_MainCombatGuardiansByMark[EffectiveTechlevel]];
        }
        return RollType switch {
            Hacking_WildRollResultType.SwitchToZombieGuardianSpawn => AIBuyCategoriesBase[(int)HackingResponse_ZombieByMark[EffectiveTechlevel]],
            Hacking_WildRollResultType.SwitchToGravityGuardianSpawn => AIBuyCategoriesBase[(int)HackingResponse_GravityByMark[EffectiveTechlevel]],
            Hacking_WildRollResultType.SwitchToSniperGuardianSpawn => AIBuyCategoriesBase[(int)HackingResponse_SniperByMark[EffectiveTechlevel]],
            Hacking_WildRollResultType.SwitchToCombatGuardianSpawn => AIBuyCategoriesBase[(int)HackingResponse_MainCombatGuardiansByMark[EffectiveTechlevel]],
            Hacking_WildRollResultType.SwitchToRaidStarshipSpawn => AIBuyCategoriesBase[(int)HackingResponse_RaidByMark[EffectiveTechlevel]],
            _ => AIBuyCategoriesBase[(int)HackingResponse_NormalByMark[EffectiveTechlevel]],
        };
    }

    /// <summary>
    /// Releases a normal wave once strength accumulated over time reaches the current normal wave
    /// strength, or at once when a forced wave was requested. The ForceWave fields are copied and
    /// reset before anything else, so a forced request is consumed by this call alone. Every early
    /// return below happens only on the non-forced path.
    /// </summary>
    private void CheckForWave() {
        bool isForcedWave = ForceWaveOnNextCheck;
        ForegroundObjectType fgObjectType = ForceWaveFGObjectType;
        int forcedPlanetNumber = ForceWavePlanetNumber;
        FInt forcedStrength = ForceWaveAmount;
        ForceWaveOnNextCheck = false;
        ForceWaveFGObjectType = ForegroundObjectType.None;
        ForceWavePlanetNumber = -1;
        ForceWaveAmount = -1;
        FInt keyedWaveStrength;
        if (isForcedWave) {
            keyedWaveStrength = forcedStrength;
        } else {
            // In defender campaigns nothing happens in the first 20 seconds; AIMods[5] outside
            // defender campaigns stops normal waves entirely.
            if (Game.Instance.Options.Campaign.IsDefender && Game.Instance.GameSecond <= 20) {
                return;
            }
            if (Game.Instance.Options.AIMods[5] && !Game.Instance.Options.Campaign.IsDefender) {
                return;
            }
            FInt normalWaveStrength = GetNormalWaveStrength(null);
            FInt firstWaveDelaySeconds;
            if (Game.Instance.Options.Campaign.IsDefender) {
                firstWaveDelaySeconds = 20;
            } else {
                // Example: AIDifficulty 7 gives (14 - 7) × 60 = 420 seconds before the first wave;
                // player 9's delay is scaled further.
                firstWaveDelaySeconds = (14 - AIDifficulty) * 60;
                if (Number == 9) {
                    firstWaveDelaySeconds *= FInt.FromParts(1, 500);
                }
            }
            if (Game.Instance.GameSecond < firstWaveDelaySeconds) {
                // The accumulator is held at full normal strength during the delay. The first call
                // after the delay therefore adds one more gain and, with a non-negative gain, goes
                // straight to a wave.
                AccumulatedStrengthForNextWave = normalWaveStrength;
                return;
            }
            FInt normalWaveStrengthGainedPerSecond = GetNormalWaveStrengthGainedPerSecond();
            // normalWaveStrength is recomputed on every call, so the release point moves with the
            // game state while the accumulator grows by one gain per call.
            AccumulatedStrengthForNextWave += normalWaveStrengthGainedPerSecond;
            if (AccumulatedStrengthForNextWave < normalWaveStrength) {
                return;
            }
            // With advanced logging on, the full derivation of wave strength and interval is
            // gathered in tempBuffer_WaveTimeOrCPACalculation and written to the log file after
            // the surplus step.
            if (Game.Instance.GameSettings.EnableAdvancedLogging) {
                tempBuffer_WaveTimeOrCPACalculation.Clear();
                tempBuffer_WaveTimeOrCPACalculation.Add("= CheckForWave proceeding with wave for player ").Add(Number).Add(" because AccumulatedStrengthForNextWave is now >= normalWaveStrength").Add(" at Game Time: ")
                    .Add(Configuration.ToTimespanString(Game.Instance.GameSecond));
                tempBuffer_WaveTimeOrCPACalculation.Add(Environment.NewLine).Add("normalWaveStrength:").Add(normalWaveStrength.ReadableString);
                tempBuffer_WaveTimeOrCPACalculation.Add(Environment.NewLine).Add("AccumulatedStrengthForNextWave:").Add(AccumulatedStrengthForNextWave.ReadableString);
                tempBuffer_WaveTimeOrCPACalculation.Add(Environment.NewLine).Add(Environment.NewLine).Add("= computation of normalWaveStrength:");
                GetNormalWaveStrength(tempBuffer_WaveTimeOrCPACalculation);
                tempBuffer_WaveTimeOrCPACalculation.Add(Environment.NewLine).Add(Environment.NewLine)
                    .Add("= AccumulatedStrengthForNextWave (after the first wave) is based on, every second, adding ( baseWaveStrength / normalWaveIntervalInSeconds )");
                tempBuffer_WaveTimeOrCPACalculation.Add(Environment.NewLine).Add("computation of baseWaveStrength is the same as normalWaveStrength, but without the entry-point-multiplier and later stuff");
                tempBuffer_WaveTimeOrCPACalculation.Add(Environment.NewLine).Add(Environment.NewLine).Add("= computation of normalWaveIntervalInSeconds:");
                GetNumberOfSecondsBetweenNormalWaves(tempBuffer_WaveTimeOrCPACalculation);
                tempBuffer_WaveTimeOrCPACalculation.Add(Environment.NewLine).Add(Environment.NewLine).Add("so, if you're curious, amountToGainPerSecond is ").Add(normalWaveStrengthGainedPerSecond.ReadableString);
            }
            // The whole accumulated amount, including any overshoot past normalWaveStrength,
            // becomes the wave's strength, and the accumulator starts again from zero.
            keyedWaveStrength = AccumulatedStrengthForNextWave;
            AccumulatedStrengthForNextWave = Mat.Zero;
            // Surplus donated from reinforcements is added once and then cleared, so it goes into
            // this wave only.
            if (SurplusWaveStrengthDonatedFromReinforcements > Mat.Zero) {
                keyedWaveStrength += SurplusWaveStrengthDonatedFromReinforcements;
                SurplusWaveStrengthDonatedFromReinforcements = Mat.Zero;
                if (Game.Instance.GameSettings.EnableAdvancedLogging) {
                    tempBuffer_WaveTimeOrCPACalculation.Add(Environment.NewLine).Add("since player.SurplusWaveStrengthDonatedFromReinforcements > 0 (from donated reinforcement budget that couldn't be used due to capping) :").Add(Environment.NewLine).Add("waveStrength += this.SurplusWaveStrengthDonatedFromReinforcements = ")
                        .Add(keyedWaveStrength.ReadableString);
                }
            }
            if (Game.Instance.GameSettings.EnableAdvancedLogging) {
                Configuration.WriteToInfoFile("LogicLog_AIMechanic_Waves_MainThread.txt", tempBuffer_WaveTimeOrCPACalculation.ToString());
                tempBuffer_WaveTimeOrCPACalculation.Clear();
            }
        }
        int gameSecondToEmerge;
        // Forced waves emerge one second later; normal ones emerge after the announcement lead
        // time.
        if (isForcedWave) {
            gameSecondToEmerge = Game.Instance.GameSecond + 1;
        } else {
            gameSecondToEmerge = Game.Instance.GameSecond + GetNormalWaveAnnouncementLeadTime();
        }
        // At difficulty 8 or more, the first cross-planet wave found in InboundWaves pushes this
        // wave to emerge at least 90 seconds after it; later cross-planet waves in the list are
        // not examined.
        if (AIDifficulty >= 8) {
            for (int i = 0; i < Game.Instance.InboundWaves.Count; i++) {
                InboundWave inboundWave = Game.Instance.InboundWaves[i];
                if (inboundWave.IsCrossPlanetAttack) {
                    int existingWaveGameSecondToEmerge = inboundWave.GameSecondToEmerge;
                    if (gameSecondToEmerge < existingWaveGameSecondToEmerge + 90) {
                        gameSecondToEmerge = existingWaveGameSecondToEmerge + 90;
                    }
                    break;
                }
            }
        }
        bool isCrossPlanetWave = false;
        // Forced waves are never cross-planet. Otherwise, with the beachheads plot active, a
        // GameRandomSim.Next(0, 100) result of 10 or less makes this wave cross-planet.
        if (!isForcedWave && Game.Instance.Options.GetPlayerPlotIntensity(Number, AIPlot.EXP3_Beachheads) >= 1 && Game.Instance.GameRandomSim.Next(0, 100) <= 10) {
            isCrossPlanetWave = true;
        }
        WaveLogic.TriggerNormalWave(this, fgObjectType, forcedPlanetNumber, gameSecondToEmerge, isCrossPlanetWave, keyedWaveStrength, false, -1, string.Empty, WaveOverrideType.NoOverride);
        // In defender campaigns each wave, forced or not, raises AI progression by AIPPerWave, and
        // whether this is player 8 chooses the description key.
        if (Game.Instance.Options.Campaign.IsDefender && Game.Instance.Options.Campaign.AIPPerWave > 0) {
            IncrementAIProgression(Game.Instance.Options.Campaign.AIPPerWave, Language.Current.GetValue((Number != 8) ? "AIPChangeDescription_DefenderCampaignAI2" : "AIPChangeDescription_DefenderCampaignAI1"));
        }
        // These updates run after every triggered wave, forced ones included.
        NumberOfEntryPointsDetectedAfterAnnouncingLastWave = FindNumberOfWaveEligibleHumanPlanets();
        // The next multiplier grows with difficulty and with a roll from GameRandomSim.Next(0,
        // 10), and is exactly 1 when the roll is 0.
        WaitingBasedMultiplierForNextNormalWave = Mat.One + FInt.FromParts(0, 1) * AIDifficulty * Game.Instance.GameRandomSim.Next(0, 10);
        TotalNormalWavesSentThusFar++;
    }

    private FInt GetNormalWaveStrengthGainedPerSecond() {
        FInt baseWaveStrength = GetBaseWaveStrength(null);
        int normalWaveIntervalInSeconds = GetNumberOfSecondsBetweenNormalWaves(null);
        // Spreads one base wave over the interval. Example: difficulty 7 without modifiers gives
        // an interval of 1260 seconds, so a base strength of 2520 adds 2 per call.
        FInt amountToGainPerSecond = baseWaveStrength / normalWaveIntervalInSeconds;
        return amountToGainPerSecond;
    }

    /// <summary>
    /// Outside defender campaigns the interval is floor((14 - AIDifficulty) × 180): 1260 seconds at
    /// difficulty 7 and 720 at difficulty 10. AIMods[2] halves it with integer division and takes
    /// precedence over AIMods[3], which doubles it, so 1260 becomes 630 or 2520.
    /// AITypeData.WaveIntervalMultiplier then scales and truncates the result. Each step is logged
    /// only when LogTarget is non-null.
    /// </summary>
    public int GetNumberOfSecondsBetweenNormalWaves(ZenmevelCharacterBuffer LogTarget) {
        int interval;
        if (Game.Instance.Options.Campaign.IsDefender) {
            interval = GetNormalWaveAnnouncementLeadTime();
            LogTarget?.Add(Environment.NewLine).Add("since defender mode, interval = GetNormalWaveAnnouncementLeadTime() = ").Add(interval);
        } else {
            interval = ((14 - AIDifficulty) * 3 * 60).IntValue;
            LogTarget?.Add(Environment.NewLine).Add("interval = floor( ( 14 - this.AIDifficulty ) * 3 * 60 ) = ").Add(interval);
        }
        if (Game.Instance.Options.AIMods[2]) {
            interval /= 2;
            LogTarget?.Add(Environment.NewLine).Add("Due to AIModifier.DoubleWaves, interval /= 2 = ").Add(interval);
        } else if (Game.Instance.Options.AIMods[3]) {
            interval *= 2;
            LogTarget?.Add(Environment.NewLine).Add("Due to AIModifier.HalfWaves, interval *= 2 = ").Add(interval);
        }
        if (AITypeData.WaveIntervalMultiplier != Mat.One) {
            interval = ((FInt)interval * AITypeData.WaveIntervalMultiplier).IntValue;
            LogTarget?.Add(Environment.NewLine).Add("Due to AITypeData.WaveIntervalMultiplier, interval *= ").Add(AITypeData.WaveIntervalMultiplier.ReadableString).Add(" = ")
                .Add(interval);
        }
        return interval;
    }
}
