/*
 * Turns the choices made in the lobby into a started game, one numbered step per call.
 * ContinueStartingGameFromLobby copies the player and AI choices, loads content in stages, and
 * assigns home planets to the humans and to the two AI players in slots 8 and 9. It then splits
 * the rest of the map between those two AIs, upgrades and populates their planets, unlocks ship
 * types and ends with a full sync. CopyGameSetupFromLobbyWindowsToGameSettingsLastLobbyValues is
 * called from its first step and records every lobby control in GameSettings. The shared map
 * random stream and the two AI home planets are fields that carry state from step to step, and
 * they are cleared on success or on failure. Most placement draws come from that one seeded
 * stream, so the order of the steps, and of the draws inside them, decides the resulting map.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class Game
{
    /// <summary>
    /// Runs only the step named by CurrentMultiStageProcessStep and shows a progress message for
    /// it. It returns true when another call is wanted. It returns false when the running process
    /// is not a lobby start, after the last step, or when any step throws. This method never
    /// changes the step number itself.
    /// </summary>
    bool ContinueStartingGameFromLobby()
    {
        if (CurrentMultiStageProcess != MultiStageProcessType.StartGameFromLobby)
        {
            return false;
        }
        // gameSettings holds the "Last" lobby values that are saved to disk. lobbyOptions and
        // lobbyPlayer are the lobby windows those values are read from.
        GameSettings gameSettings = Instance.GameSettings;
        LobbyOptions lobbyOptions = LobbyOptions.Instance;
        LobbyPlayer lobbyPlayer = LobbyPlayer.Instance;

        try
        {
            switch (CurrentMultiStageProcessStep)
            {
                case 0:  // Save all lobby settings to actual game.
                    // Any minor faction with a positive setting that is missing from the freshly
                    // filled working list has its setting forced to 0. This keeps factions that
                    // are not currently available out of the game.
                    AIMinorFactionData.FillWorkingList();
                    foreach (AIMinorFactionData type in AIMinorFactionData.List)
                    {
                        if (AIMinorFactionData.WorkingList.Contains(type))
                        {
                            continue;
                        }
                        if (Instance.Options.AIMinorFactions[(int)type.Type] > 0)
                        {
                            Instance.Options.AIMinorFactions[(int)type.Type] = 0;
                        }
                    }
                    //human players
                    for (int humanPlayerControlSetIndex = 0; humanPlayerControlSetIndex < lobbyPlayer.HumanPlayerControlSets.Count; humanPlayerControlSetIndex++)
                    {
                        // Human control sets map one-to-one onto player slots 0 upward, so the
                        // index into the lobby list is also the player number.
                        Player player = Instance.players[humanPlayerControlSetIndex];
                        LobbyHumanPlayerControlSet controlSet = lobbyPlayer.HumanPlayerControlSets[humanPlayerControlSetIndex];
                        player.Color = controlSet.PlayerColorSelect.GetSelectedItem();
                        player.HandicapInteger = controlSet.PlayerHandicapSelect.GetSelectedItem();
                        // Only occupied or reserved slots keep the role picked in the lobby. Any
                        // other slot is renamed "???" and given no role.
                        if (player.Type == PlayerType.Player || player.SlotIsReservedInLobby)
                        {
                            player.HumanPlayerRole = controlSet.RoleSelect.GetSelectedItem().Role;
                        }
                        else
                        {
                            player.Name = "???";
                            player.HumanPlayerRole = HumanPlayerRole.None;
                        }
                    }
                    //ai players
                    for (int aiPlayerControlSetIndex = 0; aiPlayerControlSetIndex < lobbyPlayer.AIPlayerControlSets.Count; aiPlayerControlSetIndex++)
                    {
                        // AI control sets map onto player slots starting at 8, so AI set 0 is
                        // player 8 and AI set 1 is player 9.
                        Player player = Instance.players[8 + aiPlayerControlSetIndex];
                        LobbyAIPlayerControlSet controlSet = lobbyPlayer.AIPlayerControlSets[aiPlayerControlSetIndex];
                        player.Color = controlSet.PlayerColorSelect.GetSelectedItem();
                        player.HandicapInteger = controlSet.PlayerHandicapSelect.GetSelectedItem();
                        player.AITypeData = controlSet.PlayerAITypeSelect.GetSelectedItem();
                        // When expansion flag 5 is on and a secondary AI type is picked, the
                        // player gets a new AITypeData built from the first AIType of each pick,
                        // primary first. The name is then recomputed so that it reflects the
                        // combined type.
                        if (Instance.Options.EnabledExpansions[5])
                        {
                            AITypeData secondary = controlSet.PlayerSecondaryAITypeSelect.GetSelectedItem();
                            if (secondary != null)
                            {
                                List<AIType> combined = new List<AIType>();
                                combined.Add(player.AITypeData.AITypes[0]);
                                combined.Add(secondary.AITypes[0]);
                                player.AITypeData = new AITypeData(combined);
                                player.Name = player.ComputeAIPlayerName(player.HideAITypeOnGalaxyStats, player.HideAIDifficultyOnGalaxyStats);
                            }
                        }
                        // Difficulty and type are set after the combined AI type is built, and
                        // every player reached from an AI control set is marked as AI.
                        player.AIDifficulty = controlSet.PlayerAIDifficultySelect.GetSelectedItem();
                        player.Type = PlayerType.AI;
                    }
                    //save all lobby settings to GameSettings
                    CopyGameSetupFromLobbyWindowsToGameSettingsLastLobbyValues();
                    //create home planets as early as possible, to guarantee that they are valid and at least one planet doesn't have too few or too many planets linked to it
                    //this is very important for creating new planets
                    List<Planet> validStartingPlanets = new List<Planet>();
                    // The search below gathers every planet flagged as a valid starting position.
                    // Those planets are then used to make sure each human who may pick homeworlds
                    // owns at least one of them.
                    int maximumDistanceFromHomePlanet = 0;
                    foreach (Planet planet in Instance.planets)
                    {
                        if (planet.IsValidStartingPosition)
                        {
                            validStartingPlanets.Add(planet);
                        }
                        if (planet.DistanceFromFirstPlanet > maximumDistanceFromHomePlanet)
                        {
                            maximumDistanceFromHomePlanet = planet.DistanceFromFirstPlanet;
                        }
                    }
                    foreach (Player player in Instance.players)
                    {
                        // Only human players who may select homeworlds are checked. A player
                        // passes as soon as one valid starting planet is controlled by their
                        // number.
                        if (player.Type == PlayerType.Player && player.GetMaySelectHomeworlds())
                        {
                            bool hasConnectedHomePlanet = false;
                            foreach (Planet planet in validStartingPlanets)
                            {
                                if (planet.ControllingPlayer == player.Number)
                                {
                                    hasConnectedHomePlanet = true;
                                    break;
                                }
                            }
                            if (!hasConnectedHomePlanet)  // ugly hack because no valid homeworlds were found. this is a severe bug. choosing two valid planets should ALWAYS work. either invalid planets were created or valid planets didn't get found
                            {
                                while (true)
                                {
                                    // Valid starting planets are drawn from the non-simulation
                                    // random source, so this draw does not touch the seeded map
                                    // stream. Only a draw that is unowned, not an obstacle and not
                                    // offroad is accepted; any other draw is simply repeated.
                                    Planet sp = validStartingPlanets[Configuration.NonSimRandom.Next(0, validStartingPlanets.Count)];
                                    if (sp.ControllingPlayer < 0 && !sp.IsObstacle && !sp.IsOffroad)
                                    {
                                        sp.SetControllingPlayer(player.Number);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    // Settings are written to disk only after the lobby values have been copied
                    // into GameSettings and any missing homeworld has been assigned.
                    gameSettings.SaveToDisk();

                    // The cheat flag is cleared at each new start, and ship caps are switched on
                    // with the parasite exception turned off, whatever the previous game had set.
                    CurrentOptions co = Instance.Options;
                    co.HasUsedCheats = false;
                    co.ParasitesSkipShipCap = false;
                    co.UseShipCap = true;
                    //ensure that there is at least one first ai plot when starting the game
                    if (gameSettings.LastFirstAIPlayerPlots[(int)AIPlot.Avenger] >= 1 && co.FirstAIPlayerPlots[(int)AIPlot.Avenger] <= 0)
                    {
                        co.FirstAIPlayerPlots[(int)AIPlot.Avenger] = 1;
                    }
                    if (gameSettings.LastSecondAIPlayerPlots[(int)AIPlot.Avenger] >= 1 && co.SecondAIPlayerPlots[(int)AIPlot.Avenger] <= 0)
                    {
                        co.SecondAIPlayerPlots[(int)AIPlot.Avenger] = 1;
                    }
                    // Derived option values are recomputed after the direct edits above, so that
                    // they match the new settings.
                    co.CalculateNonSerializedMembers();

                    // Every client is told to hide the lobby. The message carries no payload.
                    NetworkServerWrapper.Instance.SendGlobalMessage(true, NetworkMessageType.HideLobby, string.Empty);
                    CurrentMultiStageProcessMessage = Language.Current.GetValue("MultiStage_StartGameFromLobby_2");
                    break;

                case 1:
                    CurrentMultiStageProcessMessage = Language.Current.GetValue("MultiStage_StartGameFromLobby_3");

                    // Content loading is split across steps 1 to 4, one stage per call, so that a
                    // progress message can be shown between the stages.
                    DatabaseContent.Update(1);
                    break;

                case 2:
                    CurrentMultiStageProcessMessage = Language.Current.GetValue("MultiStage_StartGameFromLobby_4");

                    DatabaseContent.Update(2);
                    break;

                case 3:
                    CurrentMultiStageProcessMessage = Language.Current.GetValue("MultiStage_StartGameFromLobby_5");

                    DatabaseContent.Update(3);
                    break;

                case 4:
                    CurrentMultiStageProcessMessage = Language.Current.GetValue("MultiStage_StartGameFromLobby_6");

                    DatabaseContent.Update(4);
                    break;

                case 5:
                    CurrentMultiStageProcessMessage = Language.Current.GetValue("MultiStage_StartGameFromLobby_7");

                    // Unit types are reset before the starting data is applied, so that every
                    // player begins from the same unit list.
                    foreach (Player player in Instance.players)
                    {
                        player.ResetUnitTypes();
                    }
                    Instance.Options.SetStartingData();
                    break;

                case 6:  //create planet names from the map seed

                    CurrentMultiStageProcessMessage = Language.Current.GetValue("MultiStage_StartGameFromLobby_8");

                    // Both AI players set up their AI types before any check below reads
                    // GetsTrainMasterLogic.
                    Instance.players[8].InitializeAIType(true);
                    Instance.players[9].InitializeAIType(true);
                    // Planet names come from a separate MersenneTwister seeded with MapRandomSeed,
                    // so the same seed always gives the same names. Nomad planets are skipped and
                    // get no name from the list.
                    MersenneTwister mr = new MersenneTwister(Instance.MapRandomSeed);
                    Planet.PrepareAltNamesList();
                    foreach (Planet planet in planets)
                    {
                        if (planet.IsNomad)
                        {
                            continue;
                        }
                        planet.SetAltNameFromList(mr, false);
                    }

                    // The game's simulation random is pointed at the lobby map stream. The stream
                    // is then advanced by 100 draws before any of the later steps use it.
                    Instance.GameRandomSim = StartGameFromLobby_mapRandom;
                    for (int i = 0; i < 100; i++)
                    {
                        StartGameFromLobby_mapRandom.Next();
                    }
                    // An AI whose type gets train master logic has its unit types reset. Its
                    // AstroTrains plot intensity is raised to the plot's default if it is lower.
                    // The first AI uses FirstAIPlayerPlots and the second uses
                    // SecondAIPlayerPlots.
                    if (Instance.players[8].AITypeData.GetsTrainMasterLogic)
                    {
                        Instance.players[8].ResetUnitTypes();
                        if (Instance.Options.FirstAIPlayerPlots[(int)AIPlot.AstroTrains] < AIPlotData.Dictionary[(int)AIPlot.AstroTrains].DefaultIntensity)
                        {
                            Instance.Options.FirstAIPlayerPlots[(int)AIPlot.AstroTrains] = AIPlotData.Dictionary[(int)AIPlot.AstroTrains].DefaultIntensity;
                        }
                    }
                    if (Instance.players[9].AITypeData.GetsTrainMasterLogic)
                    {
                        Instance.players[9].ResetUnitTypes();
                        if (Instance.Options.SecondAIPlayerPlots[(int)AIPlot.AstroTrains] < AIPlotData.Dictionary[(int)AIPlot.AstroTrains].DefaultIntensity)
                        {
                            Instance.Options.SecondAIPlayerPlots[(int)AIPlot.AstroTrains] = AIPlotData.Dictionary[(int)AIPlot.AstroTrains].DefaultIntensity;
                        }
                    }
                    //remove overlapping minor factions
                    Instance.Options.RemoveMinorFactionsIfHasOtherMinorFaction(AIMinorFaction.BrokenGolemsHard, new AIMinorFaction[] { AIMinorFaction.BrokenGolemsModerate, AIMinorFaction.BrokenGolemsEasy });
                    // Each faction family is checked from the top down: Hard against Moderate and
                    // Easy, then Moderate against Easy. This leaves at most the highest enabled
                    // tier of each family.
                    Instance.Options.RemoveMinorFactionsIfHasOtherMinorFaction(AIMinorFaction.BrokenGolemsModerate, new AIMinorFaction[] { AIMinorFaction.BrokenGolemsEasy });
                    Instance.Options.RemoveMinorFactionsIfHasOtherMinorFaction(AIMinorFaction.BotnetGolemHard, new AIMinorFaction[] { AIMinorFaction.BotnetGolemModerate, AIMinorFaction.BotnetGolemEasy });
                    Instance.Options.RemoveMinorFactionsIfHasOtherMinorFaction(AIMinorFaction.BotnetGolemModerate, new AIMinorFaction[] { AIMinorFaction.BotnetGolemEasy });
                    Instance.Options.RemoveMinorFactionsIfHasOtherMinorFaction(AIMinorFaction.SpirecraftHard, new AIMinorFaction[] { AIMinorFaction.SpirecraftModerate, AIMinorFaction.SpirecraftEasy });
                    Instance.Options.RemoveMinorFactionsIfHasOtherMinorFaction(AIMinorFaction.SpirecraftModerate, new AIMinorFaction[] { AIMinorFaction.SpirecraftEasy });
                    break;
                case 7:
                    CurrentMultiStageProcessMessage = Language.Current.GetValue("MultiStage_StartGameFromLobby_9");

                    foreach (Planet planet in planets)
                    {
                        // Every planet held by a human player (0 to 7) at this point becomes that
                        // player's home planet. AI and unowned planets are skipped.
                        if (planet.ControllingPlayer < 0 || planet.ControllingPlayer >= 8)
                        {
                            continue;
                        }
                        planet.PlayerHomePlanet = planet.ControllingPlayer;
                        planet.WasOriginallyHomePlanet = true;
                    }
                    break;
                case 8:
                    CurrentMultiStageProcessMessage = Language.Current.GetValue("MultiStage_StartGameFromLobby_10");

                    // Simple multiplanet campaigns get no AI home planets. Both fields stay null,
                    // and later steps must handle a null home planet.
                    if (Options.Campaign.IsSimpleMultiplanet)
                    {
                        StartGameFromLobby_firstAIHomePlanet = null;
                        StartGameFromLobby_secondAIHomePlanet = null;
                    }
                    else
                    {
                        // Planets are split into human-owned (0 to 7) and all others. The others
                        // include AI-owned planets, which the ownership check below skips.
                        List<Planet> humanPlanets = new List<Planet>();
                        List<Planet> neutralPlanets = new List<Planet>();
                        foreach (Planet p in Instance.planets)
                        {
                            if (p.ControllingPlayer >= 0 && p.ControllingPlayer < 8)
                            {
                                humanPlanets.Add(p);
                            }
                            else
                            {
                                neutralPlanets.Add(p);
                            }
                        }
                        // Distances are measured from all human planets at once. The first AI home
                        // is the eligible planet farthest from its nearest human planet. Because
                        // the comparison is a strict greater-than, a tie keeps the planet found
                        // first.
                        MapGenerator.FindDistancesFromOtherPlanetsNeutral(humanPlanets.ToArray());
                        Planet spot1 = neutralPlanets[0];
                        foreach (Planet neutral in neutralPlanets)
                        {
                            if (neutral.IsObstacle || neutral.IsOffroad || neutral.IsNomad)
                            {
                                continue;
                            }
                            if (neutral.ControllingPlayer >= 0)
                            {
                                continue;
                            }
                            if (neutral.DistanceFromOtherPlanet > spot1.DistanceFromOtherPlanet)
                            {
                                spot1 = neutral;
                            }
                        }
                        StartGameFromLobby_firstAIHomePlanet = spot1;
                        StartGameFromLobby_firstAIHomePlanet.SetControllingPlayer(8);
                        StartGameFromLobby_firstAIHomePlanet.PlayerHomePlanet = StartGameFromLobby_firstAIHomePlanet.ControllingPlayer;
                        StartGameFromLobby_firstAIHomePlanet.WasOriginallyHomePlanet = true;

                        // The first AI home is put in front of the human planets, and distances
                        // are recomputed from this larger set. The second AI home is then chosen
                        // far from both the humans and the first AI. The first AI home is already
                        // owned by player 8, so the ownership check keeps it from being picked
                        // again.
                        Planet[] newHumanPlanets = new Planet[humanPlanets.Count + 1];
                        newHumanPlanets[0] = StartGameFromLobby_firstAIHomePlanet;
                        for (int i = 0; i < humanPlanets.Count; i++)
                        {
                            newHumanPlanets[i + 1] = humanPlanets[i];
                        }
                        MapGenerator.FindDistancesFromOtherPlanetsNeutral(newHumanPlanets);
                        Planet spot2 = neutralPlanets[1];
                        foreach (Planet neutral in neutralPlanets)
                        {
                            if (neutral.IsObstacle || neutral.IsOffroad || neutral.IsNomad)
                            {
                                continue;
                            }
                            if (neutral.ControllingPlayer >= 0)
                            {
                                continue;
                            }
                            if (neutral.DistanceFromOtherPlanet > spot2.DistanceFromOtherPlanet)
                            {
                                spot2 = neutral;
                            }
                        }
                        StartGameFromLobby_secondAIHomePlanet = spot2;
                        StartGameFromLobby_secondAIHomePlanet.SetControllingPlayer(9);
                        StartGameFromLobby_secondAIHomePlanet.PlayerHomePlanet = StartGameFromLobby_secondAIHomePlanet.ControllingPlayer;
                        StartGameFromLobby_secondAIHomePlanet.WasOriginallyHomePlanet = true;
                    }
                    // Derived option values are recomputed now that the AI home planets are known.
                    Instance.Options.CalculateNonSerializedMembers();
                    break;

                case 9: // give all remaining unowned planets to the AIs
                    CurrentMultiStageProcessMessage = Language.Current.GetValue("MultiStage_StartGameFromLobby_11");

                    List<Planet> ownerList = new List<Planet>();
                    // The list gathers every planet still without an owner. Obstacles, offroad
                    // planets and nomads are not filtered out here.
                    foreach (Planet planet in planets)
                    {
                        if (planet.ControllingPlayer >= 0)
                        {
                            continue;
                        }
                        ownerList.Add(planet);
                    }
                    // The list is shuffled three times with the map stream, and each shuffle uses
                    // up draws that the later steps depend on.
                    Configuration.Randomize(ownerList, StartGameFromLobby_mapRandom);
                    Configuration.Randomize(ownerList, StartGameFromLobby_mapRandom);
                    Configuration.Randomize(ownerList, StartGameFromLobby_mapRandom);
                    //give every other chosen planet to the ai
                    bool assignAI1 = true;
                    foreach (Planet planet in ownerList)
                    {
                        planet.SetControllingPlayer(assignAI1 ? 8 : 9);
                        assignAI1 = !assignAI1;
                    }
                    break;
                case 10:
                    CurrentMultiStageProcessMessage = Language.Current.GetValue("MultiStage_StartGameFromLobby_12");

                    // Strength is worked out from each AI home planet. In simple multiplanet
                    // campaigns both home planets are null at this point.
                    CalculateAIStrengthsForPlanetOwnerSimOnly(StartGameFromLobby_firstAIHomePlanet);
                    CalculateAIStrengthsForPlanetOwnerSimOnly(StartGameFromLobby_secondAIHomePlanet);
                    break;

                case 11: //create ai core planets around home planets
                    CurrentMultiStageProcessMessage = Language.Current.GetValue("MultiStage_StartGameFromLobby_13");
                    // Planets linked to an AI home become core planets when an AI owns them and
                    // they are nobody's home planet.
                    if (StartGameFromLobby_firstAIHomePlanet != null)
                    {
                        foreach (Planet planet in StartGameFromLobby_firstAIHomePlanet.LinkedPlanets)
                        {
                            if (planet.PlayerHomePlanet >= 0 || planet.ControllingPlayer < 8)
                            {
                                continue;
                            }
                            planet.IsCoreAIPlanet = true;
                        }
                    }
                    if (StartGameFromLobby_secondAIHomePlanet != null)
                    {
                        foreach (Planet planet in StartGameFromLobby_secondAIHomePlanet.LinkedPlanets)
                        {
                            if (planet.PlayerHomePlanet >= 0 || planet.ControllingPlayer < 8)
                            {
                                continue;
                            }
                            planet.IsCoreAIPlanet = true;
                        }
                    }
                    // In a defender campaign every AI-owned planet that is not a home planet, an
                    // obstacle or offroad becomes a core planet.
                    if (Instance.Options.Campaign.IsDefender)
                    {
                        foreach (Planet planet in planets)
                        {
                            if (planet.PlayerHomePlanet >= 0 || planet.ControllingPlayer < 8 || planet.IsObstacle || planet.IsOffroad)
                            {
                                continue;
                            }
                            planet.IsCoreAIPlanet = true;
                        }
                    }
                    break;
                case 12:  //determine ai strengths on all ai planets

                    CurrentMultiStageProcessMessage = Language.Current.GetValue("MultiStage_StartGameFromLobby_14");
                    // Both dictionaries are used only as sets of planets already picked, and the
                    // bool values are never read. Nothing is upgraded in a defender campaign.
                    Dictionary<Planet, bool> upgradedPlanets1 = new Dictionary<Planet, bool>();
                    Dictionary<Planet, bool> upgradedPlanets2 = new Dictionary<Planet, bool>();
                    if (!Options.Campaign.IsDefender)
                    {
                        FInt highestAIStrength = Mat.Zero;
                        foreach (Player player in Instance.players)
                        {
                            if (player.Type != PlayerType.AI)
                            {
                                continue;
                            }
                            if (player.AIDifficulty > highestAIStrength)
                            {
                                highestAIStrength = player.AIDifficulty;
                            }
                        }
                        // Counts are taken from the hardest AI difficulty. For difficulty 7, the
                        // first count is 7 and the second is 28. The first count then gets +2
                        // because 7 is above 3, but no second +2 because 7 is below 9, so it ends
                        // at 9.
                        int techPacks1 = highestAIStrength.IntValue;
                        int techPacks2 = (highestAIStrength * 4).IntValue;
                        if (highestAIStrength > 3)
                        {
                            techPacks1 += 2;
                        }
                        if (highestAIStrength >= 9)
                        {
                            techPacks1 += 2;
                        }

                        // The counts are scaled by the planet count. With 120 planets the
                        // multiplier is 2, which turns 9 and 28 into 18 and 56. With exactly 80
                        // planets neither branch runs and the counts stay as they are. Below 80
                        // the divisor is 160, so the counts shrink.
                        if (Instance.GameSettings.LastNumberOfPlanets > 80)  //generate more
                        {
                            FInt multiplier = (FInt)Instance.GameSettings.LastNumberOfPlanets / (FInt)60;
                            techPacks1 = (techPacks1 * multiplier).IntValue;
                            techPacks2 = (techPacks2 * multiplier).IntValue;
                        }
                        else if (Instance.GameSettings.LastNumberOfPlanets < 80)
                        {
                            FInt multiplier = (FInt)Instance.GameSettings.LastNumberOfPlanets / (FInt)160;
                            techPacks1 = (techPacks1 * multiplier).IntValue;
                            techPacks2 = (techPacks2 * multiplier).IntValue;
                        }

                        bool planetHasAdjacentHumanPlanet = false;
                        // The failsafe counter is shared by both loops, which allows at most 10000
                        // random draws in total. If too few planets qualify, fewer upgrades than
                        // asked for are made.
                        int failsafe = 0;
                        while (upgradedPlanets1.Count < techPacks1 && failsafe < 10000)
                        {
                            failsafe++;
                            // Each draw is a random planet from the map stream. A draw is skipped
                            // if it was already picked, is not owned by an AI, is a home planet,
                            // is an obstacle or offroad, or is next to a human homeworld.
                            Planet planet = planets[StartGameFromLobby_mapRandom.Next(0, planets.Count)];
                            if (upgradedPlanets1.ContainsKey(planet) || planet.ControllingPlayer < 8 || planet.PlayerHomePlanet >= 0 || planet.IsObstacle || planet.IsOffroad)
                            {
                                continue;
                            }
                            if (planet.GetHasAdjacentHumanHomeworld())
                            {
                                continue;
                            }
                            planetHasAdjacentHumanPlanet = false;
                            foreach (Planet lp in planet.LinkedPlanets)
                            {
                                if (lp.PlayerHomePlanet >= 8)
                                {
                                    planetHasAdjacentHumanPlanet = true;
                                    break;
                                }
                            }
                            if (planetHasAdjacentHumanPlanet)
                            {
                                continue;
                            }
                            // Planets accepted here get a tech upgrade of 2.
                            upgradedPlanets1.Add(planet, true);
                            planet.AIUpgradeTechLevelAmount = 2;
                        }

                        bool hasAdjacentHomeworld = false;
                        while (upgradedPlanets2.Count < techPacks2 && failsafe < 10000)
                        {
                            failsafe++;
                            // The second set skips planets already in either set. It also skips
                            // any planet linked to a home planet of any owner, and each accepted
                            // planet gets a tech upgrade of 1.
                            Planet planet = planets[StartGameFromLobby_mapRandom.Next(0, planets.Count)];
                            if (upgradedPlanets1.ContainsKey(planet) || upgradedPlanets2.ContainsKey(planet) || planet.ControllingPlayer < 8 || planet.PlayerHomePlanet >= 0 || planet.IsObstacle || planet.IsOffroad)
                            {
                                continue;
                            }
                            if (planet.GetHasAdjacentHumanHomeworld())
                            {
                                continue;
                            }
                            hasAdjacentHomeworld = false;
                            foreach (Planet lp in planet.LinkedPlanets)
                            {
                                if (lp.PlayerHomePlanet >= 0)
                                {
                                    hasAdjacentHomeworld = true;
                                    break;
                                }
                            }
                            if (hasAdjacentHomeworld)
                            {
                                continue;
                            }
                            upgradedPlanets2.Add(planet, true);
                            planet.AIUpgradeTechLevelAmount = 1;
                        }
                    }
                    break;

                case 13:
                    CurrentMultiStageProcessMessage = Language.Current.GetValue("MultiStage_StartGameFromLobby_15");

                    // Each link gets its wormhole on both ends, before any units are placed
                    // around them.
                    foreach (Planet planet in planets)
                    {
                        planet.SpawnNecessaryWormholes(false, null, null, true);
                    }
                    // Junk is placed only after every planet has spawned its wormholes.
                    Instance.PopulateJunk(false, 1);
                    break;

                case 14: //create starting units on the human home planets
                    CurrentMultiStageProcessMessage = Language.Current.GetValue("MultiStage_StartGameFromLobby_16");

                    foreach (Planet planet in planets)
                    {
                        // Only human home planets (owners 0 to 7) get starting units here. AI
                        // planets get theirs in step 19.
                        if (planet.PlayerHomePlanet < 0 || planet.PlayerHomePlanet >= 8)
                        {
                            continue;
                        }
                        AIStartup.CreateStartingUnits(planet.PlayerHomePlanet, planet, StartGameFromLobby_mapRandom, false, false);
                    }
                    break;

                case 15: //unlock bonus ship type

                    CurrentMultiStageProcessMessage = Language.Current.GetValue("MultiStage_StartGameFromLobby_17");

                    foreach (Planet planet in planets)
                    {
                        // A home planet's starting bonus ship type is unlocked for its owner, but
                        // only when that owner is not an AI.
                        if (planet.PlayerHomePlanet < 0)
                        {
                            continue;
                        }
                        Player player = Instance.players[planet.PlayerHomePlanet];
                        if (planet.StartingBonusShipType != ShipType.None && player.Type != PlayerType.AI)
                        {
                            player.UnlockBonusShipType(planet.StartingBonusShipType, false);
                        }
                    }
                    // The random unlocks below run only outside a tutorial.
                    if (CurrentTutorial == null)
                    {
                        foreach (Player player in Instance.players)
                        {
                            // Outside simple multiplanet campaigns only AI players are processed.
                            // In simple multiplanet campaigns every player, including open and
                            // closed slots, goes through the unlocks.
                            if (!Options.Campaign.IsSimpleMultiplanet)
                            {
                                if (player.Type != PlayerType.AI)
                                {
                                    continue;
                                }
                            }
                            //space the streams out to not be identical
                            for (int i = player.Number * 10; i > 0; i--)
                            {
                                StartGameFromLobby_mapRandom.Next();
                            }

                            //AI makes sure that it has certain types unlocked
                            if (player.Type == PlayerType.AI)
                            {
                                foreach (ShipType type in player.AITypeData.AutomaticallyUnlockedBonusShipTypes)
                                {
                                    player.UnlockBonusShipType(type, false);
                                }
                                foreach (ForegroundObjectType type in player.AITypeData.AutomaticallyUnlockedCoreShipTypes)
                                {
                                    player.UnlockCoreBonusType(type);
                                }
                                foreach (ForegroundObjectType type in player.AITypeData.AutomaticallyUnlockedSpecialTypes)
                                {
                                    player.UnlockSpecialType(type);
                                }
                            }
                            //everyone gets basic ships
                            player.UnlockCoreBonusType(ForegroundObjectType.CoreFighter);
                            player.UnlockCoreBonusType(ForegroundObjectType.CoreBomber);
                            player.UnlockCoreBonusType(ForegroundObjectType.CoreBattleCruiser);

                            // The wishlist size is 3, or 10 for AI types that use only guardians.
                            int WishlistCount = 3;
                            if (player.AITypeData.UsesOnlyGuardians)
                            {
                                WishlistCount = 10;
                            }
                            //AI and humans get guardians
                            player.UnlockRandomSpecialType(BuyCategory.MainCombatGuardiansI, StartGameFromLobby_mapRandom);
                            for (int i = player.UnlockedSpecialTypes.Count; i < WishlistCount; i++)
                            {
                                player.UnlockRandomSpecialType(BuyCategory.AIGuardiansI, StartGameFromLobby_mapRandom);
                            }
                            for (int i = 0; i < WishlistCount; i++)
                            {
                                player.UnlockRandomSpecialType(BuyCategory.DireGuardians, StartGameFromLobby_mapRandom);
                            }

                            if (!player.AITypeData.DoesNotGetAdditionalBonusTypes)
                            {
                                // One random bonus ship type is unlocked, and the last argument is
                                // true from difficulty 9.
                                player.UnlockRandomBonusShipType(StartGameFromLobby_mapRandom, false, player.AIDifficulty >= 9);
                                int damper = 0;
                                // Random core bonus types are tried until the player has 4, with
                                // at most 100 attempts. A draw that gives a type the player
                                // already has still uses up an attempt.
                                while (player.GetUnlockedCoreBonusTypesCount() < 4 && damper < 100)
                                {
                                    damper++;
                                    player.UnlockCoreBonusType(DatabaseContent.CoreBonusTypes[StartGameFromLobby_mapRandom.Next(0, DatabaseContent.CoreBonusTypes.Length)]);
                                }
                                // AIs at difficulty 7 or more get a second random bonus ship type,
                                // and the last argument is true from difficulty 10.
                                if (player.Type == PlayerType.AI && player.AIDifficulty >= 7)
                                {
                                    player.UnlockRandomBonusShipType(StartGameFromLobby_mapRandom, false, player.AIDifficulty >= 10);
                                }
                            }
                        }
                    }
                    break;

                case 16:
                    CurrentMultiStageProcessMessage = Language.Current.GetValue("MultiStage_StartGameFromLobby_18");

                    foreach (Player player in Instance.players)
                    {
                        // Unit types are rebuilt after all the unlocks, so that the next step sees
                        // the new types.
                        player.ResetUnitTypes();
                    }
                    break;

                case 17: //create core ai units on all ai planets on ai core planets (must be after bonus ship select)
                    CurrentMultiStageProcessMessage = Language.Current.GetValue("MultiStage_StartGameFromLobby_19");

                    foreach (Planet planet in planets)
                    {
                        if (planet.ControllingPlayer < 8)
                        {
                            continue;
                        }
                        // Every AI-owned planet (owner 8 or above) gets its tech level from the
                        // map stream.
                        AIStartup.SetAITechLevel(planet.ControllingPlayer, planet, StartGameFromLobby_mapRandom);
                    }
                    break;

                case 18: //make population on some planets capturable (after all other positioning and AI has been called, including SetAITech)
                    CurrentMultiStageProcessMessage = Language.Current.GetValue("MultiStage_StartGameFromLobby_20");

                    // Every AI player gets the pass with argument 1 before any AI gets the pass
                    // with argument 2, so the draws come in that order.
                    foreach (Player player in Instance.players)
                    {
                        if (player.Type != PlayerType.AI)
                        {
                            continue;
                        }
                        AIStartup.CheckCapturablePopulation(player, StartGameFromLobby_mapRandom, 1, -1);
                    }
                    foreach (Player player in Instance.players)
                    {
                        if (player.Type != PlayerType.AI)
                        {
                            continue;
                        }
                        AIStartup.CheckCapturablePopulation(player, StartGameFromLobby_mapRandom, 2, -1);
                    }
                    break;

                case 19: //create starting units on capturable planets (must be called after this step)
                    CurrentMultiStageProcessMessage = Language.Current.GetValue("MultiStage_StartGameFromLobby_21");

                    foreach (Planet planet in planets)
                    {
                        if (planet.ControllingPlayer < 8)
                        {
                            continue;
                        }
                        // AI-owned planets get their starting units after the capturable
                        // population has been decided.
                        AIStartup.CreateStartingUnits(planet.ControllingPlayer, planet, StartGameFromLobby_mapRandom, false, false);
                    }
                    break;

                case 20:  //using the command posts
                    CurrentMultiStageProcessMessage = Language.Current.GetValue("MultiStage_StartGameFromLobby_22");

                    AIStartup.PopulateCommandPosts(StartGameFromLobby_mapRandom);
                    break;

                case 21: //close remaining slots
                    CurrentMultiStageProcessMessage = Language.Current.GetValue("MultiStage_StartGameFromLobby_23");

                    foreach (Player player in Instance.players)
                    {
                        // Any slot still open when the game starts is closed.
                        if (player.Type == PlayerType.Open)
                        {
                            player.Type = PlayerType.Closed;
                        }
                    }
                    break;

                case 22:  //do full sync before things can change...
                    CurrentMultiStageProcessMessage = Language.Current.GetValue("MultiStage_StartGameFromLobby_24");

                    // The game leaves the lobby state before the full sync, so the sync describes
                    // a started game.
                    Instance.InLobby = false;
                    Instance.DoFullSync(false, true, -1, true);
                    break;

                case 23:
                    // On success the shared fields are cleared, and returning false ends the
                    // process.
                    StartGameFromLobby_mapRandom = null;
                    StartGameFromLobby_firstAIHomePlanet = null;
                    StartGameFromLobby_secondAIHomePlanet = null;

                    CurrentMultiStageProcessMessage = Language.Current.GetValue("MultiStage_StartGameFromLobby_Successful");
                    return false;
            }
        }
        catch (Exception e)
        {
            // On failure the same shared fields are cleared. The popup shows the step that failed
            // and the exception text, and returning false stops the process at that step.
            StartGameFromLobby_mapRandom = null;
            StartGameFromLobby_firstAIHomePlanet = null;
            StartGameFromLobby_secondAIHomePlanet = null;
            ShowModelessPopup(Language.Current.GetValue("MultiStage_StartGameFromLobby_Failed") + " (" + CurrentMultiStageProcessStep + ")", e.ToString());
            return false;
        }
        return true;
    }
    /// <summary>
    /// Copies every lobby control into GameSettings "Last" fields. It reads the map, campaign,
    /// seed, ship categories, combat and display options, minor factions, AI modifiers, plots and
    /// both AI player slots. Nothing is saved to disk here; the lobby-start process saves after
    /// calling this.
    /// </summary>
    public void CopyGameSetupFromLobbyWindowsToGameSettingsLastLobbyValues()
    {
        GameSettings gameSettings = this.GameSettings;

        LobbyOptions lobbyOptions = LobbyOptions.Instance;
        LobbyPlayer lobbyPlayer = LobbyPlayer.Instance;

        gameSettings.LastNumberOfPlanets = lobbyOptions.NumberOfPlanetsSelect.GetSelectedItem();
        gameSettings.LastMapStyle = lobbyOptions.MapStyleSelect.GetSelectedItem().Style;
        gameSettings.LastCampaignType = lobbyOptions.CampaignTypeSelect.GetSelectedItem().Type;
        // The seed box is an integer textbox, so text that is not a number reads as seed 0.
        gameSettings.LastMapSeed = Convert.ToInt32(lobbyOptions.MapSeedTextbox.GetText());
        gameSettings.LastShipDifficulty = lobbyOptions.ShipDifficultySelect.GetSelectedItem().Type;

        // The shared temporary list is cleared and refilled from the toggle set. Each
        // ship-category flag is then true only when that category's data entry is among the
        // selected items.
        tempOptionalShipCategoryDatas.Clear();
        tempOptionalShipCategoryDatas.AddRange(lobbyOptions.OptionalShipCategoryToggleSet.GetSelectedItems());
        gameSettings.LastHasCloaking = tempOptionalShipCategoryDatas.Contains(OptionalShipCategoryData.Dictionary[(int)OptionalShipCategory.Cloaking]);
        gameSettings.LastHasHeavyDefense = tempOptionalShipCategoryDatas.Contains(OptionalShipCategoryData.Dictionary[(int)OptionalShipCategory.Defenses]);
        gameSettings.LastHasMines = tempOptionalShipCategoryDatas.Contains(OptionalShipCategoryData.Dictionary[(int)OptionalShipCategory.Mines]);
        gameSettings.LastHasParasites = tempOptionalShipCategoryDatas.Contains(OptionalShipCategoryData.Dictionary[(int)OptionalShipCategory.Parasite]);
        gameSettings.LastHasStarships = tempOptionalShipCategoryDatas.Contains(OptionalShipCategoryData.Dictionary[(int)OptionalShipCategory.SpecialCombat]);
        gameSettings.LastHasTeleporting = tempOptionalShipCategoryDatas.Contains(OptionalShipCategoryData.Dictionary[(int)OptionalShipCategory.Teleporting]);
        gameSettings.LastHasTractorBeams = tempOptionalShipCategoryDatas.Contains(OptionalShipCategoryData.Dictionary[(int)OptionalShipCategory.TractorBeams]);
        gameSettings.LastHasTurrets = tempOptionalShipCategoryDatas.Contains(OptionalShipCategoryData.Dictionary[(int)OptionalShipCategory.Turrets]);
        gameSettings.LastHasCoreShieldGenerators = tempOptionalShipCategoryDatas.Contains(OptionalShipCategoryData.Dictionary[(int)OptionalShipCategory.CoreShield]);
        gameSettings.LastHasSwallowers = tempOptionalShipCategoryDatas.Contains(OptionalShipCategoryData.Dictionary[(int)OptionalShipCategory.Swallower]);
        gameSettings.LastHasFastDrones = tempOptionalShipCategoryDatas.Contains(OptionalShipCategoryData.Dictionary[(int)OptionalShipCategory.FastDrone]);
        gameSettings.LastHasDireGuardianLairs = tempOptionalShipCategoryDatas.Contains(OptionalShipCategoryData.Dictionary[(int)OptionalShipCategory.DireGuardianLairs]);

        gameSettings.LastCombatStyle = lobbyOptions.CombatStyleSelect.GetSelectedItem().Type;
        gameSettings.LastUnitCapScaleType = lobbyOptions.UnitCapScaleSelect.GetSelectedItem().Type;
        gameSettings.LastPerformanceMode = lobbyOptions.PerformanceModeSelect.GetSelectedItem().Mode;
        gameSettings.LastFowType = lobbyOptions.FogOfWarTypeSelect.GetSelectedItem().Type;
        gameSettings.LastEnableCheats = lobbyOptions.EnableCheatsToggle.GetIsOn();
        gameSettings.LastShowsNonScoutedWormholeLinks = lobbyOptions.ShowUnexploredPlanetsToggle.GetIsOn();

        // Each array is zeroed or set to false before the selected entries are written. Because of
        // this, anything not selected now reads as off instead of keeping its old value.
        for (int i = 0; i < gameSettings.LastAIMinorFactions.Length; i++)
        {
            gameSettings.LastAIMinorFactions[i] = 0;
        }
        foreach (Pair<AIMinorFactionData, int> pair in lobbyOptions.MinorFactionToggleSet.GetSelectedItems())
        {
            // The selected items pair an entry with a number, and that number is stored under the
            // entry's enum index.
            gameSettings.LastAIMinorFactions[(int)pair.LeftItem.Type] = pair.RightItem;
        }
        for (int i = 0; i < gameSettings.LastAIMods.Length; i++)
        {
            gameSettings.LastAIMods[i] = false;
        }
        foreach (AIModifierData mod in lobbyOptions.AIModifierToggleSet.GetSelectedItems())
        {
            gameSettings.LastAIMods[(int)mod.Type] = true;
        }
        // Auto AI progress amount and interval are stored as the selected values.
        gameSettings.LastAutoAIProgressAmount = lobbyOptions.AutoAIProgressAmountSelect.GetSelectedItem();
        gameSettings.LastAutoAIProgressMinutes = lobbyOptions.AutoAIProgressIntervalSelect.GetSelectedItem();

        for (int i = 0; i < gameSettings.LastFirstAIPlayerPlots.Length; i++)
        {
            gameSettings.LastFirstAIPlayerPlots[i] = 0;
        }
        // Plots for the first and second AI are stored separately, each as an intensity indexed by
        // plot type.
        foreach (Pair<AIPlotData, int> pair in lobbyOptions.FirstAIPlayerPlotsToggleSet.GetSelectedItems())
        {
            gameSettings.LastFirstAIPlayerPlots[(int)pair.LeftItem.Type] = pair.RightItem;
        }
        for (int i = 0; i < gameSettings.LastSecondAIPlayerPlots.Length; i++)
        {
            gameSettings.LastSecondAIPlayerPlots[i] = 0;
        }
        foreach (Pair<AIPlotData, int> pair in lobbyOptions.SecondAIPlayerPlotsToggleSet.GetSelectedItems())
        {
            gameSettings.LastSecondAIPlayerPlots[(int)pair.LeftItem.Type] = pair.RightItem;
        }

        // AI slots are read at fixed indexes 0 and 1, one per AI player.
        gameSettings.LastAI1Color = lobbyPlayer.AIPlayerControlSets[0].PlayerColorSelect.GetSelectedItem();
        // Difficulty is stored as the index of the selection, not as the selected difficulty
        // value.
        gameSettings.LastAI1Difficulty = lobbyPlayer.AIPlayerControlSets[0].PlayerAIDifficultySelect.GetIndexOfSelection();
        gameSettings.LastAI1Handicap = lobbyPlayer.AIPlayerControlSets[0].PlayerHandicapSelect.GetSelectedItem();
        // The stored AI type list is rebuilt each time. It holds the primary type's first AIType,
        // then the secondary's first AIType when expansion flag 5 is on and a secondary is picked.
        gameSettings.LastAI1Type.Clear();
        gameSettings.LastAI1Type.Add(lobbyPlayer.AIPlayerControlSets[0].PlayerAITypeSelect.GetSelectedItem().AITypes[0]);
        if (Instance.Options.EnabledExpansions[5])
        {
            if (lobbyPlayer.AIPlayerControlSets[0].PlayerSecondaryAITypeSelect.GetSelectedItem() != null)
            {
                gameSettings.LastAI1Type.Add(lobbyPlayer.AIPlayerControlSets[0].PlayerSecondaryAITypeSelect.GetSelectedItem().AITypes[0]);
            }
        }

        gameSettings.LastAI2Color = lobbyPlayer.AIPlayerControlSets[1].PlayerColorSelect.GetSelectedItem();
        gameSettings.LastAI2Difficulty = lobbyPlayer.AIPlayerControlSets[1].PlayerAIDifficultySelect.GetIndexOfSelection();
        gameSettings.LastAI2Handicap = lobbyPlayer.AIPlayerControlSets[1].PlayerHandicapSelect.GetSelectedItem();
        // The second AI slot is rebuilt the same way as the first.
        gameSettings.LastAI2Type.Clear();
        gameSettings.LastAI2Type.Add(lobbyPlayer.AIPlayerControlSets[1].PlayerAITypeSelect.GetSelectedItem().AITypes[0]);
        if (Instance.Options.EnabledExpansions[5])
        {
            if (lobbyPlayer.AIPlayerControlSets[1].PlayerSecondaryAITypeSelect.GetSelectedItem() != null)
            {
                gameSettings.LastAI2Type.Add(lobbyPlayer.AIPlayerControlSets[1].PlayerSecondaryAITypeSelect.GetSelectedItem().AITypes[0]);
            }
        }
    }

}
