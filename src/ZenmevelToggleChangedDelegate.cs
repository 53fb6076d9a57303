/// <summary>
/// A handler type that receives the new bool value and returns a bool.
/// </summary>
public delegate bool ZenmevelToggleChangedDelegate( bool NewValue );
