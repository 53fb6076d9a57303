/*
 * Builds one descriptor per human player role, links the roles that need it to an expansion, and
 * keeps role lists filtered by the expansions enabled in the game options. Initialize must run
 * first. It fills Lookup once and then builds the lists. ReinitializeListForEnabledExpansions
 * rebuilds both lists from the current Game.Instance.Options on each call.
 */
using System.Collections.Generic;

public class HumanPlayerRoleData
{
	public readonly HumanPlayerRole Role;
	public readonly Expansion AssociatedExpansion;

	private HumanPlayerRoleData(HumanPlayerRole Role)
	{
		this.Role = Role;
		AssociatedExpansion = Expansion.None;
		// Any role not listed below throws, so a new role value needs a case here before
		// Initialize can build its entry.
		switch (this.Role)
		{
		case HumanPlayerRole.None:
		case HumanPlayerRole.Normal:
		case HumanPlayerRole.HelperOnly:
			break;
		case HumanPlayerRole.FreeAgent:
		case HumanPlayerRole.NormalAndFreeAgent:
			AssociatedExpansion = Expansion.AncientShadows;
			break;
		default:
			throw new System.Exception("HumanPlayerRoleData: no case defined for " + this.Role);
		}
	}

	public static readonly List<HumanPlayerRoleData> ListForEnabledExpansions = new List<HumanPlayerRoleData>();

	public static readonly List<HumanPlayerRoleData> ListForEnabledExpansionsWithoutNoneOption = new List<HumanPlayerRoleData>();

	/// <summary>
	/// Indexed by role value; its length of 5 also sets how many role values Initialize walks.
	/// </summary>
	public static readonly HumanPlayerRoleData[] Lookup = new HumanPlayerRoleData[5];

	private static bool HasInitialized = false;

	public static void Initialize()
	{
		// Only the first call builds entries; later calls leave Lookup and the lists untouched.
		if (HasInitialized)
		{
			return;
		}
		HasInitialized = true;
		for (HumanPlayerRole humanPlayerRole = HumanPlayerRole.None; humanPlayerRole < (HumanPlayerRole)Lookup.Length; humanPlayerRole++)
		{
			HumanPlayerRoleData humanPlayerRoleData = new HumanPlayerRoleData(humanPlayerRole);
			Lookup[(int)humanPlayerRole] = humanPlayerRoleData;
		}
		ReinitializeListForEnabledExpansions();
	}

	public static void ReinitializeListForEnabledExpansions()
	{
		if (!HasInitialized)
		{
			return;
		}
		// With no options yet, the lists keep their previous contents, which are empty before the
		// first successful run.
		if (Game.Instance.Options == null)
		{
			return;
		}
		ListForEnabledExpansions.Clear();
		ListForEnabledExpansionsWithoutNoneOption.Clear();
		for (int i = 0; i < Lookup.Length; i++)
		{
			HumanPlayerRoleData humanPlayerRoleData = Lookup[i];
			// Roles with no expansion always pass; with AncientShadows disabled, for example,
			// FreeAgent and NormalAndFreeAgent are left out of both lists.
			if (humanPlayerRoleData.AssociatedExpansion != Expansion.None && !Game.Instance.Options.EnabledExpansions[(int)humanPlayerRoleData.AssociatedExpansion])
			{
				continue;
			}
			ListForEnabledExpansions.Add(humanPlayerRoleData);
			// The role with value 0 goes into the full list but not into the second one.
			if (humanPlayerRoleData.Role != 0)
			{
				ListForEnabledExpansionsWithoutNoneOption.Add(humanPlayerRoleData);
			}
		}
	}
}
