/*
 * Holds a game's options and converts them to one comma-separated state string and back.
 * CreateStateString writes each setting at a fixed position, packing lists such as AI modifiers,
 * plots, minor factions and expansions into '-'-joined sub-strings through the static helpers.
 * ReadStateString splits the string and reads each position back, falling back to defaults for
 * positions a shorter string lacks and migrating a few obsolete settings.
 * CalculateNonSerializedMembers derives difficulty totals from the live players and planets of
 * Game.Instance, and these totals are never written to the state string. The constructor runs
 * SetStartingData so Performance, UnitCapScale and Campaign are non-null before any state string
 * is written.
 */
using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Run-time options data that can be saved, including simple version data.
/// </summary>
public class CurrentOptions
{
    public bool ParasitesSkipShipCap;
    public ShipDifficulty AvailableShips;
    public CombatStyle CurrentCombatStyle;

    /// <summary>
    /// Should cheats be enabled for the next game?
    /// </summary>
    public bool EnableCheats;

    /// <summary>
    /// Were any cheats used in the current game. This should be saved in games results data and end of game saves.
    /// </summary>
    public bool HasUsedCheats;

    /// <summary>
    /// These five flags are saved at positions 35 to 39, and ReadStateString restores them only
    /// when all five positions are present.
    /// </summary>
    public bool HideMinorFactionsOnGalaxyStats, HideAIModifiersOnGalaxyStats, HideAutoAIPOnGalaxyStats,
        HideFirstAIPlayerPlotsOnGalaxyStats, HideSecondAIPlayerPlotsOnGalaxyStats;

    /// <summary>
    /// Saved at position 0, which ReadStateString always reads, so any state string it accepts must
    /// reach at least position 16.
    /// </summary>
    public bool UseShipCap = true;

    public int AutoAIProgressAmount = 1;
    public int AutoAIProgressMinutes = 30;
    public int OriginalStartingHumanPlayers = 1;    //If 0, this is old, not written data.
    public MapStyle MapStyle = global::MapStyle.Unknown;
    /// <summary>
    /// Each array is indexed by the integer value of its enum (AIModifier, AIPlot, AIMinorFaction,
    /// Expansion), so an enum value at or beyond the array length throws when it is used as an
    /// index.
    /// </summary>
    public bool[] AIMods = new bool[11];
    /// <summary>
    /// Plot and minor faction arrays hold an intensity per entry; 0 means absent, and every reader
    /// and writer here treats only values above 0 as present.
    /// </summary>
    public readonly int[] FirstAIPlayerPlots = new int[13];
    public readonly int[] SecondAIPlayerPlots = new int[13];
    public readonly int[] AIMinorFactions = new int[27];
    public readonly bool[] EnabledExpansions = new bool[7];
    public FogOfWarType FowType = FogOfWarType.Full;
    public bool ShowsNonScoutedWormholeLinks = true;

    /// <summary>
    /// The next three references are filled with their DefaultData by SetStartingData when null,
    /// and CreateStateString reads UnitCapScale.Type and Campaign.Type directly.
    /// </summary>
    public PerformanceModeData Performance = null;
    public UnitCapScaleData UnitCapScale = null;
    public bool HasCloaking = true;
    public bool HasTeleporting = true;
    public bool HasHeavyDefense = true;
    public bool HasMines = true;
    public bool HasParasites = true;
    public bool HasStarships = true;
    public bool HasTurrets = true;
    public bool HasTractorBeams = true;
    public bool HasCoreShieldGenerators = true;
    public bool HasSwallowers = true;
    public bool HasFastDrones = true;
    public bool HasDireGuardianLairs = true;

    public CampaignTypeData Campaign = null;

    /// <summary>
    /// Defaults to -1, and ReadStateString restores -1 when position 20 is missing.
    /// </summary>
    public int GameOverSecond = -1;

    //Total non-initialization variables.
    public int TotalNormalPlanets = 0;
    /// <summary>
    /// These totals are recomputed by CalculateNonSerializedMembers and are not part of the state
    /// string, so they must be recalculated after loading.
    /// </summary>
    public int TotalHumanPlayerPlusExtraHomeworldsCount = 1;
    public int TotalHumanPlayersThatGetKnowledgeCount = 1;
    public FInt TotalPlayerRoleCausedDifficultyModifier = Mat.One;
    public FInt TotalSpecialDifficultyModifier = Mat.One;

