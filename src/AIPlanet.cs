/*
 * Keeps the AI thread's copy of one planet. SendStateToAI packs a game Planet into an AIPlanetData
 * snapshot and queues it, and ReadStateAtAI unpacks such a snapshot into an AIPlanet.
 * LinkedPlanets forms the graph that the strength spreading, the reinforcement check and the
 * border-distance search walk breadth-first. Those searches use static scratch lists shared by
 * every instance, cleared before and after use, so calls must not interleave.
 */
using System;
using System.Collections.Generic;
using Zenmevel.Universal;

public class AIPlanet
{
  public int PlanetNumber;
  /// <summary>
  /// The constructor creates both rollups, passing each its array index and this planet; the checks
  /// below read only the one at index 1.
  /// </summary>
  public AIUnitRollup[] TeamUnits = new AIUnitRollup[2]; //doesn't include all AI team units!

  public int GameSecondOfLastCheckForDogpilingIrreplaceables;

  public string Name;
  public bool IsObstacle;
  public bool IsOffroad;
  public List<AIPlanet> LinkedPlanets = new List<AIPlanet>();
  public List<int> WorkingLinkedPlanetIds = new List<int>();
  public bool IsCoreAIPlanet;

  public int WorkingDifficultyOfAttackingThisPlanet;
  public int WorkingBalanceOfPowerOnThisPlanet;

  public int WorkingDistanceFromTargetPlanet;

  public FInt AIMobileStrength;
  public FInt AIStaticStrength;
  public FInt AIThreatStrengthWaitingAgainstThis;
  public FInt AIGalaxyWideChaseStrengthHeadingHere;
  public FInt AINormalThreatWithoutWormholePathStrength;
  public FInt HumanMobileStrength;
  public FInt HumanStaticStrength;
  /// <summary>
  /// Only added to, by ConsiderForNearbyStrengthPropogation running on other planets; nothing in
  /// this file resets it.
  /// </summary>
  public FInt HumanNearbyMobileStrength;

  public int DesirabilityOfAttackingThisPlanet; //low is weak

  public int ControllingPlayer;
  public bool IsHomePlanet;
  public bool WasOriginallyHomePlanet;

  public AIPlanetWormhole[] Wormholes;

  public struct AIPlanetData
  {
    public ZenmevelPoint GalaxyLocationOriginalCenter;

    public string Name;
    public int ControllingPlayer;
    public bool IsObstacle;
    public bool IsOffroad;
    public int[] LinkedPlanets;
    public bool IsCoreAIPlanet;
    public bool IsHomePlanet;
    public bool WasOriginallyHomePlanet;

    public AIPlanetWormhole[] Wormholes;
  }

  public class AIPlanetWormhole
  {
    public ZenmevelPoint LocationCenter;
    /// <summary>
    /// Set to -1 when a regular wormhole has no endpoint and for every AI wormhole; SendStateToAI
    /// fills only this id and leaves LinkedPlanet unset.
    /// </summary>
    public int LinkedPlanetID;
    public AIPlanet LinkedPlanet;
  }


  public AIPlanet( int PlanetNumber )
  {
    this.PlanetNumber = PlanetNumber;
    for ( int i = 0; i < TeamUnits.Length; i++ )
    {
      TeamUnits[i] = new AIUnitRollup( i, this );
    }
  }

  static readonly List<AIPlanet> tempStatic_ComputeNearbyStrength = new List<AIPlanet>();
  /// <summary>
  /// Surplus is human mobile strength minus twice AI local strength minus waiting threat minus
  /// chase strength. With mobile 100, AI static 5 plus mobile 15, waiting 10 and chase 0, that is
  /// 100 - 40 - 10 = 50. Each planet within three links then gets the full 50 added, with no
  /// falloff, while this planet gets nothing. A surplus of zero or less spreads nothing.
  /// </summary>
  public void ConsiderForNearbyStrengthPropogation()
  {
    tempStatic_ComputeNearbyStrength.Clear();
    FInt strengthToSpread = HumanMobileStrength;
    strengthToSpread -= this.GetAILocalStrength() * 2; //we want to be willing to really file in AI planets
    strengthToSpread -= AIThreatStrengthWaitingAgainstThis;
    strengthToSpread -= AIGalaxyWideChaseStrengthHeadingHere;

    if ( strengthToSpread <= Mat.Zero )
      return;
    tempStatic_ComputeNearbyStrength.Add( this );
    //now go through that process 3 more times
    for ( int i = 0, jitter = 0; jitter < 3; jitter++ )
    {
      // i carries over between passes, so each pass expands only the ring added by the pass
      // before. The three passes reach neighbors up to three links out, and the third ring's own
      // neighbors are never visited.
      for ( int c = tempStatic_ComputeNearbyStrength.Count; i < c; i++ )
      {
        AIPlanet source = tempStatic_ComputeNearbyStrength[i];
        for ( int j = 0; j < source.LinkedPlanets.Count; j++ )
        {
          AIPlanet p = source.LinkedPlanets[j];
          if ( tempStatic_ComputeNearbyStrength.Contains( p ) )
            continue;
          p.HumanNearbyMobileStrength += strengthToSpread;
          tempStatic_ComputeNearbyStrength.Add( p );
        }
      }
    }

    tempStatic_ComputeNearbyStrength.Clear();
  }

