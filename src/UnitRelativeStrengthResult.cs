/*
 * Holds the outcome of one simulated fight between an attacking and a defending unit type: time
 * taken, percent health remaining and ships remaining. It round-trips as one comma-separated line
 * of five integers.
 */
using System;
using System.Text;

public class UnitRelativeStrengthResult
{
    public ForegroundObjectType AttackingType;
    public ForegroundObjectType DefendingType;
    public int TimeTaken;
    public int HealthPercentRemaining;
    public int ShipsRemaining;

    public UnitRelativeStrengthResult(ForegroundObjectType AttackingType, ForegroundObjectType DefendingType)
    {
        this.AttackingType = AttackingType;
        this.DefendingType = DefendingType;
    }

    public void CreateStateString( StringBuilder Builder )
    {
        // A newline goes before every result except the first in the builder, so each result takes
        // one line, such as "3,7,120,45,2".
        if ( Builder.Length > 0 )
            Builder.AppendLine();

        Builder.Append( ( (int)AttackingType ).ToString() ) ;
        Builder.Append( "," ) ;
        Builder.Append( ( (int)DefendingType ).ToString() ) ;
        Builder.Append( "," ) ;
        Builder.Append( TimeTaken.ToString() );
        Builder.Append( "," ) ;
        Builder.Append( HealthPercentRemaining.ToString() ) ;
        Builder.Append( "," ) ;
        Builder.Append( ShipsRemaining.ToString() );
    }

    public static UnitRelativeStrengthResult CreateFromStateString( String StateString )
    {
        if ( StateString == String.Empty )
            return null;

        // Reads the fields by position in write order. An empty string gives null, and a line with
        // fewer than five fields throws on the missing index.
        string[] parts = StateString.Split( ',' );

        return new UnitRelativeStrengthResult( (ForegroundObjectType)Convert.ToInt32( parts[ 0 ] ), (ForegroundObjectType)Convert.ToInt32( parts[ 1 ] ) ) { 
            TimeTaken = Convert.ToInt32(parts[2]), HealthPercentRemaining = Convert.ToInt32(parts[3]), ShipsRemaining = Convert.ToInt32(parts[4])
        };
    }

}
