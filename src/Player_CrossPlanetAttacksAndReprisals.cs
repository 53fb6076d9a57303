/*
 * Runs the timed AI-side checks for one Player. These turn stored AI salvage into a reprisal wave,
 * launch cross-planet attacks (CPAs) from the busiest allied AI planet, and spawn marauder,
 * resistance and warden units once their counters fill. Each check reads Game.Instance.GameSecond
 * and gates its work either on a modulo cadence or on timestamps and counters kept on the player
 * between calls. The force flags for CPA, marauders and resistance are read and then cleared at
 * the top of their checks, so a forced action applies to one call only.
 * tempBuffer_WaveTimeOrCPACalculation is shared scratch for advanced logging: the salvage path and
 * the CPA size calculation each clear it, fill it, and write it to the waves log.
 */
using System;
using UnityEngine;

public partial class Player
{
    /// <summary>
    /// Fires a wave whose override strength is all of the current salvage strength once that
    /// strength reaches the reprisal minimum, then zeroes AISalvage. If the strength is too low, it
    /// restarts the three-minute wait and keeps the salvage.
    /// </summary>
    private void CheckForSalvageReprisalWave()
    {
        // Both conditions must hold to skip, so in a defender campaign the reprisal still goes
        // ahead with this mod on.
        if (Game.Instance.Options.AIMods[5] && !Game.Instance.Options.Campaign.IsDefender)
            return; // Salvage Lust also disables reprisal waves. Asking for salvage is fine, but it should never be converted into a reprisal wave

        if (AISalvage <= 0)
            return;   //no salvage, so we're done here

        // Returns while now is within 180 seconds of the stored second. For example, if the stamp
        // is 1000, calls up to second 1180 return and second 1181 proceeds.
        if (GameSecondOfLastTimeAISalvageIncreasedFromZero >= Game.Instance.GameSecond - 180)
            return;   //give it a bit of time before we trigger another wave, in case more ships killed

        // The buffer is passed only when advanced logging is on. The strength method clears it and
        // writes its trace first, and the minimum-strength call then gets the same buffer, so its
        // lines follow.
        FInt potentialSalvageStrength = this.GetAvailableStrengthForSalvageReprisal(Game.Instance.GameSettings.EnableAdvancedLogging ? tempBuffer_WaveTimeOrCPACalculation : null);
        
        FInt requiredSalvageStrength = this.GetReprisalWaveMinimumStrength(Game.Instance.GameSettings.EnableAdvancedLogging ? tempBuffer_WaveTimeOrCPACalculation : null);
        if (potentialSalvageStrength < requiredSalvageStrength)
        {
            // Resets the guard above, so a short salvage total is rechecked only after another 180
            // seconds instead of on every call.
            this.GameSecondOfLastTimeAISalvageIncreasedFromZero = Game.Instance.GameSecond;
            if (Game.Instance.GameSettings.EnableAdvancedLogging)
            {
                tempBuffer_WaveTimeOrCPACalculation.Add(Environment.NewLine).Add("= not enough salvage strength to launch a salvage-reprisal (requires 1.5x the normal wave size), so we'll check again in about 3 minutes").Add(Environment.NewLine);
                global::Configuration.WriteToInfoFile("LogicLog_AIMechanic_Waves_MainThread.txt", "Salvage-Reprisal Wave Check; Current Game Time: " + Configuration.ToTimespanString(Game.Instance.GameSecond) + tempBuffer_WaveTimeOrCPACalculation.ToString());
            }
            return;   //this was only a partial wave, so just wait for more
        }

        //else it's a big enough number, so that's a success!
        this.AISalvage = 0; //this effectively consumes it, since it's being launched

        // The whole accumulated strength goes out, not just the required minimum, so salvage that
        // piled up beyond the threshold makes a bigger wave.
        FInt waveStrength = potentialSalvageStrength;

        // Stamps the launch time. Only this method sets it here.
        this.GameSecondOfLastSalvageWave = Game.Instance.GameSecond;
        // The arrival time uses the normal announcement lead. For example, difficulty 7 with no
        // campaign multiplier gives 90 + 3 * 30 = 180, so the wave lands 180 seconds from now.
        int gameSecondWaveTriggered = Game.Instance.GameSecond + this.GetNormalWaveAnnouncementLeadTime();

        if (Game.Instance.GameSettings.EnableAdvancedLogging)
        {
            tempBuffer_WaveTimeOrCPACalculation.Add(Environment.NewLine).Add("= Enough salvage strength to launch a salvage-reprisal, so calling TriggerNormalWave with OverrideStrength = ").Add(waveStrength.ReadableString).Add(Environment.NewLine);
            global::Configuration.WriteToInfoFile("LogicLog_AIMechanic_Waves_MainThread.txt", "Salvage-Reprisal Wave Check; Current Game Time: " + Configuration.ToTimespanString(Game.Instance.GameSecond) + tempBuffer_WaveTimeOrCPACalculation.ToString());
        }
        // Sends the salvage strength as OverrideStrength and marks the wave as SalvageReprisal.
        // The wave name gets a localised suffix.
        WaveLogic.TriggerNormalWave(this, ForegroundObjectType.None, -1, gameSecondWaveTriggered, false, waveStrength/*OverrideStrength*/, false, -1, Language.Current.GetValue("SalvageWaveSuffix"), WaveOverrideType.SalvageReprisal);
    }

