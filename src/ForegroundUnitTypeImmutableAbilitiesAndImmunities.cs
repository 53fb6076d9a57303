using System;
using System.Xml.Serialization;

public partial class ForegroundUnitTypeImmutable {
	/// <summary>
	/// Multiplies the gravity dilution used for tractor beam strength so tractor scaling can
	/// outpace the compounding pull.
	/// </summary>
	public static int RebalanceFactor_GravityDilutionFactor = 4; // FObject (e.g. beam) gravity dilution (added to GravityDilutionFactor) represents tractor beam strength scaling, and this variable allows us to multiply that scaling to outpace the curve of compounding tractor pull to make tractors stronger
	/// <summary>
	/// Standard top personal munitions boost, 4x. The tooltip lists a unit's own cap only when it
	/// falls below this level.
	/// </summary>
	private static FInt StandardStarshipMaximumPersonalMunitionsBoost = (FInt)4; // used to scale munitions boost stuff around; specifically fleet helpers which max out at 4
	private static int FINITE_COUNTER_SHOOTER_RADIUS = 10000; // for detailed description on these static values see ForegroundObject_Ship
	/// <summary>
	/// Buy categories whose units may be used in construction templates.
	/// </summary>
	private static readonly BuyCategory[] buyCategoriesEligibleForConstructionTemplates = new BuyCategory[] {
		BuyCategory.Economy,
		BuyCategory.Constructors,
		BuyCategory.Defense,
		BuyCategory.Turret
	};
	/// <summary>
	/// Buy categories a command station offers by default.
	/// </summary>
	private static readonly BuyCategory[] defaultCommandStationBuyCategories = new BuyCategory[] {
		BuyCategory.Economy,
		BuyCategory.Constructors,
		BuyCategory.Defense,
		BuyCategory.Turret,
		BuyCategory.CoreTurret,
		BuyCategory.CommandBuildingCommand
	};
	/// <summary>
	/// Command station types counted when checking how close a building is to a station.
	/// </summary>
	private static readonly ForegroundObjectType[] commandStationTypesForProximityBuildingPurposes = new ForegroundObjectType[] {
		ForegroundObjectType.OrbitalCommandStation,
		ForegroundObjectType.OrbitalCommandStationII,
		ForegroundObjectType.OrbitalCommandStationIII,
		ForegroundObjectType.OrbitalCommandStationWarpJammer,
		ForegroundObjectType.LogisticalOrbitalCommandStation,
		ForegroundObjectType.LogisticalOrbitalCommandStationII,
		ForegroundObjectType.LogisticalOrbitalCommandStationIII,
		ForegroundObjectType.MilitaryOrbitalCommandStation,
		ForegroundObjectType.MilitaryOrbitalCommandStationII,
		ForegroundObjectType.MilitaryOrbitalCommandStationIII
	};
	/// <summary>
	/// Candidate rounding steps, largest first, so the first step that fits gives the coarsest
	/// rounding.
	/// </summary>
	private static int[] RoundingNumbersToTry = new int[] { 100000, 50000, 10000, 5000, 1000, 500, 100, 50, 10, 5 };

	// parts related to possible abilities (generally originally developed for advanced ability markdowns)

	public int GetEffectiveAIPerPlanetShipCap(int OriginalTechLevelOfPlanet) { // comes in with original tech level to avoid AI accounting forts, elites, etc. declaring its cap as 10
		int AIPerPlanetShipCap = this.AIPerPlanetShipCap;
		// A starship with no positive cap of its own takes the planet's original tech level as its
		// cap. Non-starships always return their own value, even if it is zero or below.
		if (IsStarship && AIPerPlanetShipCap <= 0) {
			AIPerPlanetShipCap = OriginalTechLevelOfPlanet; // default to the tech level of the planet the ship is from
		}
		return AIPerPlanetShipCap;
	}

	// UI descriptive ability text for ship cards ////

