/*
 * Keeps one shared target planet and speed limit for the AI threat fleet, and recomputes both once
 * per game second in PerformPerGameSecondMainThreadLogic. That pass skips tutorials, second zero
 * and every multiple of 21. It totals the strength and slowest speeds of all threat-fleet units,
 * then picks a target in this order: an AI home or core planet under human pressure, the kept
 * current target, a planet found by walking outward from AI-owned original homeworlds, or a
 * fallback three hops from human homeworlds. The same walk rebuilds
 * PlanetIDsThatCanBeReachedFromAnAIHW, which EnlistUnit checks before turning a unit into a
 * threat-fleet unit. CheckForClearingWormholeAndWaitCommands drops stale wormhole and wait orders
 * so units can head for the current target. State is saved as versioned comma-separated integers,
 * and PerformClearEntireGameLogic resets it together with the static scratch lists.
 */
using System;
using System.Collections.Generic;
using System.Text;

public class ThreatFleetLogic
{
    /// <summary>
    /// Equals 60 * 30 = 1800 game seconds.
    /// </summary>
    public const int SECONDS_BEFORE_THREAT_BECOMES_THREATFLEET = 60 * 30;
    /// <summary>
    /// The constructor below has no access modifier, so it is private and this static field is how
    /// other code reaches the logic.
    /// </summary>
    public static ThreatFleetLogic Instance = new ThreatFleetLogic();
    #region Serialization
    /// <summary>
    /// Written as the first field by SerializeStateToStringBuilder; ReadStateFromString reads the
    /// game second only from version 2 on and the reachable-planet list only from version 3 on.
    /// </summary>
    private const int CurrentSerializationVersion = 3;
    #endregion

    ThreatFleetLogic()
    {
    }

    /// <summary>
    /// Holds -1 when there is no target; otherwise it is used directly as an index into
    /// Game.Instance.planets.
    /// </summary>
    public int CurrentTargetPlanetID = -1;
    /// <summary>
    /// Holds the GameSecond at which the target last changed, or -1; the keep-current-target check
    /// compares it against a 15-minute (900 second) window.
    /// </summary>
    public int GameSecondCurrentTargetPlanetIDWasSet = -1;
    /// <summary>
    /// Set to the slowest threat unit's MoveSpeed, choosing either all units or only those off the
    /// target. It is -1 with no target and 0 when no unit was counted or the defend-rush branch
    /// zeroed the speeds.
    /// </summary>
    public int CurrentThreatFleetSpeedLimit = -1;
    /// <summary>
    /// Cleared and rebuilt on every full per-second pass, and saved with the state; EnlistUnit
    /// refuses units standing on planets that are not in it.
    /// </summary>
    public readonly List<int> PlanetIDsThatCanBeReachedFromAnAIHW = new List<int>();
    /// <summary>
    /// Scratch list of every threat-fleet unit seen this pass. It is reused to reset all their
    /// orders when the target changes.
    /// </summary>
    private static readonly List<ForegroundObject> temp_ThreatFleetUnits = new List<ForegroundObject>();
    /// <summary>
    /// Collects log text for the pass; it is written to a file only when advanced logging is on.
    /// </summary>
    private static readonly ZenmevelCharacterBuffer tempLogging_ThreatFleetBuffer = new ZenmevelCharacterBuffer();
    /// <summary>
    /// Work list for the outward walk from AI homeworlds. It grows while it is being iterated.
    /// </summary>
    private static readonly List<Planet> temp_ThreatFleetTempPotentialTargets = new List<Planet>();
    /// <summary>
    /// Planets judged attackable during the walk; one is chosen at random when nothing has higher
    /// priority.
    /// </summary>
    private static readonly List<Planet> temp_ThreatFleetAcceptedTargets = new List<Planet>();
    /// <summary>
    /// Returns every field to its no-target state and empties the static scratch buffers. Nothing
    /// from the previous game then leaks into the next one.
    /// </summary>
    public void PerformClearEntireGameLogic()
    {
        this.CurrentTargetPlanetID = -1;
        this.GameSecondCurrentTargetPlanetIDWasSet = -1;
        this.CurrentThreatFleetSpeedLimit = -1;
        this.PlanetIDsThatCanBeReachedFromAnAIHW.Clear();
        tempLogging_ThreatFleetBuffer.Clear();
        temp_ThreatFleetUnits.Clear();
        temp_ThreatFleetTempPotentialTargets.Clear();
        temp_ThreatFleetAcceptedTargets.Clear();
    }

    /// <summary>
    /// Writes "version,target,speedLimit,targetSetSecond,count,id1,...". For example, target 5,
    /// speed 300, set at second 120 and reachable planets 4 and 9 give "3,5,300,120,2,4,9".
    /// </summary>
    public void SerializeStateToStringBuilder(StringBuilder Builder)
    {
        //write the version first
        Builder.Append(CurrentSerializationVersion);
        Builder.Append(",");
        //now serialize each instance variable in sequence
        Builder.Append(this.CurrentTargetPlanetID);
        Builder.Append(",");
        Builder.Append(this.CurrentThreatFleetSpeedLimit);
        Builder.Append(",");
        Builder.Append(this.GameSecondCurrentTargetPlanetIDWasSet);
        Builder.Append(",");
        // The count goes first so the reader knows how many IDs follow. An empty list writes "0"
        // with no trailing comma.
        Builder.Append(this.PlanetIDsThatCanBeReachedFromAnAIHW.Count);
        for (int i = 0; i < this.PlanetIDsThatCanBeReachedFromAnAIHW.Count; i++)
        {
            Builder.Append(",");
            Builder.Append(this.PlanetIDsThatCanBeReachedFromAnAIHW[i]);
        }
        
    }

