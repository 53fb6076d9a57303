/// <summary>
/// Callback with no parameters and no result.
/// </summary>
public delegate void ZenmevelProcedureDelegate();
