/*
 * Reads per-attacker matchup lines and records each pairing in both directions: the defender,
 * health and time go into the attacker's RelativeStrengths, and the same numbers go into the
 * defender's RelativeWeaknesses. Either object is created the first time that type appears.
 * Ranking runs only once every line has been read, so it sees all the data. A missing file leaves
 * every set null.
 */
using System;
using System.IO;

public partial class DatabaseContent {
    /// <summary>
    /// Fills each unit type's relative strengths and weaknesses from UnitRelative.dat, the data
    /// file the unit relative chart export writes: one line per attacker,
    /// "attacker|defender,health,time:defender,health,time". Types absent from the file keep null.
    /// </summary>
    public static void LoadUnitRelativeStrengths() {
        string path = Configuration.GetLocalApplicationDataFolder() + "UnitRelative.dat";
        if ( !File.Exists( path ) )
            return;
        foreach ( string line in File.ReadAllLines( path ) ) {
            string[] sides = line.Split( '|' );
            // A line with no '|' or an empty defender list, such as "5|", is skipped.
            if ( sides.Length < 2 || sides[1] == string.Empty )
                continue;
            ForegroundObjectType attacker = (ForegroundObjectType)Convert.ToInt32( sides[0] );
            foreach ( string entry in sides[1].Split( ':' ) ) {
                string[] parts = entry.Split( ',' );
                // An entry "7,120,30" gives defender type 7, health 120 and time 30.
                ForegroundObjectType defender = (ForegroundObjectType)Convert.ToInt32( parts[0] );
                int health = Convert.ToInt32( parts[1] );
                int time = Convert.ToInt32( parts[2] );
                if ( ImmutableUnitTypes[(int)attacker].RelativeStrengths == null )
                    ImmutableUnitTypes[(int)attacker].RelativeStrengths = new RelativeStrengths( attacker );
                ImmutableUnitTypes[(int)attacker].RelativeStrengths.AddAgainstType( defender, health, time );
                if ( ImmutableUnitTypes[(int)defender].RelativeWeaknesses == null )
                    ImmutableUnitTypes[(int)defender].RelativeWeaknesses = new RelativeWeaknesses( defender );
                ImmutableUnitTypes[(int)defender].RelativeWeaknesses.AddAgainstType( attacker, health, time );
            }
        }
        // Slots in ImmutableUnitTypes that are null are skipped.
        foreach ( ForegroundUnitTypeImmutable immutable in ImmutableUnitTypes ) {
            if ( immutable != null && immutable.RelativeStrengths != null )
                immutable.RelativeStrengths.RankAgainstTypes();
            if ( immutable != null && immutable.RelativeWeaknesses != null )
                immutable.RelativeWeaknesses.RankAgainstTypes();
        }
    }
}
