/*
 * Builds up a Spirecraft exo-attack budget from the main AI's effective AI progression, adding to
 * it once a minute. When the budget passes a growing threshold, or the shared CPA-synchronization
 * check says so, it sends an event attack at human targets. After each trigger the threshold grows
 * by a quarter, up to a maximum. The counter and threshold are saved as a comma-separated string,
 * clamped on load, and read by CheckForAlertsToAdd to show progress. All spawning stops once the
 * showdown devices report that the warp grid is shut down.
 */
using System;
using System.Collections.Generic;
using System.Text;

public class MinorFactionLogic_Spirecraft
{
    public static MinorFactionLogic_Spirecraft Instance = new MinorFactionLogic_Spirecraft();
    private MinorFactionLogic_Spirecraft()
    {
        //do nothing
    }

    /// <summary>
    /// The threshold for the first exo. PerformClearEntireGameLogic restores it.
    /// </summary>
    private const int StartingRawEventWaveSize = 26000;
    /// <summary>
    /// Upper bound for the threshold, enforced both after each trigger and on load.
    /// </summary>
    private const int MaximumAllowableRawEventWaveSize = 110000;

    private const int CurrentSerializationVersion = 1;

    /// <summary>
    /// The budget accumulated toward the next exo. It can go negative after a CPA-synchronized
    /// trigger fires below the threshold.
    /// </summary>
    private int AccumulatedEventWaveCounter;
    /// <summary>
    /// The budget size at which the next exo fires. It grows ×1.25 per trigger.
    /// </summary>
    private int NextRawEventWaveSize = StartingRawEventWaveSize;

    #region PerformClearEntireGameLogic()
    /// <summary>
    /// Puts the budget and threshold back to their starting values.
    /// </summary>
    public void PerformClearEntireGameLogic()
    {
        AccumulatedEventWaveCounter = 0;
        NextRawEventWaveSize = StartingRawEventWaveSize;
    }
    #endregion
    #region SerializeStateToStringBuilder
    /// <summary>
    /// Writes version, counter and threshold in that order. ReadStateFromString reads them by
    /// position.
    /// </summary>
    public void SerializeStateToStringBuilder(StringBuilder Builder)
    {
        Builder.Append(CurrentSerializationVersion);
        Builder.Append(',').Append(AccumulatedEventWaveCounter);
        Builder.Append(',').Append(NextRawEventWaveSize);
    }
    #endregion
    #region ReadStateFromString
    /// <summary>
    /// Reads the three positional fields, then clamps them so that a loaded state respects the
    /// maximum threshold and keeps the counter below the threshold.
    /// </summary>
    public void ReadStateFromString(string SerializedString)
    {
        string[] Pieces = SerializedString.Split(',');
        int VersionFromString = System.Convert.ToInt32(Pieces[0]);
        AccumulatedEventWaveCounter = System.Convert.ToInt32(Pieces[1]);
        NextRawEventWaveSize = System.Convert.ToInt32(Pieces[2]);

        if( NextRawEventWaveSize > MaximumAllowableRawEventWaveSize )
            NextRawEventWaveSize = MaximumAllowableRawEventWaveSize;

        // Keeping the counter strictly below the threshold means a load cannot trigger an exo on
        // the first tick from the counter alone. Example: with counter 30000 and threshold 26000,
        // the counter becomes 25999.
        if (AccumulatedEventWaveCounter >= NextRawEventWaveSize)
            AccumulatedEventWaveCounter = NextRawEventWaveSize - 1;
    }
    #endregion

    #region PerformPerGameSecondMainThreadLogic
    /// <summary>
    /// Called every game second. It gates on options, the game clock and the warp grid state, adds
    /// budget once a minute, and triggers an exo when the budget is over threshold or CPA
    /// synchronization applies.
    /// </summary>
    public void PerformPerGameSecondMainThreadLogic()
    {
        if (!Game.Instance.Options.EnabledExpansions[(int)Expansion.LightOfTheSpire])
            return;

        // Only the SpirecraftModerate setting is checked here. Its value also picks the size
        // factor below.
        if (Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.SpirecraftModerate] <= 0)
            return;

        //no spawns for the first couple of minutes
        if (Game.Instance.GameSecond < 120)
            return;

        // Once the devices have activated, this faction stops adding budget and sending attacks.
        if (MinorFactionLogic_ShowdownDevices.Instance.GetIsWarpGridShutDown())
            return; //nothing here for us!

        // Budget is added once a minute, on seconds 22, 82, 142 and so on.
        if (Game.Instance.GameSecond % 60 == 22)
        {
            Player player = Game.Instance.players[8];
            int effectiveAIP = player.AIProgressionLevelEffective;
            // The effective AIP is raised to the shared minimum for golem or spirecraft exos, so
            // low AIP still builds the budget at that floor.
            int minimumEffectiveAIPForExo = MinorFactionLogic_BrokenGolems.GetMinimumEffectiveAIPForGolemOrSpirecraftExo(player.AIDifficulty);
            if (effectiveAIP < minimumEffectiveAIPForExo)
                effectiveAIP = minimumEffectiveAIPForExo;

            // The factor FromParts(1, 0) leaves the value unchanged. Example: an effective AIP of
            // 200 adds 200 per minute, so the first 26000 threshold is passed after 131 additions.
            int rawEventWavesToAdd = ((FInt)effectiveAIP * FInt.FromParts(1, 0)).IntValue;
            AccumulatedEventWaveCounter += rawEventWavesToAdd;
        }

