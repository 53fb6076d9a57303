/*
 * Draws a bottom-left hover panel, one shared instance, that describes the game object under the
 * cursor. PerformPreGUILogic decides each frame whether the panel should draw, and
 * SubclassPreRender pins it 10 pixels from the left and bottom edges. SubclassCustomRender then
 * builds the text lines. These come from the unit's own GetTextLines, or are a single notice for a
 * cloaked non-team object. It adds or refreshes extra lines, appends status suffixes to the line
 * whose descriptor is "Nm", and builds a one-block status row. It can push debug and damage lines
 * to the next tooltip, then draws everything and sets the window height to the drawn extent.
 * Static scratch collections and a character buffer are reused across frames and cleared when a
 * new game starts.
 */
using Zenmevel.Universal;
using Ionic.Zip;
using Microsoft.CSharp;
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Xml.Schema;
using System.Xml.Serialization;
using UnityEngine;
using Object=UnityEngine.Object;
using LidgrenByte=System.Byte;
using Steamworks;


/// <summary>
/// A window showing the details for a ship.
/// </summary>
public class ShipDetailWindow : AbstractZenmevelWindow
{
    /// <summary>
    /// Single shared instance; the constructor is private, so this is the only one created here.
    /// </summary>
    public static ShipDetailWindow Instance = new ShipDetailWindow();
    private static readonly Dictionary<ForegroundUnitType, int> workingCountByUnitType = new Dictionary<ForegroundUnitType, int>();
    /// <summary>
    /// Scratch list that holds the cloaked-enemy notice, so that case does not allocate a new list
    /// each frame; it is cleared before each use.
    /// </summary>
    private static List<TextLine> workingLines = new List<TextLine>();
    /// <summary>
    /// Reused each frame the debug tooltip line is built; it is cleared before being filled.
    /// </summary>
    private ZenmevelCharacterBuffer debugInfoForTooltipBuffer = new ZenmevelCharacterBuffer();

    /// <summary>
    /// Top-tier, palette-style window that cannot be dragged and lets mouse clicks inside it pass
    /// on to the game.
    /// </summary>
    private ShipDetailWindow() : base( WindowOrderTier.Top )
    {
        this.IsPaletteStyleWindow = true;
        this.AllowsDragging = false;
        this.ShouldConsumeMouseClicksWithinThemBeforeGameDoes = false;
    }

    /// <summary>
    /// Empties the reused scratch state so nothing built during a previous game carries into the
    /// new one.
    /// </summary>
    protected override void SubclassReinitializeForNewGame()
    {
        ShipDetailWindow.workingCountByUnitType.Clear();
        ShipDetailWindow.workingLines.Clear();
        this.debugInfoForTooltipBuffer.Clear();
    }

    protected override void SubclassInit()
    {
        // The width of 780 is fixed; the height of 300 is only a starting value, since each render
        // ends with SetHeight using the drawn extent.
        this.SetSize( 780, 300 );
    }

    /// <summary>
    /// Any single condition below hides the panel for the coming GUI frame. The previous-update
    /// mouse check keeps it hidden for one more update after the cursor leaves a GUI window.
    /// </summary>
    public override void PerformPreGUILogic()
    {
        if ( Game.Instance == null ||
             Game.Instance.InLobby ||
             Game.Instance.RunStatus == RunStatus.GameStart ||
             Game.Instance.IsExportingUnitRelativeChart ||
             ZenmevelMouseInput.NonGUIInstance.InsideGUIWindow ||
             ZenmevelMouseInput.NonGUIInstance.PreviousUpdateWasInsideGUIWindow ||
             Game.Instance.ShowGalaxyView ||
             Game.Instance.objectWithCursorOver == null ||
             ZenmevelGUIManager.Instance.GetHasOpenGameHUDSuppressingWindow() ||
             BuyTypeDetailWindow.Instance.ShouldBeDrawnNextGUIFrame ||
             TechTypeDetailWindow.Instance.ShouldBeDrawnNextGUIFrame ||
             Game.miniMap.DrewMiniMapLastFrame ||
             Game.Instance.InputMode != InputMode.Normal )
        {
            this.ShouldBeDrawnNextGUIFrame = false;
            return;
        }

        this.ShouldBeDrawnNextGUIFrame = true;
    }

    protected override bool SubclassPreRender()
    {
        // Keeps the bottom edge 10 pixels above the screen bottom using the current Bounds.height,
        // which is the height set by the previous render. For example, ActualHeight 1080 and
        // height 300 give a top of 1070 - 300 = 770, so a change in content height moves the
        // window one frame later.
        float bottom = Game.Instance.ActualHeight - 10;
        SetPosition( 10, bottom - (int)this.Bounds.height );
        return true;
    }

