/*
 * Builds one descriptor per minor-faction enum value, holding its expansion, intensity limits,
 * map-generation flag and localized name and description. Initialize runs once, creating
 * descriptors into List and into the Dictionary array indexed by enum value, then sorts List by
 * expansion and then by type. FillWorkingList copies the entries whose expansion is usable into
 * WorkingList. Each instance method switches on Type and forwards per-second updates, game
 * clearing, save and load of state, and alert collection to a singleton logic object for the ten
 * types that have one. For every other type these methods do nothing, and serialization returns
 * false.
 */
using System;
using System.Collections.Generic;
using System.Text;

public class AIMinorFactionData
{
    /// <summary>
    /// Filled by the constructor from the localization table, or set to the enum name plus "*" when
    /// the key is missing.
    /// </summary>
    public string Name = string.Empty;
    /// <summary>
    /// Falls back to Name when no "_Desc" entry exists, so it is never left empty after
    /// construction unless the table returns an empty value.
    /// </summary>
    public string Description = string.Empty;
    /// <summary>
    /// Expansion.None marks a base-game faction. This value is the first sort key and also decides
    /// whether IsEnabled and FillWorkingList accept the faction.
    /// </summary>
    public Expansion AssociatedExpansion;
    /// <summary>
    /// Only ChampionAltProgress and NomadPlanets set this to true in the constructor.
    /// </summary>
    public bool ImpactsMapGen;
    /// <summary>
    /// The initializer value is always replaced, because the only constructor assigns the passed
    /// type.
    /// </summary>
    public AIMinorFaction Type = AIMinorFaction.Length;
    /// <summary>
    /// Stays 1 unless the constructor's case raises it. The cases that raise it set the pair to
    /// maximum 10 and default 4; the others leave it at 1 and 1.
    /// </summary>
    public int MaximumIntensity = 1;
    public int DefaultIntensity = 1;

