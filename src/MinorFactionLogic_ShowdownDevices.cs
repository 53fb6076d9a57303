/*
 * Runs the Showdown Devices minor faction: once human players hold every planet that carries a
 * showdown device, a 1800-second charge begins, and during it escalating AI attacks are launched
 * on fixed timers. PerformPerGameSecondMainThreadLogic recounts device ownership every game
 * second, resets the charge whenever control is incomplete, and fires the spawns whose countdown
 * helpers hit zero. When the charge completes, every spawn type except the plain CPA fires at once
 * and HaveActivatedDevices latches; after that the per-second logic does nothing.
 * CheckForAlertsToAdd reads the same countdown helpers to build UI alerts. The three fields go
 * through the comma-separated save string, and PerformClearEntireGameLogic restores them to the
 * not-charging state.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Holds the charge clock and the one-way activation flag for the whole game, reached through the
/// static Instance.
/// </summary>
public class MinorFactionLogic_ShowdownDevices
{
    /// <summary>
    /// The private constructor means this object is the only instance, so every caller shares the
    /// charge state.
    /// </summary>
    public static MinorFactionLogic_ShowdownDevices Instance = new MinorFactionLogic_ShowdownDevices();
    private MinorFactionLogic_ShowdownDevices()
    {
        //do nothing
    }

    /// <summary>
    /// Charge length in game seconds. It ends the charge, and it is also the countdown length for
    /// the final CPA and the supermothership launch, which both fall due at exactly this second.
    /// </summary>
    private const int NUMBER_OF_SECONDS_TO_FULLY_CHARGE = 1800;
    /// <summary>
    /// Interval for the plain showdown wave, so with a steady clock a wave falls due at charge
    /// seconds 60, 120, 180 and so on.
    /// </summary>
    private const int NUMBER_OF_SECONDS_BETWWEEN_SHOWDOWN_SPAWNS = 60;

    //Serialized
    private int GameSecondDevicesStartedCharging = -1;
    /// <summary>
    /// The last game second on which the spawn check ran. It is compared against the current second
    /// so spawns are evaluated at most once per game second, and -1 goes with a charge that is not
    /// running.
    /// </summary>
    private int GameSecondLastCheckedForSpawn = -1;
    /// <summary>
    /// Latches true when the charge completes. It stops all further per-second work and is reported
    /// as the warp grid being shut down.
    /// </summary>
    private bool HaveActivatedDevices;
    /// <summary>
    /// Written as the first field of the save string. ReadStateFromString skips it and reads by
    /// position.
    /// </summary>
    private const int CurrentSerializationVersion = 1;

    private readonly ZenmevelCharacterBuffer loggingBuffer = new ZenmevelCharacterBuffer();

    #region PerformClearEntireGameLogic()
    /// <summary>
    /// Returns to the state of a game where no charge has started: a start second of -1 means not
    /// charging, and the devices are not activated.
    /// </summary>
    public void PerformClearEntireGameLogic()
    {
        GameSecondDevicesStartedCharging = -1;
        GameSecondLastCheckedForSpawn = -1;
        HaveActivatedDevices = false;
    }
    #endregion
    #region SerializeStateToStringBuilder
    /// <summary>
    /// Writes four comma-separated fields: version, charge start second, last checked second and
    /// the activation flag. ReadStateFromString relies on this exact order.
    /// </summary>
    public void SerializeStateToStringBuilder(StringBuilder Builder)
    {
        Builder.Append(CurrentSerializationVersion);
        Builder.Append(',').Append(GameSecondDevicesStartedCharging);
        Builder.Append(',').Append(GameSecondLastCheckedForSpawn);
        Builder.Append(',').Append(Configuration.WriteBool(HaveActivatedDevices));
    }
    #endregion
    #region ReadStateFromString
    /// <summary>
    /// Reads the fields back in the order SerializeStateToStringBuilder writes them. A string with
    /// fewer than four pieces or a non-numeric field makes the index or conversion throw.
    /// </summary>
    public void ReadStateFromString(string SerializedString)
    {
        string[] Pieces = SerializedString.Split(',');
        // Starts at 1 so the version field at index 0 is skipped.
        int s = 1;

        GameSecondDevicesStartedCharging = Convert.ToInt32(Pieces[s++]);
        GameSecondLastCheckedForSpawn = Convert.ToInt32(Pieces[s++]);
        HaveActivatedDevices = Configuration.ReadBool(Pieces[s++]);
    }
    #endregion

    #region PerformPerGameSecondMainThreadLogic
    /// <summary>
    /// Called once per game second. It gates on options, recounts device control, manages the
    /// charge clock and then launches any spawns whose timers are due. The final line records the
    /// second so that a second call in the same game second exits early.
    /// </summary>
    public void PerformPerGameSecondMainThreadLogic()
    {
        // Nothing runs unless the Vengeance expansion is enabled and the Showdown Devices faction
        // setting is above zero.
        if (!Game.Instance.Options.EnabledExpansions[(int)Expansion.Vengeance])
            return;

        if (Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.ShowdownDevices] <= 0)
            return;

        // After activation everything here is finished for good, because nothing in this class
        // clears the flag except a full game clear or a load.
        if (HaveActivatedDevices)
            return; //nothing to do here

        // The name is misleading: it becomes true when any planet with devices is not firmly
        // human-held. It blocks the charge.
        bool hasShowdownDevices = false;
        int controlledShowdownDevices = 0;
        // A planet counts only if it has at least one showdown device. Each planet with devices
        // adds to exactly one of the two tallies.
        for (int i = 0; i < Game.Instance.planets.Count; i++)
        {
            Planet planet = Game.Instance.planets[i];
            if (planet.FgShowdownDevices.Count <= 0)
                continue;

            // A device planet counts as controlled only when a human player slot (0 through 7)
            // owns it and its orbital command station exists and has finished building. An unowned
            // planet, an AI-owned planet or one with a station still under construction counts as
            // not controlled.
            if (planet.ControllingPlayer >= 0 && planet.ControllingPlayer < 8 && planet.OrbitalCommandStation != null && !planet.OrbitalCommandStation.IsSelfBuilding)
            {
                controlledShowdownDevices++;
            }
            else
            {
                hasShowdownDevices = true;
            }
        }

        // The journal entries for one, two and three controlled planets are each generated only
        // once, because each checks for its own existing entry first. With three controlled
        // planets on the first tick, all three fire on that tick.
        if( controlledShowdownDevices >= 1 && !JournalEntry.CheckForExistenceOfJournalEntry(JournalEntryType.ShowdownDevices_OneControlled))
            JournalEntry.GenerateNewJournalEntry(JournalEntryType.ShowdownDevices_OneControlled, -1);

        if (controlledShowdownDevices >= 2 && !JournalEntry.CheckForExistenceOfJournalEntry(JournalEntryType.ShowdownDevices_TwoControlled))
            JournalEntry.GenerateNewJournalEntry(JournalEntryType.ShowdownDevices_TwoControlled, -1);

        if (controlledShowdownDevices >= 3 && !JournalEntry.CheckForExistenceOfJournalEntry(JournalEntryType.ShowdownDevices_ThreeControlled))
            JournalEntry.GenerateNewJournalEntry(JournalEntryType.ShowdownDevices_ThreeControlled, -1);

        // The charge needs at least one controlled device and none uncontrolled. Losing any device
        // planet, even at second 1799, clears the start second, so the next full control restarts
        // the charge from zero.
        if (controlledShowdownDevices <= 0 || hasShowdownDevices)
        {
            GameSecondDevicesStartedCharging = -1;
            GameSecondLastCheckedForSpawn = -1;
            return;
        }
        //else

        if (GameSecondDevicesStartedCharging == -1)
        {
            // On the first second of full control, the clock is only stamped and the method
            // returns. Spawning begins on a later second, when the elapsed charge time is at least
            // 1.
            GameSecondDevicesStartedCharging = Game.Instance.GameSecond;
            GameSecondLastCheckedForSpawn = Game.Instance.GameSecond;
            return;
        }

        // If the check already ran this game second, or the clock reads earlier than the stored
        // second, nothing is spawned.
        if (GameSecondLastCheckedForSpawn >= Game.Instance.GameSecond)
            return; //prevent 2 AI players logging events on the same frame or something
        //else, check for spawns!

        bool shouldFullyActivateWarpGrid = false;
        // Example: charging started at second 5000 and it is now 6800, so 1800 seconds have been
        // spent and the devices activate on this call.
        int secondsSpentCharging = Game.Instance.GameSecond - GameSecondDevicesStartedCharging;
        if (!HaveActivatedDevices && secondsSpentCharging >= NUMBER_OF_SECONDS_TO_FULLY_CHARGE)
        {
            HaveActivatedDevices = true;
            shouldFullyActivateWarpGrid = true;
        }

        // Each countdown is zero only on the exact second its event falls due. A spawn therefore
        // fires only if this method runs on that second; a skipped second is not caught up later.
        int NumberOfSecondsLeftUntilNextWave = GetSecondsLeftUntilNextShowdownWave();
        int NumberOfSecondsLeftUntilNextSmallExo = GetSecondsLeftUntilNextShowdownSmallExo();
        int NumberOfSecondsLeftUntilNextCounterWave = GetSecondsLeftUntilNextShowdownCounterWave();
        int NumberOfSecondsLeftUntilNextCPA = GetSecondsLeftUntilNextShowdownCPA();
        int NumberOfSecondsLeftUntilNextLargeExo = GetSecondsLeftUntilNextShowdownLargeExo();
        int NumberOfSecondsLeftUntilNextFinalCPA = GetSecondsLeftUntilNextShowdownFinalCPA();
        int NumberOfSecondsLeftUntilNextSupermothershipLaunch = GetSecondsLeftUntilNextShowdownSupermothershipLaunch();

        // On full activation every spawn type is forced on together, except the plain CPA below,
        // which fires only from its own timer.
        bool shouldSpawnWave = shouldFullyActivateWarpGrid || NumberOfSecondsLeftUntilNextWave == 0;
        bool shouldSpawnSmallExo = shouldFullyActivateWarpGrid || NumberOfSecondsLeftUntilNextSmallExo == 0;
        bool shouldSpawnCounterWave = shouldFullyActivateWarpGrid || NumberOfSecondsLeftUntilNextCounterWave == 0;
        // The CPA timer returns -1 after two thirds of the charge, so by activation it can no
        // longer be zero.
        bool shouldSpawnCPA = NumberOfSecondsLeftUntilNextCPA == 0;
        bool shouldSpawnLargeExo = shouldFullyActivateWarpGrid || NumberOfSecondsLeftUntilNextLargeExo == 0;
        bool shouldSpawnFinalCPA = shouldFullyActivateWarpGrid || NumberOfSecondsLeftUntilNextFinalCPA == 0;
        bool shouldSpawnSupermother = shouldFullyActivateWarpGrid || NumberOfSecondsLeftUntilNextSupermothershipLaunch == 0;

        if (shouldSpawnWave || shouldSpawnSmallExo || shouldSpawnCounterWave || shouldSpawnCPA || shouldSpawnLargeExo || shouldSpawnFinalCPA || shouldSpawnSupermother)
        {
            // The value is computed only when at least one spawn is due, and it scales every spawn
            // below.
            FInt scaleByStrengthMultiplier = GetSuperweaponBasedMultiplier();

            // Spawns come from AI slot 8, unless slot 8's AI type sends no waves and slot 9's
            // does.
            Player player = Game.Instance.players[8];
            if( player.AITypeData.DoesNotSendWaves && !Game.Instance.players[9].AITypeData.DoesNotSendWaves )
                player = Game.Instance.players[9];

            // The same minimum value is passed to both TriggerNormalWave calls below.
            int minEETA = 400;

            // The normal wave has no fixed target planet (-1), is set 30 seconds ahead, and has
            // twice the player's base wave strength times the multiplier.
            if (shouldSpawnWave)
                WaveLogic.TriggerNormalWave(player, ForegroundObjectType.None, -1, Game.Instance.GameSecond + 30, false, (2 * scaleByStrengthMultiplier) * player.GetBaseWaveStrength(null), false, minEETA, Language.Current.GetValue("ShowdownWave"), WaveOverrideType.NoOverride);

            // Exo sizes are the multiplied value truncated by IntValue. With a multiplier of
            // exactly one, this is 2500 and the large exo below is 12500.
            if (shouldSpawnSmallExo)
                EventAttackLogic.Instance.TriggerQuickExo((2500 * scaleByStrengthMultiplier).IntValue, false, null);

            if (shouldSpawnCounterWave)
            {
                // The target comes from WaveLogic using the Hard difficulty id. If no planet
                // qualifies, the counter wave is skipped for this interval rather than retried.
                Planet target = WaveLogic.GetTargetPlanetForCounterWave(player, (int)DifficultyID.Hard);
                if (target != null)
                {
                    int targetPlanetIndex = target.PlanetNumber;
                    WaveLogic.TriggerNormalWave(player, ForegroundObjectType.None, targetPlanetIndex, Game.Instance.GameSecond + 180, false, (1 * scaleByStrengthMultiplier) * player.GetBaseWaveStrength(null), true, minEETA, Language.Current.GetValue("ShowdownCounterWave"), WaveOverrideType.NoOverride);
                }
            }

            // The two CPA calls differ only in their last flag, which is true for the final CPA.
            if (shouldSpawnCPA)
                WaveLogic.TriggerCPA(player, -1, Game.Instance.GameSecond + 1, string.Empty, true, false);

            if (shouldSpawnLargeExo)
                EventAttackLogic.Instance.TriggerQuickExo((12500 * scaleByStrengthMultiplier).IntValue, false, null);

            // The final CPA has no timer of its own beyond the charge end. In practice it fires
            // once, on the activation second.
            if (shouldSpawnFinalCPA)
                WaveLogic.TriggerCPA(player, -1, Game.Instance.GameSecond + 1, string.Empty, true, true);

            if (shouldSpawnSupermother)
            {
                // The voice cue plays only on a host that is not the simulation side. The attacks
                // below run regardless.
                if(Game.Instance.IsGameHostNonSim)
                    Game.Instance.SendAIVoiceCommand(AIVoiceCommand.ShowdownLaunch);

                // Subtracts FromParts(0, 900) from the scaling multiplier, so the 25000 base size
                // grows only with whatever the extra factions and champions added on top of
                // Mat.One.
                FInt strengthMultiplier = scaleByStrengthMultiplier - FInt.FromParts(0, 900);
                // Each AI home command station in slots 8 and 9 sends its own attack from its
                // planet. With one station per AI player, two armadas launch.
                for (int p = 8; p <= 9; p++)
                {
                    Player playerPrime = Game.Instance.players[p];
                    for (int f = 0; f < playerPrime.CommandStationsHome.Count; f++)
                    {
                        ForegroundObject cs = playerPrime.CommandStationsHome[f];
                        // Stations being removed, stations that are not flagged as AI home command
                        // stations, and stations not on a planet are skipped.
                        if (cs.ToBeRemoved || !cs.UnitData.Immutable.IsAIHomeCommandStation || cs.CurrentPlanet == null)
                            continue;

                        List<ForegroundObject> targets = new List<ForegroundObject>();
                        // Every armada targets the single human home command station that
                        // EventAttackLogic returns.
                        targets.Add(EventAttackLogic.Instance.GetHumanHomeCommandStation());

                        if (targets.Count > 0)
                            EventAttackLogic.Instance.SendEventAttack(targets, (25000 * strengthMultiplier).IntValue, false, null, ArmadaCoordinationType.CoordinateAgainstAllTargets, EventAttackCompositionType.Normal, Game.Instance.GameRandomSim, cs.CurrentPlanet);
                    }
                }
            }

        }

        // Stamped even when nothing spawned, so the early-exit check above holds for the rest of
        // this second.
        GameSecondLastCheckedForSpawn = Game.Instance.GameSecond;
    }
    #endregion

    #region GetSuperweaponBasedMultiplier
    /// <summary>
    /// Builds the spawn scale by starting at Mat.One and adding a capped bonus for each optional
    /// faction that is enabled. Each bonus is based on units owned by human slots 0 through 7, and
    /// a champion bonus is added at the end.
    /// </summary>
    private FInt GetSuperweaponBasedMultiplier()
    {
        FInt ret = Mat.One;

        // The Fallen Spire bonus comes from that faction's own state and is added without a cap
        // here.
        if (Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.FallenSpire] > 0)
            ret += SpecialLogic_FallenSpire.Instance.GetSuperweaponMultiplierBasedOnCurrentState();

        // Any of the three Broken Golems settings turns on the golem bonus.
        if (Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.BrokenGolemsEasy] > 0 ||
            Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.BrokenGolemsModerate] > 0 ||
            Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.BrokenGolemsHard] > 0)
        {
            FInt brokenGolemCountMultiplier = Mat.Zero;
            // Each of the six golem types adds FromParts(0, 125) per unit across all human slots.
            // The cap of FromParts(0, 500) is reached at four golems in total.
            for (int f = 0; f < 8; f++)
            {
                Player player = Game.Instance.players[f];

                brokenGolemCountMultiplier += player.GetUnitTypeCount(ForegroundObjectType.ArmoredGolem) * FInt.FromParts(0, 125);
                brokenGolemCountMultiplier += player.GetUnitTypeCount(ForegroundObjectType.ArtilleryGolem) * FInt.FromParts(0, 125);
                brokenGolemCountMultiplier += player.GetUnitTypeCount(ForegroundObjectType.BlackWidowGolem) * FInt.FromParts(0, 125);
                brokenGolemCountMultiplier += player.GetUnitTypeCount(ForegroundObjectType.RegeneratorGolem) * FInt.FromParts(0, 125);
                brokenGolemCountMultiplier += player.GetUnitTypeCount(ForegroundObjectType.HiveGolem) * FInt.FromParts(0, 125);
                brokenGolemCountMultiplier += player.GetUnitTypeCount(ForegroundObjectType.CursedGolem) * FInt.FromParts(0, 125);
            }

            // Clamping after the sum means a fifth golem adds nothing more.
            if( brokenGolemCountMultiplier > FInt.FromParts(0, 500) )
                brokenGolemCountMultiplier = FInt.FromParts(0, 500);

            ret += brokenGolemCountMultiplier;
        }

        // The botnet bonus is FromParts(0, 250) per unit and has the same cap, so a single botnet
        // golem already reaches the maximum.
        if (Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.BotnetGolemEasy] > 0 ||
            Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.BotnetGolemModerate] > 0 ||
            Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.BotnetGolemHard] > 0)
        {
            FInt botnetGolemCountMultiplier = Mat.Zero;
            for (int f = 0; f < 8; f++)
            {
                Player player = Game.Instance.players[f];

                botnetGolemCountMultiplier += player.GetUnitTypeCount(ForegroundObjectType.BotnetGolem) * FInt.FromParts(0, 250);
            }

            if (botnetGolemCountMultiplier > FInt.FromParts(0, 250))
                botnetGolemCountMultiplier = FInt.FromParts(0, 250);

            ret += botnetGolemCountMultiplier;
        }

        if (Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.SpirecraftEasy] > 0 ||
            Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.SpirecraftModerate] > 0 ||
            Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.SpirecraftHard] > 0)
        {
            FInt spirecraftCountMultiplier = Mat.Zero;
            for (int f = 0; f < 8; f++)
            {
                // The per-unit amount is FromParts(0, 75). Against the cap of FromParts(1, 750),
                // 23 units stay under it (1725) and the 24th reaches it.
                const int PER_UNIT_MULTIPLIER = 75;

                Player player = Game.Instance.players[f];
                spirecraftCountMultiplier += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftAttritioner) * FInt.FromParts(0, PER_UNIT_MULTIPLIER);
                spirecraftCountMultiplier += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftAttritionerII) * FInt.FromParts(0, PER_UNIT_MULTIPLIER);
                spirecraftCountMultiplier += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftAttritionerIII) * FInt.FromParts(0, PER_UNIT_MULTIPLIER);
                spirecraftCountMultiplier += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftAttritionerIV) * FInt.FromParts(0, PER_UNIT_MULTIPLIER);
                spirecraftCountMultiplier += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftAttritionerV) * FInt.FromParts(0, PER_UNIT_MULTIPLIER);

                spirecraftCountMultiplier += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftImplosion) * FInt.FromParts(0, PER_UNIT_MULTIPLIER);
                spirecraftCountMultiplier += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftImplosionII) * FInt.FromParts(0, PER_UNIT_MULTIPLIER);
                spirecraftCountMultiplier += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftImplosionIII) * FInt.FromParts(0, PER_UNIT_MULTIPLIER);
                spirecraftCountMultiplier += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftImplosionIV) * FInt.FromParts(0, PER_UNIT_MULTIPLIER);
                spirecraftCountMultiplier += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftImplosionV) * FInt.FromParts(0, PER_UNIT_MULTIPLIER);

                spirecraftCountMultiplier += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftIon) * FInt.FromParts(0, PER_UNIT_MULTIPLIER);
                spirecraftCountMultiplier += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftIonII) * FInt.FromParts(0, PER_UNIT_MULTIPLIER);
                spirecraftCountMultiplier += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftIonIII) * FInt.FromParts(0, PER_UNIT_MULTIPLIER);
                spirecraftCountMultiplier += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftIonIV) * FInt.FromParts(0, PER_UNIT_MULTIPLIER);
                spirecraftCountMultiplier += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftIonV) * FInt.FromParts(0, PER_UNIT_MULTIPLIER);

                spirecraftCountMultiplier += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftJumpship) * FInt.FromParts(0, PER_UNIT_MULTIPLIER);
                spirecraftCountMultiplier += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftJumpshipII) * FInt.FromParts(0, PER_UNIT_MULTIPLIER);
                spirecraftCountMultiplier += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftJumpshipIII) * FInt.FromParts(0, PER_UNIT_MULTIPLIER);
                spirecraftCountMultiplier += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftJumpshipIV) * FInt.FromParts(0, PER_UNIT_MULTIPLIER);
                spirecraftCountMultiplier += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftJumpshipV) * FInt.FromParts(0, PER_UNIT_MULTIPLIER);

                spirecraftCountMultiplier += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftMartyr) * FInt.FromParts(0, PER_UNIT_MULTIPLIER);
                spirecraftCountMultiplier += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftMartyrII) * FInt.FromParts(0, PER_UNIT_MULTIPLIER);
                spirecraftCountMultiplier += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftMartyrIII) * FInt.FromParts(0, PER_UNIT_MULTIPLIER);
                spirecraftCountMultiplier += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftMartyrIV) * FInt.FromParts(0, PER_UNIT_MULTIPLIER);
                spirecraftCountMultiplier += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftMartyrV) * FInt.FromParts(0, PER_UNIT_MULTIPLIER);

                spirecraftCountMultiplier += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftPenetrator) * FInt.FromParts(0, PER_UNIT_MULTIPLIER);
                spirecraftCountMultiplier += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftPenetratorII) * FInt.FromParts(0, PER_UNIT_MULTIPLIER);
                spirecraftCountMultiplier += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftPenetratorIII) * FInt.FromParts(0, PER_UNIT_MULTIPLIER);
                spirecraftCountMultiplier += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftPenetratorIV) * FInt.FromParts(0, PER_UNIT_MULTIPLIER);
                spirecraftCountMultiplier += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftPenetratorV) * FInt.FromParts(0, PER_UNIT_MULTIPLIER);

                spirecraftCountMultiplier += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftRam) * FInt.FromParts(0, PER_UNIT_MULTIPLIER);
                spirecraftCountMultiplier += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftRamII) * FInt.FromParts(0, PER_UNIT_MULTIPLIER);
                spirecraftCountMultiplier += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftRamIII) * FInt.FromParts(0, PER_UNIT_MULTIPLIER);
                spirecraftCountMultiplier += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftRamIV) * FInt.FromParts(0, PER_UNIT_MULTIPLIER);
                spirecraftCountMultiplier += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftRamV) * FInt.FromParts(0, PER_UNIT_MULTIPLIER);

                spirecraftCountMultiplier += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftScout) * FInt.FromParts(0, PER_UNIT_MULTIPLIER);
                spirecraftCountMultiplier += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftScoutII) * FInt.FromParts(0, PER_UNIT_MULTIPLIER);
                spirecraftCountMultiplier += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftScoutIII) * FInt.FromParts(0, PER_UNIT_MULTIPLIER);
                spirecraftCountMultiplier += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftScoutIV) * FInt.FromParts(0, PER_UNIT_MULTIPLIER);
                spirecraftCountMultiplier += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftScoutV) * FInt.FromParts(0, PER_UNIT_MULTIPLIER);

                spirecraftCountMultiplier += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftShieldBearer) * FInt.FromParts(0, PER_UNIT_MULTIPLIER);
                spirecraftCountMultiplier += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftShieldBearerII) * FInt.FromParts(0, PER_UNIT_MULTIPLIER);
                spirecraftCountMultiplier += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftShieldBearerIII) * FInt.FromParts(0, PER_UNIT_MULTIPLIER);
                spirecraftCountMultiplier += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftShieldBearerIV) * FInt.FromParts(0, PER_UNIT_MULTIPLIER);
                spirecraftCountMultiplier += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftShieldBearerV) * FInt.FromParts(0, PER_UNIT_MULTIPLIER);

                spirecraftCountMultiplier += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftSiegeTower) * FInt.FromParts(0, PER_UNIT_MULTIPLIER);
                spirecraftCountMultiplier += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftSiegeTowerII) * FInt.FromParts(0, PER_UNIT_MULTIPLIER);
                spirecraftCountMultiplier += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftSiegeTowerIII) * FInt.FromParts(0, PER_UNIT_MULTIPLIER);
                spirecraftCountMultiplier += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftSiegeTowerIV) * FInt.FromParts(0, PER_UNIT_MULTIPLIER);
                spirecraftCountMultiplier += player.GetUnitTypeCount(ForegroundObjectType.SpirecraftSiegeTowerV) * FInt.FromParts(0, PER_UNIT_MULTIPLIER);
            }

            // The spirecraft cap is the largest of the capped bonuses.
            if( spirecraftCountMultiplier > FInt.FromParts(1, 750) )
                spirecraftCountMultiplier = FInt.FromParts(1, 750);

            ret += spirecraftCountMultiplier;
        }

        // The champion bonus is not capped here.
        int numberOfChampions = OffroadScenarioLogic.Instance.GetNumberOfChampionsInGame();
        if (numberOfChampions > 0)
        {
            // The bonus scales with both champion count and highest mark. Example: 3 champions
            // with mark 2 unlocked add 3 × 2 × FromParts(0, 32).
            ret += numberOfChampions * OffroadScenarioLogic.Instance.GetHighestChampionMarkUnlocked() * FInt.FromParts(0, 32);
        }

        // With no optional factions and no champions, this returns Mat.One.
        return ret;
    }
    #endregion

    #region GetSecondsLeftUntilNextShowdownSupermothershipLaunch
    /// <summary>
    /// Counts down from the full charge length to zero, reaching 0 at exactly 1800 charge seconds.
    /// It does not repeat, and it goes negative afterward.
    /// </summary>
    private int GetSecondsLeftUntilNextShowdownSupermothershipLaunch()
    {
        int secondsSpentCharging = Game.Instance.GameSecond - GameSecondDevicesStartedCharging;
        int numberOfSecondsBetweenLaunch = NUMBER_OF_SECONDS_TO_FULLY_CHARGE;
        return numberOfSecondsBetweenLaunch - secondsSpentCharging;
    }
    #endregion

    #region GetSecondsLeftUntilNextShowdownFinalCPA
    /// <summary>
    /// This is the same countdown as the supermothership launch, so both fall due on the activation
    /// second.
    /// </summary>
    private int GetSecondsLeftUntilNextShowdownFinalCPA()
    {
        int secondsSpentCharging = Game.Instance.GameSecond - GameSecondDevicesStartedCharging;
        int numberOfSecondsBetweenLaunch = NUMBER_OF_SECONDS_TO_FULLY_CHARGE;
        return numberOfSecondsBetweenLaunch - secondsSpentCharging;
    }
    #endregion
    #region GetSecondsLeftUntilNextShowdownLargeExo
    private int GetSecondsLeftUntilNextShowdownLargeExo()
    {
        return Helper_GetSecondsUntil(900, false);
    }
    /// <summary>
    /// Gives seconds until the next multiple of the interval in elapsed charge time. Example: with
    /// interval 150 and 200 seconds charged, 200 % 150 = 50, so it returns 100. At 300 charged it
    /// returns 0. At 0 charged it returns the full interval, unless the flag asks for a trigger on
    /// that first second.
    /// </summary>
    private int Helper_GetSecondsUntil(int interval, bool shouldTriggerOnFirstChargingSecond)
    {
        int secondsSpentCharging = Game.Instance.GameSecond - GameSecondDevicesStartedCharging;
        // With the flag set, elapsed time 0 counts as due, but the per-second logic never spawns
        // on that stamping second.
        if (shouldTriggerOnFirstChargingSecond && secondsSpentCharging == 0)
            return 0;

        int secondsSinceLastSpawn = (secondsSpentCharging % interval);
        // A zero remainder counts as due only after charging has begun, which keeps the first
        // second from matching every interval.
        if (secondsSpentCharging > 0 && secondsSinceLastSpawn == 0)
            return 0;

        return interval - secondsSinceLastSpawn;
    }
    #endregion
    #region GetSecondsLeftUntilNextShowdownCPA
    /// <summary>
    /// The CPA repeats every 600 charge seconds but stops once more than 1200 have passed. With a
    /// steady clock, that gives CPAs at 600 and 1200 only.
    /// </summary>
    private int GetSecondsLeftUntilNextShowdownCPA()
    {
        int secondsSpentCharging = Game.Instance.GameSecond - GameSecondDevicesStartedCharging;
        // The integer math is 1800 × 2 / 3 = 1200. Returning -1 makes the spawn check false and
        // suppresses the alert.
        if (secondsSpentCharging > (NUMBER_OF_SECONDS_TO_FULLY_CHARGE * 2) / 3)
            return -1; //no more CPA spawns, charging is 2/3 done

        return Helper_GetSecondsUntil(600, false);
    }
    #endregion
    #region GetSecondsLeftUntilNextShowdownCounterWave
    /// <summary>
    /// The counter wave repeats every 300 charge seconds.
    /// </summary>
    private int GetSecondsLeftUntilNextShowdownCounterWave()
    {
        return Helper_GetSecondsUntil(300, false);
    }
    #endregion
    #region GetSecondsLeftUntilNextShowdownSmallExo
    /// <summary>
    /// The small exo repeats every 150 charge seconds and is the only timer that asks for a trigger
    /// on the first charging second.
    /// </summary>
    private int GetSecondsLeftUntilNextShowdownSmallExo()
    {
        return Helper_GetSecondsUntil(150, true);
    }
    #endregion
    #region GetSecondsLeftUntilNextShowdownWave
    /// <summary>
    /// The plain wave repeats every 60 charge seconds.
    /// </summary>
    private int GetSecondsLeftUntilNextShowdownWave()
    {
        return Helper_GetSecondsUntil(NUMBER_OF_SECONDS_BETWWEEN_SHOWDOWN_SPAWNS, false);
    }
    #endregion

    #region CheckForAlertsToAdd
    /// <summary>
    /// Adds UI alerts from the same countdowns the spawn logic uses. While the charge is not
    /// running it adds nothing.
    /// </summary>
    public void CheckForAlertsToAdd(List<IncomingWaveInfo> AlertList)
    {
        // A start second of -1 means no charge is running, so there are no countdowns to show.
        if (GameSecondDevicesStartedCharging == -1)
            return;

        // After activation, only the single activation alert is shown, and it disappears once the
        // game is over.
        if (HaveActivatedDevices)
        {
            if( !Game.Instance.IsGameOver )
                AlertList.Add(new IncomingWaveInfo(Language.Current.GetValue("HaveActivatedShowdownDevices"), AlertsWindow.WARP_ME, Game.Instance.LocalCurrentPlanetNonSim));
            return;
        }

        // The first four alerts use the WARP_ME color and the last three use PRESENCE_ALERTS. The
        // order here is the order the alerts are appended.
        Helper_CheckForAlert(AlertList, GetSecondsLeftUntilNextShowdownWave(), "ShowdownDevice_WaveIn", AlertsWindow.WARP_ME, false);
        Helper_CheckForAlert(AlertList, GetSecondsLeftUntilNextShowdownSmallExo(), "ShowdownDevice_SmallExoIn", AlertsWindow.WARP_ME, false);
        Helper_CheckForAlert(AlertList, GetSecondsLeftUntilNextShowdownCounterWave(), "ShowdownDevice_CounterWaveIn", AlertsWindow.WARP_ME, false);
        Helper_CheckForAlert(AlertList, GetSecondsLeftUntilNextShowdownCPA(), "ShowdownDevice_CPAIn", AlertsWindow.WARP_ME, false);
        // The large exo and final CPA alerts are still hidden until they are 300 seconds or less
        // away.
        Helper_CheckForAlert(AlertList, GetSecondsLeftUntilNextShowdownLargeExo(), "ShowdownDevice_LargeExoIn", AlertsWindow.PRESENCE_ALERTS, false);
        Helper_CheckForAlert(AlertList, GetSecondsLeftUntilNextShowdownFinalCPA(), "ShowdownDevice_FinalCPAIn", AlertsWindow.PRESENCE_ALERTS, false);
        // Only the launch alert passes true, so it stays visible for the whole charge as a running
        // countdown from 30 minutes.
        Helper_CheckForAlert(AlertList, GetSecondsLeftUntilNextShowdownSupermothershipLaunch(), "ShowdownDevice_SupermothershipLaunchIn", AlertsWindow.PRESENCE_ALERTS, true);
    }
    /// <summary>
    /// Adds one countdown alert. It formats the localized text with the remaining time from
    /// Configuration.ToMinutesString and attaches it to the local player's current planet.
    /// </summary>
    private static void Helper_CheckForAlert(List<IncomingWaveInfo> AlertList, int secondsLeftUntilNextShowdownWave, string locaKey, Color AlertColor, bool AlwaysShowIfPositive)
    {
        // A negative value, such as the CPA timer after two thirds of the charge, means no alert.
        if (secondsLeftUntilNextShowdownWave < 0)
            return;

        // Alerts more than 300 seconds away are hidden unless the caller forces them. A value of
        // exactly 300 still shows.
        if (secondsLeftUntilNextShowdownWave > 300 && !AlwaysShowIfPositive )
            return;

        AlertList.Add(new IncomingWaveInfo(string.Format(Language.Current.GetValue(locaKey), Configuration.ToMinutesString(secondsLeftUntilNextShowdownWave)), AlertColor, Game.Instance.LocalCurrentPlanetNonSim));
    }
    #endregion

    /// <summary>
    /// Used by the Spirecraft faction to stop its attacks once the devices have activated.
    /// </summary>
    public bool GetIsWarpGridShutDown()
    {
        return HaveActivatedDevices;
    }
}
