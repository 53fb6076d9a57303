/*
 * Shows a top-tier chat entry popup with a message label, a textbox and Cancel/Send buttons. Show
 * builds the controls on first use, hides visible interrupt windows, then clears and focuses the
 * textbox. Send forwards non-empty text as in-game chat, after handling two special texts, and
 * closes the popup. LastDrawnTime is refreshed on every Show call and every render.
 */
using System;
using UnityEngine;


public class ChatPopup : AbstractZenmevelWindow
{
    public static ChatPopup Instance = new ChatPopup();


    public string Content = string.Empty;

    /// <summary>
    /// Starts one minute in the past; Show and each render update it.
    /// </summary>
    public DateTime LastDrawnTime = DateTime.Now.AddMinutes( -1.0 );

    private ZenmevelLabel label;
    private ZenmevelTextbox txtInput;
    private ZenmevelButton btnConfirm;
    private ZenmevelButton btnCancel;
    

    /// <summary>
    /// Top-tier palette-style window that cannot be dragged and does not count as a main menu
    /// window.
    /// </summary>
    private ChatPopup() : base( WindowOrderTier.Top )
    {
        this.IsPaletteStyleWindow = true;
        this.CountsAsMainMenuWindow = false;
        this.AllowsDragging = false;
        this.ShouldEnforceStrictEventHandlingByZOrderIfMouseIsInsideThisWindow = false;
    }

    protected override void SubclassReinitializeForNewGame()
    {
        this.Content = string.Empty;
    }

    protected override void SubclassInit()
    {
        ToolbarText = Language.Current.GetValue( "WindowHeader_Chat" );

        // Starts at 20x20 and is resized to the measured Content text in SubclassPreShow.
        this.label = this.AddLabel(20, 20, this.Content);
        this.IsAlwaysOnTop = true;
        CanBeAutoClosed = false;

        this.Content = string.Empty;

        // While displayed, the textbox takes all input and becomes the active textbox whenever
        // visible.
        this.txtInput = this.AddTextbox(300, 26, string.Empty);
        this.txtInput.ShouldCaptureAllInputWhileDisplayed = true;
        this.txtInput.ShouldAlwaysBecomeActiveTextboxWhenVisible = true;

        this.BeginRow();
        this.btnCancel = this.AddButton( 200, 26, Language.Current.GetValue( "Cancel" ),  new ZenmevelButtonClickDelegate(ChatPopup_Cancel));
        this.btnConfirm = this.AddButton( 200, 26, Language.Current.GetValue( "Send" ),  new ZenmevelButtonClickDelegate(ChatPopup_Send));
        this.EndRow();

        this.SetFromControls();
        this.CenterWindow();
    }

    public void ChatPopup_Cancel()
    {
        this.ShouldBeDrawnNextGUIFrame = false;
    }

    /// <summary>
    /// Null or empty text sends nothing, but the popup still closes.
    /// </summary>
    public void ChatPopup_Send()
    {
        string chatText = this.txtInput.GetText();
        if (chatText != null && chatText != string.Empty)
        {
            // One exact text marks the first achievement, from Detrencher_Bronze upward, that is
            // not yet complete; the break stops after one. Another text triggers an AI voice
            // command.
            if (chatText == "grabtagyambottle")
            {
                // Award a bogus achievement
                for (AchievementType achType = AchievementType.Detrencher_Bronze; achType < AchievementType.Length; achType++)
                {
                    if (Achievement.GetIsAlreadyComplete(achType, true) == false)
                    {
                        Achievement.ImmediatelyMarkComplete(achType);
                        break;
                    }
                }
            }
            else if (chatText == "talktome")
            {
                Game.Instance.SendAIVoiceCommand(AIVoiceCommand.HumanPlanetLost);
            }
            // Runs for the special texts too, so they are also sent as chat.
            Game.Instance.ComposeAndSendIngameChat(chatText);
        }

        this.ShouldBeDrawnNextGUIFrame = false;
    }

    protected override void SubclassPreShow()
    {
        // Text is measured at width 450 in the LightNormal font, and the label takes exactly that
        // size.
        ZenmevelSize measure = Game.Instance.renderer.MeasureGUIText(this.Content, 450, FontType.LightNormal);
        this.label.childBounds.width = (float)measure.Width;
        this.label.childBounds.height = (float)measure.Height;
        this.label.SetText( this.Content, FontType.LightNormal);

        // Textbox and buttons are stacked below the label with 10-pixel gaps.
        this.txtInput.childBounds.y = this.label.childBounds.yMax + 10f;
        this.txtInput.childBounds.x = this.label.childBounds.x;

        this.btnConfirm.childBounds.y = this.txtInput.childBounds.yMax + 10f;
        this.btnCancel.childBounds.y = this.txtInput.childBounds.yMax + 10f;

        // Recomputes Bounds so the horizontal centering below uses the new window width.
        this.SetFromControls();

        this.txtInput.childBounds.x = (this.Bounds.width - this.txtInput.childBounds.width) / 2f;
        this.btnConfirm.childBounds.x = this.btnCancel.childBounds.xMax + 10f;
        this.btnCancel.childBounds.x = (this.Bounds.width - this.btnConfirm.childBounds.width - this.btnCancel.childBounds.width - 10f) / 2f;
    }

    protected override bool SubclassPreRender()
    {
        this.CenterWindow();
        this.LastDrawnTime = DateTime.Now;
        return base.SubclassPreRender();
    }

    /// <summary>
    /// LastDrawnTime is refreshed even when the popup is already showing.
    /// </summary>
    public void Show()
    {
        this.LastDrawnTime = DateTime.Now;
        if (this.ShouldBeDrawnNextGUIFrame == false)
        {
            if (this.HasInitialized == false)
            {
                PreShow();
            }
            ZenmevelGUIManager.Instance.HideAnyVisibleInterruptWindows();        	
            this.ShouldBeDrawnNextGUIFrame = true;

            this.txtInput.SetText( string.Empty );
            this.txtInput.SetFocus();
        }
    }
}
