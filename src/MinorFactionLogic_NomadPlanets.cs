/*
 * Runs the Nomad Planets minor faction once per game second. It finds the first non-nomad planet
 * holding an active Nomad beacon, moves every living nomad a few units toward that beacon or
 * sideways around the galactic center, and destroys the beacon planet when a nomad comes within
 * range. Nomad links are redone on a slower timer. While a beacon is active, a counter grows at a
 * rate set by the beacon planet's kind and launches an Exo attack through EventAttackLogic each
 * time it passes a threshold. Timers and the counter persist through a comma-separated save
 * string.
 */
using System;
using System.Text;
using Steamworks;
using System.Collections.Generic;
using UnityEngine;

public class MinorFactionLogic_NomadPlanets
{
  /// <summary>
  /// Stores the game second of the last move pass. The initial -1 makes the pass run on the first
  /// tick.
  /// </summary>
  private int GameSecondLastCheckedForMove = -1;
  private int GameSecondLastCheckedForRelink = -1;

  /// <summary>
  /// Sets 40 seconds between moves, cut to 40/4 = 10 while a beacon is active.
  /// </summary>
  private const int NUMBER_OF_SECONDS_PER_MOVE = 40;
  private const int NUMBER_OF_SECONDS_PER_RELINK = 1200;

  /// <summary>
  /// At 30000 per Exo, bursts come every 10 seconds on an AI homeworld (step 3000), every 30 on a
  /// core world (1000), and every 60 elsewhere (500).
  /// </summary>
  private const int ACCUMULATION_PER_EXO = 30000;
  private int AccumulationTowardsNextExo = 0;
  private int LastAccumulationStep = 0;
  
  /// <summary>
  /// This is the largest approximate galaxy-map distance, measured after a move, at which a nomad
  /// destroys the beacon planet.
  /// </summary>
  private const int DESTRUCTION_RANGE = 10;

  public bool NeedToUpdateAIThreadOnWormholeGrid = false;

  private MinorFactionLogic_NomadPlanets() { }
  public static MinorFactionLogic_NomadPlanets Instance = new MinorFactionLogic_NomadPlanets();

  private readonly ZenmevelCharacterBuffer loggingBuffer = new ZenmevelCharacterBuffer();

  /// <summary>
  /// Resets the fields in place rather than replacing Instance, so cached references keep seeing
  /// the current state.
  /// </summary>
  public void PerformClearEntireGameLogic()
  {
    this.GameSecondLastCheckedForMove = -1;
    this.GameSecondLastCheckedForRelink = -1;
    this.NeedToUpdateAIThreadOnWormholeGrid = false;
    this.AccumulationTowardsNextExo = 0;
    this.LastAccumulationStep = 0;
  }

  private const int CurrentSerializationVersion = 2;
  /// <summary>
  /// Writes the version and then four fields. The order must match ReadStateFromString.
  /// </summary>
  public void SerializeStateToStringBuilder(StringBuilder Builder)
  {
    Builder.Append(CurrentSerializationVersion);
    Builder.Append(',').Append(GameSecondLastCheckedForMove);
    Builder.Append(',').Append(GameSecondLastCheckedForRelink);
    Builder.Append(',').Append(AccumulationTowardsNextExo);
    Builder.Append(',').Append(LastAccumulationStep);
  }
  /// <summary>
  /// Version 1 saves hold only the two timers, so in that case the accumulation fields keep their
  /// current values.
  /// </summary>
  public void ReadStateFromString(string SerializedString)
  {
    string[] split = SerializedString.Split(',');
    int StateCount = Convert.ToInt32(split[0]);
    int index = 1;
    GameSecondLastCheckedForMove = Convert.ToInt32(split[index++]);
    GameSecondLastCheckedForRelink = Convert.ToInt32(split[index++]);
    if (StateCount >= 2)
    {
      AccumulationTowardsNextExo = Convert.ToInt32(split[index++]);
      LastAccumulationStep = Convert.ToInt32(split[index++]);
    }
  }

