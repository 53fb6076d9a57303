/*
 * Builds and refreshes a bar of resource and threat readouts, placed at (10, 10), for the player
 * this process shows the UI for. SubclassInit creates every label once, copying positions from
 * earlier labels. PerformPreGUILogic decides whether the window is drawn, and SubclassPreRender
 * refills label buffers, colours and visibility from Game.Instance and that Player on each call.
 * The experience labels sit at the metal labels' positions, with the champion labels beside them,
 * so visibility is chosen on each call to show only one of the two sets. Hovering a label runs a
 * Display*Tooltip method that builds text from current state and hands it to
 * ZenmevelGUIManager.AddLineToNextTooltip. The metal-flow cache and XP flash state persist between
 * calls, UpdateNonSim runs the flash timer down, and SubclassReinitializeForNewGame clears both.
 */
using System.Text;
using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary>
/// Singleton window: the constructor is private, so Instance is the only object, and all per-frame
/// updates and tooltip delegates act on it.
/// </summary>
public class ResourceWindow : AbstractZenmevelWindow
{
  /// <summary>
  /// Height of one text row. Labels created with height 34 span two rows, so they sit beside both
  /// the header and the second line of a column.
  /// </summary>
  public const int LABEL_HEIGHT = 17;

  /// <summary>
  /// Created eagerly when the class is first used, which runs the private constructor with its
  /// Bottom tier and window flags.
  /// </summary>
  public static ResourceWindow Instance = new ResourceWindow();


  /// <summary>
  /// Highest experience total recorded for PlayerNumberOfLastRecordedXP. A total above it restarts
  /// the flash timer in SubclassPreRender.
  /// </summary>
  private int LastRecordedXP = 0;
  /// <summary>
  /// Player whose experience LastRecordedXP tracks. When the shown player changes, tracking
  /// restarts from zero so one player's total is never compared with another's.
  /// </summary>
  private int PlayerNumberOfLastRecordedXP = 0;
  /// <summary>
  /// Seconds left during which the experience second line may use its alternate colour.
  /// SubclassPreRender sets it to 3 on a gain, and UpdateNonSim runs it down to 0.
  /// </summary>
  private float NumberOfSecondsLeftToFlashXPIndicator = 0f;

  /// <summary>
  /// Sits in the bottom order tier as a palette-style window that cannot be dragged, so its
  /// position stays the one SubclassInit sets.
  /// </summary>
  private ResourceWindow() : base( WindowOrderTier.Bottom )
  {
    // Marks the window as palette style before any labels are added.
    this.IsPaletteStyleWindow = true;
    this.AllowsDragging = false;
  }

  //widgets
  private ZenmevelDoubleBufferedLabel planetLabel;
  /// <summary>
  /// Shows game time and speed, or find-ship details when the galaxy view is in find mode. Hovering
  /// it builds the time tooltip.
  /// </summary>
  private ZenmevelDoubleBufferedLabel timeLabel;
  private ZenmevelLabel metalImageLabel;
  private ZenmevelDoubleBufferedLabel metalHeaderLabel;
  private ZenmevelDoubleBufferedLabel metalFlowLabel;
  private ZenmevelDoubleBufferedLabel metalUnusedResourcesLabel;
  private ZenmevelLabel knowledgeImageLabel;
  private ZenmevelDoubleBufferedLabel knowledgeHeaderLabel;
  private ZenmevelDoubleBufferedLabel knowledgeFlowLabel;
  private ZenmevelDoubleBufferedLabel knowledgeUnusedCollectorLabel;
  private ZenmevelLabel hackingImageLabel;
  private ZenmevelLabel hackingHeaderLabel;
  private ZenmevelDoubleBufferedLabel hackingCurrentLabel;
  private ZenmevelLabel energyImageLabel;
  private ZenmevelDoubleBufferedLabel energyNetLabel;
  private ZenmevelDoubleBufferedLabel energyWarningLabel;
  /// <summary>
  /// Text for the energy warning hover. The delegate reads this field at hover time, so it holds
  /// whichever warning SubclassPreRender last chose, even while the label is hidden.
  /// </summary>
  private string energyWarningLabelMouseoverText = string.Empty;
  private ZenmevelLabel aiProgressImageLabel;
  private ZenmevelLabel aiProgressHeaderLabel;
  private ZenmevelDoubleBufferedLabel aiProgressCurrentLabel;
  private ZenmevelLabel planetsAttackedHeaderLabel;
  private ZenmevelDoubleBufferedLabel planetsAttackedCurrentLabel;
  private ZenmevelLabel attackHeaderLabel;
  private ZenmevelDoubleBufferedLabel attackCurrentLabel;
  private ZenmevelLabel threatHeaderLabel;
  private ZenmevelDoubleBufferedLabel threatCurrentLabel;
  private ZenmevelLabel waveHeaderLabel;
  private ZenmevelDoubleBufferedLabel waveCurrentLabel;
  /// <summary>
  /// One plain label, 450 wide and two rows tall, whose text comes from the player on each
  /// SubclassPreRender call. It is placed to the right of the metal header.
  /// </summary>
  private ZenmevelLabel alternateRoleLabel;

  /// <summary>
  /// The experience and champion labels below form the set shown instead of metal, energy,
  /// knowledge and hacking when the player uses free-agent resources.
  /// </summary>
  private ZenmevelLabel experienceImageLabel;
  private ZenmevelDoubleBufferedLabel experienceHeaderLabel;
  private ZenmevelDoubleBufferedLabel experienceSecondLineLabel;
  /// <summary>
  /// Champion labels come in header and second-line pairs. SubclassInit chains their x positions so
  /// each pair starts 10 past the previous header's right edge.
  /// </summary>
  private ZenmevelDoubleBufferedLabel championHealthHeaderLabel;
  private ZenmevelDoubleBufferedLabel championHealthSecondLineLabel;
  private ZenmevelDoubleBufferedLabel championShieldsHeaderLabel;
  private ZenmevelDoubleBufferedLabel championShieldsSecondLineLabel;
  private ZenmevelDoubleBufferedLabel championShadowCapacitorHeaderLabel;
  private ZenmevelDoubleBufferedLabel championShadowCapacitorSecondLineLabel;

  //last values
  private int LastGameSecondShowedMetalFlows = -1;
  /// <summary>
  /// Metal flow currently displayed. It takes NextMetalFlow only when the game second differs from
  /// LastGameSecondShowedMetalFlows, so the number changes at most once per game second.
  /// </summary>
  private int LastMetalFlow = -1;
  /// <summary>
  /// Latest flow computed during the current game second. It is overwritten on each call and
  /// promoted to LastMetalFlow at the first call of the next game second.
  /// </summary>
  private int NextMetalFlow = -1;

  //gimmicky
  private static readonly ZenmevelCharacterDoubleBuffer buffer_DisplayTimeTooltip = new ZenmevelCharacterDoubleBuffer();

  /// <summary>
  /// Resets the cross-frame state so a new game neither flashes experience against the old game's
  /// totals nor shows the old game's metal flow.
  /// </summary>
  protected override void SubclassReinitializeForNewGame()
  {
    this.LastRecordedXP = 0;
    this.PlayerNumberOfLastRecordedXP = 0;
    this.NumberOfSecondsLeftToFlashXPIndicator = 0f;

    // All three flow fields go back to -1, the same values the field initialisers use.
    this.LastGameSecondShowedMetalFlows = -1;
    this.LastMetalFlow = -1;
    this.NextMetalFlow = -1;
  }

