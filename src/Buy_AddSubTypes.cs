public partial class Buy
{
	/// <summary>
	/// Adds starship types to SubTypes, mark by mark, by passing each family (ordered mark 1 to 5)
	/// to CtorHelperAddTypesByMarks. Adding happens only when the starships option is on, and each
	/// family is further gated by option flags, expansion flags and the requested list kind.
	/// </summary>
	private void CtorHelperAddStarshipConstructorTypesForMarks(int StartingMark, int EndingMark, ShipType IsForModularShipType)
	{
		// ShipType.None requests the general list, and only then are the families guarded by
		// isGeneralList added. Any other value restricts the additions to the single matching
		// family.
		bool isGeneralList = IsForModularShipType == ShipType.None;
		// A range of exactly 5 to 5 adds the riot, spire corvette and protector families whatever
		// IsForModularShipType is, subject to their expansion flags.
		bool isMarkFiveOnly = StartingMark == 5 && EndingMark == 5;
		if (!Game.Instance.Options.HasStarships)
		{
			return;
		}
		if (isGeneralList)
		{
			CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.LightStarship, ForegroundObjectType.Flagship, ForegroundObjectType.FlagshipIII, ForegroundObjectType.FlagshipIV, ForegroundObjectType.FlagshipV);
		}
		if (isGeneralList)
		{
			CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.ZenithStarshipI, ForegroundObjectType.ZenithStarshipII, ForegroundObjectType.ZinthStarship, ForegroundObjectType.ZenithStarshipIV, ForegroundObjectType.ZenithStarshipV);
		}
		if (isGeneralList)
		{
			CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.SpireStarshipI, ForegroundObjectType.SpireStarshipII, ForegroundObjectType.SpireStarship, ForegroundObjectType.SpireStarshipIV, ForegroundObjectType.SpireStarshipV);
		}
		if (isGeneralList)
		{
			// Without cloaking, marks 3 to 5 of this family become None, so only marks 1 and 2 can
			// be added.
			CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.RaidStarship, ForegroundObjectType.RaidStarshipII, Game.Instance.Options.HasCloaking ? ForegroundObjectType.CloakedRaidStarship : ForegroundObjectType.None, Game.Instance.Options.HasCloaking ? ForegroundObjectType.CloakFieldStarship : ForegroundObjectType.None, Game.Instance.Options.HasCloaking ? ForegroundObjectType.CloakFieldStarshipII : ForegroundObjectType.None);
		}
		if (Game.Instance.Options.HasParasites && isGeneralList)
		{
			CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.LeechStarship, ForegroundObjectType.LeechStarshipII, ForegroundObjectType.LeechStarshipIII, ForegroundObjectType.LeechStarshipIV, ForegroundObjectType.LeechStarshipV);
		}
		if (isGeneralList)
		{
			CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.Dreadnought, ForegroundObjectType.DreadnoughtII, ForegroundObjectType.DreadnoughtIII, ForegroundObjectType.DreadnoughtIV, ForegroundObjectType.DreadnoughtV);
		}
		if (isGeneralList)
		{
			CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.BomberStarship, ForegroundObjectType.BomberStarshipII, ForegroundObjectType.BomberStarshipIII, ForegroundObjectType.BomberStarshipIV, ForegroundObjectType.BomberStarshipV);
		}
		// This family has only three entries, so it can supply marks 1 to 3 only.
		if (IsForModularShipType == ShipType.RiotStarship || isMarkFiveOnly)
		{
			CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.RiotControlStarshipI, ForegroundObjectType.RiotControlStarshipII, ForegroundObjectType.RiotControlStarshipIII);
		}
		if (Game.Instance.Options.EnabledExpansions[1] && Game.Instance.Options.HasCloaking)
		{
			if (isGeneralList)
			{
				CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.CloakerStarship, ForegroundObjectType.CloakerStarshipII, ForegroundObjectType.CloakerStarshipIII);
			}
			if (isGeneralList)
			{
				// The four leading None entries mean this type is added only when the range
				// includes mark 5.
				CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.None, ForegroundObjectType.None, ForegroundObjectType.None, ForegroundObjectType.None, ForegroundObjectType.BeamStarship);
			}
			// HasCloaking is already required by the enclosing block, so here only isGeneralList decides.
			if (Game.Instance.Options.HasCloaking && isGeneralList)
			{
				CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.None, ForegroundObjectType.None, ForegroundObjectType.None, ForegroundObjectType.None, ForegroundObjectType.WarbirdStarship);
			}
		}
		// This family has four entries, so mark 5 adds nothing from it.
		if (Game.Instance.Options.EnabledExpansions[2] && isGeneralList)
		{
			CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.NeinzulEnclaveStarship, ForegroundObjectType.NeinzulEnclaveStarshipII, ForegroundObjectType.NeinzulEnclaveStarshipIII, ForegroundObjectType.NeinzulEnclaveStarshipIV);
		}
		if (Game.Instance.Options.EnabledExpansions[4] && (IsForModularShipType == ShipType.SpireCorvette || isMarkFiveOnly))
		{
			CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.SpireCorvette, ForegroundObjectType.SpireCorvetteII, ForegroundObjectType.SpireCorvetteIII, ForegroundObjectType.SpireCorvetteIV, ForegroundObjectType.CoreSpireCorvette);
		}
		if (Game.Instance.Options.EnabledExpansions[5])
		{
			if (isGeneralList)
			{
				CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.ZenithDevestator, ForegroundObjectType.ZenithDevestatorII, ForegroundObjectType.ZenithDevestatorIII, ForegroundObjectType.ZenithDevestatorIV, ForegroundObjectType.CoreZenithDevestator);
			}
			if (IsForModularShipType == ShipType.ProtectorStarship || isMarkFiveOnly)
			{
				CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.ProtectorStarship, ForegroundObjectType.ProtectorStarshipII, ForegroundObjectType.ProtectorStarshipIII, ForegroundObjectType.ProtectorStarshipIV, ForegroundObjectType.CoreProtectorStarship);
			}
		}
		if (Game.Instance.Options.EnabledExpansions[6])
		{
			if (isGeneralList)
			{
				CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.NeinzulCombatCarrier, ForegroundObjectType.NeinzulCombatCarrierII, ForegroundObjectType.NeinzulCombatCarrierIII, ForegroundObjectType.NeinzulCombatCarrierIV, ForegroundObjectType.CoreNeinzulCombatCarrier);
			}
			if (isGeneralList)
			{
				CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.LightningStarship, ForegroundObjectType.LightningStarshipII, ForegroundObjectType.LightningStarshipIII, ForegroundObjectType.LightningStarshipIV, ForegroundObjectType.LightningStarshipV);
			}
			if (isGeneralList)
			{
				CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.TranslocatorStarship, ForegroundObjectType.TranslocatorStarshipII, ForegroundObjectType.TranslocatorStarshipIII, ForegroundObjectType.TranslocatorStarshipIV, ForegroundObjectType.TranslocatorStarshipV);
			}
		}
		if (isGeneralList)
		{
			CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.ScoutStarship, ForegroundObjectType.ScoutStarshipII, ForegroundObjectType.ScoutStarshipIII, ForegroundObjectType.ScoutStarshipIV);
		}
	}

	/// <summary>
	/// Adds the four drone families, with no option or expansion checks before passing them on.
	/// </summary>
	private void CtorHelperAddNeinzulDroneTypesForMarks(int StartingMark, int EndingMark)
	{
		CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.NeinzulLaserDrone, ForegroundObjectType.NeinzulLaserDroneII, ForegroundObjectType.NeinzulLaserDroneIII, ForegroundObjectType.NeinzulLaserDroneIV);
		CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.NeinzulNeedlerDrone, ForegroundObjectType.NeinzulNeedlerDroneII, ForegroundObjectType.NeinzulNeedlerDroneIII, ForegroundObjectType.NeinzulNeedlerDroneIV);
		CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.NeinzulMLRSDrone, ForegroundObjectType.NeinzulMLRSDroneII, ForegroundObjectType.NeinzulMLRSDroneIII, ForegroundObjectType.NeinzulMLRSDroneIV);
		CtorHelperAddTypesByMarks(StartingMark, EndingMark, ForegroundObjectType.NeinzulMissileDrone, ForegroundObjectType.NeinzulMissileDroneII, ForegroundObjectType.NeinzulMissileDroneIII, ForegroundObjectType.NeinzulMissileDroneIV);
	}

	/// <summary>
	/// Treats position i of TypesByMark as mark i+1 and adds each entry whose mark lies in the
	/// inclusive StartingMark to EndingMark range. Missing trailing entries are padded with None,
	/// and entries beyond the fifth are ignored. For example, a range of 2 to 3 with five entries
	/// adds only the second and third. A range where StartingMark exceeds EndingMark adds nothing.
	/// </summary>
	private void CtorHelperAddTypesByMarks(int StartingMark, int EndingMark, params ForegroundObjectType[] TypesByMark)
	{
		ForegroundObjectType mark1Type = ((TypesByMark.Length > 0) ? TypesByMark[0] : ForegroundObjectType.None);
		ForegroundObjectType mark2Type = ((TypesByMark.Length > 1) ? TypesByMark[1] : ForegroundObjectType.None);
		ForegroundObjectType mark3Type = ((TypesByMark.Length > 2) ? TypesByMark[2] : ForegroundObjectType.None);
		ForegroundObjectType mark4Type = ((TypesByMark.Length > 3) ? TypesByMark[3] : ForegroundObjectType.None);
		ForegroundObjectType mark5Type = ((TypesByMark.Length > 4) ? TypesByMark[4] : ForegroundObjectType.None);
		// A zero entry is skipped even when its mark is in range, which lets callers leave gaps
		// with None placeholders.
		if (mark1Type != 0 && StartingMark <= 1 && EndingMark >= 1)
		{
			AddSubType(mark1Type);
		}
		if (mark2Type != 0 && StartingMark <= 2 && EndingMark >= 2)
		{
			AddSubType(mark2Type);
		}
		if (mark3Type != 0 && StartingMark <= 3 && EndingMark >= 3)
		{
			AddSubType(mark3Type);
		}
		if (mark4Type != 0 && StartingMark <= 4 && EndingMark >= 4)
		{
			AddSubType(mark4Type);
		}
		if (mark5Type != 0 && StartingMark <= 5 && EndingMark >= 5)
		{
			AddSubType(mark5Type);
		}
	}

	/// <summary>
	/// Runs a chain of filters and adds Type to SubTypes only if none of them returns early. The
	/// parameter Type is the object type, while this.Type is the buy category.
	/// </summary>
	private void AddSubType(ForegroundObjectType Type)
	{
		if (IsForAI)
		{
			if (AIData != null && AIData.MostlyRestrictedToZenithTypes)
			{
				switch (this.Type)
				{
				case BuyCategory.I:
				case BuyCategory.II:
				case BuyCategory.III:
				case BuyCategory.IV:
					// Matches on the enum member's name, so any type whose name contains "Zenith"
					// passes.
					if (!Type.ToString().Contains("Zenith"))
					{
						return;
					}
					break;
				}
			}
			if (AIData != null && AIData.MostlyRestrictedtoSpireTypes)
			{
				switch (this.Type)
				{
				case BuyCategory.I:
				case BuyCategory.II:
				case BuyCategory.III:
				case BuyCategory.IV:
					// Only the Spire types listed here are kept, and every other type is dropped.
					switch (Type)
					{
					case ForegroundObjectType.SpireStealthBattleship:
					case ForegroundObjectType.SpireStealthBattleshipII:
					case ForegroundObjectType.SpireStealthBattleshipIII:
					case ForegroundObjectType.SpireStealthBattleshipIV:
					case ForegroundObjectType.CoreSpireStealthBattleship:
					case ForegroundObjectType.SpireArmorRotter:
					case ForegroundObjectType.SpireArmorRotterII:
					case ForegroundObjectType.SpireArmorRotterIII:
					case ForegroundObjectType.SpireArmorRotterIV:
					case ForegroundObjectType.CoreSpireArmorRotter:
					case ForegroundObjectType.SpireBladeSpawner:
					case ForegroundObjectType.SpireBladeSpawnerII:
					case ForegroundObjectType.SpireBladeSpawnerIII:
					case ForegroundObjectType.SpireBladeSpawnerIV:
					case ForegroundObjectType.CoreSpireBladeSpawner:
					case ForegroundObjectType.SpireGravityDrain:
					case ForegroundObjectType.SpireGravityDrainII:
					case ForegroundObjectType.SpireGravityDrainIII:
					case ForegroundObjectType.SpireGravityDrainIV:
					case ForegroundObjectType.CoreSpireGravityDrain:
					case ForegroundObjectType.SpireGravityRipper:
					case ForegroundObjectType.SpireGravityRipperII:
					case ForegroundObjectType.SpireGravityRipperIII:
					case ForegroundObjectType.SpireGravityRipperIV:
					case ForegroundObjectType.CoreSpireGravityRipper:
					case ForegroundObjectType.SpireMaw:
					case ForegroundObjectType.SpireMawII:
					case ForegroundObjectType.SpireMawIII:
					case ForegroundObjectType.SpireMawIV:
					case ForegroundObjectType.CoreSpireMaw:
					case ForegroundObjectType.SpireMiniRam:
					case ForegroundObjectType.SpireMiniRamII:
					case ForegroundObjectType.SpireMiniRamIII:
					case ForegroundObjectType.SpireMiniRamIV:
					case ForegroundObjectType.CoreSpireMiniRam:
					case ForegroundObjectType.SpireTeleportingLeech:
					case ForegroundObjectType.SpireTeleportingLeechII:
					case ForegroundObjectType.SpireTeleportingLeechIII:
					case ForegroundObjectType.SpireTeleportingLeechIV:
					case ForegroundObjectType.CoreSpireTeleportingLeech:
					case ForegroundObjectType.SpireTractorPlatform:
					case ForegroundObjectType.SpireTractorPlatformII:
					case ForegroundObjectType.SpireTractorPlatformIII:
					case ForegroundObjectType.SpireTractorPlatformIV:
					case ForegroundObjectType.CoreSpireTractorPlatform:
					case ForegroundObjectType.SpireRailcluster:
					case ForegroundObjectType.SpireRailclusterII:
					case ForegroundObjectType.SpireRailclusterIII:
					case ForegroundObjectType.SpireRailclusterIV:
					case ForegroundObjectType.CoreSpireRailcluster:
						break;
					default:
						return;
					}
					break;
				}
			}
		}
		// Outside the Core category, an AI list drops a bonus ship type that has no niche image,
		// is not a mercenary, and is either not unlocked or marked corrupted. In the Core
		// category, an AI list drops any core-bonus type missing from UnlockedCoreBonusTypes. When
		// either unlock set is null, its check is skipped.
		if (this.Type != BuyCategory.Core)
		{
			if (UnlockedBonusShipTypes != null && IsForAI)
			{
				ForegroundUnitType unitData = DatabaseContent.FgPrototypes[(int)Type].UnitData;
				if (unitData.Immutable.NicheImage == null && !unitData.Immutable.IsMercenaryShip && DatabaseContent.BonusShipTypeDictionary[(int)unitData.Immutable.ShipType] && (!UnlockedBonusShipTypes.Contains(unitData.Immutable.ShipType) || CorruptedBonusShipTypes.Contains(unitData.Immutable.ShipType)))
				{
					return;
				}
			}
		}
		else if (UnlockedCoreBonusTypes != null && IsForAI && DatabaseContent.CoreBonusTypeDictionary[(int)Type] && !UnlockedCoreBonusTypes.Contains(Type))
		{
			return;
		}
		// Unlike the checks above, this prerequisite check does not test IsForAI. It skips types
		// with no immutable data or a zero prerequisite.
		if (UnlockedSpecialTypes != null)
		{
			ForegroundUnitTypeImmutable foregroundUnitTypeImmutable = DatabaseContent.ImmutableUnitTypes[(int)Type];
			if (foregroundUnitTypeImmutable != null && foregroundUnitTypeImmutable.AIOnly_SpecialTypePrerequisite != 0 && !UnlockedSpecialTypes.Contains(foregroundUnitTypeImmutable.AIOnly_SpecialTypePrerequisite))
			{
				return;
			}
		}
		SubTypes.Add(Type);
	}

	/// <summary>
	/// Each pass runs the full filter chain. The filters read no state that this loop changes, so a
	/// rejected type is rejected on every pass. A count of zero or less adds nothing.
	/// </summary>
	private void AddSubType(ForegroundObjectType Type, int NumberOfTimesToAdd)
	{
		for (int i = 0; i < NumberOfTimesToAdd; i++)
		{
			AddSubType(Type);
		}
	}
}
