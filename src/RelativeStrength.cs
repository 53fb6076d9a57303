/*
 * Records, for one unit type, test-fight results against other types and ranks them.
 * RelativeStrengths holds results where its type was the attacker, keyed by the defender's
 * ShipType. RelativeWeaknesses holds results where its type was the defender, keyed by the
 * attacker's ShipType. Each keeps a dictionary for lookup and a list for ordering, and
 * AddAgainstType updates both together. RankAgainstTypes sorts the list and writes a Rank starting
 * at 1 into each entry, so it belongs after all results are added. Starships, turrets, units of a
 * different RelativeShipLevel, and fights the attacker lost or took too long on are skipped.
 */
using System;
using System.Collections.Generic;

public class RelativeStrengths
{
    public ForegroundObjectType AttackerType;
    private ForegroundUnitType attackerUnitType;
    /// <summary>
    /// Keyed by the defender's ShipType rather than the ForegroundObjectType passed in, so defender
    /// types sharing a ShipType compete for one entry.
    /// </summary>
    public Dictionary<ShipType, RelativeStrength> AgainstTypes = new Dictionary<ShipType, RelativeStrength>();
    public List<RelativeStrength> AgainstTypesList = new List<RelativeStrength>();

    public RelativeStrengths(ForegroundObjectType AttackerType)
    {
        this.AttackerType = AttackerType;
        attackerUnitType = DatabaseContent.FgPrototypes[(int)AttackerType].UnitData;
    }
    public void AddAgainstType(ForegroundObjectType DefenderType, int AttackerHealthPercentRemaining, int AttackerTimeTaken)
    {
        // A defender type with no prototype is ignored instead of being looked up further.
        if ( DatabaseContent.FgPrototypes[(int)DefenderType] == null )
            return;
        ForegroundUnitType defenderUnitType = DatabaseContent.FgPrototypes[(int)DefenderType].UnitData;
        if ( defenderUnitType.Immutable.IsStarship || defenderUnitType.Immutable.IsTurret )
            return; //only compare asteroids for now
        if (attackerUnitType.Immutable.RelativeShipLevel != defenderUnitType.Immutable.RelativeShipLevel)
            return; //only compare against the same kind of ship
        if ( AttackerHealthPercentRemaining <= 0 ||
             AttackerTimeTaken >= Game.MAX_RELATIVE_TIME )
            return; //invalid - attacker was destroyed! (or, took too long)
        if (AgainstTypes.ContainsKey(defenderUnitType.Immutable.ShipType))
        {
            // An older entry survives only when its remaining health is strictly higher, so a tie
            // (old 70, new 70) swaps in the new result.
            if (AgainstTypes[defenderUnitType.Immutable.ShipType].AttackerHealthPercentRemaining > AttackerHealthPercentRemaining)
                return; //the one already there is better
            //else remove the old one
            RelativeStrength removeOne = AgainstTypes[defenderUnitType.Immutable.ShipType];
            // Removed from both collections so the dictionary and the list keep the same entries.
            AgainstTypes.Remove(removeOne.DefenderType);
            AgainstTypesList.Remove(removeOne);
        }
        RelativeStrength rs = new RelativeStrength();
        rs.AttackerType = this.AttackerType;
        rs.DefenderType = defenderUnitType.Immutable.ShipType;
        rs.AttackerHealthPercentRemaining = AttackerHealthPercentRemaining;
        rs.AttackerTimeTaken = AttackerTimeTaken;
        AgainstTypes.Add(rs.DefenderType, rs);
        AgainstTypesList.Add(rs);
    }
    public void RankAgainstTypes()
    {
        AgainstTypesList.Sort(delegate(RelativeStrength rs1, RelativeStrength rs2)
        {
            // Comparing rs2 to rs1 sorts by remaining health, highest first. Ties fall back to
            // time taken, lowest first, so (80, 20) ranks above (80, 30), which ranks above (60,
            // 5).
            int hpCompare = rs2.AttackerHealthPercentRemaining.CompareTo(rs1.AttackerHealthPercentRemaining);
            if (hpCompare == 0)
                return rs1.AttackerTimeTaken.CompareTo(rs2.AttackerTimeTaken);
            else
                return hpCompare;
        });
        // Ranks follow list order after sorting, so equal entries still get distinct ranks.
        int rank = 1;
        foreach (RelativeStrength rs in AgainstTypesList)
        {
            rs.Rank = rank;
            rank++;
        }
    }
}
public class RelativeStrength
{
    public ForegroundObjectType AttackerType;
    public ShipType DefenderType;
    public int AttackerHealthPercentRemaining;
    public int AttackerTimeTaken;
    public int Rank;
}