  /// <summary>
  /// Creates the labels in left-to-right order. The order matters: later labels copy childBounds
  /// from metal labels that must already exist.
  /// </summary>
  protected override void SubclassInit()
  {
    // The planet name and time sit in the first column, one above the other.
    this.planetLabel = this.AddDoubleBufferedLabel( 90, LABEL_HEIGHT, FontType.MediumSmallerInfo );
    this.planetLabel.InnerColor = ColorMath.White;

    this.timeLabel = this.AddDoubleBufferedLabel( 90, LABEL_HEIGHT, FontType.MediumSmallerInfo );
    this.timeLabel.InnerColor = ColorMath.White;
    this.timeLabel.SetMouseoverDelegate( this.DisplayTimeTooltip );

    // Each EndLayoutColumnAndStartAnother call closes the current group of labels, so the labels
    // added between two calls share one column.
    this.EndLayoutColumnAndStartAnother();

    // Icon labels are 20 wide with a -6 texture offset on both axes. Their textures are assigned
    // later in SubclassPreRender, once the images have loaded.
    this.metalImageLabel = this.AddLabel( 20, LABEL_HEIGHT );
    this.metalImageLabel.TextureOffsetX = -6;
    this.metalImageLabel.TextureOffsetY = -6;
    this.metalImageLabel.SetMouseoverDelegate( this.DisplayMetalTooltip );

    this.EndLayoutColumnAndStartAnother();

    // Metal header and flow share a column and tooltip, so hovering either line gives the same
    // breakdown.
    this.metalHeaderLabel = this.AddDoubleBufferedLabel( 120, LABEL_HEIGHT, FontType.MediumInfo );
    this.metalHeaderLabel.InnerColor = ColorMath.MetalInner;
    this.metalHeaderLabel.SetMouseoverDelegate( this.DisplayMetalTooltip );

    this.metalFlowLabel = this.AddDoubleBufferedLabel( 120, LABEL_HEIGHT, FontType.MediumSmallerInfo );
    this.metalFlowLabel.InnerColor = ColorMath.MetalInner;
    this.metalFlowLabel.SetMouseoverDelegate( this.DisplayMetalTooltip );

    this.EndLayoutColumnAndStartAnother();

    // Two rows tall, so this count sits beside both metal lines. SubclassPreRender shows it only
    // while the player has unused metal.
    this.metalUnusedResourcesLabel = this.AddDoubleBufferedLabel( 30, 34, FontType.MediumInfo );
    this.metalUnusedResourcesLabel.InnerColor = ColorMath.MetalInner;
    this.metalUnusedResourcesLabel.SetMouseoverDelegate( this.DisplayMetalTooltip );

    this.EndLayoutColumnAndStartAnother();

    this.energyImageLabel = this.AddLabel( 20, LABEL_HEIGHT );
    this.energyImageLabel.TextureOffsetX = -6;
    this.energyImageLabel.TextureOffsetY = -6;
    this.energyImageLabel.SetMouseoverDelegate( this.DisplayEnergyTooltip );

    this.EndLayoutColumnAndStartAnother();

    this.energyNetLabel = this.AddDoubleBufferedLabel( 120, LABEL_HEIGHT, FontType.MediumInfo );
    this.energyNetLabel.InnerColor = ColorMath.EnergyInner;
    this.energyNetLabel.SetMouseoverDelegate( this.DisplayEnergyTooltip );

    // The energy warning text and tooltip both change on each call, so its hover is an inline
    // delegate that reads energyWarningLabelMouseoverText instead of a fixed method.
    this.energyWarningLabel = this.AddDoubleBufferedLabel( 120, LABEL_HEIGHT, FontType.MediumSmallerInfo );
    this.energyWarningLabel.SetMouseoverDelegate( delegate{
      ZenmevelGUIManager.Instance.AddLineToNextTooltip( this.energyWarningLabelMouseoverText, TooltipLinePriorityType.Normal );
    } );

    this.EndLayoutColumnAndStartAnother();

    this.knowledgeImageLabel = this.AddLabel( 20, LABEL_HEIGHT );
    this.knowledgeImageLabel.TextureOffsetX = -6;
    this.knowledgeImageLabel.TextureOffsetY = -6;
    this.knowledgeImageLabel.SetMouseoverDelegate( this.DisplayKnowledgeTooltip );

    this.EndLayoutColumnAndStartAnother();

    this.knowledgeHeaderLabel = this.AddDoubleBufferedLabel( 60, LABEL_HEIGHT, FontType.MediumInfo );
    this.knowledgeHeaderLabel.InnerColor = ColorMath.KnowledgeInner;
    this.knowledgeHeaderLabel.SetMouseoverDelegate( this.DisplayKnowledgeTooltip );

    this.knowledgeFlowLabel = this.AddDoubleBufferedLabel( 60, LABEL_HEIGHT, FontType.MediumSmallerInfo );
    this.knowledgeFlowLabel.InnerColor = ColorMath.KnowledgeInner;
    this.knowledgeFlowLabel.SetMouseoverDelegate( this.DisplayKnowledgeTooltip );

    this.EndLayoutColumnAndStartAnother();

    this.knowledgeUnusedCollectorLabel = this.AddDoubleBufferedLabel( 30, 34, FontType.MediumInfo );
    this.knowledgeUnusedCollectorLabel.InnerColor = ColorMath.KnowledgeInner;
    this.knowledgeUnusedCollectorLabel.SetMouseoverDelegate( this.DisplayKnowledgeTooltip );

    this.EndLayoutColumnAndStartAnother();

    this.hackingImageLabel = this.AddLabel( 20, LABEL_HEIGHT );
    this.hackingImageLabel.TextureOffsetX = -6;
    this.hackingImageLabel.TextureOffsetY = -6;
    this.hackingImageLabel.SetMouseoverDelegate( this.DisplayHackingTooltip );

    this.EndLayoutColumnAndStartAnother();

    // Plain labels such as this header get their text once with SetText. The double-buffered
    // labels are refilled through Buffer on each SubclassPreRender call.
    this.hackingHeaderLabel = this.AddLabel( 80, LABEL_HEIGHT, string.Empty, FontType.MediumSmallerInfo );
    this.hackingHeaderLabel.SetText( Language.Current.GetValue( "Hacking" ) );
    this.hackingHeaderLabel.InnerColor = ColorMath.CrystalInner;
    this.hackingHeaderLabel.SetMouseoverDelegate( this.DisplayHackingTooltip );

    this.hackingCurrentLabel = this.AddDoubleBufferedLabel( 80, LABEL_HEIGHT, FontType.MediumInfo );
    this.hackingCurrentLabel.InnerColor = ColorMath.CrystalInner;
    this.hackingCurrentLabel.SetMouseoverDelegate( this.DisplayHackingTooltip );

    this.EndLayoutColumnAndStartAnother();

    this.aiProgressImageLabel = this.AddLabel( 20, LABEL_HEIGHT );
    this.aiProgressImageLabel.TextureOffsetX = -6;
    this.aiProgressImageLabel.TextureOffsetY = -6;
    this.aiProgressImageLabel.SetMouseoverDelegate( this.DisplayAIProgressTooltip );

    this.EndLayoutColumnAndStartAnother();

    // The AI progress header uses the Language.AIProgress text, while the value below it is
    // rebuilt on each call.
    this.aiProgressHeaderLabel = this.AddLabel( 90, LABEL_HEIGHT, string.Empty, FontType.MediumSmallerInfo );
    this.aiProgressHeaderLabel.SetText( Language.AIProgress );
    this.aiProgressHeaderLabel.InnerColor = ColorMath.LightGray;
    this.aiProgressHeaderLabel.SetMouseoverDelegate( this.DisplayAIProgressTooltip );

    this.aiProgressCurrentLabel = this.AddDoubleBufferedLabel( 90, LABEL_HEIGHT, FontType.MediumInfo );
    this.aiProgressCurrentLabel.InnerColor = ColorMath.LightGray;
    this.aiProgressCurrentLabel.SetMouseoverDelegate( this.DisplayAIProgressTooltip );

    this.EndLayoutColumnAndStartAnother();

    // The planets, attack, threat and wave header labels take their colour from their counts in
    // SubclassPreRender.
    this.planetsAttackedHeaderLabel = this.AddLabel( 60, LABEL_HEIGHT, string.Empty, FontType.MediumSmallerInfo );
    this.planetsAttackedHeaderLabel.SetText( Language.Current.GetValue( "Header_planets" ) );
    this.planetsAttackedHeaderLabel.SetMouseoverDelegate( this.DisplayPlanetsAttackedTooltip );

    this.planetsAttackedCurrentLabel = this.AddDoubleBufferedLabel( 60, LABEL_HEIGHT, FontType.MediumSmallerInfo );
    this.planetsAttackedCurrentLabel.SetMouseoverDelegate( this.DisplayPlanetsAttackedTooltip );

    this.EndLayoutColumnAndStartAnother();

    this.attackHeaderLabel = this.AddLabel( 60, LABEL_HEIGHT, string.Empty, FontType.MediumSmallerInfo );
    this.attackHeaderLabel.SetText( Language.Header_attack );
    this.attackHeaderLabel.SetMouseoverDelegate( this.DisplayAttackingUnitsTooltip );

    this.attackCurrentLabel = this.AddDoubleBufferedLabel( 60, LABEL_HEIGHT, FontType.MediumSmallerInfo );
    this.attackCurrentLabel.SetMouseoverDelegate( this.DisplayAttackingUnitsTooltip );

    this.EndLayoutColumnAndStartAnother();

    this.threatHeaderLabel = this.AddLabel( 60, LABEL_HEIGHT, string.Empty, FontType.MediumSmallerInfo );
    this.threatHeaderLabel.SetText( Language.Header_threat );
    this.threatHeaderLabel.SetMouseoverDelegate( this.DisplayThreateningUnitsTooltip );

    this.threatCurrentLabel = this.AddDoubleBufferedLabel( 60, LABEL_HEIGHT, FontType.MediumSmallerInfo );
    this.threatCurrentLabel.SetMouseoverDelegate( this.DisplayThreateningUnitsTooltip );

    this.EndLayoutColumnAndStartAnother();

    this.waveHeaderLabel = this.AddLabel( 60, LABEL_HEIGHT, string.Empty, FontType.MediumSmallerInfo );
    this.waveHeaderLabel.SetText( Language.Header_wave );
    this.waveHeaderLabel.SetMouseoverDelegate( this.DisplayWaveUnitsTooltip );

    this.waveCurrentLabel = this.AddDoubleBufferedLabel( 60, LABEL_HEIGHT, FontType.MediumSmallerInfo );
    this.waveCurrentLabel.SetMouseoverDelegate( this.DisplayWaveUnitsTooltip );

    // Placed explicitly instead of through the column flow: 10 to the right of the metal header's
    // right edge and level with its top.
    this.alternateRoleLabel = this.AddLabel( 450, 34, string.Empty, FontType.MediumSmallerInfo );
    this.alternateRoleLabel.childBounds.x = this.metalHeaderLabel.childBounds.xMax + 10f;
    this.alternateRoleLabel.childBounds.y = this.metalHeaderLabel.childBounds.y;

    // The experience icon, header and second line copy the metal labels' x and y exactly. This
    // overlap only works because SubclassPreRender never shows both sets together.
    this.experienceImageLabel = this.AddLabel( 20, LABEL_HEIGHT );
    this.experienceImageLabel.TextureOffsetX = -6;
    this.experienceImageLabel.TextureOffsetY = -6;
    this.experienceImageLabel.SetMouseoverDelegate( this.DisplayExperienceTooltip );
    this.experienceImageLabel.childBounds.x = this.metalImageLabel.childBounds.x;
    this.experienceImageLabel.childBounds.y = this.metalImageLabel.childBounds.y;

    this.experienceHeaderLabel = this.AddDoubleBufferedLabel( 100, LABEL_HEIGHT, FontType.MediumInfo );
    this.experienceHeaderLabel.InnerColor = ColorMath.KnowledgeInner;
    this.experienceHeaderLabel.SetMouseoverDelegate( this.DisplayExperienceTooltip );
    this.experienceHeaderLabel.childBounds.x = this.metalHeaderLabel.childBounds.x;
    this.experienceHeaderLabel.childBounds.y = this.metalHeaderLabel.childBounds.y;

    this.experienceSecondLineLabel = this.AddDoubleBufferedLabel( 100, LABEL_HEIGHT, FontType.MediumSmallerInfo );
    this.experienceSecondLineLabel.InnerColor = ColorMath.KnowledgeInner;
    this.experienceSecondLineLabel.SetMouseoverDelegate( this.DisplayExperienceTooltip );
    this.experienceSecondLineLabel.childBounds.x = this.metalFlowLabel.childBounds.x;
    this.experienceSecondLineLabel.childBounds.y = this.metalFlowLabel.childBounds.y;

    // Closes the column for the labels above, even though their positions were set by hand.
    this.EndLayoutColumnAndStartAnother();

    // Each champion header sits 10 past the right edge of the label before it. For example, if the
    // experience header starts at X with width 100, health is at X+110, shields at X+220 and
    // shadow capacitor at X+330.
    this.championHealthHeaderLabel = this.AddDoubleBufferedLabel( 100, LABEL_HEIGHT, FontType.MediumInfo );
    this.championHealthHeaderLabel.InnerColor = ColorMath.CrystalInner;
    // The row comes from metalHeaderLabel and the second lines use metalFlowLabel's row, so the
    // champion labels line up with the two-line layout.
    this.championHealthHeaderLabel.childBounds.x = this.experienceHeaderLabel.childBounds.xMax + 10f;
    this.championHealthHeaderLabel.childBounds.y = this.metalHeaderLabel.childBounds.y;

    this.championHealthSecondLineLabel = this.AddDoubleBufferedLabel( 100, LABEL_HEIGHT, FontType.MediumSmallerInfo );
    this.championHealthSecondLineLabel.InnerColor = ColorMath.CrystalInner;
    this.championHealthSecondLineLabel.childBounds.x = this.championHealthHeaderLabel.childBounds.x;
    this.championHealthSecondLineLabel.childBounds.y = this.metalFlowLabel.childBounds.y;

    this.championShieldsHeaderLabel = this.AddDoubleBufferedLabel( 100, LABEL_HEIGHT, FontType.MediumInfo );
    this.championShieldsHeaderLabel.InnerColor = ColorMath.ChampionShieldResourceBarText;
    this.championShieldsHeaderLabel.childBounds.x = this.championHealthHeaderLabel.childBounds.xMax + 10f;
    this.championShieldsHeaderLabel.childBounds.y = this.metalHeaderLabel.childBounds.y;

    this.championShieldsSecondLineLabel = this.AddDoubleBufferedLabel( 100, LABEL_HEIGHT, FontType.MediumSmallerInfo );
    this.championShieldsSecondLineLabel.InnerColor = ColorMath.ChampionShieldResourceBarText;
    this.championShieldsSecondLineLabel.childBounds.x = this.championShieldsHeaderLabel.childBounds.x;
    this.championShieldsSecondLineLabel.childBounds.y = this.metalFlowLabel.childBounds.y;

    this.championShadowCapacitorHeaderLabel = this.AddDoubleBufferedLabel( 120, LABEL_HEIGHT, FontType.MediumInfo );
    this.championShadowCapacitorHeaderLabel.InnerColor = ColorMath.EnergyInner;
    this.championShadowCapacitorHeaderLabel.childBounds.x = this.championShieldsHeaderLabel.childBounds.xMax + 10f;
    this.championShadowCapacitorHeaderLabel.childBounds.y = this.metalHeaderLabel.childBounds.y;

    this.championShadowCapacitorSecondLineLabel = this.AddDoubleBufferedLabel( 120, LABEL_HEIGHT, FontType.MediumSmallerInfo );
    this.championShadowCapacitorSecondLineLabel.InnerColor = ColorMath.EnergyInner;
    this.championShadowCapacitorSecondLineLabel.childBounds.x = this.championShadowCapacitorHeaderLabel.childBounds.x;
    this.championShadowCapacitorSecondLineLabel.childBounds.y = this.metalFlowLabel.childBounds.y;

    // Called after every label exists, so the window is sized from the final set of controls
    // before it is moved to (10, 10).
    this.SetFromControls();
    this.SetPosition( 10f, 10f );
  }

