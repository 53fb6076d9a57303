/*
 * Shows the planet in view as a right-edge grid of ship-type summary buttons. PerformPreGUILogic
 * recalculates the shared planetary summary at most once per game second and shows the window only
 * when it holds a non-null entry. SubclassPreRender refills the button set from that summary,
 * chooses a grid that fits the screen height and pads it with blank entries. A click selects or
 * cycles through matching units on the current planet, and a mouseover hands the item to
 * PlanetarySummaryItemDetailWindow, which draws its details beside this window.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenmevel.Universal;
namespace Zenmevel.Universal
{
    public class PlanetarySummaryWindow : AbstractZenmevelWindow
    {
        private ZenmevelButtonSetSelfRender buttonSet;

        /// <summary>
        /// Each button cell is 32 by 44 pixels, and the window's top edge is fixed at y 190.
        /// </summary>
        public const int BUTTON_WIDTH = 32;
        public const int BUTTON_HEIGHT = 44;
        public const int TOP = 190;
        
        /// <summary>
        /// Set to true by the item mouseover delegate.
        /// </summary>
        public bool HasHadMouseoverEvent;

        private PlanetarySummaryWindow() : base( WindowOrderTier.Bottom ) {
            IsPaletteStyleWindow = true;
            this.AllowsDragging = false;
        }
        public static PlanetarySummaryWindow Instance = new PlanetarySummaryWindow();


        private readonly static List<GameButton> tempButtonList = new List<GameButton>();
        /// <summary>
        /// Scratch list of units gathered for one click; it is cleared before gathering and again
        /// after use, so a click does not see another click's units.
        /// </summary>
        private readonly List<ForegroundObject> tempList_clickRelatedObjects = new List<ForegroundObject>();
        


        protected override void SubclassReinitializeForNewGame()
        {
            if ( buttonSet != null )
                buttonSet.ClearItems();
            if ( tempButtonList != null )
                tempButtonList.Clear();
            tempList_clickRelatedObjects.Clear();
        }
        
        protected override void SubclassInit()
        {
            // Only left and right clicks do anything; other click types and null items are
            // ignored.
            buttonSet = AddButtonSetSelfRender( 200, 400, BUTTON_HEIGHT, null, delegate( IBoundedSelfRenderer ClickedBaseItem, bool IsDoubleClick ) {
                if ( ClickedBaseItem == null ) return;
                ShipTypeSummary clickedItem = (ShipTypeSummary)ClickedBaseItem;

                if ( ZenmevelMouseInput.NonGUIInstance.ForGUI_GetClickType() == ClickType.Left || ZenmevelMouseInput.NonGUIInstance.ForGUI_GetClickType() == ClickType.Right )
                {
                    if ( clickedItem.ControlGroupNumber > 9 ) {
                        return; //just a draw stack...  clicking does nothing
                    }
                    List<ForegroundObject>[] planetUnits = Game.Instance.LocalCurrentPlanetNonSim.AllUnitLists;
                    // Ctrl plus click deselects every unit on the planet sharing the item's group
                    // identifier, whoever owns it, and selects nothing new.
                    if ( Game.Instance.ActiveKeyBinds[(int)KeyBind.Ctrl] )
                    {
                        foreach ( List<ForegroundObject> list in planetUnits )
                        {
                            foreach ( ForegroundObject obj in list )
                            {
                                if ( obj.UnitData.Immutable.GroupIdentifierField != clickedItem.GlobalProtoType.UnitData.Immutable.GroupIdentifierField )
                                {
                                    continue;
                                }
                                if ( obj.IsSelectedNonSim )
                                {
                                    obj.IsSelectedNonSim = false;
                                }
                            }
                        }
                        return;
                    }
                    else
                    {
                        int self = Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);
                        tempList_clickRelatedObjects.Clear();


                        tempList_clickRelatedObjects.Clear();
                        // A left click gathers units this process may command: its own when the
                        // item counts any of mine, and other players' units that allow local
                        // control when it counts allies. Minor factions are skipped. A unit
                        // matches by its control-group flag for a control-group item, or by group
                        // identifier otherwise.
                        if ( ZenmevelMouseInput.NonGUIInstance.ForGUI_GetClickType() != ClickType.Right )
                        {
                            //Planetary summary, normal left click
                            foreach ( List<ForegroundObject> list in planetUnits )
                            {
                                foreach ( ForegroundObject obj in list )
                                {
                                    if ( ( clickedItem.TotalMy > 0 && obj.UnitData.PlayerNumber == self ) ||
                                         ( clickedItem.TotalAllies > 0 && obj.UnitData.PlayerNumber != self && obj.UnitData.Player.GetEffectiveAllowsLocalControl() ) )
                                    {
                                        if ( obj.ActionStatus == ActionStatus.MinorFaction ) continue; //minor factions never get left clicked to

                                        if ( ( clickedItem.IsControlGroup && obj.ControlGroup != null && obj.ControlGroup[ clickedItem.ControlGroupNumber ] ) ||
                                             ( !clickedItem.IsControlGroup && obj.UnitData.Immutable.GroupIdentifierField == clickedItem.GlobalProtoType.UnitData.Immutable.GroupIdentifierField ) )
                                        {
                                            tempList_clickRelatedObjects.Add( obj );
                                        }
                                    }
                                }
                            }

                            //Left clicks
                            Game.Instance.GotoNextSelectedFromGroup( tempList_clickRelatedObjects,
                                                      Game.Instance.LocalCurrentPlanetNonSim.FgPlayerUnits,
                                                      ( Game.Instance.ActiveKeyBinds[ (int)KeyBind.Shift ] || ZenmevelMouseInput.NonGUIInstance.ForGUI_GetClickType() != ClickType.Right ),
                                                      Game.Instance.ActiveKeyBinds[ (int)KeyBind.Alt ],
                                                      ( ZenmevelMouseInput.NonGUIInstance.ForGUI_GetClickType() == ClickType.Right ), true );
                        }
                        // Fallback when nothing was gathered, which always holds for a right
                        // click. For a non-group item with a prototype, it collects
                        // same-identifier units of one side, chosen by what the item has held
                        // since reset: mine, else allies plus allied minor factions, else enemies
                        // plus hostile minor factions minus fully cloaked ones. It then jumps to
                        // the next of them on screen.
                        if ( tempList_clickRelatedObjects.Count == 0 && !clickedItem.IsControlGroup && clickedItem.GlobalProtoType != null )
                        {
                            foreach ( List<ForegroundObject> list in planetUnits )
                            {
                                foreach ( ForegroundObject obj in list )
                                {
                                    if ( obj.UnitData.Immutable.GroupIdentifierField != clickedItem.GlobalProtoType.UnitData.Immutable.GroupIdentifierField )
                                    {
                                        continue;
                                    }
                                    if ( clickedItem.HasMySinceReset )
                                    {                                        
                                        if ( obj.UnitData.PlayerNumber == Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor) &&
                                             obj.ActionStatus != ActionStatus.MinorFaction ) //middle click doesn't give you minor factions
                                        {
                                            tempList_clickRelatedObjects.Add( obj );
                                        }
                                    }
                                    else if ( clickedItem.HasAllySinceReset )
                                    {                                        
                                        if ( ( obj.UnitData.PlayerNumber != Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor) &&
                                             Player.AreSameTeam(obj.UnitData.PlayerNumber, Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor)) &&
                                             obj.ActionStatus != ActionStatus.MinorFaction ) //middle click doesn't give you minor factions
                                            || 
                                             ( obj.ActionStatus == ActionStatus.MinorFaction && 
                                               ( obj.UnitData.Immutable.MinorFactionStance == MinorFactionStance.PlayerAlly ||
                                                 obj.UnitData.Immutable.MinorFactionStance == MinorFactionStance.AllyToAll ) )
                                          )
                                        {
                                            tempList_clickRelatedObjects.Add( obj );
                                        }
                                    }
                                    else
                                    {
                                        if ( !Player.AreSameTeam( obj.UnitData.PlayerNumber, Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor) ) ||
                                             ( obj.ActionStatus == ActionStatus.MinorFaction && 
                                               ( obj.UnitData.Immutable.MinorFactionStance == MinorFactionStance.EnemyToAll ||
                                                 obj.UnitData.Immutable.MinorFactionStance == MinorFactionStance.AIAlly ) )
                                          ) 
                                        {
                                            if ( obj.CloakingLevel != CloakingLevel.Full )
                                                tempList_clickRelatedObjects.Add( obj );
                                        }
                                    }
                                }
                            }
                            Game.Instance.GotoNextOnScreenFromGroup( tempList_clickRelatedObjects );

                        }
                        tempList_clickRelatedObjects.Clear();
                    }
                }
            } );
            
            // The set is laid out at the fixed cell width and doesn't scroll; the grid sizing in
            // SubclassPreRender makes room for every item instead.
            buttonSet.SetWidthPerItem( BUTTON_WIDTH );
            buttonSet.AlwaysShowScrollbar = false;
            buttonSet.NeverShowScrollbar = true;
            buttonSet.MouseoverCorrectionType = ZenmevelButtonSetSelfRenderMouseoverCorrectionType.ForPlanetarySummaryWindow;
            // Each mouseover passes the hovered item to the detail window, which clears it again
            // after every render.
            buttonSet.SetItemMouseoverDelegate( delegate( IBoundedSelfRenderer Item ) {
                HasHadMouseoverEvent = true;
                PlanetarySummaryItemDetailWindow.Instance.SummaryItem = (ShipTypeSummary)Item;
            } );


            SetFromControls();
        }


        public override void PerformPreGUILogic()
        {
            // The summary of the planet in view is rebuilt once a game second, and at once after a
            // planet switch, which sets the last second to -1.
            if ( Game.planetarySummary != null && Game.Instance != null && Game.Instance.RunStatus != RunStatus.GameStart
                && Game.Instance.LastCurrentPlanetShipTypesGameSecond != Game.Instance.GameSecond ) {
                Game.Instance.LastCurrentPlanetShipTypesGameSecond = Game.Instance.GameSecond;
                Game.planetarySummary.Recalculate();
            }
            // Hidden outside a running planet view, when there is no summary or it is empty, or
            // while a HUD-suppressing window is open.
            if ( Game.Instance == null 
                || Game.Instance.InLobby
                || Game.Instance.IsExportingUnitRelativeChart
                || Game.Instance.RunStatus == RunStatus.GameStart
                || Game.Instance.LocalCurrentPlanetNonSim == null
                || Game.Instance.ShowGalaxyView 
                || Game.planetarySummary == null 
                || Game.planetarySummary.CurrentPlanetShipTypes == null 
                || Game.planetarySummary.CurrentPlanetShipTypes.Count == 0
                || ZenmevelGUIManager.Instance.GetHasOpenGameHUDSuppressingWindow()
                ) {
                ShouldBeDrawnNextGUIFrame = false;
                return;
            }
            // An all-null summary also hides the window, since only non-null entries become
            // buttons.
            bool found = false;
            foreach ( ShipTypeSummary st in Game.planetarySummary.CurrentPlanetShipTypes ) {
                if ( st != null ) {
                    found = true;
                    break;
                }
            }
            if ( found != ShouldBeDrawnNextGUIFrame ) {
                ShouldBeDrawnNextGUIFrame = found;
            }
        }
        
        protected override bool SubclassPreRender() {
            // Height left for buttons: screen height minus the window's top and a 10-pixel bottom
            // margin.
            float innerHeight = Game.Instance.ActualHeight - windowBoxBounds.y - 10;

            // Buttons are rebuilt from the summary before every render, so padding from the
            // previous frame does not pile up.
            buttonSet.ClearItems();
            foreach ( ShipTypeSummary shipTypeSummary in Game.planetarySummary.CurrentPlanetShipTypes ) {
                if ( shipTypeSummary != null ) {
                    buttonSet.AddItem( shipTypeSummary );
                }
            }
        
            int items = buttonSet.GetItems().Count;
            if ( items != 0 )
            {
                // Rows are as many as fit, capped at the item count, and columns cover the items.
                // While the spare cells fill at least one whole row of xSegs and more than one row
                // remains, the loop removes a row. With 880 pixels and 25 items: 20 rows, 2
                // columns, 15 spares; seven passes leave 13 rows and 1 spare, giving a 2 by 13
                // grid with one blank.
                int ySeg = Mathf.FloorToInt( innerHeight / BUTTON_HEIGHT );
                if ( ySeg > items ) ySeg = items;
                int xSegs = Mathf.CeilToInt( (float)items / (float)ySeg );
                if ( xSegs * ySeg < items ) xSegs++;
                int spares = ( ( xSegs * ySeg ) - items );
        
                for ( ; spares >= xSegs && xSegs >= 1 && ySeg > 1; spares -= xSegs, ySeg-- ) ;
                // Blank None-type entries fill the leftover cells so the grid is complete.
                for ( int i = 0; i < spares; i++ ) {
                    buttonSet.AddItem( new ShipTypeSummary( ForegroundObjectType.None, 0, 0 ) );
                }
                // The window is the grid plus 4 pixels each way, right-aligned 10 pixels from the
                // screen edge at TOP; the 2 by 13 grid gives 68 by 576.
                int width = ( xSegs * BUTTON_WIDTH );
                int height = ( ySeg * BUTTON_HEIGHT );
        
                SetSize( width + 4, height + 4 );
                SetPosition ( Game.Instance.ActualWidth - Bounds.width - 10, TOP );
                buttonSet.SetWidth( width ); 
                buttonSet.SetHeight( height );
                buttonSet.SetWidthPerItem( BUTTON_WIDTH );
            }

            // Returns true whether or not any items were laid out.
            return true;
        }
    }
}