    /// <summary>
    /// Converts the long AISalvage into an FInt strength at the MkI Bomber's strength-per-metal
    /// rate. When LogTarget is non-null, it is cleared and then filled with the full derivation, so
    /// the caller must append its own lines afterwards.
    /// </summary>
    private FInt GetAvailableStrengthForSalvageReprisal(ZenmevelCharacterBuffer LogTarget)
    {
        //using long + int explosion logic here, since FInts don't handle a whole long well

        int exponentLoops = 0;
        long salvage = this.AISalvage;
        // Halves the value until it fits in an int and counts the halvings. For example,
        // 5,000,000,000 becomes 2,500,000,000 (still above int.MaxValue) and then 1,250,000,000,
        // with exponentLoops = 2. Bits shifted out are lost, so the rebuilt value is rounded down
        // to a multiple of 2^exponentLoops.
        while (salvage > int.MaxValue)
        {
            salvage >>= 1;
            exponentLoops++;
        }
        int salvageInt = (int)salvage;
        FInt enhancedMetalForSalvageWave = (FInt)salvageInt; //if we got this far, it's an int
        // Doubles the FInt back once per halving. Continuing the example, 1,250,000,000 doubled
        // twice gives 5,000,000,000.
        for (int i = 0; i < exponentLoops; i++)
        {
            enhancedMetalForSalvageWave *= 2;
        }

        //we want to convert the salvage into a power. There are a couple of reference values we can use to do that
        FInt referenceMetalCost = (FInt)this.UnitTypes[(int)ForegroundObjectType.MKI_Bomber].MetalCost;
        FInt referenceStrength = this.UnitTypes[(int)ForegroundObjectType.MKI_Bomber].Strength;

        // Strength per unit of metal. For example, a bomber costing 100 metal with strength 1
        // gives 0.01, so 50,000 salvage is worth 500 strength.
        FInt metalToStrengthRatio = referenceStrength / referenceMetalCost; //so mki bomber is effectively 1


        FInt potentialSalvageStrength = enhancedMetalForSalvageWave * metalToStrengthRatio;

        if (LogTarget != null)
        {
            // Clearing here means any earlier content in the shared buffer is dropped, and this
            // trace starts fresh.
            LogTarget.Clear();

            LogTarget.Add(Environment.NewLine);
            LogTarget.Add("= Salvage is non-zero, so checking if player ").Add(this.Number).Add("'s AISalvage is high enough for a salvage-reprisal wave").Add(Environment.NewLine);
            LogTarget.Add("AISalvage: ").Add(this.AISalvage.ToString()).Add(Environment.NewLine);
            LogTarget.Add("effectiveMetalForSalvageWave = floor(AISalvage) = ").Add(enhancedMetalForSalvageWave.ReadableString).Add(Environment.NewLine);
            LogTarget.Add("referenceMetalCost = (metal cost of a mkI bomber in this game) = ").Add(referenceMetalCost.ReadableString).Add(Environment.NewLine);
            LogTarget.Add("referenceStrength = (strength of a mkI bomber in this game) = ").Add(referenceStrength.ReadableString).Add(Environment.NewLine);
            LogTarget.Add("metalToStrengthRatio = referenceStrength / referenceMetalCost = ").Add(metalToStrengthRatio.ToDoubleNonSim().ToString("0.#####")).Add(Environment.NewLine);
            LogTarget.Add("= potentialSalvageStrength = effectiveMetalForSalvageWave * metalToStrengthRatio = ").Add(potentialSalvageStrength.ReadableString).Add(Environment.NewLine);
            

            // This last line introduces the normal-wave minimum calculation that the caller runs
            // next into the same buffer.
            LogTarget.Add("computing strength budget of a normal wave for threshold check").Add(Environment.NewLine);
        }

        return potentialSalvageStrength;
    }

    /// <summary>
    /// Lead time in seconds is 90 + (10 - difficulty) * 30, truncated to an int. Difficulty 10
    /// gives 90 and difficulty 7 gives 180. A positive campaign WaveTimeMultiplier then scales it,
    /// so 180 with a multiplier of 2 becomes 360. A zero or negative multiplier leaves the base
    /// value.
    /// </summary>
    private int GetNormalWaveAnnouncementLeadTime()
    {
        int timeToSpawnWave = 90 + ((10 - this.AIDifficulty) * 30).IntValue;

        if (Game.Instance.Options.Campaign.WaveTimeMultiplier > 0)
            timeToSpawnWave *= Game.Instance.Options.Campaign.WaveTimeMultiplier;

        return timeToSpawnWave;
    }

    /// <summary>
    /// Counts planets that are not obstacles or offroad, that have a command station not on player
    /// 8's team, and whose station is not a warp jammer. A planet also needs a way for waves to
    /// reach it: either this AI type uses warp-jumper logic, or the planet or one of its linked
    /// planets has a wave warp gate.
    /// </summary>
    private int FindNumberOfWaveEligibleHumanPlanets()
    {
        int numberOfWaveEligiblePlanets = 0;
        foreach (Planet planet in Game.Instance.planets)
        {
            if (planet.IsObstacle) continue;
            if (planet.IsOffroad) continue;

            // Planets without a command station are never counted.
            if (planet.OrbitalCommandStation == null) continue;   //no CS, then it won't matter if it's an enemy

            if (AreSameTeam(8, planet.OrbitalCommandStation.UnitData.PlayerNumber))
                continue; //this is an AI planet

            if (planet.OrbitalCommandStation.UnitData.Immutable.IsWarpJammer)
                continue; //special planet

            // With warp-jumper logic every remaining planet qualifies, and the gate search is
            // skipped.
            bool eligibleByCS = this.AITypeData.GetsWarpJumperLogic || planet.FgWarpGatesWave.Count > 0;
            if (!eligibleByCS)
            {
                // Scans neighbours only when the planet has no gate of its own, and stops at the
                // first linked planet that has one.
                for (int i = 0; i < planet.LinkedPlanets.Count; i++)
                {
                    Planet linkedPlanet = planet.LinkedPlanets[i];
                    if (linkedPlanet.FgWarpGatesWave.Count > 0)
                    {
                        eligibleByCS = true;
                        break;
                    }
                }
            }

            if (!eligibleByCS)
                continue;

            numberOfWaveEligiblePlanets++;
        }
        return numberOfWaveEligiblePlanets;
    }

