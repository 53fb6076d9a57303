/*
 * Builds the AI thread's copy of a game player. It copies identity, difficulty, handicap and team,
 * and makes a per-player unit type table from the shared immutable definitions. It also turns the
 * handicap into a multiplier, gives AIP thresholds per tech level, finds a unit type's next ship
 * level, and mirrors special forces posts into each ally's list. The static helpers treat player
 * numbers 0 to 7 as human and 8 and up as AI.
 */
using System;
using System.Collections.Generic;
using Zenmevel.Universal;

public class AIPlayer
{
  public int PlayerNumber;
  public FInt AIDifficulty = Mat.One;
  public string Name;
  public int Number;
  public int HandicapInteger;
  public int Team = 1; //default to AI team here and set it when applicable below
  public PlayerType Type;
  public AITypeData AITypeData;

  /// <summary>
  /// Indexed by ForegroundObjectType cast to int; slots with no immutable definition stay null.
  /// </summary>
  public ForegroundUnitType[] UnitTypes = new ForegroundUnitType[2291]; //this is modified to the player's own modified objects

  public int ResourceSkipCount;

  public List<Pair<AIPlot, int>> EnabledPlots = new List<Pair<AIPlot, int>>();

  //used so that Ambush doesn't cause an error when it reaches a certain point in thhe script and plays the message again when asked to activate it further
  public int LastNumberOfReinforcements = 2;
  public int LastWaveTechLevel = 1; //same for the next two
  public readonly List<AIUnit> SpecialForcesRallyPosts = new List<AIUnit>();
  public List<AIPlayer> Allies;

  public AIPlayer( Player p )
  {
    this.PlayerNumber = p.Number;
    this.Name = p.Name;
    this.Number = p.Number;
    this.Type = p.Type;
    this.AITypeData = p.AITypeData;
    this.AIDifficulty = p.AIDifficulty;
    this.HandicapInteger = p.HandicapInteger;
    this.Team = p.Team;

    //now copy over the starting unit types, update to the player's own unit counts
    for ( int i = 0; i < this.UnitTypes.Length; i++ )
    {
      ForegroundUnitTypeImmutable immutable = DatabaseContent.ImmutableUnitTypes[i];
      if ( immutable == null )
        continue;
      ForegroundUnitType newType = new ForegroundUnitType( immutable, this.Number, false );
      // Stored at the index of the new type's own Type value rather than at i.
      this.UnitTypes[(int)newType.Immutable.Type] = newType;
    }

  }

  /// <summary>
  /// A positive handicap r gives 1 + r/100, so 50 gives 1.5. Defender mode adds 200 first, so a
  /// handicap of 0 becomes 3.0. A negative r gives 1 + r/325, so -100 gives about 0.69. Results
  /// below the floor named in the comment are replaced by that floor, so -325, which gives 0,
  /// returns the floor.
  /// </summary>
  public FInt GetHandicapMultiplier( bool AllowForDefenderModeInflation )
  {
    int result = this.HandicapInteger;
    if ( AllowForDefenderModeInflation )
    {
      if ( Game.Instance.Options.Campaign.IsDefender )
        result += 200;
    }
    if ( result == 0 )
      return Mat.One;
    if ( result > 0 )
    {
      return Mat.One + ((FInt)result / 100);
    }
    else
    {
      FInt answer = Mat.One + ((FInt)result / 325);
      if ( answer.RawValue < 4096L ) //less than 1/16th, return 0.0625
        return FInt.FromParts( 0, 1 );
      return answer;
    }
  }

