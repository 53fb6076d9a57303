using UnityEngine;

/// <summary>
/// Base of every GUI control. A control keeps its bounds relative to the window that holds it
/// (childBounds) and draws itself each GUI call through Render, at those bounds offset by the
/// parent bounds.
/// </summary>
public abstract class AbstractZenmevelControl
{
    /// <summary>
    /// Position and size relative to the parent window's top-left corner. Windows and their
    /// layout code move controls by writing to this directly.
    /// </summary>
    public Rect childBounds;

    /// <summary>
    /// A hidden control is neither drawn nor hovered nor clicked.
    /// </summary>
    public bool IsVisible = true;

    /// <summary>
    /// A disabled control is still drawn, but clicks and typing do not change it.
    /// </summary>
    public bool IsEnabled = true;

    /// <summary>
    /// The window whose content last drew this control, or null for floating controls and controls
    /// never drawn yet.
    /// </summary>
    public AbstractZenmevelWindow LastDrawnInWindow;

    /// <summary>
    /// A screen y that an expanded dropdown of this control may not reach below; -1 means no limit.
    /// </summary>
    public int RestrictExpandedDropdownToBeAboveThisY = -1;

    private ZenmevelControlMouseoverDelegate mouseoverDelegate;

    protected AbstractZenmevelControl()
    {
    }

    public void SetMouseoverDelegate( ZenmevelControlMouseoverDelegate MouseoverDelegate )
    {
        this.mouseoverDelegate = MouseoverDelegate;
    }

    public void SetWidth( float Width )
    {
        this.childBounds.width = Width;
    }

    public void SetHeight( float Height )
    {
        this.childBounds.height = Height;
    }

    /// <summary>
    /// The bounds of this control in the space of its parent: childBounds moved by the parent's
    /// top-left corner.
    /// </summary>
    public Rect GetBounds( Rect ParentBounds )
    {
        return new Rect( ParentBounds.x + this.childBounds.x, ParentBounds.y + this.childBounds.y, this.childBounds.width, this.childBounds.height );
    }

    /// <summary>
    /// Runs the mouseover delegate when the mouse is inside Bounds. Returns whether the mouse is
    /// inside, whether or not a delegate is set.
    /// </summary>
    public bool TryMouseoverEvent( Rect Bounds, Vector3 MousePositionFromTopLeft )
    {
        if ( !Bounds.Contains( MousePositionFromTopLeft ) )
            return false;
        if ( this.mouseoverDelegate != null )
            this.mouseoverDelegate();
        return true;
    }

    /// <summary>
    /// Draws the control. ParentBounds is the screen area of the parent, EffectiveScrollPosition
    /// the scroll offset of the area it is drawn in, and MousePositionFromTopLeft the mouse in
    /// screen space.
    /// </summary>
    public abstract void Render( Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft );

    /// <summary>
    /// Controls with a popup (dropdowns) lay it out here when they are the expanded dropdown.
    /// </summary>
    public virtual void RenderPopupContent()
    {
    }

    /// <summary>
    /// Draws the popup content inside the queued dropdown window whose top-left corner is given.
    /// </summary>
    public virtual void RenderActualPopupContent( int WindowLeftX, int WindowTopY )
    {
    }

    /// <summary>
    /// The screen area of the popup drawn last; empty for controls without a popup.
    /// </summary>
    public virtual Rect GetLastPopupContentBounds()
    {
        return new Rect( 0, 0, 0, 0 );
    }
}