    protected override void SubclassCustomRender( UnityRenderer R,
                                                  int WindowLeftX,
                                                  int WindowTopY )
    {
        // Renders nothing outside normal input mode, even though the pre-GUI check has already
        // tested the same condition.
        if ( Game.Instance.InputMode != InputMode.Normal )
            return;
        // Draws only when no button is under the mouse, something is hovered, and test mode is
        // off.
        if ( !Game.Instance.HadButtonMouseOver && 
             Game.Instance.objectWithCursorOver != null && !Game.Instance.TestMode )
        {
            // A cloaked object (non-zero cloaking level) that is not on the local player's team
            // shows only a notice; all stats, status and debug output below are skipped for it.
            bool cloakedAccess = false;
            if ( Game.Instance.objectWithCursorOver.CloakingLevel != 0 && !Player.AreSameTeam( Game.Instance.objectWithCursorOver.UnitData.PlayerNumber, Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) ) )
                cloakedAccess = true;
            // Ends true only when something is selected and the hovered object is either a
            // minor-faction unit or not on the local player's team; it controls the damage tooltip
            // line and the extra gap under the title.
            bool assertStats = (Game.Instance.selectedObjs.Count > 0);
            if ( assertStats )
            {
                // The switch re-sets true for two stances, but assertStats is already true here,
                // so a minor-faction object of any stance keeps it true.
                if ( Game.Instance.objectWithCursorOver.ActionStatus == ActionStatus.MinorFaction )
                {
                    switch ( Game.Instance.objectWithCursorOver.UnitData.Immutable.MinorFactionStance )
                    {
                        case MinorFactionStance.EnemyToAll:
                        case MinorFactionStance.AIAlly: assertStats = true; break;
                    }
                }
                else if ( Player.AreSameTeam( Game.Instance.objectWithCursorOver.UnitData.PlayerNumber, Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) ) )
                    assertStats = false;
            }

            // Either the shared scratch list holding one notice line, or the unit's own lines for
            // normal display.
            List<TextLine> textLines;
            if ( cloakedAccess )
            {
                ShipDetailWindow.workingLines.Clear();
                textLines = ShipDetailWindow.workingLines;
                ShipDetailWindow.workingLines.Add( new TextLine( "CloakedEnemyShipNotice", Language.CloakedEnemyShip, FontType.MediumTooltip, ColorMath.Salmon ) );
            }
            else
            {
                textLines = Game.Instance.objectWithCursorOver.UnitData.GetTextLines( R, UnitTypeTextLinesType.Normal, null );
            }

            // x is the left text margin; fauxHeight and largeWidth accumulate measured line
            // heights and the widest width.
            int x = 4;
            int fauxHeight = 0;
            int largeWidth = 0;

            // Records that a line was inserted at index 1 this frame, so it can be removed after
            // drawing and not stay in textLines.
            bool temporaryLeak = false;
            // A negative LastEnergyProduced skips this. When production last fell short of the
            // rated EnergyProduction, a warning goes right after the first line; for example rated
            // 5,000 and produced 3,200 shows the warning text then "3,200" and the energy word.
            // The wording depends on IsBuyQueueEnabled.
            if ( !cloakedAccess && Game.Instance.objectWithCursorOver.LastEnergyProduced >= 0 )
            {
                if ( !Game.Instance.objectWithCursorOver.IsSelfBuilding ) // self-builders don't bother with this
                {
                    if ( Game.Instance.objectWithCursorOver.LastEnergyProduced < Game.Instance.objectWithCursorOver.UnitData.EnergyProduction )
                    {
                        temporaryLeak = true;
                        textLines.Insert( 1, new TextLine( "Pr", ( Game.Instance.objectWithCursorOver.IsBuyQueueEnabled ? Language.Ship_EnerEffDown : Language.Ship_ResEffDown ) + "    " + Game.Instance.objectWithCursorOver.LastEnergyProduced.ToString( "#,##0" ) + " " + Language.Energy, FontType.MediumTooltip, ColorMath.Salmon ) );
                    }
                }
            }

