/// <summary>
/// A button of the game HUD (GameButton, GameSmallButton). The popup listbox keeps the one that
/// opened it.
/// </summary>
public interface IGameButton
{
}