    public CurrentOptions()
    {
        // Recounts human players and replaces the null Performance, UnitCapScale and Campaign
        // references with defaults, overwriting the field initializer value of
        // OriginalStartingHumanPlayers.
        SetStartingData();
    }
    /// <summary>
    /// Recomputes the difficulty totals from Game.Instance: it counts qualifying human players and
    /// playable planets, then multiplies the role-based modifier by modifiers from the highest AI
    /// difficulty and the highest AI handicap.
    /// </summary>
    public void CalculateNonSerializedMembers()
    {
        //For special difficulty, count human players that don't have boring leader roles.
        int TotalHumanPlayersNotAsBoring = 0;    //Used in the difficulty calc.
        FInt TotalBoringModifier = Mat.Zero;
        // Starts at 0 and only rises, so AI handicaps below 0 never lower it.
        int HighestAIHandicapInteger = 0;
        foreach (Player Play in Game.Instance.players)
        {
            if (Play.GetShouldCountAsNormalHumanPlayerForSpecialDifficulty())
            {
                TotalHumanPlayersNotAsBoring++;
            }
            // Every player's role adds to this sum, whether or not they count as a normal human
            // player above.
            TotalBoringModifier += Play.GetExtraSpecialDifficultyDueToRole();
            if (Play.Type == PlayerType.AI)
            {
                if (Play.HandicapInteger > HighestAIHandicapInteger)
                {
                    HighestAIHandicapInteger = Play.HandicapInteger;
                }
            }
        }

        //Calculate the number of normal plots and count how many homeworlds players have.
        TotalNormalPlanets = 0;
        //This is how many actual planets the player played on, which is important because they won't give
        // any difficulty bonuses when there's artificial extra planets.
        int TotalActualPlanetsPlayersHad = 0;
        // Obstacle and offroad planets are skipped entirely, so they count neither as normal
        // planets nor as held homeworlds.
        foreach (Planet Earth in Game.Instance.planets)
        {
            if (Earth.IsObstacle || Earth.IsOffroad)
            {
                continue;
            }
            TotalNormalPlanets++;

            // A planet counts only if it started as a home planet and still has a non-negative
            // ControllingPlayer.
            if (Earth.WasOriginallyHomePlanet && Earth.ControllingPlayer >= 0)
            {
                TotalActualPlanetsPlayersHad++;
            }
        }

        //Extra homeworln count only counts if there's enough planets for everyone to spread decently.
        int TotalExtraHomeworldCount = TotalActualPlanetsPlayersHad - 2;

        //Modifier to difficulty based on game settings.
        TotalHumanPlayersThatGetKnowledgeCount = TotalHumanPlayersNotAsBoring;
        // Clamped so this count is at least 1 even when every human player has a role that does
        // not count as normal.
        if (TotalHumanPlayersThatGetKnowledgeCount < 1)
        {
            TotalHumanPlayersThatGetKnowledgeCount = 1;
        }

        // Takes the larger of the two counts. Example: 5 held original homeworlds give 5 - 2 = 3
        // extra, which beats 2 normal humans, so the count is 3; with 2 or fewer held homeworlds
        // the extra count is 0 or negative and the human count wins.
        if (TotalHumanPlayersNotAsBoring >= TotalExtraHomeworldCount)
        {
            TotalHumanPlayerPlusExtraHomeworldsCount = TotalHumanPlayersNotAsBoring;
        }
        else
        {
            TotalHumanPlayerPlusExtraHomeworldsCount = TotalExtraHomeworldCount;
        }

        // Adds the per-role extra difficulty summed in the player loop to the whole-number player
        // count.
        TotalPlayerRoleCausedDifficultyModifier = TotalHumanPlayerPlusExtraHomeworldsCount + TotalBoringModifier;

        //Modifier to difficulty based on AI behaviors.
        FInt DifficultyCausedSpecialDifficultyModifier = GetDifficultyCausedSpecialDifficultyModifier(false);

        // Passing false to the helper above keeps difficulty modifiers below one, so a low AI
        // difficulty can shrink the final total.
        FInt HandicapCausedSpecialDifficultyModifier;
        if (HighestAIHandicapInteger < 0)
        {
            HandicapCausedSpecialDifficultyModifier = Mat.One;
        }
        else
        {
            // Builds the handicap as thousandths above 1000 and splits it into whole and remainder
            // parts. Example: a highest handicap of 5 gives 1050, passed as FromParts(1, 50); a
            // handicap of 0 gives FromParts(1, 0).
            int HandicapValue = 1000 + HighestAIHandicapInteger * 10;
            HandicapCausedSpecialDifficultyModifier = FInt.FromParts(HandicapValue / 1000, HandicapValue % 1000);
        }

        // The final special difficulty modifier is the product of the role-based,
        // AI-difficulty-based and handicap-based factors.
        TotalSpecialDifficultyModifier =
            TotalPlayerRoleCausedDifficultyModifier
            * DifficultyCausedSpecialDifficultyModifier
            * HandicapCausedSpecialDifficultyModifier;
    }

