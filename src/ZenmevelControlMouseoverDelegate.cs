/// <summary>
/// A callback that takes no arguments and returns nothing, used for control mouseovers.
/// </summary>
public delegate void ZenmevelControlMouseoverDelegate();
