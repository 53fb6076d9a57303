using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the small HUD buttons. In the galaxy view it is the column at the top left, inside the
/// galaxy border: the planet priority levels, the galaxy flare, find and notes
/// (Game.GalaxySmallButtons). In the planet view it sits at the right edge with the galaxy map,
/// flare, minimap and zoom buttons. Each button draws on its panel, shows its tooltip on mouseover
/// and acts through GameSmallButton.DoTypeClicked.
/// </summary>
public class GameSmallButtonWindow : AbstractZenmevelWindow
{
    public static GameSmallButtonWindow Instance = new GameSmallButtonWindow();

    /// <summary>
    /// Each button takes a 32 pixel square; its image and centre text are placed inside it.
    /// </summary>
    private const int CELL_SIDE_LENGTH = 32;
    private const int PADDING = 5;

    private readonly List<GameSmallButton> planetSmallButtons = new List<GameSmallButton>();
    private List<GameSmallButton> shownButtons;

    private GameSmallButtonWindow() : base( WindowOrderTier.Bottom )
    {
        this.IsPaletteStyleWindow = true;
        this.AllowsDragging = false;
        this.CountsAsMainMenuWindow = false;
    }

    protected override void SubclassReinitializeForNewGame()
    {
    }

    /// <summary>
    /// Hidden outside a game, in the lobby, during chart export and under a HUD-suppressing window.
    /// The buttons are built on the first frame with a renderer, which they need to measure their
    /// texts; the window is then sized and placed for the current view.
    /// </summary>
    public override void PerformPreGUILogic()
    {
        if ( GetIsGameHUDHidden() || Game.Instance.renderer == null )
        {
            this.ShouldBeDrawnNextGUIFrame = false;
            return;
        }

        this.EnsureButtonsExist( Game.Instance.renderer );
        this.shownButtons = Game.Instance.ShowGalaxyView ? Game.Instance.GalaxySmallButtons : this.planetSmallButtons;
        if ( this.shownButtons.Count == 0 )
        {
            this.ShouldBeDrawnNextGUIFrame = false;
            return;
        }

        this.SetSize( PADDING + CELL_SIDE_LENGTH + PADDING, PADDING + ( this.shownButtons.Count * CELL_SIDE_LENGTH ) + PADDING );
        // The galaxy column starts below the 64 pixel galaxy border; the planet view column is
        // centred on the right edge, left of the planetary summary while that shows there.
        float right = Zenmevel.Universal.PlanetarySummaryWindow.Instance.ShouldBeDrawnNextGUIFrame ? Zenmevel.Universal.PlanetarySummaryWindow.Instance.Bounds.x : Game.Instance.ActualWidth;
        if ( Game.Instance.ShowGalaxyView )
            this.SetPosition( 16, 64 + 10 );
        else
            this.SetPosition( right - this.Bounds.width - 10, ( Game.Instance.ActualHeight - this.Bounds.height ) / 2 );
        this.ShouldBeDrawnNextGUIFrame = true;
    }