  /// <summary>
  /// Allies is built once, on the first AddUnit, from every other player in AILoop.players on the
  /// same team. RemoveUnit reads it without building it, so it needs an earlier AddUnit. Post types
  /// go into this player's list and each ally's, skipping any list that already holds the unit.
  /// </summary>
  public void AddUnit(AIUnit unit)
  {
    if (Allies == null)
    {
      this.Allies = new List<AIPlayer>();
      for (int i = 0; i < AILoop.Instance.players.Length; i++)
      {
        AIPlayer ally = AILoop.Instance.players[i];
        if (ally == null || ally == this)
          continue;
        if (AIPlayer.AreSameTeam(this.PlayerNumber, ally.PlayerNumber))
          this.Allies.Add(ally);
      }
    }

    switch ( unit.Type )
    {
      case ForegroundObjectType.AIGuardianSpecialForcesRally:
      case ForegroundObjectType.AIGuardianSpecialForcesRallyII:
      case ForegroundObjectType.AIGuardianSpecialForcesRallyIII:
      case ForegroundObjectType.AIGuardianSpecialForcesRallyIV:
      case ForegroundObjectType.AIGuardianSpecialForcesRallyV:
      case ForegroundObjectType.SpecialForcesCommandPost:
      case ForegroundObjectType.SpecialForcesCommandPostNoAIP:
        if ( this.SpecialForcesRallyPosts.Contains( unit ) == false )
          this.SpecialForcesRallyPosts.Add( unit );
        break;
    }
    for ( int i = 0; i < this.Allies.Count; i++ )
    {
      AIPlayer aip = this.Allies[i];
      switch ( unit.Type )
      {
        case ForegroundObjectType.AIGuardianSpecialForcesRally:
        case ForegroundObjectType.AIGuardianSpecialForcesRallyII:
        case ForegroundObjectType.AIGuardianSpecialForcesRallyIII:
        case ForegroundObjectType.AIGuardianSpecialForcesRallyIV:
        case ForegroundObjectType.AIGuardianSpecialForcesRallyV:
        case ForegroundObjectType.SpecialForcesCommandPost:
        case ForegroundObjectType.SpecialForcesCommandPostNoAIP:
          if ( aip.SpecialForcesRallyPosts.Contains( unit ) == false )
            aip.SpecialForcesRallyPosts.Add( unit );
          break;
      }
    }
  }
  /// <summary>
  /// Removes a post from this player's list and from each ally's; other unit types change nothing.
  /// </summary>
  public void RemoveUnit(AIUnit unit)
  {
    switch ( unit.Type )
    {
      case ForegroundObjectType.AIGuardianSpecialForcesRally:
      case ForegroundObjectType.AIGuardianSpecialForcesRallyII:
      case ForegroundObjectType.AIGuardianSpecialForcesRallyIII:
      case ForegroundObjectType.AIGuardianSpecialForcesRallyIV:
      case ForegroundObjectType.AIGuardianSpecialForcesRallyV:
      case ForegroundObjectType.SpecialForcesCommandPost:
      case ForegroundObjectType.SpecialForcesCommandPostNoAIP:
        if (this.SpecialForcesRallyPosts.Contains(unit))
          this.SpecialForcesRallyPosts.Remove(unit);
        break;
    }
    for (int i = 0; i < this.Allies.Count; i++)
    {
      AIPlayer aip = this.Allies[i];
      switch (unit.Type)
      {
        case ForegroundObjectType.AIGuardianSpecialForcesRally:
        case ForegroundObjectType.AIGuardianSpecialForcesRallyII:
        case ForegroundObjectType.AIGuardianSpecialForcesRallyIII:
        case ForegroundObjectType.AIGuardianSpecialForcesRallyIV:
        case ForegroundObjectType.AIGuardianSpecialForcesRallyV:
        case ForegroundObjectType.SpecialForcesCommandPost:
        case ForegroundObjectType.SpecialForcesCommandPostNoAIP:
          if (aip.SpecialForcesRallyPosts.Contains(unit))
            aip.SpecialForcesRallyPosts.Remove(unit);
          break;
      }
    }
  }

  public static void ResetBuyCategories()
  {
  }

  /// <summary>
  /// Any number below 8, negative ones included, maps to team 0.
  /// </summary>
  public static int PlayerToTeam( int PlayerNumber )
  {
    if ( PlayerNumber < 8 )
      return 0; //human
    else
      return 1; //ai
  }
  /// <summary>
  /// A negative number is never on a team, not even with itself. Otherwise two numbers match when
  /// both are below 8 or both are 8 and up: 3 and 7 match, 7 and 8 do not, 9 and 12 do.
  /// </summary>
  public static bool AreSameTeam( int PlayerNumber1, int PlayerNumber2 )
  {
    if ( PlayerNumber1 < 0 || PlayerNumber2 < 0 )
      return false;
    if ( PlayerNumber1 == PlayerNumber2 )
      return true;
    bool p1IsHuman = ( PlayerNumber1 < 8 );
    bool p2IsHuman = (PlayerNumber2 < 8);
    if ( p1IsHuman == p2IsHuman )
      return true;
    return false;
  }

  /// <summary>
  /// Returns OldType unchanged when this player has no such type. Returns None when no type with
  /// the same ShipType sits exactly one ShipLevel higher. Among several matches, the lowest index
  /// wins.
  /// </summary>
  public ForegroundObjectType UpgradeType( ForegroundObjectType OldType )
  {
    ForegroundUnitType foundType = this.UnitTypes[(int)OldType];
    if ( foundType == null )
      return OldType;
    int newLevel = foundType.Immutable.ShipLevel + 1;
    for ( int i = 0; i < this.UnitTypes.Length; i++ )
    {
      ForegroundUnitType newType = this.UnitTypes[i];
      if ( newType == null )
        continue;
      if ( newType.Immutable.ShipType != foundType.Immutable.ShipType )
        continue;
      if ( newType.Immutable.ShipLevel != newLevel )
        continue;
      return newType.Immutable.Type;
    }
    return ForegroundObjectType.None;
  }

  /// <summary>
  /// Tech levels 2, 3 and 4 start from 300, 800 and 1200, minus ten times the difficulty; any other
  /// level gives 0. At difficulty 7, level 3 gives 730. Above difficulty 9, a further (difficulty -
  /// 9) × 200 comes off, floored at 0. At difficulty 10, level 2 gives 300 - 100 - 200 = 0 and
  /// level 4 gives 900.
  /// </summary>
  public int GetAIPThresholdForTechLevel( int TechLevel )
  {
    int threshold = 0;
    switch ( TechLevel )
    {
      case 2:
        threshold = (300 - (AIDifficulty*10)).IntValue;
        break;
      case 3:
        threshold = (800 - (AIDifficulty * 10)).IntValue;
        break;
      case 4:
        threshold = (1200 - (AIDifficulty * 10)).IntValue;
        break;
      default:
        threshold = 0;
        break;
    }
    int change = 0;
    if (AIDifficulty > 9)
    {
      change = ((AIDifficulty - 9) * 200).IntValue; //not exact, but a rough multiplier of how much more is needed for higher levels
      threshold = threshold - change;
      if (threshold < 0)
        threshold = 0;
    }
    return threshold;
  }
}
