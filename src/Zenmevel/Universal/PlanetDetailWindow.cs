/*
 * Shows a summary panel for the planet under the mouse in the galaxy view. PerformPreGUILogic
 * decides each frame whether the panel is drawn. On repaint only, SubclassCustomRender walks the
 * planet's summary lines. It draws the icon rows that "IST" and "ISB" lines stand for, then each
 * line's text. It then sizes the window to what it drew and parks it in a bottom corner away from
 * the mouse. Height and position are set after drawing, so each frame draws at the place and size
 * the previous frame chose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenmevel.Universal;
namespace Zenmevel.Universal
{
    public class PlanetDetailWindow : AbstractZenmevelWindow
    {        
        public const int PLANETARY_SUMMARY_WIDTH = 450;

        /// <summary>
        /// Horizontal step between icons of the top list. The wrap test is a strict greater-than,
        /// so a row holds 13 icons before the next row starts 40 pixels lower.
        /// </summary>
        const int WIDTH_PER_ICON = 36;
        const int ITEMS_PER_ROW = 12;

        /// <summary>
        /// Built once for the static Instance as a palette window that can't be dragged and doesn't
        /// consume clicks inside it before the game does.
        /// </summary>
        private PlanetDetailWindow() : base( WindowOrderTier.Top ) {
            IsPaletteStyleWindow = true;
            this.AllowsDragging = false;
            this.ShouldConsumeMouseClicksWithinThemBeforeGameDoes = false;
        }
        public static PlanetDetailWindow Instance = new PlanetDetailWindow();
        
        protected override void SubclassReinitializeForNewGame()
        {
        }
        
        protected override void SubclassInit()
        {
            SetSize( PLANETARY_SUMMARY_WIDTH, 300 );
        }

        public override void PerformPreGUILogic()
        {
            // The panel appears only in a running galaxy view with a hovered planet. It stays
            // hidden while a HUD-suppressing window is open or the minimap was drawn last frame.
            if ( Game.Instance == null 
                || Game.Instance.InLobby
                || Game.Instance.RunStatus == RunStatus.GameStart
                || Game.Instance.IsExportingUnitRelativeChart
                || !Game.Instance.ShowGalaxyView
                || Game.Instance.HoverPlanet == null
                || ZenmevelGUIManager.Instance.GetHasOpenGameHUDSuppressingWindow()
                || Game.miniMap.DrewMiniMapLastFrame
                ) {
                ShouldBeDrawnNextGUIFrame = false;
                return;
            } else {
                ShouldBeDrawnNextGUIFrame = true;
            }
        }

        protected override void SubclassCustomRender( UnityRenderer R, int WindowLeftX, int WindowTopY )
        {
            // Only the Repaint pass draws and measures; other GUI events return without touching
            // size or position.
            if ( Event.current.type != EventType.Repaint ) return;
            if ( Game.Instance.HoverPlanet == null ) return;

            List<TextLine> lines = Game.Instance.HoverPlanet.GetPlanetSummary( Game.Instance.renderer );

            // currentY is the running offset below the window top, and addedA is the fixed left
            // inset shared by icons and text.
            int currentY = 5;
            int addedA = 5;
            int itemsDrawnThisRow = 0;
            for ( int i = 0; i < lines.Count; i++ )
            {
                TextLine summaryLine = lines[ i ];

                int addedB = 0;
                switch ( summaryLine.Descriptor ) {
                    // An "IST" line draws the planet's top intel list as icons, each with an "x"
                    // count drawn over it; the line's own text is still drawn below them
                    // afterwards.
                    case "IST":
                        if (Game.Instance.HoverPlanet.IntelSummaryTopList.Count > 0) {
                            itemsDrawnThisRow = 0;
                            for ( int j = 0; j < Game.Instance.HoverPlanet.IntelSummaryTopList.Count; j++ ) {
                                if (itemsDrawnThisRow > ITEMS_PER_ROW) {
                                    itemsDrawnThisRow = 0;
                                    addedB = 0;
                                    currentY += 40;
                                }
                                itemsDrawnThisRow++;
                                ForegroundObjectAnimatorDisplay typeDisplay = Game.Instance.HoverPlanet.IntelSummaryTopList[ j ];
                                typeDisplay.Icon.RenderGUI( WindowLeftX + addedA + addedB, WindowTopY + currentY, ColorMath.AlmostWhiteSerialized );
                                Game.Instance.renderer.DrawGUITextWithBox( "x" + typeDisplay.Count, WindowLeftX + addedA + addedB, WindowTopY + currentY + 1, 10000, ColorMath.White, FontType.TinyBold, 6 );
                                addedB += WIDTH_PER_ICON;
                            }
                            if ( itemsDrawnThisRow > 0 )
                            {
                                currentY += 40;
                            }
                        }
                        break;
                    // Same as "IST" for the bottom intel list, except that icons are spaced 40
                    // pixels apart.
                    case "ISB":
                        if (Game.Instance.HoverPlanet.IntelSummaryBottomList.Count > 0) {
                            itemsDrawnThisRow = 0;
                            for ( int j = 0; j < Game.Instance.HoverPlanet.IntelSummaryBottomList.Count; j++ ) {
                                if (itemsDrawnThisRow > ITEMS_PER_ROW) {
                                    itemsDrawnThisRow = 0;
                                    addedB = 0;
                                    currentY += 40;
                                }
                                itemsDrawnThisRow++;
                                ForegroundObjectAnimatorDisplay typeDisplay = Game.Instance.HoverPlanet.IntelSummaryBottomList[ j ];
                                typeDisplay.Icon.RenderGUI( WindowLeftX + addedA + addedB, WindowTopY + currentY, ColorMath.AlmostWhiteSerialized );
                                Game.Instance.renderer.DrawGUITextWithBox( "x" + typeDisplay.Count, WindowLeftX + addedA + addedB, WindowTopY + currentY + 1, 10000, ColorMath.White, FontType.TinyBold, 6 );
                                addedB += 40;
                            }
                            if ( itemsDrawnThisRow > 0 )
                            {
                                // Closes the last icon row so the line's text starts 40 pixels
                                // below the icons.
                                currentY += 40;
                            }
                        }
                        break;
                }

                string drawMe = summaryLine.DrawnText + summaryLine.AddedText;
                // Text wraps to the window width less 10 pixels, and the measured wrapped height
                // advances currentY, so long lines push later ones down.
                int outerWidth = (int)Bounds.width - 10;
                Game.Instance.renderer.DrawGUIText( drawMe, WindowLeftX + addedA, WindowTopY + currentY, outerWidth, 10000, summaryLine.InnerColor, summaryLine.DrawnFontType );
                currentY += Game.Instance.renderer.MeasureGUIText( drawMe, outerWidth, summaryLine.DrawnFontType ).Height;
            }

            // Height fits the content plus an 8-pixel bottom margin.
            this.SetHeight( currentY + 8 );

            // The panel sits 10 pixels above the screen bottom, at the left edge unless the mouse
            // is within the panel width plus 100 pixels of the left, in which case it moves to the
            // right edge. With width 450, a mouse at x=300 is under 550, so xCoord becomes
            // ActualWidth - 460.
            int yCoord = Game.Instance.ActualHeight - 10 - (int)Bounds.height;
            int xCoord = 10;
            if ( ZenmevelMouseInput.NonGUIInstance.ScreenPoint.X < (int)Bounds.width + 100 )
            {
                xCoord = Game.Instance.ActualWidth - 10 - (int)Bounds.width;
            }
            SetPosition( xCoord, yCoord );
        }    
    }
}
