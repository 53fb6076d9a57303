/*
 * Shows a palette-style tooltip that describes a unit type and the tech that unlocks it, through
 * one shared instance. Callers set Item, Tech and the flags before each frame. PerformPreGUILogic
 * decides from game state and Item whether to draw. SubclassCustomRender rebuilds the cached lines
 * only when the inputs differ from the last-rendered copies, then draws and measures them and
 * sizes the window to the content. It places the window above visible Global and BuyOrTech buttons
 * and finally clears Item, so the tooltip stays up only while a caller keeps setting Item.
 */
using Zenmevel.Universal;
using System;
using System.Collections.Generic;
using UnityEngine;

public class TechTypeDetailWindow : AbstractZenmevelWindow
{
    public ForegroundUnitType Item;
    public Tech Tech;
    public Boolean ParentButtonIsEnabled;
    public Boolean IsAlreadyUnlocked;
    public Boolean IsShipDesignHack;
    private List<TextLine> workingLines;
    private readonly List<TextLine> mouseOverLines = new List<TextLine>();
    /// <summary>
    /// These copies of the inputs from the last rebuild let a render skip rebuilding mouseOverLines
    /// when nothing has changed.
    /// </summary>
    private ForegroundUnitType lastRenderedItem;
    private Tech lastRenderedTech;
    private Boolean lastRenderedParentButtonIsEnabled;
    private Boolean lastRenderedIsAlreadyUnlocked;

    /// <summary>Yes, the constructor is checked directly by other stuff and thus doesn't use the same pattern as other lazily created Windows.  Sue me.</summary>
    private TechTypeDetailWindow()
        : base(WindowOrderTier.Top)
    {
        this.IsPaletteStyleWindow = true;
        this.AllowsDragging = false;
        this.ShouldConsumeMouseClicksWithinThemBeforeGameDoes = false;
    }

    //static singleton, because of the odd constructor access
    public static TechTypeDetailWindow Instance = new TechTypeDetailWindow();

    /// <summary>
    /// Clearing the lastRendered copies along with the inputs ensures the first render in a new
    /// game rebuilds its lines instead of reusing old ones.
    /// </summary>
    protected override void SubclassReinitializeForNewGame()
    {
        this.Item = null;
        this.Tech = null;
        this.ParentButtonIsEnabled = false;
        this.IsAlreadyUnlocked = false;
        this.IsShipDesignHack = false;
        this.workingLines = null;
        this.mouseOverLines.Clear();
        this.lastRenderedItem = null;
        this.lastRenderedTech = null;
        this.lastRenderedParentButtonIsEnabled = false;
        this.lastRenderedIsAlreadyUnlocked = false;
    }

    protected override void SubclassInit()
    {
        // Only the width lasts, because each render replaces the height with SetHeight.
        this.SetSize(740, 300);
    }

    public override void PerformPreGUILogic()
    {
        // Item is nulled at the end of every render, so the window is drawn only on frames where a
        // caller has set Item again since then.
        if (Game.Instance == null ||
            Game.Instance.InLobby ||
            Game.Instance.IsExportingUnitRelativeChart ||
            Game.Instance.RunStatus == RunStatus.Running_InMenu ||
            Game.Instance.ShowGalaxyView ||
            this.Item == null ||
            ZenmevelGUIManager.Instance.GetHasOpenGameHUDSuppressingWindow())
        {
            this.ShouldBeDrawnNextGUIFrame = false;
            return;
        }
        this.ShouldBeDrawnNextGUIFrame = true;
    }

