/*
 * Seeds the opening state of one planet for one player, on the hosting machine only.
 * CreateStartingUnits places a human's home kit around a spot picked by
 * GetLocationForIrreplaceableThatShouldNotGoNearWormhole, or gives an AI planet its command
 * station plus guardians, guard posts, warp gates and turrets. SetAITechLevel writes the planet's
 * defensive level, final strength and original tech level. CreateStartingUnits reads those three
 * values to size and tier the AI defenses, so they should be set first for its counts to match the
 * planet. Both methods draw from the shared mapRandom, so the order and number of draws shape
 * every later result on the map.
 */
using Zenmevel.Universal;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO.Compression;
using System.IO;

public static partial class AIStartup
{
    public static void CreateStartingUnits(int PlayerNumber, Planet Planet, MersenneTwister mapRandom, bool IsForTutorial, bool IsIntermediateTutorial)
    {
        // Only the host builds starting units, and negative player numbers are ignored outright.
        if (!Game.Instance.IsGameHostNonSim) return;
        if (PlayerNumber < 0) return;

        if ( Planet.IsOffroad )
            return; // no need to generate an AI for this, it can't do anything

        // Reinforcement types are picked before any buying because the pruning calls further down
        // filter the buy lists against them.
        if (Planet.PrimaryReinforcementType == ShipType.None)
            Planet.PickNewReinforcementTypes();

        Player p = Game.Instance.players[PlayerNumber];
        // One pass over all players counts the human-type ones and finds the highest AIDifficulty
        // across everyone, starting from one. The count gates the mobile builder, and the
        // difficulty gates the mercenary dock, settlements and pods.
        int playerCount = 0;
        Player otherP;
        FInt AIDifficultyHighest = Mat.One;
        for (int i = 0; i < Game.Instance.players.Length; i++)
        {
            otherP = Game.Instance.players[i];

            if ( otherP.Type == PlayerType.Player )
                playerCount++;

            if (otherP.AIDifficulty > AIDifficultyHighest)
                AIDifficultyHighest = otherP.AIDifficulty;
        }

        if (p.Type == PlayerType.Player)
        {
            // Advances mapRandom once per planet number, so the draws that follow differ by planet
            // index.
            for (int i = 0; i < Planet.PlanetNumber; i++)
                mapRandom.Next(); //needed to keep the AI generation in line with what it was on the Linux version, where this is different for some reason -- I guess the planet map looks different when rasterized differently?


            // Called for every human player, even one without a home station, so it always
            // consumes mapRandom draws. The hero ship below also uses this point.
            ZenmevelPoint start = GetLocationForIrreplaceableThatShouldNotGoNearWormhole(Planet, false, mapRandom);
            // Home kit layout, with every object placed at a fixed offset from the start point.
            if ( p.GetStartsWithHumanHomeCommandStation() )
            {
                // The defender campaign swaps the home station for a Mark III station. Further
                // down it also swaps the second drone and the scouts for a factory and an advanced
                // starship constructor.
                if (Game.Instance.Options.Campaign.IsDefender)
                    Game.Instance.AddFgObject(Game.Instance.GetNextFGObjectNumber(), start.X, start.Y, Planet, ForegroundObjectType.OrbitalCommandStationIII, PlayerNumber, false, false, false, false, false, true, false, ActionStatus.Normal, null, -1, false);
                else
                    Game.Instance.AddFgObject(Game.Instance.GetNextFGObjectNumber(), start.X, start.Y, Planet, ForegroundObjectType.OrbitalCommandStationHome, PlayerNumber, false, false, false, false, false, true, false, ActionStatus.Normal, null, -1, false);

                if (Game.Instance.Options.HasHeavyDefense)
                {
                    if ( !IsForTutorial || IsIntermediateTutorial )
                        Game.Instance.AddFgObject(Game.Instance.GetNextFGObjectNumber(), start.X - 400, start.Y, Planet, ForegroundObjectType.PlayerHomeForceFieldGenerator, PlayerNumber, false, false, false, false, false, true, false, ActionStatus.Normal, null, -1, false);
                }
                Game.Instance.AddFgObject(Game.Instance.GetNextFGObjectNumber(), start.X, start.Y + 400, Planet, ForegroundObjectType.EnergyCollector, PlayerNumber, false, false, false, false, false, true, false, ActionStatus.Normal, null, -1, false);
                Game.Instance.AddFgObject(Game.Instance.GetNextFGObjectNumber(), start.X - 500, start.Y, Planet, ForegroundObjectType.ScienceLab, PlayerNumber, false, false, false, false, false, true, false, ActionStatus.Normal, null, -1, false);

                Game.Instance.AddFgObject(Game.Instance.GetNextFGObjectNumber(), start.X - 600, start.Y + 400, Planet, ForegroundObjectType.EngineerDroneII, PlayerNumber, false, false, false, false, false, true, false, ActionStatus.Normal, null, -1, false);
                if (!Game.Instance.Options.Campaign.IsDefender)
                {
                    Game.Instance.AddFgObject(Game.Instance.GetNextFGObjectNumber(), start.X - 520, start.Y + 400, Planet, ForegroundObjectType.EngineerDroneII, PlayerNumber, false, false, false, false, false, true, false, ActionStatus.Normal, null, -1, false);

                    Game.Instance.AddFgObject(Game.Instance.GetNextFGObjectNumber(), start.X - 600, start.Y + 500, Planet, ForegroundObjectType.ArmoredScout, PlayerNumber, false, false, false, false, false, true, false, ActionStatus.Normal, null, -1, false);
                    Game.Instance.AddFgObject(Game.Instance.GetNextFGObjectNumber(), start.X - 520, start.Y + 500, Planet, ForegroundObjectType.ArmoredScout, PlayerNumber, false, false, false, false, false, true, false, ActionStatus.Normal, null, -1, false);
                }
                // The mobile builder is given only when more than one human-type player exists and
                // this is not a tutorial.
                if ( playerCount > 1 && !IsForTutorial )
                    Game.Instance.AddFgObject(Game.Instance.GetNextFGObjectNumber(), start.X - 290, start.Y + 740, Planet, ForegroundObjectType.MobileBuilder, PlayerNumber, false, false, false, false, false, true, false, ActionStatus.Normal, null, -1, false);

                Game.Instance.AddFgObject(Game.Instance.GetNextFGObjectNumber(), start.X + 800, start.Y, Planet, ForegroundObjectType.SpaceDock, PlayerNumber, false, false, false, false, false, true, false, ActionStatus.Normal, null, -1, false);
                // In the defender campaign the mercenary dock is never placed, because the else-if
                // only runs when IsDefender is false.
                if (Game.Instance.Options.Campaign.IsDefender)
                {
                    Game.Instance.AddFgObject(Game.Instance.GetNextFGObjectNumber(), start.X + 800, start.Y - 600, Planet, ForegroundObjectType.AdvancedFactory, PlayerNumber, false, false, false, false, false, false, false, ActionStatus.Normal, null, -1, false);
                    Game.Instance.AddFgObject(Game.Instance.GetNextFGObjectNumber(), start.X + 800, start.Y - 600, Planet, ForegroundObjectType.AdvancedStarshipConstructor, PlayerNumber, false, false, false, false, false, false, false, ActionStatus.Normal, null, -1, false);
                }
                else if ( AIDifficultyHighest >= 7 && !IsForTutorial )
                     Game.Instance.AddFgObject(Game.Instance.GetNextFGObjectNumber(), start.X + 800, start.Y - 600, Planet, ForegroundObjectType.MercenarySpaceDock, PlayerNumber, false, false, false, false, false, true, false, ActionStatus.Normal, null, -1, false);

                if ( !IsForTutorial || IsIntermediateTutorial )
                    Game.Instance.AddFgObject(Game.Instance.GetNextFGObjectNumber(), start.X + 800, start.Y + 400, Planet, ForegroundObjectType.StarshipConstructor, PlayerNumber, false, false, false, false, false, true, false, ActionStatus.Normal, null, -1, false);
                // Basic tutorials skip the constructor, settlements, pods and harvesters. The
                // intermediate tutorial gets the constructor and harvesters, but no settlements or
                // pods.
                if (!IsForTutorial || IsIntermediateTutorial)
                {
                    if ( !IsIntermediateTutorial )
                    {
                        if (AIDifficultyHighest >= 6)
                        {
                            // One settlement per difficulty step above five, spaced 200 apart. For
                            // example, a highest difficulty whose IntValue is 8 gives 3
                            // settlements, at X-1200, X-1000 and X-800.
                            int num = AIDifficultyHighest.IntValue - 5;
                            for (int i = 0; i < num; i++)
                                Game.Instance.AddFgObject(Game.Instance.GetNextFGObjectNumber(), start.X - 1200 + (200 * i), start.Y + 900, Planet, ForegroundObjectType.HomeHumanSettlement, PlayerNumber, false, false, false, false, false, true, false, ActionStatus.Normal, null, -1, false);
                        }
                        if (AIDifficultyHighest >= 7)
                        {
                            // Ten pods per step above six, laid out in rows. The row resets once
                            // count passes 10, so each row holds 11 pods, and xOffset actually
                            // moves the next row down on Y by 120. For example, difficulty 8 gives
                            // 20 pods: 11 in the first row and 9 in the second.
                            int num = (AIDifficultyHighest.IntValue - 6) * 10;
                            int count = 0;
                            int xOffset = 0;
                            for (int i = 0; i < num; i++)
                            {
                                Game.Instance.AddFgObject(Game.Instance.GetNextFGObjectNumber(), start.X - 1400 + (120 * count), start.Y + 1100 + xOffset, Planet, ForegroundObjectType.HumanCryogenicPod, PlayerNumber, false, false, false, false, false, true, false, ActionStatus.Normal, null, -1, false);
                                count++;
                                if (count > 10)
                                {
                                    count = 0;
                                    xOffset += 120;
                                }
                            }
                        }
                    }

                    // A metal harvester is placed on each energy capsule's center.
                    foreach(OtherObject o in Planet.FgEnergyCapsules)
                        Game.Instance.AddFgObject(Game.Instance.GetNextFGObjectNumber(), o.LocationCenter.X, o.LocationCenter.Y, Planet, ForegroundObjectType.MetalHarvester, PlayerNumber, false, false, false, false, false, false, false, ActionStatus.Normal, null, -1, false);
                }
            }

            // Sits outside the home-station block, so any human player gets the starting hero at
            // the start point, as long as they have a hero type and no hero ship yet.
            ForegroundObjectType fgoType = p.GetStartingHeroUnitType();
            if (fgoType != ForegroundObjectType.None && p.HumanHeroShips.Count <= 0 )
                Game.Instance.AddFgObject(Game.Instance.GetNextFGObjectNumber(), start.X, start.Y, Planet, fgoType, PlayerNumber, false, false, false, false, false, true, false, ActionStatus.Normal, null, -1, false); // This is the actual hero ship; so, if there is no actual hero, we'll skip this
        }
        else if (p.Type == PlayerType.AI)
        {
            // The subcommander is chosen once per planet and kept on later calls. Its data then
            // decides where the command station is tried.
            if ( Planet.SubcommanderType == AISubcommanderType.None )
                Planet.SubcommanderType = p.AITypeData.SelectSubcommanderTypeForPlanet(Planet, mapRandom);
            AISubcommanderTypeData subCommanderTypeData = AISubcommanderTypeData.Lookup[(int)Planet.SubcommanderType];

            // A command station is bought only when the planet has none. Its type depends on
            // whether this planet is the AI's own home.
            if (Planet.OrbitalCommandStation == null)
            {
                ForegroundObjectType stationType;
                if (Planet.PlayerHomePlanet == p.Number)
                    stationType = p.AIPlayersOnly_GetHomeCommandStationType();
                else
                    stationType = p.AIPlayersOnly_GetNormalOrbitalCommandStationType(Planet, mapRandom);

                ZenmevelPoint point = subCommanderTypeData.GetPointToTryForCommandStation(stationType, Planet, mapRandom);
                AIBuyShip(stationType, p.Number, Planet.PlanetNumber, point, -1, AIBuyShipType.ExistedSinceStart);
            }

            // Tutorials stop here on purpose. The second check exits when the purchase produced no
            // station, since everything below needs its location and object number.
            if (IsForTutorial)
                return; //do not generate more than the bare bones for the tutorial
            if ( Planet.OrbitalCommandStation == null )
                return; // none were created, we can stop here

            // Make defenses
            Buy[] supportBuyCategories = p.AIBuyCategoriesBase;
            // All defenses below are bought around the command station's center.
            ZenmevelPoint pos = Planet.OrbitalCommandStation.LocationCenter;
            double PercentDefensive = p.AITypeData.StartupOnly_PercentDefensive;
            double PercentExplosive = p.AITypeData.StartupOnly_PercentExplosive;
            List<ForegroundObjectType> undefendedOffensiveShipsToCreate = new List<ForegroundObjectType>();
            List<ForegroundObjectType> guardPostsToCreate = new List<ForegroundObjectType>();
            bool hasDefensesStrong = false;
            bool hasDefensesSmall = false;
            int assaultMechsToMake = 0;
            int swarmersToMake = 0;
            int extraGuardianShips = 0;
            double barricadesToMake = 0;
            int numWarpgates = 1;
            bool addHighPriorityAI = false;
            // The AI's own home gets both defense tiers, the high-priority core field, no warp
            // gate, and random extra guardians, swarmers and barricades. Core planets roll their
            // defense tiers against AIDefensiveLevel and get two warp gates. Other planets not
            // next to a human home roll against much wider ranges, so defenses there are rarer.
            // Planets beside a human home keep the defaults: no defense tiers, one warp gate and
            // no extras.
            if ( Planet.PlayerHomePlanet == PlayerNumber )
            {
                hasDefensesStrong = true;
                hasDefensesSmall = true;
                addHighPriorityAI = true;
                numWarpgates = 0;
                extraGuardianShips = mapRandom.Next(2, 4);
                swarmersToMake = mapRandom.Next(1, 3);
                barricadesToMake = mapRandom.Next(80, 200);
            }
            else if ( Planet.IsCoreAIPlanet )
            {
                hasDefensesStrong = mapRandom.Next(0, 10) <= Planet.AIDefensiveLevel;
                hasDefensesSmall = mapRandom.Next(0, 15) <= Planet.AIDefensiveLevel;
                numWarpgates = 2;
                addHighPriorityAI = true;

                extraGuardianShips = mapRandom.Next(1, 2);
                swarmersToMake = mapRandom.Next(1, 3);
                barricadesToMake = mapRandom.Next(30, 70);
            }
            else if ( !Planet.GetHasAdjacentHumanHomeworld() )
            {
                hasDefensesStrong = mapRandom.Next(0, 150) <= Planet.AIDefensiveLevel;
                hasDefensesSmall = mapRandom.Next(0, 100) <= Planet.AIDefensiveLevel;
                swarmersToMake = (mapRandom.Next(1, 100) <= 4) ? 1 : 0;
                assaultMechsToMake = (mapRandom.Next(1, 100) <= 12) ? 1 : 0;
            }
            // Difficulty 7 or more doubles the special extras. A zero count stays zero.
            if ( p.AIDifficulty >= 7 )
            {
                assaultMechsToMake *= 2;
                swarmersToMake *= 2;
                extraGuardianShips *= 2;
            }

            // itemCount scales the planet's final strength by the expectation constant.
            // Multiplying it back by the same constant gives a whole base count tied to that
            // strength, which is then scaled by the unit-cap option and never allowed below 5.
            double itemCount = Planet.AIStrengthLevelFinal / BalanceConstants.AI_STRENGTH_MAX_EXPLICIT_EXPECTATION; // kinda-sorta relaxed from original calc, where it was 100 not 800.  Integers are slowing us down.
            int BaseCount = (int)Math.Round(BalanceConstants.AI_STRENGTH_MAX_EXPLICIT_EXPECTATION * itemCount); // very explicitly ints, and very explicitly rounded.  The following round trips does that
            BaseCount = (BaseCount * Game.Instance.Options.UnitCapScale.AIShipCountScale).IntValue;
            if (BaseCount < 5) BaseCount = 5;
            // The base count is split by the AI type's fractions. For example, a base of 100 with
            // 0.3 defensive and 0.1 explosive gives 30 defense posts, 10 explosives and 60 for the
            // general pool.
            int DefenseCount = (int)Math.Round(BaseCount * PercentDefensive);
            int ExplosiveCount = (int)Math.Round(BaseCount * PercentExplosive);
            int unbuiltShipsToBuild = BaseCount - DefenseCount - ExplosiveCount;
            // Barricades scale with the same itemCount. For example, 100 barricades at itemCount
            // 0.5 gives 50.
            int RemainingBarricades = (int)Math.Round(barricadesToMake * itemCount); //just barricades
            // Without heavy defense, the fortress is skipped and its weight goes into the general
            // post pool instead.
            if ( hasDefensesStrong )
            {
                if (Game.Instance.Options.HasHeavyDefense)
                    AIBuyShip(ForegroundObjectType.AIFortressIII, PlayerNumber, Planet.PlanetNumber, pos, -1, AIBuyShipType.ExistedSinceStart);
                else
                    unbuiltShipsToBuild += 40; //have to make up for the fortress, consumes 40 DefenseCount
            }
            // On the spokes map, a hub with five or more links always gets a core force field, and
            // the small-defense tiers are not used there.
            if ( Game.Instance.Options.MapStyle == MapStyle.EXP1_Spokes && Planet.LinkedPlanets.Count >= 5 )
                AIBuyShip(ForegroundObjectType.CoreAIForceField, PlayerNumber, Planet.PlanetNumber, pos, -1, AIBuyShipType.ExistedSinceStart);
            else if (hasDefensesSmall)
            {
                if (Game.Instance.Options.HasHeavyDefense)
                {
                    if ( addHighPriorityAI )
                        AIBuyShip(ForegroundObjectType.CoreAIForceField, PlayerNumber, Planet.PlanetNumber, pos, -1, AIBuyShipType.ExistedSinceStart);
                    if ( Planet.AIOriginalTechLevel > 2 )
                        AIBuyShip(ForegroundObjectType.AIForceFieldIII, PlayerNumber, Planet.PlanetNumber, pos, -1, AIBuyShipType.ExistedSinceStart);
                    else
                        AIBuyShip(ForegroundObjectType.AIForceFieldII, PlayerNumber, Planet.PlanetNumber, pos, -1, AIBuyShipType.ExistedSinceStart);
                }
                else
                    unbuiltShipsToBuild += 30; //have to make up for the forcefield, consumes 30 DefenseCount
            }
            unbuiltShipsToBuild += 9; // give anyone defenses beyond just the CC

            // Make the buys
            List<ForegroundObjectType> typesForGuardianArmy;
            // Guardians are bought unless the AI uses only starships without also using only
            // guardians. An AI that uses only guardians tripples its first nonzero extra category,
            // or gets three assault mechs if every category is zero.
            if (!p.AITypeData.UsesOnlyStarships || p.AITypeData.UsesOnlyGuardians)
            {
                // Core planets and planets whose home owner number is 8 or higher draw from the
                // tier V guardian list instead of tier I.
                typesForGuardianArmy = supportBuyCategories[(int)BuyCategory.MainCombatGuardiansI].SubTypes;
                if (Planet.IsCoreAIPlanet || Planet.PlayerHomePlanet >= 8)
                    typesForGuardianArmy = supportBuyCategories[(int)BuyCategory.MainCombatGuardiansV].SubTypes;
                if ( p.AITypeData.UsesOnlyGuardians )
                {
                    if ( extraGuardianShips > 0 )
                        extraGuardianShips *= 3;
                    else if ( swarmersToMake > 0 )
                        swarmersToMake *= 3;
                    else if ( assaultMechsToMake > 0 )
                        assaultMechsToMake *= 3;
                    else
                        assaultMechsToMake = 3;
                }
                // Each extra is drawn from its own category using AILoop's random, not mapRandom.
                // If a category list is empty, the leftover count turns into general posts: 40 per
                // guardian, 20 per assault mech and 30 per swarmer.
                for (; extraGuardianShips > 0 && typesForGuardianArmy.Count > 0; extraGuardianShips--)
                    undefendedOffensiveShipsToCreate.Add(typesForGuardianArmy[AILoop.Instance.AIRandom.Next(0, typesForGuardianArmy.Count)]);
                if (extraGuardianShips > 0)
                    unbuiltShipsToBuild += extraGuardianShips * 40;
                typesForGuardianArmy = supportBuyCategories[(int)BuyCategory.SupportCorps].SubTypes;
                for (; assaultMechsToMake > 0 && typesForGuardianArmy.Count > 0; assaultMechsToMake--)
                    undefendedOffensiveShipsToCreate.Add(typesForGuardianArmy[AILoop.Instance.AIRandom.Next(0, typesForGuardianArmy.Count)]);
                if (assaultMechsToMake > 0)
                    unbuiltShipsToBuild += assaultMechsToMake * 20;
                typesForGuardianArmy = supportBuyCategories[(int)BuyCategory.AIGuardiansI].SubTypes;
                for (; swarmersToMake > 0 && typesForGuardianArmy.Count > 0; swarmersToMake--)
                    undefendedOffensiveShipsToCreate.Add(typesForGuardianArmy[AILoop.Instance.AIRandom.Next(0, typesForGuardianArmy.Count)]);
                if (swarmersToMake > 0)
                    unbuiltShipsToBuild += swarmersToMake * 30;
            }


            // Barricades come from the Defense category after pruning against the planet's
            // reinforcement types. If none remain, each missing barricade adds 3 general posts.
            if (!p.AITypeData.UsesOnlyStarships && !p.AITypeData.UsesOnlyGuardians)
            {
                typesForGuardianArmy = supportBuyCategories[(int)BuyCategory.Defense].SubTypes;
                typesForGuardianArmy = ReinforcementLogic.PruneFGTypeListAccordingToPlanetReinforcementTypes(typesForGuardianArmy, Planet, p);

                for (; RemainingBarricades > 0 && typesForGuardianArmy.Count > 0; RemainingBarricades--)
                    guardPostsToCreate.Add(typesForGuardianArmy[mapRandom.Next(0, typesForGuardianArmy.Count)]);
                if (RemainingBarricades > 0)
                    unbuiltShipsToBuild += RemainingBarricades * 3;
            }


            // Warp gates are never added for an AI type with warp-jumper logic, whatever
            // numWarpgates is.
            for ( int i = 0;  i < numWarpgates; i++ )
            {
                if ( !p.AITypeData.GetsWarpJumperLogic ) //warpjumper's whines if there's a warpgate in the way
                    undefendedOffensiveShipsToCreate.Add( ForegroundObjectType.WarpGate  );
            }

            ForegroundObjectType fgoType = ForegroundObjectType.None;
            typesForGuardianArmy = supportBuyCategories[(int)BuyCategory.Experimental].SubTypes;
            if ( p.AITypeData.GetsExperimentalistLogic && typesForGuardianArmy.Count > 0 )
            {
                // Four independent 50 percent rolls, so an experimentalist gets between zero and
                // four random experimentals.
                for (int i = 0; i < 4; i++)
                {
                    if (AILoop.Instance.AIRandom.Next(0, 100) < 50)
                        undefendedOffensiveShipsToCreate.Add(typesForGuardianArmy[AILoop.Instance.AIRandom.Next(0, typesForGuardianArmy.Count)]);
                }
            }

            typesForGuardianArmy = supportBuyCategories[(int)BuyCategory.Turret].SubTypes;
            if ( typesForGuardianArmy.Count > 0 && p.AITypeData.GetsMineEnthusiastLogic )
            {
                // The turret count grows with effective difficulty and planet strength. For
                // example, difficulty 7 and strength 80 gives 7 * 8 * (100 / 100) = 56 turrets.
                int count = ( p.StartupEffectiveAIDifficulty * 8 * ((Planet.AIStrengthLevel + 20) / (FInt)100) ).IntValue;
                for (int i = 0; i < count; i++)
                    undefendedOffensiveShipsToCreate.Add(typesForGuardianArmy[mapRandom.Next(0, typesForGuardianArmy.Count)]);
            }


            // Guard posts apply only to AI types that use neither starships only nor guardians
            // only. The tier follows the planet's original tech level set by SetAITechLevel, and
            // the defense share is filled from it.
            if (!p.AITypeData.UsesOnlyStarships && !p.AITypeData.UsesOnlyGuardians)
            {
                if ( Planet.AIOriginalTechLevel == BalanceConstants.AI_TECH_HIGHEST)
                    typesForGuardianArmy = supportBuyCategories[(int)BuyCategory.AIGuardPostsIV].SubTypes;
                else if (Planet.AIOriginalTechLevel == 3)
                    typesForGuardianArmy = supportBuyCategories[(int)BuyCategory.AIGuardPostsIII].SubTypes;
                else if (Planet.AIOriginalTechLevel == 2)
                    typesForGuardianArmy = supportBuyCategories[(int)BuyCategory.AIGuardPostsII].SubTypes;
                else
                    typesForGuardianArmy = supportBuyCategories[(int)BuyCategory.AIGuardPostsI].SubTypes;

                typesForGuardianArmy = ReinforcementLogic.PruneFGTypeListAccordingToPlanetReinforcementTypes(typesForGuardianArmy, Planet, p);

                while (DefenseCount > 0 && typesForGuardianArmy.Count > 0)
                {
                    DefenseCount--;
                    fgoType = typesForGuardianArmy[mapRandom.Next(0, typesForGuardianArmy.Count)];
                    guardPostsToCreate.Add(fgoType);
                }

                // The general pool, holding everything redirected above plus the 9 extra posts, is
                // filled from the tech-level post list. Any tech level other than 1, 2 or 3 uses
                // the TL4 list.
                if ( Planet.AIOriginalTechLevel == 1 )
                    typesForGuardianArmy = supportBuyCategories[(int)BuyCategory.TL1Posts].SubTypes;
                else if (Planet.AIOriginalTechLevel == 2)
                    typesForGuardianArmy = supportBuyCategories[(int)BuyCategory.TL2Posts].SubTypes;
                else if (Planet.AIOriginalTechLevel == 3)
                    typesForGuardianArmy = supportBuyCategories[(int)BuyCategory.TL3Posts].SubTypes;
                else
                    typesForGuardianArmy = supportBuyCategories[(int)BuyCategory.TL4Posts].SubTypes;

                typesForGuardianArmy = ReinforcementLogic.PruneFGTypeListAccordingToPlanetReinforcementTypes(typesForGuardianArmy, Planet, p);

                // Both fill loops stop early if pruning emptied the list, and the unused count is
                // then dropped.
                while (unbuiltShipsToBuild > 0 && typesForGuardianArmy.Count > 0)
                {
                    unbuiltShipsToBuild--;
                    fgoType = typesForGuardianArmy[mapRandom.Next(0, typesForGuardianArmy.Count)];
                    guardPostsToCreate.Add(fgoType);
                }
            }

            // Free-roaming units and guard posts are bought as two separate lists around the
            // station and tied to its object number. They differ only in the final flag.
            PreGameAIBuyShipsFromList(undefendedOffensiveShipsToCreate, p.Number, Planet.PlanetNumber, pos, Planet.OrbitalCommandStation.FGObjectNumber, p.UnitTypes, false);
            PreGameAIBuyShipsFromList(guardPostsToCreate, p.Number, Planet.PlanetNumber, pos, Planet.OrbitalCommandStation.FGObjectNumber, p.UnitTypes, true);
        }
    }