  /// <summary>
  /// Links both ways but checks only whether p already lists this, so links stay symmetric and free
  /// of duplicates only while every link is made through this method.
  /// </summary>
  public void AddLinkedPlanet( AIPlanet p )
  {
    if ( p.LinkedPlanets.Contains( this ) )
      return;
    p.LinkedPlanets.Add( this );
    this.LinkedPlanets.Add( p );
  }

  /// <summary>
  /// Obstacle planets are never sent. Regular wormholes fill the front of the array, and AI
  /// wormholes follow them starting at offset FgWormholes.Count.
  /// </summary>
  public static void SendStateToAI (Planet p)
  {
    if (p.IsObstacle)
      return;
    int[] linkedPlanets = new int[p.LinkedPlanets.Count];
    for (int i = 0; i < linkedPlanets.Length; i++)
    {
      linkedPlanets[i] = p.LinkedPlanets[i].PlanetNumber;
    }
    AIPlanetWormhole[] wormholes = new AIPlanetWormhole[p.FgWormholes.Count + p.FgAIWormholes.Count];
    for (int i = 0; i < p.FgWormholes.Count; i++)
    {
      OtherObject o = p.FgWormholes[i];
      AIPlanetWormhole wh = new AIPlanetWormhole();
      wh.LocationCenter = o.LocationCenter;
      if (o.MobileData.WormholeData.WormholeEndpoint != null)
        wh.LinkedPlanetID = o.MobileData.WormholeData.WormholeEndpoint.PlanetNumber;
      else
        wh.LinkedPlanetID = -1;
      wormholes[i] = wh;
    }
    for (int i = 0; i < p.FgAIWormholes.Count; i++)
    {
      ForegroundObject o = p.FgAIWormholes[i];
      AIPlanetWormhole wh = new AIPlanetWormhole();
      wh.LocationCenter = o.LocationCenter;
      wh.LinkedPlanetID = -1;//they don't connect to others, only those of their type
      wormholes[p.FgWormholes.Count + i] = wh;
    }
    AIPlanetData planetData = new AIPlanetData();
    planetData.GalaxyLocationOriginalCenter = p.GalaxyLocationOriginalCenter;
    planetData.Name = p.Name;
    planetData.ControllingPlayer = p.ControllingPlayer;
    planetData.IsObstacle = p.IsObstacle;
    planetData.IsOffroad = p.IsOffroad;
    planetData.LinkedPlanets = linkedPlanets;
    planetData.IsCoreAIPlanet = p.IsCoreAIPlanet;
    planetData.IsHomePlanet = p.PlayerHomePlanet >= 0;
    planetData.WasOriginallyHomePlanet = p.WasOriginallyHomePlanet;
    planetData.Wormholes = wormholes;

    AILoop.Instance.QueueAICommand(AICommand.Create(AICommandType.Planet, p.PlanetNumber, planetData));
  }

  public void ReadStateAtAI (AIPlanetData planetData)
  {
    Name = planetData.Name;
    ControllingPlayer = planetData.ControllingPlayer;
    IsObstacle = planetData.IsObstacle;
    IsOffroad = planetData.IsOffroad;

    // Ids are appended without clearing the list first, and a null array leaves the list
    // unchanged.
    if (planetData.LinkedPlanets != null)
    {
      for (int i = 0; i < planetData.LinkedPlanets.Length; i++)
      {
        WorkingLinkedPlanetIds.Add(planetData.LinkedPlanets[i]);
      }
    }

    IsCoreAIPlanet = planetData.IsCoreAIPlanet;
    IsHomePlanet = planetData.IsHomePlanet;
    WasOriginallyHomePlanet = planetData.WasOriginallyHomePlanet;
    Wormholes = planetData.Wormholes;
  }

