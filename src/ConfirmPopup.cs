/*
 * Shows a modal confirmation popup with a message, OK and Cancel buttons, and a third button that
 * appears only when a third-option callback is given. Show stores the message, callbacks and
 * button texts, and snapshots which other windows are visible. PerformLayoutFromContent stacks the
 * buttons under the measured message and centers them. Each click handler ignores clicks while
 * hidden, runs its callback if one is set, and hides the popup. The confirm callback can keep the
 * popup open by setting ShouldStayShowingAfterProcessingConfirmClick.
 */
using System.Collections.Generic;
using UnityEngine;

public class ConfirmPopup : AbstractZenmevelWindow
{
    public static ConfirmPopup Instance = new ConfirmPopup();


    public ZenmevelButtonClickDelegate ConfirmClickedDelegate;
    /// <summary>
    /// Reset to false before each confirm callback; a callback sets it to true to keep the popup
    /// open, and the handler then clears it again.
    /// </summary>
    public bool ShouldStayShowingAfterProcessingConfirmClick;
    private ZenmevelButtonClickDelegate CancelClickedDelegate;
    private ZenmevelButtonClickDelegate ThirdOptionClickedDelegate;

    public string Content = string.Empty;

    /// <summary>
    /// Other windows visible at the last Show; refilled on each Show and emptied on a new game.
    /// </summary>
    private readonly List<AbstractZenmevelWindow> windowsVisibleOnLastShow = new List<AbstractZenmevelWindow>();

    private ZenmevelLabel label;
    private ZenmevelButton btnConfirm;
    private ZenmevelButton btnCancel;
    private ZenmevelButton btnThirdOption;


    /// <summary>
    /// Modal interrupt popup in the bottom tier that blocks other input and darkens the area around
    /// it.
    /// </summary>
    private ConfirmPopup() : base( WindowOrderTier.Bottom )
    {
        this.IsPopupAndShouldPreventOtherInput = true;
        this.IsPaletteStyleWindow = true;
        this.CountsAsMainMenuWindow = false;
        this.IsInterruptWindow = true;
        this.IsCenteredDarkness = true;
    }

    protected override void SubclassReinitializeForNewGame()
    {
        this.Content = string.Empty;
        this.windowsVisibleOnLastShow.Clear();
    }

    protected override void SubclassInit()
    {
        this.label = this.AddLabel(20, 20, this.Content);

        this.btnConfirm = this.AddButton(200, 26, Language.Current.GetValue("OK"), new ZenmevelButtonClickDelegate(HandleConfirmClick));
        this.btnCancel = this.AddButton(200, 26, Language.Current.GetValue("Cancel"), new ZenmevelButtonClickDelegate(HandleCancelClick));
        // Placeholder text; the button stays hidden unless a third-option callback is set.
        this.btnThirdOption = this.AddButton(200, 26, "(default)", new ZenmevelButtonClickDelegate(HandleThirdOptionClick));

        this.SetFromControls();
        this.CenterWindow();
    }

    protected override void SubclassPreShow()
    {
        PerformLayoutFromContent();
    }

    /// <summary>
    /// Message width is capped at 450 pixels; buttons follow in a column with 10-pixel gaps, then
    /// all are centered horizontally.
    /// </summary>
    public void PerformLayoutFromContent()
    {
        ZenmevelSize measure = Game.Instance.renderer.MeasureGUIText(this.Content, 450, FontType.LightNormal);
        this.label.childBounds.width = (float)measure.Width;
        this.label.childBounds.height = (float)measure.Height;
        this.label.SetText( this.Content, FontType.LightNormal);

        this.btnConfirm.childBounds.y = this.label.childBounds.yMax + 10f;
        this.btnConfirm.childBounds.x = this.label.childBounds.x;
        ZenmevelButton lastControl = this.btnConfirm;

        // Visibility and enabled state both follow whether a third-option callback exists.
        this.btnThirdOption.IsVisible = this.btnThirdOption.IsEnabled = !( this.ThirdOptionClickedDelegate == null );
        if ( this.btnThirdOption.IsVisible == true )
        {
            this.btnThirdOption.childBounds.y = this.btnConfirm.childBounds.yMax + 10f;
            this.btnThirdOption.childBounds.x = this.btnConfirm.childBounds.x;
            lastControl = this.btnThirdOption;
        }

        // Cancel is always last. With 26-pixel buttons and a label ending at 60, OK sits at 70,
        // the third option at 106 and Cancel at 142; without the third option, Cancel sits at 106.
        this.btnCancel.childBounds.y = lastControl.childBounds.yMax + 10f;
        this.btnCancel.childBounds.x = lastControl.childBounds.x;

        // Bounds must be recomputed before the horizontal centering reads Bounds.width.
        this.SetFromControls();

        this.btnConfirm.childBounds.x = (this.Bounds.width - this.btnConfirm.childBounds.width) / 2f;
        this.btnCancel.childBounds.x = (this.Bounds.width - this.btnCancel.childBounds.width) / 2f;
        if (this.btnThirdOption.IsVisible == true)
        {
            this.btnThirdOption.childBounds.x = (this.Bounds.width - this.btnThirdOption.childBounds.width) / 2f;
        }
    }

