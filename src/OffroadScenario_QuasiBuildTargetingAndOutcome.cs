using System;
using System.Collections.Generic;
#if CLIENT
using UnityEngine;
#endif

public partial class OffroadScenario {
	#region Multipliers
	private void ComputeAllyAndEnemyStrengthMultiplier(Planet Planet, FInt ExtraAllyBoost, FInt ExtraEnemyBoost, int MaxAllyBases, int MaxEnemyBases, out FInt AllyMultiplier, out FInt EnemyMultiplier) {
		FInt difficulty = this.GetDifficultyMultiplier() - Mat.One;

		AllyMultiplier = Mat.One;
		AllyMultiplier += ExtraAllyBoost;
		AllyMultiplier += this.GetBoostFromMissingStarbases(true, Planet, MaxAllyBases, MaxEnemyBases);
		AllyMultiplier += difficulty * FInt.FromParts(0, 700);

		logging_lastAllyMultiplier = AllyMultiplier;

		EnemyMultiplier = Mat.One;
		EnemyMultiplier += ExtraEnemyBoost;
		EnemyMultiplier += this.GetBoostFromMissingStarbases(false, Planet, MaxAllyBases, MaxEnemyBases);
		EnemyMultiplier += difficulty * FInt.FromParts(2, 500);

		logging_lastEnemyMultiplier = EnemyMultiplier;
	}

	private FInt GetBoostFromMissingStarbases(bool ForAllySide, Planet Planet, int MaxAllyBases, int MaxEnemyBases) {
		//missing starbases no longer change any of the scaling
		return Mat.Zero;
	}
#endregion

