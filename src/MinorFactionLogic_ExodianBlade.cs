/*
 * Runs the Exodian Blade minor faction once per game second. It tracks whether the hidden blade's
 * location is known to humans and scans planets for a broken or repaired blade, adding journal
 * entries as milestones are reached. While a blade source exists, it grows an accumulation counter
 * each second. Each time the counter reaches a threshold, it launches an Exo attack through
 * EventAttackLogic, and each burst grows between a floor and a ceiling that depend on the blade's
 * phase. A repaired blade brought near an AI wormhole on a recorded target planet wins the game.
 * State lives in the single Instance and round-trips through a comma-separated save string.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class MinorFactionLogic_ExodianBlade
{
  /// <summary>
  /// Grows by the current step each active second. When an Exo fires, ACCUMULATION_PER_EXO is
  /// subtracted, so any overshoot carries into the next cycle.
  /// </summary>
  private int AccumulationTowardsNextExo = 0;
  /// <summary>
  /// Holds the step added in the most recent active second. Zero means inactive, which makes
  /// GetSecondsLeftUntilNextExo return -1 and hides the alert.
  /// </summary>
  private int LastAccumulationStep = 0;
  public bool ExileSignalHasBeenFound = false;
  /// <summary>
  /// Counts bursts that fired without being clamped to a ceiling. Each burst multiplies
  /// ExoMultiplierStep into the multiplier this many times.
  /// </summary>
  private int NumberOfExoMultiplierStepsToApply = 0;
  public bool ExodianBladeHasBeenRepaired = false;
  public bool ExodianBladeHasBeenDeployedToWinTheGame = false;
  /// <summary>
  /// Holds the planet numbers of AI homeworlds, filled once when the blade is first seen repaired.
  /// Reaching a wormhole on one of these planets wins the game, and sitting on one gives the
  /// fastest accumulation.
  /// </summary>
  public List<int> ViableBladeTargetPlanetIDs = new List<int>();

  /// <summary>
  /// At the rates below, one Exo takes 18000/10 = 1800 active seconds while repairing, 18000/60 =
  /// 300 with an active blade, 60 on a core world, and 10 on a target homeworld.
  /// </summary>
  private const int ACCUMULATION_PER_EXO = 18000;
  private const int AccumulationRate_RepairingBlade = 10;
  private const int AccumulationRate_ActiveBlade = 60;
  private const int AccumulationRate_ActiveBladeOnCoreWorld = AccumulationRate_ActiveBlade * 5;
  private const int AccumulationRate_ActiveBladeOnHomeworld = AccumulationRate_ActiveBlade * 30;

  private static readonly FInt ExoMultiplierStep = FInt.FromParts(1, 150);
  private static readonly FInt ExoMultiplierCeiling_RepairPhase = FInt.FromParts(2, 0);
  private static readonly FInt ExoMultiplierCeiling_TravelPhase = FInt.FromParts(6, 0);

  /// <summary>
  /// The private constructor leaves Instance as the only object the class creates for itself.
  /// </summary>
  private MinorFactionLogic_ExodianBlade() { }
  public static MinorFactionLogic_ExodianBlade Instance = new MinorFactionLogic_ExodianBlade();

  private readonly ZenmevelCharacterBuffer loggingBuffer = new ZenmevelCharacterBuffer();

  /// <summary>
  /// Resets all state by replacing the singleton. A caller that kept the old reference still sees
  /// the old values, so always reach the state through Instance.
  /// </summary>
  public void PerformClearEntireGameLogic()
  {
    Instance = new MinorFactionLogic_ExodianBlade();
  }

  private const int CurrentSerializationVersion = 5;
  /// <summary>
  /// Writes the version, then each field, then the target count followed by that many planet
  /// numbers, all comma-separated. The order must match ReadStateFromString exactly, including the
  /// deployed flag coming before the repaired flag.
  /// </summary>
  public void SerializeStateToStringBuilder(StringBuilder Builder)
  {
    Builder.Append(CurrentSerializationVersion);
    Builder.Append(',').Append(AccumulationTowardsNextExo);
    Builder.Append(',').Append(LastAccumulationStep);
    Builder.Append(',').Append(Configuration.WriteBool(ExileSignalHasBeenFound));
    Builder.Append(',').Append(NumberOfExoMultiplierStepsToApply);
    Builder.Append(',').Append(Configuration.WriteBool(this.ExodianBladeHasBeenDeployedToWinTheGame));
    Builder.Append(',').Append(Configuration.WriteBool(this.ExodianBladeHasBeenRepaired));

    Builder.Append(',').Append(this.ViableBladeTargetPlanetIDs.Count);
    for (int i = 0; i < this.ViableBladeTargetPlanetIDs.Count; i++)
    {
      Builder.Append(',').Append(this.ViableBladeTargetPlanetIDs[i]);
    }
  }
  /// <summary>
  /// Reads fields in the written order and uses the leading version number to skip fields that
  /// older saves lack. Skipped fields keep their current values.
  /// </summary>
  public void ReadStateFromString(string SerializedString)
  {
    string[] split = SerializedString.Split(',');
    int Fields = Convert.ToInt32(split[0]);
    int index = 1;
    this.AccumulationTowardsNextExo = Convert.ToInt32(split[index++]);
    this.LastAccumulationStep = Convert.ToInt32(split[index++]);
    ExileSignalHasBeenFound = Configuration.ReadBool(split[index++]);
    if (Fields >= 2)
      NumberOfExoMultiplierStepsToApply = Convert.ToInt32(split[index++]);
    if (Fields >= 3)
      ExodianBladeHasBeenDeployedToWinTheGame = Configuration.ReadBool(split[index++]);
    if (Fields >= 4)
      this.ExodianBladeHasBeenRepaired = Configuration.ReadBool(split[index++]);
    if (Fields >= 5)
    {
      // The count prefix says how many planet numbers follow, so index stays aligned with what
      // SerializeStateToStringBuilder wrote.
      int count = Convert.ToInt32(split[index++]);
      for (int i = 0; i < count; i++)
      {
        this.ViableBladeTargetPlanetIDs.Add(Convert.ToInt32(split[index++]));
      }
    }
    else
    {
      //old save file, we need to trigger this the first time we start
      if (this.ExodianBladeHasBeenRepaired)
        this.PopulateViableBladeTargets();

    }
  }

  /// <summary>
  /// Order matters here: the signal is re-checked first, then one planet scan finds blade locations
  /// and the win condition, then the warp-grid gate applies, and finally accumulation and the burst
  /// run.
  /// </summary>
  public void PerformPerGameSecondMainThreadLogic()
  {
    // Does nothing unless the expansion flag at index 6 is on and this faction's setting is
    // positive.
    if (!Game.Instance.Options.EnabledExpansions[6]) 
      return; //showdown expansion

    if (Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.ExodianBlade] <= 0)
      return; //off at the start of the game

    // Journal - The Game Begins
    if (!JournalEntry.CheckForExistenceOfJournalEntry(JournalEntryType.ExodianBlade_Start))
      JournalEntry.GenerateNewJournalEntry(JournalEntryType.ExodianBlade_Start, -1);

    if (this.ExileSignalHasBeenFound)
    {
      // Resets the found flag only when no human-known planet sits at distance 0 and at least one
      // planet has a positive distance. If no planet has a positive distance, the flag is left as
      // it is.
      bool foundValidPlanet = false;
      bool validBeaconPlanetExists = false;
      for (int i = 0; i < Game.Instance.planets.Count; i++)
      {
        Planet p = Game.Instance.planets[i];
        if (p.DistanceFromHiddenExodianBlade > 0)
          validBeaconPlanetExists = true;
        if (!p.DistanceFromHiddenExodianBladeIsKnownToHumans)
          continue; //can't know until they surveil it
        if (p.DistanceFromHiddenExodianBlade != 0)
          continue;
        foundValidPlanet = true;
      }

      //if the sig was found, not being found is a problem too, so let's handle it
      if (!foundValidPlanet && validBeaconPlanetExists)
      {
        this.ExileSignalHasBeenFound = false;
        JournalEntry.RemoveJournalEntriesOfType(JournalEntryType.ExodianBlade_SignalDestinationFound);
      }
    }
    // Ends up holding the last planet, in list order, with a repaired blade or a qualifying broken
    // blade, because later matches overwrite earlier ones.
    Planet damagedBeaconLocation = null;
    Planet repairedBeaconLocation = null;
    for (int i = 0; i < Game.Instance.planets.Count; i++)
    {
      Planet p = Game.Instance.planets[i];
      //if we know the location of the target planet
      if (p.DistanceFromHiddenExodianBlade == 0 && p.DistanceFromHiddenExodianBladeIsKnownToHumans)
      {
        ExileSignalHasBeenFound = true;

        // Journal - Signal Destination Found
        if (!JournalEntry.CheckForExistenceOfJournalEntry(JournalEntryType.ExodianBlade_SignalDestinationFound))
          JournalEntry.GenerateNewJournalEntry(JournalEntryType.ExodianBlade_SignalDestinationFound, p.PlanetNumber);
      }

      // Journal milestones count only blades on planets whose command station belongs to a non-AI
      // player, and only the first blade on that planet is checked.
      if (p.OrbitalCommandStation != null && p.OrbitalCommandStation.UnitData.Player.Type != PlayerType.AI &&
          p.FgExodianBlades.Count > 0)
      {
        switch (p.FgExodianBlades[0].UnitData.Immutable.Type)
        {
          case ForegroundObjectType.ExodianBladeBroken:
            ExileSignalHasBeenFound = true;

            // Journal - Blade Captured
            if (!JournalEntry.CheckForExistenceOfJournalEntry(JournalEntryType.ExodianBlade_BladeCaptured))
              JournalEntry.GenerateNewJournalEntry(JournalEntryType.ExodianBlade_BladeCaptured, -1);
            break;
          case ForegroundObjectType.ExodianBlade:
            ExileSignalHasBeenFound = true;

            // Journal - Blade Activated
            if (!JournalEntry.CheckForExistenceOfJournalEntry(JournalEntryType.ExodianBlade_BladeActivated))
              JournalEntry.GenerateNewJournalEntry(JournalEntryType.ExodianBlade_BladeActivated, -1);
            break;
        }
      }


      for (int k = 0; k < p.FgExodianBlades.Count; k++)
      {
        ForegroundObject fg = p.FgExodianBlades[k];
        if (fg.UnitData.Immutable.Type == ForegroundObjectType.ExodianBlade)
        {
          repairedBeaconLocation = p;
          // The win check runs only on recorded target planets, and only until the deployed flag
          // is set.
          if (this.ViableBladeTargetPlanetIDs.Contains(p.PlanetNumber) && !this.ExodianBladeHasBeenDeployedToWinTheGame)
          {
            for (int j = 0; j < p.FgAIWormholes.Count; j++)
            {
              ForegroundObject baseEgg = p.FgAIWormholes[j];

              // Contact distance is both radii plus 100. For example, radii of 300 and 200 give
              // 600.
              int distance = fg.UnitData.Immutable.LoneUnitRadius + baseEgg.UnitData.Immutable.LoneUnitRadius + 100;

              if (Mat.ApproxDistanceBetweenPointsFast(fg.LocationCenter, baseEgg.LocationCenter, distance) < distance)
              {
                this.ExodianBladeHasBeenDeployedToWinTheGame = true;

                // Uses the homeworlds of player slots 8 and 9. When both exist, slot 8's homeworld
                // is destroyed with slot 9's homeworld passed as the argument. Otherwise,
                // whichever exists is destroyed with null.
                Planet ArkLocation = Game.Instance.players[8].AIPlayerOnly_GetHomeworld();
                Planet genocideLocation = Game.Instance.players[9].AIPlayerOnly_GetHomeworld();

                if (ArkLocation != null && genocideLocation != null)
                {//ark always perishes here, if both exist
                  ArkLocation.DoCompleteDestructionLogic(genocideLocation);
                }
                else if (ArkLocation != null)
                {
                  ArkLocation.DoCompleteDestructionLogic(null);
                }
                else if (genocideLocation != null)
                {
                  genocideLocation.DoCompleteDestructionLogic(null);
                }

                Achievement.ImmediatelyMarkComplete(AchievementType.EXP6_WonViaExodianBlade_Gold);

                // Journal - Blade Boom
                if (!JournalEntry.CheckForExistenceOfJournalEntry(JournalEntryType.ExodianBlade_BladeBoom))
                  JournalEntry.GenerateNewJournalEntry(JournalEntryType.ExodianBlade_BladeBoom, -1);
              }
            }
          }

        }
        else if (fg.UnitData.Immutable.Type == ForegroundObjectType.ExodianBladeBroken)
        {
          // A broken blade counts as a repair-phase source only while its health is above its base
          // starting health.
          if (fg.Health > fg.UnitData.Immutable.BaseStartingHealth)
          {
            damagedBeaconLocation = p;
          }
        }
      }

    }


    // While the warp grid is shut down, the step is zeroed, so the countdown alert disappears and
    // nothing accumulates.
    if (MinorFactionLogic_ShowdownDevices.Instance.GetIsWarpGridShutDown())
    {
      this.LastAccumulationStep = 0;
      return;
    }

    ForegroundObject blade = null;
    // Chooses the source in priority order: a repaired blade, then a damaged one. Once the blade
    // has been repaired, the human home command station becomes the source if neither exists, so
    // bursts continue.
    if (repairedBeaconLocation != null && repairedBeaconLocation.FgExodianBlades.Count > 0)
    {
      blade = repairedBeaconLocation.FgExodianBlades[0];
      //first time we see the repaired blade, work out its targets
      if (!this.ExodianBladeHasBeenRepaired)
      {
        this.ExodianBladeHasBeenRepaired = true;
        this.PopulateViableBladeTargets();
      }
    }
    else if (damagedBeaconLocation != null && damagedBeaconLocation.FgExodianBlades.Count > 0)
    {
      blade = damagedBeaconLocation.FgExodianBlades[0];
    }
    else if (this.ExodianBladeHasBeenRepaired)
    {
      //the AI has blown up the local beacon, which would have triggered the first burst, so we need
      //to lazy-load in the first Exo burst when they come back for a longer distance
      blade = EventAttackLogic.Instance.GetHumanHomeCommandStation();//spawn on you! :D
    }


    if (blade == null)
    {
      this.LastAccumulationStep = 0;
      return;
    }
    // A source with no current planet skips this second without touching the step or the counter.
    if (blade.CurrentPlanet == null)
      return; //returning from other stuff :-p

    int exoBaseMultiplier = 5000;
    int accumulationStep;
    FInt burstMultiplierCeiling;
    FInt burstMultiplierFloor;
    // Each phase sets a rate and clamps. Repair uses a floor of Mat.One and the repair-phase
    // ceiling. A target homeworld uses the travel-phase value as a floor and Mat.Zero as the
    // ceiling, which disables the ceiling check below. Core and other planets clamp between the
    // repair-phase and travel-phase values.
    if (repairedBeaconLocation == null)
    {
      accumulationStep = AccumulationRate_RepairingBlade;
      burstMultiplierFloor = Mat.One;
      burstMultiplierCeiling = ExoMultiplierCeiling_RepairPhase;
    }
    else if (ViableBladeTargetPlanetIDs.Contains(blade.CurrentPlanet.PlanetNumber))
    {//generates on homeworld
      accumulationStep = AccumulationRate_ActiveBladeOnHomeworld;
      burstMultiplierFloor = ExoMultiplierCeiling_TravelPhase;
      burstMultiplierCeiling = Mat.Zero;
    }
    else if (blade.CurrentPlanet.IsCoreAIPlanet)
    {//generates on core world, not a reason to push to this quadrant though
      accumulationStep = AccumulationRate_ActiveBladeOnCoreWorld;
      burstMultiplierFloor = ExoMultiplierCeiling_RepairPhase;
      burstMultiplierCeiling = ExoMultiplierCeiling_TravelPhase;
    }
    else
    {//generates anywhere, not a reason to push to this quadrant though
      accumulationStep = AccumulationRate_ActiveBlade;
      burstMultiplierFloor = ExoMultiplierCeiling_RepairPhase;
      burstMultiplierCeiling = ExoMultiplierCeiling_TravelPhase;
    }

    this.LastAccumulationStep = accumulationStep;
    this.AccumulationTowardsNextExo += this.LastAccumulationStep;

    // The countdown is truncated and floored at zero, so the burst fires as soon as the remaining
    // gap is smaller than one step.
    int secondsUntilNextExo = this.GetSecondsLeftUntilNextExo();
    if (secondsUntilNextExo == 0)
    {
      List<Planet> AILocations = new List<Planet>();
      // Candidate targets are the homeworlds of player slots 8 and 9 that currently exist.
      for (int i = 8; i <= 9; i++)
      { 
        Player ip = Game.Instance.players[i];
        Planet homeworld = ip.AIPlayerOnly_GetHomeworld();
        if (homeworld == null)
          continue;
        AILocations.Add(homeworld);
      }
      Planet planetToTargetWith = null;
      // A source sitting on one of those homeworlds targets it. Otherwise, GameRandomSim picks one
      // at random, and the source's own planet is used when neither exists.
      if (AILocations.Contains(blade.CurrentPlanet))
        planetToTargetWith = blade.CurrentPlanet;
      else
      {
        if (AILocations.Count <= 0)
          AILocations.Add(blade.CurrentPlanet);
        planetToTargetWith = AILocations[Game.Instance.GameRandomSim.Next(0, AILocations.Count)];
      }

      // Raises the step value to the burst count by repeated multiplication.
      FInt finalExoMultiplier = Mat.One;
      for (int i = 0; i < NumberOfExoMultiplierStepsToApply; i++)
      {
        finalExoMultiplier *= MinorFactionLogic_ExodianBlade.ExoMultiplierStep;
      }
      // A bound of zero counts as unset. Clamping to the ceiling freezes the count, while any
      // unclamped burst increments it for the next burst.
      if (burstMultiplierFloor > Mat.Zero && finalExoMultiplier < burstMultiplierFloor)
      {
        finalExoMultiplier = burstMultiplierFloor;
      }
      if (burstMultiplierCeiling > Mat.Zero && finalExoMultiplier > burstMultiplierCeiling)
      {
        finalExoMultiplier = burstMultiplierCeiling;
      }
      else
      {
        NumberOfExoMultiplierStepsToApply++;
      }
      // Scales the base of 5000 by the multiplier and truncates to an int.
      exoBaseMultiplier = (exoBaseMultiplier * finalExoMultiplier).IntValue;

      EventAttackLogic.Instance.TriggerQuickExo(exoBaseMultiplier, false, planetToTargetWith, blade);

      this.AccumulationTowardsNextExo -= ACCUMULATION_PER_EXO;
    }
  }

  /// <summary>
  /// Returns -1 when inactive. Otherwise it returns (18000 − accumulation) / step in whole seconds,
  /// floored at zero. For example, an accumulation of 17400 with a step of 60 gives 600 / 60 = 10.
  /// </summary>
  private int GetSecondsLeftUntilNextExo()
  {
    if (LastAccumulationStep <= 0)
      return -1;

    int toTarget = MinorFactionLogic_ExodianBlade.ACCUMULATION_PER_EXO - this.AccumulationTowardsNextExo;

    int secondsActiveLeft = toTarget / this.LastAccumulationStep;

    if (secondsActiveLeft < 0)
      secondsActiveLeft = 0;

    return secondsActiveLeft;
  }

  /// <summary>
  /// Because AlwaysShowIfPositive is true, the countdown alert shows whenever the countdown is zero
  /// or more.
  /// </summary>
  public void CheckForAlertsToAdd(List<IncomingWaveInfo> AlertList)
  {
    Helper_CheckForAlert(AlertList, this.GetSecondsLeftUntilNextExo(), "ExodianBlade_Exo", AlertsWindow.WARP_ME, true);
  }

  /// <summary>
  /// Skips negative values, and skips values above 300 seconds unless AlwaysShowIfPositive is set.
  /// Otherwise it formats the localized text with the time as a minutes string and shows it at the
  /// local current planet.
  /// </summary>
  private static void Helper_CheckForAlert(List<IncomingWaveInfo> AlertList, int SecondsLeft, string locaKey, Color AlertColor, bool AlwaysShowIfPositive)
  {
    if (SecondsLeft < 0)
      return;
    if (SecondsLeft > 300 && !AlwaysShowIfPositive)
      return;

    AlertList.Add(new IncomingWaveInfo(string.Format(Language.Current.GetValue(locaKey), Configuration.ToMinutesString(SecondsLeft)), AlertColor, Game.Instance.LocalCurrentPlanetNonSim));
  }


  /// <summary>
  /// Collects every planet whose orbital command station is an AI home command station. It returns
  /// at once when the list is non-empty, so homeworlds that appear later are never added.
  /// </summary>
  public void PopulateViableBladeTargets()
  {
    if (this.ViableBladeTargetPlanetIDs.Count > 0)
      return; //already done!

    //iterate the planets
    for (int i = 0; i < Game.Instance.planets.Count; i++)
    {
      Planet planet = Game.Instance.planets[i];
      if (planet.OrbitalCommandStation == null || !planet.OrbitalCommandStation.UnitData.Immutable.IsAIHomeCommandStation)
        continue; //only AI homeworlds

      this.ViableBladeTargetPlanetIDs.Add(planet.PlanetNumber);
    }

  }
}