    /// <summary>
    /// Decides whether to queue a cross-planet attack and, if so, adds an InboundWave that starts
    /// and ends at the allied non-homeworld planet with the most allied units. Normally it acts
    /// only every 90 seconds, from second 2400 on, and after the scaled announce interval has
    /// passed since the last CPA. A forced check skips those three gates but still needs difficulty
    /// 5 or more, a large enough ship count and a candidate planet.
    /// </summary>
    public void CheckForCPA()
    {
        bool forceCPAOnThisCheck = this.ForceCPAOnNextCheck;
        this.ForceCPAOnNextCheck = false; //we'd better do this up here, so that if we're going to trigger a return statement it doesn't just forever demand a check

        if (this.AIDifficulty < 5) //not relevant below this difficulty
            return;

        if (this.LastCrossPlanetGameSecond_FirstAIPlayerOnly > Game.Instance.GameSecond)
            this.LastCrossPlanetGameSecond_FirstAIPlayerOnly = Game.Instance.GameSecond; //in case it gets weirdly out of sync due to saving/loading something
        // Zero means unset. Starting the clock at the current second makes the first CPA wait a
        // full interval from here.
        if (this.LastCrossPlanetGameSecond_FirstAIPlayerOnly == 0)
            this.LastCrossPlanetGameSecond_FirstAIPlayerOnly = Game.Instance.GameSecond; //don't let it cross-planet before that first interval has elapsed
        // The interval is rolled on first use and then again after every CPA.
        if (this.NextCrossPlanetAnnounceInterval_FirstAIPlayerOnly == 0)
            this.NextCrossPlanetAnnounceInterval_FirstAIPlayerOnly = this.ComputeNextCrossPlanetAnnounceInterval();

        if (!forceCPAOnThisCheck)
        {
            // For example, second 2430 (27 * 90) passes this gate and second 2431 returns.
            if (Game.Instance.GameSecond % 90 != 0) //check only once per 1.5 minutes
                return;

            if (Game.Instance.GameSecond < 2400) //and cannot happen at all before 40 min in-game!
                return;

            //Now check if we're on the interval
            int announceInterval = ( (FInt)this.NextCrossPlanetAnnounceInterval_FirstAIPlayerOnly * AIPlotLogic_Shark_B.Instance.GetCPAWarningTimeAndAnnounceIntervalMultiplier() ).IntValue;

            // For example, with the last CPA at 3000, an interval of 11520 and a multiplier of 1,
            // nothing fires before second 14520.
            int targetTime = this.LastCrossPlanetGameSecond_FirstAIPlayerOnly + announceInterval;
            if (Game.Instance.GameSecond < targetTime)
                return;
        }

        // This call zeroes SurplusCPAStrengthDonatedFromReinforcements while folding it in, even
        // if a later check in this method then returns without queuing a wave.
        int numberOfShips = this.ComputeNumberOfShipsForCPA();

        if (this.ForceMassiveCPA)
            numberOfShips = 100000; //just effectively unto itself


        // The threshold is shifted down by the same cap-scale amounts as the ship count: 100 on
        // Normal, 50 on Low and 25 on UltraLow. Any other scale type keeps 200.
        int minLevelForCPA = 200;
        switch (Game.Instance.Options.UnitCapScale.Type)
        {
            case UnitCapScaleType.Normal:
                minLevelForCPA >>= 1;
                break;
            case UnitCapScaleType.Low:
                minLevelForCPA >>= 2;
                break;
            case UnitCapScaleType.UltraLow:
                minLevelForCPA >>= 3;
                break;
            default:
                break;
        }
        if (numberOfShips < minLevelForCPA)
            return;

        //now, search for the AI planet that has the most units
        int mostUnits = 0;
        Planet bestPlanet = null;
        foreach (Planet planet in Game.Instance.planets)
        {
            if (!AreSameTeam(planet.ControllingPlayer, this.Number)) continue; //must be owned by an AI who likes me
            if (AreSameTeam(planet.PlayerHomePlanet, this.Number)) continue; //not AI homeworlds

            PlanetUnitRollup rollup = planet.TeamUnits[1];
            // The null test makes the first eligible planet win even with zero units. Because the
            // comparison is >=, ties go to the planet later in the list.
            if (rollup.AlliedUnits.Count >= mostUnits || bestPlanet == null)
            {
                mostUnits = rollup.AlliedUnits.Count;
                bestPlanet = planet;
            }
        }

        if (bestPlanet == null)
            return; //no planet matched what we needed!


        // Source and destination are both the chosen planet. A forced CPA arrives next second, and
        // otherwise the normal warning delay applies.
        InboundWave newWave = new InboundWave(bestPlanet.PlanetNumber, bestPlanet.PlanetNumber, (forceCPAOnThisCheck ? Game.Instance.GameSecond + 1 : this.ComputeWarningTimeForCPA()), this.Number, string.Empty);
        newWave.OverrideNumberOfShipsForCPA = (FInt)numberOfShips;
        newWave.IsCrossPlanetAttack = true;
        // The wave is registered both on the target planet and in the game-wide list.
        newWave.ToPlanet.InboundWaves.Add(newWave);
        Game.Instance.InboundWaves.Add(newWave);

        if (!Game.Instance.Options.AIMods[7]) //for Desperate AI alert we'll handle it in the below file
            Game.Instance.PlaySoundIfNotPlaying("IncomingWaveAdded", SoundType.Interface);
        // On success both the timestamp and a freshly rolled interval are stored, which restarts
        // the wait measured at the interval check.
        this.LastCrossPlanetGameSecond_FirstAIPlayerOnly = Game.Instance.GameSecond;
        this.NextCrossPlanetAnnounceInterval_FirstAIPlayerOnly = this.ComputeNextCrossPlanetAnnounceInterval();
    }


