/*
 * Runs the game's first-load setup and checks license and expansion keys. GameForm_Load quits
 * early when the Steamworks check returns text, deletes other executables or app bundles next to
 * the game, creates the game lists and type tables, and fills the ten player slots. In UI mode it
 * also sets up the remaining data tables, the button rows and the start screen, whose run status
 * depends on IsValidLicenseKey. Both key checks use one scheme: the number before the first hyphen
 * seeds a MersenneTwister, and its draws must rebuild the whole key. The FixImage and FixFolder
 * helpers rename a file or folder under Configuration.CurrentDirectory only when the old name
 * exists.
 */
using System;
using System.Collections.Generic;
using Ionic.Zip;
using Steamworks;
using UnityEngine;

public partial class Game
{
    private void GameForm_Load()
    {
        // UI-less runs skip the Steam check and all UI-only setup below, but still build the
        // lists, type tables, players, circles and images.
        if (!IsUILess)
        {
            var runningInSteamMode = SteamworksController.RunningCheck();

            // Any non-empty result from RunningCheck ends the application before anything else is
            // initialized.
            if (runningInSteamMode != string.Empty)
            {
                Application.Quit();
                return;
            }
        }

        // remove extra executables
        switch (Application.platform)
        {
            case (RuntimePlatform.WindowsPlayer):
            case (RuntimePlatform.WindowsEditor):
                // On Windows, every .exe in the base directory is deleted unless its name without
                // the extension is AIWar.
                var files = System.IO.Directory.GetFiles(Configuration.CurrentBaseDirectory, "*.exe");

                foreach (var file in files)
                {
                    if (System.IO.Path.GetFileNameWithoutExtension(file) == "AIWar")
                    {
                        continue;
                    }

                    // A failed delete, for example a locked file, is ignored so startup goes on
                    // with the remaining files.
                    try
                    {
                        System.IO.File.Delete(file);
                    }
                    catch
                    {
                    }
                }
                break;

            case (RuntimePlatform.OSXEditor):
            case (RuntimePlatform.OSXPlayer):
            case (RuntimePlatform.OSXDashboardPlayer):
                // On macOS, .app bundles are directories, so they are removed recursively with the
                // same name exception. Other platforms skip cleanup.
                var folders = System.IO.Directory.GetDirectories(Configuration.CurrentBaseDirectory, "*.app");

                foreach (var folder in folders)
                {
                    if (System.IO.Path.GetFileNameWithoutExtension(folder) == "AIWar")
                    {
                        continue;
                    }

                    try
                    {
                        System.IO.Directory.Delete(folder, true);
                    }
                    catch
                    {
                    }
                }
                break;
        }

        // These lists start empty on every load. The galaxy view settings are restored from the
        // saved GameSettings.
        planets = new List<Planet>();
        LegacyJournalEntries = new List<LegacyJournalEntry>();
        JournalEntries = new List<JournalEntry>();
        InboundWaves = new List<InboundWave>();
        GalaxyDisplay = GameSettings.LastGalaxyDisplay;
        GalaxyFilter = GameSettings.LastGalaxyFilter;

        ShipTypeData.Initialize();
        AITypeData.Initialize();
        AISubcommanderTypeData.Initialize();

        // An existing players array is kept, and only null slots among the ten are filled. Each
        // new Player gets its slot index.
        if (players == null)
        {
            players = new Player[10];
        }

        for (int PlayerLoop = 0; PlayerLoop < 10; PlayerLoop++)
        {
            if (players[PlayerLoop] == null)
            {
                Player Player;

                Player = new Player(PlayerLoop);

                players[PlayerLoop] = Player;
            }
        }

        if (!IsUILess)
        {
            NetworkSyncSizeData.Initialize();
            MapStyleEntry.Initialize();
            OptionalShipCategoryData.Initialize();
            ShipDifficultyData.Initialize();
            CombatStyleData.Initialize();
            FogOfWarTypeData.Initialize();
            AIModifierData.Initialize();
            HullTypeData.Initialize();
            DailyTip.Initialize();
            AISubroutineTypeData.Initialize();
            AISubroutineMissionTypeData.Initialize();
            GameButtonTypeData.Initialize();
            KeyBindData.Initialize();
            Tutorial.Initialize();
            PlanetAlertTypeData.Initialize();
            HumanPlayerRoleData.Initialize();

            // Existing Options survive a second call, the same as players.
            if (Options == null)
            {
                Options = new CurrentOptions();
            }

            HideAllWindows();
        }

        Circle.Initialize(IsUILess);

        if (!IsUILess)
        {
            PopulateMusicLists();
        }

        LoadImages();

        if (!IsUILess)
        {
            this.PopupListbox = new GameListbox();

            // Nine rows are built with sizes 18, 15, six of LAYER_NORMAL, and 3. Each button
            // receives its row index and column index, so a button's position matches where it
            // sits in ButtonRows.
            this.ButtonRows = new List<GameButton[]>();
            this.ButtonRows.Add(new GameButton[18]);
            this.ButtonRows.Add(new GameButton[15]);
            this.ButtonRows.Add(new GameButton[LAYER_NORMAL]);
            this.ButtonRows.Add(new GameButton[LAYER_NORMAL]);
            this.ButtonRows.Add(new GameButton[LAYER_NORMAL]);
            this.ButtonRows.Add(new GameButton[LAYER_NORMAL]);
            this.ButtonRows.Add(new GameButton[LAYER_NORMAL]);
            this.ButtonRows.Add(new GameButton[LAYER_NORMAL]);
            this.ButtonRows.Add(new GameButton[3]);

            GlobalButtonRow = ButtonRows[0];
            int buttonRowNumber = 0;
            foreach (var buttonRow in this.ButtonRows)
            {
                for (var i = 0; i < buttonRow.Length; i++)
                {
                    buttonRow[i] = new GameButton(buttonRowNumber, i, GameButtonType.None);
                }
                buttonRowNumber += 1;
            }

            // BuyTechButton is created apart from ButtonRows and carries row 5, column 5 itself,
            // so it is not one of the buttons filled by the loop above.
            this.BuyTechButton = new GameButton(5, 5, GameButtonType.Buy);

            // Only slots 0 to 11 of the 18-slot global row get a type here. The rest stay None.
            this.GlobalButtonRow[0].Type = GameButtonType.SwitchBetweenGalaxyAndPlanetView;
            this.GlobalButtonRow[1].Type = GameButtonType.OpenStatsWindow;
            this.GlobalButtonRow[2].Type = GameButtonType.OpenPerPlayerControlsWindow;
            this.GlobalButtonRow[3].Type = GameButtonType.ShipColony;
            this.GlobalButtonRow[4].Type = GameButtonType.ShipCommand;
            this.GlobalButtonRow[5].Type = GameButtonType.ShipEngineer;
            this.GlobalButtonRow[6].Type = GameButtonType.ShipMobileBuilder;
            this.GlobalButtonRow[7].Type = GameButtonType.ShipScience;
            this.GlobalButtonRow[8].Type = GameButtonType.ShipScouts;
            this.GlobalButtonRow[9].Type = GameButtonType.ShipSpaceDock;
            this.GlobalButtonRow[10].Type = GameButtonType.Reactors;
            this.GlobalButtonRow[11].Type = GameButtonType.LowPower;

            // Row 8 has exactly three slots, and each one is assigned here: play/pause, give and
            // unload.
            ProductionPlayPauseButton = ButtonRows[8][0];
            ProductionPlayPauseButton.Type = GameButtonType.ProductionPlayPause;

            GiveButton = ButtonRows[8][1];
            GiveButton.Type = GameButtonType.Give;

            UnloadButton = ButtonRows[8][2];
            UnloadButton.Type = GameButtonType.Unload;

            Achievement.Initialize();

            Instance.BaseStarfieldStyle = Configuration.NonSimRandom.Next(1, 14000001);

            // With no valid key, the start screen first centers the view at the origin at zoom
            // one. The two branches differ only in the flag passed to SetRunStatus.
            if (!IsValidLicenseKey(GameSettings.LicenseKey))
            {
                SetViewportCenter(0, 0);
                SetZoomWithSpeed(Mat.One, true, true, Mat.Zero);
                SetRunStatus(RunStatus.GameStart, false);
            }
            else
            {
                SetRunStatus(RunStatus.GameStart, true);
            }

            if (Instance.GameSettings.AutomaticallyCheckForUpdates)
            {
                CheckForUpdates(MainCameraLogic.Instance);
            }
        }
    }