	#region QuasiBuild
	private void DoStandardLargeStarbaseProductionSelection(OffroadScenarioObjectEntry StarbaseEntry, ForegroundObjectType BasicType, ForegroundObjectType AdvancedType, ForegroundObjectType CommandType,
		int LowRandomThreshold, int LowCommandCount, int LowAdvancedCount, int LowBasicCount, int LowTotalCost,
		int MediumRandomThreshold, int MediumCommandCount, int MediumAdvancedCount, int MediumBasicCount, int MediumTotalCost,
		int HighRandomThreshold, int HighCommandCount, int HighAdvancedCount, int HighBasicCount, int HighTotalCost
		) {
		int rand = Game.Instance.GameRandomSim.Next(0, 100);
		if (rand < LowRandomThreshold) {
			for (int i = 0; i < LowCommandCount; i++) {
				StarbaseEntry.AddQuasiBuildingType(CommandType);
			}
			for (int i = 0; i < LowAdvancedCount; i++) {
				StarbaseEntry.AddQuasiBuildingType(AdvancedType);
			}
			for (int i = 0; i < LowBasicCount; i++) {
				StarbaseEntry.AddQuasiBuildingType(BasicType);
			}
			StarbaseEntry.AccumulatedQuasiBuildPointGoal = LowTotalCost;
		} else if (rand < MediumRandomThreshold) {
			for (int i = 0; i < MediumCommandCount; i++) {
				StarbaseEntry.AddQuasiBuildingType(CommandType);
			}
			for (int i = 0; i < MediumAdvancedCount; i++) {
				StarbaseEntry.AddQuasiBuildingType(AdvancedType);
			}
			for (int i = 0; i < MediumBasicCount; i++) {
				StarbaseEntry.AddQuasiBuildingType(BasicType);
			}
			StarbaseEntry.AccumulatedQuasiBuildPointGoal = MediumTotalCost;
		} else if (rand < HighRandomThreshold) {
			for (int i = 0; i < HighCommandCount; i++) {
				StarbaseEntry.AddQuasiBuildingType(CommandType);
			}
			for (int i = 0; i < HighAdvancedCount; i++) {
				StarbaseEntry.AddQuasiBuildingType(AdvancedType);
			}
			for (int i = 0; i < HighBasicCount; i++) {
				StarbaseEntry.AddQuasiBuildingType(BasicType);
			}
			StarbaseEntry.AccumulatedQuasiBuildPointGoal = HighTotalCost;
		}
	}
	private void RemoveAllOfType(Planet FromPlanet, ForegroundObjectType TypeToRemove, bool DoExplosionsAndDyingActions) {
		for (int i = 0; i < FromPlanet.FgPlayerUnits.Count; i++) {
			ForegroundObject fg = FromPlanet.FgPlayerUnits[i];
			if (fg.ToBeRemoved)
				continue;
			if (fg.UnitData.Immutable.Type != TypeToRemove)
				continue;

			if ( DoExplosionsAndDyingActions )
				fg.Die(DeathCause.OffroadScenario_RemoveAllOfType_ExplosionAndDyingActions, null);
			else
				fg.Die(DeathCause.OffroadScenario_RemoveAllOfType_NoExplosionAndDyingActions, null);
		}
	}
	private void MakeSureIsChasingNearestOfTypes(Planet OnPlanet, ForegroundObject Chaser, params ForegroundObjectType[] ChaseeTypes) {
		ForegroundObject nearestChaseeFound = null;
		int nearestChaseeFoundDistance = 0;

		for (int i = 0; i < OnPlanet.FgPlayerUnits.Count; i++) {
			ForegroundObject current = OnPlanet.FgPlayerUnits[i];
			if (!Configuration.ArrayContains(ChaseeTypes, current.UnitData.Immutable.Type))
				continue;
			
			int distance = Mat.ApproxDistanceBetweenPointsFast(Chaser.LocationCenter, current.LocationCenter);

			if (nearestChaseeFound == null || distance < nearestChaseeFoundDistance) {
				nearestChaseeFound = current;
				nearestChaseeFoundDistance = distance;
			}
		}

		if (nearestChaseeFound == null)
			return; //don't do anything

		//only do it if: nearest found is more than 2000 closer than our currend AND the current is one of the targets we'll accept!
		if ( Chaser.TargetOfGalaxyWideChase == null || ! Configuration.ArrayContains(ChaseeTypes, Chaser.TargetOfGalaxyWideChase.UnitData.Immutable.Type) ||
			 Mat.ApproxDistanceBetweenPointsFast(Chaser.LocationCenter, Chaser.TargetOfGalaxyWideChase.LocationCenter, nearestChaseeFoundDistance + 2000) > nearestChaseeFoundDistance + 2000 /*accounts for rounding*/)
			Chaser.TargetOfGalaxyWideChase = nearestChaseeFound;
	}
	private void Helper_PickSingleRandomShipType(OffroadScenarioObjectEntry ObjEntry, ForegroundObjectType LowType, int lowRandomThreshold, int LowCost, ForegroundObjectType MediumType, int MediumRandomThreshold, int MediumCost, ForegroundObjectType HighType, int HighRandomThreshold, int HighCost) {
		if (ObjEntry.GetHasAnyQuasiBuildingType())
			return;

		int rand = Game.Instance.GameRandomSim.Next(0, 100);
		if (LowType != ForegroundObjectType.None && rand < lowRandomThreshold) {
			ObjEntry.AddQuasiBuildingType(LowType);
			ObjEntry.AccumulatedQuasiBuildPointGoal = LowCost;
		} else if (MediumType != ForegroundObjectType.None && rand < MediumRandomThreshold) {
			ObjEntry.AddQuasiBuildingType(MediumType);
			ObjEntry.AccumulatedQuasiBuildPointGoal = MediumCost;
		} else if (HighType != ForegroundObjectType.None && rand < HighRandomThreshold) {
			ObjEntry.AddQuasiBuildingType(HighType);
			ObjEntry.AccumulatedQuasiBuildPointGoal = HighCost;
		}
	}

