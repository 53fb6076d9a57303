/*
 * Records for every ship type in enum values 0 to 257 the expansion it belongs to and its
 * localized name, in an array indexed by the enum's integer value. Initialize fills all 258 slots
 * once and a static flag turns later calls into no-ops. Other code, such as ShipCountData, reads
 * Dictionary[(int)type].Name, so Initialize must run before any of it.
 */
using System;

public class ShipTypeData
{
	public ShipTypeData(ShipType Type)
	{
		this.ShipType = Type;
		bool flag = true;
		// Each case group sets the expansion a ship type belongs to: 30 types for ZenithRemnant,
		// 10 for ChildrenOfNeinzul, 24 for LightOfTheSpire, 31 for AncientShadows, 7 for Vengeance
		// and 4 for DestroyerOfWorlds. A type left out of every group keeps AssociatedExpansion at
		// the enum's zero value, so a new expansion ship must be added to its group here.
		switch (this.ShipType)
		{
		case ShipType.GrenadeLauncher:
		case ShipType.ZenithAutoBomb:
		case ShipType.ZenithBombardment:
		case ShipType.AlarmPost:
		case ShipType.AlarmPostSpecial:
		case ShipType.BrokenGolem:
		case ShipType.RaidEngine:
		case ShipType.Cloaker_Starship:
		case ShipType.ZenithElectricBomber:
		case ShipType.SentinelFrigate:
		case ShipType.ZenithMirror:
		case ShipType.ZenithParalyzer:
		case ShipType.ShieldBooster:
		case ShipType.ZenithBeamFrigate:
		case ShipType.ZenithChameleon:
		case ShipType.ZenithPolarizer:
		case ShipType.ZenithViralShredder:
		case ShipType.ImpulseReactionEmitter:
		case ShipType.AcidSprayer:
		case ShipType.ZenithSpaceTime:
		case ShipType.RadarJammer:
		case ShipType.PlanetShieldBooster:
		case ShipType.PlanetShieldInhibitor:
		case ShipType.BlackHoleMachine:
		case ShipType.GravityDrill:
		case ShipType.InterplanetaryMunitions:
		case ShipType.ZenithReserve:
		case ShipType.DistributionNode:
		case ShipType.AISuperTerminal:
		case ShipType.AICoProcessor:
			this.AssociatedExpansion = Expansion.ZenithRemnant;
			break;
		case ShipType.SubroutineAvatar:
		case ShipType.SubroutineFacility:
		case ShipType.YounglingCommando:
		case ShipType.YounglingTiger:
		case ShipType.RegenChamber:
		case ShipType.YounglingVulture:
		case ShipType.YounglingWeasel:
		case ShipType.NeinzulHabitat:
		case ShipType.YounglingNanoswarm:
		case ShipType.SuperHybrid:
			this.AssociatedExpansion = Expansion.ChildrenOfNeinzul;
			break;
		case ShipType.SurveyMarker:
		case ShipType.Shard:
		case ShipType.SurveyShip:
		case ShipType.SubspaceReceiver:
		case ShipType.RefugeeShip:
		case ShipType.RefugeeOutpost:
		case ShipType.SpireFrigate:
		case ShipType.SpireColonyShip:
		case ShipType.SpireCityFacility:
		case ShipType.SpireDestroyer:
		case ShipType.SpireCruiser:
		case ShipType.SpireArmorRotter:
		case ShipType.SpireBladeSpawner:
		case ShipType.SpireGravityDrain:
		case ShipType.SpireGravityRipper:
		case ShipType.SpireMaw:
		case ShipType.SpireMiniRam:
		case ShipType.SpireStealthBattleship:
		case ShipType.SpireTeleportingLeech:
		case ShipType.SpireTractorPlatform:
		case ShipType.SpireBattleship:
		case ShipType.SpireDreadnought:
		case ShipType.SpireExoGalacticTransceiver:
		case ShipType.SpireSuperDreadnought:
			this.AssociatedExpansion = Expansion.LightOfTheSpire;
			break;
		case ShipType.GraySpireStarbase:
		case ShipType.GraySpireCombatShip:
		case ShipType.FreeAgentMainShip:
		case ShipType.DarkSpireStarbase:
		case ShipType.DarkSpireCombatShip:
		case ShipType.HumanMinerStarbase:
		case ShipType.HumanMinerCombatShip:
		case ShipType.HumanMarauderStarbase:
		case ShipType.HumanMarauderCombatShip:
		case ShipType.ZenithRefugeeStarbase:
		case ShipType.ZenithRefugeeCombatShip:
		case ShipType.ZenithArchitectStarbase:
		case ShipType.ZenithArchitectCombatShip:
		case ShipType.ZenithMedicFrigate:
		case ShipType.TackleDroneLauncher:
		case ShipType.TackleDrone:
		case ShipType.SpireRailcluster:
		case ShipType.NeinzulAstridStarbase:
		case ShipType.NeinzulAstridCombatShip:
		case ShipType.NeinzulMournerStarbase:
		case ShipType.NeinzulMournerCombatShip:
		case ShipType.DimensionalPrisonController:
		case ShipType.NeinzulScapegoat:
		case ShipType.ZenithSiegeEngine:
		case ShipType.ZenithReprocessor:
		case ShipType.MysteriousColonyShip:
		case ShipType.YounglingFirefly:
		case ShipType.Saboteur:
		case ShipType.SpireCorvette:
		case ShipType.HumanResistanceStarbase:
		case ShipType.HumanResistanceCombatShip:
			this.AssociatedExpansion = Expansion.AncientShadows;
			break;
		case ShipType.ZenithHydra:
		case ShipType.YounglingShrike:
		case ShipType.ZenithHydraHead:
		case ShipType.ZenithDevestator:
		case ShipType.LightningTorpedoFrigate:
		case ShipType.NeinzulRailpod:
		case ShipType.ProtectorStarship:
			this.AssociatedExpansion = Expansion.Vengeance;
			break;
		case ShipType.NeinzulCombatCarrier:
		case ShipType.LightningStarship:
		case ShipType.TranslocatorStarship:
		case ShipType.Powerslaver:
			this.AssociatedExpansion = Expansion.DestroyerOfWorlds;
			break;
		}
		// flag is set to true above and never cleared, so every entry looks up its name.
		if (flag)
		{
			// The key is the enum member name, looked up in the ship-type language table, not the
			// general one.
			this.Name = Language.CurrentShipTypes.GetValue(this.ShipType.ToString());
		}
	}

	public static void Initialize()
	{
		// Returning early keeps the entries created by the first call, so references other code
		// already holds stay current.
		if (ShipTypeData.HasInitialized)
		{
			return;
		}
		ShipTypeData.HasInitialized = true;
		// The inclusive bound 257 equals the array length minus one; a ShipType above 257 would
		// get no entry and would not fit the array.
		for (ShipType shipType = ShipType.Scout; (int)shipType <= 257; shipType++)
		{
			ShipTypeData.Dictionary[(int)shipType] = new ShipTypeData(shipType);
		}
	}

	public ShipType ShipType;

	public Expansion AssociatedExpansion;

	public bool DoNotSeedIntoNewGame;

	/// <summary>
	/// Starts as an empty string, so Name is never null even where the language table returns
	/// nothing.
	/// </summary>
	public string Name = string.Empty;

	public static ShipTypeData[] Dictionary = new ShipTypeData[258];

	private static bool HasInitialized = false;
}