    private void EnsureButtonsExist( UnityRenderer R )
    {
        if ( Game.Instance.GalaxySmallButtons.Count == 0 )
        {
            for ( GameSmallButtonType type = GameSmallButtonType.Priority0; type <= GameSmallButtonType.Priority9; type++ )
                Game.Instance.GalaxySmallButtons.Add( new GameSmallButton( 0, 0, type, R, GameSmallButtonSize.Normal ) );
            Game.Instance.GalaxySmallButtons.Add( new GameSmallButton( 0, 0, GameSmallButtonType.FlareGalaxy, R, GameSmallButtonSize.Normal ) );
            Game.Instance.GalaxySmallButtons.Add( new GameSmallButton( 0, 0, GameSmallButtonType.FindGalaxy, R, GameSmallButtonSize.Normal ) );
            GameSmallButton notes = new GameSmallButton( 0, 0, GameSmallButtonType.NotesGalaxy, R, GameSmallButtonSize.Normal );
            // The last button of the column closes the panel.
            notes.PanelDisplay = GameSmallButton.ButtonPanel.Bottom;
            Game.Instance.GalaxySmallButtons.Add( notes );
        }
        if ( this.planetSmallButtons.Count == 0 )
        {
            this.planetSmallButtons.Add( new GameSmallButton( 0, 0, GameSmallButtonType.Map, R, GameSmallButtonSize.Normal ) );
            this.planetSmallButtons.Add( new GameSmallButton( 0, 0, GameSmallButtonType.Flare, R, GameSmallButtonSize.Normal ) );
            this.planetSmallButtons.Add( new GameSmallButton( 0, 0, GameSmallButtonType.DisplayMinimap, R, GameSmallButtonSize.Normal ) );
            this.planetSmallButtons.Add( new GameSmallButton( 0, 0, GameSmallButtonType.MinimapPlus, R, GameSmallButtonSize.Half ) );
            this.planetSmallButtons.Add( new GameSmallButton( 0, 0, GameSmallButtonType.MinimapMinus, R, GameSmallButtonSize.Half ) );
            for ( GameSmallButtonType type = GameSmallButtonType.Zoom0; type <= GameSmallButtonType.Zoom3; type++ )
                this.planetSmallButtons.Add( new GameSmallButton( 0, 0, type, R, GameSmallButtonSize.Normal ) );
        }
    }

    protected override bool SubclassPreRender()
    {
        return this.shownButtons != null && this.shownButtons.Count > 0;
    }

    /// <summary>
    /// Draws each button in its cell, top to bottom: the panel behind it, its image and its centre
    /// text. A click queues the button's action, as window buttons do.
    /// </summary>
    protected override void SubclassCustomRender( UnityRenderer R, int WindowLeftX, int WindowTopY )
    {
        Vector2 mouse = Event.current.mousePosition;
        for ( int i = 0; i < this.shownButtons.Count; i++ )
        {
            GameSmallButton button = this.shownButtons[i];
            if ( !button.IsVisible )
                continue;
            float cellX = WindowLeftX + PADDING;
            float cellY = WindowTopY + PADDING + ( i * CELL_SIDE_LENGTH );

            Rect buttonRect = new Rect( cellX + button.DrawTopOffset.X, cellY + button.DrawTopOffset.Y, button.WidthHeight, button.WidthHeight );
            // The click area is laid down first, so the art is drawn over it.
            if ( GUI.Button( buttonRect, string.Empty ) )
            {
                GameSmallButton clickedButton = button;
                ZenmevelGUIManager.Instance.SetClickDelegateToBeCalled( delegate
                {
                    clickedButton.DoTypeClicked( ZenmevelMouseInput.NonGUIInstance.ForGUI_GetClickType() == ClickType.Left, true );
                } );
            }

            GameImage panel = null;
            switch ( button.PanelDisplay )
            {
                case GameSmallButton.ButtonPanel.Top:
                    panel = GameSmallButton.panelTop;
                    break;
                case GameSmallButton.ButtonPanel.Center:
                    panel = GameSmallButton.panelCenter;
                    break;
                case GameSmallButton.ButtonPanel.Bottom:
                    panel = GameSmallButton.panelBottom;
                    break;
            }
            if ( panel != null && panel.Texture != null )
                R.DrawGUITexture( panel.Texture, new Rect( cellX, cellY, CELL_SIDE_LENGTH, CELL_SIDE_LENGTH ) );

            if ( button.Image.Texture != null )
                R.DrawGUITexture( button.Image.Texture, buttonRect );
            if ( button.CenterText != string.Empty )
                ZenmevelGUIManager.Instance.DrawTextViaRenderer( new Rect( cellX + button.CenterTextPoint.X, cellY + button.CenterTextPoint.Y, CELL_SIDE_LENGTH, CELL_SIDE_LENGTH ), button.CenterText, FontType.SmallBold, false, false );

            button.hasMouseOver = buttonRect.Contains( mouse );
            if ( button.hasMouseOver )
            {
                button.RenderTypeMouseOver( R );
                if ( button.PopupText != null && button.PopupText != string.Empty )
                    ZenmevelGUIManager.Instance.AddLineToNextTooltip( button.PopupText );
            }
        }
    }
}