    /// <summary>
    /// Reads fields in the same order as the writer and switches on the leading version number.
    /// Non-numeric text makes Convert.ToInt32 throw, and too few fields makes the array index
    /// throw. IDs are added to PlanetIDsThatCanBeReachedFromAnAIHW without clearing it first.
    /// </summary>
    public void ReadStateFromString(string SerializedString)
    {
        var allObjects = SerializedString.Split(',');
        var index = 0;
        var SerializationVersion = Convert.ToInt32(allObjects[index++]);
        this.CurrentTargetPlanetID = Convert.ToInt32(allObjects[index++]);
        this.CurrentThreatFleetSpeedLimit = Convert.ToInt32(allObjects[index++]);
        // Strings from version 1 carry no game second, so GameSecondCurrentTargetPlanetIDWasSet
        // keeps whatever value it already had.
        if (SerializationVersion >= 2)
        {
            this.GameSecondCurrentTargetPlanetIDWasSet = Convert.ToInt32(allObjects[index++]);
        }
        if (SerializationVersion >= 3)
        {
            // The count tells how many of the remaining comma-separated entries to consume as
            // planet IDs.
            var count = Convert.ToInt32(allObjects[index++]);
            for (int i = 0; i < count; i++)
            {
                this.PlanetIDsThatCanBeReachedFromAnAIHW.Add(Convert.ToInt32(allObjects[index++]));
            }
        }
    }
    /// <summary>
    /// Runs the whole targeting pass in fixed order: emergency scan, strength totals, keep-target
    /// check, outward walk, final choice, fallback, speed update. Each stage reads locals set by
    /// the one before it.
    /// </summary>
    public void PerformPerGameSecondMainThreadLogic()
    {
        //Logging
        temp_ThreatFleetUnits.Clear();
        // The scratch buffers are cleared before the early returns, so a skipped pass still leaves
        // them empty.
        tempLogging_ThreatFleetBuffer.Clear();
        // During a tutorial the pass returns before touching the target, speed limit or reachable
        // list.
        if (Game.Instance.CurrentTutorial != null)
        {
            return;
        }
        if (Game.Instance.GameSecond <= 0)
        {
            return;
        }
        // Multiples of 21 are skipped: second 42 returns here and second 43 runs.
        if (Game.Instance.GameSecond % 21 == 0)
        {
            return;
        }
        // Holds the planet finally chosen as the target, not only emergency cases; later stages
        // fill it only while it is still null.
        Planet homePlanetThatNeedsEmergencyHelp = null;
        //First, find home planets that need help
        for(int i = 0; i < Game.Instance.planets.Count; i++)
        {
            var planet = Game.Instance.planets[i];
            // A candidate must be a normal planet with an AI command station, must be an original
            // homeworld or a core AI planet, and must have human strength of at least 50.
            if (planet.IsObstacle || planet.IsOffroad)
            {
                continue;
            }
            if (planet.OrbitalCommandStation == null || planet.OrbitalCommandStation.UnitData.Player.Type != PlayerType.AI)
            {
                continue;
            }
            if (!planet.WasOriginallyHomePlanet && !planet.IsCoreAIPlanet)
            {
                continue;
            }
            if (planet.LastHumanMilitaryStrengthSim < 50) //at less than 50, we're not worried at all anyway
            {
                continue;
            }
            // Decides between the best candidate so far and this one. An original homeworld beats
            // a non-homeworld, then a core planet beats a non-core one, then higher human strength
            // wins. Equal strength goes to the later planet, because only a strictly greater value
            // keeps the earlier one.
            if(homePlanetThatNeedsEmergencyHelp != null)
            {
                if(homePlanetThatNeedsEmergencyHelp.WasOriginallyHomePlanet && !planet.WasOriginallyHomePlanet)
                {
                    continue;
                }
                // Reached only when both planets are homeworlds or neither is, since the case of
                // keeping a homeworld against a non-homeworld already continued.
                if(homePlanetThatNeedsEmergencyHelp.WasOriginallyHomePlanet || !planet.WasOriginallyHomePlanet)
                {
                    //then they are both home planets, or neither are, in which case we assign core processing
                    if (homePlanetThatNeedsEmergencyHelp.IsCoreAIPlanet && !planet.IsCoreAIPlanet)
                    {
                        continue;
                    }
                    if (homePlanetThatNeedsEmergencyHelp.IsCoreAIPlanet || !planet.IsCoreAIPlanet)
                    {
                        // Example: two core homeworlds with human strength 80 and 120 end with the
                        // 120 one chosen, whichever comes first.
                        if(homePlanetThatNeedsEmergencyHelp.LastHumanMilitaryStrengthSim > planet.LastHumanMilitaryStrengthSim)
                        {
                            continue;
                        }
                    }
                }
            }
            homePlanetThatNeedsEmergencyHelp = planet;
        }
        if (Game.Instance.GameSettings.EnableAdvancedLogging && homePlanetThatNeedsEmergencyHelp != null)
        {
            tempLogging_ThreatFleetBuffer.Add("Doing emergency defensive deployment to home/core planet ").Add(homePlanetThatNeedsEmergencyHelp.Name).Add(Environment.NewLine);
        }


        //Then, find all threat ships, many things we'll be getting out of that
        FInt totalExistingThreatFleetStrengthNotOnTarget = Mat.Zero;
        FInt humanStrengthMustBeThisHighToCountAsBlockingPlanet = Mat.Zero;
        FInt humanStrengthMustBeThisLowToBeAttackable = Mat.Zero;
        int lowestSpeedAnywhere = 0;
        int lowestSpeedOffTarget = 0;
        ForegroundObjectType typeCausingLowestSpeedAnywhere = ForegroundObjectType.None;
        ForegroundObjectType typeCausingLowestSpeedOffTarget = ForegroundObjectType.None;
        FInt totalExistingThreatFleetStrengthOnTarget = Mat.Zero;
        // Counts only units whose player number is 8 or more and whose behaviour type is
        // ThreatFleet, on planets that are neither offroad nor obstacles.
        for (int p = 0; p < Game.Instance.planets.Count; p++)
        {
            Planet planet = Game.Instance.planets[p];
            if (planet.IsOffroad)
            {
                continue;
            }
            if (planet.IsObstacle)
            {
                continue;   
            }
            for (int u = 0; u < planet.FgPlayerUnits.Count; u++)
            {
                ForegroundObject unit = planet.FgPlayerUnits[u];
                if (unit.UnitData.PlayerNumber < 8)
                {
                    continue;
                }
                if (unit.AIBehaviorType != AIBehaviorType.ThreatFleet)
                {
                    continue;
                }
                temp_ThreatFleetUnits.Add(unit);
                FInt unitStrength = unit.GetCurrentStrength(false);

                // A speed of 0 or less means "none yet", so the first unit seen always sets the
                // minimum.
                if (lowestSpeedAnywhere <= 0 || lowestSpeedAnywhere > unit.UnitData.MoveSpeed)
                {
                    lowestSpeedAnywhere = unit.UnitData.MoveSpeed;
                    typeCausingLowestSpeedAnywhere = unit.UnitData.Immutable.Type;
                }

                // Strength is split by whether the unit already sits on the previous pass's
                // target. The off-target sum feeds the keep-target check and the off-target speed
                // feeds the limit when the target is unchanged.
                if(planet.PlanetNumber == CurrentTargetPlanetID)
                {
                    totalExistingThreatFleetStrengthOnTarget += unitStrength;
                }
                else
                {
                    totalExistingThreatFleetStrengthNotOnTarget += unitStrength;
                    if(lowestSpeedOffTarget <= 0 || lowestSpeedOffTarget > unit.UnitData.MoveSpeed)
                    {
                        lowestSpeedOffTarget = unit.UnitData.MoveSpeed;
                        typeCausingLowestSpeedOffTarget = unit.UnitData.Immutable.Type;
                    }
                    
                }
                // Runs while CurrentTargetPlanetID still holds the previous pass's target, so
                // units keep or drop wormhole orders against that target.
                CheckForClearingWormholeAndWaitCommands(unit);
            }
        }
        var totalExistingThreatFleetStrength = totalExistingThreatFleetStrengthNotOnTarget + totalExistingThreatFleetStrengthOnTarget;
        // Example: a total fleet strength of 1000 gives a blocking threshold of 100 and an
        // attackable threshold of 500. A total of 300 gives 30 and 150, and the 30 is raised to 50
        // below.
        humanStrengthMustBeThisHighToCountAsBlockingPlanet = totalExistingThreatFleetStrength / 10;
        humanStrengthMustBeThisLowToBeAttackable = totalExistingThreatFleetStrength / 2;
        if (Game.Instance.GameSettings.EnableAdvancedLogging)
        {
            tempLogging_ThreatFleetBuffer.Add("Fleet power check:").Add(Environment.NewLine);
            tempLogging_ThreatFleetBuffer.Add("totalExistingThreatFleetStrengthNotOnTarget:").Add(totalExistingThreatFleetStrengthNotOnTarget.ReadableString).Add(Environment.NewLine);
            tempLogging_ThreatFleetBuffer.Add("totalExistingThreatFleetStrengthOnTarget:").Add(totalExistingThreatFleetStrengthOnTarget.ReadableString).Add(Environment.NewLine);
            tempLogging_ThreatFleetBuffer.Add("humanStrengthMustBeThisHighToCountAsBlockingPlanet:").Add(humanStrengthMustBeThisHighToCountAsBlockingPlanet.ReadableString).Add(Environment.NewLine);
            tempLogging_ThreatFleetBuffer.Add("humanStrengthMustBeThisLowToBeAttackable:").Add(humanStrengthMustBeThisLowToBeAttackable.ReadableString).Add(Environment.NewLine);
            tempLogging_ThreatFleetBuffer.Add("lowestSpeedAnywhere:").Add(lowestSpeedAnywhere).Add(Environment.NewLine);
            tempLogging_ThreatFleetBuffer.Add("typeCausingLowestSpeedAnywhere:").Add(typeCausingLowestSpeedAnywhere.ToString()).Add(Environment.NewLine);
            tempLogging_ThreatFleetBuffer.Add("lowestSpeedOffTarget:").Add(lowestSpeedOffTarget).Add(Environment.NewLine);
            tempLogging_ThreatFleetBuffer.Add("typeCausingLowestSpeedOffTarget:").Add(typeCausingLowestSpeedOffTarget.ToString()).Add(Environment.NewLine);
        }
        //don't go beyond a certain floor, or else things just end up going stupidly slowly
        if(totalExistingThreatFleetStrengthNotOnTarget<50)
        {
            totalExistingThreatFleetStrengthNotOnTarget = (FInt)50;
        }
        if (humanStrengthMustBeThisHighToCountAsBlockingPlanet < 50)
        {
            humanStrengthMustBeThisHighToCountAsBlockingPlanet = (FInt)50;
        }
        if (humanStrengthMustBeThisLowToBeAttackable < 50)
        {
            humanStrengthMustBeThisLowToBeAttackable = (FInt)50;
        }


        //Then, calculate this tick's target planet
        #region Target Logic

        //first see if we are pre-defending the human home
        if (homePlanetThatNeedsEmergencyHelp == null && this.CurrentTargetPlanetID != -1)
        {
            Planet currentTarget = Game.Instance.planets[this.CurrentTargetPlanetID];
            //attempt to curb spamming at one place
            //if we've been targeting this for a long time, let the target decay a little
            if (this.GameSecondCurrentTargetPlanetIDWasSet < Game.Instance.GameSecond - 60 * 15)
            {
                if (Game.Instance.GameSettings.EnableAdvancedLogging)
                {
                    tempLogging_ThreatFleetBuffer.Add("Checking for new target since current target planet (").Add(currentTarget.Name).Add(") was set over 15 minutes ago.").Add(Environment.NewLine);
                }
            }
            else if (currentTarget != null && currentTarget.LastHumanMilitaryStrengthSim > humanStrengthMustBeThisHighToCountAsBlockingPlanet >> 2)
            {
                //so always keep it if someone IS there
                if (currentTarget.LastHumanMilitaryStrengthSim < (currentTarget.AttackingShipsStrengthSim + currentTarget.LastThreatShipsStrengthSim))
                {
                    if (Game.Instance.GameSettings.EnableAdvancedLogging)
                    {
                        tempLogging_ThreatFleetBuffer.Add("Keeping current target planet (").Add(currentTarget.Name).Add(") because allied strength on that planet already exceeds human strength there, but human strength has not dropped below 1/4 the bottom threshold.  Dropping speed limit to get there asap, math breakdown:" + Environment.NewLine + "\t" + "planet.HumanMilitaryStrengthSim:").Add(currentTarget.LastHumanMilitaryStrengthSim.ReadableString).Add(Environment.NewLine).Add("\t" + "humanStrengthMustBeThisHighToCountAsBlockingPlanet/4:").Add((humanStrengthMustBeThisHighToCountAsBlockingPlanet >> 2).ReadableString).Add(Environment.NewLine);
                    }
                    //keep the target the same, because we are defending it | We no longer keep our speed if we are defending, to get there asap!
                    homePlanetThatNeedsEmergencyHelp = currentTarget;
                    // Zeroing both minimums makes the speed limit 0 in whichever branch of the
                    // speed update runs below.
                    lowestSpeedOffTarget = 0;
                    lowestSpeedAnywhere = 0; //don't use our combat rate, rush to defend!
                   
                }
                else if (currentTarget.LastHumanMilitaryStrengthSim < currentTarget.LastAIMilitaryStrengthSim + totalExistingThreatFleetStrengthNotOnTarget)
                {
                    if (Game.Instance.GameSettings.EnableAdvancedLogging)
                    {
                        tempLogging_ThreatFleetBuffer.Add("Keeping current target planet (").Add(currentTarget.Name).Add(") because allied strength plus still-enroute threat-fleet strength exceeds human strength there but human strength has not dropped below 1/4 the bottom threshold, math breakdown:" + Environment.NewLine + "\t" + "planet.HumanMilitaryStrengthSim:").Add(currentTarget.LastHumanMilitaryStrengthSim.ReadableString).Add(Environment.NewLine).Add("\t" + "humanStrengthMustBeThisHighToCountAsBlockingPlanet/4:").Add((humanStrengthMustBeThisHighToCountAsBlockingPlanet >> 2).ReadableString).Add(Environment.NewLine);
                    }
                    homePlanetThatNeedsEmergencyHelp = currentTarget;
                }
            }
        }


        // The walk below refills both lists from scratch, and the reachable list is rebuilt with
        // them.
        temp_ThreatFleetTempPotentialTargets.Clear();
        temp_ThreatFleetAcceptedTargets.Clear();
        //reset the planet IDs every time, we have to rebuild them
        this.PlanetIDsThatCanBeReachedFromAnAIHW.Clear();

        // The walk records an accepted planet with a home command station as a priority target,
        // and an accepted current target as the next best choice.
        Planet homePlanetWithHumanCommandStationAndNoOtherThreats = null;
        Planet planetToKeepTargetingIfPossible = null;
        //loop across all planets, find ones with human ships on them, or core planets with human command control
        //If we didn't set a target yet, then check to see if any core planets are under threat; if they are, switch to  them

        //loop across all planets, add the original home planets we control

        for (int p = 0; p < Game.Instance.planets.Count; p++)
        {
            // Seeds the walk with every original homeworld that has an AI command station and is
            // neither offroad nor an obstacle.
            Planet planet = Game.Instance.planets[p];
            if (planet.IsOffroad || planet.IsObstacle)
            {
                continue;
            }
            if (!planet.WasOriginallyHomePlanet)
            {
                continue;
            }
            if (planet.OrbitalCommandStation == null || planet.OrbitalCommandStation.UnitData.Player.Type != PlayerType.AI)
            {
                continue;
            }
            
            temp_ThreatFleetTempPotentialTargets.Add(planet);
        }

        //Loop across all the planets we've found so far, and see if there are any other planets with low human control we should add to it
        for (int p = 0; p < temp_ThreatFleetTempPotentialTargets.Count; p++)
        {
            Planet planet = temp_ThreatFleetTempPotentialTargets[p];

            // Every planet the walk visits is recorded as reachable, whether or not it is later
            // accepted as a target.
            if (!this.PlanetIDsThatCanBeReachedFromAnAIHW.Contains(planet.PlanetNumber))
            {
                if (Game.Instance.GameSettings.EnableAdvancedLogging)
                {
                    tempLogging_ThreatFleetBuffer.Add("Adding ").Add(planet.Name).Add(" to list of can-be-reached-from-AI-homeworlds planets").Add(Environment.NewLine);
                }
                this.PlanetIDsThatCanBeReachedFromAnAIHW.Add(planet.PlanetNumber);
            }

            // Only planets below the blocking threshold, and without a command station of type
            // OrbitalCommandStationHome, let the walk continue past them. Planets at or above the
            // threshold, and home-station planets, get the attackable test instead and their
            // neighbours are not added.
            if (planet.LastHumanMilitaryStrengthSim < humanStrengthMustBeThisHighToCountAsBlockingPlanet)
            {
                if (planet.OrbitalCommandStation == null || planet.OrbitalCommandStation.UnitData.Immutable.Type != ForegroundObjectType.OrbitalCommandStationHome)
                {
                    // A weak planet with a non-AI command station is accepted as a target.
                    if (planet.OrbitalCommandStation != null && planet.OrbitalCommandStation.UnitData.Player.Type != PlayerType.AI)
                    {
                        //it is low strength, but has a human command station.  We are an (indirectly expanded) BLOCK THE HUMAN team!
                        if (Game.Instance.GameSettings.EnableAdvancedLogging)
                        {
                            tempLogging_ThreatFleetBuffer.Add("Accepting low-strength-with-human-command-station planet ").Add(planet.Name).Add(", math breakdown:" + Environment.NewLine + "\t" + "planet.HumanMilitaryStrengthSim:").Add(planet.LastHumanMilitaryStrengthSim.ReadableString).Add(Environment.NewLine).Add("\t" + "humanStrengthMustBeThisHighToCountAsBlockingPlanet:").Add(humanStrengthMustBeThisHighToCountAsBlockingPlanet.ReadableString).Add(Environment.NewLine);
                        }
                        temp_ThreatFleetAcceptedTargets.Add(planet);
                    }
                    else if (planet.PlanetNumber == CurrentTargetPlanetID && planet.LastHumanMilitaryStrengthSim >= humanStrengthMustBeThisHighToCountAsBlockingPlanet >> 2)
                    {
                        if (Game.Instance.GameSettings.EnableAdvancedLogging)
                        {
                            tempLogging_ThreatFleetBuffer.Add("Accepting low-strength-without-human-command-station planet ").Add(planet.Name).Add(" because it is the current target and not TOO low, math breakdown:" + Environment.NewLine + "\t" + "planet.HumanMilitaryStrengthSim:").Add(planet.LastHumanMilitaryStrengthSim.ReadableString).Add(Environment.NewLine).Add("\t" + "humanStrengthMustBeThisHighToCountAsBlockingPlanet/4:").Add((humanStrengthMustBeThisHighToCountAsBlockingPlanet >> 2).ReadableString).Add(Environment.NewLine);
                        }
                        temp_ThreatFleetAcceptedTargets.Add(planet);

                    }
                    else if (planet.LastHumanMilitaryStrengthSim > 0)
                    {
                        if (Game.Instance.GameSettings.EnableAdvancedLogging)
                        {
                            tempLogging_ThreatFleetBuffer.Add("Rejecting low-strength-without-human-command-station planet ").Add(planet.Name).Add(", math breakdown:" + Environment.NewLine + "\t" + "planet.HumanMilitaryStrengthSim:").Add(planet.LastHumanMilitaryStrengthSim.ReadableString).Add(Environment.NewLine).Add("\t" + "humanStrengthMustBeThisHighToCountAsBlockingPlanet:").Add(humanStrengthMustBeThisHighToCountAsBlockingPlanet.ReadableString).Add(Environment.NewLine);
                        }
                        //don't add it, but DO add its neighbors, so we can go further and further afield to ensure there are no blocks on the human
                    }
                    //if we got down here, it was either accepted because it had a human command station with low str, or not added as a target but did have human strength (so we want to build beyond it)
                    for (int l = 0; l < planet.LinkedPlanets.Count; l++)
                    {
                        Planet link = planet.LinkedPlanets[l];
                        // Offroad and obstacle neighbours are never queued, so the walk does not
                        // cross them.
                        if (link.IsObstacle || link.IsOffroad)
                        {
                            continue;
                        }
                        if (temp_ThreatFleetTempPotentialTargets.Contains(link))
                        {
                            continue;
                        }
                        temp_ThreatFleetTempPotentialTargets.Add(link);
                    }
                    // Skips the attackable test, so a weak planet can be accepted only through the
                    // branches above.
                    continue;
                }
            }
            // A planet is attackable when human strength minus half the AI strength is at most the
            // attackable threshold. For example, human 400 and AI 200 give 300, which is accepted
            // against a threshold of 500.
            if (planet.LastHumanMilitaryStrengthSim - (planet.LastAIMilitaryStrengthSim / 2) <= humanStrengthMustBeThisLowToBeAttackable)
            {
                if (Game.Instance.GameSettings.EnableAdvancedLogging)
                {
                    tempLogging_ThreatFleetBuffer.Add("Accepting significant-but-not-excessive human-strength planet ");
                }
                temp_ThreatFleetAcceptedTargets.Add(planet);
                // If several accepted planets have a home command station, the last one visited
                // wins.
                if (planet.OrbitalCommandStation != null && planet.OrbitalCommandStation.UnitData.Immutable.Type == ForegroundObjectType.OrbitalCommandStationHome)
                {
                    homePlanetWithHumanCommandStationAndNoOtherThreats = planet;
                }
                if (planet.PlanetNumber == CurrentTargetPlanetID)
                {
                    planetToKeepTargetingIfPossible = planet;
                }
                
            }
            else if (Game.Instance.GameSettings.EnableAdvancedLogging)
            {
                tempLogging_ThreatFleetBuffer.Add("Rejecting excessive human-strength planet ");
                
            }
            if (Game.Instance.GameSettings.EnableAdvancedLogging)
            {
                tempLogging_ThreatFleetBuffer.Add(planet.Name).Add(", math breakdown:" + Environment.NewLine + "\t" + "planet.HumanMilitaryStrengthSim:").Add(planet.LastHumanMilitaryStrengthSim.ReadableString).Add(Environment.NewLine).Add("\t" + "humanStrengthMustBeThisHighToCountAsBlockingPlanet:").Add(humanStrengthMustBeThisHighToCountAsBlockingPlanet.ReadableString).Add(Environment.NewLine).Add("\t" + "( ( planet.AttackingShipsStrengthSim + planet.ThreatShipsStrengthSim ) / 2 ):").Add((((planet.AttackingShipsStrengthSim + planet.LastThreatShipsStrengthSim)) / 2).ReadableString).Add(Environment.NewLine).Add("\t" + "humanStrengthMustBeThisLowToBeAttackable:").Add(humanStrengthMustBeThisLowToBeAttackable.ReadableString).Add(Environment.NewLine);
            }  
            
        }


        //now perform the final targeting decision
        if(homePlanetThatNeedsEmergencyHelp == null && homePlanetWithHumanCommandStationAndNoOtherThreats != null)
        {
            homePlanetThatNeedsEmergencyHelp = homePlanetWithHumanCommandStationAndNoOtherThreats;
            if (Game.Instance.GameSettings.EnableAdvancedLogging)
            {
                tempLogging_ThreatFleetBuffer.Add("Priority override: targeting accessible human homeworld ").Add(homePlanetThatNeedsEmergencyHelp.Name).Add(Environment.NewLine);
            }
        } 
        else if(homePlanetThatNeedsEmergencyHelp == null && planetToKeepTargetingIfPossible != null)
        {
            homePlanetThatNeedsEmergencyHelp = planetToKeepTargetingIfPossible;
            if (Game.Instance.GameSettings.EnableAdvancedLogging)
            {
                tempLogging_ThreatFleetBuffer.Add("Current target planet is in accessible target list, so continuing to target ").Add(homePlanetThatNeedsEmergencyHelp.Name).Add(Environment.NewLine);
            }
        }
        else if (homePlanetThatNeedsEmergencyHelp == null && temp_ThreatFleetAcceptedTargets.Count > 0)
        {
            // Next(0, Count) returns an index from 0 to Count - 1, so every accepted planet can be
            // picked.
            homePlanetThatNeedsEmergencyHelp = temp_ThreatFleetAcceptedTargets[Game.Instance.GameRandomSim.Next(0, temp_ThreatFleetAcceptedTargets.Count)];
            if (Game.Instance.GameSettings.EnableAdvancedLogging)
            {
                tempLogging_ThreatFleetBuffer.Add("Selecting random accessible target ").Add(homePlanetThatNeedsEmergencyHelp.Name).Add(Environment.NewLine);
            }
        }

        //cleanup
        temp_ThreatFleetTempPotentialTargets.Clear();
        temp_ThreatFleetAcceptedTargets.Clear();
        // Nothing qualified, so a planet is requested three hops from human homeworlds, passing
        // the current target ID and the log buffer; a negative result means no planet was found.
        if (homePlanetThatNeedsEmergencyHelp == null)
        {
            //if we couldn't find anything, default to looking for AI planets 3 hops from the human homeworld.  We could change this to hop from anywhere in the game in the future
            var fallbackTargetPlanetID = EventAttackLogic.Instance.GetNumberOfRandomPlanetPreferringAIPlanetXHopsFromHumanHomeworlds(3, Game.Instance.GameRandomSim, false, false, this.CurrentTargetPlanetID, false, true, true, tempLogging_ThreatFleetBuffer);
            if(fallbackTargetPlanetID >= 0)
            {
                homePlanetThatNeedsEmergencyHelp = Game.Instance.planets[fallbackTargetPlanetID];
                if (Game.Instance.GameSettings.EnableAdvancedLogging)
                {
                    tempLogging_ThreatFleetBuffer.Add("No accessible eligible targets, so rallying in AI space on planet ").Add(homePlanetThatNeedsEmergencyHelp.Name).Add(Environment.NewLine);
                }
            }
            else if (Game.Instance.GameSettings.EnableAdvancedLogging)
            {
                tempLogging_ThreatFleetBuffer.Add("No accessible eligible targets, and no AI planet to rally on.  What did you DO?!").Add(Environment.NewLine);
                //in theory you'd want to just keep it on the existing target or something, but.  HOPEFULLY we just won't hit this.  it'd take having a bonkers galaxy to have no AI planets three spaces away from a human HW
            }
        }
        #endregion

        #region finding speed
        // Three outcomes: no target clears all three fields to -1. A new target stamps the game
        // second, uses the slowest speed anywhere and resets every unit's orders. The same target
        // keeps its stamp and uses the slowest off-target speed.
        var newPlanetID = (homePlanetThatNeedsEmergencyHelp == null ? -1 : homePlanetThatNeedsEmergencyHelp.PlanetNumber);
        if (newPlanetID == -1)
        {
            this.CurrentTargetPlanetID = -1;
            this.GameSecondCurrentTargetPlanetIDWasSet = -1;
            this.CurrentThreatFleetSpeedLimit = -1;
        }
        else if (newPlanetID != CurrentTargetPlanetID)
        {
            this.CurrentTargetPlanetID = newPlanetID;
            this.GameSecondCurrentTargetPlanetIDWasSet = Game.Instance.GameSecond;
            this.CurrentThreatFleetSpeedLimit = lowestSpeedAnywhere;
            //reset all units with wormholes or wait commands, so they can plot a new path if desired
            for (int i = 0; i < temp_ThreatFleetUnits.Count; i++)
            {
                ForegroundObject fgObj = temp_ThreatFleetUnits[i];
                // Now runs with the new target ID in place, unlike the call made during the unit
                // scan.
                CheckForClearingWormholeAndWaitCommands(fgObj);
            }
        }
        else
        {
            this.CurrentThreatFleetSpeedLimit = lowestSpeedOffTarget;
        }
        #endregion
        if (Game.Instance.GameSettings.EnableAdvancedLogging)
        {
            // Appends this pass's collected log text, prefixed with the game time, to the
            // threat-fleet log file.
            Configuration.WriteToInfoFile("LogicLog_AIMechanic_ThreatFleet.txt", "Doing Threat Fleet Logic regular check; Game Time: " +
                                                                 Configuration.ToTimespanString(Game.Instance.GameSecond) + Environment.NewLine +
                                                                 tempLogging_ThreatFleetBuffer.ToString());
        }
    }

