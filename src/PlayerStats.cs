using System.Collections.Generic;

/// <summary>
/// A player's running statistics for the end-of-game and statistics screens: ships built, killed
/// and lost by type, resources gathered and spent, best rates and when each tech was unlocked.
/// </summary>
public class PlayerStats
{
    public readonly Dictionary<ForegroundObjectType, int> ShipsBuilt = new Dictionary<ForegroundObjectType, int>();
    public readonly Dictionary<ForegroundObjectType, int> ShipsKilled = new Dictionary<ForegroundObjectType, int>();
    public readonly Dictionary<ForegroundObjectType, int> ShipsLost = new Dictionary<ForegroundObjectType, int>();
    public readonly Dictionary<ForegroundObjectType, int> ShipsKilledBy = new Dictionary<ForegroundObjectType, int>();
    /// <summary>
    /// The game second each tech was unlocked at.
    /// </summary>
    public readonly Dictionary<TechType, int> TechTimes = new Dictionary<TechType, int>();

    public long MetalGatheredTotal;
    public long MetalGatheredRunningFractionalRawValue;
    public long MetalSpentTotal;
    public long MetalSpentRunningFractionalRawValue;
    public long KnowledgeGathered;
    public long KnowledgeSpent;
    public int BestMetalRate;
    public int BestKnowledgeRate;

    public int TotalShipsSold;
    public int TotalShipsGiven;
    public int TotalShipsReceived;
    public int TotalShipsReclaimed;

    /// <summary>
    /// Taken every few minutes: game second, stored metal, stored knowledge and ship count.
    /// </summary>
    public readonly List<long[]> Snapshots = new List<long[]>();

    public void LogBuiltShip( ForegroundObjectType Type )
    {
        int count;
        this.ShipsBuilt.TryGetValue( Type, out count );
        this.ShipsBuilt[Type] = count + 1;
    }

    /// <summary>
    /// Only the first unlock of a tech is kept.
    /// </summary>
    public void LogTechTime( TechType Type )
    {
        if ( !this.TechTimes.ContainsKey( Type ) )
            this.TechTimes[Type] = Game.Instance.GameSecond;
    }

    public void LogPlayerSnapshot( Player Player )
    {
        this.Snapshots.Add( new long[] { Game.Instance.GameSecond, Player.StoredMetal.IntValue, Player.StoredKnowledge, Player.AllMyShipCount } );
    }

    private static int Sum( Dictionary<ForegroundObjectType, int> Counts )
    {
        int total = 0;
        foreach ( KeyValuePair<ForegroundObjectType, int> pair in Counts )
            total += pair.Value;
        return total;
    }

    /// <summary>
    /// Military units are the mobile ones that attack, defensive ones attack without moving, and
    /// economic ones are all the rest.
    /// </summary>
    private static int SumOfRole( Dictionary<ForegroundObjectType, int> Counts, int Role )
    {
        int total = 0;
        foreach ( KeyValuePair<ForegroundObjectType, int> pair in Counts )
        {
            ForegroundUnitType unitType = DatabaseContent.UnitTypes[(int)pair.Key];
            if ( unitType == null )
                continue;
            int role;
            if ( unitType.AttackPower > 0 )
                role = unitType.MoveSpeed > 0 ? 0 : 1;
            else
                role = 2;
            if ( role == Role )
                total += pair.Value;
        }
        return total;
    }

    public int TotalShipsBuilt { get { return Sum( this.ShipsBuilt ); } }
    public int TotalShipsKilled { get { return Sum( this.ShipsKilled ); } }
    public int TotalShipsLost { get { return Sum( this.ShipsLost ); } }

    /// <summary>
    /// Kills per loss in percent: 150 means three kills for every two losses. With no losses it is
    /// the kills times 100.
    /// </summary>
    public int KillToLossRatio
    {
        get
        {
            int lost = this.TotalShipsLost;
            return this.TotalShipsKilled * 100 / ( lost > 0 ? lost : 1 );
        }
    }

    public int PercentSurvivingShips
    {
        get
        {
            int built = this.TotalShipsBuilt;
            if ( built <= 0 )
                return 100;
            int surviving = built - this.TotalShipsLost;
            return ( surviving < 0 ? 0 : surviving ) * 100 / built;
        }
    }

    public int MilitaryShipsBuilt { get { return SumOfRole( this.ShipsBuilt, 0 ); } }
    public int MilitaryShipsKilled { get { return SumOfRole( this.ShipsKilled, 0 ); } }
    public int MilitaryShipsLost { get { return SumOfRole( this.ShipsLost, 0 ); } }
    public int DefensiveShipsBuilt { get { return SumOfRole( this.ShipsBuilt, 1 ); } }
    public int DefensiveShipsKilled { get { return SumOfRole( this.ShipsKilled, 1 ); } }
    public int DefensiveShipsLost { get { return SumOfRole( this.ShipsLost, 1 ); } }
    public int EconomicShipsBuilt { get { return SumOfRole( this.ShipsBuilt, 2 ); } }
    public int EconomicShipsKilled { get { return SumOfRole( this.ShipsKilled, 2 ); } }
    public int EconomicShipsLost { get { return SumOfRole( this.ShipsLost, 2 ); } }
}
