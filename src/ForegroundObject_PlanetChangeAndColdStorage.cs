/*
 * Keeps a unit's membership in its planet's lists and rollups in step when the unit changes
 * planet. It also detaches idle AI units into "cold storage" while remembering which planet they
 * came from. SetCurrentPlanet first takes the unit out of every list on the old planet, then adds
 * it to the matching lists on the new one; the two halves test the same conditions.
 * PutInColdStorage and RemoveFromColdStorage reuse SetCurrentPlanet with resets off and the
 * non-cold flag false, so human team rollups are left alone, and both keep the AI refresh flag as
 * it was. The cloaking setters and SetCurrentPlanet raise IsAIRefreshNeededNonSim, and on the host
 * AISyncChecking answers it by sending the unit's state to the AI.
 */
using System.Linq;

public partial class ForegroundObject
{
	public int CloakingRechargeSeconds
	{
		get
		{
			return cloakingRechargeSeconds;
		}
		// The AI refresh is requested only when the timer crosses between zero and positive, and
		// only for units that have cloaking or are boosted into it. For example, 0 to 5 or 3 to 0
		// triggers it, but 3 to 5 does not.
		set
		{
			if (cloakingRechargeSeconds > 0 != value > 0 && (UnitData.Immutable.HasCloaking || IsCloakingBoosted))
			{
				IsAIRefreshNeededNonSim = true;
			}
			cloakingRechargeSeconds = value;
		}
	}

	public int CloakingNoneSeconds
	{
		get
		{
			return cloakingNoneSeconds;
		}
		// Uses the same zero-crossing rule as CloakingRechargeSeconds.
		set
		{
			if (cloakingNoneSeconds > 0 != value > 0 && (UnitData.Immutable.HasCloaking || IsCloakingBoosted))
			{
				IsAIRefreshNeededNonSim = true;
			}
			cloakingNoneSeconds = value;
		}
	}

	/// <summary>
	/// Runs only on the game host. aiSyncsRemaining is a budget shared across calls: each state
	/// sent to the AI uses one unit of it. A unit not synced since the given cycle is forced to
	/// refresh, so stale units are eventually resent even when nothing flagged them.
	/// </summary>
	public void AISyncChecking(int thisCurrentAISyncCycleMinus20, ref int aiSyncsRemaining)
	{
		if (!Game.Instance.IsGameHostNonSim)
		{
			return;
		}
		if (LastAISyncCycleNonSim < thisCurrentAISyncCycleMinus20)
		{
			IsAIRefreshNeededNonSim = true;
		}
		// Sends at most once per sync cycle, because LastAISyncCycleNonSim is set to the current
		// cycle after sending.
		if (IsAIRefreshNeededNonSim && aiSyncsRemaining > 0 && LastAISyncCycleNonSim < Game.Instance.CurrentAISyncCycleNonSim)
		{
			// -1 in either throttling index means there is no scan position, and the ordering
			// check below is skipped.
			bool hasNoScanPosition = PerformanceThrottling.CurrentPlanetIndex == -1 || PerformanceThrottling.CurrentFGObjectIndex == -1;
			// Sends only when the scan has moved past the furthest point reached by the last send,
			// comparing planet index first and then object index. Example: last reached planet 3,
			// object 10; a unit at planet 3, object 7 is skipped; a unit at planet 4, object 0 is
			// sent.
			if (hasNoScanPosition || Game.Instance.HighestPlanetIndexAISyncReachedLastTime < PerformanceThrottling.CurrentPlanetIndex || (Game.Instance.HighestPlanetIndexAISyncReachedLastTime == PerformanceThrottling.CurrentPlanetIndex && Game.Instance.HighestFGObjectIndexAISyncReachedLastTime < PerformanceThrottling.CurrentFGObjectIndex))
			{
				AIUnit.SendStateToAI(this);
				aiSyncsRemaining--;
				LastAISyncCycleNonSim = Game.Instance.CurrentAISyncCycleNonSim;
				if (!hasNoScanPosition)
				{
					// Records the new furthest point, so later sends in the scan must lie strictly
					// after it.
					Game.Instance.HighestPlanetIndexAISyncReachedLastTime = PerformanceThrottling.CurrentPlanetIndex;
					Game.Instance.HighestFGObjectIndexAISyncReachedLastTime = PerformanceThrottling.CurrentFGObjectIndex;
				}
			}
		}
	}

