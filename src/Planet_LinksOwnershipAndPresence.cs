/*
 * Defines part of the planet's behavior: how much map space a planet takes during galaxy
 * placement, whether the planet and its wormhole links are visible to humans under the fog-of-war
 * and offroad options, a guess at whether reinforcements will arrive, and ownership changes. An
 * ownership change updates a per-player array of last-known owners, which drives the owner color
 * shown in the UI. Query helpers count units from the per-team rollups in TeamUnits and from
 * cold-storage and barracks lists. The rest keeps two-way planet links and clamped per-player
 * incoming-wave counters.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class Planet
{
	/// <summary>
	/// Obstacles use a larger radius chosen by type (gas 40, asteroid belt 80, any other obstacle
	/// 130), and ordinary planets use 34.
	/// </summary>
	public int GalaxyPlacementRadius
	{
		get
		{
			if (IsObstacle)
			{
				if (Type == PlanetType.InterstellarGas)
				{
					return 40;
				}
				if (Type == PlanetType.AsteroidBelt)
				{
					return 80;
				}
				return 130;
			}
			return 34;
		}
	}

	/// <summary>
	/// In each case this radius is smaller than the matching placement radius, for example 70
	/// against 80 for an asteroid belt.
	/// </summary>
	public int GalaxyBlockingRadius
	{
		get
		{
			if (IsObstacle)
			{
				if (Type == PlanetType.InterstellarGas)
				{
					return 25;
				}
				if (Type == PlanetType.AsteroidBelt)
				{
					return 70;
				}
				return 110;
			}
			return 10;
		}
	}

	/// <summary>
	/// The offroad checks come first. A link touching an offroad planet is hidden when there are no
	/// champion players, and shown when there is no fog of war. Otherwise it falls through to the
	/// general rule: the option to show unscouted links, or both ends having been seen.
	/// </summary>
	public static bool HumansCanSeeLinkTo(Planet planet, Planet otherPlanet)
	{
		if (planet.IsOffroad || otherPlanet.IsOffroad)
		{
			if (!OffroadScenarioLogic.Instance.GetDoesGameHaveAnyChampionPlayers())
			{
				return false;
			}
			if (Game.Instance.Options.FowType == FogOfWarType.None)
			{
				return true;
			}
		}
		if (Game.Instance.Options.ShowsNonScoutedWormholeLinks)
		{
			return true;
		}
		return planet.HasEverBeenSeen && otherPlanet.HasEverBeenSeen;
	}

	public bool HumansCanSeeLinkTo(Planet otherPlanet)
	{
		return HumansCanSeeLinkTo(this, otherPlanet);
	}

	/// <summary>
	/// Follows the same rule as link visibility but for one planet, with the extra rule that
	/// removed planets are never known.
	/// </summary>
	public bool KnownToHumans()
	{
		if (IsRemovedFromGame)
		{
			return false;
		}
		if (IsOffroad)
		{
			if (!OffroadScenarioLogic.Instance.GetDoesGameHaveAnyChampionPlayers())
			{
				return false;
			}
			if (Game.Instance.Options.FowType == FogOfWarType.None)
			{
				return true;
			}
		}
		if (Game.Instance.Options.ShowsNonScoutedWormholeLinks)
		{
			return true;
		}
		return HasEverBeenSeen;
	}

	/// <summary>
	/// Returns false unless some reinforcing warp gate here is on player 8's team. After that it
	/// returns true if the threat from team rollup 1 is high enough. A major weapon counts at once;
	/// otherwise the score is starships*25 + units, so 2 starships alone give 50 and trigger it.
	/// The same test then runs on linked planets.
	/// </summary>
	public bool IsLikelyToReinforce
	{
		get
		{
			PlanetUnitRollup planetUnitRollup = TeamUnits[1];
			bool flag = false;
			foreach (ForegroundObject fgWarpGatesReinforce in FgWarpGatesReinforce)
			{
				if (Player.AreSameTeam(fgWarpGatesReinforce.UnitData.PlayerNumber, 8))
				{
					flag = true;
					break;
				}
			}
			if (!flag)
			{
				return false;
			}
			if (planetUnitRollup.EnemyMajorWeapons.Count > 0)
			{
				return true;
			}
			int num = planetUnitRollup.EnemyStarships.Count * 25 + planetUnitRollup.EnemyUnits.Count;
			if (num >= 50)
			{
				return true;
			}
			foreach (Planet linkedPlanet in LinkedPlanets)
			{
				// Skips a neighbor whose finished command station is a warp jammer.
				if (linkedPlanet.OrbitalCommandStation != null && !linkedPlanet.OrbitalCommandStation.IsSelfBuilding && linkedPlanet.OrbitalCommandStation.UnitData.Immutable.IsWarpJammer)
				{
					continue;
				}
				if (linkedPlanet.IsOffroad)
				{
					continue;
				}
				// Any reachable neighbor not held by player 8's team counts as a reinforcement
				// source straight away.
				if (!Player.AreSameTeam(linkedPlanet.ControllingPlayer, 8))
				{
					return true;
				}
				planetUnitRollup = linkedPlanet.TeamUnits[1];
				if (planetUnitRollup.EnemyMajorWeapons.Count > 0)
				{
					return true;
				}
				num = planetUnitRollup.EnemyStarships.Count * 25 + planetUnitRollup.EnemyUnits.Count;
				if (num >= 50)
				{
					return true;
				}
			}
			return false;
		}
	}

	public string Name
	{
		get
		{
			return name;
		}
		// Assigning the name through the setter keeps NameWidth in step with the text. Writing the
		// field directly would leave a stale width.
		set
		{
			name = value;
			NameWidth = Game.Instance.renderer.MeasureGUIText(name, FontType.MediumInfo).Width;
		}
	}

	public Color ControllingPlayerColor
	{
		get
		{
			// Reads the owner as last known to the player this process draws the UI for. A
			// negative value means no known owner, which gives white.
			int num = LastKnownControllingPlayers[Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor)];
			if (num < 0)
			{
				return ColorMath.White;
			}
			return Game.Instance.players[num].Color;
		}
	}

	public void SetControllingPlayer(int PlayerField)
	{
		if (PlayerField == ControllingPlayer)
		{
			return;
		}
		if (IsObstacle)
		{
			return;
		}
		if (IsOffroad)
		{
			return;
		}
		int controllingPlayer = ControllingPlayer;
		ControllingPlayer = PlayerField;
		if (ControllingPlayer >= 0 && ControllingPlayer < 8)
		{
			HasEverBeenControlledByHumanPlayer = true;
		}
		else if (LobbyOptions.Instance.ShouldBeDrawnNextGUIFrame)
		{
			HasEverBeenControlledByHumanPlayer = false;
		}
		// When the previous owner's number is 8 or higher, there is a 50% roll from the simulation
		// random source. On success, guards are cleared on AI-type units here.
		if (controllingPlayer >= 8 && Game.Instance.GameRandomSim.Next(0, 100) < 50)
		{
			foreach (ForegroundObject fgPlayerUnit in FgPlayerUnits)
			{
				if (fgPlayerUnit.UnitData.Player.Type != PlayerType.AI)
				{
					continue;
				}
				if (fgPlayerUnit.GuardingObject != null)
				{
					fgPlayerUnit.SetGuardingObject(null, true);
				}
			}
		}
		// Each index is updated to the new owner with one exception. Under Full or Extra fog, with
		// no non-blind human ship present, a player not on the previous owner's team keeps the
		// stale value.
		for (int i = 0; i < LastKnownControllingPlayers.Length; i++)
		{
			if (LobbyOptions.Instance.ShouldBeDrawnNextGUIFrame && ControllingPlayer >= 0 && ControllingPlayer < 8)
			{
				LastKnownControllingPlayers[i] = ControllingPlayer;
			}
			else if ((Game.Instance.Options.FowType == FogOfWarType.Full || Game.Instance.Options.FowType == FogOfWarType.Extra) && !DoesHumanTeamHaveNonBlindShipHere() && !Player.AreSameTeam(controllingPlayer, i))
			{
				continue;
			}
			else
			{
				LastKnownControllingPlayers[i] = ControllingPlayer;
			}
		}
		UpdateAIThreadOnThisPlanet();
		if (LobbyOptions.Instance.ShouldBeDrawnNextGUIFrame)
		{
			LobbyPlayer.Instance.ClearPlayerReadiness();
		}
	}

	public bool DoesHumanTeamHaveNonBlindShipHere()
	{
		return TeamUnits[0].HumanAlliedNonBlind.Count > 0;
	}

	public bool DoesPlayerHaveShipHere(int PlayerNumber)
	{
		if (PlayerNumber < 0)
		{
			return false;
		}
		return PlayerUnits[PlayerNumber].Units.Count > 0;
	}

	public bool DoesAITeamHaveDangerousShipHere()
	{
		return TeamUnits[0].EnemyDangerousUnits.Count + FgColdStorageDangerousUnits.Count > 0;
	}

	/// <summary>
	/// In strength mode, strengths are summed as FInt and truncated through IntValue. Otherwise the
	/// result is a plain count of both lists.
	/// </summary>
	public long GetDangerousAIShipCount(bool UseStrengthRating)
	{
		if (UseStrengthRating)
		{
			FInt fInt = Mat.Zero;
			PlanetUnitRollup planetUnitRollup = TeamUnits[0];
			for (int i = 0; i < planetUnitRollup.EnemyDangerousUnits.Count; i++)
			{
				fInt += planetUnitRollup.EnemyDangerousUnits[i].UnitData.Strength;
			}
			for (int j = 0; j < FgColdStorageDangerousUnits.Count; j++)
			{
				fInt += FgColdStorageDangerousUnits[j].UnitData.Strength;
			}
			return fInt.IntValue;
		}
		return TeamUnits[0].EnemyDangerousUnits.Count + FgColdStorageDangerousUnits.Count;
	}

	public long GetCountOfDangerousAIShipsInBarracksOrCarriers()
	{
		long num = 0L;
		// Barracks with a null content list add nothing.
		for (int i = 0; i < FgAIBarracks.Count; i++)
		{
			ForegroundObject foregroundObject = FgAIBarracks[i];
			if (foregroundObject.BarracksContainedUnits != null)
			{
				num += foregroundObject.BarracksContainedUnits.Count;
			}
		}
		return num;
	}

	/// <summary>
	/// Adds the link in both directions. Obstacles and self-links are refused, and the Contains
	/// checks stop duplicates.
	/// </summary>
	public void AddLinkedPlanet(Planet p)
	{
		if (!IsObstacle && !p.IsObstacle && this != p)
		{
			if (!p.LinkedPlanets.Contains(this))
			{
				p.LinkedPlanets.Add(this);
			}
			if (!LinkedPlanets.Contains(p))
			{
				LinkedPlanets.Add(p);
			}
		}
	}

	/// <summary>
	/// Removes the link from both sides with no obstacle check. A missing link is ignored.
	/// </summary>
	public void RemoveLinkedPlanet(Planet p)
	{
		if (p.LinkedPlanets.Contains(this))
		{
			p.LinkedPlanets.Remove(this);
		}
		if (LinkedPlanets.Contains(p))
		{
			LinkedPlanets.Remove(p);
		}
	}

	public bool DoesHumanTeamHaveWarpDetectorHere()
	{
		return TeamUnits[0].AlliedWarpDetectors.Count > 0;
	}

	public bool DoesHumanTeamHaveAdvancedWarpDetectorHere()
	{
		return TeamUnits[0].AlliedAdvancedWarpDetectors.Count > 0;
	}

	public void IncrementPlayerIncomingWaveCount(int PlayerNumber, bool IsPositive)
	{
		if (IsPositive)
		{
			playerIncomingWaveCount[PlayerNumber]++;
		}
		else
		{
			playerIncomingWaveCount[PlayerNumber]--;
		}
		// Clamps the count at zero, so decrementing from 0 leaves 0 instead of -1.
		if (playerIncomingWaveCount[PlayerNumber] < 0)
		{
			playerIncomingWaveCount[PlayerNumber] = 0;
		}
	}

	public bool DoesPlayerHaveIncomingWaveHere(int PlayerNumber)
	{
		return playerIncomingWaveCount[PlayerNumber] > 0;
	}
}