	private void Helper_DoQuasiBuildingIncrement(Planet Planet, ForegroundObject Builder, OffroadScenarioObjectEntry BuilderEntry, int PointsToGain) {
		if (!BuilderEntry.GetHasAnyQuasiBuildingType())
			return;

		BuilderEntry.AccumulatedQuasiBuildPoints += PointsToGain;

		if (BuilderEntry.AccumulatedQuasiBuildPoints > BuilderEntry.AccumulatedQuasiBuildPointGoal) {
			bool shouldLog = Game.Instance.GameSettings.EnableAdvancedLogging && BuilderEntry.QuasiBuildingTypes.Count > 1;
			if (shouldLog) {
				logging_DoQuasiBuildingIncrement.Clear();
				logging_DoQuasiBuildingIncrement.Add("Scenario type: ");
				logging_DoQuasiBuildingIncrement.Add(TypeData.Type.ToString());
				logging_DoQuasiBuildingIncrement.Add(Environment.NewLine);
				logging_DoQuasiBuildingIncrement.Add(Builder.UnitData.Immutable.Type.ToString());
				logging_DoQuasiBuildingIncrement.Add(" #").Add(Builder.FGObjectNumber);
				logging_DoQuasiBuildingIncrement.Add(Environment.NewLine);
				logging_DoQuasiBuildingIncrement.Add("Hit goal of ").Add(BuilderEntry.AccumulatedQuasiBuildPointGoal);
				logging_DoQuasiBuildingIncrement.Add(" with increment of ").Add(PointsToGain);
				logging_DoQuasiBuildingIncrement.Add(Environment.NewLine);
				logging_DoQuasiBuildingIncrement.Add("And spawned:");
				logging_DoQuasiBuildingIncrement.Add(Environment.NewLine);
			}

			for (int i = 0; i < BuilderEntry.QuasiBuildingTypes.Count; i++) {
				ForegroundObjectType produce = BuilderEntry.QuasiBuildingTypes[i];
				Helper_SpawnMinorFactionOrFirstNormalPlayerUnit(Planet, Builder.LocationCenter, produce, 1);

				if (Game.Instance.GameSettings.EnableAdvancedLogging) {
					logging_DoQuasiBuildingIncrement.Add(produce.ToString());
					logging_DoQuasiBuildingIncrement.Add(Environment.NewLine); 
				}
			}

			if (shouldLog) {
				logging_DoQuasiBuildingIncrement.Add("At this rate, would hit same goal in approximately ").Add(((FInt)BuilderEntry.AccumulatedQuasiBuildPointGoal / (FInt)PointsToGain).IntValue).Add(" seconds");
				logging_DoQuasiBuildingIncrement.Add(Environment.NewLine);
				logging_DoQuasiBuildingIncrement.Add("logging_lastAllyMultiplier:").Add(logging_lastAllyMultiplier.ReadableString);
				logging_DoQuasiBuildingIncrement.Add(Environment.NewLine);
				logging_DoQuasiBuildingIncrement.Add("logging_lastEnemyMultiplier:").Add(logging_lastEnemyMultiplier.ReadableString);
				logging_DoQuasiBuildingIncrement.Add(Environment.NewLine);
				Configuration.WriteToInfoFile("LogicLog_OffroadScenarios.txt",
					"Doing Large Starbase Spawn; Game Time: " + Configuration.ToTimespanString(Game.Instance.GameSecond) + Environment.NewLine +
					logging_DoQuasiBuildingIncrement.ToString());
				logging_DoQuasiBuildingIncrement.Clear();
			}

			BuilderEntry.AccumulatedQuasiBuildPoints -= BuilderEntry.AccumulatedQuasiBuildPointGoal;
			BuilderEntry.AccumulatedQuasiBuildPointGoal = 0;
			BuilderEntry.QuasiBuildingTypes.Clear();
		}
	}
	#endregion

	public void CheckForAlertsToAdd(List<IncomingWaveInfo> AlertList) {
		switch (this.TypeData.Type) {
			case OffroadScenarioType.ScenarioNotYetSelected: break;
			default:
				break;
		}
	}

