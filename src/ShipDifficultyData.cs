/*
 * Builds one entry per ship difficulty in enum values 0 to 2, with a localized title and
 * description, kept in List and Dictionary. TrialList holds only value 0, giving trial play a
 * reduced choice.
 */
using System;
using System.Collections.Generic;

public class ShipDifficultyData
{
	public ShipDifficultyData(ShipDifficulty Type)
	{
		this.Type = Type;
		// Keys come from the member name: Simple reads "SimpleShips" for Text and "NSimpleShips"
		// for Description.
		this.Text = Language.Current.GetValue(this.Type.ToString() + "Ships");
		this.Description = Language.Current.GetValue("N" + this.Type.ToString() + "Ships");
	}

	public static void Initialize()
	{
		for (ShipDifficulty shipDifficulty = ShipDifficulty.Simple; (int)shipDifficulty <= 2; shipDifficulty++)
		{
			ShipDifficultyData shipDifficultyData = new ShipDifficultyData(shipDifficulty);
			ShipDifficultyData.List.Add(shipDifficultyData);
			ShipDifficultyData.Dictionary.Add(shipDifficulty, shipDifficultyData);
			// Only the lowest difficulty goes into TrialList.
			if ((int)shipDifficulty == 0)
			{
				ShipDifficultyData.TrialList.Add(shipDifficultyData);
			}
		}
	}

	public readonly ShipDifficulty Type;

	public readonly string Text;

	public readonly string Description;

	public static readonly Dictionary<ShipDifficulty, ShipDifficultyData> Dictionary = new Dictionary<ShipDifficulty, ShipDifficultyData>();

	public static readonly List<ShipDifficultyData> List = new List<ShipDifficultyData>();

	public static readonly List<ShipDifficultyData> TrialList = new List<ShipDifficultyData>();
}
