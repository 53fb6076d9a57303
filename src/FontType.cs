/// <summary>
/// GUI text fonts; UnityRenderer.GetGUIStyle maps each one to a style on MainCameraLogic.
/// </summary>
public enum FontType
{
    Normal,
    NormalSmaller,
    LightNormal,
    LightNormalNowrap,
    LightSmall,
    BlackBig,
    BlackSemiSmall,
    BlackSmall,
    ChatText,
    MediumBold,
    MediumInfo,
    MediumSmallerInfo,
    MediumTooltip,
    SemiMiniscule,
    SmallBold,
    SmallInfo,
    TinyBold,
    TinyTiny,
    IngameOverlay,
    WinLossGiant,
}