    public bool IsValidLicenseKey(string LicenseKey)
    {
        // If this file exists and its first line matches the marker string, any key is accepted,
        // including null or empty.
        var bartFile = Configuration.CurrentBaseDirectory + "/legacy/bar.zip";

        if (System.IO.File.Exists(bartFile))
        {
            // Just a double check to make sure the file is actually legacy compatible
            var allLines = System.IO.File.ReadAllLines(bartFile);

            if (allLines.Length > 0 && allLines[0] == "Post Tenebras Lux Verda")
            {
                return true;
            }
        }

        if (LicenseKey == null || LicenseKey == string.Empty)
        {
            return false;
        }

        // Keys already present in licenseKeys are accepted without recomputing them.
        if (licenseKeys.ContainsKey(LicenseKey))
        {
            return true;
        }

        // Dash variants are turned into plain hyphens so a pasted key still splits at the first
        // hyphen.
        LicenseKey = LicenseKey.Replace("-", "-")
            .Replace("–", "-")
            .Replace("—", "-");

        var firstHyphen = LicenseKey.IndexOf("-");

        if (firstHyphen < 0)
        {
            return false;
        }

        try
        {
            // Example: for a key of the form "1234-a-b-c", first is "1234" and seeds the
            // generator. Temp2 becomes "1234-" plus three draws from NextOldStyle(100, 9999)
            // joined by hyphens, and it must equal the whole key. A non-numeric or out-of-range
            // prefix makes Convert.ToInt32 throw, which the catch turns into false.
            var first = LicenseKey.Substring(0, firstHyphen);
            var RNG = new MersenneTwister(Convert.ToInt32(first));
            var Temp2 = first + "-";
            for (int i = 0; i < 3; i++)
            {
                if (i > 0)
                {
                    Temp2 += "-";
                }
                Temp2 += RNG.NextOldStyle(100, 9999);
            }

            if (Temp2 == LicenseKey)
            {
                return true;
            }
        }
        catch
        {
        }

        return false;
    }

