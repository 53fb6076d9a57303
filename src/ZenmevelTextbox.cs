/*
 * Edits one line of text. While it is the manager's ActiveTextbox, it draws a live text or
 * password field under a fresh control name; otherwise it draws a plain label. A mouse-down on it,
 * SetAsActiveTextbox or the always-active flag makes it active, and any expanded dropdown removes
 * that status. Each edit must pass the chosen validation before it is stored, OnChangeDelegate
 * hears about changes that were kept, and GetText normalizes integers on the way out.
 */
using System;
using System.Linq;
using System.Xml;
using UnityEngine;
using Zenmevel.Universal;

public class ZenmevelTextbox : AbstractZenmevelControl {
  /// <summary>
  /// Zero or less disables the limit; otherwise the text must stay strictly shorter, so a limit of
  /// 10 allows nine characters. The INTEGER validation does not apply it.
  /// </summary>
  public int MaxTextLength;
  private ZenmevelTextboxValidationType validationType;
  private string content = string.Empty;
  public bool IsPasswordField;
  public bool ShouldCaptureAllInputWhileDisplayed;
  private ZenmevelIntegerForTextboxDelegate minimumValueDelegate;
  private ZenmevelIntegerForTextboxDelegate maximumValueDelegate;
  public OnChangeDelegate OnChangeDelegate;

  /// <summary>
  /// Static counter that hands out control-name numbers; every activation takes a new one, because
  /// MyTextboxNumber resets to -1 while inactive.
  /// </summary>
  private static int LastActiveTextboxNumber = 1;
  private int MyTextboxNumber = -1;
  private bool ShouldSetFocusOnNextRender = false;
  private int SetCursorToEndOfControlOnNextNumberOfRenders = 0;
  public bool ShouldAlwaysBecomeActiveTextboxWhenVisible;

  public ZenmevelTextbox() {
  }

  public void SetText( string NewText ) {
    this.content = NewText;
  }

  /// <summary>
  /// For INTEGER, returns the parsed value as text, so "007" gives "7", and unparsable content such
  /// as "" or "-" gives "0". Other validation types return the content unchanged.
  /// </summary>
  public string GetText() {
    if ( this.ValidationType == ZenmevelTextboxValidationType.INTEGER ) {
      int value;
      if ( int.TryParse( content, out value ) ) {
        return value.ToString();
      }
      return "0";
    } else if ( this.ValidationType == ZenmevelTextboxValidationType.SERIALIZATION_SAFE_TEXT ) {
      return content;
    }
    return content;
  }

  public ZenmevelTextboxValidationType ValidationType {
    get {
      return this.validationType;
    }
    set {
      this.validationType = value;
    }
  }

  public ZenmevelIntegerForTextboxDelegate MinimumValueDelegate {
    get {
      return this.minimumValueDelegate;
    }
    set {
      this.minimumValueDelegate = value;
    }
  }

  public ZenmevelIntegerForTextboxDelegate MaximumValueDelegate {
    get {
      return this.maximumValueDelegate;
    }
    set {
      this.maximumValueDelegate = value;
    }
  }

  public void SetFocus() {
    this.ShouldSetFocusOnNextRender = true;
  }

  /// <summary>
  /// Refused while any dropdown is expanded; focus is applied on the next Render.
  /// </summary>
  public void SetAsActiveTextbox() {
    if ( ZenmevelGUIManager.Instance.ActiveTextbox == this )
      return; //already active, do not reset focus
    //dont allow if an expanded dropdown
    if ( ZenmevelGUIManager.Instance.ExpandedDropdown != null )
      return;
    
    ZenmevelGUIManager.Instance.ActiveTextbox = this;
    this.ShouldSetFocusOnNextRender = true;
  }

