/*
 * Turns a mission's type, target planet number and object type to build into a comma-separated
 * string of integers and back. For example, values 2, 5 and 7 become "2,5,7".
 */
using System;
using Steamworks;
using Zenmevel.Universal;

public class AISubroutineMissionDescription
{
    public readonly AISubroutineMissionType MissionType;
    public readonly ForegroundObjectType ObjectTypeToConstruct;
    public readonly int MissionLocationPlanetNumber = -1;

    public AISubroutineMissionDescription( AISubroutineMissionType MissionType, int MissionLocationPlanetNumber, ForegroundObjectType ObjectTypeToConstruct )
    {
        this.MissionType = MissionType;
        this.MissionLocationPlanetNumber = MissionLocationPlanetNumber;
        this.ObjectTypeToConstruct = ObjectTypeToConstruct;
    }

    /// <summary>
    /// Expects the three fields in the order SerializeToString writes them. Fewer than three fields
    /// throws an index exception, and a non-numeric field makes Convert.ToInt32 throw.
    /// </summary>
    public AISubroutineMissionDescription( string Source )
    {
        string[] Split = Source.Split( new char[] { ',' } );
        MissionType = (AISubroutineMissionType)Convert.ToInt32( Split[ 0 ] );
        MissionLocationPlanetNumber = Convert.ToInt32( Split[ 1 ] );
        ObjectTypeToConstruct = (ForegroundObjectType)Convert.ToInt32( Split[ 2 ] );
    }

    public string SerializeToString()
    {
        return (int)MissionType + "," + MissionLocationPlanetNumber + "," + (int)ObjectTypeToConstruct;
    }
}
