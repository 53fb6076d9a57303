/*
 * Shows a lobby panel listing the text lines of a bonus ship prototype, placed at the lobby
 * options window's corner. PerformPreGUILogic decides each frame whether the panel draws, based on
 * the lobby state, whether BonusShipPrototype is set and whether LobbyOptions is drawing. During
 * repaint, SubclassCustomRender rebuilds the filtered line cache whenever the prototype differs
 * from lastRenderedBonusShipPrototype. It then stacks the lines vertically and sizes the window to
 * fit them. Callers only set BonusShipPrototype, and reinitialization clears it along with the
 * cache.
 */
using Zenmevel.Universal;
using UnityEngine;
using System.Collections.Generic;

public class BonusShipTypeDetailWindow : AbstractZenmevelWindow
{
  public static BonusShipTypeDetailWindow Instance = new BonusShipTypeDetailWindow();

  //what we are showing
  public ForegroundObject BonusShipPrototype;

  //control vars
  private ForegroundObject lastRenderedBonusShipPrototype = null;

  //drawing cache variables
  private List<TextLine> mouseOverLines = new List<TextLine>();

  private BonusShipTypeDetailWindow() : base(WindowOrderTier.Top)
  {
    this.IsPaletteStyleWindow = true;
    this.AllowsDragging = false;
    this.ShouldConsumeMouseClicksWithinThemBeforeGameDoes = false;
  }

  #region Reinitilization
  protected override void SubclassReinitializeForNewGame()
  {
    this.BonusShipPrototype = null;
    this.mouseOverLines.Clear();
    this.lastRenderedBonusShipPrototype = null;
  }
  #endregion

  #region Custom Layout
  protected override void SubclassInit()
  {
    this.SetSize(740, 300);
  }
  #endregion


  #region Pre-GUI Logic
  //Makes sure that we don't linger on if our parent button closes for some reason
  public override void PerformPreGUILogic()
  {
    // The panel is tied to LobbyOptions, so it hides as soon as that window stops drawing, the
    // lobby is left, or no prototype is set.
    if (Game.Instance == null || !Game.Instance.InLobby || this.BonusShipPrototype == null
      || !LobbyOptions.Instance.ShouldBeDrawnNextGUIFrame)
    {
      this.ShouldBeDrawnNextGUIFrame = false;
      return;
    }
    this.ShouldBeDrawnNextGUIFrame = true;
  }
  #endregion

  #region Rendering
  protected override void SubclassCustomRender(UnityRenderer R, int WindowLeftX, int WindowTopY)
  {
    if (Event.current.type != EventType.Repaint)
      return; //don't do this ever but the repaint code

    if (this.BonusShipPrototype == null)
      return;

    // The cache is filled from the prototype's normal-mode text lines, minus the two descriptors
    // skipped below.
    if (this.lastRenderedBonusShipPrototype != this.BonusShipPrototype)
    {
      List<TextLine> lines = this.BonusShipPrototype.UnitData.GetTextLines(Game.Instance.renderer, UnitTypeTextLinesType.Normal, null);
      this.mouseOverLines.Clear();
      foreach(TextLine thisLine in lines)
      {
        if (thisLine.Descriptor == "St" || //Stats
            thisLine.Descriptor == "Wr")  //Warning)
          continue;
        this.mouseOverLines.Add(thisLine);
      }
    }

    int curY = 5;
    string text;
    ZenmevelSize textSize;
    int widthToDraw;
    foreach (TextLine thisLine in this.mouseOverLines)
    {
      // For lines tagged with purpose ID 1, the stored text is replaced by the unit type's cost
      // line.
      if (thisLine.UnitTypePurposeID == 1) //Description ribbon tag
        text = thisLine.UnitType.GetCostLineAsString();
      else
        text = thisLine.DrawnText + thisLine.AddedText;
      
      // This leaves a 5 px margin on each side, and the height limit of 10000 does not restrict
      // wrapping in practice.
      widthToDraw = (int)this.Bounds.width - 10;
      Game.Instance.renderer.DrawGUIText(text, WindowLeftX + 5, WindowTopY + curY, widthToDraw, 10000f, thisLine.InnerColor, FontType.MediumTooltip);

      textSize = Game.Instance.renderer.MeasureGUIText(text, widthToDraw, FontType.MediumTooltip);
      // Each line moves the cursor by its measured wrapped height, so long text pushes the lines
      // after it down.
      curY += textSize.Height;
    }
    // The window height becomes the 5 px top offset plus the sum of all line heights.
    this.SetHeight(curY + 0);
    this.SetPosition(LobbyOptions.Instance.Bounds.xMin, LobbyOptions.Instance.Bounds.yMin);
    // Keeps the bottom edge on screen: with ActualHeight 1080, yMin 900 and height 300, the bottom
    // would be 1200, so Y becomes 780.
    if (this.Bounds.yMin + this.Bounds.height > Game.Instance.ActualHeight)
      this.SetY(Game.Instance.ActualHeight - (int)this.Bounds.height);
  }
  #endregion
}
