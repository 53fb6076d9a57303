using System.Collections.Generic;

public class HybridOngoingMissionDataTableEntry
{
    public bool IsInitialized;

    public List<AIUnit> UnitsWithAttackMission;                             //Attack mission of any kind. Lists are not mutually-exclusive (a unit will be in all lists that match its conditions)
    public List<AIUnit> UnitsWithAttackMissionOnDistantPlanet;              //Attack mission on a planet we know contains nothing of interest for us (neither wormhole nor target)
    public List<AIUnit> UnitsWithAttackMissionOnAdjacentPlanet;             //Attack mission on a planet we know is adjacent
    public List<AIUnit> UnitsWithAttackMissionNotAtWormholeOnAdjacentPlanet;//Attack mission on an adjacent planet, not at the wormhole but somewhere else on the planet
    public List<AIUnit> UnitsWithAttackMissionAtWormholeOnAdjacentPlanet;   //Attack mission on an adjacent planet, at the wormhole position
    public List<AIUnit> UnitsWithAttackMissionOnTargetPlanet;               //Attack mission on target planet

    public bool AlreadyGaveWormholeTraversalOrderThisIteration; //Asdded as a tracker to prevent AI from double setting destination in order to try to traverse the wormhole
    public bool AlreadyGaveTargetingOrderThisIteration;         //Added as a tracker to prevent AI from doing duplicate setTarget orders for a unit

    public HybridOngoingMissionDataTableEntry()
    {
    }

    /// <summary>
    /// Resets the entry at most once after each Clear; later calls in the same cycle return early
    /// so lists filled this cycle are kept.
    /// </summary>
    public void EnsureInitializedForNewData()
    {
        if (this.IsInitialized)
        {
            return;
        }

        //Initialize data once if it hasn't been initialized yet
        if (UnitsWithAttackMission == null)
            UnitsWithAttackMission = new List<AIUnit>();
        else
            UnitsWithAttackMission.Clear();

        // Lists are allocated only on first use and cleared afterwards, so references held by
        // callers stay valid across cycles but lose their contents.
        if (UnitsWithAttackMissionOnDistantPlanet == null)
            UnitsWithAttackMissionOnDistantPlanet = new List<AIUnit>();
        else
            UnitsWithAttackMissionOnDistantPlanet.Clear();

        if (UnitsWithAttackMissionOnAdjacentPlanet == null)
            UnitsWithAttackMissionOnAdjacentPlanet = new List<AIUnit>();
        else
            UnitsWithAttackMissionOnAdjacentPlanet.Clear();

        if (UnitsWithAttackMissionNotAtWormholeOnAdjacentPlanet == null)
            UnitsWithAttackMissionNotAtWormholeOnAdjacentPlanet = new List<AIUnit>();
        else
            UnitsWithAttackMissionNotAtWormholeOnAdjacentPlanet.Clear();

        if (UnitsWithAttackMissionAtWormholeOnAdjacentPlanet == null)
            UnitsWithAttackMissionAtWormholeOnAdjacentPlanet = new List<AIUnit>();
        else
            UnitsWithAttackMissionAtWormholeOnAdjacentPlanet.Clear();

        if (UnitsWithAttackMissionOnTargetPlanet == null)
            UnitsWithAttackMissionOnTargetPlanet = new List<AIUnit>();
        else
            UnitsWithAttackMissionOnTargetPlanet.Clear();

        // The order trackers are reset together with the lists, so each cycle starts with no
        // orders recorded for this planet.
        AlreadyGaveWormholeTraversalOrderThisIteration = false;
        AlreadyGaveTargetingOrderThisIteration = false;

        // Set last so a partially reset entry never reports itself as ready.
        this.IsInitialized = true;
    }
}