    /// <summary>
    /// Builds the CPA ship count as effective AIP times the difficulty, AI type, max-time,
    /// double-wave, difficulty-table and homeworld factors. The result is truncated, shifted by cap
    /// scale, and then topped up from donated surplus. Example at difficulty 7 with a handicap of
    /// 1, type factor 1, one homeworld and AIP 100: 100 * 1.1667 * 1.6667 * 2 * 2.25 is about 875,
    /// which Normal scale halves to about 437.
    /// </summary>
    public int ComputeNumberOfShipsForCPA()
    {

        // Starts the shared log buffer empty, so nothing left by the salvage path leaks into this
        // trace.
        tempBuffer_WaveTimeOrCPACalculation.Clear();

        int effectiveAIPForCPAPurposes = this.AIProgressionLevelEffective;
        if (Game.Instance.GameSettings.EnableAdvancedLogging)
            tempBuffer_WaveTimeOrCPACalculation.Add("effectiveAIPForCPAPurposes = this.AIProgressionLevelEffective = ").Add(effectiveAIPForCPAPurposes).Add(Environment.NewLine);

        int numberOfSecondsPerPointOfMinimumAIPForCPAPurposes;
        // Sets how many seconds of game time raise the AIP floor by one point. A lower value makes
        // the floor climb faster. For example, difficulty 5 gives 360 + 51 * 2 = 462, difficulty 8
        // gives 360 - 60 = 300, difficulty 9 gives 240 and difficulty 10 gives 120.
        if (this.AIDifficulty < 7) //below normal
        {
            numberOfSecondsPerPointOfMinimumAIPForCPAPurposes = 360 + ( (FInt)51 * ( (FInt)7 - this.AIDifficulty ) ).IntValue;
            if (Game.Instance.GameSettings.EnableAdvancedLogging)
                tempBuffer_WaveTimeOrCPACalculation.Add("since diff < 7, numberOfSecondsPerPointOfMinimumAIPForCPAPurposes = 360 + ( (FInt)51 * ( (FInt)7 - this.AIDifficulty ) ).IntValue = ").Add(numberOfSecondsPerPointOfMinimumAIPForCPAPurposes).Add(Environment.NewLine);
        }
        else if (this.AIDifficulty == 7) //normal
        {
            numberOfSecondsPerPointOfMinimumAIPForCPAPurposes = 360;
            if (Game.Instance.GameSettings.EnableAdvancedLogging)
                tempBuffer_WaveTimeOrCPACalculation.Add("since diff == 7, numberOfSecondsPerPointOfMinimumAIPForCPAPurposes = ").Add(numberOfSecondsPerPointOfMinimumAIPForCPAPurposes).Add(Environment.NewLine);
        }
        else if (this.AIDifficulty < 9) //harder than normal, but not full-throttle
        {
            numberOfSecondsPerPointOfMinimumAIPForCPAPurposes = 360 + ( (FInt)60 * ( (FInt)7 - this.AIDifficulty ) ).IntValue;
            if (Game.Instance.GameSettings.EnableAdvancedLogging)
                tempBuffer_WaveTimeOrCPACalculation.Add("since diff > 7 but <= 9, numberOfSecondsPerPointOfMinimumAIPForCPAPurposes = 360 + ( (FInt)60 * ( (FInt)7 - this.AIDifficulty ) ).IntValue = ").Add(numberOfSecondsPerPointOfMinimumAIPForCPAPurposes).Add(Environment.NewLine);
        }
        else //diff 9 or diff 10, essentially
        {
            numberOfSecondsPerPointOfMinimumAIPForCPAPurposes = 240 + ( (FInt)120 * ( (FInt)9 - this.AIDifficulty ) ).IntValue;
            if (Game.Instance.GameSettings.EnableAdvancedLogging)
                tempBuffer_WaveTimeOrCPACalculation.Add("since diff > 9, numberOfSecondsPerPointOfMinimumAIPForCPAPurposes = 240 + ( (FInt)120 * ( (FInt)9 - this.AIDifficulty ) ).IntValue = ").Add(numberOfSecondsPerPointOfMinimumAIPForCPAPurposes).Add(Environment.NewLine);
        }

        // For example, at second 36000 on difficulty 10, the floor is 36000 / 120 = 300 AIP, even
        // if real AIP is lower.
        int minimumAIPForCPAPurposes = Game.Instance.GameSecond / numberOfSecondsPerPointOfMinimumAIPForCPAPurposes;
        if (Game.Instance.GameSettings.EnableAdvancedLogging)
            tempBuffer_WaveTimeOrCPACalculation.Add("minimumAIPForCPAPurposes = Game.Instance.GameSecond / numberOfSecondsPerPointOfMinimumAIPForCPAPurposes = ").Add(minimumAIPForCPAPurposes).Add(Environment.NewLine);
        if (effectiveAIPForCPAPurposes < minimumAIPForCPAPurposes)
            effectiveAIPForCPAPurposes = minimumAIPForCPAPurposes; //this ensures that we are always sending cpas that are going to increase in size over time
        if (Game.Instance.GameSettings.EnableAdvancedLogging)
            tempBuffer_WaveTimeOrCPACalculation.Add("effectiveAIPForCPAPurposes = Max(effectiveAIPForCPAPurposes,minimumAIPForCPAPurposes) = ").Add(effectiveAIPForCPAPurposes).Add(Environment.NewLine);



        // For example, difficulty 10 gives 10 / 3, about 3.33, and difficulty 5 gives 5 / 8 =
        // 0.625, each before the handicap multiplier.
        FInt difficultyFactor =  ( this.AIDifficulty * this.GetHandicapMultiplier(false) ) / ( 13 - this.AIDifficulty );
        if (Game.Instance.GameSettings.EnableAdvancedLogging)
            tempBuffer_WaveTimeOrCPACalculation.Add("difficultyFactor = ( this.AIDifficulty * this.GetHandicapMultiplier() ) / ( 13 - this.AIDifficulty ) : ").Add(difficultyFactor.ReadableString).Add(Environment.NewLine);

        FInt aiTypeFactor = this.AITypeData.CPASizeMultiplier;
        if (Game.Instance.GameSettings.EnableAdvancedLogging)
            tempBuffer_WaveTimeOrCPACalculation.Add("aiTypeFactor = ").Add(aiTypeFactor.ReadableString).Add(Environment.NewLine);

        // For example, difficulty 10 gives 1 + 20 / 12, about 2.67, and difficulty 7 gives 1 + 14
        // / 21, about 1.67.
        FInt simulateMaxTimeWaveFactor = Mat.One + (  ( this.AIDifficulty * 2 ) / ( ( 14 - this.AIDifficulty ) * 3 ) );
        if (Game.Instance.GameSettings.EnableAdvancedLogging)
            tempBuffer_WaveTimeOrCPACalculation.Add("simulateMaxTimeWaveFactor = Mat.One + ( ( this.AIDifficulty * 2 ) / ( ( 14 - this.AIDifficulty ) * 3 ) ) : ").Add(simulateMaxTimeWaveFactor.ReadableString).Add(Environment.NewLine);

        FInt simulateDoubleWaveFactor = (FInt)2; //always give cpas an extra bump to keep them relevant compared to waves
        if (Game.Instance.GameSettings.EnableAdvancedLogging)
            tempBuffer_WaveTimeOrCPACalculation.Add("simulateDoubleWaveFactor = ").Add(simulateDoubleWaveFactor.ReadableString).Add(Environment.NewLine);

        FInt simulateDifficultySpecificWaveSizeMultiplier = this.GetDifficultySpecificWaveSizeMultiplier();
        if (Game.Instance.GameSettings.EnableAdvancedLogging)
            tempBuffer_WaveTimeOrCPACalculation.Add("simulateDifficultySpecificWaveSizeMultiplier = ").Add(simulateDifficultySpecificWaveSizeMultiplier.ReadableString).Add(Environment.NewLine);

        int humanHomeworldCount = Game.Instance.GetOriginalNumberOfHumanHomeworlds();
        // This reduces to the homeworld count itself: one homeworld gives 1 and three give 3.
        FInt humanHomeworldCountMultiplier = Mat.One + (FInt)(humanHomeworldCount - 1);
        if (Game.Instance.GameSettings.EnableAdvancedLogging)
            tempBuffer_WaveTimeOrCPACalculation.Add("humanHomeworldCountMultiplier = Mat.One + (FInt)( humanHomeworldCount - 1 ) = ").Add(humanHomeworldCountMultiplier.ReadableString).Add(Environment.NewLine);

        // IntValue drops the fractional part of the whole product.
        int numberOfShips = ( (FInt)effectiveAIPForCPAPurposes * difficultyFactor * aiTypeFactor * simulateMaxTimeWaveFactor * simulateDoubleWaveFactor * simulateDifficultySpecificWaveSizeMultiplier * humanHomeworldCountMultiplier ).IntValue;
        if (Game.Instance.GameSettings.EnableAdvancedLogging)
            tempBuffer_WaveTimeOrCPACalculation.Add("numberOfShips (before applying cap-scale) = ( (FInt)effectiveAIPForCPAPurposes * difficultyFactor * aiTypeFactor * simulateMaxTimeWaveFactor * simulateDoubleWaveFactor * simulateDifficultySpecificWaveSizeMultiplier * humanHomeworldCountMultiplier ).IntValue = ").Add(numberOfShips).Add(Environment.NewLine);
        // Each step down in cap scale halves the count once more: Normal divides by 2, Low by 4
        // and UltraLow by 8.
        switch (Game.Instance.Options.UnitCapScale.Type)
        {
            case UnitCapScaleType.Normal:
                numberOfShips >>= 1;
                break;
            case UnitCapScaleType.Low:
                numberOfShips >>= 2;
                break;
            case UnitCapScaleType.UltraLow:
                numberOfShips >>= 3;
                break;
            default:
                break;
        }
        if (Game.Instance.GameSettings.EnableAdvancedLogging)
            tempBuffer_WaveTimeOrCPACalculation.Add("numberOfShips (after applying cap-scale) = ").Add(numberOfShips).Add(Environment.NewLine);

        // Added after the cap-scale shift, so it is not reduced. For example, a surplus of 250
        // adds 50 ships. Zeroing it means a surplus is spent only once.
        if (this.SurplusCPAStrengthDonatedFromReinforcements > Mat.Zero)
        {
            numberOfShips += ( this.SurplusCPAStrengthDonatedFromReinforcements / 5 ).IntValue;
            this.SurplusCPAStrengthDonatedFromReinforcements = Mat.Zero;
            if (Game.Instance.GameSettings.EnableAdvancedLogging)
                tempBuffer_WaveTimeOrCPACalculation.Add(Environment.NewLine).Add("since player.SurplusCPAStrengthDonatedFromReinforcements > 0 (from donated reinforcement budget that couldn't be used due to capping) :").Add(Environment.NewLine).Add("waveStrength += this.SurplusCPAStrengthDonatedFromReinforcements / 5 = ").Add(numberOfShips);
        }



        if (Game.Instance.GameSettings.EnableAdvancedLogging)
            global::Configuration.WriteToInfoFile("LogicLog_AIMechanic_Waves_MainThread.txt", "Triggering CPA (always from first AI); Game Time: " + Configuration.ToTimespanString(Game.Instance.GameSecond) + Environment.NewLine + tempBuffer_WaveTimeOrCPACalculation.ToString());
        // Leaves the shared buffer empty for the next user.
        tempBuffer_WaveTimeOrCPACalculation.Clear();
        return numberOfShips;
    }