    /// <summary>
    /// Looks for a Wormhole command with a target planet anywhere in the unit's queue and returns
    /// unchanged if there is none. Otherwise it clears waiting and the focal point unless the first
    /// command is a wormhole to the current target. On a planet, it clears all commands when the
    /// unit is off target without a wormhole to it, or on target with a wormhole as its first
    /// command.
    /// </summary>
    private void CheckForClearingWormholeAndWaitCommands(ForegroundObject fgObj)
    {
        var debugThisObj = AILoop.Debug_LogAILogicConcerningUnitID == fgObj.FGObjectNumber;

        var isWormholing = false;
        var isWormholingFirst = false;
        var wormholeTarget = -1;
        if (fgObj.CurrentCommands != null)
        {
            for (int c = 0; c < fgObj.CurrentCommands.Count; c++)
            {
                UnitCommand Command = fgObj.CurrentCommands[c];//getting the uintint,not the persistent one, so no need to use persists flag
                if (Command.Type != UnitCommandType.Wormhole)
                {
                    continue;
                }
                if (Command.TargetPlanet == null)
                {
                    continue;
                }
                isWormholing = true;
                // When the queue holds several wormhole commands, the last one sets
                // wormholeTarget, while isWormholingFirst only reflects index 0.
                wormholeTarget = Command.TargetPlanet.PlanetNumber;
                //is the wormhole command THE CURRENT IMMEDIATE COMMAND?  if so we're actually wormholing
                if (c == 0)
                {
                    isWormholingFirst = true;
                }
            }
        }
        //If we are in a wormhole anywhere in our command queue, we don't need to redirect, provided our target is not null and our current location is on their.
        if (!isWormholing)
        {
            return;
        }
        // Counts as true only when a wormhole target exists and equals the current threat target
        // ID.
        var wormholedToMostRecentThreatTarget = wormholeTarget != -1 && wormholeTarget == this.CurrentTargetPlanetID;
        if (!isWormholingFirst || !wormholedToMostRecentThreatTarget)
        {
            if (fgObj.IsWaitingAtFocalPoint || fgObj.FocalPoint != ZenmevelPoint.ZeroZeroInstance)
            {
                //clear the focal point if you are waiting for some reason
                fgObj.IsWaitingAtFocalPoint = false;
                fgObj.FocalPoint = ZenmevelPoint.ZeroZeroInstance;
                // Flags the unit for an AI refresh so it picks new orders after its focal point is
                // dropped.
                fgObj.IsAIRefreshNeededNonSim = true;
            }
        }
        if (fgObj.CurrentPlanet != null)
        {
            
            bool needsCommandClear = false;
            if(fgObj.CurrentPlanet.PlanetNumber != CurrentTargetPlanetID && !wormholedToMostRecentThreatTarget)
            {
                //if we are not there already and the wormhole isn't on the new planet
                //then we need to cancel all commands.  it's the best we can do.
                if (debugThisObj)
                {
                    Game.Instance.debugBuffer_LogAILogicConcerningUnitID.Add("***ThreatFleetLogic.CheckForClearingWormholeAndWaitCommands() calling ClearCommands on FGObjectNumber because not on target planet and does not have wormhole path to target planet.").Add(fgObj.FGObjectNumber).Add(Environment.NewLine);
                }
                needsCommandClear = true;
            }
            else if(fgObj.CurrentPlanet.PlanetNumber == CurrentTargetPlanetID && isWormholingFirst)
            {
                if (debugThisObj)
                {
                    Game.Instance.debugBuffer_LogAILogicConcerningUnitID.Add("***ThreatFleetLogic.CheckForClearingWormholeAndWaitCommands() calling ClearCommands on FGObjectNumber because on target planet and has wormhole path to somewhere else.").Add(fgObj.FGObjectNumber).Add(Environment.NewLine);
                }
                needsCommandClear = true;
            }
            if (needsCommandClear)
            {
                //this unit needs a new destination
                fgObj.ClearCommands(true, false, false, true);
                fgObj.IsDestinationSetByPlayer = false;
            }
        }
        //done!
    }

