/*
 * Recomputes one unit's derived state each tick: cloaking level, deaths and captures tied to
 * planet ownership, build-queue flags, effective speed and acceleration, auto-build and
 * counter-reload points, force fields, armor and munitions boosts, protection links and incoming
 * shot damage. It also runs the special behaviors of AI eyes, raid engines, carriers, barracks and
 * similar structures. Much of the work runs only when RecalculateFull is set, and auto-create plus
 * most structure behaviors also need IsDuringTheGameAndNotDuringLoad. Local state changes happen
 * on every machine, while spawning, giving or upgrading units goes through GameCommands that only
 * the host (IsGameHostNonSim) requests. LastRebuildGameSecond is one timestamp shared by
 * auto-create, counter reloads and the Dyson golem spawn timer.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public partial class ForegroundObject
{
	/// <summary>
	/// With RecalculateFull false, a light pass still updates the buy-queue flags, movement speed,
	/// acceleration, auto-create points and counter reloads; a full pass adds everything else.
	/// IsDuringTheGameAndNotDuringLoad false stops auto-create and the structures that check it
	/// (raid engines, carriers, barracks, terminals and others) from acting while a save is being
	/// restored.
	/// </summary>
	public void DoRecalculations(bool RecalculateFull, bool IsDuringTheGameAndNotDuringLoad)
	{
		if (RecalculateFull)
		{
			// A unit attached to a parent ship mirrors the parent's cloaking level, and only a
			// real change flags the AI for a refresh.
			if (this.ParentShip != null)
			{
				if (this.CloakingLevel != this.ParentShip.CloakingLevel)
				{
					this.CloakingLevel = this.ParentShip.CloakingLevel;
					this.IsAIRefreshNeededNonSim = true;
				}
			}
			else
			{
				// Without a parent, the level is rebuilt from None on every full pass. The earlier
				// value is kept so the AI is flagged only when the result differs. The branches
				// below are in priority order, and the first that applies decides the level.
				CloakingLevel previousCloakingLevel = this.CloakingLevel;
				this.CloakingLevel = CloakingLevel.None;
				// Always-cloaked units are Full regardless of paralysis, construction, hacking or
				// immunity.
				if (this.UnitData.Immutable.IsAbsolutelyPositivelyAlwaysCloaked)
				{
					this.CloakingLevel = CloakingLevel.Full;
				}
				else if (this.ParalysisSeconds == 0 && !this.IsSelfBuilding && !this.UnitData.Immutable.ImmuneToCloaking)
				{
					// Reached only when the unit is not paralysed, not self-building and not
					// immune to cloaking; otherwise the level stays None. A sensor hack is looked
					// up on the current planet, or on the cold-storage planet when there is no
					// current planet.
					bool isSensorHacked = false;
					if (this.CurrentPlanet != null)
					{
						if (this.CurrentPlanet.GetIsHackingDebuffActive(HackerType.SensorHacker))
						{
							isSensorHacked = true;
						}
					}
					else if (this.ColdStoragePlanet != null && this.ColdStoragePlanet.GetIsHackingDebuffActive(HackerType.SensorHacker))
					{
						isSensorHacked = true;
					}
					// A sensor hack strips cloaking only from units hostile to the human team. For
					// any other unit, isSensorHacked stays true past this test and can later grant
					// Full cloaking through the recharge branch.
					if (!isSensorHacked || !this.GetEffectiveIsHostileToHumanTeam())
					{
						// The invisibility cloak holds while InvisibilityCloakFailCount is below
						// the timer. With a timer of 3, fail counts 0 to 2 give Full and 3 or more
						// leave None, and no later branch is tried for such a unit.
						if (this.UnitData.Immutable.InvisibilityCloakTimer > 0)
						{
							if (this.InvisibilityCloakFailCount < this.UnitData.Immutable.InvisibilityCloakTimer)
							{
								this.CloakingLevel = CloakingLevel.Full;
							}
						}
						else if (this.IsCamouflaged)
						{
							// IsCamouflaged is set further down in the full pass, so this reads
							// the value from the previous pass.
							this.CloakingLevel = CloakingLevel.Full;
						}
						else if (this.CurrentRollup != null && this.CurrentRollup.AlliedPlanetaryCloakers.Count > 0)
						{
							// Allied planetary cloakers hide everything in the rollup except other
							// planetary cloakers, which stay None.
							if (this.UnitData.Immutable.Type != ForegroundObjectType.PlanetaryCloaker)
							{
								this.CloakingLevel = CloakingLevel.Full;
							}
						}
						else if ((this.UnitData.Immutable.HasCloaking || this.IsCloakingBoosted || isSensorHacked) && this.CloakingRechargeSeconds <= 0)
						{
							// Reaching here with isSensorHacked set means the unit is not hostile
							// to the human team. The hack then cloaks it even without its own
							// cloaking ability, working engines or positive energy.
							if (isSensorHacked)
							{
								this.CloakingLevel = CloakingLevel.Full;
							}
							else if (this.EngineHealthRemaining > 0 && !this.PlayerHasNegativeEnergy)
							{
								// CloakingNoneSeconds above zero keeps a capable unit visible.
								// Cloaking boosters reset this counter to zero on every full pass
								// (see the CloakingBoostObjects loop below).
								if (this.CloakingNoneSeconds > 0)
								{
									this.CloakingLevel = CloakingLevel.None;
								}
								else
								{
									this.CloakingLevel = CloakingLevel.Full;
								}
							}
						}
					}
				}
				if (previousCloakingLevel != this.CloakingLevel)
				{
					this.IsAIRefreshNeededNonSim = true;
				}
			}
			// A planetary roamer stays a roamer only while its planet has a command station on its
			// own team. Leaving the planet or losing the station turns it back to Normal behavior.
			if (this.AIBehaviorType == AIBehaviorType.PlantaryRoamer && (this.CurrentPlanet == null || this.CurrentPlanet.OrbitalCommandStation == null || !Player.AreSameTeam(this.CurrentPlanet.OrbitalCommandStation.UnitData.PlayerNumber, this.UnitData.PlayerNumber)))
			{
				this.AIBehaviorType = AIBehaviorType.Normal;
			}
			// Dies when the unit is tied to the command station, or is tied to planet ownership
			// and the named hacker debuff is not active on its planet. It also needs its planet to
			// have no command station of its team, or to have no planet at all.
			if ((this.UnitData.Immutable.IsDestroyedWithCommandStation || (this.UnitData.Immutable.DiesOnPlanetOwnershipChangeIfNotHackedWith != HackerType.None && this.CurrentPlanet != null && !this.CurrentPlanet.GetIsHackingDebuffActive(this.UnitData.Immutable.DiesOnPlanetOwnershipChangeIfNotHackedWith))) && (this.CurrentPlanet == null || this.CurrentPlanet.OrbitalCommandStation == null || !Player.AreSameTeam(this.CurrentPlanet.OrbitalCommandStation.UnitData.PlayerNumber, this.UnitData.PlayerNumber)))
			{
				this.Die(DeathCause.DyingWithCommandStation, null);
			}
			this.OtherObjectToMoveTowards = this.CalcOtherObjectToMoveTowards();
			// Units that depend on guard posts die when their planet has no non-wormhole,
			// non-special-forces guard posts, or when they are on no planet.
			if (this.UnitData.Immutable.IsDestroyedWhenNoGuardPosts && (this.CurrentPlanet == null || this.CurrentPlanet.FgNonWormholeNonSpecialForcesGuardPosts.Count == 0))
			{
				this.Die(DeathCause.AIEyeDyingDueToNoSupportingGuardPosts, null);
			}
			// Capture applies to AI or minor-faction units on a controlled planet whose command
			// station is not AI-owned. Health above starting health is trimmed first. Then the
			// host asks for the unit to be given to the station's owner, and it asks again on each
			// full pass while the unit still matches these conditions.
			if (this.UnitData.Immutable.IsCapturedOnPlanetOwnershipChange && (this.UnitData.Player.Type == PlayerType.AI || this.ActionStatus == ActionStatus.MinorFaction) && this.CurrentPlanet != null && this.CurrentPlanet.ControllingPlayer >= 0 && this.CurrentPlanet.OrbitalCommandStation != null && this.CurrentPlanet.OrbitalCommandStation.UnitData.Player.Type != PlayerType.AI)
			{
				if (this.Health > this.UnitData.StartingHealth)
				{
					this.SetHealth(this.UnitData.StartingHealth, false, false, false, null);
				}
				if (Game.Instance.IsGameHostNonSim)
				{
					GameCommand giveCommand = GameCommand.Create(GameCommandType.GiveUnits, false);
					giveCommand.Fill(new object[]
					{
						-1,
						this.FGObjectNumber,
						this.CurrentPlanet.OrbitalCommandStation.UnitData.PlayerNumber,
						1
					});
					Game.Instance.RequestGameCommand(giveCommand);
				}
			}
			// Harvesters are swapped for the highest tier their owner has unlocked. A
			// MetalHarvester with both II and III unlocked becomes III, and a MetalHarvesterII can
			// only move up to III.
			if (this.UnitData.Immutable.ChecksForAutomaticFreeUpgrading && !this.IsSelfBuilding && !this.ToBeRemoved)
			{
				ForegroundObjectType upgradeType = ForegroundObjectType.None;
				if (this.UnitData.Immutable.Type == ForegroundObjectType.MetalHarvester)
				{
					if (this.UnitData.Player.UnlockedTechTypes.Contains(TechType.UnlockMetalHarvesterIII))
					{
						upgradeType = ForegroundObjectType.MetalHarvesterIII;
					}
					else if (this.UnitData.Player.UnlockedTechTypes.Contains(TechType.UnlockMetalHarvesterII))
					{
						upgradeType = ForegroundObjectType.MetalHarvesterII;
					}
				}
				else if (this.UnitData.Immutable.Type == ForegroundObjectType.MetalHarvesterII && this.UnitData.Player.UnlockedTechTypes.Contains(TechType.UnlockMetalHarvesterIII))
				{
					upgradeType = ForegroundObjectType.MetalHarvesterIII;
				}
				if (upgradeType != ForegroundObjectType.None)
				{
					// The old unit is killed on every machine. Only the host requests the
					// replacement, on the same planet and at the same coordinates.
					this.Die(DeathCause.AutoupgradedUnit, null);
					if (Game.Instance.IsGameHostNonSim)
					{
						GameCommand buyCommand = GameCommand.Create(GameCommandType.AIBuyShip, false);
						// The arguments follow the same layout as the other AIBuyShip requests in
						// this method: a leading -1, then unit type, owner, planet number, X, Y
						// and a fixed trailing negative value.
						object[] commandArgs = new object[7];
						commandArgs[0] = -1;
						commandArgs[1] = (int)upgradeType;
						commandArgs[2] = this.UnitData.PlayerNumber;
						commandArgs[3] = this.CurrentPlanet.PlanetNumber;
						commandArgs[4] = this.LocationCenter.X;
						commandArgs[5] = this.LocationCenter.Y;
						commandArgs[6] = -33;
						buyCommand.Fill(commandArgs);
						Game.Instance.RequestGameCommand(buyCommand);
					}
				}
			}
		}
		// AI-owned gates and remains die when their planet is controlled by another team. Warp
		// relays and invincible units are exempt.
		if (!this.UnitData.Immutable.IsInvincible && RecalculateFull)
		{
			ShipType shipType = this.UnitData.Immutable.ShipType;
			if (shipType == ShipType.Gate || shipType == ShipType.Remains)
			{
				if (this.UnitData.Player.Type == PlayerType.AI && this.UnitData.Immutable.Type != ForegroundObjectType.WarpRelay && this.CurrentPlanet != null && !Player.AreSameTeam(this.CurrentPlanet.ControllingPlayer, this.UnitData.PlayerNumber))
				{
					this.Die(DeathCause.LackOfAlliedCommandStation, null);
				}
			}
		}
		// Units flagged to skip all processing stop here. The full-pass ownership and cloaking
		// checks above have already run, but buy queues, speed, boosts, protections and special
		// behaviors do not.
		if (this.UnitData.Immutable.IsAllProcessingSkipped)
		{
			return;
		}
		if (this.UnitData.Immutable.FoldsOutIntoOneOfThesePerExtraPlayerOnceCaptured.Count > 0 && this.UnitData.Player.Type != PlayerType.AI && this.ActionStatus == ActionStatus.Normal && RecalculateFull)
		{
			// GameSecond & 7 is zero only on multiples of 8 (16 passes, 17 does not), so this
			// foldout check runs once every eight game seconds.
			if ((Game.Instance.GameSecond & 7) == 0)
			{
				this.EnsureOneFoldoutPerHumanPlayerForCapturable();
			}
		}
		// Won-space foldouts fire on any planet that is not off-road. On an off-road planet they
		// fire only once the scenario containing it has been completed successfully.
		if (this.UnitData.Immutable.FoldsOutIntoOneOfThesePerPlayerInWonOffroadSpace != ForegroundObjectType.None && RecalculateFull && (Game.Instance.GameSecond & 7) == 0 && this.CurrentPlanet != null)
		{
			bool shouldFoldOut = false;
			if (this.CurrentPlanet.IsOffroad)
			{
				OffroadScenario scenarioContainingPlanet = OffroadScenarioLogic.Instance.GetScenarioContainingPlanet(this.CurrentPlanet);
				if (scenarioContainingPlanet != null && scenarioContainingPlanet.GetHasBeenCompletedSuccessfully())
				{
					shouldFoldOut = true;
				}
			}
			else
			{
				shouldFoldOut = true;
			}
			if (shouldFoldOut)
			{
				this.EnsureOneFoldoutPerHumanPlayerForCapturable();
			}
		}
		// A normal unit that cannot pause, and has no build queue or no buy categories, gets its
		// buy queue switched on automatically. IsBuyQueueEnabled also gates force fields,
		// auto-create and counter reloads further down.
		if (this.ActionStatus == ActionStatus.Normal && !this.IsBuyQueueEnabled && !this.GetEffectiveCanPause() && (!this.UnitData.Immutable.HasBuildQueue || this.UnitData.Immutable.BuyCategories.Length == 0))
		{
			this.IsBuyQueueEnabled = true;
		}
		// HasAssistableBuildQueue says whether the queue holds something that can actually
		// proceed. A galaxy-wide pause of constructors forces it false.
		if (this.UnitData.Player.GalaxySettings.PauseAllConstructors)
		{
			this.HasAssistableBuildQueue = false;
		}
		else if (this.UnitData.Immutable.BuyCategories.Length > 0 && this.UnitData.Immutable.HasBuildQueue)
		{
			this.HasAssistableBuildQueue = this.IsBuyQueueEnabled;
			// Under garrison constraints, a military build queue is suppressed once the planet's
			// allied mobile military count reaches the player's per-planet threshold. With a
			// threshold of 30, 30 units suppress it and 29 do not; a threshold of 0 turns the
			// check off.
			if (this.HasAssistableBuildQueue && this.UnitData.Immutable.BuildQueueShouldObeyGarrisonConstraints && this.CurrentPlanet != null && this.CurrentRollup != null && this.UnitData.Player.PerPlanetSettings.ContainsKey(this.CurrentPlanet.PlanetNumber))
			{
				PlayerPlanetSettings playerPlanetSettings = this.UnitData.Player.PerPlanetSettings[this.CurrentPlanet.PlanetNumber];
				if (playerPlanetSettings.SuppressLocalMilitaryBuildQueuesIfMoreThanThisManyAlliedMobileMilitary > 0 && this.CurrentRollup.AlliedMobileMilitary.Count >= playerPlanetSettings.SuppressLocalMilitaryBuildQueuesIfMoreThanThisManyAlliedMobileMilitary)
				{
					this.HasAssistableBuildQueue = false;
				}
			}
			if (this.HasAssistableBuildQueue)
			{
				// An empty or missing queue leaves nothing to assist, and so does negative energy
				// for units affected by it.
				if (this.BuyQueue == null || this.BuyQueue.Count == 0 || (this.PlayerHasNegativeEnergy && !this.UnitData.Immutable.IsUnaffectedByNegativeEnergy))
				{
					this.HasAssistableBuildQueue = false;
				}
				else
				{
					// The queue starts as unassistable and the scan looks for the first item that
					// can proceed. An item whose metal is already stored but whose energy use
					// exceeds the player's net energy after buffer ends the scan as unassistable,
					// even if later items could be built.
					this.HasAssistableBuildQueue = false;
					bool checkEnergy = true;
					for (int i = 0; i < this.BuyQueue.Count; i++)
					{
						BuyQueueItem buyQueueItem = this.BuyQueue[i];
						ForegroundUnitType foregroundUnitType = this.UnitData.Player.UnitTypes[(int)buyQueueItem.TypeToBuild];
						if (checkEnergy && this.StoredBuildMetal >= foregroundUnitType.MetalCost && foregroundUnitType.EnergyUse > 0 && foregroundUnitType.EnergyUse > this.UnitData.Player.GetNetEnergyMinusBuffer())
						{
							this.HasAssistableBuildQueue = false;
							break;
						}
						// Modules count as buildable when a free attachment point for their type
						// exists; other units count when their ship cap on this planet has room.
						if (foregroundUnitType.Immutable.ShipType == ShipType.ShipModule)
						{
							if (ShipModuleFunctions.GetNumberOfAttachmentPointsAvailableForModuleType(this, buyQueueItem.TypeToBuild, true) > 0)
							{
								this.HasAssistableBuildQueue = true;
								break;
							}
						}
						else if (foregroundUnitType.GetShipCapRemaining(this.CurrentPlanet) > 0)
						{
							this.HasAssistableBuildQueue = true;
							break;
						}
					}
				}
			}
		}
		// Speed work runs only for units that can move. Paralysis pins the effective speed to 0,
		// but the edge clamps and acceleration below still run.
		if (this.UnitData.MoveSpeed > 0)
		{
			if (this.ParalysisSeconds > 0)
			{
				this.EffectiveMoveSpeed = 0;
			}
			else
			{
				// Threat fleets share one galaxy-wide speed limit. A negative limit is stored as
				// 0.
				if (this.AIBehaviorType == AIBehaviorType.ThreatFleet && this.ActionStatus == ActionStatus.Normal)
				{
					if (ThreatFleetLogic.Instance.CurrentThreatFleetSpeedLimit < 0)
					{
						this.SlowestBoostableGroupMoveSpeed = 0;
						this.SlowestNonBoostableGroupMoveSpeed = 0;
					}
					else
					{
						this.SlowestBoostableGroupMoveSpeed = ThreatFleetLogic.Instance.CurrentThreatFleetSpeedLimit;
						this.SlowestNonBoostableGroupMoveSpeed = ThreatFleetLogic.Instance.CurrentThreatFleetSpeedLimit;
					}
				}
				// Group speeds from 1 to 5 are reset to 0, the value the cap logic below treats as
				// no cap.
				if (this.SlowestBoostableGroupMoveSpeed > 0 && this.SlowestBoostableGroupMoveSpeed < 6)
				{
					this.SlowestBoostableGroupMoveSpeed = 0;
				}
				if (this.SlowestNonBoostableGroupMoveSpeed > 0 && this.SlowestNonBoostableGroupMoveSpeed < 6)
				{
					this.SlowestNonBoostableGroupMoveSpeed = 0;
				}
				int moveSpeed = 0;
				int groupSpeedCap = 0;
				// The boostable group speed gets this unit's boosts and is clamped to 1400. The
				// group cap is the slower of the two group speeds, but the non-boostable speed is
				// used outright whenever the boosted one is below 6. For example, a boosted 150
				// and a non-boostable 120 give a cap of 120, and with no non-boostable speed the
				// cap is 150.
				int boostedGroupSpeed = this.BoostSpeed(this.SlowestBoostableGroupMoveSpeed, true);
				if (boostedGroupSpeed > 1400)
				{
					boostedGroupSpeed = 1400;
				}
				if (this.SlowestNonBoostableGroupMoveSpeed > 0)
				{
					if (this.SlowestNonBoostableGroupMoveSpeed < boostedGroupSpeed || boostedGroupSpeed < 6)
					{
						groupSpeedCap = this.SlowestNonBoostableGroupMoveSpeed;
					}
					else
					{
						groupSpeedCap = boostedGroupSpeed;
					}
				}
				else
				{
					groupSpeedCap = boostedGroupSpeed;
				}
				// Speed boosts are withheld from immune units and minor factions. They are also
				// withheld from a unit that would teleport freely here: one that should teleport,
				// sits in a rollup with no enemy teleport preventers, and has teleporting enabled
				// in the options.
				bool canBoost = !this.UnitData.Immutable.ImmuneToSpeedBoosting && this.ActionStatus != ActionStatus.MinorFaction;
				// Undamaged engines use the base move speed; any engine damage switches to
				// damagedMoveSpeed.
				if (this.engineDamage == 0)
				{
					moveSpeed = this.UnitData.MoveSpeed;
				}
				else
				{
					moveSpeed = this.damagedMoveSpeed;
				}
				if (canBoost)
				{
					canBoost = (!this.GetEffectiveShouldTeleport() || this.CurrentRollup == null || this.CurrentRollup.EnemyTeleportPreventers.Count != 0 || !Game.Instance.Options.HasTeleporting);
				}
				moveSpeed = this.BoostSpeed(moveSpeed, canBoost);
				// The boosted speed is stored before the 1400 clamp, the group cap and gravity
				// reductions are applied.
				this.EffectiveMoveSpeedBeforeGravityEffectsOrLimits = moveSpeed;
				if (moveSpeed > 1400)
				{
					moveSpeed = 1400;
				}
				// A group cap can only slow a unit, never speed it up.
				if (groupSpeedCap > 0 && groupSpeedCap < moveSpeed)
				{
					moveSpeed = groupSpeedCap;
				}
				if (this.CurrentRollup != null && !this.UnitData.Immutable.ImmuneToGravity)
				{
					// Gravity reductions use shifts: halving, subtracting m/8 + m/4 (37.5%), or
					// subtracting m/16 + m/8 (18.75%). From 80, halving gives 40, 37.5% gives 80 -
					// (10 + 20) = 50, and 18.75% gives 80 - (5 + 10) = 65. Only the first matching
					// effect applies, and an off-road planet always matches the halving branch.
					if (this.CurrentRollup.ReducesEnemySpeedByFiftyPercent.Count > 0 || (this.CurrentPlanet != null && this.CurrentPlanet.IsOffroad))
					{
						moveSpeed >>= 1;
					}
					else if (this.CurrentRollup.ReducesEnemySpeedByThirtySevenPointFivePercent.Count > 0 || (this.CurrentPlanet != null && this.CurrentPlanet.IsOffroad))
					{
						moveSpeed -= (moveSpeed >> 3) + (moveSpeed >> 2);
					}
					else if (this.CurrentRollup.ReducesEnemySpeedByEighteenPointSevenFivePercent.Count > 0 || (this.CurrentPlanet != null && this.CurrentPlanet.IsOffroad))
					{
						moveSpeed -= (moveSpeed >> 4) + (moveSpeed >> 3);
					}
				}
				// A positive gravity cap from the last gravity pass can lower the speed further
				// but never raise it.
				if (this.LastSpeedCapFromGravity > 0 && this.LastSpeedCapFromGravity < moveSpeed)
				{
					this.EffectiveMoveSpeed = this.LastSpeedCapFromGravity;
				}
				else
				{
					this.EffectiveMoveSpeed = moveSpeed;
				}
				// A unit under a coordinator is pinned to the coordinator's speed plus 5 when it
				// can boost and one more condition holds: tight coordination is used, its engines
				// are undamaged, or it would otherwise be faster. In the first two cases this can
				// raise a slower unit's speed as well as lower it.
				if (this.CoordinatingShip != null && this.EffectiveMoveSpeed != this.CoordinatingShip.EffectiveMoveSpeed + 5 && canBoost && (this.CoordinatingShip.UnitData.Immutable.UseTightCoordinationRules || this.engineDamage == 0 || this.EffectiveMoveSpeed > this.CoordinatingShip.EffectiveMoveSpeed + 5))
				{
					this.EffectiveMoveSpeed = this.CoordinatingShip.EffectiveMoveSpeed + 5;
				}
			}
			// Human players' normal units are slowed far from the origin. VeryBasicWrongRange is
			// checked first, and ApproxDistanceBetweenPointsFast must confirm before a cap
			// applies. Beyond 160000 the speed drops to 1, beyond 100000 to 8, and beyond 80000 to
			// 16, but only for units faster than that cap.
			if (this.UnitData.Player.Type == PlayerType.Player && this.ActionStatus == ActionStatus.Normal)
			{
				int rangeFromCenter = Mat.VeryBasicWrongRange(this.LocationCenter, Mat.ZeroPoint);
				if (rangeFromCenter > 160000 && this.EffectiveMoveSpeed > 1)
				{
					if (Mat.ApproxDistanceBetweenPointsFast(this.LocationCenter, Mat.ZeroPoint, 160000) > 160000)
					{
						this.EffectiveMoveSpeed = 1;
					}
				}
				else if (rangeFromCenter > 100000 && this.EffectiveMoveSpeed > 8)
				{
					if (Mat.ApproxDistanceBetweenPointsFast(this.LocationCenter, Mat.ZeroPoint, 100000) > 100000)
					{
						this.EffectiveMoveSpeed = 8;
					}
				}
				else if (rangeFromCenter > 80000 && this.EffectiveMoveSpeed > 16 && Mat.ApproxDistanceBetweenPointsFast(this.LocationCenter, Mat.ZeroPoint, 80000) > 80000)
				{
					this.EffectiveMoveSpeed = 16;
				}
			}
			// Acceleration steps up with speed. FastAndDangerous doubles both the thresholds and
			// the values, and Blitz quadruples them. A unit at speed 50 gets 3 in Normal, 4 in
			// FastAndDangerous and 4 in Blitz. Any other combat style leaves acceleration
			// unchanged.
			switch (Game.Instance.Options.CurrentCombatStyle)
			{
			case CombatStyle.Normal:
				if (this.EffectiveMoveSpeed >= 40)
				{
					this.EffectiveAcceleration = 3;
				}
				else if (this.EffectiveMoveSpeed >= 18)
				{
					this.EffectiveAcceleration = 2;
				}
				else
				{
					this.EffectiveAcceleration = 1;
				}
				break;
			case CombatStyle.FastAndDangerous:
				if (this.EffectiveMoveSpeed >= 80)
				{
					this.EffectiveAcceleration = 6;
				}
				else if (this.EffectiveMoveSpeed >= 36)
				{
					this.EffectiveAcceleration = 4;
				}
				else
				{
					this.EffectiveAcceleration = 2;
				}
				break;
			case CombatStyle.Blitz:
				if (this.EffectiveMoveSpeed >= 160)
				{
					this.EffectiveAcceleration = 12;
				}
				else if (this.EffectiveMoveSpeed >= 72)
				{
					this.EffectiveAcceleration = 8;
				}
				else
				{
					this.EffectiveAcceleration = 4;
				}
				break;
			}
		}
		// Auto-creating units gain at most one build point per game second, stamped in
		// LastRebuildGameSecond. This happens only while the buy queue is enabled and the game is
		// running rather than loading.
		if ((this.UnitData.Immutable.AutoCreatesInside.Count > 0 || this.UnitData.Immutable.AutoCreatesOneFromCategoryInside.Count > 0) && this.LastRebuildGameSecond < Game.Instance.GameSecond && IsDuringTheGameAndNotDuringLoad && this.IsBuyQueueEnabled)
		{
			bool shouldIncrement = true;
			// Units that build only on alerted planets count as active when the planet is held by
			// another team or is likely to reinforce.
			if (this.UnitData.Immutable.OnlyIncrementsBuildPointsWhenOnAlertedPlanet)
			{
				shouldIncrement = false;
				if (this.CurrentPlanet != null && !Player.AreSameTeam(this.UnitData.PlayerNumber, this.CurrentPlanet.ControllingPlayer))
				{
					shouldIncrement = true;
				}
				else if (this.CurrentPlanet != null && this.CurrentPlanet.IsLikelyToReinforce)
				{
					shouldIncrement = true;
				}
			}
			bool isActive = shouldIncrement;
			// Units that gain build points from damage get no points here over time. They still
			// stamp the second and may auto-create once their points are full.
			if (this.UnitData.Immutable.GainsBuildPointsWhenTakesDamage)
			{
				shouldIncrement = false;
			}
			if (isActive)
			{
				this.LastRebuildGameSecond = Game.Instance.GameSecond;
				// Points climb toward AutoCreateAtBuildPointCount and stop there. Creation is
				// attempted on each active second while that count is reached and
				// GetEffectiveMayAutoCreateUnit allows it.
				if (shouldIncrement && this.InternalBuildPoints < this.UnitData.AutoCreateAtBuildPointCount)
				{
					this.InternalBuildPoints++;
				}
				if (this.InternalBuildPoints >= this.UnitData.AutoCreateAtBuildPointCount && this.GetEffectiveMayAutoCreateUnit())
				{
					this.DoOneExecutionOfAutoCreatesInsideLogic(false, this.CurrentPlanet);
				}
			}
		}
		// Finite counter units reuse InternalBuildPoints as their shot stock.
		// LastRebuildGameSecond is shared, so a unit that already stamped this second in the
		// auto-create block does not reload in the same pass.
		if (this.UnitData.Immutable.NumberOfFiniteCounterReloadsPerSecond > 0 && this.LastRebuildGameSecond < Game.Instance.GameSecond && this.IsBuyQueueEnabled)
		{
			this.LastRebuildGameSecond = Game.Instance.GameSecond;
			// The maximum is the first nonzero value among missiles, lasers, shells and energy
			// shots.
			int maxCounterShots = this.UnitData.Immutable.MaxFiniteCounterMissiles;
			if (maxCounterShots == 0)
			{
				maxCounterShots = this.UnitData.Immutable.MaxFiniteCounterLasers;
			}
			if (maxCounterShots == 0)
			{
				maxCounterShots = this.UnitData.Immutable.MaxFiniteCounterShells;
			}
			if (maxCounterShots == 0)
			{
				maxCounterShots = this.UnitData.Immutable.MaxFiniteCounterEnergyShots;
			}
			// Reloads add the per-second amount and then clamp. With a maximum of 10 and 3 reloads
			// per second, 9 becomes 12 and is clamped to 10; at 10 or above nothing is added.
			if (this.InternalBuildPoints < maxCounterShots)
			{
				this.InternalBuildPoints += this.UnitData.Immutable.NumberOfFiniteCounterReloadsPerSecond;
				if (this.InternalBuildPoints > maxCounterShots)
				{
					this.InternalBuildPoints = maxCounterShots;
				}
			}
		}
		if (RecalculateFull)
		{
			// Force-field and exo-shield holders turn the field off when they are off-planet,
			// self-building, short of energy, have the buy queue off, are suppressed by cloak,
			// lack supply or are paralysed. Enemy old-style armor inhibitors also turn it off, and
			// so do AI force-field jammers on the planet unless GetIsOnPlayersTeam(8) holds.
			bool hasExoShield = this.UnitData.Immutable.ExoShieldShipType != ShipType.None;
			if (this.UnitData.Immutable.CreatesForceField || hasExoShield)
			{
				bool isForceFieldOn = true;
				if (this.CurrentPlanet == null || this.IsSelfBuilding || this.PlayerHasNegativeEnergy || !this.IsBuyQueueEnabled || this.GetEffectiveIsForcefieldSuppressedByCloak() || !this.HasSupply || this.ParalysisSeconds > 0)
				{
					isForceFieldOn = false;
				}
				if (isForceFieldOn && this.CurrentRollup != null && this.CurrentRollup.EnemyOldStylePlanetArmorInhibitors.Count > 0)
				{
					isForceFieldOn = false;
				}
				if (isForceFieldOn && this.CurrentPlanet != null && this.CurrentPlanet.FgAIForcefieldJammers.Count > 0 && !this.GetIsOnPlayersTeam(8))
				{
					isForceFieldOn = false;
				}
				// An exo-shield without a host searches its own rollup units, within
				// LoneUnitRadius2X plus 500, for a unit of its exo-shield ship type, and guards
				// the one returned.
				if (hasExoShield && this.GuardingObject == null)
				{
					ForegroundObject exoShieldHost = Configuration.ObjectCollidesWithSpecificShipTypeOfMineFromList(this.LocationCenter, this.UnitData.Immutable.LoneUnitRadius2X + 500, this.CurrentMyRollup.Units, this.UnitData.Immutable.ExoShieldShipType, this.UnitData.PlayerNumber, true);
					if (exoShieldHost != null)
					{
						this.SetGuardingObject(exoShieldHost, false);
					}
				}
				// On a state change the field is applied and the AI is flagged, along with the
				// exo-shield's host when there is one. When the field turns on, SetPosition is
				// called again with the current coordinates.
				if (isForceFieldOn != this.IsForceFieldOn)
				{
					this.SetIsForceFieldOn(isForceFieldOn);
					if (isForceFieldOn)
					{
						this.SetPosition(this.locationCenter.X, this.locationCenter.Y);
					}
					this.IsAIRefreshNeededNonSim = true;
					if (hasExoShield && this.GuardingObject != null)
					{
						this.GuardingObject.IsAIRefreshNeededNonSim = true;
					}
				}
			}
			// Command stations always have their field on, with the radius fixed at their
			// lone-unit radius.
			if (this.UnitData.Immutable.ShipType == ShipType.Command_Station)
			{
				this.SetIsForceFieldOn(true);
				this.CurrentForceFieldRadius = this.UnitData.Immutable.LoneUnitRadius;
			}
			// The armor boost works in doubled units: the unit's own count times two, plus two for
			// each allied planet armor booster in the rollup, capped at 2. One personal booster
			// gives 2, and so does one allied booster alone. Minor factions get 0, and any enemy
			// armor inhibitor forces -2.
			int armorBoostedCount = this.InternalArmorBoostedCount + this.InternalArmorBoostedCount;
			if (this.ActionStatus == ActionStatus.MinorFaction)
			{
				armorBoostedCount = 0;
			}
			else if (this.CurrentRollup != null)
			{
				if (this.CurrentRollup.EnemyOldStylePlanetArmorInhibitors.Count > 0 || this.CurrentRollup.EnemyNewStylePlanetArmorInhibitors.Count > 0)
				{
					armorBoostedCount = -2;
				}
				else if (this.CurrentRollup.AlliedPlanetArmorBoosters.Count > 0)
				{
					armorBoostedCount += this.CurrentRollup.AlliedPlanetArmorBoosters.Count + this.CurrentRollup.AlliedPlanetArmorBoosters.Count;
				}
			}
			if (armorBoostedCount > 2)
			{
				armorBoostedCount = 2;
			}
			if (this.EffectiveArmorBoostedCount != armorBoostedCount)
			{
				this.EffectiveArmorBoostedCount = armorBoostedCount;
				this.IsAIRefreshNeededNonSim = true;
			}
			// The munitions boost adds one for each allied inter-planet munitions unit in the
			// rollup, capped at MaximumPersonalMunitionsBoost. The AI is flagged only when the
			// value changes.
			FInt internalMunitionsBoostedAmount = this.InternalMunitionsBoostedAmount;
			if (this.CurrentRollup != null && this.CurrentRollup.AlliedInterPlanetMunitions.Count > 0)
			{
				internalMunitionsBoostedAmount += this.CurrentRollup.AlliedInterPlanetMunitions.Count;
			}
			if (internalMunitionsBoostedAmount > this.UnitData.Immutable.MaximumPersonalMunitionsBoost)
			{
				internalMunitionsBoostedAmount = this.UnitData.Immutable.MaximumPersonalMunitionsBoost;
			}
			if (this.EffectiveMunitionsBoostedAmount != internalMunitionsBoostedAmount)
			{
				this.EffectiveMunitionsBoostedAmount = internalMunitionsBoostedAmount;
				this.IsAIRefreshNeededNonSim = true;
			}
			// For non-AI players after a resource event, affected units are marked as lacking
			// energy once the player's net energy ignoring buffer falls below -30000; exactly
			// -30000 still counts as enough.
			if (this.UnitData.Player.Type != PlayerType.AI && this.UnitData.Player.HasHadResourceEvent && this.ActionStatus == ActionStatus.Normal)
			{
				if (this.UnitData.Player.GetNetEnergyIgnoringBuffer() < -30000 && !this.UnitData.Immutable.IsUnaffectedByNegativeEnergy)
				{
					this.PlayerHasNegativeEnergy = true;
				}
				else
				{
					this.PlayerHasNegativeEnergy = false;
				}
			}
			// Camouflage is on only while the unit stands still, its attack has recharged, it can
			// move, and it does not teleport. The cloaking branch above reads this value on the
			// next full pass.
			if (this.UnitData.Immutable.UsesCamouflageWhenNotMoving || (this.UnitData.Player.AITypeData.GetsCamouflagerLogic && !this.UnitData.Immutable.ImmuneToCamouflaging))
			{
				this.IsCamouflaged = (!this.IsMoving && this.AttackRechargeSeconds <= 0 && this.EffectiveMoveSpeed > 0 && !this.UnitData.Immutable.UsesTeleportation);
			}
			// Units not in normal status always have supply. Otherwise, units that need supply, or
			// need it to operate once built, take the planet's supply state. Without a rollup,
			// HasSupply keeps its previous value.
			if (this.CurrentRollup != null)
			{
				if (this.ActionStatus != ActionStatus.Normal)
				{
					this.HasSupply = true;
				}
				else if (this.UnitData.Immutable.RequiresSupply)
				{
					this.HasSupply = this.CurrentRollup.PlanetHasSupply;
				}
				else if (this.UnitData.Immutable.RequiresSupplyToOperate && !this.IsSelfBuilding)
				{
					this.HasSupply = this.CurrentRollup.PlanetHasSupply;
				}
				else
				{
					this.HasSupply = true;
				}
			}
			// The boost loops walk their lists by index and step back after each RemoveAt, so the
			// element shifted into the freed slot is not skipped. A munitions range of 100000 or
			// more skips the distance test, so only death, removal or a planet change ends that
			// boost. Ending it sets the target's munitions amount straight to zero.
			if (this.MunitionsBoostObjects != null && this.MunitionsBoostObjects.Count > 0)
			{
				for (int j = 0; j < this.MunitionsBoostObjects.Count; j++)
				{
					ForegroundObject munitionsTarget = this.MunitionsBoostObjects[j];
					if (munitionsTarget.Health <= 0 || munitionsTarget.ToBeRemoved || munitionsTarget.CurrentPlanet != this.CurrentPlanet || (this.UnitData.Immutable.MunitionsBoostRange < 100000 && Mat.ApproxDistanceBetweenPointsFast(this.LocationCenter, munitionsTarget.LocationCenter, this.UnitData.Immutable.MunitionsBoostRange) > this.UnitData.Immutable.MunitionsBoostRange))
					{
						this.MunitionsBoostObjects.RemoveAt(j);
						munitionsTarget.InternalMunitionsBoostedAmount = Mat.Zero;
						j--;
					}
				}
			}
			// Dropping an armor target decrements its count, taking away this booster's share, and
			// flags its AI.
			if (this.ArmorBoostObjects != null && this.ArmorBoostObjects.Count > 0)
			{
				for (int k = 0; k < this.ArmorBoostObjects.Count; k++)
				{
					ForegroundObject armorTarget = this.ArmorBoostObjects[k];
					if (armorTarget.Health <= 0 || armorTarget.ToBeRemoved || armorTarget.CurrentPlanet != this.CurrentPlanet || Mat.ApproxDistanceBetweenPointsFast(this.LocationCenter, armorTarget.LocationCenter, this.UnitData.Immutable.ShieldBoostRange) > this.UnitData.Immutable.ShieldBoostRange)
					{
						this.ArmorBoostObjects.RemoveAt(k);
						armorTarget.InternalArmorBoostedCount--;
						armorTarget.IsAIRefreshNeededNonSim = true;
						k--;
					}
				}
			}
			// Targets still in range get CloakingNoneSeconds cleared on each full pass, which lets
			// the cloaking branch above give them Full cloaking.
			if (this.CloakingBoostObjects != null && this.CloakingBoostObjects.Count > 0)
			{
				for (int l = 0; l < this.CloakingBoostObjects.Count; l++)
				{
					ForegroundObject cloakingTarget = this.CloakingBoostObjects[l];
					if (cloakingTarget.Health <= 0 || cloakingTarget.ToBeRemoved || cloakingTarget.CurrentPlanet != this.CurrentPlanet || Mat.ApproxDistanceBetweenPointsFast(this.LocationCenter, cloakingTarget.LocationCenter, this.UnitData.Immutable.CloakingBoostRange) > this.UnitData.Immutable.CloakingBoostRange)
					{
						this.CloakingBoostObjects.RemoveAt(l);
						l--;
					}
					else
					{
						cloakingTarget.CloakingNoneSeconds = 0;
					}
				}
			}
			// Incoming shot damage is rebuilt at most once per game second. Counter shots and
			// shots being countered are ignored. Other shots are cleared, marked removed and taken
			// off the list when they are on another planet or already removed, are aimed at
			// neither this unit nor its blocking force field, or have a
			// LastShotObjectToKillSetGameSecond below 3.
			if (this.LastTotalIncomingShotDamageSetGameSecond < Game.Instance.GameSecond)
			{
				this.LastTotalIncomingShotDamageSetGameSecond = Game.Instance.GameSecond;
				this.SniperIncomingShotDamage = 0;
				this.NonSniperIncomingShotDamage = 0;
				this.IncomingEngineDamage = 0;
				if (this.TargetedByShots != null)
				{
					for (int m = 0; m < this.TargetedByShots.Count; m++)
					{
						OtherObject shot = this.TargetedByShots[m];
						if (!shot.MobileData.ShotData.IsCounterShot && !shot.MobileData.ShotData.IsShotBeingCountered)
						{
							if (shot.CurrentPlanet != this.CurrentPlanet || shot.ToBeRemoved || ((shot.MobileData.ShotData.FGObjectToKill != this && shot.MobileData.ShotData.ShotBlockedForceField != this) || shot.MobileData.ShotData.LastShotObjectToKillSetGameSecond < 3))
							{
								shot.SetShotObjectToKill(null, null, false, 0, 0, null);
								shot.ToBeRemoved = true;
								if (this.TargetedByShots.Contains(shot))
								{
									this.TargetedByShots.Remove(shot);
								}
								m--;
							}
							else
							{
								// Shots with an attack range above SNIPER_SHOT_RANGE_THRESHOLD add
								// to sniper damage and the rest to non-sniper damage; engine
								// damage is summed for both.
								if (shot.MobileData.ShotData.ShotAttackRange > OtherObject.SNIPER_SHOT_RANGE_THRESHOLD)
								{
									this.SniperIncomingShotDamage += shot.MobileData.ShotData.ShotDamage;
								}
								else
								{
									this.NonSniperIncomingShotDamage += shot.MobileData.ShotData.ShotDamage;
								}
								this.IncomingEngineDamage += shot.MobileData.ShotData.ShotEngineDamage;
							}
						}
					}
				}
				// Called only in a pass where the incoming totals were just rebuilt.
				this.RecalculateHealthAfter();
			}
			// A protection link is dropped when the protector has died, been removed, changed
			// planet, or no longer covers this unit within its force-field or counter radius. The
			// human-only attack-reducing field is checked first and also clears
			// ProtectingForceField when both point at it, so the next check skips that case.
			if (this.ProtectingHumanOnlyAttackReducingForceField != null && (this.ProtectingHumanOnlyAttackReducingForceField.Health <= 0 || this.ProtectingHumanOnlyAttackReducingForceField.ToBeRemoved || this.ProtectingHumanOnlyAttackReducingForceField.CurrentPlanet != this.CurrentPlanet || !Mat.BasicRangeCheck(this.LocationCenter, this.ProtectingHumanOnlyAttackReducingForceField.LocationCenter, this.ProtectingHumanOnlyAttackReducingForceField.CurrentForceFieldRadius)))
			{
				if (this.ProtectingForceField == this.ProtectingHumanOnlyAttackReducingForceField)
				{
					this.ProtectingForceField = null;
				}
				this.ProtectingHumanOnlyAttackReducingForceField = null;
				// Units flagged to retry protections ask for an immediate retry after losing
				// either force-field link.
				if (this.UnitData.Immutable.RetryProtectionsImmediatelyAfterLosingForcefieldProtections)
				{
					this.NeedsToRetryProtectionsRegardlessOfPerformanceImpact = true;
				}
			}
			if (this.ProtectingForceField != null && this.ProtectingForceField != this.ProtectingHumanOnlyAttackReducingForceField && (this.ProtectingForceField.Health <= 0 || this.ProtectingForceField.ToBeRemoved || this.ProtectingForceField.CurrentPlanet != this.CurrentPlanet || !Mat.BasicRangeCheck(this.LocationCenter, this.ProtectingForceField.LocationCenter, this.ProtectingForceField.CurrentForceFieldRadius)))
			{
				this.ProtectingForceField = null;
				if (this.UnitData.Immutable.RetryProtectionsImmediatelyAfterLosingForcefieldProtections)
				{
					this.NeedsToRetryProtectionsRegardlessOfPerformanceImpact = true;
				}
			}
			// An exo-shield reference is cleared only on death or removal, with no planet or range
			// check.
			if (this.CurrentExoShield != null && (this.CurrentExoShield.Health <= 0 || this.CurrentExoShield.ToBeRemoved))
			{
				this.CurrentExoShield = null;
			}
			if (this.ProtectingCounterMissile != null && (this.ProtectingCounterMissile.Health <= 0 || this.ProtectingCounterMissile.ToBeRemoved || this.ProtectingCounterMissile.CurrentPlanet != this.CurrentPlanet || !Mat.BasicRangeCheck(this.LocationCenter, this.ProtectingCounterMissile.LocationCenter, this.ProtectingCounterMissile.UnitData.Immutable.CounterShooterRadius)))
			{
				this.ProtectingCounterMissile = null;
			}
			// Finite counters use the same step-back removal as the boost lists.
			if (this.ProtectingFiniteCounters != null && this.ProtectingFiniteCounters.Count > 0)
			{
				for (int n = 0; n < this.ProtectingFiniteCounters.Count; n++)
				{
					ForegroundObject finiteCounter = this.ProtectingFiniteCounters[n];
					if (finiteCounter.Health <= 0 || finiteCounter.ToBeRemoved || finiteCounter.CurrentPlanet != this.CurrentPlanet || !Mat.BasicRangeCheck(this.LocationCenter, finiteCounter.LocationCenter, finiteCounter.UnitData.Immutable.CounterShooterRadius))
					{
						this.ProtectingFiniteCounters.RemoveAt(n);
						n--;
					}
				}
			}
			if (this.ProtectingCounterDarkMatter != null && (this.ProtectingCounterDarkMatter.Health <= 0 || this.ProtectingCounterDarkMatter.ToBeRemoved || this.ProtectingCounterDarkMatter.CurrentPlanet != this.CurrentPlanet || !Mat.BasicRangeCheck(this.LocationCenter, this.ProtectingCounterDarkMatter.LocationCenter, this.ProtectingCounterDarkMatter.UnitData.Immutable.CounterShooterRadius)))
			{
				this.ProtectingCounterDarkMatter = null;
			}
			if (this.ProtectingCounterSniper != null && (this.ProtectingCounterSniper.Health <= 0 || this.ProtectingCounterSniper.ToBeRemoved || this.ProtectingCounterSniper.CurrentPlanet != this.CurrentPlanet || !Mat.BasicRangeCheck(this.LocationCenter, this.ProtectingCounterSniper.LocationCenter, this.ProtectingCounterSniper.UnitData.Immutable.CounterShooterRadius)))
			{
				this.ProtectingCounterSniper = null;
			}
			if (this.ProtectingLaserReducer != null && (this.ProtectingLaserReducer.Health <= 0 || this.ProtectingLaserReducer.ToBeRemoved || this.ProtectingLaserReducer.CurrentPlanet != this.CurrentPlanet || !Mat.BasicRangeCheck(this.LocationCenter, this.ProtectingLaserReducer.LocationCenter, this.ProtectingLaserReducer.UnitData.Immutable.CounterShooterRadius)))
			{
				this.ProtectingLaserReducer = null;
			}
			if (this.ProtectingCounterAll != null && (this.ProtectingCounterAll.Health <= 0 || this.ProtectingCounterAll.ToBeRemoved || this.ProtectingCounterAll.CurrentPlanet != this.CurrentPlanet || !Mat.BasicRangeCheck(this.LocationCenter, this.ProtectingCounterAll.LocationCenter, this.ProtectingCounterAll.UnitData.Immutable.CounterShooterRadius)))
			{
				this.ProtectingCounterAll = null;
			}
			if (this.ProtectingDecoyMissile != null && (this.ProtectingDecoyMissile.Health <= 0 || this.ProtectingDecoyMissile.ToBeRemoved || this.ProtectingDecoyMissile.CurrentPlanet != this.CurrentPlanet || !Mat.BasicRangeCheck(this.LocationCenter, this.ProtectingDecoyMissile.LocationCenter, this.ProtectingDecoyMissile.UnitData.Immutable.CounterShooterRadius)))
			{
				this.ProtectingDecoyMissile = null;
			}
			if (this.ProtectingDecoyLaser != null && (this.ProtectingDecoyLaser.Health <= 0 || this.ProtectingDecoyLaser.ToBeRemoved || this.ProtectingDecoyLaser.CurrentPlanet != this.CurrentPlanet || !Mat.BasicRangeCheck(this.LocationCenter, this.ProtectingDecoyLaser.LocationCenter, this.ProtectingDecoyLaser.UnitData.Immutable.CounterShooterRadius)))
			{
				this.ProtectingDecoyLaser = null;
			}
			// Once more than the configured number of seconds have passed since the unit came into
			// existence, it destroys its current planet, and then its own health is set to 0.
			if (this.UnitData.Immutable.PlanetOnlyNuclearExplosionAfterSeconds > 0 && Game.Instance.GameSecond - this.ExistedSinceGameSecond > this.UnitData.Immutable.PlanetOnlyNuclearExplosionAfterSeconds && this.CurrentPlanet != null)
			{
				// CurrentPlanet is known to be set here.
				this.CurrentPlanet.DestroyPlanet(true, true, false, false, false);
				this.SetHealth(0, false, false, false, null);
			}
			// Human-owned normal scouts refresh the planet's scouted time on every full pass. The
			// intel sound plays only the first time, while LastScoutedGameSecond is still
			// negative.
			if (this.CurrentPlanet != null && this.UnitData.Player.Type != PlayerType.AI && this.ActionStatus == ActionStatus.Normal && this.UnitData.Immutable.IsScout)
			{
				if (this.CurrentPlanet.LastScoutedGameSecond < 0)
				{
					Game.Instance.PlaySound("NewPlanetIntel", SoundType.Interface);
				}
				this.CurrentPlanet.LastScoutedGameSecond = Game.Instance.GameSecond;
				if (!this.CurrentPlanet.HasEverBeenSeen)
				{
					this.CurrentPlanet.HasEverBeenSeen = true;
				}
			}
			// At full health a unit may turn into its BecomesAtFullHealth type. A human player
			// needs enough net energy after buffer for the new type; AI units need to auto-assist
			// construction; other player types are always allowed. The host requests the change on
			// each full pass while these conditions hold.
			if (this.UnitData.Immutable.BecomesAtFullHealth != ForegroundObjectType.None && this.Health >= this.UnitData.MaxHealth)
			{
				bool mayMetamorphose = true;
				if (this.UnitData.Player.Type == PlayerType.Player)
				{
					ForegroundUnitType becomesUnitType = this.UnitData.Player.UnitTypes[(int)this.UnitData.Immutable.BecomesAtFullHealth];
					if (becomesUnitType.EnergyUse > 0 && becomesUnitType.EnergyUse > this.UnitData.Player.GetNetEnergyMinusBuffer())
					{
						mayMetamorphose = false;
					}
				}
				else if (this.UnitData.Player.Type == PlayerType.AI && !this.UnitData.Immutable.AIAutomaticallyAssistsConstruction)
				{
					mayMetamorphose = false;
				}
				if (Game.Instance.IsGameHostNonSim && mayMetamorphose)
				{
					GameCommand metamorphoseCommand = GameCommand.Create(GameCommandType.MetamorphoseUnit, false);
					metamorphoseCommand.Fill(new object[]
					{
						-1,
						this.FGObjectNumber
					});
					Game.Instance.RequestGameCommand(metamorphoseCommand);
				}
			}
			// Once it has finished building, the unit removes itself. The host then requests
			// BuildLimitedToCount units of the limited type at its spot, or one unit when that
			// count is 1 or less.
			if (this.UnitData.Immutable.AutoBuildsLimitedToTypeWhenComplete && !this.IsSelfBuilding)
			{
				this.ToBeRemoved = true;
				this.SetHealth(0, false, false, false, null);
				if (Game.Instance.IsGameHostNonSim && this.UnitData.Immutable.BuildLimitedToType != ForegroundObjectType.None)
				{
					int buildCount = 1;
					if (this.UnitData.Immutable.BuildLimitedToCount > 1)
					{
						buildCount = this.UnitData.Immutable.BuildLimitedToCount;
					}
					for (int buildIndex = 0; buildIndex < buildCount; buildIndex++)
					{
						GameCommand buildCommand = GameCommand.Create(GameCommandType.AIBuyShip, false);
						buildCommand.Fill(new object[]
						{
							-1,
							(int)this.UnitData.Immutable.BuildLimitedToType,
							this.UnitData.PlayerNumber,
							this.CurrentPlanet.PlanetNumber,
							this.LocationCenter.X,
							this.LocationCenter.Y,
							-33
						});
						Game.Instance.RequestGameCommand(buildCommand);
					}
				}
			}
			// An AI eye is triggered when enemy human units outnumber twice the allied units,
			// provided the unit is on a planet and the warp grid is up. 25 enemies against 10
			// allies trigger it with an excess of 5, while 20 against 10 do not. overThreshold is
			// computed even when untriggered and can then be zero or negative.
			if (this.UnitData.Immutable.AIEyeBehaviorType != AIEyeBehaviorType.None && RecalculateFull && !Game.Instance.IsExportingUnitRelativeChart)
			{
				bool isTriggered = this.CurrentPlanet != null && this.CurrentRollup != null && !MinorFactionLogic_ShowdownDevices.Instance.GetIsWarpGridShutDown() && this.CurrentRollup.EnemyHumanUnits.Count > this.CurrentRollup.AlliedUnits.Count + this.CurrentRollup.AlliedUnits.Count;
				int overThreshold = (this.CurrentRollup != null) ? (this.CurrentRollup.EnemyHumanUnits.Count - (this.CurrentRollup.AlliedUnits.Count + this.CurrentRollup.AlliedUnits.Count)) : 0;
				if (this.UnitData.Immutable.AIEyeBehaviorType.Contains(AIEyeBehaviorType.StandardSpawning) && isTriggered)
				{
					// Standard spawning sets a strength budget of excess × base strength / 2,
					// where base strength comes from the unit type at index 1. Each spawned unit
					// is capped at the smaller of twice the base and the whole budget. With base
					// 100 and excess 5, the budget is 250 and the per-unit cap is 200.
					FInt baseStrength = this.UnitData.Player.UnitTypes[1].StrengthIgnoringMark;
					FInt strengthToSpawn = (FInt)overThreshold;
					strengthToSpawn *= baseStrength;
					strengthToSpawn /= (FInt)2;
					FInt maxUnitStrength = baseStrength * (FInt)2;
					if (maxUnitStrength > strengthToSpawn)
					{
						maxUnitStrength = strengthToSpawn;
					}
					// AI tech plus one selects the category: 1 to 4 map to their own index, and
					// anything else uses index 17.
					int spawnTechLevel = this.UnitData.Player.AITechLevel + 1;
					Buy buyCategory = null;
					switch (spawnTechLevel)
					{
					case 1:
						buyCategory = this.UnitData.Player.AIBuyCategoriesBase[1];
						break;
					case 2:
						buyCategory = this.UnitData.Player.AIBuyCategoriesBase[2];
						break;
					case 3:
						buyCategory = this.UnitData.Player.AIBuyCategoriesBase[3];
						break;
					case 4:
						buyCategory = this.UnitData.Player.AIBuyCategoriesBase[4];
						break;
					default:
						buyCategory = this.UnitData.Player.AIBuyCategoriesBase[17];
						break;
					}
					if (buyCategory != null && buyCategory.SubTypes.Count > 0)
					{
						ForegroundUnitType candidateType = null;
						// Random picks from the category are spent against the budget until it is
						// used up. A pick stronger than the per-unit cap counts as a failed
						// attempt, and 100 failures in a row end the loop. A success resets the
						// counter, and the last pick can push the budget below zero.
						int maxAttempts = 100;
						int attemptsLeft = maxAttempts;
						while (strengthToSpawn > Mat.Zero)
						{
							candidateType = this.UnitData.Player.UnitTypes[(int)buyCategory.SubTypes[Game.Instance.GameRandomSim.Next(0, buyCategory.SubTypes.Count)]];
							FInt candidateStrength = candidateType.StrengthIgnoringMark;
							if (candidateStrength > maxUnitStrength)
							{
								attemptsLeft--;
								if (attemptsLeft <= 0)
								{
									break;
								}
							}
							else
							{
								strengthToSpawn -= candidateStrength;
								if (Game.Instance.IsGameHostNonSim)
								{
									GameCommand spawnCommand = GameCommand.Create(GameCommandType.AIBuyShip, false);
									spawnCommand.Fill(new object[]
									{
										-1,
										(int)candidateType.Immutable.Type,
										this.UnitData.PlayerNumber,
										this.CurrentPlanet.PlanetNumber,
										this.LocationCenter.X,
										this.LocationCenter.Y,
										-38
									});
									Game.Instance.RequestGameCommand(spawnCommand);
								}
								// The planet's auto-spawn record is updated on every machine for
								// each spawned unit.
								this.CurrentPlanet.LocalPlayerLastAutoSpawnedNonSim = Game.Instance.GameSecond;
								this.CurrentPlanet.LocalPlayerLastAutoSpawnTypeNonSim = this.UnitData.Immutable.Type;
								this.CurrentPlanet.LocalPlayerLastAutoSpawnHowFarOverThreshold = overThreshold;
								attemptsLeft = maxAttempts;
							}
						}
					}
				}
				// Eyes that stand down keep their buy queue enabled only while triggered.
				if (this.UnitData.Immutable.AIEyeBehaviorType.Contains(AIEyeBehaviorType.StandsDownWhenNotTriggered))
				{
					this.IsBuyQueueEnabled = isTriggered;
					if (isTriggered)
					{
						this.CurrentPlanet.LocalPlayerLastAutoSpawnedNonSim = Game.Instance.GameSecond;
						this.CurrentPlanet.LocalPlayerLastAutoSpawnTypeNonSim = this.UnitData.Immutable.Type;
						this.CurrentPlanet.LocalPlayerLastAutoSpawnHowFarOverThreshold = overThreshold;
						switch (this.UnitData.Immutable.Type)
						{
						// A nuclear eye whose ability has recharged raises AI progression by 50
						// and destroys its planet, then starts its recharge.
						case ForegroundObjectType.NuclearEye:
							if (this.CurrentPlanet != null && this.AbilityRechargeSeconds <= 0)
							{
								Player.IncrementAIProgression(50, Language.Current.GetValue("AIPChangeDescription_DetonationOf") + " " + this.UnitData.Immutable.ShortName);
								this.CurrentPlanet.DestroyPlanet(true, true, true, true, true);
								this.SetAbilityRecharge(false);
							}
							break;
						case ForegroundObjectType.ThreateningEye:
							if (this.CurrentPlanet != null && this.AbilityRechargeSeconds <= 0)
							{
								// temp_EligibleSpawnTargets is shared scratch storage, cleared
								// before and after use. It gathers the command stations on this
								// eye's team across all planets.
								temp_EligibleSpawnTargets.Clear();
								Planet planet = null;
								for (int planetIndex = 0; planetIndex < Game.Instance.planets.Count; planetIndex++)
								{
									planet = Game.Instance.planets[planetIndex];
									if (planet.OrbitalCommandStation != null && planet.OrbitalCommandStation.CurrentPlanet != null && Player.AreSameTeam(this.UnitData.PlayerNumber, planet.OrbitalCommandStation.UnitData.PlayerNumber))
									{
										temp_EligibleSpawnTargets.Add(planet.OrbitalCommandStation);
									}
								}
								if (temp_EligibleSpawnTargets.Count > 0)
								{
									planet = this.CurrentPlanet;
									Buy threatCategory = null;
									// The threat tech level is AI tech plus one, clamped to 1 to
									// 5, and forced to 5 on core AI planets and player home
									// planets.
									int threatTechLevel = this.UnitData.Player.AITechLevel + 1;
									if (planet.IsCoreAIPlanet || planet.PlayerHomePlanet >= 0)
									{
										threatTechLevel = 5;
									}
									if (threatTechLevel > 5)
									{
										threatTechLevel = 5;
									}
									if (threatTechLevel < 1)
									{
										threatTechLevel = 1;
									}
									switch (threatTechLevel)
									{
									case 1:
										threatCategory = this.UnitData.Player.AIBuyCategoriesBase[1];
										break;
									case 2:
										threatCategory = this.UnitData.Player.AIBuyCategoriesBase[2];
										break;
									case 3:
										threatCategory = this.UnitData.Player.AIBuyCategoriesBase[3];
										break;
									case 4:
										threatCategory = this.UnitData.Player.AIBuyCategoriesBase[4];
										break;
									case 5:
										threatCategory = this.UnitData.Player.AIBuyCategoriesBase[17];
										break;
									}
									if (threatCategory != null && threatCategory.SubTypes.Count > 0)
									{
										// The unit count is AI difficulty ×
										// OLD_TARGET_LIST_THRESHOLD_IN_SECONDS × handicap
										// multiplier, divided by the picked type's strength and
										// truncated, with a minimum of one. All of them spawn at
										// one randomly chosen allied command station.
										FInt spawnStrength = this.UnitData.Player.AIDifficulty * OLD_TARGET_LIST_THRESHOLD_IN_SECONDS * this.UnitData.Player.GetHandicapMultiplier(false);
										ForegroundObjectType spawnType = threatCategory.SubTypes[Game.Instance.GameRandomSim.Next(0, threatCategory.SubTypes.Count)];
										ForegroundUnitType spawnUnitType = this.UnitData.Player.UnitTypes[(int)spawnType];
										spawnStrength /= spawnUnitType.StrengthIgnoringMark;
										int spawnCount = spawnStrength.IntValue;
										if (spawnCount < 1)
										{
											spawnCount = 1;
										}
										ForegroundObject spawnTarget = temp_EligibleSpawnTargets[Game.Instance.GameRandomSim.Next(0, temp_EligibleSpawnTargets.Count)];
										for (int spawnIndex = 0; spawnIndex < spawnCount; spawnIndex++)
										{
											if (Game.Instance.IsGameHostNonSim)
											{
												GameCommand threatCommand = GameCommand.Create(GameCommandType.AIBuyShip, false);
												threatCommand.Fill(new object[]
												{
													-1,
													(int)spawnType,
													this.UnitData.PlayerNumber,
													spawnTarget.CurrentPlanet.PlanetNumber,
													spawnTarget.LocationCenter.X,
													spawnTarget.LocationCenter.Y,
													-570
												});
												Game.Instance.RequestGameCommand(threatCommand);
											}
										}
									}
								}
								temp_EligibleSpawnTargets.Clear();
								this.SetAbilityRecharge(false);
							}
							break;
						}
					}
				}
			}
			// Bugspray fires when more than 40 live bugs in this planet's list are off this unit's
			// team: 41 trigger it and 40 do not. It then kills every live bug in the list,
			// whatever its team, and posts a local message.
			if (this.UnitData.Immutable.IsBugsprayerForBugsprayPurposes && this.CurrentPlanet != null)
			{
				int enemyBugCount = 0;
				for (int bugIndex = 0; bugIndex < this.CurrentPlanet.FgBugsForBugsprayPurposesUnits.Count; bugIndex++)
				{
					ForegroundObject bug = this.CurrentPlanet.FgBugsForBugsprayPurposesUnits[bugIndex];
					if (!bug.GetIsOnPlayersTeam(this.UnitData.PlayerNumber))
					{
						if (bug.Health > 0 && !bug.ToBeRemoved)
						{
							enemyBugCount++;
						}
					}
				}
				if (enemyBugCount > 40)
				{
					for (int sprayIndex = 0; sprayIndex < this.CurrentPlanet.FgBugsForBugsprayPurposesUnits.Count; sprayIndex++)
					{
						ForegroundObject sprayedBug = this.CurrentPlanet.FgBugsForBugsprayPurposesUnits[sprayIndex];
						if (sprayedBug.Health > 0 && !sprayedBug.ToBeRemoved)
						{
							sprayedBug.SetHealth(0, false, false, true, null);
							sprayedBug.Die(DeathCause.BugSpray, this);
						}
					}
					ZenmevelGUIManager.Instance.AddLocalMessage(string.Format(Language.Current.GetValue("AIDeployedBugspray"), this.CurrentPlanet.Name), ColorMath.LightRed);
				}
			}
			ForegroundObjectType type = this.UnitData.Immutable.Type;
			switch (type)
			{
			case ForegroundObjectType.AICoreRaidEngineGuardPost:
			case ForegroundObjectType.RaidEngine:
			case ForegroundObjectType.OneShotRaidEngineNoAIP:
			case ForegroundObjectType.RaidEye:
			case ForegroundObjectType.CoreRaidEye:
				// These raid types do nothing while loading. Otherwise they need a planet, a
				// working warp grid, a recharged ability, a game second past 60, and no chart
				// export in progress.
				if (!IsDuringTheGameAndNotDuringLoad)
				{
					break;
				}
				if (this.CurrentPlanet != null && !MinorFactionLogic_ShowdownDevices.Instance.GetIsWarpGridShutDown() && this.AbilityRechargeSeconds <= 0 && !Game.Instance.IsExportingUnitRelativeChart && Game.Instance.GameSecond > 60)
				{
					bool raidLaunched = false;
					// The raid tech level is the higher of the AI tech level and the planet's
					// original AI tech level. It is forced to 5 on home planets, on core AI
					// planets, and for the core raid guard post.
					int techLevel = this.UnitData.Player.AITechLevel;
					if (this.CurrentPlanet.AIOriginalTechLevel > techLevel)
					{
						techLevel = (int)this.CurrentPlanet.AIOriginalTechLevel;
					}
					if (this.CurrentPlanet.PlayerHomePlanet >= 0 || this.CurrentPlanet.IsCoreAIPlanet || this.UnitData.Immutable.Type == ForegroundObjectType.AICoreRaidEngineGuardPost)
					{
						techLevel = 5;
					}
					// Linked planets are considered only for units with no AI eye behavior, and
					// the first non-off-road linked planet that qualifies gets the raid. A planet
					// without an AI command station qualifies at once. An AI-held one needs an
					// enemy human military unit in normal status in its rollup at index 1.
					bool checkLinkedPlanets = this.UnitData.Immutable.AIEyeBehaviorType == AIEyeBehaviorType.None;
					if (checkLinkedPlanets)
					{
						for (int linkedIndex = 0; linkedIndex < this.CurrentPlanet.LinkedPlanets.Count; linkedIndex++)
						{
							Planet linkedPlanet = this.CurrentPlanet.LinkedPlanets[linkedIndex];
							if (!linkedPlanet.IsOffroad)
							{
								if (linkedPlanet.OrbitalCommandStation != null && linkedPlanet.OrbitalCommandStation.UnitData.Player.Type == PlayerType.AI)
								{
									List<ForegroundObject> linkedEnemies = linkedPlanet.TeamUnits[1].EnemyHumanMilitaryUnits;
									if (linkedEnemies.Count < 1)
									{
										continue;
									}
									bool hasActiveEnemy = false;
									for (int enemyIndex = 0; enemyIndex < linkedEnemies.Count; enemyIndex++)
									{
										if (linkedEnemies[enemyIndex].ActionStatus == ActionStatus.Normal)
										{
											hasActiveEnemy = true;
											break;
										}
									}
									if (!hasActiveEnemy)
									{
										continue;
									}
								}
								FInt waveSizeFactor = (this.UnitData.Immutable.Type == ForegroundObjectType.AICoreRaidEngineGuardPost) ? FInt.FromParts(2, 0) : FInt.FromParts(2, 0);
								bool logWave = false;
								if (Game.Instance.GameSettings.EnableAdvancedLogging)
								{
									Configuration.WriteToInfoFile("LogicLog_AIMechanic_Waves_MainThread.txt", string.Concat(new object[]
									{
										"Triggering ",
										this.UnitData.Immutable.Type,
										" for linked planet ",
										linkedPlanet.Name,
										", wave size factor: ",
										waveSizeFactor.ReadableString,
										" ; Game Time: ",
										Configuration.ToTimespanString(Game.Instance.GameSecond)
									}));
									logWave = true;
								}
								// raidLaunched is set on every machine, so the death or recharge
								// below happens everywhere even though only the host creates the
								// wave.
								raidLaunched = true;
								if (Game.Instance.IsGameHostNonSim)
								{
									StringBuilder waveLog = null;
									if (logWave)
									{
										waveLog = new StringBuilder();
									}
									// The wave arrives 60 seconds from now with strength 2 × base
									// wave strength × a player multiplier. The multiplier is one
									// plus each human player or extra homeworld beyond the first,
									// so three counted gives 3. Log text is collected only when
									// advanced logging is on.
									FInt playerCountMultiplier = Mat.One;
									if (Game.Instance.Options.TotalHumanPlayerPlusExtraHomeworldsCount > 1)
									{
										playerCountMultiplier += Game.Instance.Options.TotalHumanPlayerPlusExtraHomeworldsCount - 1;
									}
									WaveLogic.CreateWaveToPlanet(this.UnitData.Player, linkedPlanet, this.CurrentPlanet, Game.Instance.GameSecond + 60, this.UnitData.Player.AIProgressionLevelEffective, techLevel, waveSizeFactor * this.UnitData.Player.GetBaseWaveStrength(null) * playerCountMultiplier, ForegroundObjectType.None, false, this.UnitData.Immutable.ShortName, WaveOverrideType.NoOverride, true, waveLog);
								}
								break;
							}
						}
					}
					// Without a linked target, the raid hits its own planet under any of these
					// conditions: more than one enemy human military unit, no command station, a
					// non-AI station, or any such enemy in normal status.
					if (!raidLaunched)
					{
						List<ForegroundObject> ownEnemies = this.CurrentPlanet.TeamUnits[1].EnemyHumanMilitaryUnits;
						bool shouldAttackOwnPlanet = ownEnemies.Count > 1 || this.CurrentPlanet.OrbitalCommandStation == null || this.CurrentPlanet.OrbitalCommandStation.UnitData.Player.Type != PlayerType.AI;
						if (!shouldAttackOwnPlanet)
						{
							for (int ownIndex = 0; ownIndex < ownEnemies.Count; ownIndex++)
							{
								if (ownEnemies[ownIndex].ActionStatus == ActionStatus.Normal)
								{
									shouldAttackOwnPlanet = true;
									break;
								}
							}
						}
						if (shouldAttackOwnPlanet)
						{
							FInt ownWaveSizeFactor = (this.UnitData.Immutable.Type == ForegroundObjectType.AICoreRaidEngineGuardPost) ? FInt.FromParts(2, 0) : FInt.FromParts(2, 0);
							bool logOwnWave = false;
							if (Game.Instance.GameSettings.EnableAdvancedLogging)
							{
								Configuration.WriteToInfoFile("LogicLog_AIMechanic_Waves_MainThread.txt", string.Concat(new object[]
								{
									"Triggering ",
									this.UnitData.Immutable.Type,
									" for own planet ",
									this.CurrentPlanet.Name,
									", wave size factor: ",
									ownWaveSizeFactor.ReadableString,
									" ; Game Time: ",
									Configuration.ToTimespanString(Game.Instance.GameSecond)
								}));
								logOwnWave = true;
							}
							raidLaunched = true;
							if (Game.Instance.IsGameHostNonSim)
							{
								StringBuilder ownWaveLog = null;
								if (logOwnWave)
								{
									ownWaveLog = new StringBuilder();
								}
								FInt ownPlayerCountMultiplier = Mat.One;
								if (Game.Instance.Options.TotalHumanPlayerPlusExtraHomeworldsCount > 1)
								{
									ownPlayerCountMultiplier += Game.Instance.Options.TotalHumanPlayerPlusExtraHomeworldsCount - 1;
								}
								WaveLogic.CreateWaveToPlanet(this.UnitData.Player, this.CurrentPlanet, this.CurrentPlanet, Game.Instance.GameSecond + 60, this.UnitData.Player.AIProgressionLevelEffective, techLevel, ownWaveSizeFactor * this.UnitData.Player.GetBaseWaveStrength(null) * ownPlayerCountMultiplier, ForegroundObjectType.None, false, this.UnitData.Immutable.ShortName, WaveOverrideType.NoOverride, true, ownWaveLog);
							}
						}
					}
					// One-shot raid engines die after firing; the others start their ability
					// recharge.
					if (raidLaunched)
					{
						if (this.UnitData.Immutable.Type == ForegroundObjectType.OneShotRaidEngineNoAIP)
						{
							this.Die(DeathCause.OneShotRaidEnginePostUse, null);
						}
						else
						{
							this.SetAbilityRecharge(true);
						}
					}
				}
				break;
			case ForegroundObjectType.AICoreCrossPlanetAttackGuardPost:
				if (!IsDuringTheGameAndNotDuringLoad)
				{
					break;
				}
				// Cross-planet attack guard posts trigger a CPA when at least one enemy human
				// military unit is on their planet, then start their recharge.
				if (this.CurrentPlanet != null && !MinorFactionLogic_ShowdownDevices.Instance.GetIsWarpGridShutDown() && this.AbilityRechargeSeconds <= 0 && !Game.Instance.IsExportingUnitRelativeChart && Game.Instance.GameSecond > 60 && this.CurrentPlanet.TeamUnits[1].EnemyHumanMilitaryUnits.Count >= 1)
				{
					WaveLogic.TriggerCPA(this.UnitData.Player, this.CurrentPlanet.PlanetNumber, Game.Instance.GameSecond + OLD_TARGET_LIST_THRESHOLD_IN_SECONDS, this.UnitData.Immutable.ShortName, false, false);
					this.SetAbilityRecharge(true);
				}
				break;
			case ForegroundObjectType.AIWarpCounterattackGuardPost:
			case ForegroundObjectType.AIWarpCounterattackGuardPostII:
			case ForegroundObjectType.AIWarpCounterattackGuardPostIII:
			case ForegroundObjectType.AIWarpCounterattackGuardPostIV:
			case ForegroundObjectType.AIWarpCounterattackGuardPostV:
				// Warp counterattack posts die as soon as their planet is controlled by another
				// team, with no loading check.
				if (this.CurrentPlanet != null && !Player.AreSameTeam(this.CurrentPlanet.ControllingPlayer, this.UnitData.PlayerNumber))
				{
					this.Die(DeathCause.LackOfAlliedCommandStation, null);
				}
				break;
			case ForegroundObjectType.AIBarracks:
				if (!IsDuringTheGameAndNotDuringLoad)
				{
					break;
				}
				if (this.CurrentPlanet != null && this.BarracksContainedUnits != null && this.BarracksContainedUnits.Count > 0)
				{
					// A loaded barracks deploys everything (a deploy count of 0 is passed) and
					// then dies. This happens when it is damaged, when its planet is held by
					// another team, or when the planet's AI home command station has a temporary
					// external invincibility count of 2 or less.
					bool shouldDeploy = this.Health < this.UnitData.MaxHealth;
					if (!shouldDeploy && !Player.AreSameTeam(this.UnitData.PlayerNumber, this.CurrentPlanet.ControllingPlayer))
					{
						shouldDeploy = true;
					}
					if (!shouldDeploy && this.CurrentPlanet.OrbitalCommandStation != null && this.CurrentPlanet.OrbitalCommandStation.UnitData.Immutable.IsAIHomeCommandStation && this.CurrentPlanet.OrbitalCommandStation.GetTemporaryExternalInvincibilityCount() <= 2)
					{
						shouldDeploy = true;
					}
					if (shouldDeploy)
					{
						this.CarrierOrBarracksDeploy(this.CurrentPlanet, this.CurrentRollup, this.UnitData.Player, 0, false);
						this.Die(DeathCause.FullyDeployedCarrierOrBarracks, null);
					}
				}
				break;
			case ForegroundObjectType.AICarrier:
			case ForegroundObjectType.AICarrierII:
			case ForegroundObjectType.AICarrierIII:
			case ForegroundObjectType.AICarrierIV:
			case ForegroundObjectType.AICarrierV:
				if (!IsDuringTheGameAndNotDuringLoad)
				{
					break;
				}
				if (this.CurrentPlanet != null && this.CurrentRollup != null && this.BarracksContainedUnits != null && this.BarracksContainedUnits.Count > 0)
				{
					// The carrier's unit cap scales with human military strength compared against
					// the planet's non-transported AI military strength: above 1/2 gives 2000,
					// above 1/4 gives 1500, above 1/8 gives 1000, above 1/16 gives 500, and
					// otherwise 250.
					int unitCap = 250;
					if (this.CurrentPlanet.LastHumanMilitaryStrengthSim > this.CurrentPlanet.LastAINonTransportedMilitaryStrengthSim >> 1)
					{
						unitCap = 2000;
					}
					else if (this.CurrentPlanet.LastHumanMilitaryStrengthSim > this.CurrentPlanet.LastAINonTransportedMilitaryStrengthSim >> 2)
					{
						unitCap = 1500;
					}
					else if (this.CurrentPlanet.LastHumanMilitaryStrengthSim > this.CurrentPlanet.LastAINonTransportedMilitaryStrengthSim >> 3)
					{
						unitCap = 1000;
					}
					else if (this.CurrentPlanet.LastHumanMilitaryStrengthSim > this.CurrentPlanet.LastAINonTransportedMilitaryStrengthSim >> 4)
					{
						unitCap = 500;
					}
					// The reserve is a fifth of the cap, clamped to 50 to 100. The carrier acts
					// only while allied units stay under cap minus reserve: a cap of 1500 gives a
					// reserve of 100 and a threshold of 1400, and a cap of 250 gives 50 and 200.
					int reserve = unitCap / 5;
					if (reserve < 50)
					{
						reserve = 50;
					}
					else if (reserve > 100)
					{
						reserve = 100;
					}
					int deployThreshold = unitCap - reserve;
					if (this.CurrentRollup.AlliedUnits.Count < deployThreshold)
					{
						// Deploying also needs human strength above a quarter of AI strength or a
						// planet not held by this team. Enemies or a command station must be
						// present, and at least 2 seconds must have passed since the planet's last
						// carrier deployment. It asks for cap minus allied units, and the carrier
						// dies only when CarrierOrBarracksDeploy returns true.
						if (this.CurrentPlanet.LastHumanMilitaryStrengthSim > this.CurrentPlanet.LastAINonTransportedMilitaryStrengthSim >> 2 || !Player.AreSameTeam(this.CurrentPlanet.ControllingPlayer, this.UnitData.PlayerNumber))
						{
							if (this.CurrentRollup.EnemyMilitaryNonMines.Count > 0 || this.CurrentPlanet.OrbitalCommandStation != null)
							{
								if (Game.Instance.GameSecond - this.CurrentPlanet.LastCarrierDeployedSecondSim >= 2)
								{
									int deployCount = unitCap - this.CurrentRollup.AlliedUnits.Count;
									if (this.CarrierOrBarracksDeploy(this.CurrentPlanet, this.CurrentRollup, this.UnitData.Player, deployCount, true))
									{
										this.Die(DeathCause.FullyDeployedCarrierOrBarracks, null);
									}
								}
							}
						}
					}
				}
				break;
			case ForegroundObjectType.AISuperTerminal:
				if (!IsDuringTheGameAndNotDuringLoad)
				{
					break;
				}
				// Each super-terminal tick needs a planet that a human player has ever held. It
				// restarts the recharge, adds 1 AI progression, posts a -2 alert, raises every
				// player's NegativeAIProgressionOffset by 2, and records the tick on the planet.
				// AbilityRechargeSeconds is passed by reference so the planet's response can
				// change the recharge.
				if (RecalculateFull && !MinorFactionLogic_ShowdownDevices.Instance.GetIsWarpGridShutDown() && this.CurrentPlanet != null && this.AbilityRechargeSeconds <= 0 && this.CurrentPlanet.HasEverBeenControlledByHumanPlayer && !Game.Instance.IsExportingUnitRelativeChart)
				{
					this.SetAbilityRecharge(true);
					Player.IncrementAIProgression(1, Language.Current.GetValue("AIPChangeDescription_SuperTerminal"));
					Player.AddAIProgressionAlert(-2, Game.Instance.GameSecond, Language.Current.GetValue("AIPChangeDescription_SuperTerminal"));
					foreach (Player eachPlayer in Game.Instance.players)
					{
						eachPlayer.NegativeAIProgressionOffset += 2;
					}
					HackingLogic.Instance.RecordSuperTerminalTick();
					this.CurrentPlanet.SuperterminalTicksToDoAfterSuperterminalDies++;
					this.CurrentPlanet.DoSuperterminalHackResponseTick(this.LocationCenter, ref this.AbilityRechargeSeconds, false);
				}
				break;
			case ForegroundObjectType.RebellingHumanColony:
				if (!IsDuringTheGameAndNotDuringLoad)
				{
					break;
				}
				// Once the colony's fail count passes its cloak timer, enemy military with Normal
				// or planetary-roamer behavior is reset to Normal, has its commands cleared, and
				// is ordered to attack the colony.
				if (this.CurrentRollup != null && this.InvisibilityCloakFailCount > this.UnitData.Immutable.InvisibilityCloakTimer)
				{
					List<ForegroundObject> enemyMilitary = this.CurrentRollup.EnemyMilitary;
					foreach (ForegroundObject enemy in enemyMilitary)
					{
						if (enemy.AIBehaviorType == AIBehaviorType.Normal || enemy.AIBehaviorType == AIBehaviorType.PlantaryRoamer)
						{
							enemy.AIBehaviorType = AIBehaviorType.Normal;
							enemy.ClearCommands(true, false, false, false);
							enemy.SetObjectToKill(this, true, "rhc", true);
						}
					}
				}
				break;
			case ForegroundObjectType.DysonSphereGolem:
				if (!IsDuringTheGameAndNotDuringLoad)
				{
					break;
				}
				// Golem spawning follows the minor-faction option at index 5, and the base cap is
				// the effective AI progression of player slot 8. Level 1 waits 80 seconds and
				// quarters the cap, and level 2 waits 40 and halves it. Levels 3 to 9 scale the
				// cap by level/4 in integer math, so level 3 turns 40 into 30. Unlisted values
				// keep 20 seconds and the full cap.
				int spawnInterval = 20;
				int dysonCap = Game.Instance.players[8].AIProgressionLevelEffective;
				switch (Game.Instance.Options.AIMinorFactions[5])
				{
				case 1:
					spawnInterval = 80;
					dysonCap /= 4;
					break;
				case 2:
					spawnInterval = 40;
					dysonCap /= 2;
					break;
				case 3:
					spawnInterval = 27;
					dysonCap = dysonCap * 3 / 4;
					break;
				case 4:
					spawnInterval = 20;
					break;
				case 5:
					spawnInterval = 17;
					dysonCap = dysonCap * 5 / 4;
					break;
				case 6:
					spawnInterval = 15;
					dysonCap = dysonCap * 6 / 4;
					break;
				case 7:
					spawnInterval = 12;
					dysonCap = dysonCap * 7 / 4;
					break;
				case 8:
					spawnInterval = OLD_TARGET_LIST_THRESHOLD_IN_SECONDS;
					dysonCap *= 2;
					break;
				case 9:
					spawnInterval = 8;
					dysonCap = dysonCap * 9 / 4;
					break;
				case 10:
					spawnInterval = 6;
					dysonCap = dysonCap * OLD_TARGET_LIST_THRESHOLD_IN_SECONDS / 4;
					break;
				}
				// The timer uses LastRebuildGameSecond and must be strictly exceeded, so with an
				// interval of 20 the golem spawns at most every 21 seconds.
				if (this.CurrentRollup != null && this.CurrentPlanet != null && Game.Instance.GameSecond - this.LastRebuildGameSecond > spawnInterval)
				{
					this.LastRebuildGameSecond = Game.Instance.GameSecond;
					// What spawns depends on galaxy-wide specials. A converter gives 8 AI-ally
					// gatlings for player slot 8 (13 with a non-AI station), and an antagonizer
					// gives 2 (7). Otherwise, an AI station yields one plain gatling for player 0
					// only if the rollup has allied non-minor-faction units, a non-AI station
					// yields 5 AI-ally gatlings, and no station yields one player-ally gatling.
					bool hasAntagonizer = Game.Instance.GetGalaxyWideCountOfSpecialType(ForegroundObjectType.DysonAntagonizer) > 0;
					bool hasConverter = Game.Instance.GetGalaxyWideCountOfSpecialType(ForegroundObjectType.DysonConverter) > 0;
					ForegroundObjectType fgSubTypeToBuild;
					int unitsToBuild;
					int playerToBuildFor;
					if (hasConverter)
					{
						int converterCount = 8;
						if (this.CurrentPlanet.OrbitalCommandStation != null && this.CurrentPlanet.OrbitalCommandStation.UnitData.Player.Type != PlayerType.AI)
						{
							converterCount += 5;
						}
						fgSubTypeToBuild = ForegroundObjectType.DysonGatlingAIAlly;
						unitsToBuild = converterCount;
						playerToBuildFor = 8;
					}
					else if (hasAntagonizer)
					{
						int antagonizerCount = 2;
						if (this.CurrentPlanet.OrbitalCommandStation != null && this.CurrentPlanet.OrbitalCommandStation.UnitData.Player.Type != PlayerType.AI)
						{
							antagonizerCount += 5;
						}
						fgSubTypeToBuild = ForegroundObjectType.DysonGatlingAIAlly;
						unitsToBuild = antagonizerCount;
						playerToBuildFor = 8;
					}
					else if (this.CurrentPlanet.OrbitalCommandStation != null)
					{
						if (this.CurrentPlanet.OrbitalCommandStation.UnitData.Player.Type == PlayerType.AI)
						{
							if (this.CurrentRollup.AlliedNonMinorFaction.Count > 0)
							{
								fgSubTypeToBuild = ForegroundObjectType.DysonGatling;
								unitsToBuild = 1;
								playerToBuildFor = 0;
							}
							else
							{
								fgSubTypeToBuild = ForegroundObjectType.None;
								unitsToBuild = 0;
								playerToBuildFor = 0;
							}
						}
						else
						{
							fgSubTypeToBuild = ForegroundObjectType.DysonGatlingAIAlly;
							unitsToBuild = 5;
							playerToBuildFor = 8;
						}
					}
					else
					{
						fgSubTypeToBuild = ForegroundObjectType.DysonGatlingPlayerAlly;
						unitsToBuild = 1;
						playerToBuildFor = 0;
					}
					if (fgSubTypeToBuild != ForegroundObjectType.None)
					{
						// Nothing spawns once the galaxy already holds the cap of that type. The
						// count is checked once per batch, so a batch can go past the cap.
						if (Game.Instance.GetGalaxyWideCountOfSpecialType(fgSubTypeToBuild) < dysonCap)
						{
							for (int dysonIndex = 0; dysonIndex < unitsToBuild; dysonIndex++)
							{
								if (Game.Instance.IsGameHostNonSim)
								{
									GameCommand dysonCommand = GameCommand.Create(GameCommandType.AIBuyShip, false);
									dysonCommand.Fill(new object[]
									{
										-1,
										(int)fgSubTypeToBuild,
										playerToBuildFor,
										this.CurrentPlanet.PlanetNumber,
										this.LocationCenter.X,
										this.LocationCenter.Y,
										-97
									});
									Game.Instance.RequestGameCommand(dysonCommand);
								}
							}
						}
					}
				}
				break;
			case ForegroundObjectType.SpireCivilianLeaderOutpost:
				if (!IsDuringTheGameAndNotDuringLoad)
				{
					break;
				}
				// Past game second 3600, an AI outpost on an AI-held planet adds 1 AI progression
				// each time its recharge ends. Otherwise it posts a -3 alert and adds 3 to every
				// player's NegativeAIProgressionOffset.
				if (this.CurrentPlanet != null && this.AbilityRechargeSeconds <= 0 && !Game.Instance.IsExportingUnitRelativeChart && Game.Instance.GameSecond > 3600)
				{
					if (this.UnitData.Player.Type == PlayerType.AI && this.CurrentPlanet != null && this.CurrentPlanet.OrbitalCommandStation != null && this.CurrentPlanet.OrbitalCommandStation.UnitData.Player.Type == PlayerType.AI)
					{
						Player.IncrementAIProgression(1, Language.Current.GetValue("AIPChangeDescription_SpireCivilianLeaders"));
					}
					else
					{
						Player.AddAIProgressionAlert(-3, Game.Instance.GameSecond, Language.Current.GetValue("AIPChangeDescription_SpireCivilianLeaders"));
						for (int playerIndex = 0; playerIndex < Game.Instance.players.Length; playerIndex++)
						{
							Player spirePlayer = Game.Instance.players[playerIndex];
							spirePlayer.NegativeAIProgressionOffset += 3;
						}
					}
					this.SetAbilityRecharge(true);
				}
				break;
			}
		}
	}
}
