/*
 * Places the opening stations for an offroad scenario when one of its planets is seeded.
 * DoSeedingLogicForPlanet looks the planet up in InvolvedPlanetIDs, and only the planet at index 0
 * gets anything. Each scenario type then finds the wormhole back to a normal-space neighbor and
 * uses its position as the reference axis. From that axis each case works out angles and distances
 * with Mat helpers, then spawns every station, one unit per call, through
 * Helper_SpawnMinorFactionOrFirstNormalPlayerUnit. Several later types read earlier scenario
 * results from OffroadScenarioLogic.Instance and add or drop single stations accordingly.
 */
using Zenmevel.Universal;
using System;
    public partial class OffroadScenario
    {
        #region Seeding Logic
        /// <summary>
        /// Seeds the stations for one planet of this scenario. The planet is matched by
        /// PlanetNumber against InvolvedPlanetIDs, so a planet outside the scenario, or any planet
        /// except the first in that list, gets nothing. Random feeds the jitter in the
        /// miners-versus-marauders layout and the scattered controllers in the mourner arcade. The
        /// roaming-enclave layout draws its extra shadows from Game.Instance.GameRandomSim instead.
        /// A missing neighbor or wormhole raises an assertion failure and returns before anything
        /// is placed.
        /// </summary>
        public void DoSeedingLogicForPlanet( Planet Planet, MersenneTwister Random )
        {
            // PlayerNumber is the planet's position in InvolvedPlanetIDs, not a player slot, and
            // every case below acts only when it is 0. A negative index means the planet is not
            // part of this scenario.
            int PlayerNumber = this.InvolvedPlanetIDs.IndexOf( Planet.PlanetNumber );
            if ( PlayerNumber < 0 )
                return;

            // Scenario types with no case here drop out of the switch and leave the planet empty.
            switch ( this.TypeData.Type )
            {
                // Two facing camps, 14 stations in all. A large miner starbase sits on the
                // wormhole with six small ones fanned toward the interior. A large marauder
                // starbase sits further along the same heading with six small ones fanned back
                // toward the miners.
                case OffroadScenarioType.HumanMinersVsHumanMarauders:
                    {
                        if ( PlayerNumber == 0 )
                        {
                            // In this case the neighbor gives both the wormhole and the reference
                            // direction. If no neighbor is found, an assertion failure is raised
                            // and the method returns with nothing spawned, since every position
                            // below hangs off that wormhole.
                            Planet RandomNormalNeighbor = this.GetNormalSpaceNeighborToPlanet( Planet );
                            if ( RandomNormalNeighbor == null )
                            {
                                ZenmevelDebugging.ProcessAssertionFailure( "OffroadScenario.DoSeedingLogicForPlanet(), type: " + this.TypeData.Type + " could not find a normal-space neighbor for first planet in scenario list" );
                                return;
                            }
                            // GetWormholeToPlanet gives the wormhole on this planet that leads to
                            // the chosen neighbor. Its LocationCenter anchors every miner position
                            // and the marauder base.
                            OtherObject Wormhole = Planet.GetWormholeToPlanet( RandomNormalNeighbor );
                            if ( Wormhole == null )
                            {
                                ZenmevelDebugging.ProcessAssertionFailure( "OffroadScenario.DoSeedingLogicForPlanet(), type: " + this.TypeData.Type + " could not find a wormhole on the first planet to normal space" );
                                return;
                            }

                            // Unlike the other types, this heading comes from the galaxy-map
                            // centers of the neighbor and this planet, not from the wormhole's
                            // local position. The layout's orientation therefore follows the link
                            // between the two planets on the galaxy map.
                            FInt BaseSpinAngle = Mat.AngleBetweenPointsDegrees( RandomNormalNeighbor.GalaxyLocationOriginalCenter, Planet.GalaxyLocationOriginalCenter );

                            //this is from the one exiting wormhole towards the main offroad area
                            FInt EntryToCenterAngle = this.SafeAddAngle( BaseSpinAngle, Random.Next( -20, 20 ) );

                            // Twice the wormhole's distance from the planet's origin. Example: a
                            // wormhole 30000 from the origin gives 60000. The marauder base then
                            // sits 60000 from the wormhole, and the spokes below use 20000 (a
                            // third) and 30000 (a half).
                            int MarauderBaseDistance = Mat.DistanceBetweenPoints( Wormhole.LocationCenter, ZenmevelPoint.ZeroZeroInstance ) * 2;
                            // The marauder base is offset from the wormhole by
                            // MarauderBaseDistance along the jittered heading. The marauder spokes
                            // later are built around this point.
                            ZenmevelPoint MarauderBaseCenter = Mat.GetPointFromCircleCenter( Wormhole.LocationCenter, MarauderBaseDistance, EntryToCenterAngle );

                            {
                                // The large miner starbase goes on the wormhole itself, so every
                                // miner offset below is measured from the same point as this base.
                                Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, Wormhole.LocationCenter, ForegroundObjectType.HumanMinerStarbaseLarge, 1 );

                                {
                                    // First miner spoke: a small station a third of the way to the
                                    // marauder base, turned slightly off the heading by a draw
                                    // between 1 and 10 degrees. A second small station goes
                                    // halfway between it and the wormhole.
                                    int modifierFirst = 1;
                                    int modifierSecond = 10;

                                    //Small one right near the middle
                                    int devFirst = MarauderBaseDistance / 3;
                                    // SafeAddAngle adds the draw to EntryToCenterAngle here. The
                                    // other two miner spokes add by hand and do their own wrap
                                    // instead.
                                    ZenmevelPoint newEnemyCenterPoint = Mat.GetPointFromCircleCenter( Wormhole.LocationCenter, devFirst, SafeAddAngle( EntryToCenterAngle, Random.Next( modifierFirst, modifierSecond ) ) );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, newEnemyCenterPoint, ForegroundObjectType.HumanMinerStarbaseSmall, 1 );

                                    {
                                        // The midpoint starts from ZeroZeroInstance and then takes
                                        // the average of the two anchors, coordinate by
                                        // coordinate. Example: wormhole at (1000, 0) and spoke
                                        // station at (3000, 2000) give (2000, 1000), which puts a
                                        // second small station halfway along the spoke.
                                        ZenmevelPoint midPoint = ZenmevelPoint.ZeroZeroInstance;
                                        midPoint.X = ( Wormhole.LocationCenter.X + newEnemyCenterPoint.X ) / 2;
                                        midPoint.Y = ( Wormhole.LocationCenter.Y + newEnemyCenterPoint.Y ) / 2;
                                        Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, midPoint, ForegroundObjectType.HumanMinerStarbaseSmall, 1 );
                                    }
                                }

                                {
                                    // Second miner spoke: half the marauder distance out, turned
                                    // 45 to 55 degrees to one side of the heading, again with a
                                    // station at the halfway point.
                                    int modifierFirst = 45;
                                    int modifierSecond = 55;

                                    int devFirst = MarauderBaseDistance / 2;
                                    // The sum can pass 360 when the heading is near the top of the
                                    // range. One subtraction brings it back, which is enough while
                                    // EntryToCenterAngle itself lies within 0 to 360. Example: 340
                                    // plus 50 gives 390, stored as 30.
                                    FInt newAngle = EntryToCenterAngle + Random.Next( modifierFirst, modifierSecond );
                                    if ( newAngle > 360 ) newAngle -= 360;
                                    ZenmevelPoint newEnemyCenterPoint = Mat.GetPointFromCircleCenter( Wormhole.LocationCenter, devFirst, newAngle );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, newEnemyCenterPoint, ForegroundObjectType.HumanMinerStarbaseSmall, 1 );

                                    {
                                        ZenmevelPoint midPoint = ZenmevelPoint.ZeroZeroInstance;
                                        midPoint.X = ( Wormhole.LocationCenter.X + newEnemyCenterPoint.X ) / 2;
                                        midPoint.Y = ( Wormhole.LocationCenter.Y + newEnemyCenterPoint.Y ) / 2;
                                        Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, midPoint, ForegroundObjectType.HumanMinerStarbaseSmall, 1 );
                                    }
                                }
                                {
                                    // Third miner spoke: half the distance out, turned 15 to 25
                                    // degrees the other way. The three spokes therefore fan
                                    // unevenly around the heading: slightly to one side, well to
                                    // that side, and moderately to the other.
                                    int modifierFirst = 15;
                                    int modifierSecond = 25;

                                    int devFirst = MarauderBaseDistance / 2;
                                    // Subtracting can go below 0, so 360 is added back once.
                                    // Example: a heading of 10 minus 20 gives -10, stored as 350.
                                    FInt newAngle = EntryToCenterAngle - Random.Next( modifierFirst, modifierSecond );
                                    if ( newAngle < 0 ) newAngle += 360;
                                    ZenmevelPoint newEnemyCenterPoint = Mat.GetPointFromCircleCenter( Wormhole.LocationCenter, devFirst, newAngle );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, newEnemyCenterPoint, ForegroundObjectType.HumanMinerStarbaseSmall, 1 );

                                    {
                                        ZenmevelPoint midPoint = ZenmevelPoint.ZeroZeroInstance;
                                        midPoint.X = ( Wormhole.LocationCenter.X + newEnemyCenterPoint.X ) / 2;
                                        midPoint.Y = ( Wormhole.LocationCenter.Y + newEnemyCenterPoint.Y ) / 2;
                                        Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, midPoint, ForegroundObjectType.HumanMinerStarbaseSmall, 1 );
                                    }
                                }
                            }

                            {
                                // The marauder half repeats the three-spoke pattern around
                                // MarauderBaseCenter, using the reversed heading. Apart from the
                                // random draws, the marauder camp is the miner camp turned half a
                                // circle about the point midway between the two large bases.
                                Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, MarauderBaseCenter, ForegroundObjectType.HumanMarauderStarbaseLarge, 1 );

                                // Reversing the heading points from the marauder base back toward
                                // the wormhole, so the marauder spokes face the miner spokes.
                                // Example: a heading of 250 gives 430, which wraps to 70.
                                FInt darkerAngle = EntryToCenterAngle + 180;
                                if ( darkerAngle > 360 ) darkerAngle -= 360;
                                {
                                    int modifierFirst = 1;
                                    int modifierSecond = 10;

                                    //Small one right near the middle
                                    int devFirst = MarauderBaseDistance / 3;
                                    // Matches the first miner spoke: a third of the distance out
                                    // with a 1 to 10 degree turn. Here the turn is added by hand
                                    // and wrapped once instead of going through SafeAddAngle.
                                    FInt newAngle = darkerAngle + Random.Next( modifierFirst, modifierSecond );
                                    if ( newAngle > 360 ) newAngle -= 360;

                                    // Offsets here are measured from MarauderBaseCenter. The
                                    // midpoint below halves the gap to that base, not to the
                                    // wormhole.
                                    ZenmevelPoint newEnemyCenterPoint = Mat.GetPointFromCircleCenter( MarauderBaseCenter, devFirst, newAngle );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, newEnemyCenterPoint, ForegroundObjectType.HumanMarauderStarbaseSmall, 1 );

                                    {
                                        ZenmevelPoint midPoint = ZenmevelPoint.ZeroZeroInstance;
                                        midPoint.X = ( MarauderBaseCenter.X + newEnemyCenterPoint.X ) / 2;
                                        midPoint.Y = ( MarauderBaseCenter.Y + newEnemyCenterPoint.Y ) / 2;
                                        Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, midPoint, ForegroundObjectType.HumanMarauderStarbaseSmall, 1 );
                                    }
                                }

                                {
                                    int modifierFirst = 45;
                                    int modifierSecond = 55;

                                    int devFirst = MarauderBaseDistance / 2;
                                    // Half the marauder distance out, turned 45 to 55 degrees off
                                    // the reversed heading, matching its miner counterpart.
                                    FInt newAngle = darkerAngle + Random.Next( modifierFirst, modifierSecond );
                                    if ( newAngle > 360 ) newAngle -= 360;
                                    ZenmevelPoint newEnemyCenterPoint = Mat.GetPointFromCircleCenter( MarauderBaseCenter, devFirst, newAngle );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, newEnemyCenterPoint, ForegroundObjectType.HumanMarauderStarbaseSmall, 1 );

                                    {
                                        ZenmevelPoint midPoint = ZenmevelPoint.ZeroZeroInstance;
                                        midPoint.X = ( MarauderBaseCenter.X + newEnemyCenterPoint.X ) / 2;
                                        midPoint.Y = ( MarauderBaseCenter.Y + newEnemyCenterPoint.Y ) / 2;
                                        Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, midPoint, ForegroundObjectType.HumanMarauderStarbaseSmall, 1 );
                                    }
                                }
                                {
                                    int modifierFirst = 15;
                                    int modifierSecond = 25;

                                    int devFirst = MarauderBaseDistance / 2;
                                    // Turned 15 to 25 degrees the other way, with the same single
                                    // wrap for negative results as on the miner side.
                                    FInt newAngle = darkerAngle - Random.Next( modifierFirst, modifierSecond );
                                    if ( newAngle < 0 ) newAngle += 360;
                                    ZenmevelPoint newEnemyCenterPoint = Mat.GetPointFromCircleCenter( MarauderBaseCenter, devFirst, newAngle );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, newEnemyCenterPoint, ForegroundObjectType.HumanMarauderStarbaseSmall, 1 );

                                    {
                                        ZenmevelPoint midPoint = ZenmevelPoint.ZeroZeroInstance;
                                        midPoint.X = ( MarauderBaseCenter.X + newEnemyCenterPoint.X ) / 2;
                                        midPoint.Y = ( MarauderBaseCenter.Y + newEnemyCenterPoint.Y ) / 2;
                                        Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, midPoint, ForegroundObjectType.HumanMarauderStarbaseSmall, 1 );
                                    }
                                }
                            }
                        }
                        break;
                    }
                // Three large starbases forming a triangle, plus ten small ones, and no random
                // draws. The Zenith refugee base sits ahead of the wormhole. The Neinzul Astrid
                // and Dark Spire bases sit 50000 from it, on either side of the direction back
                // toward the wormhole.
                case OffroadScenarioType.ZenithRefugeesVsNeinzulAstridsVsDarkSpire:
                    {
                        if ( PlayerNumber == 0 )
                        {
                            // Same neighbor and wormhole lookup as the first case. A failure
                            // raises an assertion and leaves the planet empty.
                            Planet RandomNormalNeighbor = this.GetNormalSpaceNeighborToPlanet( Planet );
                            if ( RandomNormalNeighbor == null )
                            {
                                ZenmevelDebugging.ProcessAssertionFailure( "OffroadScenario.DoSeedingLogicForPlanet(), type: " + this.TypeData.Type + " could not find a normal-space neighbor for first planet in scenario list" );
                                return;
                            }
                            OtherObject Wormhole = Planet.GetWormholeToPlanet( RandomNormalNeighbor );
                            if ( Wormhole == null )
                            {
                                ZenmevelDebugging.ProcessAssertionFailure( "OffroadScenario.DoSeedingLogicForPlanet(), type: " + this.TypeData.Type + " could not find a wormhole on the first planet to normal space" );
                                return;
                            }

                            // From here on, every type takes its heading from the wormhole's local
                            // position against the origin (0, 0). MiddleToCenterRange is the
                            // wormhole's distance from that origin.
                            FInt BaseSpinAngle = Mat.AngleBetweenPointsDegrees( Wormhole.LocationCenter, ZenmevelPoint.ZeroZeroInstance );
                            int MiddleToCenterRange = Mat.DistanceBetweenPoints( Wormhole.LocationCenter, ZenmevelPoint.ZeroZeroInstance );

                            {
                                // The Zenith base goes 15000 further along the heading than the
                                // wormhole's own distance to the origin. Example: a wormhole 35000
                                // from the origin puts the base 50000 from the wormhole.
                                int BaseMiddleDistance = MiddleToCenterRange + 15000;

                                //this is from the one exiting wormhole towards the main offroad area
                                ZenmevelPoint ZenithCenterPoint = Mat.GetPointFromCircleCenter( Wormhole.LocationCenter, BaseMiddleDistance, BaseSpinAngle );

                                // The Neinzul angle (150 past the heading) and the Dark Spire
                                // angle (210 past it) lie 30 degrees either side of the reversed
                                // heading. So both bases sit back toward the wormhole side of the
                                // Zenith base, 60 degrees apart. With the shared 50000 radius, the
                                // three large bases form an equilateral triangle with 50000 sides.
                                FInt NeinzulAngle = this.SafeAddAngle( BaseSpinAngle, 150 );
                                ZenmevelPoint NeinzulCenterPoint = Mat.GetPointFromCircleCenter( ZenithCenterPoint, 50000, NeinzulAngle );
                                FInt DarkSpireAngle = this.SafeAddAngle( BaseSpinAngle, 210 );
                                ZenmevelPoint DarkSpireCenterPoint = Mat.GetPointFromCircleCenter( ZenithCenterPoint, 50000, DarkSpireAngle );

                                Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, ZenithCenterPoint, ForegroundObjectType.ZenithRefugeeStarbaseLarge, 1 );

                                // Four small Zenith stations ring the large one at 15000, a
                                // quarter turn apart, starting on the heading. devFirst is reused
                                // below as the radius for the other two bases' small stations.
                                int devFirst = 15000;
                                FInt turret1 = BaseSpinAngle;
                                FInt turret2 = this.SafeAddAngle( BaseSpinAngle, 90 );
                                FInt turret3 = this.SafeAddAngle( BaseSpinAngle, 180 );
                                FInt turret4 = this.SafeAddAngle( BaseSpinAngle, 270 );
                                ZenmevelPoint newEnemyTurretPoint = Mat.GetPointFromCircleCenter( ZenithCenterPoint, devFirst, turret1 );
                                Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, newEnemyTurretPoint, ForegroundObjectType.ZenithRefugeeStarbaseSmall, 1 );
                                newEnemyTurretPoint = Mat.GetPointFromCircleCenter( ZenithCenterPoint, devFirst, turret2 );
                                Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, newEnemyTurretPoint, ForegroundObjectType.ZenithRefugeeStarbaseSmall, 1 );
                                newEnemyTurretPoint = Mat.GetPointFromCircleCenter( ZenithCenterPoint, devFirst, turret3 );
                                Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, newEnemyTurretPoint, ForegroundObjectType.ZenithRefugeeStarbaseSmall, 1 );
                                newEnemyTurretPoint = Mat.GetPointFromCircleCenter( ZenithCenterPoint, devFirst, turret4 );
                                Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, newEnemyTurretPoint, ForegroundObjectType.ZenithRefugeeStarbaseSmall, 1 );

                                // The Neinzul large base goes at its triangle corner before its
                                // three small stations.
                                Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, NeinzulCenterPoint, ForegroundObjectType.NeinzulAstridStarbaseLarge, 1 );

                                // Adding 180 to NeinzulAngle points from the Neinzul base back at
                                // the Zenith base. Its three small stations, on that line and 40
                                // degrees either side, all face the Zenith camp.
                                FInt NeinzulFacingAngle = this.SafeAddAngle( NeinzulAngle, 180 );
                                turret1 = NeinzulFacingAngle;
                                turret2 = this.SafeAddAngle( NeinzulFacingAngle, -40 );
                                turret3 = this.SafeAddAngle( NeinzulFacingAngle, 40 );
                                newEnemyTurretPoint = Mat.GetPointFromCircleCenter( NeinzulCenterPoint, devFirst, turret1 );
                                Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, newEnemyTurretPoint, ForegroundObjectType.NeinzulAstridStarbaseSmall, 1 );
                                newEnemyTurretPoint = Mat.GetPointFromCircleCenter( NeinzulCenterPoint, devFirst, turret2 );
                                Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, newEnemyTurretPoint, ForegroundObjectType.NeinzulAstridStarbaseSmall, 1 );
                                newEnemyTurretPoint = Mat.GetPointFromCircleCenter( NeinzulCenterPoint, devFirst, turret3 );
                                Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, newEnemyTurretPoint, ForegroundObjectType.NeinzulAstridStarbaseSmall, 1 );

                                // The Dark Spire base repeats the Neinzul pattern from its own
                                // angle: a large station and three small ones facing back toward
                                // the Zenith base.
                                Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, DarkSpireCenterPoint, ForegroundObjectType.DarkSpireStarbaseLarge, 1 );
                                FInt DarkSpireFacingAngle = this.SafeAddAngle( DarkSpireAngle, 180 );
                                turret1 = DarkSpireFacingAngle;
                                turret2 = this.SafeAddAngle( DarkSpireFacingAngle, -40 );
                                turret3 = this.SafeAddAngle( DarkSpireFacingAngle, 40 );
                                newEnemyTurretPoint = Mat.GetPointFromCircleCenter( DarkSpireCenterPoint, devFirst, turret1 );
                                Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, newEnemyTurretPoint, ForegroundObjectType.DarkSpireStarbaseSmall, 1 );
                                newEnemyTurretPoint = Mat.GetPointFromCircleCenter( DarkSpireCenterPoint, devFirst, turret2 );
                                Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, newEnemyTurretPoint, ForegroundObjectType.DarkSpireStarbaseSmall, 1 );
                                newEnemyTurretPoint = Mat.GetPointFromCircleCenter( DarkSpireCenterPoint, devFirst, turret3 );
                                Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, newEnemyTurretPoint, ForegroundObjectType.DarkSpireStarbaseSmall, 1 );
                            }
                        }
                        break;
                    }
                // A single small mourner station along the heading, plus 20 prison controllers
                // scattered in a ring around the origin.
                case OffroadScenarioType.MournersArcade:
                    {
                        if ( PlayerNumber == 0 )
                        {
                            // Same neighbor and wormhole checks. A failure here means none of the
                            // 21 units are spawned.
                            Planet RandomNormalNeighbor = this.GetNormalSpaceNeighborToPlanet( Planet );
                            if ( RandomNormalNeighbor == null )
                            {
                                ZenmevelDebugging.ProcessAssertionFailure( "OffroadScenario.DoSeedingLogicForPlanet(), type: " + this.TypeData.Type + " could not find a normal-space neighbor for first planet in scenario list" );
                                return;
                            }
                            OtherObject Wormhole = Planet.GetWormholeToPlanet( RandomNormalNeighbor );
                            if ( Wormhole == null )
                            {
                                ZenmevelDebugging.ProcessAssertionFailure( "OffroadScenario.DoSeedingLogicForPlanet(), type: " + this.TypeData.Type + " could not find a wormhole on the first planet to normal space" );
                                return;
                            }

                            FInt BaseSpinAngle = Mat.AngleBetweenPointsDegrees( Wormhole.LocationCenter, ZenmevelPoint.ZeroZeroInstance );
                            int MiddleToCenterRange = Mat.DistanceBetweenPoints( Wormhole.LocationCenter, ZenmevelPoint.ZeroZeroInstance );

                            {
                                // Placed 5000 short of the wormhole's distance to the origin,
                                // along the heading from the wormhole. A wormhole closer than 5000
                                // to the origin gives a negative distance, which is passed on as
                                // it is.
                                ZenmevelPoint somePos = Mat.GetPointFromCircleCenter( Wormhole.LocationCenter, (FInt)( MiddleToCenterRange - 5000 ), BaseSpinAngle );
                                Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, somePos, ForegroundObjectType.NeinzulMournerStarbaseSmall, 1 );

                                // The count is fixed at 20, whatever the planet or earlier
                                // results.
                                int numStations = 20;

                                int devFirst = 20000;
                                int devSecond = 40000;
                                for ( int i = 0; i < numStations; i++ )
                                {
                                    // Each controller takes a position from the Random passed in,
                                    // at a distance from the origin between devFirst and
                                    // devSecond. The layout therefore follows the seed. No spacing
                                    // between controllers is checked here.
                                    ZenmevelPoint newTurretPoint = Mat.GetRandomPointFromCircleCenter( Random, ZenmevelPoint.ZeroZeroInstance, devFirst, devSecond, false );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, newTurretPoint, ForegroundObjectType.DimensionalPrisonController, 1 );
                                }
                            }
                        }
                        break;
                    }
                // Just two stations on the ray from the wormhole along the heading: the large Gray
                // Spire base at range minus 20000 and the small one at range minus 5000. Example:
                // a wormhole 40000 from the origin puts them 20000 and 35000 from the wormhole, so
                // the small one lies 15000 further out.
                case OffroadScenarioType.GraySpireArcade:
                    {
                        if ( PlayerNumber == 0 )
                        {
                            Planet RandomNormalNeighbor = this.GetNormalSpaceNeighborToPlanet( Planet );
                            if ( RandomNormalNeighbor == null )
                            {
                                ZenmevelDebugging.ProcessAssertionFailure( "OffroadScenario.DoSeedingLogicForPlanet(), type: " + this.TypeData.Type + " could not find a normal-space neighbor for first planet in scenario list" );
                                return;
                            }
                            OtherObject Wormhole = Planet.GetWormholeToPlanet( RandomNormalNeighbor );
                            if ( Wormhole == null )
                            {
                                ZenmevelDebugging.ProcessAssertionFailure( "OffroadScenario.DoSeedingLogicForPlanet(), type: " + this.TypeData.Type + " could not find a wormhole on the first planet to normal space" );
                                return;
                            }

                            // The heading and range are computed the same way as in the other
                            // arcade types. Only the two distances along the ray differ.
                            FInt BaseSpinAngle = Mat.AngleBetweenPointsDegrees( Wormhole.LocationCenter, ZenmevelPoint.ZeroZeroInstance );
                            int MiddleToCenterRange = Mat.DistanceBetweenPoints( Wormhole.LocationCenter, ZenmevelPoint.ZeroZeroInstance );

                            {
                                ZenmevelPoint somePos = Mat.GetPointFromCircleCenter( Wormhole.LocationCenter, (FInt)( MiddleToCenterRange - 20000 ), BaseSpinAngle );
                                Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, somePos, ForegroundObjectType.GraySpireStarbaseLarge, 1 );
                                ZenmevelPoint newTurretPoint = Mat.GetPointFromCircleCenter( Wormhole.LocationCenter, (FInt)( MiddleToCenterRange - 5000 ), BaseSpinAngle );
                                Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, newTurretPoint, ForegroundObjectType.GraySpireStarbaseSmall, 1 );
                            }
                        }
                        break;
                    }
                // A large refugee base 5000 short of the wormhole's range along the heading. Four
                // small refugee stations surround it, and four small architect stations sit
                // further out on the same four rays.
                case OffroadScenarioType.ZenithRefugeesVZenithArchitectsAndColonyShips:
                    {
                        if ( PlayerNumber == 0 )
                        {
                            Planet RandomNormalNeighbor = this.GetNormalSpaceNeighborToPlanet( Planet );
                            if ( RandomNormalNeighbor == null )
                            {
                                ZenmevelDebugging.ProcessAssertionFailure( "OffroadScenario.DoSeedingLogicForPlanet(), type: " + this.TypeData.Type + " could not find a normal-space neighbor for first planet in scenario list" );
                                return;
                            }
                            OtherObject Wormhole = Planet.GetWormholeToPlanet( RandomNormalNeighbor );
                            if ( Wormhole == null )
                            {
                                ZenmevelDebugging.ProcessAssertionFailure( "OffroadScenario.DoSeedingLogicForPlanet(), type: " + this.TypeData.Type + " could not find a wormhole on the first planet to normal space" );
                                return;
                            }

                            FInt BaseSpinAngle = Mat.AngleBetweenPointsDegrees( Wormhole.LocationCenter, ZenmevelPoint.ZeroZeroInstance );
                            int MiddleToCenterRange = Mat.DistanceBetweenPoints( Wormhole.LocationCenter, ZenmevelPoint.ZeroZeroInstance );

                            {
                                ZenmevelPoint somePos = Mat.GetPointFromCircleCenter( Wormhole.LocationCenter, (FInt)( MiddleToCenterRange - 5000 ), BaseSpinAngle );
                                // The large refugee base anchors both rings, so every small
                                // station below is offset from somePos, not from the wormhole.
                                Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, somePos, ForegroundObjectType.ZenithRefugeeStarbaseLarge, 1 );

                                // The rays sit 60, 120, 240 and 300 degrees off the heading. This
                                // leaves the directions straight along the heading and straight
                                // back free of stations.
                                int devFirst = 12000;
                                FInt turret1 = this.SafeAddAngle( BaseSpinAngle, 60 );
                                FInt turret2 = this.SafeAddAngle( BaseSpinAngle, 120 );
                                FInt turret3 = this.SafeAddAngle( BaseSpinAngle, 240 );
                                FInt turret4 = this.SafeAddAngle( BaseSpinAngle, 300 );
                                ZenmevelPoint newEnemyTurretPoint = Mat.GetPointFromCircleCenter( somePos, devFirst, turret1 );
                                Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, newEnemyTurretPoint, ForegroundObjectType.ZenithRefugeeStarbaseSmall, 1 );
                                newEnemyTurretPoint = Mat.GetPointFromCircleCenter( somePos, devFirst, turret2 );
                                Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, newEnemyTurretPoint, ForegroundObjectType.ZenithRefugeeStarbaseSmall, 1 );
                                newEnemyTurretPoint = Mat.GetPointFromCircleCenter( somePos, devFirst, turret3 );
                                Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, newEnemyTurretPoint, ForegroundObjectType.ZenithRefugeeStarbaseSmall, 1 );
                                newEnemyTurretPoint = Mat.GetPointFromCircleCenter( somePos, devFirst, turret4 );
                                Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, newEnemyTurretPoint, ForegroundObjectType.ZenithRefugeeStarbaseSmall, 1 );

                                // Architect stations sit devFirst plus devSecond, 29000, from the
                                // refugee base. Each is 17000 beyond the refugee station on its
                                // ray.
                                int devSecond = 17000;
                                newEnemyTurretPoint = Mat.GetPointFromCircleCenter( somePos, devFirst + devSecond, turret1 );
                                Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, newEnemyTurretPoint, ForegroundObjectType.ZenithArchitectStarbaseSmall, 1 );
                                newEnemyTurretPoint = Mat.GetPointFromCircleCenter( somePos, devFirst + devSecond, turret2 );
                                Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, newEnemyTurretPoint, ForegroundObjectType.ZenithArchitectStarbaseSmall, 1 );
                                newEnemyTurretPoint = Mat.GetPointFromCircleCenter( somePos, devFirst + devSecond, turret3 );
                                Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, newEnemyTurretPoint, ForegroundObjectType.ZenithArchitectStarbaseSmall, 1 );
                                newEnemyTurretPoint = Mat.GetPointFromCircleCenter( somePos, devFirst + devSecond, turret4 );
                                Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, newEnemyTurretPoint, ForegroundObjectType.ZenithArchitectStarbaseSmall, 1 );
                            }
                        }
                        break;
                    }
                // All placements lie on one ray from the wormhole: the large resistance base at
                // 10000, a line of three small stations at range minus 20000, the first Ravenous
                // Shadow at range plus 20000, and the enclave at range plus 45000. Extra shadows
                // cluster around the first one.
                case OffroadScenarioType.HumanRebelsRoamingEnclaveRescue:
                    {
                        if ( PlayerNumber == 0 )
                        {
                            Planet RandomNormalNeighbor = this.GetNormalSpaceNeighborToPlanet( Planet );
                            if ( RandomNormalNeighbor == null )
                            {
                                ZenmevelDebugging.ProcessAssertionFailure( "OffroadScenario.DoSeedingLogicForPlanet(), type: " + this.TypeData.Type + " could not find a normal-space neighbor for first planet in scenario list" );
                                return;
                            }
                            OtherObject Wormhole = Planet.GetWormholeToPlanet( RandomNormalNeighbor );
                            if ( Wormhole == null )
                            {
                                ZenmevelDebugging.ProcessAssertionFailure( "OffroadScenario.DoSeedingLogicForPlanet(), type: " + this.TypeData.Type + " could not find a wormhole on the first planet to normal space" );
                                return;
                            }

                            FInt BaseSpinAngle = Mat.AngleBetweenPointsDegrees( Wormhole.LocationCenter, ZenmevelPoint.ZeroZeroInstance );
                            int MiddleToCenterRange = Mat.DistanceBetweenPoints( Wormhole.LocationCenter, ZenmevelPoint.ZeroZeroInstance );

                            {
                                // A fixed 10000 from the wormhole along the heading, however far
                                // the wormhole is from the origin.
                                ZenmevelPoint somePos = Mat.GetPointFromCircleCenter( Wormhole.LocationCenter, (FInt)( 10000 ), BaseSpinAngle );
                                Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, somePos, ForegroundObjectType.HumanResistanceStarbaseLarge, 1 );

                                // The small-station line is centered 20000 short of the wormhole's
                                // range. north and south are quarter turns off the heading, so
                                // westPos and eastPos lie 20000 to either side, across the ray.
                                ZenmevelPoint enclavePos = Mat.GetPointFromCircleCenter( Wormhole.LocationCenter, (FInt)( MiddleToCenterRange - 20000 ), BaseSpinAngle );
                                FInt north = this.SafeAddAngle( BaseSpinAngle, 90 );
                                FInt south = this.SafeAddAngle( BaseSpinAngle, 270 );

                                ZenmevelPoint westPos = Mat.GetPointFromCircleCenter( enclavePos, 20000, north );
                                ZenmevelPoint eastPos = Mat.GetPointFromCircleCenter( enclavePos, 20000, south );

                                Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, enclavePos, ForegroundObjectType.HumanResistanceStarbaseSmall, 1 );
                                Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, westPos, ForegroundObjectType.HumanResistanceStarbaseSmall, 1 );
                                Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, eastPos, ForegroundObjectType.HumanResistanceStarbaseSmall, 1 );

                                // The first Ravenous Shadow goes 20000 beyond the wormhole's
                                // range, further along the ray than the resistance line.
                                ZenmevelPoint championPos = Mat.GetPointFromCircleCenter( Wormhole.LocationCenter, (FInt)( MiddleToCenterRange + 20000 ), BaseSpinAngle );
                                Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, championPos, ForegroundObjectType.RavenousShadow, 1 );


                                // The number of extra shadows depends on
                                // GetNumberOfChampionsInGame. There are none at 2 or fewer;
                                // otherwise (n - 1) / 2 with integer division. Examples: 3 gives
                                // 1, 5 gives 2, 6 gives 2, 7 gives 3.
                                int numChampions = OffroadScenarioLogic.Instance.GetNumberOfChampionsInGame();
                                if ( numChampions > 2 )
                                {
                                    int numSlaughterers = ( numChampions - 1 ) / 2;
                                    for ( int i = 0; i < numSlaughterers; i++ )
                                    {
                                        // These positions use Game.Instance.GameRandomSim, not the
                                        // Random parameter, so each extra shadow advances that
                                        // generator. They fall 8000 to 12000 from the first
                                        // shadow.
                                        ZenmevelPoint newChampionPoint = Mat.GetRandomPointFromCircleCenter( Game.Instance.GameRandomSim, championPos, 8000, 12000, false );
                                        Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, newChampionPoint, ForegroundObjectType.RavenousShadow, 1 );
                                    }
                                }

                                // The enclave sits 25000 beyond the first shadow on the same ray.
                                ZenmevelPoint avatarPos = Mat.GetPointFromCircleCenter( Wormhole.LocationCenter, (FInt)( MiddleToCenterRange + 45000 ), BaseSpinAngle );
                                Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, avatarPos, ForegroundObjectType.NebulaFleeingPlayerAllyRoamingEnclave, 1 );
                            }
                        }
                        break;
                    }
                // Four factions on a 30000 ring around the origin, a quarter turn apart. Each has
                // a large base and up to three small stations on its inner side. Each base's
                // middle inward station is dropped once a linked earlier scenario has been failed.
                case OffroadScenarioType.HumanRebelsAndNeinzulMournersVsZenithArchitectsAndDarkSpire:
                    {
                        if ( PlayerNumber == 0 )
                        {
                            Planet RandomNormalNeighbor = this.GetNormalSpaceNeighborToPlanet( Planet );
                            if ( RandomNormalNeighbor == null )
                            {
                                ZenmevelDebugging.ProcessAssertionFailure( "OffroadScenario.DoSeedingLogicForPlanet(), type: " + this.TypeData.Type + " could not find a normal-space neighbor for first planet in scenario list" );
                                return;
                            }
                            OtherObject Wormhole = Planet.GetWormholeToPlanet( RandomNormalNeighbor );
                            if ( Wormhole == null )
                            {
                                ZenmevelDebugging.ProcessAssertionFailure( "OffroadScenario.DoSeedingLogicForPlanet(), type: " + this.TypeData.Type + " could not find a wormhole on the first planet to normal space" );
                                return;
                            }

                            FInt BaseSpinAngle = Mat.AngleBetweenPointsDegrees( Wormhole.LocationCenter, ZenmevelPoint.ZeroZeroInstance );
                            int MiddleToCenterRange = Mat.DistanceBetweenPoints( Wormhole.LocationCenter, ZenmevelPoint.ZeroZeroInstance );

                            {
                                // All four angles are offsets from the reversed heading.
                                // turretAngle2 adds 315, the same as turning 45 the other way.
                                // Relative to BaseSpinAngle the bases therefore land at 225, 135,
                                // 315 and 45 degrees, evenly spaced.
                                FInt southOffset = this.SafeAddAngle( BaseSpinAngle, 180 );
                                FInt turretAngle1 = this.SafeAddAngle( southOffset, 45 );
                                FInt turretAngle2 = this.SafeAddAngle( southOffset, 360 - 45 );
                                FInt turretAngle3 = this.SafeAddAngle( southOffset, 135 );
                                FInt turretAngle4 = this.SafeAddAngle( southOffset, 225 );
                                ZenmevelPoint westTerritoryCenter = Mat.GetPointFromCircleCenter( ZenmevelPoint.ZeroZeroInstance, 30000, turretAngle1 );
                                ZenmevelPoint eastTerritoryCenter = Mat.GetPointFromCircleCenter( ZenmevelPoint.ZeroZeroInstance, 30000, turretAngle2 );
                                ZenmevelPoint northTerritoryCenter = Mat.GetPointFromCircleCenter( ZenmevelPoint.ZeroZeroInstance, 30000, turretAngle3 );
                                ZenmevelPoint southTerritoryCenter = Mat.GetPointFromCircleCenter( ZenmevelPoint.ZeroZeroInstance, 30000, turretAngle4 );


                                // Every base in this layout uses a 10000 radius for its small
                                // stations and a 40 degree spread either side of straight inward.
                                FInt turretDistance = 10000;
                                int turretAngleDelta = 40;

                                {
                                    //west enclave
                                    ZenmevelPoint enclavePos = westTerritoryCenter;
                                    FInt enclaveAngle = turretAngle1;
                                    ForegroundObjectType large = ForegroundObjectType.HumanResistanceStarbaseLarge;
                                    ForegroundObjectType small = ForegroundObjectType.HumanResistanceStarbaseSmall;

                                    // A base's own angle plus 180 points from the base back at the
                                    // origin. So the small stations sit on its inner side, at 140,
                                    // 180 and 220 degrees past that angle.
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, enclavePos, large, 1 );
                                    ZenmevelPoint enclavePulsarPos = Mat.GetPointFromCircleCenter( enclavePos, turretDistance, this.SafeAddAngle( enclaveAngle, 180 - turretAngleDelta ) );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, enclavePulsarPos, small, 1 );

                                    // The middle inward station appears only while no
                                    // HumanRebelsRoamingEnclaveRescue scenario has been completed
                                    // unsuccessfully. Because the check is <= 0, any single failed
                                    // run removes it.
                                    if ( OffroadScenarioLogic.Instance.GetNumberOfScenariosOfTypeCompletedUnsuccessfully( OffroadScenarioType.HumanRebelsRoamingEnclaveRescue ) <= 0 )
                                    {
                                        enclavePulsarPos = Mat.GetPointFromCircleCenter( enclavePos, turretDistance, this.SafeAddAngle( enclaveAngle, 180 ) );
                                        Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, enclavePulsarPos, small, 1 );
                                    }

                                    enclavePulsarPos = Mat.GetPointFromCircleCenter( enclavePos, turretDistance, this.SafeAddAngle( enclaveAngle, 180 + turretAngleDelta ) );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, enclavePulsarPos, small, 1 );
                                }

                                {
                                    //east mourner base
                                    ZenmevelPoint mournerBasePos = eastTerritoryCenter;
                                    FInt mournerBaseAngle = turretAngle2;
                                    ForegroundObjectType large = ForegroundObjectType.NeinzulMournerStarbaseLarge;
                                    ForegroundObjectType small = ForegroundObjectType.NeinzulMournerStarbaseSmall;

                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, mournerBasePos, large, 1 );
                                    ZenmevelPoint mournerBasePulsarPos = Mat.GetPointFromCircleCenter( mournerBasePos, turretDistance, this.SafeAddAngle( mournerBaseAngle, 180 - turretAngleDelta ) );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, mournerBasePulsarPos, small, 1 );

                                    // The mourner base's middle station is tied to MournersArcade
                                    // failures instead.
                                    if ( OffroadScenarioLogic.Instance.GetNumberOfScenariosOfTypeCompletedUnsuccessfully( OffroadScenarioType.MournersArcade ) <= 0 )
                                    {
                                        mournerBasePulsarPos = Mat.GetPointFromCircleCenter( mournerBasePos, turretDistance, this.SafeAddAngle( mournerBaseAngle, 180 ) );
                                        Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, mournerBasePulsarPos, small, 1 );
                                    }

                                    mournerBasePulsarPos = Mat.GetPointFromCircleCenter( mournerBasePos, turretDistance, this.SafeAddAngle( mournerBaseAngle, 180 + turretAngleDelta ) );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, mournerBasePulsarPos, small, 1 );
                                }

                                {
                                    //north architect base
                                    ZenmevelPoint architectBasePos = northTerritoryCenter;
                                    FInt architectBaseAngle = turretAngle3;
                                    ForegroundObjectType large = ForegroundObjectType.ZenithArchitectStarbaseLarge;
                                    ForegroundObjectType small = ForegroundObjectType.ZenithArchitectStarbaseSmall;

                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, architectBasePos, large, 1 );
                                    ZenmevelPoint architectBasePulsarPos = Mat.GetPointFromCircleCenter( architectBasePos, turretDistance, this.SafeAddAngle( architectBaseAngle, 180 - turretAngleDelta ) );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, architectBasePulsarPos, small, 1 );

                                    // The architect base checks the same
                                    // HumanRebelsRoamingEnclaveRescue count as the enclave, so one
                                    // failed rescue thins both of these bases.
                                    if ( OffroadScenarioLogic.Instance.GetNumberOfScenariosOfTypeCompletedUnsuccessfully( OffroadScenarioType.HumanRebelsRoamingEnclaveRescue ) <= 0 )
                                    {
                                        architectBasePulsarPos = Mat.GetPointFromCircleCenter( architectBasePos, turretDistance, this.SafeAddAngle( architectBaseAngle, 180 ) );
                                        Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, architectBasePulsarPos, small, 1 );
                                    }

                                    architectBasePulsarPos = Mat.GetPointFromCircleCenter( architectBasePos, turretDistance, this.SafeAddAngle( architectBaseAngle, 180 + turretAngleDelta ) );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, architectBasePulsarPos, small, 1 );
                                }

                                {
                                    //south Dark Spire base
                                    ZenmevelPoint darkSpireBasePos = southTerritoryCenter;
                                    FInt darkSpireBaseAngle = turretAngle4;
                                    ForegroundObjectType large = ForegroundObjectType.DarkSpireStarbaseLarge;
                                    ForegroundObjectType small = ForegroundObjectType.DarkSpireStarbaseSmall;

                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, darkSpireBasePos, large, 1 );
                                    ZenmevelPoint darkSpireBasePulsarPos = Mat.GetPointFromCircleCenter( darkSpireBasePos, turretDistance, this.SafeAddAngle( darkSpireBaseAngle, 180 - turretAngleDelta ) );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, darkSpireBasePulsarPos, small, 1 );

                                    // The Dark Spire base shares the MournersArcade check with the
                                    // mourner base. With no failures the layout has 4 large and 12
                                    // small stations; with both kinds of failure it has 4 large
                                    // and 8 small.
                                    if ( OffroadScenarioLogic.Instance.GetNumberOfScenariosOfTypeCompletedUnsuccessfully( OffroadScenarioType.MournersArcade ) <= 0 )
                                    {
                                        darkSpireBasePulsarPos = Mat.GetPointFromCircleCenter( darkSpireBasePos, turretDistance, this.SafeAddAngle( darkSpireBaseAngle, 180 ) );
                                        Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, darkSpireBasePulsarPos, small, 1 );
                                    }

                                    darkSpireBasePulsarPos = Mat.GetPointFromCircleCenter( darkSpireBasePos, turretDistance, this.SafeAddAngle( darkSpireBaseAngle, 180 + turretAngleDelta ) );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, darkSpireBasePulsarPos, small, 1 );
                                }
                            }
                        }
                        break;
                    }
                // Three allied factions sit in a tight cluster 3000 from the origin, 120 degrees
                // apart. Marauders and Neinzul Astrids sit 40000 out on the two flanks, across the
                // heading. Allied extras depend on earlier failures; hostile extras depend on
                // earlier wins.
                case OffroadScenarioType.HumanMinersAndZenithRefugeesAndGraySpireVsHumanMaraudersAndNeinzulAstrids:
                    {
                        if ( PlayerNumber == 0 )
                        {
                            Planet RandomNormalNeighbor = this.GetNormalSpaceNeighborToPlanet( Planet );
                            if ( RandomNormalNeighbor == null )
                            {
                                ZenmevelDebugging.ProcessAssertionFailure( "OffroadScenario.DoSeedingLogicForPlanet(), type: " + this.TypeData.Type + " could not find a normal-space neighbor for first planet in scenario list" );
                                return;
                            }
                            OtherObject Wormhole = Planet.GetWormholeToPlanet( RandomNormalNeighbor );
                            if ( Wormhole == null )
                            {
                                ZenmevelDebugging.ProcessAssertionFailure( "OffroadScenario.DoSeedingLogicForPlanet(), type: " + this.TypeData.Type + " could not find a wormhole on the first planet to normal space" );
                                return;
                            }

                            FInt BaseSpinAngle = Mat.AngleBetweenPointsDegrees( Wormhole.LocationCenter, ZenmevelPoint.ZeroZeroInstance );
                            int MiddleToCenterRange = Mat.DistanceBetweenPoints( Wormhole.LocationCenter, ZenmevelPoint.ZeroZeroInstance );

                            {
                                // Offsets are taken from the reversed heading. Refugees at +180
                                // end up along BaseSpinAngle itself, with miners and Gray Spire
                                // 120 degrees either side. north and south are quarter turns off,
                                // which puts the two hostile bases on opposite flanks.
                                FInt southOffset = this.SafeAddAngle( BaseSpinAngle, 180 );
                                FInt minerAngle = this.SafeAddAngle( southOffset, 60 );
                                FInt refugeeAngle = this.SafeAddAngle( southOffset, 180 );
                                FInt grayAngle = this.SafeAddAngle( southOffset, 300 );
                                FInt north = this.SafeAddAngle( southOffset, 90 );
                                FInt south = this.SafeAddAngle( southOffset, 270 );
                                ZenmevelPoint minerTerritoryCenter = Mat.GetPointFromCircleCenter( ZenmevelPoint.ZeroZeroInstance, 3000, minerAngle );
                                ZenmevelPoint refugeeTerritoryCenter = Mat.GetPointFromCircleCenter( ZenmevelPoint.ZeroZeroInstance, 3000, refugeeAngle );
                                ZenmevelPoint grayTerritoryCenter = Mat.GetPointFromCircleCenter( ZenmevelPoint.ZeroZeroInstance, 3000, grayAngle );
                                ZenmevelPoint marauderTerritoryCenter = Mat.GetPointFromCircleCenter( ZenmevelPoint.ZeroZeroInstance, 40000, north );
                                ZenmevelPoint astridTerritoryCenter = Mat.GetPointFromCircleCenter( ZenmevelPoint.ZeroZeroInstance, 40000, south );


                                // closeTurretDistance is for the allied small stations,
                                // farTurretDistance for the hostile inward fan, and
                                // evenFurtherTurretDistance for the extra hostile station. The
                                // hostile fan spreads 50 degrees either side.
                                FInt closeTurretDistance = 6000;
                                FInt farTurretDistance = 9000;
                                FInt evenFurtherTurretDistance = 16000;
                                int turretAngleDelta = 50;

                                {
                                    //miners
                                    ZenmevelPoint minerPos = minerTerritoryCenter;
                                    FInt refAngle = minerAngle;
                                    ForegroundObjectType large = ForegroundObjectType.HumanMinerStarbaseLarge;
                                    ForegroundObjectType small = ForegroundObjectType.HumanMinerStarbaseSmall;

                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, minerPos, large, 1 );

                                    // The allied base gets its one small station only if the
                                    // matching earlier scenario has no unsuccessful completions.
                                    // The station goes 6000 out along the base's own angle, away
                                    // from the origin. Example: a base 3000 out gets its station
                                    // 9000 from the origin.
                                    if ( OffroadScenarioLogic.Instance.GetNumberOfScenariosOfTypeCompletedUnsuccessfully( OffroadScenarioType.HumanMinersVsHumanMarauders ) <= 0 )
                                    {
                                        ZenmevelPoint smallPos = Mat.GetPointFromCircleCenter( minerPos, closeTurretDistance, refAngle );
                                        Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, smallPos, small, 1 );
                                    }
                                }

                                {
                                    //refugees
                                    ZenmevelPoint refugeePos = refugeeTerritoryCenter;
                                    FInt refAngle = refugeeAngle;
                                    ForegroundObjectType large = ForegroundObjectType.ZenithRefugeeStarbaseLarge;
                                    ForegroundObjectType small = ForegroundObjectType.ZenithRefugeeStarbaseSmall;

                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, refugeePos, large, 1 );

                                    // The refugee extra is tied to
                                    // ZenithRefugeesVsNeinzulAstridsVsDarkSpire failures.
                                    if ( OffroadScenarioLogic.Instance.GetNumberOfScenariosOfTypeCompletedUnsuccessfully( OffroadScenarioType.ZenithRefugeesVsNeinzulAstridsVsDarkSpire ) <= 0 )
                                    {
                                        ZenmevelPoint smallPos = Mat.GetPointFromCircleCenter( refugeePos, closeTurretDistance, refAngle );
                                        Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, smallPos, small, 1 );
                                    }
                                }

                                {
                                    //gray
                                    ZenmevelPoint grayPos = grayTerritoryCenter;
                                    FInt refAngle = grayAngle;
                                    ForegroundObjectType large = ForegroundObjectType.GraySpireStarbaseLarge;
                                    ForegroundObjectType small = ForegroundObjectType.GraySpireStarbaseSmall;

                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, grayPos, large, 1 );

                                    // The Gray Spire extra is tied to GraySpireArcade failures.
                                    if ( OffroadScenarioLogic.Instance.GetNumberOfScenariosOfTypeCompletedUnsuccessfully( OffroadScenarioType.GraySpireArcade ) <= 0 )
                                    {
                                        ZenmevelPoint smallPos = Mat.GetPointFromCircleCenter( grayPos, closeTurretDistance, refAngle );
                                        Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, smallPos, small, 1 );
                                    }
                                }

                                {
                                    //marauders
                                    ZenmevelPoint marauderPos = marauderTerritoryCenter;
                                    FInt refAngle = north;
                                    ForegroundObjectType large = ForegroundObjectType.HumanMarauderStarbaseLarge;
                                    ForegroundObjectType small = ForegroundObjectType.HumanMarauderStarbaseSmall;

                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, marauderPos, large, 1 );

                                    {
                                        // Hostile small stations face inward: 9000 out, at 130,
                                        // 180 and 230 degrees past the base's angle. For a base
                                        // 40000 out, the one at 180 is 31000 from the origin.
                                        ZenmevelPoint smallPos = Mat.GetPointFromCircleCenter( marauderPos, farTurretDistance, this.SafeAddAngle( refAngle, 180 - turretAngleDelta ) );
                                        Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, smallPos, small, 1 );
                                        smallPos = Mat.GetPointFromCircleCenter( marauderPos, farTurretDistance, this.SafeAddAngle( refAngle, 180 ) );
                                        Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, smallPos, small, 1 );

                                        // Tied to HumanMinersVsHumanMarauders successes. At 16000
                                        // straight inward it sits 24000 from the origin, between
                                        // the marauder base and the allied cluster.
                                        if ( OffroadScenarioLogic.Instance.GetNumberOfScenariosOfTypeCompletedSuccessfully( OffroadScenarioType.HumanMinersVsHumanMarauders ) <= 0 )
                                        {
                                            //if the earlier scenario was never won, an extra station hangs around for this one
                                            smallPos = Mat.GetPointFromCircleCenter( marauderPos, evenFurtherTurretDistance, this.SafeAddAngle( refAngle, 180 ) );
                                            Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, smallPos, small, 1 );
                                        }
                                        smallPos = Mat.GetPointFromCircleCenter( marauderPos, farTurretDistance, this.SafeAddAngle( refAngle, 180 + turretAngleDelta ) );
                                        Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, smallPos, small, 1 );
                                    }
                                }

                                {
                                    //astrids
                                    ZenmevelPoint astridPos = astridTerritoryCenter;
                                    FInt refAngle = south;
                                    // The astrids here use the EnemyToAll starbase types, not the
                                    // plain Neinzul Astrid ones used in
                                    // ZenithRefugeesVsNeinzulAstridsVsDarkSpire.
                                    ForegroundObjectType large = ForegroundObjectType.NeinzulAstridEnemyToAllStarbaseLarge;
                                    ForegroundObjectType small = ForegroundObjectType.NeinzulAstridEnemyToAllStarbaseSmall;

                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, astridPos, large, 1 );

                                    {
                                        ZenmevelPoint smallPos = Mat.GetPointFromCircleCenter( astridPos, farTurretDistance, this.SafeAddAngle( refAngle, 180 - turretAngleDelta ) );
                                        Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, smallPos, small, 1 );
                                        smallPos = Mat.GetPointFromCircleCenter( astridPos, farTurretDistance, this.SafeAddAngle( refAngle, 180 ) );
                                        Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, smallPos, small, 1 );

                                        // Tied to ZenithRefugeesVsNeinzulAstridsVsDarkSpire
                                        // successes, mirroring the marauder check on the opposite
                                        // flank.
                                        if ( OffroadScenarioLogic.Instance.GetNumberOfScenariosOfTypeCompletedSuccessfully( OffroadScenarioType.ZenithRefugeesVsNeinzulAstridsVsDarkSpire ) <= 0 )
                                        {
                                            //if the earlier scenario was never won, an extra station hangs around for this one
                                            smallPos = Mat.GetPointFromCircleCenter( astridPos, evenFurtherTurretDistance, this.SafeAddAngle( refAngle, 180 ) );
                                            Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, smallPos, small, 1 );
                                        }
                                        smallPos = Mat.GetPointFromCircleCenter( astridPos, farTurretDistance, this.SafeAddAngle( refAngle, 180 + turretAngleDelta ) );
                                        Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, smallPos, small, 1 );
                                    }
                                }
                            }
                        }
                        break;
                    }
                // Nine factions: five home strongholds on a 48000 ring and four border strongholds
                // packed 4000 from the origin. Each faction's optional station depends on
                // GetSplinterFactionStrengthModifierFromPreviousScenarioConclusions for that
                // faction, evaluated against GameSecondStarted.
                case OffroadScenarioType.BrawlRoyale:
                    {
                        if ( PlayerNumber == 0 )
                        {
                            Planet RandomNormalNeighbor = this.GetNormalSpaceNeighborToPlanet( Planet );
                            if ( RandomNormalNeighbor == null )
                            {
                                ZenmevelDebugging.ProcessAssertionFailure( "OffroadScenario.DoSeedingLogicForPlanet(), type: " + this.TypeData.Type + " could not find a normal-space neighbor for first planet in scenario list" );
                                return;
                            }
                            OtherObject Wormhole = Planet.GetWormholeToPlanet( RandomNormalNeighbor );
                            if ( Wormhole == null )
                            {
                                ZenmevelDebugging.ProcessAssertionFailure( "OffroadScenario.DoSeedingLogicForPlanet(), type: " + this.TypeData.Type + " could not find a wormhole on the first planet to normal space" );
                                return;
                            }

                            FInt BaseSpinAngle = Mat.AngleBetweenPointsDegrees( Wormhole.LocationCenter, ZenmevelPoint.ZeroZeroInstance );
                            int MiddleToCenterRange = Mat.DistanceBetweenPoints( Wormhole.LocationCenter, ZenmevelPoint.ZeroZeroInstance );

                            {
                                FInt southOffset = this.SafeAddAngle( BaseSpinAngle, 180 );
                                // Home angles step by 72 (30, 102, 174, 246, 318), so the five
                                // home bases spread evenly around the circle. The border angles
                                // that follow step by 90 (60, 150, 240, 330).
                                FInt minerAngle = this.SafeAddAngle( southOffset, 30 );
                                FInt humanAngle = this.SafeAddAngle( southOffset, 102 );
                                FInt zenithAngle = this.SafeAddAngle( southOffset, 174 );
                                FInt mournerAngle = this.SafeAddAngle( southOffset, 246 );
                                FInt graySpireAngle = this.SafeAddAngle( southOffset, 318 );
                                FInt marauderAngle = this.SafeAddAngle( southOffset, 60 );
                                FInt archonAngle = this.SafeAddAngle( southOffset, 150 );
                                FInt ancientAngle = this.SafeAddAngle( southOffset, 240 );
                                FInt darkAngle = this.SafeAddAngle( southOffset, 330 );
                                // devHome puts the home bases far out from the origin, while
                                // devBorder keeps the border bases close to the center.
                                int devHome = 48000;
                                int devBorder = 4000;
                                ZenmevelPoint minerStrongholdCenter = Mat.GetPointFromCircleCenter( ZenmevelPoint.ZeroZeroInstance, devHome, minerAngle );
                                ZenmevelPoint humanStrongholdCenter = Mat.GetPointFromCircleCenter( ZenmevelPoint.ZeroZeroInstance, devHome, humanAngle );
                                ZenmevelPoint zenithStrongholdCenter = Mat.GetPointFromCircleCenter( ZenmevelPoint.ZeroZeroInstance, devHome, zenithAngle );
                                ZenmevelPoint mournerStrongholdCenter = Mat.GetPointFromCircleCenter( ZenmevelPoint.ZeroZeroInstance, devHome, mournerAngle );
                                ZenmevelPoint graySpireStrongholdCenter = Mat.GetPointFromCircleCenter( ZenmevelPoint.ZeroZeroInstance, devHome, graySpireAngle );
                                ZenmevelPoint marauderStrongholdCenter = Mat.GetPointFromCircleCenter( ZenmevelPoint.ZeroZeroInstance, devBorder, marauderAngle );
                                ZenmevelPoint archonStrongholdCenter = Mat.GetPointFromCircleCenter( ZenmevelPoint.ZeroZeroInstance, devBorder, archonAngle );
                                ZenmevelPoint ancientStrongholdCenter = Mat.GetPointFromCircleCenter( ZenmevelPoint.ZeroZeroInstance, devBorder, ancientAngle );
                                ZenmevelPoint darkStrongholdCenter = Mat.GetPointFromCircleCenter( ZenmevelPoint.ZeroZeroInstance, devBorder, darkAngle );


                                // Home bases spread their small stations 35 degrees either side of
                                // inward. Border bases use 20 and 40 degrees either side of
                                // outward. All use the 8000 radius.
                                FInt closeTurretDistance = 8000;
                                int turretAngleDelta = 35;
                                int turretAngleDelta2 = 20;

                                {
                                    //miners
                                    ZenmevelPoint minerPos = minerStrongholdCenter;
                                    FInt minerSourceAngle = minerAngle;
                                    ForegroundObjectType large = ForegroundObjectType.HumanMinerStarbaseLarge;
                                    ForegroundObjectType small = ForegroundObjectType.HumanMinerStarbaseSmall;

                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, minerPos, large, 1 );
                                    // For a home base, adding 180 turns inward. Example: with the
                                    // base 48000 out, the straight-inward station is 40000 from
                                    // the origin and the two at 35 degrees are about 41700.
                                    ZenmevelPoint smallPos = Mat.GetPointFromCircleCenter( minerPos, closeTurretDistance, this.SafeAddAngle( minerSourceAngle, 180 - turretAngleDelta ) );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, smallPos, small, 1 );

                                    // The middle station is added only when the faction's strength
                                    // modifier is above 0. A zero or negative modifier leaves two
                                    // small stations.
                                    if ( OffroadScenarioLogic.Instance.GetSplinterFactionStrengthModifierFromPreviousScenarioConclusions( SplinterFactionType.HumanMiner, this.GameSecondStarted ) > 0 )
                                    {
                                        smallPos = Mat.GetPointFromCircleCenter( minerPos, closeTurretDistance, this.SafeAddAngle( minerSourceAngle, 180 ) );
                                        Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, smallPos, small, 1 );
                                    }

                                    smallPos = Mat.GetPointFromCircleCenter( minerPos, closeTurretDistance, this.SafeAddAngle( minerSourceAngle, 180 + turretAngleDelta ) );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, smallPos, small, 1 );
                                }

                                {
                                    //resistance
                                    ZenmevelPoint resistancePos = humanStrongholdCenter;
                                    FInt refugeeSourceAngle = humanAngle;
                                    ForegroundObjectType large = ForegroundObjectType.HumanResistanceStarbaseLarge;
                                    ForegroundObjectType small = ForegroundObjectType.HumanResistanceStarbaseSmall;

                                    // The resistance base uses the same inward three-station
                                    // pattern as the miners. Its middle station is gated on the
                                    // HumanResistance modifier.
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, resistancePos, large, 1 );

                                    {
                                        ZenmevelPoint smallPos = Mat.GetPointFromCircleCenter( resistancePos, closeTurretDistance, this.SafeAddAngle( refugeeSourceAngle, 180 - turretAngleDelta ) );
                                        Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, smallPos, small, 1 );
                                    }

                                    if ( OffroadScenarioLogic.Instance.GetSplinterFactionStrengthModifierFromPreviousScenarioConclusions( SplinterFactionType.HumanResistance, this.GameSecondStarted ) > 0 )
                                    {
                                        ZenmevelPoint smallPos = Mat.GetPointFromCircleCenter( resistancePos, closeTurretDistance, this.SafeAddAngle( refugeeSourceAngle, 180 ) );
                                        Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, smallPos, small, 1 );
                                    }

                                    {
                                        ZenmevelPoint smallPos = Mat.GetPointFromCircleCenter( resistancePos, closeTurretDistance, this.SafeAddAngle( refugeeSourceAngle, 180 + turretAngleDelta ) );
                                        Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, smallPos, small, 1 );
                                    }
                                }

                                {
                                    //zenith
                                    ZenmevelPoint zenithPos = zenithStrongholdCenter;
                                    FInt grayAngle = zenithAngle;
                                    ForegroundObjectType large = ForegroundObjectType.ZenithRefugeeStarbaseLarge;
                                    ForegroundObjectType small = ForegroundObjectType.ZenithRefugeeStarbaseSmall;

                                    // In this block grayAngle holds zenithAngle. The pattern is
                                    // the same as the miners', gated on the ZenithRefugee
                                    // modifier.
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, zenithPos, large, 1 );

                                    {
                                        ZenmevelPoint smallPos = Mat.GetPointFromCircleCenter( zenithPos, closeTurretDistance, this.SafeAddAngle( grayAngle, 180 - turretAngleDelta ) );
                                        Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, smallPos, small, 1 );
                                    }

                                    if ( OffroadScenarioLogic.Instance.GetSplinterFactionStrengthModifierFromPreviousScenarioConclusions( SplinterFactionType.ZenithRefugee, this.GameSecondStarted ) > 0 )
                                    {
                                        ZenmevelPoint smallPos = Mat.GetPointFromCircleCenter( zenithPos, closeTurretDistance, this.SafeAddAngle( grayAngle, 180 ) );
                                        Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, smallPos, small, 1 );
                                    }

                                    {
                                        ZenmevelPoint smallPos = Mat.GetPointFromCircleCenter( zenithPos, closeTurretDistance, this.SafeAddAngle( grayAngle, 180 + turretAngleDelta ) );
                                        Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, smallPos, small, 1 );
                                    }
                                }

                                {
                                    //mourners
                                    ZenmevelPoint mournerPos = mournerStrongholdCenter;
                                    FInt mournerSourceAngle = mournerAngle;
                                    ForegroundObjectType large = ForegroundObjectType.NeinzulMournerStarbaseLarge;
                                    ForegroundObjectType small = ForegroundObjectType.NeinzulMournerStarbaseSmall;

                                    // The mourner base follows the same pattern, gated on the
                                    // NeinzulMourner modifier.
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, mournerPos, large, 1 );
                                    ZenmevelPoint mournerTurretPos = Mat.GetPointFromCircleCenter( mournerPos, closeTurretDistance, this.SafeAddAngle( mournerSourceAngle, 180 - turretAngleDelta ) );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, mournerTurretPos, small, 1 );

                                    if ( OffroadScenarioLogic.Instance.GetSplinterFactionStrengthModifierFromPreviousScenarioConclusions( SplinterFactionType.NeinzulMourner, this.GameSecondStarted ) > 0 )
                                    {
                                        mournerTurretPos = Mat.GetPointFromCircleCenter( mournerPos, closeTurretDistance, this.SafeAddAngle( mournerSourceAngle, 180 ) );
                                        Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, mournerTurretPos, small, 1 );
                                    }

                                    mournerTurretPos = Mat.GetPointFromCircleCenter( mournerPos, closeTurretDistance, this.SafeAddAngle( mournerSourceAngle, 180 + turretAngleDelta ) );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, mournerTurretPos, small, 1 );
                                }

                                {
                                    //graySpire
                                    ZenmevelPoint graySpirePos = graySpireStrongholdCenter;
                                    FInt graySpireSourceAngle = graySpireAngle;
                                    ForegroundObjectType large = ForegroundObjectType.GraySpireStarbaseLarge;
                                    ForegroundObjectType small = ForegroundObjectType.GraySpireStarbaseSmall;

                                    // The Gray Spire base follows the same pattern, gated on the
                                    // GraySpire modifier. Home bases end with 10 fixed small
                                    // stations plus up to 5 gated ones.
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, graySpirePos, large, 1 );
                                    ZenmevelPoint graySpireTurretPos = Mat.GetPointFromCircleCenter( graySpirePos, closeTurretDistance, this.SafeAddAngle( graySpireSourceAngle, 180 - turretAngleDelta ) );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, graySpireTurretPos, small, 1 );

                                    if ( OffroadScenarioLogic.Instance.GetSplinterFactionStrengthModifierFromPreviousScenarioConclusions( SplinterFactionType.GraySpire, this.GameSecondStarted ) > 0 )
                                    {
                                        graySpireTurretPos = Mat.GetPointFromCircleCenter( graySpirePos, closeTurretDistance, this.SafeAddAngle( graySpireSourceAngle, 180 ) );
                                        Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, graySpireTurretPos, small, 1 );
                                    }

                                    graySpireTurretPos = Mat.GetPointFromCircleCenter( graySpirePos, closeTurretDistance, this.SafeAddAngle( graySpireSourceAngle, 180 + turretAngleDelta ) );
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, graySpireTurretPos, small, 1 );
                                }

                                {
                                    //marauder
                                    ZenmevelPoint marauderPos = marauderStrongholdCenter;
                                    FInt marauderSourceAngle = marauderAngle;
                                    ForegroundObjectType large = ForegroundObjectType.HumanMarauderStarbaseLarge;
                                    ForegroundObjectType small = ForegroundObjectType.HumanMarauderStarbaseSmall;

                                    // Border bases face outward: offsets are taken from the base's
                                    // own angle without the 180, so the stations sit on the side
                                    // away from the center. With the base 4000 out, the stations
                                    // at 20 and 40 degrees are about 11800 and 11400 from the
                                    // origin.
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, marauderPos, large, 1 );

                                    // Only the +20 station is gated. The stations at -20, +40 and
                                    // -40 are always placed, giving three or four per border base.
                                    if ( OffroadScenarioLogic.Instance.GetSplinterFactionStrengthModifierFromPreviousScenarioConclusions( SplinterFactionType.HumanMarauder, this.GameSecondStarted ) > 0 )
                                    {
                                        ZenmevelPoint smallPos = Mat.GetPointFromCircleCenter( marauderPos, closeTurretDistance, this.SafeAddAngle( marauderSourceAngle, turretAngleDelta2 ) );
                                        Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, smallPos, small, 1 );
                                    }
                                    {
                                        ZenmevelPoint smallPos = Mat.GetPointFromCircleCenter( marauderPos, closeTurretDistance, this.SafeAddAngle( marauderSourceAngle, -turretAngleDelta2 ) );
                                        Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, smallPos, small, 1 );
                                    }

                                    {
                                        ZenmevelPoint smallPos = Mat.GetPointFromCircleCenter( marauderPos, closeTurretDistance, this.SafeAddAngle( marauderSourceAngle, turretAngleDelta2 * 2 ) );
                                        Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, smallPos, small, 1 );
                                    }
                                    {
                                        ZenmevelPoint smallPos = Mat.GetPointFromCircleCenter( marauderPos, closeTurretDistance, this.SafeAddAngle( marauderSourceAngle, -turretAngleDelta2 * 2 ) );
                                        Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, smallPos, small, 1 );
                                    }
                                }

                                {
                                    //archon
                                    ZenmevelPoint archonPos = archonStrongholdCenter;
                                    FInt archonSourceAngle = archonAngle;
                                    ForegroundObjectType large = ForegroundObjectType.ZenithArchitectStarbaseLarge;
                                    ForegroundObjectType small = ForegroundObjectType.ZenithArchitectStarbaseSmall;

                                    // The archon block spawns the ZenithArchitect types, with the
                                    // same outward fan and the gate on the +20 slot.
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, archonPos, large, 1 );

                                    if ( OffroadScenarioLogic.Instance.GetSplinterFactionStrengthModifierFromPreviousScenarioConclusions( SplinterFactionType.ZenithArchitect, this.GameSecondStarted ) > 0 )
                                    {
                                        ZenmevelPoint smallPos = Mat.GetPointFromCircleCenter( archonPos, closeTurretDistance, this.SafeAddAngle( archonSourceAngle, turretAngleDelta2 ) );
                                        Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, smallPos, small, 1 );
                                    }
                                    {
                                        ZenmevelPoint smallPos = Mat.GetPointFromCircleCenter( archonPos, closeTurretDistance, this.SafeAddAngle( archonSourceAngle, -turretAngleDelta2 ) );
                                        Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, smallPos, small, 1 );
                                    }

                                    {
                                        ZenmevelPoint smallPos = Mat.GetPointFromCircleCenter( archonPos, closeTurretDistance, this.SafeAddAngle( archonSourceAngle, turretAngleDelta2 * 2 ) );
                                        Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, smallPos, small, 1 );
                                    }
                                    {
                                        ZenmevelPoint smallPos = Mat.GetPointFromCircleCenter( archonPos, closeTurretDistance, this.SafeAddAngle( archonSourceAngle, -turretAngleDelta2 * 2 ) );
                                        Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, smallPos, small, 1 );
                                    }
                                }

                                {
                                    //astrids
                                    ZenmevelPoint ancientsPos = ancientStrongholdCenter;
                                    FInt astridSourceAngle = ancientAngle;
                                    ForegroundObjectType large = ForegroundObjectType.NeinzulAstridEnemyToAllStarbaseLarge;
                                    ForegroundObjectType small = ForegroundObjectType.NeinzulAstridEnemyToAllStarbaseSmall;

                                    // The astrid border base uses the EnemyToAll starbase types,
                                    // gated on the NeinzulAstrid modifier.
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, ancientsPos, large, 1 );

                                    if ( OffroadScenarioLogic.Instance.GetSplinterFactionStrengthModifierFromPreviousScenarioConclusions( SplinterFactionType.NeinzulAstrid, this.GameSecondStarted ) > 0 )
                                    {
                                        ZenmevelPoint smallPos = Mat.GetPointFromCircleCenter( ancientsPos, closeTurretDistance, this.SafeAddAngle( astridSourceAngle, turretAngleDelta2 ) );
                                        Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, smallPos, small, 1 );
                                    }
                                    {
                                        ZenmevelPoint smallPos = Mat.GetPointFromCircleCenter( ancientsPos, closeTurretDistance, this.SafeAddAngle( astridSourceAngle, -turretAngleDelta2 ) );
                                        Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, smallPos, small, 1 );
                                    }

                                    {
                                        ZenmevelPoint smallPos = Mat.GetPointFromCircleCenter( ancientsPos, closeTurretDistance, this.SafeAddAngle( astridSourceAngle, turretAngleDelta2 * 2 ) );
                                        Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, smallPos, small, 1 );
                                    }
                                    {
                                        ZenmevelPoint smallPos = Mat.GetPointFromCircleCenter( ancientsPos, closeTurretDistance, this.SafeAddAngle( astridSourceAngle, -turretAngleDelta2 * 2 ) );
                                        Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, smallPos, small, 1 );
                                    }
                                }
                                {
                                    //dark spire
                                    ZenmevelPoint darkPos = darkStrongholdCenter;
                                    FInt darkSourceAngle = darkAngle;
                                    ForegroundObjectType large = ForegroundObjectType.DarkSpireStarbaseLarge;
                                    ForegroundObjectType small = ForegroundObjectType.DarkSpireStarbaseSmall;

                                    // The Dark Spire border base follows the same fan. Across all
                                    // four border bases that makes 12 fixed small stations plus up
                                    // to 4 gated ones, with 9 large bases in this layout overall.
                                    Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, darkPos, large, 1 );

                                    if ( OffroadScenarioLogic.Instance.GetSplinterFactionStrengthModifierFromPreviousScenarioConclusions( SplinterFactionType.DarkSpire, this.GameSecondStarted ) > 0 )
                                    {
                                        ZenmevelPoint smallPos = Mat.GetPointFromCircleCenter( darkPos, closeTurretDistance, this.SafeAddAngle( darkSourceAngle, turretAngleDelta2 ) );
                                        Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, smallPos, small, 1 );
                                    }
                                    {
                                        ZenmevelPoint smallPos = Mat.GetPointFromCircleCenter( darkPos, closeTurretDistance, this.SafeAddAngle( darkSourceAngle, -turretAngleDelta2 ) );
                                        Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, smallPos, small, 1 );
                                    }

                                    {
                                        ZenmevelPoint smallPos = Mat.GetPointFromCircleCenter( darkPos, closeTurretDistance, this.SafeAddAngle( darkSourceAngle, turretAngleDelta2 * 2 ) );
                                        Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, smallPos, small, 1 );
                                    }
                                    {
                                        ZenmevelPoint smallPos = Mat.GetPointFromCircleCenter( darkPos, closeTurretDistance, this.SafeAddAngle( darkSourceAngle, -turretAngleDelta2 * 2 ) );
                                        Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( Planet, smallPos, small, 1 );
                                    }
                                }
                            }
                        }
                        break;
                    }
            }
        }
        #endregion
    }