    /// <summary>
    /// Maps the highest AI difficulty in the game to a multiplier through a piecewise formula,
    /// optionally raising the result to at least one.
    /// </summary>
    public FInt GetDifficultyCausedSpecialDifficultyModifier(bool ReturnNoLessThanOne)
    {
        //First figure out the highest AI difficulty level in this game.
        FInt HighestAIDifficultyLevel = Mat.One;
        // Starts from One, so a game without AI players is treated as difficulty level 1.
        foreach (Player Play in Game.Instance.players)
        {
            if (Play.Type != PlayerType.AI)
            {
                continue;
            }
            if (Play.AIDifficulty > HighestAIDifficultyLevel)
            {
                HighestAIDifficultyLevel = Play.AIDifficulty;
            }
        }

        //Difficulty bonus warrants a special difficulty bonus. This factors that in.
        FInt DifficultyCausedSpecialDifficultyModifier;
        // Below 7 the result scales linearly from zero. Example: level 5 gives 5 * FromParts(0,
        // 150).
        if (HighestAIDifficultyLevel < (FInt)7)
        {
            DifficultyCausedSpecialDifficultyModifier = HighestAIDifficultyLevel * FInt.FromParts(0, 150);
        }
        else if (HighestAIDifficultyLevel < (FInt)8)
        {
            // Between 7 and 8 it starts at One and grows by FromParts(1, 250) per level; each
            // later band restarts from its own base and uses a steeper slope.
            DifficultyCausedSpecialDifficultyModifier = Mat.One
                + (HighestAIDifficultyLevel - (FInt)7) * FInt.FromParts(1, 250);
        }
        else if (HighestAIDifficultyLevel < (FInt)9)
        {
            DifficultyCausedSpecialDifficultyModifier = FInt.FromParts(2, 250)
                + (HighestAIDifficultyLevel - (FInt)8) * FInt.FromParts(2, 250);
        }
        else if (HighestAIDifficultyLevel < (FInt)10)
        {
            DifficultyCausedSpecialDifficultyModifier = FInt.FromParts(4, 500)
                + (HighestAIDifficultyLevel - (FInt)9) * FInt.FromParts(4, 500);
        }
        else
        {
            // Levels of 10 and above give a flat 9.
            DifficultyCausedSpecialDifficultyModifier = (FInt)9;
        }

        // CalculateNonSerializedMembers passes false here, so only other callers passing true get
        // the clamp to one.
        if (ReturnNoLessThanOne && (DifficultyCausedSpecialDifficultyModifier < Mat.One))
        {
            DifficultyCausedSpecialDifficultyModifier = Mat.One;
        }
        return DifficultyCausedSpecialDifficultyModifier;
    }

    /// <summary>
    /// Helper function to quickly get how much of a plot an AI player should get.
    /// </summary>
    /// <param name="PlayerNumber">Multiplayer number.</param>
    /// <param name="Plot">Plot being queried about.</param>
    /// <returns>Intensity a player should get of a plot.</returns>
    public int GetPlayerPlotIntensity(int PlayerNumber, AIPlot Plot)
    {
        // Only player numbers 8 and 9 carry plot settings, reading FirstAIPlayerPlots and
        // SecondAIPlayerPlots respectively; every other number gets intensity 0.
        if (PlayerNumber < 8)
        {
            return 0;
        }
        if (PlayerNumber == 8)
        {
            return FirstAIPlayerPlots[(int)Plot];
        }
        if (PlayerNumber == 9)
        {
            return SecondAIPlayerPlots[(int)Plot];
        }
        return 0;
    }

    /// <summary>
    /// Builds a comma-separated list of localized names for each ship toggle that is off, in the
    /// fixed order of these checks; returns an empty string when every toggle is on.
    /// </summary>
    public string GetDisabledShipTypesString()
    {
        string FullString = string.Empty;
        if (!HasCloaking)
        {
            AppendShipType(ref FullString, "TCloaking");
        }
        if (!HasTeleporting)
        {
            AppendShipType(ref FullString, "TTeleporting");
        }
        if (!HasHeavyDefense)
        {
            AppendShipType(ref FullString, "THeavyDefense");
        }
        if (!HasMines)
        {
            AppendShipType(ref FullString, "TMines");
        }
        if (!HasParasites)
        {
            AppendShipType(ref FullString, "TParasites");
        }
        if (!HasStarships)
        {
            AppendShipType(ref FullString, "TStarships");
        }
        if (!HasTurrets)
        {
            AppendShipType(ref FullString, "TTurrets");
        }
        if (!HasTractorBeams)
        {
            AppendShipType(ref FullString, "TTractorBeams");
        }
        if (!HasCoreShieldGenerators)
        {
            AppendShipType(ref FullString, "TCoreShieldGenerators");
        }
        if (!HasSwallowers)
        {
            AppendShipType(ref FullString, "TSwallowers");
        }
        if (!HasFastDrones)
        {
            AppendShipType(ref FullString, "TFastDrones");
        }
        if (!HasDireGuardianLairs)
        {
            AppendShipType(ref FullString, "TDireGuardianLairs");
        }

        return FullString;
    }

    /// <summary>
    /// Uses an empty FullString to mark the first entry, so the ", " separator is added only before
    /// later entries.
    /// </summary>
    private void AppendShipType(ref string FullString, string TypeName)
    {
        if (FullString != string.Empty)
        {
            FullString += ", ";
        }
        // The localization key is the passed type name, such as "TMines".
        FullString += Language.Current.GetValue(TypeName);
    }