  /// <summary>
  /// Hides the window when there is no game, in the lobby, during GameStart, while the unit
  /// relative chart is exported, or with the HUD off. Otherwise it is drawn next frame.
  /// </summary>
  public override void PerformPreGUILogic()
  {
    if ( Game.Instance == null || Game.Instance.InLobby || Game.Instance.RunStatus == RunStatus.GameStart ||
        Game.Instance.IsExportingUnitRelativeChart || !Game.Instance.IsHUDEnabled )
      this.ShouldBeDrawnNextGUIFrame = false;
    else
      this.ShouldBeDrawnNextGUIFrame = true;
  }

  /// <summary>
  /// Rebuilds all label contents on each call. Every branch adds to the label buffers, sets colours
  /// and toggles visibility, and the method always returns true.
  /// </summary>
  protected override bool SubclassPreRender()
  {
    // During GameStart the planet and time labels get no text.
    if ( Game.Instance.RunStatus != RunStatus.GameStart )
    {
      bool showTime = false;
      // In galaxy view the planet label shows the galaxy header. The time label shows either find
      // details or the time.
      if ( Game.Instance.ShowGalaxyView )
      {
        this.planetLabel.Buffer.Add( Language.Header_galaxy );
        // In find mode the time label shows the ship type being searched, or the specific ship's
        // short name. If neither is set, it gets no text on this call.
        if ( Game.Instance.InputMode == InputMode.FindShips )
        {
          bool showsFind = false;
          if ( Game.Instance.IsFindByShipShipType )
          {
            ShipType type = Game.Instance.FindShipShipType;
            // ShipTypeData.Dictionary is indexed by the enum's integer value.
            this.timeLabel.Buffer.Add( Language.Header_findType ).Add(": ").Add( ShipTypeData.Dictionary[(int)type].Name );
            showsFind = true;
          }
          else if ( Game.Instance.FindShipType != null )
          {
            this.timeLabel.Buffer.Add( Language.Header_find ).Add(": ").Add( Game.Instance.FindShipType.Immutable.ShortName );
            showsFind = true;
          }

          if ( showsFind )
          {
            // Same colour rule as the time display: white when paused or when
            // Circle.UseAltColorForBuilding is set, light green otherwise.
            if ( Game.Instance.GameSpeed == 0 || Circle.UseAltColorForBuilding )
              this.timeLabel.InnerColor = ColorMath.White;
            else
              this.timeLabel.InnerColor = ColorMath.LightGreen;
          }
        }
        else
          showTime = true;
      }
      else if ( Game.Instance.LocalCurrentPlanetNonSim != null )
      {
        // Outside galaxy view the current planet's name is shown with the time. If there is no
        // current planet, both labels stay empty.
        this.planetLabel.Buffer.Add( Game.Instance.LocalCurrentPlanetNonSim.Name );
        showTime = true;
      }

      if ( showTime )
      {
        // GameSecondDisplay is formatted as HH:MM:SS.
        this.timeLabel.Buffer.Add( Game.Instance.GameSecondDisplay, ZenmevelCharacterBufferIntSpecialFormat.Timespan_HH_MM_SS );
        // Speed suffix: 10 or more appends "+!!!", a positive speed appends " +3" for speed 3, and
        // a negative speed appends " -2" for -2, since the number carries its own minus sign.
        // Speed 0 appends nothing.
        if ( Game.Instance.GameSpeed >= 10 )
          this.timeLabel.Buffer.Add( "+!!!" );
        else if ( Game.Instance.GameSpeed != 0 )
          this.timeLabel.Buffer.Add( Game.Instance.GameSpeed > 0 ? " +" : " ").Add( Game.Instance.GameSpeed );

        // White when paused or when Circle.UseAltColorForBuilding is set, light green for positive
        // speed, light red for negative speed.
        if ( Game.Instance.GameSpeed == 0 || Circle.UseAltColorForBuilding )
          this.timeLabel.InnerColor = ColorMath.White;
        else if ( Game.Instance.GameSpeed > 0 )
          this.timeLabel.InnerColor = ColorMath.LightGreen;
        else
          this.timeLabel.InnerColor = ColorMath.LightRed;
      }
    }

    // Icons load lazily. While the label has no texture, an unloaded source image is queued for
    // loading, and a later call assigns it once loaded.
    if ( this.metalImageLabel.GetTexture() == null )
    {
      if ( Game.metalImageSmall.Texture == null )
        Game.metalImageSmall.QueueForLoading();
      else
        this.metalImageLabel.SetTexture( Game.metalImageSmall.Texture );
    }

    if ( this.knowledgeImageLabel.GetTexture() == null )
    {
      if ( Game.knowledgeImageSmall.Texture == null )
        Game.knowledgeImageSmall.QueueForLoading();
      else
        this.knowledgeImageLabel.SetTexture( Game.knowledgeImageSmall.Texture );
    }

    // The energy icon is reassigned on each call once its image is loaded, rather than only while
    // the label has no texture.
    if ( Game.energyImage.Texture == null )
      Game.energyImage.QueueForLoading();
    else
      this.energyImageLabel.SetTexture( Game.energyImage.Texture );

    if ( this.hackingImageLabel.GetTexture() == null )
    {
      if ( Game.hackingImageSmall.Texture == null )
        Game.hackingImageSmall.QueueForLoading();
      else
        this.hackingImageLabel.SetTexture( Game.hackingImageSmall.Texture );
    }

    if ( this.aiProgressImageLabel.GetTexture() == null )
    {
      if ( Game.aiLevelImageSmall.Texture == null )
        Game.aiLevelImageSmall.QueueForLoading();
      else
        this.aiProgressImageLabel.SetTexture( Game.aiLevelImageSmall.Texture );
    }

    // The experience icon uses the same small knowledge image as the knowledge icon.
    if ( this.experienceImageLabel.GetTexture() == null )
    {
      if ( Game.knowledgeImageSmall.Texture == null )
        Game.knowledgeImageSmall.QueueForLoading();
      else
        this.experienceImageLabel.SetTexture( Game.knowledgeImageSmall.Texture );
    }

    // Every readout below uses the player this process shows the UI for, not necessarily the one
    // it controls.
    Player player = Game.Instance.GetLocalPlayer( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor );
    bool showPrestigeResources = player.GetShouldShowMetalEnergyKnowledgeOnResourceWindow();
    bool showFreeAgentResources = player.GetShouldShowFreeAgentResources();
    // Free-agent resources take priority: if both flags are true, the
    // metal/energy/knowledge/hacking set is hidden. This keeps the overlapping label sets
    // exclusive.
    if ( showFreeAgentResources )
      showPrestigeResources = false;
    // Sets the baseline visibility. The unused-count and energy-warning labels may be hidden again
    // further down.
    this.metalImageLabel.IsVisible = showPrestigeResources;
    this.metalHeaderLabel.IsVisible = showPrestigeResources;
    this.metalFlowLabel.IsVisible = showPrestigeResources;
    this.metalUnusedResourcesLabel.IsVisible = showPrestigeResources;
    this.knowledgeImageLabel.IsVisible = showPrestigeResources;
    this.knowledgeHeaderLabel.IsVisible = showPrestigeResources;
    this.knowledgeFlowLabel.IsVisible = showPrestigeResources;
    this.knowledgeUnusedCollectorLabel.IsVisible = showPrestigeResources;
    this.energyImageLabel.IsVisible = showPrestigeResources;
    this.energyNetLabel.IsVisible = showPrestigeResources;
    this.energyWarningLabel.IsVisible = showPrestigeResources;
    this.hackingImageLabel.IsVisible = showPrestigeResources;
    this.hackingHeaderLabel.IsVisible = showPrestigeResources;
    this.hackingCurrentLabel.IsVisible = showPrestigeResources;

    // Set on each call; an empty string leaves the label blank.
    this.alternateRoleLabel.SetText( player.GetResourceWindowAlternateRoleTextOrEmpty() );

    // The experience and champion labels follow the free-agent flag. When their champion data is
    // missing, they stay visible but their buffers get no text.
    this.experienceImageLabel.IsVisible = showFreeAgentResources;
    this.experienceHeaderLabel.IsVisible = showFreeAgentResources;
    this.experienceSecondLineLabel.IsVisible = showFreeAgentResources;
    this.championHealthHeaderLabel.IsVisible = showFreeAgentResources;
    this.championHealthSecondLineLabel.IsVisible = showFreeAgentResources;
    this.championShieldsHeaderLabel.IsVisible = showFreeAgentResources;
    this.championShieldsSecondLineLabel.IsVisible = showFreeAgentResources;
    this.championShadowCapacitorHeaderLabel.IsVisible = showFreeAgentResources;
    this.championShadowCapacitorSecondLineLabel.IsVisible = showFreeAgentResources;

    if ( showPrestigeResources )
    {
      // Metal actually spent during the last resource event, truncated to an int.
      int lastOutDisplay = player.LastActualMetalOutPerEvent.IntValue;
      // A negative LastStoredMetal is replaced by StoredMetal, so the header never displays a
      // negative seed value.
      if ( player.LastStoredMetal < 0 )
        player.LastStoredMetal = player.StoredMetal;
      // Net metal inflow: for example, 500 in and 200 out gives 300.
      int inDisplay = (player.MetalInPerEvent - lastOutDisplay).IntValue;

      this.metalHeaderLabel.Buffer.Add( player.LastStoredMetal.IntValue, ZenmevelCharacterBufferIntSpecialFormat.ThousandsCommas );
      // Maroon replaces the metal colour when stored metal is under 1000 and
      // Circle.UseAltColorForBuilding is set. For example, 800 stored turns it maroon, while 1200
      // stays the metal colour.
      this.metalHeaderLabel.InnerColor = (player.LastStoredMetal.IntValue < 1000 && Circle.UseAltColorForBuilding) ?
        ColorMath.Maroon : ColorMath.MetalInner;
      // The flow line is written only after the player's first resource event.
      if ( player.HasHadResourceEvent )
      {
        // Trace: at the first call in second 10, LastGameSecondShowedMetalFlows is still 9, so
        // LastMetalFlow takes the value computed during second 9. Later calls in second 10 only
        // overwrite NextMetalFlow, so the shown value stays one second behind the latest
        // computation.
        if ( this.LastGameSecondShowedMetalFlows != Game.Instance.GameSecond )
          this.LastMetalFlow = this.NextMetalFlow;
        this.NextMetalFlow = inDisplay;

        this.metalFlowLabel.Buffer.Add( this.LastMetalFlow ).Add( Language.PerSecond );
      }

      // Visible only for a positive unused count, overriding the baseline visibility set above. It
      // uses the same low-metal colour rule as the header.
      if ( player.LastUnusedMetal > 0 )
      {
        this.metalUnusedResourcesLabel.IsVisible = true;
        this.metalUnusedResourcesLabel.Buffer.Add( player.LastUnusedMetal );
        this.metalUnusedResourcesLabel.InnerColor = (player.LastStoredMetal.IntValue < 1000 && Circle.UseAltColorForBuilding) ?
          ColorMath.Maroon : ColorMath.MetalInner;
      }
      else
        this.metalUnusedResourcesLabel.IsVisible = false;

      // Stamped after the flow logic so the next call can tell whether the game second has moved
      // on.
      this.LastGameSecondShowedMetalFlows = Game.Instance.GameSecond;

      this.knowledgeHeaderLabel.Buffer.Add( player.StoredKnowledge, ZenmevelCharacterBufferIntSpecialFormat.ThousandsCommas );
      if ( player.HasHadResourceEvent )
      {
        // Adds a space after the plus sign when knowledge was exhausted, for example "+ 12" versus
        // "+12", followed by the per-second suffix.
        this.knowledgeFlowLabel.Buffer.Add( player.LastExhaustedKnowledge > 0 ? "+ " : "+" ).
          Add( player.LastKnowledgePerEvent ).Add( Language.PerSecond );
      }

      // Hacking progress is rounded to the nearest whole number through a float, for example 12.6
      // shows as 13.
      int hackingProgress = UnityEngine.Mathf.RoundToInt( HackingLogic.Instance.GetHackingProgressResourceValue( false ).ToFloatNonSim() );
      this.hackingCurrentLabel.Buffer.Add( hackingProgress, ZenmevelCharacterBufferIntSpecialFormat.ThousandsCommas );

      // Shows the exhausted-knowledge count only when it is above zero; otherwise the label is
      // hidden.
      if ( player.LastExhaustedKnowledge > 0 )
      {
        this.knowledgeUnusedCollectorLabel.IsVisible = true;
        this.knowledgeUnusedCollectorLabel.Buffer.Add( player.LastExhaustedKnowledge );
      }
      else
        this.knowledgeUnusedCollectorLabel.IsVisible = false;

      // Before any resource event the net energy is shown as "???".
      if ( player.HasHadResourceEvent )
        this.energyNetLabel.Buffer.Add( player.GetNetEnergyIgnoringBuffer(), ZenmevelCharacterBufferIntSpecialFormat.ThousandsCommas );
      else
        this.energyNetLabel.Buffer.Add( "???" );
      // The label starts hidden and the first matching test wins. Net below -30000 gives
      // NegativeEnergy, below 2000 gives LowEnergy, otherwise IsShortOnEnergy gives InsufEnergy.
      // For example, -40000 gives NegativeEnergy and 1500 gives LowEnergy.
      if ( player.HasHadResourceEvent )
      {
        this.energyWarningLabel.IsVisible = false;
        if ( player.GetNetEnergyIgnoringBuffer() < -30000 )
        {
          this.energyWarningLabel.IsVisible = true;
          this.energyWarningLabel.Buffer.Add( Language.NegativeEnergy );
          this.energyWarningLabelMouseoverText = Language.NegativeEnergy_Hover;
        }
        else if ( player.GetNetEnergyIgnoringBuffer() < 2000 )
        {
          this.energyWarningLabel.IsVisible = true;
          this.energyWarningLabel.Buffer.Add( Language.LowEnergy );
          this.energyWarningLabelMouseoverText = Language.LowEnergy_Hover;
        }
        else if ( player.IsShortOnEnergy )
        {
          this.energyWarningLabel.IsVisible = true;
          this.energyWarningLabel.Buffer.Add( Language.InsufEnergy );
          this.energyWarningLabelMouseoverText = Language.InsufEnergy_Hover;
        }
        // A visible warning is white when Game.currentEnergyImage is 0 and red otherwise.
        if ( this.energyWarningLabel.IsVisible )
          this.energyWarningLabel.InnerColor = Game.currentEnergyImage == 0 ? ColorMath.White : ColorMath.Red;
      }
      else
        this.energyWarningLabel.IsVisible = false;
    }

    if ( showFreeAgentResources )
    {
      // Header text is the localized level label, the level, and, when the player has unspent
      // unlock points, the count in parentheses, for example "... 7 (2)".
      this.experienceHeaderLabel.Buffer.Add( Language.Current.GetValue( "ChampionLevel" ) ).Add( ' ' );
      this.experienceHeaderLabel.Buffer.Add( player.ExperienceLevel, ZenmevelCharacterBufferIntSpecialFormat.ThousandsCommas );
      int points = player.GetAvailableModuleUnlockPoints();
      if ( points > 0 )
        this.experienceHeaderLabel.Buffer.Add( " (" ).Add( points ).Add( ')' );

      // Progress within the current level: for example, 1600 XP with 1000 needed for the previous
      // level and 2500 for the next shows "600/1,500".
      this.experienceSecondLineLabel.Buffer.Add( player.ExperiencePoints - player.GetNumberOfExperiencePointsRequiredForPreviousLevel(), ZenmevelCharacterBufferIntSpecialFormat.ThousandsCommas ).
        Add( "/" ).Add( player.GetNumberOfExperiencePointsRequiredForNextLevel() - player.GetNumberOfExperiencePointsRequiredForPreviousLevel(), ZenmevelCharacterBufferIntSpecialFormat.ThousandsCommas );

      // After a player change, LastRecordedXP becomes 0 with no flash on that call. On the next
      // call any positive total counts as a gain and starts a 3-second flash.
      if ( player.Number != PlayerNumberOfLastRecordedXP )
      {
        PlayerNumberOfLastRecordedXP = player.Number;
        LastRecordedXP = 0;
      }
      else if ( player.ExperiencePoints > LastRecordedXP )
      {
        LastRecordedXP = player.ExperiencePoints;
        NumberOfSecondsLeftToFlashXPIndicator = 3;
      }
      // The alternate knowledge colour appears only while the flash timer is running and
      // Circle.UseAltColorForBuilding is set.
      this.experienceSecondLineLabel.InnerColor = NumberOfSecondsLeftToFlashXPIndicator > 0 &&
        Circle.UseAltColorForBuilding ? ColorMath.KnowledgeOuter : ColorMath.KnowledgeInner;

      // Only the first human hero ship is used. With none, the champion labels receive no text.
      ForegroundObject champ = null;
      if ( player.HumanHeroShips.Count > 0 )
        champ = player.HumanHeroShips[0];

      if ( champ != null )
      {
        this.championHealthHeaderLabel.Buffer.Add( Language.Current.GetValue( "ChampionHealth" ) );
        this.championHealthSecondLineLabel.Buffer.Add( champ.GetHealthPercentNonSim() ).Add( '%' );

        this.championShieldsHeaderLabel.Buffer.Add( Language.Current.GetValue( "ChampionShields" ) );
        this.championShieldsSecondLineLabel.Buffer.Add( champ.GetShieldPercentNonSim() ).Add( '%' );

        this.championShadowCapacitorHeaderLabel.Buffer.Add( Language.Current.GetValue( "ChampionShadowCapacitor" ) );
        // Shadow capacitor is shown as stored/maximum for the player, not the ship.
        this.championShadowCapacitorSecondLineLabel.Buffer.Add( player.StoredShadowCapacitor ).Add( '/' ).Add( player.GetMaxStoredShadowCapacitor() );
      }
    }

    // The AI progress readout reads the players at indices 8 and 9 directly, held as
    // aiFactionPlayer and aiPlayer.
    Player aiFactionPlayer = Game.Instance.players[8];
    Player aiPlayer = Game.Instance.players[9];
    // Format is effective AIP followed by the tech-level string in parentheses. A second level
    // string is added after " / " only when the two players' tech levels differ.
    this.aiProgressCurrentLabel.Buffer.Add( aiFactionPlayer.AIProgressionLevelEffective ).
      Add( " (" ).Add( ForegroundObject.ShipLevelStrings[aiFactionPlayer.AITechLevel] );
    if ( aiFactionPlayer.AITechLevel != aiPlayer.AITechLevel )
      this.aiProgressCurrentLabel.Buffer.Add( " / " ).Add( ForegroundObject.ShipLevelStrings[aiPlayer.AITechLevel] );
    this.aiProgressCurrentLabel.Buffer.Add( ')' );

    Color color;
    // Any planet under enemy attack turns both planets labels beige; none keeps them light green.
    // The value is shown as attacked/total.
    if ( Game.Instance.EnemyAttackingPlanetCountSim > 0 )
      color = ColorMath.Beige;
    else
      color = ColorMath.LightGreen;

    this.planetsAttackedCurrentLabel.Buffer.Add( Game.Instance.EnemyAttackingPlanetCountSim ).Add( '/' ).Add( Game.Instance.PlayerTotalPlanetCountSim );
    this.planetsAttackedCurrentLabel.InnerColor = color;
    this.planetsAttackedHeaderLabel.InnerColor = color;

    // Starts from the ship count. The bar setting switches it to strength truncated to an int.
    long attackCount = Game.Instance.EnemyAttackingCountSim;
    if ( Game.Instance.GameSettings.ShowStrengthInsteadOfShipCountsInResourceBar )
    {
      attackCount = Game.Instance.EnemyAttackingStrengthSim.IntValue;
      // A positive strength that truncates to 0 is shown as 1. For example, strength 0.4 displays
      // 1 and colours beige, so it is not shown as green zero.
      if ( attackCount <= 0 && Game.Instance.EnemyAttackingStrengthSim > 0 )
        attackCount = 1;
    }

    // Thresholds: above 1000 is light yellow or salmon, above 200 is salmon or light salmon (each
    // pair depending on Circle.UseAltColorForBuilding), above 0 is beige, and 0 is light green.
    // For example, 250 falls in the second band.
    if ( attackCount > 1000 )
      color = Circle.UseAltColorForBuilding ? ColorMath.LightYellow : ColorMath.Salmon;
    else if ( attackCount > 200 )
      color = Circle.UseAltColorForBuilding ? ColorMath.Salmon : ColorMath.LightSalmon;
    else if ( attackCount > 0 )
      color = ColorMath.Beige;
    else
      color = ColorMath.LightGreen;

    // The strength prefix marks that the number is strength rather than a ship count.
    if ( Game.Instance.GameSettings.ShowStrengthInsteadOfShipCountsInResourceBar )
      this.attackCurrentLabel.Buffer.Add( Language.StrengthPrefix );
    this.attackCurrentLabel.Buffer.Add( (int)attackCount, ZenmevelCharacterBufferIntSpecialFormat.ThousandsCommas );
    this.attackCurrentLabel.InnerColor = color;
    this.attackHeaderLabel.InnerColor = color;

    // Threat uses the same count-or-strength choice, clamp to 1 and colour bands as the attack
    // readout.
    long threatCount = Game.Instance.EnemyThreateningCountSim;
    if ( Game.Instance.GameSettings.ShowStrengthInsteadOfShipCountsInResourceBar )
    {
      threatCount = Game.Instance.EnemyThreateningStrengthSim.IntValue;
      if ( threatCount <= 0 && Game.Instance.EnemyThreateningStrengthSim > 0 )
        threatCount = 1;
    }

    if ( threatCount > 1000 )
      color = Circle.UseAltColorForBuilding ? ColorMath.LightYellow : ColorMath.Salmon;
    else if ( threatCount > 200 )
      color = Circle.UseAltColorForBuilding ? ColorMath.Salmon : ColorMath.LightSalmon;
    else if ( threatCount > 0 )
      color = ColorMath.Beige;
    else
      color = ColorMath.LightGreen;

    if ( Game.Instance.GameSettings.ShowStrengthInsteadOfShipCountsInResourceBar )
      this.threatCurrentLabel.Buffer.Add( Language.StrengthPrefix );
    this.threatCurrentLabel.Buffer.Add( (int)threatCount, ZenmevelCharacterBufferIntSpecialFormat.ThousandsCommas );
    this.threatCurrentLabel.InnerColor = color;
    this.threatHeaderLabel.InnerColor = color;

    // When the NoInboundWarningReadouts AI modifier is set, only the wave count label is hidden;
    // its header keeps its last colour.
    if ( !Game.Instance.Options.AIMods[(int)AIModifier.NoInboundWarningReadouts] )
    {
      this.waveCurrentLabel.IsVisible = true;
      if ( Game.Instance.EnemyWaveCountSim > 1000 )
        color = Circle.UseAltColorForBuilding ? ColorMath.LightYellow : ColorMath.Salmon;
      else if ( Game.Instance.EnemyWaveCountSim > 200 )
        color = Circle.UseAltColorForBuilding ? ColorMath.Salmon : ColorMath.LightSalmon;
      else if ( Game.Instance.EnemyWaveCountSim > 0 )
        color = ColorMath.Beige;
      else
        color = ColorMath.LightGreen;
      // The wave count uses the same colour bands, applied to the count directly with no strength
      // option.
      this.waveCurrentLabel.Buffer.Add( Game.Instance.EnemyWaveCountSim, ZenmevelCharacterBufferIntSpecialFormat.ThousandsCommas );
      this.waveCurrentLabel.InnerColor = color;
      this.waveHeaderLabel.InnerColor = color;
    }
    else
      this.waveCurrentLabel.IsVisible = false;

    return true;
  }


