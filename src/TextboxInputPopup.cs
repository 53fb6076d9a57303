/*
 * One shared popup that asks for a line of text. SubclassInit builds the prompt label, the textbox
 * and a Cancel/OK row once. SubclassPreShow fits the label to Content and stacks the textbox and
 * buttons under it, and each render re-centres the window. Show stores the prompt and delegate,
 * fills the box and makes the popup visible. OK hides it and passes the box's text to the stored
 * delegate, while Cancel only hides it.
 */
using UnityEngine;

/// <summary>
/// Asks for one line of text: a prompt, a textbox, OK and Cancel. OK hands the text to the
/// delegate given to Show.
/// </summary>
public class TextboxInputPopup : AbstractZenmevelWindow
{
    public static TextboxInputPopup Instance = new TextboxInputPopup();

    /// <summary>
    /// Prompt text that SubclassPreShow puts into the label.
    /// </summary>
    public string Content = string.Empty;

    /// <summary>
    /// Stays set after Cancel; the next Show replaces it and a new game clears it.
    /// </summary>
    private ContextMenuCaptureTextInputDelegate confirmDelegate;

    private ZenmevelLabel label;
    private ZenmevelTextbox txtInput;
    private ZenmevelButton btnConfirm;
    private ZenmevelButton btnCancel;

    private TextboxInputPopup() : base( WindowOrderTier.Top )
    {
        this.IsPaletteStyleWindow = true;
        this.CountsAsMainMenuWindow = false;
        this.AllowsDragging = false;
        this.ContainsTextbox = true;
    }

    protected override void SubclassReinitializeForNewGame()
    {
        this.Content = string.Empty;
        this.confirmDelegate = null;
    }

    protected override void SubclassInit()
    {
        this.label = this.AddLabel( 20, 20, this.Content );
        // The prompt wraps at 450 pixels.
        this.label.MaximumWidthForAutosizeToText = 450;

        this.txtInput = this.AddTextbox( 300, 26, string.Empty );
        this.txtInput.ShouldCaptureAllInputWhileDisplayed = true;
        this.txtInput.ShouldAlwaysBecomeActiveTextboxWhenVisible = true;

        this.BeginRow();
        this.btnCancel = this.AddButton( 145, 26, Language.Current.GetValue( "Cancel" ), delegate
        {
            this.ShouldBeDrawnNextGUIFrame = false;
        } );
        this.btnConfirm = this.AddButton( 145, 26, Language.Current.GetValue( "OK" ), new ZenmevelButtonClickDelegate( this.HandleConfirmClick ) );
        this.EndRow();

        this.SetFromControls();
        this.CenterWindow();
    }

    protected override void SubclassPreShow()
    {
        // The textbox goes 10 pixels below the prompt and the buttons 10 pixels below that.
        this.label.SetText( this.Content, FontType.LightNormal );
        this.label.AutosizeToText();

        // The positions follow the label's autosized height, so a longer, wrapped prompt pushes
        // the box and buttons down.
        this.txtInput.childBounds.y = this.label.childBounds.yMax + 10f;
        this.btnCancel.childBounds.y = this.txtInput.childBounds.yMax + 10f;
        this.btnConfirm.childBounds.y = this.txtInput.childBounds.yMax + 10f;
        // OK starts 10 pixels right of Cancel's right edge.
        this.btnConfirm.childBounds.x = this.btnCancel.childBounds.xMax + 10f;
        this.SetFromControls();
    }

    protected override bool SubclassPreRender()
    {
        // The window is re-centred on each render, so it stays centred when its size changes with
        // the prompt.
        this.CenterWindow();
        return base.SubclassPreRender();
    }

    /// <summary>
    /// Shows Prompt with StartingText in the box; ConfirmDelegate receives the text on OK.
    /// </summary>
    public void Show( string Prompt, string StartingText, ContextMenuCaptureTextInputDelegate ConfirmDelegate )
    {
        // PreShow builds the controls first, so txtInput exists before SetText below.
        if ( !this.HasInitialized )
            this.PreShow();
        this.Content = Prompt == null ? string.Empty : Prompt;
        this.confirmDelegate = ConfirmDelegate;
        this.txtInput.SetText( StartingText == null ? string.Empty : StartingText );
        this.ShouldBeDrawnNextGUIFrame = true;
        this.txtInput.SetFocus();
    }

    private void HandleConfirmClick()
    {
        // A click that comes after the popup is hidden is ignored, so the delegate runs at most
        // once per Show.
        if ( !this.ShouldBeDrawnNextGUIFrame )
            return;
        // The popup is hidden before the delegate runs, so a delegate that calls Show again leaves
        // the popup open.
        this.ShouldBeDrawnNextGUIFrame = false;
        if ( this.confirmDelegate != null )
            this.confirmDelegate( this.txtInput.GetText() );
    }
}