	#region Spawning Operations
	private void Helper_SpawnMinorFactionOrFirstNormalPlayerUnit(Planet Planet, ZenmevelPoint Location, ForegroundObjectType UnitType, int Quantity) {
		int setAlly = 0;
		ForegroundUnitType data = DatabaseContent.UnitTypes[(int)UnitType];
		int setSplinterType = -97;
		if ( data.Immutable.MinorFactionStance == MinorFactionStance.AIAlly ) {
			setAlly = 8;
		} else if ( data.Immutable.MinorFactionStance == MinorFactionStance.EnemyToAll ) {
			setSplinterType = -33;
			for ( int p = 0; p < Game.Instance.players.Length; p++ ) {
				if ( Game.Instance.players[p].GetStartsWithHumanHomeCommandStation()) {
					setAlly = p;
					break;
				}
			}
		}
		if (Game.Instance.IsGameHostNonSim) {
			for ( int i = 0; i < Quantity; i++ ) {
				GameCommand Command = GameCommand.Create( GameCommandType.AIBuyShip );
				Command.Fill(
					-1, //irrelevant
					(int)UnitType,
					setAlly, //AI ally PlayerID, for sorting out allies
					Planet.PlanetNumber, //irrelevant
					Location.X,
					Location.Y,
					setSplinterType //splinter type flag
				);
				Game.Instance.RequestGameCommand( Command );
			}
		}
	}
	private Planet GetNormalSpaceNeighborToPlanet(Planet Planet) {
		foreach ( Planet p in Planet.LinkedPlanets )
			if ( ! p.IsOffroad )
				return p;
		return null;
	}
	private OffroadScenarioObjectEntry GetEntryForObject(ForegroundObject Object) {
		for (int i = 0; i < ObjectEntries.Count; i++) {
			OffroadScenarioObjectEntry entry = ObjectEntries[i];
			if (entry.FGObjectNumber != Object.FGObjectNumber)
				continue;
			return entry;
		}

		//Create a new one
		OffroadScenarioObjectEntry newEntry = OffroadScenarioObjectEntry.Create(Object.FGObjectNumber);
		ObjectEntries.Add(newEntry);
		return newEntry;
	}
	private OffroadScenarioObjectEntry GetEntryForFirstObjectOfType(ForegroundObjectType TargetType) {
		for (int i = 0; i < ObjectEntries.Count; i++) {
			OffroadScenarioObjectEntry entry = ObjectEntries[i];
			ForegroundObject obj = Game.Instance.TryGetFgObject(entry.FGObjectNumber);
			if (obj == null)
				continue;
			if (obj.UnitData.Immutable.Type != TargetType)
				continue;

			return entry;
		}

		return null;
	}
	private void CleanOutUnusedObjectEntries() {
		for (int i = 0; i < ObjectEntries.Count; i++) {
			OffroadScenarioObjectEntry entry = ObjectEntries[i];

			ForegroundObject obj = Game.Instance.TryGetFgObject(entry.FGObjectNumber);
			if (obj != null)
				continue;

			ObjectEntries.RemoveAt(i);
			i--;
			continue;
		}
	}
	#endregion