  /// <summary>
  /// Builds three sections separated by blank lines: game time as HH:MM:SS, local wall-clock time
  /// in the short "t" format, and real seconds elapsed in the game as HH:MM:SS. The shared static
  /// character buffer is filled and read in a single call.
  /// </summary>
  private void DisplayTimeTooltip()
  {
    // Uses GameSecond here, whereas the time label shows GameSecondDisplay.
    buffer_DisplayTimeTooltip.Add( Language.Current.GetValue( "TimeTooltip_GameSecond" ) ).Add( '\n' ).Add( Game.Instance.GameSecond, ZenmevelCharacterBufferIntSpecialFormat.Timespan_HH_MM_SS ).Add( '\n' );
    buffer_DisplayTimeTooltip.Add( '\n' ).Add( Language.Current.GetValue( "TimeTooltip_RealLocalTime" ) ).Add( '\n' ).Add( System.DateTime.Now.ToString( "t" ) ).Add( '\n' );
    buffer_DisplayTimeTooltip.Add( '\n' ).Add( Language.Current.GetValue( "TimeTooltip_NonSimRealSecondsElapsedDuringGame" ) ).Add( '\n' ).Add( Game.Instance.NonSimRealSecondsElapsedDuringGame, ZenmevelCharacterBufferIntSpecialFormat.Timespan_HH_MM_SS );


    // The buffer's text is taken with GetStringAndResetForNextUpdate, so the next hover starts
    // building from that call's reset state.
    ZenmevelGUIManager.Instance.AddLineToNextTooltip( buffer_DisplayTimeTooltip.GetStringAndResetForNextUpdate() );
  }

