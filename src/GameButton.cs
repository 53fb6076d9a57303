/*
 * Drives one command button, many of which form the shared Game.Instance.ButtonRows grid, where
 * the type decides the image, label, enabled state, click handling and tooltip. Changing Type runs
 * InitializeType, which resets the visual flags; for a highlighted buy or tech category it also
 * clears rows 2 and down and refills them with BuyType or TechType buttons that point back through
 * ParentButton. A Buy or Tech button that becomes enabled simulates a left click through
 * DoTypeClicked, which fills row 1 with category tabs and, for Buy, places a build queue row under
 * the submenu. Other clicks queue GameCommands, open popup lists, or record a category choice and
 * raise SelectedChangedNonSim, while HandleMouseover feeds tooltips and detail windows. RenderSelf
 * picks a pre-tinted, statically cached layered texture by RenderStatus and draws its labels on
 * each call.
 */
using UnityEngine;

public class GameButton : IGameButton, IBoundedSelfRenderer
{

    #region Constants
    public const int BUTTON_WIDTH = 40;
    public const int BUTTON_HEIGHT = 35;
    public const int BUTTON_HEIGHT_AND_SPACING = 48;
    /// <summary>
    /// Width of the omni buy window in five-entry columns. InitializeType stops placing omni
    /// subtypes once its consumed count exceeds 5 × (OmniColumns + OmniIndex), and the MaxOmniIndex
    /// formula in DoTypeClicked subtracts a matching 10 columns.
    /// </summary>
    private const int OmniColumns = 10;
#endregion
    #region Instance fields
    /// <summary>
    /// Top image layer. When BgImage is null, the GameButtonImage constructors use this image as
    /// the base layer as well. A non-null Image also makes IsVisible true whatever the Type.
    /// </summary>
    public GameImage Image;
    /// <summary>
    /// Sound name played at the end of DoTypeClicked when it is not empty. InitializeType does not
    /// reset it, so a type whose case sets no sound keeps the sound assigned for the button's
    /// previous type.
    /// </summary>
    private string ClickSound = string.Empty;
    /// <summary>
    /// Second-state image for toggle types. RenderSelf shows Image or ImageAlt depending on the
    /// tagged object's looping or enabled flag. Like ClickSound, InitializeType does not reset it.
    /// </summary>
    public GameImage ImageAlt;
    /// <summary>
    /// Marks types whose Tag, SecondaryTag and ParentButton must survive InitializeType, whose last
    /// step clears them only while this is false. The cases only ever set it to true, and
    /// InitializeType does not set it back to false.
    /// </summary>
    private bool IsTagBased;
    /// <summary>
    /// Set by the parent TechTypeCategory right after the child's Type when the tech is already
    /// unlocked. RenderSelf then draws from the checked-image cache, whose composite adds
    /// TechCheckImage as a third layer.
    /// </summary>
    public bool DrawTechCheck;
    /// <summary>
    /// Category tabs set this so that RenderSelf can dim them. An enabled button in Normal status
    /// with UseBuildHighlight set and IsHighlighted false renders as Light, which leaves only the
    /// chosen tab at full brightness.
    /// </summary>
    public bool UseBuildHighlight;
    /// <summary>
    /// True when this tab is the remembered choice of its group in LastBuyGroupCategories or
    /// LastTechGroupCategories. Only a highlighted tab lays out its submenu in InitializeType.
    /// </summary>
    public bool IsHighlighted;
    /// <summary>
    /// Type-specific payload, checked with 'is' before most uses. It holds a ForegroundUnitType for
    /// BuyType, a Buy for buy tabs, a ForegroundObject for the queue toggles and ConstructorQueue,
    /// a BuyQueueItem for queue entries, a TechType for tech buttons, and an int direction code
    /// from 1 to 4 for Scroll. Callers set it before Type, because InitializeType reads it.
    /// </summary>
    public object Tag;
    /// <summary>
    /// Template selector for BuyType and BuyQueueItemDisplay. It is read only when it is an int;
    /// otherwise readers use -1. A value of 0 or more indexes ModularShipTemplates. Player ship
    /// designs are stored as -((player number + 1) × 100 + ordinal), so player 0's first design is
    /// -100.
    /// </summary>
    public object SecondaryTag;
    /// <summary>
    /// The tab or menu button whose initialization or click placed this button. TechType hover
    /// reads its Tag to detect a ship-design-hacking category, and TechType rendering reads it for
    /// the cost-warning exception.
    /// </summary>
    public GameButton ParentButton;
    /// <summary>
    /// Deepest grid row used by this tab's submenu, written by InitializeType. DoTypeClicked for
    /// Buy reads it from the highlighted tab and puts the build queue one row lower. It starts at
    /// 2, the first submenu row.
    /// </summary>
    public int MaxShopY = 2;
    /// <summary>
    /// When a disabled button has this set, RenderSelf uses DisabledLight instead of DisabledFull.
    /// HandleMouseover also passes it to the buy detail window.
    /// </summary>
    public bool AreAllDisabled;
    /// <summary>
    /// Overrides every other render status with Red. BuyQueueReset recomputes it on each RenderSelf
    /// call from Circle.UseAltColorForBuilding. The stats, per-player controls and view-switch
    /// buttons also color their label red with it.
    /// </summary>
    public bool IsRedFlash;
    /// <summary>
    /// Bottom image layer, one of the shared imgBuy, imgQueue, imgTech or imgEmpty. It is copied
    /// into a static image cache the first time a button with that cache key renders.
    /// </summary>
    public GameImage BgImage;
    /// <summary>
    /// Label drawn centered over the button with CenterTextFont and BgColorToUse. A non-empty value
    /// makes IsVisible true even for a None type.
    /// </summary>
    public string CenterText = string.Empty;
    /// <summary>
    /// RenderSelf draws the center label with this font and then resets the font to TinyBold,
    /// together with BgColorToUse, before its BuyType case may set SmallBold for a template. Values
    /// set during a render therefore take effect on the next frame.
    /// </summary>
    public FontType CenterTextFont = FontType.SmallBold;
    private GameButtonType type;
    private bool isEnabled;
    /// <summary>
    /// Grid position given at construction. Col 0 decides which omni tab seeds its group's default
    /// choice, and both values appear in render error logs.
    /// </summary>
    public int Row;
    public int Col;
    public bool SkipMouseOver;
    /// <summary>
    /// Text color of the center label. RenderSelf resets it to white after each draw, and its
    /// BuyType case sets it to the unit's TemplateTextColor for template buttons.
    /// </summary>
    public UnityEngine.Color BgColorToUse = ColorMath.White;
    /// <summary>
    /// Skin style captured at construction and exposed through Style.
    /// </summary>
    private UnityEngine.GUIStyle style;
    /// <summary>
    /// Computed from scratch on each RenderSelf call and used to pick one of the ten pre-tinted
    /// textures in GameButtonImage.
    /// </summary>
    public GameButtonRenderStatus RenderStatus;
        #endregion
    #region Class fields
    /// <summary>
    /// Scroll offset of the omni buy menu, in steps of five subtypes. Because it is static, all
    /// buttons share it and it survives menu rebuilds; Scroll clicks change it and BuyTypeOmni
    /// reads it.
    /// </summary>
    private static int OmniIndex = 0;
    /// <summary>
    /// Upper bound for OmniIndex, computed on the first Scroll click. A value of 0 means not yet
    /// computed, so a computed result of 0 is recomputed on later clicks.
    /// </summary>
    private static int MaxOmniIndex = 0;
    /// <summary>
    /// Check-mark overlay, loaded the first time a TechType button initializes and used as the
    /// third layer of checked tech images.
    /// </summary>
    public static GameImage TechCheckImage = null;
    /// <summary>
    /// Shared backgrounds loaded by the first constructor call. imgQueue backs queue entries,
    /// imgBuy buy and omni buttons, imgTech tech buttons, and imgEmpty the buy and tech category
    /// tabs.
    /// </summary>
    private static GameImage imgQueue = null;
    private static GameImage imgBuy = null;
    private static GameImage imgTech = null;
    private static GameImage imgEmpty = null;
    /// <summary>
    /// Scratch per-type counts reused by PopulateListboxForParentShipList and ShowHoverForShipList,
    /// which both clear it at their start. Because it is static, its contents are valid only until
    /// the next call of either method.
    /// </summary>
    private static readonly System.Collections.Generic.Dictionary<ForegroundUnitType, int> PopulateListboxForParentShipList_UnitTypeCounts = new System.Collections.Generic.Dictionary<ForegroundUnitType, int>();
    /// <summary>
    /// Distinct unit types in first-seen order. They are paired with the counts above and sorted by
    /// ship type, level and short name before display.
    /// </summary>
    private static readonly System.Collections.Generic.List<ForegroundUnitType> PopulateListboxForParentShipList_UnitTypes = new System.Collections.Generic.List<ForegroundUnitType>();
    /// <summary>
    /// Static texture caches. typeImages and typeAltImages are indexed by (int)Type, buyTypeImages
    /// and queueTypeImages by ForegroundObjectType, and the tech caches by TechType, so those enum
    /// values must stay below 32, 2291 and 407. Each entry is built once, from the images of the
    /// first button that renders it, and then reused by every later button with that key.
    /// </summary>
    private static GameButton.GameButtonImage[] typeImages = new GameButton.GameButtonImage[32];
    private static GameButton.GameButtonImage[] typeAltImages = new GameButton.GameButtonImage[32];
    private static GameButton.GameButtonImage[] buyTypeImages = new GameButton.GameButtonImage[2291];
    private static GameButton.GameButtonImage[] queueTypeImages = new GameButton.GameButtonImage[2291];
    private static GameButton.GameButtonImage[] techTypeImages = new GameButton.GameButtonImage[407];
    private static GameButton.GameButtonImage[] techTypeCheckedImages = new GameButton.GameButtonImage[407];
    #endregion
    #region Properties
    /// <summary>
    /// Assigning a different value runs InitializeType; assigning the current value does nothing.
    /// Grid code relies on ClearButtonRow setting buttons to None first, so that assigning a type
    /// later always reinitializes the button.
    /// </summary>
    public GameButtonType Type
    {
        get
        {
            return this.type;
        }
        set
        {
            if (this.type == value)
                return;
            this.type = value;
            this.InitializeType();
        }
    }

    /// <summary>
    /// A button counts as visible when it has an image, a center label, or any type other than
    /// None. DoTypeClicked ignores clicks on buttons that are not visible.
    /// </summary>
    public bool IsVisible
    {
        get
        {
            if (this.Image != null || this.CenterText != string.Empty)
                return true;
            return this.type != GameButtonType.None;
        }
    }

    /// <summary>
    /// Changing the value calls DisableType or EnableType, which affect the grid for Tech and Buy
    /// buttons. Disabling clears rows 1 and down, and enabling runs a simulated left click that
    /// rebuilds them.
    /// </summary>
    public bool IsEnabled
    {
        get
        {
            return this.isEnabled;
        }
        set
        {
            if (this.isEnabled == value)
                return;
            this.isEnabled = value;
            if (!this.isEnabled)
                this.DisableType();
            else
                this.EnableType();
        }
    }
    #endregion

    /// <summary>
    /// Sets the grid position, initializes the type, and then loads the shared backgrounds and the
    /// skin style. Assigning Type runs InitializeType only when the argument differs from the
    /// field's default. Because that assignment comes before the backgrounds below are loaded,
    /// InitializeType in the very first constructor call copies whatever those statics hold at that
    /// moment.
    /// </summary>
    public GameButton(int Row, int Col, GameButtonType Type)
    {
        this.Row = Row;
        this.Col = Col;
        this.Type = Type;
        if (GameButton.imgQueue == null)
            GameButton.imgQueue = Game.Instance.GetGameImage("ButtonQueue", TextureWrapMode.Clamp);
        if (GameButton.imgBuy == null)
            GameButton.imgBuy = Game.Instance.GetGameImage("ButtonBuy", TextureWrapMode.Clamp);
        if (GameButton.imgTech == null)
            GameButton.imgTech = Game.Instance.GetGameImage("ButtonTech", TextureWrapMode.Clamp);
        if (GameButton.imgEmpty == null)
            GameButton.imgEmpty = Game.Instance.GetGameImage("ButtonEmpty", TextureWrapMode.Clamp);
        // Takes the custom style at index 1 of MainCameraLogic's current skin.
        this.style = MainCameraLogic.Instance.CurrentSkin.customStyles[1];
    }

