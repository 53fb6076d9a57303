/*
 * Runs per-turn upkeep and per-frame input polling for the game. On the simulation side, it steps
 * non-unit objects on a planet and recomputes each team's supply on each planet. It also computes
 * AI strength sums and the hack types active there. The supply pass first runs a breadth-first hop
 * count from neutral and non-AI-station planets, and its DistanceFromOtherPlanet result feeds the
 * AI deep-strike check. On the input side, CheckInput rebuilds the active input contexts before
 * checking keys, and CheckMouseInputFromGUI turns Unity GUI events into held-button flags and
 * MouseDown/MouseUp calls.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public partial class Game {
   #region methods
    //Run all the other objects on the provided planet here.
    public void RunOther( Planet planet, bool isFullMoveTurnOther ) {
        // Each outer pass takes one list: pass 0 is moving objects and pass 1 is shots and
        // explosions. Resources are then moved once, inside the last pass.
        List<OtherObject> theseOthers = planet.FgOtherMoving;
        // Two passes, one per list; the switch reassigns theseOthers at the top of each pass
        // because the end of the previous pass left it pointing at the resources list.
        for (int loop = 0; loop < 2; loop++) {
            switch (loop) {
                case 0:
                    theseOthers = planet.FgOtherMoving;
                    break;
                case 1:
                    theseOthers = planet.FgOtherShotsExplosions;
                    break;
                default:
                    return;
            }

            // The statistics count includes moving objects and shots/explosions, but resources are
            // never added to it.
            if ( IsFullStatisticsAndColdStorageTurn )
                NumberOtherMovingObjects += theseOthers.Count;

            if ( DoFullRunOnCurrentTurn ) {
                for (int i = 0; i < theseOthers.Count; i++) {
                    OtherObject otherObject = theseOthers[i];
                    otherObject.MoveOther(false);
                    // Objects flagged for removal are queued in removingOther rather than taken
                    // out of theseOthers here, so this method never shrinks the list it is
                    // indexing.
                    if (otherObject.ToBeRemoved)
                        removingOther.Add(otherObject);
                }
            }

            // Resources are moved only when loop == 1, so they are stepped once per call, after
            // both the moving list and the shots/explosions list.
            theseOthers = planet.FgResources;
            if ( DoFullRunOnCurrentTurn && loop == 1 ) {
                for (int i = 0; i < theseOthers.Count; i++) {
                    OtherObject otherObject = theseOthers[i];
                    otherObject.MoveOther(false);
                    if (otherObject.ToBeRemoved)
                        removingOther.Add(otherObject);
                }
            }
        }
    }


    public void CalculatePlanetsSupply() {
        // Distances are seeded from neutral planets and planets with a non-AI command station,
        // with no friendliness filter and no visibility requirement; DistanceFromOtherPlanet is
        // read below for deep-strike detection.
        FindDistancesFromHumanPlanetsSim(true, 8,
            false, false);
        
        for ( int i = 0; i < planets.Count; i++ ) {
            Planet planet = planets[i];
            // With fog of war off, every planet counts as freshly scouted on every supply pass.
            if ( Options.FowType == FogOfWarType.None )
                planet.LastScoutedGameSecond = Instance.GameSecond;

            // Both flags are rebuilt from scratch below, and only AI rollups can set them again.
            planet.IsAIAwareOfPlayerDeepStrike = false;
            planet.ActivePlayerHackingTypes.Clear();

            for (int teamLoop = 0; teamLoop < planet.TeamUnits.Length; teamLoop++) {
                PlanetUnitRollup rollup = planet.TeamUnits[teamLoop];
                if (rollup == null )
                    continue;
                if ( IsExportingUnitRelativeChart ) {
                    //We want to pretend that there's supply everywhere to get ratings on _everything_ during an export
                    rollup.PlanetHasSupply = true;
                } else if ( planet.IsDestroyed || rollup.EnemySupplyInterferers.Count > 0 )
                    rollup.PlanetHasSupply = false;
                else if ( planet.FgAISupplyJammers.Count > 0 && !rollup.IsAITeam )
                    rollup.PlanetHasSupply = false;
                else {
                    // The checks are ordered by precedence: export override, then destroyed planet
                    // or enemy interferers, then AI jammers (which block only non-AI teams), then
                    // ownership. For example, team 2 on a neutral planet linked to a live team 2
                    // planet gets supply. Links to destroyed planets give none.
                    rollup.PlanetHasSupply = rollup.BasicTeamNumber == Player.PlayerToTeam(planet.ControllingPlayer, true);
                    if ( !rollup.PlanetHasSupply ) {
                        for ( int linkedLoop = 0; linkedLoop < planet.LinkedPlanets.Count; linkedLoop++ ) {
                            Planet linked = planet.LinkedPlanets[linkedLoop];
                            if ( linked.IsDestroyed )
                                continue;
                            if (rollup.BasicTeamNumber == Player.PlayerToTeam(linked.ControllingPlayer, true)) {
                                rollup.PlanetHasSupply = true;
                                break;
                            }
                        }
                    }
                }
                

                if ( rollup.IsAITeam ) {
                    // Strengths are zeroed every pass and summed only when enemy human military
                    // units are present; otherwise both stay zero.
                    rollup.AIAlliedStrength = Mat.Zero;
                    rollup.AIEnemyHumanStrength = Mat.Zero;
                    if ( rollup.EnemyHumanMilitaryUnits.Count > 0 ) {
                        //Only count this if there are actually enemy units present
                        for ( int unitLoop = 0; unitLoop < rollup.AlliedUnits.Count; unitLoop++ )
                            rollup.AIAlliedStrength += rollup.AlliedUnits[unitLoop].GetCurrentStrength(true);
                        for (int unitLoop = 0; unitLoop < rollup.EnemyHumanMilitaryUnits.Count; unitLoop++)
                            rollup.AIEnemyHumanStrength += rollup.EnemyHumanMilitaryUnits[unitLoop].GetCurrentStrength(true);
                    }

                    // The doubled value is the allied sum added to itself, so an allied strength
                    // of 30 gives 60.
                    rollup.AIAlliedStrength2X = rollup.AIAlliedStrength + rollup.AIAlliedStrength;

                    // Deep strike means that enemy human military units are on a planet more than
                    // 4 hops from the nearest seed planet. Unreachable planets keep -1 and never
                    // qualify. The AmbientWarFire modifier and nomad planets suppress the flag.
                    if ( planet.DistanceFromOtherPlanet > 4 && rollup.EnemyHumanMilitaryUnits.Count > 0 &&
                        !Instance.Options.AIMods[(int)AIModifier.AmbientWarFire] && !planet.IsNomad) {
                            planet.IsAIAwareOfPlayerDeepStrike = true;
                    }

                    // Saboteurs are considered only when the planet's controller is on the same
                    // team as player 8.
                    if ( rollup.EnemyHumanSaboteurs.Count > 0 && Player.AreSameTeam(planet.ControllingPlayer, 8)) {
                        for ( int loop = 0; loop < rollup.EnemyHumanSaboteurs.Count; loop++ ) {
                            ForegroundObject saboteurWhoCanHackThisPlanet = rollup.EnemyHumanSaboteurs[loop];
                            // The Contains check keeps each hacker type listed once per planet,
                            // and a type is added only if GetIsHackerActive confirms it for this
                            // planet and saboteur.
                            if ( !planet.ActivePlayerHackingTypes.Contains(saboteurWhoCanHackThisPlanet.UnitData.Immutable.HackerType) &&
                                saboteurWhoCanHackThisPlanet.UnitData.Immutable.HackerType.GetIsHackerActive(planet,
                                    saboteurWhoCanHackThisPlanet)) {
                                        planet.ActivePlayerHackingTypes.Add(saboteurWhoCanHackThisPlanet.UnitData.Immutable.HackerType);
                            }
                        }
                    }
                }
            }
        }
    }

    public void FindDistancesFromHumanPlanetsSim( bool IncludeNeutral, int PlayerToCheckFriendlinessFor, bool PreferFriendliness,
        bool RequireVisibility ) {
            // Visibility is never required when the friendliness player is 8 or higher.
            if ( RequireVisibility && PlayerToCheckFriendlinessFor >= 8 )
                RequireVisibility = false;

        List<Planet> allPlanets = Instance.planets;
        for ( int i = 0; i < allPlanets.Count; i++ ) {
                Planet planet = allPlanets[i];
                if ( planet.IsOffroad ) {
                    planet.HasFriendlyPathToOtherPlanet = false;
                    planet.DistanceFromOtherPlanet = -1;
                }
                // Seeds get distance 0. Every other planet starts at -1, meaning not yet reached,
                // including offroad planets.
                if ((IncludeNeutral && planet.ControllingPlayer < 0) || planet.OrbitalCommandStation != null && 
                    planet.OrbitalCommandStation.UnitData.Player.Type != PlayerType.AI) {
                        planet.DistanceFromOtherPlanet = 0;
                        planet.HasFriendlyPathToOtherPlanet = true;
                } else
                    planet.DistanceFromOtherPlanet = -1;

                // The friendly-path flag starts false for every planet, and only the first flood
                // pass below sets it to true.
                planet.HasFriendlyPathToOtherPlanet = false;
        }

        int curDistance = 0;
        int changesMade = 1;
        // The first flood pass assigns distance d to any unreached neighbour of a planet at
        // distance d-1. For seed A linked to B, which is linked to C, round 1 sets B=1 and round 2
        // sets C=2. Round 3 finds no change and stops with curDistance 3.
        while (changesMade > 0) {
            curDistance++;
            changesMade = 0;

            foreach (Planet planet in allPlanets) {
                // Obstacle and offroad planets are skipped only as sources; as neighbours they can
                // still receive a distance.
                if ( planet.IsObstacle || planet.IsOffroad )
                    continue;
                if ( RequireVisibility && !planet.KnownToHumans() )
                    continue;
                // With PreferFriendliness, planets held by a player above 0 who is not on the
                // given player's team neither spread distance nor receive it.
                if ( PreferFriendliness && planet.ControllingPlayer > 0 && !Player.AreSameTeam(planet.ControllingPlayer, PlayerToCheckFriendlinessFor))
                    continue;

                if (planet.DistanceFromOtherPlanet == curDistance - 1) {
                    foreach (Planet linked in planet.LinkedPlanets) {
                        if ( RequireVisibility && !linked.KnownToHumans() )
                            continue;
                        if ( PreferFriendliness && linked.ControllingPlayer > 0 && !Player.AreSameTeam(linked.ControllingPlayer, PlayerToCheckFriendlinessFor))
                            continue;
                        if (linked.DistanceFromOtherPlanet < 0) {
                            linked.DistanceFromOtherPlanet = curDistance;
                            linked.HasFriendlyPathToOtherPlanet = true;
                            changesMade++;
                        }
                    }
                }
            }
        }


        // The second pass drops the friendliness filter, so planets blocked in the first pass get
        // distances but not the friendly-path flag. It runs at least maxDistanceAllowed rounds
        // even without changes; in the example above, that is 6 rounds.
        int maxDistanceAllowed = curDistance + 3;
        curDistance = 0;
        changesMade = 1;
        while (changesMade > 0 || curDistance < maxDistanceAllowed) {
            curDistance++;
            changesMade = 0;

            foreach (Planet planet in allPlanets) {
                if ( planet.IsObstacle || planet.IsOffroad )
                    continue;
                if ( RequireVisibility && !planet.KnownToHumans() )
                    continue;

                if (planet.DistanceFromOtherPlanet == curDistance - 1) {
                    foreach (Planet linked in planet.LinkedPlanets) {
                        if ( RequireVisibility && !linked.KnownToHumans() )
                            continue;
                        if (linked.DistanceFromOtherPlanet < 0) {
                            linked.DistanceFromOtherPlanet = curDistance;
                            changesMade++;
                        }
                    }
                }
            }
        }
    }


    /// <summary>
    /// A pause request is sent at most once per second, and only while running with no pause
    /// already in progress.
    /// </summary>
    public void PeriodicallyPauseIfNotPausedAlready() {
        if (Instance.RunStatus != RunStatus.Running || HasIssuedPauseCommandSinceFocusWasLost || IsPausing)
            return;

        if ((DateTime.Now - lastPauseAttempted).TotalSeconds < 1.0)
            return;
        lastPauseAttempted = DateTime.Now;

        // The flag is set before sending, so later calls return early until the flag is cleared.
        HasIssuedPauseCommandSinceFocusWasLost = true;
        NetworkClientWrapper.Instance.SendMessageToServer(NetworkMessageType.S_ReportPause, "1");
    }

    /// <summary>
    /// Counts non-obstacle planets that began as homeworlds, minus two, floored at zero: 5 gives 3,
    /// and 1 gives 0.
    /// </summary>
    public int GetOriginalNumberOfHumanHomeworlds() {
        int answer = 0;
        for (int i = 0; i < planets.Count; i++ ) {
            Planet p = planets[i];
            if (p.IsObstacle)
                continue;
            if (!p.WasOriginallyHomePlanet)
                continue;
            answer++;
        }

        answer = answer - 2; //Once for the AI, once for the player
        if ( answer < 0 )
            answer = 0;

        return answer;
    }

    /// <summary>
    /// The sign is kept and the magnitude is mapped. Speeds 1 to 4 scale by 0.6 (4 gives 2.4), and
    /// 5 and above start at 3 and add 1.5 per step (7 gives 6). So there is a jump from 2.4 to 3
    /// between 4 and 5.
    /// </summary>
    public static float TranslateGameSpeedToEffectiveGameSpeed(int speed) {
        bool neg = speed < 0;
        if (neg)
            speed = -speed;

        float answer;

        if (speed == 0)
            answer = 0;
        else if (speed < 5)
            answer = speed * 0.6f;
        else
            answer = 3f + ((speed - 5) * 1.5f);


        if (neg)
            answer = -answer;

        return answer;
    }

    public void CheckInput() {
        //If we've just regained focus and the Steam overlay is active, don't do any input checking
        if (SteamworksController.IsOverlayActive || LoadingWindow.Instance.ShouldBeDrawnNextGUIFrame) {
            ClearAllInputDueToHavingRecentlyRegainedFocus();
            return;
        }


        // Contexts are rebuilt on every call. Base is always on, and all game contexts stay off on
        // the victory screen. An open context menu adds its own context. CheckKeys is called only
        // after the flags are set.
        if (Instance.GameSettings != null && Instance.GameSettings.Bindings != null) {
            for ( int i = 0; i < 14; i++) {
                InputBindings.ActiveInputContexts[i] = false;
            }

            InputBindings.ActiveInputContexts[(int)InputContext.Base] = true;

            if (Instance.RunStatus != RunStatus.Victory) {
                InputBindings.ActiveInputContexts[(int)InputContext.InGame] = true;
                InputBindings.ActiveInputContexts[(int)InputContext.GalaxyView] = ShowGalaxyView;
                InputBindings.ActiveInputContexts[(int)InputContext.PlanetView] = !ShowGalaxyView && LocalCurrentPlanetNonSim != null;
                InputBindings.ActiveInputContexts[(int)InputContext.AnythingSelected] = !ShowGalaxyView && selectedObjs.Count > 0;
                InputBindings.ActiveInputContexts[(int)InputContext.ChampionSelected] = InputBindings.ActiveInputContexts[(int)InputContext.AnythingSelected] &&
                    GetTypeOfChampionSelectedIfThatIsOnlyUnitSelected() != null;
                if (ContextMenuWindow.Instance.ShouldBeDrawnNextGUIFrame && ContextMenuWindow.Instance.Menu != null)
                    InputBindings.ActiveInputContexts[(int)ContextMenuWindow.Instance.Menu.InputContext] = true;
            }
            Instance.GameSettings.Bindings.CheckKeys();
        }

        // These are read from ActiveKeyBinds even when settings or bindings are null, in which
        // case the values left from earlier calls are used.
        ShowAllSelectionCircles = ActiveKeyBinds[(int)KeyBind.SelectionCircles];
        ShowEnergyDisplay = ActiveKeyBinds[(int)KeyBind.EnergyDisplay];
        ShowShipTargetingInfoDisplay = ActiveKeyBinds[(int)KeyBind.TargetingShipDisplay];
    }

    /// <summary>
    /// Returns the hero's unit type only if the first selected unit is a hero ship and every other
    /// selected unit has the same type or is a ship module. For example, a hero plus two modules
    /// returns the hero's type, but a hero plus a fighter returns null.
    /// </summary>
    private ForegroundUnitType GetTypeOfChampionSelectedIfThatIsOnlyUnitSelected() {
        if ( selectedObjs.Count <= 0 )
            return null;
        ForegroundUnitType typeBasis = selectedObjs[0].UnitData;
        if ( !typeBasis.Immutable.IsHeroShip )
            return null;
        for ( int i = 1; i < selectedObjs.Count; i++ ) {
            if (selectedObjs[i].UnitData.Immutable.Type != typeBasis.Immutable.Type && selectedObjs[i].UnitData.Immutable.ShipType != ShipType.ShipModule)
                return null;
        }

        return typeBasis;
    }

    /// <summary>
    /// Wipes context flags, key binds, GUI alias activations, Unity's input axes and raw key
    /// states, so no key appears held after focus returns.
    /// </summary>
    public void ClearAllInputDueToHavingRecentlyRegainedFocus() {
        for ( int i = 0; i < 14; i++) {
            InputBindings.ActiveInputContexts[i] = false;
        }

        for ( int i = 0; i < ActiveKeyBinds.Length; i++ ) {
            ActiveKeyBinds[i] = false;
        }

        KeyBindsActivatedByGUIAliasLastFrame.Clear();

        UnityEngine.Input.ResetInputAxes();
        for ( int i = 0; i < ActiveKeyboardKeyCodes.Length; i++ ) {
            ActiveKeyboardKeyCodes[i] = false;
        }
    }

    public void CheckMouseInputFromGUI() {
        // The mouse position is rounded to whole pixels before being passed to the mouse tracker.
        // MouseMove runs for every event, and the scroll delta is negated before it is passed on.
        int x = Mathf.RoundToInt( Event.current.mousePosition.x );
        int y = Mathf.RoundToInt(Event.current.mousePosition.y);
        ZenmevelMouseInput.NonGUIInstance.Update(x, y);

        MouseMove();
        if (Event.current.type == EventType.ScrollWheel) {
            float val = -Event.current.delta.y;
            if (val != 0f)
                Instance.MouseWheel(val);
        }

        // Everything below needs a mouse event, so keyboard and scroll events stop here.
        if (Event.current.isMouse == false)
            return;
        // A press counts only when the pointer is outside any GUI window on both this update and
        // the previous one, so clicks that start on a window never reach MouseDown.
        if (Event.current.type == EventType.MouseDown &&
            !ZenmevelMouseInput.NonGUIInstance.InsideGUIWindow &&
            !ZenmevelMouseInput.NonGUIInstance.PreviousUpdateWasInsideGUIWindow &&
            ZenmevelMouseInput.NonGUIInstance.ForGUI_GetClickType() != ClickType.Unrecognized) {
                switch (ZenmevelMouseInput.NonGUIInstance.ForGUI_GetClickType()) {
                    case ClickType.Left:
                        ZenmevelMouseInput.NonGUIInstance.LeftBeingHeldDown = true;
                        break;
                    case ClickType.Right:
                        ZenmevelMouseInput.NonGUIInstance.RightBeingHeldDown = true;
                        break;
                    case ClickType.Middle:
                        ZenmevelMouseInput.NonGUIInstance.MiddleBeingHeldDown = true;
                        break;
                }
                MouseDown( ZenmevelMouseInput.NonGUIInstance.ForGUI_GetClickType(), Event.current.clickCount > 1);
        }

        if (Event.current.type == EventType.MouseUp &&
            ZenmevelMouseInput.NonGUIInstance.ForGUI_GetClickType() != ClickType.Unrecognized)
        {
            // A release outside an expanded dropdown only closes it. The held flag stays set and
            // MouseUp is not called for that release.
            if ( ZenmevelGUIManager.Instance.ExpandedDropdown != null && !ZenmevelGUIManager.Instance.ExpandedDropdownWindowBounds.Contains( ZenmevelMouseInput.NonGUIInstance.ScreenPoint.ToVector2() ) ) {
                ZenmevelGUIManager.Instance.CloseExpandedDropdownAndActiveTextbox();
            } else {
                switch ( ZenmevelMouseInput.NonGUIInstance.ForGUI_GetClickType() ) {
                    case ClickType.Left:
                        ZenmevelMouseInput.NonGUIInstance.LeftBeingHeldDown = false;
                        break;
                    case ClickType.Right:
                        ZenmevelMouseInput.NonGUIInstance.RightBeingHeldDown = false;
                        break;
                    case ClickType.Middle:
                        ZenmevelMouseInput.NonGUIInstance.MiddleBeingHeldDown = false;
                        break;
                }
                
                // The last argument tells MouseUp whether the pointer was over a GUI window now or
                // on the previous update.
                MouseUp( ZenmevelMouseInput.NonGUIInstance.ForGUI_GetClickType(), Event.current.clickCount > 1, ZenmevelMouseInput.NonGUIInstance.InsideGUIWindow || ZenmevelMouseInput.NonGUIInstance.PreviousUpdateWasInsideGUIWindow );
            }
        }
    }


    /// <summary>
    /// Unlike the focus-regain reset, this keeps input contexts, GUI alias activations and Unity
    /// axes, and clears only key binds up to MAX_KEYBIND and raw key states.
    /// </summary>
    public void ClearKeyDowns() {
        for (int i = 0; i < (int)KeyBind.MAX_KEYBIND; i++) {
            ActiveKeyBinds[i] = false;
        }
        for (int i = 0; i < ActiveKeyboardKeyCodes.Length; i++) {
            ActiveKeyboardKeyCodes[i] = false;
        }
    }

    /// <summary>
    /// The body is empty, so calling this has no effect.
    /// </summary>
    public void OnAnyKeyDown() {

    }
    #endregion

}
