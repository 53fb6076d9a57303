/*
 * Keeps per-team, per-planet indexes of units sorted into many category lists, plus per-type
 * counters, so AI code can read a category without scanning every unit. AddShip and RemoveShip are
 * the only writers here. Each checks team and membership, files the unit into this rollup's allied
 * lists, and mirrors it into the opposing team's rollup as that side's enemy entries. The opposing
 * rollup is taken from the planet's TeamUnits table. Per-player counts, the mine cap and the
 * combat-tactics check read those lists, and a trim pass shrinks them during play. A second class
 * builds one localized record per AI modifier at startup, keeping a lookup table and a list of the
 * ones still in use.
 */
using System.Collections.Generic;

/// <summary>
/// One instance per team on a planet. EnemyRollup comes from the planet's TeamUnits at the opposite
/// index: index 0 for team 1, index 1 otherwise. That link lets each add or remove update both
/// objects.
/// </summary>
public class AIUnitRollup
{
	/// <summary>
	/// Team 1 is treated as the AI team and any other number as the non-AI side. EnemyRollup is not
	/// bound here but on the first AddShip, so the other entry of Planet.TeamUnits is only read
	/// once a unit arrives.
	/// </summary>
	public AIUnitRollup(int BasicTeamNumber, AIPlanet Planet)
	{
		this.BasicTeamNumber = BasicTeamNumber;
		this.Planet = Planet;
		this.IsAITeam = (this.BasicTeamNumber == 1);
	}

