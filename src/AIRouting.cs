/*
 * Breadth-first routing over the AIPlanet link graph. FindDistancesFromPlanets stamps each
 * planet's WorkingDistanceFromTargetPlanet with its hop count from a set of start planets, or -1
 * where unreached, and can refuse to enter planets held by players 0 to 7. The path builders run
 * it from the destination, then walk downhill from the start. The rest finds the nearest planet
 * holding a unit type, prints paths, queues scrap commands and floods attack difficulty outward.
 * Results live in static buffers and in fields on the planets, so each call overwrites the last.
 */
using System;
using System.Collections.Generic;
using Zenmevel.Universal;

public static class AIRouting
{
  #region Pathfinding where enemy planets can be avoided unless you exhaust all non-enemy routes

  public static bool LOG_ROUTING = false;
  /// <summary>
  /// Scratch copy of the global planet list, so the planet count must stay within its 500 slots.
  /// </summary>
  static readonly AIPlanet[] workingPlanetArray_FindDistancesFromPlanets = new AIPlanet[500];

  public static List<AIPlanet> FindShortestPathBetweenPlanets(AIPlanet StartPlanet, AIPlanet DestPlanet, bool AllowPlayerPlanets)
  {
    return FindShortestPathBetweenPlanets(StartPlanet, DestPlanet, AllowPlayerPlanets, false, false);
  }
  public static List<AIPlanet> FindShortestPathBetweenPlanets( AIPlanet StartPlanet, AIPlanet DestPlanet, bool AllowPlayerPlanets,
                                                               bool IgnoreHostilityOfStartPlanet, bool IgnoreHostilityOfDestPlanet )
  {
    List<AIPlanet> result = new List<AIPlanet>();
    FillListWithShortestPathBetweenPlanets(StartPlanet, DestPlanet, AllowPlayerPlanets, Mat.Zero, IgnoreHostilityOfStartPlanet, IgnoreHostilityOfDestPlanet, result);
    return result;
  }

  public static void FillListWithShortestPathBetweenPlanets(AIPlanet StartPlanet, AIPlanet DestPlanet, bool AllowPlayerPlanets,
                                                            List<AIPlanet> ListToFill)
  {
    FillListWithShortestPathBetweenPlanets(StartPlanet, DestPlanet, AllowPlayerPlanets, Mat.Zero, false, false, ListToFill);
  }

