/// <summary>
/// The bottom-of-screen window a game button belongs to. GameButtonWindow builds one window for
/// each value from Global up to Length, in this order, and stacks them upward from the screen
/// bottom; None (the default) has no window.
/// </summary>
public enum GameButtonCategory
{
    None = 0,
    Global,
    ShipSpecific,
    BuyOrTech,
    BuyQueue,
    Length
}