    /// <summary>
    /// Puts the button into the state its current type needs: it resets images, label and flags,
    /// then configures them per type. Highlighted category tabs also clear rows 2 and down and
    /// refill them, and assigning each child's Type re-enters this method for that child. Cases
    /// that return instead of break skip the final step that drops Tag, SecondaryTag and
    /// ParentButton from buttons that are not tag-based.
    /// </summary>
    private void InitializeType()
    {
        this.Image = (GameImage)null;
        this.CenterText = string.Empty;
        this.BgImage = (GameImage)null;
        // Goes through IsEnabled after the new type is already stored. So when a previously
        // enabled button is turned into a Tech or Buy button, DisableType sees that type and
        // clears rows 1 and down.
        this.IsEnabled = false;
        this.DrawTechCheck = false;
        this.UseBuildHighlight = false;
        this.IsHighlighted = false;
        this.AreAllDisabled = false;
        this.IsRedFlash = false;
        try
        {
            switch (this.type)
            {
                // Tech and Buy buttons start disabled here. Enabling them later through IsEnabled
                // runs EnableType, which fills row 1 through DoTypeClicked.
                case GameButtonType.Tech:
                case GameButtonType.Buy:
                    this.Image = Game.Instance.GetGameImage("MapButton", TextureWrapMode.Clamp);
                    break;
                case GameButtonType.Give:
                    this.Image = Game.Instance.GetGameImage("GiveButton", TextureWrapMode.Clamp);
                    this.ClickSound = "TabChange";
                    break;
                case GameButtonType.Unload:
                    this.Image = Game.Instance.GetGameImage("ButtonUnload", TextureWrapMode.Clamp);
                    this.ClickSound = "TabChange";
                    break;
                case GameButtonType.ConstructorQueue:
                    this.Image = Game.Instance.GetGameImage("ButtonEmpty", TextureWrapMode.Clamp);
                    this.ClickSound = "TabChange";
                    break;
                // The window and view buttons do not depend on a selection, so they enable
                // themselves.
                case GameButtonType.OpenStatsWindow:
                    this.Image = Game.Instance.GetGameImage("ButtonEmpty", TextureWrapMode.Clamp);
                    this.ClickSound = "TabChange";
                    this.IsEnabled = true;
                    break;
                case GameButtonType.OpenPerPlayerControlsWindow:
                    this.Image = Game.Instance.GetGameImage("ButtonEmpty", TextureWrapMode.Clamp);
                    this.ClickSound = "TabChange";
                    this.IsEnabled = true;
                    break;
                case GameButtonType.SwitchBetweenGalaxyAndPlanetView:

                    this.Image = Game.Instance.GetGameImage("ButtonEmpty", TextureWrapMode.Clamp);
                    this.ClickSound = "TabChange";
                    this.IsEnabled = true;
                    break;
                case GameButtonType.ShipColony:
                    this.Image = Game.Instance.GetGameImage("ButtonColony", TextureWrapMode.Clamp);
                    this.ClickSound = "TabChange";
                    break;
                case GameButtonType.ShipCommand:
                    this.Image = Game.Instance.GetGameImage("ButtonCommand", TextureWrapMode.Clamp);
                    this.ClickSound = "TabChange";
                    break;
                case GameButtonType.ShipEngineer:
                    this.Image = Game.Instance.GetGameImage("ButtonEngineer", TextureWrapMode.Clamp);
                    this.ClickSound = "TabChange";
                    break;
                case GameButtonType.ShipMobileBuilder:
                    this.Image = Game.Instance.GetGameImage("ButtonMobileBuilder", TextureWrapMode.Clamp);
                    this.ClickSound = "TabChange";
                    break;
                case GameButtonType.ShipScience:
                    this.Image = Game.Instance.GetGameImage("ButtonScience", TextureWrapMode.Clamp);
                    this.ClickSound = "TabChange";
                    break;
                case GameButtonType.ShipSpaceDock:
                    this.Image = Game.Instance.GetGameImage("ButtonSpaceDock", TextureWrapMode.Clamp);
                    this.ClickSound = "TabChange";
                    break;
                case GameButtonType.Reactors:
                    this.Image = Game.Instance.GetGameImage("ButtonReactors", TextureWrapMode.Clamp);
                    this.ClickSound = "TabChange";
                    break;
                case GameButtonType.LowPower:
                    this.Image = Game.Instance.GetGameImage("ButtonLowPower", TextureWrapMode.Clamp);
                    this.ClickSound = "TabChange";
                    break;
                case GameButtonType.ShipScouts:
                    this.Image = Game.Instance.GetGameImage("ButtonScouts", TextureWrapMode.Clamp);
                    this.ClickSound = "TabChange";
                    break;
                // The label cell and spacer cells of the hero module prompt have no image, are
                // enabled, and are visible through their type alone. RenderSelf draws the prompt
                // text for ChampionModuleMenuText.
                case GameButtonType.ChampionModuleMenuText:
                case GameButtonType.BuyMenuSpacer:
                    this.Image = (GameImage)null;
                    this.IsEnabled = true;
                    break;
                // A single buy entry. It needs a ForegroundUnitType Tag; with any other Tag the
                // method returns and the tags are kept. An int SecondaryTag selects a template or
                // player design, and the button is enabled only when the related player has the
                // tech for that design.
                case GameButtonType.BuyType:
                    {
                        this.IsTagBased = true;
                        if (this.Tag == null || !(this.Tag is ForegroundUnitType))
                            return;
                        ForegroundUnitType tag = (ForegroundUnitType)this.Tag;
                        int templateIndex = -1;
                        if (this.SecondaryTag != null && this.SecondaryTag is int)
                            templateIndex = (int)this.SecondaryTag;
                        this.ClickSound = "ButtonClick";
                        this.BgImage = GameButton.imgBuy;
                        this.CenterText = tag.Immutable.ButtonText;
                        this.IsEnabled = Game.Instance.players[Game.Instance.relatedPlayer].GetHasTechForShipDesign(tag, templateIndex);
                        // Looks up the image under "Buy/" plus the unit's BuyText. When the lookup
                        // returns null, the Fighter image is used and the unit's ShortName
                        // replaces ButtonText as the label.
                        this.Image = Game.Instance.GetGameImage("Buy/" + tag.Immutable.BuyText, TextureWrapMode.Clamp);
                        if (this.Image == null)
                        {
                            this.Image = Game.Instance.GetGameImage("Buy/Fighter", TextureWrapMode.Clamp);
                            this.CenterText = tag.Immutable.ShortName;
                        }
                        break;
                    }
                // A buy category tab in row 1 that shows its ButtonText. When it is its group's
                // remembered choice, it lays out its units from row 2 down using one of four
                // schemes: the hero module prompt, template rows, subcategory columns, or paged
                // stacked columns.
                case GameButtonType.BuyTypeCategory:
                    {
                        this.IsTagBased = true;
                        if (this.Tag == null || !(this.Tag is Buy))
                            return;
                        this.IsEnabled = true;
                        Buy tag = (Buy)this.Tag;
                        this.CenterText = tag.ButtonText;
                        this.CenterTextFont = FontType.TinyBold;
                        this.ClickSound = "TabChange";
                        this.BgImage = GameButton.imgEmpty;
                        // With nothing selected there is no builder to filter by, so the tab stays
                        // a plain label and no submenu is built.
                        if (Game.Instance.selectedObjs.Count == 0)
                            return;
                        ForegroundObject buildingObject = Game.Instance.selectedObjs[0];
                        Player buildingPlayer = Game.Instance.players[Game.Instance.relatedPlayer];
                        // Seeds the group's remembered choice with the first tab initialized for
                        // that group. DoTypeClicked for Buy initializes row 1 in BuyCategories
                        // order, so on first open the first listed tab of each group is
                        // highlighted.
                        if (!Game.Instance.LastBuyGroupCategories.ContainsKey(tag.Group))
                            Game.Instance.LastBuyGroupCategories[tag.Group] = tag.Type;
                        this.UseBuildHighlight = true;
                        this.IsHighlighted = Game.Instance.LastBuyGroupCategories.ContainsKey(tag.Group) && Game.Instance.LastBuyGroupCategories[tag.Group] == tag.Type;
                        if (this.IsHighlighted)
                        {
                            // Clears the submenu area first so that buttons from a previously
                            // highlighted tab do not remain.
                            this.ClearButtonRowAndAbove(2);
                            // Hero module tabs show a prompt instead of buy buttons unless the
                            // game setting asks for the build menu. Clicking the highlighted tab
                            // then opens the ship design screen in DoTypeClicked. MaxShopY keeps
                            // its previous value in this branch.
                            if (tag.Group == "Hero" && tag.Type.ToString().Contains("Modules") && !Game.Instance.GameSettings.ShowBuildMenuForModularShipsInsteadOfShipDesignButton)
                            {
                                int Row = 2;
                                int column = 0;
                                // Each child gets Tag, SecondaryTag and ParentButton before Type,
                                // because assigning Type runs InitializeType on the child, which
                                // reads them. Row 2 was just cleared to None, so the assignment
                                // always reinitializes the child.
                                GameButton menuTextButton = Game.Instance.ButtonRows[Row][column];
                                menuTextButton.Tag = null;
                                menuTextButton.SecondaryTag = null;
                                menuTextButton.ParentButton = this;
                                menuTextButton.Type = GameButtonType.ChampionModuleMenuText;
                                ++column;
                                GameButton firstSpacerButton = Game.Instance.ButtonRows[Row][column];
                                firstSpacerButton.Tag = null;
                                firstSpacerButton.SecondaryTag = null;
                                firstSpacerButton.ParentButton = this;
                                firstSpacerButton.Type = GameButtonType.BuyMenuSpacer;
                                ++column;
                                GameButton secondSpacerButton = Game.Instance.ButtonRows[Row][column];
                                secondSpacerButton.Tag = null;
                                secondSpacerButton.SecondaryTag = null;
                                secondSpacerButton.ParentButton = this;
                                secondSpacerButton.Type = GameButtonType.BuyMenuSpacer;
                                ++column;
                            }
                            else
                            {
                                // Layout cursor. col is the row a new column restarts at, row/column
                                // is the current grid cell, and maxShopY is the deepest row used,
                                // which ends up in MaxShopY.
                                int col = 2;
                                int row = 2;
                                int column = 0;
                                int maxShopY = 2;
                                // Template mode applies when an eligible subtype that is not built
                                // by direct placement has modular ship templates, or when the
                                // building player has a saved ship design whose parent is that
                                // subtype. The scan stops at the first such subtype.
                                bool templateMode = false;
                                foreach (ForegroundObjectType subType in tag.SubTypes)
                                {
                                    // Null unit type entries are skipped. This scan reads the
                                    // database copies, while the layouts below read the building
                                    // player's UnitTypes.
                                    if (DatabaseContent.UnitTypes[(int)subType] != null)
                                    {
                                        ForegroundUnitType foregroundUnitType = DatabaseContent.UnitTypes[(int)subType];
                                        if (!foregroundUnitType.Immutable.BuiltViaDirectPlacement && this.HelperGetShouldActuallyIncludeBuyButtonFor(buildingObject, foregroundUnitType, buildingPlayer))
                                        {
                                            if (foregroundUnitType.Immutable.ModularShipTemplates != null && foregroundUnitType.Immutable.ModularShipTemplates.Length > 0)
                                            {
                                                templateMode = true;
                                                break;
                                            }
                                            if (buildingPlayer != null && buildingPlayer.GalaxySettings != null && buildingPlayer.GalaxySettings.ShipDesigns != null)
                                            {
                                                for (int index = 0; index < buildingPlayer.GalaxySettings.ShipDesigns.Count; ++index)
                                                {
                                                    if (buildingPlayer.GalaxySettings.ShipDesigns[index].Design.ParentShipType == subType)
                                                    {
                                                        templateMode = true;
                                                        break;
                                                    }
                                                }
                                            }
                                            if (templateMode)
                                                break;
                                        }
                                    }
                                }
                                ForegroundUnitType unitData = (ForegroundUnitType)null;
                                if (templateMode)
                                {
                                    // Template layout: one row per eligible subtype, with the base
                                    // unit in column 0, followed by its templates and then the
                                    // player's designs. maxShopY is bumped from 2 once per
                                    // eligible subtype, so two subtypes use rows 2 and 3 and leave
                                    // maxShopY at 4, one past the last row used.
                                    maxShopY = row;
                                    bool isFirst = true;
                                    for (int subTypeIndex = 0; subTypeIndex < tag.SubTypes.Count; ++subTypeIndex)
                                    {
                                        ForegroundObjectType subType = tag.SubTypes[subTypeIndex];
                                        unitData = buildingPlayer.UnitTypes[(int)subType];
                                        if (this.HelperGetShouldActuallyIncludeBuyButtonFor(buildingObject, unitData, buildingPlayer))
                                        {
                                            ++maxShopY;
                                            // The first eligible subtype uses row 2, column 0.
                                            // Each later subtype starts a new row at column 0.
                                            if (isFirst)
                                            {
                                                isFirst = false;
                                            }
                                            else
                                            {
                                                ++row;
                                                column = 0;
                                            }
                                            // Running past the grid's rows or columns stops
                                            // placing further subtypes in this layout.
                                            if (Game.Instance.ButtonRows.Count <= row)
                                            {
                                                this.Helper_LogNotEnoughRowsFor(this.type, templateMode, subType);
                                                break;
                                            }
                                            else if (Game.Instance.ButtonRows[row].Length <= column)
                                            {
                                                this.Helper_LogNotEnoughColumnsFor(this.type, templateMode, subType);
                                                break;
                                            }
                                            else
                                            {
                                                // Base unit cell. A null SecondaryTag makes BuyType
                                                // use template index -1.
                                                GameButton gameButton = Game.Instance.ButtonRows[row][column];
                                                gameButton.Tag = unitData;
                                                gameButton.SecondaryTag = null;
                                                gameButton.ParentButton = this;
                                                gameButton.Type = GameButtonType.BuyType;
                                                ++column;
                                                // Cells after the base unit hold the templates that
                                                // are not AI-only. SecondaryTag is set to the
                                                // template index, which is column - 1. AI-only
                                                // templates still use up a column and leave that
                                                // cell empty.
                                                if (unitData.Immutable.ModularShipTemplates != null && !unitData.Immutable.BuiltViaDirectPlacement)
                                                {
                                                    // Template t goes in column t + 1. Example: three
                                                    // templates with the second one AI-only, in a
                                                    // 12-wide row, put templates 0 and 2 in columns 1
                                                    // and 3 and leave column 2 as cleared. Designs then
                                                    // continue at column 4. The loop also stops at the
                                                    // row's end.
                                                    while (column - 1 < unitData.Immutable.ModularShipTemplates.Length && column < Game.Instance.ButtonRows[row].Length)
                                                    {
                                                        if (!unitData.Immutable.ModularShipTemplates[column - 1].GetIsAIOnly())
                                                        {
                                                            GameButton templateButton = Game.Instance.ButtonRows[row][column];
                                                            templateButton.Tag = unitData;
                                                            templateButton.SecondaryTag = column - 1;
                                                            templateButton.ParentButton = this;
                                                            templateButton.Type = GameButtonType.BuyType;
                                                        }
                                                        ++column;
                                                    }
                                                    // Player designs follow the templates in ShipDesigns
                                                    // order, one cell each while the row has room. Their
                                                    // SecondaryTag is negative and distinct per player:
                                                    // for player number 2 the base is 300, so the first
                                                    // two matching designs get -300 and -301. This block
                                                    // runs only when ModularShipTemplates is not null,
                                                    // so such units get no design cells here.
                                                    int designOrdinal = 0;
                                                    int designTagBase = (buildingPlayer.Number + 1) * 100;
                                                    for (int designIndex = 0; designIndex < buildingPlayer.GalaxySettings.ShipDesigns.Count && column < Game.Instance.ButtonRows[row].Length; ++designIndex)
                                                    {
                                                        ModularShipTemplate design = buildingPlayer.GalaxySettings.ShipDesigns[designIndex].Design;
                                                        if (design.ParentShipType == unitData.Immutable.Type)
                                                        {
                                                            GameButton designButton = Game.Instance.ButtonRows[row][column];
                                                            designButton.Tag = unitData;
                                                            designButton.SecondaryTag = -(designTagBase + designOrdinal);
                                                            designButton.ParentButton = this;
                                                            designButton.Type = GameButtonType.BuyType;
                                                            ++column;
                                                            ++designOrdinal;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                else if (tag.SubCategories.Length > 0)
                                {
                                    // Resolves the subcategory Buy objects once and caches them on
                                    // the shared Buy. DoTypeClicked searches SubCategoryBuys when
                                    // checking whether a builder lists a unit, so that search
                                    // finds subcategory units only after this cache has been
                                    // built.
                                    if (tag.SubCategoryBuys == null)
                                    {
                                        tag.SubCategoryBuys = new Buy[tag.SubCategories.Length];
                                        for (int index = 0; index < tag.SubCategoryBuys.Length; ++index)
                                            tag.SubCategoryBuys[index] = DatabaseContent.BuyCategories[(int)tag.SubCategories[index]];
                                    }
                                    // The column count comes from the first subcategory. Entries
                                    // of longer subcategories past that count are not laid out.
                                    int columnCount = tag.SubCategoryBuys[0].SubTypes.Count;
                                    for (int entryIndex = 0; entryIndex < columnCount; ++entryIndex)
                                    {
                                        for (int subCategoryIndex = 0; subCategoryIndex < tag.SubCategoryBuys.Length; ++subCategoryIndex)
                                        {
                                            if (tag.SubCategoryBuys.Length > subCategoryIndex && tag.SubCategoryBuys[subCategoryIndex].SubTypes.Count > entryIndex)
                                            {
                                                ForegroundObjectType subType = tag.SubCategoryBuys[subCategoryIndex].SubTypes[entryIndex];
                                                unitData = buildingPlayer.UnitTypes[(int)subType];
                                                if (this.HelperGetShouldActuallyIncludeBuyButtonFor(buildingObject, unitData, buildingPlayer))
                                                {
                                                    // At entry position e above 0, subcategory 0
                                                    // restarts at row 2 in the next column, and later
                                                    // subcategories go one row lower. Example with three
                                                    // subcategories of two eligible entries each: column
                                                    // 0 uses rows 2, 3 and 4, column 1 uses rows 2, 3
                                                    // and 4, and maxShopY ends at 4.
                                                    if (entryIndex > 0 || subCategoryIndex > 0)
                                                    {
                                                        if (subCategoryIndex > 0)
                                                            ++row;
                                                        else
                                                        {
                                                            row = col;
                                                            ++column;
                                                        }
                                                    }
                                                    if (row > maxShopY)
                                                        maxShopY = row;
                                                    // These breaks leave only the subcategory loop, so
                                                    // the next entry position is still tried.
                                                    if (Game.Instance.ButtonRows.Count <= row)
                                                    {
                                                        this.Helper_LogNotEnoughRowsFor(this.type, templateMode, subType);
                                                        break;
                                                    }
                                                    else if (Game.Instance.ButtonRows[row].Length <= column)
                                                    {
                                                        this.Helper_LogNotEnoughColumnsFor(this.type, templateMode, subType);
                                                        break;
                                                    }
                                                    else
                                                    {
                                                        GameButton gameButton = Game.Instance.ButtonRows[row][column];
                                                        gameButton.Tag = unitData;
                                                        gameButton.SecondaryTag = null;
                                                        gameButton.ParentButton = this;
                                                        gameButton.Type = GameButtonType.BuyType;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // Flat paged layout in which entries stack in columns.
                                    // columnNumber counts logical columns over the whole list, and
                                    // only those at or after PageOffset × 20 are placed, so page 1
                                    // begins with logical column 20.
                                    // GetNumberOfPagesInThisButtonBuyMenu applies the same column
                                    // rule with 20 columns per page, so the two must change
                                    // together.
                                    bool isFirst = true;
                                    int pageStartColumn = tag.PageOffset * 20;
                                    int columnNumber = 0;
                                    ShipType previousShipType = ShipType.None;
                                    bool isFirstPlaced = true;
                                    foreach (ForegroundObjectType subType in tag.SubTypes)
                                    {
                                        unitData = buildingPlayer.UnitTypes[(int)subType];
                                        bool isStarship = unitData.Immutable.ShipType == ShipType.Fleet_Starship || unitData.Immutable.ShipType == ShipType.ZenithStarship || unitData.Immutable.ShipType == ShipType.SpireStarship;
                                        if (this.HelperGetShouldActuallyIncludeBuyButtonFor(buildingObject, unitData, buildingPlayer))
                                        {
                                            // An entry stays in the current column, one row lower,
                                            // when it is stacked on the prior entry, or when it
                                            // has IsTriangleOrBonusFleetShip set or is a Scout and
                                            // its ShipType matches the previous eligible entry.
                                            // Otherwise it starts a new logical column at row 2.
                                            // Only eligible entries update previousShipType.
                                            bool startsNewColumn = false;
                                            if (isFirst)
                                            {
                                                isFirst = false;
                                            }
                                            else if (unitData.Immutable.IsStackedOnPriorBuyEntry || (unitData.Immutable.IsTriangleOrBonusFleetShip || unitData.Immutable.ShipType == ShipType.Scout) && unitData.Immutable.ShipType == previousShipType)
                                            {
                                                ++row;
                                            }
                                            else
                                            {
                                                row = col;
                                                ++columnNumber;
                                                startsNewColumn = true;
                                            }
                                            previousShipType = unitData.Immutable.ShipType;
                                            if (columnNumber >= pageStartColumn)
                                            {
                                                // The first placed entry goes to grid column 0
                                                // whatever its logical column, and each later new
                                                // logical column advances the grid column by one.
                                                // Example with PageOffset 1: logical columns 0 to 19
                                                // are skipped, and logical column 20 lands in grid
                                                // column 0, row 2.
                                                if (isFirstPlaced)
                                                {
                                                    isFirstPlaced = false;
                                                }
                                                else if (startsNewColumn)
                                                    ++column;
                                                if (row > maxShopY)
                                                    maxShopY = row;
                                                if (Game.Instance.ButtonRows.Count <= row)
                                                {
                                                    this.Helper_LogNotEnoughRowsFor(this.type, templateMode, subType);
                                                    break;
                                                }
                                                else if (Game.Instance.ButtonRows[row].Length <= column)
                                                {
                                                    this.Helper_LogNotEnoughColumnsFor(this.type, templateMode, subType);
                                                    break;
                                                }
                                                else
                                                {
                                                    GameButton gameButton = Game.Instance.ButtonRows[row][column];
                                                    gameButton.Tag = unitData;
                                                    gameButton.SecondaryTag = null;
                                                    gameButton.ParentButton = this;
                                                    gameButton.Type = GameButtonType.BuyType;
                                                }
                                            }
                                        }
                                    }
                                }
                                // Records the deepest row for DoTypeClicked, which places the
                                // build queue row below it.
                                this.MaxShopY = maxShopY;
                                break;
                            }
                        }
                        break;
                    }
                // The omnipotent player's menu: eligible subtypes of the tab, five per column in
                // rows 2 to 6 starting at column 1, scrolled horizontally by OmniIndex, with
                // scroll buttons in columns 0 and 11.
                case GameButtonType.BuyTypeOmni:
                    {
                        this.IsTagBased = true;
                        if (this.Tag == null || !(this.Tag is Buy))
                            return;
                        this.IsEnabled = true;
                        Buy _group = (Buy)this.Tag;
                        this.CenterText = _group.ButtonText;
                        this.ClickSound = "TabChange";
                        this.BgImage = GameButton.imgBuy;
                        // Only a tab in grid column 0 seeds its group's remembered choice.
                        if (this.Col == 0 && !Game.Instance.LastBuyGroupCategories.ContainsKey(_group.Group))
                            Game.Instance.LastBuyGroupCategories[_group.Group] = _group.Type;
                        this.UseBuildHighlight = true;
                        this.IsHighlighted = Game.Instance.LastBuyGroupCategories[_group.Group] == _group.Type;
                        if (this.IsHighlighted)
                        {
                            this.ClearButtonRowAndAbove(2);
                            ForegroundUnitType unitType;
                            Player player = Game.Instance.players[Game.Instance.relatedPlayer];
                            int col = 2;
                            int row = 2;
                            int column = 0;
                            int maxShopY = 2;
                            bool isFirst = true;
                            // subTypesConsumed counts subtypes consumed. Together with OmniIndex it
                            // forms a horizontal scroll window five entries wide per column.
                            int subTypesConsumed = 0;
                            // Places the left scroll buttons after clearing. DoTypeClicked reads
                            // their Tag codes: 1 and 2 step one position left and right, 3 and 4
                            // step ten. Each image is set after Type because InitializeType resets
                            // Image to null.
                            GameButton scrollLeftButton = Game.Instance.ButtonRows[2][0];
                            scrollLeftButton.ParentButton = this;
                            scrollLeftButton.Tag = 1;
                            scrollLeftButton.SecondaryTag = null;
                            scrollLeftButton.Type = GameButtonType.Scroll;
                            scrollLeftButton.Image = Game.Instance.GetGameImage("BuyQueuePlay", TextureWrapMode.Clamp);
                            GameButton scrollLeftTenButton = Game.Instance.ButtonRows[3][0];
                            scrollLeftTenButton.ParentButton = this;
                            scrollLeftTenButton.Tag = 3;
                            scrollLeftTenButton.SecondaryTag = null;
                            scrollLeftTenButton.Type = GameButtonType.Scroll;
                            scrollLeftTenButton.Image = Game.Instance.GetGameImage("BuyQueueOnce", TextureWrapMode.Clamp);
                            // Entries start in column 1, leaving column 0 to the left scroll
                            // buttons.
                            ++column;
                            foreach (ForegroundObjectType subType in _group.SubTypes)
                            {
                                // Skips the first 5 × OmniIndex subtypes, eligible or not; after
                                // that, only eligible subtypes are counted. Example: OmniIndex 2
                                // skips 10 subtypes, and placing stops once the count passes 5 ×
                                // (10 + 2) = 60.
                                if (subTypesConsumed < 5 * GameButton.OmniIndex)
                                {
                                    ++subTypesConsumed;
                                }
                                else
                                {
                                    if (subTypesConsumed > 5 * (GameButton.OmniColumns + GameButton.OmniIndex))
                                        break;
                                    unitType = player.UnitTypes[(int)subType];
                                    if (!this.HelperGetShouldActuallyIncludeBuyButtonFor((ForegroundObject)null, unitType, player))
                                        continue;
                                    // Fills rows 2 to 6 of a column, then moves to row 2 of the
                                    // next column.
                                    if (isFirst)
                                    {
                                        isFirst = false;
                                    }
                                    else if (row <= 5)
                                    {
                                        ++row;
                                    }
                                    else
                                    {
                                        row = col;
                                        ++column;
                                    }
                                    if (row > maxShopY)
                                        maxShopY = row;
                                    // Stops at the end of the row. Rows up to 6 must exist in the
                                    // grid for this indexing.
                                    if (Game.Instance.ButtonRows[row].Length <= column)
                                        break;
                                    // Fighter subtypes are placed only when they fall in row 2. In
                                    // lower rows their cell is consumed but left as cleared.
                                    if (unitType.Immutable.Type != ForegroundObjectType.Fighter || row <= 2)
                                    {
                                        GameButton buyButton = Game.Instance.ButtonRows[row][column];
                                        buyButton.Tag = unitType;
                                        buyButton.SecondaryTag = null;
                                        buyButton.ParentButton = this;
                                        buyButton.Type = GameButtonType.BuyType;
                                    }
                                    ++subTypesConsumed;
                                }
                            }
                            // The right scroll buttons in column 11 are placed after the entries,
                            // so they take those two cells even if an entry was placed there. Rows
                            // 2 and 3 need at least 12 cells.
                            GameButton scrollRightButton = Game.Instance.ButtonRows[2][11];
                            scrollRightButton.ParentButton = this;
                            scrollRightButton.Tag = 2;
                            scrollRightButton.SecondaryTag = null;
                            scrollRightButton.Type = GameButtonType.Scroll;
                            scrollRightButton.Image = Game.Instance.GetGameImage("BuyQueuePlay", TextureWrapMode.Clamp);
                            GameButton scrollRightTenButton = Game.Instance.ButtonRows[3][11];
                            scrollRightTenButton.ParentButton = this;
                            scrollRightTenButton.Tag = 4;
                            scrollRightTenButton.SecondaryTag = null;
                            scrollRightTenButton.Type = GameButtonType.Scroll;
                            scrollRightTenButton.Image = Game.Instance.GetGameImage("BuyQueueOnce", TextureWrapMode.Clamp);
                            this.MaxShopY = maxShopY;
                        }
                        break;
                    }
                // Scroll buttons return at once: the tags are kept, the button is enabled, and the
                // caller supplies the image after setting Type.
                case GameButtonType.Scroll:
                    {
                        this.IsTagBased = true;
                        this.ClickSound = "ButtonClick";
                        this.IsEnabled = true;
                        return;
                    }
                // Loop toggle for a builder. RenderSelf shows Image while the tagged object's
                // queue loops and ImageAlt otherwise.
                case GameButtonType.BuyQueueType:
                    {
                        this.IsTagBased = true;
                        if (this.Tag == null || !(this.Tag is ForegroundObject))
                            return;
                        this.Image = Game.Instance.GetGameImage("BuyQueueRepeat", TextureWrapMode.Clamp);
                        this.ImageAlt = Game.Instance.GetGameImage("BuyQueueOnce", TextureWrapMode.Clamp);
                        this.ClickSound = "ButtonClick";
                        return;
                    }
                // Pause toggle. RenderSelf shows Image while the tagged object's queue is enabled
                // and ImageAlt while it is not.
                case GameButtonType.BuyQueuePlayPause:
                case GameButtonType.ProductionPlayPause:
                    {
                        this.IsTagBased = true;
                        this.Image = Game.Instance.GetGameImage("BuyQueuePause", TextureWrapMode.Clamp);
                        this.ImageAlt = Game.Instance.GetGameImage("BuyQueuePlay", TextureWrapMode.Clamp);
                        this.ClickSound = "ButtonClick";
                        return;
                    }
                // Not tag-based, so it leaves with break and has its tags cleared at the end.
                case GameButtonType.BuyQueueReset:
                    {
                        this.Image = Game.Instance.GetGameImage("BuyQueueReset", TextureWrapMode.Clamp);
                        this.ClickSound = "ButtonClick";
                        break;
                    }
                // One entry of a builder's queue, drawn with the queued unit's buy image and label
                // and the same Fighter fallback as BuyType.
                case GameButtonType.BuyQueueItemDisplay:
                    {
                        this.IsTagBased = true;
                        if (this.Tag == null || !(this.Tag is BuyQueueItem))
                            return;
                        BuyQueueItem tag = (BuyQueueItem)this.Tag;
                        ForegroundUnitType unitData = DatabaseContent.FgPrototypes[(int)tag.TypeToBuild].UnitData;
                        this.CenterText = unitData.Immutable.ButtonText;
                        this.Image = Game.Instance.GetGameImage("Buy/" + unitData.Immutable.BuyText, TextureWrapMode.Clamp);
                        if (this.Image == null)
                        {
                            this.Image = Game.Instance.GetGameImage("Buy/Fighter", TextureWrapMode.Clamp);
                            this.CenterText = unitData.Immutable.ShortName;
                        }
                        this.ClickSound = "ButtonClick";
                        this.BgImage = GameButton.imgQueue;
                        return;
                    }
                // DrawTechCheck and IsEnabled stay false here; the parent TechTypeCategory sets
                // them right after assigning Type.
                case GameButtonType.TechType:
                    {
                        if (GameButton.TechCheckImage == null)
                            GameButton.TechCheckImage = Game.Instance.GetGameImage("Tech/Check", TextureWrapMode.Clamp);
                        this.IsTagBased = true;
                        if (this.Tag == null || !(this.Tag is TechType))
                            return;
                        Tech techPrototype = DatabaseContent.TechPrototypes[(int)this.Tag];
                        this.Image = Game.Instance.GetGameImage("Tech/" + techPrototype.ImageName, TextureWrapMode.Clamp);
                        this.ClickSound = "ButtonClick";
                        this.BgImage = GameButton.imgTech;
                        return;
                    }
                // A tech category tab in row 1. It can be highlighted only for Group values 1 and
                // 2, when LastTechGroupCategories holds its Type. A highlighted tab lays out its
                // subtypes from row 2 in stacked columns, like the flat buy layout but without
                // paging.
                case GameButtonType.TechTypeCategory:
                    {
                        this.IsTagBased = true;
                        if (this.Tag == null || !(this.Tag is TechType))
                            return;
                        this.IsEnabled = true;
                        Tech techPrototype = DatabaseContent.TechPrototypes[(int)this.Tag];
                        this.Image = Game.Instance.GetGameImage("Tech/" + techPrototype.ImageName, TextureWrapMode.Clamp);
                        this.ClickSound = "TabChange";
                        this.CenterText = techPrototype.ButtonText;
                        this.CenterTextFont = FontType.TinyBold;
                        this.BgImage = GameButton.imgEmpty;
                        this.UseBuildHighlight = true;
                        this.IsHighlighted = (int)techPrototype.Group <= 0 || (int)techPrototype.Group >= 3 ? false : Game.Instance.LastTechGroupCategories[(int)techPrototype.Group] == techPrototype.Type;
                        Player p = Game.Instance.players[Game.Instance.relatedPlayer];
                        if (this.IsHighlighted)
                        {
                            this.ClearButtonRowAndAbove(2);
                            int Row = 2;
                            int column = 0;
                            int col = 2;
                            int num2 = 0;
                            int maxRow = 2;
                            System.Collections.Generic.List<TechType> subTypes = techPrototype.SubTypes;
                            // Ship design hacking categories take their subtype list from the
                            // planet currently shown instead of the fixed SubTypes.
                            if (techPrototype.IsShipDesignHackingCategory)
                                subTypes = (System.Collections.Generic.List<TechType>)techPrototype.GetEffectiveSubTypeListForPlanet(Game.Instance.LocalCurrentPlanetNonSim);
                            if (subTypes != null)
                            {
                                bool isFirst = true;
                                foreach (TechType techType in subTypes)
                                {
                                    // Skips techs with no prototype or whose TechShipTypes entry
                                    // is 0. Outside hacking categories it also skips bonus ship
                                    // types the related player cannot use.
                                    if (DatabaseContent.TechPrototypes[(int)techType] != null && (int)DatabaseContent.TechShipTypes[(int)techType] != 0)
                                    {
                                        Tech tech = DatabaseContent.TechPrototypes[(int)techType];
                                        ShipType techShipType = DatabaseContent.TechShipTypes[(int)techType];
                                        if (!techPrototype.IsShipDesignHackingCategory && DatabaseContent.BonusShipTypeDictionary[(int)techShipType] && !p.GetCanUseBonusType(techShipType))
                                            continue;
                                        // A tech stacked on the prior entry goes one row down;
                                        // other techs start a new column at row 2.
                                        if (isFirst)
                                        {
                                            isFirst = false;
                                        }
                                        else if (tech.IsStackedOnPriorBuyEntry)
                                        {
                                            ++Row;
                                        }
                                        else
                                        {
                                            Row = col;
                                            ++column;
                                        }
                                        if (Row > maxRow)
                                            maxRow = Row;
                                        // Stops at the end of the row.
                                        if (Game.Instance.ButtonRows[Row].Length <= column)
                                            break;
                                        GameButton gameButton = Game.Instance.ButtonRows[Row][column];
                                        gameButton.Tag = techType;
                                        gameButton.SecondaryTag = null;
                                        gameButton.Type = GameButtonType.TechType;
                                        // Unlocked techs show the check mark and are disabled.
                                        // Other techs are enabled when their prerequisite is 0 or
                                        // already unlocked. Example: tech B that needs locked tech
                                        // A is shown but disabled.
                                        gameButton.DrawTechCheck = p.UnlockedTechTypes.Contains(techType);
                                        gameButton.IsEnabled = !gameButton.DrawTechCheck && ((int)tech.Prerequisite == 0 || p.UnlockedTechTypes.Contains(tech.Prerequisite));
                                        gameButton.ParentButton = this;
                                        // In a hacking category, an enabled tech is disabled again
                                        // unless the shown planet exists and has had
                                        // ShipDesignHacker hacking performed. The planet must also
                                        // have more than 0 bonus ship type unlocks left for the
                                        // UI's player and an orbital command station whose owner
                                        // is not an AI player.
                                        if (gameButton.IsEnabled && techPrototype.IsShipDesignHackingCategory && (Game.Instance.LocalCurrentPlanetNonSim == null || !Game.Instance.LocalCurrentPlanetNonSim.PreviouslyPerformedHackingTypes.Contains(HackerType.ShipDesignHacker) || (Game.Instance.LocalCurrentPlanetNonSim.RemainingBonusShipTypeUnlocksByPlayer[Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor)] <= 0 || Game.Instance.LocalCurrentPlanetNonSim.OrbitalCommandStation == null) || Game.Instance.LocalCurrentPlanetNonSim.OrbitalCommandStation.UnitData.Player.Type == PlayerType.AI))
                                            gameButton.IsEnabled = false;
                                    }
                                }
                                break;
                            }
                        }
                        break;
                    }
            }
        }
        catch (System.Exception ex)
        {
            // Writes the failing type to the debug log, then rethrows so that the code assigning
            // Type sees the exception.
            ZenmevelDebugging.ZenmevelDebugLog("GameButton InitializeType exception occurred in switch statement, type: " + this.type, Verbosity.Displayed);
            throw ex;
        }
        // Buttons that did not mark themselves tag-based, and that reached here through break,
        // lose Tag, SecondaryTag and ParentButton.
        if (this.IsTagBased)
            return;
        this.Tag = null;
        this.SecondaryTag = null;
        this.ParentButton = (GameButton)null;
    }

    private void Helper_LogNotEnoughColumnsFor(GameButtonType buttonType, bool templateMode, ForegroundObjectType s)
    {
    }

    /// <summary>
    /// Writes a debug log entry with the button type, the template mode flag, and the subtype that
    /// found no free row.
    /// </summary>
    private void Helper_LogNotEnoughRowsFor(GameButtonType buttonType, bool templateMode, ForegroundObjectType s)
    {
        ZenmevelDebugging.ZenmevelDebugLog("Please Report To Developer: Not Enough Rows For " + buttonType + "," + templateMode + "," + s);
    }

    /// <summary>
    /// Decides whether a unit appears in a buy menu for a given builder and player. The
    /// builder-specific checks run only when BuildingObject is not null, and the omni menu passes
    /// null. It returns false for units that are hidden until unlocked, capped to zero without a
    /// fabricator, or held back by their module type's prerequisite rule, and true otherwise.
    /// </summary>
    private bool HelperGetShouldActuallyIncludeBuyButtonFor(ForegroundObject BuildingObject, ForegroundUnitType UnitDataToBuild, Player BuildingPlayer)
    {
        if (BuildingObject != null)
        {
            // A builder limited to one type shows only that type.
            if (BuildingObject.UnitData.Immutable.BuildLimitedToType != ForegroundObjectType.None && BuildingObject.UnitData.Immutable.BuildLimitedToType != UnitDataToBuild.Immutable.Type)
                return false;
            // Bonus ship types below ship level 5 are hidden when the player cannot use that bonus
            // type, unless the unit is a mercenary ship.
            if (UnitDataToBuild.Immutable.ShipLevel < 5 && DatabaseContent.BonusShipTypeDictionary[(int)UnitDataToBuild.Immutable.ShipType] && (!BuildingPlayer.GetCanUseBonusType(UnitDataToBuild.Immutable.ShipType) && !UnitDataToBuild.Immutable.IsMercenaryShip))
                return false;
        }
        // Units flagged DoNotShowUnlessUnlocked stay hidden until the player has their
        // prerequisite.
        if (UnitDataToBuild.Immutable.DoNotShowUnlessUnlocked && !UnitDataToBuild.Immutable.GetDoesPlayerHavePrerequisite(BuildingPlayer))
            return false;
        // Units whose ship cap is zero unless a given fabricator is held stay hidden while the
        // player's team holds none of it.
        if (UnitDataToBuild.Immutable.ShipCapIsAlwaysZeroUnlessThisFabricatorIsHeld != ForegroundObjectType.None && !ForegroundUnitType.GetDoesPlayerTeamHaveAnyOfThisFabricator(BuildingPlayer.Number, UnitDataToBuild.Immutable.ShipCapIsAlwaysZeroUnlessThisFabricatorIsHeld))
            return false;
        // For module types flagged to hide while their prerequisite is locked, the check looks one
        // level further. With the unit needing tech A and A needing B, the unit is hidden while B
        // is locked and shown once B is unlocked, even while A is still locked. A prerequisite
        // value of 0 means none.
        if (UnitDataToBuild.Immutable.SpecialModuleType.GetShouldNotShowOnBuyMenuIfPrereqLocked() && !UnitDataToBuild.Immutable.GetDoesPlayerHavePrerequisite(BuildingPlayer))
        {
            Tech techPrototype = DatabaseContent.TechPrototypes[(int)UnitDataToBuild.Immutable.Prerequisite];
            if ((int)techPrototype.Prerequisite != 0 && !BuildingPlayer.UnlockedTechTypes.Contains(techPrototype.Prerequisite))
                return false;
        }
        return true;
    }

    /// <summary>
    /// Disabling a Tech or Buy button clears rows 1 and down, removing the menus it opened.
    /// </summary>
    private void DisableType()
    {
        switch (this.type)
        {
            case GameButtonType.Tech:
            case GameButtonType.Buy:
                this.ClearButtonRowAndAbove(1);
                break;
        }
    }

    /// <summary>
    /// Enabling a Tech or Buy button acts like a non-player left click, so its row 1 menu is
    /// rebuilt. DoTypeClicked still returns early when no planet is shown.
    /// </summary>
    private void EnableType()
    {
        switch (this.type)
        {
            case GameButtonType.Buy:
                this.DoTypeClicked(true, false);
                break;
            case GameButtonType.Tech:
                this.DoTypeClicked(true, false);
                break;
        }
    }

    /// <summary>
    /// Disables each button while its old type is still set, so a Tech or Buy button still runs
    /// DisableType. If None were set first, DisableType would see None and do nothing. Tag-based
    /// buttons keep their tags after becoming None.
    /// </summary>
    public void ClearButtonRow(int RowIndex)
    {
        GameButton[] buttonRow = Game.Instance.ButtonRows[RowIndex];
        foreach (GameButton gameButton in buttonRow)
        {
            gameButton.IsEnabled = false;
            gameButton.Type = GameButtonType.None;
        }
    }

    /// <summary>
    /// Clears row RowIndex and every row with a higher index; with five rows, RowIndex 2 clears
    /// rows 2, 3 and 4.
    /// </summary>
    public void ClearButtonRowAndAbove(int RowIndex)
    {
        for (; RowIndex < Game.Instance.ButtonRows.Count; ++RowIndex)
            this.ClearButtonRow(RowIndex);
    }

    /// <summary>
    /// Handles a click. It ignores clicks on buttons that are invisible or disabled, and any click
    /// while no planet is shown. IsPlayerClick is false for the simulated clicks from EnableType.
    /// The click sound plays at the end only for cases that finish with break, not for those that
    /// return early, such as a right click on a Tech button or a category tab.
    /// </summary>
    public void DoTypeClicked(bool IsLeftClick, bool IsPlayerClick)
    {
        if (!this.IsVisible || !this.IsEnabled || Game.Instance.LocalCurrentPlanetNonSim == null)
            return;
        // A real player click also resets the input mode to Normal.
        if (IsPlayerClick)
            Game.Instance.InputMode = InputMode.Normal;
        switch (this.type)
        {
            case GameButtonType.Scroll:
                {
                    if (!IsLeftClick)
                        return;
                    // Computes the largest OmniIndex once from the subtype list of BuyCategories
                    // entry 43: full groups of five, minus the ten shown columns, plus one for a
                    // partial group. Example: 73 subtypes give (73 − 3) / 5 − 10 = 4, plus 1 for
                    // the remainder 3, so 5.
                    if (GameButton.MaxOmniIndex == 0)
                    {
                        GameButton.MaxOmniIndex = (DatabaseContent.BuyCategories[43].SubTypes.Count - DatabaseContent.BuyCategories[43].SubTypes.Count % 5) / 5 - 10;
                        if (DatabaseContent.BuyCategories[43].SubTypes.Count % 5 > 0)
                            ++GameButton.MaxOmniIndex;
                    }
                    // Tag codes from BuyTypeOmni: 1 steps left by one, 2 steps right by one up to
                    // MaxOmniIndex, 3 steps left by ten stopping at 0, and 4 steps right by ten
                    // capped at MaxOmniIndex.
                    switch ((int)this.Tag)
                    {
                        case 1:
                            if (GameButton.OmniIndex > 0)
                            {
                                --GameButton.OmniIndex;
                                break;
                            }
                            break;
                        case 2:
                            if (GameButton.OmniIndex < GameButton.MaxOmniIndex)
                            {
                                ++GameButton.OmniIndex;
                                break;
                            }
                            break;
                        case 3:
                            if (GameButton.OmniIndex > 9)
                            {
                                GameButton.OmniIndex -= 10;
                                break;
                            }
                            GameButton.OmniIndex = 0;
                            break;
                        case 4:
                            GameButton.OmniIndex += 10;
                            if (GameButton.OmniIndex > GameButton.MaxOmniIndex)
                            {
                                GameButton.OmniIndex = GameButton.MaxOmniIndex;
                                break;
                            }
                            break;
                    }
                    // Raises SelectedChangedNonSim; the grid itself is not rebuilt in this method.
                    Game.Instance.SelectedChangedNonSim = true;
                    break;
                }
            case GameButtonType.Tech:
                {
                    if (!IsLeftClick)
                        return;
                    // Takes row 1, clears rows 1 and down, then fills row 1 from the left with the
                    // first selected object's tech categories.
                    GameButton[] buttonRow = Game.Instance.ButtonRows[1];
                    this.ClearButtonRowAndAbove(1);
                    if (Game.Instance.selectedObjs.Count == 0)
                        return;
                    // A selection with no tech types gets the buzz sound instead of a menu.
                    if (Game.Instance.selectedObjs[0].UnitData.Immutable.AvailableTechTypes.Length == 0)
                    {
                        Game.Instance.PlaySound("Buzz", SoundType.Interface);
                        return;
                    }
                    TechType[] availableTechTypes = Game.Instance.selectedObjs[0].UnitData.Immutable.AvailableTechTypes;
                    int index = 0;
                    foreach (TechType techType in availableTechTypes)
                    {
                        Tech techPrototype = DatabaseContent.TechPrototypes[(int)techType];
                        // Categories without subtypes are skipped. Hacking categories are shown
                        // only when the first selected object's planet has subtypes available for
                        // them.
                        if (techPrototype.SubTypes.Count != 0 && (!techPrototype.IsShipDesignHackingCategory || techPrototype.GetHasSubTypesAvailableForPlanet(Game.Instance.selectedObjs[0].CurrentPlanet)))
                        {
                            GameButton gameButton = buttonRow[index];
                            gameButton.Tag = techType;
                            gameButton.SecondaryTag = null;
                            gameButton.Type = GameButtonType.TechTypeCategory;
                            gameButton.ParentButton = this;
                            ++index;
                        }
                    }
                    break;
                }
            case GameButtonType.Buy:
                {
                    if (!IsLeftClick)
                        return;
                    // Rebuilds the buy menu for the first selected object: category tabs in row 1,
                    // the highlighted tab's submenu below them, and, for builders with a queue,
                    // the queue row under the submenu.
                    this.ClearButtonRowAndAbove(1);
                    if (Game.Instance.selectedObjs[0].UnitData.Immutable.BuyCategories.Length == 0)
                    {
                        Game.Instance.PlaySound("Buzz", SoundType.Interface);
                        return;
                    }
                    ForegroundObject foregroundObject = Game.Instance.selectedObjs[0];
                    BuyCategory[] buyCategories = foregroundObject.UnitData.Immutable.BuyCategories;
                    int column = 0;
                    // maxShopY is the deepest row used by the highlighted category's buttons. It
                    // starts at 2, and the queue row goes one row below it.
                    int maxShopY = 2;
                    Player local = Game.Instance.players[Game.Instance.relatedPlayer];
                    foreach (BuyCategory type in buyCategories)
                    {
                        Buy group = DatabaseContent.BuyCategories[(int)type];
                        if (group.SubTypes.Count != 0 || group.SubCategories.Length != 0)
                        {
                            // The Omnipotent category is offered only to an omnipotent related
                            // player.
                            if (type == BuyCategory.Omnipotent)
                            {
                                if (!local.IsOmnipotent)
                                    continue;
                            }

                            // If the player's team holds a fabricator listed in
                            // AlsoShowsIfAnyOfTheseFabsHacked, the category is shown without
                            // checking the bonus type and core turret controller conditions below.
                            bool isFabHacked = false;
                            if (group.AlsoShowsIfAnyOfTheseFabsHacked != null)
                            {
                                for (int index = 0; index < group.AlsoShowsIfAnyOfTheseFabsHacked.Count; ++index)
                                {
                                    if (ForegroundUnitType.GetDoesPlayerTeamHaveAnyOfThisFabricator(local.Number, group.AlsoShowsIfAnyOfTheseFabsHacked[index]))
                                    {
                                        isFabHacked = true;
                                        break;
                                    }
                                }
                            }
                            if (!isFabHacked)
                            {
                                // A nonzero OnlyShowsIfThisBonusTypeIsUnlocked hides the category
                                // until the player can use that bonus type.
                                if ((int)group.OnlyShowsIfThisBonusTypeIsUnlocked != 0 && !local.GetCanUseBonusType(group.OnlyShowsIfThisBonusTypeIsUnlocked))
                                    continue;
                                // Categories that need a core needler turret controller are shown
                                // only if a player on the related player's team has one among its
                                // Fabricators. The scan does not stop at the first match.
                                if (group.OnlyShowsIfAnyCoreTurretControllerHeldByTeam)
                                {
                                    bool isCoreTurretControllerHeld = false;
                                    for (int playerNumber = 0; playerNumber < Game.Instance.players.Length; ++playerNumber)
                                    {
                                        if (Player.AreSameTeam(Game.Instance.relatedPlayer, playerNumber))
                                        {
                                            Player player = Game.Instance.players[playerNumber];
                                            for (int index = 0; index < player.Fabricators.Count; ++index)
                                            {
                                                ForegroundObject fabricator = player.Fabricators[index];
                                                if (fabricator.UnitData.Immutable.LoadedDescriptionType == ForegroundObjectType.CoreNeedlerTurretController)
                                                    isCoreTurretControllerHeld = true;
                                            }
                                        }
                                    }
                                    if (!isCoreTurretControllerHeld)
                                        continue;
                                }
                            }
                            // Assigning Type runs InitializeType on the tab. When the tab is
                            // highlighted, that lays out its submenu and sets MaxShopY, so
                            // maxShopY is read right after.
                            GameButton gameButton = Game.Instance.ButtonRows[1][column];
                            gameButton.Tag = group;
                            gameButton.SecondaryTag = null;
                            gameButton.ParentButton = this;
                            if (type == BuyCategory.Omnipotent)
                                gameButton.Type = GameButtonType.BuyTypeOmni;
                            else
                                gameButton.Type = GameButtonType.BuyTypeCategory;
                            if (gameButton.IsHighlighted)
                                maxShopY = gameButton.MaxShopY;
                            ++column;
                            // A tab with an OverflowCategory whose entries span more than one page
                            // of 20 columns gets a second tab for that category right next to it.
                            if ((int)group.OverflowCategory != 0 && gameButton.GetNumberOfPagesInThisButtonBuyMenu() > 1)
                            {
                                Buy buyCategory = DatabaseContent.BuyCategories[(int)group.OverflowCategory];
                                GameButton overflowButton = Game.Instance.ButtonRows[1][column];
                                overflowButton.Tag = buyCategory;
                                overflowButton.SecondaryTag = null;
                                overflowButton.ParentButton = this;
                                overflowButton.Type = GameButtonType.BuyTypeCategory;
                                if (overflowButton.IsHighlighted)
                                    maxShopY = overflowButton.MaxShopY;
                                ++column;
                            }
                        }
                    }

                    // The queue row goes directly below the deepest submenu row, so a submenu in
                    // rows 2 to 4 puts it in row 5.
                    ++maxShopY;

                    ForegroundObject buildingObject = Game.Instance.selectedObjs[0];
                    GameButton[] gameButtonArray = Game.Instance.ButtonRows[maxShopY];
                    // Only builders with a build queue get the queue row.
                    if (buildingObject.UnitData.Immutable.HasBuildQueue)
                    {
                        int index = 0;
                        //Do not add repeaters for modular ship parents
                        if (buildingObject.UnitData.Immutable.IsHeroShip && !Game.Instance.GameSettings.ShowBuildMenuForModularShipsInsteadOfShipDesignButton && this.IsHighlighted)
                        {
                            //nothing 
                        }
                        else
                        {
                            GameButton repeatButton = gameButtonArray[index];
                            repeatButton.Tag = buildingObject;
                            repeatButton.SecondaryTag = null;
                            repeatButton.Type = GameButtonType.BuyQueueType;
                            repeatButton.IsEnabled = true;
                            ++index;
                        }
                        // The pause toggle follows the repeat toggle, or takes cell 0 when the
                        // repeat toggle is left out.
                        GameButton pauseButton = gameButtonArray[index];
                        pauseButton.Tag = buildingObject;
                        pauseButton.SecondaryTag = null;
                        pauseButton.Type = GameButtonType.BuyQueuePlayPause;
                        pauseButton.IsEnabled = true;

                        // Queue contents are shown only when a single object is selected, or when
                        // every other selected object's queue is identical to the first one's.
                        // Otherwise a reset button and one ConstructorQueue cell per selected
                        // object are shown.
                        bool forAllSelectedObjects = Game.Instance.selectedObjs.Count == 1;
                        if (!forAllSelectedObjects)
                        {
                            forAllSelectedObjects = true;
                            foreach (ForegroundObject selObj in Game.Instance.selectedObjs)
                            {
                                if (selObj != buildingObject)
                                {
                                    if (!buildingObject.AreBuyQueuesIdentical(selObj.BuyQueue))
                                    {
                                        forAllSelectedObjects = false;
                                        break;
                                    }
                                }
                            }
                        }

                        if (forAllSelectedObjects)
                        {
                            if (buildingObject.BuyQueue != null)
                            {
                                foreach (BuyQueueItem buyQueueItem in buildingObject.BuyQueue)
                                {
                                    // The index advances before each use, so entries start right
                                    // after the pause toggle and stop at the row's end.
                                    ++index;
                                    if (index >= gameButtonArray.Length)
                                        break;
                                    GameButton gameButton = gameButtonArray[index];
                                    gameButton.Tag = buyQueueItem;
                                    gameButton.SecondaryTag = null;
                                    // A template index of -1 means no template, so SecondaryTag
                                    // stays null and readers fall back to -1.
                                    if (buyQueueItem.TemplateIndex != -1)
                                        gameButton.SecondaryTag = buyQueueItem.TemplateIndex;
                                    gameButton.Type = GameButtonType.BuyQueueItemDisplay;
                                    gameButton.IsEnabled = true;
                                }
                            }
                        }
                        else
                        {
                            // The reset button takes the cell after the pause toggle, and clicking
                            // it clears the queues of the selected objects.
                            ++index;
                            GameButton resetButton = gameButtonArray[index];
                            resetButton.Type = GameButtonType.BuyQueueReset;
                            resetButton.IsEnabled = true;

                            // One cell per selected object, the first one included. Left click
                            // narrows the selection to that object, and right click deselects it.
                            foreach (ForegroundObject selectedObject in Game.Instance.selectedObjs)
                            {
                                ++index;
                                if (index >= gameButtonArray.Length)
                                    break;
                                GameButton gameButton = gameButtonArray[index];
                                gameButton.Tag = selectedObject;
                                gameButton.SecondaryTag = null;
                                gameButton.Type = GameButtonType.ConstructorQueue;
                                gameButton.IsEnabled = true;
                            }
                        }
                    }
                    break;
                }
            // A click on a buy entry. Units built by direct placement, and every unit for an
            // omnipotent player, start placement on left click. Other units are added to or
            // removed from the queues of the selected builders that can build them.
            case GameButtonType.BuyType:
                {
                    if (this.Tag == null || !(this.Tag is ForegroundUnitType))
                        return;
                    ForegroundUnitType unitData = (ForegroundUnitType)this.Tag;
                    // An int SecondaryTag selects the template or design, and -1 means the base
                    // unit.
                    int templateIndex = -1;
                    if (this.SecondaryTag != null && this.SecondaryTag is int)
                        templateIndex = (int)this.SecondaryTag;
                    if (unitData.Immutable.BuiltViaDirectPlacement || Game.Instance.players[Game.Instance.relatedPlayer].IsOmnipotent)
                    {
                        if (!IsLeftClick)
                            return;
                        // With AutoPlaceAtEverySpotOnPlanet held, an auto-placeable harvester or shield gets one
                        // placement command at every energy capsule (metal harvesters) or every
                        // harvester (exo shield) on the shown planet.
                        if (unitData.Immutable.CanAutoPlaceAtPlanet && Game.Instance.ActiveKeyBinds[(int)KeyBind.AutoPlaceAtEverySpotOnPlanet] && Game.Instance.LocalCurrentPlanetNonSim != null)
                        {

                            System.Collections.Generic.List<ForegroundObject> fgHarvesters = null;
                            System.Collections.Generic.List<OtherObject> fgEnergyCapsules = null;
                            // Metal harvester levels target the planet's energy capsules, and exo
                            // shields target its harvesters. Other auto-placeable types get no
                            // commands here.
                            switch (unitData.Immutable.Type)
                            {
                                case ForegroundObjectType.MetalHarvester:
                                case ForegroundObjectType.MetalHarvesterII:
                                case ForegroundObjectType.MetalHarvesterIII:
                                    fgEnergyCapsules = Game.Instance.LocalCurrentPlanetNonSim.FgEnergyCapsules;
                                    break;
                                case ForegroundObjectType.HarvesterExoShield:
                                    fgHarvesters = Game.Instance.LocalCurrentPlanetNonSim.FgHarvesters;
                                    break;
                            }

                            if (fgHarvesters != null)
                            {
                                foreach (ForegroundObject foregroundObject in fgHarvesters)
                                {
                                    GameCommand c = GameCommand.Create(GameCommandType.PlaceNewShip, false);
                                    // Passes the first selected object's FGObjectNumber, or -1
                                    // when nothing is selected, along with the unit type, related
                                    // player, planet number and the target's center position.
                                    c.Fill(-1, Game.Instance.selectedObjs.Count <= 0 ? -1 : Game.Instance.selectedObjs[0].FGObjectNumber, (int)unitData.Immutable.Type, Game.Instance.relatedPlayer, Game.Instance.LocalCurrentPlanetNonSim.PlanetNumber, foregroundObject.LocationCenter.X, foregroundObject.LocationCenter.Y, 1, 0);
                                    Game.Instance.RequestGameCommand(c);
                                }
                            }
                            if (fgEnergyCapsules != null)
                            {
                                foreach (OtherObject energyCapsule in fgEnergyCapsules)
                                {
                                    GameCommand c = GameCommand.Create(GameCommandType.PlaceNewShip, false);
                                    c.Fill(-1, Game.Instance.selectedObjs.Count <= 0 ? -1 : Game.Instance.selectedObjs[0].FGObjectNumber, (int)unitData.Immutable.Type, Game.Instance.relatedPlayer, Game.Instance.LocalCurrentPlanetNonSim.PlanetNumber, energyCapsule.LocationCenter.X, energyCapsule.LocationCenter.Y, 1, 0);
                                    Game.Instance.RequestGameCommand(c);
                                }
                            }                                
                        }
                        else
                        {
                            // Otherwise the unit type is handed to interactive placement.
                            Game.Instance.BeginPlacementOfSelfBuildingUnit(unitData);
                        }
                        
                    }
                    else
                    {
                        // ModifierIfPressIsHundreds sets the step to 5 and ModifierIfPressIsThousands sets it
                        // to 10, otherwise 1. A right click makes the step negative and removes from the queue.
                        int count = Game.Instance.ActiveKeyBinds[(int)KeyBind.ModifierIfPressIsHundreds] ? 5 : (Game.Instance.ActiveKeyBinds[(int)KeyBind.ModifierIfPressIsThousands] ? 10 : 1);
                        if (!IsLeftClick)
                            count *= -1;
                        // Reset for each builder. A builder counts only when its owner has the
                        // tech for this design and one of its BuyCategories, or a cached
                        // SubCategoryBuys entry of one, lists the unit type.
                        bool listsUnit = false;
                        foreach (ForegroundObject foregroundObject in Game.Instance.selectedObjs)
                        {
                            // Selected objects without BuyCategories or a build queue are skipped.
                            if (foregroundObject.UnitData.Immutable.BuyCategories != null && foregroundObject.UnitData.Immutable.HasBuildQueue)
                            {
                                listsUnit = false;
                                if (foregroundObject.UnitData.Player.GetHasTechForShipDesign(unitData, templateIndex))
                                {
                                    foreach (BuyCategory buyCategory in foregroundObject.UnitData.Immutable.BuyCategories)
                                    {
                                        Buy buy = DatabaseContent.BuyCategories[(int)buyCategory];
                                        if (buy.SubTypes.Contains(unitData.Immutable.Type))
                                        {
                                            listsUnit = true;
                                            break;
                                        }
                                        if (buy.SubCategoryBuys != null)
                                        {
                                            foreach (Buy subCategoryBuy in buy.SubCategoryBuys)
                                            {
                                                if (subCategoryBuy.SubTypes.Contains(unitData.Immutable.Type))
                                                {
                                                    listsUnit = true;
                                                    break;
                                                }
                                            }
                                            if (listsUnit)
                                                break;
                                        }
                                    }
                                    if (listsUnit)
                                    {
                                        GameCommand c = GameCommand.Create(GameCommandType.AdjustBuyQueue, false);
                                        // One AdjustBuyQueue command per qualifying builder, with
                                        // the signed step and the template index.
                                        c.Fill(foregroundObject.FGObjectNumber, (int)unitData.Immutable.Type, count, 0, templateIndex, 0);
                                        Game.Instance.RequestGameCommand(c);
                                    }
                                }
                            }
                        }
                    }
                    break;
                }
            // A left click on a category tab remembers it as its group's choice and raises
            // SelectedChangedNonSim. If the tab is a highlighted hero module tab and the game
            // setting does not ask for the build menu, the click opens the ship design screen
            // instead.
            case GameButtonType.BuyTypeCategory:
                {
                    if (!IsLeftClick)
                        return;
                    if (this.Tag == null || !(this.Tag is Buy))
                        return;
                    Buy buyCategory = (Buy)this.Tag;
                    if (buyCategory.Group == "Hero" && buyCategory.Type.ToString().Contains("Modules") && (!Game.Instance.GameSettings.ShowBuildMenuForModularShipsInsteadOfShipDesignButton && this.IsHighlighted))
                    {
                        Game.Instance.TryToOpenShipDesignForSelection();
                        break;
                    }
                    Game.Instance.LastBuyGroupCategories[buyCategory.Group] = buyCategory.Type;
                    Game.Instance.SelectedChangedNonSim = true;
                    break;
                }
            case GameButtonType.BuyTypeOmni:
                {
                    if (!IsLeftClick)
                        return;
                    if (this.Tag == null || !(this.Tag is Buy))
                        return;
                    Buy buyCategory = (Buy)this.Tag;
                    Game.Instance.LastBuyGroupCategories[buyCategory.Group] = buyCategory.Type;
                    Game.Instance.SelectedChangedNonSim = true;
                    break;
                }
            // Sends 0 when the tagged object currently loops and 1 when it does not, to every
            // selected object. The selection therefore follows the tagged object's flipped state
            // instead of each object toggling on its own.
            case GameButtonType.BuyQueueType:
                {
                    if (!IsLeftClick)
                        return;
                    if (this.Tag == null || !(this.Tag is ForegroundObject))
                        return;
                    ForegroundObject foregroundObject = (ForegroundObject)this.Tag;
                    foreach (ForegroundObject selectObject in Game.Instance.selectedObjs)
                    {
                        GameCommand c = GameCommand.Create(GameCommandType.SetBuyQueueLooping, false);
                        c.Fill(selectObject.FGObjectNumber, foregroundObject.IsBuyQueueLooping ? 0 : 1);
                        Game.Instance.RequestGameCommand(c);
                    }
                    break;
                }
            // Same rule for the queue's enabled state, driven by the tagged object.
            case GameButtonType.BuyQueuePlayPause:
                {
                    if (!IsLeftClick)
                        return;
                    if (this.Tag == null || !(this.Tag is ForegroundObject))
                        return;
                    ForegroundObject foregroundObject = (ForegroundObject)this.Tag;
                    foreach (ForegroundObject selectObject in Game.Instance.selectedObjs)
                    {
                        GameCommand c = GameCommand.Create(GameCommandType.SetBuyQueueEnabled, false);
                        c.Fill(selectObject.FGObjectNumber, foregroundObject.IsBuyQueueEnabled ? 0 : 1);
                        Game.Instance.RequestGameCommand(c);
                    }
                    break;
                }
            // Same as BuyQueuePlayPause, but skips selected objects that cannot pause.
            case GameButtonType.ProductionPlayPause:
                {
                    if (!IsLeftClick)
                        return;
                    if (this.Tag == null || !(this.Tag is ForegroundObject))
                        return;
                    ForegroundObject foregroundObject = (ForegroundObject)this.Tag;
                    foreach (ForegroundObject selectObject in Game.Instance.selectedObjs)
                    {
                        if (!selectObject.GetEffectiveCanPause())
                            continue;
                        GameCommand c = GameCommand.Create(GameCommandType.SetBuyQueueEnabled, false);
                        c.Fill(selectObject.FGObjectNumber, foregroundObject.IsBuyQueueEnabled ? 0 : 1);
                        Game.Instance.RequestGameCommand(c);
                    }
                    break;
                }
            // Clears the queues of selected objects that are not self-building.
            case GameButtonType.BuyQueueReset:
                {
                    if (!IsLeftClick)
                        return;
                    foreach (ForegroundObject selectObject in Game.Instance.selectedObjs)
                    {
                        if (!selectObject.IsSelfBuilding)
                        {
                            GameCommand c = GameCommand.Create(GameCommandType.ClearBuyQueue, false);
                            c.Fill(selectObject.FGObjectNumber);
                            Game.Instance.RequestGameCommand(c);
                        }
                    }
                    break;
                }
            // Both mouse buttons act on a queue entry. The entry's unit type is adjusted, with the
            // entry's template index, in every selected builder that lists it. Unlike BuyType,
            // this does not check tech.
            case GameButtonType.BuyQueueItemDisplay:
                {
                    if (this.Tag == null || !(this.Tag is BuyQueueItem))
                        return;
                    ForegroundObjectType type = ((BuyQueueItem)this.Tag).TypeToBuild;
                    int templateIndex = -1;
                    if (this.SecondaryTag != null && this.SecondaryTag is int)
                        templateIndex = (int)this.SecondaryTag;
                    bool listsUnit = false;
                    foreach (ForegroundObject selectObject in Game.Instance.selectedObjs)
                    {
                        if (!(selectObject.UnitData.Immutable.BuyCategories == null) && selectObject.UnitData.Immutable.HasBuildQueue)
                        {
                            listsUnit = false;
                            foreach (BuyCategory buyCategory in selectObject.UnitData.Immutable.BuyCategories)
                            {
                                Buy buy = DatabaseContent.BuyCategories[(int)buyCategory];
                                if (buy.SubTypes.Contains(type))
                                {
                                    listsUnit = true;
                                    break;
                                }
                                if (buy.SubCategoryBuys != null)
                                {
                                    foreach (Buy subCategoryBuy in buy.SubCategoryBuys)
                                    {
                                        if (subCategoryBuy.SubTypes.Contains(type))
                                        {
                                            listsUnit = true;
                                            break;
                                        }
                                    }
                                    if (listsUnit)
                                        break;
                                }
                            }
                            if (listsUnit)
                            {
                                // With the Ctrl bind held, the count is 0 and the fourth argument
                                // carries +1 (left click) or -1 (right click) instead of a count
                                // change.
                                if (Game.Instance.ActiveKeyBinds[(int)KeyBind.Ctrl])
                                {
                                    GameCommand c = GameCommand.Create(GameCommandType.AdjustBuyQueue, false);
                                    c.Fill(selectObject.FGObjectNumber, (int)type, 0, (IsLeftClick ? 1 : -1), templateIndex, 0);
                                    Game.Instance.RequestGameCommand(c);
                                }
                                else
                                {
                                    // Same step rule as BuyType: 5 or 10 with the modifier binds,
                                    // otherwise 1, and negative on a right click.
                                    int count = Game.Instance.ActiveKeyBinds[(int)KeyBind.ModifierIfPressIsHundreds] ? 5 : (Game.Instance.ActiveKeyBinds[(int)KeyBind.ModifierIfPressIsThousands] ? 10 : 1);
                                    if (!IsLeftClick)
                                        count *= -1;
                                    GameCommand c = GameCommand.Create(GameCommandType.AdjustBuyQueue, false);
                                    c.Fill(selectObject.FGObjectNumber, (int)type, count, 0, templateIndex, 0);
                                    Game.Instance.RequestGameCommand(c);
                                }
                            }
                        }
                    }
                    break;
                }
            // A left click requests research of the tagged tech for the related player.
            case GameButtonType.TechType:
                {
                    if (!IsLeftClick)
                        return;
                    if (this.Tag == null || !(this.Tag is TechType))
                        return;
                    GameCommand c = GameCommand.Create(GameCommandType.ResearchTech, false);
                    c.Fill((int)this.Tag, Game.Instance.relatedPlayer);
                    Game.Instance.RequestGameCommand(c);
                    break;
                }
            // Remembers the tab only for Group values 1 and 2, the same range InitializeType reads
            // LastTechGroupCategories for, and raises SelectedChangedNonSim.
            case GameButtonType.TechTypeCategory:
                {
                    if (!IsLeftClick)
                        return;
                    if (this.Tag == null || !(this.Tag is TechType))
                        return;
                    Tech techPrototype = DatabaseContent.TechPrototypes[(int)this.Tag];
                    if ((int)techPrototype.Group > 0 && (int)techPrototype.Group < 3)
                        Game.Instance.LastTechGroupCategories[(int)techPrototype.Group] = techPrototype.Type;
                    Game.Instance.SelectedChangedNonSim = true;
                    break;
                }
            // Opens a popup listing players that may receive ships: teammates of the player the UI
            // shows, or all such players when that player is omnipotent. Each entry shows how many
            // of the selected objects not already owned by that player could be gifted.
            case GameButtonType.Give:
                {
                    if (!IsLeftClick)
                        return;
                    Game.Instance.PopupListbox.StartAddingItems(Language.GiveShipsA, false, (IGameButton)this);
                    foreach (Player player in Game.Instance.players)
                    {
                        if (player.GetMayBeGivenResourcesOrShips() && (Player.AreSameTeam(player.Number, Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor)) || Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor).IsOmnipotent))
                        {
                            int giftableCount = 0;
                            int count = 0;
                            System.Collections.Generic.Dictionary<ForegroundObjectType, int> dictionary = new System.Collections.Generic.Dictionary<ForegroundObjectType, int>();
                            foreach (ForegroundObject selectObject in Game.Instance.selectedObjs)
                            {
                                if (selectObject.UnitData.PlayerNumber != player.Number)
                                {
                                    ++count;
                                    if (!player.IsOmnipotent)
                                    {
                                        // For a recipient that is not omnipotent, an object is
                                        // skipped when the recipient lacks the tech for it, when
                                        // it is a bonus ship type the recipient cannot use and not
                                        // a mercenary, or when its type cannot be given.
                                        if (!player.GetHasTechForShip(selectObject) || DatabaseContent.BonusShipTypeDictionary[(int)selectObject.UnitData.Immutable.ShipType] && !player.GetCanUseBonusType(selectObject.UnitData.Immutable.ShipType) && !selectObject.UnitData.Immutable.IsMercenaryShip || !selectObject.UnitData.Immutable.CanGive)
                                            continue;
                                        // Tracks ship cap room per unit type for this recipient:
                                        // the first object of a type stores remaining cap minus 1,
                                        // and later objects decrement it. Example: with room for
                                        // 2, three selected ships of one type give 1, 0 and -1, so
                                        // two count as giftable.
                                        if (dictionary.ContainsKey(selectObject.UnitData.Immutable.Type))
                                            --dictionary[selectObject.UnitData.Immutable.Type];
                                        else
                                            dictionary[selectObject.UnitData.Immutable.Type] = player.UnitTypes[(int)selectObject.UnitData.Immutable.Type].GetShipCapRemaining(selectObject.CurrentPlanet) - 1;
                                        if (dictionary[selectObject.UnitData.Immutable.Type] < 0)
                                            continue;
                                    }
                                    ++giftableCount;
                                }
                            }

                            // The count suffix appears only when some selected object belongs to
                            // another player.
                            Game.Instance.PopupListbox.AddItem(new GameListboxItem(ListboxItemType.GiftShips, player, player.Name + (count <= 0 ? string.Empty : " (" + Language.Current.GetValue("CanGift") + giftableCount + " / " + count + ")")));
                        }
                    }
                    GameButtonWindow buttonWindow = this.GetGameButtonWindow();
                    // The popup is placed 8 pixels above the top-left corner of the window that
                    // holds this button's category. When there is no such window, it goes 8 pixels
                    // above the bottom of the viewport at x 0.
                    ZenmevelPoint Point = buttonWindow == null ? ZenmevelPoint.Create(0, Game.Instance.ViewportBaseHeight - 8) : ZenmevelPoint.Create(Mathf.RoundToInt(buttonWindow.Bounds.x), Mathf.RoundToInt(buttonWindow.Bounds.y) - 8);
                    Game.Instance.PopupListbox.EndAddingItems(Point, true);
                    break;
                }
            case GameButtonType.Unload:
                {
                    // A left click, or any non-player click, unloads every selected object that
                    // carries something. A player's right click opens the special unload menu
                    // above the global button window.
                    if (IsLeftClick || !IsPlayerClick)
                    {
                        foreach (ForegroundObject foregroundObject in Game.Instance.selectedObjs)
                        {
                            if (foregroundObject.TransportObjects != null && foregroundObject.TransportObjects.Count > 0)
                            {
                                GameCommand c = GameCommand.Create(GameCommandType.UnloadTransport, false);
                                c.Fill(foregroundObject.FGObjectNumber);
                                Game.Instance.RequestGameCommand(c);
                            }
                        }
                    }
                    else
                        ContextMenuWindow.Instance.Show(5, GameButtonWindow.GetTopYOfGlobalGameButtonWindow(), (ContextMenuItemSet)SpecialUnloadContextMenuItemSet.Instance, true);
                    break;
                }
            case GameButtonType.OpenStatsWindow:
                {
                    InGameStatsWindow.Instance.ShouldBeDrawnNextGUIFrame = true;
                    break;
                }
            case GameButtonType.OpenPerPlayerControlsWindow:
                {
                    PerPlayerControlsWindow.Instance.ShouldBeDrawnNextGUIFrame = true;
                    break;
                }
            case GameButtonType.SwitchBetweenGalaxyAndPlanetView:
                {
                    // In planet view without a forced minimap, the click shows the map context
                    // menu unless that menu is already showing. Otherwise it returns from galaxy
                    // view to planet view if needed and clears the forced-minimap flag.
                    if (!Game.Instance.ShowGalaxyView && !MapButtonContextMenuItemSet.Instance.ForcingMinimapOpen)
                    {
                        //Don't reload the box unnecessarily
                        if (!ContextMenuWindow.Instance.ShouldBeDrawnNextGUIFrame || ContextMenuWindow.Instance.Menu != MapButtonContextMenuItemSet.Instance)
                            ContextMenuWindow.Instance.Show(5, GameButtonWindow.GetTopYOfGlobalGameButtonWindow(), (ContextMenuItemSet)MapButtonContextMenuItemSet.Instance, true);
                    }
                    else
                    {
                        if (Game.Instance.ShowGalaxyView)
                            Game.Instance.SwitchBetweenPlanetAndGalaxyView();
                        MapButtonContextMenuItemSet.Instance.ForcingMinimapOpen = false;
                    }
                    break;
                }
            // Each ship list button opens a popup for one of the UI player's lists. Only LowPower
            // passes true, which makes the list about ships whose queue is disabled.
            case GameButtonType.ShipColony:
                {
                    Player Player = Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);
                    this.PopulateListboxForParentShipList(Player.ColonyShips, Language.ShipColony, false);
                    break;
                }
            case GameButtonType.ShipCommand:
                {
                    Player Player = Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);
                    this.PopulateListboxForParentShipList(Player.CommandStations, Language.ShipCommand, false);
                    break;
                }
            case GameButtonType.ShipEngineer:
                {
                    Player Player = Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);
                    this.PopulateListboxForParentShipList(Player.Engineers, Language.ShipEngineer, false);
                    break;
                }
            case GameButtonType.ShipMobileBuilder:
                {
                    Player Player = Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);
                    this.PopulateListboxForParentShipList(Player.MobileBuilders, Language.ShipMobileBuilder, false);
                    break;
                }
            case GameButtonType.ShipScience:
                {
                    Player Player = Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);
                    this.PopulateListboxForParentShipList(Player.ScienceLabs, Language.ShipScience, false);
                    break;
                }
            case GameButtonType.ShipSpaceDock:
                {
                    Player Player = Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);
                    this.PopulateListboxForParentShipList(Player.SpaceDocks, Language.ShipSpaceDock, false);
                    break;
                }
            case GameButtonType.Reactors:
                {
                    Player Player = Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);
                    this.PopulateListboxForParentShipList(Player.HumanReactors, Language.Reactors, false);
                    break;
                }
            case GameButtonType.LowPower:
                {
                    Player Player = Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);
                    this.PopulateListboxForParentShipList(Player.HumanLowPower, Language.LowPower, true);
                    break;
                }
            // Left click narrows the selection to this builder; right click removes it from the
            // selection.
            case GameButtonType.ConstructorQueue:
                {
                    if (this.Tag == null || !(this.Tag is ForegroundObject))
                        return;
                    ForegroundObject Ship = (ForegroundObject)this.Tag;
                    if (IsLeftClick)
                    {
                        foreach (ForegroundObject foregroundObject in Game.Instance.selectedObjs)
                            foregroundObject.IsSelectedNonSim = false;
                        Ship.IsSelectedNonSim = true;
                        break;
                    }
                    Ship.IsSelectedNonSim = false;
                    break;
                }
            case GameButtonType.ShipScouts:
                {
                    Player player = Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);
                    this.PopulateListboxForParentShipList(player.ScoutsAndMissiles, Language.ShipScouts, false);
                    break;
                }
        }
        // Plays the click sound for cases that finished with break.
        if (this.ClickSound != string.Empty)
            Game.Instance.PlaySound(this.ClickSound, SoundType.Interface);
    }

