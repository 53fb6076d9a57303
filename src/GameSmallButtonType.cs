/// <summary>
/// What a small game button does: zoom steps, planet priority levels, flares, the minimap and
/// galaxy map controls, find and notes.
/// </summary>
public enum GameSmallButtonType
{
    Zoom0 = 0,
    Zoom1,
    Zoom2,
    Zoom3,
    Priority0,
    Priority1,
    Priority2,
    Priority3,
    Priority4,
    Priority5,
    Priority6,
    Priority7,
    Priority8,
    Priority9,
    FlareGalaxy,
    Flare,
    DisplayMinimap,
    FindGalaxy,
    NotesGalaxy,
    Map,
    MinimapPlus,
    MinimapMinus
}
