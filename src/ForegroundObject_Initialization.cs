/*
 * Sets up a ForegroundObject's unit data and starting state, and works out its effective movement
 * speed. InitializeDependentVariables loads unit data from the owning player and then sets
 * rotation, position, health, module slots and the default subroutine from it. BoostSpeed raises
 * or replaces a base speed by campaign, AI and combat-style rules, then adds allied rollup boosts.
 */
using System;

using UnityEngine;

public partial class ForegroundObject  {
	#region Public Methods

	public bool HasEnoughBuildPointsToReplicate() {
		// Both the fixed threshold and the effective count must be reached.
		if (this.InternalBuildPoints >= this.UnitData.Immutable.ReplicatesAtBuildPointCount &&
				this.InternalBuildPoints >= GetEffectiveBuildPointsToReplicate()) {
			return true;
		}
		return false;
	}


	public void SetUnitDataFromPlayer (int PlayerNumber, ForegroundObjectType Type) {
		// Unit data already set is kept; a negative PlayerNumber leaves it null, and
		// InitializeDependentVariables then throws.
		if (this.UnitData != null) {
			return;
		}

		if (PlayerNumber >= 0) {
			this.UnitData = Game.Instance.players [PlayerNumber].UnitTypes [(int)Type];
		}
	}

	public void InitializeDependentVariables (int X, int Y, int PlayerNumber, ForegroundObjectType Type) {
		// Keeps the global counter at the highest object number seen.
		if (this.FGObjectNumber > Game.Instance.GlobalLastFGObjectNumber) {
			Game.Instance.GlobalLastFGObjectNumber = this.FGObjectNumber;
		}
		SetUnitDataFromPlayer (PlayerNumber, Type);

		if (this.UnitData == null || !this.UnitData.Immutable.IsInitialized) {
			throw new Exception ("Null UnitData for " + Type);
		}

		if (this.UnitData.Immutable.StartWithRandomRotation) {
			// Seeding with FGObjectNumber gives each object the same starting rotation on every
			// run.
			workingPerUnitRandom.ReinitializeWithSeed(FGObjectNumber);

			int random = workingPerUnitRandom.Next(0, 360);

			this.RotationRadiansSim = Mat.DegreesToRadiansF((FInt)random);
		}

		locationCenter.X = X;
		locationCenter.Y = Y;
		ClearDestination (true);

		SetHealth (this.UnitData.StartingHealth, false, false, false, null);

		if (this.UnitData.Immutable.IsAllProcessingSkipped) {
			FadeInAmount = 255;
		}

		if (this.UnitData.Immutable.ShipAttachmentPoints != null) {
			Modules = new ForegroundObject[this.UnitData.Immutable.ShipAttachmentPoints.Length];
			LastModuleTypeToAttachmentPointMappings = new ForegroundObjectType[this.UnitData.Immutable.ShipAttachmentPoints.Length];

			//clearing as a just-in-case
			for (int i = 0; i < this.UnitData.Immutable.ShipAttachmentPoints.Length; i++) {
				Modules [i] = null;
				LastModuleTypeToAttachmentPointMappings [i] = ForegroundObjectType.None;
			}
		}

		if (this.UnitData.Immutable.DefaultSubroutine != AISubroutineType.None) {
			SubroutineType = this.UnitData.Immutable.DefaultSubroutine;
		}
	}
	#endregion Public Methods

	#region Private Methods

	private int BoostSpeed (int Speed, bool CanBeSpeedBoosted) {
		// Zero or negative speed returns 0 before any boost applies.
		if (Speed <= 0) {
			return 0;
		}

		// In a defender campaign, an object on a planet with no command station, or on one held by
		// the AI where it is unguarded, armed and has no AI behavior, moves at a fixed 1400 and
		// skips every later rule.
		if (Game.Instance.Options.Campaign.IsDefender && this.CurrentPlanet != null &&
				(this.CurrentPlanet.OrbitalCommandStation == null ||
				(this.CurrentPlanet.OrbitalCommandStation.UnitData.Player.Type == PlayerType.AI &&
				GuardingObject == null &&
				this.UnitData.AttackPower > 0 &&
				this.AIBehaviorType == AIBehaviorType.None	))) {
			return 1400;
		}

		if (this.UnitData.Player.Type == PlayerType.AI) {
			if (this.UnitData.Player.AITypeData.GetsSpeedRacerLogic) {
				switch (Game.Instance.Options.CurrentCombatStyle) {
					case CombatStyle.Normal:
						// These raise slow AI units to a minimum speed and never lower faster
						// ones.
						if (Speed < 100) {
							Speed = 100;
						}
						break;
					case CombatStyle.FastAndDangerous:
						if (Speed < 200) {
							Speed = 200;
						}
						break;
					case CombatStyle.Blitz:
						if (Speed < 400) {
							Speed = 400;
						}
						break;
				}
			} else if (this.UnitData.Player.AITypeData.GetsTagTeamerLogic) {
				int highSpeedToUse = 40;
				switch (Game.Instance.Options.CurrentCombatStyle) {
					case CombatStyle.Normal:
						break;
					case CombatStyle.FastAndDangerous:
						highSpeedToUse = 80;
						break;
					case CombatStyle.Blitz:
						highSpeedToUse = 160;
						break;
				}

				// The tag-team minimum applies only on a planet controlled by this unit's team.
				if (CurrentPlanet != null) {
					if (Speed < highSpeedToUse && Player.AreSameTeam(CurrentPlanet.ControllingPlayer, this.UnitData.PlayerNumber)) {
						//AI gets speed boosts to keep their bases covered
						Speed = highSpeedToUse;
					}
				}
			}
		}

		// The AI minimums above still apply when boosting is disallowed.
		if (!CanBeSpeedBoosted) {
			return Speed;
		}

		// The flat allied bonus is added before the percentage boost, so it gets multiplied too:
		// with speed 100, bonus 20 and a 200% source, the result is 120 then 360.
		if (this.CurrentRollup != null) {
			if(CurrentRollup.AlliedSpeedBoostCount > 0) {
				Speed += CurrentRollup.AlliedSpeedBoostCount;
			}

			if (CurrentRollup.IncreasesAllySpeedByTwoHundredPercent.Count > 0 && Speed > 1) {
				Speed += Speed + Speed;
			} else if (CurrentRollup.IncreasesAllySpeedByOneHundredPercent.Count > 0 && Speed > 1) {
				Speed += Speed;
			}
		}

		return Speed;
	}
	#endregion Private Methods
}
