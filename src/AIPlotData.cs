/*
 * Builds one descriptor per AI plot type, holding its display name, description, intensity range
 * and associated expansion, and keeps them both in a sorted list and in an array indexed by plot
 * value. Initialize must run before List or Dictionary are read; it constructs each descriptor,
 * which pulls its text from the current language tables. Per-game events (each game second,
 * clearing the game, saving, loading, post-load patch-up and alert collection) are routed by plot
 * type to a matching logic singleton, and plot types without one ignore these calls. The intensity
 * each player picks for a plot is turned into a fixed-point multiplier.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public class AIPlotData
{
    public string Name = string.Empty;
    public string Description = string.Empty;
    public AIPlot Type = AIPlot.Length;
    public Expansion AssociatedExpansion;
    /// <summary>
    /// Cases that don't assign the intensity fields keep 1 for both, so those plots have a single
    /// intensity step; the listed ten-step plots default to 4.
    /// </summary>
    public int MaximumIntensity = 1;
    public int DefaultIntensity = 1;
    public int OrderIndex;

    /// <summary>
    /// Types absent from the switch keep AssociatedExpansion at its default value, and Defender and
    /// WrathOfNature share one case label.
    /// </summary>
    public AIPlotData(AIPlot Type)
    {
        this.Type = Type;
        switch (this.Type)
        {
            case AIPlot.Defender:
            case AIPlot.WrathOfNature:
                this.AssociatedExpansion = Expansion.Length;
                break;
            case AIPlot.Avenger:
                this.AssociatedExpansion = Expansion.None;
                break;
            case AIPlot.AstroTrains:
                this.AssociatedExpansion = Expansion.None;
                this.MaximumIntensity = 10;
                this.DefaultIntensity = 4;
                break;
            case AIPlot.CounterAttackPosts:
                this.AssociatedExpansion = Expansion.None;
                this.MaximumIntensity = 1;
                this.DefaultIntensity = 1;
                break;
            case AIPlot.WarpRelays:
                this.AssociatedExpansion = Expansion.None;
                this.MaximumIntensity = 1;
                this.DefaultIntensity = 1;
                break;
            case AIPlot.EXP2_Subroutines:
                this.AssociatedExpansion = Expansion.ChildrenOfNeinzul;
                this.MaximumIntensity = 10;
                this.DefaultIntensity = 4;
                break;
            case AIPlot.EXP2_AdvancedSubroutines:
                this.AssociatedExpansion = Expansion.ChildrenOfNeinzul;
                this.MaximumIntensity = 10;
                this.DefaultIntensity = 4;
                break;
            case AIPlot.EXP3_Beachheads:
                this.AssociatedExpansion = Expansion.LightOfTheSpire;
                break;
            case AIPlot.EXP5_Hunter:
                this.AssociatedExpansion = Expansion.Vengeance;
                this.MaximumIntensity = 10;
                this.DefaultIntensity = 4;
                break;
            case AIPlot.EXP5_Shark:
            case AIPlot.EXP5_Shark_B:
                this.AssociatedExpansion = Expansion.Vengeance;
                this.MaximumIntensity = 10;
                this.DefaultIntensity = 4;
                break;
            case AIPlot.EXP6_Preemption:
                this.AssociatedExpansion = Expansion.DestroyerOfWorlds;
                this.MaximumIntensity = 10;
                this.DefaultIntensity = 4;
                break;
        }
        // The plot's enum name is the lookup key, so renaming an enum member breaks its
        // translation until the language table matches.
        if (Language.CurrentAIPlots.Contains(this.Type.ToString()))
        {
            this.Name = Language.CurrentAIPlots.GetValue(this.Type.ToString());
        }
        else
        {
            // Without a translation the raw enum name is shown with a trailing asterisk, e.g.
            // "AstroTrains*".
            Name = this.Type.ToString() + "*";
        }
        // Descriptions use the same key with an "N" prefix, e.g. "NAstroTrains"; when that is
        // missing the Name is reused, including any asterisk.
        if (Language.Current.Contains("N" + this.Type.ToString()))
        {
            this.Description = Language.Current.GetValue("N" + this.Type.ToString());
        }
        else
        {
            this.Description = this.Name;
        }
        // Ordering follows enum declaration order, so each descriptor built by Initialize gets a
        // distinct OrderIndex.
        this.OrderIndex = (int)this.Type;
    }

    // Plot management stuff
    public static List<AIPlotData> List = new List<AIPlotData>();
    /// <summary>
    /// Slots are addressed by (int)AIPlot, so the array covers every value below Length.
    /// </summary>
    public static AIPlotData[] Dictionary = new AIPlotData[(int)AIPlot.Length];
    private static bool HasInitialized = false;

    public void PerformPerGameSecondLogic()
    {
        switch (this.Type)
        {
            case AIPlot.EXP2_Subroutines:
                AIPlotLogic_StandardHybrids.Instance.PerformPerGameSecondMainThreadLogic();
                break;
            case AIPlot.EXP2_AdvancedSubroutines:
                AIPlotLogic_AdvancedHybrids.Instance.PerformPerGameSecondMainThreadLogic();
                break;
            case AIPlot.AstroTrains:
                AIPlotLogic_AstroTrains.Instance.PerformPerGameSecondMainThreadLogic();
                break;
            case AIPlot.EXP5_Shark:
                AIPlotLogic_Shark.Instance.PerformPerGameSecondMainThreadLogic();
                break;
            case AIPlot.EXP5_Shark_B:
                AIPlotLogic_Shark_B.Instance.PerformPerGameSecondMainThreadLogic();
                break;
        }
    }

    public void PerformClearEntireGameLogic()
    {
        switch (this.Type)
        {
            case AIPlot.EXP2_Subroutines:
                AIPlotLogic_StandardHybrids.Instance.PerformClearEntireGameLogic();
                break;
            case AIPlot.EXP2_AdvancedSubroutines:
                AIPlotLogic_AdvancedHybrids.Instance.PerformClearEntireGameLogic();
                break;
            case AIPlot.AstroTrains:
                AIPlotLogic_AstroTrains.Instance.PerformClearEntireGameLogic();
                break;
            case AIPlot.EXP5_Shark:
                AIPlotLogic_Shark.Instance.PerformClearEntireGameLogic();
                break;
            case AIPlot.EXP5_Shark_B:
                AIPlotLogic_Shark_B.Instance.PerformClearEntireGameLogic();
                break;
        }
    }

    /// <summary>
    /// Returns true only when something was appended, which lets a caller know whether the next
    /// entry needs the '@' separator.
    /// </summary>
    public bool SerializeStateToStringBuilder(StringBuilder Builder, bool AddLeadingDelimiter)
    {
        switch (this.Type)
        {
            case AIPlot.EXP2_Subroutines:
            case AIPlot.EXP2_AdvancedSubroutines:
            case AIPlot.AstroTrains:
            case AIPlot.EXP5_Shark:
            case AIPlot.EXP5_Shark_B:
                // The header is written only for the five plot types that have logic singletons,
                // so other types append nothing and return false.
                if (AddLeadingDelimiter)
                {
                    Builder.Append('@');
                }
                // Produces "AIPlotState|<type number>|" followed by the singleton's own payload;
                // for AdvancedHybrids with nothing pending that gives "AIPlotState|<type
                // number>|1,-1".
                Builder.Append("AIPlotState|").Append((int)Type).Append('|');
                break;
        }
        switch (this.Type)
        {
            case AIPlot.EXP2_Subroutines:
                AIPlotLogic_StandardHybrids.Instance.SerializeStateToStringBuilder(Builder);
                return true;
            case AIPlot.EXP2_AdvancedSubroutines:
                AIPlotLogic_AdvancedHybrids.Instance.SerializeStateToStringBuilder(Builder);
                return true;
            case AIPlot.AstroTrains:
                AIPlotLogic_AstroTrains.Instance.SerializeStateToStringBuilder(Builder);
                return true;
            case AIPlot.EXP5_Shark:
                AIPlotLogic_Shark.Instance.SerializeStateToStringBuilder(Builder);
                return true;
            case AIPlot.EXP5_Shark_B:
                AIPlotLogic_Shark_B.Instance.SerializeStateToStringBuilder(Builder);
                return true;
            default:
                return false;
        }
    }

    public void ReadStateFromString(string Data)
    {
        switch (this.Type)
        {
            case AIPlot.EXP2_Subroutines:
                AIPlotLogic_StandardHybrids.Instance.ReadStateFromString(Data);
                break;
            case AIPlot.EXP2_AdvancedSubroutines:
                AIPlotLogic_AdvancedHybrids.Instance.ReadStateFromString(Data);
                break;
            case AIPlot.AstroTrains:
                AIPlotLogic_AstroTrains.Instance.ReadStateFromString(Data);
                break;
            case AIPlot.EXP5_Shark:
                AIPlotLogic_Shark.Instance.ReadStateFromString(Data);
                break;
            case AIPlot.EXP5_Shark_B:
                AIPlotLogic_Shark_B.Instance.ReadStateFromString(Data);
                break;
        }
    }

    public void DoPostLoadExistingGameDataPatchup()
    {
        switch (this.Type)
        {
            case AIPlot.EXP2_Subroutines:
                AIPlotLogic_StandardHybrids.Instance.DoPostLoadExistingGameDataPatchup();
                break;
            case AIPlot.EXP2_AdvancedSubroutines:
                AIPlotLogic_AdvancedHybrids.Instance.DoPostLoadExistingGameDataPatchup();
                break;
            case AIPlot.AstroTrains:
                AIPlotLogic_AstroTrains.Instance.DoPostLoadExistingGameDataPatchup();
                break;
            case AIPlot.EXP5_Shark:
                AIPlotLogic_Shark.Instance.DoPostLoadExistingGameDataPatchup();
                break;
            case AIPlot.EXP5_Shark_B:
                AIPlotLogic_Shark_B.Instance.DoPostLoadExistingGameDataPatchup();
                break;
        }
    }

    public void CheckForAlertsToAdd(List<IncomingWaveInfo> AlertList)
    {
        switch (this.Type)
        {
            case AIPlot.EXP2_Subroutines:
                AIPlotLogic_StandardHybrids.Instance.CheckForAlertsToAdd(AlertList);
                break;
            case AIPlot.EXP2_AdvancedSubroutines:
                AIPlotLogic_AdvancedHybrids.Instance.CheckForAlertsToAdd(AlertList);
                break;
            case AIPlot.AstroTrains:
                AIPlotLogic_AstroTrains.Instance.CheckForAlertsToAdd(AlertList);
                break;
            case AIPlot.EXP5_Shark:
                AIPlotLogic_Shark.Instance.CheckForAlertsToAdd(AlertList);
                break;
            case AIPlot.EXP5_Shark_B:
                AIPlotLogic_Shark_B.Instance.CheckForAlertsToAdd(AlertList);
                break;
        }
    }

    /// <summary>
    /// Reads the player's chosen intensity step for this plot and maps it through a fixed table in
    /// which step 0 yields zero and step 4 yields Mat.One.
    /// </summary>
    public FInt GetAIPlotIntensityMultiplier(int PlayerNumber)
    {
        int iIntensity = Game.Instance.Options.GetPlayerPlotIntensity(PlayerNumber, this.Type);
        switch (iIntensity)
        {
            case 0:
                return Mat.Zero;
            case 1:
                return FInt.FromParts(0, 250);
            case 2:
                return FInt.FromParts(0, 500);
            case 3:
                return FInt.FromParts(0, 750);
            case 4:
                return Mat.One;
            // Above step 4 the whole part of the multiplier keeps rising, reaching 11 at step 10.
            case 5:
                return FInt.FromParts(1, 500);
            case 6:
                return FInt.FromParts(2, 250);
            case 7:
                return FInt.FromParts(3, 375);
            case 8:
                return FInt.FromParts(5, 63);
            case 9:
                return FInt.FromParts(7, 593);
            case 10:
                return FInt.FromParts(11, 391);
            // Any step outside 0 to 10 falls back to Mat.One, the same as the default step 4.
            default:
                return Mat.One;
        }
    }

    /// <summary>
    /// The HasInitialized guard means Names and Descriptions are fixed by the language loaded at
    /// the first call and are not refreshed by later calls.
    /// </summary>
    public static void Initialize()
    {
        // don't run more than once!
        if (HasInitialized)
        {
            return;
        }
        HasInitialized = true;
        // Starts at Avenger and stops before Length, so Dictionary slots for any enum values below
        // Avenger stay null.
        for (AIPlot ePlot = AIPlot.Avenger; ePlot < AIPlot.Length; ePlot++)
        {
            AIPlotData NewPlot = new AIPlotData(ePlot);
            List.Add(NewPlot);
            Dictionary[(int)ePlot] = NewPlot;
        }
        SortList(List);
    }

    private static void SortList(List<AIPlotData> ListToSort)
    {
        // Compares OrderIndex first; because Initialize gives each entry a distinct OrderIndex,
        // the Name comparison only decides order when two OrderIndex values are equal.
        ListToSort.Sort((s1, s2) =>
        {
            int result = s1.OrderIndex.CompareTo(s2.OrderIndex);
            if (result != 0)
            {
                return result;
            }
            return s1.Name.CompareTo(s2.Name);
        });
    }
}
