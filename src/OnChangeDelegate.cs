/// <summary>
/// A callback handed two strings, the old text then the new, returning nothing.
/// </summary>
public delegate void OnChangeDelegate( string OldText, string NewText );