  /// <summary>
  /// Builds the metal tooltip: a header, the storage cap, a scrap-gathering section for the shown
  /// player's planets, then a per-player in/out summary.
  /// </summary>
  private void DisplayMetalTooltip()
  {
    StringBuilder builder = new StringBuilder( Language.Header_MetalExp );
    builder.AppendLine();

    Player player = Game.Instance.GetLocalPlayer( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor );

    builder.Append( "\n" );
    // The storage line inserts the player's effective resource cap with thousands separators.
    builder.Append( string.Format( Language.Current.GetValue( "MetalTooltip_StorageLine" ),  player.GetEffectiveResourceCap().ToString( "#,##0" ) ) );
    builder.Append( "\n" );

    // Stays true until the first planet of the shown player is written, so the scrap header
    // appears once and only when there is something under it.
    bool needsScrapString = true;
    // Planets with no salvage or a non-positive human salvage rate are skipped.
    foreach ( Planet planet in Game.Instance.planets )
    {
      if ( planet.AvailableSalvage <= 0 )
        continue;

      FInt rate = planet.GetHumanSalvageRate();
      if ( rate <= Mat.Zero )
        continue;

      // Per-second scrap is a share of available salvage, raised to at least 100 and capped at the
      // salvage left. For example, a raw 50 becomes 100, and with only 80 salvage left it becomes
      // 80.
      int percentPerSecond = (planet.AvailableSalvage * Configuration.SalvagePercentPerSecond).IntValue;
      if ( percentPerSecond < 100 )
        percentPerSecond = 100;
      if ( percentPerSecond > planet.AvailableSalvage )
        percentPerSecond = planet.AvailableSalvage;

      // Metal gained is the scrap times the rate; the rest is lost. For example, 100 scrap at rate
      // 0.75 gives 75 metal and 25 lost.
      int metal = (percentPerSecond * rate).IntValue;
      int lost = (percentPerSecond - metal);
      // The metal is also added to the controlling player's WorkingFInt, but only when
      // ControllingPlayer is a valid index into players.
      if ( planet.ControllingPlayer >= 0 && planet.ControllingPlayer < Game.Instance.players.Length )
        Game.Instance.players[planet.ControllingPlayer].WorkingFInt += metal;

      // Only planets controlled by the shown player get a line, with the rate shown as a rounded
      // percentage.
      if ( planet.ControllingPlayer == player.Number )
      {
        if ( needsScrapString )
        {
          needsScrapString = false;
          builder.Append( "\n" );
          builder.Append( Language.Current.GetValue( "GatheringScrap_Header" ) );
          builder.Append( "\n" );
        }
        builder.Append( string.Format( Language.Current.GetValue( "GatheringScrap_Line" ),
          planet.Name,
          planet.AvailableSalvage.ToString( "#,##0" ),
          Math.Round( rate.ToDoubleNonSim() * 100.0 ).ToString( "0" ),
          metal.ToString( "#,##0" ),
          lost.ToString( "#,##0" )                   ) );
        builder.Append( "\n" );
      }
    }
    // A blank line closes the scrap section only if it was written.
    if ( needsScrapString == false )
      builder.Append( "\n" );

    // The summary lists each player whose resources show in this window and who has had a resource
    // event. Its header is written before the first such player.
    bool needsAdditional = true;
    foreach ( Player p in Game.Instance.players )
    {
      if ( !p.GetShouldShowMetalEnergyKnowledgeOnResourceWindow() )
        continue;

      if ( !p.HasHadResourceEvent )
        continue;

      // Both values are truncated to ints before subtracting, so diff is in minus out. For
      // example, 500 in and 200 out gives 300.
      int lastOut = p.LastActualMetalOutPerEvent.IntValue;
      int lastIn = p.MetalInPerEvent.IntValue;
      int diff = lastIn - lastOut;

      if ( needsAdditional )
      {
        needsAdditional = false;
        builder.AppendLine();
        builder.Append(Language.Current.GetValue("MetalTooltipBottomSummaryHeader"));
      }

      builder.AppendLine();
      builder.Append( string.Format( Language.Current.GetValue( "MetalTooltipBottomSummaryLine" ),
        p.Name, lastIn.ToString( "#,##0" ), lastOut.ToString( "#,##0" ), diff.ToString( "#,##0" ), p.LastStoredMetal.IntValue.ToString( "#,##0" ) ) );
    }

    // The finished text becomes one entry of the next tooltip.
    ZenmevelGUIManager.Instance.AddLineToNextTooltip( builder.ToString() );
  }

