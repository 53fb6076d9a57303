/*
 * Creates a localized label and description for each combat style in enum values 0 to 2, and
 * exposes them through List in enum order and through Dictionary keyed by style. Initialize must
 * run once, after the language table is loaded, because Dictionary.Add rejects a repeated key.
 */
using System;
using System.Collections.Generic;

public class CombatStyleData
{
	public CombatStyleData(CombatStyle Type)
	{
		this.Type = Type;
		switch (Type)
		{
		case CombatStyle.Normal:
			this.Text = Language.Current.GetValue("NormalSpeed");
			this.Description = Language.Current.GetValue("NLobbyCombatNormal");
			return;
		case CombatStyle.FastAndDangerous:
			this.Text = Language.Current.GetValue("FastAndDangerous");
			this.Description = Language.Current.GetValue("NLobbyCombatFast");
			return;
		case CombatStyle.Blitz:
			this.Text = Language.Current.GetValue("Blitz");
			this.Description = Language.Current.GetValue("NLobbyCombatBlitz");
			return;
		// Any value outside the three named styles gets a placeholder string used for both Text
		// and Description, so neither field is left null.
		default:
			this.Text = "Missing Loca";
			this.Description = this.Text;
			return;
		}
	}

	public static void Initialize()
	{
		for (CombatStyle combatStyle = CombatStyle.Normal; (int)combatStyle <= 2; combatStyle++)
		{
			CombatStyleData combatStyleData = new CombatStyleData(combatStyle);
			CombatStyleData.List.Add(combatStyleData);
			CombatStyleData.Dictionary.Add(combatStyle, combatStyleData);
		}
	}

	public readonly CombatStyle Type;

	public readonly string Text;

	public readonly string Description;

	public static readonly Dictionary<CombatStyle, CombatStyleData> Dictionary = new Dictionary<CombatStyle, CombatStyleData>();

	public static readonly List<CombatStyleData> List = new List<CombatStyleData>();
}
