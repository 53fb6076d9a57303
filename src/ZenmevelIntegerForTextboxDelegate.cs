/// <summary>
/// Returns an integer worked out for the given ZenmevelTextbox.
/// </summary>
public delegate int ZenmevelIntegerForTextboxDelegate( ZenmevelTextbox Textbox );
