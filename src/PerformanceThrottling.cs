/*
 * Rations per-player work by giving each player a budget of points per category, refilled at each
 * turn start and, for the later categories, at each cycle. All state lives in three parallel
 * static arrays indexed PlayerNumber * THROTTLES_PER_PLAYER + category: the remaining points, plus
 * the planet and object index of the last charged action, which together act as a resume marker.
 * Callers set CurrentPlanetIndex and CurrentFGObjectIndex to their scan position, ask
 * GetThrottlePermits, and charge with DeductFromThrottle. A budget that runs out keeps its marker
 * across the refill, so the next pass continues after the last object charged.
 */
using UnityEngine;
using System.Linq;
using System.Text;

public static class PerformanceThrottling
{
    /// <summary>
    /// Points left per player and category. Deductions are not checked against the balance, so a
    /// value can go negative, and any value at or below zero refuses permits.
    /// </summary>
    public static int[] RemainingThrottlingPointsByPlayerAndCategory = new int[Game.PLAYER_COUNT_ALL * THROTTLES_PER_PLAYER];
    /// <summary>
    /// Planet index of the last deduction, or -1 when cleared; together with the matching object
    /// index it forms the resume marker.
    /// </summary>
    public static int[] PlanetIDAtWhichToResumeByPlayerAndCategory = new int[Game.PLAYER_COUNT_ALL * THROTTLES_PER_PLAYER];
    public static int[] FGObjectNumberAtWhichToResumeByPlayerAndCategory = new int[Game.PLAYER_COUNT_ALL * THROTTLES_PER_PLAYER];

    /// <summary>
    /// The caller's scan position. Both GetThrottlePermits and DeductFromThrottle read these, so
    /// they must be set before either is called for an object.
    /// </summary>
    public static int CurrentPlanetIndex = -1;
    public static int CurrentFGObjectIndex = -1;

    /// <summary>
    /// Size of each player's slice of the arrays, so every category value must stay below it.
    /// Categories numbered below FIRST_PER_CYCLE_THROTTLE are refilled per turn; those from it
    /// upward are refilled per cycle.
    /// </summary>
    public const int THROTTLES_PER_PLAYER = 25;
    const ActionThrottlingCategory FIRST_PER_CYCLE_THROTTLE = ActionThrottlingCategory.CollisionChecks;

    /// <summary>
    /// Extra cost that the next CollisionChecks deduction adds to its charge and then sets back to
    /// zero.
    /// </summary>
    public static int ApproximateCostOfLastCollisionCheck = 0;
    public static int ApproximateCostOfLastTryFindOther = 0;
    public static int ApproximateCostOfLastTryProtections = 0;

    private static string LastDebugThrottleText = string.Empty;
    private static int LastDebugThrottleTextGameSecond = -1;
    private static int LastDebugThrottleTextGameTurn = -1;
    private static int LastDebugThrottleTextGameCycle = -1;

    /// <summary>
    /// Leaves every player and category with zero points and a cleared marker, so nothing is
    /// permitted until a refill assigns budgets.
    /// </summary>
    public static void Initialize()
    {

        for (int PlayerNumber = 0; PlayerNumber < Game.PLAYER_COUNT_ALL; PlayerNumber++)
        {
            for (int ThrottleNumber = 0; ThrottleNumber < THROTTLES_PER_PLAYER; ThrottleNumber++)
            {
                RemainingThrottlingPointsByPlayerAndCategory[(PlayerNumber * THROTTLES_PER_PLAYER) + ThrottleNumber] = 0;
                PlanetIDAtWhichToResumeByPlayerAndCategory[(PlayerNumber * THROTTLES_PER_PLAYER) + ThrottleNumber] = -1;
                FGObjectNumberAtWhichToResumeByPlayerAndCategory[(PlayerNumber * THROTTLES_PER_PLAYER) + ThrottleNumber] = -1;
            }
        }
    }