            // Finds the line with descriptor "DBS" or appends a new one, then rewrites its text
            // every frame so the listed AI bonus designs for the current planet stay current; a
            // CurrentPlanet is required.
            if ( Game.Instance.objectWithCursorOver.UnitData.Immutable.DescriptionIncludesAIBonusTypesFromThisPlanet &&
                 Game.Instance.objectWithCursorOver.CurrentPlanet != null ) // In the event this is used on a guard post...
            {
                TextLine booTextLine = null;
                for ( int index = 0; index < textLines.Count; index++ )
                {
                    TextLine textLine = textLines[index];
                    if ( textLine.Descriptor != "DBS" ) continue;
                    booTextLine = textLine;
                    break;
                }
                if ( booTextLine == null )
                {
                    booTextLine = new TextLine( "DBS", String.Format( Language.Current.GetValue( "DesignBackupAddendum" ), Game.Instance.objectWithCursorOver.CurrentPlanet.GetStringOfAllAIBonusShipDesignsTiedToHere() ),
                                                FontType.MediumTooltip,
                                                ColorMath.Salmon );
                    textLines.Add( booTextLine );
                }
                booTextLine.DrawnText = String.Format( Language.Current.GetValue( "DesignBackupAddendum" ), Game.Instance.objectWithCursorOver.CurrentPlanet.GetStringOfAllAIBonusShipDesignsTiedToHere() );
                // Called after DrawnText changes so the line's stored width matches the new text.
                booTextLine.SetLastActualWidth();
            }
            // Same find-or-append pattern for the "USH" line, filled with the current sabotage
            // target's short name, or "(None)" when GetCurrentUnitSabotageTargetSimOrNonSim
            // returns null.
            if ( Game.Instance.objectWithCursorOver.UnitData.Immutable.HackerType == HackerType.UnitSabotageHacker &&
                 Game.Instance.objectWithCursorOver.CurrentPlanet != null )
            {
                string targetName = "(None)";
                ForegroundObject currentTarget = Game.Instance.objectWithCursorOver.GetCurrentUnitSabotageTargetSimOrNonSim( Game.Instance.objectWithCursorOver.CurrentPlanet );
                if ( currentTarget != null ) targetName = currentTarget.UnitData.Immutable.ShortName;
                TextLine booTextLine = null;
                for ( int index = 0; index < textLines.Count; index++ )
                {
                    TextLine textLine = textLines[index];
                    if ( textLine.Descriptor != "USH" ) continue;
                    booTextLine = textLine;
                    break;
                }
                if ( booTextLine == null )
                {
                    booTextLine = new TextLine( "USH", String.Format( Language.Current.GetValue( "UnitSabotageHackerAddendum" ), targetName ),
                                                FontType.MediumTooltip,
                                                ColorMath.Salmon );
                    textLines.Add( booTextLine );
                }
                booTextLine.DrawnText = String.Format( Language.Current.GetValue( "UnitSabotageHackerAddendum" ), targetName );
                booTextLine.SetLastActualWidth();
            }
            
