/*
 * Runs a human-friendly minor faction of roaming enclaves through one shared instance that holds
 * its target planet, rules of engagement, relations value and last measured fleet strength. The
 * per-second entry point reselects the target every nineteenth game second: it defends the most
 * threatened human homeworld, keeps a still-worthwhile current target, picks a nearby eligible
 * planet from a spreading search, or falls back to a rally chokepoint. It then finds a hiding
 * point among clustered allied force fields on that target. Per-ship calls either park each
 * enclave at that point or plot a cheapest wormhole route to the target. Static scratch lists are
 * reused across calls, and the state round-trips through a versioned comma-separated string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

/// <summary>
/// Holds one set of faction state; the private constructor leaves the static Instance as the only
/// object, and the squadron check below reads its state through Instance rather than this.
/// </summary>
public class MinorFactionLogic_RoamingEnclaves {
  private MinorFactionLogic_RoamingEnclaves() { }

  public static MinorFactionLogic_RoamingEnclaves Instance = new MinorFactionLogic_RoamingEnclaves();

  /// <summary>
  /// Scratch lists are static and reused between calls so no new lists are allocated each time;
  /// every method that fills one clears it before use, and most clear it again afterwards.
  /// </summary>
  private static readonly List<ForegroundObject> temp_Units = new List<ForegroundObject>();
  private static readonly List<Planet> temp_PotentialTargets = new List<Planet>();
  private static readonly List<Planet> temp_AcceptedTargets = new List<Planet>();
  private static readonly List<Planet> temp_Path = new List<Planet>();
  private static readonly List<Planet> temp_HumanHomeworlds = new List<Planet>();
  /// <summary>
  /// The point enclaves gather at on the target planet; ZeroZeroInstance means no point is known.
  /// It is recomputed every second while a target exists and reset whenever the target changes.
  /// </summary>
  private ZenmevelPoint temp_BestPlaceToHideOnTargetPlanet = ZenmevelPoint.ZeroZeroInstance;
  /// <summary>
  /// Collects log text during one pass, which is written to the info file only when advanced
  /// logging is on; both the per-second logic and the death handler clear it before they start.
  /// </summary>
  private readonly ZenmevelCharacterBuffer loggingBuffer = new ZenmevelCharacterBuffer();

  /// <summary>
  /// Restores every field to the same defaults as its initializer and empties all static scratch
  /// collections, including the path and chokepoint scratch declared further down.
  /// </summary>
  public void PerformClearEntireGameLogic() {
    this.CurrentTargetPlanetID = -1;
    this.CurrentTargetPlanetIsOnlyARallyPoint = false;
    this.RelationsBetweenFriendlyEnclavesAndHumans = 0;
    this.LastTotalFleetStrength = Mat.Zero;
    this.LastFriendlyEnclaveCount = 0;
    this.AllowedToDefendHomeworld = true;
    this.AllowedToDefendOtherPlanets = true;
    this.AllowedToAssistAttacks = false;
    this.AllowedToAttackIndependently = false;
    temp_Units.Clear();
    temp_PotentialTargets.Clear();
    temp_AcceptedTargets.Clear();
    temp_Path.Clear();
    temp_HumanHomeworlds.Clear();
    temp_BestPlaceToHideOnTargetPlanet = ZenmevelPoint.ZeroZeroInstance;
    loggingBuffer.Clear();
    temp_GetIDOfFarthestOutHumanChokepointPlanet_HumanHomeworlds.Clear();
    temp_GetIDOfFarthestOutHumanChokepointPlanet_AIPlanets.Clear();
    temp_GetIDOfFarthestOutHumanChokepointPlanet_HumanPlanets.Clear();
    temp_GetIDOfFarthestOutHumanChokepointPlanet_PlanetsToCheck.Clear();
    temp_FillPlanetListWithCheapestPath_OpenSet.Clear();
    temp_FillPlanetListWithCheapestPath_ClosedSet.Clear();
    temp_FillPlanetListWithCheapestPath_CameFromMap.Clear();
  }
  
  /// <summary>
  /// Written as the first field of the saved string; ReadStateFromString compares against it to
  /// decide which later fields are present.
  /// </summary>
  private const int CurrentSerializationVersion = 5;
  public int CurrentTargetPlanetID = -1;
  public bool CurrentTargetPlanetIsOnlyARallyPoint = false;
  public int RelationsBetweenFriendlyEnclavesAndHumans = 0;
  private FInt LastTotalFleetStrength = Mat.Zero;
  public int LastFriendlyEnclaveCount = 0;
  public bool AllowedToDefendHomeworld = true;
  public bool AllowedToDefendOtherPlanets = true;
  public bool AllowedToAssistAttacks = false;
  public bool AllowedToAttackIndependently = false;
  /// <summary>
  /// Writes the version, then target id, rally flag, relations, raw fleet strength, the four
  /// engagement flags and the enclave count, separated by commas. The reader consumes fields in
  /// exactly this order, so any new field must go at the end under a higher version.
  /// </summary>
  public void SerializeStateToStringBuilder(StringBuilder Builder) {
    Builder.Append(MinorFactionLogic_RoamingEnclaves.CurrentSerializationVersion);
    Builder.Append(',').Append(this.CurrentTargetPlanetID);
    Builder.Append(',').Append(Configuration.WriteBool(this.CurrentTargetPlanetIsOnlyARallyPoint));
    Builder.Append(',').Append(this.RelationsBetweenFriendlyEnclavesAndHumans);
    Builder.Append(',').Append(this.LastTotalFleetStrength.RawValue);
    Builder.Append(',').Append(Configuration.WriteBool(this.AllowedToDefendHomeworld));
    Builder.Append(',').Append(Configuration.WriteBool(this.AllowedToDefendOtherPlanets));
    Builder.Append(',').Append(Configuration.WriteBool(this.AllowedToAssistAttacks));
    Builder.Append(',').Append(Configuration.WriteBool(this.AllowedToAttackIndependently));
    Builder.Append(',').Append(this.LastFriendlyEnclaveCount);
  }
  /// <summary>
  /// Reads fields in writer order, advancing idx only over fields that exist in the ingested
  /// version; fields absent from an older string keep whatever value they had before the call.
  /// Example: "2,7,40,99" sets target 7 and relations 40, skips the 99, and leaves the rally flag,
  /// the engagement flags and the enclave count untouched.
  /// </summary>
  public void ReadStateFromString(string SerializedString) {
    string[] pieces = SerializedString.Split(',');
    int ingestedVersion = Convert.ToInt32(pieces[0]);
    int idx = 1;
    this.CurrentTargetPlanetID = Convert.ToInt32(pieces[idx++]);
    // The rally flag slot exists only from version 3 on, so it sits between the target id and
    // relations in newer strings.
    if (ingestedVersion >= 3) {
      this.CurrentTargetPlanetIsOnlyARallyPoint = Configuration.ReadBool( pieces[idx++] );
    }
    this.RelationsBetweenFriendlyEnclavesAndHumans = Convert.ToInt32(pieces[idx++]);
    if (ingestedVersion >= 2) {
      // Versions 2 to 4 have a value in this slot that is stepped over, so the following fields
      // still line up; only version 5 and later restore fleet strength from it.
      if (ingestedVersion < 5) {
        idx++;
      }
      else {
        // The serializer wrote RawValue, so the number is rebuilt here as a raw fixed-point value
        // rather than as a whole number.
        this.LastTotalFleetStrength = FInt.Create(Convert.ToInt64(pieces[idx++]), false);
      }
    }
    if (ingestedVersion >= 3) {
      this.AllowedToDefendHomeworld = Configuration.ReadBool( pieces[idx++] );
      this.AllowedToDefendOtherPlanets = Configuration.ReadBool( pieces[idx++] );
      this.AllowedToAssistAttacks = Configuration.ReadBool( pieces[idx++] );
      this.AllowedToAttackIndependently = Configuration.ReadBool( pieces[idx++] );
    }
    if (ingestedVersion >= 4) {
      this.LastFriendlyEnclaveCount = Convert.ToInt32(pieces[idx++]);
    }
  }

  /// <summary>
  /// Does nothing unless the expansion is enabled and the faction intensity option is above zero.
  /// The target reselection runs only on slow ticks, while the hiding-point search after it runs on
  /// every call.
  /// </summary>
  public void PerformPerGameSecondMainThreadLogic() {
    if ( !Game.Instance.Options.EnabledExpansions[ (int)Expansion.ChildrenOfNeinzul ] )
      return;

    if ( Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.NeinzulRoamingEnclaves] <= 0 )
      return;

    temp_Units.Clear();

    loggingBuffer.Clear();

    // Slow ticks are game seconds 19, 38, 57 and so on; second 0 is excluded even though 0 % 19 is
    // 0.
    bool shouldDoSlowerLogic = Game.Instance.GameSecond > 0 && Game.Instance.GameSecond % 19 == 0;
    if (shouldDoSlowerLogic) {
      Planet targetPlanet = null;
      temp_HumanHomeworlds.Clear();
      Planet homeworld;
      // Among non-obstacle, non-offroad planets with a home orbital command station, picks the one
      // whose AI strength is at least 50 and highest. Ties go to the later planet, because only a
      // strictly stronger earlier pick is kept. Every such homeworld is also collected for later
      // distance ranking, but only when this flag is on.
      if ( this.AllowedToDefendHomeworld ) {
        //this is the "stand up for your bretheren" logic
        for ( int i = 0; i < Game.Instance.planets.Count; i++ ) {
          homeworld = Game.Instance.planets[i];
          if ( homeworld.IsObstacle || homeworld.IsOffroad )
            continue;

          if ( homeworld.OrbitalCommandStation == null || homeworld.OrbitalCommandStation.UnitData.Immutable.Type != ForegroundObjectType.OrbitalCommandStationHome )
            continue;

          temp_HumanHomeworlds.Add( homeworld );

          if ( homeworld.LastAIMilitaryStrengthSim < FInt.FromParts( 50, 0 ) )
            continue; //not a real problem

          if ( targetPlanet != null && targetPlanet.LastAIMilitaryStrengthSim > homeworld.LastAIMilitaryStrengthSim )
            continue;

          targetPlanet = homeworld;
        }
        if ( targetPlanet != null ) {
          if ( Game.Instance.GameSettings.EnableAdvancedLogging )
            loggingBuffer.Add( "Doing emergency defensive deployment to home planet " ).Add( targetPlanet.Name ).Add( Environment.NewLine );
        }
      }

      //calculate human strength in each planet, and the strength of the friendly enclave fleet
      FInt nonTargetPlanetExistingFriendlyEnclaveStrength = Mat.Zero;
      FInt targetPlanetExistingFriendlyEnclaveStrength = Mat.Zero;
      FInt aiStrengthMustBeThisHighToCountAsBlockingPlanet = Mat.Zero;
      FInt aiStrengthMustBeThisLowToBeAttackable = Mat.Zero;
      // Takes the plain average of the Strength of these four unit types; it values each ship an
      // enclave's factory points could already have built.
      FInt averageBuiltShipStrength = DatabaseContent.UnitTypes[786].Strength + DatabaseContent.UnitTypes[787].Strength + DatabaseContent.UnitTypes[789].Strength + DatabaseContent.UnitTypes[788].Strength;
      averageBuiltShipStrength /= 4;
      // The enclave count is recounted from scratch on each slow tick, and the saved value
      // reflects the most recent count.
      this.LastFriendlyEnclaveCount = 0;
      {
        FInt tempStrength;
        ForegroundObject ship;
        for ( int p = 0; p < Game.Instance.planets.Count; p++ ) {
          homeworld = Game.Instance.planets[p];
          // WorkingFInt starts at the planet's human strength and then gains the strength of
          // friendly-logic ships that are not factory-capable enclaves; the targeting below
          // compares it with AI strength. Obstacle and offroad planets still get the starting
          // value before they are skipped.
          homeworld.WorkingFInt = homeworld.LastHumanMilitaryStrengthSim;
          if ( homeworld.IsOffroad || homeworld.IsObstacle )
            continue;

          for ( int u = 0; u < homeworld.FgPlayerUnits.Count; u++ ) {
            ship = homeworld.FgPlayerUnits[u];
            if ( !ship.UnitData.Immutable.IsControlledByHumanFriendlyRoamingEnclaveLogic )
              continue;

            temp_Units.Add( ship );
            tempStrength = ship.GetCurrentStrength(false);
            if ( ship.UnitData.Immutable.Type == ForegroundObjectType.NeinzulRoamingEnclaveHumanAlly )
              this.LastFriendlyEnclaveCount++;
            // A factory-capable enclave adds its own strength plus whole built ships, using
            // integer division. Example: 2500 build points at 1000 per ship gives 2 ships, adding
            // twice the average. This strength goes to the fleet totals, split by whether the
            // enclave is on the current target, and not to the planet's WorkingFInt.
            if ( ship.UnitData.Immutable.Type == ForegroundObjectType.NeinzulRoamingEnclaveHumanAlly && ship.UnitData.AbstractedAutoFactoryBuildPointsPerShip > 0 ) {
              //include the factory-build-ready ships of the given class, if that class has that available.
              int approxNumberOfShipsBuilt = ship.InternalBuildPoints / ship.UnitData.AbstractedAutoFactoryBuildPointsPerShip;
              tempStrength += approxNumberOfShipsBuilt * averageBuiltShipStrength;
              if ( homeworld.PlanetNumber == this.CurrentTargetPlanetID )
                targetPlanetExistingFriendlyEnclaveStrength += tempStrength;
              else
                nonTargetPlanetExistingFriendlyEnclaveStrength += tempStrength;
            }
            else {
              //keep track of how strong the defenders are, in the main battery fleet AI
              homeworld.WorkingFInt += tempStrength;
            }
            // Each ship's commands are checked against the target as it stood before this tick's
            // reselection; the list of ships gathered here is checked again below if the target
            // changes.
            this.CheckForClearingWormholeAndWaitCommands( ship );
          }
        }
      }
      // Fleet strength counts only factory-capable enclaves, and it is saved so the path cost
      // below can scale by it between slow ticks.
      this.LastTotalFleetStrength = targetPlanetExistingFriendlyEnclaveStrength + nonTargetPlanetExistingFriendlyEnclaveStrength;

      // Both thresholds derive from fleet strength. Example: a fleet of 800 makes planets with AI
      // strength of 100 or more count as blocking and puts the attack limit at 800. With no
      // factory-capable enclaves both are zero and the target search below is skipped.
      aiStrengthMustBeThisHighToCountAsBlockingPlanet = LastTotalFleetStrength / 8;
      aiStrengthMustBeThisLowToBeAttackable = LastTotalFleetStrength;

      if ( Game.Instance.GameSettings.EnableAdvancedLogging ) {
        loggingBuffer.Add("Fleet power check:").Add(Environment.NewLine);
        loggingBuffer.Add("totalExistingFleetStrengthNotOnTarget:").Add(nonTargetPlanetExistingFriendlyEnclaveStrength.ReadableString).Add(Environment.NewLine);
        loggingBuffer.Add("totalExistingFleetStrengthOnTarget:").Add(targetPlanetExistingFriendlyEnclaveStrength.ReadableString).Add(Environment.NewLine);
        loggingBuffer.Add("aiStrengthMustBeThisHighToCountAsBlockingPlanet:").Add(aiStrengthMustBeThisHighToCountAsBlockingPlanet.ReadableString).Add(Environment.NewLine);
        loggingBuffer.Add("aiStrengthMustBeThisLowToBeAttackable:").Add(aiStrengthMustBeThisLowToBeAttackable.ReadableString).Add(Environment.NewLine);
      }

      //calculate our targeting
      if ( targetPlanet == null ) {
        //check if there's still something interesting there
        if ( this.CurrentTargetPlanetID != -1 ) {
          Planet old = Game.Instance.planets[ this.CurrentTargetPlanetID ];
          if ( old != null && GetIsPlanetEligibleTargetUnderCurrentRulesOfEngagement( old ) && old.LastAIMilitaryStrengthForPurposesOfHumanFriendlyMinorFactionSim > aiStrengthMustBeThisHighToCountAsBlockingPlanet >> 1 ) {
            if ( old.WorkingFInt > old.LastAIMilitaryStrengthForPurposesOfHumanFriendlyMinorFactionSim ) {
              if ( Game.Instance.GameSettings.EnableAdvancedLogging ) loggingBuffer.Add( "Keeping current target planet (" ).Add( old.Name ).Add( ") because allied strength on that planet already exceeds enemy strength there, but human strength has not dropped below 1/2 the bottom threshold.  Math breakdown:" ).Add( Environment.NewLine )
                       .Add( "\t" ).Add( "planet.AIMilitaryStrengthForPurposesOfHumanFriendlyMinorFactionSim:" ).Add( old.LastAIMilitaryStrengthForPurposesOfHumanFriendlyMinorFactionSim.ReadableString ).Add( Environment.NewLine )
                       .Add( "\t" ).Add( "aiStrengthMustBeThisHighToCountAsBlockingPlanet/2:" ).Add( (aiStrengthMustBeThisHighToCountAsBlockingPlanet/2).ReadableString ).Add( Environment.NewLine );
              targetPlanet = old;
            }
            else if ( nonTargetPlanetExistingFriendlyEnclaveStrength + old.WorkingFInt > old.LastAIMilitaryStrengthForPurposesOfHumanFriendlyMinorFactionSim ) {
              if ( Game.Instance.GameSettings.EnableAdvancedLogging ) loggingBuffer.Add( "Keeping current target planet (" ).Add( old.Name ).Add( ") because allied strength plus still-enroute fleet strength exceeds enemy strength there but enemy strength has not dropped below 1/2 the bottom threshold, math breakdown:" ).Add( Environment.NewLine )
                       .Add( "\t" ).Add( "planet.AIMilitaryStrengthForPurposesOfHumanFriendlyMinorFactionSim:" ).Add( old.LastAIMilitaryStrengthForPurposesOfHumanFriendlyMinorFactionSim.ReadableString ).Add( Environment.NewLine )
                       .Add( "\t" ).Add( "aiStrengthMustBeThisHighToCountAsBlockingPlanet/2:" ).Add( (aiStrengthMustBeThisHighToCountAsBlockingPlanet/2).ReadableString ).Add( Environment.NewLine );
              targetPlanet = old;
            }
          }
        }
        
        // Starts from every homeworld and spreads outward. A planet below the blocking threshold
        // never becomes a target itself (unless it is the current target, at half the threshold or
        // more), but it adds its linked planets to the end of the list. The loop's Count grows as
        // it runs, so the spread continues until it meets planets with enough AI strength.
        if ( targetPlanet == null && aiStrengthMustBeThisLowToBeAttackable > Mat.Zero ) {
          //find all planets that have any amount of ai units
          temp_PotentialTargets.Clear();
          temp_AcceptedTargets.Clear();
          Planet alreadyCommitted = null;
          for ( int i = 0; i < Game.Instance.planets.Count; i++ ) {
            homeworld = Game.Instance.planets[i];
            if ( homeworld.IsOffroad || homeworld.IsObstacle )
              continue;

            if ( homeworld.OrbitalCommandStation == null || homeworld.OrbitalCommandStation.UnitData.Immutable.Type != ForegroundObjectType.OrbitalCommandStationHome )
              continue;

            temp_PotentialTargets.Add( homeworld );
          }

          for ( int id = 0; id < temp_PotentialTargets.Count; id++ ) {
            homeworld = temp_PotentialTargets[ id ];

            if ( homeworld.LastAIMilitaryStrengthForPurposesOfHumanFriendlyMinorFactionSim < aiStrengthMustBeThisHighToCountAsBlockingPlanet ) {
              // This gives the current target some leeway: it stays acceptable down to half the
              // blocking threshold, while other planets need the full threshold. Accepting it here
              // does not set alreadyCommitted, so it can still lose out to a random pick below.
              if ( homeworld.PlanetNumber == this.CurrentTargetPlanetID && homeworld.LastAIMilitaryStrengthForPurposesOfHumanFriendlyMinorFactionSim >= aiStrengthMustBeThisHighToCountAsBlockingPlanet >> 1 ) {
                if ( !GetIsPlanetEligibleTargetUnderCurrentRulesOfEngagement( homeworld ) ) {
                  if ( Game.Instance.GameSettings.EnableAdvancedLogging )
                    loggingBuffer.Add( "Rejecting low-enemy-strength current-target planet " ).Add( homeworld.Name ).Add( " because targeting it is not allowed by current rules of engagement" ).Add( Environment.NewLine );
                }
                else {
                  if ( Game.Instance.GameSettings.EnableAdvancedLogging )
                    loggingBuffer.Add( "Accepting low-enemy-strength planet " ).Add( homeworld.Name ).Add( " because it is the current target and not TOO low, math breakdown:" ).Add( Environment.NewLine )
                             .Add( "\t" ).Add( "planet.AIMilitaryStrengthForPurposesOfHumanFriendlyMinorFactionSim:" ).Add( homeworld.LastAIMilitaryStrengthForPurposesOfHumanFriendlyMinorFactionSim.ReadableString ).Add( Environment.NewLine )
                             .Add( "\t" ).Add( "aiStrengthMustBeThisHighToCountAsBlockingPlanet/2:" ).Add( (aiStrengthMustBeThisHighToCountAsBlockingPlanet/2).ReadableString ).Add( Environment.NewLine );
                  temp_AcceptedTargets.Add( homeworld );
                }
              }
              else {
                // Planets with no AI strength at all are expanded through silently; only those
                // with some strength are logged as too weak.
                if ( homeworld.LastAIMilitaryStrengthForPurposesOfHumanFriendlyMinorFactionSim > Mat.Zero ) {
                  if ( Game.Instance.GameSettings.EnableAdvancedLogging )
                    loggingBuffer.Add( "Rejecting too-low-enemy-strength planet " ).Add( homeworld.Name ).Add( ", math breakdown:" ).Add( Environment.NewLine )
                             .Add( "\t" ).Add( "planet.AIMilitaryStrengthForPurposesOfHumanFriendlyMinorFactionSim:" ).Add( homeworld.LastAIMilitaryStrengthForPurposesOfHumanFriendlyMinorFactionSim.ReadableString ).Add( Environment.NewLine )
                             .Add( "\t" ).Add( "aiStrengthMustBeThisHighToCountAsBlockingPlanet:" ).Add( aiStrengthMustBeThisHighToCountAsBlockingPlanet.ReadableString ).Add( Environment.NewLine );
                }
              }

              //this planet is not going to be counting for any battles, but we DO need to look for other not-quite-as-low-strength planets that are adjacent
              for ( int j = 0; j < homeworld.LinkedPlanets.Count; j++ ) {
                Planet linked = homeworld.LinkedPlanets[j];
                if ( linked.IsObstacle || linked.IsOffroad )
                  continue;

                //only if not already there
                if ( temp_PotentialTargets.Contains( linked ) )
                  continue;

                temp_PotentialTargets.Add( linked );
              }
              continue;
            }
              
              //the below will only run if the "continue" above was not invoked
              {
                // Half the local human and allied strength counts against the AI before comparing
                // with fleet strength. Example: AI 900 and WorkingFInt 400 give 700, which is
                // accepted against a fleet of 800. The accept or reject log line is finished after
                // this branch with the planet name and the numbers.
                if ( homeworld.LastAIMilitaryStrengthForPurposesOfHumanFriendlyMinorFactionSim - (homeworld.WorkingFInt/2) <= aiStrengthMustBeThisLowToBeAttackable ) {
                  if ( !GetIsPlanetEligibleTargetUnderCurrentRulesOfEngagement( homeworld ) ) {
                    if ( Game.Instance.GameSettings.EnableAdvancedLogging )
                      loggingBuffer.Add( "Rejecting significant-but-not-excessive enemy-strength planet " ).Add( homeworld.Name ).Add( " because targeting it is not allowed by current rules of engagement" ).Add( Environment.NewLine );
                  }
                  else {
                    if ( Game.Instance.GameSettings.EnableAdvancedLogging )
                      loggingBuffer.Add( "Accepting significant-but-not-excessive enemy-strength planet " );
                    temp_AcceptedTargets.Add( homeworld );
                    if ( homeworld.PlanetNumber == this.CurrentTargetPlanetID )
                      alreadyCommitted = homeworld;
                  }
                }
                else {
                  if ( Game.Instance.GameSettings.EnableAdvancedLogging )
                    loggingBuffer.Add( "Rejecting excessive enemy-strength planet " );
                }
                if ( Game.Instance.GameSettings.EnableAdvancedLogging )
                  loggingBuffer.Add( homeworld.Name ).Add( ", math breakdown:" ).Add( Environment.NewLine )
                             .Add( "\t" ).Add( "planet.AIMilitaryStrengthForPurposesOfHumanFriendlyMinorFactionSim:" ).Add( homeworld.LastAIMilitaryStrengthForPurposesOfHumanFriendlyMinorFactionSim.ReadableString ).Add( Environment.NewLine )
                             .Add( "\t" ).Add( "aiStrengthMustBeThisHighToCountAsBlockingPlanet:" ).Add( aiStrengthMustBeThisHighToCountAsBlockingPlanet.ReadableString ).Add( Environment.NewLine )
                             .Add( "\t" ).Add( "( planet.HumanMilitaryStrengthSim / 2 ):" ).Add( (homeworld.WorkingFInt/2).ReadableString ).Add( Environment.NewLine )
                             .Add( "\t" ).Add( "aiStrengthMustBeThisLowToBeAttackable:" ).Add( aiStrengthMustBeThisLowToBeAttackable.ReadableString ).Add( Environment.NewLine );
              }
          }

          // Only a current target accepted in the significant-strength branch pins the choice;
          // otherwise a fresh choice is made among all accepted planets.
          if ( alreadyCommitted != null ) {
            //already going after an eligible target, so let's not switch it up
            targetPlanet = alreadyCommitted;
            if ( Game.Instance.GameSettings.EnableAdvancedLogging )
              loggingBuffer.Add( "Current target planet is in accessible target list, so continuing to target " ).Add( targetPlanet.Name ).Add( Environment.NewLine );
          }
          else if ( temp_AcceptedTargets.Count > 0 ) {
            //cross-reference with human homeworlds and count distance
            EventAttackLogic.Instance.SetWorkingDistanceForAllPlanetsFromOriginList( temp_HumanHomeworlds );
            temp_AcceptedTargets.Sort( ( Left, Right ) => { return Left.WorkingInt.CompareTo( Right.WorkingInt ); } );
            int currentTop = temp_AcceptedTargets[ 0 ].WorkingInt;
            int newBottom = currentTop + 1;
            for ( int i = temp_AcceptedTargets.Count - 1; i >= 0; i-- ) {
              if ( i == 0 ) continue;//anything is acceptable for 0
              if ( temp_AcceptedTargets[ i ].WorkingInt > newBottom )
                temp_AcceptedTargets.RemoveAt( i );
            }
            targetPlanet = temp_AcceptedTargets[ Game.Instance.GameRandomSim.Next( 0, temp_AcceptedTargets.Count ) ];
            if ( Game.Instance.GameSettings.EnableAdvancedLogging )
              loggingBuffer.Add( "Selecting random accessible target " ).Add( targetPlanet.Name ).Add( Environment.NewLine );
          }
          temp_PotentialTargets.Clear();
          temp_AcceptedTargets.Clear();
        }
      }

      bool isRallyingOntoASpecificPlanet = false;
      // With no target, falls back to a chokepoint. When defending other planets is not allowed,
      // only homeworlds may serve as the rally planet. The rally flag set below relaxes the
      // squadron launch rule on that planet.
      if ( targetPlanet == null ) {
        //if we have no targets whatsoever, go to rally on a human planet
        int chokepointID = GetIDOfFarthestOutHumanChokepointPlanet( !this.AllowedToDefendOtherPlanets );
        if ( chokepointID >= 0 ) {
          isRallyingOntoASpecificPlanet = true;
          targetPlanet = Game.Instance.planets[chokepointID];
          if ( Game.Instance.GameSettings.EnableAdvancedLogging ) 
            loggingBuffer.Add( "No accessible eligible targets, so rallying on the planet we guess is the main human chokepoint, or on a human homeworld if no solid chokepoint detected: " ).Add( targetPlanet.Name ).Add( Environment.NewLine );
        }
        else if ( Game.Instance.GameSettings.EnableAdvancedLogging )
          loggingBuffer.Add( "No accessible eligible targets, and no human planet to rally on.  What did you DO?!" ).Add( Environment.NewLine );
      }
      CurrentTargetPlanetIsOnlyARallyPoint = isRallyingOntoASpecificPlanet;

      // A new target resets the hiding point and rechecks every ship gathered this tick, so
      // wormhole orders and focal points meant for the old target get cleared. An unchanged target
      // keeps the current hiding point.
      int newTargetPlanet = targetPlanet == null ? -1 : targetPlanet.PlanetNumber;
      if ( newTargetPlanet == -1 ) {
        this.CurrentTargetPlanetID = -1;
        this.temp_BestPlaceToHideOnTargetPlanet = ZenmevelPoint.ZeroZeroInstance;
      }
      else if ( newTargetPlanet != this.CurrentTargetPlanetID ) {
        this.CurrentTargetPlanetID = newTargetPlanet;
        this.temp_BestPlaceToHideOnTargetPlanet = ZenmevelPoint.ZeroZeroInstance;
        ForegroundObject ship;
        for ( int u = 0; u < temp_Units.Count; u++ ) {
          ship = temp_Units[ u ];
          this.CheckForClearingWormholeAndWaitCommands( ship );
        }
      }

      // One log entry is written per slow tick and holds everything the buffer gathered during it.
      if ( Game.Instance.GameSettings.EnableAdvancedLogging ) 
        Configuration.WriteToInfoFile( "LogicLog_MinorFaction_RoamingEnclaves.txt", "Doing Fleet Logic regular check; Game Time: " + Configuration.ToTimespanString( Game.Instance.GameSecond ) + Environment.NewLine + loggingBuffer.ToString() );
      temp_HumanHomeworlds.Clear();
    }

    // Runs every second while a target exists. It takes the team 0 allied force fields with a
    // positive radius and, for each one, counts the others whose center lies within the larger
    // radius of the pair. The field with the most such neighbors becomes the hiding point; on a
    // tie the earlier field wins.
    if ( this.CurrentTargetPlanetID != -1 ) {
      Planet curPlanet = Game.Instance.planets[this.CurrentTargetPlanetID];
      if ( curPlanet != null ) {
        PlanetUnitRollup homeTeam = curPlanet.TeamUnits[0];
        ForegroundObject force;
        ForegroundObject force2;
        int numAffected;

        int bestAffectedSeen = 0;
        ZenmevelPoint storedCenter = ZenmevelPoint.ZeroZeroInstance;
        for ( int i = 0; i < homeTeam.AlliedForceFields.Count; i++ ) {
          force = homeTeam.AlliedForceFields[i];
          if ( force.WorkingToBeSkipped )
            continue;

          if ( force.CurrentForceFieldRadius <= 0 )
            continue;

          numAffected = 1;
          for ( int j = 0; j < homeTeam.AlliedForceFields.Count; j++ ) {
            if ( i == j ) continue;
            force2 = homeTeam.AlliedForceFields[j];
            if ( force2.CurrentForceFieldRadius <= 0 )
              continue;

            if ( Mat.VeryBasicWrongRange( force.LocationCenter, force2.LocationCenter ) > Math.Max( force.CurrentForceFieldRadius, force2.CurrentForceFieldRadius ) )
              continue;

            // Counted neighbors are flagged so they are not tried as cluster centers themselves
            // later in this pass; fields flagged earlier are still counted as neighbors.
            force2.WorkingToBeSkipped = true;
            numAffected++;
            // Leaves the inner scan once the fields left after j are fewer than the best count so
            // far minus the current count.
            if ( homeTeam.AlliedForceFields.Count-j < bestAffectedSeen - numAffected )
              break;
          }

          if ( numAffected > bestAffectedSeen ) {
            bestAffectedSeen = numAffected;
            storedCenter = force.LocationCenter;
          }
        }

        // If no field qualified, the hiding point stays unset, and ships on the target fall back
        // to the planet's human orbital command station.
        if ( !Mat.IsPointEmpty( storedCenter ) ) {
          this.temp_BestPlaceToHideOnTargetPlanet = storedCenter;
        }
        else {
          this.temp_BestPlaceToHideOnTargetPlanet = ZenmevelPoint.ZeroZeroInstance;
        }
      }
    }

    temp_Units.Clear();
    loggingBuffer.Clear();
  }//PerformPerGameSecondMainThreadLogic

  /// <summary>
  /// Rejects homeworlds when defending them is off, and non-AI stations that are not homeworlds
  /// when defending other planets is off. Unless independent attacks are on, a planet without
  /// assist rights needs a non-AI station, and with assist rights human strength must be at least
  /// half the AI strength. Example: AI 600 needs human strength of 300 or more.
  /// </summary>
  private bool GetIsPlanetEligibleTargetUnderCurrentRulesOfEngagement( Planet Planet ) {
    if ( !this.AllowedToDefendHomeworld && Planet.OrbitalCommandStation != null && Planet.OrbitalCommandStation.UnitData.Immutable.Type == ForegroundObjectType.OrbitalCommandStationHome )
      return false;
    if ( !this.AllowedToDefendOtherPlanets && Planet.OrbitalCommandStation != null && Planet.OrbitalCommandStation.UnitData.Player.Type != PlayerType.AI && Planet.OrbitalCommandStation.UnitData.Immutable.Type != ForegroundObjectType.OrbitalCommandStationHome )
      return false;
    
    if ( !this.AllowedToAttackIndependently ) {
      if ( !this.AllowedToAssistAttacks ) {
        if ( Planet.OrbitalCommandStation == null || Planet.OrbitalCommandStation.UnitData.Player.Type == PlayerType.AI )
          return false;
      }
      else if ( Planet.LastHumanMilitaryStrengthSim < Planet.LastAIMilitaryStrengthForPurposesOfHumanFriendlyMinorFactionSim >> 1 )
        return false;
    }

    return true;
  }

  private static readonly List<Planet> temp_GetIDOfFarthestOutHumanChokepointPlanet_HumanHomeworlds = new List<Planet>();
  private static readonly List<Planet> temp_GetIDOfFarthestOutHumanChokepointPlanet_AIPlanets = new List<Planet>();
  private static readonly List<Planet> temp_GetIDOfFarthestOutHumanChokepointPlanet_HumanPlanets = new List<Planet>();
  private static readonly List<Planet> temp_GetIDOfFarthestOutHumanChokepointPlanet_PlanetsToCheck = new List<Planet>();
  /// <summary>
  /// Returns the planet number of the farthest human planet (by distance from the homeworlds) that
  /// walls the other homeworlds off from every AI planet, or -1. The result is -1 if there is no
  /// non-AI homeworld or no AI-owned station. If no candidate passes, the first homeworld found is
  /// returned. Only planets with an orbital command station are considered as human or AI planets.
  /// </summary>
  public static int GetIDOfFarthestOutHumanChokepointPlanet( bool OnlyAllowHomeworlds ) {
    int result = -1;
    temp_GetIDOfFarthestOutHumanChokepointPlanet_HumanHomeworlds.Clear();
    temp_GetIDOfFarthestOutHumanChokepointPlanet_AIPlanets.Clear();
    temp_GetIDOfFarthestOutHumanChokepointPlanet_HumanPlanets.Clear();
    temp_GetIDOfFarthestOutHumanChokepointPlanet_PlanetsToCheck.Clear();
    {
      Planet planet;
      for ( int i = 0; i < Game.Instance.planets.Count; i++ ) {
        planet = Game.Instance.planets[ i ];
        if ( planet.IsObstacle || planet.IsOffroad )
          continue;

        if ( planet.OrbitalCommandStation == null )
          continue;

        if ( planet.OrbitalCommandStation.UnitData.Player.Type == PlayerType.AI ) {
          temp_GetIDOfFarthestOutHumanChokepointPlanet_AIPlanets.Add( planet );
        } else {
          if ( planet.OrbitalCommandStation.UnitData.Immutable.Type == ForegroundObjectType.OrbitalCommandStationHome )
            temp_GetIDOfFarthestOutHumanChokepointPlanet_HumanHomeworlds.Add( planet );
          temp_GetIDOfFarthestOutHumanChokepointPlanet_HumanPlanets.Add( planet );
        }
      }

      if ( temp_GetIDOfFarthestOutHumanChokepointPlanet_HumanHomeworlds.Count > 0 && temp_GetIDOfFarthestOutHumanChokepointPlanet_AIPlanets.Count > 0 ) {

        EventAttackLogic.Instance.SetWorkingDistanceForAllPlanetsFromOriginList( temp_GetIDOfFarthestOutHumanChokepointPlanet_HumanHomeworlds );
        // Sorts by WorkingInt in descending order, so candidates are tried farthest first and the
        // first one that passes wins.
        temp_GetIDOfFarthestOutHumanChokepointPlanet_HumanPlanets.Sort( ( Left, Right ) => { return Right.WorkingInt.CompareTo( Left.WorkingInt ); } );
          {
            Planet p1;
          for ( int i = 0; i < temp_GetIDOfFarthestOutHumanChokepointPlanet_HumanPlanets.Count; i++ ) {
            p1 = temp_GetIDOfFarthestOutHumanChokepointPlanet_HumanPlanets[ i ];
            if ( OnlyAllowHomeworlds && !temp_GetIDOfFarthestOutHumanChokepointPlanet_HumanHomeworlds.Contains( p1 ) ) {
              continue; //skip non-home planets, if set that way
            }
            
            Planet homeworld;
            Planet atRisk;
            Planet linked;
            bool tooPastAReachableEnemy = false;
            // For each other homeworld, floods outward over linked non-offroad planets while
            // treating the candidate as impassable. Reaching any AI planet means the candidate
            // does not shield that homeworld and is rejected. Example: a candidate at distance 4
            // is accepted only if every route from the other homeworlds to AI space passes through
            // it. With a single homeworld nothing is tested, so any allowed candidate passes.
            for ( int j = 0; j < temp_GetIDOfFarthestOutHumanChokepointPlanet_HumanHomeworlds.Count; j++ ) {
              homeworld = temp_GetIDOfFarthestOutHumanChokepointPlanet_HumanHomeworlds[ j ];
              if ( homeworld == p1 ) continue;

              temp_GetIDOfFarthestOutHumanChokepointPlanet_PlanetsToCheck.Clear();
              temp_GetIDOfFarthestOutHumanChokepointPlanet_PlanetsToCheck.Add( homeworld );

              for ( int k = 0; k < temp_GetIDOfFarthestOutHumanChokepointPlanet_PlanetsToCheck.Count; k++ ) {
                atRisk = temp_GetIDOfFarthestOutHumanChokepointPlanet_PlanetsToCheck[ k ];
                for ( int l = 0; l < atRisk.LinkedPlanets.Count; l++ ) {
                  linked = atRisk.LinkedPlanets[l];
                  if ( linked.IsOffroad ) continue;

                  // The growing check list doubles as the visited set, so each planet is queued
                  // once per homeworld; obstacle planets are not excluded from this flood.
                  if ( temp_GetIDOfFarthestOutHumanChokepointPlanet_PlanetsToCheck.Contains( linked ) ) continue;

                  if ( linked == p1 ) continue;

                  if ( temp_GetIDOfFarthestOutHumanChokepointPlanet_AIPlanets.Contains( linked ) ) {
                    //oh no, it's basically on the frontlines!
                    tooPastAReachableEnemy = true;
                    break;
                  }

                  temp_GetIDOfFarthestOutHumanChokepointPlanet_PlanetsToCheck.Add( linked );
                }
                if ( tooPastAReachableEnemy ) break;
              }
              temp_GetIDOfFarthestOutHumanChokepointPlanet_PlanetsToCheck.Clear();
              if ( tooPastAReachableEnemy ) break;
            }

            if ( tooPastAReachableEnemy )
              continue; //this is going to have to do.  Just try the next one up.

            result = p1.PlanetNumber;
            break;
          }
        }

        if ( result == -1 ) {
          result = temp_GetIDOfFarthestOutHumanChokepointPlanet_HumanHomeworlds[ 0 ].PlanetNumber;
        }
      }
    }

    temp_GetIDOfFarthestOutHumanChokepointPlanet_HumanHomeworlds.Clear();
    temp_GetIDOfFarthestOutHumanChokepointPlanet_AIPlanets.Clear();
    temp_GetIDOfFarthestOutHumanChokepointPlanet_HumanPlanets.Clear();
    temp_GetIDOfFarthestOutHumanChokepointPlanet_PlanetsToCheck.Clear();

    return result;
  }//GetIDOfFarthestOutHumanChokepointPlanet

  /// <summary>
  /// Records the target planet of the last wormhole command that has one. It also records whether
  /// command 0 is such a wormhole command, regardless of where that command leads. Together these
  /// decide whether the focal point and the queued orders still suit the current target.
  /// </summary>
  private void CheckForClearingWormholeAndWaitCommands( ForegroundObject fgObj ) {
    bool hasCurrentWormholeCommandToCurrentTargetPlanet = false;
    
    int wormholeTargetPlanetNumber = -1;
    if (fgObj.CurrentCommands != null ) {
      UnitCommand com;
      for ( int i = 0; i < fgObj.CurrentCommands.Count; i++ ) {
        com = fgObj.CurrentCommands[ i ];
        if ( com.Type != UnitCommandType.Wormhole )
          continue;
        if ( com.TargetPlanet == null )
          continue;
        wormholeTargetPlanetNumber = com.TargetPlanet.PlanetNumber;
        if ( i == 0 ) {
          hasCurrentWormholeCommandToCurrentTargetPlanet = true;
        }
      }
    }
    bool wormholeTargetPlanetMatchesCurrentTargetPlanet = wormholeTargetPlanetNumber != -1 && (wormholeTargetPlanetNumber == this.CurrentTargetPlanetID);
    
    //be sure to clear set destinations
    //NOTE: Could have same set destination as a waiting at focal point, so have to do the wait check FIRST and always clear it
    if ( !hasCurrentWormholeCommandToCurrentTargetPlanet || !wormholeTargetPlanetMatchesCurrentTargetPlanet ) {
      if ( fgObj.IsWaitingAtFocalPoint || fgObj.FocalPoint != ZenmevelPoint.ZeroZeroInstance ) {
        fgObj.IsWaitingAtFocalPoint = false;
        fgObj.FocalPoint = ZenmevelPoint.ZeroZeroInstance;
        fgObj.IsAIRefreshNeededNonSim = true;
      }
    }

    if ( fgObj.CurrentPlanet != null ) {
      // Because && binds tighter than ||, orders are cleared when the ship is off-target and its
      // last wormhole does not lead to the target, or when it is already on the target yet still
      // leads with a wormhole command.
      if ( fgObj.CurrentPlanet.PlanetNumber != this.CurrentTargetPlanetID && !wormholeTargetPlanetMatchesCurrentTargetPlanet
        || fgObj.CurrentPlanet.PlanetNumber == this.CurrentTargetPlanetID && hasCurrentWormholeCommandToCurrentTargetPlanet ) {
        fgObj.ClearCommands( true, false, false, true );
        fgObj.IsDestinationSetByPlayer = false;
      }
    }
  }

  
  /// <summary>
  /// Adds no alerts, so the list passed in is returned unchanged.
  /// </summary>
  public void CheckForAlertsToAdd( List<IncomingWaveInfo> AlertList ) {
    
  }

  /// <summary>
  /// Only the death of an allied enclave lowers relations, by one point; other unit types leave
  /// them unchanged and write no log.
  /// </summary>
  public void ProcessDeathOfUnitOn( ForegroundObject Unit, Planet Planet ) {
    if ( Planet == null )
      return;

    loggingBuffer.Clear();
    
    int oldRelations = RelationsBetweenFriendlyEnclavesAndHumans;
    if ( Unit.UnitData.Immutable.Type == ForegroundObjectType.NeinzulRoamingEnclaveHumanAlly ) {
      this.AddToRelationsWithHumans( -1 );
      
      if ( Game.Instance.GameSettings.EnableAdvancedLogging )
        loggingBuffer.Add( "Handling death of NeinzulRoamingEnclaveHumanAlly, relations-with-humans from " ).Add( oldRelations ).Add( " => " ).Add( RelationsBetweenFriendlyEnclavesAndHumans ).Add( Environment.NewLine );
    }

    if ( loggingBuffer.GetLength() > 0 && Game.Instance.GameSettings.EnableAdvancedLogging )
      Configuration.WriteToInfoFile( "LogicLog_MinorFaction_RoamingEnclaves.txt", "During on-death logic check, faction intensity set at " + Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.NeinzulRoamingEnclaves] + "; Game Time: " + Configuration.ToTimespanString( Game.Instance.GameSecond ) + Environment.NewLine + loggingBuffer.ToString() );
  }

  /// <summary>
  /// Keeps relations within 0 to 100. Example: 0 plus -1 stays 0, and 100 plus 5 stays 100.
  /// </summary>
  private void AddToRelationsWithHumans( int Amount ) {
    this.RelationsBetweenFriendlyEnclavesAndHumans += Amount;
    if ( this.RelationsBetweenFriendlyEnclavesAndHumans < 0 )
      this.RelationsBetweenFriendlyEnclavesAndHumans = 0;
    if ( this.RelationsBetweenFriendlyEnclavesAndHumans > 100 )
      this.RelationsBetweenFriendlyEnclavesAndHumans = 100;
  }

  /// <summary>
  /// Ships on the target are steered to the hiding point, or to a team 0 orbital command station if
  /// no point is set, with a tolerance of 200 or 6000. Ships elsewhere drop all commands except
  /// wormhole commands, drop their kill target, and get a cheapest route to the target if they have
  /// no wormhole command left.
  /// </summary>
  public void DoPerSecondLogicForFriendlyEnclave( ForegroundObject Ship ) {
    if ( Ship.CurrentPlanet == null )
      return;

    bool atTarget = Ship.CurrentPlanet.PlanetNumber == this.CurrentTargetPlanetID;

    ForegroundObject orbCommand = Ship.CurrentPlanet.OrbitalCommandStation;

    if ( atTarget ) {
      //if you're already where you need to be, don't move out
      bool hasDestination = !Mat.IsPointEmpty( Ship.DestinationPoint );
      int allowedRange = 1000;
      ZenmevelPoint newDestinationPoint = ZenmevelPoint.ZeroZeroInstance;
      if ( !Mat.IsPointEmpty( this.temp_BestPlaceToHideOnTargetPlanet ) ) {
        newDestinationPoint = this.temp_BestPlaceToHideOnTargetPlanet;
        if ( hasDestination ) {
          //Very huge allowance, to deal with relatively spread-out dockable items
          allowedRange = 6000;
        } else if ( Ship.ProtectingForceField != null ) {
          //50% of typical design structure radius, dockables within have lots of field manipulation options due to how forcefields work
          allowedRange = 6000;
        } else {
          //20% of typical design structure radius, standard hideout distance
          allowedRange = 200;
        }
      } else if ( orbCommand != null && orbCommand.GetIsOnPlayersTeam( 0 ) ) {
        //if nothing else, hide on human orbital as a fallback
        newDestinationPoint = orbCommand.LocationCenter;
        allowedRange = 6000;
      }
      if ( !Mat.IsPointEmpty( newDestinationPoint ) ) {
        bool shipAlreadyWithinRange = Mat.VeryBasicWrongRange( Ship.LocationCenter, newDestinationPoint ) <= allowedRange;
        bool destinationPointAlreadyAtProperRange = hasDestination && Mat.VeryBasicWrongRange( Ship.DestinationPoint, newDestinationPoint ) <= allowedRange;
        // A new destination is set when the ship has no kill target and its destination is outside
        // the tolerance, or when it has none and is outside range itself. Example: no destination
        // and no protecting field gives 200, so a ship 350 away moves.
        if ( ( Ship.ObjectToKill == null && hasDestination && !destinationPointAlreadyAtProperRange )
            || ( !hasDestination && !shipAlreadyWithinRange ) ) {
          Ship.ClearCommands(true, false, false, true);

          Ship.SetDestination( newDestinationPoint, false, true );
        }
      }
    } else {
      if ( this.CurrentTargetPlanetID != -1 ) {
        Planet curPlanet = Game.Instance.planets[this.CurrentTargetPlanetID];
        if ( curPlanet != null ) {
          Ship.ClearCommandsExceptType( UnitCommandType.Wormhole );
          if ( Ship.ObjectToKill != null ) {
            Ship.SetObjectToKill( null, false, string.Empty, true ); //clear player set movement lock
          }

          if ( !Ship.GetHasCommandOfType( UnitCommandType.Wormhole ) ) {
            // Costs scale by a tenth of fleet strength, but never below 100. Example: fleet 2000
            // gives 200, so a planet with AI 1000 and human 200 costs 1 + 800/200*5 = 21, or 21000
            // with gravity drills. Planets where humans are stronger floor at 1, and offroad
            // planets cost int.MaxValue >> 1.
            FInt granularityForDelegate = this.LastTotalFleetStrength / 10;
            if ( granularityForDelegate < 100 )
              granularityForDelegate = (FInt)100;
            FillPlanetListWithCheapestPath( temp_Path, Ship.CurrentPlanet, curPlanet, delegate ( Planet Planet ) {
              if ( Planet.IsOffroad )
                return int.MaxValue >> 1;

              //want to avoid planets that have enemy defense values
              FInt added = Mat.One + ((Planet.LastAIMilitaryStrengthForPurposesOfHumanFriendlyMinorFactionSim - Planet.LastHumanMilitaryStrengthSim) / granularityForDelegate * 5);
              if ( Planet.FgGravityDrills.Count > 0 ) {
                //have to not want to bring travellers into risky places
                added *= 1000;
              }

              if ( added < Mat.One )
                added = Mat.One;

              return added.IntValue;
            });

            // The path starts with the ship's current planet, so one wormhole command is queued
            // per planet from the origin to the target, in order.
            if ( temp_Path.Count > 0 ) { //only put in the wormhole orders if there's an actual path
              Ship.ClearCommands( true, false, false, true );
              //now visit each of these, adding as we go
              Planet toAdd;
              for ( int i = 0; i < temp_Path.Count; i++ ) {
                toAdd = temp_Path[ i ];
                UnitCommand command = UnitCommand.Create();
                command.Fill( UnitCommandType.Wormhole, toAdd.PlanetNumber, 0, 0, 0 );
                Ship.AddCommand( command, false, false );
              }
            }
          }
        }
      }
    }
  }//DoPerSecondLogicForFriendlyEnclave

  private static readonly List<Planet> temp_FillPlanetListWithCheapestPath_OpenSet = new List<Planet>();
  private static readonly List<Planet> temp_FillPlanetListWithCheapestPath_ClosedSet = new List<Planet>();
  private static readonly ZenmevelSparseLookup<Planet, Planet> temp_FillPlanetListWithCheapestPath_CameFromMap = ZenmevelSparseLookup<Planet, Planet>.Create();
  /// <summary>
  /// Fills TargetList with the cheapest route from Origin to Destination, both included, using the
  /// valuator as the cost of entering each planet. Each planet's WorkingInt64 holds its running
  /// cost, and the list is left empty for null arguments, the same origin and destination, or an
  /// unreachable destination.
  /// </summary>
  public static void FillPlanetListWithCheapestPath( List<Planet> TargetList, Planet Origin, Planet Destination, PlanetPathPlanetValuator PlanetValuator ) {
    TargetList.Clear();

    if ( Origin == null || Destination == null || PlanetValuator == null || Origin == Destination )
      return;

    //All the collections being used for computation here
    List<Planet> openSet = temp_FillPlanetListWithCheapestPath_OpenSet;
    List<Planet> closedSet = temp_FillPlanetListWithCheapestPath_ClosedSet;
    ZenmevelSparseLookup<Planet, Planet> cameFromMap = temp_FillPlanetListWithCheapestPath_CameFromMap;

    openSet.Clear();
    closedSet.Clear(); //scratch data that we don't want to be making garbage every time
    cameFromMap.Clear();

    Helper_FillPlanetListWithCheapestPath_CheckForAddingToOpenSet( Origin, PlanetValuator, null, openSet, closedSet, cameFromMap );

    while ( openSet.Count > 0 ) {
      //cheapest is now at [ openSet.Count - 1 ]
      openSet.Sort( ( Left, Right ) => { return Right.WorkingInt64.CompareTo( Left.WorkingInt64 ); } );

      Planet curNode = openSet[ openSet.Count - 1 ];
      // Walks predecessor links back from the destination until the origin, whose predecessor is
      // null, inserting at the front so the list reads from origin to destination.
      if ( curNode == Destination ) { //found it
        //reconstruct the path, add it to the target list
        Planet cameFrom = curNode;
        while ( cameFrom != null ) {
          TargetList.Insert( 0, cameFrom );
          cameFrom = cameFromMap.GetItemForKey( cameFrom );
        }

        //but break out first
        break;
      }

      //shift
      openSet.RemoveAt( openSet.Count - 1 );
      closedSet.Add( curNode );

      Planet neighbor;
      long tentative_g_score;
      for ( int i = 0; i < curNode.LinkedPlanets.Count; i++ ) {
        neighbor = curNode.LinkedPlanets[ i ];

        if ( closedSet.Contains( neighbor ) )
          continue;

        tentative_g_score = curNode.WorkingInt64 + PlanetValuator( neighbor );

        // A neighbor is (re)entered only when it is new or the route through curNode is cheaper;
        // the helper recomputes the same cost and replaces its predecessor.
        if ( !openSet.Contains( neighbor ) || tentative_g_score < neighbor.WorkingInt64 ) {
          Helper_FillPlanetListWithCheapestPath_CheckForAddingToOpenSet( neighbor, PlanetValuator, curNode, openSet, closedSet, cameFromMap );
        }
      }
    }

    openSet.Clear();
    closedSet.Clear(); //scratch data that we don't want to be making garbage every time
    cameFromMap.Clear();
  }//FillPlanetListWithCheapestPath

  /// <summary>
  /// Sets the planet's cost to its own value plus its predecessor's running cost (only its own
  /// value for the origin), records the predecessor, and adds it to the open set once; closed
  /// planets are left as they are.
  /// </summary>
  private static void Helper_FillPlanetListWithCheapestPath_CheckForAddingToOpenSet( Planet Planet, PlanetPathPlanetValuator PlanetValuator, Planet CameFrom, List<Planet> OpenSet, List<Planet> ClosedSet, ZenmevelSparseLookup<Planet, Planet> CameFromMap ) {
    if ( ClosedSet.Contains( Planet ) )
      return;

    Planet.WorkingInt64 = PlanetValuator( Planet );
    if ( CameFrom != null ) {
      Planet.WorkingInt64 += CameFrom.WorkingInt64;
    }

    CameFromMap.SetItemForKey( Planet, CameFrom );
    if ( !OpenSet.Contains( Planet ) )
      OpenSet.Add( Planet );
  }

  /// <summary>
  /// A ship at under half health launches wherever it is. Otherwise it launches only on the current
  /// target, except at a rally point where AI strength is at most a quarter of human strength.
  /// Example: human strength 800 suppresses launch while AI strength is 200 or less.
  /// </summary>
  public bool GetShouldEnclaveLaunchSquadrons( ForegroundObject Ship ) {
    if ( Ship.CurrentPlanet == null )
      return false;

    if ( Ship.HealthAfterSniperShots < Ship.UnitData.MaxHealth >> 1 )
      return true;

    if ( Ship.CurrentPlanet.PlanetNumber != MinorFactionLogic_RoamingEnclaves.Instance.CurrentTargetPlanetID )
      return false;

    if ( MinorFactionLogic_RoamingEnclaves.Instance.CurrentTargetPlanetIsOnlyARallyPoint && Ship.CurrentPlanet.LastAIMilitaryStrengthForPurposesOfHumanFriendlyMinorFactionSim <= Ship.CurrentPlanet.LastHumanMilitaryStrengthSim >> 2 )
      return false;

    return true;
  }

  /// <summary>
  /// Compares the fractional cap with the count from the last slow tick, so a cap of 4.5 still
  /// allows a fifth enclave.
  /// </summary>
  public bool GetPopulationCapAllowsMoreFriendlyEnclaves() {
    FInt cap = this.GetFriendlyEnclavePopulationCap();
    return cap > this.LastFriendlyEnclaveCount;
  }

  /// <summary>
  /// Counts non-obstacle, non-offroad planets not on the same team as player 8 and scales the count
  /// by the faction intensity. Example: 12 such planets at intensity 3 give 18. Intensities outside
  /// 1 to 10 leave the count unscaled.
  /// </summary>
  public FInt GetFriendlyEnclavePopulationCap() {
    int nonControlledPlanetsSoFar = 0;
    foreach (Planet planet in Game.Instance.planets)
    {
      if (planet.IsObstacle || planet.IsOffroad)
	    {}
      else if (!Player.AreSameTeam(8, planet.ControllingPlayer))
        ++nonControlledPlanetsSoFar;
    }
    FInt result = (FInt) nonControlledPlanetsSoFar;
    switch ( Game.Instance.Options.AIMinorFactions[ (int)AIMinorFaction.NeinzulRoamingEnclaves ] ) {
      case 1://very low | 50%
        result *= FInt.FromParts( 0, 500 );
        break;
      case 2://low | 100%
        result *= FInt.FromParts( 1, 0 );
        break;
      case 3://below-average | 150%
        result *= FInt.FromParts( 1, 500 );
        break;
      case 4://above-average | 200%
        result *= FInt.FromParts( 2, 0 );
        break;
      case 5://high | 250%
        result *= FInt.FromParts( 2, 500 );
        break;
      case 6://very high | 300%
        result *= FInt.FromParts( 3, 0 );
        break;
      case 7://crazy | 350%
        result *= FInt.FromParts( 3, 500 );
        break;
      case 8://silly | 400%
        result *= FInt.FromParts( 4, 0 );
        break;
      case 9://insane | 450%
        result *= FInt.FromParts( 4, 500 );
        break;
      case 10://whoa | 500%
        result *= FInt.FromParts( 5, 0 );
        break;
    }

    return result;
  }
}
