using UnityEngine;

/// <summary>
/// One cell of a grid: a text or an image. A cell drawn as a button can be clicked, which runs its
/// ClickDelegate and then the grid's OverallClickDelegate.
/// </summary>
public class ZenmevelGridCell
{
    public string Text = string.Empty;
    public GameImage Image;
    public bool ShouldDrawAsButton;
    public ZenmevelButtonClickDelegate ClickDelegate;
    public Color ForegoundColor = ColorMath.White;
    /// <summary>
    /// Filled behind the cell; fully transparent (the default) draws nothing.
    /// </summary>
    public Color BackgroundColor;
}