            // Vertical draw cursor for the line-drawing loop, starting 4 pixels below the window
            // top.
            int y = 4;
            foreach ( TextLine line in textLines )
            {
                // Only the "Nm" line gets suffixes. AddedText is assigned first with "=", not
                // "+=", so suffixes are rebuilt each frame instead of piling up.
                switch ( line.Descriptor )
                {
                    case "Nm":
                        // Shows the owner's name for normal action status, otherwise the localized
                        // action status looked up by the enum's name.
                        if ( Game.Instance.objectWithCursorOver.ActionStatus == ActionStatus.Normal )
                            line.AddedText = " - " + Game.Instance.objectWithCursorOver.UnitData.Player.Name;
                        else
                            line.AddedText = " - " + Language.CurrentActionStatus.GetValue( Game.Instance.objectWithCursorOver.ActionStatus.ToString() );

                        // With build points stored, replicating types show progress against the
                        // effective threshold, such as "(40 / 100 BP)", plus a warning when health
                        // is too low to replicate. Other types show only the stored count.
                        if ( Game.Instance.objectWithCursorOver.InternalBuildPoints > 0 )
                        {
                            if ( Game.Instance.objectWithCursorOver.UnitData.Immutable.ReplicatesAtBuildPointCount != 0 )
                            {
                                line.AddedText += " (" + Game.Instance.objectWithCursorOver.InternalBuildPoints + " / " + Game.Instance.objectWithCursorOver.GetEffectiveBuildPointsToReplicate() + " " + Language.BP + ")";
                                if ( !Game.Instance.objectWithCursorOver.HasEnoughHealthToReplicate() )
                                {
                                    line.AddedText += " " + Language.InsufficientHealthToReplicate;
                                }
                            }
                            else
                            {
                                line.AddedText += " (" + Game.Instance.objectWithCursorOver.InternalBuildPoints + " " + Language.BP + ")";
                            }
                        }
                        // Stored build metal is shown as its integer part, and only when above
                        // zero.
                        if ( Game.Instance.objectWithCursorOver.StoredBuildMetal > Mat.Zero )
                            line.AddedText += " (" + Game.Instance.objectWithCursorOver.StoredBuildMetal.IntValue + " " + Language.M + ")";

                        // Remaining build time appears only for self-building objects when the
                        // damage row is not shown; instant-build types say they are materializing
                        // instead of giving a time.
                        if( !assertStats && Game.Instance.objectWithCursorOver.IsSelfBuilding )
                        {
                            int buildSeconds = Game.Instance.objectWithCursorOver.UnitData.GetBuildSecondsDisplayOnly( Game.Instance.objectWithCursorOver,
                                                                                                                        Game.Instance.objectWithCursorOver.AssistingObjects,
                                                                                                                        Game.Instance.objectWithCursorOver.StoredBuildMetal );
                            if ( Game.Instance.objectWithCursorOver.UnitData.Immutable.IsActuallyInstantBuild )
                            {
                                line.AddedText += " (" + Language.Current.GetValue( "Materializing" ) + ")";
                            }
                            else
                            { 
                                line.AddedText += " (" + Language.BuildTimeRemain + ": " + Configuration.ToMinutesString( buildSeconds ) + ")";
                            }
                        }
                        // The displayed multiplier is the boost plus one, to two decimals; a
                        // boosted amount of 0.5 shows "1.50x".
                        if( Game.Instance.objectWithCursorOver.EffectiveMunitionsBoostedAmount > 0 )
                            line.AddedText += " (" + Language.AttackBoosted + " " + ( Game.Instance.objectWithCursorOver.EffectiveMunitionsBoostedAmount + Mat.One ).ToDoubleNonSim().ToString( "0.00" ) + "x)";
                        // External invincibility takes precedence over armor. Otherwise a positive
                        // armor boost count shows count + 1 (2 shows "3x"), and a negative count
                        // shows the inhibited text.
                        int externalInvincibility = Game.Instance.objectWithCursorOver.GetTemporaryExternalInvincibilityCount();
                        if ( externalInvincibility > 0 )
                            line.AddedText += " (" + Language.ExternalInvincibilityProvided + " " + externalInvincibility + "x)";
                        else if ( Game.Instance.objectWithCursorOver.EffectiveArmorBoostedCount > 0 )
                            line.AddedText += " (" + Language.ArmorBoosted + " " + ( Game.Instance.objectWithCursorOver.EffectiveArmorBoostedCount + 1 ) + "x)";
                        else if( Game.Instance.objectWithCursorOver.EffectiveArmorBoostedCount < 0 )
                            line.AddedText += " (" + Language.ArmorInhibited + ")";
                        if( Game.Instance.objectWithCursorOver.IsCloakingBoosted )
                            line.AddedText += " (" + Language.CloakingBoosted + ")";

                        // Only for types destroyed when no guard posts remain, and only when the
                        // current planet has at least one of the counted guard posts.
                        if ( Game.Instance.objectWithCursorOver.CurrentPlanet != null &&
                             Game.Instance.objectWithCursorOver.UnitData.Immutable.IsDestroyedWhenNoGuardPosts )
                        {
                            int guardPostCount = Game.Instance.objectWithCursorOver.CurrentPlanet.FgNonWormholeNonSpecialForcesGuardPosts.Count;
                            if ( guardPostCount > 0 )
                                line.AddedText += " (" + Language.GuardPostsKeepingThisAlive + " " + guardPostCount + ")";
                        }
                        break;
                }
                fauxHeight += line.TextSize.Height;
                if( line.TextSize.Width > largeWidth ) 
                    largeWidth = line.TextSize.Width;
            }