  /// <summary>
  /// Fills ListToFill, after clearing it, with the route from StartPlanet to DestPlanet, leaving
  /// out the start and ending at the destination. On A-B-C-D with D as destination, the distances
  /// are 3, 2, 1, 0, and the walk takes the first linked planet with a smaller distance each time,
  /// giving B, C, D. An empty list means no route; it also results when StartPlanet equals
  /// DestPlanet.
  /// </summary>
  public static List<AIPlanet> FillListWithShortestPathBetweenPlanets(
    AIPlanet StartPlanet, AIPlanet DestPlanet, bool AllowPlayerPlanets, FInt IgnoreHostilityOfPlanetsWithStrengthLessThan,
    bool IgnoreHostilityOfStartPlanet, bool IgnoreHostilityOfDestPlanet, List<AIPlanet> ListToFill )
  {
    ListToFill.Clear();
    if ( StartPlanet.LinkedPlanets.Contains( DestPlanet ) ) //they directly meet
    {
      ListToFill.Add( DestPlanet );
      return ListToFill;
    }

    // The destination is the only start planet, so the dest-hostility flag becomes the start-set
    // exemption, while StartPlanet, if its flag is set, is the single exempt planet.
    FindDistancesFromPlanets(
      AllowPlayerPlanets, IgnoreHostilityOfPlanetsWithStrengthLessThan, IgnoreHostilityOfStartPlanet ? StartPlanet : null, IgnoreHostilityOfDestPlanet,
      DestPlanet );

    AIPlanet atArc = StartPlanet;
    AIPlanet lastAtArc = atArc;
    while ( atArc != DestPlanet )
    {
      for ( int j = 0; j < atArc.LinkedPlanets.Count; j++ )
      {
        AIPlanet newLoc = atArc.LinkedPlanets[j];
        // If the start itself is -1, for example a human-held start that is not exempted, no
        // neighbor is smaller, and the next check returns an empty list.
        if ( newLoc.WorkingDistanceFromTargetPlanet == -1 )
          continue;
        if ( newLoc.WorkingDistanceFromTargetPlanet < atArc.WorkingDistanceFromTargetPlanet )
        {
          atArc = newLoc;
          ListToFill.Add( atArc );
          break;
        }
      }
      // No step was possible, so the partial route is discarded.
      if ( atArc == lastAtArc )
      {
        ListToFill.Clear();
        return ListToFill;
      }
      lastAtArc = atArc;
    }

    return ListToFill;
  }
  /// <summary>
  /// The same search as FindDistancesFromPlanets but with no ownership test. Obstacle planets can
  /// receive a distance but are never expanded, so routes can end at them but not pass through.
  /// Null start planets are ignored, and with no usable start every planet stays -1.
  /// </summary>
  public static void FindDistancesFromPlanets_IgnoringOwnershipAndHostility(params AIPlanet[] StartingPlanets)
  {
    int count = 0;
    for (int i = 0; i < AILoop.Instance.globalPlanetsList.Count; i++)
    {
      AIPlanet p = AILoop.Instance.globalPlanetsList[i];
      if (p == null)
      {
        AILoop.AIThreadOnly_DebugLogParanoiaAssertFailed("AIRouting.SendReinforcements:ParanoiaAssert21");
        return;
      }
      workingPlanetArray_FindDistancesFromPlanets[count++] = p;
      p.WorkingDistanceFromTargetPlanet = -1;
    }

    if (StartingPlanets.Length == 0 || StartingPlanets == null)
      return;

    bool hasStartingPlanet = false;
    for (int i = 0; i < StartingPlanets.Length; i++)
    {
      if(StartingPlanets[i] != null)
      {
        StartingPlanets[i].WorkingDistanceFromTargetPlanet = 0;
        hasStartingPlanet = true;
      }
    }

    if (!hasStartingPlanet)
      return;

    int planetIterations = 0;
    int planetsAddedInTheLastIteration = 1;
    // Each pass scans all planets for those at the previous pass's distance and labels their
    // unreached neighbors with the pass number. A pass that labels nothing ends the loop.
    while (planetsAddedInTheLastIteration > 0)
    {
      planetIterations++;
      int desiredDistance = planetIterations - 1;
      planetsAddedInTheLastIteration = 0;

      for (int i = 0; i < count; i++)
      {
        AIPlanet planet = workingPlanetArray_FindDistancesFromPlanets[i];
        if (planet.IsObstacle)
          continue;
        if (planet.WorkingDistanceFromTargetPlanet != desiredDistance)
          continue;
        for (int j = 0; j < planet.LinkedPlanets.Count; j++)
        {
          AIPlanet linkedPlanet = planet.LinkedPlanets[j];
          if (linkedPlanet.WorkingDistanceFromTargetPlanet >= 0) //already analyzed
            continue;
          linkedPlanet.WorkingDistanceFromTargetPlanet = planetIterations;
          planetsAddedInTheLastIteration++;
        }
      }
    }
  }