    public static ZenmevelPoint GetLocationForIrreplaceableThatShouldNotGoNearWormhole(Planet Planet, bool TryForReallyOutOfTheWay, MersenneTwister Random)
    {
        // Delegates with guard-post avoidance turned off.
        return GetLocationForIrreplaceableThatShouldNotGoNearWormhole(Planet, TryForReallyOutOfTheWay, false, Random);
    }
    public static ZenmevelPoint GetLocationForIrreplaceableThatShouldNotGoNearWormhole(Planet Planet, bool TryForReallyOutOfTheWay, bool AlsoAvoidGuardPosts, MersenneTwister Random)
    {
        // Wormholes, resources and command posts are read once and reused on every attempt.
        List<OtherObject> nearbyWormholes = Planet.FgWormholes;
        List<OtherObject> nearbyResources = Planet.FgResources;
        List<ForegroundObject> nearbyGuardPosts = Planet.CommandPosts;
        if (TryForReallyOutOfTheWay)
        {
            // Out-of-the-way mode checks 36 points on a circle of radius 52000, one every 10 units
            // of angle. It keeps the point whose nearest wormhole is farthest away, and optionally
            // also whose nearest command post is farthest.
            int radiusToSearchFor = 52000;
            ZenmevelPoint pointToReturn = ZenmevelPoint.ZeroZeroInstance;
            int farthestNearestWormhole = -1;
            for (int i = 0; i < 360; i += 10)
            {
                //this whole loop is about finding the corner that is nearest a wormhole, so we can avoid it
                ZenmevelPoint point = Mat.GetPointFromCircleCenter(ZenmevelPoint.ZeroZeroInstance, radiusToSearchFor, i);
                // With no wormholes and no posts counted, every point keeps this large sentinel
                // distance. The first point checked then wins, since later ones only replace it
                // when strictly farther.
                int nearestWormholeDistance = 9000000;
                foreach (OtherObject fgo in nearbyWormholes)
                    nearestWormholeDistance = Math.Min(nearestWormholeDistance, Mat.ApproxDistanceBetweenPointsFast(point, fgo.LocationCenter));
                if (AlsoAvoidGuardPosts)
                {
                    foreach (ForegroundObject fgo in nearbyGuardPosts)
                        nearestWormholeDistance = Math.Min(nearestWormholeDistance, Mat.ApproxDistanceBetweenPointsFast(point, fgo.LocationCenter));
                }

                if (farthestNearestWormhole == -1 || nearestWormholeDistance > farthestNearestWormhole)
                {
                    pointToReturn = point;
                    farthestNearestWormhole = nearestWormholeDistance;
                }
            }
            if (farthestNearestWormhole == -1)
                return GetLocationForIrreplaceableThatShouldNotGoNearWormhole(Planet, false, Random);
            return pointToReturn;
        }
        else
        {
            bool needsNewLocation = true;
            ZenmevelPoint point = ZenmevelPoint.Create(0, 0);
            int tries = 0;
            while (needsNewLocation)
            {
                // Random mode keeps drawing points from the origin with bounds 600 and 51100 until
                // a point clears both wormholes and resources.
                point = Mat.GetRandomPointFromCircleCenter(Random, ZenmevelPoint.Create(0, 0), 600, 51100, false);
                needsNewLocation = false;
                foreach (OtherObject fgo in nearbyWormholes)
                    if (Mat.ApproxDistanceBetweenPointsFast(fgo.LocationCenter, point) < (tries < 100 ? 20000 : tries < 200 ? 15000 : tries < 300 ? 10000 : 600))
                    {
                        needsNewLocation = true;
                        break;
                    }
                // tries is increased before the resource check, so resource clearance also loosens
                // faster: 2000 for the first 10 tries, then 1500 until 20, 1000 until 30, and 600
                // after that. A wormhole failure skips the resource check for that attempt.
                tries++;
                if (needsNewLocation)
                    continue;
                foreach (OtherObject fgo in nearbyResources)
                    if (Mat.ApproxDistanceBetweenPointsFast(fgo.LocationCenter, point) < (tries < 10 ? 2000 : tries < 20 ? 1500 : tries < 30 ? 1000 : 600))
                    {
                        needsNewLocation = true;
                        break;
                    }
            }
            return point;
        }
    }