    /// <summary>
    /// Rolls a random interval in seconds between CPA announcements. It starts from a minimum of 24
    /// * (15 - difficulty) * 60, which is 11520 at difficulty 7. Each loop pass adds 90 seconds and
    /// succeeds when a random roll over three times the minimum falls below the running total. The
    /// result is therefore the minimum plus some multiple of 90, ending near three times the
    /// minimum at most.
    /// </summary>
    private int ComputeNextCrossPlanetAnnounceInterval()
    {
        //so we'll use this as a min, or "phase 1" so to speak
        int minInterval = ( 24 * ( 15 - this.AIDifficulty ) * 60 ).IntValue;
        int increasePerCheck = 90;

        //then we just need to roll ourselves over into the range to get a new interval after the first one (see ComputeWarningTimeForCPA for more details)
        //On Bane, for example, this will be 24 * 12 * 60 = 17280. Meaning the minimum interval is 17280 seconds (288 minutes)
        //we want to put the interval range out to 3x that, so it would potentially have a range from 17280 to 51840. Which is 1/3 chance of firing on the first check
        bool foundNewInterval = false;
        int newInterval = minInterval;
        while (!foundNewInterval)
        {
            newInterval += increasePerCheck;
            // The roll uses the simulation random stream, so its draws come from that shared
            // stream rather than a separate one.
            int randomChance = Game.Instance.GameRandomSim.Next(0, minInterval * 3);
            if (randomChance < newInterval)
                foundNewInterval = true; //the chance grows each check, so once past the max range this always succeeds
        }
        return newInterval;
    }

    /// <summary>
    /// Returns an absolute game second: now plus (MAX_AI_PROGRESS_FLOOR + (10 - difficulty) * 30) *
    /// 2, scaled by the plot multiplier and truncated. At difficulty 10 with a multiplier of 1,
    /// this is now plus twice MAX_AI_PROGRESS_FLOOR.
    /// </summary>
    public int ComputeWarningTimeForCPA()
    {
        return Game.Instance.GameSecond + ( ( MAX_AI_PROGRESS_FLOOR + ( 10 - this.AIDifficulty ) * 30 ) * 2 * AIPlotLogic_Shark_B.Instance.GetCPAWarningTimeAndAnnounceIntervalMultiplier() ).IntValue;
    }

