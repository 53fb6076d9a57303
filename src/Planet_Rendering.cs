/*
 * Draws one planet on the galaxy map, or on the lobby map when IsForLobby is set, by queuing
 * images and delayed GUI text on the given UnityRenderer. The method first decides whether the
 * planet is drawn at all, loading and caching the bonus ship icon along the way. It then draws the
 * flare, the base image and an ownership overlay picked from the planet's home, offroad, nomad or
 * destroyed state. Outside the lobby it adds the priority label, the tech level image, the
 * dangerous AI ship count and one count label chosen by the galaxy display mode and filter. It
 * writes back ShowGalaxyTextAbove and the two cached bonus ship images.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Zenmevel.Universal;

    public partial class Planet
    {
        /// <summary>
        /// R receives every draw call; the text calls are queued as delayed GUI text rather than
        /// drawn at once. IsForLobby changes which early returns apply, which overlay images are
        /// picked and how they are tinted, and it skips every text label below the ownership
        /// overlay except the hover flag.
        /// </summary>
        public void RenderGalaxyView(UnityRenderer R, bool IsForLobby)
        {
            // Offroad planets are skipped whenever the offroad scenario has no champion players,
            // before any image caching or visibility test, so such a planet never gets its bonus
            // ship icon loaded here.
            if (IsOffroad &&
                !OffroadScenarioLogic.Instance.GetDoesGameHaveAnyChampionPlayers())
                return; //don't render the offroad ones

            // The bonus ship icon and border are loaded only once: after a successful load
            // StartingBonusShipTypeImage is non-null, so later frames skip this block. Planets
            // whose StartingBonusShipType is None never enter it.
            if (StartingBonusShipType != ShipType.None &&
                this.StartingBonusShipTypeImage == null)
            {
                // The prototype table is indexed by the enum's integer value, and the animator's
                // far zoom image name is the base path for both the icon and the border image.
                string imageName = DatabaseContent.FgTriangleAndBonusPrototypes[(int)StartingBonusShipType].UnitData.Immutable.Animator.FarZoomImageName;
                // The 32-pixel "/Icon32" variant is tried first with clamped wrapping. Whether it
                // loads decides which size family both the icon and the border come from.
                GameImage img = Game.Instance.GetGameImage(imageName + "/Icon32", TextureWrapMode.Clamp);
                if (img != null)
                {
                    // Found the small variant, so the border is taken from the matching
                    // "/Border32" image to keep the pair the same size.
                    this.StartingBonusShipTypeImage = img;
                    this.StartingBonusShipTypeBorderImage = Game.Instance.GetGameImage(imageName + "/Border32", TextureWrapMode.Clamp);
                }
                else
                {
                    // No small variant exists, so both the icon and the border fall back to the
                    // plain "/Icon" and "/Border" names.
                    this.StartingBonusShipTypeImage = Game.Instance.GetGameImage(imageName + "/Icon", TextureWrapMode.Clamp);
                    this.StartingBonusShipTypeBorderImage = Game.Instance.GetGameImage(imageName + "/Border", TextureWrapMode.Clamp);
                }
                // Only the icon is tested after the fallback; if neither name produced an image,
                // rendering stops with an exception naming the ship type instead of drawing
                // without an icon.
                if (this.StartingBonusShipTypeImage == null)
                    throw new Exception("Lobby image for " + this.StartingBonusShipType + " is null!");
            }
            // Visibility gate for planets humans do not know about. Such a planet returns unless
            // it is removed from the game and not a nomad, or it is drawn in the lobby and has a
            // bonus ship. Example: unknown, not removed, lobby, bonus ship set goes on; the same
            // planet in game returns; unknown, removed and not nomad goes on in both cases.
            if (!KnownToHumans())
            {
                if (!IsRemovedFromGame || IsNomad)
                {
                    if (StartingBonusShipType == ShipType.None ||
                        !IsForLobby)
                        return;
                }
            }
            // Obstacles are never drawn in the lobby, even though the checks above let them
            // through.
            if (IsForLobby &&
                IsObstacle)
                return;


            // Every image, text offset and the mouse hover test below are placed relative to this
            // display center.
            ZenmevelPoint center = DisplayOnly_EffectiveGalaxyLocationCenter;
            
            // Any event flare creator on the planet draws one fixed flare image on the circles
            // layer, which sits under the planet image layers used below.
            if (FgEventFlareCreators != null &&
                FgEventFlareCreators.Count > 0)
            {
                R.DrawImage(Flare.flareImages[3], center.X, center.Y, DrawFrom.CenterScreen, DrawLayer.GalaxyViewPlanetCircles);
            }
            // At most one flare is drawn: flares from players not on the local UI player's team
            // are skipped, and the break stops after the first one that matches, even when later
            // flares would also match.
            if (Flares != null)
            {
                foreach (Flare flare in Flares)
                {
                    if (!Player.AreSameTeam(flare.FromPlayer, Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor)))
                        continue;
                    flare.RenderGalaxy(R);
                    break;
                }
            }
            // The base image uses its own preferred shader. Obstacles rotate by
            // GalaxyRotationDegreesNonSim while other planets are drawn unrotated, though the
            // overlays below do rotate.
            if (Image != null)
            {
                R.DrawImage(Image, center.X, center.Y, ColorMath.White, Image.PreferredShader,
                    IsObstacle ? GalaxyRotationDegreesNonSim : 0f, DrawFrom.CenterScreen, DrawLayer.GalaxyViewPlanetsMain);
            }

            // Wave tally for the tint and the Incoming_Waves label. Nothing is added when
            // AIMods[7] is set or when the human team has no warp detector here, and cross-planet
            // attacks are always left out. A soonest second of -1 means no wave was counted.
            int waveShipCount = 0;
            bool canSeeWave = this.DoesHumanTeamHaveWarpDetectorHere();
            int soonestGameSecondMeaningfulWaveShipsCouldBeArriving = -1;
            if (!Game.Instance.Options.AIMods[7])
            {
                // Example: waves of 10 ships emerging at second 300 and 5 ships at second 240 give
                // waveShipCount 15 and a soonest second of 240.
                for (int i = 0; i < InboundWaves.Count; i++)
                {
                    InboundWave w = InboundWaves[i];
                    if (!w.IsCrossPlanetAttack)
                    {
                        if (canSeeWave)
                        {
                            waveShipCount += w.TotalShipsInWave;
                            // Keeps the minimum emerge second; the -1 test lets the first counted
                            // wave replace the empty marker.
                            if (soonestGameSecondMeaningfulWaveShipsCouldBeArriving == -1 ||
                                soonestGameSecondMeaningfulWaveShipsCouldBeArriving > w.GameSecondToEmerge)
                                soonestGameSecondMeaningfulWaveShipsCouldBeArriving = w.GameSecondToEmerge;
                        }
                    }
                }
            }
            // The tint for the ownership image starts white and turns red when the planet is
            // likely to reinforce and is known to humans; this never applies in the lobby.
            bool isAboutToHaveEnemiesArrive = IsForLobby == false && IsLikelyToReinforce;
            UnityEngine.Color colorForImage = ColorMath.White;
            if (isAboutToHaveEnemiesArrive && KnownToHumans())
                colorForImage = ColorMath.Red;
            // Checked after the reinforcement test so a visible wave overrides it: black in the
            // alternate building color mode, red otherwise.
            if (waveShipCount > 0 && KnownToHumans())
            {
                if (Circle.UseAltColorForBuilding)
                    colorForImage = ColorMath.Black;
                else
                    colorForImage = ColorMath.Red;
            }
            // Obstacles get none of the overlays or labels that follow; only the flare and base
            // image above are drawn for them.
            if (!this.IsObstacle)
            {
                // Both branches run the same test: the mouse screen point counts as hovering when
                // its approximate distance from the center is within GalaxyRadius. The result is
                // stored on the planet as ShowGalaxyTextAbove.
                if (IsForLobby)
                {
                    ShowGalaxyTextAbove = Mat.ApproxDistanceBetweenPointsFast(ZenmevelMouseInput.NonGUIInstance.ScreenPoint, center
                        , GalaxyRadius) <= GalaxyRadius;
                }
                else
                {
                        ShowGalaxyTextAbove = Mat.ApproxDistanceBetweenPointsFast( ZenmevelMouseInput.NonGUIInstance.ScreenPoint, center
                            , GalaxyRadius) <= GalaxyRadius;
                }
                // IsFiredOnDrawSkip suppresses only the ownership overlay; the notes icon and the
                // labels after this block are still drawn.
                if (!IsFiredOnDrawSkip)
                {
                    // Three overlay cases, tried in order: a lobby planet with a cached bonus icon
                    // draws the icon tinted in the owner's color plus a yellow border one layer
                    // above; a planet with a command station and a non-white owner color draws a
                    // body image and a mask; anything else draws a single small image.
                    if (StartingBonusShipTypeImage != null &&
                        IsForLobby)
                    {
                        UnityEngine.Color color = this.ControllingPlayerColor;
                        R.DrawImage(this.StartingBonusShipTypeImage, center.X, center.Y,
                            color, ShaderType.Normal,
                            0, DrawFrom.CenterScreen, DrawLayer.GalaxyViewPlanetsOverlay1);
                        R.DrawImage(this.StartingBonusShipTypeBorderImage, center.X, center.Y,
                            ColorMath.Yellow, ShaderType.Normal,
                            0, DrawFrom.CenterScreen, DrawLayer.GalaxyViewPlanetsOverlay2);
                    }
                    else if (OrbitalCommandStation != null &&
                        ControllingPlayerColor != ColorMath.White)
                    {
                        // A planet counts as the main home if its command station is flagged as an
                        // AI home station or is of the home station type.
                        bool isHomeMain = OrbitalCommandStation.UnitData.Immutable.IsAIHomeCommandStation
                            || OrbitalCommandStation.UnitData.Immutable.Type == ForegroundObjectType.OrbitalCommandStationHome;

                        GameImage firstImage;
                        // In the lobby the home flag is ignored, so a home planet shows the
                        // regular, offroad or nomad image like any other.
                        if (IsForLobby)
                        {
                            if (IsOffroad)
                                firstImage = GalaxyOffroadImage;
                            else if (IsNomad)
                                firstImage = GalaxyNomadImage;
                            else
                                firstImage = GalaxyImage;
                        }
                        else
                        {
                            // In game the home image takes precedence over the offroad and nomad
                            // images.
                            if (isHomeMain)
                                firstImage = GalaxyHomeImage;
                            else if (IsOffroad)
                                firstImage = GalaxyOffroadImage;
                            else if (IsNomad)
                                firstImage = GalaxyNomadImage;
                            else
                                firstImage = GalaxyImage;
                        }
                        // The first image carries colorForImage, so the reinforcement and wave
                        // tints show on this layer. It rotates with the galaxy rotation on
                        // Overlay1.
                        R.DrawImage(firstImage, center.X, center.Y,
                            colorForImage, firstImage.PreferredShader,
                            GalaxyRotationDegreesNonSim, DrawFrom.CenterScreen, DrawLayer.GalaxyViewPlanetsOverlay1);


                        // The second image is a mask tinted with the controlling player's color
                        // and drawn on Overlay2, above the first image. It follows the same home,
                        // offroad and nomad order as the first image.
                        GameImage secondImage;
                        if (IsForLobby)
                        {
                            if (IsOffroad)
                                secondImage = null; //static background now
                            else if (IsNomad)
                                secondImage = GalaxyNomadMaskImage;
                            else
                                secondImage = GalaxyMaskImage;
                        }
                        else
                        {
                            if (isHomeMain)
                                secondImage = GalaxyHomeMaskImage;
                            else if (IsOffroad)
                                secondImage = null; //static background now
                            else if (IsNomad)
                                secondImage = GalaxyNomadMaskImage;
                            else
                                secondImage = GalaxyMaskImage;
                        }
                        // Offroad planets leave secondImage null, so only the first image is drawn
                        // for them.
                        if (secondImage != null)
                            R.DrawImage(secondImage, center.X, center.Y,
                                this.ControllingPlayerColor, secondImage.PreferredShader,
                                GalaxyRotationDegreesNonSim, DrawFrom.CenterScreen, DrawLayer.GalaxyViewPlanetsOverlay2);
                    }
                    else
                    {
                        // In the lobby, owners numbered 0 to 7 replace the reinforcement and wave
                        // tint with their own color; other owner numbers keep colorForImage.
                        if (IsForLobby &&
                            this.ControllingPlayer >= 0 && this.ControllingPlayer < 8)
                            colorForImage = ControllingPlayerColor;

                        GameImage gImage;
                        // Destroyed planets take precedence over the offroad and nomad variants of
                        // the small image.
                        if (IsRemovedFromGame)
                            gImage = GalaxyDestroyedImage;
                        else if (IsOffroad)
                            gImage = GalaxyOffroadSmallImage;
                        else if (IsNomad)
                            gImage = GalaxyNomadSmallImage;
                        else
                            gImage = GalaxySmallImage;

                        // A lobby planet that is not a valid starting position is always drawn
                        // white, overriding both the owner color and the tint chosen above.
                        R.DrawImage(gImage, center.X, center.Y,
                            IsForLobby && !IsValidStartingPosition ? ColorMath.White : colorForImage, gImage.PreferredShader,
                            GalaxyRotationDegreesNonSim, DrawFrom.CenterScreen, DrawLayer.GalaxyViewPlanetsOverlay1);
                    }
                }

                // A non-empty Notes string draws the warp icon offset right and up by
                // DisplayOnly_MAX_ALTERNATE_GALAXY_LAYOUTS, using the additive double shader. It
                // is yellow in the alternate building color mode and orange otherwise.
                if (this.Notes != String.Empty && !IsForLobby)
                {
                    R.DrawImage(WarpIconImage, center.X + DisplayOnly_MAX_ALTERNATE_GALAXY_LAYOUTS, center.Y - DisplayOnly_MAX_ALTERNATE_GALAXY_LAYOUTS
                        , Circle.UseAltColorForBuilding ? ColorMath.Yellow : ColorMath.Orange
                        , ShaderType.AdditiveDouble,
                        GalaxyRotationDegreesNonSim, DrawFrom.CenterScreen, DrawLayer.GalaxyViewPlanetsOverlay3);
                }

                // PlanetPriorities is indexed by player number. This lookup runs in the lobby as
                // well, even though only the in-game branch uses myPriority.
                int localPlayerNumber = Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);
                int myPriority = PlanetPriorities[localPlayerNumber];
                if (!IsForLobby)
                {
                    // The planet counts as scouted enough if it was ever scouted, or if the fog of
                    // war setting is None or keeps planet ownership always visible.
                    bool scoutedEnough = LastScoutedGameSecond > 0 ||
                        Game.Instance.Options.FowType == FogOfWarType.None ||
                        Game.Instance.Options.FowType == FogOfWarType.PlanetOwnershipAlwaysVisible;
                    // A negative priority shows no label. The value also indexes
                    // PlanetPriorityColorsInner, so any priority shown has to be within that
                    // array's range.
                    if (myPriority >= 0)
                    {
                        // The x offset uses PLANET_DATA_VERSION as it stands, placing the priority
                        // label left of center and 16 units above it.
                        R.DrawDelayedGUITextAutosized("" + Language.Current.GetValue("CursorPriority") + myPriority, center.X - PLANET_DATA_VERSION, center.Y - 16, 1000, AnchorLocation.DownLeft,
                            PlanetPriorityColorsInner[myPriority],
                            FontType.TinyBold,DrawIn.ScreenUnits, 6);
                    }

                    // The tech level image is considered for owners numbered 8 or higher, or for
                    // any owner above 0 while a tutorial runs, and only once the planet is scouted
                    // enough.
                    if (ControllingPlayer >= 8 || (Game.Instance.CurrentTutorial != null && ControllingPlayer > 0))
                    {
                        if (scoutedEnough)
                        {
                            // Shown only when the AI tech level is above 2, an upgrade amount was
                            // applied, or the planet is a player's home; a level 1 or 2 planet
                            // with no upgrade shows nothing.
                            if (AIOriginalTechLevel > 2 || AIUpgradeTechLevelAmount > 0 || PlayerHomePlanet >= 0)
                            {
                                int showTechLevel = AIOriginalTechLevel;
                                // Player home planets always show the image at index 5 regardless
                                // of their AI tech level; other planets index ShipLevelImages by
                                // their original tech level.
                                if (PlayerHomePlanet >= 0)
                                    showTechLevel = 5;
                                GameImage skullers = ForegroundObject.ShipLevelImages[showTechLevel];
                                R.DrawImage(skullers, center.X - 16, center.Y - 4,
                                    DrawFrom.UpperLeftScreen, DrawLayer.GalaxyViewPlanetsOverlay3);
                            }
                        }
                    }
                    // TeamUnits[0] supplies every human-allied list used below: scouts, non-blind
                    // units, transports, starships, constructors and mobile military. PlayerUnits
                    // gives the local player's own lists.
                    PlanetUnitRollup enemyAirUnits = this.TeamUnits[0];
                    PlanetUnitHumanRollup myAirUnits = PlayerUnits[localPlayerNumber];
                    bool isOrAllied = Player.AreSameTeam(ControllingPlayer,
                            Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor)) ;
                    // The dangerous AI ship count is shown when the local player is on the owner's
                    // team or human-allied scouts are present here.
                    if (isOrAllied ||
                        enemyAirUnits.HumanAlliedScouts.Count > 0)
                    {
                        string locationToUse = string.Empty;
                        bool useStrength = false;
                        // Only the MobileMilitaryFirepower filter switches this count to strength
                        // and adds the strength prefix; every other filter counts ships.
                        switch (Game.Instance.GalaxyFilter)
                        {
                            case GalaxyDisplayFilter.MobileMilitaryFirepower:
                                useStrength = true;
                                locationToUse = Language.StrengthPrefix;
                                break;
                        }
                        long aiAttackShipCount = GetDangerousAIShipCount(useStrength);
                        string locationToActuallyShow = null;
                        // In count mode, ships held in barracks or carriers are appended in
                        // parentheses. Example: 12 dangerous ships with 4 contained show "12 (4)";
                        // with none contained the label is just "12".
                        if (!useStrength )
                        {
                            long totalAttackShipsHere = GetCountOfDangerousAIShipsInBarracksOrCarriers();
                            if(totalAttackShipsHere > 0)
                                locationToActuallyShow = locationToUse + aiAttackShipCount + " (" + totalAttackShipsHere + ")";
                        }
                        if(locationToActuallyShow == null)
                            locationToActuallyShow = locationToUse + aiAttackShipCount;
                        // The label needs a positive main count, so a planet whose only dangerous
                        // ships are contained shows nothing.
                        if (aiAttackShipCount > 0)
                            R.DrawDelayedGUITextAutosized(locationToActuallyShow, center.X, center.Y + DisplayOnly_MAX_ALTERNATE_GALAXY_LAYOUTS, 1000, AnchorLocation.Down,
                                ColorMath.LightRed,FontType.SmallInfo,DrawIn.ScreenUnits, 6);
                    }

                    // FindShips input mode replaces every display mode label with the find count.
                    // Example: FindCount 3 and TransportFindCount 2 show "3 (2)". The color
                    // depends on whether this planet is the selected find and on the alternate
                    // building color mode.
                    if (Game.Instance.InputMode == InputMode.FindShips)
                    {
                        if (FindCount > 0 || TransportFindCount > 0)
                        {
                            string findText = "" + FindCount + (TransportFindCount > 0 ? " (" + TransportFindCount + ")" : String.Empty);
                            R.DrawDelayedGUITextAutosized(findText, center.X - 3, center.Y - 16, 1000, AnchorLocation.DownLeft,
                                this.IsFindSelected ? (Circle.UseAltColorForBuilding ? ColorMath.LightGreen : ColorMath.White) :
                                (Circle.UseAltColorForBuilding ? ColorMath.White : ColorMath.LightOrange),FontType.SmallInfo,DrawIn.ScreenUnits, 6);
                        }
                    }
                    else
                    {
                        // The filter is copied into a local because the mobile military cases
                        // below rewrite it, while Game.Instance.GalaxyFilter itself stays
                        // unchanged.
                        int localPlayerNumberToConsider = Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);
                        GalaxyDisplayFilter filter = Game.Instance.GalaxyFilter;
                        bool considerOwningPlayer = true;
                        bool strengthMode = false;
                        string strengthPrefixToUse = String.Empty;
                        bool onlyMobileMilitary = false;
                        // Every firepower filter turns on strength mode, the strength prefix and
                        // the mobile military restriction for ships counted inside transports.
                        switch (filter)
                        {
                            case GalaxyDisplayFilter.AllFirepower:
                            case GalaxyDisplayFilter.MyFirepower:
                            case GalaxyDisplayFilter.AlliedFirepower:
                            case GalaxyDisplayFilter.MyAndAlliedFirepower:
                            case GalaxyDisplayFilter.MobileMilitaryFirepower:
                                onlyMobileMilitary = true;
                                strengthMode = true;
                                strengthPrefixToUse = Language.StrengthPrefix;
                                break;
                        }

                        // Defaults: the local player's units and all non-blind human-allied units.
                        // The mobile military filters replace both lists below.
                        List<ForegroundObject> humanSquadron = myAirUnits.Units;
                        List<ForegroundObject> humanOrAlliedSquadron = enemyAirUnits.HumanAlliedNonBlind;
                        // considerOwningPlayer narrows by owner: My filters need the local player
                        // as owner, Allied filters need a teammate other than the local player,
                        // and MyAndAllied filters need any teammate. All other filters leave it
                        // true.
                        switch (filter)
                        {
                            case GalaxyDisplayFilter.MyUnits:
                            case GalaxyDisplayFilter.MyFirepower:
                                considerOwningPlayer = ControllingPlayer == localPlayerNumberToConsider;
                                break;
                            case GalaxyDisplayFilter.AlliedUnits:
                            case GalaxyDisplayFilter.AlliedFirepower:
                                considerOwningPlayer = ControllingPlayer != localPlayerNumberToConsider &&
                                    Player.AreSameTeam(ControllingPlayer, localPlayerNumberToConsider);
                                break;
                            case GalaxyDisplayFilter.MyAndAlliedUnits:
                            case GalaxyDisplayFilter.MyAndAlliedFirepower:
                                considerOwningPlayer = Player.AreSameTeam(ControllingPlayer, localPlayerNumberToConsider);
                                break;
                            // The mobile military filters swap in the unofficial mobile military
                            // lists and then rewrite the local filter to AllUnits or AllFirepower,
                            // so later filter tests treat them as the All filters.
                            case GalaxyDisplayFilter.MobileMilitaryUnits:
                                onlyMobileMilitary = true;
                                humanSquadron = myAirUnits.HumanMyUnofficialMobileMilitary ;
                                humanOrAlliedSquadron = enemyAirUnits.HumanAlliedUnofficialMobileMilitary;
                                filter = GalaxyDisplayFilter.AllUnits;
                                break;
                            case GalaxyDisplayFilter.MobileMilitaryFirepower:
                                onlyMobileMilitary = true;
                                humanSquadron = myAirUnits.HumanMyUnofficialMobileMilitary;
                                humanOrAlliedSquadron = enemyAirUnits.HumanAlliedUnofficialMobileMilitary;
                                filter = GalaxyDisplayFilter.AllFirepower;
                                break;
                        }
                        FInt humanSquadronCount = Mat.Zero;
                        FInt enemySquadronCount = Mat.Zero;

                        // Only the local player's units with a Normal action status are counted,
                        // either as 1 each or by current strength in strength mode.
                        for (int i = 0; i < humanSquadron.Count; i++)
                        {
                            if (humanSquadron[i].ActionStatus == ActionStatus.Normal)
                            {
                                if (strengthMode)
                                    humanSquadronCount += humanSquadron[i].GetCurrentStrength(false);
                                else
                                    humanSquadronCount += 1;
                            }
                        }
                        // The human-allied list is counted with no action status check.
                        for (int i = 0; i < humanOrAlliedSquadron.Count; i++)
                        {
                            if (strengthMode)
                                enemySquadronCount += humanOrAlliedSquadron[i].GetCurrentStrength(false);
                            else
                                enemySquadronCount += 1;
                        }
                        // Subtracting the local player's share leaves the other allies' share.
                        // Example: an allied strength of 50 including 20 of the local player's
                        // leaves 30 in enemySquadronCount.
                        enemySquadronCount -= humanSquadronCount;


                        // The fixed-point totals are converted to ints for display and for the
                        // greater-than-zero tests.
                        int humanSquadronCounter = humanSquadronCount.IntValue;
                        int enemySquadronCounter = enemySquadronCount.IntValue;


                        // Each display mode draws at most one label at the same spot, 3 units left
                        // of center and 16 above, anchored down-left, except the colored asteroid
                        // parts and the two helper-rendered modes.
                        switch (Game.Instance.GalaxyDisplay)
                        {
                            case GalaxyDisplayMode.My_Ships:
                                // My_Ships counts contained objects owned by the local player
                                // inside possible transports. Containers with a null
                                // TransportObjects list are skipped, and the mobile military
                                // restriction drops ships not flagged as unofficial mobile
                                // military.
                                FInt myUnitsInTransportsCount = Mat.Zero;
                                foreach (ForegroundObject obj in enemyAirUnits.HumanPossiblyContainedInTransports)
                                {
                                    if (obj.TransportObjects == null)
                                        continue;
                                    foreach (ForegroundObject transportObj in obj.TransportObjects)
                                    {
                                        if (onlyMobileMilitary &&
                                            !transportObj.UnitData.Immutable.IsUnofficialMobileMilitary)
                                            continue;
                                        if (transportObj.UnitData.PlayerNumber == localPlayerNumberToConsider)
                                        {
                                            if (strengthMode)
                                                myUnitsInTransportsCount += transportObj.GetCurrentStrength(false);
                                            else
                                                myUnitsInTransportsCount += 1;
                                        }
                                    }
                                }
                                int myUnitsInTransportsCounter = myUnitsInTransportsCount.IntValue;

                                // Example: 8 squadron units and 3 in transports show "8 (3)", with
                                // the strength prefix before each number in strength mode. The
                                // label appears if either count is positive.
                                if (humanSquadronCounter > 0 || myUnitsInTransportsCounter > 0)
                                    R.DrawDelayedGUITextAutosized("" + (strengthMode ? strengthPrefixToUse : string.Empty) + humanSquadronCounter + (myUnitsInTransportsCounter > 0 ? " (" + (strengthMode ? strengthPrefixToUse : string.Empty) + myUnitsInTransportsCounter + ")" : String.Empty),
                                        center.X - 3, center.Y - 16, 1000,
                                        AnchorLocation.DownLeft, ColorMath.YouBlue,FontType.SmallInfo,DrawIn.ScreenUnits, 6);
                                break;
                            case GalaxyDisplayMode.Allied_Ships:
                                // Allied_Ships is the mirror case: contained objects not owned by
                                // the local player are counted, and the main number is the
                                // allies-only enemySquadronCounter.
                                FInt enemyUnitsInTransportCount = Mat.Zero;
                                foreach (ForegroundObject obj in enemyAirUnits.HumanPossiblyContainedInTransports)
                                {
                                    if (obj.TransportObjects == null)
                                        continue;
                                    foreach (ForegroundObject transportObj in obj.TransportObjects)
                                    {
                                        if (onlyMobileMilitary &&
                                            !transportObj.UnitData.Immutable.IsUnofficialMobileMilitary)
                                            continue;
                                        if (transportObj.UnitData.PlayerNumber != localPlayerNumberToConsider)
                                        {
                                            if (strengthMode)
                                                enemyUnitsInTransportCount += transportObj.GetCurrentStrength(false);
                                            else
                                                enemyUnitsInTransportCount += 1;
                                        }
                                    }
                                }
                                int enemyUnitsInTransportsCounter = enemyUnitsInTransportCount.IntValue;

                                if (enemySquadronCounter > 0 || enemyUnitsInTransportsCounter > 0)
                                    R.DrawDelayedGUITextAutosized("" + (strengthMode ? strengthPrefixToUse : string.Empty) + enemySquadronCounter
                                        + (enemyUnitsInTransportsCounter > 0 ? " (" + (strengthMode ? strengthPrefixToUse : string.Empty) + enemyUnitsInTransportsCounter
                                        + ")" : String.Empty), center.X - 3, center.Y - 16, 1000,
                                    AnchorLocation.DownLeft, ColorMath.AlliesYellow,FontType.SmallInfo,DrawIn.ScreenUnits, 6);
                                break;
                            case GalaxyDisplayMode.My_And_Allied_Ships:
                                // My_And_Allied_Ships counts every contained object regardless of
                                // owner and shows the sum of both squadron counters.
                                FInt allUnitsInTransportCount = Mat.Zero;
                                foreach (ForegroundObject obj in enemyAirUnits.HumanPossiblyContainedInTransports)
                                {
                                    if (obj.TransportObjects == null)
                                        continue;
                                    foreach (ForegroundObject transportObj in obj.TransportObjects)
                                    {
                                        if (onlyMobileMilitary &&
                                            !transportObj.UnitData.Immutable.IsUnofficialMobileMilitary)
                                            continue;
                                        if (strengthMode)
                                            allUnitsInTransportCount += transportObj.GetCurrentStrength(false);
                                        else
                                            allUnitsInTransportCount += 1;
                                    }
                                }
                                int allUnitsInTransportsCounter = allUnitsInTransportCount.IntValue;

                                if (enemySquadronCounter > 0 || humanSquadronCounter > 0 || allUnitsInTransportsCounter > 0)
                                    R.DrawDelayedGUITextAutosized("" + (strengthMode ? strengthPrefixToUse : string.Empty) + (enemySquadronCounter + humanSquadronCounter)
                                        + (allUnitsInTransportsCounter > 0 ? " (" + (strengthMode ? strengthPrefixToUse : string.Empty) + allUnitsInTransportsCounter + ")" : String.Empty),
                                        center.X - 3, center.Y - 16, 1000,
                                    AnchorLocation.DownLeft, humanSquadronCounter == 0 ? ColorMath.AlliesYellow : ColorMath.YouBlue,FontType.SmallInfo,DrawIn.ScreenUnits, 6);
                                break;
                            case GalaxyDisplayMode.Scouts_And_Missiles:
                                // Counts human-allied mobile scouts flagged for listings. My
                                // filters replace the total with the local player's count, and
                                // Allied filters subtract it. Example: 5 allied scouts with 2 mine
                                // show 3 under an Allied filter. Mobile military filters,
                                // rewritten to All above, keep the full count.
                                int totalCount = 0;
                                //both factions
                                for (int i = 0; i < enemyAirUnits.HumanAlliedMobileScouts.Count; i++)
                                {
                                    if (enemyAirUnits.HumanAlliedMobileScouts[i].UnitData.Immutable.IsScoutForListings)
                                        totalCount++;
                                }
                                switch (filter)
                                {
                                    case GalaxyDisplayFilter.MyUnits:
                                    case GalaxyDisplayFilter.MyFirepower:
                                        totalCount = 0;
                                        for (int i = 0; i < myAirUnits.HumanMyMobileScouts.Count; i++)
                                        {
                                            if (myAirUnits.HumanMyMobileScouts[i].UnitData.Immutable.IsScoutForListings)
                                                totalCount++;
                                        }
                                        break;
                                    case GalaxyDisplayFilter.AlliedUnits:
                                    case GalaxyDisplayFilter.AlliedFirepower:
                                        for (int i = 0; i < myAirUnits.HumanMyMobileScouts.Count; i++)
                                        {
                                            if (myAirUnits.HumanMyMobileScouts[i].UnitData.Immutable.IsScoutForListings)
                                                totalCount--;
                                        }
                                        break;
                                }
                                if (totalCount > 0)
                                    R.DrawDelayedGUITextAutosized(Language.Current.GetValue("CountScouts") + totalCount.ToString(), center.X - 3, center.Y - 16, 1000,
                                        AnchorLocation.DownLeft, ColorMath.Gold,FontType.SmallInfo,DrawIn.ScreenUnits, 6);
                                break;
                            case GalaxyDisplayMode.My_Science_Labs:
                                // Science labs take no filter: the local player's lab count is the
                                // main number and science ships the local player owns inside
                                // transports follow in parentheses.
                                int scienceCount = 0;
                                foreach (ForegroundObject obj in enemyAirUnits.HumanPossiblyContainedInTransports)
                                {
                                    if (obj.TransportObjects == null)
                                        continue;
                                    foreach (ForegroundObject transportObj in obj.TransportObjects)
                                    {
                                        if (transportObj.UnitData.Immutable.ShipType != ShipType.Science)
                                            continue;
                                        if (transportObj.UnitData.PlayerNumber == localPlayerNumberToConsider)
                                            scienceCount++;
                                    }
                                }
                                if (myAirUnits.HumanMyScienceLabs.Count > 0 || scienceCount > 0)
                                    R.DrawDelayedGUITextAutosized("" + Language.Current.GetValue("CountScienceLabs") + myAirUnits.HumanMyScienceLabs.Count + (scienceCount > 0 ? " (" + scienceCount + ")" : String.Empty),
                                        center.X - 3, center.Y - 16, 1000,
                                    AnchorLocation.DownLeft, ColorMath.Gold,FontType.SmallInfo,DrawIn.ScreenUnits, 6);
                                break;
                            case GalaxyDisplayMode.Starships:
                                // Only starships the local player owns inside transports feed the
                                // parenthesized number, whatever the filter.
                                FInt starshipsInTransportCount = Mat.Zero;
                                foreach (ForegroundObject obj in enemyAirUnits.HumanPossiblyContainedInTransports)
                                {
                                    if (obj.TransportObjects == null)
                                        continue;
                                    foreach (ForegroundObject transportObj in obj.TransportObjects)
                                    {
                                        if (!transportObj.UnitData.Immutable.IsStarship)
                                            continue;
                                        if (transportObj.UnitData.PlayerNumber == localPlayerNumberToConsider)
                                        {
                                            if (strengthMode )
                                                starshipsInTransportCount += transportObj.GetCurrentStrength(false);
                                            else
                                                starshipsInTransportCount += 1;
                                        }
                                    }
                                }
                                int starshipsInTransportCounter = starshipsInTransportCount.IntValue;

                                List<ForegroundObject> starships = enemyAirUnits.HumanAlliedStarships;
                                int onlyShowOwnedByPlayerNumber = -1;
                                // My filters switch to the local player's starship list. Allied
                                // filters keep the allied list but set a player number, so the
                                // local player's starships are skipped in the loop below.
                                switch (filter)
                                {
                                    case GalaxyDisplayFilter.MyUnits:
                                    case GalaxyDisplayFilter.MyFirepower:
                                        starships = myAirUnits.HumanMyStarships;
                                        break;
                                    case GalaxyDisplayFilter.AlliedUnits:
                                    case GalaxyDisplayFilter.AlliedFirepower:
                                        // This leaves out starships owned by the local player,
                                        // so only allied ones are counted.
                                        onlyShowOwnedByPlayerNumber = Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);
                                        break;
                                }
                                FInt totalStarshipsCount = Mat.Zero;
                                // The starship list is null-checked before the loop; a null list
                                // leaves the main count at zero.
                                if(starships != null)
                                    foreach (ForegroundObject starship in starships)
                                    {
                                        if (onlyShowOwnedByPlayerNumber >= 0 &&
                                            starship.UnitData.PlayerNumber == onlyShowOwnedByPlayerNumber)
                                            continue;
                                        if (strengthMode)
                                            totalStarshipsCount += starship.GetCurrentStrength(false);
                                        else
                                            totalStarshipsCount += 1;
                                    }
                                int starshipCounter = totalStarshipsCount.IntValue;
                                if (starshipCounter > 0 || starshipsInTransportCounter > 0)
                                    R.DrawDelayedGUITextAutosized(Language.Current.GetValue("CountStarship") + (strengthMode ? strengthPrefixToUse : string.Empty) + starshipCounter + (starshipsInTransportCounter > 0 ? " (" + (strengthMode ? strengthPrefixToUse : string.Empty) + starshipsInTransportCounter + ")" : String.Empty),
                                        center.X - 3, center.Y - 16, 1000,
                                    AnchorLocation.DownLeft, ColorMath.Gold,FontType.SmallInfo,DrawIn.ScreenUnits, 6);
                                break;
                            case GalaxyDisplayMode.All_Constructors:
                                // Constructors follow the scout pattern: the allied count by
                                // default, the local player's count for My filters, and the allied
                                // count minus the local player's for Allied filters.
                                int constructorCount = enemyAirUnits.HumanAlliedConstructors.Count;
                                switch (filter)
                                {
                                    case GalaxyDisplayFilter.MyUnits:
                                    case GalaxyDisplayFilter.MyFirepower:
                                        constructorCount = myAirUnits.HumanMyConstructors.Count;
                                        break;
                                    case GalaxyDisplayFilter.AlliedUnits:
                                    case GalaxyDisplayFilter.AlliedFirepower:
                                        constructorCount -= myAirUnits.HumanMyConstructors.Count;
                                        break;
                                }
                                if (constructorCount > 0)
                                    R.DrawDelayedGUITextAutosized(Language.Current.GetValue("CountConstructors") + constructorCount.ToString(),
                                        center.X - 3, center.Y - 16, 1000,
                                    AnchorLocation.DownLeft, ColorMath.Gold,FontType.SmallInfo,DrawIn.ScreenUnits, 6);
                                break;
                            case GalaxyDisplayMode.Metal_Used:
                                // On a team planet that passes the owner filter, the label shows
                                // the metal harvester and energy capsule counts as
                                // "harvesters/capsules" in light green.
                                if (isOrAllied)
                                {
                                    if (considerOwningPlayer)
                                    {
                                        int harvCount = this.FgMetalHarvesters.Count;
                                        int sucksCount = this.FgEnergyCapsules.Count;
                                        R.DrawDelayedGUITextAutosized(Language.Current.GetValue("CountMetal") + harvCount + "/" + sucksCount,
                                            center.X - 3, center.Y - 16, 1000,
                                        AnchorLocation.DownLeft, ColorMath.LightGreen,FontType.SmallInfo,DrawIn.ScreenUnits, 6);
                                    }
                                }
                                else if (LastScoutedGameSecond > 0)
                                {
                                    if (filter == GalaxyDisplayFilter.AllUnits ||
                                        filter == GalaxyDisplayFilter.AllFirepower)
                                    {
                                        int totalSucksCount = this.FgEnergyCapsules.Count;
                                        R.DrawDelayedGUITextAutosized(Language.Current.GetValue("CountMetal") + totalSucksCount,
                                            center.X - 3, center.Y - 16, 1000,
                                        AnchorLocation.DownLeft, ColorMath.LightOrange,FontType.SmallInfo,DrawIn.ScreenUnits, 6);
                                    }
                                }
                                break;
                            case GalaxyDisplayMode.Knowledge_Found:
                                // Offroad planets never show knowledge.
                                if (this.IsOffroad)
                                {
                                    //don't draw
                                }
                                else
                                {
                                    // The knowledge value comes from the local player for this
                                    // planet number. A zero value is still shown on team planets
                                    // or where any counted units are present.
                                    int knowledge = Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor).GetKnowledgeFromPlanet(this.PlanetNumber);
                                    if (knowledge > 0 || isOrAllied || humanSquadronCounter > 0 || enemySquadronCounter > 0)
                                        R.DrawDelayedGUITextAutosized(knowledge.ToString(),
                                            center.X - 3, center.Y - 16, 1000,
                                        AnchorLocation.DownLeft, ColorMath.LightSkyBlue,FontType.SmallInfo,DrawIn.ScreenUnits, 6);
                                }
                                break;
                            case GalaxyDisplayMode.Last_Scouted:
                                // Planets on the local player's team are skipped. Elapsed seconds
                                // since scouting are shown through TimeSpan's h:mm:ss format.
                                // Example: scouted at second 1000, now 1090 shows "00:01:30" in
                                // light orange; under 30 seconds is light green.
                                if (LastScoutedGameSecond > 0 &&
                                    !Player.AreSameTeam(ControllingPlayer, Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor)))
                                {
                                    int diff = Game.Instance.GameSecond - LastScoutedGameSecond;
                                    R.DrawDelayedGUITextAutosized(new TimeSpan(0, 0, diff).ToString(),
                                        center.X - 3, center.Y - 16, 1000,
                                    AnchorLocation.DownLeft, diff < 30 ? ColorMath.LightGreen : (diff < 300 ? ColorMath.LightOrange : ColorMath.LightOrange),FontType.SmallInfo,DrawIn.ScreenUnits, 6);
                                }
                                break;
                            case GalaxyDisplayMode.Incoming_Waves:
                                // Rechecks the AI mod flag, then requires a team planet or a human
                                // warp detector here before showing the wave ship count.
                                if (waveShipCount > 0 && !Game.Instance.Options.AIMods[7])
                                {
                                    if ((isOrAllied || this.DoesHumanTeamHaveWarpDetectorHere()))
                                    {
                                        // Example: soonest emerge at second 240 and now 200 gives
                                        // 40 seconds, formatted by ToMinutesString on a second
                                        // line; past-due waves clamp to 0.
                                        int timeRemaining = soonestGameSecondMeaningfulWaveShipsCouldBeArriving - Game.Instance.GameSecond;
                                        R.DrawDelayedGUITextAutosized(Language.Current.GetValue("CountWaves") + waveShipCount + "\n " + Configuration.ToMinutesString(timeRemaining > 0 ? timeRemaining : 0),
                                            center.X - 3, center.Y - 16, 1000,
                                        AnchorLocation.DownLeft, ColorMath.LightOrange,FontType.SmallInfo,DrawIn.ScreenUnits, 6);
                                    }
                                }
                                break;
                            case GalaxyDisplayMode.Hostile_Wormholes:
                                int mainPlayer = Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);
                                // isHostile is true when this planet's owner is on the local
                                // player's team; it gates the owner filter case and makes the
                                // label red, otherwise light green.
                                bool isHostile = Player.AreSameTeam(this.ControllingPlayer, mainPlayer);
                                // Shown when the planet was scouted and an All filter is active,
                                // or when isHostile holds and the owner filter passes.
                                if ( (LastScoutedGameSecond > 0 &&
                                    (filter == GalaxyDisplayFilter.AllUnits ||
                                    filter == GalaxyDisplayFilter.AllFirepower))
                                    ||
                                    ((isHostile && considerOwningPlayer))
                                    )
                                {
                                    int totalWormholeCount = 0;
                                    // Any warp jammer here keeps the count at zero, so nothing is
                                    // drawn. Otherwise each linked planet that humans can see a
                                    // link to and that has wave warp gates adds one.
                                    if (this.FgWarpJammers.Count == 0)
                                    {//jammers are the only ones that can block this
                                        foreach (Planet linkedPlanet in LinkedPlanets)
                                        {
                                            if (this.HumansCanSeeLinkTo(linkedPlanet))
                                            {
                                                if (linkedPlanet.FgWarpGatesWave.Count > 0)
                                                {
                                                    totalWormholeCount++;
                                                }
                                            }
                                        }
                                        // Only when no link was counted do the planet's own wave
                                        // warp gates count, and then only those of the WormholeAI
                                        // type.
                                        if (FgWarpGatesWave.Count > 0 &&
                                            totalWormholeCount == 0)
                                        {//let us count AI wormholes that are already on this planet if they have not also reported links
                                            for (int i = 0; i < this.FgWarpGatesWave.Count; i++)
                                            {
                                                if (FgWarpGatesWave[i].UnitData.Immutable.Type ==
                                                    ForegroundObjectType.WormholeAI)
                                                    totalWormholeCount++;
                                            }
                                        }
                                    }

                                    if (totalWormholeCount > 0)
                                        R.DrawDelayedGUITextAutosized(Language.Current.GetValue("CountWormholes") + totalWormholeCount.ToString(),
                                            center.X - 3, center.Y - 16, 1000,
                                            AnchorLocation.DownLeft, isHostile ? ColorMath.Red : ColorMath.LightGreen,FontType.SmallInfo,DrawIn.ScreenUnits, 6);
                                }
                                break;
                            case GalaxyDisplayMode.Unexplored_Wormholes:
                                // Runs when the owner filter passes or an All filter is active,
                                // and only for planets known to humans.
                                if ((considerOwningPlayer
                                    ||
                                    (filter == GalaxyDisplayFilter.AllUnits ||
                                    filter == GalaxyDisplayFilter.AllFirepower)
                                    )
                                    )
                                {
                                    int totalWormholeCounter = 0;
                                    if (this.KnownToHumans())
                                    {//note these ARE possible on offroad planets!
                                        foreach (Planet linkedPlanet in this.LinkedPlanets)
                                        {
                                            // Counts links humans cannot see yet. Offroad
                                            // neighbors are left out here because Nebula_Wormholes
                                            // counts them.
                                            if (!this.HumansCanSeeLinkTo(linkedPlanet ))
                                            {
                                                if (!linkedPlanet.IsOffroad)//already drawing those
                                                    totalWormholeCounter++;
                                            }
                                        }
                                        if (totalWormholeCounter > 0)
                                            R.DrawDelayedGUITextAutosized(Language.Current.GetValue("CountWormholes") + totalWormholeCounter.ToString(),
                                                center.X - 3, center.Y - 16, 1000,
                                            AnchorLocation.DownLeft, ColorMath.LightGreen,FontType.SmallInfo,DrawIn.ScreenUnits, 6);
                                    }
                                }
                                break;
                            case GalaxyDisplayMode.Nebula_Wormholes:
                                if ((considerOwningPlayer
                                    ||
                                    (filter == GalaxyDisplayFilter.AllUnits ||
                                    filter == GalaxyDisplayFilter.AllFirepower)
                                    )
                                    )
                                {
                                    int totalWormholeCounter = 0;
                                    if (this.KnownToHumans())
                                    {//note these ARE possible on offroad planets!
                                        // Counts every offroad neighbor, whether or not humans can
                                        // see the link.
                                        foreach (Planet linkedPlanet in this.LinkedPlanets )
                                        {
                                            if ( linkedPlanet.IsOffroad)
                                                totalWormholeCounter++;
                                        }
                                        if (totalWormholeCounter > 0)
                                            R.DrawDelayedGUITextAutosized(Language.Current.GetValue("CountWormholes") + totalWormholeCounter.ToString(),
                                                center.X - 3, center.Y - 16, 1000,
                                            AnchorLocation.DownLeft, ColorMath.LightGreen,FontType.SmallInfo,DrawIn.ScreenUnits, 6);
                                    }
                                }
                                break;
                            case GalaxyDisplayMode.Champions:
                                if ((considerOwningPlayer
                                    ||
                                    (filter == GalaxyDisplayFilter.AllUnits ||
                                    filter == GalaxyDisplayFilter.AllFirepower)
                                    )
                                    )
                                {
                                    // The champion count is the number of experience gaining units
                                    // here, shown only for planets known to humans.
                                    int totalChampionsCounter = this.FgExperienceGainingUnits.Count;

                                    if (this.KnownToHumans() && totalChampionsCounter > 0)
                                        R.DrawDelayedGUITextAutosized(Language.Current.GetValue("CountChampions") + totalChampionsCounter.ToString(),
                                            center.X - 3, center.Y - 16, 1000,
                                        AnchorLocation.DownLeft, ColorMath.LightGreen,FontType.SmallInfo,DrawIn.ScreenUnits, 6);
                                }
                                break;
                            case GalaxyDisplayMode.Detected_Hybrids:
                                // Under Extra fog of war, intel needs the local player's current
                                // planet, not this one, to be on the local player's team, or
                                // human-allied scouts here. Under any fog it then also needs
                                // non-blind allied units here, and with no fog it is always
                                // allowed.
                                bool canSeeIntel = Game.Instance.Options.FowType == FogOfWarType.Extra
                                    ? (Player.AreSameTeam(Game.Instance.LocalCurrentPlanetNonSim.ControllingPlayer,
                                        localPlayerNumberToConsider) ||
                                        enemyAirUnits.HumanAlliedScouts.Count > 0)
                                    : true;
                                if (canSeeIntel && Game.Instance.Options.FowType != FogOfWarType.None)
                                {
                                    canSeeIntel = enemyAirUnits.HumanAlliedNonBlind.Count > 0;
                                }
                                if (Game.Instance.Options.FowType == FogOfWarType.None)
                                {
                                    canSeeIntel = true;
                                }
                                if (canSeeIntel)
                                {
                                    // Counts both hybrid ship types together into one label.
                                    int count = GetCountOfShipTypes(ShipType.SubroutineAvatar, ShipType.SuperHybrid);
                                    if (count > 0)
                                        R.DrawDelayedGUITextAutosized(Language.Current.GetValue("CountHybrids") + count.ToString(),
                                            center.X - 3, center.Y - 16, 1000,
                                            AnchorLocation.DownLeft, ColorMath.Gold,FontType.SmallInfo,DrawIn.ScreenUnits, 6);
                                }
                                break;
                            case GalaxyDisplayMode.Detected_HybridFacilities:
                                // Same intel rule as hybrids, except that a planet scouted at any
                                // time also passes the non-blind units test.
                                canSeeIntel = Game.Instance.Options.FowType == FogOfWarType.Extra
                                    ? (Player.AreSameTeam(Game.Instance.LocalCurrentPlanetNonSim.ControllingPlayer,
                                        localPlayerNumberToConsider) ||
                                        enemyAirUnits.HumanAlliedScouts.Count > 0)
                                    : true;
                                if (canSeeIntel && Game.Instance.Options.FowType != FogOfWarType.None)
                                {
                                    canSeeIntel = enemyAirUnits.HumanAlliedNonBlind.Count > 0 ||
                                                  this.LastScoutedGameSecond > 0;
                                }
                                if (Game.Instance.Options.FowType == FogOfWarType.None)
                                {
                                    canSeeIntel = true;
                                }
                                if (canSeeIntel )
                                {
                                    int count = GetCountOfShipTypes(ShipType.SubroutineFacility);
                                    if (count > 0)
                                        R.DrawDelayedGUITextAutosized(Language.Current.GetValue("CountHybridFacilities") + count.ToString(),
                                            center.X - 3, center.Y - 16, 1000,
                                            AnchorLocation.DownLeft, ColorMath.Gold, FontType.SmallInfo,DrawIn.ScreenUnits, 6);
                                }
                                break;
                            case GalaxyDisplayMode.DetectedAdvancedResearchStations:
                            case GalaxyDisplayMode.DetectedAdvancedFactories:
                            case GalaxyDisplayMode.DetectedAdvancedStarshipConstructors:
                                // These three modes share one path: the planet must have been
                                // scouted, or fog must be off. The switch maps the mode to the
                                // object type to count and its localization key.
                                canSeeIntel = (LastScoutedGameSecond > 0);
                                if (Game.Instance.Options.FowType == FogOfWarType.None)
                                {
                                    canSeeIntel = true;
                                }
                                if (canSeeIntel)
                                {
                                    ForegroundObjectType type = ForegroundObjectType.None;
                                    string countKey = string.Empty;
                                    switch (Game.Instance.GalaxyDisplay)
                                    {
                                        case GalaxyDisplayMode.DetectedAdvancedResearchStations:
                                            type = ForegroundObjectType.AdvancedResearchStation;
                                            countKey = "CountAdvancedResearchStation";
                                            break;
                                        case GalaxyDisplayMode.DetectedAdvancedFactories:
                                            type = ForegroundObjectType.AdvancedFactory;
                                            countKey = "CountAdvancedFactory";
                                            break;
                                        case GalaxyDisplayMode.DetectedAdvancedStarshipConstructors:
                                            type = ForegroundObjectType.AdvancedStarshipConstructor;
                                            countKey = "CountAdvancedStarshipConstructor";
                                            break;
                                    }
                                    int count = this.GetCountOfType(type);
                                    if (count > 0)
                                        R.DrawDelayedGUITextAutosized(Language.Current.GetValue(countKey) + count.ToString(),
                                            center.X - 3, center.Y - 16, 1000,
                                            AnchorLocation.DownLeft, ColorMath.Gold,FontType.SmallInfo,DrawIn.ScreenUnits, 6);
                                }
                                break;
                            case GalaxyDisplayMode.DetectedAsteroids:
                                canSeeIntel = (LastScoutedGameSecond > 0);
                                if (Game.Instance.Options.FowType == FogOfWarType.None)
                                {
                                    canSeeIntel = true;
                                }
                                if (canSeeIntel)
                                {
                                    // Each asteroid type with a positive count becomes a letter
                                    // and count part such as "R:2". maxCount tracks how many parts
                                    // exist and the buffer joins them with single spaces.
                                    int reptite = GetCountOfType(ForegroundObjectType.Reptite);
                                    int pysite = GetCountOfType(ForegroundObjectType.Pysite);
                                    int xampite = GetCountOfType(ForegroundObjectType.Xampite);
                                    int ebonite = GetCountOfType(ForegroundObjectType.Ebonite);
                                    int adamantite = GetCountOfType(ForegroundObjectType.Adamantite);
                                    int titanite = GetCountOfType(ForegroundObjectType.Titanite);

                                    string reptString = reptite <= 0 ? string.Empty : "R:" + reptite.ToString();
                                    string pyString = pysite <= 0 ? string.Empty : "P:" + pysite.ToString();
                                    string xamString = xampite <= 0 ? string.Empty : "X:" + xampite.ToString();
                                    string eboString = ebonite <= 0 ? string.Empty : "E:" + ebonite.ToString();
                                    string adaString = adamantite <= 0 ? string.Empty : "A:" + adamantite.ToString();
                                    string titString = titanite <= 0 ? string.Empty : "T:" + titanite.ToString();
                                    int maxCount = 0;
                                    ZenmevelCharacterBuffer textToUse = new ZenmevelCharacterBuffer();

                                    if (reptString.Length > 0)
                                    {
                                        maxCount++;
                                        if (textToUse.GetLength() > 0)
                                            textToUse.Add(" ");
                                        textToUse.Add(reptString);
                                    }
                                    if (pyString.Length > 0)
                                    {
                                        maxCount++;
                                        if (textToUse.GetLength() > 0)
                                            textToUse.Add(" ");
                                        textToUse.Add(pyString);
                                    }
                                    if (xamString.Length > 0)
                                    {
                                        maxCount++;
                                        if (textToUse.GetLength() > 0)
                                            textToUse.Add(" ");
                                        textToUse.Add(xamString);
                                    }
                                    if (eboString.Length > 0)
                                    {
                                        maxCount++;
                                        if (textToUse.GetLength() > 0)
                                            textToUse.Add(" ");
                                        textToUse.Add(eboString);
                                    }
                                    if (adaString.Length > 0)
                                    {
                                        maxCount++;
                                        if (textToUse.GetLength() > 0)
                                            textToUse.Add(" ");
                                        textToUse.Add(adaString);
                                    }
                                    if (titString.Length > 0)
                                    {
                                        maxCount++;
                                        if (textToUse.GetLength() > 0)
                                            textToUse.Add(" ");
                                        textToUse.Add(titString);
                                    }
                                    // The joined text is first drawn in black inside a measured
                                    // box, then each part is drawn again in its own color over it.
                                    if (textToUse.GetLength() > 0)
                                    {
                                        string text = textToUse.ToString();
                                        FontType fontType = FontType.SmallInfo;
                                        ZenmevelSize spaceSize = ZenmevelGUIManager.Instance.MeasureTextViaRenderer("_", fontType);
                                        ZenmevelSize size = ZenmevelGUIManager.Instance.MeasureTextViaRenderer(text, fontType);
                                        // The box is widened by one underscore width per gap.
                                        // Example: "R:2 T:1" has 2 parts, so the width is the
                                        // measured text plus one underscore width.
                                        size.Width += ((maxCount - 1) * spaceSize.Width);
                                        int spaceWidth = spaceSize.Width;
                                        // Colored parts start at the same spot as other labels;
                                        // each later part moves right by the width of the previous
                                        // part plus one underscore width.
                                        int x = center.X - 3;
                                        int y = center.Y - 16;

                                        R.DrawDelayedGUIText(text,
                                            x, y, size.Width, size.Height, ColorMath.Black, fontType, DrawIn.ScreenUnits, 6);

                                        if (reptString.Length > 0)
                                        {
                                            R.DrawDelayedGUITextAutosized(reptString,
                                                x, y, 1000,
                                                AnchorLocation.DownLeft, ColorMath.Reptite,
                                                fontType, DrawIn.ScreenUnits, -1, true);
                                            x += ZenmevelGUIManager.Instance.MeasureTextViaRenderer(reptString, fontType).Width + spaceWidth;
                                        }
                                        if (pyString.Length > 0)
                                        {
                                            R.DrawDelayedGUITextAutosized(pyString,
                                                x, y, 1000,
                                                AnchorLocation.DownLeft, ColorMath.Pysite,
                                                fontType, DrawIn.ScreenUnits, -1, true);
                                            x += ZenmevelGUIManager.Instance.MeasureTextViaRenderer(pyString, fontType).Width + spaceWidth;
                                        }
                                        if (xamString.Length > 0)
                                        {
                                            R.DrawDelayedGUITextAutosized(xamString,
                                                x, y, 1000,
                                                AnchorLocation.DownLeft, ColorMath.Xampite,
                                                fontType, DrawIn.ScreenUnits, -1, true);
                                            x += ZenmevelGUIManager.Instance.MeasureTextViaRenderer(xamString, fontType).Width + spaceWidth;
                                        }
                                        if (eboString.Length > 0)
                                        {
                                            R.DrawDelayedGUITextAutosized(eboString,
                                                x, y, 1000,
                                                AnchorLocation.DownLeft, ColorMath.Ebonite,
                                                fontType, DrawIn.ScreenUnits, -1, true);
                                            x += ZenmevelGUIManager.Instance.MeasureTextViaRenderer(eboString, fontType).Width + spaceWidth;
                                        }
                                        if (adaString.Length > 0)
                                        {
                                            R.DrawDelayedGUITextAutosized(adaString,
                                                x, y, 1000,
                                                AnchorLocation.DownLeft, ColorMath.Adamantite,
                                                fontType, DrawIn.ScreenUnits, -1, true);
                                            x += ZenmevelGUIManager.Instance.MeasureTextViaRenderer(adaString, fontType).Width + spaceWidth;
                                        }
                                        if (titString.Length > 0)
                                        {
                                            R.DrawDelayedGUITextAutosized(titString,
                                                x, y, 1000,
                                                AnchorLocation.DownLeft, ColorMath.Titanite,
                                                fontType, DrawIn.ScreenUnits, -1, true);
                                            x += ZenmevelGUIManager.Instance.MeasureTextViaRenderer(titString, fontType).Width + spaceWidth;
                                        }
                                    }
                                }
                                break;
                            case GalaxyDisplayMode.DetectedBrokenGolems:
                                {
                                    // Broken golems are listed once the planet has been scouted,
                                    // or always with fog off.
                                    bool canSeeBrokenGolems = LastScoutedGameSecond > 0;
                                    if (Game.Instance.Options.FowType == FogOfWarType.None)
                                    {
                                        canSeeBrokenGolems = true;
                                    }
                                    if (canSeeBrokenGolems)
                                    {
                                        List<string> alreadyCounted = new List<string>();
                                        ZenmevelCharacterBuffer textToUse = new ZenmevelCharacterBuffer();
                                        // Scans every unit list on the planet; each broken golem
                                        // passes the type it becomes at full health to the shared
                                        // helper, which builds the text using alreadyCounted. The
                                        // second helper then draws it.
                                        for (int i = 0; i < this.AllUnitLists.Length; i++)
                                        {
                                            List<ForegroundObject> listToCount = this.AllUnitLists[i];
                                            for (int j = 0; j < listToCount.Count; j++)
                                            {
                                                ForegroundObject obj = listToCount[j];
                                                if (obj.UnitData.Immutable.ShipType != ShipType.BrokenGolem) continue;
                                                ForegroundObjectType golemType = obj.UnitData.Immutable.BecomesAtFullHealth;
                                                Helper_GalaxyFilterCheckForAddString(alreadyCounted, textToUse, golemType);
                                            }
                                        }
                                        Helper_GalaxyFilterRenderStrings(R, center, alreadyCounted, textToUse);
                                    }
                                }
                                break;
                            case GalaxyDisplayMode.DetectedFabricators:
                                {
                                    bool canSeeFabs = LastScoutedGameSecond > 0;
                                    if (Game.Instance.Options.FowType == FogOfWarType.None)
                                    {
                                        canSeeFabs = true;
                                    }
                                    if (canSeeFabs)
                                    {
                                        List<string> alreadyCounted = new List<string>();
                                        ZenmevelCharacterBuffer textToUse = new ZenmevelCharacterBuffer();
                                        for (int i = 0; i < this.AllUnitLists.Length; i++)
                                        {
                                            List<ForegroundObject> listToCount = this.AllUnitLists[i];
                                            for (int j = 0; j < listToCount.Count; j++)
                                            {
                                                ForegroundObject obj = listToCount[j];
                                                // Only the three fabricator ship types and the core
                                                // turret controller are passed on; every other ship
                                                // type continues to the next object.
                                                switch (obj.UnitData.Immutable.ShipType)
                                                {
                                                    case ShipType.FabricatorCore:
                                                    case ShipType.FabricatorExperimental:
                                                    case ShipType.FabricatorExperimentalStarship:
                                                    case ShipType.CoreTurretController:
                                                        break;
                                                    default:
                                                        continue;
                                                }
                                                // Fabricators are described by their name addendum
                                                // type rather than their own type.
                                                ForegroundObjectType fabType = obj.UnitData.Immutable.NameAddendumTextType;
                                                Helper_GalaxyFilterCheckForAddString(alreadyCounted, textToUse, fabType);
                                            }
                                        }
                                        Helper_GalaxyFilterRenderStrings(R, center, alreadyCounted, textToUse);
                                    }
                                }
                                break;
                            case GalaxyDisplayMode.DetectedAIPReducers:
                                {
                                    bool canSeeReducers = LastScoutedGameSecond > 0;
                                    if (Game.Instance.Options.FowType == FogOfWarType.None)
                                    {
                                        canSeeReducers = true;
                                    }
                                    if (canSeeReducers)
                                    {
                                        //these are special mobile infecting objects, sadly
                                        ZenmevelCharacterBuffer textToUse = new ZenmevelCharacterBuffer();
                                        bool useSpacing = false;

                                        // Walks four fixed reducer types in order and appends one
                                        // localized token per object found. Example: 3 objects of
                                        // one type add its token three times, space separated.
                                        // useSpacing puts a separator before every token but the
                                        // first.
                                        for (int i = 0; i < 4; i++)
                                        {
                                            ForegroundObjectType type = i == 0 ? ForegroundObjectType.CentralAIPShield :
                                                i == 1 ? ForegroundObjectType.AIPProtectedAI :
                                                i == 2 ? ForegroundObjectType.AIPShield :
                                                ForegroundObjectType.AIUParticleBeamReducerGround;
                                            int count = GetCountOfTypes(type);
                                            for (int j = 0; j < count; j++)
                                            {
                                                if (useSpacing)
                                                    textToUse.Add(' ');
                                                else
                                                    useSpacing = true;
                                                textToUse.Add(Language.Current.GetValue("CountAIPReducers_" + type));
                                            }
                                        }
                                        if (textToUse.GetLength() > 0)
                                            R.DrawDelayedGUITextAutosized(textToUse.ToString(),
                                            center.X - 3, center.Y - 16, 1000,
                                            AnchorLocation.DownLeft, ColorMath.Gold,FontType.SmallInfo,DrawIn.ScreenUnits, 6);
                                    }
                                }
                                break;
                            case GalaxyDisplayMode.DetectedAIDesignBackupServers:
                                bool canSeeDesigns = LastScoutedGameSecond > 0;
                                if (Game.Instance.Options.FowType == FogOfWarType.None)
                                {
                                    canSeeDesigns = true;
                                }
                                // Requires at least one design backup server besides the scouting
                                // rule. An empty design string draws nothing.
                                if (canSeeDesigns && FgDesignBackupServers.Count > 0)
                                {
                                    string countString = GetStringOfAllAIBonusShipDesignsTiedToHere();
                                    if (countString.Length > 0)
                                        R.DrawDelayedGUITextAutosized(countString,
                                            center.X - 3, center.Y - 16, 1000,
                                            AnchorLocation.DownLeft, ColorMath.Gold,FontType.SmallInfo,DrawIn.ScreenUnits, 6);
                                }
                                break;
                            case GalaxyDisplayMode.DetectedThreat:
                                bool canSeeThreats = true;
                                // With fog on, threat is hidden unless the planet is known and was
                                // scouted within the last 5 seconds. Example: scouted at 100 and
                                // now 106 hides it.
                                if (Game.Instance.Options.FowType != FogOfWarType.None)
                                {
                                    if (!KnownToHumans() ||
                                        Game.Instance.GameSecond - LastScoutedGameSecond > 5)
                                        canSeeThreats = false;
                                }
                                if (canSeeThreats)
                                {
                                    long shipCount = ThreatShipsCountSim;
                                    if (strengthMode)
                                    {
                                        // Strength mode shows the strength as an int; when that
                                        // gives 0 or less while the strength is still positive, 1
                                        // is shown so the label does not vanish.
                                        shipCount = LastThreatShipsStrengthSim.IntValue;
                                        if (shipCount <= 0 && LastThreatShipsStrengthSim > 0)
                                            shipCount = 1;
                                    }
                                    if (shipCount > 0)
                                        R.DrawDelayedGUITextAutosized(strengthPrefixToUse + Language.Current.GetValue("CountThreat") + shipCount.ToString(),
                                            center.X - 3, center.Y - 16, 1000,
                                            AnchorLocation.DownLeft, ColorMath.Gold,FontType.SmallInfo,DrawIn.ScreenUnits, 6);
                                }
                                break;
                            case GalaxyDisplayMode.DetectedCoreShieldGenerators:
                                bool canSeeCoreShieldGenerators = LastScoutedGameSecond > 0;
                                if (Game.Instance.Options.FowType == FogOfWarType.None)
                                {
                                    canSeeCoreShieldGenerators = true;
                                }
                                if (canSeeCoreShieldGenerators)
                                {
                                    string key = string.Empty;
                                    UnityEngine.Color color = ColorMath.Gold;
                                    // Only the first generator group found is reported, checked in
                                    // order A, B, C, D, E, each with its own key and color. The
                                    // label shows the localized key followed by "1".
                                    if (GetCountOfType(ForegroundObjectType.CoreShieldGeneratorGroupAPrime) > 0)
                                    {
                                        key = "CountCoreShieldGeneratorsAPrimary";
                                        color = ColorMath.Red;
                                    }
                                    else if (GetCountOfType(ForegroundObjectType.CoreShieldGeneratorGroupBSecondary) > 0)
                                    {
                                        key = "CountCoreShieldGeneratorsBSecondary";
                                        color = ColorMath.Orange;
                                    }
                                    else if (GetCountOfType(ForegroundObjectType.CoreShieldGeneratorGroupCSecondary) > 0)
                                    {
                                        key = "CountCoreShieldGeneratorsCSecondary";
                                        color = ColorMath.Yellow;
                                    }
                                    else if (GetCountOfType(ForegroundObjectType.CoreShieldGeneratorGroupDSecondary) > 0)
                                    {
                                        key = "CountCoreShieldGeneratorsDSecondary";
                                        color = ColorMath.Blue;
                                    }
                                    else if (GetCountOfType(ForegroundObjectType.CoreShieldGeneratorGroupESecondary) > 0)
                                    {
                                        key = "CountCoreShieldGeneratorsESecondary";
                                        color = ColorMath.Green;
                                    }
                                    if (key.Length > 0)
                                    {
                                        key = Language.Current.GetValue(key);
                                        R.DrawDelayedGUITextAutosized(key + "1",
                                            center.X - 3, center.Y - 16, 1000,
                                            AnchorLocation.DownLeft, color,FontType.SmallInfo,DrawIn.ScreenUnits, 6);
                                    }
                                }
                                break;
                            case GalaxyDisplayMode.DetectedMinorFactionObjects:
                                bool canSeeMinors = LastScoutedGameSecond > 0;
                                if (Game.Instance.Options.FowType == FogOfWarType.None)
                                {
                                    canSeeMinors = true;
                                }
                                if (canSeeMinors)
                                {
                                    ZenmevelCharacterBuffer textToUse = new ZenmevelCharacterBuffer();
                                    bool useSpacing = false;
                                    // Walks nine fixed minor faction types in order and appends
                                    // one localized token per object, spaced like the reducer list
                                    // above.
                                    for (int i = 0; i < 9; i++)
                                    {
                                        ForegroundObjectType type = i == 0 ? ForegroundObjectType.JitaiShieldGenerator :
                                            i == 1 ? ForegroundObjectType.AbandonedTurret_Nasty1_AutomatedMicroturret :
                                            i == 2 ? ForegroundObjectType.AbandonedTurret_Nasty2_AutomatedMicroturret :
                                            i == 3 ? ForegroundObjectType.AbandonedTurret_Nasty3_AutomatedMicroturret :
                                            i == 4 ? ForegroundObjectType.AbandonedTurret_Thunderhead_Level4_Microturret :
                                            i == 5 ? ForegroundObjectType.AbandonedTurret_Ciciril_Level4_Microturret :
                                            i == 6 ? ForegroundObjectType.Monolith :
                                            i == 7 ? ForegroundObjectType.OrbitalFacility_HotreBase_Relay :
                                            i == 8 ? ForegroundObjectType.Zephyrolett_Central :
                                            ForegroundObjectType.None;

                                        if (type == ForegroundObjectType.None)
                                            break;
                                        int count = GetCountOfTypes(type);
                                        if (count > 0)
                                        {
                                            for (int j = 0; j < count; j++)
                                            {
                                                if (useSpacing)
                                                    textToUse.Add(' ');
                                                else
                                                    useSpacing = true;
                                                textToUse.Add(Language.Current.GetValue("CountDetectedMinorFactionObjects_" + type));
                                            }
                                        }
                                    }
                                    if (textToUse.GetLength() > 0)
                                        R.DrawDelayedGUITextAutosized(textToUse.ToString(),
                                            center.X - 3, center.Y - 16, 1000,
                                            AnchorLocation.DownLeft, ColorMath.Gold,FontType.SmallInfo,DrawIn.ScreenUnits, 6);
                                }
                                break;
                            case GalaxyDisplayMode.DistanceToHiddenExodianBlade:
                                if (this.DistanceFromHiddenExodianBladeIsKnownToHumans)
                                {
                                    string text;
                                    // Zero or more shows the exact hop count, below -1 shows ">"
                                    // and the magnitude, and exactly -1 shows "???". Example: -4
                                    // shows ">4". The text fills the CountHops format string.
                                    if (DistanceFromHiddenExodianBlade >= 0)
                                        text = DistanceFromHiddenExodianBlade.ToString();
                                    else if (DistanceFromHiddenExodianBlade < -1)
                                        text = ">" + (-DistanceFromHiddenExodianBlade).ToString();
                                    else
                                        text = "???";
                                    R.DrawDelayedGUITextAutosized(string.Format(Language.Current.GetValue("CountHops"), text),
                                        center.X - 3, center.Y - 16, 1000,
                                        AnchorLocation.DownLeft, ColorMath.LightGreen,FontType.SmallInfo,DrawIn.ScreenUnits, 6);
                                }
                                break;
                            case GalaxyDisplayMode.Custom:
                            case GalaxyDisplayMode.CustomShipType:
                                // Custom modes draw nothing for planets unknown to humans.
                                if (!KnownToHumans())
                                    break;
                                bool calculateSquadrons = false;
                                bool calculateInTransports = false;
                                bool calculateEnemies = false;
                                // Reads the game's filter rather than the local copy, so the
                                // mobile military filters keep their own case here. Each filter
                                // chooses which parts of the count to include: visible squadrons,
                                // contents of transports and enemies.
                                switch (Game.Instance.GalaxyFilter)
                                {
                                    case GalaxyDisplayFilter.AllUnits:
                                    case GalaxyDisplayFilter.AllFirepower:
                                    case GalaxyDisplayFilter.MobileMilitaryUnits:
                                    case GalaxyDisplayFilter.MobileMilitaryFirepower:
                                        calculateSquadrons = true;
                                        calculateInTransports = true;
                                        calculateEnemies = true;
                                        break;
                                    case GalaxyDisplayFilter.AlliedUnits:
                                    case GalaxyDisplayFilter.AlliedFirepower:
                                        calculateEnemies = true;
                                        break;
                                    case GalaxyDisplayFilter.MyAndAlliedUnits:
                                    case GalaxyDisplayFilter.MyAndAlliedFirepower:
                                        calculateEnemies = true;
                                        calculateInTransports = true;
                                        break;
                                    case GalaxyDisplayFilter.MyUnits:
                                    case GalaxyDisplayFilter.MyFirepower:
                                        calculateInTransports = true;
                                        break;
                                }
                                int timeLimiterForSquadronCalculationGameSecond = -1;
                                // With fog on, squadron counting needs a scouted known planet.
                                // When the last scout is more than 5 seconds old, a cutoff of the
                                // scout second plus 6 is passed. Example: scouted at 100, now 120
                                // gives 106.
                                if (calculateSquadrons &&
                                    Game.Instance.Options.FowType != FogOfWarType.None)
                                {
                                    if (!this.KnownToHumans())
                                        calculateSquadrons = false;
                                    else if (this.LastScoutedGameSecond <= 0)
                                        calculateSquadrons = false;
                                    else if (Game.Instance.GameSecond -
                                        this.LastScoutedGameSecond > 5)
                                    {
                                        timeLimiterForSquadronCalculationGameSecond = LastScoutedGameSecond + 6;
                                    }
                                }
                                int totalCountOfType;
                                // Custom counts by object type and CustomShipType counts by ship
                                // type, each using the flags and cutoff above; only a positive
                                // total is drawn.
                                if (Game.Instance.GalaxyDisplay == GalaxyDisplayMode.Custom)
                                {
                                    totalCountOfType = GetCountOfType(calculateSquadrons,
                                                          calculateInTransports,
                                                          calculateEnemies,
                                                          timeLimiterForSquadronCalculationGameSecond,
                                                          Game.Instance.GalaxyDisplay_CustomObjectType);
                                }
                                else //already verified this is CustomShipType
                                {
                                    totalCountOfType = GetCountOfShipTypes(calculateSquadrons,
                                                      calculateInTransports,
                                                      calculateEnemies,
                                                      true,
                                                      timeLimiterForSquadronCalculationGameSecond, Game.Instance.GalaxyDisplay_CustomShipType);
                                }
                                if(totalCountOfType > 0)
                                    R.DrawDelayedGUITextAutosized(totalCountOfType.ToString(),
                                        center.X - 3, center.Y - 16, 1000,
                                        AnchorLocation.DownLeft, ColorMath.Gold,FontType.SmallInfo,DrawIn.ScreenUnits, 6);
                                break;
                            
                        }
                    }
                }
            }
        }
    }
