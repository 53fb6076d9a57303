/*
 * Runs two AI mechanics: the AI in slot 8 builds warp relays on planets where waiting AI threat
 * builds up enough points, and AI homeworlds in slots 8 and 9 launch growing "quick exo" attacks
 * once a core post there is damaged or destroyed. PerformPerGameSecondMainThreadLogic drives both
 * once a game second. CheckForAlertsToAdd turns the same per-planet points and per-player timers
 * into player alerts, and HandleDeathOfCorePost starts a timer when called from outside. A timer
 * of -1 means no countdown; timers, exo budgets and per-planet points are what
 * SerializeStateToStringBuilder and ReadStateFromString carry, in the same order.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Zenmevel.Universal;

public class SpecialLogic_CoreGameShenanigans
{
  private SpecialLogic_CoreGameShenanigans() { }
  public static SpecialLogic_CoreGameShenanigans Instance = new SpecialLogic_CoreGameShenanigans();

  /// <summary>
  /// Core posts below 75% health start the first homeworld exo countdown.
  /// </summary>
  private static readonly FInt HOMEWORLD_DEFENSE_EXO_CORE_POST_HEALTH_THRESHOLD = FInt.FromParts(0, 750);

  private static readonly ZenmevelCharacterBuffer tempLogging_Buffer = new ZenmevelCharacterBuffer();

  /// <summary>
  /// Warp-relay progress keyed by planet number; it rises with the planet's waiting AI threat and
  /// is spent WARP_RELAY_COST at a time.
  /// </summary>
  public readonly ZenmevelSparseLookup<int, FInt> CurrentAccumulatedPointsByPlanet = ZenmevelSparseLookup<int, FInt>.Create();

  /// <summary>
  /// Replaces the shared Instance with a new object so every field returns to its initializer; code
  /// holding the old reference keeps the old state.
  /// </summary>
  public void PerformClearEntireGameLogic()
  {
    SpecialLogic_CoreGameShenanigans.Instance = new SpecialLogic_CoreGameShenanigans();
    tempLogging_Buffer.Clear();
  }

  /// <summary>
  /// Countdown in game seconds to the next homeworld exo for slot 8 and slot 9; -1 means none is
  /// running.
  /// </summary>
  private int TimeUntilNextHomeworldDefenseExo_FirstPlayer = -1;
  private int TimeUntilNextHomeworldDefenseExo_SecondPlayer = -1;
  /// <summary>
  /// Budget for each player's next exo; it doubles after each one up to 990000: 20000, 40000, ...
  /// 640000, then 990000 rather than 1280000.
  /// </summary>
  private int NextRawEventWaveSize_FirstPlayer = StartingRawEventWaveSize;
  private int NextRawEventWaveSize_SecondPlayer = StartingRawEventWaveSize;
  private const int StartingRawEventWaveSize = 20000;
  private const int MaximumAllowableRawEventWaveSize = 990000;
  private const int BASE_MAX_GROWTH_PER_SECOND = 1000;
  private const int MINIMUM_STRENGTH_FOR_ANY_PROGRESS_AT_ALL = 500;
  /// <summary>
  /// At the 1000-per-second cap this is 2400 seconds of top growth per relay.
  /// </summary>
  private const int WARP_RELAY_COST = 2400000;
  private const int HOMEWORLD_DEFENSE_EXO_FIRST_TIMER = 600;
  private const int HOMEWORLD_DEFENSE_EXO_LATER_TIMER = 1800;
  
  private const int CurrentSerializationVersion = 2;
  /// <summary>
  /// Layout: version, both timers, both exo budgets, pair count, then planet number and raw
  /// fixed-point value for each pair.
  /// </summary>
  public void SerializeStateToStringBuilder(StringBuilder Builder)
  {
    Builder.Append(CurrentSerializationVersion);

    Builder.Append(',').Append(TimeUntilNextHomeworldDefenseExo_FirstPlayer);
    Builder.Append(',').Append(TimeUntilNextHomeworldDefenseExo_SecondPlayer);
    Builder.Append(',').Append(NextRawEventWaveSize_FirstPlayer);
    Builder.Append(',').Append(NextRawEventWaveSize_SecondPlayer);

    Builder.Append(',').Append(CurrentAccumulatedPointsByPlanet.GetPairCount());
    for (int i = 0; i < CurrentAccumulatedPointsByPlanet.GetPairCount(); i++)
    {
      var kvp = CurrentAccumulatedPointsByPlanet.GetPairByIndex(i);
      Builder.Append(',').Append(kvp.Key);
      Builder.Append(',').Append(kvp.Value.RawValue);
    }
  }
  public void ReadStateFromString(string SerializedString)
  {
    string[] splitStr = SerializedString.Split(new char[] { ',' });

    int version = Convert.ToInt32(splitStr[0]);
    int nextStringIndex = 1;

    // Version 1 saves go straight to the pair count; the timers and budgets keep their prior
    // values.
    if (version >= 2)
    {
      TimeUntilNextHomeworldDefenseExo_FirstPlayer = Convert.ToInt32(splitStr[nextStringIndex++]);
      TimeUntilNextHomeworldDefenseExo_SecondPlayer = Convert.ToInt32(splitStr[nextStringIndex++]);
      NextRawEventWaveSize_FirstPlayer = Convert.ToInt32(splitStr[nextStringIndex++]);
      NextRawEventWaveSize_SecondPlayer = Convert.ToInt32(splitStr[nextStringIndex++]);
    }

    int count = Convert.ToInt32(splitStr[nextStringIndex++]);
    for (int i = 0; i < count; i++)
    {
      int key = Convert.ToInt32(splitStr[nextStringIndex++]);
      FInt value = FInt.Create(Convert.ToInt64(splitStr[nextStringIndex++]), false);
      CurrentAccumulatedPointsByPlanet[key] = value;
    }

    // Only the upper bound is enforced on loaded budgets.
    if (NextRawEventWaveSize_FirstPlayer > MaximumAllowableRawEventWaveSize)
      NextRawEventWaveSize_FirstPlayer = MaximumAllowableRawEventWaveSize;
    if (NextRawEventWaveSize_SecondPlayer > MaximumAllowableRawEventWaveSize)
      NextRawEventWaveSize_SecondPlayer = MaximumAllowableRawEventWaveSize;
  }

  public void PerformPerGameSecondMainThreadLogic()
  {
    tempLogging_Buffer.Clear();

    if (Game.Instance.CurrentTutorial != null)
      return;

    CheckForWarpRelayConstruction();
    

    // Each AI player has its own timer and budget, passed by reference so the shared routine
    // updates the right pair.
    CheckForHomeworldDefenseExos(8, ref TimeUntilNextHomeworldDefenseExo_FirstPlayer, ref NextRawEventWaveSize_FirstPlayer);
    CheckForHomeworldDefenseExos(9, ref TimeUntilNextHomeworldDefenseExo_SecondPlayer, ref NextRawEventWaveSize_SecondPlayer);

    tempLogging_Buffer.Clear();
  }

  private void CheckForHomeworldDefenseExos(int PlayerNumber, ref int Timer, ref int NextExoBudget)
  {
    // AI modifier 9 turns the mechanic off without touching the timer, while a warp-grid shutdown
    // or a missing or non-home command station cancels any running countdown.
    if (Game.Instance.Options.AIMods[9])
      return;
    if (MinorFactionLogic_ShowdownDevices.Instance.GetIsWarpGridShutDown())
    {
      Timer = -1;
      return;
    }

    Planet homeworld = Game.Instance.players[PlayerNumber].AIPlayerOnly_GetHomeworld();
    if (homeworld == null || homeworld.OrbitalCommandStation == null || !homeworld.OrbitalCommandStation.UnitData.Immutable.IsAIHomeCommandStation)
    {
      Timer = -1;
      return;
    }

    // Running countdown: a timer set to 600 fires on the 600th call, then restarts at 1800 with
    // the doubled budget.
    if (Timer >= 0)
    {
      Timer--;
      if (Timer <= 0)
      {
        EventAttackLogic.Instance.TriggerQuickExo(NextExoBudget, false, homeworld);
        NextExoBudget *= 2;
        if (NextExoBudget > MaximumAllowableRawEventWaveSize)
          NextExoBudget = MaximumAllowableRawEventWaveSize;
        Timer = HOMEWORLD_DEFENSE_EXO_LATER_TIMER;
      }
    }
    else
    {
      // Idle: any core post with an exo-on-death budget and positive max health that is below 75%
      // health, e.g. 700 of 1000 = 0.7, sets the 600-second countdown; counting down starts on the
      // next call.
      for (int i = 0; i < homeworld.CommandPosts.Count; i++)
      {
        ForegroundObject fg = homeworld.CommandPosts[i];
        if (fg.UnitData.Immutable.TriggersExoOfThisBudgetOnDeathIfNonLazyAI <= 0)
          continue;
        if (fg.UnitData.MaxHealth <= 0)
          continue;
        FInt percent = (FInt)fg.Health / (FInt)fg.UnitData.MaxHealth;
        if (percent >= HOMEWORLD_DEFENSE_EXO_CORE_POST_HEALTH_THRESHOLD)
          continue;
        Timer = HOMEWORLD_DEFENSE_EXO_FIRST_TIMER;
      }
    }

  }

  private void CheckForWarpRelayConstruction()
  {
    // Relay progress starts only after SECONDS_PER_MINUTE * 60 game seconds and only if either AI
    // has plot option 11 above zero.
    if (Game.Instance.GameSecond < TimeConstants.SECONDS_PER_MINUTE * 60)
      return;

    if (Game.Instance.Options.FirstAIPlayerPlots[11] <= 0 && Game.Instance.Options.SecondAIPlayerPlots[11] <= 0)
      return;

    for (int i = 0; i < Game.Instance.planets.Count; i++)
    {
      Planet planet = Game.Instance.planets[i];
      // Obstacle and offroad planets never build up progress.
      if (planet.IsObstacle || planet.IsOffroad)
        continue;

      // Weak threat (500 or less) drains 1000 points per second, floored at zero.
      if (planet.LastWaitingAIThreatSim <= MINIMUM_STRENGTH_FOR_ANY_PROGRESS_AT_ALL)
      {
        CurrentAccumulatedPointsByPlanet[planet.PlanetNumber] -= BASE_MAX_GROWTH_PER_SECOND;
        if (CurrentAccumulatedPointsByPlanet[planet.PlanetNumber] < Mat.Zero)
          CurrentAccumulatedPointsByPlanet[planet.PlanetNumber] = Mat.Zero;
        continue;
      }

      // An existing relay resets the planet's progress.
      if (planet.FgWarpRelays.Count > 0)
      {
        CurrentAccumulatedPointsByPlanet[planet.PlanetNumber] = Mat.Zero;
        continue;
      }

      // Growth equals the threat strength capped at 1000, e.g. 650 adds 650 and 5000 adds 1000.
      FInt addToPoints = (FInt)planet.LastWaitingAIThreatSim;
      if (addToPoints > BASE_MAX_GROWTH_PER_SECOND)
        addToPoints = (FInt)BASE_MAX_GROWTH_PER_SECOND;
      
      CurrentAccumulatedPointsByPlanet[planet.PlanetNumber] += addToPoints;
      // The cost is subtracted rather than zeroed, so any overshoot carries into the next relay;
      // only the host requests the relay for player 8, while the deduction runs either way.
      if (CurrentAccumulatedPointsByPlanet[planet.PlanetNumber] >= WARP_RELAY_COST)
      {
        CurrentAccumulatedPointsByPlanet[planet.PlanetNumber] -= WARP_RELAY_COST;

        if (Game.Instance.IsGameHostNonSim)
        {
          GameCommand command = GameCommand.Create(GameCommandType.AIBuyShip);
          command.Fill(new object[] { -1, (int)ForegroundObjectType.WarpRelay, 8,
          planet.PlanetNumber, Configuration.NonSimRandom.Next(4000, 10000), Configuration.NonSimRandom.Next(4000, 10000), -33 });
          Game.Instance.RequestGameCommand(command);
        }
      }
    }

  }

  public void CheckForAlertsToAdd(List<IncomingWaveInfo> AlertList)
  {
    // Relay alerts apply only to planets with positive progress, threat above 500 and no relay.
    if (Game.Instance.Options.FirstAIPlayerPlots[11] > 0 || Game.Instance.Options.SecondAIPlayerPlots[11] > 0)
    {
      for (int i = 0; i < Game.Instance.planets.Count; i++)
      {
        Planet planet = Game.Instance.planets[i];

        if (CurrentAccumulatedPointsByPlanet[planet.PlanetNumber] <= 0)
          continue;

        if (planet.LastWaitingAIThreatSim <= MINIMUM_STRENGTH_FOR_ANY_PROGRESS_AT_ALL)
          continue;

        if (planet.FgWarpRelays.Count > 0)
          continue;
      
        // Alerts wait until progress reaches 20 minutes of capped growth and show the share of
        // WARP_RELAY_COST reached, e.g. 1,800,000 * 100 / 2,400,000 = 75.
        const int threshold =  TimeConstants.SECONDS_PER_MINUTE*20*1000;
        if (CurrentAccumulatedPointsByPlanet[planet.PlanetNumber] >= threshold)
        {
          int percentToGo = (CurrentAccumulatedPointsByPlanet[planet.PlanetNumber] * 100 / WARP_RELAY_COST).IntValue;
          AlertList.Add(new IncomingWaveInfo(string.Format(Language.Current.GetValue("WaitingAIThreatConstructingWarpRelay"), percentToGo, planet.Name), AlertsWindow.WARP_ME, planet));
        }
      }
    }

    CheckForHomeworldDefenseExoAlert(AlertList, 8, ref TimeUntilNextHomeworldDefenseExo_FirstPlayer);
    CheckForHomeworldDefenseExoAlert(AlertList, 9, ref TimeUntilNextHomeworldDefenseExo_SecondPlayer);
  }

  private void CheckForHomeworldDefenseExoAlert(List<IncomingWaveInfo> AlertList, int PlayerNumber, ref int Timer)
  {
    // Shows an alert only while that player's countdown runs, outside tutorials and with a
    // homeworld; the remaining seconds are shown as minutes.
    if (Timer < 0)
      return;
    if (Game.Instance.CurrentTutorial != null)
      return;

    Planet homeworld = Game.Instance.players[PlayerNumber].AIPlayerOnly_GetHomeworld();
    if (homeworld == null)
      return;

    AlertList.Add(new IncomingWaveInfo(string.Format(Language.Current.GetValue("HomeworldDefenseExo"), Configuration.ToMinutesString(Timer), homeworld.Name), AlertsWindow.WARP_ME, homeworld));
  }

  /// <summary>
  /// Called when a core post dies; it starts the 600-second countdown for slot 8 or 9 only if none
  /// is running, so it never changes an active one. Planets without an AI home command station, and
  /// other owners, are ignored.
  /// </summary>
  public void HandleDeathOfCorePost(Planet OnPlanet)
  {
    if (OnPlanet == null)
      return;
    if (OnPlanet.OrbitalCommandStation == null)
      return;
    if (!OnPlanet.OrbitalCommandStation.UnitData.Immutable.IsAIHomeCommandStation)
      return;

    if (OnPlanet.OrbitalCommandStation.UnitData.Player.Number == 8)
    {
      if (TimeUntilNextHomeworldDefenseExo_FirstPlayer < 0)
        TimeUntilNextHomeworldDefenseExo_FirstPlayer = HOMEWORLD_DEFENSE_EXO_FIRST_TIMER;
    }
    else if (OnPlanet.OrbitalCommandStation.UnitData.Player.Number == 9)
    {
      if (TimeUntilNextHomeworldDefenseExo_SecondPlayer < 0)
        TimeUntilNextHomeworldDefenseExo_SecondPlayer = HOMEWORLD_DEFENSE_EXO_FIRST_TIMER;
    }
  }
}