	#region Completion Status
	public bool GetHasBeenCompletedSuccessfully() {
		switch (TypeData.Type) {
			case OffroadScenarioType.ScenarioNotYetSelected: return false;
			case OffroadScenarioType.HumanMinersVsHumanMarauders: return Stage == OffroadScenarioStage.HumanMinersVsHumanMarauders_2_MaraudersDestroyed;
			case OffroadScenarioType.ZenithRefugeesVsNeinzulAstridsVsDarkSpire: return Stage == OffroadScenarioStage.ZenithRefugeesVsNeinzulAstridsVsDarkSpire_3_EnemiesDestroyed;
			case OffroadScenarioType.MournersArcade: return Stage == OffroadScenarioStage.MournersArcade_2_PrisonsAndPrisonersCleared;
			case OffroadScenarioType.GraySpireArcade: return Stage == OffroadScenarioStage.GraySpireArcade_2_MalfunctionsStopped;
			case OffroadScenarioType.ZenithRefugeesVZenithArchitectsAndColonyShips: return Stage == OffroadScenarioStage.ZenithRefugeesVZenithArchitectsAndColonyShips_2_ArchitectsDestroyed;
			case OffroadScenarioType.HumanRebelsRoamingEnclaveRescue: return Stage == OffroadScenarioStage.HumanRebelsRoamingEnclaveRescue_2_BossDestroyed;
			case OffroadScenarioType.HumanRebelsAndNeinzulMournersVsZenithArchitectsAndDarkSpire: return Stage == OffroadScenarioStage.HumanRebelsAndNeinzulMournersVsZenithArchitectsAndDarkSpire_2_EnemiesDestroyed;
			case OffroadScenarioType.HumanMinersAndZenithRefugeesAndGraySpireVsHumanMaraudersAndNeinzulAstrids: return Stage == OffroadScenarioStage.HumanMinersAndZenithRefugeesAndGraySpireVsHumanMaraudersAndNeinzulAstrids_2_EnemiesDestroyed;
			case OffroadScenarioType.BrawlRoyale: return Stage == OffroadScenarioStage.BrawlRoyale_2_EnemiesDestroyed;
			default:
				ZenmevelDebugging.ProcessAssertionFailure("OffroadScenario.GetHasBeenCompletedSuccessfully() has no case defined for " + TypeData.Type);
				return false;
		}
	}
	public bool GetHasBeenCompletedUnsuccessfully() {
		switch (TypeData.Type) {
			case OffroadScenarioType.ScenarioNotYetSelected: return false;
			case OffroadScenarioType.HumanMinersVsHumanMarauders: return Stage == OffroadScenarioStage.HumanMinersVsHumanMarauders_Lost_MinersDestroyed;
			case OffroadScenarioType.ZenithRefugeesVsNeinzulAstridsVsDarkSpire: return Stage == OffroadScenarioStage.ZenithRefugeesVsNeinzulAstridsVsDarkSpire_Lost_RefugeesDestroyed;
			case OffroadScenarioType.MournersArcade: return Stage == OffroadScenarioStage.MournersArcade_Lost_MournersDestroyed;
			case OffroadScenarioType.GraySpireArcade: return Stage == OffroadScenarioStage.GraySpireArcade_Lost_GraySpireDestroyed;
			case OffroadScenarioType.ZenithRefugeesVZenithArchitectsAndColonyShips: return Stage == OffroadScenarioStage.ZenithRefugeesVZenithArchitectsAndColonyShips_Lost_RefugeesDestroyed;
			case OffroadScenarioType.HumanRebelsRoamingEnclaveRescue: return Stage == OffroadScenarioStage.HumanRebelsRoamingEnclaveRescue_Lost_AlliesDestroyed;
			case OffroadScenarioType.HumanRebelsAndNeinzulMournersVsZenithArchitectsAndDarkSpire: return Stage == OffroadScenarioStage.HumanRebelsAndNeinzulMournersVsZenithArchitectsAndDarkSpire_Lost_AlliesDestroyed;
			case OffroadScenarioType.HumanMinersAndZenithRefugeesAndGraySpireVsHumanMaraudersAndNeinzulAstrids: return Stage == OffroadScenarioStage.HumanMinersAndZenithRefugeesAndGraySpireVsHumanMaraudersAndNeinzulAstrids_Lost_AlliesDestroyed;
			case OffroadScenarioType.BrawlRoyale: return Stage == OffroadScenarioStage.BrawlRoyale_Lost_AlliesDestroyed;
			default:
				ZenmevelDebugging.ProcessAssertionFailure("OffroadScenario.GetHasBeenCompletedUnsuccessfully() has no case defined for " + TypeData.Type);
				return false;
		}
	}
	#endregion

	#region Count Related
	public int GetFoldoutCountControlledByPlayer(ForegroundObjectType Type, Player Player) {
		int count = 0;
		for (int i = 0; i < InvolvedPlanetIDs.Count; i++) {
			int planetID = InvolvedPlanetIDs[i];
			Planet planet = Game.Instance.planets[planetID];

			for (int r = 0; r < planet.FgFoldouts.Count; r++) {
				ForegroundObject unit = planet.FgFoldouts[r];
				if (unit.UnitData.Player != Player)
					continue;
				if (unit.UnitData.Immutable.Type != Type)
					continue;
				count++;
			}
		}
		return count;
	}
	#endregion

	#region Shared Functionalities
	public FInt GetDifficultyMultiplier() {
		return OffroadScenarioLogic.Instance.GetGeneralOffroadScenarioDifficultyMultiplier();
	}
	private int Helper_GetNumberOfHeroUnitsOnAnyInvolvedPlanet() {
		int count = 0;
		Player player;
		for (int i = 0; i < Game.Instance.players.Length; i++) {
			player = Game.Instance.players[i];
			if (player.HumanPlayerRole != HumanPlayerRole.FreeAgent && player.HumanPlayerRole != HumanPlayerRole.NormalAndFreeAgent)
				continue;

			for ( int h = 0; h < player.HumanHeroShips.Count; h++ ) {
				ForegroundObject unit = player.HumanHeroShips[h];
				if (unit.CurrentPlanet == null)
					continue;
				if (!this.InvolvedPlanetIDs.Contains(unit.CurrentPlanet.PlanetNumber))
					continue;
				count++;
			}
		}

		return count;
	}