    /// <summary>
    /// Sets the planet's defensive level, final strength and original tech level for this AI
    /// player. CreateStartingUnits later reads all three to size and tier the planet's defenses.
    /// </summary>
    public static void SetAITechLevel(int PlayerNumber, Planet Planet, MersenneTwister mapRandom)
    {
        if (!Game.Instance.IsGameHostNonSim) return;
        if (PlayerNumber < 0) return; // and pray it's not an exploit

        //the AI buys, then this is the level it is buying at.
        int humanPlayerCount = 0;
        // Counts planets that have a home owner number from 0 to 7. That count is the human-home
        // multiplier in the strength formula.
        foreach (Planet planet in Game.Instance.planets)
        {
            // Counts planets with a home owner from 0 to 7. The adjacency check further down uses
            // the same upper bound of less than 8.
            if (planet.PlayerHomePlanet >= 0 && planet.PlayerHomePlanet < 8)
                humanPlayerCount++;
        }

        Player p = Game.Instance.players[PlayerNumber];
        int baseLevel = 1;
        // Strength starts as the number of human homes times the effective difficulty, and a
        // defensive level is multiplied in below. strengthPercent turns the planet's 0 to 100
        // strength into a fraction.
        FInt strengthModifier = (FInt)humanPlayerCount * (FInt)p.StartupEffectiveAIDifficulty;
        double strengthPercent = Planet.AIStrengthLevel / 100d;

        if (p.AIDifficulty >= 4) baseLevel = 2;

        int RegularPlanetDefensiveLevel = (int)p.AITypeData.StartupOnly_RegularPlanetDefensiveLevel;
        int CorePlanetDefensiveLevel = (int)p.AITypeData.StartupOnly_CorePlanetDefensiveLevel;
        int HomePlanetDefensiveLevel = (int)p.AITypeData.StartupOnly_HomePlanetDefensiveLevel;
        // The AI's home and core planets start at the highest tech level and use their full
        // defensive level. Regular planets first scale their level by strength. For example, 2
        // homes, difficulty 7, level 10 and strength 50 give 2 * 7 * round(5) = 70.
        if (Planet.PlayerHomePlanet == PlayerNumber)
        {
            baseLevel = BalanceConstants.AI_TECH_HIGHEST;
            strengthModifier *= HomePlanetDefensiveLevel;
            Planet.AIDefensiveLevel = HomePlanetDefensiveLevel;
        }
        else if (Planet.IsCoreAIPlanet)
        {
            baseLevel = BalanceConstants.AI_TECH_HIGHEST;
            strengthModifier *= CorePlanetDefensiveLevel;
            Planet.AIDefensiveLevel = CorePlanetDefensiveLevel;
        }
        else
        {
            strengthModifier *= (int)Math.Round(RegularPlanetDefensiveLevel * strengthPercent);  //KILLSWITCH this works well if the give is not ideal, but it does mean that the level is set based only on the setup
            Planet.AIDefensiveLevel = RegularPlanetDefensiveLevel;
        }
        Planet.AIStrengthLevelFinal = strengthModifier.IntValue;

        // val expresses the final strength against the expectation constant as a whole percentage.
        // It drives the tech-level rolls below.
        double strengthClimb = Planet.AIStrengthLevelFinal / BalanceConstants.AI_STRENGTH_MAX_EXPLICIT_EXPECTATION; // kinda-sorta relaxed from original calc, where it was 100 not 800.  Integers are slowing us down.
        int val = (int)Math.Round(strengthClimb * 100);

        bool planetNotNextToHumans = !Planet.GetHasAdjacentHumanHomeworld();
        if (planetNotNextToHumans)
        {
            // Away from human homes, a low-tech planet jumps to the highest level when val is 100
            // or more. Otherwise it tries highest, then 3, then 2, each roll hitting on 0 or 1 out
            // of a range that shrinks as val grows. Higher strength therefore raises the odds of
            // an upgrade.
            if (baseLevel <= 2)
            {
                //for really high value stuff
                if (val >= 100)
                    baseLevel = BalanceConstants.AI_TECH_HIGHEST;
                else if (mapRandom.Next(0, 101 - val) <= 1)
                    baseLevel = BalanceConstants.AI_TECH_HIGHEST;
                else if (mapRandom.Next(0, 101 - val) <= 1)
                    baseLevel = 3;
                else if (mapRandom.Next(0, 101 - val) <= 1)
                    baseLevel = 2;
            }
            // The planet's upgrade amount is added on top and capped at the highest tech level.
            if ( Planet.AIUpgradeTechLevelAmount > 0 )
            {
                baseLevel += Planet.AIUpgradeTechLevelAmount;
                if (baseLevel > BalanceConstants.AI_TECH_HIGHEST)
                    baseLevel = BalanceConstants.AI_TECH_HIGHEST;
            }
        }
        // An AI type with high-tech logic never goes below level 3 at this point.
        if (p.AITypeData.GetsHighTechLevels && baseLevel < 3)
            baseLevel = 3;

        // Checks linked planets directly for a home owner from 0 to 7.
        bool anyAdjacentPlayerHome = false;
        foreach (Planet otherPlanet in Planet.LinkedPlanets)
        {
            if (otherPlanet.PlayerHomePlanet >= 0 && otherPlanet.PlayerHomePlanet < 8)
            {
                anyAdjacentPlayerHome = true;
                break;
            }
        }
        // A planet beside a human home, with no upgrade amount and a level above 1, drops one
        // level when a 0 to 800 draw beats its final strength. Weaker planets are more likely to
        // drop. For example, strength 70 drops on most draws.
        if (Planet.AIUpgradeTechLevelAmount <= 0 && anyAdjacentPlayerHome && baseLevel > 1 && mapRandom.Next(0, 800) > Planet.AIStrengthLevelFinal)
            baseLevel--;

        // Nomad planets always end at the highest tech level, overriding every adjustment above.
        if (Planet.IsNomad)
            baseLevel = BalanceConstants.AI_TECH_HIGHEST;

        Planet.AIOriginalTechLevel = baseLevel;
    }
}
