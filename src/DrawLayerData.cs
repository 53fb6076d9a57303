/// <summary>
/// Keeps one draw layer's pooled draw records for a frame. Renderers and sprite texts are handed
/// out from lists that only grow, using index cursors, and the renderer list may be sorted before
/// drawing. Reset rewinds the cursors so the same objects are reused next frame. Without Reset
/// between frames, the cursors keep advancing and the pools keep growing.
/// </summary>
public class DrawLayerData
{
  public DrawLayer Layer;
  /// <summary>
  /// Set to true by the constructor for the layers listed there; SortToOptimize then returns at
  /// once, so those layers keep their hand-out order.
  /// </summary>
  public bool SkipSorting = false;
  public bool SortButNotByShader = false;
  public System.Collections.Generic.List<DelayedRenderer> BaseRenderers = new System.Collections.Generic.List<DelayedRenderer>();
  public System.Collections.Generic.List<DelayedSpriteText> BaseTexts = new System.Collections.Generic.List<DelayedSpriteText>();
  public System.Collections.Generic.List<Delayed9PartSprite> Sprite9Parts = new System.Collections.Generic.List<Delayed9PartSprite>();
  public System.Collections.Generic.List<AbstractZenmevelControl> ControlsForInput = new System.Collections.Generic.List<AbstractZenmevelControl>();
  public System.Collections.Generic.List<AbstractZenmevelWindow> WindowsForInput = new System.Collections.Generic.List<AbstractZenmevelWindow>();

  /// <summary>
  /// Index of the last renderer handed out this frame; -1 means none yet. Entries after it stay
  /// pooled but unused.
  /// </summary>
  int lastUsedRendererIndex = -1;
  public int lastUsedTextIndex = -1;

  public DrawLayerData(DrawLayer Layer)
  {
    this.Layer = Layer;
    switch (this.Layer)
    {
      case DrawLayer.BottommostHiddenJunkUnsorted:
      case DrawLayer.SkyboxUnsorted:
      case DrawLayer.GalaxyViewBorderUnsorted:
      case DrawLayer.ShipRangesAndDestinations_CirclesUnsorted:
      case DrawLayer.ShipRangesAndDestinations_LinesUnsorted_Player0_FullTrans:
      case DrawLayer.ShipRangesAndDestinations_LinesUnsorted_Player1_FullTrans:
      case DrawLayer.ShipRangesAndDestinations_LinesUnsorted_Player2_FullTrans:
      case DrawLayer.ShipRangesAndDestinations_LinesUnsorted_Player3_FullTrans:
      case DrawLayer.ShipRangesAndDestinations_LinesUnsorted_Player4_FullTrans:
      case DrawLayer.ShipRangesAndDestinations_LinesUnsorted_Player5_FullTrans:
      case DrawLayer.ShipRangesAndDestinations_LinesUnsorted_Player6_FullTrans:
      case DrawLayer.ShipRangesAndDestinations_LinesUnsorted_Player7_FullTrans:
      case DrawLayer.ShipRangesAndDestinations_LinesUnsorted_Player8_FullTrans:
      case DrawLayer.ShipRangesAndDestinations_LinesUnsorted_Player9_FullTrans:
      case DrawLayer.ShipRangesAndDestinations_LinesUnsorted_MinorFactions_FullTrans:
      case DrawLayer.ShipRangesAndDestinations_LinesUnsorted_Player0_MidTrans:
      case DrawLayer.ShipRangesAndDestinations_LinesUnsorted_Player1_MidTrans:
      case DrawLayer.ShipRangesAndDestinations_LinesUnsorted_Player2_MidTrans:
      case DrawLayer.ShipRangesAndDestinations_LinesUnsorted_Player3_MidTrans:
      case DrawLayer.ShipRangesAndDestinations_LinesUnsorted_Player4_MidTrans:
      case DrawLayer.ShipRangesAndDestinations_LinesUnsorted_Player5_MidTrans:
      case DrawLayer.ShipRangesAndDestinations_LinesUnsorted_Player6_MidTrans:
      case DrawLayer.ShipRangesAndDestinations_LinesUnsorted_Player7_MidTrans:
      case DrawLayer.ShipRangesAndDestinations_LinesUnsorted_Player8_MidTrans:
      case DrawLayer.ShipRangesAndDestinations_LinesUnsorted_Player9_MidTrans:
      case DrawLayer.ShipRangesAndDestinations_LinesUnsorted_MinorFactions_MidTrans:
      case DrawLayer.ShipRangesAndDestinations_LinesUnsorted_Player0_PartTrans:
      case DrawLayer.ShipRangesAndDestinations_LinesUnsorted_Player1_PartTrans:
      case DrawLayer.ShipRangesAndDestinations_LinesUnsorted_Player2_PartTrans:
      case DrawLayer.ShipRangesAndDestinations_LinesUnsorted_Player3_PartTrans:
      case DrawLayer.ShipRangesAndDestinations_LinesUnsorted_Player4_PartTrans:
      case DrawLayer.ShipRangesAndDestinations_LinesUnsorted_Player5_PartTrans:
      case DrawLayer.ShipRangesAndDestinations_LinesUnsorted_Player6_PartTrans:
      case DrawLayer.ShipRangesAndDestinations_LinesUnsorted_Player7_PartTrans:
      case DrawLayer.ShipRangesAndDestinations_LinesUnsorted_Player8_PartTrans:
      case DrawLayer.ShipRangesAndDestinations_LinesUnsorted_Player9_PartTrans:
      case DrawLayer.ShipRangesAndDestinations_LinesUnsorted_MinorFactions_PartTrans:
      case DrawLayer.ShipRepairSuccessBeamsUnsorted:
      case DrawLayer.ShipRepairFailBeamsUnsorted:
      case DrawLayer.ShipTractorBeamsUnsorted:
      case DrawLayer.ShipTachyonBeamsUnsorted:
      case DrawLayer.ShipCloakingBoostBeamsUnsorted:
      case DrawLayer.ShipMunitionsBoostBeamsUnsorted:
      case DrawLayer.ShipShieldBoostBeamsUnsorted:
      case DrawLayer.ShipBeamWeapons0Unsorted:
      case DrawLayer.ShipBeamWeapons1Unsorted:
      case DrawLayer.ShipBeamWeapons2Unsorted:
      case DrawLayer.ShipBeamWeapons3Unsorted:
      case DrawLayer.ShipBeamWeapons4Unsorted:
      case DrawLayer.ShipBeamWeapons5Unsorted:
      case DrawLayer.ShipHudLinesUnsorted:
      case DrawLayer.ShipsUnsorted:
      case DrawLayer.FarZoomShipIconsUnsorted:
      case DrawLayer.ShipLowBarsUnsorted:
      case DrawLayer.ShipPlacementUnsorted:
      case DrawLayer.MinimapUnsorted:
        this.SkipSorting = true;
        break;
    }
  }

