/// <summary>
/// Takes no arguments; button and grid-cell clicks queue one with ZenmevelGUIManager.
/// </summary>
public delegate void ZenmevelButtonClickDelegate();
