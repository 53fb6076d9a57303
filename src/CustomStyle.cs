/// <summary>
/// Index into the custom styles of the GUI skin (MainCameraLogic.Instance.CurrentSkin.customStyles).
/// </summary>
public enum CustomStyle
{
    PlanetaryButton = 1,
    /// <summary>
    /// The highlighted style of a selected tab or item button.
    /// </summary>
    Tab = 8
}