            // Despite its name, this is the player-visible status row drawn under the title. It
            // stays empty, and debugDim stays 0 by 0, for minimal-info types and cloaked objects.
            string debugText = string.Empty;
            ZenmevelSize debugDim = ZenmevelSize.Create( 0, 0 );
            if ( !Game.Instance.objectWithCursorOver.UnitData.Immutable.ShowMinimumHoverInfo && !cloakedAccess )
            {
                string format = "#,##0";
                // Healthless types skip health. Otherwise the percentage uses fixed-point
                // division; 750 of 1,000 gives "750 (75)%".
                if ( !Game.Instance.objectWithCursorOver.UnitData.GetEffectiveIsHealthless() )
                    debugText += Language.Health + ":    " + Game.Instance.objectWithCursorOver.Health.ToString( format ) + " (" + ( (FInt)Game.Instance.objectWithCursorOver.Health / (FInt)( Game.Instance.objectWithCursorOver.UnitData ).MaxHealth * 100 ).IntValue + ")%";
                // Each segment is added only when it applies. The two low-power segments need the
                // buy queue disabled and a type that uses less energy in low-power mode. The
                // amount needed to re-enable is EnergyUse minus LowPowerEnergyUse; for example
                // 1,000 - 200 shows 800.
                debugText += ( Game.Instance.objectWithCursorOver.EngineDamage > 0 ? "        " + Language.Engine + ":    " + ( Game.Instance.objectWithCursorOver.EngineHealthRemaining.ToDoubleNonSim() * 100 ).ToString( "##0" ) + "%" : string.Empty )
                             + ( Game.Instance.objectWithCursorOver.ArmorDamage > 0 ? "        " + Language.CurrentArmor + ":    " + ( ( Game.Instance.objectWithCursorOver.UnitData ).ArmorRating - Game.Instance.objectWithCursorOver.ArmorDamage ).ToString( "#,##0" ) : string.Empty )
                             + ( Game.Instance.objectWithCursorOver.ParalysisSeconds > 0 ? "        " + Language.Paralysis + ":    " + Configuration.ToMinutesString( Game.Instance.objectWithCursorOver.ParalysisSeconds ) : string.Empty )
                             + ( !Game.Instance.objectWithCursorOver.IsBuyQueueEnabled && Game.Instance.objectWithCursorOver.UnitData.Immutable.UsesLessEnergyInLowPowerMode ? "        " + Language.LowPowerEnergy + ":    " + Game.Instance.objectWithCursorOver.UnitData.LowPowerEnergyUse.ToString( "#,##0" ) : string.Empty )
                             + ( !Game.Instance.objectWithCursorOver.IsBuyQueueEnabled && Game.Instance.objectWithCursorOver.UnitData.Immutable.UsesLessEnergyInLowPowerMode ? "        " + Language.NeededEnergyReenable + ": " + ( Game.Instance.objectWithCursorOver.UnitData.EnergyUse - Game.Instance.objectWithCursorOver.UnitData.LowPowerEnergyUse ).ToString( "#,##0" ) : string.Empty )
                             + ( !Game.Instance.objectWithCursorOver.HasSupply ? "        " + ( Player.AreSameTeam( Game.Instance.objectWithCursorOver.UnitData.PlayerNumber, Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) ) ? Language.NoSupply : Language.NoSupplyAI ) : string.Empty );
                // Speed is reported only when not paralyzed. A faster-than-base speed wins, then
                // group movement, then a slower-than-base speed, so a slowed unit moving in a
                // group shows the group speed text.
                if ( Game.Instance.objectWithCursorOver.ParalysisSeconds <= 0 )
                {
                    if ( Game.Instance.objectWithCursorOver.EffectiveMoveSpeed > Game.Instance.objectWithCursorOver.UnitData.MoveSpeed )
                        debugText += "    " + Language.SpeedUp + ": " + Game.Instance.objectWithCursorOver.EffectiveMoveSpeed;
                    else if ( Game.Instance.objectWithCursorOver.GetIsGroupMovingForOnlyDisplay() )
                        debugText += "    " + Language.GroupSpeed + ": " + Game.Instance.objectWithCursorOver.EffectiveMoveSpeed;
                    else if ( Game.Instance.objectWithCursorOver.EffectiveMoveSpeed < Game.Instance.objectWithCursorOver.UnitData.MoveSpeed )
                        debugText += "    " + Language.SpeedDown + ": " + Game.Instance.objectWithCursorOver.EffectiveMoveSpeed;
                }
                // Free roaming takes precedence over attack-move when both are set.
                if ( Game.Instance.objectWithCursorOver.IsFreeRoaming )
                    debugText += "    " + Language.FreeRoaming;
                else if ( Game.Instance.objectWithCursorOver.IsAttackMoving )
                    debugText += "    " + Language.AttackMove;

                if ( Game.Instance.objectWithCursorOver.TransportObjects != null &&
                     Game.Instance.objectWithCursorOver.TransportObjects.Count > 0 )
                    debugText += "    " + Language.Transporting + " " + Game.Instance.objectWithCursorOver.TransportObjects.Count;