  /// <summary>
  /// Lists stored knowledge for each player whose resources show in this window. The per-second
  /// gain and exhausted count are added only after that player's first resource event.
  /// </summary>
  private void DisplayKnowledgeTooltip()
  {
    StringBuilder builder = new StringBuilder(Language.Header_KnowledgeExp);
    builder.AppendLine();
    foreach (Player p in Game.Instance.players)
    {
      if ( !p.GetShouldShowMetalEnergyKnowledgeOnResourceWindow() )
        continue;

      builder.AppendLine();
      builder.Append(p.Name).Append(":   ").Append(p.StoredKnowledge.ToString("#,###0"));

      if ( p.HasHadResourceEvent )
      {
        // The spacing before the plus sign depends on whether knowledge was exhausted, and any
        // exhausted amount follows in parentheses.
        builder.Append( "     " ).Append( p.LastExhaustedKnowledge > 0 ? "+ " : "  + " ).Append( p.LastKnowledgePerEvent ).Append( Language.PerSecond );
        if ( p.LastExhaustedKnowledge > 0 )
          builder.Append( " (" ).Append( p.LastExhaustedKnowledge ).Append( " " ).Append( Language.Exhausted ).Append( ")" );
      }
    }
    ZenmevelGUIManager.Instance.AddLineToNextTooltip(builder.ToString());
  }

