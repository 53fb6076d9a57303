/*
 * Declares the enums and comparer delegates nested in InGameStatsWindow: the window's tabs,
 * reference comparison kinds and outcomes, reference filters by category, mark and scope, and the
 * reasons a resource flow is attributed to. Several enums end in a Length member, and the
 * delegates give one comparer signature per line-item type.
 */
using System;
using UnityEngine;

public partial class InGameStatsWindow : AbstractZenmevelWindow
{
    #region Enums

    public enum ReferenceComparisonResultType
    {
        Win,
        Draw,
        Loss,
    }

    public enum ReferenceComparisonType
    {
        OneVsOne,
        CapVsOne,
        OneVsCap,
        CapVsCap,
        /// <summary>
        /// Length comes last and takes the next implicit value, so its integer value, 4, equals the
        /// number of comparison kinds above it.
        /// </summary>
        Length,
    }

    private enum ReferenceCategoryFilter
    {
        /// <summary>
        /// NoFilter has the implicit value 0, so a default-initialized filter field starts out
        /// unfiltered.
        /// </summary>
        NoFilter,

        NonCombatants,
        NonWarheadCombatants,
        FleetShips,
        Starships,
        Turrets,
        Warheads,

        Length,
    }

    private enum ReferenceMarkFilter
    {
        NoFilter,

        MarkIShips,
        MarkIIShips,
        MarkIIIShips,
        MarkIVShips,
        MarkVShips,

        /// <summary>
        /// NoMarkShips comes after the five mark values, so MarkIShips through MarkVShips keep the
        /// consecutive values 1 to 5.
        /// </summary>
        NoMarkShips,

        Length,
    }

    private enum ReferenceScopeFilter
    {
        NoFilter,

        ShipsInMySelection,
        MyShipsOnThisPlanet,
        FriendlyShipsOnThisPlanet,
        HostileShipsOnThisPlanet,
        MyShipsInTheGalaxy,
        FriendlyShipsInTheGalaxy,
        HostileShipsInTheGalaxy,
        ShipsICanBuild,
        ShipsICanBuildOrUnlock,

        Length,
    }

    private enum ResourceFlowReason
    {
        NormalOperation,
        LowPowerOperation,
        BuyQueue,
        SelfBuilding,
        Assisting,
        Repairing,
    }

    public enum StatsWindowTab
    {
        Scores,
        GalaxyStats,
        Objectives,
        Chat,
        Reference,
        Journal,
        StatsMilitary,
        StatsEconomy,
        StatsTechnology,
        ResourceFlowBreakout,
        StatsShipsByPlayer,
        StatsTypesByPlayer,
        /// <summary>
        /// Length is 12, the count of tabs declared above it, because the members number from 0.
        /// </summary>
        Length,
    }

    #endregion

    #region Delegates

    /// <summary>
    /// Each comparer takes two items of one line-item type and returns an Int32, the same shape as
    /// System.Comparison&lt;T&gt;.
    /// </summary>
    private delegate Int32 ReferenceCombatMatchupLineItemComparer(ReferenceCombatMatchupLineItem Left, ReferenceCombatMatchupLineItem Right);

    private delegate Int32 ResourceFlowBreakoutLineItemComparer(ResourceFlowBreakoutLineItem Left, ResourceFlowBreakoutLineItem Right);

    private delegate Int32 StatsEconomyLineItemComparer(StatsEconomyLineItem Left, StatsEconomyLineItem Right);

    private delegate Int32 StatsMilitaryLineItemComparer(StatsMilitaryLineItem Left, StatsMilitaryLineItem Right);

    private delegate Int32 StatsShipsByPlayerLineItemComparer(StatsShipsByPlayerLineItem Left, StatsShipsByPlayerLineItem Right);

    private delegate Int32 StatsTechnologyLineItemComparer(StatsTechnologyLineItem Left, StatsTechnologyLineItem Right);

    private delegate Int32 StatsTypesByPlayerLineItemComparer(StatsTypesByPlayerLineItem Left, StatsTypesByPlayerLineItem Right);

    #endregion
}
