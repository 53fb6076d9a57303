/// <summary>
/// The role a human player picks in the lobby. HumanPlayerRoleData.Lookup holds one entry for
/// each of the five values.
/// </summary>
public enum HumanPlayerRole
{
    None = 0,
    Normal = 1,
    HelperOnly = 2,
    FreeAgent = 3,
    NormalAndFreeAgent = 4,
}