	#endregion

	#region Getting the Nearest MinorFactionStarbase To You
	public bool GetShouldThisUnitAskForSpecialTargetFilteringFromThisScenario(ForegroundObject AttackingShip) {
		switch ( this.TypeData.Type ) {
			case OffroadScenarioType.HumanMinersVsHumanMarauders:
			case OffroadScenarioType.ZenithRefugeesVsNeinzulAstridsVsDarkSpire:
			case OffroadScenarioType.ZenithRefugeesVZenithArchitectsAndColonyShips:
			case OffroadScenarioType.HumanRebelsAndNeinzulMournersVsZenithArchitectsAndDarkSpire:
			case OffroadScenarioType.HumanMinersAndZenithRefugeesAndGraySpireVsHumanMaraudersAndNeinzulAstrids:
			case OffroadScenarioType.BrawlRoyale:
				if ( AttackingShip.UnitData.Immutable.BaseMoveSpeed <= 0 )
					return false; //starbases don't do this
				if ( AttackingShip.UnitData.Immutable.SplinterFactionType == SplinterFactionType.Default )
					return false; //these are split-only AI things
				if ( AttackingShip.UnitData.Immutable.MinorFactionStance == MinorFactionStance.None )
					return false; //otherwise they can attack player units entirely, we don't want this affecting them
				return true;
			default:
				return false;

		}
	}
	public bool GetMayThisUnitTargetThisOtherUnit(ForegroundObject AttackingShip, ForegroundObject PotentialTarget ) {
		switch ( this.TypeData.Type ) {
			case OffroadScenarioType.HumanMinersVsHumanMarauders:
			case OffroadScenarioType.ZenithRefugeesVsNeinzulAstridsVsDarkSpire:
			case OffroadScenarioType.ZenithRefugeesVZenithArchitectsAndColonyShips:
			case OffroadScenarioType.HumanRebelsAndNeinzulMournersVsZenithArchitectsAndDarkSpire:
			case OffroadScenarioType.HumanMinersAndZenithRefugeesAndGraySpireVsHumanMaraudersAndNeinzulAstrids:
			case OffroadScenarioType.BrawlRoyale:
				ForegroundObject nearestStarbase = null;
				bool recalcedNow = false;
				if (this.temp_GetShouldThisUnitTargetThisOtherUnit_LastCalled_AttackingFGObjectNumber != AttackingShip.FGObjectNumber ||
					this.temp_GetShouldThisUnitTargetThisOtherUnit_LastCalled_GameSecond != Game.Instance.GameSecond) {
					//it's changed since the last call!
					this.temp_GetShouldThisUnitTargetThisOtherUnit_LastCalled_AttackingFGObjectNumber = AttackingShip.FGObjectNumber;
					this.temp_GetShouldThisUnitTargetThisOtherUnit_LastCalled_GameSecond = Game.Instance.GameSecond;
					this.temp_GetShouldThisUnitTargetThisOtherUnit_LastCalled_NearestStarbaseFGObjectNumber = -1;
					recalcedNow = true;
				} else {
					nearestStarbase = Game.Instance.TryGetFgObject(this.temp_GetShouldThisUnitTargetThisOtherUnit_LastCalled_NearestStarbaseFGObjectNumber);
				}

				if ( nearestStarbase == null && recalcedNow && AttackingShip.CurrentPlanet != null) {
					int nearestDistance = -1;

					for ( int i = 0; i < AttackingShip.CurrentPlanet.FgPlayerUnits.Count; i++ ) {
						ForegroundObject current = AttackingShip.CurrentPlanet.FgPlayerUnits[i];
					
						//For enemy bases, only do the starbase types! this is fundamentally important for some babysitting purposes
						switch ( AttackingShip.UnitData.Immutable.MinorFactionStance ) {
							case MinorFactionStance.EnemyToAll:
								//the human allies get to count for this
								switch ( current.UnitData.Immutable.ShipType ) {
									case ShipType.ZenithRefugeeStarbase:
									case ShipType.HumanMinerStarbase:
									case ShipType.NeinzulMournerStarbase:
									case ShipType.GraySpireStarbase:
									case ShipType.HumanResistanceStarbase:
										break;
									case ShipType.NeinzulAstridStarbase:
										if ( current.UnitData.Immutable.MinorFactionStance == MinorFactionStance.AIAlly )
											break;
										continue;
									default:
										continue; //do nothing
								}
								break;
							case MinorFactionStance.PlayerAlly: //we go after the enemy starbases
								switch ( current.UnitData.Immutable.ShipType ) {
									case ShipType.NeinzulAstridStarbase:
									case ShipType.DarkSpireStarbase:
									case ShipType.HumanMarauderStarbase:
									case ShipType.ZenithArchitectStarbase:
										break;
									default:
										continue; //do nothing
								}
								break;
							case MinorFactionStance.AIAlly: //these go after any starbase that is not on their own side
								switch ( current.UnitData.Immutable.ShipType ) {
									case ShipType.HumanMinerStarbase:
									case ShipType.HumanMarauderStarbase:
									case ShipType.ZenithRefugeeStarbase:
									case ShipType.NeinzulAstridStarbase:
									case ShipType.DarkSpireStarbase:
									case ShipType.NeinzulMournerStarbase:
									case ShipType.GraySpireStarbase:
									case ShipType.ZenithArchitectStarbase:
									case ShipType.HumanResistanceStarbase:
										if ( current.UnitData.Immutable.MinorFactionStance == MinorFactionStance.AIAlly )
											continue;
										break;
									default:
										continue; //do nothing
								}
								break;
						}

						//ok, they passed
						int distance = Mat.ApproxDistanceBetweenPointsFast(AttackingShip.LocationCenter, current.LocationCenter, nearestDistance );

						if ( nearestStarbase == null || distance < nearestDistance ) {
							nearestStarbase = current;
							nearestDistance = distance;
						}
					}
				}


				if ( nearestStarbase == null )
					return true; //whatever, doesn't matter

				//cache time
				this.temp_GetShouldThisUnitTargetThisOtherUnit_LastCalled_NearestStarbaseFGObjectNumber = nearestStarbase.FGObjectNumber;

				//now, check that the PotentialTarget is not too far away. In this case, we define that as them being more than 200 units further from us than the nearestStarbase is
				int actualDistance = Mat.ApproxDistanceBetweenPointsFast(AttackingShip.LocationCenter, PotentialTarget.LocationCenter );
				int starbaseDistance = Mat.ApproxDistanceBetweenPointsFast(AttackingShip.LocationCenter, nearestStarbase.LocationCenter );

				if ( actualDistance > starbaseDistance + 200 )
					return false;
				return true;
			default:
				return true;
		}
	}
	#endregion