  public override void Render( Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft ) {
    Rect bounds = this.GetBounds( ParentBounds );
    if ( ZenmevelGUIManager.Instance.ActiveTextbox == this ) {
      //we are active right now... 
      if ( MyTextboxNumber < 0 ) {
        MyTextboxNumber = ZenmevelTextbox.LastActiveTextboxNumber;
        ZenmevelTextbox.LastActiveTextboxNumber++;
      }
      // The name is set just before the field is declared, so FocusControl below can find it.
      GUI.SetNextControlName( "textb"+MyTextboxNumber );
      string oldText = this.content;
      string newText = string.Empty;
      if ( this.IsPasswordField )
        newText = GUI.PasswordField( bounds, this.content, '*' );
      else
        newText = GUI.TextField( bounds, this.content );
      if ( this.ShouldSetFocusOnNextRender ) {
        GUI.FocusControl( "textb"+MyTextboxNumber );
        this.ShouldSetFocusOnNextRender = false;
      }
      if ( this.SetCursorToEndOfControlOnNextNumberOfRenders > 0 ) {
        TextEditor nativeField = (TextEditor) GUIUtility.GetStateObject( typeof( TextEditor ), GUIUtility.keyboardControl );
        if ( nativeField != null )
          nativeField.MoveTextEnd();
        this.SetCursorToEndOfControlOnNextNumberOfRenders--;
      }

      //Now, apply the validation
      if ( this.IsEnabled ) {
        switch ( this.ValidationType ) {
          case ZenmevelTextboxValidationType.NONE:
            if ( this.MaxTextLength <= 0 || newText.Length < MaxTextLength )
              this.content = newText;
            break;
          case ZenmevelTextboxValidationType.INTEGER:
            // An empty field and a lone minus are stored, so the field can be cleared or a
            // negative number begun; neither parses, so both skip the block below.
            if ( newText == string.Empty )
              this.content = string.Empty;
            else if ( newText == "-" )
              this.content = "-";
            int value;
            // Out-of-range values keep the previous content: with bounds 1 to 10, typing after "1"
            // gives "11", which is rejected, and "1" stays. Accepted values are stored normalized,
            // so "05" becomes "5".
            if ( int.TryParse( newText, out value ) ) {
              if ( this.MinimumValueDelegate != null && value < this.MinimumValueDelegate( this ) ) {
                break;
              }
              if ( this.MaximumValueDelegate != null && value > this.MaximumValueDelegate( this ) ) {
                break;
              }
              this.content = value.ToString();
            }
            break;
          case ZenmevelTextboxValidationType.SERIALIZATION_SAFE_TEXT:
            if ( this.MaxTextLength <= 0 || newText.Length < MaxTextLength ) {
              char testChar;
              bool isNotSafe = false;
              // Only letters, digits, space, hyphen and underscore pass; a single other character
              // rejects the whole edit.
              for ( int i = 0; i < newText.Length; i++ ) {
                testChar = newText[i];
                if ( !char.IsLetterOrDigit( testChar ) ) {
                  switch ( testChar ) {
                    case ' ': case '-': case '_':
                      break;
                    default:
                      isNotSafe = true;
                      break;
                  }
                }
                if ( isNotSafe )
                  break;
              }
              if ( !isNotSafe )
                this.content = newText;
            }
            break;
        }
      }
      // Fires only when the stored content changed, so an edit rejected by validation triggers
      // nothing.
      if ( oldText != this.content && this.OnChangeDelegate != null )
        this.OnChangeDelegate( oldText, this.content );
      ///END ACTIVE TEXTBOX
    } else {
      // Releasing the number means the next activation gets a fresh control name.
      this.MyTextboxNumber = -1;
      GUI.Label( bounds, this.content, MainCameraLogic.Instance.CurrentSkin.textField );
      // Reactivates itself whenever it is shown while inactive, unless a popup is due next frame.
      if ( this.ShouldAlwaysBecomeActiveTextboxWhenVisible && !Popup.Instance.ShouldBeDrawnNextGUIFrame ) {
        this.SetAsActiveTextbox();
      }
    }
    
    //if there is an expanded dropdown, return early
    if ( ZenmevelGUIManager.Instance.ExpandedDropdown != null ) {
      // An open dropdown removes this textbox's active status, and this pass skips click handling
      // and mouseover.
      if ( ZenmevelGUIManager.Instance.ActiveTextbox == (ZenmevelTextbox)this )
        ZenmevelGUIManager.Instance.ActiveTextbox = null;
      return;
    }

    // A mouse-down inside the bounds activates the textbox through SetAsActiveTextbox.
    if ( bounds.Contains( MousePositionFromTopLeft ) ) {
      //WHILE HOVERED
      if ( Event.current.isMouse && Event.current.type == EventType.MouseDown ) {
        if ( ZenmevelGUIManager.Instance.ActiveTextbox != this )
          this.SetAsActiveTextbox();
      }
    } else {
      //NOT HOVERED
      //when not hovered, why don't we set it inactive?  because we might have clicked on something else
    }
    this.TryMouseoverEvent( bounds, MousePositionFromTopLeft );
  }
}