    public static void InitializeThrottlesForThisTurn()
    {
        for (int PlayerNumber = 0; PlayerNumber < Game.PLAYER_COUNT_ALL; PlayerNumber++)
        {
            int indexStart = (PlayerNumber * THROTTLES_PER_PLAYER);
            // Per-turn categories that still had points left lose their markers, so the next scan
            // starts from the first planet. Ones that ran out keep their markers, so their
            // refilled budget resumes after the last object charged.
            for (int ThrottleNumber = 0; ThrottleNumber < (int)FIRST_PER_CYCLE_THROTTLE; ThrottleNumber++)
            {
                if (RemainingThrottlingPointsByPlayerAndCategory[indexStart + ThrottleNumber] > 0)
                {
                    PlanetIDAtWhichToResumeByPlayerAndCategory[indexStart + ThrottleNumber] = -1;
                    FGObjectNumberAtWhichToResumeByPlayerAndCategory[indexStart + ThrottleNumber] = -1;
                }
            }
            //And those will then get reset at the start of the next cycle.
            for (int ThrottleNumber = (int)FIRST_PER_CYCLE_THROTTLE; ThrottleNumber < THROTTLES_PER_PLAYER; ThrottleNumber++)
            {
                // Per-cycle categories start every turn at zero, and only the cycle refill sets
                // some of them again.
                RemainingThrottlingPointsByPlayerAndCategory[indexStart + ThrottleNumber] = 0;
            }

            //INITIAL SETTINGS
            int speedMultiplier = 2;
            // speedMultiplier doubles the budgets set from here down to
            // FG_MoveThink_Thorough_xSecond_Delay. For example, M_MoveThink gets 100 * 2 = 200,
            // and the entries built from THROTTLES_PER_PLAYER get 25 * 2 = 50. Any per-turn
            // category not listed here keeps whatever balance it had.
            RemainingThrottlingPointsByPlayerAndCategory[indexStart + (int)ActionThrottlingCategory.AGGREGATE_LEADER_ND_UpdateThrottles] = 50 * speedMultiplier;
            RemainingThrottlingPointsByPlayerAndCategory[indexStart + (int)ActionThrottlingCategory.M_MoveThink] = 100 * speedMultiplier;
            RemainingThrottlingPointsByPlayerAndCategory[indexStart + (int)ActionThrottlingCategory.FG_MoveThink_Wormholes] = 50 * speedMultiplier;
            RemainingThrottlingPointsByPlayerAndCategory[indexStart + (int)ActionThrottlingCategory.FG_MoveThink_Faster] = THROTTLES_PER_PLAYER * speedMultiplier;
            RemainingThrottlingPointsByPlayerAndCategory[indexStart + (int)ActionThrottlingCategory.FG_MoveThink_Thorough] = 100 * speedMultiplier;
            RemainingThrottlingPointsByPlayerAndCategory[indexStart + (int)ActionThrottlingCategory.FG_MoveThink_PlanetPlacement] = THROTTLES_PER_PLAYER * speedMultiplier;
            RemainingThrottlingPointsByPlayerAndCategory[indexStart + (int)ActionThrottlingCategory.FG_MoveThink_MAX_CHUNK] = 10 * speedMultiplier;
            RemainingThrottlingPointsByPlayerAndCategory[indexStart + (int)ActionThrottlingCategory.GetTargets_AGGREGATE_LEADER_WITH_NO_TARGET_LIST] = 150*speedMultiplier;
            RemainingThrottlingPointsByPlayerAndCategory[indexStart + (int)ActionThrottlingCategory.GetTargets_AGGREGATE_LEADER_WITH_NO_TARGET_LIST_HELPER] = 50*speedMultiplier;
            RemainingThrottlingPointsByPlayerAndCategory[indexStart + (int)ActionThrottlingCategory.FG_DoAction_RESET_TURN] = THROTTLES_PER_PLAYER * speedMultiplier;
            RemainingThrottlingPointsByPlayerAndCategory[indexStart + (int)ActionThrottlingCategory.GetTargets_MAX_CHUNK] = 10 * speedMultiplier;
            RemainingThrottlingPointsByPlayerAndCategory[indexStart + (int)ActionThrottlingCategory.AGGREGATE_AttackThink] = 100 * speedMultiplier;
            RemainingThrottlingPointsByPlayerAndCategory[indexStart + (int)ActionThrottlingCategory.FG_AttackTarget] = 50 * speedMultiplier;
            RemainingThrottlingPointsByPlayerAndCategory[indexStart + (int)ActionThrottlingCategory.AGGREGATE_DoActionAndEmitDamageSpike] = 50 * speedMultiplier;
            RemainingThrottlingPointsByPlayerAndCategory[indexStart + (int)ActionThrottlingCategory.FG_MoveThink_Thorough_xSecond_Delay] = 150 * speedMultiplier;

            // The _PerTurn collision and protection budgets are fixed counts and are not scaled by
            // speedMultiplier.
            RemainingThrottlingPointsByPlayerAndCategory[indexStart + (int)ActionThrottlingCategory.CollisionChecks_PerTurn] = 50;
            RemainingThrottlingPointsByPlayerAndCategory[indexStart + (int)ActionThrottlingCategory.PER_FGOBJ_MAX_COLLISION_CHECKS_PerTurn] = 10;
            RemainingThrottlingPointsByPlayerAndCategory[indexStart + (int)ActionThrottlingCategory.PER_FGOBJ_FALLBACK_COLLISION_CHECKS_PerTurn] = 4000;
            RemainingThrottlingPointsByPlayerAndCategory[indexStart + (int)ActionThrottlingCategory.PER_PROTECT_CHECK__NO_UNITS_NEARBY_FLAG_PerTurn] = 1;
            RemainingThrottlingPointsByPlayerAndCategory[indexStart + (int)ActionThrottlingCategory.PER_PROTECT_CHECK__WEAPONS_RELOADING_FLAG_PerTurn] = 4;
        }
    }
    /// <summary>
    /// Like the turn refill, this clears markers only for per-cycle categories that still had
    /// points left. It then refills five categories with fixed counts; the other per-cycle
    /// categories are not refilled here.
    /// </summary>
    public static void UpdateThrottlesForNewCycle()
    {
        for (int PlayerNumber = 0; PlayerNumber < Game.PLAYER_COUNT_ALL; PlayerNumber++)
        {
            int indexStart = (PlayerNumber * THROTTLES_PER_PLAYER);
            for (int ThrottleNumber = (int)FIRST_PER_CYCLE_THROTTLE; ThrottleNumber < THROTTLES_PER_PLAYER; ThrottleNumber++)
            {
                if (RemainingThrottlingPointsByPlayerAndCategory[indexStart + ThrottleNumber] > 0)
                {
                    PlanetIDAtWhichToResumeByPlayerAndCategory[indexStart + ThrottleNumber] = -1;
                    FGObjectNumberAtWhichToResumeByPlayerAndCategory[indexStart + ThrottleNumber] = -1;
                }
            }

            //INITIAL SETTINGS
            RemainingThrottlingPointsByPlayerAndCategory[indexStart + (int)ActionThrottlingCategory.CollisionChecks] = 50000; //outer one doesn't matter, it's always zero when things were issued on a cycle prior
            RemainingThrottlingPointsByPlayerAndCategory[indexStart + (int)ActionThrottlingCategory.PER_FGOBJ_MAX_COLLISION_CHECKS] = 3;
            RemainingThrottlingPointsByPlayerAndCategory[indexStart + (int)ActionThrottlingCategory.PER_FGOBJ_FALLBACK_COLLISION_CHECKS] = 10000;
            RemainingThrottlingPointsByPlayerAndCategory[indexStart + (int)ActionThrottlingCategory.PER_PROTECT_CHECK__NO_UNITS_NEARBY_FLAG] = 5;
            RemainingThrottlingPointsByPlayerAndCategory[indexStart + (int)ActionThrottlingCategory.PER_PROTECT_CHECK__WEAPONS_RELOADING_FLAG] = 1000;
        }
    }

