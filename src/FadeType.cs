/// <summary>
/// Edge fade of an extended sprite's vertex colours.
/// </summary>
public enum FadeType
{
    None,
}