  public static void FindDistancesFromPlanets(bool AllowPlayerPlanets, FInt IgnoreHostilityOfPlanetsWithStrengthLessThan, AIPlanet IgnoreHostilityOfThisPlanet,
                                              bool IgnoreHostilityOfStartingPlanets, params AIPlanet[] StartingPlanets )
  {
    int count = 0;
    for ( int i = 0; i < AILoop.Instance.globalPlanetsList.Count; i++ )
    {
      AIPlanet p = AILoop.Instance.globalPlanetsList[i];
      if ( p == null )
      {
        AILoop.AIThreadOnly_DebugLogParanoiaAssertFailed( "AIRouting.SendReinforcements:ParanoiaAssert21" );
        return;
      }
      workingPlanetArray_FindDistancesFromPlanets[count++] = p;
      p.WorkingDistanceFromTargetPlanet = -1;
    }

    if ( StartingPlanets.Length == 0 || StartingPlanets == null )
      return;

    bool hasStartingPlanet = false;
    for ( int i = 0; i < StartingPlanets.Length; i++ )
    {
      if ( StartingPlanets[i] != null )
      {
        StartingPlanets[i].WorkingDistanceFromTargetPlanet = 0;
        hasStartingPlanet = true;
      }
    }

    if ( !hasStartingPlanet )
      return;

    int planetIterations = 0;
    int planetsAddedInTheLastIteration = 1;
    while ( planetsAddedInTheLastIteration > 0 )
    {
      planetIterations++;
      int desiredDistance = planetIterations - 1;
      planetsAddedInTheLastIteration = 0;

      for ( int i = 0; i < count; i++ )
      {
        AIPlanet planet = workingPlanetArray_FindDistancesFromPlanets[i];
        if ( planet.WorkingDistanceFromTargetPlanet != desiredDistance )
          continue;
        if ( planet.IsObstacle )
          continue;
        for ( int j = 0; j < planet.LinkedPlanets.Count; j++ )
        {
          AIPlanet linkedPlanet = planet.LinkedPlanets[j];
          if ( linkedPlanet.WorkingDistanceFromTargetPlanet >= 0 ) //already analyzed
            continue;
          if ( AllowPlayerPlanets == false )
          {
            // A planet held by players 0 to 7 is left unlabeled unless it is a start planet with
            // the start exemption on, is the single exempt planet, or, with a positive threshold,
            // holds less human local strength than that threshold. A refused planet is retested
            // from each later neighbor with the same result, so it stays -1 and nothing is reached
            // through it.
            if ( linkedPlanet.ControllingPlayer >= 0 &&
                 linkedPlanet.ControllingPlayer <= 7 )//skip it for now
            {
              bool continueAnyway = false;
              if (IgnoreHostilityOfStartingPlanets)
              {
                for ( int z = 0; z < StartingPlanets.Length; z++ )
                {
                  if ( StartingPlanets[z] == linkedPlanet )
                  {
                    continueAnyway = true;
                    break;
                  }
                }
              }
              if (IgnoreHostilityOfThisPlanet != null)
              {
                if ( IgnoreHostilityOfThisPlanet == linkedPlanet )
                  continueAnyway = true;
              }
              if ( !continueAnyway && IgnoreHostilityOfPlanetsWithStrengthLessThan > 0 )
              {
                FInt humanStrength = linkedPlanet.GetHumanLocalStrength();
                if ( humanStrength < IgnoreHostilityOfPlanetsWithStrengthLessThan )
                  continueAnyway = true;
              }
              if ( !continueAnyway )
                continue; //skip it for this pass
            }
          }
          linkedPlanet.WorkingDistanceFromTargetPlanet = planetIterations;
          planetsAddedInTheLastIteration++;
        }
      }
    }
  }

  /// <summary>
  /// Appends, without clearing, each planet whose rollup at index 1 counts at least one of
  /// TypeToFind. With a positive limit, planets whose enemy count is at or above the limit are
  /// skipped.
  /// </summary>
  public static void FillListOfPlanetsWithAtLeastOneOfThisObjectType(List<AIPlanet> ListToFill, ForegroundObjectType TypeToFind,
                                                                    int IgnorePlanetIfHasThisManyHostileShips)
  {
    for ( int i1 = 0; i1 < AILoop.Instance.globalPlanetsList.Count; i1++ )
    {
      AIPlanet p = AILoop.Instance.globalPlanetsList[i1];
      if ( IgnorePlanetIfHasThisManyHostileShips > 0 && p.TeamUnits[1].EnemyUnits.Count >= IgnorePlanetIfHasThisManyHostileShips )
        continue;
      int[] typeList = p.TeamUnits[1].AlliedShipTypeCounts;
      if ( typeList[(int)TypeToFind] > 0 )
      {
        ListToFill.Add( p );
      }
    }
  }

