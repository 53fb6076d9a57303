/// <summary>
/// The background tint a game button is drawn with; GameButtonImage keeps one layered texture per
/// value.
/// </summary>
public enum GameButtonRenderStatus
{
    Normal = 0,
    Light,
    Red,
    Maroon,
    DisabledFull,
    DisabledLight,
    LightHardpointBuy,
    AdvancedLightHardpointBuy,
    MediumHardpointBuy,
    HeavyHardpointBuy
}