	/// <summary>
	/// DoAllResets also clears movement, orders and settled state. When
	/// IsAnotherOtherThanColdStorageChange is false, only AI team rollups are touched; this is the
	/// cold-storage path. A null value leaves the unit on no planet. Assigning the planet it
	/// already has does nothing at all, not even the AI refresh.
	/// </summary>
	public void SetCurrentPlanet(Planet value, bool DoAllResets, bool IsAnotherOtherThanColdStorageChange)
	{
		if (CurrentPlanet == value)
		{
			return;
		}
		// Per-planet caches and targeting data are dropped before leaving, so nothing from the old
		// planet carries over.
		PlayerReclamationAmounts = null;
		WorkingIconGroup = null;
		ClearTargetingDataAndReleaseHeapSpace();
		if (CurrentPlanet != null)
		{
			CurrentPlanet.FgPlayerUnits.Remove(this);
			// On a cold-storage change, human team rollups keep counting the unit, so their totals
			// are not disturbed while the unit is parked.
			foreach (global::PlanetUnitRollup teamRollup in CurrentPlanet.TeamUnits)
			{
				if (IsAnotherOtherThanColdStorageChange || teamRollup.IsAITeam)
				{
					teamRollup.RemoveShip(this);
				}
			}
			// Units with an interplanetary effect are also counted in the team rollups of every
			// linked planet, so they must be removed from those too.
			if (UnitData.Immutable.HasInterplanetaryEffect)
			{
				for (int i = 0; i < CurrentPlanet.LinkedPlanets.Count; i++)
				{
					global::Planet planet = CurrentPlanet.LinkedPlanets[i];
					foreach (global::PlanetUnitRollup teamRollup in planet.TeamUnits)
					{
						if (IsAnotherOtherThanColdStorageChange || teamRollup.IsAITeam)
						{
							teamRollup.RemoveShip(this);
						}
					}
				}
			}
			// Player rollups are updated on every change, cold storage included; empty player
			// slots are skipped.
			foreach (global::PlanetUnitHumanRollup playerRollup in from mp in CurrentPlanet.PlayerUnits
				where !mp.IsEmptyPlayer
				select mp)
			{
				playerRollup.RemoveShip(this);
			}
			// The removals below must use the same conditions as the additions further down. A
			// value tested here that changed since the unit was added, such as ActionStatus,
			// PlayerNumber or production, decides which lists are searched.
			if (UnitData.Immutable.IsWarpGateWave || UnitData.Immutable.IsWarpGateReinforce)
			{
				CurrentPlanet.FgWarpGates.Remove(this);
			}
			if (UnitData.Immutable.IsWarpGateWave)
			{
				CurrentPlanet.FgWarpGatesWave.Remove(this);
			}
			if (UnitData.Immutable.IsWarpGateReinforce)
			{
				CurrentPlanet.FgWarpGatesReinforce.Remove(this);
			}
			if (UnitData.Immutable.IsWarpJammer)
			{
				CurrentPlanet.FgWarpJammers.Remove(this);
			}
			if (UnitData.Immutable.IsCapturableBad)
			{
				CurrentPlanet.FgCapturablesBad.Remove(this);
			}
			if (UnitData.Immutable.IsCapturableGood)
			{
				CurrentPlanet.FgCapturablesGood.Remove(this);
			}
			if (UnitData.Immutable.IsFoldout)
			{
				CurrentPlanet.FgFoldouts.Remove(this);
			}
			if (UnitData.Immutable.CreatesEventFlareAlways || (UnitData.Immutable.CreatesEventFlareIfMinorFaction && ActionStatus == ActionStatus.MinorFaction))
			{
				CurrentPlanet.FgEventFlareCreators.Remove(this);
			}
			if (UnitData.Immutable.HumanPerPlanetShipCap > 0)
			{
				CurrentPlanet.FgPerPlanetShipCapUnits.Remove(this);
			}
			if (UnitData.Immutable.IsBugForBugsprayPurposes)
			{
				CurrentPlanet.FgBugsForBugsprayPurposesUnits.Remove(this);
			}
			if (UnitData.Immutable.IsAITachyonJammer)
			{
				CurrentPlanet.FgAITachyonJammers.Remove(this);
			}
			if (UnitData.Immutable.IsAITractorJammer)
			{
				CurrentPlanet.FgAITractorJammers.Remove(this);
			}
			if (UnitData.Immutable.IsAIGravityJammer)
			{
				CurrentPlanet.FgAIGravityJammers.Remove(this);
			}
			if (UnitData.Immutable.IsAIForcefieldJammer)
			{
				CurrentPlanet.FgAIForcefieldJammers.Remove(this);
			}
			if (UnitData.Immutable.IsAISupplyJammer)
			{
				CurrentPlanet.FgAISupplyJammers.Remove(this);
			}
			if (UnitData.Immutable.Type == ForegroundObjectType.ShowdownDevice)
			{
				CurrentPlanet.FgShowdownDevices.Remove(this);
			}
			if (UnitData.Immutable.Type == ForegroundObjectType.AIDesignBackupServer)
			{
				CurrentPlanet.FgDesignBackupServers.Remove(this);
			}
			if (UnitData.Immutable.CanBeDestroyedBySabotage && UnitData.PlayerNumber >= 8)
			{
				CurrentPlanet.FgCanBeSabotagedUnits.Remove(this);
			}
			switch (UnitData.Immutable.ShipType)
			{
			case ShipType.Command_Station:
				// The controller is cleared only when this unit is the planet's registered
				// station. Player unit types are reset either way.
				if (CurrentPlanet.OrbitalCommandStation == this)
				{
					CurrentPlanet.OrbitalCommandStation = null;
					CurrentPlanet.SetControllingPlayer(-1);
				}
				UnitData.Player.ResetUnitTypes();
				break;
			case ShipType.Command_Post:
			case ShipType.WormholeGuardPost:
				CurrentPlanet.CommandPosts.Remove(this);
				break;
			}
			switch (UnitData.Immutable.Type)
			{
			case ForegroundObjectType.MetalHarvester:
			case ForegroundObjectType.MetalHarvesterII:
			case ForegroundObjectType.MetalHarvesterIII:
				CurrentPlanet.FgMetalHarvesters.Remove(this);
				CurrentPlanet.FgHarvesters.Remove(this);
				break;
			case ForegroundObjectType.AlarmPost:
			case ForegroundObjectType.AlarmPostSpecialForces:
				CurrentPlanet.FgAlarms.Remove(this);
				break;
			case ForegroundObjectType.MiningGolem:
				CurrentPlanet.FgMiningGolems.Remove(this);
				break;
			case ForegroundObjectType.RebellingHumanColony:
				CurrentPlanet.FgRebellingColonies.Remove(this);
				break;
			case ForegroundObjectType.ZenithTradeShip:
				CurrentPlanet.FgTraders.Remove(this);
				break;
			case ForegroundObjectType.DevourerGolem:
				CurrentPlanet.FgDevourers.Remove(this);
				break;
			case ForegroundObjectType.EnergyCollector:
				CurrentPlanet.FgEnergyCollectors.Remove(this);
				break;
			case ForegroundObjectType.MatterConverter:
				CurrentPlanet.FgMatterConverters.Remove(this);
				break;
			case ForegroundObjectType.PlanetaryCloaker:
				CurrentPlanet.FgPlanetaryCloakers.Remove(this);
				break;
			case ForegroundObjectType.GravityDrillStation:
				CurrentPlanet.FgGravityDrills.Remove(this);
				break;
			case ForegroundObjectType.WormholeAI:
				CurrentPlanet.FgAIWormholes.Remove(this);
				break;
			case ForegroundObjectType.AIBarracks:
			case ForegroundObjectType.AICarrier:
			case ForegroundObjectType.AICarrierII:
			case ForegroundObjectType.AICarrierIII:
			case ForegroundObjectType.AICarrierIV:
			case ForegroundObjectType.AICarrierV:
				CurrentPlanet.FgAIBarracks.Remove(this);
				break;
			case ForegroundObjectType.Pysite:
			case ForegroundObjectType.Reptite:
			case ForegroundObjectType.Titanite:
			case ForegroundObjectType.Xampite:
			case ForegroundObjectType.Ebonite:
			case ForegroundObjectType.Adamantite:
				CurrentPlanet.FgOtherResources.Remove(this);
				break;
			case ForegroundObjectType.NomadBeacon:
			case ForegroundObjectType.NomadBeaconBroken:
				CurrentPlanet.FgNomadBeacons.Remove(this);
				break;
			case ForegroundObjectType.WarpRelay:
				CurrentPlanet.FgWarpRelays.Remove(this);
				break;
			case ForegroundObjectType.ExodianBlade:
			case ForegroundObjectType.ExodianBladeBroken:
				CurrentPlanet.FgExodianBlades.Remove(this);
				break;
			case ForegroundObjectType.FallenSpire_SpireCityHub:
				CurrentPlanet.FgSpireHubs.Remove(this);
				break;
			}
			if (UnitData.Immutable.ShipType == ShipType.Command_Post && UnitData.Immutable.Type != ForegroundObjectType.SpecialForcesCommandPost && UnitData.Immutable.Type != ForegroundObjectType.SpecialForcesCommandPostNoAIP)
			{
				CurrentPlanet.FgNonWormholeNonSpecialForcesGuardPosts.Remove(this);
			}
			if (UnitData.Immutable.AIProvidesExternalInvincibilityForAICommandStations)
			{
				CurrentPlanet.FgAICommandShieldingGuardPosts.Remove(this);
			}
			if (UnitData.FinalMetalProduction != 0)
			{
				CurrentPlanet.FgMetalProducers.Remove(this);
			}
			if (UnitData.EnergyProduction != 0)
			{
				CurrentPlanet.FgEnergyProducers.Remove(this);
			}
			if (UnitData.Immutable.ShouldGrantExperienceToPlayerForNearbyKills)
			{
				CurrentPlanet.FgExperienceGainingUnits.Remove(this);
			}
			// Selection is cleared only on a full reset, so units parked in cold storage keep it.
			if (IsSelectedNonSim && CurrentPlanet != value && DoAllResets)
			{
				IsSelectedNonSim = false;
			}
		}
		// The rollup is cleared before the planet is switched, and it is only set again below when
		// the new planet is not null.
		CurrentRollup = null;
		CurrentPlanet = value;
		if (DoAllResets)
		{
			IsSettledAtLocation = false;
		}
		// Raised on every real change. The cold-storage methods save and restore this flag around
		// their call.
		IsAIRefreshNeededNonSim = true;
		if (DoAllResets)
		{
			IsAttackMoving = false;
			FocalPoint = ZenmevelPoint.Create(0, 0);
			IsWaitingAtFocalPoint = false;
			SetIsFreeRoaming(NewValue: false);
			OtherObjectToMoveTowards = null;
			SetObjectToAssist(null, "plc", false);
			ObjectToTransport = null;
			FadingOutToWormhole = null;
			ClearDestination(false);
			ClearCommands(false, false, false, false);
			// Runs after ClearCommands so that only commands of other types are cleared, leaving
			// wormhole commands in place.
			ClearCommandsExceptType(UnitCommandType.Wormhole);
		}
		// Every unit this one was boosting loses the boost, on any planet change, including cold
		// storage. Armor boosts are counted, so each boosted unit's count drops by one and its AI
		// state is refreshed.
		if (MunitionsBoostObjects != null)
		{
			foreach (ForegroundObject munitionsBoostObject in MunitionsBoostObjects)
			{
				munitionsBoostObject.InternalMunitionsBoostedAmount = Mat.Zero;
			}
			MunitionsBoostObjects.Clear();
		}
		if (ArmorBoostObjects != null)
		{
			foreach (ForegroundObject armorBoostObject in ArmorBoostObjects)
			{
				armorBoostObject.InternalArmorBoostedCount--;
				armorBoostObject.IsAIRefreshNeededNonSim = true;
			}
			ArmorBoostObjects.Clear();
		}
		TachyonBeamObjects?.Clear();
		CloakingBoostObjects?.Clear();
		// A holder that cannot move and stays behind on another planet releases this unit from its
		// tractor beam.
		if (HeldByTractorBeam != null && HeldByTractorBeam.CurrentPlanet != value && HeldByTractorBeam.UnitData.MoveSpeed == 0)
		{
			HeldByTractorBeam.RemoveTractorBeamObject(this);
		}
		// At this point CurrentPlanet equals value, so this block runs only when the unit arrives
		// on a planet.
		if (CurrentPlanet != null)
		{
			// The team rollup is chosen by the owner's team, and the player rollup is indexed
			// directly by player number.
			CurrentRollup = value.TeamUnits[Player.PlayerToTeam(UnitData.PlayerNumber, false)];
			CurrentMyRollup = value.PlayerUnits[UnitData.PlayerNumber];
			foreach (PlanetUnitRollup teamRollup in CurrentPlanet.TeamUnits.Where((PlanetUnitRollup tu) => IsAnotherOtherThanColdStorageChange || tu.IsAITeam))
			{
				teamRollup.AddShip(this);
			}
			if (UnitData.Immutable.HasInterplanetaryEffect)
			{
				for (int j = 0; j < CurrentPlanet.LinkedPlanets.Count; j++)
				{
					global::Planet planet = CurrentPlanet.LinkedPlanets[j];
					foreach (global::PlanetUnitRollup teamRollup in planet.TeamUnits.Where((PlanetUnitRollup tu) => IsAnotherOtherThanColdStorageChange || tu.IsAITeam))
					{
						teamRollup.AddShip(this);
					}
				}
			}
			foreach (PlanetUnitHumanRollup playerRollup in CurrentPlanet.PlayerUnits.Where((PlanetUnitHumanRollup mp) => !mp.IsEmptyPlayer))
			{
				playerRollup.AddShip(this);
			}
			// Units flagged IsAtBottom go to the front of FgPlayerUnits and all others to the end,
			// so the list order follows that flag.
			if (UnitData.Immutable.IsAtBottom)
			{
				CurrentPlanet.FgPlayerUnits.Insert(0, this);
			}
			else
			{
				CurrentPlanet.FgPlayerUnits.Add(this);
			}
			if (TractorBeamObjects != null && TractorBeamObjects.Count > 0)
			{
				// Held units that can pass through wormholes are carried along with a full reset.
				// The others are released, and k is stepped back so the entry that shifts into
				// slot k after the removal is not skipped.
				for (int k = 0; k < TractorBeamObjects.Count; k++)
				{
					ForegroundObject foregroundObject = TractorBeamObjects[k];
					if (foregroundObject.UnitData.Immutable.CanGoThroughWormholes)
					{
						foregroundObject.SetCurrentPlanet(value, DoAllResets: true, IsAnotherOtherThanColdStorageChange: true);
						continue;
					}
					RemoveTractorBeamObject(foregroundObject);
					k--;
				}
			}
			if (UnitData.Immutable.IsWarpGateWave || UnitData.Immutable.IsWarpGateReinforce)
			{
				CurrentPlanet.FgWarpGates.Add(this);
			}
			if (UnitData.Immutable.IsWarpGateWave)
			{
				CurrentPlanet.FgWarpGatesWave.Add(this);
			}
			if (UnitData.Immutable.IsWarpGateReinforce)
			{
				CurrentPlanet.FgWarpGatesReinforce.Add(this);
			}
			if (UnitData.Immutable.IsWarpJammer)
			{
				CurrentPlanet.FgWarpJammers.Add(this);
			}
			if (UnitData.Immutable.IsCapturableBad)
			{
				CurrentPlanet.FgCapturablesBad.Add(this);
			}
			if (UnitData.Immutable.IsCapturableGood)
			{
				CurrentPlanet.FgCapturablesGood.Add(this);
			}
			if (UnitData.Immutable.IsFoldout)
			{
				CurrentPlanet.FgFoldouts.Add(this);
			}
			if (UnitData.Immutable.CreatesEventFlareAlways || (UnitData.Immutable.CreatesEventFlareIfMinorFaction && ActionStatus == ActionStatus.MinorFaction))
			{
				CurrentPlanet.FgEventFlareCreators.Add(this);
			}
			if (UnitData.Immutable.HumanPerPlanetShipCap > 0)
			{
				CurrentPlanet.FgPerPlanetShipCapUnits.Add(this);
			}
			if (UnitData.Immutable.IsBugForBugsprayPurposes)
			{
				CurrentPlanet.FgBugsForBugsprayPurposesUnits.Add(this);
			}
			if (UnitData.Immutable.IsAITachyonJammer)
			{
				CurrentPlanet.FgAITachyonJammers.Add(this);
			}
			if (UnitData.Immutable.IsAITractorJammer)
			{
				CurrentPlanet.FgAITractorJammers.Add(this);
			}
			if (UnitData.Immutable.IsAIGravityJammer)
			{
				CurrentPlanet.FgAIGravityJammers.Add(this);
			}
			if (UnitData.Immutable.IsAIForcefieldJammer)
			{
				CurrentPlanet.FgAIForcefieldJammers.Add(this);
			}
			if (UnitData.Immutable.IsAISupplyJammer)
			{
				CurrentPlanet.FgAISupplyJammers.Add(this);
			}
			if (UnitData.Immutable.Type == ForegroundObjectType.ShowdownDevice)
			{
				CurrentPlanet.FgShowdownDevices.Add(this);
			}
			if (UnitData.Immutable.Type == ForegroundObjectType.AIDesignBackupServer)
			{
				CurrentPlanet.FgDesignBackupServers.Add(this);
			}
			if (UnitData.Immutable.CanBeDestroyedBySabotage && UnitData.PlayerNumber >= 8)
			{
				CurrentPlanet.FgCanBeSabotagedUnits.Add(this);
			}
			// When this player's remembered controller is out of date, it is refreshed for every
			// player on the same team. Only an idle unit (ActionStatus.Normal) does this.
			if (CurrentPlanet.LastKnownControllingPlayers[UnitData.PlayerNumber] != CurrentPlanet.ControllingPlayer && ActionStatus == ActionStatus.Normal)
			{
				for (int l = 0; l < CurrentPlanet.LastKnownControllingPlayers.Length; l++)
				{
					if (Player.AreSameTeam(UnitData.PlayerNumber, l))
					{
						CurrentPlanet.LastKnownControllingPlayers[l] = CurrentPlanet.ControllingPlayer;
					}
				}
			}
			// The intel sound plays only the first time a non-AI scout reaches the planet, while
			// LastScoutedGameSecond is still negative.
			if (UnitData.Immutable.IsScout && UnitData.Player.Type != PlayerType.AI)
			{
				if (CurrentPlanet.LastScoutedGameSecond < 0)
				{
					Game.Instance.PlaySound("NewPlanetIntel", SoundType.Interface);
				}
				CurrentPlanet.LastScoutedGameSecond = Game.Instance.GameSecond;
			}
			switch (UnitData.Immutable.ShipType)
			{
			case ShipType.Command_Post:
			case ShipType.WormholeGuardPost:
				CurrentPlanet.CommandPosts.Add(this);
				break;
			case ShipType.Command_Station:
				// Only one orbital command station can stand per planet: an existing one dies when
				// a new one arrives. A self-building station does not take control of the planet
				// yet.
				if (CurrentPlanet.OrbitalCommandStation != null)
				{
					CurrentPlanet.OrbitalCommandStation.Die(DeathCause.CommandStationBeingReplaced_WithoutStall, null);
				}
				if (!IsSelfBuilding)
				{
					CurrentPlanet.SetControllingPlayer(UnitData.PlayerNumber);
				}
				CurrentPlanet.OrbitalCommandStation = this;
				break;
			}
			switch (UnitData.Immutable.Type)
			{
			case ForegroundObjectType.MetalHarvester:
			case ForegroundObjectType.MetalHarvesterII:
			case ForegroundObjectType.MetalHarvesterIII:
				CurrentPlanet.FgMetalHarvesters.Add(this);
				CurrentPlanet.FgHarvesters.Add(this);
				break;
			case ForegroundObjectType.AlarmPost:
			case ForegroundObjectType.AlarmPostSpecialForces:
				CurrentPlanet.FgAlarms.Add(this);
				break;
			case ForegroundObjectType.MiningGolem:
				CurrentPlanet.FgMiningGolems.Add(this);
				break;
			case ForegroundObjectType.RebellingHumanColony:
				CurrentPlanet.FgRebellingColonies.Add(this);
				break;
			case ForegroundObjectType.ZenithTradeShip:
				CurrentPlanet.FgTraders.Add(this);
				break;
			case ForegroundObjectType.DevourerGolem:
				CurrentPlanet.FgDevourers.Add(this);
				break;
			case ForegroundObjectType.EnergyCollector:
				CurrentPlanet.FgEnergyCollectors.Add(this);
				break;
			case ForegroundObjectType.MatterConverter:
				CurrentPlanet.FgMatterConverters.Add(this);
				break;
			case ForegroundObjectType.PlanetaryCloaker:
				CurrentPlanet.FgPlanetaryCloakers.Add(this);
				break;
			case ForegroundObjectType.GravityDrillStation:
				CurrentPlanet.FgGravityDrills.Add(this);
				break;
			case ForegroundObjectType.WormholeAI:
				CurrentPlanet.FgAIWormholes.Add(this);
				break;
			case ForegroundObjectType.AIBarracks:
			case ForegroundObjectType.AICarrier:
			case ForegroundObjectType.AICarrierII:
			case ForegroundObjectType.AICarrierIII:
			case ForegroundObjectType.AICarrierIV:
			case ForegroundObjectType.AICarrierV:
				CurrentPlanet.FgAIBarracks.Add(this);
				break;
			case ForegroundObjectType.Pysite:
			case ForegroundObjectType.Reptite:
			case ForegroundObjectType.Titanite:
			case ForegroundObjectType.Xampite:
			case ForegroundObjectType.Ebonite:
			case ForegroundObjectType.Adamantite:
				CurrentPlanet.FgOtherResources.Add(this);
				break;
			case ForegroundObjectType.NomadBeacon:
			case ForegroundObjectType.NomadBeaconBroken:
				CurrentPlanet.FgNomadBeacons.Add(this);
				break;
			case ForegroundObjectType.WarpRelay:
				CurrentPlanet.FgWarpRelays.Add(this);
				break;
			case ForegroundObjectType.ExodianBlade:
			case ForegroundObjectType.ExodianBladeBroken:
				CurrentPlanet.FgExodianBlades.Add(this);
				break;
			case ForegroundObjectType.FallenSpire_SpireCityHub:
				CurrentPlanet.FgSpireHubs.Add(this);
				break;
			}
			if (UnitData.Immutable.ShipType == ShipType.Command_Post && UnitData.Immutable.Type != ForegroundObjectType.SpecialForcesCommandPost && UnitData.Immutable.Type != ForegroundObjectType.SpecialForcesCommandPostNoAIP)
			{
				CurrentPlanet.FgNonWormholeNonSpecialForcesGuardPosts.Add(this);
			}
			if (UnitData.Immutable.AIProvidesExternalInvincibilityForAICommandStations)
			{
				CurrentPlanet.FgAICommandShieldingGuardPosts.Add(this);
			}
			if (UnitData.FinalMetalProduction != 0)
			{
				CurrentPlanet.FgMetalProducers.Add(this);
			}
			if (UnitData.EnergyProduction != 0)
			{
				CurrentPlanet.FgEnergyProducers.Add(this);
			}
			if (UnitData.Immutable.ShouldGrantExperienceToPlayerForNearbyKills)
			{
				CurrentPlanet.FgExperienceGainingUnits.Add(this);
			}
			// Stamps the scouting time again only once the game clock has started.
			if (UnitData.Immutable.IsScout && UnitData.Player.Type != PlayerType.AI && Game.Instance.GameSecond > 0)
			{
				CurrentPlanet.LastScoutedGameSecond = Game.Instance.GameSecond;
			}
		}
	}

