using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Singleton for the AI's special forces: every half minute they pick the AI planet where the
/// humans have the most military, and the AI thread (which gets CurrentTargetPlanetID with each AI
/// turn) sends the special forces ships there. The target is dropped once no humans are left there.
/// </summary>
public class SpecialForcesLogic
{
    public static SpecialForcesLogic Instance = new SpecialForcesLogic();
    private SpecialForcesLogic()
    {
    }

    private const int CurrentSerializationVersion = 1;
    private const int SECONDS_BETWEEN_TARGET_CHOICES = 30;

    /// <summary>
    /// The planet the special forces gather at; -1 for none.
    /// </summary>
    public int CurrentTargetPlanetID = -1;
    public int GameSecondCurrentTargetPlanetIDWasSet = -1;

    public void PerformClearEntireGameLogic()
    {
        this.CurrentTargetPlanetID = -1;
        this.GameSecondCurrentTargetPlanetIDWasSet = -1;
    }

    /// <summary>
    /// Written as "version,target planet,second it was set".
    /// </summary>
    public void SerializeStateToStringBuilder(StringBuilder Builder)
    {
        Builder.Append(CurrentSerializationVersion);
        Builder.Append(',').Append(this.CurrentTargetPlanetID);
        Builder.Append(',').Append(this.GameSecondCurrentTargetPlanetIDWasSet);
    }

    public void ReadStateFromString(string SerializedString)
    {
        string[] pieces = SerializedString.Split(',');
        this.CurrentTargetPlanetID = Convert.ToInt32(pieces[1]);
        this.GameSecondCurrentTargetPlanetIDWasSet = Convert.ToInt32(pieces[2]);
    }

    public void PerformPerGameSecondMainThreadLogic()
    {
        if (Game.Instance.GameSecond % SECONDS_BETWEEN_TARGET_CHOICES != 11)
            return;
        Planet best = null;
        for (int i = 0; i < Game.Instance.planets.Count; i++)
        {
            Planet planet = Game.Instance.planets[i];
            if (planet.IsObstacle || planet.IsOffroad || planet.ControllingPlayer < 8)
                continue;
            if (planet.LastHumanMilitaryStrengthSim <= FInt.Zero)
                continue;
            if (best == null || planet.LastHumanMilitaryStrengthSim > best.LastHumanMilitaryStrengthSim)
                best = planet;
        }
        int newTarget = best == null ? -1 : best.PlanetNumber;
        if (newTarget != this.CurrentTargetPlanetID)
        {
            this.CurrentTargetPlanetID = newTarget;
            this.GameSecondCurrentTargetPlanetIDWasSet = newTarget < 0 ? -1 : Game.Instance.GameSecond;
        }
    }

    /// <summary>
    /// Warns the humans holding a warp detector where the special forces are gathering.
    /// </summary>
    public void CheckForAlertsToAdd(List<IncomingWaveInfo> AlertList)
    {
        if (this.CurrentTargetPlanetID < 0 || this.CurrentTargetPlanetID >= Game.Instance.planets.Count)
            return;
        Planet target = Game.Instance.planets[this.CurrentTargetPlanetID];
        if (!target.DoesHumanTeamHaveWarpDetectorHere())
            return;
        AlertList.Add(new IncomingWaveInfo(Language.Current.GetValue("SpecialForcesGathering") + " " + target.Name, AlertsWindow.WARP_ME, target));
    }
}
