using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A small button over the game that opens the message log (the chat tab of the stats window). Its
/// text says when messages have come in since the log was last opened; opening it marks them
/// read.
/// </summary>
public class MessageLogButtonWindow : AbstractZenmevelWindow
{
    public static MessageLogButtonWindow Instance = new MessageLogButtonWindow();

    private ZenmevelButton logButton;
    private bool lastHadNewMessage;

    private MessageLogButtonWindow() : base( WindowOrderTier.Bottom )
    {
        this.IsPaletteStyleWindow = true;
        this.AllowsDragging = false;
        this.CountsAsMainMenuWindow = false;
    }

    protected override void SubclassReinitializeForNewGame()
    {
        this.lastHadNewMessage = false;
    }

    protected override void SubclassInit()
    {
        this.logButton = this.AddButton( 150, 26, Language.Current.GetValue( "MessageLog" ), delegate
        {
            Game.Instance.PlaySound( "TabChange", SoundType.Interface );
            List<TextLine> messages = ZenmevelGUIManager.Instance.LocalMessages;
            for ( int i = 0; i < messages.Count; i++ )
                messages[i].IsNew = false;
            InGameStatsWindow.Instance.Show( InGameStatsWindow.StatsWindowTab.Chat );
        } );
        this.SetFromControls();
    }

    /// <summary>
    /// Shown during a game, except in the lobby and under a HUD-suppressing window.
    /// </summary>
    public override void PerformPreGUILogic()
    {
        if ( GetIsGameHUDHidden() )
        {
            this.ShouldBeDrawnNextGUIFrame = false;
            return;
        }
        this.ShouldBeDrawnNextGUIFrame = true;
    }

    protected override bool SubclassPreRender()
    {
        bool hasNewMessage = ZenmevelGUIManager.Instance.HasNewMessage;
        if ( hasNewMessage != this.lastHadNewMessage )
        {
            this.lastHadNewMessage = hasNewMessage;
            this.logButton.SetText( Language.Current.GetValue( hasNewMessage ? "MessageLog_New" : "MessageLog" ) );
        }
        // Bottom-right corner.
        this.SetPosition( Game.Instance.ActualWidth - this.Bounds.width - 10, Game.Instance.ActualHeight - this.Bounds.height - 10 );
        return base.SubclassPreRender();
    }
}
