/// <summary>
/// The map layout of a game. Names starting "EXP<n>_" belong to expansion n (MapStyleEntry reads the
/// number from the name); MapStyleEntry builds one entry for each value from Simple to 23, and the value
/// is written to save and settings files.
/// </summary>
public enum MapStyle
{
    Simple = 0,
    Simple_Hubs,
    Realistic,
    Realistic_Hubs,
    EXP1_Tree,
    EXP1_Spokes,
    EXP1_Snake,
    EXP1_Vines,
    EXP1_Lattice,
    EXP2_ConcentricCircles,
    EXP2_XShaped,
    EXP3_Grid,
    EXP3_Crosshatch,
    EXP3_MazeRecursiveBacktracker,
    EXP3_MazeRecursiveBacktrackerEasy,
    EXP3_MazeRecursiveBacktrackerAngled,
    EXP3_MazeRecursiveBacktrackerAngledEasy,
    EXP3_MazePrims,
    EXP3_MazePrimsAngled,
    EXP4_ClustersSimple,
    EXP4_ClustersMicrocosm,
    EXP5_Pie,
    EXP5_Honeycomb,
    EXP6_Cookie = 23,

    // Not a layout; outside the range MapStyleEntry builds.
    Unknown = 24,
}
