/// <summary>
/// Maps each AIBehaviorType value to fixed policy answers, using one switch per question and a
/// default for every unlisted value. Most methods return false for some mix of SpecialForces,
/// StrategicReserve, ThreatFleet and PlantaryRoamer, and true otherwise. GetIsPartOfCoherentFleet
/// is the exception: its default is false. The methods share no state, so each result depends only
/// on the arguments passed in.
/// </summary>
public static class AIBehaviorTypeExtensionMethods
{
  /// <summary>
  /// Only the three listed types return false; any other value, including Normal, returns true.
  /// </summary>
  public static bool ShouldStayUnderForcefieldIfNotMelee(this AIBehaviorType Type)
  {
    switch (Type)
    {
      case AIBehaviorType.SpecialForces:
      case AIBehaviorType.StrategicReserve:
      case AIBehaviorType.ThreatFleet:
        return false;
      default:
        return true;
    }
  }

  /// <summary>
  /// The default is reversed here: only SpecialForces and ThreatFleet return true.
  /// </summary>
  public static bool GetIsPartOfCoherentFleet(this AIBehaviorType Type)
  {
    switch (Type)
    {
      case AIBehaviorType.SpecialForces:
      case AIBehaviorType.ThreatFleet:
        return true;
      default:
        return false;
    }
  }
  public static bool GetMayRevertToNormalWhenAttacking(this AIBehaviorType Type)
  {
    switch (Type)
    {
      case AIBehaviorType.SpecialForces:
      case AIBehaviorType.StrategicReserve:
      case AIBehaviorType.ThreatFleet:
        return false;
      default:
        return true;
    }
  }

  /// <summary>
  /// Unlike the neighbouring methods, this excludes PlantaryRoamer rather than SpecialForces or
  /// ThreatFleet.
  /// </summary>
  public static bool ShouldBeConsideredForMarkCombine(this AIBehaviorType Type)
  {
    switch (Type)
    {
      case AIBehaviorType.PlantaryRoamer:
      case AIBehaviorType.StrategicReserve:
        return false;
      default:
        return true;
    }
  }


  public static bool ShouldBeConsideredForColdStorage(this AIBehaviorType Type)
  {
    switch (Type)
    {
      case AIBehaviorType.SpecialForces:
      case AIBehaviorType.StrategicReserve:
      case AIBehaviorType.ThreatFleet:
        return false;
    }
    return true;
  } 
  public static bool ShouldBeConsideredForScrapWave(this AIBehaviorType Type)
  {
    switch (Type)
    {
      case AIBehaviorType.SpecialForces:
      case AIBehaviorType.StrategicReserve:
      case AIBehaviorType.ThreatFleet:
        return false;
    }
    return true;
  }
  /// <summary>
  /// ThreatFleet is not listed here, so it returns true.
  /// </summary>
  public static bool ShouldBeConsideredForCarrier(this AIBehaviorType Type)
  {
    switch (Type)
    {
      case AIBehaviorType.SpecialForces:
      case AIBehaviorType.PlantaryRoamer:
      case AIBehaviorType.StrategicReserve:
        return false;
    }
    return true;
  }
  public static bool GetAllowsRegeneration(this AIBehaviorType Type)
  {
    switch (Type)
    {
      case AIBehaviorType.StrategicReserve:
      case AIBehaviorType.ThreatFleet:
        return false;
    }
    return true;
  }

  /// <summary>
  /// StrategicReserve follows the flag, so it returns true only when IsFinalCPA is true. Normal and
  /// ThreatFleet always return false, and every other type always returns true.
  /// </summary>
  public static bool GetIsEligibleForCPADraw(this AIBehaviorType Type, bool IsFinalCPA)
  {
    switch (Type)
    {
      case AIBehaviorType.Normal:
      case AIBehaviorType.ThreatFleet:
        return false;
      case AIBehaviorType.StrategicReserve:
        return IsFinalCPA;
    }
    return true;
  }

  /// <summary>
  /// SpecialForces maps to -45 and ThreatFleet to -570, whatever GuardNumber is. Any other type
  /// returns GuardNumber unchanged, so PlantaryRoamer with GuardNumber 7 returns 7.
  /// </summary>
  public static int GetSecretHandshakeNumberOrGuardNumberForMarkCombine(this AIBehaviorType Type, int GuardNumber)
    {
    switch (Type)
    {
      case AIBehaviorType.SpecialForces:
        return -45;
      case AIBehaviorType.ThreatFleet:
        return -570;
    }
    //else do the legacy generic behavior
    return GuardNumber;
  }


  public static bool MayHaveWormholePathCancelledPreemptivelyWhenUltimateTargetIsNoLongerDesirable(this AIBehaviorType Type)
  {
    switch (Type)
    {
      case AIBehaviorType.SpecialForces:
      case AIBehaviorType.StrategicReserve:
      case AIBehaviorType.ThreatFleet:
        return false;
      // This separate case gives the same result as joining the list above, so four types return
      // false.
      case AIBehaviorType.PlantaryRoamer:
        return false;
    }
    return true;
  }
}