    /// <summary>
    /// Lists the localized names of enabled expansions, walking indices 0 through 6 from
    /// Expansion.None so the loop bound matches the seven-entry array.
    /// </summary>
    public string GetExpansionsString()
    {
        string FullString = string.Empty;
        for (Expansion exp = Expansion.None; (int)exp < 7; exp++)
        {
            if (!EnabledExpansions[(int)exp])
            {
                continue;
            }

            if (FullString != string.Empty)
            {
                FullString += ", ";
            }

            // The localization key is built from the index, e.g. index 3 looks up
            // "Expansion3NamePart".
            FullString += Language.Current.GetValue("Expansion" + (int)exp + "NamePart");
        }

        return FullString;
    }

    /// <summary>
    /// Resets and recounts OriginalStartingHumanPlayers from the live players, skipping null
    /// entries; with no game or player list the count stays 0.
    /// </summary>
    public void SetStartingData()
    {
        OriginalStartingHumanPlayers = 0;
        if (Game.Instance  != null &&
            Game.Instance.players != null)
        {
            foreach (Player Play in Game.Instance.players)
            {
                if (Play == null)
                {
                    continue;
                }
                if (Play.Type == PlayerType.Player)
                {
                    OriginalStartingHumanPlayers++;
                }
            }
        }

        // Only null references are replaced, so values already set or loaded are kept.
        if (Performance == null)
        {
            Performance = PerformanceModeData.DefaultData;
        }
        if(UnitCapScale == null)
        {
            UnitCapScale = UnitCapScaleData.DefaultData;
        }
        if (Campaign == null)
        {
            Campaign = CampaignTypeData.DefaultData;
        }
    }

    /// <summary>
    /// When MainFaction has intensity 1 or more, every listed faction that is also active is set to
    /// 0; if MainFaction is inactive nothing changes.
    /// </summary>
    public void RemoveMinorFactionsIfHasOtherMinorFaction(AIMinorFaction MainFaction,
        params AIMinorFaction[] FactionsToRemove)
    {
        if (AIMinorFactions[(int)MainFaction] >= 1)
        {
            foreach (AIMinorFaction Faction in FactionsToRemove)
            {
                if (AIMinorFactions[(int)Faction] >= 1)
                {
                    AIMinorFactions[(int)Faction] = 0;
                }
            }
        }
    }

    /// <summary>
    /// Appends to the given builder without clearing it, so the caller controls any prefix. Every
    /// field is followed by a comma, including the last, so splitting the result yields an extra
    /// empty entry after position 41.
    /// </summary>
    public void CreateStateString(StringBuilder Builder)
    {
        // List fields are joined with '-' inside one position because ',' separates the positions
        // themselves.
        string AIModsString = GetStringFromAIMods(this.AIMods);
        string FirstPlotsString = GetStringFromAIPlots(this.FirstAIPlayerPlots);
        string SecondPlotsString = GetStringFromAIPlots(this.SecondAIPlayerPlots);
        string ExpansionsString = GetStringFromEnabledExpansions(this.EnabledExpansions);
        string MinorFactionsString = GetStringFromAIMinorFactions(this.AIMinorFactions);

        Builder.Append(Configuration.WriteBool(UseShipCap)).Append(",");   //  0
        Builder.Append(AutoAIProgressAmount).Append(",");                   //  1
        Builder.Append(AutoAIProgressMinutes).Append(",");                  //  2
        Builder.Append((int)(FowType)).Append(",");                         //  3
        Builder.Append(AIModsString).Append(",");                           //  4
        Builder.Append((int)(AvailableShips)).Append(",");                  //  5
        Builder.Append((int)(CurrentCombatStyle)).Append(",");                  //  6
        // Position 7 is always written as false; ReadStateString reads it as OldHasUnits and only
        // migrates when it is true.
        Builder.Append(Configuration.WriteBool(false)).Append(",");         //  7
        Builder.Append(Configuration.WriteBool(HasCloaking)).Append(",");   //  8
        Builder.Append(Configuration.WriteBool(HasTeleporting)).Append(","); // 9
        Builder.Append(Configuration.WriteBool(HasHeavyDefense)).Append(","); //10
        Builder.Append(Configuration.WriteBool(HasMines)).Append(",");      // 11
        Builder.Append(Configuration.WriteBool(HasParasites)).Append(",");  //12
        Builder.Append(Configuration.WriteBool(HasStarships)).Append(",");  //13
        Builder.Append(Configuration.WriteBool(HasTurrets)).Append(",");    //14
        Builder.Append(Configuration.WriteBool(HasTractorBeams)).Append(",");// 15
        Builder.Append(Configuration.WriteBool(EnableCheats)).Append(",");  //16
        Builder.Append(Configuration.WriteBool(ParasitesSkipShipCap)).Append(","); //17
        Builder.Append(OriginalStartingHumanPlayers).Append(",");           //18
        Builder.Append((int)this.MapStyle).Append(",");                     //19
        Builder.Append(GameOverSecond).Append(",");                         //20
        // Written with the plain bool text rather than Configuration.WriteBool, and
        // ReadStateString parses it with Convert.ToBoolean, so both sides must change together.
        Builder.Append(HasUsedCheats).Append(",");                          //21

        Builder.Append(ExpansionsString).Append(",");                       //22
        // Positions 23 to 25 hold the old-format minor factions and plots and are written empty so
        // later positions keep their indices; an empty value makes the old-format readers do
        // nothing.
        Builder.Append(string.Empty).Append(",");                           //23
        Builder.Append(string.Empty).Append(",");                           //24
        Builder.Append(string.Empty).Append(",");                           //25
        Builder.Append(Configuration.WriteBool(ShowsNonScoutedWormholeLinks)).Append(","); //26

        // Performance is null-checked here, unlike UnitCapScale and Campaign on the next lines.
        Builder.Append((int)(Performance == null ? PerformanceModeData.Default : Performance.Mode))
            .Append(",");                                                   //27
        Builder.Append((int)(UnitCapScale.Type)).Append(",");               //28
        Builder.Append((int)(Campaign.Type)).Append(",");                   //29

        Builder.Append(Configuration.WriteBool(HasCoreShieldGenerators)).Append(","); //30
        Builder.Append(Configuration.WriteBool(HasSwallowers)).Append(",");     //31

        Builder.Append(MinorFactionsString).Append(",");                    //32
        Builder.Append(FirstPlotsString).Append(",");                       //33
        Builder.Append(SecondPlotsString).Append(",");                      //34

        Builder.Append(Configuration.WriteBool(HideMinorFactionsOnGalaxyStats)).Append(",");   //35
        Builder.Append(Configuration.WriteBool(HideAIModifiersOnGalaxyStats)).Append(",");     //36
        Builder.Append(Configuration.WriteBool(HideAutoAIPOnGalaxyStats)).Append(",");         //37
        Builder.Append(Configuration.WriteBool(HideFirstAIPlayerPlotsOnGalaxyStats)).Append(","); //38
        Builder.Append(Configuration.WriteBool(HideSecondAIPlayerPlotsOnGalaxyStats)).Append(","); //39

        Builder.Append(Configuration.WriteBool(HasFastDrones)).Append(",");    //40
        Builder.Append(Configuration.WriteBool(HasDireGuardianLairs)).Append(","); //41
    }

