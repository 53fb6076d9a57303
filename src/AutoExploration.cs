using System;
using System.Text; //for StringBuilder
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;

using Zenmevel.Universal;

/// <summary>
/// Decides, once per call, whether a ship should get a new automatic movement order; scouts and
/// knowledge gatherers each have their own per-game-second check budget.
/// </summary>
public static class AutoExploration {

    #region CheckForNewAutoExplorationCommands
    private const Int32 MAX_AUTO_EXPLORE_CHECKS_PER_GAME_SECOND = 10; //to prevent infinite loops from bugging out everything
    private static Int32 AutoExploreChecksThisGameSecond;
    private static Int32 GameSecondOfLastAutoKnowledgeGatherCheck;
    private static Int32 AutoKnowledgeGatherChecksThisGameSecond;
    private static Int32 GameSecondOfLastAutoExploreCheck = 0;
    public static void CheckForNewAutoExplorationCommandsSimOnly( ForegroundObject ship ) {
        
        // A pending Wormhole command at the head of the queue is left alone for both scouts and
        // gatherers.
        if ( ship.CurrentCommands != null && ship.CurrentCommands.Count > 0 &&
             ship.CurrentCommands[ 0 ].Type == UnitCommandType.Wormhole
        ) {
            return; //don't override a Wormhole command
        }

        if ( ship.UnitData.Immutable.IsScout &&
             !ship.UnitData.Immutable.IsHeroShip
        ) {
            // Throttle: once ten scout checks have run within the current game second, further
            // scouts are skipped until GameSecond advances. The counter is reset only when the
            // second changes, so a later call in the same second keeps counting.
            if ( Game.Instance.GameSecond <= GameSecondOfLastAutoExploreCheck &&
                 AutoExploreChecksThisGameSecond >= MAX_AUTO_EXPLORE_CHECKS_PER_GAME_SECOND
            ) {
                return; //also return if our check is ... too soon after the last one
            }
            if ( Game.Instance.GameSecond != GameSecondOfLastAutoExploreCheck ) {
                GameSecondOfLastAutoExploreCheck = Game.Instance.GameSecond;
                AutoExploreChecksThisGameSecond = 0;
            }
            // Every scout check that passes the throttle counts, whether or not a path is found.
            AutoExploreChecksThisGameSecond++;

            List<Planet> planetPath = Game.Instance.GetPathToNearestUnexploredPlanetSimOnly( ship ); //path calcs don't generate garbage, so no need to reuse a list
            if ( planetPath.Count != 0 ) {
                Game.Instance.SetWormholePathForShip( ship, planetPath );
            } else {
                //ok, try sitting in the middle of the oldest slice of unscouted time
                List<Planet> planets = Game.Instance.GetTemporaryListOfPlanetsInLeastScoutedTimeBracket(); //sorted when speced
                if ( planets.Count > 0 ) {
                    planetPath = Game.Instance.GetPathToNearestPlanetInListSim( ship, planets, false );
                    if ( planetPath.Count != 0 ) {
                        Game.Instance.SetWormholePathForShip( ship, planetPath );
                    } else {
                        // Auto exploring is switched off only when neither an unexplored planet
                        // nor a least-scouted planet can be reached.
                        ship.IsAutoExploring = false;
                    }
                } else {
                    ship.IsAutoExploring = false;
                }
            }
        } else if ( ship.UnitData.Immutable.BaseKnowledgeProduction > 0 &&
                    ship.UnitData.MoveSpeed > 0 //must be movable 
        ) {
            //this is auto gather mode -- go to a planet in my rollup with knowledge left that isn't connected to any enemy planets
            if ( Game.Instance.GameSecond <= GameSecondOfLastAutoKnowledgeGatherCheck &&
                 AutoKnowledgeGatherChecksThisGameSecond >= MAX_AUTO_EXPLORE_CHECKS_PER_GAME_SECOND
            ) {
                return; //also return if our check is ... too soon after the last one
            }
            if ( Game.Instance.GameSecond != GameSecondOfLastAutoKnowledgeGatherCheck ) {
                GameSecondOfLastAutoKnowledgeGatherCheck = Game.Instance.GameSecond;
                AutoKnowledgeGatherChecksThisGameSecond = 0;
            }

            //first, see if we're already at a spot where we're filling our own needs up and don't need to keep following the force
            //field around
            if ( ship.CurrentPlanet == null ||
                 ship.CurrentPlanet.OrbitalCommandStation == null ||
                 !Player.AreSameTeam( ship.UnitData.PlayerNumber, ship.CurrentPlanet.OrbitalCommandStation.UnitData.PlayerNumber )
            ) {
                //not at a planet at all, or not at a planet with a player owned station, so we don't need to do anything
                return;
            }
            // KnowledgeFromPlanets is indexed by PlanetNumber; the ship stays here only while the
            // amount gathered from this planet is below what the ship can gather.
            if ( ship.UnitData.Player.KnowledgeFromPlanets[ ship.CurrentPlanet.PlanetNumber ] < ship.GetEffectiveMaxKnowledgeCanGather() ) {
                //ok, we can still fill up at this planet, so move within our near range of our planet or our planet's force field
                //(note that a planet can provide knowledge if it has an orbital, a spire, or a force field)

                if ( ship.ProtectingForceField == null ) {
                    //ok, no force field, and not near one, and our near range isn't maxed out, so let's do something here

                    if ( ship.CurrentCommands == null || ship.CurrentCommands.Count == 0 ) {
                        //it doesn't have any current commands, so let's go ahead and just travel toward the current planet; if it has a spire or an orbital
                        //then it will be in "near range" of that, but at least having a force field is another route to success

                        ZenmevelPoint pointToMoveTo = ZenmevelPoint.Create( 0, 0 );
                        if ( ship.CurrentPlanet.OrbitalCommandStation.ProtectingForceField != null ) {
                            //there's a force field; we can't get within near force field radius, since by defintion we aren't, so move into the force field
                            if ( ship.ProtectingForceField == null ||
                                 Mat.VeryBasicWrongRange( ship.LocationCenter, ship.CurrentPlanet.OrbitalCommandStation.ProtectingForceField.LocationCenter ) >
                                    ship.CurrentPlanet.OrbitalCommandStation.ProtectingForceField.UnitData.Immutable.MaxForceFieldRadius
                            ) {
                                pointToMoveTo = ship.CurrentPlanet.OrbitalCommandStation.ProtectingForceField.LocationCenter;
                            }
                        } else {
                            //no force field; so instead, just pick a random force field from nearby in our rollup, and go toward that
                            if ( ship.CurrentRollup != null && ship.CurrentRollup.AlliedForceFields.Count > 0 ) {
                                // The gather budget is spent only on the force field search and
                                // the planet search below; the cheap paths through this method do
                                // not count against it.
                                AutoKnowledgeGatherChecksThisGameSecond++;

                                ForegroundObject bestForceField = null;
                                Int32 bestDistance = 0;
                                foreach ( ForegroundObject fo in ship.CurrentRollup.AlliedForceFields ) {
                                    if ( !fo.UnitData.Immutable.IsWeakForceField &&
                                         !fo.UnitData.Immutable.IsShipBasedForceField //these shift around too much to be of a ton of value
                                    ) {
                                        Int32 distanceToPlanet = Mat.VeryBasicWrongRange( fo.LocationCenter, ship.CurrentPlanet.OrbitalCommandStation.LocationCenter );
                                        // Keeps the candidate with the smallest distance from the
                                        // station: for example, fields at 300
                                        // and 900 from the station leave the one at 300.
                                        if ( bestForceField == null ||
                                             bestDistance > distanceToPlanet
                                        ) {
                                            bestDistance = distanceToPlanet;
                                            bestForceField = fo;
                                        }
                                    }
                                }

                                //now, as long as we found one, move
                                if ( bestForceField != null ) {
                                    if ( ship.ProtectingForceField == null ||
                                         Mat.VeryBasicWrongRange( ship.LocationCenter, bestForceField.LocationCenter ) >
                                            bestForceField.UnitData.Immutable.MaxForceFieldRadius
                                    ) {
                                        pointToMoveTo = bestForceField.LocationCenter;
                                    }
                                }
                            }
                        }
                        // Falls back to the station's own force field, or else the station itself,
                        // when no target was chosen above. An empty point is also what results
                        // when the ship is already inside the chosen field, so the fallback can
                        // still send it somewhere.
                        if ( Mat.IsPointEmpty( pointToMoveTo ) &&
                             ship.CurrentPlanet != null &&
                             ship.CurrentPlanet.OrbitalCommandStation != null
                        ) {
                            if ( ship.CurrentPlanet.OrbitalCommandStation.ProtectingForceField != null ) {
                                pointToMoveTo = ship.CurrentPlanet.OrbitalCommandStation.ProtectingForceField.LocationCenter;
                            } else {
                                pointToMoveTo = ship.CurrentPlanet.OrbitalCommandStation.LocationCenter;
                            }
                        }
                        if ( !Mat.IsPointEmpty( pointToMoveTo ) ) {
                            // With no destination set, the ship's own position stands in, so the
                            // distance test compares the target against where the ship is now.
                            ZenmevelPoint destinationPoint = Mat.IsPointEmpty( ship.DestinationPoint ) ? ship.LocationCenter : ship.DestinationPoint;
                            // Orders are reissued only when the target is more than 2500 from the
                            // current destination. This avoids clearing and resetting commands
                            // every check while the ship is already heading roughly there.
                            if ( Mat.VeryBasicWrongRange( pointToMoveTo, destinationPoint ) > 2500 ) {
                                ship.ClearCommands( true, false, false, false ); //so we don't overwrite commands that this ship is actually doing
                                ship.SetDestination( pointToMoveTo, false, false );
                            }
                        }
                    }
                }
            } else {
                //we can't fill up here, so see if there's another friendly planet we can go to
                AutoKnowledgeGatherChecksThisGameSecond++;

                // Candidates are friendly planets reachable from here through friendly planets;
                // the meaning of the three true flags is defined by that method. If no path is
                // found, the ship keeps its commands and IsAutoExploring is left as it is.
                List<Planet> planetsConnectedToThisFriendlyPlanet = Game.Instance.GetFriendlyPlanetsConnectedToThisByFriendlyPlanets( ship, true, true, true);

                List<Planet> planetPath = Game.Instance.GetPathToNearestPlanetInListSim( ship, planetsConnectedToThisFriendlyPlanet, true );
                if ( planetPath.Count != 0 ) {
                    Game.Instance.SetWormholePathForShip( ship, planetPath );
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// Clears the throttle state, since the static fields would otherwise carry a previous game's
    /// GameSecond and counts into the new game.
    /// </summary>
    public static void ReinitializeForNewGame() {
        GameSecondOfLastAutoExploreCheck = 0;
        AutoExploreChecksThisGameSecond = 0;
        GameSecondOfLastAutoKnowledgeGatherCheck = 0;
        AutoKnowledgeGatherChecksThisGameSecond = 0;
    }
}