  static List<AIPlanet> FindShortestPathToPlanetWithAtLeastOneOfThisObjectType_temporaryPlanetList = new List<AIPlanet>();
  public static List<AIPlanet> FindShortestPathToPlanetWithAtLeastOneOfThisObjectType( AIPlanet StartPlanet,
                                                                                       ForegroundObjectType TypeToFind, bool PreferFriendlyPlanets)
  {
    return FindShortestPathToPlanetWithAtLeastOneOfThisObjectType(StartPlanet, TypeToFind, PreferFriendlyPlanets, false, 0);
  }
  /// <summary>
  /// Returns the shortest path to any candidate planet, or null when none is reachable; an empty
  /// list means the start planet itself holds the type. With PreferFriendlyPlanets, the first
  /// friendly route replaces any earlier non-friendly choice whatever its length. After that, only
  /// friendly routes are weighed. Every path call reruns the full distance search.
  /// </summary>
  public static List<AIPlanet> FindShortestPathToPlanetWithAtLeastOneOfThisObjectType(AIPlanet StartPlanet,
                                                                                       ForegroundObjectType TypeToFind, bool PreferFriendlyPlanets,
    bool IgnoreHostilityOfStartPlanet, int IgnorePlanetWithObjectIfMoreThanThisManyEnemies)
  {

    FindShortestPathToPlanetWithAtLeastOneOfThisObjectType_temporaryPlanetList.Clear();
    FillListOfPlanetsWithAtLeastOneOfThisObjectType(FindShortestPathToPlanetWithAtLeastOneOfThisObjectType_temporaryPlanetList,
      TypeToFind, IgnorePlanetWithObjectIfMoreThanThisManyEnemies);

    AIPlanet shortestPathPlanet = null;
    List<AIPlanet> shortestPathList = null;
    bool shortestPathPlanetIsFriendly = false;
    foreach (AIPlanet p in FindShortestPathToPlanetWithAtLeastOneOfThisObjectType_temporaryPlanetList)
    {
      if (PreferFriendlyPlanets)
      {
        List<AIPlanet> pathList = FindShortestPathBetweenPlanets(StartPlanet, p, false, IgnoreHostilityOfStartPlanet, false);
        bool discardPath = pathList.Count == 0 && StartPlanet != p;
        if ( discardPath == false )
        {
          if (shortestPathPlanet == null || !shortestPathPlanetIsFriendly || pathList.Count < shortestPathList.Count)
          {
            shortestPathPlanet = p;
            shortestPathList = pathList;
            shortestPathPlanetIsFriendly = true;
          }
        }
      }
      if ( PreferFriendlyPlanets == false || shortestPathPlanetIsFriendly == false )
      {
        List<AIPlanet> pathList = FindShortestPathBetweenPlanets(StartPlanet, p, true);
        if ((pathList.Count > 0 || StartPlanet == p) && (shortestPathPlanet == null || pathList.Count < shortestPathList.Count))
        {
          shortestPathPlanet = p;
          shortestPathList = pathList;
          shortestPathPlanetIsFriendly = false;
        }
      }
    }

    return shortestPathList;
  }

  /// <summary>
  /// Joins planet numbers with colons, so planets 3, 7 and 12 give "3:7:12"; a null or empty path
  /// gives an empty string.
  /// </summary>
  public static string ConvertPathToString( List<AIPlanet> Path )
  {
    string strPath = string.Empty;
    if ( Path != null )
    {
      foreach ( AIPlanet p in Path )
      {
        if ( strPath != string.Empty ) strPath += ":";
        strPath += p.PlanetNumber;
      }
    }
    return strPath;
  }
  #endregion