  /// <summary>
  /// Lists each qualifying player's net energy with its positive and negative parts, or "???"
  /// before their first resource event.
  /// </summary>
  private void DisplayEnergyTooltip()
  {
    StringBuilder builder = new StringBuilder(Language.Header_EnergyExp);
    builder.AppendLine();
    foreach (Player p in Game.Instance.players)
    {
      if ( !p.GetShouldShowMetalEnergyKnowledgeOnResourceWindow() )
        continue;

      builder.AppendLine();
      builder.Append( p.Name ).Append( ":  " );
      if ( p.HasHadResourceEvent )
      {
        // The net figure is positive minus negative energy, for example 9,000 (12,000 - 3,000).
        builder.Append( p.GetNetEnergyIgnoringBuffer().ToString( "#,###0" ) ).Append( "    (" ).Append( p.PositiveEnergy.ToString( "#,###0" ) ).Append( " - " ).Append( p.NegativeEnergy.ToString( "#,###0" ) ).Append( ")" );
        int gross = p.GetNetEnergyIgnoringBuffer();
        int buffered = p.GetNetEnergyMinusBuffer();
        // When the buffered net is lower, the retained difference is shown. For example, net 5000
        // and buffered 3000 shows 2000 retained.
        if ( buffered < gross )
          builder.Append( " (" ).Append( string.Format( Language.Current.GetValue( "RetainingForBuffer" ), gross - buffered ) ).Append( ")" );
      }
      else
        builder.Append( "???" );
    }
    ZenmevelGUIManager.Instance.AddLineToNextTooltip( builder.ToString() );
  }

  /// <summary>
  /// Fills one localized template with 22 values in a fixed order: earned, spent and next-cost
  /// pairs for each hack kind, the resource value, antagonism and its descriptor. Reordering the
  /// arguments changes which placeholder each value fills.
  /// </summary>
  private void DisplayHackingTooltip()
  {
    StringBuilder builder = new StringBuilder();

    // The knowledge-hack cost uses up to three decimals; the other money values use
    // ReadableString.
    builder.Append( string.Format( Language.Current.GetValue( "HackingProgressTooltip" ),
      HackingLogic.Instance.GetHackingProgressEarned( false ).ReadableString,
      HackingLogic.Instance.GetHackingProgressSpentOnShipDesignHacking( false ).ReadableString,
      HackingLogic.Instance.GetHackingProgressCostOfNextShipDesignHack( false ).ReadableString,
      HackingLogic.Instance.GetHackingProgressSpentOnKnowledgeHacking( false ).ReadableString,
      HackingLogic.Instance.GetHackingProgressCostOfNextPointOfKnowledgeHacking( false ).ToDoubleNonSim().ToString( "0.###" ),
      HackingLogic.Instance.GetHackingProgressSpentOnSuperterminalHacking( false ).ReadableString,
      HackingLogic.Instance.GetHackingProgressCostOfNextSuperterminalHackTick( false ).ReadableString,
      HackingLogic.Instance.GetHackingProgressSpentOnFabricatorHacking( false ).ReadableString,
      HackingLogic.Instance.GetHackingProgressCostOfNextFabricatorHack( false ).ReadableString,
      HackingLogic.Instance.GetHackingProgressSpentOnAdvancedConstructorHacking( false ).ReadableString,
      HackingLogic.Instance.GetHackingProgressCostOfNextAdvancedConstructorHack( false ).ReadableString,
      HackingLogic.Instance.GetHackingProgressResourceValue( false ).ReadableString,
      HackingLogic.Instance.GetTotalHackingAntagonism( false, false ),
      Language.Current.GetValue( "Warn_HackingSuspicionDescriptor_" + HackingLogic.Instance.GetDescriptorOrdinalForHackingAntagonism( false ) ),
      HackingLogic.Instance.GetHackingProgressSpentOnDesignCorruption( false ).ReadableString,
      HackingLogic.Instance.GetHackingProgressCostOfNextDesignCorruption( false ).ReadableString,
      HackingLogic.Instance.GetHackingProgressSpentOnDesignDownloading( false ).ReadableString,
      HackingLogic.Instance.GetHackingProgressCostOfNextDesignDownload( false ).ReadableString,
      HackingLogic.Instance.GetHackingProgressSpentOnUnitSabotage( false ).ReadableString,
      HackingLogic.Instance.GetHackingProgressCostOfNextUnitSabotage( false ).ReadableString,
      HackingLogic.Instance.GetHackingProgressSpentOnSensorHacks( false ).ReadableString,
      HackingLogic.Instance.GetHackingProgressCostOfNextSensorHack( false ).ReadableString
      ) );

    // A negative hacking resource value adds an addendum showing the effective AIP of the player
    // at index 8.
    if ( HackingLogic.Instance.GetHackingProgressResourceValue( false ) < Mat.Zero )
    {
      builder.Append( string.Format( Language.Current.GetValue( "HackingProgressTooltip_Addendum" ),
        Game.Instance.players[8].AIProgressionLevelEffective ) );
    }

    ZenmevelGUIManager.Instance.AddLineToNextTooltip( builder.ToString() );
  }

  /// <summary>
  /// Shows the shown player's AIP total, reduction, floor and effective value, then each AI
  /// player's tech thresholds.
  /// </summary>
  private void DisplayAIProgressTooltip()
  {
    StringBuilder builder = new StringBuilder();

    Player player = Game.Instance.GetLocalPlayer( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor );
    builder.AppendLine( Language.Header_AIProgressExp );
    builder.AppendLine();
    builder.Append( Language.Current.GetValue( "AIPTotal" ) ).Append( player.AIProgressionLevelTotal ).AppendLine();
    builder.Append( Language.Current.GetValue( "AIPReduction" ) ).Append( player.NegativeAIProgressionOffset ).AppendLine();
    builder.Append( Language.Current.GetValue( "AIPFloor" ) ).Append( player.AIProgressionLevelFloor ).AppendLine();
    builder.Append( Language.Current.GetValue( "AIPEffective" ) ).Append( player.AIProgressionLevelEffective ).AppendLine();

    builder.Append( Language.Current.GetValue( "AIPExplanation" ) ).AppendLine();

    Player p;
    // Holds the previous AI player's difficulty, so a run of equal difficulties prints the
    // thresholds once and a short "same thresholds" line after that.
    FInt lastDifficulty = Mat.Zero;
    for ( int i = 0; i < Game.Instance.players.Length; i++ )
    {
      p = Game.Instance.players[i];
      // Null slots and non-AI players are skipped and do not update lastDifficulty.
      if ( p == null || p.Type != PlayerType.AI )
        continue;

      if ( p.AIDifficulty == lastDifficulty )
      {
        builder.AppendLine();
        builder.Append( p.Name ).Append( ' ' ).AppendLine( Language.Current.GetValue( "AIP_HasSameThresholds" ) );
      }
      else
      {
        builder.AppendLine();
        builder.Append( p.Name ).Append( ' ' ).AppendLine( Language.Current.GetValue( "AIP_TechThresholds" ) );
        // Thresholds are listed for tech levels 2, 3 and 4.
        builder.Append( "2:" ).AppendLine( p.GetAIPThresholdForTechLevel( 2 ).ToString() );
        builder.Append( "3:" ).AppendLine( p.GetAIPThresholdForTechLevel( 3 ).ToString() );
        builder.Append( "4:" ).AppendLine( p.GetAIPThresholdForTechLevel( 4 ).ToString() );
      }

      // Debug output adds AI salvage and the seconds left in a 180-second window since it last
      // rose from zero.
      if ( Game.Instance.DebugOutputOn )
      {
        // For example, a rise at second 1000 gives 80 at second 1100. At second 1200 the raw value
        // is -20, which is shown as -1.
        int secondsLeftForAISalvage = p.GameSecondOfLastTimeAISalvageIncreasedFromZero + 180 - Game.Instance.GameSecond;
        if ( secondsLeftForAISalvage < 0 )
          secondsLeftForAISalvage = -1;
        builder.Append( " debug_AISalvage:" ).Append( p.AISalvage ).Append( ":" ).Append( secondsLeftForAISalvage );
        // Corrupted bonus ship types are listed comma-separated only when there are any.
        if ( p.CorruptedBonusShipTypes.Count > 0 )
        {
          builder.Append( " corrupted_types:" );
          for ( int j = 0; j < p.CorruptedBonusShipTypes.Count; j++ )
          {
            if ( j > 0 )
              builder.Append( "," );
            builder.Append( p.CorruptedBonusShipTypes[j].ToString() );
          }
        }
      }


      // Updated after the line is written, so the comparison is always with the AI player just
      // before.
      lastDifficulty = p.AIDifficulty;
    }

    ZenmevelGUIManager.Instance.AddLineToNextTooltip( builder.ToString() );
  }