    /// <summary>
    /// Sets the per-type values through the switch, then resolves Name and Description. The lookup
    /// must come after Type is assigned because both keys are built from Type.ToString().
    /// </summary>
    public AIMinorFactionData(AIMinorFaction Type)
    {
        this.Type = Type;

        switch (Type)
        {
            case AIMinorFaction.HumanMarauders:
                AssociatedExpansion = Expansion.None;
                MaximumIntensity = 10;
                DefaultIntensity = 4;
                break;

            case AIMinorFaction.HumanResistanceFighters:
                AssociatedExpansion = Expansion.None;
                MaximumIntensity = 10;
                DefaultIntensity = 4;
                break;

            case AIMinorFaction.HumanColonyRebellions:
                AssociatedExpansion = Expansion.None;
                MaximumIntensity = 10;
                DefaultIntensity = 4;
                break;

            // With no intensity lines, ZenithTraders keeps MaximumIntensity 1 and DefaultIntensity
            // 1. The same holds for the other cases that set only the expansion.
            case AIMinorFaction.ZenithTraders:
                AssociatedExpansion = Expansion.ZenithRemnant;
                break;

            case AIMinorFaction.ZenithMiners:
                AssociatedExpansion = Expansion.ZenithRemnant;
                MaximumIntensity = 10;
                DefaultIntensity = 4;
                break;

            case AIMinorFaction.ZenithDysonSphere:
                AssociatedExpansion = Expansion.ZenithRemnant;
                MaximumIntensity = 10;
                DefaultIntensity = 4;
                break;

            case AIMinorFaction.ZenithDevourer:
                AssociatedExpansion = Expansion.ZenithRemnant;
                break;

            case AIMinorFaction.BrokenGolemsEasy:
                AssociatedExpansion = Expansion.ZenithRemnant;
                break;

            case AIMinorFaction.BrokenGolemsModerate:
                AssociatedExpansion = Expansion.ZenithRemnant;
                break;

            case AIMinorFaction.BrokenGolemsHard:
                AssociatedExpansion = Expansion.ZenithRemnant;
                MaximumIntensity = 10;
                DefaultIntensity = 4;
                break;

            case AIMinorFaction.BotnetGolemEasy:
                AssociatedExpansion = Expansion.ZenithRemnant;
                break;

            case AIMinorFaction.BotnetGolemModerate:
                AssociatedExpansion = Expansion.ZenithRemnant;
                break;

            case AIMinorFaction.BotnetGolemHard:
                AssociatedExpansion = Expansion.ZenithRemnant;
                MaximumIntensity = 10;
                DefaultIntensity = 4;
                break;

            case AIMinorFaction.NeinzulRocketryCorps:
                AssociatedExpansion = Expansion.ChildrenOfNeinzul;
                MaximumIntensity = 10;
                DefaultIntensity = 4;
                break;

            case AIMinorFaction.NeinzulPreservationWardens:
                AssociatedExpansion = Expansion.ChildrenOfNeinzul;
                MaximumIntensity = 10;
                DefaultIntensity = 4;
                break;

            case AIMinorFaction.NeinzulRoamingEnclaves:
                AssociatedExpansion = Expansion.ChildrenOfNeinzul;
                MaximumIntensity = 10;
                DefaultIntensity = 4;
                break;

            case AIMinorFaction.FallenSpire:
                AssociatedExpansion = Expansion.LightOfTheSpire;
                MaximumIntensity = 10;
                DefaultIntensity = 4;
                break;

            case AIMinorFaction.SpireCivilianLeaders:
                AssociatedExpansion = Expansion.LightOfTheSpire;
                break;

            case AIMinorFaction.SpirecraftEasy:
                AssociatedExpansion = Expansion.LightOfTheSpire;
                break;

            case AIMinorFaction.SpirecraftModerate:
                AssociatedExpansion = Expansion.LightOfTheSpire;
                break;

            case AIMinorFaction.SpirecraftHard:
                AssociatedExpansion = Expansion.LightOfTheSpire;
                MaximumIntensity = 10;
                DefaultIntensity = 4;
                break;

            case AIMinorFaction.DarkSpire:
                AssociatedExpansion = Expansion.AncientShadows;
                MaximumIntensity = 10;
                DefaultIntensity = 4;
                break;

            case AIMinorFaction.ChampionAltProgress:
                AssociatedExpansion = Expansion.AncientShadows;
                MaximumIntensity = 10;
                DefaultIntensity = 4;
                ImpactsMapGen = true;
                break;

            case AIMinorFaction.ChampionNemesis:
                AssociatedExpansion = Expansion.AncientShadows;
                MaximumIntensity = 10;
                DefaultIntensity = 4;
                break;

            // These explicit assignments repeat the field initializers, so ShowdownDevices and
            // ExodianBlade end up at 1 and 1 like the cases that set nothing.
            case AIMinorFaction.ShowdownDevices:
                AssociatedExpansion = Expansion.Vengeance;
                MaximumIntensity = 1;
                DefaultIntensity = 1;
                break;

            case AIMinorFaction.NomadPlanets:
                AssociatedExpansion = Expansion.DestroyerOfWorlds;
                MaximumIntensity = 10;
                DefaultIntensity = 4;
                ImpactsMapGen = true;
                break;

            case AIMinorFaction.ExodianBlade:
                AssociatedExpansion = Expansion.DestroyerOfWorlds;
                MaximumIntensity = 1;
                DefaultIntensity = 1;
                break;
        }

        // The key is the enum member's name. For example, Type NomadPlanets looks up
        // "NomadPlanets" in Language.CurrentMinorFactions.
        if (Language.CurrentMinorFactions.Contains(this.Type.ToString()))
        {
            this.Name = Language.CurrentMinorFactions.GetValue(this.Type.ToString());
        }
        else
        {
            // Concatenating the enum with a string uses its name, so a missing key for DarkSpire
            // gives the Name "DarkSpire*".
            this.Name = this.Type + "*";
        }

        // The description key is the enum name with "_Desc" appended, for example
        // "DarkSpire_Desc".
        if (Language.CurrentMinorFactions.Contains(Type + "_Desc"))
        {
            Description = Language.CurrentMinorFactions.GetValue(Type + "_Desc");
        }
        else
        {
            Description = Name;
        }
    }