  /// <summary>
  /// Order matters here: the beacon search runs first, then the move pass, the relink pass, and
  /// finally accumulation.
  /// </summary>
  public void PerformPerGameSecondMainThreadLogic()
  {
    if (!Game.Instance.Options.EnabledExpansions[6]) 
      return; //showdown expansion

    if (Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.NomadPlanets] <= 0)
      return; //off at the start of the game

    // Journal - The Game Begins
    if (!JournalEntry.CheckForExistenceOfJournalEntry(JournalEntryType.NomadPlanets_Start))
      JournalEntry.GenerateNewJournalEntry(JournalEntryType.NomadPlanets_Start, -1);

    Planet nonNomadBeaconLocation = null;
    for (int i = 0; i < Game.Instance.planets.Count; i++)
    {
      Planet planet = Game.Instance.planets[i];
      // Journal milestones count only planets whose command station belongs to a non-AI player,
      // and only the first beacon on that planet is checked.
      if (planet.OrbitalCommandStation != null && planet.OrbitalCommandStation.UnitData.Player.Type != PlayerType.AI &&
          planet.FgNomadBeacons.Count > 0)
      {
        switch (planet.FgNomadBeacons[0].UnitData.Immutable.Type)
        {
          case ForegroundObjectType.NomadBeaconBroken:
            // Journal - Beacon Captured
            if (!JournalEntry.CheckForExistenceOfJournalEntry(JournalEntryType.NomadPlanets_BeaconCaptured))
              JournalEntry.GenerateNewJournalEntry(JournalEntryType.NomadPlanets_BeaconCaptured, -1);
            break;
          case ForegroundObjectType.NomadBeacon:
            // Journal - Beacon Activated
            if (!JournalEntry.CheckForExistenceOfJournalEntry(JournalEntryType.NomadPlanets_BeaconActivated))
              JournalEntry.GenerateNewJournalEntry(JournalEntryType.NomadPlanets_BeaconActivated, -1);
            break;
        }
      }

      // Nomads cannot host the beacon that attracts them. The first non-nomad planet with an
      // active beacon wins, and the outer break means planets after it skip the journal checks for
      // this second.
      if (planet.IsNomad)
        continue;
      for (int k = 0; k < planet.FgNomadBeacons.Count; k++)
      {
        ForegroundObject fg = planet.FgNomadBeacons[k];
        if (fg.UnitData.Immutable.Type != ForegroundObjectType.NomadBeacon)
          continue;
        nonNomadBeaconLocation = planet;
        break;
      }
      if (nonNomadBeaconLocation != null)
        break;
    }


