using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Shows the latest local messages (chat and game notices, ZenmevelGUIManager.LocalMessages) over
/// the game for a few seconds each, at the left above the button windows. The full log is the
/// chat tab of the stats window.
/// </summary>
public class MessagesWindow : AbstractZenmevelWindow
{
    public static MessagesWindow Instance = new MessagesWindow();

    /// <summary>
    /// How long a message stays up from the first frame it is shown, and how many show at once.
    /// </summary>
    private const int SECONDS_SHOWN = 10;
    private const int MAX_MESSAGES_SHOWN = 5;

    private readonly List<TextLine> messagesToShow = new List<TextLine>();
    private ZenmevelLabel messagesLabel;

    private MessagesWindow() : base( WindowOrderTier.Bottom )
    {
        this.IsPaletteStyleWindow = true;
        this.AllowsDragging = false;
        this.CountsAsMainMenuWindow = false;
        this.ShouldConsumeMouseClicksWithinThemBeforeGameDoes = false;
    }

    protected override void SubclassReinitializeForNewGame()
    {
        this.messagesToShow.Clear();
    }

    protected override void SubclassInit()
    {
        this.messagesLabel = this.AddLabel( 500, 20, string.Empty );
        this.messagesLabel.MaximumWidthForAutosizeToText = 500;
        this.SetFromControls();
    }

    /// <summary>
    /// Picks the messages still within their time; a message gets its time the first frame it is
    /// picked. Hidden when there are none, outside a game, in the lobby and under a HUD-suppressing
    /// window.
    /// </summary>
    public override void PerformPreGUILogic()
    {
        if ( GetIsGameHUDHidden() )
        {
            this.ShouldBeDrawnNextGUIFrame = false;
            return;
        }

        DateTime now = DateTime.Now;
        this.messagesToShow.Clear();
        List<TextLine> messages = ZenmevelGUIManager.Instance.LocalMessages;
        for ( int i = messages.Count - 1; i >= 0 && this.messagesToShow.Count < MAX_MESSAGES_SHOWN; i-- )
        {
            TextLine message = messages[i];
            if ( !message.IsDisplayUntilSet )
            {
                message.DisplayUntil = now.AddSeconds( SECONDS_SHOWN );
                message.IsDisplayUntilSet = true;
            }
            if ( message.DisplayUntil < now )
                break;
            this.messagesToShow.Insert( 0, message );
        }
        this.ShouldBeDrawnNextGUIFrame = this.messagesToShow.Count > 0;
    }

    protected override bool SubclassPreRender()
    {
        if ( this.messagesToShow.Count == 0 )
            return false;

        // Oldest first, so the newest message is at the bottom.
        StringBuilder builder = new StringBuilder();
        for ( int i = 0; i < this.messagesToShow.Count; i++ )
        {
            if ( i > 0 )
                builder.Append( "\n" );
            builder.Append( this.messagesToShow[i].DrawnText );
        }
        this.messagesLabel.SetText( builder.ToString(), FontType.LightNormal );
        this.messagesLabel.AutosizeToText();
        this.SetFromControls();

        // Above the topmost button window that is shown, or near the screen bottom.
        int bottom = Game.Instance.ActualHeight - 10;
        for ( int i = 0; i < GameButtonWindow.Instances.Count; i++ )
        {
            GameButtonWindow window = GameButtonWindow.Instances[i];
            if ( window.ShouldBeDrawnNextGUIFrame && window.Bounds.yMin - 15 < bottom )
                bottom = (int)window.Bounds.yMin - 15;
        }
        this.SetPosition( 10, bottom - this.Bounds.height );
        return base.SubclassPreRender();
    }
}
