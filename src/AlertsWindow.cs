/*
 * Builds and shows a list of game alerts under the resource window. PerformPreGUILogic runs before
 * each GUI frame. At most once per game second it clears the shared Game.Instance.incomingWaveInfo
 * list and refills it with timers, hero notices, journal entries, alerts from faction, plot and
 * logic singletons, per-planet warnings, sorted inbound waves and readouts for the current planet;
 * the window is drawn only while that list has entries. SubclassPreRender sizes the button set
 * from the widest message seen over the last twelve game seconds and hands it the same list. The
 * delegates set in SubclassInit make a click run an entry's own action or jump to its planet, and
 * make a hover run the entry's mouseover action or open a ship detail window.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Bottom-tier window with one clickable row per alert; it reads and rebuilds the alert list stored
/// on Game.Instance instead of keeping its own copy.
/// </summary>
public class AlertsWindow : AbstractZenmevelWindow
{
    #region Static stuff
    /// <summary>
    /// The only instance; the constructor is private, so other classes reach the window through
    /// this field.
    /// </summary>
    public static AlertsWindow Instance = new AlertsWindow();
    /// <summary>
    /// Dragging is turned off; SubclassPreRender sets the position on every render, so a dragged
    /// position would not survive anyway.
    /// </summary>
    private AlertsWindow() : base( WindowOrderTier.Bottom ) {
        this.IsPaletteStyleWindow = true;
        this.AllowsDragging = false;
    }
    #endregion

    /// <summary>
    /// Created in SubclassInit and given Game.Instance.incomingWaveInfo on each render; each row
    /// displays one IncomingWaveInfo.
    /// </summary>
    private ZenmevelButtonSet<IncomingWaveInfo> buttonSet;
    /// <summary>
    /// Category colors passed to IncomingWaveInfo when alerts are built below. They are public
    /// static, so other code can use the same categories.
    /// </summary>
    public static Color GENERAL_LOW_PRIORITY_MESSAGE = ColorMath.LightestGray;
    public static Color HARMLESS_TEXT_MESSAGE = ColorMath.LightGreen;
    public static Color THREATENING_ENEMY_SHIPS_GLOBAL = ColorMath.LightViolet;
    public static Color ALLIED_ENEMY_SHIPS_GLOBAL = ColorMath.LightSkyBlue;
    public static Color HOME_COMMAND_STATION_ATTACKED = ColorMath.Red;
    public static Color OTHER_COMMAND_STATION_ATTACKED = ColorMath.LightRed;
    public static Color PRESENCE_ALERTS = ColorMath.IndianRed;
    public static Color WARP_ME = ColorMath.Orange;
    public static Color WARP_ALLY_OR_NEUTRAL = ColorMath.Yellow;
    public static Color INSTA_KILLS = ColorMath.OrangeRed;

    /// <summary>
    /// No per-game state is kept here; the alert list lives on Game.Instance and is rebuilt from
    /// game state, so nothing needs resetting.
    /// </summary>
    protected override void SubclassReinitializeForNewGame()
    {
    }

    protected override void SubclassInit()
    {
        // The first delegate handles clicks and the second turns an alert into the GUI content for
        // its row.
        this.buttonSet = this.AddButtonSet<IncomingWaveInfo>( 300, 200, 16,
                null,
                delegate( IncomingWaveInfo ClickedItem, bool IsDoubleClick )
                {
                    // Clicks can arrive while no game exists or before the list has been built;
                    // such clicks are ignored.
                    if ( Game.Instance == null || Game.Instance.incomingWaveInfo == null )
                        return;

                    // Left and right clicks differ only in the last SetPlanet argument, true for
                    // left and false for right. An entry's ClickDelegate takes priority over its
                    // Planet, so an entry with both never jumps to the planet. An entry with
                    // neither does nothing.
                    if ( ZenmevelMouseInput.NonGUIInstance.ForGUI_GetClickType() == ClickType.Left )
                    {
                        if ( ClickedItem.ClickDelegate != null )
                            ClickedItem.ClickDelegate();
                        else if ( ClickedItem.Planet != null )
                            Game.Instance.SetPlanet(ClickedItem.Planet, false, true);
                    }
                    else if ( ( ZenmevelMouseInput.NonGUIInstance.ForGUI_GetClickType() ) == ClickType.Right )
                    {
                        if ( ClickedItem.ClickDelegate != null )
                            ClickedItem.ClickDelegate();
                        else if ( ClickedItem.Planet != null )
                            Game.Instance.SetPlanet(ClickedItem.Planet, false, false);
                    }
                },
                delegate( IncomingWaveInfo ItemToDisplay )
                {
                    // Text, font and color are copied from the alert unchanged, so any formatting,
                    // such as number grouping or minute strings, has to be done when the alert is
                    // built.
                    ZenmevelGUIContent content = ZenmevelGUIContent.GetNextFree();
                    content.Text = ItemToDisplay.Message;
                    content.TextFont = ItemToDisplay.MessageFont;
                    content.TextMainColor = ItemToDisplay.MessageColor;
                    return content;
                } );

        // Runs the alert's own mouseover action first, such as the strength tooltip lines attached
        // to hacking-response alerts below. Then, if the alert carries a single-fleet ship type,
        // it opens the buy-type detail window for that type. The type is used as an index into
        // FgPrototypes, so the enum value must match a prototype slot.
        this.buttonSet.SetItemMouseoverDelegate( delegate( IncomingWaveInfo Item )
        {
            if ( Item.MouseoverDelegate != null )
                Item.MouseoverDelegate();

            if ( Item.WaveSingleFleetShipType == ForegroundObjectType.None)
                return;

            BuyTypeDetailWindow.Instance.Show(DatabaseContent.FgPrototypes[(int)Item.WaveSingleFleetShipType].UnitData, true);
                    
        } );

        this.buttonSet.AlwaysShowScrollbar = false;
        this.buttonSet.CenterTextHorizontally = false;
        // Every row uses custom style 1 of the current skin, whatever the alert is.
        this.buttonSet.SetGetGUIStyleForItemDelegate( delegate( IncomingWaveInfo a )
        {
            return MainCameraLogic.Instance.CurrentSkin.customStyles[1];
        } );

        // Applies the settings above to the window's controls once setup is finished.
        this.SetFromControls();
    }

    /// <summary>
    /// Decides whether the window is drawn next frame and rebuilds the alert list when a new game
    /// second has begun. The rebuild order is the order in which rows appear.
    /// </summary>
    public override void PerformPreGUILogic()
    {
        // In the lobby, during a unit chart export, at game start, or while a HUD-suppressing
        // window is open, the window is hidden and the list is left untouched.
        if ( Game.Instance == null ||
            Game.Instance.InLobby ||
            Game.Instance.IsExportingUnitRelativeChart ||
            Game.Instance.RunStatus == RunStatus.GameStart ||
            ZenmevelGUIManager.Instance.GetHasOpenGameHUDSuppressingWindow())
        {
            this.ShouldBeDrawnNextGUIFrame = false;
            return;
        }

        // In galaxy view a hidden window stays hidden and no rebuild happens. A window that was
        // already showing keeps updating.
        if ( Game.Instance.ShowGalaxyView )
        {
            if (!this.ShouldBeDrawnNextGUIFrame)
                return;
        }

        // Creates the list on first use so the Add and Count calls below, and SubclassPreRender,
        // always have a list.
        if ( Game.Instance.incomingWaveInfo == null )
            Game.Instance.incomingWaveInfo = new List<IncomingWaveInfo>();

        // Rebuild throttle: the list is cleared and refilled only when GameSecond has moved past
        // the second of the last rebuild. Later frames in the same second keep the list already
        // built and only update visibility at the end.
        if ( Game.Instance.LastWaveInfoGameSecond < Game.Instance.GameSecond )
        {
            Game.Instance.LastWaveInfoGameSecond = Game.Instance.GameSecond;
            Game.Instance.incomingWaveInfo.Clear();
            if ( Game.Instance.IsTrialModeEffective )
            {
                // Remaining trial time is clamped at zero. For example, MaxTrialTime 600 and
                // GameSecond 650 give -50, which is shown as 0.
                int seconds = Game.Instance.Options.Campaign.MaxTrialTime - Game.Instance.GameSecond;
                if ( seconds < 0 )
                    seconds = 0;
                Game.Instance.incomingWaveInfo.Add( new IncomingWaveInfo( Language.Current.GetValue( "TrialRemaining" ) + " " + Configuration.ToMinutesString( seconds ), AlertsWindow.GENERAL_LOW_PRIORITY_MESSAGE
                    , Game.Instance.LocalCurrentPlanetNonSim ) );
            }
            if ( Game.Instance.Options.Campaign.IsDefender )
            {
                // Same clamp for the defender countdown, measured against MaxGameSecond.
                int seconds = Game.Instance.Options.Campaign.MaxGameSecond - Game.Instance.GameSecond;
                if ( seconds < 0 )
                    seconds = 0;
                Game.Instance.incomingWaveInfo.Add( new IncomingWaveInfo( Language.Current.GetValue( "DefendRemaining" ) + " " + Configuration.ToMinutesString( seconds ), AlertsWindow.GENERAL_LOW_PRIORITY_MESSAGE
                    , Game.Instance.LocalCurrentPlanetNonSim ) );
            }
            // Walks the eight fixed player slots. Only a human slot that is the player this
            // process shows the UI for, and that has at least one hero ship, gets hero alerts.
            for ( int i = 0; i < 8; i++ )
            {
                Player player = Game.Instance.players[i];
                if ( player.Type != PlayerType.Player ||
                    player != Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor))
                    continue;

                if ( player.HumanHeroShips.Count <= 0 )
                    continue;

                // One alert appears while unlock points remain; its text fills in player name,
                // experience level and the point count.
                int availableModuleUnlockPoints = player.GetAvailableModuleUnlockPoints();
                if ( availableModuleUnlockPoints > 0 )
                {
                    // The delegate runs later, on click, so it checks again that the player still
                    // has hero ships. Then it switches the UI to that player and opens the unlock
                    // screen for those ships.
                    Player playerForDelegate = player;
                    Game.Instance.incomingWaveInfo.Add( new IncomingWaveInfo( string.Format( Language.Current.GetValue( "HeroHasAdvancedToLevelAndHasUnlockPointsToSpend" ), player.Name, player.ExperienceLevel, availableModuleUnlockPoints )
                        ,  AlertsWindow.HARMLESS_TEXT_MESSAGE
                        , delegate()
                        {
                            if ( playerForDelegate.HumanHeroShips.Count <= 0 )
                                return;
                            Game.Instance.SetUserInterfaceLocalPlayerNumber(playerForDelegate.Number, false);
                            PerPlayerControlsWindow.Instance.ShowChampionUnlocks( playerForDelegate.HumanHeroShips );
                        } ) );
                }

                // Looks for the first hero ship that has a buy queue, has no assisting object with
                // a positive BuildAssistBoostRate, and has a queued item that some attachment
                // point can mount. The search stops at the first match, and that ship's planet
                // becomes the click target.
                bool queueFound = false;
                Planet planetFound = null;

                for ( int j = 0; j < player.HumanHeroShips.Count; j++ )
                {
                    ForegroundObject fg = player.HumanHeroShips[j];
                    if ( fg.BuyQueue == null )
                        continue;
                    // A hero helped by any build-assisting object is skipped entirely, even if its
                    // queue has mountable items.
                    bool hasAssistance = false;
                    if ( fg.AssistingObjects != null )
                    {
                        for ( int k = 0; k < fg.AssistingObjects.Count; k++ )
                        {
                            ForegroundObject other = fg.AssistingObjects[k];
                            if ( other.UnitData.Immutable.BuildAssistBoostRate <= Mat.Zero )
                                continue;
                            hasAssistance = true;
                            break;
                        }
                    }
                    if ( hasAssistance )
                        continue;
                    for ( int k = 0; k < fg.BuyQueue.Count; k++ )
                    {
                        BuyQueueItem item = fg.BuyQueue[k];
                        // -1 means no attachment point can mount that type, so that item does not
                        // count as an active queue.
                        if ( fg.GetIndexOfLowestPriorityAttachmentPointCapableOfMounting( item.TypeToBuild ) == -1 )
                            continue;

                        queueFound = true;
                        planetFound = fg.CurrentPlanet;
                        break;
                    }
                    if ( queueFound )
                        break;
                }

                // At most one build-queue alert per player, however many ships match.
                if ( queueFound )
                    Game.Instance.incomingWaveInfo.Add( new IncomingWaveInfo( string.Format( Language.Current.GetValue( "ChampionBuildQueueActive" ), player.Name ), AlertsWindow.HARMLESS_TEXT_MESSAGE,
                        planetFound ) );
            }
            // Kept for the PerPlanetSettings lookup inside the per-planet loop below.
            Player localPlayer = Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);
            if ( Game.Instance.LocalCurrentPlanetNonSim != null )
            {
                // The stall is shown as a raw seconds difference, for example stalled until 130 at
                // second 100 shows 30. It is not formatted as minutes.
                if ( Game.Instance.LocalCurrentPlanetNonSim.HumanCommandStationDeathRebuildStalledUntil > Game.Instance.GameSecond )
                    Game.Instance.incomingWaveInfo.Add( new IncomingWaveInfo( string.Format( Language.Current.GetValue( "HumanCommandStationsOnThisPlanetMayNotSelfBuildForXSeconds" ), Game.Instance.LocalCurrentPlanetNonSim.HumanCommandStationDeathRebuildStalledUntil - Game.Instance.GameSecond )
                        ,  AlertsWindow.THREATENING_ENEMY_SHIPS_GLOBAL
                        , Game.Instance.LocalCurrentPlanetNonSim ) );

                // Covers each HackerType from KnowledgeHacker up to, but not including, LIST_SIZE.
                // The localization key is built from the enum name, so every type in that range
                // needs a matching "_PlanetDebuffTimeRemaining" string.
                for ( HackerType hackerType = HackerType.KnowledgeHacker;
                    hackerType < HackerType.LIST_SIZE;
                    hackerType++ )
                {
                    if ( !Game.Instance.LocalCurrentPlanetNonSim.GetIsHackingDebuffActive( hackerType ) )
                        continue;

                    // A negative remaining time skips the alert even when the debuff reports
                    // itself active.
                    int seconds = Game.Instance.LocalCurrentPlanetNonSim.GetSecondsLeftOnHackingDebuff( hackerType );
                    if ( seconds < 0 )
                        continue;

                    Game.Instance.incomingWaveInfo.Add( new IncomingWaveInfo( string.Format( Language.Current.GetValue( "HackingType_" + hackerType + "_PlanetDebuffTimeRemaining" ), Configuration.ToMinutesString( seconds ) )
                        ,  AlertsWindow.HARMLESS_TEXT_MESSAGE 
                        ,  Game.Instance.LocalCurrentPlanetNonSim ) );
                }
            }


            // One alert per journal entry not yet viewed. The entry is captured so the click opens
            // that entry.
            for ( int i = 0; i < InGameStatsWindow.Instance.JournalEntriesNotViewedYet.Count; i++ )
            {
                JournalEntry entryForDelegate = InGameStatsWindow.Instance.JournalEntriesNotViewedYet[ i ];
                
                Game.Instance.incomingWaveInfo.Add( new IncomingWaveInfo(
                    Language.Current.GetValue( "NewJournal" ) + ": " + entryForDelegate.GetJournalShortTitle() + " (" + Language.Current.GetValue("ClickToRead") + ")"
                    , AlertsWindow.HARMLESS_TEXT_MESSAGE 
                    , delegate()
                    {
                        InGameStatsWindow.Instance.ShowJournal( entryForDelegate );
                    } ) );
            }

            // A minor faction is asked for alerts only when its option value, indexed by its Type,
            // is above zero.
            for ( int i = 0; i < AIMinorFactionData.List.Count; i++ )
            {
                AIMinorFactionData data = AIMinorFactionData.List[ i ];
                if ( Game.Instance.Options.AIMinorFactions[ (int)data.Type ] <= 0 )
                    continue;
                data.CheckForAlertsToAdd( Game.Instance.incomingWaveInfo );
            }
            // A plot is polled when it is enabled for either of the two AI players.
            for ( int i = 0; i < AIPlotData.List.Count; i++ )
            {
                AIPlotData data = AIPlotData.List[ i ];
                if ( Game.Instance.Options.FirstAIPlayerPlots[ (int)data.Type ] <= 0 &&
                    Game.Instance.Options.SecondAIPlayerPlots[ (int)data.Type ] <= 0 )
                    continue;
                data.CheckForAlertsToAdd( Game.Instance.incomingWaveInfo );
            }
            // These logic singletons append their own alerts directly to the shared list,
            // unconditionally. Their order here sets their order on screen.
            HackingLogic.Instance.CheckForAlertsToAdd( Game.Instance.incomingWaveInfo );
            SpecialForcesLogic.Instance.CheckForAlertsToAdd( Game.Instance.incomingWaveInfo );
            ThreatFleetLogic.Instance.CheckForAlertsToAdd( Game.Instance.incomingWaveInfo );
            StrategicReservesLogic.Instance.CheckForAlertsToAdd(Game.Instance.incomingWaveInfo);

            OffroadScenarioLogic.Instance.CheckForAlertsToAdd( Game.Instance.incomingWaveInfo );
            CounterChampionDirtyTricksLogic.Instance.CheckForAlertsToAdd( Game.Instance.incomingWaveInfo );
            SpecialLogic_CoreGameShenanigans.Instance.CheckForAlertsToAdd( Game.Instance.incomingWaveInfo );

            // Count and combined strength of massive threats, with the strength using thousands
            // separators, e.g. 12345 shows as "12,345".
            if ( Game.Instance.EnemyMassiveThreateningCountSim > 0 )
                Game.Instance.incomingWaveInfo.Add( new IncomingWaveInfo( Game.Instance.EnemyMassiveThreateningCountSim 
                    + Language.Warn_Massive1
                    + Game.Instance.EnemyMassiveThreateningStrengthSim.IntValue.ToString( "#,##0" )
                    + Language.Warn_Massive2, AlertsWindow.THREATENING_ENEMY_SHIPS_GLOBAL
                    , Game.Instance.LocalCurrentPlanetNonSim ) );

            if ( Game.Instance.EnemySwallowedCountSim > 0 )
            {
                // The percentage stays 0 when max health is 0, so there is no division by zero.
                // For example, 250 of 1000 gives 25.0, shown as "25".
                double healthPercent = 0;
                if ( Game.Instance.EnemySwallowedMaxHealthSim > 0 )
                    healthPercent = (double)Game.Instance.EnemySwallowedHealthSim / (double)Game.Instance.EnemySwallowedMaxHealthSim * 100;
                Game.Instance.incomingWaveInfo.Add( new IncomingWaveInfo( Game.Instance.EnemySwallowedCountSim 
                    + Language.Warn_Swallow1
                    + healthPercent.ToString( "0" )
                    + Language.Warn_Swallow2, AlertsWindow.INSTA_KILLS
                    , Game.Instance.LocalCurrentPlanetNonSim ) );
            }

            // First pass over all planets: decolonization, command-station hits, faction presences
            // and per-planet settings. The row images depend on who controls the planet.
            for ( int i = 0; i < Game.Instance.planets.Count; i++ )
            {
                Planet planet = Game.Instance.planets[i];
                if ( planet.DecolonizingAtGameSecond > 0 )
                {
                    // Time left is the target second minus the current one. It is not clamped,
                    // unlike the timers above.
                    Game.Instance.incomingWaveInfo.Add( new IncomingWaveInfo( string.Format( Language.Current.GetValue( "DecolonizationAlert" ), Configuration.ToMinutesString( planet.DecolonizingAtGameSecond - Game.Instance.GameSecond ) ), AlertsWindow.OTHER_COMMAND_STATION_ATTACKED, planet ) );
                }
                // A hit counts as recent for 12 game seconds. At GameSecond 100, a hit at 88 is
                // still shown and a hit at 87 is not. Negative values skip the check.
                if ( planet.LastLocalPlayerCommandHitNonSim >= 0 )
                {
                    if ( planet.LastLocalPlayerCommandHitNonSim >= Game.Instance.GameSecond - 12 )
                    {
                        // If the planet is the home of its controller, the red home alert is used.
                        // Otherwise the message is "lost" when there is no orbital command
                        // station, or "under attack" when there is one.
                        if ( planet.PlayerHomePlanet == planet.ControllingPlayer && planet.ControllingPlayer >= 0 )
                            Game.Instance.incomingWaveInfo.Add( new IncomingWaveInfo( Language.Warn_Home + " (" + planet.Name + ")"
                                , AlertsWindow.HOME_COMMAND_STATION_ATTACKED
                                , planet ) );
                        else if ( planet.OrbitalCommandStation == null )
                            Game.Instance.incomingWaveInfo.Add( new IncomingWaveInfo( planet.Name + " " + Language.Warn_CmdLost
                                , AlertsWindow.OTHER_COMMAND_STATION_ATTACKED, planet ) );
                        else
                            Game.Instance.incomingWaveInfo.Add( new IncomingWaveInfo( planet.Name + " " + Language.Warn_CmdAttack
                                , AlertsWindow.OTHER_COMMAND_STATION_ATTACKED
                                , planet ) );
                    }
                }
                GameImage borderImage;
                GameImage backgroundImage;
                // Picks the "me" images for the local player's planets, ally images for teammates,
                // and enemy images for everyone else. The inbound-wave loop below repeats the same
                // choice.
                if ( planet.ControllingPlayer ==
                    Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor) )
                {
                    backgroundImage = ScoreDisplay.playerMeImage;
                    borderImage = ScoreDisplay.playerMeBorderImage;
                }
                else if ( Player.AreSameTeam(planet.ControllingPlayer,
                    Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor)))
                {
                    backgroundImage = ScoreDisplay.playerAllyImage;
                    borderImage = ScoreDisplay.playerAllyBorderImage;
                }
                else
                {
                    backgroundImage = ScoreDisplay.playerEnemyImage;
                    borderImage = ScoreDisplay.playerEnemyBorderImage;
                }

                // Marauder counts come from the TeamUnits[0] rollup and are shown only for planets
                // on the local player's team.
                if (Player.AreSameTeam(planet.ControllingPlayer,
                    Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor)))
                {
                    PlanetUnitRollup rollup = planet.TeamUnits[0];
                    if (rollup.EnemyMarauders.Count > 0)
                    {
                        Game.Instance.incomingWaveInfo.Add(new IncomingWaveInfo(
                            rollup.EnemyMarauders.Count + " " + Language.Warn_Marauders + " " + planet.Name,
                            backgroundImage
                            , borderImage
                            , planet.ControllingPlayer < 0 ? ColorMath.White : Game.Instance.players[planet.ControllingPlayer].Color // Player
                            , null
                            , null
                            , ColorMath.White // MessageColor
                            , planet
                            , THREATENING_ENEMY_SHIPS_GLOBAL    ));
                    }
                }
                // One alert per mining golem. Time left is the explosion delay minus the golem's
                // age. For example, a delay of 300, existing since 1000, at second 1100 leaves 200
                // seconds.
                if (planet.FgMiningGolems.Count > 0)
                {
                    foreach (ForegroundObject fg in planet.FgMiningGolems)
                    {
                        Game.Instance.incomingWaveInfo.Add(new IncomingWaveInfo(
                            Language.Warn_MiningGolem1 + planet.Name + Language.Warn_MiningGolem2
                                + Configuration.ToMinutesString( fg.UnitData.Immutable.PlanetOnlyNuclearExplosionAfterSeconds - (Game.Instance.GameSecond - fg.ExistedSinceGameSecond ))
                                ,
                            backgroundImage
                            , borderImage
                            , planet.ControllingPlayer < 0 ? ColorMath.White : Game.Instance.players[planet.ControllingPlayer].Color // Player
                            , null
                            , null
                            , ColorMath.White // MessageColor
                            , planet
                            , THREATENING_ENEMY_SHIPS_GLOBAL));
                    }
                }

                // A colony with a zero fail count is skipped. Otherwise the remaining time is the
                // cloak timer minus the fail count; for example, a timer of 30 and 10 fails leave
                // 20 seconds. At zero or below, the alert switches to showing health.
                if ( planet.FgRebellingColonies.Count > 0)
                {
                    int colonyTimeRemaining = 0;
                    
                    foreach (ForegroundObject fg in planet.FgRebellingColonies)
                    {
                        if (fg.InvisibilityCloakFailCount == 0)
                        {
                            //this happens after the second where the attack alert wasn't shown
                            continue;
                        }
                        colonyTimeRemaining = fg.UnitData.Immutable.InvisibilityCloakTimer - fg.InvisibilityCloakFailCount;
                        if (colonyTimeRemaining > 0)
                        {
                            Game.Instance.incomingWaveInfo.Add(new IncomingWaveInfo(
                                Language.Warn_RebelColony1 + planet.Name + Language.Warn_RebelColony2
                                + Configuration.ToMinutesString( colonyTimeRemaining )
                                ,
                                backgroundImage
                            , borderImage
                            , planet.ControllingPlayer < 0 ? ColorMath.White : Game.Instance.players[planet.ControllingPlayer].Color // Player
                            , null
                            , null
                                , ColorMath.White // MessageColor
                            , planet
                            , ALLIED_ENEMY_SHIPS_GLOBAL));
                        }
                        else
                        {
                            // The percentage is computed in fixed-point FInt and then truncated.
                            // For example, health 500 of 2000 gives 25%.
                            Game.Instance.incomingWaveInfo.Add(new IncomingWaveInfo(
                                Language.Warn_RebelColony1 + planet.Name + Language.Warn_RebelColonyHealth2
                                + ( (FInt)fg.Health/(FInt)fg.UnitData.MaxHealth*(FInt)100 ).IntValue + "%" 
                                ,
                                backgroundImage
                            , borderImage
                            , planet.ControllingPlayer < 0 ? ColorMath.White : Game.Instance.players[planet.ControllingPlayer].Color // Player
                            , null
                            , null
                                , ColorMath.White // MessageColor
                            , planet
                            , ALLIED_ENEMY_SHIPS_GLOBAL));
                        }
                    }
                }
                // Traders are reported only where the orbital command station belongs to a non-AI
                // player.
                if (planet.FgTraders.Count > 0 &&
                    planet.OrbitalCommandStation != null &&
                    planet.OrbitalCommandStation.UnitData.Player.Type != PlayerType.AI)
                {

                    Game.Instance.incomingWaveInfo.Add(new IncomingWaveInfo(
                        Language.Warn_Traders + planet.Name,
                        backgroundImage
                        , borderImage
                        , planet.ControllingPlayer < 0 ? ColorMath.White : Game.Instance.players[planet.ControllingPlayer].Color // Player
                        , null
                        , null
                        , ColorMath.White // MessageColor
                        , planet
                        , ALLIED_ENEMY_SHIPS_GLOBAL));
                }
                // A devourer is reported if this planet, or any planet linked to it, has a command
                // station owned by a non-AI player. The link scan stops at the first match.
                if (planet.FgDevourers.Count > 0)
                {
                    bool foundOne = planet.OrbitalCommandStation != null &&
                        planet.OrbitalCommandStation.UnitData.Player.Type != PlayerType.AI;
                    if (!foundOne)
                    {
                        foreach (Planet other in planet.LinkedPlanets)
                        {
                            if (other.OrbitalCommandStation != null &&
                                other.OrbitalCommandStation.UnitData.Player.Type != PlayerType.AI)
                            {
                                foundOne = true;
                                break;
                            }
                        }
                    }
                    if (foundOne)
                    {
                        Game.Instance.incomingWaveInfo.Add(new IncomingWaveInfo(
                            Language.Warn_Devourer + planet.Name,
                            backgroundImage
                            , borderImage
                            , planet.ControllingPlayer < 0 ? ColorMath.White : Game.Instance.players[planet.ControllingPlayer].Color // Player
                            , null
                            , null
                            , ColorMath.White // MessageColor
                            , planet
                            , THREATENING_ENEMY_SHIPS_GLOBAL));
                    }
                }
                // Clickable presence texts get the planet name appended and jump to the planet
                // when clicked. The non-clickable ones below are shown as given, with no planet
                // and white as the player color.
                for ( int j = 0; j < planet.ClickablePresenceAlertLocaValues.Count; j++ )
                {
                    Game.Instance.incomingWaveInfo.Add( new IncomingWaveInfo(
                        planet.ClickablePresenceAlertLocaValues[ j ] + planet.Name,
                        backgroundImage 
                        , borderImage
                        , planet.ControllingPlayer < 0 ? ColorMath.White : Game.Instance.players[planet.ControllingPlayer].Color // Player
                        , null
                        , null
                        , ColorMath.White // MessageColor
                        , planet
                        , AlertsWindow.PRESENCE_ALERTS
                        ) );
                }
                for ( int j = 0; j < planet.NonClickablePresenceAlertLocaValues.Count; j++ )
                {
                    Game.Instance.incomingWaveInfo.Add( new IncomingWaveInfo(
                        planet.NonClickablePresenceAlertLocaValues[ j ],
                        backgroundImage
                                , borderImage
                        , ColorMath.White // Player
                        , null
                        , null
                        , ColorMath.White // MessageColor
                        , null // planet
                        , AlertsWindow.PRESENCE_ALERTS
                        ) );
                }
                // The local player's settings for this planet are checked for presence and null
                // before use. When they exist, they append their own rows for the planet.
                if (localPlayer.PerPlanetSettings.ContainsKey(planet.PlanetNumber) &&
                    localPlayer.PerPlanetSettings[planet.PlanetNumber] != null
                    )
                {
                    localPlayer.PerPlanetSettings[planet.PlanetNumber].RenderToAlertsWindowList(Game.Instance.incomingWaveInfo, planet);
                }
            }//for each planet

            // Every player slot is asked for alerts, not only the local player.
            foreach (Player local in Game.Instance.players)
            {
                local.CheckForAlertsToAdd(Game.Instance.incomingWaveInfo);
            }

            // The AI modifier suppresses every inbound-wave row. The other alerts are unaffected.
            if ( !Game.Instance.Options.AIMods[(int)AIModifier.NoInboundWarningReadouts] )
            {//only proceed if we haven't set it to hide inbound warnings
                // Waves are copied into a reused list and sorted there, so the order of
                // InboundWaves itself is left unchanged. The sort is by emerge second, and ties go
                // by destination planet name; two waves at second 500 to "Bo" and "Al" list "Al"
                // first.
                if (Game.Instance.InboundWavesSorted == null)
                    Game.Instance.InboundWavesSorted = new List<InboundWave>();
                Game.Instance.InboundWavesSorted.Clear();
                foreach (InboundWave wave in Game.Instance.InboundWaves)
                {
                    Game.Instance.InboundWavesSorted.Add(wave);
                }
                Game.Instance.InboundWavesSorted.Sort(delegate (InboundWave s1, InboundWave s2)
                {
                    int num = s1.GameSecondToEmerge.CompareTo(s2.GameSecondToEmerge);
                    if (num == 0)
                    {
                        num = s1.ToPlanet.Name.CompareTo(s2.ToPlanet.Name);
                    }
                    return num;
                });
                foreach (InboundWave wave in Game.Instance.InboundWavesSorted)
                {
                    if (wave.IsFinalCPA)
                    {
                        //The CPA waves are now additive with the cloaked waves, because we need that to work properly for instafleets. This keeps it from double counting
                        continue;
                    }

                    GameImage borderImage;
                    GameImage backgroundImage;
                    if (wave.ToPlanet.ControllingPlayer ==
                        Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor))
                    {
                        backgroundImage = ScoreDisplay.playerMeImage;
                        borderImage = ScoreDisplay.playerMeBorderImage;
                    }
                    else if (Player.AreSameTeam(wave.ToPlanet.ControllingPlayer,
                        Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor)))
                    {
                        backgroundImage = ScoreDisplay.playerAllyImage;
                        borderImage = ScoreDisplay.playerAllyBorderImage;
                    }
                    else
                    {
                        backgroundImage = ScoreDisplay.playerEnemyImage;
                        borderImage = ScoreDisplay.playerEnemyBorderImage;
                    }
                    // Side effect on game objects: the first wormhole on the destination whose
                    // endpoint is the wave's source planet is set active or inactive. The deciding
                    // factor is whether the human team has an advanced warp detector at the
                    // destination.
                    foreach (OtherObject wormhole in wave.ToPlanet.FgWormholes)
                    {
                        if (wormhole.MobileData.WormholeData.WormholeEndpoint == wave.FromPlanet)
                        {
                            wormhole.MobileData.WormholeData.SetIsWormholeActive(wormhole, wave.ToPlanet.DoesHumanTeamHaveAdvancedWarpDetectorHere());
                            break;
                        }
                    }
                    string alertString = wave.GetWaveAlertString();
                    IncomingWaveInfo info;
                    // A warp detector at the destination, test mode, or a cross-planet attack
                    // gives the detailed row: the owner's images and color, a click target at the
                    // destination (none for cross-planet attacks), WARP_ME when the local player
                    // owns the destination, and the single-fleet ship type for hover.
                    if (wave.ToPlanet.DoesHumanTeamHaveWarpDetectorHere() ||
                        Game.Instance.TestMode ||
                        wave.IsCrossPlanetAttack) //ignore warp detection for x-planet
                    {
                        info = new IncomingWaveInfo(alertString,
                            backgroundImage
                            , borderImage
                            , wave.ToPlanet.ControllingPlayer < 0 ? ColorMath.White : Game.Instance.players[wave.ToPlanet.ControllingPlayer].Color // Player
                            , ScoreDisplay.playerEnemyImage //PlayerImage
                            , ScoreDisplay.playerEnemyBorderImage // PlayerImage
                            , Game.Instance.players[wave.PlayerNumber].Color // MessageColor
                            , wave.IsCrossPlanetAttack ? null : wave.ToPlanet // planet
                            , wave.ToPlanet.ControllingPlayer == Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor) ? WARP_ME : WARP_ALLY_OR_NEUTRAL
                            , wave.WaveSingleFleetShipType
                            );
                    }
                    else
                    {
                        // Without detection the row uses generic enemy images, no click target and
                        // no ship type, so hovering it opens no detail window.
                        info = new IncomingWaveInfo(alertString,
                            ScoreDisplay.playerEnemyImage, ScoreDisplay.playerEnemyBorderImage,
                            ColorMath.White, ScoreDisplay.playerEnemyImage, ScoreDisplay.playerEnemyBorderImage,
                            Game.Instance.players[wave.PlayerNumber].Color, null
                            , AlertsWindow.WARP_ALLY_OR_NEUTRAL
                            );
                    }
                    Game.Instance.incomingWaveInfo.Add(info);
                }

            }//no inbound warnings ai mod


            // A planet insta-kill counts as recent for 4 seconds and an autospawn for 2. Both
            // marks are clamped at zero, so at GameSecond 1 both are 0.
            int recentDeepGameSecond = Game.Instance.GameSecond - 4;
            if ( recentDeepGameSecond < 0 )
                recentDeepGameSecond = 0;
            int recentAutospawnGameSecond = Game.Instance.GameSecond - 2;
            if ( recentAutospawnGameSecond < 0 )
                recentAutospawnGameSecond = 0;

            // Second pass over all planets: deep strikes, hacking, residual responses,
            // insta-kills, superterminal aftermath and autospawns.
            for ( int i = 0; i < Game.Instance.planets.Count; i++ )
            {
                Planet planet = Game.Instance.planets[i];
                if ( planet.IsAIAwareOfPlayerDeepStrike )
                {
                    Game.Instance.incomingWaveInfo.Add( new IncomingWaveInfo( Language.Warn_Deepstrike + " " + planet.Name,
                      AlertsWindow.THREATENING_ENEMY_SHIPS_GLOBAL
                        , planet
                    ) );
                }
                if ( planet.ActivePlayerHackingTypes.Count > 0 )
                {
                    for ( int j = 0; j < planet.ActivePlayerHackingTypes.Count; j++ )
                    {
                        // One alert per active hacking type. The text key is built from the type
                        // name plus "_AlertText".
                        Game.Instance.incomingWaveInfo.Add( new IncomingWaveInfo( Language.Current.GetValue( "HackingType_" + planet.ActivePlayerHackingTypes[ j ] + "_AlertText" ) + " " + planet.Name,
                            AlertsWindow.THREATENING_ENEMY_SHIPS_GLOBAL
                            , planet
                        ) );
                    }
                }

                // Residual response lasting at least one second. While hacking is still active and
                // a station exists, the expected strength is the base pulse strength times the
                // remaining seconds. For example, 100 × 30 = 3,000. The tooltip then divides that
                // by UnitTypes[1].Strength: with 50, it shows 60.
                if (planet.HackingResponseSecondsToDoAfterProvocationEnds >= Mat.One)
                {
                    if (planet.ActivePlayerHackingTypes.Count > 0 &&
                        planet.OrbitalCommandStation != null)
                    {
                        FInt postResponseStrength = planet.OrbitalCommandStation.UnitData.Player.GetHackingResponsePulseBaseStrength_NonSuperterminal(false, true);
                        postResponseStrength *= planet.HackingResponseSecondsToDoAfterProvocationEnds;
                        Game.Instance.incomingWaveInfo.Add(new IncomingWaveInfo(string.Format(Language.Current.GetValue( "ExpectResidualHackingResponse"),
                            planet.Name,
                            Configuration.ToMinutesString(planet.HackingResponseSecondsToDoAfterProvocationEnds.IntValue),
                            postResponseStrength.IntValue.ToString( "#,##0" )
                            )
                            , AlertsWindow.THREATENING_ENEMY_SHIPS_GLOBAL
                            , planet
                            , delegate()
                            {
                                FInt conversion = DatabaseContent.UnitTypes[1].Strength;
                                ZenmevelGUIManager.Instance.AddLineToNextTooltip( string.Format( Language.Current.GetValue( "StrengthExplanationTooltip" ),
                                    conversion.IntValue, postResponseStrength.IntValue.ToString( "#,##0" ), ( postResponseStrength.IntValue / conversion.IntValue ).ToString( "#,##0" ) ), TooltipLinePriorityType.Normal );
                            }
                        ));
                    }
                    else
                    {
                        Game.Instance.incomingWaveInfo.Add(new IncomingWaveInfo(string.Format(Language.Current.GetValue( "ResidualHackingResponse"),
                            planet.Name,
                            Configuration.ToMinutesString(planet.HackingResponseSecondsToDoAfterProvocationEnds.IntValue)
                            )
                            , AlertsWindow.THREATENING_ENEMY_SHIPS_GLOBAL
                            , planet
                        ));
                    }
                }

                if ( planet.LocalPlayerLastInstaKilledNonSim >= recentDeepGameSecond )
                {
                    // The last insta-kill type is looked up by its stored value. Mines get a
                    // generic mine warning; other types are named by their WaveName.
                    ForegroundUnitType lastKill = DatabaseContent.UnitTypes[ (int)planet.LocalPlayerLastInstaKilledByTypeNonSim ];
                    if ( lastKill != null )
                    {
                        if ( lastKill.Immutable.ShipType == ShipType.Mine )
                            Game.Instance.incomingWaveInfo.Add( new IncomingWaveInfo( Language.Warn_Mines + " " + planet.Name,
                                AlertsWindow.INSTA_KILLS
                                , planet
                            ) );
                        else
                            Game.Instance.incomingWaveInfo.Add( new IncomingWaveInfo( Language.Warn_Insta + " " + lastKill.Immutable.WaveName + " " + Language.son + " " + planet.Name,
                                AlertsWindow.INSTA_KILLS
                                , planet
                            ) );
                    }
                }

                // Expected strength is the spawn strength times the remaining ticks divided by 12.
                // For example, 200 × 36 / 12 = 600. The hover tooltip shows the same conversion as
                // the hacking alert.
                if (planet.SuperterminalTicksToDoAfterSuperterminalDies > 0)
                {
                    FInt superterminalPostResponseStrength = HackingLogic.Instance.GetSuperterminalHackSpawnStrength(false, true);
                    superterminalPostResponseStrength *= planet.SuperterminalTicksToDoAfterSuperterminalDies;
                    superterminalPostResponseStrength /= 12; //this counts down in hacking logic, which is triggering every 12 ticks
                    Game.Instance.incomingWaveInfo.Add(new IncomingWaveInfo(
                            string.Format(Language.Current.GetValue( "SuperterminalTicksToDoAfterSuperterminalDies"),
                                superterminalPostResponseStrength.IntValue.ToString("#,##0"),
                                planet.Name
                            )
                        , AlertsWindow.INSTA_KILLS
                        , planet
                        , delegate ()
                        {
                            FInt conversion = DatabaseContent.UnitTypes[1].Strength;
                            ZenmevelGUIManager.Instance.AddLineToNextTooltip(string.Format(Language.Current.GetValue("StrengthExplanationTooltip"),
                                conversion.IntValue, superterminalPostResponseStrength.IntValue.ToString("#,##0"), (superterminalPostResponseStrength.IntValue / conversion.IntValue).ToString("#,##0")), TooltipLinePriorityType.Normal);
                        }
                    ));
                }

                // Autospawns by eyes that stand down when not triggered get the grid-powered
                // wording; other types get the generic autospawn text. Either way, "over
                // threshold" is appended only when that value is at least 1.
                if ( planet.LocalPlayerLastAutoSpawnedNonSim >= recentAutospawnGameSecond )
                {
                    ForegroundUnitType lastSpawn = DatabaseContent.UnitTypes[ (int)planet.LocalPlayerLastAutoSpawnTypeNonSim ];
                    if ( lastSpawn != null )
                    {
                        string readout;
                        if ( lastSpawn.Immutable.AIEyeBehaviorType.Contains(
                            AIEyeBehaviorType.StandsDownWhenNotTriggered ) )
                        {
                            readout = string.Format(Language.Current.GetValue("GridPoweredEyeOnPlanetIsBeingTriggered"),
                                lastSpawn.Immutable.TypeName,planet.Name);
                            if ( planet.LocalPlayerLastAutoSpawnHowFarOverThreshold >= 1 )
                                readout += " (" + planet.LocalPlayerLastAutoSpawnHowFarOverThreshold + " " + Language.Current.GetValue("OverThreshold") + ")";

                            Game.Instance.incomingWaveInfo.Add(new IncomingWaveInfo(readout,
                                    AlertsWindow.THREATENING_ENEMY_SHIPS_GLOBAL
                                    , planet
                                ) );
                        }
                        else
                        {
                            readout = Language.Warn_AutospawnAlert + " " + lastSpawn.Immutable.TypeName + " " + Language.son + " " + planet.Name;
                            if (planet.LocalPlayerLastAutoSpawnHowFarOverThreshold >= 1)
                                readout += " (" + planet.LocalPlayerLastAutoSpawnHowFarOverThreshold + " " + Language.Current.GetValue("OverThreshold") + ")";

                            Game.Instance.incomingWaveInfo.Add(new IncomingWaveInfo(readout,
                                AlertsWindow.THREATENING_ENEMY_SHIPS_GLOBAL
                                , planet
                            ));
                        }
                    }
                }
            }//for each planet

            // Readouts for the planet the local view is on: enemy count, reinforcement bonus, warp
            // gates and black hole machines.
            if ( Game.Instance.LocalCurrentPlanetNonSim != null )
            {
                PlanetUnitRollup rollup = Game.Instance.LocalCurrentPlanetNonSim.TeamUnits[ 0 ];
                string enemyMessage = string.Empty;
                // The enemy count is shown on the local team's planets, and on other planets only
                // while a human-allied scout is present there. It counts dangerous AI ships plus
                // those inside barracks or carriers.
                bool thisIsOurPlanet = Player.AreSameTeam(Game.Instance.LocalCurrentPlanetNonSim.ControllingPlayer,Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor));
                if ( thisIsOurPlanet )
                {
                    long enemyStuff = Game.Instance.LocalCurrentPlanetNonSim.GetDangerousAIShipCount( false ) +
                        Game.Instance.LocalCurrentPlanetNonSim.GetCountOfDangerousAIShipsInBarracksOrCarriers();
                    if ( enemyStuff > 0 )
                        enemyMessage = enemyStuff.ToString( "#,##0" );
                }
                else if ( rollup.HumanAlliedScouts.Count > 0)
                {
                    long enemyStuff = Game.Instance.LocalCurrentPlanetNonSim.GetDangerousAIShipCount(false) +
                        Game.Instance.LocalCurrentPlanetNonSim.GetCountOfDangerousAIShipsInBarracksOrCarriers();
                    if ( enemyStuff > 0 )
                        enemyMessage = enemyStuff.ToString( "#,##0" );
                }
                // The suffix is added only when a count was produced, so an empty message stays
                // empty and no row is added.
                if ( enemyMessage != string.Empty )
                    enemyMessage += Language.Warn_EnemyShips;

                // Multiplies the AIReinforceBonus of each non-AI object in the TeamUnits[1]
                // rollup. Once one object flagged OnlyAppliesAIReinforceBonusOnceForThisType has
                // counted, every later flagged object is skipped, whatever its type. For example,
                // flagged 2, flagged 2 and unflagged 3 give 6.
                rollup = Game.Instance.LocalCurrentPlanetNonSim.TeamUnits[1];
                int multiplier = 1;
                bool onlyAppliesOnceHit = false;
                foreach ( ForegroundObject fg in rollup.EnemyReinforcementMultipliers )
                {
                    if ( fg.UnitData.Player.Type == PlayerType.AI )
                        continue;

                    if ( fg.UnitData.Immutable.OnlyAppliesAIReinforceBonusOnceForThisType )
                    {
                        if ( onlyAppliesOnceHit )
                            continue;

                        onlyAppliesOnceHit = true;
                    }
                    multiplier *= fg.UnitData.Immutable.AIReinforceBonus;
                }
                
                // The bonus text is joined to the enemy count with ", " when both are present, or
                // stands alone otherwise.
                if ( multiplier > 1 )
                {
                    if ( enemyMessage != string.Empty )
                        enemyMessage += ", ";
                    enemyMessage += multiplier +Language.Warn_ReinforceBonus;
                }

                if ( enemyMessage != string.Empty )
                    Game.Instance.incomingWaveInfo.Add( new IncomingWaveInfo( enemyMessage, AlertsWindow.HARMLESS_TEXT_MESSAGE
                        , Game.Instance.LocalCurrentPlanetNonSim ) );

                // Warp gate counts are reported only once the planet has been scouted, that is,
                // when LastScoutedGameSecond is above zero.
                if ( Game.Instance.LocalCurrentPlanetNonSim.FgWarpGatesWave.Count > 0 ||
                    Game.Instance.LocalCurrentPlanetNonSim.FgWarpGatesReinforce.Count > 0 )
                {
                    if ( Game.Instance.LocalCurrentPlanetNonSim.LastScoutedGameSecond > 0 )
                    {
                        enemyMessage = string.Empty;
                        if ( Game.Instance.LocalCurrentPlanetNonSim.FgWarpGatesWave.Count > 0 )
                            enemyMessage += Game.Instance.LocalCurrentPlanetNonSim.FgWarpGatesWave.Count+Language.Warn_EnemyWarpGatesWave;
                        if ( Game.Instance.LocalCurrentPlanetNonSim.FgWarpGatesReinforce.Count > 0 )
                        {
                            if ( enemyMessage != string.Empty )
                                enemyMessage += " ";
                            enemyMessage += Game.Instance.LocalCurrentPlanetNonSim.FgWarpGatesReinforce.Count+Language.Warn_EnemyWarpGatesReinforcement;
                        }

                        if ( enemyMessage != string.Empty )
                            enemyMessage += Language.Warn_EnemyWarpGatesEnd;
                        if ( enemyMessage != string.Empty )
                            Game.Instance.incomingWaveInfo.Add( new IncomingWaveInfo( enemyMessage, AlertsWindow.HARMLESS_TEXT_MESSAGE
                                , Game.Instance.LocalCurrentPlanetNonSim ) );
                    }
                }
                // Black hole machines are read from the TeamUnits[0] rollup and shown in the
                // insta-kill color.
                if ( Game.Instance.LocalCurrentPlanetNonSim.TeamUnits[ 0 ].EnemyBlackHoleMachines.Count > 0 )
                {
                    Game.Instance.incomingWaveInfo.Add( new IncomingWaveInfo( Language.Warn_Blackhole,
                        AlertsWindow.INSTA_KILLS
                        , Game.Instance.LocalCurrentPlanetNonSim ) );
                }
            }
        }
        // Runs every frame that passes the guards, rebuilt or not, so visibility always follows
        // whether the current list has entries.
        if ( Game.Instance.incomingWaveInfo.Count == 0 )
            this.ShouldBeDrawnNextGUIFrame = false;
        else
            this.ShouldBeDrawnNextGUIFrame = true;

    }

    /// <summary>
    /// Widest width for each of the last 12 game seconds, newest in slot 0. The window uses the
    /// largest of these, so it shrinks only after a long message has been gone for 12 seconds.
    /// </summary>
    private int[] lastMaxWidths = new int[ 12 ];
    private int lastMaxWidthGameSecond = 0;
    protected override bool SubclassPreRender()
    {
        // The width starts at a 100 minimum and gets 20 of padding. For example, a widest message
        // of 240 gives 260, and short messages give 120.
        int maxMax = 100;
        foreach ( IncomingWaveInfo info in Game.Instance.incomingWaveInfo )
        {
            if ( info.MessageWidth > maxMax )
                maxMax = info.MessageWidth;
        }
        
        maxMax += 20;

        if ( this.lastMaxWidthGameSecond < Game.Instance.GameSecond )
        {
            this.lastMaxWidthGameSecond = Game.Instance.GameSecond;
            // Once per game second the history shifts one slot toward the end, dropping the oldest
            // width, and the current width goes into slot 0.
            for ( int i = this.lastMaxWidths.Length - 1; i > 0; i-- )
                this.lastMaxWidths[ i ] = this.lastMaxWidths[ i - 1 ];
            this.lastMaxWidths[ 0 ] = maxMax;
        }
        
        for ( int i = 0; i < this.lastMaxWidths.Length; i++ )
        {
            if ( this.lastMaxWidths[ i ] > maxMax )
                maxMax = this.lastMaxWidths[ i ];
        }

        // The height shows at most 16 rows, at the button set's height per item.
        this.buttonSet.SetWidth( maxMax );
        int height = Game.Instance.incomingWaveInfo.Count;
        if ( height > 16 )
            height = 16;
        this.buttonSet.SetHeight( this.buttonSet.GetHeightPerItem() * height );

        // The button set gets the same list object that PerformPreGUILogic fills, so its rows
        // follow each rebuild.
        this.buttonSet.SetItems( Game.Instance.incomingWaveInfo );


        // Placed at ResourceWindow's left edge, 15 units below its bottom. Because this is set on
        // every render, it follows that window.
        SetPosition( ResourceWindow.Instance.Bounds.x, ResourceWindow.Instance.Bounds.yMax + 15 );

        this.SetFromControls();

        return true;
    }
}