    int secondsToUse = NUMBER_OF_SECONDS_PER_MOVE;
    if (nonNomadBeaconLocation != null)
      secondsToUse /= 4;
    // The pass runs only when more than secondsToUse seconds have passed. For example, with the
    // last pass at 100 and a 10-second interval, it runs again at 111, not 110.
    if (this.GameSecondLastCheckedForMove < Game.Instance.GameSecond - secondsToUse)
    {
      for (int i = 0; i < Game.Instance.planets.Count; i++)
      {
        Planet p = Game.Instance.planets[i];
        if (!p.IsNomad)
          continue;
        if (p.IsDestroyed)
          continue;
        // Each pass moves a nomad 4 units from its stored center. It moves toward the beacon if
        // one exists. Otherwise it moves perpendicular to the line to the galactic center, turning
        // +90 degrees for even list indices and −90 for odd ones. The result is then constrained
        // to the map area with a margin argument of 20.
        ZenmevelPoint location = p.GalaxyLocationOriginalCenter;
        FInt angle;
        if (nonNomadBeaconLocation != null)
        {
          angle = Mat.AngleBetweenPointsDegrees(location, nonNomadBeaconLocation.GalaxyLocationOriginalCenter);
        }
        else
        {
          ZenmevelPoint galacticCenter = MapGenerator.GetGalacticCenter();
          angle = Mat.AngleBetweenPointsDegrees(location, galacticCenter);
          if (i % 2 == 0)
            angle = Mat.SafeAngleAddDegrees(angle, 90);
          else
            angle = Mat.SafeAngleAddDegrees(angle, -90);
        }
        ZenmevelPoint target = Mat.GetPointFromCircleCenter(location, 4, angle);
        target = MapGenerator.ConstrainPlanetLocationToMapArea(target, 20);
        p.GalaxyLocationOriginalCenter = target;


        //this is a really cheap way to check this but will work well enough in practice so I'm not going to bother fully setting it up
        if (nonNomadBeaconLocation != null)
        {
          int distance = Mat.ApproxDistanceBetweenPointsFast(p.GalaxyLocationOriginalCenter,
              nonNomadBeaconLocation.GalaxyLocationOriginalCenter, -1);
          if (distance <= MinorFactionLogic_NomadPlanets.DESTRUCTION_RANGE)
          {
            // Picks the journal entry: a non-homeworld entry, or a homeworld entry that is "first"
            // if another AI homeworld still exists and "second" otherwise.
            if (nonNomadBeaconLocation.OrbitalCommandStation == null || !nonNomadBeaconLocation.OrbitalCommandStation.UnitData.Immutable.IsAIHomeCommandStation)
            {
              // Journal - Beacon Boom - Non-Homeworld
              if (!JournalEntry.CheckForExistenceOfJournalEntry(JournalEntryType.NomadPlanets_BeaconBoomNonHomeworld))
                JournalEntry.GenerateNewJournalEntry(JournalEntryType.NomadPlanets_BeaconBoomNonHomeworld, -1);
            }
            else
            {

              bool foundOtherHomeworld = false;
              for (int j = 0; j < Game.Instance.planets.Count; j++)
              {
                Planet planetToCheck = Game.Instance.planets[j];
                if (planetToCheck == nonNomadBeaconLocation)
                  continue;
                if (planetToCheck.OrbitalCommandStation == null)
                  continue;
                if (!planetToCheck.OrbitalCommandStation.UnitData.Immutable.IsAIHomeCommandStation)
                  continue;
                foundOtherHomeworld = true;
              }

              if (foundOtherHomeworld)
              {
                // Journal - Beacon Boom - First AI Homeworld
                if (!JournalEntry.CheckForExistenceOfJournalEntry(JournalEntryType.NomadPlanets_BeaconBoomFirstAIHomeworld))
                  JournalEntry.GenerateNewJournalEntry(JournalEntryType.NomadPlanets_BeaconBoomFirstAIHomeworld, -1);
              }
              else
              {
                // Journal - Beacon Boom - Second AI Homeworld
                if (!JournalEntry.CheckForExistenceOfJournalEntry(JournalEntryType.NomadPlanets_BeaconBoomSecondAIHomeworld))
                  JournalEntry.GenerateNewJournalEntry(JournalEntryType.NomadPlanets_BeaconBoomSecondAIHomeworld, -1);
              }
            }

            // Clearing the reference stops the remaining nomads from testing against a destroyed
            // planet this pass. It also makes the accumulation stage below zero the step and
            // return.
            nonNomadBeaconLocation.DoCompleteDestructionLogic(p);
            nonNomadBeaconLocation = null;
          }
        }
      }
      this.GameSecondLastCheckedForMove = Game.Instance.GameSecond;
    }

    // Every 1200 seconds, runs DoNomadRelinkingLogic(false) on each nomad and posts a single
    // message if any call returned true.
    if (this.GameSecondLastCheckedForRelink < Game.Instance.GameSecond - NUMBER_OF_SECONDS_PER_RELINK)
    {
      bool relinkedAny = false;
      for (int i = 0; i < Game.Instance.planets.Count; i++)
      {
        Planet p = Game.Instance.planets[i];
        if (!p.IsNomad)
          continue;
        if (p.DoNomadRelinkingLogic(false))
          relinkedAny = true;
      }
      this.GameSecondLastCheckedForRelink = Game.Instance.GameSecond;

      if (relinkedAny)
        ZenmevelGUIManager.Instance.AddLocalMessage(Language.Current.GetValue("NomadsHaveRelinked"));
    }


    // With no beacon, or with the warp grid shut down, the step is zeroed. The countdown then
    // returns 99999, which is above the 300-second alert limit.
    if (nonNomadBeaconLocation == null || MinorFactionLogic_ShowdownDevices.Instance.GetIsWarpGridShutDown())
    {
      this.LastAccumulationStep = 0;
      return;
    }

