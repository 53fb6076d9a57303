/*
 * Creates a localized label and description for each fog-of-war level in enum values 0 to 3, from
 * no fog to extra fog, and exposes them through List in enum order and through Dictionary keyed by
 * level. Initialize must run once, after the language table is loaded, since Dictionary.Add
 * rejects a repeated key.
 */
using System;
using System.Collections.Generic;

public class FogOfWarTypeData
{
	public FogOfWarTypeData(FogOfWarType Type)
	{
		this.Type = Type;
		switch (Type)
		{
		case FogOfWarType.None:
			this.Text = Language.Current.GetValue("CompleteVis");
			this.Description = Language.Current.GetValue("NNoFog");
			return;
		case FogOfWarType.PlanetOwnershipAlwaysVisible:
			this.Text = Language.Current.GetValue("PlanetColorVis");
			this.Description = Language.Current.GetValue("NPartialFog");
			return;
		case FogOfWarType.Full:
			this.Text = Language.Current.GetValue("FullFogVis");
			this.Description = Language.Current.GetValue("NFullFog");
			return;
		case FogOfWarType.Extra:
			this.Text = Language.Current.GetValue("ExtraFogVis");
			this.Description = Language.Current.GetValue("NExtraFog");
			return;
		// An unlisted value gets an empty Text and leaves Description null.
		default:
			this.Text = string.Empty;
			return;
		}
	}

	public static void Initialize()
	{
		for (FogOfWarType fogOfWarType = FogOfWarType.None; (int)fogOfWarType <= 3; fogOfWarType++)
		{
			FogOfWarTypeData fogOfWarTypeData = new FogOfWarTypeData(fogOfWarType);
			FogOfWarTypeData.List.Add(fogOfWarTypeData);
			FogOfWarTypeData.Dictionary.Add(fogOfWarType, fogOfWarTypeData);
		}
	}

	public readonly FogOfWarType Type;

	public readonly string Text;

	public readonly string Description;

	public static readonly Dictionary<FogOfWarType, FogOfWarTypeData> Dictionary = new Dictionary<FogOfWarType, FogOfWarTypeData>();

	public static readonly List<FogOfWarTypeData> List = new List<FogOfWarTypeData>();
}