	/// <summary>
	/// Files a unit of this team into every category it qualifies for. The AlliedUnits check at the
	/// top makes a second call for the same unit a no-op, which is why several of this rollup's
	/// lists below are added to without their own Contains check.
	/// </summary>
	public void AddShip(AIUnit unit)
	{
		if (unit == null)
		{
			return;
		}
		if (unit.TeamNumber != this.BasicTeamNumber)
		{
			return;
		}
		if (this.AlliedUnits.Contains(unit))
		{
			return;
		}
		// Bound lazily on the first add. A rollup that never received a unit has no enemy rollup,
		// and RemoveShip relies on its AlliedUnits check returning early in that case.
		if (this.EnemyRollup == null)
		{
			if (this.IsAITeam)
			{
				this.EnemyRollup = this.Planet.TeamUnits[0];
			}
			else
			{
				this.EnemyRollup = this.Planet.TeamUnits[1];
			}
		}
		// The enemy rollup also adds this unit to its own AllCommandStations further down, so that
		// list on either rollup ends up holding both teams' stations.
		if (unit.UnitData.Immutable.ShipType == ShipType.Command_Station)
		{
			this.AllCommandStations.Add(unit);
			this.AlliedCommandStations.Add(unit);
		}
		if (unit.UnitData.Immutable.CreatesForceField && !this.AlliedForceFields.Contains(unit))
		{
			this.AlliedForceFields.Add(unit);
		}
		if (unit.UnitData.Immutable.FiresCounterMissiles && !this.AlliedCounterMissiles.Contains(unit))
		{
			this.AlliedCounterMissiles.Add(unit);
		}
		if (unit.UnitData.Immutable.FiresCounterSniperFlares && !this.AlliedCounterSnipers.Contains(unit))
		{
			this.AlliedCounterSnipers.Add(unit);
		}
		if (unit.UnitData.Immutable.FiresCounterDarkMatterFlares && !this.AlliedCounterNegativeEnergy.Contains(unit))
		{
			this.AlliedCounterNegativeEnergy.Add(unit);
		}
		if (unit.UnitData.Immutable.ReducesLazers && !this.AlliedLaserReducers.Contains(unit))
		{
			this.AlliedLaserReducers.Add(unit);
		}
		if (unit.UnitData.Immutable.AttractsAllIncomingShots && !this.AlliedCounterAll.Contains(unit))
		{
			this.AlliedCounterAll.Add(unit);
		}
		// These categories are filled only for the AI team, so on the other team's rollup these
		// lists stay empty.
		if (this.IsAITeam)
		{
			if (unit.UnitData.Immutable.AIProvidesExternalInvincibilityForAICommandStations)
			{
				this.AlliedAIExternalInvincibilityProvidingUnits.Add(unit);
			}
			// A unit lands here only if MoveSpeed is above zero, it uses non-combat tactics and it
			// is not excluded from AI orders. A stationary unit with the same flags is skipped.
			if (unit.UnitData.MoveSpeed > 0 && unit.UnitData.Immutable.AIUsesNonCombatTactics && !unit.UnitData.Immutable.AIThreadNeverIssuesOrdersToThis)
			{
				this.AlliedAINonCombatUnits.Add(unit);
			}
			if (unit.UnitData.Immutable.IsStarship)
			{
				this.AlliedAIStarships.Add(unit);
			}
			if (unit.UnitData.Immutable.IsWarpGateReinforce && !this.AlliedAIWarpGatesReinforce.Contains(unit))
			{
				this.AlliedAIWarpGatesReinforce.Add(unit);
			}
			if (unit.UnitData.Immutable.AIReinforceBonus > 0 && !this.AlliedAIReinforceAccelerate.Contains(unit))
			{
				this.AlliedAIReinforceAccelerate.Add(unit);
			}
			if (unit.UnitData.Immutable.AIAttacksForceFields && !this.AlliedAIAttacksForceFields.Contains(unit))
			{
				this.AlliedAIAttacksForceFields.Add(unit);
			}
			if (unit.UnitData.Immutable.AIUniqueBehavior && !this.AlliedAIUnitsWithUniqueBehavior.Contains(unit))
			{
				this.AlliedAIUnitsWithUniqueBehavior.Add(unit);
			}
			// Ship types Command_Post and WormholeGuardPost both count as guard posts. The
			// non-wormhole list then drops units whose object type is WormholeCommandPost, and
			// GetMineCap counts that list.
			if (unit.UnitData.Immutable.ShipType == ShipType.Command_Post || unit.UnitData.Immutable.ShipType == ShipType.WormholeGuardPost)
			{
				this.AlliedGuardPostsAll.Add(unit);
				this.AlliedGuardPostsForRegularReinforcement.Add(unit);
				if (unit.Type != ForegroundObjectType.WormholeCommandPost)
				{
					this.AlliedGuardPostsNonWormhole.Add(unit);
				}
			}
			// The special forces rally object types join only the regular-reinforcement list, not
			// AlliedGuardPostsAll, so that list can be larger than the all-posts list.
			switch (unit.Type)
			{
			case ForegroundObjectType.AIGuardianSpecialForcesRally:
			case ForegroundObjectType.AIGuardianSpecialForcesRallyII:
			case ForegroundObjectType.AIGuardianSpecialForcesRallyIII:
			case ForegroundObjectType.AIGuardianSpecialForcesRallyIV:
			case ForegroundObjectType.AIGuardianSpecialForcesRallyV:
				this.AlliedGuardPostsForRegularReinforcement.Add(unit);
				break;
			case ForegroundObjectType.MineLayer:
			case ForegroundObjectType.RemainsRebuilderNonCloaked:
				if (!this.AlliedAIRemainsRebuilders.Contains(unit))
				{
					this.AlliedAIRemainsRebuilders.Add(unit);
				}
				break;
			case ForegroundObjectType.EMPMine:
			case ForegroundObjectType.EMPMineRemains:
			case ForegroundObjectType.AreaMine:
			case ForegroundObjectType.AreaMineRemains:
			case ForegroundObjectType.Mine:
			case ForegroundObjectType.MineRemains:
				if (!this.AlliedAIMines.Contains(unit))
				{
					this.AlliedAIMines.Add(unit);
				}
				break;
			}
			if (unit.UnitData.Immutable.ShipType == ShipType.Experimental && !this.AlliedAIExperimental.Contains(unit))
			{
				this.AlliedAIExperimental.Add(unit);
			}
		}
		// Only RadarJammer is recorded in this rollup's own EnemyRadarJammers list. The mirrored
		// switch at the end adds both RadarJammer and RadarJammerII to the enemy rollup's list.
		if (unit.Type == ForegroundObjectType.RadarJammer)
		{
			if (!this.EnemyRadarJammers.Contains(unit))
			{
				this.EnemyRadarJammers.Add(unit);
			}
		}
		// Membership here is what later calls test, both to reject duplicates in AddShip and to
		// accept the unit in RemoveShip.
		this.AlliedUnits.Add(unit);
		// Military means positive attack power and not a Scout, so zero-attack units and scouts
		// are left out.
		if (unit.UnitData.AttackPower > 0 && unit.UnitData.Immutable.ShipType != ShipType.Scout && !this.AlliedMilitaryShips.Contains(unit))
		{
			this.AlliedMilitaryShips.Add(unit);
		}
		if (unit.UnitData.Immutable.IsExtendedMobileMilitary && !this.AlliedExtendedMobileMilitary.Contains(unit))
		{
			this.AlliedExtendedMobileMilitary.Add(unit);
		}
		// Counters are indexed directly by enum value, one array slot per object type and one per
		// ship type. A value at or past 2291 or 257 would throw on indexing. RemoveShip decrements
		// the same slots.
		int[] alliedShipTypeCounts = this.AlliedShipTypeCounts;
		var type = (int)unit.Type;
		alliedShipTypeCounts[type]++;
		int[] alliedShipShipTypeCounts = this.AlliedShipShipTypeCounts;
		var shipType = (int)unit.UnitData.Immutable.ShipType;
		alliedShipShipTypeCounts[shipType]++;
		// Units of the non-AI team are pushed into the AI rollup's EnemyToAI lists. Nothing else
		// here fills those lists, so they stay empty on the non-AI rollup.
		if (!this.IsAITeam)
		{
			if (unit.UnitData.AttackPower > 0 && !this.EnemyRollup.EnemyToAIMilitary.Contains(unit))
			{
				this.EnemyRollup.EnemyToAIMilitary.Add(unit);
			}
			if (unit.UnitData.Immutable.IsStarship && !this.EnemyRollup.EnemyToAIStarships.Contains(unit))
			{
				this.EnemyRollup.EnemyToAIStarships.Add(unit);
			}
			if (unit.UnitData.Immutable.IsMajorWeapon && !this.EnemyRollup.EnemyToAIMajorWeapons.Contains(unit))
			{
				this.EnemyRollup.EnemyToAIMajorWeapons.Add(unit);
			}
			if (unit.UnitData.Immutable.IsWarpJammer && !this.EnemyRollup.EnemyToAIWarpJammers.Contains(unit))
			{
				this.EnemyRollup.EnemyToAIWarpJammers.Add(unit);
			}
			if (unit.UnitData.Immutable.ShotIsSniper && !this.EnemyRollup.EnemyToAISnipers.Contains(unit))
			{
				this.EnemyRollup.EnemyToAISnipers.Add(unit);
			}
			if (unit.UnitData.Immutable.ShotIsMissile && !this.EnemyRollup.EnemyToAIMissileShips.Contains(unit))
			{
				this.EnemyRollup.EnemyToAIMissileShips.Add(unit);
			}
			if (unit.UnitData.Immutable.CreatesForceField && !this.EnemyRollup.EnemyToAIForceFields.Contains(unit))
			{
				this.EnemyRollup.EnemyToAIForceFields.Add(unit);
			}
			if (unit.UnitData.Immutable.IrreplaceableRelativeValue > 0 && !this.EnemyRollup.EnemyToAIIrreplaceables.Contains(unit))
			{
				this.EnemyRollup.EnemyToAIIrreplaceables.Add(unit);
			}
		}
		// These mirrored entries run for both teams, so each rollup's EnemyUnits lists the other
		// side's units.
		if (!this.EnemyRollup.EnemyUnits.Contains(unit))
		{
			this.EnemyRollup.EnemyUnits.Add(unit);
		}
		if (unit.UnitData.Immutable.ShipType == ShipType.Command_Station && !this.EnemyRollup.AllCommandStations.Contains(unit))
		{
			this.EnemyRollup.AllCommandStations.Add(unit);
		}
		// The enemy rollup's AlliedAIReinforceAccelerate receives this team's units that have a
		// reinforce bonus, whichever team this is. On the AI rollup that list can therefore also
		// hold non-AI units.
		if (unit.UnitData.Immutable.AIReinforceBonus > 0 && !this.EnemyRollup.AlliedAIReinforceAccelerate.Contains(unit))
		{
			this.EnemyRollup.AlliedAIReinforceAccelerate.Add(unit);
		}
		switch (unit.Type)
		{
		case ForegroundObjectType.RadarJammer:
		case ForegroundObjectType.RadarJammerII:
			if (!this.EnemyRollup.EnemyRadarJammers.Contains(unit))
			{
				this.EnemyRollup.EnemyRadarJammers.Add(unit);
			}
			break;
		}
	}