    int exoBaseMultiplier;
    int accumulationStep;
    // The beacon planet's kind sets both the rate and the base size of the burst.
    if (nonNomadBeaconLocation.OrbitalCommandStation != null && nonNomadBeaconLocation.OrbitalCommandStation.UnitData.Immutable.IsAIHomeCommandStation)
    {
      accumulationStep = 3000;
      exoBaseMultiplier = 20000;
    }
    else if (nonNomadBeaconLocation.IsCoreAIPlanet)
    {
      accumulationStep = 1000;
      exoBaseMultiplier = 10000;
    }
    else
    {
      accumulationStep = 500;
      exoBaseMultiplier = 5000;
    }

    this.LastAccumulationStep = accumulationStep;
    this.AccumulationTowardsNextExo += this.LastAccumulationStep;

    int secondsUntilNextExo = this.GetSecondsLeftUntilNextExo();
    // Truncation lets a burst fire once the gap is under one step. For example, a counter reaching
    // 29500 with a step of 1000 gives 500/1000 = 0, so the burst fires and the counter becomes
    // −500.
    if (secondsUntilNextExo <= 0)
    {
      // Targets an existing homeworld of player slot 8 or 9, preferring the beacon planet if it is
      // one. It picks at random otherwise, and uses the beacon planet itself if neither homeworld
      // exists.
      List<Planet> AILocations = new List<Planet>();
      for (int i = 8; i <= 9; i++)
      { 
        Player ip = Game.Instance.players[i];
        Planet homeworld = ip.AIPlayerOnly_GetHomeworld();
        if (homeworld == null)
          continue;
        AILocations.Add(homeworld);
      }
      Planet planetToTargetWith = null;
      if (AILocations.Contains(nonNomadBeaconLocation))
        planetToTargetWith = nonNomadBeaconLocation;
      else
      {
        if (AILocations.Count <= 0)
          AILocations.Add(nonNomadBeaconLocation);
        planetToTargetWith = AILocations[Game.Instance.GameRandomSim.Next(0, AILocations.Count)];
      }


      // Passes the first beacon on the planet as the source object of the attack.
      EventAttackLogic.Instance.TriggerQuickExo(exoBaseMultiplier, false, planetToTargetWith, nonNomadBeaconLocation.FgNomadBeacons[0]);

      this.AccumulationTowardsNextExo -= ACCUMULATION_PER_EXO;
    }

  }

  /// <summary>
  /// Returns 99999 when inactive. Otherwise it returns truncated whole seconds, which go to zero or
  /// below once the counter reaches the threshold.
  /// </summary>
  private int GetSecondsLeftUntilNextExo()
  {
    if (LastAccumulationStep <= 0)
      return 99999;

    int toTarget = MinorFactionLogic_NomadPlanets.ACCUMULATION_PER_EXO - this.AccumulationTowardsNextExo;

    int secondsActiveLeft = toTarget / this.LastAccumulationStep;

    return secondsActiveLeft;
  }

  public void CheckForAlertsToAdd(List<IncomingWaveInfo> AlertList)
  {
    // Because AlwaysShowIfPositive is false, the alert appears only within the last 300 seconds.
    Helper_CheckForAlert(AlertList, this.GetSecondsLeftUntilNextExo(), "NomadBeacon_Exo", AlertsWindow.WARP_ME, false);
  }

  /// <summary>
  /// Skips negative values, and skips values above 300 seconds unless AlwaysShowIfPositive is set.
  /// Otherwise it shows the localized, minute-formatted countdown at the local current planet.
  /// </summary>
  private static void Helper_CheckForAlert(List<IncomingWaveInfo> AlertList, int SecondsLeft, string locaKey, Color AlertColor, bool AlwaysShowIfPositive)
  {
    if (SecondsLeft < 0)
      return;
    if (SecondsLeft > 300 && !AlwaysShowIfPositive)
      return;

    AlertList.Add(new IncomingWaveInfo(string.Format(Language.Current.GetValue(locaKey), Configuration.ToMinutesString(SecondsLeft)), AlertColor, Game.Instance.LocalCurrentPlanetNonSim));
  }
}
