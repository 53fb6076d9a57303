/// <summary>
/// What a wild hacking response roll does.
/// </summary>
public enum Hacking_WildRollResultType
{
    /// <summary>
    /// Values are implicit and in alphabetical order, so inserting a name shifts the number of
    /// every value after it.
    /// </summary>
    AddStrength_PreRollStrengthTimesOne,
    AddStrength_PreRollStrengthTimesThree,
    AddStrength_PreRollStrengthTimesTwo,
    InnocuousRoll,
    PickNeighboringAIPlanet,
    QueueAnotherSpawnAfterThisOne,
    ShortRangeWarpJump,
    SuperterminalSurge,
    SwitchBackToNormalSpawn,
    SwitchToCombatGuardianSpawn,
    SwitchToGravityGuardianSpawn,
    SwitchToRaidStarshipSpawn,
    SwitchToSniperGuardianSpawn,
    SwitchToZombieGuardianSpawn,
    TachyonPulse,
    TriggerCounterWave,
    TriggerEMPPulse,
    TriggerExo,
    TriggerMiniExo,
    TriggerNormalWave,
    TriggerWaveOnPlanet,
}
