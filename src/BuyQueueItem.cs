/*
 * Holds one build-queue entry (an object type, scheduled and built counts, a template index and
 * optional destination module indices) and converts it to and from a comma-separated string.
 * GetCommaString writes the fields in a fixed order, with the index list prefixed by its count.
 * ReadCommaString parses that same order and fills defaults when trailing fields are absent.
 * Parent is never written to the string, so the caller must supply it when reading.
 */
using System.Collections.Generic;

public class BuyQueueItem
{
	/// <summary>
	/// Written only by the NumberScheduled setter, so it always stays between 0 and 50.
	/// </summary>
	private int numberScheduled;

	public int NumberBuilt;

	public ForegroundObjectType TypeToBuild;

	/// <summary>
	/// Null and an empty list both serialize as a count of 0, and reading that back gives an empty
	/// list rather than null.
	/// </summary>
	public List<int> DestinationModuleIndices = null;

	public int TemplateIndex = -1;

	public ForegroundObject Parent = null;

	public int NumberScheduled
	{
		get
		{
			return numberScheduled;
		}
		set
		{
			// Out-of-range values are clamped: -3 becomes 0 and 80 becomes 50. This also covers
			// values passed to the constructor or parsed by ReadCommaString.
			if (value < 0)
			{
				value = 0;
			}
			if (value > 50)
			{
				value = 50;
			}
			numberScheduled = value;
		}
	}

	public BuyQueueItem(ForegroundObject Parent, int NumberScheduled, int NumberBuilt, ForegroundObjectType TypeToBuild, int TemplateIndex, List<int> DestinationModuleIndices)
	{
		// Assigned through the property so that the 0 to 50 clamp applies.
		this.NumberScheduled = NumberScheduled;
		this.NumberBuilt = NumberBuilt;
		this.TypeToBuild = TypeToBuild;
		this.Parent = Parent;
		this.TemplateIndex = TemplateIndex;
		this.DestinationModuleIndices = DestinationModuleIndices;
	}

	public string GetCommaString()
	{
		// Type 7, scheduled 3, built 1, template -1 and indices [2,5] produce "7,3,1,-1,2,2,5".
		ZenmevelCharacterBuffer zenmevelCharacterBuffer = new ZenmevelCharacterBuffer();
		zenmevelCharacterBuffer.Add((int)TypeToBuild);
		zenmevelCharacterBuffer.Add(',').Add(NumberScheduled);
		zenmevelCharacterBuffer.Add(',').Add(NumberBuilt);
		zenmevelCharacterBuffer.Add(',').Add(TemplateIndex);
		if (DestinationModuleIndices == null)
		{
			zenmevelCharacterBuffer.Add(',').Add(0);
		}
		else
		{
			zenmevelCharacterBuffer.Add(',').Add(DestinationModuleIndices.Count);
			for (int i = 0; i < DestinationModuleIndices.Count; i++)
			{
				zenmevelCharacterBuffer.Add(',').Add(DestinationModuleIndices[i]);
			}
		}
		return zenmevelCharacterBuffer.ToString();
	}

	public static BuyQueueItem ReadCommaString(ForegroundObject Parent, string CommaString)
	{
		// An empty string gives null; any other input needs at least three fields.
		if (CommaString == string.Empty)
		{
			return null;
		}
		string[] array = CommaString.Split(',');
		ForegroundObjectType typeToBuild = (ForegroundObjectType)System.Convert.ToInt32(array[0]);
		int numberScheduled = System.Convert.ToInt32(array[1]);
		int numberBuilt = System.Convert.ToInt32(array[2]);
		int templateIndex = -1;
		if (array.Length > 3)
		{
			templateIndex = System.Convert.ToInt32(array[3]);
		}
		List<int> list = null;
		// Field 4 is the index count, and that many indices follow from field 5 on.
		if (array.Length > 4)
		{
			int num = System.Convert.ToInt32(array[4]);
			list = new List<int>();
			for (int i = 0; i < num; i++)
			{
				list.Add(System.Convert.ToInt32(array[5 + i]));
			}
		}
		return new BuyQueueItem(Parent, numberScheduled, numberBuilt, typeToBuild, templateIndex, list);
	}
}
