/// <summary>
/// Situations in which a key binding may fire. Indexes InputBindings.ActiveInputContexts, which
/// Game.CheckInput rebuilds every frame for all 14 values.
/// </summary>
public enum InputContext
{
    Base,
    InGame,
    GalaxyView,
    PlanetView,
    AnythingSelected,
    ChampionSelected,
    ContextMenu_TopLevel,
    ContextMenu_Selection_TopLevel,
    ContextMenu_MapButton,
    ContextMenu_SpecialMove,
    ContextMenu_SpecialUnload,
    ContextMenu_ArcPlace,
    ContextMenu_GiveResources,
    ContextMenu_SwitchGalaxyLayout
}