	/// <summary>
	/// Returns false and changes nothing if the unit has no planet, is already stored or is not
	/// eligible. ColdStoragePlanet is set before the detach, because SetCurrentPlanet(null) clears
	/// CurrentPlanet.
	/// </summary>
	public bool PutInColdStorage()
	{
		if (CurrentPlanet == null || ColdStoragePlanet != null)
		{
			return false;
		}
		if (!IsForColdStorage)
		{
			return false;
		}
		// SetCurrentPlanet always raises the AI refresh flag, so it is saved here and restored
		// after the detach; storing a unit alone does not trigger an AI sync.
		bool isAIRefreshNeededNonSim = IsAIRefreshNeededNonSim;
		ColdStoragePlanet = CurrentPlanet;
		// DoAllResets is false, so orders and movement state survive. Passing null only runs the
		// removal half, so the unit sits on no planet's lists except the cold list added next.
		SetCurrentPlanet(null, DoAllResets: false, IsAnotherOtherThanColdStorageChange: false);
		ColdStoragePlanet.FgColdStorageUnits.Add(this);
		IsAIRefreshNeededNonSim = isAIRefreshNeededNonSim;
		return true;
	}

	/// <summary>
	/// A unit qualifies only when AI-owned, at full health, with no engine damage, idle, with no
	/// recharge, paralysis, destination, commands, focal-point wait or coordinating ship. Units
	/// marked guard-only also need something to guard.
	/// </summary>
	private bool IsForColdStorage
	{
		get
		{
			if (UnitData.Immutable.IsColdStorageOnlyWhenGuard && GuardingObject == null)
			{
				return false;
			}
			if (!UnitData.Immutable.CanBePutInColdStorage || !AIBehaviorType.ShouldBeConsideredForColdStorage() || Health < UnitData.MaxHealth || EngineDamage > 0 || UnitData.Player.Type != PlayerType.AI || ToBeRemoved || IsSelfBuilding || ActionStatus != ActionStatus.Normal || AttackRechargeSeconds > 0 || AbilityRechargeSeconds > 0 || ParalysisSeconds > 0 || !Mat.IsPointEmpty(DestinationPoint) || (CurrentCommands != null && CurrentCommands.Count > 0))
			{
				return false;
			}
			// An armed unit that can move qualifies only if it is guarding something or is a
			// planetary roamer. An armed, mobile, unguarded attacker stays on the planet.
			if (UnitData.AttackPower > 0 && UnitData.MoveSpeed > 0 && GuardingObject == null && AIBehaviorType != AIBehaviorType.PlantaryRoamer)
			{
				return false;
			}
			if (IsWaitingAtFocalPoint)
			{
				return false;
			}
			if (CoordinatingShip != null)
			{
				return false;
			}
			return true;
		}
	}

	/// <summary>
	/// Does nothing unless the unit is detached and has a stored planet. It re-attaches the unit
	/// through the same cold-storage path, then takes it off the cold list.
	/// </summary>
	public void RemoveFromColdStorage()
	{
		if (CurrentPlanet == null && ColdStoragePlanet != null)
		{
			// Keeps the AI refresh flag as it was, as PutInColdStorage does, so waking a unit does
			// not by itself cause an AI sync.
			bool isAIRefreshNeededNonSim = IsAIRefreshNeededNonSim;
			SetCurrentPlanet(ColdStoragePlanet, DoAllResets: false, IsAnotherOtherThanColdStorageChange: false);
			ColdStoragePlanet.FgColdStorageUnits.Remove(this);
			// Cleared after re-attaching, because SetCurrentPlanet and the list removal above both
			// read ColdStoragePlanet.
			ColdStoragePlanet = null;
			IsAIRefreshNeededNonSim = isAIRefreshNeededNonSim;
		}
	}
}