    /// <summary>
    /// Uses the same seeded scheme as IsValidLicenseKey, but each expansion moves the generator
    /// forward first, so one seed yields a different key for each expansion. Keys in licenseKeys
    /// and the legacy file are not consulted here.
    /// </summary>
    public bool IsValidExpansionKey(string LicenseKey, Expansion Expansion, bool IsFirstCall)
    {
        if (LicenseKey == null || LicenseKey == string.Empty)
        {
            return false;
        }

        LicenseKey = LicenseKey.Replace("-", "-")
            .Replace("–", "-")
            .Replace("—", "-");

        var firstHyphen = LicenseKey.IndexOf("-");

        if (firstHyphen < 0)
        {
            // A key with no hyphen is treated as GZip-compressed text only on the first call. The
            // recursive call passes false, so decompression is tried at most once, and a failure
            // returns false.
            if (IsFirstCall)
            {
                try
                {
                    var DecompressedKey = Compressor.DecompressStringGZip(LicenseKey, false);
                    return IsValidExpansionKey(DecompressedKey, Expansion, false);
                }
                catch
                {
                    return false;
                }
            }

            return false;
        }

        try
        {
            var first = LicenseKey.Substring(0, firstHyphen);
            var RNG = new MersenneTwister(Convert.ToInt32(first));
            // The skip count is twice the expansion's numeric value. Example: an expansion with
            // value 2 discards 4 draws before the three key parts are drawn.
            var Skips = ((int)Expansion) << 1;
            for (int i = 0; i < Skips; i++)
            {
                RNG.Next();
            }

            var Temp2 = first + "-";
            for (int i = 0; i < 3; i++)
            {
                if (i > 0)
                {
                    Temp2 += "-";
                }
                Temp2 += RNG.NextOldStyle(100, 9999);
            }

            if (Temp2 == LicenseKey)
            {
                return true;
            }
        }
        catch
        {
        }

        return false;
    }

    public void FixImage(string OldImageName, string NewImageName)
    {
        // The path is built by plain concatenation, so CurrentDirectory must end with a separator.
        // An exception from Move is not caught here.
        var oldImagePath = $"{Configuration.CurrentDirectory}Images/{OldImageName}.png";
        if (System.IO.File.Exists(oldImagePath))
        {
            System.IO.File.Move(oldImagePath,
                $"{Configuration.CurrentDirectory}Images/{NewImageName}.png");
        }
    }

    public void FixImage(int ExpansionNumber, string OldImageName, string NewImageName)
    {
        var oldImagePath = $"{Configuration.CurrentDirectory}Expansions/{ExpansionNumber}/Images/{OldImageName}.png";
        if (System.IO.File.Exists(oldImagePath))
        {
            System.IO.File.Move(oldImagePath,
                $"{Configuration.CurrentDirectory}Expansions/{ExpansionNumber}/Images/{NewImageName}.png");
        }
    }

    public void FixImage(int ExpansionNumber, string OldImageName, string NewImageName, bool SkipExtensions)
    {
        // Unlike the other overloads, the names are used whole and no .png is appended, so callers
        // pass the extension themselves.
        var oldImagePath = $"{Configuration.CurrentDirectory}Expansions/{ExpansionNumber}/Images/{OldImageName}";
        if (System.IO.File.Exists(oldImagePath))
        {
            System.IO.File.Move(oldImagePath,
                $"{Configuration.CurrentDirectory}Expansions/{ExpansionNumber}/Images/{NewImageName}");
        }
    }

    public void FixFolder(string OldFolderName, string NewFolderName)
    {
        if (System.IO.Directory.Exists(Configuration.CurrentDirectory + OldFolderName))
        {
            // Unlike FixImage, a failed folder move is swallowed, and the old folder is left in
            // place.
            try
            {
                System.IO.Directory.Move(Configuration.CurrentDirectory + OldFolderName,
                    Configuration.CurrentDirectory + NewFolderName);
            }
            catch { }
        }
    }
}