  /// <summary>
  /// One line per attacked planet: name, command station short name, attacking ship count and
  /// truncated strength.
  /// </summary>
  private void DisplayPlanetsAttackedTooltip()
  {
    StringBuilder builder = new StringBuilder(Language.Header_AttackedPlanetsExp);
    builder.AppendLine();

    Planet planet;
    ForegroundObject obj;
    foreach ( int planetID in Game.Instance.EnemyAttackingPlanetIDsNonSim )
    {
      // Each ID is used directly as an index into planets.
      planet = Game.Instance.planets[planetID];
      obj = planet.OrbitalCommandStation;
      // Planets without an orbital command station or with no attackers are left out.
      if ( obj == null )
        continue;

      if ( planet.AttackingShipsCountSim <= 0 )
        continue;

      builder.AppendLine();
      builder.Append( planet.Name ).Append( " (" ).Append( obj.UnitData.Immutable.ShortName ).Append( ") : " ).Append( planet.AttackingShipsCountSim ).Append( " (" ).Append( Language.StrengthPrefix ).Append( planet.AttackingShipsStrengthSim.IntValue ).Append( ")" );
    }

    ZenmevelGUIManager.Instance.AddLineToNextTooltip( builder.ToString() );
  }

  /// <summary>
  /// Scratch list shared by the attacking and threatening tooltips. Each one clears it before
  /// filling it.
  /// </summary>
  private static readonly List<Planet> DisplayThreateningUnitsTooltip_tempList = new List<Planet>();
  /// <summary>
  /// Lists the total attacking ship count, then each non-obstacle planet with attackers, strongest
  /// first.
  /// </summary>
  private void DisplayAttackingUnitsTooltip()
  {
    StringBuilder builder = new StringBuilder( Language.Header_EnemyAttackingExp );
    builder.AppendLine();

    builder.Append( Language.Header_EnemyTotalShipsForStrength );
    builder.Append( Game.Instance.EnemyAttackingCountSim.ToString( "#,##0" ) );
    builder.AppendLine();

    DisplayThreateningUnitsTooltip_tempList.Clear();

    Planet planet;
    for ( int i = 0; i < Game.Instance.planets.Count; i++ )
    {
      planet = Game.Instance.planets[i];
      if ( planet.IsObstacle )
        continue;

      if ( planet.AttackingShipsCountSim <= 0 )
        continue;

      DisplayThreateningUnitsTooltip_tempList.Add( planet );
    }

    // Comparing Right to Left sorts the list in descending order of attacking strength.
    DisplayThreateningUnitsTooltip_tempList.Sort( delegate( Planet Left, Planet Right )
    {
      return Right.AttackingShipsStrengthSim.CompareTo( Left.AttackingShipsStrengthSim );
    } );
    for ( int i = 0; i < DisplayThreateningUnitsTooltip_tempList.Count; i++ )
    {
      planet = DisplayThreateningUnitsTooltip_tempList[i];

      builder.AppendLine();
      long strength = planet.AttackingShipsStrengthSim.IntValue;
      builder.Append( planet.Name ).Append( " : " ).Append( planet.AttackingShipsCountSim ).Append( " (" ).Append( Language.StrengthPrefix ).Append( strength ).Append( ")" );
    }

    ZenmevelGUIManager.Instance.AddLineToNextTooltip( builder.ToString() );
  }

  /// <summary>
  /// Like the attacking tooltip, but for threat ships, sorted by each planet's last threat
  /// strength.
  /// </summary>
  private void DisplayThreateningUnitsTooltip()
  {
    StringBuilder builder = new StringBuilder( Language.Header_EnemyThreateningExp );
    builder.AppendLine();

    builder.Append( Language.Header_EnemyTotalShipsForStrength );
    builder.Append( Game.Instance.EnemyThreateningCountSim.ToString( "#,##0" ) );
    builder.AppendLine();

    DisplayThreateningUnitsTooltip_tempList.Clear();

    Planet planet;
    for ( int i = 0; i < Game.Instance.planets.Count; i++ )
    {
      planet = Game.Instance.planets[i];
      if ( planet.IsObstacle )
        continue;

      // With fog of war on, planets unknown to humans or scouted more than 5 game seconds ago are
      // hidden. For example, at second 100 a planet scouted at 94 is skipped, while one scouted at
      // 95 stays.
      if ( Game.Instance.Options.FowType != FogOfWarType.None &&
          ( !planet.KnownToHumans() || Game.Instance.GameSecond - planet.LastScoutedGameSecond > 5 ) )
        continue;

      if ( planet.ThreatShipsCountSim <= 0 )
        continue;

      DisplayThreateningUnitsTooltip_tempList.Add( planet );
    }

    DisplayThreateningUnitsTooltip_tempList.Sort( delegate( Planet Left, Planet Right )
    {
      return Right.LastThreatShipsStrengthSim.CompareTo( Left.LastThreatShipsStrengthSim );
    } );
    for ( int i = 0; i < DisplayThreateningUnitsTooltip_tempList.Count; i++ )
    {
      planet = DisplayThreateningUnitsTooltip_tempList[i];

      builder.AppendLine();
      long strength = planet.LastThreatShipsStrengthSim.IntValue;
      // A positive strength that truncates to 0 is printed as 1, matching the resource bar
      // readout.
      if ( planet.LastThreatShipsStrengthSim > 0 && strength <= 0 )
        strength = 1;
      builder.Append( planet.Name ).Append( " : " ).Append( planet.ThreatShipsCountSim ).Append( " (" ).Append( Language.StrengthPrefix ).Append( strength ).Append( ")" );
    }

    ZenmevelGUIManager.Instance.AddLineToNextTooltip( builder.ToString() );
  }

  /// <summary>
  /// Shows only the waves header text.
  /// </summary>
  private void DisplayWaveUnitsTooltip()
  {
    StringBuilder builder = new StringBuilder( Language.Header_EnemyWavesExp );

    ZenmevelGUIManager.Instance.AddLineToNextTooltip( builder.ToString() );
  }
  /// <summary>
  /// One line per human player in the game who receives experience: XP/next-level requirement,
  /// level, and available unlock points.
  /// </summary>
  private void DisplayExperienceTooltip()
  {
    StringBuilder builder = new StringBuilder(Language.Current.GetValue("Header_ExperienceExp"));
    builder.AppendLine();
    foreach (Player p in Game.Instance.players)
    {
      if ( !p.GetIsHumanPlayerInTheGame() )
        continue;

      if ( !p.GetShouldReceiveExperiencePoints() )
        continue;

      builder.AppendLine();
      builder.Append(p.Name).Append( ":   " ).Append( p.ExperiencePoints.ToString( "#,###0" ) ).Append( '/' ).Append( p.GetNumberOfExperiencePointsRequiredForNextLevel().ToString( "#,###0" ) ).Append( " (" ).Append( p.ExperienceLevel ).Append( ')' ).
        Append( " (" ).Append( string.Format( Language.Current.GetValue( "ExperienceTooltip_UnlockPoints" ), p.GetAvailableModuleUnlockPoints() ) ).Append( ')' );
    }
    ZenmevelGUIManager.Instance.AddLineToNextTooltip( builder.ToString() );
  }
  /// <summary>
  /// Stored/maximum shadow capacitor for the same set of players as the experience tooltip.
  /// </summary>
  private void DisplayShadowCapacitorTooltip()
  {
    StringBuilder builder = new StringBuilder(Language.Current.GetValue("Header_ShadowCapacitorExp"));
    builder.AppendLine();
    foreach (Player p in Game.Instance.players)
    {
      if ( !p.GetIsHumanPlayerInTheGame() )
        continue;

      if ( !p.GetShouldReceiveExperiencePoints() )
        continue;

      builder.AppendLine();
      builder.Append(p.Name).Append( ":   " ).Append( p.StoredShadowCapacitor.ToString( "#,###0" ) ).Append( '/' ).Append( p.GetMaxStoredShadowCapacitor().ToString( "#,###0" ) );
    }
    ZenmevelGUIManager.Instance.AddLineToNextTooltip( builder.ToString() );
  }

  /// <summary>
  /// Runs the XP flash timer down by the game's delta time and stops it at 0, ending the alternate
  /// second-line colour that SubclassPreRender applies.
  /// </summary>
  public void UpdateNonSim()
  {
    if ( NumberOfSecondsLeftToFlashXPIndicator > 0f )
    {
      NumberOfSecondsLeftToFlashXPIndicator -= Game.Instance.GameDeltaTime;
      if ( NumberOfSecondsLeftToFlashXPIndicator < 0f )
        NumberOfSecondsLeftToFlashXPIndicator = 0f;
    }
  }
}
