/*
 * Base for one context menu entry: subclasses supply the display label and the click handling, and
 * mouseover does nothing unless overridden.
 */
using Zenmevel.Universal;

public abstract class ContextMenuItem
{
  public abstract void HandleClick(ContextMenuClickData ClickData);
  public abstract string GetStringForDisplay();

  #region Constructor
  protected ContextMenuItem()
  {
  }
  #endregion

  #region Mouseover
  public virtual void HandleMouseover()
  {
    return;
  }
  #endregion
}