                // Debug details go to the next tooltip, not into the panel. The buffer is an
                // instance field reused every frame, so it is cleared first.
                if ( Game.Instance.DebugOutputOn )
                {
                    this.debugInfoForTooltipBuffer.Clear();
                    this.debugInfoForTooltipBuffer.Add( " (# " ).Add( Game.Instance.objectWithCursorOver.FGObjectNumber ).Add( ",S" ).Add( Game.Instance.objectWithCursorOver.ExistedSinceGameSecond ).Add( ')' );
                    if ( Game.Instance.objectWithCursorOver.AIBehaviorType != AIBehaviorType.None )
                        this.debugInfoForTooltipBuffer.Add( "    " ).Add( Game.Instance.objectWithCursorOver.AIBehaviorType.ToString() );
                    if ( Game.Instance.objectWithCursorOver.TargetOfGalaxyWideChase != null )
                        this.debugInfoForTooltipBuffer.Add( "    [GWC " ).Add( Game.Instance.objectWithCursorOver.TargetOfGalaxyWideChase.UnitData.Immutable.ShortName ).Add( ']' );
                    if ( Game.Instance.objectWithCursorOver.GuardingObject != null )
                        this.debugInfoForTooltipBuffer.Add( "    [Guarding " ).Add( Game.Instance.objectWithCursorOver.GuardingObject.UnitData.Immutable.ShortName ).Add( ']' );
                    if ( Game.Instance.objectWithCursorOver.ObjectToKill != null )
                        this.debugInfoForTooltipBuffer.Add( "    [Attacking " ).Add( Game.Instance.objectWithCursorOver.ObjectToKill.UnitData.Immutable.ShortName ).Add( ']' );
                    if ( Game.Instance.objectWithCursorOver.ObjectToAssist != null )
                        this.debugInfoForTooltipBuffer.Add( "    [Assisting " ).Add( Game.Instance.objectWithCursorOver.ObjectToAssist.UnitData.Immutable.ShortName ).Add( ']' );
                    if ( Game.Instance.objectWithCursorOver.CurrentCommands != null )
                        this.debugInfoForTooltipBuffer.Add( "    [CMD " ).Add( Game.Instance.objectWithCursorOver.CurrentCommands.Count ).Add( ']' );
                    // Lists the wormhole chain as the current planet followed by each wormhole
                    // target and a comma, such as "[Wm 3->7,12,]". A new line follows with a
                    // two-letter code per queued command.
                    if ( Game.Instance.objectWithCursorOver.CurrentCommands != null &&
                         Game.Instance.objectWithCursorOver.CurrentCommands.Count > 0 &&
                         Game.Instance.objectWithCursorOver.CurrentPlanet != null )
                    {
                        bool hadWormholes = false;
                        for ( int index = 0; index < Game.Instance.objectWithCursorOver.CurrentCommands.Count; index++ )
                        {
                            UnitCommand command = Game.Instance.objectWithCursorOver.CurrentCommands[index];
                            if ( command.Type != UnitCommandType.Wormhole )
                                continue;
                            if ( !hadWormholes )
                            {
                              this.debugInfoForTooltipBuffer.Add( "    [Wm " ).Add( Game.Instance.objectWithCursorOver.CurrentPlanet.PlanetNumber ).Add( "->" );
                              hadWormholes = true;
                            }
                            this.debugInfoForTooltipBuffer.Add( command.TargetPlanet.PlanetNumber ).Add( ',' );
                        }
                        if ( hadWormholes ) this.debugInfoForTooltipBuffer.Add( ']' );

                        this.debugInfoForTooltipBuffer.Add( '\n' );
                        for ( int index = 0; index < Game.Instance.objectWithCursorOver.CurrentCommands.Count; index++ )
                        {
                            UnitCommand command = Game.Instance.objectWithCursorOver.CurrentCommands[index];
                            switch ( command.Type )
                            {
                                case UnitCommandType.Assist: this.debugInfoForTooltipBuffer.Add( "As" ); break;
                                case UnitCommandType.Attack: this.debugInfoForTooltipBuffer.Add( "At" ); break;
                                case UnitCommandType.GetInTransport: this.debugInfoForTooltipBuffer.Add( "GI" ); break;
                                case UnitCommandType.Move: this.debugInfoForTooltipBuffer.Add( "Mv" ); break;
                                case UnitCommandType.Wormhole: this.debugInfoForTooltipBuffer.Add( "WH" ); break;
                                case UnitCommandType.None: this.debugInfoForTooltipBuffer.Add( "Nn" ); break;
                                default: this.debugInfoForTooltipBuffer.Add( "??" ); break;
                            }
                            this.debugInfoForTooltipBuffer.Add( ' ' );
                        }
                        this.debugInfoForTooltipBuffer.Add( '\n' );
                    }
                    // All of these segments are concatenated into one Add call, and none of them
                    // ends in a newline.
                    this.debugInfoForTooltipBuffer.Add( //these ones add no newline
                         ( Game.Instance.objectWithCursorOver.OtherObjectToMoveTowards != null ? "    [OOMT " + Game.Instance.objectWithCursorOver.OtherObjectToMoveTowards.TypeData.Type + "]" : string.Empty )
                        +( Game.Instance.objectWithCursorOver.IsDestinationAIBlocking ? "    [AIB]" : string.Empty )
                        +( !Mat.IsPointEmpty( Game.Instance.objectWithCursorOver.DestinationPoint ) ? "    [Dest " + Game.Instance.objectWithCursorOver.DestinationPoint + "]" : string.Empty )
                        +( Game.Instance.objectWithCursorOver.HealthAfterNonSniperShots != Game.Instance.objectWithCursorOver.Health ? "    [HANSS " + Game.Instance.objectWithCursorOver.HealthAfterNonSniperShots.ToString("#,##0") + "]" : string.Empty )
                        +( Game.Instance.objectWithCursorOver.HealthAfterSniperShots != Game.Instance.objectWithCursorOver.Health ? "    [HASS " + Game.Instance.objectWithCursorOver.HealthAfterSniperShots.ToString("#,##0") + "]" : string.Empty )
                        +( Game.Instance.objectWithCursorOver.IsWaitingAtFocalPoint ? "    [Wait " + Game.Instance.objectWithCursorOver.FocalPoint + "]" : string.Empty )
                        +( Game.Instance.objectWithCursorOver.BestObjectsToKillWorking != null && Game.Instance.objectWithCursorOver.BestObjectsToKillWorking.Count > 0 ? "    [BOK " + Game.Instance.objectWithCursorOver.BestObjectsToKillWorking.Count + "]" : string.Empty )
                        +( Game.Instance.objectWithCursorOver.HeldByTractorBeam != null ? " (Trac " + Game.Instance.objectWithCursorOver.HeldByTractorBeam.UnitData.Immutable.Type + "," + ( Game.Instance.objectWithCursorOver.HeldByTractorBeam.CurrentPlanet == Game.Instance.objectWithCursorOver.CurrentPlanet ) + ")" : string.Empty )
                        );

                    // Each protecting object that is present adds its own bracketed tag.
                    if ( Game.Instance.objectWithCursorOver.ProtectingCounterAll != null )
                        this.debugInfoForTooltipBuffer.Add( " [C-A]" );
                    if ( Game.Instance.objectWithCursorOver.ProtectingCounterDarkMatter != null )
                        this.debugInfoForTooltipBuffer.Add( " [C-D]" );
                    if ( Game.Instance.objectWithCursorOver.ProtectingCounterMissile != null )
                        this.debugInfoForTooltipBuffer.Add( " [C-M]" );
                    if ( Game.Instance.objectWithCursorOver.ProtectingCounterSniper != null )
                        this.debugInfoForTooltipBuffer.Add( " [C-S]" );

                    if ( Game.Instance.objectWithCursorOver.ProtectingDecoyMissile != null )
                        this.debugInfoForTooltipBuffer.Add( " [C-DM]" );
                    if ( Game.Instance.objectWithCursorOver.ProtectingDecoyLaser != null )
                        this.debugInfoForTooltipBuffer.Add( " [C-DL]" );
                    if ( Game.Instance.objectWithCursorOver.ProtectingLaserReducer != null )
                        this.debugInfoForTooltipBuffer.Add( " [C-LR]" );

                    // Subroutine details include the maturity experience points and, when missions
                    // exist, one bracket per mission with its type, planet number and construction
                    // type.
                    if ( Game.Instance.objectWithCursorOver.SubroutineType != AISubroutineType.None )
                    {
                        this.debugInfoForTooltipBuffer.Add( " [Subroutine " ).Add( Game.Instance.objectWithCursorOver.SubroutineType.ToString() ).Add( ',' ).Add( Game.Instance.objectWithCursorOver.SubroutineMaturityExperiencePoints ).Add( ']' );
                        if ( Game.Instance.objectWithCursorOver.SubroutineMissions != null )
                        {
                            foreach ( AISubroutineMissionDescription mission in Game.Instance.objectWithCursorOver.SubroutineMissions )
                                this.debugInfoForTooltipBuffer.Add( " [SubM " ).Add( mission.MissionType.ToString() ).Add( ',' ).Add( mission.MissionLocationPlanetNumber ).Add( ',' ).Add( mission.ObjectTypeToConstruct.ToString() ).Add( ']' );
                        }
                    }
                    // The whole buffer becomes a single tooltip entry in the small light font.
                    ZenmevelGUIManager.Instance.AddLineToNextTooltip( this.debugInfoForTooltipBuffer.ToString(), FontType.LightSmall, TooltipLinePriorityType.Normal );
                }
                // The preferred target is shown only for objects on the local player's team, on
                // its own line within the status row.
                if ( Game.Instance.objectWithCursorOver.PreferredTargetUnitType != null &&
                     Player.AreSameTeam( Game.Instance.objectWithCursorOver.UnitData.PlayerNumber, Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) ) )
                    debugText += "\n" + Language.PreferredTarget + " " + Game.Instance.objectWithCursorOver.PreferredTargetUnitType.Immutable.TypeName + ", " +
                                 ShipTypeData.Dictionary[(int)Game.Instance.objectWithCursorOver.PreferredTargetUnitType.Immutable.ShipType].Name;

                // The status row is measured with a 750-pixel limit; the measured size is used
                // both for drawing it and for the gap left under the title.
                debugDim = R.MeasureGUIText( debugText, 750, FontType.MediumTooltip );
                if( debugDim.Width > largeWidth ) largeWidth = debugDim.Width;
            }
            // fauxHeight gains one title height when the damage row applies, plus the status row
            // height; the cloaked case adds nothing.
            if ( !Game.Instance.objectWithCursorOver.UnitData.Immutable.ShowMinimumHoverInfo )
            {
                if( !cloakedAccess )
                    fauxHeight += textLines[0].TextSize.Height * (assertStats ? 1 : 0) + debugDim.Height; //the debug dim part is our way of adding the offset without messing with the interior stuff
            }
            // Offsets for the status row. It sits one title height below the 4-pixel offset, or
            // two title heights when the damage row applies. With a title height of 20 it starts
            // at 44 with stats and at 24 without.
            const int hoverTitleNameOffset = 4;
            int nextY = hoverTitleNameOffset;
            int nextYNoStatsAddend = nextY + textLines[0].TextSize.Height;
            int nextYNoFauxHeightAddend = nextYNoStatsAddend + textLines[0].TextSize.Height;
            if( !assertStats )
                nextYNoFauxHeightAddend = nextYNoStatsAddend;

            // Set to false after the first measured line (the title), so only that line advances y
            // by the extra gap.
            bool faded = true;
            if ( !Game.Instance.objectWithCursorOver.UnitData.Immutable.ShowMinimumHoverInfo && !cloakedAccess )
            {
                if ( assertStats )
                {
                    // Finds the smallest and largest damage any selected object would deal to the
                    // hovered one. The minimum starts at a large value so the first result
                    // replaces it. Results of 120 and 300 show "120 - 300"; equal results show a
                    // single number.
                    int damageFlashback = 100000000;
                    int damageUp = 0;
                    int damageNow = 0;
                    ForegroundObject master;
                    for ( int index = 0; index < Game.Instance.selectedObjs.Count; index++ )
                    {
                        master = Game.Instance.selectedObjs[ index ];
                        damageNow = Game.Instance.objectWithCursorOver.GetAttackPowerAgainstThis( master );
                        // The force-field multiplier applies only to positive damage from a
                        // selected object currently protected by that field.
                        if ( damageNow > 0 &&
                             master.ProtectingHumanOnlyAttackReducingForceField != null )
                            damageNow = ( damageNow * master.UnitData.Immutable.AttackMultiplierWhenUnderAttackReducingForceField ).IntValue;
                        if ( damageFlashback > damageNow )
                            damageFlashback = damageNow;
                        if ( damageUp < damageNow )
                            damageUp = damageNow;
                    }
                    ZenmevelGUIManager.Instance.AddLineToNextTooltip( Game.Instance.objectWithCursorOver.UnitData.Immutable.TypeName + "\n" + Language.DamageToDo + ": " + ( damageFlashback == damageUp ? damageFlashback.ToString( "#,##0" ) : damageFlashback.ToString( "#,##0" ) + " - " + damageUp.ToString( "#,##0" ) ) + " " + Language.Damage, FontType.LightSmall, TooltipLinePriorityType.Normal );
                }

                // The status row is drawn 31 pixels in from the window's left edge, at the offset
                // chosen above.
                Game.Instance.renderer.DrawGUIText(debugText, WindowLeftX + 31, WindowTopY + nextYNoFauxHeightAddend, debugDim.Width, debugDim.Height, ColorMath.ExtraTextF, FontType.MediumTooltip);
            }

            // Holds the height of the most recently measured text line; cost lines reuse it
            // instead of measuring.
            int tallestHeight = 0;
            for ( int index = 0; index < textLines.Count; index++ )
            {
                TextLine element = textLines[index];
                // A line for a unit type with a cost line draws the cost graphic first, then its
                // text at the same position.
                bool canCalculateCost = ( element.UnitTypePurposeID == 1 &&
                                          element.UnitType != null &&
                                          element.UnitType.GetEffectiveHasCostLine() );
                if ( canCalculateCost ) element.UnitType.RenderCostLine( Game.Instance.renderer, WindowLeftX + 5, WindowTopY + y, Game.Instance.selectedObjs );
                string realText = element.DrawnText + element.AddedText;
                // Text wraps 10 pixels short of the window width, with an effectively unlimited
                // height.
                int areaWidth = (int)this.Bounds.width - 10;
                Game.Instance.renderer.DrawGUIText( realText, WindowLeftX + x, WindowTopY + y, areaWidth, 10000, element.InnerColor, FontType.MediumTooltip );
                if ( canCalculateCost )
                    y += tallestHeight; //if it's a pic, we do tallest height from before
                else
                {
                    tallestHeight = Game.Instance.renderer.MeasureGUIText( realText, areaWidth, FontType.MediumTooltip ).Height;
                    // After the first measured line, y also skips the damage-row gap and status
                    // row when full info is shown. For example, a title height of 20, status
                    // height 18 and an active damage row move y from 4 to 4 + 40 + 18 = 62.
                    if ( faded )
                    {
                        faded = false;
                        if ( !Game.Instance.objectWithCursorOver.UnitData.Immutable.ShowMinimumHoverInfo )
                            y += tallestHeight * ( assertStats ? 2 : 1 ) + debugDim.Height;
                        else
                            y += tallestHeight;
                    }
                    else
                        y += tallestHeight;
                }
            }
            // The final y becomes the window height, which the next SubclassPreRender uses to keep
            // the bottom edge in place.
            this.SetHeight( y );
            // Takes the energy warning line back out, so the line inserted at index 1 this frame
            // does not stay in textLines.
            if ( temporaryLeak ) textLines.RemoveAt( 1 );
        }
    }
}