    /// <summary>
    /// Restores options from a string written by CreateStateString. An empty string returns without
    /// changing anything; otherwise positions 0 to 16 are required and later positions fall back to
    /// defaults when the split array is too short.
    /// </summary>
    public void ReadStateString(string StateString, bool UpdateLobby)
    {
        if (StateString == string.Empty)
        {
            return;
        }

        // Split keeps empty entries, so the blank positions 23 to 25 and the trailing empty entry
        // still count toward StateSplit.Length.
        string[] StateSplit = StateString.Split(new char[] { ',' });

        UseShipCap = Configuration.ReadBool(StateSplit[0]);   //  0
        AutoAIProgressAmount = Convert.ToInt32(StateSplit[1]);              //  1
        AutoAIProgressMinutes = Convert.ToInt32(StateSplit[2]);             //  2

        FowType = (FogOfWarType)Convert.ToInt32(StateSplit[3]);             //  3
        //AIMods parts here.                                                //  4
        AvailableShips = (ShipDifficulty)Convert.ToInt32(StateSplit[5]);    //  5
        CurrentCombatStyle = (CombatStyle)Convert.ToInt32(StateSplit[6]);       //  6
        // Kept only for the migration near the end of this method.
        bool OldHasUnits = Configuration.ReadBool(StateSplit[7]);           //  7

        HasCloaking = Configuration.ReadBool(StateSplit[8]);                //  8
        HasTeleporting = Configuration.ReadBool(StateSplit[9]);             //  9
        HasHeavyDefense = Configuration.ReadBool(StateSplit[10]);           // 10
        HasMines = Configuration.ReadBool(StateSplit[11]);                  // 11
        HasParasites = Configuration.ReadBool(StateSplit[12]);              // 12
        HasStarships = Configuration.ReadBool(StateSplit[13]);              // 13
        HasTurrets = Configuration.ReadBool(StateSplit[14]);                // 14
        HasTractorBeams = Configuration.ReadBool(StateSplit[15]);           // 15

        EnableCheats = Configuration.ReadBool(StateSplit[16]);              // 16
        // Each length check below guards one position added after the basic layout; strings with
        // fewer fields take the default in the else branch.
        if (StateSplit.Length > 17)
        {
            ParasitesSkipShipCap = Configuration.ReadBool(StateSplit[17]);  // 17
        }

        if (StateSplit.Length > 18)
        {
            OriginalStartingHumanPlayers = Convert.ToInt32(StateSplit[18]); // 18
        }
        else
        {
            // With no saved count, the count is rebuilt from the current game's players.
            SetStartingData();
        }

        if (StateSplit.Length > 19)                                         // 19
        {
            this.MapStyle = (MapStyle)Convert.ToInt32(StateSplit[19]);
        }
        else
        {
            this.MapStyle = global::MapStyle.Unknown;
        }

        if (StateSplit.Length > 20)                                         // 20
        {
            GameOverSecond = Convert.ToInt32(StateSplit[20]);
        }
        else
        {
            GameOverSecond = -1;
        }


        if (StateSplit.Length > 21)                                         // 21
        {
            HasUsedCheats = Convert.ToBoolean(StateSplit[21]);
        }
        else
        {
            // Without a saved value, cheats are counted as used whenever they were enabled.
            HasUsedCheats = EnableCheats;
        }

        //Load AIMods.
        for (int i = 0; i < this.AIMods.Length; i++)
        {
            this.AIMods[i] = false;
        }
        // AIMods are read here rather than at position 4's turn in the sequence, and the array is
        // cleared first so mods absent from the string end up false.
        if (StateSplit.Length > 4)
        {
            GetAIModsFromString(this.AIMods, StateSplit[4]);
        }

        //Load enabled expansions.
        for(int i = 0; i < EnabledExpansions.Length; i++)
        {
            EnabledExpansions[i] = false;
        }
        if(StateSplit.Length > 22)
        {
            GetEnabledExpansionsFromString(EnabledExpansions, StateSplit[22]);
        }
        // Runs right after the expansions are loaded so the human role list reflects them.
        DoOnEnabledExpansionsPossiblyChangedLogic();

        //Old minor factions.
        for (int i = 0; i < this.AIMinorFactions.Length; i++)
        {
            this.AIMinorFactions[i] = 0;
        }
        // Old-format entries give each listed faction or plot its default intensity; the
        // new-format positions 32 to 34 are read later and overwrite any index they list.
        if (StateSplit.Length > 23)
        {
            GetAIMinorFactionsFromString_Old(this.AIMinorFactions, StateSplit[23]);
        }

        //Old first player plots.
        for (int i = 0; i < this.FirstAIPlayerPlots.Length; i++)
        {
            this.FirstAIPlayerPlots[i] = 0;
        }
        if (StateSplit.Length > 24)
        {
            GetAIPlotsFromString_Old(this.FirstAIPlayerPlots, StateSplit[24]);
        }

        //Old second player plots.
        for (int i = 0; i < this.SecondAIPlayerPlots.Length; i++)
        {
            this.SecondAIPlayerPlots[i] = 0;
        }
        if (StateSplit.Length > 25)
        {
            GetAIPlotsFromString_Old(this.SecondAIPlayerPlots, StateSplit[25]);
        }

        if (StateSplit.Length > 26)
        {
            ShowsNonScoutedWormholeLinks = Configuration.ReadBool(StateSplit[26]);
        }

        if (StateSplit.Length > 27)
        {
            // The saved number is used directly as a lookup key with no fallback, unlike the
            // campaign handling below.
            Performance = PerformanceModeData.Dictionary[Convert.ToInt32(StateSplit[27])];
        }
        else
        {
            Performance = PerformanceModeData.DefaultData;
        }

        if (StateSplit.Length > 28)
        {
            UnitCapScale = UnitCapScaleData.Dictionary[Convert.ToInt32(StateSplit[28])];
        }
        else
        {
            UnitCapScale = UnitCapScaleData.DefaultData;
        }

        // An unparsable number or a campaign type without an entry falls back to Conquest, as does
        // a string too short to hold this position.
        if (StateSplit.Length > 29)
        {
            try
            {
                CampaignType CampType = (CampaignType)Convert.ToInt32(StateSplit[29]);
                if (CampaignTypeData.Dictionary.ContainsKey(CampType))
                {
                    Campaign = CampaignTypeData.Dictionary[CampType];
                }
                else
                {
                    Campaign = CampaignTypeData.Dictionary[CampaignType.Conquest];
                }
            }
            catch
            {
                Campaign = CampaignTypeData.Dictionary[CampaignType.Conquest];
            }
        }
        else
        {
            Campaign = CampaignTypeData.Dictionary[CampaignType.Conquest];
        }

        if (StateSplit.Length > 30)
        {
            HasCoreShieldGenerators = Configuration.ReadBool(StateSplit[30]);
        }
        else
        {
            // A missing position gives false here, while the other missing ship toggles below
            // default to true.
            HasCoreShieldGenerators = false;
        }

        if (StateSplit.Length > 31)
        {
            HasSwallowers = Configuration.ReadBool(StateSplit[31]);
        }
        else
        {
            HasSwallowers = true;
        }

        // New-format entries carry explicit intensities and only set the indices they list; the
        // arrays were already cleared above.
        if (StateSplit.Length > 32)
        {
            GetAIMinorFactionsFromString_New(this.AIMinorFactions, StateSplit[32]);
        }

        if (StateSplit.Length > 33)
        {
            GetAIPlotsFromString_New(this.FirstAIPlayerPlots, StateSplit[33]);
        }

        if (StateSplit.Length > 34)
        {
            GetAIPlotsFromString_New(this.SecondAIPlayerPlots, StateSplit[34]);
        }

        // Requires all of positions 35 to 39; a string reaching only part of them resets all five
        // flags to false.
        if (StateSplit.Length > 39)
        {
            HideMinorFactionsOnGalaxyStats = Configuration.ReadBool(StateSplit[35]);
            HideAIModifiersOnGalaxyStats = Configuration.ReadBool(StateSplit[36]);
            HideAutoAIPOnGalaxyStats = Configuration.ReadBool(StateSplit[37]);
            HideFirstAIPlayerPlotsOnGalaxyStats = Configuration.ReadBool(StateSplit[38]);
            HideSecondAIPlayerPlotsOnGalaxyStats = Configuration.ReadBool(StateSplit[39]);
        }
        else
        {
            HideMinorFactionsOnGalaxyStats = false;
            HideAIModifiersOnGalaxyStats = false;
            HideAutoAIPOnGalaxyStats = false;
            HideFirstAIPlayerPlotsOnGalaxyStats = false;
            HideSecondAIPlayerPlotsOnGalaxyStats = false;
        }

        if(StateSplit.Length > 41)
        {
            HasFastDrones = Configuration.ReadBool(StateSplit[40]);
            HasDireGuardianLairs = Configuration.ReadBool(StateSplit[41]);
        }
        else
        {
            HasFastDrones = true;
            HasDireGuardianLairs = true;
        }


        //Migrate old stuff to new data.
        if (OldHasUnits)
        {
            if (FirstAIPlayerPlots[(int)AIPlot.Avenger] < AIPlotData.Dictionary[(int)AIPlot.Avenger].DefaultIntensity)
            {
                FirstAIPlayerPlots[(int)AIPlot.Avenger] = AIPlotData.Dictionary[(int)AIPlot.Avenger].DefaultIntensity;
            }
            if (SecondAIPlayerPlots[(int)AIPlot.Avenger] < AIPlotData.Dictionary[(int)AIPlot.Avenger].DefaultIntensity)
            {
                SecondAIPlayerPlots[(int)AIPlot.Avenger] = AIPlotData.Dictionary[(int)AIPlot.Avenger].DefaultIntensity;
            }
        }

        // The BorgCubes modifier is converted into two minor factions at intensity 1; this runs
        // after the minor factions are loaded so those reads cannot undo it.
        if (AIMods[(int)AIModifier.BorgCubes])
        {
            AIMods[(int)AIModifier.BorgCubes] = false;
            AIMinorFactions[(int)AIMinorFaction.ZenithDevourer] = 1;
            AIMinorFactions[(int)AIMinorFaction.BotnetGolemEasy] = 1;
        }

        // Runs last so the lobby is populated from fully loaded and migrated values.
        if (UpdateLobby)
        {
            LobbyOptions.Instance.PopulateFromGameOptions();
        }
    }