	#region Handle Death of something
	public void HandleDeathOf(ForegroundObject Unit) {
		bool fromMinerStyleTypes = false;
		switch ( this.TypeData.Type ) {
			case OffroadScenarioType.HumanMinersVsHumanMarauders:
			case OffroadScenarioType.ZenithRefugeesVsNeinzulAstridsVsDarkSpire:
			case OffroadScenarioType.HumanRebelsAndNeinzulMournersVsZenithArchitectsAndDarkSpire:
			case OffroadScenarioType.HumanMinersAndZenithRefugeesAndGraySpireVsHumanMaraudersAndNeinzulAstrids:
			case OffroadScenarioType.BrawlRoyale:
				fromMinerStyleTypes = true;
				break;
		}

		if ( fromMinerStyleTypes ) {
			ForegroundObjectType produceType = ForegroundObjectType.None;
			switch ( Unit.UnitData.Immutable.Type ) {
				case ForegroundObjectType.HumanMinerStarbaseSmall:
					produceType = ForegroundObjectType.HumanMinerStarbaseLarge;
					break;
				case ForegroundObjectType.HumanMarauderStarbaseSmall:
					produceType = ForegroundObjectType.HumanMarauderStarbaseLarge;
					break;
				case ForegroundObjectType.ZenithRefugeeStarbaseSmall:
					produceType = ForegroundObjectType.ZenithRefugeeStarbaseLarge;
					break;
				case ForegroundObjectType.ZenithArchitectStarbaseSmall:
					produceType = ForegroundObjectType.ZenithArchitectStarbaseLarge;
					break;
				case ForegroundObjectType.NeinzulAstridStarbaseSmall:
					produceType = ForegroundObjectType.NeinzulAstridStarbaseLarge;
					break;
				case ForegroundObjectType.NeinzulAstridEnemyToAllStarbaseSmall:
					produceType = ForegroundObjectType.NeinzulAstridEnemyToAllStarbaseLarge;
					break;
				case ForegroundObjectType.NeinzulMournerStarbaseSmall:
					produceType = ForegroundObjectType.NeinzulMournerStarbaseLarge;
					break;
				case ForegroundObjectType.DarkSpireStarbaseSmall:
					produceType = ForegroundObjectType.DarkSpireStarbaseLarge;
					break;
				case ForegroundObjectType.GraySpireStarbaseSmall:
					produceType = ForegroundObjectType.GraySpireStarbaseLarge;
					break;
				case ForegroundObjectType.HumanResistanceStarbaseSmall:
					produceType = ForegroundObjectType.HumanResistanceStarbaseLarge;
					break;
			}
			if ( produceType != ForegroundObjectType.None ) {
				OffroadScenarioObjectEntry entry = this.GetEntryForFirstObjectOfType(produceType);
				if ( entry != null ) {
					//they'll be refunded up to 100% of their price, this is reduced some if they have fewer champ times
					entry.AccumulatedQuasiBuildPoints += (1000 * (1 + OffroadScenarioLogic.Instance.GetHighestChampionMarkUnlocked()));
				}
			}
		}
	}
	#endregion
}
public class OffroadScenarioObjectEntry {
	public readonly int FGObjectNumber;

