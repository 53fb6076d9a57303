/*
 * Holds the per-game state of the advanced hybrid plot as a single shared instance, driven through
 * AIPlotData's dispatch by plot type. Its one field is a game second until which defending hybrids
 * are mobilizing, with -1 meaning none. The field is cleared when a game is cleared, saved and
 * loaded as a comma-separated versioned pair, and compared against the current game second to post
 * an alert.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public class AIPlotLogic_AdvancedHybrids
{
    /// <summary>
    /// Written as the first field of the saved payload; reading skips it and takes the value from
    /// the second field.
    /// </summary>
    private const int CurrentSerializationVersion = 1;

    private AIPlotLogic_AdvancedHybrids()
    {
    }

    /// <summary>
    /// The private constructor leaves this field as the only instance, so all callers share one
    /// state.
    /// </summary>
    public static AIPlotLogic_AdvancedHybrids Instance = new AIPlotLogic_AdvancedHybrids();

    /// <summary>
    /// Any value at or below the current game second means no mobilization is active; -1 is also
    /// what a cleared game starts with.
    /// </summary>
    public int ConvertDefendersToAttackersUntilGameSecond = -1;

    public void PerformClearEntireGameLogic()
    {
        this.ConvertDefendersToAttackersUntilGameSecond = -1;
    }

    public void SerializeStateToStringBuilder(StringBuilder Builder)
    {
        Builder.Append(CurrentSerializationVersion); // version
        // Output looks like "1,250" for a mobilization lasting until game second 250.
        Builder.Append(',').Append(this.ConvertDefendersToAttackersUntilGameSecond);
    }

    public void ReadStateFromString(string SerializedString)
    {
        // Expects at least two comma-separated fields; a string with no comma leaves Split[1] out
        // of range and Convert.ToInt32 is never reached.
        string[] Split = SerializedString.Split(new char[] { ',' });
        this.ConvertDefendersToAttackersUntilGameSecond = Convert.ToInt32(Split[1]);
    }

    public void PerformPerGameSecondMainThreadLogic()
    {
        // Returns at once when the Children of Neinzul expansion is disabled in the game options.
        if (!Game.Instance.Options.EnabledExpansions[(int)Expansion.ChildrenOfNeinzul])
        {
            return; // Only come into play if Children of Neinzul is installed
        }
        // Also returns when neither AI player has this plot set above zero; one AI with the plot
        // is enough to pass.
        if (Game.Instance.Options.FirstAIPlayerPlots[(int)AIPlot.EXP2_AdvancedSubroutines] <= 0
            && Game.Instance.Options.SecondAIPlayerPlots[(int)AIPlot.EXP2_AdvancedSubroutines] <= 0)
        {
            return;
        }
    }

    public void CheckForAlertsToAdd(List<IncomingWaveInfo> AlertList)
    {
        // Strictly greater, so at the exact second stored the alert is no longer added; -1 never
        // triggers it.
        if (this.ConvertDefendersToAttackersUntilGameSecond > Game.Instance.GameSecond)
        {
            AlertList.Add(new IncomingWaveInfo(Language.Current.GetValue("DefensiveHybridsAreMobilizing"), AlertsWindow.WARP_ME,
                Game.Instance.LocalCurrentPlanetNonSim));
        }
    }

    public void CallForGlobalMobilizationOfDefendersIfEnabled()
    {
        if (!Game.Instance.Options.EnabledExpansions[(int)Expansion.ChildrenOfNeinzul])
        {
            return; // Only come into play if Children of Neinzul is installed
        }
        // Uses the same two guards as the per-second logic: the expansion must be enabled and at
        // least one AI must have this plot above zero.
        if (Game.Instance.Options.FirstAIPlayerPlots[(int)AIPlot.EXP2_AdvancedSubroutines] <= 0
            && Game.Instance.Options.SecondAIPlayerPlots[(int)AIPlot.EXP2_AdvancedSubroutines] <= 0)
        {
            return;
        }
    }

    public void DoPostLoadExistingGameDataPatchup()
    {
    }
}