  /// <summary>
  /// Returns false at once when there are no allied reinforcing warp gates. Otherwise major
  /// weapons, or a score of starships times 25 plus enemy units of at least 50, make it true. Two
  /// starships score 50 and pass; one starship with 24 units scores 49 and does not.
  /// </summary>
  public bool IsLikelyToReinforce
  {
    get
    {
      AIUnitRollup rollup = TeamUnits[1];
      if ( rollup.AlliedAIWarpGatesReinforce.Count <= 0 )
        return false; //they have nothing to reinforce with!
      if ( rollup.EnemyToAIMajorWeapons.Count > 0 )
        return true; //they have a trebuchet or a shield

      int totalEndGameStrength = (rollup.EnemyToAIStarships.Count * 25) + rollup.EnemyUnits.Count; //is a god MAG at MK 10
      if ( totalEndGameStrength >= 50 ) //would like 5 at MK 10, which would be 62.5
        return true;


      for ( int i = 0; i < LinkedPlanets.Count; i++ )
      {
        AIPlanet neighbor = LinkedPlanets[i];
        rollup = neighbor.TeamUnits[1];
        if ( rollup.EnemyToAIWarpJammers.Count > 0 )
          continue; //nothing warping from here is trying to reinforce
        if ( neighbor.IsOffroad )
          continue; //can't reinforce from there
        // AreSameTeam with 8 holds only for controllers of 8 or higher. A neighbor held by players
        // 0 to 7, or with a negative controller, therefore returns true at once.
        bool isAIControlled = AIPlayer.AreSameTeam(neighbor.ControllingPlayer, 8);
        if ( isAIControlled == false )
          return true; //it's a human planet, so likely to reinforce
        //it's AI controlled

        if ( rollup.EnemyToAIMajorWeapons.Count > 0 )
          return true;

        totalEndGameStrength = (rollup.EnemyToAIStarships.Count * 25) + rollup.EnemyUnits.Count; //is a god MAG at MK 10
        if ( totalEndGameStrength >= 50 ) //would like 5 at MK 10, which would be 62.5
          return true;
      }

      return false;
    }
  }

  static readonly List<AIPlanet> tempPlanetList_GetDistanceToBorderOfFriendlyTerritory = new List<AIPlanet>();
  /// <summary>
  /// Breadth-first search for the hop count to the nearest planet not on this planet's team.
  /// Offroad planets are neither counted as the border nor expanded. A limit of zero or less
  /// becomes 999. When the border is at or beyond the limit, or the planets run out, the limit
  /// itself is returned. If this planet's controller is negative, AreSameTeam is false even for
  /// itself, so the method returns 0 at once unless this planet is offroad.
  /// </summary>
  public int GetDistanceToBorderOfFriendlyTerritory( int EarlyOutIfDistanceEqualToOrGreaterThanThis )
  {
    tempPlanetList_GetDistanceToBorderOfFriendlyTerritory.Clear();
    try
    {
      tempPlanetList_GetDistanceToBorderOfFriendlyTerritory.Add( this );
      int limit = EarlyOutIfDistanceEqualToOrGreaterThanThis;
      if ( limit <= 0 )
        limit = 999; //infinite loop protector
      // i persists across distance steps, so each step visits only the planets added during the
      // step before it.
      for ( int distance = 0, i = 0; distance < limit; distance++ )
      {
        for ( int c = tempPlanetList_GetDistanceToBorderOfFriendlyTerritory.Count; i < c; i++ )
        {
          AIPlanet p = tempPlanetList_GetDistanceToBorderOfFriendlyTerritory[i];
          if ( p.IsOffroad )
            continue; ;
          if ( AIPlayer.AreSameTeam( this.ControllingPlayer, p.ControllingPlayer ) == false )
          {
            return distance;
          }
          for ( int j = 0; j < p.LinkedPlanets.Count; j++ )
          {
            AIPlanet lp = p.LinkedPlanets[j];
            if ( tempPlanetList_GetDistanceToBorderOfFriendlyTerritory.Contains( lp ) == false )
            {
              tempPlanetList_GetDistanceToBorderOfFriendlyTerritory.Add( lp );
            }
          }
        }
      }
      //they had more planets than the distance, so return the last value
      tempPlanetList_GetDistanceToBorderOfFriendlyTerritory.Clear();
      return limit;
    }
    finally
    {
      tempPlanetList_GetDistanceToBorderOfFriendlyTerritory.Clear();
    }
  }

  public FInt GetHumanLocalStrength()
  {
    FInt result = this.HumanStaticStrength + this.HumanMobileStrength;
    return result;
  }
  /// <summary>
  /// Nearby strength is capped at 100 times the local strength. Local 5 with nearby 1000 gives
  /// 1005, which is cut to 500. With zero local strength, any positive total is cut to zero.
  /// </summary>
  public FInt GetHumanLocalAndNearbyMobileStrength()
  {
    FInt result = this.HumanStaticStrength + this.HumanMobileStrength;
    FInt desiredTotal = result * 100;
    result += this.HumanNearbyMobileStrength;
    if ( result > desiredTotal )
      result = desiredTotal;
    return result;
  }

  public FInt GetAILocalStrength()
  {
    FInt result = this.AIStaticStrength + this.AIMobileStrength;
    return result;
  }

  /// <summary>
  /// Does nothing when the game settings suppress midgame trimming; otherwise passes the flag to
  /// each non-null rollup.
  /// </summary>
  public void TrimHeapUsageDuringPlay( bool TrimAggressively )
  {
    if ( Game.Instance.GameSettings.SuppressMidgameMemoryTrimming )
      return;
    if ( this.TeamUnits != null )
    {
      for ( int i = 0; i < this.TeamUnits.Length; i++ )
      {
        if ( this.TeamUnits[i] != null )
          this.TeamUnits[i].TrimHeapUsageDuringPlay( TrimAggressively );
      }
    }
  }
}