    /// <summary>
    /// Step table that picks the first bracket whose upper bound the difficulty does not exceed.
    /// FromParts pairs a whole part with thousandths, so difficulty 7 maps to 2.25 and 7.2 maps to
    /// 2.5. Anything above 9.8 gets 12.
    /// </summary>
    public FInt GetDifficultySpecificWaveSizeMultiplier()
    {
        FInt waveSizeMultiplier;
        if (this.AIDifficulty <= 3)
            waveSizeMultiplier = Mat.One;
        else if (this.AIDifficulty <= 4)
            waveSizeMultiplier = FInt.FromParts(1, 500);
        else if (this.AIDifficulty <= 5)
            waveSizeMultiplier = FInt.FromParts(1, 750);
        else if (this.AIDifficulty <= 6)
            waveSizeMultiplier = FInt.FromParts(2, 0);
        else if (this.AIDifficulty <= 7)
            waveSizeMultiplier = FInt.FromParts(2, 250);
        else if (this.AIDifficulty <= FInt.FromParts(7, 300))
            waveSizeMultiplier = FInt.FromParts(2, 500);
        else if (this.AIDifficulty <= FInt.FromParts(7, 600))
            waveSizeMultiplier = FInt.FromParts(2, 750);
        else if (this.AIDifficulty <= 8)
            waveSizeMultiplier = FInt.FromParts(3, 0);
        else if (this.AIDifficulty <= FInt.FromParts(8, 300))
            waveSizeMultiplier = FInt.FromParts(3, 750);
        else if (this.AIDifficulty <= FInt.FromParts(8, 600))
            waveSizeMultiplier = FInt.FromParts(4, 500);
        else if (this.AIDifficulty <= 9)
            waveSizeMultiplier = FInt.FromParts(6, 0);
        else if (this.AIDifficulty <= FInt.FromParts(9, 300))
            waveSizeMultiplier = FInt.FromParts(7, 800);
        else if (this.AIDifficulty <= FInt.FromParts(9, 600))
            waveSizeMultiplier = FInt.FromParts(9, 600);
        else if (this.AIDifficulty <= FInt.FromParts(9, 800))
            waveSizeMultiplier = FInt.FromParts(10, 800);
        else
            waveSizeMultiplier = FInt.FromParts(12, 0);
        return waveSizeMultiplier;
    }

    /// <summary>
    /// Adds one to MarauderCounter on each tick of a cadence set by AIMinorFactions[0]. Level 1
    /// ticks every 320 seconds and level 10 every 20, while other values use 80. Once the counter
    /// hits its cap (40, or 80 at difficulty 9 and up) or a spawn is forced, it picks a contested
    /// planet and calls SpawnMarauders with the counter passed by ref.
    /// </summary>
    private void CheckForMarauderSpawn()
    {
        bool forceMarauderSpawn = this.ForceMarauderSpawnOnNextCheck;
        this.ForceMarauderSpawnOnNextCheck = false; //this is called up here so a major alert which turns off the minor faction can't be forced to spawn a minor faction forever and ever

        // A forced spawn runs even when the faction option is off.
        if (Game.Instance.Options.AIMinorFactions[0] >= 1 || forceMarauderSpawn)
        {
            int secondsPerCounterTick = 80;
            switch (Game.Instance.Options.AIMinorFactions[0])
            {
                case 1:
                    secondsPerCounterTick = 320;
                    break;
                case 2:
                    secondsPerCounterTick = 240;
                    break;
                case 3:
                    secondsPerCounterTick = 160;
                    break;
                case 4:
                    secondsPerCounterTick = 80;
                    break;
                case 5:
                    secondsPerCounterTick = 70;
                    break;
                case 6:
                    secondsPerCounterTick = 60;
                    break;
                case 7:
                    secondsPerCounterTick = 50;
                    break;
                case 8:
                    secondsPerCounterTick = 40;
                    break;
                case 9:
                    secondsPerCounterTick = 30;
                    break;
                case 10:
                    secondsPerCounterTick = 20;
                    break;
                default:
                    break;
            }
            if (Game.Instance.GameSecond % secondsPerCounterTick == 0 || forceMarauderSpawn)
            {
                int counterIncrement = 1;
                this.MarauderCounter += counterIncrement;
                // The cap doubles as the trigger, so a spawn check happens when the cap is
                // reached. For example, at level 3 below difficulty 9, that is 40 ticks of 160
                // seconds, or 6400 seconds from empty.
                int counterMaxTarget = this.AIDifficulty < 9 ? 40 : 80;

                int counterMax = counterMaxTarget;
                if (this.MarauderCounter > counterMax)
                    this.MarauderCounter = counterMax;
                if (forceMarauderSpawn)//from a major alert!
                    this.MarauderCounter += 400; //total hack to just guarantee that this is a huge number, so that when it floats in it has a ton

                if (this.MarauderCounter >= counterMaxTarget || forceMarauderSpawn)
                {
                    Planet bestPlanet = null;
                    // The large start value only matters before the first candidate. After that it
                    // holds the chosen planet's num.
                    int mostUnits = 1000000;
                    foreach (Planet planet in Game.Instance.planets)
                    {
                        // Uncontrolled planets, homeworlds and core AI planets are never
                        // candidates.
                        if (planet.ControllingPlayer < 0) continue;
                        if (planet.IsObstacle) continue;
                        if (planet.IsOffroad) continue;
                        if (planet.PlayerHomePlanet >= 0) continue; //not at player homeworlds!
                        if (planet.IsCoreAIPlanet) continue;
                        PlanetUnitRollup rollup = planet.TeamUnits[1];

                        // On this player's team a planet needs at least 100 enemy human military
                        // units. On any other planet it needs at least 10 of this team's military
                        // units.
                        if (planet.ControllingPlayer < 0 || AreSameTeam(planet.ControllingPlayer, this.Number))
                        {
                            //if it's an AI, or neutral, we check int human military units. We need at least a decent number of them for us to care
                            if (rollup.EnemyHumanMilitaryUnits.Count < 100)
                                continue;
                        }
                        else
                        {
                            //if instead it's a human planet, we want to see if it has at least ten of our units there, to defend itself
                            if (rollup.AlliedMilitary.Count < 10)
                                continue;
                        }

                        //if we're here we've passed the check, so now see where the difference lies between our guys and the enemies there
                        int num;
                        // num is the larger side's count, capped at four times the smaller side,
                        // then divided by 8 and scaled up by cap scale. For example, enemy 200 and
                        // allied 30 gives min(200, 120) = 120, then 120 >> 3 = 15, then 30 on
                        // Normal. If either side is zero, num is zero.
                        if (rollup.EnemyMilitary.Count > rollup.AlliedMilitary.Count)
                        {
                            num = rollup.EnemyMilitary.Count;
                            if (num > rollup.AlliedMilitary.Count * 4)
                                num = rollup.AlliedMilitary.Count * 4;
                        }
                        else
                        {
                            num = rollup.AlliedMilitary.Count;
                            if (num > rollup.EnemyMilitary.Count * 4)
                                num = rollup.EnemyMilitary.Count * 4;
                        }
                        num = num >> 3;

                        switch (Game.Instance.Options.UnitCapScale.Type)
                        {
                            case UnitCapScaleType.Normal:
                                num = num << 1;
                                break;
                            case UnitCapScaleType.Low:
                                num = num << 2;
                                break;
                            case UnitCapScaleType.UltraLow:
                                num = num << 3;
                                break;
                            default:
                                break;
                        }

                        if (num < 0) //prevent negative numbers from being computed
                            num = -num;

                        //at this point, num represents the difference, so we want the smallest one of those we can find
                        if (bestPlanet == null ||
                            ( num < mostUnits && num <= this.MarauderCounter ) ||
                            ( mostUnits > this.MarauderCounter && num <= this.MarauderCounter ))
                        {
                            // A planet replaces the pick when it is the first candidate, when its
                            // num is smaller than the pick's and within the counter, or when the
                            // pick exceeds the counter and this one fits. For example, with a
                            // counter of 40, a pick of 60 followed by a planet at 30 switches to
                            // 30.
                            bestPlanet = planet;
                            mostUnits = num;
                        }
                    }
                    // The counter goes by ref, so SpawnMarauders can spend it. If no planet
                    // qualifies, the counter stays at its cap and triggers the search again on
                    // each tick.
                    if (bestPlanet != null)
                        SpawnMarauders(bestPlanet, ref this.MarauderCounter, mostUnits, 40 * 40 * 100);
                }
            }
        }
    }