	/// <summary>
	/// Undoes AddShip. After the same null and team checks, membership in AlliedUnits decides
	/// whether anything happens at all. Removing a unit never added, or removing it twice, leaves
	/// every list and counter untouched. Each list is checked before removal, so categories the
	/// unit never joined are skipped.
	/// </summary>
	public void RemoveShip(AIUnit unit)
	{
		if (unit == null)
		{
			return;
		}
		if (unit.TeamNumber != this.BasicTeamNumber)
		{
			return;
		}
		if (!this.AlliedUnits.Contains(unit))
		{
			return;
		}
		if (this.AlliedCommandStations.Contains(unit))
		{
			this.AlliedCommandStations.Remove(unit);
		}
		if (this.AllCommandStations.Contains(unit))
		{
			this.AllCommandStations.Remove(unit);
		}
		if (this.AlliedForceFields.Contains(unit))
		{
			this.AlliedForceFields.Remove(unit);
		}
		if (this.AlliedCounterMissiles.Contains(unit))
		{
			this.AlliedCounterMissiles.Remove(unit);
		}
		if (this.AlliedCounterSnipers.Contains(unit))
		{
			this.AlliedCounterSnipers.Remove(unit);
		}
		if (this.AlliedCounterNegativeEnergy.Contains(unit))
		{
			this.AlliedCounterNegativeEnergy.Remove(unit);
		}
		if (this.AlliedLaserReducers.Contains(unit))
		{
			this.AlliedLaserReducers.Remove(unit);
		}
		if (this.AlliedCounterAll.Contains(unit))
		{
			this.AlliedCounterAll.Remove(unit);
		}
		if (this.AlliedMilitaryShips.Contains(unit))
		{
			this.AlliedMilitaryShips.Remove(unit);
		}
		if (this.AlliedExtendedMobileMilitary.Contains(unit))
		{
			this.AlliedExtendedMobileMilitary.Remove(unit);
		}
		if (this.IsAITeam)
		{
			if (this.AlliedAIExternalInvincibilityProvidingUnits.Contains(unit))
			{
				this.AlliedAIExternalInvincibilityProvidingUnits.Remove(unit);
			}
			if (this.AlliedAINonCombatUnits.Contains(unit))
			{
				this.AlliedAINonCombatUnits.Remove(unit);
			}
			if (this.AlliedAIStarships.Contains(unit))
			{
				this.AlliedAIStarships.Remove(unit);
			}
			if (this.AlliedAIWarpGatesReinforce.Contains(unit))
			{
				this.AlliedAIWarpGatesReinforce.Remove(unit);
			}
			if (this.AlliedAIReinforceAccelerate.Contains(unit))
			{
				this.AlliedAIReinforceAccelerate.Remove(unit);
			}
			if (this.AlliedAIAttacksForceFields.Contains(unit))
			{
				this.AlliedAIAttacksForceFields.Remove(unit);
			}
			if (this.AlliedAIUnitsWithUniqueBehavior.Contains(unit))
			{
				this.AlliedAIUnitsWithUniqueBehavior.Remove(unit);
			}
			if (this.AlliedGuardPostsAll.Contains(unit))
			{
				this.AlliedGuardPostsAll.Remove(unit);
			}
			if (this.AlliedGuardPostsNonWormhole.Contains(unit))
			{
				this.AlliedGuardPostsNonWormhole.Remove(unit);
			}
			if (this.AlliedGuardPostsForRegularReinforcement.Contains(unit))
			{
				this.AlliedGuardPostsForRegularReinforcement.Remove(unit);
			}
			// Removal is keyed on the same object types as in AddShip, so it finds the unit when
			// Type reads the same as when it was added.
			switch (unit.Type)
			{
			case ForegroundObjectType.MineLayer:
			case ForegroundObjectType.RemainsRebuilderNonCloaked:
				if (this.AlliedAIRemainsRebuilders.Contains(unit))
				{
					this.AlliedAIRemainsRebuilders.Remove(unit);
				}
				break;
			case ForegroundObjectType.EMPMine:
			case ForegroundObjectType.EMPMineRemains:
			case ForegroundObjectType.AreaMine:
			case ForegroundObjectType.AreaMineRemains:
			case ForegroundObjectType.Mine:
			case ForegroundObjectType.MineRemains:
				if (this.AlliedAIMines.Contains(unit))
				{
					this.AlliedAIMines.Remove(unit);
				}
				break;
			}
			if (unit.UnitData.Immutable.ShipType == ShipType.Experimental && this.AlliedAIExperimental.Contains(unit))
			{
				this.AlliedAIExperimental.Remove(unit);
			}
		}
		if (unit.Type == ForegroundObjectType.RadarJammer)
		{
			if (this.EnemyRadarJammers.Contains(unit))
			{
				this.EnemyRadarJammers.Remove(unit);
			}
		}
		this.AlliedUnits.Remove(unit);
		// Matches the increments in AddShip slot for slot, keeping the counters in step with
		// AlliedUnits.
		int[] alliedShipTypeCounts = this.AlliedShipTypeCounts;
		var type = (int)unit.Type;
		alliedShipTypeCounts[type]--;
		int[] alliedShipShipTypeCounts = this.AlliedShipShipTypeCounts;
		var shipType = (int)unit.UnitData.Immutable.ShipType;
		alliedShipShipTypeCounts[shipType]--;
		if (!this.IsAITeam)
		{
			if (this.EnemyRollup.EnemyToAIMilitary.Contains(unit))
			{
				this.EnemyRollup.EnemyToAIMilitary.Remove(unit);
			}
			if (this.EnemyRollup.EnemyToAIStarships.Contains(unit))
			{
				this.EnemyRollup.EnemyToAIStarships.Remove(unit);
			}
			if (this.EnemyRollup.EnemyToAIMajorWeapons.Contains(unit))
			{
				this.EnemyRollup.EnemyToAIMajorWeapons.Remove(unit);
			}
			if (this.EnemyRollup.EnemyToAIWarpJammers.Contains(unit))
			{
				this.EnemyRollup.EnemyToAIWarpJammers.Remove(unit);
			}
			if (this.EnemyRollup.EnemyToAISnipers.Contains(unit))
			{
				this.EnemyRollup.EnemyToAISnipers.Remove(unit);
			}
			if (this.EnemyRollup.EnemyToAIMissileShips.Contains(unit))
			{
				this.EnemyRollup.EnemyToAIMissileShips.Remove(unit);
			}
			if (this.EnemyRollup.EnemyToAIForceFields.Contains(unit))
			{
				this.EnemyRollup.EnemyToAIForceFields.Remove(unit);
			}
			if (this.EnemyRollup.EnemyToAIIrreplaceables.Contains(unit))
			{
				this.EnemyRollup.EnemyToAIIrreplaceables.Remove(unit);
			}
		}
		// EnemyRollup is set by this point: the unit passed the AlliedUnits check, and only
		// AddShip fills that list, after binding EnemyRollup.
		if (this.EnemyRollup.EnemyUnits.Contains(unit))
		{
			this.EnemyRollup.EnemyUnits.Remove(unit);
		}
		if (this.EnemyRollup.AllCommandStations.Contains(unit))
		{
			this.EnemyRollup.AllCommandStations.Remove(unit);
		}
		if (this.EnemyRollup.AlliedAIReinforceAccelerate.Contains(unit))
		{
			this.EnemyRollup.AlliedAIReinforceAccelerate.Remove(unit);
		}
		switch (unit.Type)
		{
		case ForegroundObjectType.RadarJammer:
		case ForegroundObjectType.RadarJammerII:
			if (this.EnemyRollup.EnemyRadarJammers.Contains(unit))
			{
				this.EnemyRollup.EnemyRadarJammers.Remove(unit);
			}
			break;
		}
	}