	public int AccumulatedQuasiBuildPoints;
	public int AccumulatedQuasiBuildPointGoal;

	public List<ForegroundObjectType> QuasiBuildingTypes;

	private OffroadScenarioObjectEntry(int FGObjectNumber) {
		this.FGObjectNumber = FGObjectNumber;
	}
	public static OffroadScenarioObjectEntry Create(int FGObjectNumber) {
		return new OffroadScenarioObjectEntry(FGObjectNumber);
	}

	#region SerializeTo
	public void SerializeTo(ZenmevelSerializationBuffer Buffer) {
		Buffer.Add(this.FGObjectNumber);
		Buffer.AddDelimiterAnd(this.AccumulatedQuasiBuildPoints);
		Buffer.AddDelimiterAnd(this.AccumulatedQuasiBuildPointGoal);

		if (this.QuasiBuildingTypes == null) {
			Buffer.AddDelimiterAnd(0);
		} else {
			Buffer.AddDelimiterAnd(this.QuasiBuildingTypes.Count);
			for (int i = 0; i < this.QuasiBuildingTypes.Count; i++) {
				Buffer.AddDelimiterAnd((int)this.QuasiBuildingTypes[i]);
			}
		}
	}
	public static OffroadScenarioObjectEntry DeserializeFrom(ZenmevelDeserializationBuffer InputBuffer, int ScenarioDataVersion) {
		OffroadScenarioObjectEntry Result = OffroadScenarioObjectEntry.Create(InputBuffer.ReadInt32());
		Result.AccumulatedQuasiBuildPoints = InputBuffer.ReadInt32();
		Result.AccumulatedQuasiBuildPointGoal = InputBuffer.ReadInt32();

		if (ScenarioDataVersion < 4) {
			ForegroundObjectType oldType = (ForegroundObjectType)InputBuffer.ReadInt32();
			if (oldType != ForegroundObjectType.None) {
				Result.AddQuasiBuildingType(oldType);
			}
		} else {
			int countTypes = InputBuffer.ReadInt32();
			for (int i = 0; i < countTypes; i++) {
				Result.AddQuasiBuildingType((ForegroundObjectType)InputBuffer.ReadInt32());
			}
		}

		return Result;
	}
	#endregion

	#region Helper Functionality
	public void AddQuasiBuildingType(ForegroundObjectType Type) {
		if (this.QuasiBuildingTypes == null) {
			this.QuasiBuildingTypes = new List<ForegroundObjectType>();
		}
		this.QuasiBuildingTypes.Add(Type);
	}
	public bool GetHasAnyQuasiBuildingType() {
		return this.QuasiBuildingTypes != null && this.QuasiBuildingTypes.Count > 0;
	}
	#endregion
}