    /// <summary>
    /// Grows ResistanceFighterCounter on the AIMinorFactions[1] cadence by a tech-based step, then
    /// compares it against a threshold drawn at random on each tick. When the counter passes, it
    /// picks the allied-dominated planet with the most room left for SupportCorps ship types and
    /// calls SpawnResistanceFighters with the counter by ref.
    /// </summary>
    private void CheckForResistanceSpawn()
    {
        bool forceResistanceSpawn = this.ForceResistanceSpawnOnNextCheck;
        this.ForceResistanceSpawnOnNextCheck = false; //this is called up here so a major alert which turns off the minor faction can't be forced to spawn a minor faction forever and ever

        if (Game.Instance.Options.AIMinorFactions[1] >= 1 || forceResistanceSpawn)
        {
            int secondsPerCounterTick = 80;
            switch (Game.Instance.Options.AIMinorFactions[1])
            {
                case 1:
                    secondsPerCounterTick = 320;
                    break;
                case 2:
                    secondsPerCounterTick = 240;
                    break;
                case 3:
                    secondsPerCounterTick = 160;
                    break;
                case 4:
                    secondsPerCounterTick = 80;
                    break;
                case 5:
                    secondsPerCounterTick = 70;
                    break;
                case 6:
                    secondsPerCounterTick = 60;
                    break;
                case 7:
                    secondsPerCounterTick = 50;
                    break;
                case 8:
                    secondsPerCounterTick = 40;
                    break;
                case 9:
                    secondsPerCounterTick = 30;
                    break;
                case 10:
                    secondsPerCounterTick = 20;
                    break;
                default:
                    break;
            }
            if (Game.Instance.GameSecond % secondsPerCounterTick == 0 || forceResistanceSpawn)
            {
                int counterIncrement = 1;
                // Tech level 1 gives a step of 1, level 2 gives 2 and level 3 or more gives 3.
                // Only the upper bound is capped.
                counterIncrement += this.AITechLevel - 1;
                if (counterIncrement > 3)
                    counterIncrement = 3;
                this.ResistanceFighterCounter += counterIncrement;
                int counterMinTargetMin = this.AIDifficulty < 8 ? 10 : 20; //not going to decrease this any lower, points are cheap in general, and having resistance fighters from the start will keep the map from being wide open in longer games
                int counterMaxTargetMax = this.AIDifficulty < 8 ? 40 : 80;
                // The stored counter is held to twice the upper target: 80 below difficulty 8 and
                // 160 from difficulty 8.
                int counterMaxTargetAbsolute = counterMaxTargetMax << 1;

                if (this.ResistanceFighterCounter > counterMaxTargetAbsolute)
                    this.ResistanceFighterCounter = counterMaxTargetAbsolute;
                if (forceResistanceSpawn)
                    this.ResistanceFighterCounter += 400;
                // The threshold is redrawn on every tick between the min and max targets, so the
                // spawn point varies. Below difficulty 8 it lies from 10 up to 40.
                if (this.ResistanceFighterCounter >= Game.Instance.GameRandomSim.Next(counterMinTargetMin, counterMaxTargetMax) || forceResistanceSpawn)
                {
                    Planet bestPlanet = null;
                    int mostUnits = 0;
                    // Resistance units are the SupportCorps subtypes. With none, it returns with
                    // the counter kept.
                    var buy = this.AIBuyCategoriesBase[(int)BuyCategory.SupportCorps];
                    if (buy.SubTypes.Count == 0)
                        return;
                    // The floors and the overcrowding margin shrink with cap scale. For example,
                    // with a counter of 40 on Normal: minAI is 150, minHuman is 200 and maxResist
                    // is 320 >> 1 = 160.
                    int minAI = 300;
                    int minHuman = 400;
                    int minResist = this.ResistanceFighterCounter;
                    int maxResist = this.ResistanceFighterCounter << 3;
                    switch (Game.Instance.Options.UnitCapScale.Type)
                    {
                        case UnitCapScaleType.Normal:
                            minAI >>= 1;
                            minHuman >>= 1;
                            maxResist >>= 1;
                            break;
                        case UnitCapScaleType.Low:
                            minAI >>= 2;
                            minHuman >>= 2;
                            maxResist >>= 2;
                            break;
                        case UnitCapScaleType.UltraLow:
                            minAI >>= 3;
                            minHuman >>= 3;
                            maxResist >>= 3;
                            break;
                        default:
                            break;
                    }

                    foreach (Planet planet in Game.Instance.planets)
                    {
                        if (planet.IsObstacle) continue;
                        if (planet.IsOffroad) continue;
                        if (planet.WasOriginallyHomePlanet) continue; //not at player homeworlds!
                        if (planet.IsCoreAIPlanet) continue;
                        PlanetUnitRollup rollup = planet.TeamUnits[1];
                        int alliedCount = rollup.AlliedMilitary.Count;
                        int enemyCount = rollup.EnemyMilitary.Count;

                        // A candidate needs at least minHuman enemy units and at least minAI
                        // allied units, with allied units strictly outnumbering the enemy.
                        if (enemyCount < minHuman)
                            continue;

                        if (alliedCount < minAI)
                            continue;

                        if (alliedCount <= enemyCount) //don't allow resistance fighters where they can't even fight
                            continue;

                        int diff = alliedCount - enemyCount;

                        // For example, with a counter of 40 on Normal, an allied lead above 40 +
                        // 160 = 200 rules the planet out.
                        if (diff > minResist + maxResist) //don't allow total overcrowding
                            continue;


                        // Sums the free per-planet slots for each subtype: its cap at level 5
                        // minus the allied ships of that type already there. Types that are
                        // already full add nothing.
                        int num = 0;
                        foreach (var type in buy.SubTypes)
                        {
                            int max = this.UnitTypes[(int)type].Immutable.GetEffectiveAIPerPlanetShipCap(5);
                            max -= rollup.GetNumberOfAlliedShipsOfType(type);
                            if (max > 0)
                                num += max;
                        }
                        if (num <= 0) //totally full with resistance fighters
                            continue;

                        // For example, a lead of 120 with only 30 free slots is cut to 30.
                        if (diff > num) //don't allow spawning more than our remaining slots
                            diff = num;

                        // The largest clamped lead wins. Because the comparison is strict, ties
                        // keep the earlier planet.
                        if (bestPlanet == null || diff > mostUnits)
                        {
                            bestPlanet = planet;
                            mostUnits = diff;
                        }
                    }
                    if (bestPlanet != null)
                        SpawnResistanceFighters(bestPlanet, ref this.ResistanceFighterCounter, mostUnits, 40 * 40 * 100);
                }
            }
        }
    }
    /// <summary>
    /// This task does NOT use offroad support, because otherwise player chokepoint defenses would be ignored,
    /// and that would result in a rash of Preservation Wardens spawning behind the lines at chokepoints,
    /// which is absolutely unacceptable
    /// </summary>
    private void CheckForPreservationWardenSpawn()
    {
        // With this local flag false, spawning depends only on AIMinorFactions[8].
        bool forcePreservationWardenSpawn = false;

        if (Game.Instance.Options.AIMinorFactions[8] >= 1 || forcePreservationWardenSpawn)
        {
            int secondsPerCounterTick = 25; //on my slowest machine this takes roughly  2/10 of 1% of total frame time, across 33 timed corescapes

            // Level 1 ticks every 100 seconds and level 10 every 7 seconds. Other values keep 25.
            switch (Game.Instance.Options.AIMinorFactions[8])
            {
                case 1:
                    secondsPerCounterTick = 100;
                    break;
                case 2:
                    secondsPerCounterTick = 75;
                    break;
                case 3:
                    secondsPerCounterTick = 50;
                    break;
                case 4:
                    secondsPerCounterTick = 25;
                    break;
                case 5:
                    secondsPerCounterTick = 22;
                    break;
                case 6:
                    secondsPerCounterTick = 19;
                    break;
                case 7:
                    secondsPerCounterTick = 16;
                    break;
                case 8:
                    secondsPerCounterTick = 13;
                    break;
                case 9:
                    secondsPerCounterTick = 10;
                    break;
                case 10:
                    secondsPerCounterTick = 7;
                    break;
                default:
                    break;
            }
            if (Game.Instance.GameSecond % secondsPerCounterTick == 0 || forcePreservationWardenSpawn)
            {
                // The counter grows by the number of human-controlled extractors on each tick. For
                // example, 10 extractors at level 4 reach 1300 after 130 ticks of 25 seconds,
                // which is 3250 seconds.
                this.PreservationWardenCounter += Game.Instance.LastNumberOfHumanControlledExtractors;

                int counterMax = 1300;

                if (this.PreservationWardenCounter >= counterMax || forcePreservationWardenSpawn)
                {
                    // This is a shared reusable list. It is cleared before filling and again after
                    // use, so no planets carry over between calls.
                    CheckForPreservationWardenOrChampionSpawn_PossibleSpawnPlanets.Clear();
                    foreach (Planet planet in Game.Instance.planets)
                    {
                        // Only planets controlled by player number 8 or higher stay, and after
                        // that only their homeworlds or core AI planets.
                        if (planet.ControllingPlayer < 8) continue;

                        if (planet.IsObstacle) continue;

                        if (planet.IsOffroad) continue;

                        if (planet.PlayerHomePlanet < 0 && !planet.IsCoreAIPlanet) continue; //only homeworlds or core AI planets

                        CheckForPreservationWardenOrChampionSpawn_PossibleSpawnPlanets.Add(planet);
                    }

                    // With no candidate, it returns without spending the counter, so the search
                    // repeats on every later tick while the counter stays at 1300 or more.
                    if (CheckForPreservationWardenOrChampionSpawn_PossibleSpawnPlanets.Count == 0)
                        return;

                    Planet spawnAt;
                    // A single candidate is taken directly, which leaves the simulation random
                    // stream unadvanced.
                    if (CheckForPreservationWardenOrChampionSpawn_PossibleSpawnPlanets.Count == 1)
                        spawnAt = CheckForPreservationWardenOrChampionSpawn_PossibleSpawnPlanets[0];
                    else
                    {
                        spawnAt = CheckForPreservationWardenOrChampionSpawn_PossibleSpawnPlanets[Game.Instance.GameRandomSim.Next(0, CheckForPreservationWardenOrChampionSpawn_PossibleSpawnPlanets.Count)];
                    }

                    CheckForPreservationWardenOrChampionSpawn_PossibleSpawnPlanets.Clear();

                    // Issues one buy command for each whole unit of
                    // TotalSpecialDifficultyModifier. If that is zero, nothing spawns, but the
                    // counter is still reduced below.
                    for (int multi = Game.Instance.Options.TotalSpecialDifficultyModifier.IntValue, m = 0; m < multi; m++)
                    {
                        // Only the host sends the command, through RequestGameCommand. The
                        // NonSimRandom values are drawn only on the host, so they do not touch the
                        // simulation random stream.
                        if (Game.Instance.IsGameHostNonSim)
                        {
                            //8 is the AI playernumber
                            GameCommand gameCommand = GameCommand.Create(GameCommandType.AIBuyShip, false);
                            gameCommand.Fill(new object[]
                                {
                            -1,
                            777,
                            8,
                            spawnAt.PlanetNumber,
                            global::Configuration.NonSimRandom.Next(4000, 10000),
                            global::Configuration.NonSimRandom.Next(4000, 10000),
                            -97
                                });
                            Game.Instance.RequestGameCommand(gameCommand);
                        }
                    }

                    // Subtracts the threshold rather than zeroing, so any overflow carries
                    // forward. For example, 1350 leaves 50.
                    this.PreservationWardenCounter -= counterMax;
                    if (this.PreservationWardenCounter < 0)
                        this.PreservationWardenCounter = 0;
                }
            }
        }
    }
}
