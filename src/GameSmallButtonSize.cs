/// <summary>
/// The side length of a small game button: Normal (23 pixels) or Half (14 pixels).
/// </summary>
public enum GameSmallButtonSize
{
    Normal = 0,
    Half
}