public class RelativeWeaknesses
{
    public ForegroundObjectType DefenderType;
    private ForegroundUnitType defenderUnitType;
    public Dictionary<ShipType, RelativeWeakness> AgainstTypes = new Dictionary<ShipType, RelativeWeakness>();
    public List<RelativeWeakness> AgainstTypesList = new List<RelativeWeakness>();

    public RelativeWeaknesses(ForegroundObjectType DefenderType)
    {
        this.DefenderType = DefenderType;
        defenderUnitType = DatabaseContent.FgPrototypes[(int)DefenderType].UnitData;
    }
    public void AddAgainstType(ForegroundObjectType AttackerType, int AttackerHealthPercentRemaining, int AttackerTimeTaken)
    {
        if ( DatabaseContent.FgPrototypes[(int)AttackerType] == null )
            return;
        ForegroundUnitType attackerUnitType = DatabaseContent.FgPrototypes[(int)AttackerType].UnitData;
        if (attackerUnitType.Immutable.RelativeShipLevel != defenderUnitType.Immutable.RelativeShipLevel)
            return; //only compare against the same kind of ship
        if ( AttackerHealthPercentRemaining <= 0 ||
             AttackerTimeTaken >= Game.MAX_RELATIVE_TIME )
            return; //invalid - attacker was destroyed! (or, took too long)
        // Unlike RelativeStrengths, the first accepted result for an attacker ShipType is kept and
        // later ones are dropped, whatever their health.
        if (AgainstTypes.ContainsKey(attackerUnitType.Immutable.ShipType))
            return; //already set!
        // Train results with a time above 60 are discarded here, before the starship and turret
        // filter runs.
        if ( attackerUnitType.Immutable.ShipType == ShipType.Astro_Train && AttackerTimeTaken > 60 )
            return; //no way was the train ever able to possibly kill this ship!!
        if ( attackerUnitType.Immutable.IsStarship || attackerUnitType.Immutable.IsTurret )
            return; //we've shut turrets off for now, since this is just for the Asteroids
        RelativeWeakness rs = new RelativeWeakness();
        rs.DefenderType = this.DefenderType;
        rs.AttackerType = attackerUnitType.Immutable.ShipType;
        rs.AttackerHealthPercentRemaining = AttackerHealthPercentRemaining;
        rs.AttackerTimeTaken = AttackerTimeTaken;
        AgainstTypes.Add(rs.AttackerType, rs);
        AgainstTypesList.Add(rs);
    }
    public void RankAgainstTypes()
    {
        // Same ordering as RelativeStrengths: health highest first, then time lowest first.
        AgainstTypesList.Sort(delegate(RelativeWeakness rw1, RelativeWeakness rw2)
        {
            int hpCompare = rw2.AttackerHealthPercentRemaining.CompareTo(rw1.AttackerHealthPercentRemaining);
            if (hpCompare == 0)
                return rw1.AttackerTimeTaken.CompareTo(rw2.AttackerTimeTaken);
            else
                return hpCompare;
        });
        int rank = 1;
        foreach (RelativeWeakness rw in AgainstTypesList)
        {
            rw.Rank = rank;
            rank++;
        }
    }
}
public class RelativeWeakness
{
    public ForegroundObjectType DefenderType;
    public ShipType AttackerType;
    public int AttackerHealthPercentRemaining;
    public int AttackerTimeTaken;
    public int Rank;
}