    /// <summary>
    /// Joins the indices of set modifiers with '-', e.g. modifiers 2 and 5 give "2-5"; a null array
    /// gives an empty string.
    /// </summary>
    public static string GetStringFromAIMods(bool[] AIMods)
    {
        string FullString = string.Empty;
        if (AIMods != null)
        {
            for (int i = 0; i < AIMods.Length; i++)
            {
                if (AIMods[i])
                {
                    //This is old and doesn't exist anymore, so skip it.
                    if (i == (int)AIModifier.NonExistentBorgLocutus)
                    {
                        continue;
                    }

                    if (FullString != string.Empty)
                    {
                        FullString += "-";
                    }
                    FullString += i;
                }
            }
        }
        return FullString;
    }

    /// <summary>
    /// Clears the array, then sets each index listed in the '-'-joined string; a non-numeric token
    /// makes Convert.ToInt32 throw.
    /// </summary>
    public static void GetAIModsFromString(bool[] AIMods, string Data)
    {
        for (int i = 0; i < AIMods.Length; i++)
        {
            AIMods[i] = false;
        }

        if (Data != string.Empty)
        {
            string[] Mods = Data.Split(new char[] { '-' });
            if (Mods.Length > 0)
            {
                foreach (string modString in Mods)
                {
                    AIModifier mod = (AIModifier)Convert.ToInt32(modString);
                    if (mod == AIModifier.NonExistentBorgLocutus)
                    {
                        continue;
                    }

                    AIMods[(int)mod] = true;
                }
            }
        }
    }