    /// <summary>
    /// Builds the first level of a ship list popup: an All entry, one entry per unit type and,
    /// except for the low-power list, low-power and non-low-power filters, each with its count.
    /// Choosing an entry replaces the items with the matching ship list. Clicking the button again
    /// while a popup with this title is visible clears it instead.
    /// </summary>
    private void PopulateListboxForParentShipList(System.Collections.Generic.List<ForegroundObject> Ships, string Title, bool IsForLowPowerList)
    {
        if (Game.Instance.PopupListbox.IsVisible && Game.Instance.PopupListbox.Title == Title)
        {
            Game.Instance.PopupListbox.ClearItems();
            return;
        }
        GameButton.PopulateListboxForParentShipList_UnitTypeCounts.Clear();
        GameButton.PopulateListboxForParentShipList_UnitTypes.Clear();
        int shipCount = 0;
        int lowPowerCount = 0;
        int nonLowPowerCount = 0;
        using (System.Collections.Generic.List<ForegroundObject>.Enumerator enumerator = Ships.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                ForegroundObject current = enumerator.Current;
                // Counts only ships with health above 0 that are on a planet or inside a transport
                // on one. A ship with IsBuyQueueEnabled false counts as low-power.
                if ((current.CurrentPlanet != null || current.TransportingObject != null && current.TransportingObject.CurrentPlanet != null) && current.Health > 0)
                {
                    ++shipCount;
                    // Per-type counts take the non-low-power ships, plus the low-power ones when
                    // building the low-power list.
                    if (current.IsBuyQueueEnabled)
                    {
                        ++nonLowPowerCount;
                        if (!GameButton.PopulateListboxForParentShipList_UnitTypeCounts.ContainsKey(current.UnitData))
                        {
                            GameButton.PopulateListboxForParentShipList_UnitTypeCounts.Add(current.UnitData, 1);
                            GameButton.PopulateListboxForParentShipList_UnitTypes.Add(current.UnitData);
                        }
                        else
                            GameButton.PopulateListboxForParentShipList_UnitTypeCounts[current.UnitData] = GameButton.PopulateListboxForParentShipList_UnitTypeCounts[current.UnitData] + 1;
                    }
                    else
                    {
                        ++lowPowerCount;
                        if (IsForLowPowerList)
                        {
                            if (!GameButton.PopulateListboxForParentShipList_UnitTypeCounts.ContainsKey(current.UnitData))
                            {
                                GameButton.PopulateListboxForParentShipList_UnitTypeCounts.Add(current.UnitData, 1);
                                GameButton.PopulateListboxForParentShipList_UnitTypes.Add(current.UnitData);
                            }
                            else
                                GameButton.PopulateListboxForParentShipList_UnitTypeCounts[current.UnitData] = GameButton.PopulateListboxForParentShipList_UnitTypeCounts[current.UnitData] + 1;
                        }
                    }
                }
            }
        }
        // Orders types by ShipType, then ShipLevel, then ShortName.
        GameButton.PopulateListboxForParentShipList_UnitTypes.Sort((System.Comparison<ForegroundUnitType>)((LeftItem, RightItem) =>
        {
            if (LeftItem.Immutable.ShipType != RightItem.Immutable.ShipType)
                return LeftItem.Immutable.ShipType.CompareTo(RightItem.Immutable.ShipType);
            return LeftItem.Immutable.ShipLevel != RightItem.Immutable.ShipLevel ? LeftItem.Immutable.ShipLevel.CompareTo(RightItem.Immutable.ShipLevel) : LeftItem.Immutable.ShortName.CompareTo(RightItem.Immutable.ShortName);
        }));
        Game.Instance.PopupListbox.StartAddingItems(Title, (IGameButton)this);
        string allCaption = Language.BAll + " (" + shipCount + ")";
        // The All entry lists every counted ship, low-power or not.
        Game.Instance.PopupListbox.AddItem(new GameListboxItem(ListboxItemType.ExecuteDelegate, (ZenmevelProcedureDelegate)(() =>
        {
            // Each delegate clears the items before building the second-level list, which starts
            // with the same same-title check as this method.
            Game.Instance.PopupListbox.ClearItems();
            this.PopulateListboxForShipList(Ships, Title, (ForegroundUnitType)null, true, true);
        }), allCaption));
        foreach (ForegroundUnitType unitType in GameButton.PopulateListboxForParentShipList_UnitTypes)
        {
            // Per-iteration copy captured by the delegate below.
            ForegroundUnitType unitTypeForDelegate = unitType;
            string unitTypeCaption = unitType.Immutable.ShortName + " (" + GameButton.PopulateListboxForParentShipList_UnitTypeCounts[unitType] + ")";
            Game.Instance.PopupListbox.AddItem(new GameListboxItem(ListboxItemType.ExecuteDelegate, (ZenmevelProcedureDelegate)(() =>
            {
                Game.Instance.PopupListbox.ClearItems();
                // On the low-power list a type entry shows only that type's low-power ships; on
                // the other lists it shows only its non-low-power ones.
                this.PopulateListboxForShipList(Ships, Title, unitTypeForDelegate, IsForLowPowerList, !IsForLowPowerList);
            }), unitTypeCaption));
        }
        if (!IsForLowPowerList)
        {
            string lowPowerCaption = Language.ParentShipListLowPower + " (" + lowPowerCount + ")";
            Game.Instance.PopupListbox.AddItem(new GameListboxItem(ListboxItemType.ExecuteDelegate, (ZenmevelProcedureDelegate)(() =>
            {
                Game.Instance.PopupListbox.ClearItems();
                this.PopulateListboxForShipList(Ships, Title, (ForegroundUnitType)null, true, false);
            }), lowPowerCaption));
            string nonLowPowerCaption = Language.ParentShipListNonLowPower + " (" + nonLowPowerCount + ")";
            Game.Instance.PopupListbox.AddItem(new GameListboxItem(ListboxItemType.ExecuteDelegate, (ZenmevelProcedureDelegate)(() =>
            {
                Game.Instance.PopupListbox.ClearItems();
                this.PopulateListboxForShipList(Ships, Title, (ForegroundUnitType)null, false, true);
            }), nonLowPowerCaption));
        }
        GameButtonWindow buttonWindow = this.GetGameButtonWindow();
        ZenmevelPoint Point = buttonWindow == null ? ZenmevelPoint.Create(0, Game.Instance.ViewportBaseHeight - 8) : ZenmevelPoint.Create(Mathf.RoundToInt(buttonWindow.Bounds.x), Mathf.RoundToInt(buttonWindow.Bounds.y) - 8);
        Game.Instance.PopupListbox.EndAddingItems(Point, true);
    }

    /// <summary>
    /// Fills the popup with numbered entries for the ships that pass the same planet and health
    /// test, optionally filtered to one unit type and by low-power state. Clicking the button again
    /// while this title is visible clears the popup.
    /// </summary>
    private void PopulateListboxForShipList(System.Collections.Generic.List<ForegroundObject> Ships, string Title, ForegroundUnitType UnitType, bool AllowLowPower, bool AllowNonLowPower)
    {
        if (Game.Instance.PopupListbox.IsVisible && Game.Instance.PopupListbox.Title == Title)
        {
            Game.Instance.PopupListbox.ClearItems();
            return;
        }
        int listNumber = 1;
        Game.Instance.PopupListbox.StartAddingItems(Title, (IGameButton)this);
        string addendum = string.Empty;
        foreach (ForegroundObject foregroundObject in Ships)
        {
            if ((foregroundObject.CurrentPlanet != null || foregroundObject.TransportingObject != null && foregroundObject.TransportingObject.CurrentPlanet != null) && foregroundObject.Health > 0 && (UnitType == null || foregroundObject.UnitData == UnitType) && (AllowLowPower || foregroundObject.IsBuyQueueEnabled) && (AllowNonLowPower || !foregroundObject.IsBuyQueueEnabled))
            {
                addendum = this.GetShipAddendumString(foregroundObject);
                // Each entry reads "#n:", then the planet name (or the carrying transport's
                // planet), the type name, and the status text from GetShipAddendumString when
                // there is one.
                Game.Instance.PopupListbox.AddItem(new GameListboxItem(ListboxItemType.GotoShip, foregroundObject, this, "#" + listNumber + ":     " + (foregroundObject.CurrentPlanet == null ? (foregroundObject.TransportingObject == null || foregroundObject.TransportingObject.CurrentPlanet == null ? string.Empty : foregroundObject.TransportingObject.CurrentPlanet.Name) : foregroundObject.CurrentPlanet.Name) + "    " + foregroundObject.UnitData.Immutable.TypeName + (addendum != string.Empty ? " - " + addendum : string.Empty)));
                ++listNumber;
            }
        }
        GameButtonWindow buttonWindow = this.GetGameButtonWindow();
        ZenmevelPoint Point = buttonWindow == null ? ZenmevelPoint.Create(0, Game.Instance.ViewportBaseHeight - 8) : ZenmevelPoint.Create(Mathf.RoundToInt(buttonWindow.Bounds.x), Mathf.RoundToInt(buttonWindow.Bounds.y) - 8);
        Game.Instance.PopupListbox.EndAddingItems(Point, true);
    }

    /// <summary>
    /// Builds a short status text for a ship list entry. Self-building and transported ships return
    /// at once. Otherwise later checks overwrite earlier ones in this order: type-specific text,
    /// command station or scout text, build queue state, then paused or poor efficiency. So a
    /// builder whose queue is disabled shows only the paused text.
    /// </summary>
    private string GetShipAddendumString(ForegroundObject obj)
    {
        string addendum = string.Empty;
        if (obj.IsSelfBuilding)
        {
            addendum = Language.IsSelfBuilding;
            return addendum;
        }
        if (obj.TransportingObject != null)
        {
            addendum = Language.ShipTransported;
            return addendum;
        }
        switch (obj.UnitData.Immutable.Type)
        {
            case ForegroundObjectType.TransportShip:
            case ForegroundObjectType.TransportShipII:
                // Transport load as "(carried / capacity)", counting 0 when there is no list.
                addendum = "(" + (obj.TransportObjects == null ? 0 : obj.TransportObjects.Count) + " / " + obj.UnitData.Immutable.TransportCapacity + ")";
                break;
            case ForegroundObjectType.ScienceLab:
            case ForegroundObjectType.ScienceLabII:
            case ForegroundObjectType.AdvancedResearchStation:
            case ForegroundObjectType.SpireArchive:
                // Lab text appears when the lab is a KnowledgeHacker, the planet has no command
                // station, or the station belongs to the lab's team. It reads exhausted once the
                // knowledge taken from this planet reaches the lab's maximum; otherwise it shows
                // that knowledge with thousands separators, or "0" when there is none.
                if (obj.CurrentPlanet != null && (obj.UnitData.Immutable.HackerType == HackerType.KnowledgeHacker || obj.CurrentPlanet.OrbitalCommandStation == null || Player.AreSameTeam(obj.UnitData.PlayerNumber, obj.CurrentPlanet.OrbitalCommandStation.UnitData.PlayerNumber)))
                {
                    if (obj.UnitData.Immutable.BaseKnowledgeProduction > 0 && !obj.IsSelfBuilding && (obj.CurrentPlanet != null && obj.UnitData.Player.KnowledgeFromPlanets[obj.CurrentPlanet.PlanetNumber] >= obj.GetEffectiveMaxKnowledgeCanGather()))
                    {
                        addendum = Language.LabExhausted;
                        break;
                    }
                    if (obj.CurrentPlanet != null)
                    {
                        string knowledgeText = "0";
                        if (obj.UnitData.Player.KnowledgeFromPlanets[obj.CurrentPlanet.PlanetNumber] > 0L)
                            knowledgeText = obj.UnitData.Player.KnowledgeFromPlanets[obj.CurrentPlanet.PlanetNumber].ToString("#,##0");
                        addendum = knowledgeText;
                        break;
                    }
                    break;
                }
                break;
            case ForegroundObjectType.EngineerDrone:
            case ForegroundObjectType.EngineerDroneII:
            case ForegroundObjectType.EngineerDroneIII:
            case ForegroundObjectType.ExperimentalEngineer:
                // Engineers show repairing when assisting a damaged object, and accelerating when
                // assisting a full-health builder with a build queue that the player chose.
                // Otherwise they show moving when they have a destination, or idle. A free-roaming
                // or attack-move flag is appended after a slash.
                if (obj.ObjectToAssist != null)
                {
                    if (obj.ObjectToAssist.Health < obj.ObjectToAssist.UnitData.MaxHealth)
                    {
                        addendum = Language.EngRepairing;
                    }
                    else
                    {
                        if (obj.ObjectToAssistSetByPlayer && obj.ObjectToAssist.UnitData.Immutable.BuyCategories.Length > 0 && obj.ObjectToAssist.UnitData.Immutable.HasBuildQueue)
                        {
                            addendum = Language.EngAccelingQ;
                        }
                    }
                }
                else if (!Mat.IsPointEmpty(obj.DestinationPoint))
                {
                    addendum = Language.EngMoving;
                }
                else
                {
                    addendum = Language.EngIdle;
                }

                if (obj.IsFreeRoaming)
                {
                    if (addendum != string.Empty)
                        addendum = addendum + "/";
                    addendum += Language.EngFRD;
                    break;
                }
                else if (obj.IsAttackMoving)
                {
                    if (addendum != string.Empty)
                        addendum = addendum + "/";
                    addendum += Language.EngAMove;
                    break;
                }
                break;
        }
        if (obj.UnitData.Immutable.ShipType == ShipType.Command_Station || obj.UnitData.Immutable.ShipType == ShipType.Command_Station_Core)
        {
            if (obj.CurrentPlanet != null)
            {
                long dangerousAIShipCount = obj.CurrentPlanet.GetDangerousAIShipCount(false);
                // Command stations show health as a percentage, so 750 of 1000 gives "75%",
                // followed by the number of dangerous AI ships on the planet when it is above 0.
                double Percent = (float)obj.Health / (float)obj.UnitData.MaxHealth * 100.0;
                addendum = Percent.ToString("##0") + "%";
                if (dangerousAIShipCount > 0L)
                    addendum = addendum + " **** " + dangerousAIShipCount + Language.Command_Station;
            }
        }
        else if (obj.UnitData.Immutable.IsScout && obj.UnitData.MoveSpeed > 0)
        {
            // Scouts that can move show idle when they have no commands, or the destination planet
            // when their last command is a wormhole move.
            if (obj.CurrentCommands == null || obj.CurrentCommands.Count <= 0)
            {
                addendum = Language.EngIdle;
            }
            else
            {
                UnitCommand currentCommand = obj.CurrentCommands[obj.CurrentCommands.Count - 1];
                if (currentCommand.Type == UnitCommandType.Wormhole && currentCommand.TargetPlanet != null)
                    addendum = Language.ScoutDest + currentCommand.TargetPlanet.Name;
            }
        }
        // Builders with a queue and buy categories show empty, looping or building, with the metal
        // gathered per second in parentheses when it is above 0.
        if (obj.UnitData.Immutable.HasBuildQueue && obj.UnitData.Immutable.BuyCategories.Length > 0)
        {
            if (obj.BuyQueue == null || obj.BuyQueue.Count == 0)
            {
                addendum = Language.BuildQEmpty;
            }
            else
            {
                if (obj.BuyQueue != null && obj.BuyQueue.Count > 0 && obj.IsBuyQueueEnabled)
                {
                    if (obj.IsBuyQueueLooping)
                    {
                        addendum = Language.BuildQLoop;
                    }
                    else
                    {
                        addendum = Language.BuildQBuild;
                    }

                    if (obj.PerSecondMetalGathered > 0)
                    {
                        addendum += " (";
                        if (obj.PerSecondMetalGathered > 0)
                            addendum = addendum + "-" + obj.PerSecondMetalGathered.IntValue + Language.PerSecond + " " + Language.Abbrev_metal;
                        addendum += ")";
                    }
                }
            }
        }
        // Applied last, so it overrides everything above. A disabled queue shows paused, and an
        // object producing less energy than its EnergyProduction shows poor efficiency.
        if (!obj.IsBuyQueueEnabled)
        {
            addendum = Language.PausedShips;
        }
        else
        {
            if (obj.LastEnergyProduced > 0 && obj.UnitData.EnergyProduction > obj.LastEnergyProduced)
                addendum = Language.PoorEfficiency;
        }
        return addendum;
    }

    /// <summary>
    /// Tooltip version of the ship list, using the same counting as
    /// PopulateListboxForParentShipList and written as lines under the title. It lists an All line
    /// when there are ships, then type lines, then low-power and non-low-power lines when their
    /// counts are above 0.
    /// </summary>
    private void ShowHoverForShipList(System.Collections.Generic.List<ForegroundObject> Ships, string Title, bool IsForLowPowerList)
    {
        int shipCount = 0;
        int lowPowerCount = 0;
        int nonLowPowerCount = 0;
        GameButton.PopulateListboxForParentShipList_UnitTypeCounts.Clear();
        GameButton.PopulateListboxForParentShipList_UnitTypes.Clear();
        foreach (ForegroundObject ship in Ships)
        {
            if ((ship.CurrentPlanet != null || ship.TransportingObject != null && ship.TransportingObject.CurrentPlanet != null) && ship.Health > 0)
            {
                ++shipCount;
                if (ship.IsBuyQueueEnabled)
                {
                    ++nonLowPowerCount;
                    if (!GameButton.PopulateListboxForParentShipList_UnitTypeCounts.ContainsKey(ship.UnitData))
                    {
                        GameButton.PopulateListboxForParentShipList_UnitTypeCounts.Add(ship.UnitData, 1);
                        GameButton.PopulateListboxForParentShipList_UnitTypes.Add(ship.UnitData);
                    }
                    else
                        GameButton.PopulateListboxForParentShipList_UnitTypeCounts[ship.UnitData] = GameButton.PopulateListboxForParentShipList_UnitTypeCounts[ship.UnitData] + 1;
                }
                else
                {
                    ++lowPowerCount;
                    if (IsForLowPowerList)
                    {
                        if (!GameButton.PopulateListboxForParentShipList_UnitTypeCounts.ContainsKey(ship.UnitData))
                        {
                            GameButton.PopulateListboxForParentShipList_UnitTypeCounts.Add(ship.UnitData, 1);
                            GameButton.PopulateListboxForParentShipList_UnitTypes.Add(ship.UnitData);
                        }
                        else
                            GameButton.PopulateListboxForParentShipList_UnitTypeCounts[ship.UnitData] = GameButton.PopulateListboxForParentShipList_UnitTypeCounts[ship.UnitData] + 1;
                    }
                }
            }
        }
        GameButton.PopulateListboxForParentShipList_UnitTypes.Sort((System.Comparison<ForegroundUnitType>)((LeftItem, RightItem) =>
        {
            if (LeftItem.Immutable.ShipType != RightItem.Immutable.ShipType)
                return LeftItem.Immutable.ShipType.CompareTo(RightItem.Immutable.ShipType);
            return LeftItem.Immutable.ShipLevel != RightItem.Immutable.ShipLevel ? LeftItem.Immutable.ShipLevel.CompareTo(RightItem.Immutable.ShipLevel) : LeftItem.Immutable.ShortName.CompareTo(RightItem.Immutable.ShortName);
        }));
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        // At most 39 type lines on the low-power list and 37 otherwise; with the two summary lines
        // of the other lists, both cases top out at 40 lines including All.
        int typeLinesLeft = IsForLowPowerList ? 39 : 37;
        int lineCount = 0;
        if (shipCount > 0)
        {
            stringBuilder.Append(Language.BAll + " (" + shipCount + ")");
            ++lineCount;
        }
        foreach (ForegroundUnitType unitType in GameButton.PopulateListboxForParentShipList_UnitTypes)
        {
            if (stringBuilder.Length != 0)
                stringBuilder.Append("\n");
            stringBuilder.Append(unitType.Immutable.ShortName + " (" + GameButton.PopulateListboxForParentShipList_UnitTypeCounts[unitType] + ")");
            ++lineCount;
            --typeLinesLeft;
            if (typeLinesLeft <= 0)
                break;
        }
        if (!IsForLowPowerList)
        {
            if (lowPowerCount > 0)
            {
                if (stringBuilder.Length != 0)
                    stringBuilder.Append("\n");
                stringBuilder.Append(Language.ParentShipListLowPower + " (" + lowPowerCount + ")");
                ++lineCount;
            }
            if (nonLowPowerCount > 0)
            {
                if (stringBuilder.Length != 0)
                    stringBuilder.Append("\n");
                stringBuilder.Append(Language.ParentShipListNonLowPower + " (" + nonLowPowerCount + ")");
                ++lineCount;
            }
        }
        // With no ships at all, it shows the zero-count text instead.
        if (stringBuilder.Length == 0)
            stringBuilder.Append(Language.ButtonCountsZero);
        // Title and lines are added as one tooltip entry.
        ZenmevelGUIManager.Instance.AddLineToNextTooltip(Title + "\n" + stringBuilder.ToString(), TooltipLinePriorityType.Normal);
    }

    /// <summary>
    /// Finds the window that shows this button's category. It looks up the category for Type in
    /// GameButtonTypeData and returns the first GameButtonWindow instance with that category, or
    /// null when the type has no data or no window matches.
    /// </summary>
    public GameButtonWindow GetGameButtonWindow()
    {
        if (GameButtonTypeData.Dictionary[(int)this.Type] == null)
            return (GameButtonWindow)null;
        GameButtonCategory gameButtonCategory = GameButtonTypeData.Dictionary[(int)this.Type].Category;
        for (int index = 0; index < GameButtonWindow.Instances.Count; ++index)
        {
            GameButtonWindow instance = GameButtonWindow.Instances[index];
            if (instance.GameButtonCategory == gameButtonCategory)
                return instance;
        }
        return (GameButtonWindow)null;
    }

    //mouse hover
    public void HandleMouseover()
    {
        // Hover handling by type: detail windows for buy and tech entries, tooltip lines for the
        // rest. Nothing is shown while a popup list is open or no planet is shown.
        if (Game.Instance.PopupListbox.IsVisible || Game.Instance.LocalCurrentPlanetNonSim == null)
            return;
        switch (this.Type)
        {
            case GameButtonType.BuyType:
                {
                    if (this.Tag == null || !(this.Tag is ForegroundUnitType))
                        return;
                    ForegroundUnitType unitTypeForButton = (ForegroundUnitType)this.Tag;
                    int templateIndex = -1;
                    if (this.SecondaryTag != null && this.SecondaryTag is int)
                        templateIndex = (int)this.SecondaryTag;

                    // Shows the unit's detail window and passes it the template index, this
                    // button's enabled state and AreAllDisabled.
                    BuyTypeDetailWindow.Instance.Show(unitTypeForButton, false);
                    BuyTypeDetailWindow.Instance.TemplateIndex = templateIndex;
                    BuyTypeDetailWindow.Instance.IsForShipPlacement = false;
                    BuyTypeDetailWindow.Instance.ParentButtonIsEnabled = this.IsEnabled;
                    BuyTypeDetailWindow.Instance.AreAllButtonsDisabled = this.AreAllDisabled;

                    break;
                }
            case GameButtonType.BuyTypeCategory:
                {
                    if (this.Tag == null || !(this.Tag is Buy))
                        return;
                    Buy buyCategory = (Buy)this.Tag;
                    ZenmevelGUIManager.Instance.AddLineToNextTooltip(buyCategory.Name + "\n" + buyCategory.Description, TooltipLinePriorityType.Normal);
                    return;
                }
            // Toggle buttons describe the tagged object's current looping, pause or low-power
            // state.
            case GameButtonType.BuyQueueType:
                if (this.Tag == null || !(this.Tag is ForegroundObject))
                    return;
                ForegroundObject loopObject = (ForegroundObject)this.Tag;
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(loopObject.IsBuyQueueLooping ? Language.IsLooping : Language.IsNotLooping, TooltipLinePriorityType.Normal);
                return;
            case GameButtonType.BuyQueuePlayPause:
                if (this.Tag == null || !(this.Tag is ForegroundObject))
                    return;
                ForegroundObject pauseObject = (ForegroundObject)this.Tag;
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(pauseObject.IsBuyQueueEnabled ? Language.DockIsNotPaused : Language.DockIsPaused, TooltipLinePriorityType.Normal);
                return;
            case GameButtonType.ProductionPlayPause:
                if (this.Tag == null || !(this.Tag is ForegroundObject))
                    return;
                ForegroundObject productionObject = (ForegroundObject)this.Tag;
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(productionObject.IsBuyQueueEnabled ? Language.IsNotLowPower : Language.IsLowPower, TooltipLinePriorityType.Normal);
                return;
            case GameButtonType.BuyQueueReset:
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.DockClear, TooltipLinePriorityType.Normal);
                return;
            case GameButtonType.BuyQueueItemDisplay:
                {
                    if (this.Tag == null || !(this.Tag is BuyQueueItem))
                        return;
                    // Queue entries add the usage hint and open the detail window for the related
                    // player's copy of the queued unit, with the entry's template index.
                    BuyQueueItem tag = (BuyQueueItem)this.Tag;
                    ForegroundUnitType unitData = Game.Instance.players[Game.Instance.relatedPlayer].UnitTypes[(int)tag.TypeToBuild];
                    ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.QIncDec + "\n" + Language.QFrontBack, TooltipLinePriorityType.Normal);
                    BuyTypeDetailWindow.Instance.Show(unitData, false);
                    BuyTypeDetailWindow.Instance.TemplateIndex = tag.TemplateIndex;
                    BuyTypeDetailWindow.Instance.IsForShipPlacement = false;
                    BuyTypeDetailWindow.Instance.ParentButtonIsEnabled = this.IsEnabled;
                    BuyTypeDetailWindow.Instance.AreAllButtonsDisabled = this.AreAllDisabled;
                    break;
                }
            case GameButtonType.TechType:
                {
                    if (this.Tag == null || !(this.Tag is TechType))
                        return;
                    TechType techType = (TechType)(int)this.Tag;
                    Tech techPrototype = DatabaseContent.TechPrototypes[(int)techType];
                    Tech tech = (Tech)null;
                    // The parent tab's tech tells whether this button sits in a ship design
                    // hacking category.
                    if (this.ParentButton != null && this.ParentButton.Tag != null && this.ParentButton.Tag is TechType)
                        tech = DatabaseContent.TechPrototypes[(int)this.ParentButton.Tag];
                    ForegroundUnitType unitData = DatabaseContent.TechUnitTypes[(int)techPrototype.Type];
                    // Inside a hacking category, a bonus ship type unit is replaced by the first
                    // type in DatabaseContent.UnitTypes with the same ShipType and ShipLevel 1 or
                    // lower. Then the related player's copy of that type is shown.
                    if (tech != null && tech.IsShipDesignHackingCategory && (unitData != null && DatabaseContent.BonusShipTypeDictionary[(int)unitData.Immutable.ShipType]))
                    {
                        foreach (ForegroundUnitType ufg in DatabaseContent.UnitTypes)
                        {
                            if (ufg == null)
                                continue;
                            if (ufg.Immutable.ShipType != unitData.Immutable.ShipType)
                                continue;
                            if (ufg.Immutable.ShipLevel > 1)
                                continue;
                            unitData = ufg;
                            break;
                        }
                    }

                    Player player = Game.Instance.players[Game.Instance.relatedPlayer];

                    unitData = player.UnitTypes[(int)unitData.Immutable.Type];

                    bool isAlreadyUnlocked = player.UnlockedTechTypes.Contains(techPrototype.Type);
                    TechTypeDetailWindow.Instance.Item = unitData;
                    TechTypeDetailWindow.Instance.Tech = techPrototype;
                    TechTypeDetailWindow.Instance.ParentButtonIsEnabled = this.IsEnabled;
                    TechTypeDetailWindow.Instance.IsAlreadyUnlocked = isAlreadyUnlocked;
                    TechTypeDetailWindow.Instance.IsShipDesignHack = false;
                    if (tech != null)
                        TechTypeDetailWindow.Instance.IsShipDesignHack = tech.IsShipDesignHackingCategory;
                    break;
                }
            case GameButtonType.TechTypeCategory:
                {
                    if (this.Tag == null || !(this.Tag is TechType))
                        return;
                    Tech techPrototype = DatabaseContent.TechPrototypes[(int)this.Tag];
                    ZenmevelGUIManager.Instance.AddLineToNextTooltip(techPrototype.NameFull + "\n" + techPrototype.CategoryDescription, TooltipLinePriorityType.Normal);
                    break;
                }
            case GameButtonType.Give:
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.GiveShipsB, TooltipLinePriorityType.Normal);
                break;
            case GameButtonType.Unload:
                // Groups carried units by type across every selected transport. Each array holds
                // count, total max health, total health and health percentage. Example: three
                // units with 1000 max health each and 2400 health in total give 80%.
                System.Collections.Generic.Dictionary<ForegroundObjectType, long[]> wantToBeHere = new System.Collections.Generic.Dictionary<ForegroundObjectType, long[]>();
                Player relatedPlayer = Game.Instance.players[Game.Instance.relatedPlayer];
                int carriedCount = 0;
                foreach (ForegroundObject selectObject in Game.Instance.selectedObjs)
                {
                    if (selectObject.TransportObjects != null && selectObject.TransportObjects.Count != 0)
                    {
                        foreach (ForegroundObject transportObject in selectObject.TransportObjects)
                        {
                            if (!wantToBeHere.ContainsKey(transportObject.UnitData.Immutable.Type))
                                wantToBeHere[transportObject.UnitData.Immutable.Type] = new long[4];
                            long[] longArray = wantToBeHere[transportObject.UnitData.Immutable.Type];
                            ++longArray[0];
                            longArray[1] += (long)transportObject.UnitData.MaxHealth;
                            longArray[2] += (long)transportObject.Health;
                            ++carriedCount;
                        }
                    }
                }
                System.Collections.Generic.List<string> stringList = new System.Collections.Generic.List<string>();
                foreach (System.Collections.Generic.KeyValuePair<ForegroundObjectType, long[]> keyValuePair in wantToBeHere)
                {
                    keyValuePair.Value[3] = (int)System.Math.Round((double)keyValuePair.Value[2] / (double)keyValuePair.Value[1] * 100.0);
                    stringList.Add(relatedPlayer.UnitTypes[(int)keyValuePair.Key].Immutable.ShortName + "       x" + keyValuePair.Value[0] + "          " + keyValuePair.Value[3] + "%");
                }
                // Lines are sorted as strings, and at most 30 are joined.
                stringList.Sort();
                int lineNumber = 1;
                string unitLines = string.Empty;
                foreach (string line in stringList)
                {
                    if (unitLines != string.Empty)
                        unitLines += "\n";
                    unitLines += line;
                    ++lineNumber;
                    if (lineNumber > 30)
                        break;
                }
                if (lineNumber > 1)
                    --lineNumber;
                if (unitLines == string.Empty)
                    unitLines = Language.NoSelectedShips;
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.TransportUnload1 + carriedCount + Language.TransportUnload2 + "\n" + unitLines, TooltipLinePriorityType.Normal);
                break;
            case GameButtonType.ConstructorQueue:
                if (this.Tag == null || !(this.Tag is ForegroundObject))
                    return;
                // Lists the builder's queue. The first item shows built/scheduled and later items
                // only scheduled; an empty queue shows the empty text.
                ForegroundObject queueOwner = (ForegroundObject)this.Tag;
                string queueText = string.Empty;
                int queueItemCount = 0;
                bool isFirstItem = true;
                if (queueOwner.BuyQueue != null)
                {
                    foreach (BuyQueueItem buyQueueItem in queueOwner.BuyQueue)
                    {
                        if (queueText != string.Empty)
                            queueText += "\n";
                        queueText = queueText + DatabaseContent.FgPrototypes[(int)buyQueueItem.TypeToBuild].UnitData.Immutable.ShortName + "     (" + (isFirstItem ? (buyQueueItem.NumberBuilt.ToString() + "/" + buyQueueItem.NumberScheduled) : buyQueueItem.NumberScheduled.ToString()) + ")";
                        isFirstItem = false;
                        ++queueItemCount;
                    }
                }
                if (queueItemCount == 0)
                {
                    queueText = Language.EmptyQ;
                    queueItemCount = 1;
                }
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(queueOwner.UnitData.Immutable.TypeName + Language.DockBuildQ + "\n" + queueText, TooltipLinePriorityType.Normal);
                break;
            case GameButtonType.OpenStatsWindow:
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.GameButton_OpenStatsWindow_Tooltip, TooltipLinePriorityType.Normal);
                return;
            case GameButtonType.OpenPerPlayerControlsWindow:
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("GameButton_OpenPerPlayerControlsWindow_Tooltip"), TooltipLinePriorityType.Normal);
                return;
            case GameButtonType.SwitchBetweenGalaxyAndPlanetView:
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("GameButton_SwitchBetweenGalaxyAndPlanetView_Tooltip"), TooltipLinePriorityType.Normal);
                return;
            // Ship list buttons show the same counts as their popup, as a tooltip.
            case GameButtonType.ShipColony:
                {
                    Player Player = Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);
                    this.ShowHoverForShipList(Player.ColonyShips, Language.ShipColony, false);
                    break;
                }
            case GameButtonType.ShipCommand:
                {
                    Player Player = Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);
                    this.ShowHoverForShipList(Player.CommandStations, Language.ShipCommand, false);
                    break;
                }
            case GameButtonType.ShipEngineer:
                {
                    Player Player = Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);
                    this.ShowHoverForShipList(Player.Engineers, Language.ShipEngineer, false);
                    break;
                }
            case GameButtonType.ShipMobileBuilder:
                {
                    Player Player = Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);
                    this.ShowHoverForShipList(Player.MobileBuilders, Language.ShipMobileBuilder, false);
                    break;
                }
            case GameButtonType.ShipScience:
                {
                    Player Player = Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);
                    this.ShowHoverForShipList(Player.ScienceLabs, Language.ShipScience, false);
                    break;
                }
            case GameButtonType.ShipSpaceDock:
                {
                    Player Player = Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);
                    this.ShowHoverForShipList(Player.SpaceDocks, Language.ShipSpaceDock, false);
                    break;
                }
            case GameButtonType.Reactors:
                {
                    Player Player = Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);
                    this.ShowHoverForShipList(Player.HumanReactors, Language.Reactors, false);
                    break;
                }
            case GameButtonType.LowPower:
                {
                    Player Player = Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);
                    this.ShowHoverForShipList(Player.HumanLowPower, Language.LowPower, true);
                    break;
                }
            case GameButtonType.ShipScouts:
                {
                    Player Player = Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);
                    this.ShowHoverForShipList(Player.ScoutsAndMissiles, Language.ShipScouts, false);
                    break;
                }               
        }
    }

    public int DrawBuyTypeText(ForegroundUnitType shopUnitType, UnityRenderer R, System.Collections.Generic.List<ForegroundObject> Selected, bool HighlightBackColorRed, bool IsShipPlacement, int TemplateIndex)
    {
        return 0;
    }

    /// <summary>
    /// Skin style captured in the constructor.
    /// </summary>
    public UnityEngine.GUIStyle Style
    {
        get
        {
            return this.style;
        }
    }

    /// <summary>
    /// Draws the button in three passes: decide RenderStatus, draw the cached texture for it, then
    /// draw labels. caseNumber records the last step reached. Any exception is written to an error
    /// file with row, column and that step, and reported as a local message instead of being
    /// rethrown.
    /// </summary>
    public void RenderSelf(UnityEngine.Rect buttonRect, bool IsEnabled)
    {
        int caseNumber = 0;
        try
        {
            caseNumber = 1;
            this.RenderStatus = GameButtonRenderStatus.Normal;
            caseNumber = 2;
            switch (this.Type)
            {
                case GameButtonType.BuyType:
                    {
                        caseNumber = 3;
                        ForegroundUnitType foregroundUnitType = (ForegroundUnitType)this.Tag;
                        if (foregroundUnitType == null)
                            return;

                        Player localPlayer = Game.Instance.players[Game.Instance.relatedPlayer];

                        caseNumber = 4;
                        // Starts from the unit's own background status. It turns Maroon when there
                        // is no builder, the builder has no supply, the builder has no planet, or
                        // the planet's first TeamUnits entry lacks supply and the builder does not
                        // supply itself.
                        this.RenderStatus = foregroundUnitType.Immutable.BuyButtonBackgroundColor;
                        if (Game.Instance.buildingObject == null || !Game.Instance.buildingObject.HasSupply || (Game.Instance.buildingObject.CurrentPlanet == null || !Game.Instance.buildingObject.CurrentPlanet.TeamUnits[0].PlanetHasSupply && (Game.Instance.buildingObject == null || !Game.Instance.buildingObject.UnitData.Immutable.ProvidesSelfSupply)))
                            this.RenderStatus = GameButtonRenderStatus.Maroon;
                        caseNumber = 5;
                        if (Game.Instance.LocalCurrentPlanetNonSim != null)
                        {
                            caseNumber = 6;
                            string reason;
                            // Also Maroon when the related player cannot build the type on the
                            // shown planet.
                            if (!localPlayer.CanBuildTypeOnPlanet(foregroundUnitType, Game.Instance.LocalCurrentPlanetNonSim, out reason))
                                this.RenderStatus = GameButtonRenderStatus.Maroon;
                            caseNumber = 7;
                            if (this.RenderStatus != GameButtonRenderStatus.Maroon)
                            {
                                caseNumber = 8;
                                // A command station type is Maroon when the planet's station is a
                                // home station or belongs to another player. The break skips the
                                // harvester checks.
                                if (foregroundUnitType.Immutable.ShipType == ShipType.Command_Station && Game.Instance.LocalCurrentPlanetNonSim.OrbitalCommandStation != null && (Game.Instance.LocalCurrentPlanetNonSim.OrbitalCommandStation.UnitData.Immutable.Type == ForegroundObjectType.OrbitalCommandStationHome || Game.Instance.LocalCurrentPlanetNonSim.OrbitalCommandStation.UnitData.PlayerNumber != localPlayer.Number))
                                {
                                    this.RenderStatus = GameButtonRenderStatus.Maroon;
                                    break;
                                }
                                caseNumber = 9;
                                switch (foregroundUnitType.Immutable.Type)
                                {
                                    case ForegroundObjectType.MetalHarvester:
                                    case ForegroundObjectType.MetalHarvesterII:
                                    case ForegroundObjectType.MetalHarvesterIII:
                                        caseNumber = 10;
                                        // Metal harvesters are Maroon on planets not controlled by
                                        // the related player's team, or when harvesters there
                                        // already equal or outnumber energy capsules.
                                        if (!Player.AreSameTeam(Game.Instance.LocalCurrentPlanetNonSim.ControllingPlayer, Game.Instance.relatedPlayer))
                                            this.RenderStatus = GameButtonRenderStatus.Maroon;
                                        else if (foregroundUnitType.Immutable.Type == ForegroundObjectType.MetalHarvester || foregroundUnitType.Immutable.Type == ForegroundObjectType.MetalHarvesterII || foregroundUnitType.Immutable.Type == ForegroundObjectType.MetalHarvesterIII)
                                        {
                                            if (Game.Instance.LocalCurrentPlanetNonSim.FgMetalHarvesters.Count >= Game.Instance.LocalCurrentPlanetNonSim.FgEnergyCapsules.Count)
                                                this.RenderStatus = GameButtonRenderStatus.Maroon;
                                        }
                                        break;
                                    case ForegroundObjectType.HarvesterExoShield:
                                        caseNumber = 11;
                                        // Exo shields are Maroon once their number on the planet
                                        // reaches the number of harvesters.
                                        int shieldCount = 0;
                                        foreach (ForegroundObject planetUnit in Game.Instance.LocalCurrentPlanetNonSim.FgPlayerUnits)
                                        {
                                            if (planetUnit.UnitData.Immutable.Type == ForegroundObjectType.HarvesterExoShield)
                                                ++shieldCount;
                                        }
                                        if (shieldCount >= Game.Instance.LocalCurrentPlanetNonSim.FgHarvesters.Count)
                                            this.RenderStatus = GameButtonRenderStatus.Maroon;
                                        break;
                                }
                            }
                        }
                        break;
                    }
                case GameButtonType.BuyQueueReset:
                    {
                        caseNumber = 12;
                        // The reset button flashes from a shared flag on each RenderSelf call.
                        this.IsRedFlash = Circle.UseAltColorForBuilding;
                        break;
                    }
            }
            caseNumber = 13;
            // Final status: a red flash wins. An enabled button keeps its status, except that a
            // plain Normal button with build highlighting that is not the chosen tab becomes
            // Light. A disabled button is DisabledLight with AreAllDisabled and DisabledFull
            // otherwise, so Maroon shows only on enabled buttons.
            if (this.IsRedFlash)
                this.RenderStatus = GameButtonRenderStatus.Red;
            else if (this.IsEnabled)
            {
                if (this.RenderStatus == GameButtonRenderStatus.Normal && this.UseBuildHighlight && !this.IsHighlighted)
                    this.RenderStatus = GameButtonRenderStatus.Light;
            }
            else if (this.AreAllDisabled)
                this.RenderStatus = GameButtonRenderStatus.DisabledLight;
            else
                this.RenderStatus = GameButtonRenderStatus.DisabledFull;
            caseNumber = 14;
            Texture2D Texture = (Texture2D)null;
            switch (this.Type)
            {
                case GameButtonType.BuyType:
                    {
                        caseNumber = 15;
                        ForegroundUnitType foregroundUnitType = (ForegroundUnitType)this.Tag;
                        // Cache per unit type, built from this button's BgImage and Image, with
                        // the niche image as the fourth layer. The niche image is centered in 64
                        // pixels with a bottom offset of 16, so a niche image of size 32 gets a
                        // left offset of 16.
                        if (GameButton.buyTypeImages[(int)foregroundUnitType.Immutable.Type] == null)
                            GameButton.buyTypeImages[(int)foregroundUnitType.Immutable.Type] = new GameButton.GameButtonImage(this.BgImage, this.Image, (GameImage)null, foregroundUnitType.Immutable.NicheImage, foregroundUnitType.Immutable.NicheImage == null ? 0 : (64 - foregroundUnitType.Immutable.NicheImage.DesiredImageSize) / 2, 16);
                        GameButton.GameButtonImage buyTypeImage = GameButton.buyTypeImages[(int)foregroundUnitType.Immutable.Type];
                        Texture = buyTypeImage.GetManyLayerTexture(this.RenderStatus).FinalTexture;
                        break;
                    }
                case GameButtonType.BuyQueueItemDisplay:
                    {
                        caseNumber = 16;
                        BuyQueueItem tag = (BuyQueueItem)this.Tag;
                        if (tag != null)
                        {
                            caseNumber = 17;
                            // Cache per queued unit type.
                            if (GameButton.queueTypeImages[(int)tag.TypeToBuild] == null)
                                GameButton.queueTypeImages[(int)tag.TypeToBuild] = new GameButton.GameButtonImage(this.BgImage, this.Image, (GameImage)null);
                            GameButton.GameButtonImage gameButtonImage = GameButton.queueTypeImages[(int)tag.TypeToBuild];
                            Texture = gameButtonImage.GetManyLayerTexture(this.RenderStatus).FinalTexture;
                            break;
                        }
                        break;
                    }
                case GameButtonType.TechType:
                    {
                        caseNumber = 1801;
                        // Returns before any label is drawn when the tag is missing.
                        if (this.Tag == null)
                            return;
                        caseNumber = 1802;
                        TechType techType =  (TechType)(int)this.Tag;
                        caseNumber = 1803;
                        ForegroundUnitType unitData = DatabaseContent.TechUnitTypes[(int)techType];
                        caseNumber = 1804;
                        // Unlocked techs use the checked cache, which adds TechCheckImage as the
                        // third layer.
                        if (this.DrawTechCheck)
                        {
                            caseNumber = 19;
                            if (GameButton.techTypeCheckedImages[(int)techType] == null)
                                GameButton.techTypeCheckedImages[(int)techType] = new GameButton.GameButtonImage(this.BgImage, this.Image, GameButton.TechCheckImage, unitData == null ? (GameImage)null : unitData.Immutable.NicheImage, unitData == null || unitData.Immutable.NicheImage == null ? 0 : (64 - unitData.Immutable.NicheImage.DesiredImageSize) / 2, 16);
                            GameButton.GameButtonImage techTypeCheckedImage = GameButton.techTypeCheckedImages[(int)techType];
                            Texture = techTypeCheckedImage.GetManyLayerTexture(this.RenderStatus).FinalTexture;
                        }
                        else
                        {
                            caseNumber = 20;
                            if (GameButton.techTypeImages[(int)techType] == null)
                                GameButton.techTypeImages[(int)techType] = new GameButton.GameButtonImage(this.BgImage, this.Image, (GameImage)null, unitData == null ? (GameImage)null : unitData.Immutable.NicheImage, unitData == null || unitData.Immutable.NicheImage == null ? 0 : (64 - unitData.Immutable.NicheImage.DesiredImageSize) / 2, 16);
                            GameButton.GameButtonImage gameButtonImage = GameButton.techTypeImages[(int)techType];
                            Texture = gameButtonImage.GetManyLayerTexture(this.RenderStatus).FinalTexture;
                        }
                        break;
                    }
                case GameButtonType.BuyQueueType:
                    {
                        caseNumber = 21;
                        // Both textures for the type are built once. The tagged object's looping
                        // state picks Image when it loops and ImageAlt otherwise.
                        if (GameButton.typeImages[(int)this.Type] == null)
                            GameButton.typeImages[(int)this.Type] = new GameButton.GameButtonImage(this.BgImage, this.Image, (GameImage)null);
                        if (GameButton.typeAltImages[(int)this.Type] == null)
                            GameButton.typeAltImages[(int)this.Type] = new GameButton.GameButtonImage(this.BgImage, this.ImageAlt, (GameImage)null);
                        ForegroundObject tag = (ForegroundObject)this.Tag;
                        if (tag != null)
                        {
                            caseNumber = 22;
                            GameButton.GameButtonImage gameButtonImage = !tag.IsBuyQueueLooping ? GameButton.typeAltImages[(int)this.Type] : GameButton.typeImages[(int)this.Type];
                            Texture = gameButtonImage.GetManyLayerTexture(this.RenderStatus).FinalTexture;
                            break;
                        }
                        break;
                    }
                case GameButtonType.BuyQueuePlayPause:
                case GameButtonType.ProductionPlayPause:
                    {
                        caseNumber = 23;
                        if (GameButton.typeImages[(int)this.Type] == null)
                            GameButton.typeImages[(int)this.Type] = new GameButton.GameButtonImage(this.BgImage, this.Image, (GameImage)null);
                        if (GameButton.typeAltImages[(int)this.Type] == null)
                            GameButton.typeAltImages[(int)this.Type] = new GameButton.GameButtonImage(this.BgImage, this.ImageAlt, (GameImage)null);
                        if (this.Tag != null && this.Tag is ForegroundObject)
                        {
                            caseNumber = 24;
                            ForegroundObject gameButtonTag = (ForegroundObject)this.Tag;
                            if (gameButtonTag != null)
                            {
                                caseNumber = 25;
                                // Image while the queue is enabled, ImageAlt while it is paused.
                                GameButton.GameButtonImage gameButtonImage = !gameButtonTag.IsBuyQueueEnabled ? GameButton.typeAltImages[(int)this.Type] : GameButton.typeImages[(int)this.Type];
                                Texture = gameButtonImage.GetManyLayerTexture(this.RenderStatus).FinalTexture;
                                break;
                            }
                            break;
                        }
                        break;
                    }
                default:
                    {
                        // Every button of a type that reaches here shares one cached texture,
                        // built from the BgImage and Image of the first such button rendered.
                        // Per-button differences come only from the labels.
                        caseNumber = 26;
                        if (GameButton.typeImages[(int)this.Type] == null)
                            GameButton.typeImages[(int)this.Type] = new GameButton.GameButtonImage(this.BgImage, this.Image, (GameImage)null);
                        GameButton.GameButtonImage gameButtonImage = GameButton.typeImages[(int)this.Type];
                        Texture = gameButtonImage.GetManyLayerTexture(this.RenderStatus).FinalTexture;
                        break;
                    }
            }
            caseNumber = 27;
            if ((UnityEngine.Object)Texture != (UnityEngine.Object)null)
            {
                caseNumber = 28;
                // Draws the texture at its natural size, 11 pixels left of and 18 pixels above the
                // button rectangle's corner.
                Rect textureRect = new Rect(buttonRect.xMin - 11f, buttonRect.yMin - 18f, (float)Texture.width, (float)Texture.height);
                Game.Instance.renderer.DrawGUITexture(Texture, textureRect, ScaleMode.ScaleAndCrop, true);
            }
            caseNumber = 29;
            if (this.CenterText != string.Empty)
            {
                caseNumber = 30;
                // Center label in the button rectangle grown by 15 pixels on each side.
                ZenmevelGUIManager.Instance.DrawTextViaRenderer(new Rect(buttonRect.x - 15f, buttonRect.y - 15f, buttonRect.width + 30f, buttonRect.height + 30f), this.CenterText, this.CenterTextFont, true, true, this.BgColorToUse);
            }
            caseNumber = 31;
            // Defaults for the secondary label: TinyBold white, 15 pixels left of the button, in a
            // rectangle 30 wider, 36 pixels down from its top, with no background. The cases below
            // change them.
            string Text = string.Empty;
            int width = -1;
            int height = -1;
            Color color = ColorMath.White;
            FontType fontType = FontType.TinyBold;
            int xOffset = -15;
            int baseYDownFromTop = 36;
            bool drawBackground = false;
            bool drawLineBreaks = true;
            // Resets the center label style; a BuyType template may set it again below for the
            // next frame.
            this.BgColorToUse = ColorMath.White;
            this.CenterTextFont = FontType.TinyBold;
            switch (this.Type)
            {
                case GameButtonType.Give:
                    caseNumber = 32;
                    Text = Language.GiveButton;
                    color = ColorMath.White;
                    baseYDownFromTop = 0;
                    drawBackground = true;
                    break;
                case GameButtonType.Unload:
                    caseNumber = 33;
                    Text = Language.UnloadButton;
                    color = ColorMath.White;
                    baseYDownFromTop = 0;
                    drawBackground = true;
                    break;
                case GameButtonType.BuyQueueReset:
                    caseNumber = 34;
                    Text = Language.ResetButton;
                    color = ColorMath.White;
                    baseYDownFromTop = 0;
                    drawBackground = true;
                    break;
                case GameButtonType.BuyType:
                    caseNumber = 35;
                    ForegroundUnitType shopUnitType = (ForegroundUnitType)this.Tag;
                    ModularShipTemplate moduleTemplate = (ModularShipTemplate)null;
                    if (this.SecondaryTag != null && this.SecondaryTag is int)
                    {
                        caseNumber = 36;
                        moduleTemplate = ModularShipTemplate.GetModuleTemplateObjectFromTemplateIndex(shopUnitType, (int)this.SecondaryTag);
                    }
                    Player player = Game.Instance.players[Game.Instance.relatedPlayer];
                    // Switches to the related player's copy of the unit type for its cap and
                    // energy values.
                    shopUnitType = player.UnitTypes[(int)shopUnitType.Immutable.Type];
                    if (this.IsEnabled)
                    {
                        caseNumber = 37;
                        // -1 means no cap applies and no count is drawn. Modules use the lowest
                        // module cap among selected ships, and other capped units the cap at the
                        // first selected object's planet. Negative results are shown as 0.
                        int ShipCapRemaining = -1;
                        if (shopUnitType.Immutable.UsesShipCap && Game.Instance.Options.UseShipCap || shopUnitType.Immutable.ShipType == ShipType.ShipModule)
                        {
                            caseNumber = 38;
                            if (shopUnitType.Immutable.ShipType == ShipType.ShipModule)
                                ShipCapRemaining = ShipModuleFunctions.GetLowestModuleCapAmongShips(Game.Instance.selectedObjs, shopUnitType.Immutable.Type, false);
                            else if (Game.Instance.selectedObjs.Count > 0 && Game.Instance.selectedObjs[0] != null)
                                ShipCapRemaining = shopUnitType.GetShipCapRemaining(Game.Instance.selectedObjs[0].CurrentPlanet);
                            else
                                ShipCapRemaining = shopUnitType.GetShipCapRemaining((Planet)null);
                            if (ShipCapRemaining < 0)
                                ShipCapRemaining = 0;
                        }
                        // Shows the energy warning when the unit uses more than the player's net
                        // energy minus buffer, uses more than 0, the player has had a resource
                        // event, and the cap is not 0.
                        if (shopUnitType.EnergyUse > player.GetNetEnergyMinusBuffer() && shopUnitType.EnergyUse > 0 && (player.HasHadResourceEvent && ShipCapRemaining != 0))
                        {
                            caseNumber = 39;
                            Text = Language.NotEnoughEnergyButtons;
                            color = ColorMath.EnergyInner;
                            fontType = FontType.TinyBold;
                            break;
                        }
                        // Shows the cap as three digits, so 7 becomes "007", in dark red at 0.
                        // Without a template this clears the center label set by InitializeType
                        // from the next frame on; with a template, its abbreviation becomes the
                        // label.
                        if (ShipCapRemaining >= 0)
                        {
                            caseNumber = 40;
                            if (moduleTemplate == null)
                                this.CenterText = string.Empty;
                            else
                            {
                                this.CenterText = moduleTemplate.Abbreviation;
                                this.CenterTextFont = FontType.SmallBold;
                                this.BgColorToUse = shopUnitType.Immutable.TemplateTextColor;
                            }
                            Text = ShipCapRemaining.ToString("000");
                            color = ShipCapRemaining == 0 ? ColorMath.DarkRed : ColorMath.White;
                            fontType = FontType.TinyBold;
                            break;
                        }
                        break;
                    }
                    break;
                case GameButtonType.TechType:
                    caseNumber = 41;
                    Tech techPrototype = DatabaseContent.TechPrototypes[(int)this.Tag];
                    Player relatedPlayer = Game.Instance.players[Game.Instance.relatedPlayer];
                    if (this.IsEnabled)
                    {
                        caseNumber = 42;
                        // Affordability warning in unlock points or knowledge, shown only for
                        // enabled buttons. It is skipped when the parent tab's tag is TechType
                        // 216.
                        if (techPrototype.CostsHeroUnlockPointsInsteadOfKnowledge)
                        {
                            if (techPrototype.PurchaseCost > relatedPlayer.GetAvailableModuleUnlockPoints() && (this.ParentButton == null || this.ParentButton.Tag == null || !(this.ParentButton.Tag is TechType) || (int)this.ParentButton.Tag != 216))
                            {
                                caseNumber = 43;
                                Text = Language.Current.GetValue("NotEnoughUnlockPointsButtons");
                                color = ColorMath.KnowledgeInner;
                                fontType = FontType.TinyBold;
                                break;
                            }
                            break;
                        }
                        if ((long)techPrototype.PurchaseCost > relatedPlayer.StoredKnowledge && (this.ParentButton == null || this.ParentButton.Tag == null || !(this.ParentButton.Tag is TechType) || (int)this.ParentButton.Tag != 216))
                        {
                            caseNumber = 43;
                            Text = Language.NotEnoughKnowledgeButtons;
                            color = ColorMath.KnowledgeInner;
                            fontType = FontType.TinyBold;
                            break;
                        }
                        break;
                    }
                    break;
                case GameButtonType.BuyTypeCategory:
                    break;
                case GameButtonType.BuyQueueItemDisplay:
                    caseNumber = 44;
                    BuyQueueItem queueItem = (BuyQueueItem)this.Tag;
                    if (queueItem == null)
                        return;
                    caseNumber = 45;
                    ForegroundUnitType queuedUnitType = Game.Instance.players[Game.Instance.relatedPlayer].UnitTypes[(int)queueItem.TypeToBuild];
                    bool canAddMore = true;
                    // Red when no more can be added: modules need a free attachment point on the
                    // parent, and capped units need remaining cap above 0.
                    if (queuedUnitType.Immutable.ShipType == ShipType.ShipModule)
                        canAddMore = ShipModuleFunctions.GetNumberOfAttachmentPointsAvailableForModuleType(queueItem.Parent, queuedUnitType.Immutable.Type, true) > 0;
                    else if (queuedUnitType.Immutable.UsesShipCap && Game.Instance.Options.UseShipCap)
                        canAddMore = queuedUnitType.GetShipCapRemaining(queueItem.Parent.CurrentPlanet) > 0;
                    ModularShipTemplate queuedModuleTemplate = (ModularShipTemplate)null;
                    if (this.SecondaryTag != null && this.SecondaryTag is int)
                        queuedModuleTemplate = ModularShipTemplate.GetModuleTemplateObjectFromTemplateIndex(queuedUnitType, (int)this.SecondaryTag);
                    // Shows "built/scheduled", with the template abbreviation on a line above it
                    // when there is one.
                    string countText = queueItem.NumberBuilt.ToString("##0") + "/" + queueItem.NumberScheduled.ToString("##0");
                    string itemText = queuedModuleTemplate == null ? countText : queuedModuleTemplate.Abbreviation + "\n" + countText;
                    Text = itemText;
                    color = canAddMore ? ColorMath.LightBlue : ColorMath.Red;
                    fontType = FontType.TinyBold;
                    // For the entry currently being built, draws the remaining build time 10
                    // pixels above the button while metal is stored and the queue is enabled.
                    if (queueItem.TypeToBuild == queueItem.Parent.NextBuildType && (queueItem.Parent.BuyQueue == null || queueItem.Parent.BuyQueue.Count == 0 || queueItem.TemplateIndex == queueItem.Parent.BuyQueue[0].TemplateIndex))
                    {
                        caseNumber = 46;
                        FInt buildPercent = queueItem.Parent.UnitData.GetBuildPercent(queueItem.Parent.StoredBuildMetal);
                        if (buildPercent < 0)
                            buildPercent = Mat.Zero;
                        if (buildPercent > 1)
                            buildPercent = Mat.One;
                        if (queueItem.Parent.StoredBuildMetal > Mat.Zero && queueItem.Parent.IsBuyQueueEnabled)
                        {
                            caseNumber = 47;
                            int buildSeconds = queueItem.Parent.NextBuildUnitData.GetBuildSecondsDisplayOnly(queueItem.Parent, queueItem.Parent.AssistingObjects, queueItem.Parent.StoredBuildMetal);
                            string buildTimeText = Configuration.ToMinutesString(buildSeconds);
                            ZenmevelGUIManager.Instance.DrawTextViaRenderer(new Rect(buttonRect.x, buttonRect.y - 10f, buttonRect.width, buttonRect.height), buildTimeText, FontType.TinyBold, true, false, ColorMath.White);
                            break;
                        }
                        break;
                    }
                    break;
                case GameButtonType.ConstructorQueue:
                    caseNumber = 48;
                    if (this.Tag != null && this.Tag is ForegroundObject)
                    {
                        caseNumber = 49;
                        ForegroundObject builder = (ForegroundObject)this.Tag;
                        int unitsToBuild = 0;
                        double nextBuildPercent = 0.0;
                        // Units still to build: scheduled minus built for each item, or scheduled
                        // alone when looping. Example: items 5/2 and 3/0 give 6, or 8 when
                        // looping. The next build's progress is drawn as a rounded percentage
                        // clamped to 0–100.
                        if (builder.BuyQueue != null)
                        {
                            caseNumber = 50;
                            foreach (BuyQueueItem buyQueueItem in builder.BuyQueue)
                                unitsToBuild += buyQueueItem.NumberScheduled - (builder.IsBuyQueueLooping ? 0 : buyQueueItem.NumberBuilt);
                        }
                        if (builder.NextBuildUnitData != null)
                        {
                            caseNumber = 51;
                            nextBuildPercent = builder.NextBuildUnitData.GetBuildPercent(builder.StoredBuildMetal).ToDoubleNonSim();
                            if (nextBuildPercent < 0.0)
                                nextBuildPercent = 0.0;
                            if (nextBuildPercent > 1.0)
                                nextBuildPercent = 1.0;
                            nextBuildPercent *= 100.0;
                        }
                        caseNumber = 52;
                        Text = unitsToBuild.ToString("#,##0");
                        color = ColorMath.White;
                        ZenmevelGUIManager.Instance.DrawTextViaRenderer(new Rect(buttonRect.x, buttonRect.y, buttonRect.width, buttonRect.height), System.Math.Round(nextBuildPercent).ToString() + "%", FontType.MediumInfo, true, true, ColorMath.White);
                        break;
                    }
                    break;
                case GameButtonType.OpenStatsWindow:
                    caseNumber = 53;
                    Text = Language.GameButton_OpenStatsWindow;
                    color = this.IsRedFlash ? ColorMath.Red : ColorMath.White;
                    baseYDownFromTop = 0;
                    drawBackground = true;
                    break;
                case GameButtonType.OpenPerPlayerControlsWindow:
                    caseNumber = 54;
                    Text = Language.Current.GetValue("GameButton_OpenPerPlayerControlsWindow");
                    color = this.IsRedFlash ? ColorMath.Red : ColorMath.White;
                    baseYDownFromTop = 0;
                    drawBackground = true;
                    break;
                case GameButtonType.ChampionModuleMenuText:
                    caseNumber = 540;
                    Text = Language.Current.GetValue("GameButton_ChampionModuleMenuText");
                    fontType = FontType.LightSmall;
                    // A very large rectangle with no x offset and no line breaks for the prompt
                    // text.
                    width = 10000;
                    height = 10000;
                    xOffset = 0;
                    color = ColorMath.White;
                    drawLineBreaks = false;
                    baseYDownFromTop = 0;
                    break;
                case GameButtonType.SwitchBetweenGalaxyAndPlanetView:
                    caseNumber = 55;
                    Text = Language.Current.GetValue("GameButton_SwitchBetweenGalaxyAndPlanetView");
                    color = this.IsRedFlash ? ColorMath.Red : ColorMath.White;
                    baseYDownFromTop = 0;
                    drawBackground = true;
                    break;
                case GameButtonType.ShipColony:
                    caseNumber = 56;
                    // Ship count buttons enable themselves on each render from the size of their
                    // list and show the count. A change goes through IsEnabled.
                    int colonyShipCount = Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor).ColonyShips.Count;
                    this.IsEnabled = colonyShipCount > 0;
                    if (this.IsEnabled)
                    {
                        caseNumber = 57;
                        Text = colonyShipCount.ToString("#,##0");
                        color = ColorMath.White;
                        fontType = FontType.TinyBold;
                        break;
                    }
                    break;
                case GameButtonType.ShipCommand:
                    caseNumber = 58;
                    int commandStationCount = Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor).CommandStations.Count;
                    this.IsEnabled = commandStationCount > 0;
                    if (this.IsEnabled)
                    {
                        caseNumber = 59;
                        Text = commandStationCount.ToString("#,##0");
                        color = ColorMath.White;
                        fontType = FontType.TinyBold;
                        break;
                    }
                    break;
                case GameButtonType.ShipEngineer:
                    caseNumber = 60;
                    int engineerCount = Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor).Engineers.Count;
                    this.IsEnabled = engineerCount > 0;
                    if (this.IsEnabled)
                    {
                        caseNumber = 61;
                        Text = engineerCount.ToString("#,##0");
                        color = ColorMath.White;
                        fontType = FontType.TinyBold;
                        break;
                    }
                    break;
                case GameButtonType.ShipMobileBuilder:
                    caseNumber = 62;
                    int mobileBuilderCount = Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor).MobileBuilders.Count;
                    this.IsEnabled = mobileBuilderCount > 0;
                    if (this.IsEnabled)
                    {
                        caseNumber = 63;
                        Text = mobileBuilderCount.ToString("#,##0");
                        color = ColorMath.White;
                        fontType = FontType.TinyBold;
                        break;
                    }
                    break;
                case GameButtonType.ShipScience:
                    caseNumber = 64;
                    int scienceLabCount = Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor).ScienceLabs.Count;
                    this.IsEnabled = scienceLabCount > 0;
                    if (this.IsEnabled)
                    {
                        caseNumber = 65;
                        Text = scienceLabCount.ToString("#,##0");
                        color = ColorMath.White;
                        fontType = FontType.TinyBold;
                        break;
                    }
                    break;
                case GameButtonType.ShipSpaceDock:
                    caseNumber = 66;
                    int spaceDockCount = Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor).SpaceDocks.Count;
                    this.IsEnabled = spaceDockCount > 0;
                    if (this.IsEnabled)
                    {
                        caseNumber = 67;
                        Text = spaceDockCount.ToString("#,##0");
                        color = ColorMath.White;
                        fontType = FontType.TinyBold;
                        break;
                    }
                    break;
                case GameButtonType.Reactors:
                    caseNumber = 68;
                    int reactorCount = Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor).HumanReactors.Count;
                    this.IsEnabled = reactorCount > 0;
                    if (this.IsEnabled)
                    {
                        caseNumber = 69;
                        Text = reactorCount.ToString("#,##0");
                        color = ColorMath.White;
                        fontType = FontType.TinyBold;
                        break;
                    }
                    break;
                case GameButtonType.LowPower:
                    caseNumber = 70;
                    int lowPowerCount = Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor).HumanLowPower.Count;
                    this.IsEnabled = lowPowerCount > 0;
                    if (this.IsEnabled)
                    {
                        caseNumber = 71;
                        Text = lowPowerCount.ToString("#,##0");
                        color = ColorMath.White;
                        fontType = FontType.TinyBold;
                        break;
                    }
                    break;
                case GameButtonType.ShipScouts:
                    caseNumber = 74;
                    int scoutCount = Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor).ScoutsAndMissiles.Count;
                    this.IsEnabled = scoutCount > 0;
                    if (this.IsEnabled)
                    {
                        caseNumber = 75;
                        Text = scoutCount.ToString("#,##0");
                        color = ColorMath.White;
                        fontType = FontType.TinyBold;
                        break;
                    }
                    break;
            }
            caseNumber = 76;
            // Draws the secondary label when a case set one, filling in a width or height still at
            // -1 from the button rectangle.
            if (Text != string.Empty)
            {
                if (width == -1)
                    width = Mathf.RoundToInt(buttonRect.width + 30f);
                if (height == -1)
                    height = Mathf.RoundToInt(buttonRect.height);
                caseNumber = 77;
                ZenmevelGUIManager.Instance.DrawTextViaRenderer(new Rect(buttonRect.x + (float)xOffset, buttonRect.y + (float)baseYDownFromTop, (float)width, (float)height), Text, fontType, drawLineBreaks, drawBackground, color);
            }
        }
        catch (System.Exception ex)
        {
            // The error file entry carries the grid position and the last step reached, so a
            // failure can be traced to one branch.
            Configuration.WriteToErrorFile("ButtonSelfRenderErrors.txt", "row:" + this.Row + ", col:" + this.Col + ", debugStep:" + caseNumber, ex.ToString());
            ZenmevelGUIManager.Instance.AddLocalMessage("ButtonSelfRender Error");
        }
    }

    /// <summary>
    /// Counts how many 20-column pages the flat buy layout needs for this tab and the first
    /// selected object, using the same filter and column rule as InitializeType. Example: 25
    /// logical columns give one full page plus 5 columns, so 2 pages. A tag that is not a Buy, or
    /// an empty selection, gives 0, and a tab with no eligible units still counts as 1 page.
    /// </summary>
    public int GetNumberOfPagesInThisButtonBuyMenu()
    {
        if (this.Tag == null || !(this.Tag is Buy))
            return 0;
        Buy buyCategory = (Buy)this.Tag;
        if (Game.Instance.selectedObjs.Count == 0)
            return 0;
        ForegroundObject foregroundObject = Game.Instance.selectedObjs[0];
        Player player = Game.Instance.players[Game.Instance.relatedPlayer];
        int columnNumber = 0;
        bool isFirst = true;
        ShipType shipType = ShipType.None;
        foreach (ForegroundObjectType subType in buyCategory.SubTypes)
        {
            ForegroundUnitType unit = player.UnitTypes[(int)subType];
            if (this.HelperGetShouldActuallyIncludeBuyButtonFor(foregroundObject, unit, player))
            {
                // The first eligible entry opens column 0; a later entry adds a column unless it
                // stacks by the same rule InitializeType uses.
                if (isFirst)
                    isFirst = false;
                else if (!unit.Immutable.IsStackedOnPriorBuyEntry && (!unit.Immutable.IsTriangleOrBonusFleetShip && unit.Immutable.ShipType != ShipType.Scout || unit.Immutable.ShipType != shipType))
                    ++columnNumber;
                shipType = unit.Immutable.ShipType;
            }
        }
        // Rounds the logical column count up to whole pages of 20.
        int columnCount = columnNumber + 1;
        int columnsOnLastPage = columnCount % 20;
        int pageCount = columnCount / 20;
        if (columnsOnLastPage > 0)
            ++pageCount;
        return pageCount;
    }

    private class TypeText
    {
        public ForegroundObjectType Type;
        public string Text;

        public TypeText(ForegroundObjectType Type, string Text)
        {
            this.Type = Type;
            this.Text = Text;
        }
    }

    /// <summary>
    /// Holds the same layered image pre-tinted once per render status, ten textures in all, so
    /// rendering only has to pick one.
    /// </summary>
    public class GameButtonImage
    {
        public ManyLayerTexture Button;
        public ManyLayerTexture ButtonLight;
        public ManyLayerTexture ButtonRed;
        public ManyLayerTexture ButtonMaroon;
        public ManyLayerTexture ButtonDisabledFull;
        public ManyLayerTexture ButtonDisabledLight;
        public ManyLayerTexture ButtonLightHardpointBuy;
        public ManyLayerTexture ButtonAdvancedLightHardpointBuy;
        public ManyLayerTexture ButtonMediumHardpointBuy;
        public ManyLayerTexture ButtonHeavyHardpointBuy;

        /// <summary>
        /// Four-layer variant whose last overlay is offset from the left and bottom. A null
        /// ButtonImage is replaced by OverlayImage1 as the base layer.
        /// </summary>
        public GameButtonImage(GameImage ButtonImage, GameImage OverlayImage1, GameImage OverlayImage2, GameImage OverlayImage3, int OverlayImage3OffsetFromLeft, int OverlayImage3OffsetFromBottom)
        {
            if (ButtonImage == null)
                ButtonImage = OverlayImage1;
            this.Button = ManyLayerTexture.CreateQuadLayer(ButtonImage, OverlayImage1, OverlayImage2, OverlayImage3, ColorMath.White, ColorMath.White, ColorMath.White, ColorMath.White, TextureLayerType.Diffuse, TextureLayerType.Diffuse, TextureLayerType.Diffuse, TextureLayerType.Diffuse, 0.0f, 0.0f, 0.0f, 0.0f, false, false, false, OverlayImage3OffsetFromLeft, OverlayImage3OffsetFromBottom);
            this.ButtonLight = ManyLayerTexture.CreateQuadLayer(ButtonImage, OverlayImage1, OverlayImage2, OverlayImage3, ColorMath.A180Gray160, ColorMath.A180Gray160, ColorMath.A180Gray160, ColorMath.A180Gray160, TextureLayerType.Diffuse, TextureLayerType.Diffuse, TextureLayerType.Diffuse, TextureLayerType.Diffuse, 0.0f, 0.0f, 0.0f, 0.0f, false, false, false, OverlayImage3OffsetFromLeft, OverlayImage3OffsetFromBottom);
            this.ButtonRed = ManyLayerTexture.CreateQuadLayer(ButtonImage, OverlayImage1, OverlayImage2, OverlayImage3, ColorMath.Red, ColorMath.Red, ColorMath.Red, ColorMath.Red, TextureLayerType.Diffuse, TextureLayerType.Diffuse, TextureLayerType.Diffuse, TextureLayerType.Diffuse, 0.0f, 0.0f, 0.0f, 0.0f, false, false, false, OverlayImage3OffsetFromLeft, OverlayImage3OffsetFromBottom);
            this.ButtonMaroon = ManyLayerTexture.CreateQuadLayer(ButtonImage, OverlayImage1, OverlayImage2, OverlayImage3, ColorMath.Maroon, ColorMath.Maroon, ColorMath.Maroon, ColorMath.Maroon, TextureLayerType.Diffuse, TextureLayerType.Diffuse, TextureLayerType.Diffuse, TextureLayerType.Diffuse, 0.0f, 0.0f, 0.0f, 0.0f, false, false, false, OverlayImage3OffsetFromLeft, OverlayImage3OffsetFromBottom);
            this.ButtonDisabledFull = ManyLayerTexture.CreateQuadLayer(ButtonImage, OverlayImage1, OverlayImage2, OverlayImage3, ColorMath.A80Gray, ColorMath.A80Gray, ColorMath.A80Gray, ColorMath.A80Gray, TextureLayerType.Diffuse, TextureLayerType.Diffuse, TextureLayerType.Diffuse, TextureLayerType.Diffuse, 0.0f, 0.0f, 0.0f, 0.0f, false, false, false, OverlayImage3OffsetFromLeft, OverlayImage3OffsetFromBottom);
            this.ButtonDisabledLight = ManyLayerTexture.CreateQuadLayer(ButtonImage, OverlayImage1, OverlayImage2, OverlayImage3, ColorMath.A140Gray, ColorMath.A140Gray, ColorMath.A140Gray, ColorMath.A140Gray, TextureLayerType.Diffuse, TextureLayerType.Diffuse, TextureLayerType.Diffuse, TextureLayerType.Diffuse, 0.0f, 0.0f, 0.0f, 0.0f, false, false, false, OverlayImage3OffsetFromLeft, OverlayImage3OffsetFromBottom);
            this.ButtonLightHardpointBuy = ManyLayerTexture.CreateQuadLayer(ButtonImage, OverlayImage1, OverlayImage2, OverlayImage3, ColorMath.LIGHT_HARDPOINT_BUY_COLOR, ColorMath.LIGHT_HARDPOINT_BUY_COLOR, ColorMath.LIGHT_HARDPOINT_BUY_COLOR, ColorMath.LIGHT_HARDPOINT_BUY_COLOR, TextureLayerType.Diffuse, TextureLayerType.Diffuse, TextureLayerType.Diffuse, TextureLayerType.Diffuse, 0.0f, 0.0f, 0.0f, 0.0f, false, false, false, OverlayImage3OffsetFromLeft, OverlayImage3OffsetFromBottom);
            this.ButtonAdvancedLightHardpointBuy = ManyLayerTexture.CreateQuadLayer(ButtonImage, OverlayImage1, OverlayImage2, OverlayImage3, ColorMath.ADVANCED_LIGHT_HARDPOINT_BUY_COLOR, ColorMath.ADVANCED_LIGHT_HARDPOINT_BUY_COLOR, ColorMath.ADVANCED_LIGHT_HARDPOINT_BUY_COLOR, ColorMath.ADVANCED_LIGHT_HARDPOINT_BUY_COLOR, TextureLayerType.Diffuse, TextureLayerType.Diffuse, TextureLayerType.Diffuse, TextureLayerType.Diffuse, 0.0f, 0.0f, 0.0f, 0.0f, false, false, false, OverlayImage3OffsetFromLeft, OverlayImage3OffsetFromBottom);
            this.ButtonMediumHardpointBuy = ManyLayerTexture.CreateQuadLayer(ButtonImage, OverlayImage1, OverlayImage2, OverlayImage3, ColorMath.MEDIUM_HARDPOINT_BUY_COLOR, ColorMath.MEDIUM_HARDPOINT_BUY_COLOR, ColorMath.MEDIUM_HARDPOINT_BUY_COLOR, ColorMath.MEDIUM_HARDPOINT_BUY_COLOR, TextureLayerType.Diffuse, TextureLayerType.Diffuse, TextureLayerType.Diffuse, TextureLayerType.Diffuse, 0.0f, 0.0f, 0.0f, 0.0f, false, false, false, OverlayImage3OffsetFromLeft, OverlayImage3OffsetFromBottom);
            this.ButtonHeavyHardpointBuy = ManyLayerTexture.CreateQuadLayer(ButtonImage, OverlayImage1, OverlayImage2, OverlayImage3, ColorMath.HEAVY_HARDPOINT_BUY_COLOR, ColorMath.HEAVY_HARDPOINT_BUY_COLOR, ColorMath.HEAVY_HARDPOINT_BUY_COLOR, ColorMath.HEAVY_HARDPOINT_BUY_COLOR, TextureLayerType.Diffuse, TextureLayerType.Diffuse, TextureLayerType.Diffuse, TextureLayerType.Diffuse, 0.0f, 0.0f, 0.0f, 0.0f, false, false, false, OverlayImage3OffsetFromLeft, OverlayImage3OffsetFromBottom);
        }

        /// <summary>
        /// Three-layer variant without offsets, with the same base-layer substitution.
        /// </summary>
        public GameButtonImage(GameImage ButtonImage, GameImage OverlayImage1, GameImage OverlayImage2)
        {
            if (ButtonImage == null)
                ButtonImage = OverlayImage1;
            this.Button = ManyLayerTexture.CreateTriLayer(ButtonImage, OverlayImage1, OverlayImage2, ColorMath.White, ColorMath.White, ColorMath.White, TextureLayerType.Diffuse, TextureLayerType.Diffuse, TextureLayerType.Diffuse, 0.0f, 0.0f, 0.0f, false, false);
            this.ButtonLight = ManyLayerTexture.CreateTriLayer(ButtonImage, OverlayImage1, OverlayImage2, ColorMath.A180Gray160, ColorMath.A180Gray160, ColorMath.A180Gray160, TextureLayerType.Diffuse, TextureLayerType.Diffuse, TextureLayerType.Diffuse, 0.0f, 0.0f, 0.0f, false, false);
            this.ButtonRed = ManyLayerTexture.CreateTriLayer(ButtonImage, OverlayImage1, OverlayImage2, ColorMath.Red, ColorMath.Red, ColorMath.Red, TextureLayerType.Diffuse, TextureLayerType.Diffuse, TextureLayerType.Diffuse, 0.0f, 0.0f, 0.0f, false, false);
            this.ButtonMaroon = ManyLayerTexture.CreateTriLayer(ButtonImage, OverlayImage1, OverlayImage2, ColorMath.Maroon, ColorMath.Maroon, ColorMath.Maroon, TextureLayerType.Diffuse, TextureLayerType.Diffuse, TextureLayerType.Diffuse, 0.0f, 0.0f, 0.0f, false, false);
            this.ButtonDisabledFull = ManyLayerTexture.CreateTriLayer(ButtonImage, OverlayImage1, OverlayImage2, ColorMath.A80Gray, ColorMath.A80Gray, ColorMath.A80Gray, TextureLayerType.Diffuse, TextureLayerType.Diffuse, TextureLayerType.Diffuse, 0.0f, 0.0f, 0.0f, false, false);
            this.ButtonDisabledLight = ManyLayerTexture.CreateTriLayer(ButtonImage, OverlayImage1, OverlayImage2, ColorMath.A140Gray, ColorMath.A140Gray, ColorMath.A140Gray, TextureLayerType.Diffuse, TextureLayerType.Diffuse, TextureLayerType.Diffuse, 0.0f, 0.0f, 0.0f, false, false);
            this.ButtonLightHardpointBuy = ManyLayerTexture.CreateTriLayer(ButtonImage, OverlayImage1, OverlayImage2, ColorMath.LIGHT_HARDPOINT_BUY_COLOR, ColorMath.LIGHT_HARDPOINT_BUY_COLOR, ColorMath.LIGHT_HARDPOINT_BUY_COLOR, TextureLayerType.Diffuse, TextureLayerType.Diffuse, TextureLayerType.Diffuse, 0.0f, 0.0f, 0.0f, false, false);
            this.ButtonAdvancedLightHardpointBuy = ManyLayerTexture.CreateTriLayer(ButtonImage, OverlayImage1, OverlayImage2, ColorMath.ADVANCED_LIGHT_HARDPOINT_BUY_COLOR, ColorMath.ADVANCED_LIGHT_HARDPOINT_BUY_COLOR, ColorMath.ADVANCED_LIGHT_HARDPOINT_BUY_COLOR, TextureLayerType.Diffuse, TextureLayerType.Diffuse, TextureLayerType.Diffuse, 0.0f, 0.0f, 0.0f, false, false);
            this.ButtonMediumHardpointBuy = ManyLayerTexture.CreateTriLayer(ButtonImage, OverlayImage1, OverlayImage2, ColorMath.MEDIUM_HARDPOINT_BUY_COLOR, ColorMath.MEDIUM_HARDPOINT_BUY_COLOR, ColorMath.MEDIUM_HARDPOINT_BUY_COLOR, TextureLayerType.Diffuse, TextureLayerType.Diffuse, TextureLayerType.Diffuse, 0.0f, 0.0f, 0.0f, false, false);
            this.ButtonHeavyHardpointBuy = ManyLayerTexture.CreateTriLayer(ButtonImage, OverlayImage1, OverlayImage2, ColorMath.HEAVY_HARDPOINT_BUY_COLOR, ColorMath.HEAVY_HARDPOINT_BUY_COLOR, ColorMath.HEAVY_HARDPOINT_BUY_COLOR, TextureLayerType.Diffuse, TextureLayerType.Diffuse, TextureLayerType.Diffuse, 0.0f, 0.0f, 0.0f, false, false);
        }

        /// <summary>
        /// Maps a render status to its pre-tinted texture; an unknown status throws.
        /// </summary>
        public ManyLayerTexture GetManyLayerTexture(GameButtonRenderStatus RenderStatus)
        {
            switch (RenderStatus)
            {
                case GameButtonRenderStatus.Normal:
                    return this.Button;
                case GameButtonRenderStatus.Light:
                    return this.ButtonLight;
                case GameButtonRenderStatus.Red:
                    return this.ButtonRed;
                case GameButtonRenderStatus.Maroon:
                    return this.ButtonMaroon;
                case GameButtonRenderStatus.DisabledFull:
                    return this.ButtonDisabledFull;
                case GameButtonRenderStatus.DisabledLight:
                    return this.ButtonDisabledLight;
                case GameButtonRenderStatus.LightHardpointBuy:
                    return this.ButtonLightHardpointBuy;
                case GameButtonRenderStatus.AdvancedLightHardpointBuy:
                    return this.ButtonAdvancedLightHardpointBuy;
                case GameButtonRenderStatus.MediumHardpointBuy:
                    return this.ButtonMediumHardpointBuy;
                case GameButtonRenderStatus.HeavyHardpointBuy:
                    return this.ButtonHeavyHardpointBuy;
                default:
                    throw new System.Exception("Unknown render status " + RenderStatus + "!");
            }
        }
    }
}
