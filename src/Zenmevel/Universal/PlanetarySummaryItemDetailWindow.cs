/*
 * Shows a detail panel to the left of the planetary summary column for the summary item under the
 * mouse. PlanetarySummaryWindow's mouseover delegate stores that item in SummaryItem, and
 * PerformPreGUILogic shows the panel only while such an item exists and the summary window is
 * showing. On repaint, the render refreshes the item's sorted unit-type list and the cached text
 * lines when the game second advances, the game is paused or the item changed. It then draws the
 * lines, sizes and places the panel, and clears SummaryItem, so the panel stays up only while the
 * mouseover keeps setting it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenmevel.Universal;
namespace Zenmevel.Universal
{
    public class PlanetarySummaryItemDetailWindow : AbstractZenmevelWindow
    {
        /// <summary>
        /// Lines drawn on every repaint; rebuilt only when the cache is invalidated, otherwise
        /// reused as they are.
        /// </summary>
        private List<TextLine> mouseOverLines = new List<TextLine>();
        /// <summary>
        /// Control-group name lines collected during a rebuild so their widths can be set to one
        /// common value.
        /// </summary>
        private List<TextLine> workingLines = new List<TextLine>();

        private PlanetarySummaryItemDetailWindow() : base( WindowOrderTier.Top ) {
            IsPaletteStyleWindow = true;
            this.AllowsDragging = false;
            this.ShouldConsumeMouseClicksWithinThemBeforeGameDoes = false;
        }
        public static PlanetarySummaryItemDetailWindow Instance = new PlanetarySummaryItemDetailWindow();

        /// <summary>
        /// Set from outside by the summary window's mouseover and cleared at the end of each
        /// render.
        /// </summary>
        public ShipTypeSummary SummaryItem;
        /// <summary>
        /// The item the cached lines belong to; null forces the lines to be rebuilt.
        /// </summary>
        public ShipTypeSummary lastRenderedSummaryItem;

        protected override void SubclassReinitializeForNewGame()
        {
            SummaryItem = null;
            mouseOverLines.Clear();
            workingLines.Clear();
            lastRenderedSummaryItem = null;
        }
        
        protected override void SubclassInit()
        {
            SetSize( 740, 300 );
        }

        public override void PerformPreGUILogic()
        {
            // Unlike the planet panel, this one is hidden in the galaxy view and outside Normal
            // input mode, and it depends on the summary window being shown.
            if ( Game.Instance == null 
                || Game.Instance.InLobby
                || Game.Instance.IsExportingUnitRelativeChart
                || Game.Instance.RunStatus == RunStatus.GameStart
                || Game.Instance.ShowGalaxyView
                || Game.Instance.InputMode != InputMode.Normal
                || this.SummaryItem == null
                || this.SummaryItem.GlobalProtoType == null 
                || ZenmevelGUIManager.Instance.GetHasOpenGameHUDSuppressingWindow()
                || !PlanetarySummaryWindow.Instance.ShouldBeDrawnNextGUIFrame
                ) {
                ShouldBeDrawnNextGUIFrame = false;
                return;
            } else {
                ShouldBeDrawnNextGUIFrame = true;
            }
        }

        protected override void SubclassCustomRender( UnityRenderer R, int WindowLeftX, int WindowTopY )
        {
            if ( Event.current.type != EventType.Repaint ) return;

            if ( this.SummaryItem == null ) return;

            // The unit-type list is rebuilt when it doesn't exist yet, on every repaint while
            // paused, and otherwise once per game second. LastRenderGameSecond only moves forward
            // when the lines below are rebuilt.
            if ( SummaryItem.unitTypes == null || Game.Instance.RunStatus == RunStatus.Paused || SummaryItem.LastRenderGameSecond < Game.Instance.GameSecond ) {
                //this is our condition for a rebuild
                Player localPlayer = null;
                // Picks the player whose unit-type table is read. That is the first player not on
                // the local team when the item has had enemies since reset, otherwise the first
                // player on the local team.
                foreach ( Player p in Game.Instance.players ) {
                    if ( Player.AreSameTeam( p.Number, Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) ) != SummaryItem.HasEnemySinceReset ) {
                        localPlayer = p;
                        break;
                    }
                }
                if (SummaryItem.unitTypes == null) {
                    SummaryItem.unitTypes = new List<ForegroundUnitType>();
                } else {
                    SummaryItem.unitTypes.Clear();
                }
                foreach ( ForegroundObjectType usedType in SummaryItem.foregroundObjectTypes )
                {
                    // None ends the list: from [A, B, None, C] only A and B are added.
                    if ( usedType == ForegroundObjectType.None )
                    {
                        break;
                    }
                    SummaryItem.unitTypes.Add( localPlayer.UnitTypes[ (int)usedType ] );
                }

                // With nothing gathered from foregroundObjectTypes, the prototype's own type is
                // used so the panel still has one entry.
                if (SummaryItem.unitTypes.Count <= 0 && SummaryItem.GlobalProtoType != null && SummaryItem.GlobalProtoType.UnitData.Immutable.Type != ForegroundObjectType.None) {
                    SummaryItem.unitTypes.Add(localPlayer.UnitTypes[(int)SummaryItem.GlobalProtoType.UnitData.Immutable.Type]);
                }
    
                // Control groups sort by short name, then higher ship level first; other items
                // sort by level descending, then by name. Two types with the same short name at
                // levels 1 and 3 come out level 3 first in either order.
                if ( SummaryItem.IsControlGroup ) {
                    this.SummaryItem.unitTypes.Sort(delegate( ForegroundUnitType f1, ForegroundUnitType f2 ) {
                        int result = f1.Immutable.ShortName.CompareTo( f2.Immutable.ShortName );
                        if ( result == 0 ) result = f2.Immutable.ShipLevel.CompareTo( f1.Immutable.ShipLevel );
                        return result;
                    } );
                } else {
                    this.SummaryItem.unitTypes.Sort( delegate ( ForegroundUnitType f1, ForegroundUnitType f2 ) {
                        int result = f2.Immutable.ShipLevel.CompareTo( f1.Immutable.ShipLevel );
                        if ( result == 0 ) result = f1.Immutable.ShortName.CompareTo( f2.Immutable.ShortName );
                        return result;
                    } );
                }
            }

            // Any one of a different item, an advanced game second or a paused game throws the
            // cached lines away.
            if ( lastRenderedSummaryItem != this.SummaryItem || SummaryItem.LastRenderGameSecond < Game.Instance.GameSecond || Game.Instance.RunStatus == RunStatus.Paused )
                lastRenderedSummaryItem = null;

            if ( lastRenderedSummaryItem == null ) {
                //rebuild and recache all the lines.
                SummaryItem.LastRenderGameSecond = Game.Instance.GameSecond;
                lastRenderedSummaryItem = this.SummaryItem;

                mouseOverLines.Clear();
                // Header line: a control group shows its number, and a non-group item numbered 10
                // is labelled as cloaked enemy ships; other numbers get no header.
                if (this.SummaryItem.IsControlGroup) {
                    mouseOverLines.Add(new TextLine("Nm", Language.ControlGroup + this.SummaryItem.ControlGroupNumber, FontType.MediumTooltip, ColorMath.DarkSlateGray));
                } else {
                    switch(SummaryItem.ControlGroupNumber) {
                        case 10:
                            mouseOverLines.Add(new TextLine("Nm", Language.CloakedEnemyShips, FontType.MediumTooltip, ColorMath.DarkSlateGray));
                            break;
                    }
                }
                workingLines.Clear();
                int maxWidth = 0;
                bool first = true;
                foreach ( ForegroundUnitType ut in this.SummaryItem.unitTypes )
                {
                    // Blank spacer before each unit type's block once anything is in the list,
                    // except for control groups; with no header, the first type has no spacer.
                    if ( mouseOverLines.Count > 0 && !SummaryItem.IsControlGroup )
                    {
                        mouseOverLines.Add( new TextLine( string.Empty, string.Empty, FontType.TinyBold, ColorMath.Black ) );
                    }
    
                    int myCount = SummaryItem.GetMy(ut.Immutable.Type);
                    int teamCount = SummaryItem.GetAlly(ut.Immutable.Type);
                    int otherCount = SummaryItem.GetEnemy(ut.Immutable.Type);
                    int elsewhereCount = SummaryItem.GetElsewhere(ut.Immutable.Type);
    
                    // A control group shows the type name and three counts: here, elsewhere, and
                    // their sum, so 3 here and 5 elsewhere gives a total of 8. The "#,##0" format
                    // with a null provider uses the current culture's group separator, for example
                    // 1234 as 1,234.
                    if ( this.SummaryItem.IsControlGroup )
                    {
                        TextLine group = new TextLine("Nm",  ut.Immutable.TypeName, FontType.MediumTooltip, ColorMath.SlateGray);
                        if ( group.TextSize.Width > maxWidth ) maxWidth = group.TextSize.Width;
                        mouseOverLines.Add( group );
                        // Also added to workingLines so all group name lines get the same width
                        // after the loop.
                        workingLines.Add( group );
                        mouseOverLines.Add( new TextLine( "LCt", Language.GroupLocation1 + myCount.ToString( "#,##0", null ), FontType.MediumTooltip, ColorMath.YouBlue, false ) );
                        mouseOverLines.Add( new TextLine( "LCt", Language.GroupLocation2 + elsewhereCount.ToString( "#,##0", null ), FontType.MediumTooltip, ColorMath.A80Gray, false ) );
                        mouseOverLines.Add( new TextLine( "LCt", Language.GroupLocation3 + ( elsewhereCount + myCount ).ToString( "#,##0", null ), FontType.MediumTooltip, ColorMath.A40Gray, false ) );
                    }
                    else
                    {
                        List<TextLine> lines = ut.GetTextLines( R, UnitTypeTextLinesType.IgnorePlayer, null );
                        bool firstTotal = true;
                        bool totalFirstLineI = true;
                        bool writeThisLine;
                        foreach ( TextLine line in lines )
                        {
                            writeThisLine = true;
                            // Only types after the first in the sorted list may be trimmed: one
                            // flag keeps just the "Nm" line, the other keeps "Nm" and "Dsc" lines.
                            if ( !first )
                            {
                                if ( ut.Immutable.SkipDetailsExceptOfFirstIconInPlanetarySummary && line.Descriptor != "Nm" )
                                {
                                    writeThisLine = false;
                                }
                                if ( ut.Immutable.SkipNonDescriptionDetailsExceptOfFirstIconInPlanetarySummary && line.Descriptor != "Nm" && line.Descriptor != "Dsc" )
                                {
                                    writeThisLine = false;
                                }
                            }
    
                            if ( writeThisLine )
                                mouseOverLines.Add( line );
    
                            // The totals are inserted once, right after the first of the type's
                            // lines, whether or not that line was written. Each total only appears
                            // when its count is above zero.
                            if ( firstTotal )
                            {
                                firstTotal = false;
                                totalFirstLineI = false;
                                if ( myCount > 0 )
                                {
                                    mouseOverLines.Add( new TextLine( "MCt", ( totalFirstLineI ? string.Empty : "               " ) + Language.ShipTotals1 + myCount.ToString( "#,##0", null ), FontType.MediumTooltip, ColorMath.YouBlue, totalFirstLineI ) );
                                    totalFirstLineI = false;
                                }
                                if ( teamCount > 0 )
                                {
                                    mouseOverLines.Add(new TextLine("ACt", (totalFirstLineI ? string.Empty : "               ") + Language.ShipTotals2+ teamCount.ToString("#,##0", null), FontType.MediumTooltip, ColorMath.AlliesYellow, totalFirstLineI));
                                    totalFirstLineI = false;
                                }
                                if ( otherCount > 0 )
                                {
                                    // Without scouts on the planetary summary, the enemy count is
                                    // replaced by the ShipTotals4 text.
                                    mouseOverLines.Add(new TextLine("ECt", (totalFirstLineI ? string.Empty : "               ") + Language.ShipTotals3 + (Game.planetarySummary.HasScouts ? otherCount.ToString("#,##0", null) : Language.ShipTotals4), FontType.MediumTooltip, ColorMath.EnemyRed, totalFirstLineI));
                                    totalFirstLineI = false;
                                }
                                // When nothing is present now but the item was held at an earlier
                                // second, a line shows zero for the first side with a nonzero
                                // maximum, in the order mine, allies, enemy, plus the seconds
                                // since then. At second 500 with LastHadGameSecond 470 it reports
                                // 30.
                                if ( myCount == 0 &&
                                      teamCount == 0 && 
                                      otherCount == 0 && 
                                      SummaryItem.LastHadGameSecond > 0 )
                                {
                                    Color color = ColorMath.DarkSlateGray;
                                    string text = string.Empty;
                                    if ( SummaryItem.MaxTotalMy > 0 )
                                    {
                                        text = Language.ShipTotals1 + "0    ";
                                        color = ColorMath.YouBlue;
                                    }
                                    else if ( SummaryItem.MaxTotalAllies > 0 )
                                    {
                                        text = Language.ShipTotals2 + "0    ";
                                        color = ColorMath.AlliesYellow;
                                    }
                                    else if ( SummaryItem.MaxTotalEnemy > 0 )
                                    {
                                        text = Language.ShipTotals3 + "0    ";
                                        color = ColorMath.EnemyRed;
                                    }
                                    mouseOverLines.Add( new TextLine( "LS", ( totalFirstLineI ? string.Empty : "               " ) + text + Language.ShipTotals5 + ( Game.Instance.GameSecond - SummaryItem.LastHadGameSecond ) + Language.ShipTotals6, FontType.MediumTooltip, color, totalFirstLineI ) );
                                }
                            }
                        }
                    }
                    if ( first )
                    {
                        first = false;
                    }
                }

                // Widens every group name line to the widest plus 40, so widths 120 and 150 both
                // become 190.
                if ( maxWidth > 0 && workingLines.Count > 0 )
                {
                    maxWidth += 40;
                    foreach ( TextLine line in workingLines )
                    {
                        line.TextSize.Width = maxWidth;
                    }
                    workingLines.Clear();
                }

                int maxEndWidth = 0;
                foreach ( TextLine line in mouseOverLines )
                {
                    if ( line.DropsToNextLine ) {
                        maxEndWidth = line.GetLastDisplayActualWidth();
                    } else {
                        maxEndWidth += line.GetLastDisplayActualWidth();
                    }
                }
            }

            int addedA = 5;
            int addedB = 0;
            foreach ( TextLine summaryLine in mouseOverLines )
            {
                // A purpose-1 line whose unit type has a cost line gets that cost line drawn at
                // the same spot. It then advances by the previous line's height instead of
                // measuring its own text.
                bool skipIt = summaryLine.UnitTypePurposeID == 1 && summaryLine.UnitType != null && summaryLine.UnitType.GetEffectiveHasCostLine();
                if ( skipIt ) {
                    summaryLine.UnitType.RenderCostLine( Game.Instance.renderer, WindowLeftX + 5, WindowTopY + addedA, Game.Instance.selectedObjs );
                }
                string drawMe = summaryLine.DrawnText + summaryLine.AddedText;
                int outerWidth = (int)Bounds.width - 10;
                // All lines are drawn and measured in MediumTooltip, whatever font the line
                // carries.
                Game.Instance.renderer.DrawGUIText( drawMe, WindowLeftX + 5, WindowTopY + addedA, outerWidth, 10000, summaryLine.InnerColor, FontType.MediumTooltip );
                if ( skipIt ) {
                    addedA += addedB;
                } else {
                    addedB = Game.Instance.renderer.MeasureGUIText( drawMe, outerWidth, FontType.MediumTooltip ).Height;
                    addedA += addedB;
                }
            }

            SetHeight( addedA );

            // extra is how far the panel's bottom, if aligned with the summary window's top, would
            // pass the screen bottom less 10 pixels. With ActualHeight 1080 and the summary top at
            // 190, a height of 700 gives -180 and y 190. A height of 1000 gives 120 and y 70. A
            // height of 1100 gives 220, which is not under 180, so y is 10.
            int extra = (int)PlanetarySummaryWindow.Instance.Bounds.yMin + (int)Bounds.height - ( Game.Instance.ActualHeight - 10 );
            int yCoord;
            if ( extra < 0 ) //space available
            {
                yCoord = (int)PlanetarySummaryWindow.Instance.Bounds.yMin;
            }
            else if (extra < (int)PlanetarySummaryWindow.Instance.Bounds.yMin - 10) //partial space available
            {
                yCoord = (int)PlanetarySummaryWindow.Instance.Bounds.yMin - extra;
            }
            else //no space avaible
            {
                yCoord = 10;
            }

            // Placed to the left of the summary window with a 15-pixel gap.
            SetPosition( PlanetarySummaryWindow.Instance.Bounds.xMin - Bounds.width - 15f, yCoord );
            // Clearing here makes the next PerformPreGUILogic hide the panel unless a mouseover
            // sets an item again.
            SummaryItem = null;
        }
    }
}