    /// <summary>
    /// Writes index-intensity pairs for positive entries only, e.g. plot 3 at 2 and plot 7 at 1
    /// give "3-2-7-1".
    /// </summary>
    public static string GetStringFromAIPlots(int[] AIPlots)
    {
        string FullString = string.Empty;
        if (AIPlots != null)
        {
            for (int i = 0; i < AIPlots.Length; i++)
            {
                if (AIPlots[i] > 0)
                {
                    if (FullString != string.Empty)
                    {
                        FullString += "-";
                    }
                    FullString += i + "-" + AIPlots[i];
                }
            }
        }
        return FullString;
    }

    /// <summary>
    /// Old format lists plot indices only, so each listed plot gets its default intensity from
    /// AIPlotData; the array is not cleared here, so the caller must clear it first.
    /// </summary>
    public static void GetAIPlotsFromString_Old(int[] AIPlots, string Data)
    {
        if (Data != string.Empty)
        {
            string[] Plots = Data.Split(new char[] { '-' });
            if (Plots.Length > 0)
            {
                foreach (string plotString in Plots)
                {
                    AIPlot plot = (AIPlot)Convert.ToInt32(plotString);
                    AIPlots[(int)plot] = AIPlotData.Dictionary[(int)plot].DefaultIntensity;
                }
            }
        }
    }