	/// <summary>
	/// Returns the mine limit for this planet. The base is ten per non-wormhole guard post plus
	/// command station, raised to the global AI ship cap minimum, then capped at 100 on a home or
	/// core planet and 50 elsewhere. Example: 3 posts and 1 station give 40; with a minimum of 60
	/// that becomes 60, then 50 on an ordinary planet. The mine-enthusiast AI type overrides all of
	/// this with 300 or 150.
	/// </summary>
	public int GetMineCap(AIPlayer Player, bool CalculateMax)
	{
		// A null planet counts as neither home nor core, so it gets the lower caps.
		var isHomeOrCore = this.Planet != null && (this.Planet.WasOriginallyHomePlanet || this.Planet.IsCoreAIPlanet);
		// CalculateMax pretends there are 100 posts. The resulting 1000 always exceeds both caps,
		// so the result is 100 or 50, or the enthusiast override.
		var postCount = CalculateMax ? 100 : (this.AlliedGuardPostsNonWormhole.Count + this.AlliedCommandStations.Count);
		var mineCap = postCount * 10;
		// The minimum is applied before the caps, so a minimum above 50 is still cut back on
		// ordinary planets.
		if (mineCap < AILoop.Instance.UnitCapScale.AIShipCapMinimum)
		{
			mineCap = AILoop.Instance.UnitCapScale.AIShipCapMinimum;
		}
		if (isHomeOrCore)
		{
			if (mineCap > 100)
			{
				mineCap = 100;
			}
		}
		else if (mineCap > 50)
		{
			mineCap = 50;
		}
		if (Player.AITypeData.GetsMineEnthusiastLogic)
		{
			if (isHomeOrCore)
			{
				mineCap = 300;
			}
			else
			{
				mineCap = 150;
			}
		}

		return mineCap;
	}