    protected override void SubclassCustomRender(UnityRenderer R, Int32 WindowLeftX, Int32 WindowTopY)
    {
        // Skipping non-Repaint events also keeps Item from being cleared before the repaint pass
        // sees it.
        if (Event.current.type != EventType.Repaint)
            return;

        //Looks weird to check for a null item here, but this becomes null at the end of each render, because this is a
        //pallete style monitor.  So all this rendering stuff won't work unless we've got something to render.
        if (this.Item == null)
            return;

        if (this.Item != this.lastRenderedItem ||
            this.Tech != this.lastRenderedTech ||
            this.ParentButtonIsEnabled != this.lastRenderedParentButtonIsEnabled ||
            this.IsAlreadyUnlocked != this.lastRenderedIsAlreadyUnlocked)
        {
            this.lastRenderedItem = this.Item;
            this.lastRenderedTech = this.Tech;
            this.lastRenderedParentButtonIsEnabled = this.ParentButtonIsEnabled;
            this.lastRenderedIsAlreadyUnlocked = this.IsAlreadyUnlocked;

            this.mouseOverLines.Clear();

            // The item's own lines are fetched here, and below every line but index 0 is appended
            // after the header lines.
            this.workingLines = this.Item.GetTextLines(R, UnitTypeTextLinesType.Normal, null);

            this.mouseOverLines.Add(new TextLine("", Language.Current.GetValue("Unlock") + " " + this.Item.Immutable.TypeName + (this.IsAlreadyUnlocked ? Language.AlreadyUnlocked : ""), FontType.MediumTooltip, ColorMath.UnlockTextColor));

            if (this.IsShipDesignHack && !this.IsAlreadyUnlocked)
                this.mouseOverLines.Add(new TextLine("", Language.Current.GetValue("TechTypeDetailWindow_IsShipDesignHack_Prefix"), FontType.MediumTooltip, ColorMath.YouBlue));

            // Tech is dereferenced here and in the knowledge cost line, so it must be set whenever
            // IsShipDesignHack is false.
            if (!this.IsShipDesignHack) this.mouseOverLines.Add(new TextLine("", Language.Prereq + (this.Tech.Prerequisite == TechType.None ? "---" : DatabaseContent.TechPrototypes[(Int32)this.Tech.Prerequisite].NameFull), FontType.MediumTooltip, ColorMath.YouBlue));
            if (this.Item.Immutable.HumanPerPlanetShipCap < 0)
                this.mouseOverLines.Add(new TextLine("", (this.Item.Immutable.UsesShipCap ? this.Item.GetEffectiveShipCap(null, true).ToString() : Language.Unlimited) + (this.IsAlreadyUnlocked ? Language.AvailPostLock : Language.AvailPreLock), FontType.MediumTooltip, ColorMath.YouBlue));
            this.mouseOverLines.Add(new TextLine("", this.Item.Immutable.TypeName + Language.ShipDetails, FontType.MediumTooltip, ColorMath.SlateGray));

            for (Int32 i = 1; i < this.workingLines.Count; i++)
                this.mouseOverLines.Add(workingLines[i]);

            Int32 mouseOverHeight = 0;

            Int32 maxWidth = 0;
            foreach (TextLine line in this.mouseOverLines)
            {
                mouseOverHeight += line.TextSize.Height;
                if (line.TextSize.Width > maxWidth)
                    maxWidth = line.TextSize.Width;
            }
            mouseOverHeight += this.mouseOverLines[0].TextSize.Height * 2;
        }
        Int32 yPos = 5;
        String str;
        Int32 width;
        Int32 widthAdj;
        Int32 textHeight = 0;
        Int32 costLineCount = 0;
        Int32 knowledgeCostY = 0;
        Boolean hasCostLine;
        // costLineCount counts every line, not only cost lines, and sets the spacing by position.
        foreach (TextLine tl in this.mouseOverLines)
        {
            // A cost line needs purpose ID 1 and a unit type that reports a cost line, and its
            // cost graphic is drawn at the same y as its text.
            hasCostLine = tl.UnitTypePurposeID == 1 && tl.UnitType != null && tl.UnitType.GetEffectiveHasCostLine();
            if (hasCostLine)
                tl.UnitType.RenderCostLine(Game.Instance.renderer, WindowLeftX + 5, WindowTopY + yPos, Game.Instance.selectedObjs);

            str = tl.DrawnText + tl.AddedText;
            widthAdj = (Int32)this.Bounds.width - 10;

            Game.Instance.renderer.DrawGUIText(str, WindowLeftX + 5, WindowTopY + yPos, widthAdj, 10000, tl.InnerColor, FontType.MediumTooltip);

            if (!hasCostLine)
            {
                textHeight = Game.Instance.renderer.MeasureGUIText(str, widthAdj, FontType.MediumTooltip).Height;
                // For example, with 16-pixel text the first line sits at y 5, knowledgeCostY
                // becomes 21, and the next line moves to 37, which leaves a blank row for the
                // knowledge cost. The line at index 2 also gets double spacing.
                if (costLineCount == 0)
                {
                    knowledgeCostY = yPos + textHeight;
                    yPos += textHeight * 2;
                }
                else if (costLineCount == 2)
                    yPos += textHeight * 2;
                else
                    yPos += textHeight;
            }
            else
                yPos += textHeight;

            costLineCount++;
        }

        if (!this.IsShipDesignHack && Game.knowledgeImageSmall.Texture != null)
        {
            // The icon is drawn 10 pixels above the cost text so that it lines up with it in the
            // blank row.
            Game.Instance.renderer.DrawGUIImage(Game.knowledgeImageSmall, WindowLeftX + 5, WindowTopY + knowledgeCostY - 10);
            // The "#,###0" format groups thousands, so a cost of 12500 shows as "12,500".
            Game.Instance.renderer.DrawGUIText((this.Tech.CostsHeroUnlockPointsInsteadOfKnowledge ? Language.Current.GetValue("ReqUnlockPoints") : Language.ReqKnowledge) + this.Tech.PurchaseCost.ToString("#,###0"), WindowLeftX + 5 + Game.knowledgeImageSmall.ImageWidth + 2, WindowTopY + knowledgeCostY, 10000, 10000, ColorMath.KnowledgeOuter, FontType.MediumInfo);
        }

        this.SetHeight(yPos);

        // bottomY starts 10 pixels above the screen bottom and is raised to sit 15 pixels above
        // the top of any visible Global or BuyOrTech button.
        Single bottomY = Game.Instance.ActualHeight - 10;
        foreach (var item in GameButtonWindow.Instances)
        {
            if (!item.ShouldBeDrawnNextGUIFrame) continue;
            switch (item.GameButtonCategory)
            {
                case GameButtonCategory.Global:
                case GameButtonCategory.BuyOrTech:
                    if (item.Bounds.yMin - 15 < bottomY)
                        bottomY = item.Bounds.yMin - 15;
                    break;
            }
        }
        // The window's bottom edge sits at bottomY, with its left edge at x 10.
        this.SetPosition(10, bottomY - (Int32)this.Bounds.height);

        // Nulling Item makes the next frame hide the tooltip unless a caller sets Item again.
        this.Item = null;
    }
}
