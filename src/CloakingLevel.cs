/// <summary>
/// How hidden a cloaked unit is. The name is written to AI state text.
/// </summary>
public enum CloakingLevel
{
    None,
    Full,
}