    protected override bool SubclassPreRender()
    {
        this.CenterWindow();
        return base.SubclassPreRender();
    }

    /// <summary>
    /// Two-callback form with default button texts and no third option.
    /// </summary>
    public void Show(string Content, ZenmevelButtonClickDelegate ConfirmClickedDelegate, ZenmevelButtonClickDelegate CancelClickedDelegate)
    {
        this.Show(Content, ConfirmClickedDelegate, null, CancelClickedDelegate, null, null, null);
    }
    public void Show(string Content, ZenmevelButtonClickDelegate ConfirmClickedDelegate, string CustomConfirmButtonContent, ZenmevelButtonClickDelegate CancelClickedDelegate, string CustomCancelButtonContent, ZenmevelButtonClickDelegate ThirdOptionClickedDelegate, string CustomThirdOptionButtonContent)
    {
        // Ignored while already showing, so a second call keeps the first message and callbacks.
        if (this.ShouldBeDrawnNextGUIFrame == false)
        {
            if (this.HasInitialized == false)
            {
                PreShow();
            }

            // Store which other windows are visible at the time of showing
            this.windowsVisibleOnLastShow.Clear();
            // Snapshots every other window visible at this moment.
            foreach (AbstractZenmevelWindow window in ZenmevelGUIManager.Instance.AllWindows)
            {
                if (window.ShouldBeDrawnNextGUIFrame == true && window != this)
                {
                    this.windowsVisibleOnLastShow.Add(window);
                }
            }

            this.Content = Content;
            this.ConfirmClickedDelegate = ConfirmClickedDelegate;
            this.CancelClickedDelegate = CancelClickedDelegate;
            this.ThirdOptionClickedDelegate = ThirdOptionClickedDelegate;
            // A null custom text restores the default, so text from an earlier call does not carry
            // over.
            if (CustomConfirmButtonContent == null)
            {
                this.btnConfirm.SetText(Language.Current.GetValue("OK"));
            }
            else
            {
                this.btnConfirm.SetText(CustomConfirmButtonContent);
            }
            if (CustomCancelButtonContent == null)
            {
                this.btnCancel.SetText(Language.Current.GetValue("Cancel"));
            }
            else
            {
                this.btnCancel.SetText(CustomCancelButtonContent);
            }
            if (CustomThirdOptionButtonContent == null)
            {
                this.btnThirdOption.SetText("(default)");
            }
            else
            {
                this.btnThirdOption.SetText(CustomThirdOptionButtonContent);
            }
            this.ShouldBeDrawnNextGUIFrame = true;
        }
    }
    public void HandleConfirmClick()
    {
        // Clicks arriving while the popup is hidden are dropped.
        if ( this.ShouldBeDrawnNextGUIFrame == false ) return;

        ShouldStayShowingAfterProcessingConfirmClick = false;
        if (this.ConfirmClickedDelegate != null)
        {
            this.ConfirmClickedDelegate();
        }
        if ( ShouldStayShowingAfterProcessingConfirmClick == true )
        {
            ShouldStayShowingAfterProcessingConfirmClick = false; // and don't do anything else, this is the flag for "don't close the window right now"
        }
        else
        {
            this.ShouldBeDrawnNextGUIFrame=false;
        }
    }
    public void HandleCancelClick()
    {
        if ( this.ShouldBeDrawnNextGUIFrame == false ) return;

        if (this.CancelClickedDelegate != null)
        {
            this.CancelClickedDelegate();
        }
        // Closes whether or not a cancel callback was set.
        this.ShouldBeDrawnNextGUIFrame = false;
    }
    public void HandleThirdOptionClick()
    {
        if ( this.ShouldBeDrawnNextGUIFrame == false ) return;

        if ( ThirdOptionClickedDelegate != null)
        {
            this.ThirdOptionClickedDelegate();
        }
        this.ShouldBeDrawnNextGUIFrame = false;
    }
}