	public string GetAbilitiesString() { // used in advanced info mode to display ship abilities of planet-based ships
		// The string "N" marks an abilities text not yet built. A cached text is reused only while
		// the unit-cap scale type matches the one it was built under. Switching scales changes
		// some stats, so the text is rebuilt then.
		if (abilities != "N" && capScaleTypeUsedForLastAbilitiesString == Game.Instance.Options.UnitCapScale.Type) { // compare the scale type we were using last time abilities string was calculated - otherwise if we switched scales between calls, the cached abilities string would be inaccurate (some stats change on different cap scales)
			return abilities; // previously calculated so just return it
		}
		// Record the scale type before building so the next call can tell whether this cached text
		// still applies.
		capScaleTypeUsedForLastAbilitiesString = Game.Instance.Options.UnitCapScale.Type;
		// Both the text and the running line length are cleared, so AddAbility starts a fresh
		// first line with no leading indent.
		abilities = string.Empty;
		abilityCharacterCount = 0;
		// Advanced detection takes the place of plain warp detection, so at most one of the two
		// lines appears.
		if (HasAdvancedWarpDetection) {
			AddAbility(Language.CurrentShips.GetValue("Ability_AdvWarp")); // Displays advanced warp detection icon; has no tooltip besides what displays under immunities (new warp detection test)
		}
		else if (HasWarpDetection) {
			AddAbility(Language.CurrentShips.GetValue("Ability_Warp")); // Displays warp detection icon on tooltip
		}
		if (HasCloaking) {
			AddAbility(Language.CurrentShips.GetValue("Ability_Cloak")); // New UI tooltip on ship card
		}
		if (CloakingBoosterCount > 0) {
			// The super booster text replaces the normal one. Count and range come from the same
			// fields in both cases.
			AddAbility((HasSuperCloakingBooster ? Language.CurrentShips.GetValue("Ability_CloakSuperBoostX") : Language.CurrentShips.GetValue("Ability_CloakBoostX")) + CloakingBoosterCount + " (" + CloakingBoostRange + " " + Language.CurrentShips.GetValue("Ability_CloakBoostRange") + ")");
		}
		if (UsesTeleportation) {
			AddAbility(Language.CurrentShips.GetValue("Ability_Tele")); // New UI tooltip
		}
		if (RetreatRange > 0) {
			AddAbility(Language.CurrentShips.GetValue("Ability_RetreatRange") + " " + RetreatRange.ToString("#,##0")); // New UI tooltip
		}
		if (RadarDampeningRange > 0) {
			AddAbility(Language.CurrentShips.GetValue("Ability_RadarDampeningRange") + " " + RadarDampeningRange.ToString("#,##0")); // New UI tooltip
		}
		if (EngineDamageStrength > 0) {
			AddAbility(Language.CurrentShips.GetValue("Ability_EngineDmg") +
				EngineDamageStrength); // New UI tooltip
		}
		if (IsConsumedAfterBuy) {
			AddAbility(Language.CurrentShips.GetValue("Ability_ConsumedAfterBuy"));
		}
		if (IsReclamator) {
			AddAbility(Language.CurrentShips.GetValue("Ability_Reclaim")); // New UI tooltip
		}
		if (IsReprocessor) {
			AddAbility(Language.CurrentShips.GetValue("Ability_Reprocessor")); // New UI tooltip
		}
		if (IsOverloader) {
			AddAbility(Language.CurrentShips.GetValue("Ability_Overloader")); // New UI tooltip
		}
		if (IsVampire) {
			AddAbility(Language.CurrentShips.GetValue("Ability_Vamp")); // New UI tooltip
		}
		if (AIReinforceBonus > 0) {
			AddAbility(AIReinforceBonus + Language.CurrentShips.GetValue("Ability_ReinBonus")); // New UI tooltip
		}
		// "Strikes all" applies only to area attacks that have neither secondary shots nor a
		// target cap. Either limit means the explosion does not hit everything.
		if (ExplosionRange > 0 && NumberSecondaryShots <= 0 && MaximumTargetsHit <= 0) {
			AddAbility(Language.CurrentShips.GetValue("Ability_StrikesAll")); // New UI tooltip
		}
		// The sign carries the meaning: a positive value is regeneration time, a negative one is
		// self-attrition. Self-attrition is negated so it prints as a positive duration. Zero
		// shows neither.
		if (InternalRegenSecondsToTake > 0) {
			AddAbility(Language.CurrentShips.GetValue("Ability_Regen") + " " + Configuration.ToMinutesString(InternalRegenSecondsToTake));
		}
		else if (InternalRegenSecondsToTake < 0) {
			AddAbility(Language.CurrentShips.GetValue("Ability_SelfAttrition") + " " + Configuration.ToMinutesString(-InternalRegenSecondsToTake));
		}
		// These qualifiers repeat the sign test so the right wording goes with regeneration or
		// self-attrition. They add nothing when the value is zero.
		if (RegenOnlyHappensOnHigherMarkAIWorlds) {
			if (InternalRegenSecondsToTake > 0) {
				AddAbility(Language.CurrentShips.GetValue("Ability_RegenOnlyOnHigherThan") + " " + ShipLevel); // New UI tooltip
			}
			else if (InternalRegenSecondsToTake < 0) {
				AddAbility(Language.CurrentShips.GetValue("Ability_SelfAttritionOnlyOnHigherThan") + " " + ShipLevel); // New UI tooltip
			}
		}
		if (RegenOnlyHappensOnHumanWorlds) {
			if (InternalRegenSecondsToTake > 0) {
				AddAbility(Language.CurrentShips.GetValue("Ability_RegenOnlyOnHuman")); // New UI tooltip
			}
			else if (InternalRegenSecondsToTake < 0) {
				AddAbility(Language.CurrentShips.GetValue("Ability_SelfAttritionOnlyOnHuman")); // New UI tooltip
			}
		}
		// Only relevant with self-attrition, which is why the negative sign is required.
		if (SelfAttritionOnlyHappensWhenNotInLowPower && InternalRegenSecondsToTake < 0) {
			AddAbility(Language.CurrentShips.GetValue("Ability_SelfAttritionOnlyNotInLowPower")); // New UI tooltip (none currently exists in base content, but released as a possible mod adjustment point)
		}
		if (AttritionDamagePerSecond > 0) {
			AddAbility(Language.CurrentShips.GetValue("Ability_EnemyAttrition") + " " + AttritionDamagePerSecond + Language.PerSecond); // New UI tooltip
		}
		if (NumberTractorBeams > 0) {
			AddAbility(NumberTractorBeams + Language.CurrentShips.GetValue("Ability_TractorX") + " (" + TractorBeamRange + " " + Language.CurrentShips.GetValue("Ability_TractorRange") + ")"); // New UI tooltip ("Tractor beams, locks on enemies within 14 galaxy units")
		}
		if (ExplosionAfterDeathPower > 0) {
			AddAbility(ExplosionAfterDeathPower.ToString("#,##0") + Language.CurrentShips.GetValue("Ability_ExplosionAfterDeathX") + " (" + ExplosionAfterDeathRange + " " + Language.CurrentShips.GetValue("Ability_ExplosionAfterDeathRange") + ")"); // New UI tooltip
		}
		if (ExplosionAfterDeathPerUnitMaximum > 0) {
			AddAbility(ExplosionAfterDeathPerUnitMaximum.ToString("#,##0") + Language.CurrentShips.GetValue("Ability_ExplosionAfterDeathMaxPerUnit")); // New UI tooltip
		}
		if (GravitationalBeamMaxSpeed > 0 && GravitationalBeamRange > 0) {
			AddAbility(Language.CurrentShips.GetValue("Ability_Grav1") + " " + GravitationalBeamMaxSpeed + " " + Language.CurrentShips.GetValue("Ability_Grav2") + " " + GravitationalBeamRange.ToString("#,##0") + " " + Language.CurrentShips.GetValue("Ability_Grav3")); // New UI tooltip
		}
		if (ReducesEnemySpeedByEighteenPointSevenFivePercent) {
			AddAbility(Language.CurrentShips.GetValue("Ability_ReducesEnemySpeedByEighteenPointSevenFivePercent")); // New UI tooltips
		}
		if (ReducesEnemySpeedByThirtySevenPointFivePercent) {
			AddAbility(Language.CurrentShips.GetValue("Ability_ReducesEnemySpeedByThirtySevenPointFivePercent"));
		}
		if (ReducesEnemySpeedByFiftyPercent) {
			AddAbility(Language.CurrentShips.GetValue("Ability_ReducesEnemySpeedByFiftyPercent"));
		}
		if (IncreasesAllySpeedByOneHundredPercent) {
			AddAbility(Language.CurrentShips.GetValue("Ability_IncreasesAllySpeedByOneHundredPercent"));
		}
		if (IncreasesAllySpeedByTwoHundredPercent) {
			AddAbility(Language.CurrentShips.GetValue("Ability_IncreasesAllySpeedByTwoHundredPercent"));
		}
		// Blocking all teleportation includes blocking enemy teleportation, so the narrower line
		// is shown only when the broader one is absent.
		if (PreventsAllTeleportation) {
			AddAbility(Language.CurrentShips.GetValue("Ability_PreventsAllTeleportation"));
		}
		else if (PreventsEnemyTeleportation) {
			AddAbility(Language.CurrentShips.GetValue("Ability_PreventsEnemyTeleportation")); // New UI tooltip
		}
		if (TachyonBeamRange > 0) {
			// Tachyon ranges of 100000 or more are shown as unlimited instead of as a number.
			if (TachyonBeamRange >= 100000) {
				AddAbility(Language.CurrentShips.GetValue("Ability_InfiniteTachy")); // New UI tooltip
			}
			else {
				AddAbility(Language.CurrentShips.GetValue("Ability_Tachy") + " (" + TachyonBeamRange + " " + Language.CurrentShips.GetValue("Ability_TachyRange") + ")"); // New UI tooltip
			}
		}
		if (MunitionsBoostRange > 0) {
			if (MunitionsBoostRange >= 100000) {
				// A range of 100000 or more counts as unlimited and uses the range-free text. This
				// branch truncates the percent with IntValue, while the ranged branch below rounds
				// it with ToString("0").
				AddAbility(string.Format(Language.CurrentShips.GetValue("Ability_InfiniteMunitions"), (MunitionsBoostAmount * 100).IntValue)); // New UI tooltip
			}
			else {
				AddAbility(string.Format(Language.CurrentShips.GetValue("Ability_Munitions"), MunitionsBoostRange, (MunitionsBoostAmount * 100).ToDoubleNonSim().ToString("0"))); // New UI tooltip
			}
		}
		// Shown only for units that attack and whose personal munitions boost cap is below the
		// standard 4x (400%). Example: a cap of 2.5 displays as "250".
		if (MaximumPersonalMunitionsBoost < FInt.FromParts(4, 0) && BaseAttackPower > 0) { // 400% boost
			AddAbility(string.Format(Language.CurrentShips.GetValue("Ability_MaximumPersonalMunitionsBoost"), (MaximumPersonalMunitionsBoost * 100).ToDoubleNonSim().ToString("0"))); // New UI tooltip
		}
		if (ShieldBoostRange > 0) {
			AddAbility(Language.CurrentShips.GetValue("Ability_ShieldBoost") + " (" + ShieldBoostRange + " " + Language.CurrentShips.GetValue("Ability_ShieldBoostRange") + ")"); // New UI tooltip
		}
		if (AbsorbsEMPs) {
			AddAbility(Language.CurrentShips.GetValue("Ability_AbsorbsEMPs")); // New UI tooltip
		}
		if (EMPSecondsOnDeath > 0) {
			AddAbility(EMPSecondsOnDeath + Language.CurrentShips.GetValue("Ability_EMPOnDeath")); // New UI tooltip
		}
		if (EMPSecondsOnWormholeEmergeOrEntranceEnemyOnly > 0) {
			AddAbility(EMPSecondsOnWormholeEmergeOrEntranceEnemyOnly + Language.CurrentShips.GetValue("Ability_EnemyOnlyEMPOnWormholeExit")); // New UI tooltip
		}
		if (NuclearExplosionLevelOnDeath > 0) {
			// Level 1 and level 2 have their own texts. Every level of 3 or higher uses the
			// level-3 text.
			if (NuclearExplosionLevelOnDeath == 1) {
				AddAbility(Language.CurrentShips.GetValue("Ability_NukeOnDeath1")); // New UI tooltip
			}
			else if (NuclearExplosionLevelOnDeath == 2) {
				AddAbility(Language.CurrentShips.GetValue("Ability_NukeOnDeath2")); // New UI tooltip
			}
			else {
				AddAbility(Language.CurrentShips.GetValue("Ability_NukeOnDeath3")); // New UI tooltip
			}
		}
		if (ReducesLazers) {
			AddAbility(Language.CurrentShips.GetValue("Ability_ReducesLazers")); // New UI tooltip
		}
		if (AttractsAllIncomingShots) {
			AddAbility(Language.CurrentShips.GetValue("Ability_AttractsAllIncomingShots")); // New UI tooltip
		}
		if (AttractsAllIncomingMissiles) {
			AddAbility(Language.CurrentShips.GetValue("Ability_AttractsAllIncomingMissiles")); // New UI tooltip
		}
		if (AttractsAllIncomingLasers) {
			AddAbility(Language.CurrentShips.GetValue("Ability_AttractsAllIncomingLasers")); // New UI tooltip
		}
		if (FiresCounterDarkMatterFlares) {
			AddAbility(Language.CurrentShips.GetValue("Ability_CountersNegEnergy")); // New UI tooltip
		}
		if (FiresCounterMissiles) {
			AddAbility(Language.CurrentShips.GetValue("Ability_FiresCounterMissiles")); // New UI tooltip
		}
		if (MaxFiniteCounterMissiles > 0) {
			AddAbility(string.Format(Language.CurrentShips.GetValue("Ability_FiresFiniteCounterMissiles"), MaxFiniteCounterMissiles, NumberOfFiniteCounterReloadsPerSecond)); // New UI tooltip
		}
		if (MaxFiniteCounterLasers > 0) {
			AddAbility(string.Format(Language.CurrentShips.GetValue("Ability_FiresFiniteCounterLasers"), MaxFiniteCounterLasers, NumberOfFiniteCounterReloadsPerSecond)); // New UI tooltip
		}
		if (MaxFiniteCounterShells > 0) {
			AddAbility(string.Format(Language.CurrentShips.GetValue("Ability_FiresFiniteCounterShells"), MaxFiniteCounterShells, NumberOfFiniteCounterReloadsPerSecond)); // New UI tooltip
		}
		if (MaxFiniteCounterEnergyShots > 0) {
			AddAbility(string.Format(Language.CurrentShips.GetValue("Ability_FiresFiniteCounterEnergyShots"), MaxFiniteCounterEnergyShots, NumberOfFiniteCounterReloadsPerSecond)); // New UI tooltip
		}
		if (InterferesWithSupply) {
			AddAbility(Language.CurrentShips.GetValue("Ability_InterferesWithSupply")); // New UI tooltip
		}
		if (TransportCapacity > 0) {
			AddAbility(Language.CurrentShips.GetValue("Ability_TransportP1") + " " + TransportCapacity + " " + Language.CurrentShips.GetValue("Ability_TransportP2")); // New UI tooltip
		}
		if (TargetSeekRange > 0) {
			AddAbility(Language.CurrentShips.GetValue("Ability_TargetSeek") + " " + TargetSeekRange.ToString("#,##0")); // New UI tooltip
		}
		// A unit that both spawns waves and reinforces through warp gates gets one combined line
		// instead of two.
		if (IsWarpGateWave && IsWarpGateReinforce) {
			AddAbility(Language.CurrentShips.GetValue("Ability_WarpFull")); // New UI tooltip
		}
		else if (IsWarpGateWave) {
			AddAbility(Language.CurrentShips.GetValue("Ability_WarpWave")); // New UI tooltip
		}
		else if (IsWarpGateReinforce) {
			AddAbility(Language.CurrentShips.GetValue("Ability_WarpRein")); // New UI tooltip
		}
		if (IsWarpJammer) {
			AddAbility(Language.CurrentShips.GetValue("Ability_WarpJam")); // New UI tooltip
		}
		if (!CanGoThroughWormholes) {
			AddAbility(Language.CurrentShips.GetValue("Ability_CantUseWormholes")); // New UI tooltip
		}
		if (AttackMultipliedByTargetArmor) {
			AddAbility(Language.CurrentShips.GetValue("Ability_AttackMultipliedByTargetArmor")); // New UI tooltip
		}
		if (BaseArmorPiercing > 0) {
			AddAbility(Language.CurrentShips.GetValue("Ability_ArmorPiercing") + BaseArmorPiercing.ToString("#,##0")); // New UI tooltip
		}
		if (ArmorDamageStrength > 0) {
			AddAbility(Language.CurrentShips.GetValue("Ability_ArmorDamageStrength") + ArmorDamageStrength.ToString("#,##0")); // New UI tooltip
		}
		if (IsCapturedOnPlanetOwnershipChange) {
			AddAbility(Language.CurrentShips.GetValue("Ability_CapturedOnPlanet")); // New UI tooltip
		}
		if (UnlocksShipTypeOnCapture) {
			AddAbility(Language.CurrentShips.GetValue("Ability_UnlocksShipOnCapture")); // New UI tooltip
		}
		if (InstaKillsLowerShips) {
			AddAbility(Language.CurrentShips.GetValue("Ability_InstaKillsLower") + " " + ShipLevel); // New UI tooltip
		}
		if (InstaKillsWarheads) {
			AddAbility(Language.CurrentShips.GetValue("Ability_InstaKillsWarheads")); // New UI tooltip
		}
		if (InstaKillsCloakedShips) {
			AddAbility(Language.CurrentShips.GetValue("Ability_InstaKillsCloaked")); // New UI tooltip
		}
		if (this.IsScout) {
			AddAbility(Language.CurrentShips.GetValue("Ability_Scout")); // New UI tooltip
		}
		if (this.IsBlind) {
			AddAbility(Language.CurrentShips.GetValue("Ability_Blind")); // New UI tooltip
		}
		if (IsUnaffectedByNegativeEnergy) {
			AddAbility(Language.CurrentShips.GetValue("Ability_IsUnaffectedByNegativeEnergy")); // New UI tooltip
		}
		if (RepairBoostRate > 0) {
			// Rounded to two decimals for display only. The stored rate keeps its full precision.
			AddAbility(Language.CurrentShips.GetValue("Ability_AssistanceBoostRate") + " " + System.Math.Round(RepairBoostRate.ToDoubleNonSim(), 2)); // New UI tooltip
		}
		if (BuildAssistBoostRate > 0) {
			AddAbility(Language.CurrentShips.GetValue("Ability_BuildAssistBoostRate") + " " + System.Math.Round(BuildAssistBoostRate.ToDoubleNonSim(), 2)); // New UI tooltip
		}
		if (DamageMultiplierOnEnemyPlanets > 0) {
			AddAbility(DamageMultiplierOnEnemyPlanets + Language.CurrentShips.GetValue("Ability_DamageMultiplierOnEnemyPlanets")); // New UI tooltip
		}
		if (RequiresSupply) {
			AddAbility(Language.CurrentShips.GetValue("Ability_RequiresSupply")); // New UI tooltip
		}
		if (IsSelfDamaging) {
			AddAbility(Language.CurrentShips.GetValue("Ability_IsSelfDamaging")); // New UI tooltip
		}
		if (MustBeManuallyTargeted) {
			AddAbility(Language.CurrentShips.GetValue("Ability_MustBeManuallyTargeted")); // New UI tooltip
		}
		if (ReflectsIncomingAttacks) {
			AddAbility(Language.CurrentShips.GetValue("Ability_ReflectsIncomingAttacks")); // New UI tooltip
		}
		if (AttritionRatePerWormholeHopToPlanetOutOfSupply > Mat.Zero) {
			// A fraction turned into a whole percent. Example: 0.05 displays as "5%", and 0.125
			// rounds to "13%".
			AddAbility(Language.CurrentShips.GetValue("Ability_AttritionRatePerWormhole") + " " + System.Math.Round(AttritionRatePerWormholeHopToPlanetOutOfSupply.ToDoubleNonSim() * 100d).ToString("0") + "%"); // New UI tooltip
		}
		if (AttackParalysisSeconds > 0) {
			// RiotTazer stagger shows one second less than the stored paralysis time. All other
			// stagger types show the stored value.
			AddAbility(string.Format(Language.CurrentShips.GetValue("Ability_AttackParalysisTime"), AttackParalysisSeconds - (AreaOfEffectPlanetChargeStaggerType == AreaOfEffectStaggerType.RiotTazer ? 1 : 0))); // New UI tooltip
		}
		if (ReplicatesAtBuildPointCount > 0) {
			AddAbility(Language.CurrentShips.GetValue("Ability_ReplicatesAtPointCount1") + ReplicatesAtBuildPointCount.ToString("#,##0") + Language.CurrentShips.GetValue("Ability_ReplicatesAtPointCount2")); // New UI tooltip
		}
		if (GlobalAttackBonusAgainstThis > 0) {
			AddAbility(Language.CurrentShips.GetValue("Ability_GlobalAttackBonusAgainstThis") + GlobalAttackBonusAgainstThis.ToDoubleNonSim().ToString("##0.##")); // New UI tooltip
		}
		if (CanSpawnShipsAtIntragalacticWarpGate != ForegroundObjectType.None) {
			// The language key is built from the enum member's name plus "_Full", so every value
			// other than None needs a matching entry in the table.
			AddAbility(Language.CurrentShips.GetValue("Ability_CanSpawnShipsAt") + Language.CurrentShips.GetValue(CanSpawnShipsAtIntragalacticWarpGate + "_Full")); // New UI tooltip
		}
		if (SalvageRate > Mat.Zero) {
			// Salvage rate is a fraction shown as a rounded whole percent, e.g. 0.3 shows as "30".
			AddAbility(string.Format(Language.CurrentShips.GetValue("Ability_SalvageRate"), (System.Math.Round(SalvageRate.ToDoubleNonSim() * 100d).ToString("0")))); // New UI tooltip
		}
		if (MetalStorage > 0) {
			AddAbility(string.Format(Language.CurrentShips.GetValue("Ability_MetalStorage"), MetalStorage)); // New UI tooltip
		}
		if (Type == ForegroundObjectType.FallenSpire_SpireCityHub) {
			// The Spire city hub gets a fixed salvage-boost line. The value is built with
			// FInt.FromParts rather than read from the unit's stats.
			AddAbility(string.Format(Language.CurrentShips.GetValue("Ability_BoostSalvageRate"), FInt.FromParts(0, 100))); // New UI tooltip
		}
		// Only a value different from the 25% default is listed, shown as a truncated whole
		// percent. Example: 0.5 shows "50".
		if (AttackMultiplierWhenUnderAttackReducingForceField != FInt.FromParts(0, 250)) { // 25%, the default
			AddAbility(string.Format(Language.CurrentShips.GetValue("Ability_AttackMultiplierWhenUnderAttackReducingForceField"), (AttackMultiplierWhenUnderAttackReducingForceField * 100).IntValue)); // New UI tooltip
		}
		if (ImplosionResistance > Mat.Zero) {
			// Shown as a truncated whole percent. Example: 0.75 shows "75".
			AddAbility(string.Format(Language.CurrentShips.GetValue("Ability_ImplosionResistance"), (ImplosionResistance * 100).IntValue)); // New UI tooltip
		}
		// Entries appear in the order checked above. Reordering the checks changes how the tooltip
		// reads and where lines wrap.
		return abilities;
	}
	/// <summary>
	/// Wraps the ability list at about 100 characters per line. If the current line length plus the
	/// new entry would pass 100, a newline is added and the entry starts the new line unindented.
	/// Otherwise every entry but the first is indented by four spaces, and that padding counts
	/// toward the line length. Example: at a count of 90, a 15-character entry wraps (105 &gt;
	/// 100). A 10-character entry stays on the line: it becomes 14 characters with padding and the
	/// count reaches 104. Any later entry then wraps.
	/// </summary>
	private void AddAbility(string AbilityString) {
		if (abilityCharacterCount + AbilityString.Length > 100) {
			abilities += "\n";
			abilityCharacterCount = 0;
		}
		else if (abilities != string.Empty) {
			AbilityString = "    " + AbilityString;
		}
		abilities += AbilityString;
		abilityCharacterCount += AbilityString.Length;
	}
	public string GetImmunitiesString() {
		// Modules that make no force field of their own hide most immunities marked with this
		// flag, since those belong to the host ship. A module that creates a force field shows
		// them all. Immunities tested without this flag show for modules as well.
		bool SuppressForceFieldAbilities = this.ShipType == global::ShipType.ShipModule && !CreatesForceField; // for modules, we don't want to display stuff like tele, immunity to force fields, etc., since this should just be inherited from the main ship; note that these will show if the module itself has a force field as in the case of "Starfish's Cousin"
		// The string "N" marks immunities not yet built. Unlike abilities, this cache does not
		// depend on the unit-cap scale type.
		if (immunities != "N") {
			return immunities;
		}
		immunities = string.Empty;
		if (Bulletproof && !SuppressForceFieldAbilities) {
			AddImmunity(Language.CurrentShips.GetValue("Ability_ImmuneToShellAmmo"));
		}
		if (IsImmuneToMissiles && !SuppressForceFieldAbilities) {
			AddImmunity(Language.CurrentShips.GetValue("Ability_ImmuneToMissleAmmo"));
		}
		if (IsImmuneToDarkMatter && !SuppressForceFieldAbilities) {
			AddImmunity(Language.CurrentShips.GetValue("Ability_ImmuneToDarkMatter"));
		}
		if (IsImmuneToAntimatterBombs && !SuppressForceFieldAbilities) {
			AddImmunity(Language.CurrentShips.GetValue("Ability_ImmuneToAntimatterBombs"));
		}
		if (IsImmuneToMassDriver && !SuppressForceFieldAbilities) {
			AddImmunity(Language.CurrentShips.GetValue("Ability_ImmuneToMassDriver"));
		}
		if (IsImmuneToArtillery && !SuppressForceFieldAbilities) {
			AddImmunity(Language.CurrentShips.GetValue("Ability_ImmuneToArtillery"));
		}
		if (IsImmuneToSnipers && !SuppressForceFieldAbilities) {
			AddImmunity(Language.CurrentShips.GetValue("Ability_ImmuneToSniper"));
		}
		if (IsImmuneToBlades && !SuppressForceFieldAbilities) {
			AddImmunity(Language.CurrentShips.GetValue("Ability_ImmuneToBlade"));
		}
		if (IsImmuneToFusionCutter && !SuppressForceFieldAbilities) {
			AddImmunity(Language.CurrentShips.GetValue("Ability_ImmuneToFusionCutter"));
		}
		if (ImmuneToElectricShots && !SuppressForceFieldAbilities) {
			AddImmunity(Language.CurrentShips.GetValue("Ability_ImmuneToMinorElectricAmmo"));
		}
		if (IsImmuneToAreaOfEffectDamage && !SuppressForceFieldAbilities) {
			AddImmunity(Language.CurrentShips.GetValue("Ability_ImmuneToAOE"));
		}
		if (IsImmuneToWarheadDamage && !SuppressForceFieldAbilities) {
			AddImmunity(Language.CurrentShips.GetValue("Ability_ImmuneToWarheadDamage"));
		}
		if (IsImmuneToLineAttackDamage && !SuppressForceFieldAbilities) {
			AddImmunity(Language.CurrentShips.GetValue("Ability_ImmuneToLineAttacks"));
		}
		if (IsImmuneToBlackHoleMachines) {
			AddImmunity(Language.CurrentShips.GetValue("Ability_ImmuneToBlackHoleMachines"));
		}
		if (ImmuneToMunitionsBoosting) {
			AddImmunity(Language.CurrentShips.GetValue("Ability_ImmuneMunitions"));
		}
		if (ImmuneToShieldBoosting && !SuppressForceFieldAbilities) {
			AddImmunity(Language.CurrentShips.GetValue("Ability_ImmuneShieldBoost"));
		}
		if (ImmuneToSpeedBoosting) {
			AddImmunity(Language.CurrentShips.GetValue("Ability_ImmuneSpeedBoost"));
		}
		if (ImmuneToGravity) {
			AddImmunity(Language.CurrentShips.GetValue("Ability_ImmuneGravity")); // UI on ship card with tooltip
		}
		if (ImmuneToRadarDampening) {
			AddImmunity(Language.CurrentShips.GetValue("Ability_ImmuneRadarDampening")); // UI on ship card with tooltip
		}
		if (ImmuneToAttrition) {
			AddImmunity(Language.CurrentShips.GetValue("Ability_ImmuneAttrition")); // UI on ship card with tooltip
		}
		if (IsImmuneToTractorBeams && !SuppressForceFieldAbilities) {
			AddImmunity(Language.CurrentShips.GetValue("Ability_ImmuneTractor")); // UI on ship card with tooltip
		}
		if (IsImmuneToTachyonBeams) {
			AddImmunity(Language.CurrentShips.GetValue("Ability_ImmuneTachy")); // UI on ship card with tooltip
		}
		if (IsImmuneToReclamation && !SuppressForceFieldAbilities) {
			AddImmunity(Language.CurrentShips.GetValue("Ability_ImmuneReclaim")); // UI on ship card with tooltip
		}
		// A unit that cannot be scrapped lists this among its immunities, worded as immune to
		// being scrapped.
		if (!CanScrap) {
			AddImmunity(Language.CurrentShips.GetValue("Ability_BeingScrapped")); // UI on ship card with tooltip
		}
		if (IsImmuneToParalysisAttacks && !SuppressForceFieldAbilities) {
			AddImmunity(Language.CurrentShips.GetValue("Ability_ImmuneParalysis")); // UI on ship card with tooltip
		}
		if (!CanBeTransported && !SuppressForceFieldAbilities) {
			AddImmunity(Language.CurrentShips.GetValue("Ability_ImmuneTransport")); // UI on ship card with tooltip
		}
		if (!CanBeSwallowed && !SuppressForceFieldAbilities) {
			AddImmunity(Language.CurrentShips.GetValue("Ability_ImmuneSwallow")); // UI on ship card with tooltip
		}
		// Moving through and shooting through force fields together make one combined line. Either
		// ability alone gets its own narrower line.
		if (CanMoveThroughForcefields && CanShootThroughForcefields) {
			AddImmunity(Language.CurrentShips.GetValue("Ability_ImmuneFF")); // UI on ship card with tooltip
		}
		else if (CanMoveThroughForcefields) {
			AddImmunity(Language.CurrentShips.GetValue("Ability_CanMoveThroughFF")); // UI on ship card with tooltip
		}
		else if (CanShootThroughForcefields) {
			AddImmunity(Language.CurrentShips.GetValue("Ability_CanShootThroughFF")); // UI on ship card with tooltip
		}
		if (IsImmuneToNuclearExplosions && !SuppressForceFieldAbilities) {
			AddImmunity(Language.CurrentShips.GetValue("Ability_ImmuneNuke")); // UI on ship card with tooltip
		}
		if (ImmuneToBeingInstaKilled && !SuppressForceFieldAbilities) {
			AddImmunity(Language.CurrentShips.GetValue("Ability_ImmuneInstaKill")); // UI on ship card with tooltip
		}
		if (ImmuneToEMPs) {
			AddImmunity(Language.CurrentShips.GetValue("Ability_ImmuneToEMPs")); // UI on ship card with tooltip
		}
		if (HasMineAvoidance && !SuppressForceFieldAbilities) {
			AddImmunity(Language.CurrentShips.GetValue("Ability_MineAvoid")); // UI on ship card with tooltip
		}
		if (MovesLikeACow && !SuppressForceFieldAbilities) {
			AddImmunity(Language.CurrentShips.GetValue("Ability_MovesLikeACow")); // UI on ship card with tooltip
		}
		// Units that cannot be repaired list this under immunities as well.
		if (!BaseCanBeRepaired) {
			AddImmunity(Language.CurrentShips.GetValue("Ability_CantBeRepaired")); // UI on ship card with tooltip
		}
		if (ImmuneToCloaking) {
			AddImmunity(Language.CurrentShips.GetValue("Ability_CantBeCloaked")); // UI on ship card with tooltip
		}
		if (IsImmuneToTranslocation && !SuppressForceFieldAbilities) {
			AddImmunity(Language.CurrentShips.GetValue("Ability_ImmuneTranslocation")); // UI on ship card with tooltip
		}
		// An empty result means no immunities applied. In that case the header was never added.
		return immunities;
	}
	/// <summary>
	/// The header text is added before the first immunity, so from then on the text is never empty.
	/// Every immunity, the first included, therefore gets the four-space indent unless it starts a
	/// wrapped line. The header's own length is never added to immunityCharacterCount.
	/// </summary>
	private void AddImmunity(string ImmunityString) {
		if (immunities == string.Empty) {
			immunities += Language.CurrentShips.GetValue("Ability_Immunities");
		}
		if (immunityCharacterCount + ImmunityString.Length > 100) {
			immunities += "\n";
			immunityCharacterCount = 0;
		}
		else if (immunities != string.Empty) {
			ImmunityString = "    " + ImmunityString;
		}
		immunities += ImmunityString;
		immunityCharacterCount += ImmunityString.Length;
	}
}
