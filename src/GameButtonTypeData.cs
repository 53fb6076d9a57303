/*
 * Sorts each game button type into a category, such as ship-specific, buy-or-tech, global or
 * buy-queue, so the caller can treat buttons by group. Initialize builds entries for enum values 0
 * to 31 and stores each both in List and in an array indexed by the enum's integer value. A static
 * flag turns later calls into no-ops, so setup code can call Initialize freely.
 */
using System;
using System.Collections.Generic;

public class GameButtonTypeData
{
	public GameButtonTypeData(GameButtonType Type)
	{
		this.Type = Type;
		switch (this.Type)
		{
		case GameButtonType.None:
			this.Category = GameButtonCategory.None;
			return;
		case GameButtonType.Tech:
		case GameButtonType.Buy:
		case GameButtonType.Give:
		case GameButtonType.ProductionPlayPause:
		case GameButtonType.Unload:
			this.Category = GameButtonCategory.ShipSpecific;
			return;
		case GameButtonType.BuyType:
		case GameButtonType.TechType:
		case GameButtonType.TechTypeCategory:
		case GameButtonType.BuyTypeCategory:
		case GameButtonType.BuyTypeOmni:
		case GameButtonType.ChampionModuleMenuText:
		case GameButtonType.BuyMenuSpacer:
			this.Category = GameButtonCategory.BuyOrTech;
			return;
		case GameButtonType.Reactors:
		case GameButtonType.ShipColony:
		case GameButtonType.ShipCommand:
		case GameButtonType.ShipEngineer:
		case GameButtonType.ShipMobileBuilder:
		case GameButtonType.ShipScience:
		case GameButtonType.ShipSpaceDock:
		case GameButtonType.ShipScouts:
		case GameButtonType.LowPower:
		case GameButtonType.Scroll:
		case GameButtonType.OpenStatsWindow:
		case GameButtonType.OpenPerPlayerControlsWindow:
		case GameButtonType.SwitchBetweenGalaxyAndPlanetView:
			this.Category = GameButtonCategory.Global;
			return;
		case GameButtonType.BuyQueueType:
		case GameButtonType.BuyQueuePlayPause:
		case GameButtonType.BuyQueueItemDisplay:
		case GameButtonType.BuyQueueReset:
		case GameButtonType.ConstructorQueue:
			this.Category = GameButtonCategory.BuyQueue;
			return;
		// Types not named in any case keep Category at its default value, the enum's zero member.
		default:
			return;
		}
	}

	public static void Initialize()
	{
		// Without this guard a second call would append a second full set of entries to List.
		if (GameButtonTypeData.HasInitialized)
		{
			return;
		}
		GameButtonTypeData.HasInitialized = true;
		for (GameButtonType gameButtonType = GameButtonType.None; (int)gameButtonType < 32; gameButtonType++)
		{
			GameButtonTypeData gameButtonTypeData = new GameButtonTypeData(gameButtonType);
			GameButtonTypeData.List.Add(gameButtonTypeData);
			GameButtonTypeData.Dictionary[(int)gameButtonType] = gameButtonTypeData;
		}
	}

	public GameButtonType Type;

	public GameButtonCategory Category;

	public static List<GameButtonTypeData> List = new List<GameButtonTypeData>();

	/// <summary>
	/// The array length of 32 matches the loop bound in Initialize, so every value the loop creates
	/// has a slot.
	/// </summary>
	public static GameButtonTypeData[] Dictionary = new GameButtonTypeData[32];

	private static bool HasInitialized = false;
}