    /// <summary>
    /// Refuses work at or before the resume marker, and otherwise grants it only while the balance
    /// is positive. For example, with the marker at planet 3, object 7: planet 2 is refused, and
    /// planet 3 with object 5 or 7 is refused. Planet 3 with object 8, or planet 4, is permitted if
    /// points remain. A cleared marker of -1 places every non-negative planet index after it.
    /// </summary>
    public static bool GetThrottlePermits(int PlayerNumber, ActionThrottlingCategory Throttle)
    {
        int throttleIndex = (PlayerNumber * THROTTLES_PER_PLAYER) + (int)Throttle;
        int CompareInsidePlanetIndex = CurrentPlanetIndex - PlanetIDAtWhichToResumeByPlayerAndCategory[throttleIndex];
        bool canAfford = RemainingThrottlingPointsByPlayerAndCategory[throttleIndex] > 0;
        if (CompareInsidePlanetIndex < 0) //this collision check occurs on a planet BEFORE the planet we last checked and hit our limit on in this same class category
            return false;
        if (CompareInsidePlanetIndex == 0 && CurrentFGObjectIndex <= FGObjectNumberAtWhichToResumeByPlayerAndCategory[throttleIndex])
            return false;
        return canAfford; //otherwise, go ahead if we can afford it
    }
    /// <summary>
    /// Records the current scan position as the marker on every charge, not only when the balance
    /// runs out, so the marker always points at the last object charged. The balance can drop below
    /// zero; for example, 3 points minus 5 leaves -2, and permits stay refused until a refill.
    /// </summary>
    public static void DeductFromThrottle(int PlayerNumber, ActionThrottlingCategory Throttle, int Amount)
    {
        int throttleIndex = (PlayerNumber * THROTTLES_PER_PLAYER) + (int)Throttle;
        PlanetIDAtWhichToResumeByPlayerAndCategory[throttleIndex] = CurrentPlanetIndex;
        FGObjectNumberAtWhichToResumeByPlayerAndCategory[throttleIndex] = CurrentFGObjectIndex;
        switch (Throttle)
        {
            case ActionThrottlingCategory.CollisionChecks:
                // The accumulated extra cost is zeroed after it is added, so it is counted only
                // once.
                Amount += ApproximateCostOfLastCollisionCheck;
                ApproximateCostOfLastCollisionCheck = 0;
                break;
        }
        RemainingThrottlingPointsByPlayerAndCategory[throttleIndex] -= Amount;
    }
    /// <summary>
    /// While the game is not running, this only repeats the cached text. Otherwise it rebuilds the
    /// text at most once per game second, processing turn and process cycle, and in between appends
    /// the cache.
    /// </summary>
    public static void WriteDebugThrottleTextToStringBuilder(StringBuilder Builder)
    {
        if (Game.Instance.RunStatus != RunStatus.Running)
        {
            Builder.Append(LastDebugThrottleText);
            return;
        }
        if (Game.Instance.GameSecond == LastDebugThrottleTextGameSecond &&
            Game.Instance.ProcessingTurn == LastDebugThrottleTextGameTurn &&
            Game.Instance.ProcessCycle == LastDebugThrottleTextGameCycle)
        {
            Builder.Append(LastDebugThrottleText);
            return;
        }
        LastDebugThrottleTextGameSecond = Game.Instance.GameSecond;
        LastDebugThrottleTextGameTurn = Game.Instance.ProcessingTurn;
        LastDebugThrottleTextGameCycle = Game.Instance.ProcessCycle;

        StringBuilder text = new StringBuilder();
        
        int playerStart;
        // Only categories from GetTargets_AGGREGATE_LEADER_WITH_NO_TARGET_LIST up to the last slot
        // are listed, and only those where some player has a marker set. Each such line is the
        // category name followed by one entry per player: clr when the marker is cleared,
        // otherwise planet,object:points, for example 3,7:-2.
        for (ActionThrottlingCategory Throttle = ActionThrottlingCategory.GetTargets_AGGREGATE_LEADER_WITH_NO_TARGET_LIST; (int)Throttle < THROTTLES_PER_PLAYER; Throttle++)
        {
            bool anyHits = false;
            for (int PlayerNumber = 0; PlayerNumber < Game.PLAYER_COUNT_ALL; PlayerNumber++)
            {
                playerStart = PlayerNumber * THROTTLES_PER_PLAYER;
                if (PlanetIDAtWhichToResumeByPlayerAndCategory[playerStart+(int)Throttle] != -1 ||
                    FGObjectNumberAtWhichToResumeByPlayerAndCategory[playerStart + (int)Throttle] != -1)
                {
                    anyHits = true;
                    break;
                }
            }
            if (anyHits)
            {
                text.Append(Throttle.ToString());
                for (int PlayerNumber = 0; PlayerNumber < Game.PLAYER_COUNT_ALL; PlayerNumber++)
                {
                    playerStart = PlayerNumber * THROTTLES_PER_PLAYER;
                    if (PlanetIDAtWhichToResumeByPlayerAndCategory[playerStart + (int)Throttle] == -1 &&
                        FGObjectNumberAtWhichToResumeByPlayerAndCategory[playerStart + (int)Throttle] == -1)
                    {
                        text.Append(" clr");
                        continue;
                    }
                    text.Append(" ");
                    text.Append(PlanetIDAtWhichToResumeByPlayerAndCategory[playerStart + (int)Throttle]);
                    text.Append(",");
                    text.Append(FGObjectNumberAtWhichToResumeByPlayerAndCategory[playerStart + (int)Throttle]);
                    text.Append(":");
                    text.Append(RemainingThrottlingPointsByPlayerAndCategory[playerStart + (int)Throttle]);
                }
                text.Append("\n");
            }
        }
        LastDebugThrottleText = text.ToString();
        Builder.Append(LastDebugThrottleText);
    }
}