  public DelayedRenderer GetNextFreeDelayedRenderer()
  {
    // The cursor advances before use, so the first call after Reset gets index 0. A renderer is
    // created only when the cursor reaches Count, so the pool ends up as large as the peak use in
    // any frame. For example, with 3 pooled renderers, the 4th call moves the cursor to 3, which
    // is not below 3, so one is added.
    this.lastUsedRendererIndex++;
    if (this.lastUsedRendererIndex >= this.BaseRenderers.Count)
    {
      DelayedRenderer newDelay = new DelayedRenderer();
      this.BaseRenderers.Add(newDelay);
    }
    DelayedRenderer result = this.BaseRenderers[this.lastUsedRendererIndex];
    // Marking the renderer lets Reset tell which entries were used. DrawIndex records its position
    // in this frame's hand-out order.
    result.ShouldBeDrawn = true;
    result.DrawIndex = this.lastUsedRendererIndex;
    return result;
  }

  public DelayedSpriteText GetNextFreeDelayedSpriteText()
  {
    this.lastUsedTextIndex++;
    if (this.lastUsedTextIndex >= this.BaseTexts.Count)
    {
      // A new text is given the current renderer cursor, which is the index of the last renderer
      // handed out (-1 if none yet). Reused texts keep the value they were created with.
      DelayedSpriteText newDelay = new DelayedSpriteText(this.lastUsedRendererIndex);
      this.BaseTexts.Add(newDelay);
    }
    DelayedSpriteText result = this.BaseTexts[this.lastUsedTextIndex];
    // Only Text is cleared on reuse, so leftover text from an earlier frame does not carry over;
    // other fields keep their old values.
    result.Text = string.Empty;
    return result;
  }

  public void SortToOptimize()
  {
    if (this.SkipSorting)
      return;
    // Sorting needs at least two renderers handed out (cursor above 0). The sort covers the whole
    // pooled list, including unused entries past the cursor.
    if (this.lastUsedRendererIndex > 0)
    {
      // SortButNotByShader starts false and is never set in this class, so it picks the comparer
      // only if outside code changes it.
      if (this.SortButNotByShader)
      {
        this.BaseRenderers.Sort(new System.Comparison<DelayedRenderer>(DelayedRenderer.DelayedRendererSorterNoShader));
      }
      else
      {
        this.BaseRenderers.Sort(new System.Comparison<DelayedRenderer>(DelayedRenderer.DelayedRendererSorterNormal));
      }
    }
  }

  public void Reset()
  {
    // Only renderers used this frame get their own Reset call. Every entry is then unmarked and
    // given the same fixed DrawIndex.
    for (int i = 0; i < this.BaseRenderers.Count; i++)
    {
      DelayedRenderer r = this.BaseRenderers[i];
      if (r.ShouldBeDrawn)
        r.Reset();
      r.ShouldBeDrawn = false;
      r.DrawIndex = 1000000;
    }
    this.lastUsedRendererIndex = -1;

    // Texts are not cleared here; they are blanked when handed out again. The remaining three
    // lists are not pooled and are emptied outright.
    this.lastUsedTextIndex = -1;
    this.Sprite9Parts.Clear();
    this.ControlsForInput.Clear();
    this.WindowsForInput.Clear();
  }
}