    /// <summary>
    /// Adds nothing, so AlertList is left unchanged.
    /// </summary>
    public void CheckForAlertsToAdd(List<IncomingWaveInfo> AlertList)
    {
    }

    /// <summary>
    /// Turns a free unit into a threat-fleet unit, so the next per-second pass counts it and sends
    /// it to the shared target. Units that coordinate with others, are coordinated by others or are
    /// in a galaxy-wide chase are left alone.
    /// </summary>
    public void EnlistUnit(ForegroundObject Unit)
    {
        //we don't enlist ships that are busy doing other things
        if (Unit.CoordinatingShip != null)
        {
            return;
        }
        if (Unit.CoordinatedShips != null && Unit.CoordinatedShips.Count > 0)
        {
            return;
        }
        if (Unit.TargetOfGalaxyWideChase != null)
        {
            return;
        }
        // A unit with no current planet skips this check and is enlisted at once.
        if (Unit.CurrentPlanet != null)
        {
            //don't enlist until it's on a planet that can be reached from an AI homeworld
            if (!PlanetIDsThatCanBeReachedFromAnAIHW.Contains(Unit.CurrentPlanet.PlanetNumber))
            {
                // The unit is refused while on a planet the last walk did not reach. Its
                // BeenFreeThreatSinceGameSecond is restamped to now, and the list stays empty
                // until a full pass or a load fills it.
                Unit.BeenFreeThreatSinceGameSecond = Game.Instance.GameSecond;
                return;
            }
        }

        // Clears existing orders, waiting and the focal point before switching behaviour, so the
        // unit starts with no leftover path.
        Unit.ClearCommands(true, false, false, true);
        Unit.IsDestinationSetByPlayer = false;
        Unit.IsWaitingAtFocalPoint = false;
        Unit.FocalPoint = ZenmevelPoint.ZeroZeroInstance;
        Unit.IsAIRefreshNeededNonSim = true;
        Unit.AIBehaviorType = AIBehaviorType.ThreatFleet;
    }
}
