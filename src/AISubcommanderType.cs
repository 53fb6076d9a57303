/// <summary>
/// The style of an AI guard post group commander. The value indexes AISubcommanderTypeData.Lookup
/// (Length slots), its name picks the guard post types, and it is written to save files.
/// </summary>
public enum AISubcommanderType
{
    None = 0,
    Normal,
    Obstructionist,
    KnifeFighter,
    Lobber,
    Bunkerer,
    RudeGesture,
    Paranoid,
    Length,
}