        bool isSynchronizingCPA = MinorFactionLogic_BrokenGolems.CalculateIsSynchronizingWithCPA(true, AccumulatedEventWaveCounter, NextRawEventWaveSize);
        // The trigger needs the counter to be strictly above the threshold; equal is not enough.
        if (AccumulatedEventWaveCounter > NextRawEventWaveSize || isSynchronizingCPA)
        {
            //trigger an exo attack!
            List<ForegroundObject> targets = new List<ForegroundObject>();
            EventAttackCompositionType compositionType;
            // Next(0, 10) returns 0 through 9, so two values in ten give a lead-ship-heavy attack
            // on human irreplaceables.
            switch (Game.Instance.GameRandomSim.Next(0, 10))
            {
                case 0:
                case 1:
                    //leadship-heavy
                    compositionType = EventAttackCompositionType.LeadShipHeavy;

                    if( targets.Count <= 0 || Game.Instance.GameRandomSim.NextBool() )
                        EventAttackLogic.Instance.GetSomeHumanIrreplaceables(50, 1, true, targets, Game.Instance.GameRandomSim);
                    break;
                default:
                    //normal
                    compositionType = EventAttackCompositionType.Normal;

                    if (targets.Count <= 0 || Game.Instance.GameRandomSim.NextBool() )
                        EventAttackLogic.Instance.GetSomeHumanIrreplaceables(40, 2, true, targets, Game.Instance.GameRandomSim);
                    break;
            }

            // Normal attacks always add the human home command station and some normal command
            // stations. Lead-ship-heavy attacks fall back to them only when no irreplaceable was
            // found.
            if( (targets.Count <= 0) || compositionType == EventAttackCompositionType.Normal )
            {
                ForegroundObject cs = EventAttackLogic.Instance.GetHumanHomeCommandStation();
                if (cs != null)
                    targets.Add(cs);
            }

            if( (targets.Count <= 0) || compositionType == EventAttackCompositionType.Normal )
                EventAttackLogic.Instance.GetSomeNormalHumanCommandStations(10, 2, targets, Game.Instance.GameRandomSim);

            // If no target is found, nothing is sent and the counter is kept, but the threshold
            // below still grows.
            if (targets.Count > 0)
            {
                // Spends at least the full threshold. Example: with counter 20000 and threshold
                // 26000 under CPA sync, 26000 is sent and the counter becomes -6000. Above the
                // threshold, the whole counter is sent and it drops to 0.
                int actual = Math.Max(NextRawEventWaveSize, AccumulatedEventWaveCounter);
                AccumulatedEventWaveCounter -= actual; 

                // Settings 1 through 10 scale the size from a quarter up to six times. Any other
                // value leaves it unscaled.
                switch (Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.SpirecraftModerate])
                {
                    case 1:
                        actual /= 4;
                        break;
                    case 2:
                        actual /= 2;
                        break;
                    case 3:
                        actual *= 3;
                        actual /= 4;
                        break;
                    case 4:
                        break; //full sized
                    case 5:
                        actual *= 3;
                        actual /= 2;
                        break;
                    case 6:
                        actual *= 2;
                        break;
                    case 7:
                        actual *= 3;
                        break;
                    case 8:
                        actual *= 4;
                        break;
                    case 9:
                        actual *= 5;
                        break;
                    case 10:
                        actual *= 6;
                        break;
                }
                EventAttackLogic.Instance.SendEventAttack(targets, actual, false, null, ArmadaCoordinationType.CoordinateAgainstAllTargets, compositionType, Game.Instance.GameRandomSim, null);
            }

            // Each trigger grows the threshold ×1.25, whether or not an attack was sent: 26000,
            // then 32500, then 40625, capped at 110000.
            NextRawEventWaveSize = ((FInt)NextRawEventWaveSize * FInt.FromParts(1, 250)).IntValue;
            if (NextRawEventWaveSize > MaximumAllowableRawEventWaveSize)
                NextRawEventWaveSize = MaximumAllowableRawEventWaveSize;
        }
    }
    #endregion

    #region CheckForAlertsToAdd
    /// <summary>
    /// Shows either a countdown to the shared CPA-synchronized attack or, once the budget is at
    /// least half the threshold, its percentage. Example: 13000 of 26000 shows 50%.
    /// </summary>
    public void CheckForAlertsToAdd(List<IncomingWaveInfo> AlertList)
    {
        if( MinorFactionLogic_BrokenGolems.CalculateIsSynchronizingWithCPA(false, AccumulatedEventWaveCounter, NextRawEventWaveSize) )
        {
            // The time left comes from the Broken Golems target second and is shown as zero rather
            // than negative.
            int secondsLeft = MinorFactionLogic_BrokenGolems.Instance.SynchronizingWithCPATargetGameSecond - Game.Instance.GameSecond;
            AlertList.Add(new IncomingWaveInfo(Language.Current.GetValue("IncomingEventAttackSyncCPA") + " " + Configuration.ToMinutesString(secondsLeft > 0 ? secondsLeft : 0) + Language.Current.GetValue("IncomingEventAttack_SpirecraftRelated"), AlertsWindow.WARP_ME, Game.Instance.LocalCurrentPlanetNonSim));
        }
        else
        {
            // The shift halves the threshold; for 26000 this gives 13000.
            int halfwaypoint = NextRawEventWaveSize >> 1;

            //we only show this alert if we're halfway there
            bool shouldAddAlert = AccumulatedEventWaveCounter >= halfwaypoint;

            if (shouldAddAlert)
            {
                int Percentage = AccumulatedEventWaveCounter * 100 / NextRawEventWaveSize;
                AlertList.Add(new IncomingWaveInfo(Language.Current.GetValue("IncomingEventAttack") + " (" + Percentage + "%)" + Language.Current.GetValue("IncomingEventAttack_SpirecraftRelated"), AlertsWindow.WARP_ME, Game.Instance.LocalCurrentPlanetNonSim));
            }
        }
    }

    #endregion
}
