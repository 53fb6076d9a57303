/// <summary>
/// The base game and the six expansions. The value indexes CurrentOptions.EnabledExpansions and
/// Game.ExpansionStatusesInternal (Length slots), names the Expansions/<n>/ folder and the
/// "Expansion<n>NamePart" text, and is written to save files.
/// </summary>
public enum Expansion
{
    None = 0,
    ZenithRemnant = 1,
    ChildrenOfNeinzul = 2,
    LightOfTheSpire = 3,
    AncientShadows = 4,
    Vengeance = 5,
    DestroyerOfWorlds = 6,

    // Count of the values above; also marks content that no expansion may enable (deprecated).
    Length = 7,
}