  #region Scuttling
  /// <summary>
  /// Records the command's AI number on the unit before requesting the command, and returns that
  /// same number. The send is logged when the unit is the one chosen for debug logging.
  /// </summary>
  public static int AIScrapShip(AIUnit Unit)
  {
    GameCommand command = GameCommand.Create(GameCommandType.ScrapUnits, true);
    command.Fill(Unit.FGObjectNumber);
    Unit.LastAICommand = command.AICommand;

    if (Unit.FGObjectNumber == AILoop.Debug_LogAILogicConcerningUnitID)
      AILoop.debugBuffer_LogAILogicConcerningUnitID
        .Add("Sending Scrap Command for unit, CommandNumber=")
        .Add(Unit.LastAICommand)
        .Add(Environment.NewLine);

    AILoop.Instance.RequestCommand(command);

    return command.AICommand;
  }
  #endregion

  #region Attack AI
  static readonly List<AIPlanet> temp_PlanetsList = new List<AIPlanet>();
  /// <summary>
  /// Each planet's balance is its capped human strength, divided by the eagerness multiplier, minus
  /// AI local strength, floored at 0. A breadth-first pass from SourcePlanet gives each newly
  /// reached planet its parent's difficulty plus 2, and each processed planet adds its balance
  /// divided by runLimit. Difficulty therefore accumulates along the route, and planets not
  /// connected to the source keep 0.
  /// </summary>
  public static void AssignAttackDifficultyValuesToAllPlanetsFrom(AIPlanet SourcePlanet, FInt StrengthOfAvailableForces)
  {
    temp_PlanetsList.Clear();
    // Half the strength, at least 1. Strength 40 gives 20, so a source with balance 100 scores 5,
    // and a neighbor with balance 30 scores 5 + 2 + 30/20 = 8, using integer division.
    int runLimit = (StrengthOfAvailableForces / 2).IntValue;
    if (runLimit < 1)
      runLimit = 1;

    for (int i2 = 0; i2 < AILoop.Instance.globalPlanetsList.Count; i2++)
    {
      AIPlanet p = AILoop.Instance.globalPlanetsList[i2];
      // A null entry ends the method with only some planets reset.
      if (p == null)
        return;
      p.WorkingDifficultyOfAttackingThisPlanet = 0;
      FInt strength = p.GetHumanLocalAndNearbyMobileStrength();
      strength /= AITactics.GetOverallAIEagernessToAttackMultiplier(null);
      p.WorkingBalanceOfPowerOnThisPlanet = (strength - p.GetAILocalStrength()).IntValue;
      if (p.WorkingBalanceOfPowerOnThisPlanet < 0)
        p.WorkingBalanceOfPowerOnThisPlanet = 0;
    }
    List<AIPlanet> planets = temp_PlanetsList; planets.Add(SourcePlanet);
    // The inner loop advances i; the outer loop ends once a pass adds no new planets.
    for (int i = 0; i < planets.Count; )
    {
      for (int c = planets.Count; i < c; i++)
      {
        AIPlanet p = planets[i];
        p.WorkingDifficultyOfAttackingThisPlanet += p.WorkingBalanceOfPowerOnThisPlanet / runLimit;
        for (int j = 0; j < p.LinkedPlanets.Count; j++)
        {
          AIPlanet neighbor = p.LinkedPlanets[j];
          if (planets.Contains(neighbor))
            continue;
          planets.Add(neighbor);
          neighbor.WorkingDifficultyOfAttackingThisPlanet = p.WorkingDifficultyOfAttackingThisPlanet + 2;
        }
      }
    }
    temp_PlanetsList.Clear();
  }
  #endregion
}
