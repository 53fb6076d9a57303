/*
 * Builds up a bank of points that the AI in player slot 8 spends on harassment units once human
 * champions are in play. It also passes a separate event-wave counter and budget to
 * MinorFactionLogic_AltChampNemesis. PerformPerGameSecondMainThreadLogic runs once a game second
 * and checks tutorial state, elapsed time, champion count and a minor-faction option. It then
 * calls CheckForSpendingDirtyTricksPoints, which adds points once a minute and may spend them
 * every five minutes. The bank, wave counter and wave size live on the single shared Instance, and
 * SerializeStateToStringBuilder and ReadStateFromString must use the same comma-separated field
 * order.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Zenmevel.Universal;

public class CounterChampionDirtyTricksLogic
{
  private CounterChampionDirtyTricksLogic() { }
  /// <summary>
  /// Single shared instance; the constructor is private, so game code reads and resets state
  /// through this field, and PerformClearEntireGameLogic clears its fields in place rather than
  /// replacing it.
  /// </summary>
  public static CounterChampionDirtyTricksLogic Instance = new CounterChampionDirtyTricksLogic();

  /// <summary>
  /// Scratch text for advanced logging, shared by the whole class; it is cleared at the start and
  /// end of each per-second pass so text never carries over between seconds.
  /// </summary>
  private static readonly ZenmevelCharacterBuffer tempLogging_Buffer = new ZenmevelCharacterBuffer();

  private static readonly FInt DirtyTricksPointsPerMinuteBaseValue = (FInt)100;
  /// <summary>
  /// Cost of one spawn: 100 * 60 = 6000 points, i.e. sixty ticks at the base rate with every
  /// multiplier at 1.
  /// </summary>
  private static readonly FInt DirtyTricksPointsNeededForSpecialForcesSpawn = DirtyTricksPointsPerMinuteBaseValue * 60;
  /// <summary>
  /// Bank of points; it can go negative after a spend, which blocks further spending until ticks
  /// bring it back to zero or above.
  /// </summary>
  public FInt CurrentAccumulatedPoints = Mat.Zero;

  /// <summary>
  /// Resets to new-game state: empty bank, zero wave counter and the starting wave size.
  /// </summary>
  public void PerformClearEntireGameLogic()
  {
    CurrentAccumulatedPoints = Mat.Zero;
    AccumulatedEventWaveCounter = 0;
    NextRawEventWaveSize = StartingRawEventWaveSize;
    tempLogging_Buffer.Clear();
  }
  private const int StartingRawEventWaveSize = 26000;
  private int NextRawEventWaveSize = StartingRawEventWaveSize;
  private const int MaximumAllowableRawEventWaveSize = 110000;
  /// <summary>
  /// Counter and budget passed by reference to MinorFactionLogic_AltChampNemesis, which may change
  /// them; ReadStateFromString keeps the counter below the budget.
  /// </summary>
  private int AccumulatedEventWaveCounter = 0;
  private const int CurrentSerializationVersion = 2;
  /// <summary>
  /// Writes version, raw fixed-point bank value, wave counter and wave size, in the order
  /// ReadStateFromString reads them back.
  /// </summary>
  public void SerializeStateToStringBuilder(StringBuilder Builder)
  {
    Builder.Append(CurrentSerializationVersion);
    Builder.Append(',').Append(CurrentAccumulatedPoints.RawValue);
    Builder.Append(',').Append(AccumulatedEventWaveCounter);
    Builder.Append(',').Append(NextRawEventWaveSize);
  }
  public void ReadStateFromString(string SerializedString)
  {
    string[] splitStr = SerializedString.Split(new char[] { ',' });

    int version = Convert.ToInt32(splitStr[0]);
	CurrentAccumulatedPoints = FInt.Create(Convert.ToInt64(splitStr[1]), false);
    // Version 1 saves carry only the bank; for them the counter and wave size keep whatever values
    // they held before the read.
    if (version >= 2)
    {
      AccumulatedEventWaveCounter = Convert.ToInt32(splitStr[2]);
      NextRawEventWaveSize = Convert.ToInt32(splitStr[3]);
    }
    // Clamps loaded values: wave size to 110000, then the counter to one below the size, e.g.
    // counter 30000 with size 26000 becomes 25999.
    if (NextRawEventWaveSize > MaximumAllowableRawEventWaveSize)
      NextRawEventWaveSize = MaximumAllowableRawEventWaveSize;

    if (AccumulatedEventWaveCounter >= NextRawEventWaveSize)
      AccumulatedEventWaveCounter = NextRawEventWaveSize - 1;
  }

  public void PerformPerGameSecondMainThreadLogic()
  {
    tempLogging_Buffer.Clear();

    if (Game.Instance.CurrentTutorial != null)
      return;

    // Nothing happens before SECONDS_PER_MINUTE * 60 game seconds have passed.
    if (Game.Instance.GameSecond < TimeConstants.SECONDS_PER_MINUTE * 60) // at the 1h mark
      return;
    
    // Nothing happens with no champions in the game or with minor-faction option 25 above zero.
    if (OffroadScenarioLogic.Instance.GetNumberOfChampionsInGame() <= 0 || Game.Instance.Options.AIMinorFactions[25] > 0)
      return;

    // Points are only earned and spent once a scenario has ended, whether it succeeded or not, or
    // game time reaches SECONDS_PER_MINUTE * 180; the nemesis exo check below runs whenever the
    // earlier gates pass.
    if (OffroadScenarioLogic.Instance.GetNumberOfScenariosCompletedSuccessfullyOrUnsuccessfully() > 0 || Game.Instance.GameSecond >= TimeConstants.SECONDS_PER_MINUTE * 180)
      CheckForSpendingDirtyTricksPoints();

    MinorFactionLogic_AltChampNemesis.CheckForNemesisExo(5, ref AccumulatedEventWaveCounter, ref NextRawEventWaveSize);

    tempLogging_Buffer.Clear();
  }
  private void CheckForSpendingDirtyTricksPoints()
  {
    // Points are added on seconds 9, 69, 129... and spent on seconds 17, 317, 617...; a second
    // with GameSecond % 300 == 17 always has GameSecond % 60 == 17, so both never fall in the same
    // second.
    bool tickPoints = Game.Instance.GameSecond % 60 == 9;
    bool doThreat = Game.Instance.GameSecond % 300 == 17;

    if (tickPoints)
    {
      if (Game.Instance.GameSettings.EnableAdvancedLogging)
        tempLogging_Buffer.Add("Checking for adding points to dirty tricks bank.").Add(Environment.NewLine);
      FInt baseValue = (FInt)100;
      if (Game.Instance.GameSettings.EnableAdvancedLogging)
        tempLogging_Buffer.Add("baseValue = ").Add(baseValue.ReadableString).Add(Environment.NewLine);
      FInt numberOfChampionsInGame = (FInt)OffroadScenarioLogic.Instance.GetNumberOfChampionsInGame();
      if (Game.Instance.GameSettings.EnableAdvancedLogging)
        tempLogging_Buffer.Add("numberOfChampionsInGame = ").Add(numberOfChampionsInGame.ReadableString).Add(Environment.NewLine);
      FInt humanChampionHullSizeFactor = (FInt)OffroadScenarioLogic.Instance.GetHighestChampionMarkUnlocked();
      if (Game.Instance.GameSettings.EnableAdvancedLogging)
        tempLogging_Buffer.Add("humanChampionHullSizeFactor = ").Add(humanChampionHullSizeFactor.ReadableString).Add(Environment.NewLine);
      FInt difficultyFactor = Game.Instance.Options.GetDifficultyCausedSpecialDifficultyModifier(false);
      if (Game.Instance.GameSettings.EnableAdvancedLogging)
        tempLogging_Buffer.Add("difficultyFactor = (standard non-linear difficulty factor for special threats) = ").Add(difficultyFactor.ReadableString).Add(Environment.NewLine);
      // Shrinks the gain as the slot-8 AI's effective progression rises, in tiers of 20 from 30
      // upward: e.g. 95 falls in the >= 90 tier and gives 0.6, while 150 or more gives 0.3.
      Player p = Game.Instance.players[8];
      FInt lowAIPFactor;
      if(p.AIProgressionLevelEffective>=150)
                lowAIPFactor = FInt.FromParts(0, 300);
      else if(p.AIProgressionLevelEffective>=130)
                lowAIPFactor = FInt.FromParts(0, 400);
      else if(p.AIProgressionLevelEffective>=110)
                lowAIPFactor = FInt.FromParts(0, 500);
      else if(p.AIProgressionLevelEffective>=90)
                lowAIPFactor = FInt.FromParts(0, 600);
      else if(p.AIProgressionLevelEffective>=70)
                lowAIPFactor = FInt.FromParts(0, 700);
      else if(p.AIProgressionLevelEffective>=50)
                lowAIPFactor = FInt.FromParts(0, 800);
      else if(p.AIProgressionLevelEffective>=30)
                lowAIPFactor = FInt.FromParts(0, 900);
      else
        lowAIPFactor = Mat.One;
      if (Game.Instance.GameSettings.EnableAdvancedLogging)
        tempLogging_Buffer.Add("lowAIPFactor = (if AIP < 30, then 1, else if AIP < 50, then 0.9, and so on until 0.3 for AIP >= 150) = ").Add(lowAIPFactor.ReadableString).Add(Environment.NewLine);
      // Example: 2 champions, highest mark 3, difficulty factor 1 and AIP 95 give 100 * 2 * 3 * 1
      // * 0.6 = 360 points per tick.
      FInt dirtyTricksPointsToAdd = baseValue * numberOfChampionsInGame * humanChampionHullSizeFactor * difficultyFactor * lowAIPFactor;
      if (Game.Instance.GameSettings.EnableAdvancedLogging)
        tempLogging_Buffer.Add("dirtyTricksPointsToAdd = baseValue * numberOfChampionsInGame * humanChampionHullSizeFactor * difficultyFactor * lowAIPFactor = ").Add(dirtyTricksPointsToAdd.ReadableString).Add(Environment.NewLine);
      CurrentAccumulatedPoints = CurrentAccumulatedPoints + dirtyTricksPointsToAdd;
      if (Game.Instance.GameSettings.EnableAdvancedLogging)
        tempLogging_Buffer.Add("CurrentAccumulatedPoints = CurrentAccumulatedPoints + dirtyTricksPointsToAdd = ").Add(CurrentAccumulatedPoints.ReadableString).Add(Environment.NewLine);
    }

    if (doThreat)
    {
      // Spending needs a non-negative bank, not a full 6000: 1000 points spends down to -5000, and
      // at 360 per tick 14 ticks pass before the next spawn.
      if (CurrentAccumulatedPoints >= Mat.Zero)
      {
        Player p = Game.Instance.players[8];
        // Draws 1 or 2; both take the same path and differ only in the last command argument (-45
        // or -570) and the logged label.
        int randomThreatIndex = Game.Instance.GameRandomSim.NextWithInclusiveUpperBound(1, 2);
        switch (randomThreatIndex)
        {
          case 1: //Special Forces
          case 2:
            {
            Planet homeworld = p.AIPlayerOnly_GetHomeworld();
            // With no homeworld nothing is spawned and no points are spent.
            if (homeworld == null)
              break; //don't try to spawn anything if your homeworld's been destroyed

            ForegroundObjectType type;
            // Picks one of four unit types with equal odds.
            int threatTypeIndex = Game.Instance.GameRandomSim.NextWithInclusiveUpperBound(1, 4);
            switch (threatTypeIndex)
            {
              case 1: type = ForegroundObjectType.AIFreeAgentBasicCommandShip; break;
              case 2: type = ForegroundObjectType.AIHeroZenithFrigate; break;
              case 3: type = ForegroundObjectType.AIHeroNeinzulFrigate; break;
              case 4:
              default: type = ForegroundObjectType.AIHeroSpireFrigate; break;
            };

            if (type != ForegroundObjectType.None)
            {
              // Only the host requests the spawn, with a position from the non-simulation random
              // source; the deduction below runs whether or not this is the host.
              if (Game.Instance.IsGameHostNonSim)
              {
                GameCommand command = GameCommand.Create(GameCommandType.AIBuyShip);
                command.Fill(new object[] { -1, (int)type, p.Number,
                homeworld.PlanetNumber, Configuration.NonSimRandom.Next(4000, 10000), Configuration.NonSimRandom.Next(4000, 10000), randomThreatIndex == 1 ? -45 : -570 });
                Game.Instance.RequestGameCommand(command);
              }

              CurrentAccumulatedPoints = CurrentAccumulatedPoints - DirtyTricksPointsNeededForSpecialForcesSpawn;
              if (Game.Instance.GameSettings.EnableAdvancedLogging)
                tempLogging_Buffer.Add("Spent ").Add(DirtyTricksPointsNeededForSpecialForcesSpawn.IntValue).Add(" points to spawn a ").Add(randomThreatIndex == 1 ? "special-forces" : "threatfleet").Add(" nemesis unit; remaining total = ").Add(CurrentAccumulatedPoints.ReadableString).Add(Environment.NewLine);
            }
          }
          break;
        }
      }
    }
    
    // Log text exists only on tick or spend seconds, and is written only when advanced logging is
    // on.
    if (!tempLogging_Buffer.GetIsEmpty() && Game.Instance.GameSettings.EnableAdvancedLogging)
      Configuration.WriteToInfoFile("LogicLog_AIMechanic_CounterChampionDirtyTricks.txt", "Doing Counter-Champion-Dirty-Tricks check; Game Time: " + Configuration.ToTimespanString(Game.Instance.GameSecond) + Environment.NewLine + tempLogging_Buffer.ToString());
  }

  /// <summary>
  /// Delegates alert building to MinorFactionLogic_AltChampNemesis, passing the same counter and
  /// budget the per-second pass uses.
  /// </summary>
  public void CheckForAlertsToAdd( List<IncomingWaveInfo> AlertList)
  {
    MinorFactionLogic_AltChampNemesis.CheckForExoAlert(AlertList, ref AccumulatedEventWaveCounter, ref NextRawEventWaveSize);
  }

}
