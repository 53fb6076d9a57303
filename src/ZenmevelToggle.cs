/*
 * A checkbox whose state flips on a click while enabled; the changed delegate can veto the change
 * by returning false, which flips it back. A non-empty label is drawn 20 px right of the box and 7
 * px lower.
 */
using UnityEngine;
using Zenmevel.Universal;

public class ZenmevelToggle : AbstractZenmevelControl {
  private bool isOn;
  private ZenmevelToggleChangedDelegate changedDelegate;
  private string labelText = string.Empty;

  public ZenmevelToggle() {
  }

  public void SetIsOn( bool NewValue ) {
    this.isOn = NewValue;
  }

  public bool GetIsOn() {
    return this.isOn;
  }

  public void SetLabelText( string NewLabelText ) {
    labelText = NewLabelText;
  }

  public void SetChangedDelegate( ZenmevelToggleChangedDelegate NewChangedDelegate ) {
    this.changedDelegate = NewChangedDelegate;
  }

  public override void Render( Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft ) {
    Rect bounds = this.GetBounds( ParentBounds );
    // GUI.Toggle returns the clicked state, so a mismatch with isOn means a click in this pass;
    // the click is ignored when the control is disabled.
    if ( this.isOn != GUI.Toggle( bounds, this.isOn, string.Empty ) && this.IsEnabled ) {
      this.isOn = !isOn;
      if ( this.changedDelegate != null && !this.changedDelegate( this.isOn ) ) {
        this.isOn = !isOn;
      }
    }
    if ( labelText != null && labelText != string.Empty ) {
      ZenmevelGUIManager.Instance.DrawTextViaRenderer( new Rect( bounds.x + 20, bounds.y + 7, bounds.width - 20, bounds.height ), labelText, FontType.LightNormalNowrap, false, false );
    }
    this.TryMouseoverEvent( bounds, MousePositionFromTopLeft );
  }
}
