/*
 * Rebuilds the objectives panel of the in-game stats window from a fresh scan of the game state
 * each time it runs. The method first clears the text-line set. It then walks the players of type
 * AI, the stored core guard-post list and every planet, sorting units and planets into local lists
 * of known, unknown, owned and pending targets, along with a few counters and flags. The second
 * half turns those lists into nested objective sections through paired Begin and End section
 * calls, adding a green completed line where a section got no entries. Visibility is decided
 * inline: a unit counts as known when its current planet, or else its cold-storage planet, is
 * known to humans and has been scouted, or fog of war is off.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class InGameStatsWindow : AbstractZenmevelWindow
{
    /// <summary>
    /// Works in two phases with no state carried between them except local variables. Collection
    /// fills the lists and counters from Game.Instance, the local player and the faction
    /// singletons. Emission then appends objective lines to objectivesTextlineSet in a fixed
    /// section order through this window's helpers.
    /// </summary>
    private void RefreshObjectivesContent()
    {
        // The list is cleared before the tutorial check, so an early tutorial leaves the panel
        // empty rather than showing lines from the last refresh.
        objectivesTextlineSet.ClearItems();
        // Only tutorials numbered below 2 stop the rebuild. Example: InternalTutorialNumber 1
        // returns here with an empty panel, while 2, or no tutorial at all, continues with the
        // full scan.
        if (Game.Instance.CurrentTutorial != null && (int)Game.Instance.CurrentTutorial.InternalTutorialNumber < 2)
        {
            return;
        }
        // Set only from scouted, known planets whose PlayerHomePlanet is 8 or 9 respectively. If
        // several planets match, the last one in Game.Instance.planets wins. A null value later
        // produces a find line for that slot.
        Planet firstAIHomePlanet = null;
        Planet secondAIHomePlanet = null;
        // These two counters feed the Scouting section lines and also decide everythingScouted,
        // which gates the "scout for" fallback lines in later sections.
        int unscoutedPlanetCount = 0;
        int unexploredWormholeCount = 0;
        bool everythingScouted = false;
        // Filled from known, undestroyed planets. A planet with a negative ControllingPlayer can
        // appear in both the knowledge list and the colonize list, because the knowledge branch
        // covers every controller number below 8.
        List<Planet> planetsToGatherKnowledgeFrom = new List<Planet>();
        List<Planet> planetsToColonize = new List<Planet>();
        // Set when any known, undestroyed planet has a ControllingPlayer of 8 or higher. It is
        // read only to offer the take-more-territory line once the colonize and knowledge lists
        // are both empty.
        bool anyAIPlanetKnown = false;
        List<ForegroundObject> knownResearchStations = new List<ForegroundObject>();
        // Counts every advanced research station of the scanned players, known or not. This lets
        // the find line tell "none exist" apart from "none located yet".
        int researchStationCount = 0;
        List<ForegroundObject> designBackupServers = new List<ForegroundObject>();
        List<ForegroundObject> spireArchives = new List<ForegroundObject>();
        // Taken from the local player's own AdvancedFactories list. When it is true, the factory
        // find and capture pair is skipped entirely.
        bool hasAdvancedFactory = false;
        List<ForegroundObject> knownAdvancedFactories = new List<ForegroundObject>();
        List<ForegroundObject> unknownAdvancedFactories = new List<ForegroundObject>();
        // Set when any non-obstacle, non-offroad planet holds an AdvancedStarshipConstructor whose
        // PlayerNumber is below 8, scouted or not. Once set, it suppresses the constructor find
        // and capture pair.
        bool hasAdvancedStarshipConstructor = false;
        List<ForegroundObject> knownStarshipConstructors = new List<ForegroundObject>();
        List<ForegroundObject> unknownStarshipConstructors = new List<ForegroundObject>();
        List<ForegroundObject> knownFabricators = new List<ForegroundObject>();
        List<ForegroundObject> knownBrokenGolems = new List<ForegroundObject>();
        List<ForegroundObject> knownReserveCaches = new List<ForegroundObject>();
        List<ForegroundObject> zenithPowerGenerators = new List<ForegroundObject>();
        List<ForegroundObject> knownDistributionNodes = new List<ForegroundObject>();
        List<ForegroundObject> unknownBrokenNomadBeacons = new List<ForegroundObject>();
        List<ForegroundObject> knownBrokenNomadBeacons = new List<ForegroundObject>();
        List<ForegroundObject> ownedBrokenNomadBeacons = new List<ForegroundObject>();
        List<ForegroundObject> ownedNomadBeacons = new List<ForegroundObject>();
        List<ForegroundObject> ownedBrokenExodianBlades = new List<ForegroundObject>();
        List<ForegroundObject> ownedExodianBlades = new List<ForegroundObject>();
        List<ForegroundObject> knownDataCenters = new List<ForegroundObject>();
        List<ForegroundObject> knownCoProcessors = new List<ForegroundObject>();
        // Total co-processors across the scanned players. It is compared with
        // knownCoProcessors.Count to choose between a single find line and one destroy line per
        // unit.
        int coProcessorCount = 0;
        List<ForegroundObject> knownSuperTerminals = new List<ForegroundObject>();
        // Raised when a data center, co-processor or super terminal fails the known test. It is
        // used together with everythingScouted to offer the scout-for-vulnerabilities line.
        bool hasUnscoutedVulnerability = false;
        List<ForegroundObject> knownSuperHybrids = new List<ForegroundObject>();
        List<ForegroundObject> unknownSuperHybrids = new List<ForegroundObject>();
        List<ForegroundObject> knownDysonAntagonizers = new List<ForegroundObject>();
        List<ForegroundObject> unknownDysonAntagonizers = new List<ForegroundObject>();
        List<ForegroundObject> knownDysonConverters = new List<ForegroundObject>();
        List<ForegroundObject> unknownDysonConverters = new List<ForegroundObject>();
        List<ForegroundObject> direGuardianLairs = new List<ForegroundObject>();
        List<ForegroundObject> knownCaptiveSettlements = new List<ForegroundObject>();
        List<ForegroundObject> knownSpireCivilianLeaders = new List<ForegroundObject>();
        List<ForegroundObject> unknownSpireCivilianLeaders = new List<ForegroundObject>();
        List<ForegroundObject> knownAIHeldDysonSpheres = new List<ForegroundObject>();
        List<ForegroundObject> knownHumanHeldDysonSpheres = new List<ForegroundObject>();
        List<ForegroundObject> unknownDysonSpheres = new List<ForegroundObject>();
        // Survey markers are split between these two lists by membership in
        // SurveyableObjectsSurveyedThisGameSecond, so no marker appears in both.
        List<ForegroundObject> unsurveyedMarkers = new List<ForegroundObject>();
        List<ForegroundObject> surveyedMarkers = new List<ForegroundObject>();
        // Shards and refugee ships found away from home command station planets. The same ship
        // types found on a home planet go to the four lists that follow instead.
        List<ForegroundObject> objectsToRescue = new List<ForegroundObject>();
        List<ForegroundObject> firstShards = new List<ForegroundObject>();
        List<ForegroundObject> refugeeShips = new List<ForegroundObject>();
        List<ForegroundObject> cityShards = new List<ForegroundObject>();
        List<ForegroundObject> coreShards = new List<ForegroundObject>();
        List<ForegroundObject> spireColonyShips = new List<ForegroundObject>();
        // City hub lists are built with independent predicates, so a single hub can appear in more
        // than one of them.
        List<ForegroundObject> cityHubsNeedingHabCenters = new List<ForegroundObject>();
        List<ForegroundObject> cityHubsBlockedByWarpGrid = new List<ForegroundObject>();
        List<ForegroundObject> developedCityHubs = new List<ForegroundObject>();
        List<ForegroundObject> galacticCapitols = new List<ForegroundObject>();
        List<ForegroundObject> unfinishedTransceivers = new List<ForegroundObject>();
        List<ForegroundObject> exoGalacticTransceivers = new List<ForegroundObject>();
        List<ForegroundObject> knownShowdownDevices = new List<ForegroundObject>();
        List<ForegroundObject> unknownShowdownDevices = new List<ForegroundObject>();
        // Each known* shield list is a subset of the unfiltered list of the same letter; both are
        // filled in the one guard-post loop. The known and full lists are passed in pairs to
        // AddDestroyOrFindObjectivesIfApplicable.
        List<ForegroundObject> knownCoreGuardPosts = new List<ForegroundObject>();
        List<ForegroundObject> knownShieldGeneratorsA = new List<ForegroundObject>();
        List<ForegroundObject> knownShieldGeneratorsB = new List<ForegroundObject>();
        List<ForegroundObject> knownShieldGeneratorsC = new List<ForegroundObject>();
        List<ForegroundObject> knownShieldGeneratorsD = new List<ForegroundObject>();
        List<ForegroundObject> knownShieldGeneratorsE = new List<ForegroundObject>();
        // Every guard post goes here, visible or not, so any entry at all switches the home
        // command station lines to their blocked form.
        List<ForegroundObject> coreGuardPosts = new List<ForegroundObject>();
        List<ForegroundObject> shieldGeneratorsA = new List<ForegroundObject>();
        List<ForegroundObject> shieldGeneratorsB = new List<ForegroundObject>();
        List<ForegroundObject> shieldGeneratorsC = new List<ForegroundObject>();
        List<ForegroundObject> shieldGeneratorsD = new List<ForegroundObject>();
        List<ForegroundObject> shieldGeneratorsE = new List<ForegroundObject>();
        // Planet lists, not unit lists. A planet with a qualifying subroutine facility lands in
        // exactly one of these three, chosen by scouting and by whether it also holds an avatar
        // spawner.
        List<Planet> hybridSpawnerPlanets = new List<Planet>();
        List<Planet> hybridFacilityPlanets = new List<Planet>();
        List<Planet> unknownHybridFacilityPlanets = new List<Planet>();
        // Filled only from offroad planets. Unexplored means the containing scenario has not been
        // selected yet; unresolved means a scenario was selected but has been neither won nor
        // lost.
        List<Planet> unexploredNebulaPlanets = new List<Planet>();
        List<Planet> unresolvedNebulaPlanets = new List<Planet>();
        // The player whose UI this process shows. Every ownership, knowledge and champion check
        // below is made for this player.
        Player localPlayer = Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);
        hasAdvancedFactory = (localPlayer.AdvancedFactories.Count > 0);
        // Distinct fabricator types the local player already owns, kept unique with a Contains
        // check. Example: owning one fabricator of type X hides every AI fabricator of type X from
        // knownFabricators, but not one of type Y.
        List<ForegroundObjectType> ownedFabricatorTypes = new List<ForegroundObjectType>();
        foreach (ForegroundObject fabricator in localPlayer.Fabricators)
        {
            if (!ownedFabricatorTypes.Contains(fabricator.UnitData.Immutable.Type))
            {
                ownedFabricatorTypes.Add(fabricator.UnitData.Immutable.Type);
            }
        }
        // Only players of PlayerType.AI are scanned in this loop. The lists and counters
        // accumulate across all such players.
        foreach (Player player in Game.Instance.players)
        {
            if (player.Type != PlayerType.AI)
            {
                continue;
            }
            // Every station adds to the count before the known test, so stations that fail the
            // test still count toward researchStationCount.
            foreach (ForegroundObject station in player.AdvancedResearchStations)
            {
                researchStationCount++;
                // Falls back to the cold-storage planet when the unit has no current planet. With
                // neither planet present, the known test below fails.
                Planet location = (station.CurrentPlanet != null) ? station.CurrentPlanet : station.ColdStoragePlanet;
                // This is the known test repeated throughout the method: the location exists, is
                // known to humans, and has been scouted at least once (LastScoutedGameSecond above
                // 0), unless fog of war is off. Stations that fail it are counted but not listed.
                if (location != null && location.KnownToHumans() && (Game.Instance.Options.FowType == FogOfWarType.None || location.LastScoutedGameSecond > 0))
                {
                    knownResearchStations.Add(station);
                }
            }
            // Unlike research stations, factories that fail the known test go to
            // unknownAdvancedFactories, so a find objective can be offered for them.
            foreach (ForegroundObject factory in player.AdvancedFactories)
            {
                Planet location = (factory.CurrentPlanet != null) ? factory.CurrentPlanet : factory.ColdStoragePlanet;
                if (location != null && location.KnownToHumans() && (Game.Instance.Options.FowType == FogOfWarType.None || location.LastScoutedGameSecond > 0))
                {
                    knownAdvancedFactories.Add(factory);
                }
                else
                {
                    unknownAdvancedFactories.Add(factory);
                }
            }
            foreach (ForegroundObject fabricator in player.Fabricators)
            {
                Planet location = (fabricator.CurrentPlanet != null) ? fabricator.CurrentPlanet : fabricator.ColdStoragePlanet;
                // Adds the owned-type exclusion to the known test. Fabricators that fail either
                // part are dropped, not kept as unknown.
                if (location != null && location.KnownToHumans() && (Game.Instance.Options.FowType == FogOfWarType.None || location.LastScoutedGameSecond > 0) && !ownedFabricatorTypes.Contains(fabricator.UnitData.Immutable.Type))
                {
                    knownFabricators.Add(fabricator);
                }
            }
            // Location is worked out before the expansion filter, but it is only used for golems
            // outside DestroyerOfWorlds.
            foreach (ForegroundObject golem in player.BrokenGolems)
            {
                Planet location = (golem.CurrentPlanet != null) ? golem.CurrentPlanet : golem.ColdStoragePlanet;
                // Broken golems tagged with the DestroyerOfWorlds expansion are never listed,
                // wherever they are.
                if (golem.UnitData.Immutable.AssociatedExpansion != Expansion.DestroyerOfWorlds)
                {
                    if (location != null && location.KnownToHumans() && (Game.Instance.Options.FowType == FogOfWarType.None || location.LastScoutedGameSecond > 0))
                    {
                        knownBrokenGolems.Add(golem);
                    }
                }
            }
            foreach (ForegroundObject cache in player.ReserveCaches)
            {
                Planet location = (cache.CurrentPlanet != null) ? cache.CurrentPlanet : cache.ColdStoragePlanet;
                if (location != null && location.KnownToHumans() && (Game.Instance.Options.FowType == FogOfWarType.None || location.LastScoutedGameSecond > 0))
                {
                    knownReserveCaches.Add(cache);
                }
            }
            // Distribution nodes are listed only when known; there is no unknown counterpart for
            // them.
            foreach (ForegroundObject node in player.DistributionNodes)
            {
                Planet location = (node.CurrentPlanet != null) ? node.CurrentPlanet : node.ColdStoragePlanet;
                if (location != null && location.KnownToHumans() && (Game.Instance.Options.FowType == FogOfWarType.None || location.LastScoutedGameSecond > 0))
                {
                    knownDistributionNodes.Add(node);
                }
            }
            // Data centers, co-processors and super terminals share one pattern: known units
            // become targets, and any unknown unit only raises hasUnscoutedVulnerability.
            foreach (ForegroundObject dataCenter in player.DataCenters)
            {
                Planet location = (dataCenter.CurrentPlanet != null) ? dataCenter.CurrentPlanet : dataCenter.ColdStoragePlanet;
                if (location != null && location.KnownToHumans() && (Game.Instance.Options.FowType == FogOfWarType.None || location.LastScoutedGameSecond > 0))
                {
                    knownDataCenters.Add(dataCenter);
                }
                else
                {
                    hasUnscoutedVulnerability = true;
                }
            }
            // As with research stations, the total is counted before the known test, so the later
            // comparison sees every co-processor.
            foreach (ForegroundObject coProcessor in player.AICoProcessors)
            {
                coProcessorCount++;
                Planet location = (coProcessor.CurrentPlanet != null) ? coProcessor.CurrentPlanet : coProcessor.ColdStoragePlanet;
                if (location != null && location.KnownToHumans() && (Game.Instance.Options.FowType == FogOfWarType.None || location.LastScoutedGameSecond > 0))
                {
                    knownCoProcessors.Add(coProcessor);
                }
                else
                {
                    hasUnscoutedVulnerability = true;
                }
            }
            foreach (ForegroundObject superTerminal in player.AISuperTerminals)
            {
                Planet location = (superTerminal.CurrentPlanet != null) ? superTerminal.CurrentPlanet : superTerminal.ColdStoragePlanet;
                if (location != null && location.KnownToHumans() && (Game.Instance.Options.FowType == FogOfWarType.None || location.LastScoutedGameSecond > 0))
                {
                    knownSuperTerminals.Add(superTerminal);
                }
                else
                {
                    hasUnscoutedVulnerability = true;
                }
            }
            // Captive settlements are listed only when known. This list is used later only to
            // decide whether the economic facilities section opens.
            foreach (ForegroundObject settlement in player.CaptiveSettlements)
            {
                Planet location = (settlement.CurrentPlanet != null) ? settlement.CurrentPlanet : settlement.ColdStoragePlanet;
                if (location != null && location.KnownToHumans() && (Game.Instance.Options.FowType == FogOfWarType.None || location.LastScoutedGameSecond > 0))
                {
                    knownCaptiveSettlements.Add(settlement);
                }
            }
        }
        // Walks the game's stored core guard-post list by index.
        for (int index = 0; index < Game.Instance.LastAIProtectingCoreAIGuardPostsSim.Count; index++)
        {
            ForegroundObject guardPost = Game.Instance.LastAIProtectingCoreAIGuardPostsSim[index];
            Planet location = (guardPost.CurrentPlanet != null) ? guardPost.CurrentPlanet : guardPost.ColdStoragePlanet;
            // Visibility is computed once per post, so the general list and the per-group shield
            // lists agree on whether the post is known.
            bool isKnown = location != null && location.KnownToHumans() && (Game.Instance.Options.FowType == FogOfWarType.None || location.LastScoutedGameSecond > 0);
            coreGuardPosts.Add(guardPost);
            if (isKnown)
            {
                knownCoreGuardPosts.Add(guardPost);
            }
            // Sorts posts into groups A to E by exact type. Posts of any other type stay only in
            // coreGuardPosts and knownCoreGuardPosts.
            switch (guardPost.UnitData.Immutable.Type)
            {
                case ForegroundObjectType.CoreShieldGeneratorGroupAPrime:
                    shieldGeneratorsA.Add(guardPost);
                    if (isKnown)
                    {
                        knownShieldGeneratorsA.Add(guardPost);
                    }
                    break;
                case ForegroundObjectType.CoreShieldGeneratorGroupBSecondary:
                    shieldGeneratorsB.Add(guardPost);
                    if (isKnown)
                    {
                        knownShieldGeneratorsB.Add(guardPost);
                    }
                    break;
                case ForegroundObjectType.CoreShieldGeneratorGroupCSecondary:
                    shieldGeneratorsC.Add(guardPost);
                    if (isKnown)
                    {
                        knownShieldGeneratorsC.Add(guardPost);
                    }
                    break;
                case ForegroundObjectType.CoreShieldGeneratorGroupDSecondary:
                    shieldGeneratorsD.Add(guardPost);
                    if (isKnown)
                    {
                        knownShieldGeneratorsD.Add(guardPost);
                    }
                    break;
                case ForegroundObjectType.CoreShieldGeneratorGroupESecondary:
                    shieldGeneratorsE.Add(guardPost);
                    if (isKnown)
                    {
                        knownShieldGeneratorsE.Add(guardPost);
                    }
                    break;
            }
        }
        // One pass over every planet. Obstacle planets are skipped, offroad planets only feed the
        // nebula lists, and all other planets feed the unit, hybrid, Fallen Spire and territory
        // lists.
        foreach (Planet planet in Game.Instance.planets)
        {
            if (!planet.IsObstacle)
            {
                if (planet.IsOffroad)
                {
                    // An offroad planet with no containing scenario adds nothing.
                    OffroadScenario scenario = OffroadScenarioLogic.Instance.GetScenarioContainingPlanet(planet);
                    if (scenario != null)
                    {
                        if (scenario.TypeData.Type == OffroadScenarioType.ScenarioNotYetSelected)
                        {
                            unexploredNebulaPlanets.Add(planet);
                        }
                        else if (!scenario.GetHasBeenCompletedSuccessfully() && !scenario.GetHasBeenCompletedUnsuccessfully())
                        {
                            unresolvedNebulaPlanets.Add(planet);
                        }
                    }
                }
                else
                {
                    // isScouted ignores recency: a planet counts if it was ever scouted, or if fog
                    // is off. isRecentlyScouted needs LastScoutedGameSecond to be strictly greater
                    // than GameSecond minus 5. Example: at GameSecond 100, a scout at second 96
                    // counts and one at second 95 does not.
                    bool isScouted = planet.LastScoutedGameSecond > 0 || Game.Instance.Options.FowType == FogOfWarType.None;
                    bool isRecentlyScouted = planet.LastScoutedGameSecond > Game.Instance.GameSecond - 5 || Game.Instance.Options.FowType == FogOfWarType.None;
                    // The lists filled inside this block have no unknown counterpart, so units on
                    // never-scouted planets are simply absent from them.
                    if (isScouted)
                    {
                        // Each call collects this planet's ships that pass the predicate into the
                        // given list. The three lists that follow require PlayerNumber 8 or above.
                        planet.AddMatchingShipsToList(designBackupServers, delegate(ForegroundObject unit)
                        {
                            if (unit.UnitData.Immutable.Type != ForegroundObjectType.AIDesignBackupServer)
                            {
                                return false;
                            }
                            if (unit.UnitData.PlayerNumber < 8)
                            {
                                return false;
                            }
                            return true;
                        });
                        planet.AddMatchingShipsToList(zenithPowerGenerators, delegate(ForegroundObject unit)
                        {
                            if (unit.UnitData.Immutable.Type != ForegroundObjectType.ZenithPowerGenerator)
                            {
                                return false;
                            }
                            if (unit.UnitData.PlayerNumber < 8)
                            {
                                return false;
                            }
                            return true;
                        });
                        planet.AddMatchingShipsToList(spireArchives, delegate(ForegroundObject unit)
                        {
                            if (unit.UnitData.Immutable.Type != ForegroundObjectType.SpireArchive)
                            {
                                return false;
                            }
                            if (unit.UnitData.PlayerNumber < 8)
                            {
                                return false;
                            }
                            return true;
                        });
                        // The predicates flip here to PlayerNumber below 8. These pick up beacons
                        // and blades held by lower-numbered players, and those lists later drive
                        // the repair and use lines.
                        planet.AddMatchingShipsToList(ownedBrokenNomadBeacons, delegate(ForegroundObject unit)
                        {
                            if (unit.UnitData.Immutable.Type != ForegroundObjectType.NomadBeaconBroken)
                            {
                                return false;
                            }
                            if (unit.UnitData.PlayerNumber >= 8)
                            {
                                return false;
                            }
                            return true;
                        });
                        planet.AddMatchingShipsToList(ownedNomadBeacons, delegate(ForegroundObject unit)
                        {
                            if (unit.UnitData.Immutable.Type != ForegroundObjectType.NomadBeacon)
                            {
                                return false;
                            }
                            if (unit.UnitData.PlayerNumber >= 8)
                            {
                                return false;
                            }
                            return true;
                        });
                        planet.AddMatchingShipsToList(ownedBrokenExodianBlades, delegate(ForegroundObject unit)
                        {
                            if (unit.UnitData.Immutable.Type != ForegroundObjectType.ExodianBladeBroken)
                            {
                                return false;
                            }
                            if (unit.UnitData.PlayerNumber >= 8)
                            {
                                return false;
                            }
                            return true;
                        });
                        planet.AddMatchingShipsToList(ownedExodianBlades, delegate(ForegroundObject unit)
                        {
                            if (unit.UnitData.Immutable.Type != ForegroundObjectType.ExodianBlade)
                            {
                                return false;
                            }
                            if (unit.UnitData.PlayerNumber >= 8)
                            {
                                return false;
                            }
                            return true;
                        });
                    }
                    // The ternary picks the destination list by scouting, so each matching
                    // constructor lands in exactly one of the known or unknown lists.
                    planet.AddMatchingShipsToList(isScouted ? knownStarshipConstructors : unknownStarshipConstructors, delegate(ForegroundObject unit)
                    {
                        if (unit.UnitData.Immutable.Type != ForegroundObjectType.AdvancedStarshipConstructor)
                        {
                            return false;
                        }
                        if (unit.UnitData.PlayerNumber < 8)
                        {
                            return false;
                        }
                        return true;
                    });
                    // Same split as constructors. Together with the owned-beacon list above, this
                    // gives beacons three states: unknown, known, and held by a player below 8.
                    planet.AddMatchingShipsToList(isScouted ? knownBrokenNomadBeacons : unknownBrokenNomadBeacons, delegate(ForegroundObject unit)
                    {
                        if (unit.UnitData.Immutable.Type != ForegroundObjectType.NomadBeaconBroken)
                        {
                            return false;
                        }
                        if (unit.UnitData.PlayerNumber < 8)
                        {
                            return false;
                        }
                        return true;
                    });
                    // Sets the flag on any planet, scouted or not, once a constructor with
                    // PlayerNumber below 8 is present. Nothing in the pass clears it again.
                    if (planet.GetHasAnyShipsMatching(delegate(ForegroundObject unit)
                    {
                        if (unit.UnitData.Immutable.Type != ForegroundObjectType.AdvancedStarshipConstructor)
                        {
                            return false;
                        }
                        if (unit.UnitData.PlayerNumber >= 8)
                        {
                            return false;
                        }
                        return true;
                    }))
                    {
                        hasAdvancedStarshipConstructor = true;
                    }
                    // Super hybrids use the five-second recency window instead of isScouted, so
                    // one seen long ago is sorted as unknown again.
                    planet.AddMatchingShipsToList(isRecentlyScouted ? knownSuperHybrids : unknownSuperHybrids, delegate(ForegroundObject unit)
                    {
                        if (unit.UnitData.Immutable.Type != ForegroundObjectType.SuperHybridInvestigator)
                        {
                            return false;
                        }
                        if (unit.UnitData.PlayerNumber < 8)
                        {
                            return false;
                        }
                        return true;
                    });
                    // Antagonizers and converters use the plain scouting split, so each unit goes
                    // to exactly one list of its pair.
                    planet.AddMatchingShipsToList(isScouted ? knownDysonAntagonizers : unknownDysonAntagonizers, delegate(ForegroundObject unit)
                    {
                        if (unit.UnitData.Immutable.Type != ForegroundObjectType.DysonAntagonizer)
                        {
                            return false;
                        }
                        if (unit.UnitData.PlayerNumber < 8)
                        {
                            return false;
                        }
                        return true;
                    });
                    planet.AddMatchingShipsToList(isScouted ? knownDysonConverters : unknownDysonConverters, delegate(ForegroundObject unit)
                    {
                        if (unit.UnitData.Immutable.Type != ForegroundObjectType.DysonConverter)
                        {
                            return false;
                        }
                        if (unit.UnitData.PlayerNumber < 8)
                        {
                            return false;
                        }
                        return true;
                    });
                    // Dire guardian lairs are gathered only from planets flagged
                    // IsLikelyToReinforce, and without any scouting check.
                    if (planet.IsLikelyToReinforce)
                    {
                        planet.AddMatchingShipsToList(direGuardianLairs, delegate(ForegroundObject unit)
                        {
                            if (unit.UnitData.Immutable.Type != ForegroundObjectType.DireGuardianLair)
                            {
                                return false;
                            }
                            if (unit.UnitData.PlayerNumber < 8)
                            {
                                return false;
                            }
                            return true;
                        });
                    }
                    // Civilian leader outposts are considered only on planets whose command
                    // station has PlayerNumber 8 or above.
                    if (planet.OrbitalCommandStation != null && planet.OrbitalCommandStation.UnitData.PlayerNumber >= 8)
                    {
                        planet.AddMatchingShipsToList(isScouted ? knownSpireCivilianLeaders : unknownSpireCivilianLeaders, delegate(ForegroundObject unit)
                        {
                            if (unit.UnitData.Immutable.Type != ForegroundObjectType.SpireCivilianLeaderOutpost)
                            {
                                return false;
                            }
                            if (unit.UnitData.PlayerNumber < 8)
                            {
                                return false;
                            }
                            return true;
                        });
                    }
                    if (planet.OrbitalCommandStation != null)
                    {
                        // The nested ternary picks the list. A scouted planet whose command
                        // station has PlayerNumber 8 or above goes to AI-held; a scouted planet
                        // with a lower number goes to human-held; an unscouted planet goes to
                        // unknown. Planets with no command station add no spheres.
                        planet.AddMatchingShipsToList(isScouted ? planet.OrbitalCommandStation.UnitData.PlayerNumber >= 8 ? knownAIHeldDysonSpheres : knownHumanHeldDysonSpheres : unknownDysonSpheres, delegate(ForegroundObject unit)
                        {
                            if (unit.UnitData.Immutable.Type != ForegroundObjectType.DysonSphereGolem)
                            {
                                return false;
                            }
                            return true;
                        });
                    }
                    // Together, the two marker predicates hold every survey marker on the planet,
                    // and no marker appears in both.
                    planet.AddMatchingShipsToList(unsurveyedMarkers, delegate(ForegroundObject unit)
                    {
                        if (unit.UnitData.Immutable.ShipType != ShipType.SurveyMarker)
                        {
                            return false;
                        }
                        if (SpecialLogic_FallenSpire.Instance.SurveyableObjectsSurveyedThisGameSecond.Contains(unit))
                        {
                            return false;
                        }
                        return true;
                    });
                    planet.AddMatchingShipsToList(surveyedMarkers, delegate(ForegroundObject unit)
                    {
                        if (unit.UnitData.Immutable.ShipType != ShipType.SurveyMarker)
                        {
                            return false;
                        }
                        if (!SpecialLogic_FallenSpire.Instance.SurveyableObjectsSurveyedThisGameSecond.Contains(unit))
                        {
                            return false;
                        }
                        return true;
                    });
                    // Home command station planets are handled separately. Elsewhere, any shard or
                    // refugee ship needs rescuing; on a home planet, specific shard and refugee
                    // types become build objectives instead.
                    if (planet.OrbitalCommandStation == null || planet.OrbitalCommandStation.UnitData.Immutable.Type != ForegroundObjectType.OrbitalCommandStationHome)
                    {
                        planet.AddMatchingShipsToList(objectsToRescue, delegate(ForegroundObject unit)
                        {
                            if (unit.UnitData.Immutable.ShipType != ShipType.Shard && unit.UnitData.Immutable.ShipType != ShipType.RefugeeShip)
                            {
                                return false;
                            }
                            return true;
                        });
                    }
                    else
                    {
                        planet.AddMatchingShipsToList(firstShards, delegate(ForegroundObject unit)
                        {
                            if (unit.UnitData.Immutable.Type != ForegroundObjectType.FallenSpire_FirstShard)
                            {
                                return false;
                            }
                            return true;
                        });
                        planet.AddMatchingShipsToList(refugeeShips, delegate(ForegroundObject unit)
                        {
                            if (unit.UnitData.Immutable.Type != ForegroundObjectType.FallenSpire_RefugeeShip)
                            {
                                return false;
                            }
                            return true;
                        });
                        // Any of the five city shard types falls through to the final return of
                        // true; every other type returns false.
                        planet.AddMatchingShipsToList(cityShards, delegate(ForegroundObject unit)
                        {
                            switch (unit.UnitData.Immutable.Type)
                            {
                                case ForegroundObjectType.FallenSpire_ThirdCityShard:
                                case ForegroundObjectType.FallenSpire_FirstCityShard:
                                case ForegroundObjectType.FallenSpire_SecondCityShard:
                                case ForegroundObjectType.FallenSpire_FourthCityShard:
                                case ForegroundObjectType.FallenSpire_FifthCityShard:
                                    break;
                                default:
                                    return false;
                            }
                            return true;
                        });
                        planet.AddMatchingShipsToList(coreShards, delegate(ForegroundObject unit)
                        {
                            if (unit.UnitData.Immutable.Type != ForegroundObjectType.FallenSpire_CoreShard)
                            {
                                return false;
                            }
                            return true;
                        });
                    }
                    // Spire colony ships are collected from every planet, whatever its command
                    // station.
                    planet.AddMatchingShipsToList(spireColonyShips, delegate(ForegroundObject unit)
                    {
                        if (unit.UnitData.Immutable.Type != ForegroundObjectType.FallenSpire_SpireColonyShip)
                        {
                            return false;
                        }
                        return true;
                    });
                    // GetCityGrowthBlockingFlags fills both out flags. This list keeps hubs whose
                    // otherGrowthBlocker is false, while the next list keeps hubs whose
                    // blockedByWarpGrid is true.
                    planet.AddMatchingShipsToList(cityHubsNeedingHabCenters, delegate(ForegroundObject unit)
                    {
                        if (unit.UnitData.Immutable.Type != ForegroundObjectType.FallenSpire_SpireCityHub)
                        {
                            return false;
                        }
                        bool otherGrowthBlocker;
                        bool blockedByWarpGrid;
                        SpecialLogic_FallenSpire.Instance.GetCityGrowthBlockingFlags(unit, out blockedByWarpGrid, out otherGrowthBlocker);
                        if (otherGrowthBlocker)
                        {
                            return false;
                        }
                        return true;
                    });
                    planet.AddMatchingShipsToList(cityHubsBlockedByWarpGrid, delegate(ForegroundObject unit)
                    {
                        if (unit.UnitData.Immutable.Type != ForegroundObjectType.FallenSpire_SpireCityHub)
                        {
                            return false;
                        }
                        bool blockedByWarpGrid;
                        bool otherGrowthBlocker;
                        SpecialLogic_FallenSpire.Instance.GetCityGrowthBlockingFlags(unit, out blockedByWarpGrid, out otherGrowthBlocker);
                        if (!blockedByWarpGrid)
                        {
                            return false;
                        }
                        return true;
                    });
                    // Only planets at development level 2 or above contribute, and only hubs that
                    // are no longer self-building.
                    if (planet.DevelopmentLevel >= 2)
                    {
                        planet.AddMatchingShipsToList(developedCityHubs, delegate(ForegroundObject unit)
                        {
                            if (unit.UnitData.Immutable.Type != ForegroundObjectType.FallenSpire_SpireCityHub)
                            {
                                return false;
                            }
                            if (unit.IsSelfBuilding)
                            {
                                return false;
                            }
                            return true;
                        });
                    }
                    // Only finished capitols count, so a capitol still building does not suppress
                    // the build-capitol line.
                    planet.AddMatchingShipsToList(galacticCapitols, delegate(ForegroundObject unit)
                    {
                        if (unit.UnitData.Immutable.Type != ForegroundObjectType.FallenSpire_SpireGalacticCapitol)
                        {
                            return false;
                        }
                        if (unit.IsSelfBuilding)
                        {
                            return false;
                        }
                        return true;
                    });
                    // IsSelfBuilding splits transceivers: one still building goes to
                    // unfinishedTransceivers, and a finished one goes to exoGalacticTransceivers.
                    planet.AddMatchingShipsToList(unfinishedTransceivers, delegate(ForegroundObject unit)
                    {
                        if (unit.UnitData.Immutable.Type != ForegroundObjectType.FallenSpire_SpireExoGalacticTransceiver)
                        {
                            return false;
                        }
                        if (!unit.IsSelfBuilding)
                        {
                            return false;
                        }
                        return true;
                    });
                    planet.AddMatchingShipsToList(exoGalacticTransceivers, delegate(ForegroundObject unit)
                    {
                        if (unit.UnitData.Immutable.Type != ForegroundObjectType.FallenSpire_SpireExoGalacticTransceiver)
                        {
                            return false;
                        }
                        if (unit.IsSelfBuilding)
                        {
                            return false;
                        }
                        return true;
                    });
                    // The predicate checks the device's own CurrentPlanet rather than the loop
                    // planet. A device with no current planet, or on a planet with no command
                    // station or a command station below 8, is skipped.
                    planet.AddMatchingShipsToList(isScouted ? knownShowdownDevices : unknownShowdownDevices, delegate(ForegroundObject unit)
                    {
                        if (unit.UnitData.Immutable.Type != ForegroundObjectType.ShowdownDevice)
                        {
                            return false;
                        }
                        if (unit.CurrentPlanet == null)
                        {
                            return false;
                        }
                        if (unit.CurrentPlanet.OrbitalCommandStation == null)
                        {
                            return false;
                        }
                        if (unit.CurrentPlanet.OrbitalCommandStation.UnitData.PlayerNumber < 8)
                        {
                            return false;
                        }
                        return true;
                    });
                    // Only planets holding a subroutine facility with PlayerNumber 8 or above are
                    // classified here.
                    if (planet.GetHasAnyShipsMatching(delegate(ForegroundObject unit)
                    {
                        if (unit.UnitData.Immutable.ShipType != ShipType.SubroutineFacility)
                        {
                            return false;
                        }
                        if (unit.UnitData.PlayerNumber < 8)
                        {
                            return false;
                        }
                        return true;
                    }))
                    {
                        // A scouted planet with an avatar spawner goes to the spawner list, any
                        // other scouted one to the facility list, and an unscouted one to the
                        // unknown list.
                        if (isScouted)
                        {
                            if (planet.GetHasAnyShipsMatching(delegate(ForegroundObject unit)
                            {
                                if (unit.UnitData.Immutable.Type != ForegroundObjectType.SubroutineAvatarSpawner)
                                {
                                    return false;
                                }
                                if (unit.UnitData.PlayerNumber < 8)
                                {
                                    return false;
                                }
                                return true;
                            }))
                            {
                                hybridSpawnerPlanets.Add(planet);
                            }
                            else
                            {
                                hybridFacilityPlanets.Add(planet);
                            }
                        }
                        else
                        {
                            unknownHybridFacilityPlanets.Add(planet);
                        }
                    }
                    // Territory and scouting counts consider only planets that are known to humans
                    // and not destroyed.
                    if (planet.KnownToHumans() && !planet.IsDestroyed)
                    {
                        if (planet.ControllingPlayer < 0)
                        {
                            planetsToColonize.Add(planet);
                        }
                        // A planet at 8 or above only sets the flag. Any lower number, negative
                        // included, gets a gather line while the local player's
                        // KnowledgeFromPlanets entry for it is below 3000. Example: 2999 lists the
                        // planet, 3000 does not.
                        if (planet.ControllingPlayer >= 8)
                        {
                            anyAIPlanetKnown = true;
                        }
                        else if (localPlayer.KnowledgeFromPlanets[planet.PlanetNumber] < 3000)
                        {
                            planetsToGatherKnowledgeFrom.Add(planet);
                        }
                        // Known but unscouted planets are counted here, but their wormholes and
                        // home status are not examined. Only scouted planets, or every planet when
                        // fog is off, reach the else branch.
                        if (planet.LastScoutedGameSecond <= 0 && Game.Instance.Options.FowType != FogOfWarType.None)
                        {
                            unscoutedPlanetCount++;
                        }
                        else
                        {
                            // Wormholes are counted only when the options hide non-scouted links.
                            // Each wormhole whose endpoint exists but is not known to humans adds
                            // one.
                            if (!Game.Instance.Options.ShowsNonScoutedWormholeLinks)
                            {
                                foreach (OtherObject wormhole in planet.FgWormholes)
                                {
                                    if (wormhole.MobileData.WormholeData.WormholeEndpoint != null && !wormhole.MobileData.WormholeData.WormholeEndpoint.KnownToHumans())
                                    {
                                        unexploredWormholeCount++;
                                    }
                                }
                            }
                            // PlayerHomePlanet values 8 and 9 fill the first and second home slots
                            // that the primary objectives read.
                            if (planet.PlayerHomePlanet == 8)
                            {
                                firstAIHomePlanet = planet;
                            }
                            if (planet.PlayerHomePlanet == 9)
                            {
                                secondAIHomePlanet = planet;
                            }
                        }
                    }
                }
            }
        }
        // Both counts must be zero. Example: 0 unscouted planets but 2 unexplored wormholes leaves
        // this false.
        everythingScouted = (unscoutedPlanetCount == 0 && unexploredWormholeCount == 0);
        // Sets the window's working objective style before the first section opens. The green
        // completed lines override it by passing their own font and color.
        this.WorkingObjectiveFontType = FontType.MediumSmallerInfo;
        this.WorkingObjectiveColor = ColorMath.Yellow;
        // Opens the primary section. It is closed after its completed check, and the
        // shield-network and home-station sections nest inside it.
        this.BeginNewObjectivesSection("Objective_PrimaryObjectives");
        // Defender campaigns only ask the player to survive, and not even that once the game is
        // over.
        if (Game.Instance.Options.Campaign.IsDefender)
        {
            if (!Game.Instance.IsGameOver)
            {
                this.AddObjectiveLineWithStandardTooltip("Objective_Survive");
            }
        }
        else
        {
            if (!Game.Instance.IsGameOver)
            {
                this.AddObjectiveLineWithStandardTooltip("Objective_Survive");
            }
            // The shield network section appears only when the guard-post list is non-empty. Each
            // group call gets the full list, its known subset, and the destroy and find keys.
            if (coreGuardPosts.Count > 0)
            {
                this.BeginNewObjectivesSection("Objective_DestroyAICoreShieldNetwork");
                this.AddDestroyOrFindObjectivesIfApplicable(shieldGeneratorsA, knownShieldGeneratorsA, "Objective_DestroyCoreShieldGenerator_A", "Objective_FindCoreShieldGenerator_A");
                this.AddDestroyOrFindObjectivesIfApplicable(shieldGeneratorsB, knownShieldGeneratorsB, "Objective_DestroyCoreShieldGenerator_B", "Objective_FindCoreShieldGenerator_B");
                this.AddDestroyOrFindObjectivesIfApplicable(shieldGeneratorsC, knownShieldGeneratorsC, "Objective_DestroyCoreShieldGenerator_C", "Objective_FindCoreShieldGenerator_C");
                this.AddDestroyOrFindObjectivesIfApplicable(shieldGeneratorsD, knownShieldGeneratorsD, "Objective_DestroyCoreShieldGenerator_D", "Objective_FindCoreShieldGenerator_D");
                this.AddDestroyOrFindObjectivesIfApplicable(shieldGeneratorsE, knownShieldGeneratorsE, "Objective_DestroyCoreShieldGenerator_E", "Objective_FindCoreShieldGenerator_E");
                this.EndCurrentObjectivesSection();
            }
            this.BeginNewObjectivesSection("Objective_DestroyAIHomeCommandStations");
            // Each home slot has three outcomes. No planet found gives a find line. A planet whose
            // command station is still an AI home station gives a destroy line, or a blocked line
            // while guard posts remain. Otherwise no line is added.
            if (firstAIHomePlanet == null)
            {
                this.AddObjectiveLine("Objective_FindFirstAIHomeCommandStation");
                // The mouseover setter acts on the most recently added line, so it has to follow
                // AddObjectiveLine directly.
                this.SetMouseoverLocaKeyOfLastAddedObjectiveTextLine("Objective_FindAIHomeCommandStation_Tooltip", string.Empty);
            }
            else if (firstAIHomePlanet.OrbitalCommandStation != null && firstAIHomePlanet.OrbitalCommandStation.UnitData.Immutable.IsAIHomeCommandStation)
            {
                if (coreGuardPosts.Count == 0)
                {
                    this.AddObjectiveLine("Objective_DestroyFirstAIHomeCommandStation");
                    this.SetMouseoverLocaKeyOfLastAddedObjectiveTextLine("Objective_DestroyAIHomeCommandStation_Tooltip", string.Empty);
                    // Clicking the line targets the home command station unit.
                    this.SetClickPlanetOfLastAddedObjectiveTextLine(firstAIHomePlanet.OrbitalCommandStation);
                }
                else
                {
                    this.AddObjectiveLineWithStandardTooltip("Objective_CannotDestroyFirstAIHomeCommandStationUntilCoreShieldNetworkDisabled");
                }
            }
            if (secondAIHomePlanet == null)
            {
                this.AddObjectiveLine("Objective_FindSecondAIHomeCommandStation");
                this.SetMouseoverLocaKeyOfLastAddedObjectiveTextLine("Objective_FindAIHomeCommandStation_Tooltip", string.Empty);
            }
            else if (secondAIHomePlanet.OrbitalCommandStation != null && secondAIHomePlanet.OrbitalCommandStation.UnitData.Immutable.IsAIHomeCommandStation)
            {
                if (coreGuardPosts.Count == 0)
                {
                    this.AddObjectiveLine("Objective_DestroySecondAIHomeCommandStation");
                    this.SetMouseoverLocaKeyOfLastAddedObjectiveTextLine("Objective_DestroyAIHomeCommandStation_Tooltip", string.Empty);
                    this.SetClickPlanetOfLastAddedObjectiveTextLine(secondAIHomePlanet.OrbitalCommandStation);
                }
                else
                {
                    this.AddObjectiveLineWithStandardTooltip("Objective_CannotDestroySecondAIHomeCommandStationUntilCoreShieldNetworkDisabled");
                }
            }
            this.EndCurrentObjectivesSection();
        }
        // If haveAddedObjective is still false at this point, the section shows the green
        // completed line instead of staying empty. The same check is repeated before most of the
        // section ends below.
        if (!this.haveAddedObjective)
        {
            this.AddObjectiveLine("Objective_CategoryComplete", FontType.MediumInfo, ColorMath.Green);
        }
        this.EndCurrentObjectivesSection();
        this.AddObjectiveSpacer();
        // Opens the secondary goals section. It wraps every later section and is closed by the
        // final EndCurrentObjectivesSection.
        this.BeginNewObjectivesSection("Objective_SecondaryGoals");
        this.BeginNewObjectivesSection("Objective_Scouting");
        if (unexploredWormholeCount > 0)
        {
            // The count is appended as text after the key. Example: 3 wormholes give the suffix "
            // (3)".
            this.AddObjectiveLineWithStandardTooltip("Objective_ScoutUnexploredWormholes", string.Concat(new object[]
            {
                " (",
                unexploredWormholeCount,
                ")"
            }));
        }
        if (unscoutedPlanetCount > 0)
        {
            this.AddObjectiveLineWithStandardTooltip("Objective_ScoutUnscoutedPlanets", string.Concat(new object[]
            {
                " (",
                unscoutedPlanetCount,
                ")"
            }));
        }
        if (!this.haveAddedObjective)
        {
            this.AddObjectiveLine("Objective_CategoryComplete", FontType.MediumInfo, ColorMath.Green);
        }
        this.EndCurrentObjectivesSection();
        // Build Up Forces wraps the territory, research, enemy technology, production and alien
        // technology sections. It is closed right after the alien technology section.
        this.BeginNewObjectivesSection("Objective_BuildUpForces");
        if (planetsToColonize.Count > 0)
        {
            this.BeginNewObjectivesSection("Objective_ClaimTerritory");
            // Adds one clickable line per planet, with the planet's name appended.
            foreach (Planet planet in planetsToColonize)
            {
                this.AddObjectiveLineWithStandardTooltipAndClickDelegate("Objective_ColonizePlanet", " " + planet.Name, planet);
            }
            this.EndCurrentObjectivesSection();
        }
        // Every planet in the knowledge list gets a line, including uncontrolled planets that were
        // also offered for colonizing.
        this.BeginNewObjectivesSection("Objective_ResearchTechnolgy");
        foreach (Planet planet in planetsToGatherKnowledgeFrom)
        {
            this.AddObjectiveLineWithStandardTooltipAndClickDelegate("Objective_GatherKnowledgeFromPlanet", " " + planet.Name, planet);
        }
        // When there is nothing left to colonize or learn from but planets held at 8 or above are
        // known, the only remaining suggestion is to take more territory.
        if (planetsToGatherKnowledgeFrom.Count == 0 && planetsToColonize.Count == 0 && anyAIPlanetKnown)
        {
            this.AddObjectiveLineWithStandardTooltip("Objective_TakeMoreTerritory");
        }
        if (!this.haveAddedObjective)
        {
            this.AddObjectiveLine("Objective_CategoryComplete", FontType.MediumInfo, ColorMath.Green);
        }
        this.EndCurrentObjectivesSection();
        this.BeginNewObjectivesSection("Objective_CaptureEnemyTechnology");
        // With stations present but none of them known, a single find line is shown; otherwise
        // each known station gets a capture line.
        if (researchStationCount > 0 && knownResearchStations.Count == 0)
        {
            this.AddObjectiveLineWithStandardTooltip("Objective_FindARS");
        }
        foreach (ForegroundObject station in knownResearchStations)
        {
            // Entries reached this list only with a location, but the null check still guards the
            // Name access.
            Planet location = (station.CurrentPlanet != null) ? station.CurrentPlanet : station.ColdStoragePlanet;
            if (location != null)
            {
                this.AddObjectiveLineWithStandardTooltipAndClickDelegate("Objective_CaptureARSOnPlanet", " " + location.Name, station);
            }
        }
        this.Helper_DoStandardSingleObjectiveForEachFromUnitList(designBackupServers, "Objective_HackDesignBackupOnPlanet");
        if (!this.haveAddedObjective)
        {
            this.AddObjectiveLine("Objective_CategoryComplete", FontType.MediumInfo, ColorMath.Green);
        }
        this.EndCurrentObjectivesSection();
        this.BeginNewObjectivesSection("Objective_CaptureAdvancedProductionFacilities");
        // The factory and constructor pairs are skipped once the local player already has one of
        // each.
        if (!hasAdvancedFactory)
        {
            this.Helper_StandardUnknownAndKnownObjectivePair(knownAdvancedFactories, unknownAdvancedFactories, "Objective_FindAdvancedFactory", "Objective_CaptureAdvancedFactoryOnPlanet");
        }
        if (!hasAdvancedStarshipConstructor)
        {
            this.Helper_StandardUnknownAndKnownObjectivePair(knownStarshipConstructors, unknownStarshipConstructors, "Objective_FindAdvancedStarshipConstructor", "Objective_CaptureAdvancedStarshipConstructorOnPlanet");
        }
        // Lists only fabricators of types the local player does not yet own.
        this.Helper_DoStandardSingleObjectiveForEachFromUnitList(knownFabricators, "Objective_CaptureFabricatorOnPlanet");
        // The scouting suggestion appears only when nothing else was listed in this section and
        // something remains unscouted.
        if (!this.haveAddedObjective && !everythingScouted)
        {
            this.AddObjectiveLineWithStandardTooltip("Objective_ScoutForProductionFacilities");
        }
        if (!this.haveAddedObjective)
        {
            this.AddObjectiveLine("Objective_CategoryComplete", FontType.MediumInfo, ColorMath.Green);
        }
        this.EndCurrentObjectivesSection();
        this.BeginNewObjectivesSection("Objective_AcquireAlienTechnology", true);
        // The golem wording depends on the location's controller: 8 or above asks to capture it, a
        // negative number to colonize the planet, and anything else to repair and activate it.
        foreach (ForegroundObject golem in knownBrokenGolems)
        {
            Planet location = (golem.CurrentPlanet != null) ? golem.CurrentPlanet : golem.ColdStoragePlanet;
            if (location != null)
            {
                if (location.ControllingPlayer >= 8)
                {
                    this.AddObjectiveLineWithStandardTooltipAndClickDelegate("Objective_CaptureBrokenGolemOnPlanet", " " + location.Name, golem);
                }
                else if (location.ControllingPlayer < 0)
                {
                    this.AddObjectiveLineWithStandardTooltipAndClickDelegate("Objective_ClaimBrokenGolemByColonizingPlanet", " " + location.Name, golem);
                }
                else
                {
                    this.AddObjectiveLineWithStandardTooltipAndClickDelegate("Objective_RepairAndActivateBrokenGolemOnPlanet", " " + location.Name, golem);
                }
            }
        }
        // Beacons move through three steps across these calls: find or capture the unowned ones,
        // repair broken owned ones, then use working owned ones.
        this.Helper_StandardUnknownAndKnownObjectivePair(knownBrokenNomadBeacons, unknownBrokenNomadBeacons, "Objective_FindBrokenNomadBeacon", "Objective_CaptureBrokenNomadBeacon");
        this.Helper_DoStandardSingleObjectiveForEachFromUnitList(ownedBrokenNomadBeacons, "Objective_RepairNomadBeacon");
        this.Helper_DoStandardSingleObjectiveForEachFromUnitList(ownedNomadBeacons, "Objective_UseNomadBeacon");
        // Exodian blade objectives show only while that faction is in the game and the blade has
        // not been deployed to win. Finding the signal comes first, then capturing the blade, then
        // repairing a broken one.
        if (Game.Instance.Options.GetHasMinorFaction(AIMinorFaction.ExodianBlade))
        {
            if (!MinorFactionLogic_ExodianBlade.Instance.ExodianBladeHasBeenDeployedToWinTheGame)
            {
                if (!MinorFactionLogic_ExodianBlade.Instance.ExileSignalHasBeenFound)
                {
                    this.AddObjectiveLine("Objective_FindExodianBladeSignal");
                }
                else if (ownedBrokenExodianBlades.Count <= 0 && !MinorFactionLogic_ExodianBlade.Instance.ExodianBladeHasBeenRepaired)
                {
                    this.AddObjectiveLine("Objective_CaptureExodianBlade");
                }
                else if (ownedBrokenExodianBlades.Count > 0)
                {
                    this.Helper_DoStandardSingleObjectiveForEachFromUnitList(ownedBrokenExodianBlades, "Objective_RepairExodianBlade");
                }
                else if (ownedExodianBlades.Count >= 0)
                {
                    this.Helper_DoStandardSingleObjectiveForEachFromUnitList(ownedExodianBlades, "Objective_UseExodianBlade");
                }
            }
        }
        // These three lists were gathered only from scouted planets, so each line refers to a
        // located unit.
        this.Helper_DoStandardSingleObjectiveForEachFromUnitList(zenithPowerGenerators, "Objective_CaptureZenithPowerGeneratorOnPlanet");
        this.Helper_DoStandardSingleObjectiveForEachFromUnitList(knownReserveCaches, "Objective_OpenZenithReserveOnPlanet");
        this.Helper_DoStandardSingleObjectiveForEachFromUnitList(spireArchives, "Objective_CaptureSpireArchiveOnPlanet");
        // This closes the alien technology section, which gets no completed fallback line.
        this.EndCurrentObjectivesSection();
        // Closes Build Up Forces.
        this.EndCurrentObjectivesSection();
        this.BeginNewObjectivesSection("Objective_DisruptEnemyOperations");
        // Each known data center and super terminal gets a clickable line on the unit itself.
        foreach (ForegroundObject dataCenter in knownDataCenters)
        {
            Planet location = (dataCenter.CurrentPlanet != null) ? dataCenter.CurrentPlanet : dataCenter.ColdStoragePlanet;
            if (location != null)
            {
                this.AddObjectiveLineWithStandardTooltipAndClickDelegate("Objective_DestroyDataCenterOnPlanet", " " + location.Name, dataCenter);
            }
        }
        foreach (ForegroundObject superTerminal in knownSuperTerminals)
        {
            Planet location = (superTerminal.CurrentPlanet != null) ? superTerminal.CurrentPlanet : superTerminal.ColdStoragePlanet;
            if (location != null)
            {
                this.AddObjectiveLineWithStandardTooltipAndClickDelegate("Objective_HackSuperTerminalOnPlanet", " " + location.Name, superTerminal);
            }
        }
        // Partial knowledge wins. Example: with 3 co-processors and 1 known, only the find line
        // shows; with all 3 known, three destroy lines show; with none known, nothing is added
        // here.
        if (knownCoProcessors.Count > 0 && knownCoProcessors.Count < coProcessorCount)
        {
            this.AddObjectiveLineWithStandardTooltip("Objective_FindOtherCoProcessors");
        }
        else
        {
            foreach (ForegroundObject coProcessor in knownCoProcessors)
            {
                Planet location = (coProcessor.CurrentPlanet != null) ? coProcessor.CurrentPlanet : coProcessor.ColdStoragePlanet;
                if (location != null)
                {
                    this.AddObjectiveLineWithStandardTooltipAndClickDelegate("Objective_DestroyCoProcessorOnPlanet", " " + location.Name, coProcessor);
                }
            }
        }
        // Hybrids follow the co-processor rule. The find line shows only when no scouted hybrid
        // planet is known but unscouted ones exist; otherwise spawner planets are listed before
        // facility planets.
        if (hybridFacilityPlanets.Count <= 0 && hybridSpawnerPlanets.Count <= 0 && unknownHybridFacilityPlanets.Count > 0)
        {
            this.AddObjectiveLineWithStandardTooltip("Objective_FindHybridFacilities");
        }
        else
        {
            foreach (Planet planet in hybridSpawnerPlanets)
            {
                this.AddObjectiveLineWithStandardTooltipAndClickDelegate("Objective_DestroyHybridSpawner", " " + planet.Name, planet);
            }
            foreach (Planet planet in hybridFacilityPlanets)
            {
                this.AddObjectiveLineWithStandardTooltipAndClickDelegate("Objective_DestroyHybridFacilities", " " + planet.Name, planet);
            }
        }
        // The super hybrid lists come from the recency-based split, so a recently unseen super
        // hybrid counts toward the find side.
        this.Helper_StandardUnknownAndKnownObjectivePair(knownSuperHybrids, unknownSuperHybrids, "Objective_FindSuperHybrid", "Objective_KillSuperHybrid");
        this.Helper_StandardUnknownAndKnownObjectivePair(knownDysonAntagonizers, unknownDysonAntagonizers, "Objective_FindDysonAntagonizer", "Objective_KillDysonAntagonizer");
        this.Helper_StandardUnknownAndKnownObjectivePair(knownDysonConverters, unknownDysonConverters, "Objective_FindDysonConverter", "Objective_KillDysonConverter");
        // Lairs were gathered without a scouting check, so each one found is listed as long as it
        // has a location.
        foreach (ForegroundObject lair in direGuardianLairs)
        {
            Planet location = (lair.CurrentPlanet != null) ? lair.CurrentPlanet : lair.ColdStoragePlanet;
            if (location != null)
            {
                this.AddObjectiveLineWithStandardTooltipAndClickDelegate("Objective_DealWithDireGuardianLair", " " + location.Name, lair);
            }
        }
        // All three conditions must hold: nothing listed yet, something still unscouted, and at
        // least one data center, co-processor or super terminal that failed the known test.
        if (!this.haveAddedObjective && !everythingScouted && hasUnscoutedVulnerability)
        {
            this.AddObjectiveLineWithStandardTooltip("Objective_ScoutForPointsOfVulnerability");
        }
        if (!this.haveAddedObjective)
        {
            this.AddObjectiveLine("Objective_CategoryComplete", FontType.MediumInfo, ColorMath.Green);
        }
        this.EndCurrentObjectivesSection();
        // The section opens when either known list has entries, and a line is added for each
        // distribution node.
        if (knownCaptiveSettlements.Count > 0 || knownDistributionNodes.Count > 0)
        {
            this.BeginNewObjectivesSection("Objective_CaptureEnemyHeldEconomicFacilities");
            foreach (ForegroundObject node in knownDistributionNodes)
            {
                Planet location = (node.CurrentPlanet != null) ? node.CurrentPlanet : node.ColdStoragePlanet;
                if (location != null)
                {
                    this.AddObjectiveLineWithStandardTooltipAndClickDelegate("Objective_OpenDistributionNodeOnPlanet", " " + location.Name, node);
                }
            }
            this.EndCurrentObjectivesSection();
        }
        this.BeginNewObjectivesSection("Objective_TurnMinorFactionsToYourAdvantage", true);
        this.Helper_StandardUnknownAndKnownObjectivePair(knownSpireCivilianLeaders, unknownSpireCivilianLeaders, "Objective_FindSpireCivilianLeader", "Objective_DealWithSpireCivilianLeader");
        // Human-held spheres fall outside the find and liberate pair and get release lines
        // instead.
        this.Helper_StandardUnknownAndKnownObjectivePair(knownAIHeldDysonSpheres, unknownDysonSpheres, "Objective_FindDysonSphere", "Objective_LiberateDysonSphere");
        this.Helper_DoStandardSingleObjectiveForEachFromUnitList(knownHumanHeldDysonSpheres, "Objective_ReleaseDysonSphere");
        this.EndCurrentObjectivesSection();
        this.BeginNewObjectivesSection("Objective_EnhanceYourChampion", true);
        // Champion objectives appear only for a player who receives experience points. The section
        // opens and closes either way.
        if (localPlayer.GetShouldReceiveExperiencePoints())
        {
            ForegroundObject championUnit = localPlayer.GetChampionUnit();
            // Levels 3 and below get the early experience line.
            if (localPlayer.ExperienceLevel <= 3)
            {
                this.AddObjectiveLineWithStandardTooltipAndClickDelegate("Objective_GetEarlyChampXP", string.Empty, championUnit);
            }
            // Compares the champion's hull level with the highest mark unlocked. Example: ship
            // level 2 against mark 3 adds the upgrade line.
            if (championUnit.UnitData.Immutable.ShipLevel < OffroadScenarioLogic.Instance.GetHighestChampionMarkUnlocked())
            {
                this.AddObjectiveLineWithStandardTooltipAndClickDelegate("Objective_UpgradeChampToHighestAvailableHull", string.Empty, championUnit);
            }
            // Unresolved nebulae take priority. Unexplored ones are listed only when none is
            // unresolved.
            if (unresolvedNebulaPlanets.Count > 0)
            {
                foreach (Planet planet in unresolvedNebulaPlanets)
                {
                    this.AddObjectiveLineWithStandardTooltipAndClickDelegate("Objective_ResolveNebula", " " + planet.Name, planet);
                }
            }
            else if (unexploredNebulaPlanets.Count > 0)
            {
                foreach (Planet planet in unexploredNebulaPlanets)
                {
                    this.AddObjectiveLineWithStandardTooltipAndClickDelegate("Objective_ExploreNebula", " " + planet.Name, planet);
                }
            }
        }
        this.EndCurrentObjectivesSection();
        // The Fallen Spire section is gated on entry 10 of AIMinorFactions being above zero.
        if (Game.Instance.Options.AIMinorFactions[10] > 0)
        {
            this.BeginNewObjectivesSection("Objective_FallenSpireCampaign");
            // Each list gets one line per unit through the shared helper, in this fixed order.
            this.Helper_DoStandardSingleObjectiveForEachFromUnitList(unsurveyedMarkers, "Objective_StartScanSignal");
            this.Helper_DoStandardSingleObjectiveForEachFromUnitList(surveyedMarkers, "Objective_FinishScanSignal");
            this.Helper_DoStandardSingleObjectiveForEachFromUnitList(objectsToRescue, "Objective_RescueObject");
            this.Helper_DoStandardSingleObjectiveForEachFromUnitList(firstShards, "Objective_BuildSubspaceReceiver");
            this.Helper_DoStandardSingleObjectiveForEachFromUnitList(refugeeShips, "Objective_BuildRefugeeOutpost");
            this.Helper_DoStandardSingleObjectiveForEachFromUnitList(cityShards, "Objective_BuildSpireColonyShip");
            this.Helper_DoStandardSingleObjectiveForEachFromUnitList(spireColonyShips, "Objective_BuildSpireCity");
            this.Helper_DoStandardSingleObjectiveForEachFromUnitList(cityHubsNeedingHabCenters, "Objective_BuildHabCenterForCity");
            this.Helper_DoStandardSingleObjectiveForEachFromUnitList(cityHubsBlockedByWarpGrid, "Objective_ClearWarpGridForCity");
            // Example: five developed hubs and no finished capitol add the line; four hubs, or any
            // finished capitol, do not.
            if (developedCityHubs.Count >= 5 && galacticCapitols.Count <= 0)
            {
                this.AddObjectiveLineWithStandardTooltip("Objective_BuildGalacticCapitol");
            }
            this.Helper_DoStandardSingleObjectiveForEachFromUnitList(coreShards, "Objective_BuildExogalacticTransceiver");
            this.Helper_DoStandardSingleObjectiveForEachFromUnitList(unfinishedTransceivers, "Objective_CompleteExogalacticTransceiver");
            // Finished transceivers get defend lines before the ExoGalacticAttack stage and assist
            // lines after it until the local player has won; after that, the completed line shows.
            if (SpecialLogic_FallenSpire.Instance.Stage < FallenSpireStage.ExoGalacticAttack)
            {
                this.Helper_DoStandardSingleObjectiveForEachFromUnitList(exoGalacticTransceivers, "Objective_DefendExogalacticTransceiver");
            }
            else if (!localPlayer.HasWon)
            {
                this.Helper_DoStandardSingleObjectiveForEachFromUnitList(exoGalacticTransceivers, "Objective_AssistImperialVictory");
            }
            else
            {
                this.AddObjectiveLine("Objective_CategoryComplete", FontType.MediumInfo, ColorMath.Green);
            }
            this.EndCurrentObjectivesSection();
        }
        // The showdown section is gated on entry 22 of AIMinorFactions. Its else-if chain shows
        // only the first step that applies: find, capture, defend, win, or completed once won. A
        // finished game without a win leaves the section empty.
        if (Game.Instance.Options.AIMinorFactions[22] > 0)
        {
            this.BeginNewObjectivesSection("Objective_ShowdownDevices");
            if (unknownShowdownDevices.Count > 0)
            {
                this.AddObjectiveLineWithStandardTooltip("Objective_FindShowdownDevices");
            }
            else if (knownShowdownDevices.Count > 0)
            {
                this.Helper_DoStandardSingleObjectiveForEachFromUnitList(knownShowdownDevices, "Objective_CaptureShowdownDevice");
            }
            else if (!MinorFactionLogic_ShowdownDevices.Instance.GetIsWarpGridShutDown())
            {
                this.AddObjectiveLineWithStandardTooltip("Objective_DefendShowdownDevices");
            }
            else if (!Game.Instance.IsGameOver)
            {
                this.AddObjectiveLineWithStandardTooltip("Objective_WinShowdown");
            }
            else if (localPlayer.HasWon)
            {
                this.AddObjectiveLine("Objective_CategoryComplete", FontType.MediumInfo, ColorMath.Green);
            }
            this.EndCurrentObjectivesSection();
        }
        // Closes the secondary goals section opened before Scouting, so every Begin above has a
        // matching End.
        this.EndCurrentObjectivesSection();
    }
}