	/// <summary>
	/// Counts the entries in AlliedAIStarships owned by one player with a linear scan. The list is
	/// only filled on the AI team's rollup, so other rollups return 0.
	/// </summary>
	public int GetAIPlayerStarshipCount(int PlayerNumber)
	{
		var count = 0;
		for (var i = 0; i < this.AlliedAIStarships.Count; i++)
		{
			var unit = this.AlliedAIStarships[i];
			if (unit.PlayerNumber == PlayerNumber)
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// Same scan over AlliedAIMines, which holds the mine remains types as well as live mines.
	/// </summary>
	public int GetAIPlayerMineCount(int PlayerNumber)
	{
		var count = 0;
		for (var i = 0; i < this.AlliedAIMines.Count; i++)
		{
			var unit = this.AlliedAIMines[i];
			if (unit.PlayerNumber == PlayerNumber)
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// Same scan over AlliedAIExperimental, which is likewise filled only on the AI team's rollup.
	/// </summary>
	public int GetAIPlayerExperimentalCount(int PlayerNumber)
	{
		var count = 0;
		for (var i = 0; i < this.AlliedAIExperimental.Count; i++)
		{
			var unit = this.AlliedAIExperimental[i];
			if (unit.PlayerNumber == PlayerNumber)
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// Returns true at the first unit in AlliedUnits owned by the player that is not flagged as
	/// never an attack or threat. An empty list, or a player whose units all carry that flag, gives
	/// false.
	/// </summary>
	public bool GetAreThereAnyUnitsBelongingToThisPlayerThatShouldEverRunShipCombatTactics(int PlayerNumber)
	{
		for (var index = 0; index < this.AlliedUnits.Count; index++)
		{
			var unit = this.AlliedUnits[index];
			if (unit.PlayerNumber != PlayerNumber)
			{
				continue;
			}
			if (unit.UnitData.Immutable.ShouldNeverBeConsideredAttackOrThreat)
			{
				continue;
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Passes every list field, with the aggressiveness flag, to Configuration.SafelyTrim. The two
	/// counter arrays are not passed. A game setting switches the whole pass off.
	/// </summary>
	public void TrimHeapUsageDuringPlay(bool TrimAggressively)
	{
		if (Game.Instance.GameSettings.SuppressMidgameMemoryTrimming)
		{
			return;
		}
		Configuration.SafelyTrim(this.AllCommandStations, TrimAggressively);
		Configuration.SafelyTrim(this.AlliedCommandStations, TrimAggressively);
		Configuration.SafelyTrim(this.AlliedGuardPostsAll, TrimAggressively);
		Configuration.SafelyTrim(this.AlliedGuardPostsForRegularReinforcement, TrimAggressively);
		Configuration.SafelyTrim(this.AlliedGuardPostsNonWormhole, TrimAggressively);
		Configuration.SafelyTrim(this.AlliedAIStarships, TrimAggressively);
		Configuration.SafelyTrim(this.AlliedAIWarpGatesReinforce, TrimAggressively);
		Configuration.SafelyTrim(this.AlliedMilitaryShips, TrimAggressively);
		Configuration.SafelyTrim(this.AlliedExtendedMobileMilitary, TrimAggressively);
		Configuration.SafelyTrim(this.AlliedForceFields, TrimAggressively);
		Configuration.SafelyTrim(this.AlliedCounterMissiles, TrimAggressively);
		Configuration.SafelyTrim(this.AlliedCounterSnipers, TrimAggressively);
		Configuration.SafelyTrim(this.AlliedCounterNegativeEnergy, TrimAggressively);
		Configuration.SafelyTrim(this.AlliedLaserReducers, TrimAggressively);
		Configuration.SafelyTrim(this.AlliedCounterAll, TrimAggressively);
		Configuration.SafelyTrim(this.AlliedUnits, TrimAggressively);
		Configuration.SafelyTrim(this.AlliedAINonCombatUnits, TrimAggressively);
		Configuration.SafelyTrim(this.EnemyUnits, TrimAggressively);
		Configuration.SafelyTrim(this.EnemyToAIMilitary, TrimAggressively);
		Configuration.SafelyTrim(this.EnemyToAIStarships, TrimAggressively);
		Configuration.SafelyTrim(this.EnemyToAIForceFields, TrimAggressively);
		Configuration.SafelyTrim(this.EnemyToAIIrreplaceables, TrimAggressively);
		Configuration.SafelyTrim(this.EnemyToAIWarpJammers, TrimAggressively);
		Configuration.SafelyTrim(this.EnemyToAISnipers, TrimAggressively);
		Configuration.SafelyTrim(this.EnemyToAIMissileShips, TrimAggressively);
		Configuration.SafelyTrim(this.EnemyToAIMajorWeapons, TrimAggressively);
		Configuration.SafelyTrim(this.EnemyRadarJammers, TrimAggressively);
		Configuration.SafelyTrim(this.AlliedAIExperimental, TrimAggressively);
		Configuration.SafelyTrim(this.AlliedAIRemainsRebuilders, TrimAggressively);
		Configuration.SafelyTrim(this.AlliedAIMines, TrimAggressively);
		Configuration.SafelyTrim(this.AlliedAIReinforceAccelerate, TrimAggressively);
		Configuration.SafelyTrim(this.AlliedAIAttacksForceFields, TrimAggressively);
		Configuration.SafelyTrim(this.AlliedAIUnitsWithUniqueBehavior, TrimAggressively);
		Configuration.SafelyTrim(this.AlliedAIExternalInvincibilityProvidingUnits, TrimAggressively);
	}

	/// <summary>
	/// Holds command stations of both teams. Each team's AddShip adds its own stations here and to
	/// the enemy rollup's copy.
	/// </summary>
	public readonly List<AIUnit> AllCommandStations = new List<AIUnit>();

	/// <summary>
	/// Only this team's command stations. Together with AlliedGuardPostsNonWormhole it sets the
	/// post count in GetMineCap.
	/// </summary>
	public readonly List<AIUnit> AlliedCommandStations = new List<AIUnit>();

	/// <summary>
	/// Guard posts plus the special forces rally object types.
	/// </summary>
	public readonly List<AIUnit> AlliedGuardPostsForRegularReinforcement = new List<AIUnit>();

	public readonly List<AIUnit> AlliedGuardPostsAll = new List<AIUnit>();

	public readonly List<AIUnit> AlliedGuardPostsNonWormhole = new List<AIUnit>();

	public readonly List<AIUnit> AlliedAIStarships = new List<AIUnit>();

	public readonly List<AIUnit> AlliedAIWarpGatesReinforce = new List<AIUnit>();

	public readonly List<AIUnit> AlliedMilitaryShips = new List<AIUnit>();

	public readonly List<AIUnit> AlliedExtendedMobileMilitary = new List<AIUnit>();

	public readonly List<AIUnit> AlliedForceFields = new List<AIUnit>();

	public readonly List<AIUnit> AlliedCounterMissiles = new List<AIUnit>();

	public readonly List<AIUnit> AlliedCounterSnipers = new List<AIUnit>();

	public readonly List<AIUnit> AlliedCounterNegativeEnergy = new List<AIUnit>();

	public readonly List<AIUnit> AlliedLaserReducers = new List<AIUnit>();

	public readonly List<AIUnit> AlliedCounterAll = new List<AIUnit>();

	/// <summary>
	/// Every unit of this team that has been added and not yet removed. It is the membership gate
	/// for both AddShip and RemoveShip.
	/// </summary>
	public readonly List<AIUnit> AlliedUnits = new List<AIUnit>();

	public readonly List<AIUnit> AlliedAINonCombatUnits = new List<AIUnit>();

	/// <summary>
	/// Filled only by the other team's rollup through its EnemyRollup link; this rollup's own
	/// AddShip never writes it.
	/// </summary>
	public readonly List<AIUnit> EnemyUnits = new List<AIUnit>();

	/// <summary>
	/// The EnemyToAI lists are filled only from the non-AI team's AddShip, so they carry data only
	/// on the AI team's rollup.
	/// </summary>
	public readonly List<AIUnit> EnemyToAIMilitary = new List<AIUnit>();

	public readonly List<AIUnit> EnemyToAIStarships = new List<AIUnit>();

	public readonly List<AIUnit> EnemyToAIForceFields = new List<AIUnit>();

	public readonly List<AIUnit> EnemyToAIIrreplaceables = new List<AIUnit>();

	public readonly List<AIUnit> EnemyToAIWarpJammers = new List<AIUnit>();

	public readonly List<AIUnit> EnemyToAISnipers = new List<AIUnit>();

	public readonly List<AIUnit> EnemyToAIMissileShips = new List<AIUnit>();

	public readonly List<AIUnit> EnemyToAIMajorWeapons = new List<AIUnit>();

	/// <summary>
	/// Receives both radar jammer object types from the other team and, from this rollup's own
	/// AddShip, this team's RadarJammer units.
	/// </summary>
	public readonly List<AIUnit> EnemyRadarJammers = new List<AIUnit>();

	public readonly List<AIUnit> AlliedAIExperimental = new List<AIUnit>();

	public readonly List<AIUnit> AlliedAIRemainsRebuilders = new List<AIUnit>();

	public readonly List<AIUnit> AlliedAIMines = new List<AIUnit>();

	/// <summary>
	/// On the AI rollup this holds its own units with a reinforce bonus and, mirrored, the other
	/// team's such units. On the other rollup it holds only the AI side's.
	/// </summary>
	public readonly List<AIUnit> AlliedAIReinforceAccelerate = new List<AIUnit>();

	public readonly List<AIUnit> AlliedAIAttacksForceFields = new List<AIUnit>();

	public readonly List<AIUnit> AlliedAIUnitsWithUniqueBehavior = new List<AIUnit>();

	public readonly List<AIUnit> AlliedAIExternalInvincibilityProvidingUnits = new List<AIUnit>();

	/// <summary>
	/// Counts indexed by ForegroundObjectType value, kept in step with AlliedUnits.
	/// </summary>
	public int[] AlliedShipTypeCounts = new int[2291];

	/// <summary>
	/// Counts indexed by ShipType value.
	/// </summary>
	public int[] AlliedShipShipTypeCounts = new int[257];

	/// <summary>
	/// True only when BasicTeamNumber is 1. It selects the AI-only categories and the direction of
	/// the EnemyToAI mirroring.
	/// </summary>
	public bool IsAITeam;

	public AIPlanet Planet;

	/// <summary>
	/// Set by the constructor. Units whose TeamNumber differs are ignored by AddShip and
	/// RemoveShip.
	/// </summary>
	public int BasicTeamNumber = -1;

	/// <summary>
	/// The other team's rollup, bound on the first AddShip and never cleared here.
	/// </summary>
	public AIUnitRollup EnemyRollup;

	public static bool LOG_AIDEFENSIVE = false;
}

public class AIModifierData
{
	/// <summary>
	/// A deprecated modifier gets Expansion.Length as its required expansion, which
	/// GetShouldBeShown treats as never shown. It also keeps an empty Name and Description because
	/// no text is looked up. Other modifiers fetch their text by keys built from the enum member's
	/// name.
	/// </summary>
	public AIModifierData(AIModifier Type)
	{
		this.Type = Type;
		if (this.Type == AIModifier.DeprecatedDoNotRemove_NonNebulaChampions)
		{
			this.RequiresExpansion = Expansion.Length;
			this.IsDeprecated = true;
		}
		if (!this.IsDeprecated)
		{
			this.Name = Language.Current.GetValue("AIModifier_Name_" + this.Type);
			this.Description = Language.Current.GetValue("AIModifier_Desc_" + this.Type);
		}
	}

	/// <summary>
	/// Builds a record for each AIModifier value from Schizophrenic up to the last Dictionary slot,
	/// index 10. Every record goes into Dictionary at its enum value, but only non-deprecated ones
	/// go into List. A second call appends another set to List while the Dictionary slots are
	/// simply replaced.
	/// </summary>
	public static void Initialize()
	{
		for (var type = AIModifier.Schizophrenic; (int)type < AIModifierData.Dictionary.Length; type++)
		{
			var modifierData = new AIModifierData(type);
			if (!modifierData.IsDeprecated)
			{
				AIModifierData.List.Add(modifierData);
			}
			AIModifierData.Dictionary[(int)type] = modifierData;
		}
	}

	/// <summary>
	/// No required expansion means always shown. Expansion.Length marks a deprecated entry and is
	/// rejected first, short-circuiting the lookup into EnabledExpansions. Otherwise the enabled
	/// flag for that expansion decides.
	/// </summary>
	public bool GetShouldBeShown()
	{
		if (this.RequiresExpansion == Expansion.None)
		{
			return true;
		}
		return this.RequiresExpansion != Expansion.Length && Game.Instance.Options.EnabledExpansions[(int)this.RequiresExpansion];
	}

	public readonly string Name = string.Empty;

	public readonly string Description = string.Empty;

	/// <summary>
	/// Indexed by AIModifier value. Its length of 11 bounds the loop in Initialize.
	/// </summary>
	public static readonly AIModifierData[] Dictionary = new AIModifierData[11];

	/// <summary>
	/// Only non-deprecated records, in enum order.
	/// </summary>
	public static readonly List<AIModifierData> List = new List<AIModifierData>();

	public readonly AIModifier Type;

	private readonly bool IsDeprecated;

	private readonly Expansion RequiresExpansion;
}
