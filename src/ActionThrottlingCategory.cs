/// <summary>
/// A budget of per-frame work that PerformanceThrottling limits. There are exactly
/// THROTTLES_PER_PLAYER (25) budgets per player; the value indexes them, and Game reads budget 20
/// (collision checks) and 22 by number.
/// </summary>
public enum ActionThrottlingCategory
{
    // Refilled once per turn.
    AGGREGATE_LEADER_ND_UpdateThrottles = 0,
    M_MoveThink = 1,
    FG_MoveThink_Wormholes = 2,
    FG_MoveThink_Faster = 3,
    FG_MoveThink_Thorough = 4,
    FG_MoveThink_PlanetPlacement = 5,
    FG_MoveThink_MAX_CHUNK = 6,
    GetTargets_AGGREGATE_LEADER_WITH_NO_TARGET_LIST = 7,
    GetTargets_AGGREGATE_LEADER_WITH_NO_TARGET_LIST_HELPER = 8,
    FG_DoAction_RESET_TURN = 9,
    GetTargets_MAX_CHUNK = 10,
    AGGREGATE_AttackThink = 11,
    FG_AttackTarget = 12,
    AGGREGATE_DoActionAndEmitDamageSpike = 13,
    FG_MoveThink_Thorough_xSecond_Delay = 14,
    CollisionChecks_PerTurn = 15,
    PER_FGOBJ_MAX_COLLISION_CHECKS_PerTurn = 16,
    PER_FGOBJ_FALLBACK_COLLISION_CHECKS_PerTurn = 17,
    PER_PROTECT_CHECK__NO_UNITS_NEARBY_FLAG_PerTurn = 18,
    PER_PROTECT_CHECK__WEAPONS_RELOADING_FLAG_PerTurn = 19,

    // Refilled once per cycle (from CollisionChecks, PerformanceThrottling.FIRST_PER_CYCLE_THROTTLE, on).
    CollisionChecks = 20,
    PER_FGOBJ_MAX_COLLISION_CHECKS = 21,
    PER_FGOBJ_FALLBACK_COLLISION_CHECKS = 22,
    PER_PROTECT_CHECK__NO_UNITS_NEARBY_FLAG = 23,
    PER_PROTECT_CHECK__WEAPONS_RELOADING_FLAG = 24,
}
