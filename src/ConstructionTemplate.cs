using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// A saved arrangement of units to place in one go: each placement is an offset from the cursor and
/// the type placed there.
/// </summary>
public class ConstructionTemplate
{
    public readonly List<RefPair<ZenmevelPoint, ForegroundObjectType>> UnitPlacements = new List<RefPair<ZenmevelPoint, ForegroundObjectType>>();

    /// <summary>
    /// Written as "x,y,type" per placement, joined with ';', so it holds no '|' or line break of the
    /// settings file around it.
    /// </summary>
    public void WriteStateToStringBuilder( StringBuilder Builder )
    {
        for ( int i = 0; i < this.UnitPlacements.Count; i++ )
        {
            RefPair<ZenmevelPoint, ForegroundObjectType> placement = this.UnitPlacements[i];
            if ( i > 0 )
                Builder.Append( ';' );
            Builder.Append( placement.LeftItem.X ).Append( ',' ).Append( placement.LeftItem.Y ).Append( ',' ).Append( (int)placement.RightItem );
        }
    }

    public static ConstructionTemplate ReadFromStateString( string StateString )
    {
        ConstructionTemplate template = new ConstructionTemplate();
        if ( StateString.Length == 0 )
            return template;
        string[] placements = StateString.Split( ';' );
        for ( int i = 0; i < placements.Length; i++ )
        {
            string[] parts = placements[i].Split( ',' );
            if ( parts.Length < 3 )
                continue;
            template.UnitPlacements.Add( new RefPair<ZenmevelPoint, ForegroundObjectType>(
                ZenmevelPoint.Create( Convert.ToInt32( parts[0] ), Convert.ToInt32( parts[1] ) ), (ForegroundObjectType)Convert.ToInt32( parts[2] ) ) );
        }
        return template;
    }
}