    /// <summary>
    /// Filtered subset rebuilt from List by FillWorkingList. It is cleared on each rebuild, so
    /// references kept from a previous fill are not updated.
    /// </summary>
    public static List<AIMinorFactionData> WorkingList = new List<AIMinorFactionData>();
    /// <summary>
    /// Every descriptor created by Initialize, sorted by expansion and then by type. It stays empty
    /// until Initialize has run.
    /// </summary>
    public static List<AIMinorFactionData> List = new List<AIMinorFactionData>();
    /// <summary>
    /// Indexed by (int)Type. The length 27 matches the loop bound in Initialize, and sorting List
    /// does not reorder this array.
    /// </summary>
    public static AIMinorFactionData[] Dictionary = new AIMinorFactionData[27];
    /// <summary>
    /// Makes Initialize idempotent, so later calls return without adding duplicate entries to List.
    /// </summary>
    private static bool HasInitialized = false;

    /// <summary>
    /// Base-game factions are always enabled. Any other faction is enabled only when Game reports
    /// its expansion as Available or TrialOnly; every other status returns false.
    /// </summary>
    public bool IsEnabled
    {
        get
        {
            if (AssociatedExpansion != Expansion.None)
            {
                ExpansionsStatus ES = Game.GetExpansionStatus(AssociatedExpansion);

                if (ES == ExpansionsStatus.Available || ES == ExpansionsStatus.TrialOnly)
                {
                    return true;
                }
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Any number of descriptors could reach the same singleton, so the state changed here lives in
    /// that logic object and not in this descriptor. Types without a case fall through and do
    /// nothing.
    /// </summary>
    public void PerformPerGameSecondLogic()
    {
        switch (Type)
        {
            case AIMinorFaction.FallenSpire:
                SpecialLogic_FallenSpire.Instance.PerformPerGameSecondMainThreadLogic();
                break;

            case AIMinorFaction.BrokenGolemsHard:
                MinorFactionLogic_BrokenGolems.Instance.PerformPerGameSecondMainThreadLogic();
                break;

            case AIMinorFaction.BotnetGolemHard:
                MinorFactionLogic_BotnetGolem.Instance.PerformPerGameSecondMainThreadLogic();
                break;

            case AIMinorFaction.SpirecraftHard:
                MinorFactionLogic_Spirecraft.Instance.PerformPerGameSecondMainThreadLogic();
                break;

            case AIMinorFaction.DarkSpire:
                MinorFactionLogic_DarkSpire.Instance.PerformPerGameSecondMainThreadLogic();
                break;

            case AIMinorFaction.NeinzulRoamingEnclaves:
                MinorFactionLogic_RoamingEnclaves.Instance.PerformPerGameSecondMainThreadLogic();
                break;

            case AIMinorFaction.ShowdownDevices:
                MinorFactionLogic_ShowdownDevices.Instance.PerformPerGameSecondMainThreadLogic();
                break;

            case AIMinorFaction.NomadPlanets:
                MinorFactionLogic_NomadPlanets.Instance.PerformPerGameSecondMainThreadLogic();
                break;

            case AIMinorFaction.ExodianBlade:
                MinorFactionLogic_ExodianBlade.Instance.PerformPerGameSecondMainThreadLogic();
                break;

            case AIMinorFaction.ChampionNemesis:
                MinorFactionLogic_AltChampNemesis.Instance.PerformPerGameSecondMainThreadLogic();
                break;
        }
    }

    /// <summary>
    /// Resets the matching singleton's game state. The type list matches PerformPerGameSecondLogic,
    /// so a type with per-second logic also has its state cleared.
    /// </summary>
    public void PerformClearEntireGameLogic()
    {
        switch (Type)
        {
            case AIMinorFaction.FallenSpire:
                SpecialLogic_FallenSpire.Instance.PerformClearEntireGameLogic();
                break;

            case AIMinorFaction.BrokenGolemsHard:
                MinorFactionLogic_BrokenGolems.Instance.PerformClearEntireGameLogic();
                break;

            case AIMinorFaction.BotnetGolemHard:
                MinorFactionLogic_BotnetGolem.Instance.PerformClearEntireGameLogic();
                break;

            case AIMinorFaction.SpirecraftHard:
                MinorFactionLogic_Spirecraft.Instance.PerformClearEntireGameLogic();
                break;

            case AIMinorFaction.DarkSpire:
                MinorFactionLogic_DarkSpire.Instance.PerformClearEntireGameLogic();
                break;

            case AIMinorFaction.NeinzulRoamingEnclaves:
                MinorFactionLogic_RoamingEnclaves.Instance.PerformClearEntireGameLogic();
                break;

            case AIMinorFaction.ShowdownDevices:
                MinorFactionLogic_ShowdownDevices.Instance.PerformClearEntireGameLogic();
                break;

            case AIMinorFaction.NomadPlanets:
                MinorFactionLogic_NomadPlanets.Instance.PerformClearEntireGameLogic();
                break;

            case AIMinorFaction.ExodianBlade:
                MinorFactionLogic_ExodianBlade.Instance.PerformClearEntireGameLogic();
                break;

            case AIMinorFaction.ChampionNemesis:
                MinorFactionLogic_AltChampNemesis.Instance.PerformClearEntireGameLogic();
                break;
        }
    }

    /// <summary>
    /// Appends one record of the form "MinorFactionState|&lt;type as int&gt;|" followed by the
    /// logic object's own state, with '@' in front when AddLeadingDelimiter is true. Returns true
    /// when it appends, and returns false with the builder untouched for types without logic, so
    /// the caller can tell whether a record was written.
    /// </summary>
    public bool SerializeStateToStringBuilder(StringBuilder Builder, bool AddLeadingDelimiter)
    {
        switch (Type)
        {
            case AIMinorFaction.FallenSpire:
                {
                    // The '@' goes before the record, not after it, so the first record of a
                    // sequence can be written without a stray separator by passing false.
                    if (AddLeadingDelimiter)
                    {
                        Builder.Append('@');
                    }

                    // The type is stored as its integer value. Reordering or inserting enum
                    // members would make earlier saved records point to a different faction.
                    Builder.Append("MinorFactionState|").Append((int)Type).Append('|');
                    SpecialLogic_FallenSpire.Instance.SerializeStateToStringBuilder(Builder);

                    return true;
                }

            case AIMinorFaction.BrokenGolemsHard:
                {
                    if (AddLeadingDelimiter)
                    {
                        Builder.Append('@');
                    }

                    Builder.Append("MinorFactionState|").Append((int)Type).Append('|');
                    MinorFactionLogic_BrokenGolems.Instance.SerializeStateToStringBuilder(Builder);

                    return true;
                }

            case AIMinorFaction.BotnetGolemHard:
                {
                    if (AddLeadingDelimiter)
                    {
                        Builder.Append('@');
                    }

                    Builder.Append("MinorFactionState|").Append((int)Type).Append('|');
                    MinorFactionLogic_BotnetGolem.Instance.SerializeStateToStringBuilder(Builder);

                    return true;
                }

            case AIMinorFaction.SpirecraftHard:
                {
                    if (AddLeadingDelimiter)
                    {
                        Builder.Append('@');
                    }

                    Builder.Append("MinorFactionState|").Append((int)Type).Append('|');
                    MinorFactionLogic_Spirecraft.Instance.SerializeStateToStringBuilder(Builder);

                    return true;
                }

            case AIMinorFaction.DarkSpire:
                {
                    if (AddLeadingDelimiter)
                    {
                        Builder.Append('@');
                    }

                    Builder.Append("MinorFactionState|").Append((int)Type).Append('|');
                    MinorFactionLogic_DarkSpire.Instance.SerializeStateToStringBuilder(Builder);

                    return true;
                }

            case AIMinorFaction.NeinzulRoamingEnclaves:
                {
                    if (AddLeadingDelimiter)
                    {
                        Builder.Append('@');
                    }

                    Builder.Append("MinorFactionState|").Append((int)Type).Append('|');
                    MinorFactionLogic_RoamingEnclaves.Instance.SerializeStateToStringBuilder(Builder);

                    return true;
                }

            case AIMinorFaction.ShowdownDevices:
                {
                    if (AddLeadingDelimiter)
                    {
                        Builder.Append('@');
                    }

                    Builder.Append("MinorFactionState|").Append((int)Type).Append('|');
                    MinorFactionLogic_ShowdownDevices.Instance.SerializeStateToStringBuilder(Builder);

                    return true;
                }

            case AIMinorFaction.NomadPlanets:
                {
                    if (AddLeadingDelimiter)
                    {
                        Builder.Append('@');
                    }

                    Builder.Append("MinorFactionState|").Append((int)Type).Append('|');
                    MinorFactionLogic_NomadPlanets.Instance.SerializeStateToStringBuilder(Builder);

                    return true;
                }

            case AIMinorFaction.ExodianBlade:
                {
                    if (AddLeadingDelimiter)
                    {
                        Builder.Append('@');
                    }

                    Builder.Append("MinorFactionState|").Append((int)Type).Append('|');
                    MinorFactionLogic_ExodianBlade.Instance.SerializeStateToStringBuilder(Builder);

                    return true;
                }

            case AIMinorFaction.ChampionNemesis:
                {
                    if (AddLeadingDelimiter)
                    {
                        Builder.Append('@');
                    }

                    Builder.Append("MinorFactionState|").Append((int)Type).Append('|');
                    MinorFactionLogic_AltChampNemesis.Instance.SerializeStateToStringBuilder(Builder);

                    return true;
                }

            // Types with no logic object write nothing. The false result lets the caller keep its
            // own delimiter decision unchanged.
            default:
                return false;
        }
    }

    /// <summary>
    /// Passes Data unchanged to the singleton for this Type. It must be called on the descriptor
    /// whose type matches the record being read, or another faction's parser receives the text.
    /// Types without a case ignore the data.
    /// </summary>
    public void ReadStateFromString(string Data)
    {
        switch (Type)
        {
            case AIMinorFaction.FallenSpire:
                SpecialLogic_FallenSpire.Instance.ReadStateFromString(Data);
                break;

            case AIMinorFaction.BrokenGolemsHard:
                MinorFactionLogic_BrokenGolems.Instance.ReadStateFromString(Data);
                break;

            case AIMinorFaction.BotnetGolemHard:
                MinorFactionLogic_BotnetGolem.Instance.ReadStateFromString(Data);
                break;

            case AIMinorFaction.SpirecraftHard:
                MinorFactionLogic_Spirecraft.Instance.ReadStateFromString(Data);
                break;

            case AIMinorFaction.DarkSpire:
                MinorFactionLogic_DarkSpire.Instance.ReadStateFromString(Data);
                break;

            case AIMinorFaction.NeinzulRoamingEnclaves:
                MinorFactionLogic_RoamingEnclaves.Instance.ReadStateFromString(Data);
                break;

            case AIMinorFaction.ShowdownDevices:
                MinorFactionLogic_ShowdownDevices.Instance.ReadStateFromString(Data);
                break;

            case AIMinorFaction.NomadPlanets:
                MinorFactionLogic_NomadPlanets.Instance.ReadStateFromString(Data);
                break;

            case AIMinorFaction.ExodianBlade:
                MinorFactionLogic_ExodianBlade.Instance.ReadStateFromString(Data);
                break;

            case AIMinorFaction.ChampionNemesis:
                MinorFactionLogic_AltChampNemesis.Instance.ReadStateFromString(Data);
                break;
        }
    }

    /// <summary>
    /// Each matching logic object adds its entries to the shared AlertList that the caller passes
    /// in. This method does not clear the list, so calling it for several factions gathers all
    /// their alerts into one list.
    /// </summary>
    public void CheckForAlertsToAdd(List<IncomingWaveInfo> AlertList)
    {
        switch (Type)
        {
            case AIMinorFaction.FallenSpire:
                SpecialLogic_FallenSpire.Instance.CheckForAlertsToAdd(AlertList);
                break;

            case AIMinorFaction.BrokenGolemsHard:
                MinorFactionLogic_BrokenGolems.Instance.CheckForAlertsToAdd(AlertList);
                break;

            case AIMinorFaction.BotnetGolemHard:
                MinorFactionLogic_BotnetGolem.Instance.CheckForAlertsToAdd(AlertList);
                break;

            case AIMinorFaction.SpirecraftHard:
                MinorFactionLogic_Spirecraft.Instance.CheckForAlertsToAdd(AlertList);
                break;

            case AIMinorFaction.DarkSpire:
                MinorFactionLogic_DarkSpire.Instance.CheckForAlertsToAdd(AlertList);
                break;

            case AIMinorFaction.NeinzulRoamingEnclaves:
                MinorFactionLogic_RoamingEnclaves.Instance.CheckForAlertsToAdd(AlertList);
                break;

            case AIMinorFaction.ShowdownDevices:
                MinorFactionLogic_ShowdownDevices.Instance.CheckForAlertsToAdd(AlertList);
                break;

            case AIMinorFaction.NomadPlanets:
                MinorFactionLogic_NomadPlanets.Instance.CheckForAlertsToAdd(AlertList);
                break;

            case AIMinorFaction.ExodianBlade:
                MinorFactionLogic_ExodianBlade.Instance.CheckForAlertsToAdd(AlertList);
                break;

            case AIMinorFaction.ChampionNemesis:
                MinorFactionLogic_AltChampNemesis.Instance.CheckForAlertsToAdd(AlertList);
                break;
        }
    }

    /// <summary>
    /// The flag is set before the loop, so a second call returns at once and adds no duplicate
    /// descriptors to List.
    /// </summary>
    public static void Initialize()
    {
        if (HasInitialized)
        {
            return;
        }

        HasInitialized = true;

        // Walks enum values upward from HumanMarauders while the integer stays below 27, the same
        // bound as Dictionary's length. Every index written therefore fits the array as long as
        // HumanMarauders is not negative.
        for (AIMinorFaction AT = AIMinorFaction.HumanMarauders; (int)AT < 27; AT++)
        {
            AIMinorFactionData NewData = new AIMinorFactionData(AT);
            List.Add(NewData);
            Dictionary[(int)AT] = NewData;
        }

        // Only List is sorted here; Dictionary keeps its type-indexed order for direct lookup.
        SortListOfMinorFactions(List);
    }

    /// <summary>
    /// Orders entries by expansion enum value and then by Type. For example, HumanMarauders and
    /// HumanColonyRebellions both have Expansion.None, so their Type values decide their order.
    /// Type values differ between descriptors created by Initialize, so the result is fully
    /// determined even though List.Sort is not stable.
    /// </summary>
    private static void SortListOfMinorFactions(List<AIMinorFactionData> ListToSort)
    {
        ListToSort.Sort((S1, S2) =>
        {
            int NumComp = S1.AssociatedExpansion.CompareTo(S2.AssociatedExpansion);

            if (NumComp != 0)
            {
                return NumComp;
            }

            return S1.Type.CompareTo(S2.Type);
        });
    }

    /// <summary>
    /// Depends on Initialize having filled List; before that, WorkingList ends up empty.
    /// </summary>
    public static void FillWorkingList()
    {
        WorkingList.Clear();

        foreach (AIMinorFactionData AMF in List)
        {
            // The first filter drops factions whose expansion Game does not report as Available or
            // TrialOnly.
            if (!AMF.IsEnabled)
            {
                continue;
            }

            // The second filter also needs the expansion switched on in the current game options,
            // indexed by the expansion's integer value. Base-game factions skip this check.
            if (AMF.AssociatedExpansion != Expansion.None)
            {
                if (!Game.Instance.Options.EnabledExpansions[(int)AMF.AssociatedExpansion])
                {
                    continue;
                }
            }

            WorkingList.Add(AMF);
        }

        // The loop keeps List's order, which already follows this comparison. The sort therefore
        // changes nothing unless List has been reordered elsewhere.
        SortListOfMinorFactions(WorkingList);
    }
}
