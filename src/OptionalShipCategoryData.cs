/*
 * Builds one entry per optional ship category in enum values 0 to 11, with a localized title and
 * description. Entries are stored in List and in an array indexed by the enum's integer value.
 */
using System.Collections.Generic;

public class OptionalShipCategoryData
{
	public OptionalShipCategoryData(OptionalShipCategory Category)
	{
		this.Category = Category;
		// Both keys are built from the member name: Cloaking reads "TCloaking" for Text and
		// "NCloaking" for Description.
		this.Text = Language.Current.GetValue("T" + Category.ToString());
		this.Description = Language.Current.GetValue("N" + Category.ToString());
	}

	public static void Initialize()
	{
		for (OptionalShipCategory optionalShipCategory = OptionalShipCategory.Cloaking; (int)optionalShipCategory < 12; optionalShipCategory++)
		{
			OptionalShipCategoryData optionalShipCategoryData = new OptionalShipCategoryData(optionalShipCategory);
			OptionalShipCategoryData.List.Add(optionalShipCategoryData);
			OptionalShipCategoryData.Dictionary[(int)optionalShipCategory] = optionalShipCategoryData;
		}
	}

	public readonly OptionalShipCategory Category;

	public readonly string Text;

	public readonly string Description;

	/// <summary>
	/// The length of 12 matches the loop bound in Initialize; a larger enum needs both changed
	/// together.
	/// </summary>
	public static readonly OptionalShipCategoryData[] Dictionary = new OptionalShipCategoryData[12];

	public static readonly List<OptionalShipCategoryData> List = new List<OptionalShipCategoryData>();
}