    public static void GetAIPlotsFromString_New(int[] AIPlots, string Data)
    {
        if(Data != string.Empty)
        {
            string[] Plots = Data.Split(new char[] { '-' });
            if(Plots.Length > 0)
            {
                // Reads tokens in index-value pairs; the i + 1 bound drops a trailing unpaired
                // token instead of reading past the array.
                for(int i = 0; i + 1 < Plots.Length; i += 2)
                {
                    AIPlot plot = (AIPlot)Convert.ToInt32(Plots[i]);
                    AIPlots[(int)plot] = Convert.ToInt32(Plots[i + 1]);
                }
            }
        }
    }

    /// <summary>
    /// Uses the same index-intensity pair format as GetStringFromAIPlots, e.g. faction 4 at 1 gives
    /// "4-1".
    /// </summary>
    public static string GetStringFromAIMinorFactions(int[] AIMinorFactions)
    {
        string FullString = string.Empty;
        if (AIMinorFactions != null)
        {
            for (int i = 0; i < AIMinorFactions.Length; i++)
            {
                if (AIMinorFactions[i] > 0)
                {
                    if (FullString != string.Empty)
                    {
                        FullString += "-";
                    }
                    FullString += i + "-" + AIMinorFactions[i];
                }
            }
        }
        return FullString;
    }

    /// <summary>
    /// Each listed faction gets its default intensity from AIMinorFactionData; the array is not
    /// cleared here, so the caller must clear it first.
    /// </summary>
    public static void GetAIMinorFactionsFromString_Old(int[] AIMinorFactions, string Data)
    {
        if (Data != string.Empty)
        {
            string[] Types = Data.Split(new char[] { '-' });
            if (Types.Length > 0)
            {
                foreach (string typeString in Types)
                {
                    AIMinorFaction type = (AIMinorFaction)Convert.ToInt32(typeString);
                    AIMinorFactions[(int)type] = AIMinorFactionData.Dictionary[(int)type].DefaultIntensity;
                }
            }
        }
    }

    public static void GetAIMinorFactionsFromString_New(int[] AIMinorFactions, string Data)
    {
        if (Data != string.Empty)
        {
            string[] Types = Data.Split(new char[] { '-' });
            if (Types.Length > 0)
            {
                // Pairs are read as index then intensity; an odd trailing token is ignored.
                for(int i = 0; i + 1 < Types.Length; i += 2)
                {
                    AIMinorFaction type = (AIMinorFaction)Convert.ToInt32(Types[i]);
                    AIMinorFactions[(int)type] = Convert.ToInt32(Types[i + 1]);
                }
            }
        }
    }

    /// <summary>
    /// Joins enabled expansion indices with '-', e.g. expansions 0 and 2 give "0-2"; a null array
    /// gives an empty string.
    /// </summary>
    public static string GetStringFromEnabledExpansions(bool[] EnabledExpansions)
    {
        string FullString = string.Empty;
        if(EnabledExpansions != null)
        {
            for(Expansion exp = Expansion.None; (int)exp < 7; exp++)
            {
                if(EnabledExpansions[(int)exp])
                {
                    if(FullString != string.Empty)
                    {
                        FullString += "-";
                    }
                    FullString += (int)exp;
                }
            }
        }
        return FullString;
    }

    /// <summary>
    /// Clears the array, then uses each parsed token directly as an array index.
    /// </summary>
    public static void GetEnabledExpansionsFromString(bool[] EnabledExpansions, string Data)
    {
        for(int i = 0; i < EnabledExpansions.Length; i++)
        {
            EnabledExpansions[i] = false;
        }

        if(Data != string.Empty)
        {
            string[] Exps = Data.Split(new char[] { '-' });
            if(Exps.Length > 0)
            {
                foreach(string expString in Exps)
                {
                    int exp = Convert.ToInt32(expString);
                    EnabledExpansions[exp] = true;
                }
            }
        }
    }

    /// <summary>
    /// Must be called whenever EnabledExpansions changes so the human player role list is rebuilt
    /// to match.
    /// </summary>
    public void DoOnEnabledExpansionsPossiblyChangedLogic()
    {
        HumanPlayerRoleData.ReinitializeListForEnabledExpansions();
    }

    /// <summary>
    /// True when either AI player has a positive intensity for the plot.
    /// </summary>
    public bool GetHasPlot(AIPlot plot)
    {
        if (FirstAIPlayerPlots[(int)plot] > 0)
        {
            return true;
        }
        if (SecondAIPlayerPlots[(int)plot] > 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// A faction counts as present only with an intensity above 0.
    /// </summary>
    public bool GetHasMinorFaction(AIMinorFaction faction)
    {
        return AIMinorFactions[(int)faction] > 0;
    }
}
