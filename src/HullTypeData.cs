/*
 * Builds one entry per hull type in enum values 0 to 16 with its localized name. Dictionary gives
 * lookup by enum value; List holds the same entries sorted by name.
 */
using System;
using System.Collections.Generic;

public class HullTypeData
{
	public HullTypeData(HullType Type)
	{
		this.Type = Type;
		this.Name = Language.Current.GetValueOnce("HT_" + Type.ToString());
	}

	public static void Initialize()
	{
		for (HullType hullType = HullType.Scout; (int)hullType < 17; hullType++)
		{
			HullTypeData hullTypeData = new HullTypeData(hullType);
			HullTypeData.List.Add(hullTypeData);
			HullTypeData.Dictionary[(int)hullType] = hullTypeData;
		}
		// After this sort List is alphabetical by localized name, so a List index no longer
		// matches the enum value; look up by type through Dictionary.
		HullTypeData.List.Sort((HullTypeData s1, HullTypeData s2) => s1.Name.CompareTo(s2.Name));
	}

	public readonly HullType Type;

	public readonly string Name;

	public static readonly HullTypeData[] Dictionary = new HullTypeData[17];

	public static readonly List<HullTypeData> List = new List<HullTypeData>();
}
