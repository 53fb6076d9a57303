/*
 * Loads game textures by name and provides a full reset of game state between matches. Image loads
 * build a path under "Images/", or "Expansions/N/Images/" when an expansion number above zero is
 * given. If a load fails, the name is logged and a placeholder texture is loaded instead. Every
 * loaded image, placeholder included, is stored in GameImage's clamp or repeat cache under the
 * requested name. ClearEntireGame drops references to planets, foreground objects and per-game
 * counters, and calls each AI subsystem's own clear logic. It finishes with a forced garbage
 * collection.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.IO;
using UnityEngine;
using Zenmevel.Universal;

public partial class Game
{
    #region LoadImages
    /// <summary>
    /// Passes expansion number 0, which LoadImage treats as the base game folder because only
    /// values above zero add the expansion prefix.
    /// </summary>
    private void LoadImageWithBorder(string ImageName, int SizeWidthHeight)
    {
        LoadImageWithBorder(ImageName, SizeWidthHeight, 0);
    }
    /// <summary>
    /// Loads the image and a companion whose name has "Border" appended with no separator, both
    /// clamped at the same size, e.g. "Shield" loads "Shield" and "ShieldBorder".
    /// </summary>
    private void LoadImageWithBorder(string ImageName, int SizeWidthHeight, int ExpansionNumber)
    {
        LoadImage(ImageName, SizeWidthHeight, ExpansionNumber, TextureWrapMode.Clamp);
        LoadImage(ImageName + "Border", SizeWidthHeight, ExpansionNumber, TextureWrapMode.Clamp);
    }

    public void LoadShipIcon(string ImageName, int SizeWidthHeight)
    {
        LoadShipIcon(ImageName, SizeWidthHeight, 0);
    }
    /// <summary>
    /// Ship icons live in a folder named after the ship, e.g. "Fighter" at size 64 loads
    /// Fighter/Icon and Fighter/Border at 64, plus Fighter/Icon32 and Fighter/Border32 at 32, while
    /// a size of 32 or less loads only the first pair.
    /// </summary>
    public void LoadShipIcon(string ImageName, int SizeWidthHeight, int ExpansionNumber)
    {
        LoadImage(ImageName + "/Icon", SizeWidthHeight, ExpansionNumber, TextureWrapMode.Clamp);
        LoadImage(ImageName + "/Border", SizeWidthHeight, ExpansionNumber, TextureWrapMode.Clamp);
        // Icons larger than 32 also get a second, smaller Icon32/Border32 pair
        // loaded at 32 size.
        if (SizeWidthHeight > 32)
        {
            LoadImage(ImageName + "/Icon32", 32, ExpansionNumber, TextureWrapMode.Clamp);
            LoadImage(ImageName + "/Border32", 32, ExpansionNumber, TextureWrapMode.Clamp);
        }
    }

    /// <summary>
    /// Index 1 gets no number suffix, so "Ring" with MaxDictionaryIndex 3 loads Ring_Dict,
    /// Ring_Dict2 and Ring_Dict3; a maximum below 1 loads none of them, yet the color mask is still
    /// loaded when requested.
    /// </summary>
    private void LoadImageDictionaryList(string ImageName, int MaxDictionaryIndex, int SizeWidthHeight, bool LoadColorMask, int ExpansionNumber, TextureWrapMode WrapMode)
    {
        for (int i = 1; i <= MaxDictionaryIndex; i++)
        {
            LoadImage(ImageName + "_Dict" + (i > 1 ? i.ToString() : string.Empty), SizeWidthHeight, ExpansionNumber, WrapMode);
        }
        if(LoadColorMask)
            LoadImage(ImageName + "ColorMask", SizeWidthHeight, ExpansionNumber, WrapMode);
    }
    /// <summary>
    /// Public entry point for base game lists only, since it always forwards expansion number 0.
    /// </summary>
    public void LoadImageList(string ImageName, int MinCount, int MaxCount, int SizeWidthHeight, bool LoadColorMask, TextureWrapMode WrapMode)
    {
        LoadImageList(ImageName, MinCount, MaxCount, SizeWidthHeight, LoadColorMask, 0, WrapMode);
    }
    /// <summary>
    /// Loads ImageName followed by each number from MinCount to MaxCount inclusive, e.g.
    /// "Explosion", 1, 3 loads Explosion1 to Explosion3; if MinCount exceeds MaxCount nothing is
    /// numbered, and the color mask name carries no number.
    /// </summary>
    private void LoadImageList(string ImageName, int MinCount, int MaxCount, int SizeWidthHeight, bool LoadColorMask, int ExpansionNumber, TextureWrapMode WrapMode)
    {
        for (int i = MinCount; i <= MaxCount; i++)
        {
            LoadImage(ImageName + i, SizeWidthHeight, ExpansionNumber, WrapMode);
        }
        if(LoadColorMask)
            LoadImage(ImageName + "ColorMask", SizeWidthHeight, ExpansionNumber, WrapMode);
    }
    public GameImage LoadImage(string ImageName, int SizeWidthHeight, TextureWrapMode WrapMode)
    {
        return LoadImage(ImageName, SizeWidthHeight, 0, WrapMode);
    }
    public GameImage LoadImage(string ImageName, int SizeWidthHeight, int ExpansionNumber, TextureWrapMode WrapMode)
    {
        // Defaults to no compression, deferred loading and normal priority.
        return LoadImage(ImageName, SizeWidthHeight, ExpansionNumber, WrapMode, CompressionType.None, false, false);
    }

    /// <summary>
    /// The cache key is ImageName as passed, not the built path, so the same name loaded for the
    /// base game and for an expansion shares one slot and the later load replaces the earlier one.
    /// </summary>
    public GameImage LoadImage(string ImageName, int SizeWidthHeight, int ExpansionNumber, TextureWrapMode WrapMode, CompressionType Compression, bool LoadImmediately, bool IsHighPriorityLoad)
    {
        GameImage toReturn;
        try
        {
            string loadPath = "Images/" + ImageName;
            // E.g. "Ships/Fighter/Icon" with expansion 2 becomes
            // "Expansions/2/Images/Ships/Fighter/Icon".
            if (ExpansionNumber > 0)
                loadPath = "Expansions/" + ExpansionNumber + "/" + loadPath;//relative folder for textures in expansion bundles

            toReturn = LoadImageInner(loadPath, true, Compression, LoadImmediately, IsHighPriorityLoad, WrapMode);
            toReturn.SetDesiredImageSize(SizeWidthHeight);
        }
        catch
        {
            // Any exception from loading or sizing ends up here: the name is recorded for later
            // reporting and the placeholder is loaded from the base Images folder even for
            // expansion requests; an exception from this fallback load is not caught.
            imagesNotFoundList.AppendLine(ImageName);

            toReturn = LoadImageInner("Images/EmptyPink", true, Compression, LoadImmediately, IsHighPriorityLoad, WrapMode);
            toReturn.SetDesiredImageSize(SizeWidthHeight);
        }

        // Clamp goes to the clamp cache and every other wrap mode to the repeat cache; the
        // placeholder is stored under the requested name too, so later lookups by that name find
        // it.
        if (WrapMode == TextureWrapMode.Clamp)
            GameImage.GameImagesClamp[ImageName] = toReturn;
        else
            GameImage.GameImagesRepeat[ImageName] = toReturn;

        return toReturn;
    }
    /// <summary>
    /// Checks for ImageName plus ".png", resolved against the current working directory when
    /// relative, and returns null if it is absent or if anything throws; unlike LoadImage it logs
    /// nothing, has no placeholder and caches only on success.
    /// </summary>
    public GameImage TryLoadImageFromBase(string ImageName, int SizeWidthHeight, TextureWrapMode WrapMode)
    {
        try
        {
            GameImage toReturn;
            string path = ImageName + ".png";
            if (!File.Exists(path))
                return null;

            // LoadImageRaw receives the name without the ".png" extension that the existence check
            // added.
            toReturn = LoadImageRaw(ImageName, false, false, WrapMode);
            toReturn.SetDesiredImageSize(SizeWidthHeight);
            if (WrapMode == TextureWrapMode.Clamp)
                GameImage.GameImagesClamp[ImageName] = toReturn;
            else
                GameImage.GameImagesRepeat[ImageName] = toReturn;

            return toReturn;
        }
        catch
        {
        }
        return null;
    }
    #endregion

    #region AddPlanet
    public Planet AddPlanet(int PlanetNumber, int GalaxyX, int GalaxyY, PlanetType Type, int ImageTypeAddendum)
    {
        Planet p = new Planet(PlanetNumber, GalaxyX, GalaxyY, Type, ImageTypeAddendum, true);
        return AddPlanet(p);
    }
    public Planet AddPlanet(Planet p)
    {
        // A planet's number must equal its index in planets, so with three planets present the
        // next must be number 3; any other value throws with a localized message plus both
        // numbers, and the planet is not added.
        if (p.PlanetNumber != planets.Count) throw new Exception(Language.Current.GetValue("errPlanetCount") + p.PlanetNumber + "," + planets.Count );
        planets.Add(p);
        return p;
    }
    #endregion

    #region ClearEntireGame
    /// <summary>
    /// ResetPlayers clears lobby chat and resets each player; ResetEverything also resets players,
    /// replaces Options and restarts the turn and cycle counters, so a call with both false keeps
    /// players and options but still empties the map and per-game state.
    /// </summary>
    public void ClearEntireGame(bool ResetPlayers, bool ResetEverything)
    {
        MapUntangling.StopUntanglingMap();
        if (ResetPlayers && LobbyPlayer.Instance != null)
        {
            // Chat is left holding a single localized welcome line.
            if (LobbyPlayer.Instance.ChatMessages != null)
            {
                LobbyPlayer.Instance.ChatMessages.Clear();
                LobbyPlayer.Instance.ChatMessages.Add(Language.Current.GetValue("WelcomeLobby"));
            }

            if (LobbyPlayer.Instance.chatTextBox != null)
                LobbyPlayer.Instance.chatTextBox.SetText( string.Empty );
        }

        incomingWaveInfo.Clear();
        VoiceCommands.ResetAIVoiceHistory();

        // Each planet releases its heap references here, before planets itself is emptied further
        // down.
        for (int i = 0; i < planets.Count; i++)
            planets[i].ClearAllReferencesToTheHeap();

        {
            // Keys are copied into an array first so entries can be removed inside the loop
            // without iterating the live key collection; null entries are skipped here and go only
            // with the Clear further down.
            int[] keys = new int[globalFgObjectsInternal.Keys.Count];
            globalFgObjectsInternal.Keys.CopyTo(keys, 0);
            for (int i = keys.Length - 1; i >= 0; i--)
            {
                ForegroundObject fgo = globalFgObjectsInternal[keys[i]];
                //it's normally any foreground object
                if (fgo != null)
                {
                    fgo.ClearAllReferencesToTheHeap(false);
                    globalFgObjectsInternal[keys[i]] = null;
                    globalFgObjectsInternal.Remove(keys[i]);
                }
            }
        }
        ForegroundObject.tempStatic_SplashDamageForcefieldList.Clear();
        ForegroundObject.tempStatic_SplashDamageTargetList.Clear();
        ForegroundObject.temp_EligibleSpawnTargets.Clear();
        buildingObject = null;
        objectWithCursorOver = null;
        selectedObjs.Clear();
        workingForegoundObjects.Clear();
        UnitRelativeObjectsToRemove.Clear();
        // Clearing every button's Tag keeps the UI from holding objects of the finished game.
        for (int row = 0; row < Instance.ButtonRows.Count; row++)
            foreach (GameButton b in Instance.ButtonRows[row])
                b.Tag = null;
        FarZoomIconCombination.ClearAll();

        // ReusableObjects is nulled here and again near the end, after the subsystem cleanups have
        // run.
        for (int i = 0; i < DatabaseContent.ReusableObjects.Length; i++)
            DatabaseContent.ReusableObjects[i] = null;

        Starfield.CurrentGalaxyFlavorImages.Clear();

        CurrentTutorial = null;

        GameSpeed = 0;
        ServerNextGameSpeedOffset = 0;
        AddedNetworkCycles = 0;
        WaitingOnNextTurn = false;
        DisconnectedFromServer = false;
        ConsecutiveTurnCount = 0;
        GlobalLastFGObjectNumber = 0;
        LastAICommandNonSim = 0;
        planets.Clear();
        LegacyJournalEntries.Clear();
        JournalEntries.Clear();
        globalFgObjectsInternal.Clear();
        galaxyWideUnitTypeCountsForSpecialTypesOnly.Clear();
        GlobalShipCount = 0;
        HighestPlanetIndexAISyncReachedLastTime = -1;
        HighestFGObjectIndexAISyncReachedLastTime = -1;
        HostOnly_PlayerNumberWithLowestScore = 0;
        HostOnly_PlayerNumberWithHighestScore = 0;
        InboundWaves.Clear();
        TotalHackingSuspicion = 0;
        ServerCommands.Clear();
        SetCurrentPlanet(null, false);
        NextTurns.Clear();
        CurrentAISyncCycleNonSim = 1;
        MaxProcessCycleMS = 0;
        MaxRenderMS = 0;
        MaxRenderTime = DateTime.Now;
        MaxProcessCycleTime = DateTime.Now;
        MaxTurnFullMS = 0;
        MaxTurnPartMS = 0;
        LastCommandMS = 0;
        MaxCommandMS = 0;
        GameRandomSim = null;
        lastPlanetPaths = null;
        LastPlanetPathsGameSecond = 0;
        LastBarracksGameSecondSim = 0;
        LastBarracksPlanetIndexSim = -1;
        LastResourceGameSecondSim = 0;
        LastWaveInfoGameSecond = 0;
        LastLocalPlayerHomeHitNonSim = -1;
        OverallShipCap = 196;
        // Options survive unless ResetEverything is set, so a players-only reset keeps the current
        // options.
        if (ResetEverything)
            Options = new CurrentOptions();
        LastCurrentPlanetShipTypesGameSecond = 0;
        LastScoreGameSecond = -1;
        HasToggledCombatStyle = false;

        missingTurnCount = 0;
        if ( !IsUILess )
            PopupListbox.ClearItems();
        MiniMapDisplay = MiniMapDisplayMode.Normal;

        Circle.UseAltColorForBuilding = false;

        removingFG.Clear();

        NumberOtherMovingObjects = 0;

        IndexOfAlternateGalaxyLayoutViewInUseByLocalPlayer = -1;

        PlanetCurrentlyBeingDragged = null;
        InGameStatsWindow.Instance.HasViewedObjectives = false;
        PlanetarySummaryWindow.Instance.HasHadMouseoverEvent = false;

        NumberOtherMovingObjects = 0;
        NumberAIGuardingShips = 0;
        NumberAISpecialForcesShips = 0;
        NumberAIColdStorageShips = 0;
        NumberOutstandingCollisions = 0;
        NumberAIFreeShips = 0;
        NumberAIAstroTrains = 0;
        NumberAIAstroTrainsMoving = 0;
        PlayerTotalPlanetCountSim = 0;
        EnemyAttackingPlanetCountSim = 0;
        EnemyAttackingCountSim = 0;
        EnemyAttackingStrengthSim = Mat.Zero;
        EnemyThreateningCountSim = 0;
        EnemyThreateningStrengthSim = Mat.Zero;
        EnemyMassiveThreateningCountSim = 0;
        EnemyMassiveThreateningStrengthSim = Mat.Zero;
        EnemySwallowedCountSim = 0;
        EnemySwallowedHealthSim = 0;
        EnemySwallowedMaxHealthSim = 0;
        LastAIProtectingCoreAIGuardPostsSim.Clear();
        NextAIProtectingCoreAIGuardPostsSim.Clear();
        PlayerMilitaryStrengthSim = Mat.Zero;
        EnemyWaveCountSim = 0;
        PutIntoColdStorageCycle = 0;
        HasHadDesync = false;

        // While a unit relative chart is being exported, the game clock, hash and command counters
        // keep their values.
        if (!Instance.IsExportingUnitRelativeChart)
        {
            GameSecond = 0;
            NonSimRealSecondsElapsedDuringGame = 0;
            LastGameSecondCheckedPerGameSecondEvents = 0;
            IsSimulatingFirstCycleOfThisGameSecond = false;
            IsSimulatingFirstCycleOfGameMinute = false;
            AggregateShipHash = 0;
            NextServerGameSecond = 0;
            GameSecondCycleCountNonSim = 0;
            CommandSentCount = 0;
            AICommandSentCount = 0;
            RedundantCommandCount = 0;
            NextTurns.Clear();
        }

        //do this first because the stuff after it maintains a list THAT IS IN self.Player.mShips!
        foreach (Player player in players)
            player.ResetShips(); //don't reset the player data inside, so that we keep the name
        // ResetShips runs for every player whatever the flags; Reset runs only when either flag is
        // set and is passed ResetEverything.
        if (ResetPlayers ||
            ResetEverything) //also reset everything on reset of everything
            foreach (Player player in players)
                player.Reset(ResetEverything);

        if (ResetEverything)
        {
            // Turn numbering restarts at 1 and cycles per turn are read from Instance.Options,
            // which for this game instance is the Options object just replaced above.
            Turn = 1;
            ProcessingTurn = 0;
            IsFullStatisticsAndColdStorageTurn = true;
            ProcessCycle = 0;
            CurrentCyclesPerTurn = Instance.Options.Performance.BaseCyclesPerTurn;
            DoFullRunOnCurrentTurn = true;
        }

        NumberOfHumanControlledExtractors = 0;
        LastNumberOfHumanControlledExtractors = 0;

        AggregateTargetting.PerformCleanupForClearEntireGame();
        ZenmevelGUIManager.Instance.ReinitializeForNewGame();
        AutoExploration.ReinitializeForNewGame();

        //counters and the like
        EventAttackLogic.Instance.PerformClearEntireGameLogic();
        WaveLogic.ReinitializeAtEndOfGame();
        ReinforcementLogic.ReinitializeAtEndOfGame();
        // Every minor faction and plot entry in the static lists runs its own clear logic, so
        // their state is not carried into the next game.
        for (int i = 0; i < AIMinorFactionData.List.Count; i++)
        {
            AIMinorFactionData mfd = AIMinorFactionData.List[i];
            mfd.PerformClearEntireGameLogic();
        }
        for (int i = 0; i < AIPlotData.List.Count; i++)
        {
            AIPlotData mfd = AIPlotData.List[i];
            mfd.PerformClearEntireGameLogic();
        }
        HackingLogic.Instance.PerformClearEntireGameLogic();
        SpecialForcesLogic.Instance.PerformClearEntireGameLogic();
        ThreatFleetLogic.Instance.PerformClearEntireGameLogic();
        StrategicReservesLogic.Instance.PerformClearEntireGameLogic();
        OffroadScenarioLogic.Instance.PerformClearEntireGameLogic();
        CounterChampionDirtyTricksLogic.Instance.PerformClearEntireGameLogic();
        SpecialLogic_CoreGameShenanigans.Instance.PerformClearEntireGameLogic();
        PerformanceThrottling.Initialize();

        ReinitializeRawIndicesPostFullSync();

        // The AI loop is marked stopped so nothing treats the emptied game as running.
        AILoop.Instance.IsAIRunning = false;

        for (int i = 0; i < DatabaseContent.ReusableObjects.Length; i++)
            DatabaseContent.ReusableObjects[i] = null;
        // The reuse statistics restart at zero alongside the cleared reusable object slots.
        DatabaseContent.NewReusableObjects = 0;
        DatabaseContent.ReusedObjects = 0;
        DatabaseContent.UpdateDoAllSteps();
        ForegroundUnitType.ClearAllRememberedAttackPowers();

        // Forces a full collection once all the references above have been dropped.
        GC.Collect();
    }
    #endregion
    #region AddFgObject
    /// <summary>
    /// Forwards to the full overload with the three extra flags false and a null list; the failure
    /// reason is discarded, so this caller sees only the returned object.
    /// </summary>
    public ForegroundObject AddFgObject(int FGObjectNumber, int X, int Y, Planet Planet,
      ForegroundObjectType Type, int PlayerNumber, bool OffsetFromPlanetAreaCenter, bool IsPlayerBuying,
      bool PlaySound, bool ScheduleCollisionDetection, bool SkipCollisionDetection, bool IgnoreCaps,
        bool IgnoreDisabled, ActionStatus AStatus, ForegroundObject OverrideParentShipForModule, int OverrideSlotIndexForModule, bool CancelIfCollides
        )
    {
        AddFGObjectFailureReason failure;
        return AddFgObject(FGObjectNumber, X, Y, Planet, Type, PlayerNumber,
            OffsetFromPlanetAreaCenter, IsPlayerBuying,
              PlaySound, ScheduleCollisionDetection, SkipCollisionDetection, IgnoreCaps,
                IgnoreDisabled, AStatus, OverrideParentShipForModule, OverrideSlotIndexForModule, CancelIfCollides, false, false, false, (List<ForegroundObject>)null, out failure);
    }
    #endregion
}
