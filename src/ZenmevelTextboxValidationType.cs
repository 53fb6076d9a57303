/// <summary>
/// How a textbox filters typed text. NONE is the default of a new textbox.
/// </summary>
public enum ZenmevelTextboxValidationType
{
    NONE,
    INTEGER,
    SERIALIZATION_SAFE_TEXT
}
