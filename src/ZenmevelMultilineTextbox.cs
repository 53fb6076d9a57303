using UnityEngine;

/// <summary>
/// Text input over several lines. Like ZenmevelTextbox, only the active textbox is editable; the
/// others show their text as a label until clicked.
/// </summary>
public class ZenmevelMultilineTextbox : AbstractZenmevelControl
{
    private string content = string.Empty;
    private bool shouldSetFocusOnNextRender;

    private static int lastActiveTextboxNumber = 1;
    private int myTextboxNumber = -1;

    public ZenmevelMultilineTextbox()
    {
    }

    public void SetText( string NewText )
    {
        this.content = NewText == null ? string.Empty : NewText;
    }

    public string GetText()
    {
        return this.content;
    }

    /// <summary>
    /// Makes this the active textbox and gives it keyboard focus on the next draw.
    /// </summary>
    public void SetFocus()
    {
        ZenmevelGUIManager.Instance.ActiveTextbox = this;
        this.shouldSetFocusOnNextRender = true;
    }

    public override void Render( Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft )
    {
        Rect bounds = this.GetBounds( ParentBounds );
        if ( ZenmevelGUIManager.Instance.ActiveTextbox == this )
        {
            // A fresh control name on each activation, as in ZenmevelTextbox.
            if ( this.myTextboxNumber < 0 )
            {
                this.myTextboxNumber = ZenmevelMultilineTextbox.lastActiveTextboxNumber;
                ZenmevelMultilineTextbox.lastActiveTextboxNumber++;
            }
            GUI.SetNextControlName( "multitextb" + this.myTextboxNumber );
            string newText = GUI.TextField( bounds, this.content );
            if ( this.shouldSetFocusOnNextRender )
            {
                GUI.FocusControl( "multitextb" + this.myTextboxNumber );
                this.shouldSetFocusOnNextRender = false;
            }
            if ( this.IsEnabled )
                this.content = newText;
        }
        else
        {
            this.myTextboxNumber = -1;
            GUI.Label( bounds, this.content, MainCameraLogic.Instance.CurrentSkin.textField );
            if ( ZenmevelGUIManager.Instance.ExpandedDropdown == null && bounds.Contains( MousePositionFromTopLeft ) &&
                Event.current.isMouse && Event.current.type == EventType.MouseDown )
            {
                ZenmevelGUIManager.Instance.ActiveTextbox = this;
                this.shouldSetFocusOnNextRender = true;
            }
        }
        this.TryMouseoverEvent( bounds, MousePositionFromTopLeft );
    }
}
