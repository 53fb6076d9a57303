/*
 * Holds fixed per-type behaviour data for AI subroutines and answers weighted-choice questions
 * against it. The constructor fills four weighted tables from a switch on the type: missions,
 * maturation targets, auto-built modules and preferred drone ships. Each table entry is gated by a
 * plot that must be enabled at a minimum magnitude. Initialize builds one instance per enum value
 * into ListOfAll and Dictionary, and UpdateForScale must run after it to derive
 * MaximumCoordinatedDrones from the unit cap scale option. The query methods drop entries whose
 * plot requirement fails, then pick by subtracting weights from a roll, using the sim random, the
 * AI random or a caller-supplied generator, with two static scratch buffers shared by every
 * instance and call.
 */
using System;
using System.Collections.Generic;
public class AISubroutineTypeData
{
    /// <summary>
    /// Upper bound for MaturityLevel. The constructor assigns at most 5, to MasterBuilder, Queen
    /// and both investigator types, and types outside its switch keep 0.
    /// </summary>
    public const int MAX_MATURITY_LEVEL = 5;
    /// <summary>
    /// One weighted mission option. GetCanTakeMissionsOfType counts an entry only when its mission
    /// type matches, ChanceOfPickingEntry is above zero and RequiredPlot is enabled at
    /// RequiredPlotMagnitude or higher. The weight itself is never rolled against here, so any
    /// positive value behaves the same.
    /// </summary>
    private class MissionPossibilityTableEntry
    {
        public AISubroutineMissionType MissionType;
        public int ChanceOfPickingEntry;
        public AIPlot RequiredPlot;
        /// <summary>
        /// Minimum plot magnitude, compared with &gt;=. A requirement of 1 is met by an enabled
        /// magnitude of 1 or more; a requirement of 7 needs 7 or more. The same comparison applies
        /// to all four entry kinds.
        /// </summary>
        public int RequiredPlotMagnitude;
        public MissionPossibilityTableEntry(AISubroutineMissionType MissionType, int ChanceOfPickingEntry, AIPlot RequiredPlot, int RequiredPlotMagnitude)
        {
            this.MissionType = MissionType;
            this.ChanceOfPickingEntry = ChanceOfPickingEntry;
            this.RequiredPlot = RequiredPlot;
            this.RequiredPlotMagnitude = RequiredPlotMagnitude;
        }
    }

    /// <summary>
    /// Weighted target for maturing. GetTypeToMatureToSim sums ChanceOfPickingEntry over the
    /// entries whose plot requirement holds and rolls against that sum. Weights are therefore
    /// relative to the other eligible entries, and an entry whose plot is missing hands its share
    /// to the rest.
    /// </summary>
    private class MaturationPossibilityTableEntry
    {
        public AISubroutineType TypeToMatureInto;
        public int ChanceOfPickingEntry;
        public AIPlot RequiredPlot;
        public int RequiredPlotMagnitude;
        public MaturationPossibilityTableEntry(AISubroutineType TypeToMatureInto, int ChanceOfPickingEntry, AIPlot RequiredPlot, int RequiredPlotMagnitude)
        {
            this.TypeToMatureInto = TypeToMatureInto;
            this.ChanceOfPickingEntry = ChanceOfPickingEntry;
            this.RequiredPlot = RequiredPlot;
            this.RequiredPlotMagnitude = RequiredPlotMagnitude;
        }
    }

    /// <summary>
    /// Weighted module option for slot filling. GetModuleToBuild only weighs an entry against
    /// others at the same, highest affordable tech level, so a weight of 1 next to 50 matters only
    /// when both land on that level.
    /// </summary>
    private class ModuleAutoBuildPossibilityTableEntry
    {
        public ForegroundObjectType TypeToBuild;
        public int ChanceOfPickingEntry;
        public AIPlot RequiredPlot;
        public int RequiredPlotMagnitude;
        public ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType TypeToBuild, int ChanceOfPickingEntry, AIPlot RequiredPlot, int RequiredPlotMagnitude)
        {
            this.TypeToBuild = TypeToBuild;
            this.ChanceOfPickingEntry = ChanceOfPickingEntry;
            this.RequiredPlot = RequiredPlot;
            this.RequiredPlotMagnitude = RequiredPlotMagnitude;
        }
    }

    /// <summary>
    /// Ship-specific weight read by GetPreferabilityOfDroneType in place of its default weights.
    /// When the plot requirement of a matching entry fails, the ship scores 0 instead of falling
    /// back to the defaults.
    /// </summary>
    private class DronePreferenceTableEntry
    {
        public ShipType DroneShipType;
        public int ChanceOfPickingEntry;
        public AIPlot RequiredPlot;
        public int RequiredPlotMagnitude;
        public DronePreferenceTableEntry(ShipType DroneShipType, int ChanceOfPickingEntry, AIPlot RequiredPlot, int RequiredPlotMagnitude)
        {
            this.DroneShipType = DroneShipType;
            this.ChanceOfPickingEntry = ChanceOfPickingEntry;
            this.RequiredPlot = RequiredPlot;
            this.RequiredPlotMagnitude = RequiredPlotMagnitude;
        }
    }

    /// <summary>
    /// Display name, set once in the constructor from either the language table or the raw enum
    /// name. It is also the tie-breaker in SortList.
    /// </summary>
    public readonly string Name = string.Empty;
    /// <summary>
    /// Starts at the Length sentinel, but the constructor overwrites it with the requested type
    /// before anything else reads it.
    /// </summary>
    public readonly AISubroutineType AISubroutineType = AISubroutineType.Length;
    /// <summary>
    /// Decides in the constructor whether Name is localized or shown as the raw enum name with an
    /// asterisk.
    /// </summary>
    public readonly Expansion AssociatedExpansion;
    /// <summary>
    /// Integer value of the type and the primary sort key for ListOfAll, so the sorted list follows
    /// ascending enum values rather than names.
    /// </summary>
    public readonly int OrderIndex;
    /// <summary>
    /// Stage in a maturation chain, from 1 for Neophyte up to 5. It stays 0 for any type the
    /// constructor's switch does not handle.
    /// </summary>
    public readonly int MaturityLevel = 0;
    /// <summary>
    /// -1 means the type has no onward maturation, which CanMature reports. Every switch case that
    /// assigns it uses 100 when SpecialAISubroutineLogic.USE_TESTING_VALUES_FOR_HYBRIDS is set.
    /// Otherwise the value lies between 15000 and 39000 and grows along each chain, for example
    /// 21000, then 27000, then 33000 on the attack line.
    /// </summary>
    public readonly int RequiredMaturityExperiencePointsForMaturingOutOfThisType = -1;
    /// <summary>
    /// Mission options for this type. Every case that fills it adds exactly one entry, except the
    /// investigator-with-artifact type, which adds three with rising plot magnitudes.
    /// </summary>
    private readonly List<MissionPossibilityTableEntry> MissionPossibilityTable = new List<MissionPossibilityTableEntry>();
    /// <summary>
    /// Maturation targets. The list is empty for terminal and unhandled types, so
    /// GetTypeToMatureToSim returns None for them.
    /// </summary>
    private readonly List<MaturationPossibilityTableEntry> MaturationPossibilityTable = new List<MaturationPossibilityTableEntry>();
    /// <summary>
    /// Public and writable. UpdateForScale overwrites it from NonScaledMaximumCoordinatedDrones, so
    /// the constructor's value lasts only until the first scale update with one of the four handled
    /// scales.
    /// </summary>
    public int MaximumCoordinatedDrones;
    /// <summary>
    /// Unscaled copy taken at the end of the constructor. UpdateForScale always derives from this
    /// copy, so calling it repeatedly never shrinks the cap a second time.
    /// </summary>
    private readonly int NonScaledMaximumCoordinatedDrones = 0;
    /// <summary>
    /// Module options considered by GetCanBuildModuleOfType and GetModuleToBuild. Forcefield and
    /// construction entries carry weight 1, and gun entries carry 50.
    /// </summary>
    private readonly List<ModuleAutoBuildPossibilityTableEntry> ModuleAutoBuildPossibilityTable = new List<ModuleAutoBuildPossibilityTableEntry>();
    /// <summary>
    /// Only Besieger, Annihilator, Ninja and the two investigator types fill this table. Every
    /// other type scores ships purely through the default weights in GetPreferabilityOfDroneType.
    /// </summary>
    private readonly List<DronePreferenceTableEntry> DronePreferenceTable = new List<DronePreferenceTableEntry>();
    /// <summary>
    /// Rally target type, None unless a switch case sets it. Defensive types point at their
    /// OnOffense twin, and the attack line points one stage forward: Neophyte to Attacker, Attacker
    /// to Besieger, Captain to Admiral and Besieger to Annihilator.
    /// </summary>
    public readonly AISubroutineType GlobalRallyCallMaturesThisIntoType = AISubroutineType.None;

    /// <summary>
    /// Builds the data for one type. Every field is fixed here except MaximumCoordinatedDrones,
    /// which UpdateForScale changes later. A type not named in the switch keeps empty tables, zero
    /// drones, level 0 and -1 experience, so it can neither mature, take missions nor auto-build
    /// modules.
    /// </summary>
    public AISubroutineTypeData(AISubroutineType Type)
    {
        AISubroutineType = Type;
        // Set to the same expansion for every type, so the naming check below depends only on that
        // expansion's status.
        AssociatedExpansion = Expansion.ChildrenOfNeinzul;
        // When the expansion is usable, even as a trial, the name comes from the language table
        // under the key AISubroutineType_Name_ followed by the enum name. Otherwise the raw enum
        // name with an asterisk appended is used.
        if (AssociatedExpansion == Expansion.None ||
            Game.GetExpansionStatus(AssociatedExpansion) == ExpansionsStatus.Available ||
            Game.GetExpansionStatus(AssociatedExpansion) == ExpansionsStatus.TrialOnly)
        {
            Name = Language.Current.GetValue("AISubroutineType_Name_" + AISubroutineType.ToString());
        }
        else
        {
            Name = AISubroutineType.ToString() + "*";
        }
        // Sorting by this value keeps ListOfAll in enum order regardless of localized names.
        OrderIndex = (int)AISubroutineType;

        // Each case fills the tables for one type, or for a pair of twins. In every entry the
        // first argument is the option, the second its weight, and the last two the plot and
        // minimum magnitude that must be enabled.
        switch (AISubroutineType)
        {
            case AISubroutineType.Neophyte:
                MaturityLevel = 1;
                MissionPossibilityTable.Add(new MissionPossibilityTableEntry(AISubroutineMissionType.DefendPlanet, 1, AIPlot.EXP2_Subroutines, 1));
                MaximumCoordinatedDrones = 16;
                // A forcefield weight of 1 against 50 for each gun means that, when all three tie
                // for the highest tech level in GetModuleToBuild, the forcefield is chosen about
                // once in 101 picks.
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModule, 1, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModule, 50, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModule, 50, AIPlot.EXP2_Subroutines, 1));
                RequiredMaturityExperiencePointsForMaturingOutOfThisType = SpecialAISubroutineLogic.USE_TESTING_VALUES_FOR_HYBRIDS ? 100 : 21000;
                MaturationPossibilityTable.Add(new MaturationPossibilityTableEntry(AISubroutineType.Attacker, 60, AIPlot.EXP2_Subroutines, 1));
                MaturationPossibilityTable.Add(new MaturationPossibilityTableEntry(AISubroutineType.Defender, 40, AIPlot.EXP2_Subroutines, 1));
                // Rally target is Attacker, the heavier-weighted of the two maturation targets.
                GlobalRallyCallMaturesThisIntoType = AISubroutineType.Attacker;
                break;
            // Second stage of the attack line, with AttackPlanet as its only mission. It matures
            // at 27000 into Besieger (70) or Captain (30), and a rally call points it at Besieger.
            case AISubroutineType.Attacker:
                MaturityLevel = 2;
                MissionPossibilityTable.Add(new MissionPossibilityTableEntry(AISubroutineMissionType.AttackPlanet, 1, AIPlot.EXP2_Subroutines, 1));
                MaximumCoordinatedDrones = 16;
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModule, 1, AIPlot.EXP2_Subroutines, 1));
                // The tier II forcefield needs EXP2_AdvancedSubroutines while the tier II guns
                // need only EXP2_Subroutines. Without the advanced plot the forcefield entry is
                // dropped before the tech-level comparison.
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleII, 1, AIPlot.EXP2_AdvancedSubroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModule, 50, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModule, 50, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModuleII, 50, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModuleII, 50, AIPlot.EXP2_Subroutines, 1));
                RequiredMaturityExperiencePointsForMaturingOutOfThisType = SpecialAISubroutineLogic.USE_TESTING_VALUES_FOR_HYBRIDS ? 100 : 27000;
                MaturationPossibilityTable.Add(new MaturationPossibilityTableEntry(AISubroutineType.Captain, 30, AIPlot.EXP2_Subroutines, 1));
                MaturationPossibilityTable.Add(new MaturationPossibilityTableEntry(AISubroutineType.Besieger, 70, AIPlot.EXP2_Subroutines, 1));
                GlobalRallyCallMaturesThisIntoType = AISubroutineType.Besieger;
                break;
            // Third stage with a 20-drone cap. Its single maturation target has weight 1, so when
            // the plot is met GetTypeToMatureToSim returns Admiral through the TotalChance == 1
            // shortcut without drawing a random number.
            case AISubroutineType.Captain:
                MaturityLevel = 3;
                MissionPossibilityTable.Add(new MissionPossibilityTableEntry(AISubroutineMissionType.AttackPlanet, 1, AIPlot.EXP2_Subroutines, 1));
                MaximumCoordinatedDrones = 20;
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModule, 1, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleII, 1, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleIII, 1, AIPlot.EXP2_AdvancedSubroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModule, 50, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModule, 50, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModuleII, 50, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModuleII, 50, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModuleIII, 50, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModuleIII, 50, AIPlot.EXP2_Subroutines, 1));
                RequiredMaturityExperiencePointsForMaturingOutOfThisType = SpecialAISubroutineLogic.USE_TESTING_VALUES_FOR_HYBRIDS ? 100 : 33000;
                MaturationPossibilityTable.Add(new MaturationPossibilityTableEntry(AISubroutineType.Admiral, 1, AIPlot.EXP2_Subroutines, 1));
                GlobalRallyCallMaturesThisIntoType = AISubroutineType.Admiral;
                break;
            // Final stage of this branch with a 28-drone cap. No experience threshold is set, so
            // the field keeps -1 and CanMature is false, and there are no maturation entries or
            // rally target.
            case AISubroutineType.Admiral:
                MaturityLevel = 4;
                MissionPossibilityTable.Add(new MissionPossibilityTableEntry(AISubroutineMissionType.AttackPlanet, 1, AIPlot.EXP2_Subroutines, 1));
                MaximumCoordinatedDrones = 28;
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModule, 1, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleII, 1, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleIII, 1, AIPlot.EXP2_Subroutines, 1));
                // Tier IV forcefield needs EXP2_AdvancedSubroutines, while the tier IV guns below
                // need only EXP2_Subroutines.
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleIV, 1, AIPlot.EXP2_AdvancedSubroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModule, 50, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModule, 50, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModuleII, 50, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModuleII, 50, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModuleIII, 50, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModuleIII, 50, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModuleIV, 50, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModuleIV, 50, AIPlot.EXP2_Subroutines, 1));
                break;
            // Siege branch of the attack line. Both of its maturation targets need
            // EXP2_AdvancedSubroutines, so without that plot GetTypeToMatureToSim finds a total of
            // 0 and returns None for this type.
            case AISubroutineType.Besieger:
                MaturityLevel = 3;
                MissionPossibilityTable.Add(new MissionPossibilityTableEntry(AISubroutineMissionType.AttackPlanet, 1, AIPlot.EXP2_Subroutines, 1));
                MaximumCoordinatedDrones = 20;
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModule, 1, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleII, 1, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleIII, 1, AIPlot.EXP2_AdvancedSubroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModule, 50, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModule, 50, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModuleII, 50, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModuleII, 50, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModuleIII, 50, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModuleIII, 50, AIPlot.EXP2_Subroutines, 1));
                RequiredMaturityExperiencePointsForMaturingOutOfThisType = SpecialAISubroutineLogic.USE_TESTING_VALUES_FOR_HYBRIDS ? 100 : 33000;
                // Annihilator and Ninja at 50 each make an even split once the advanced plot is
                // enabled. A rally call points at Annihilator.
                MaturationPossibilityTable.Add(new MaturationPossibilityTableEntry(AISubroutineType.Annihilator, 50, AIPlot.EXP2_AdvancedSubroutines, 1));
                MaturationPossibilityTable.Add(new MaturationPossibilityTableEntry(AISubroutineType.Ninja, 50, AIPlot.EXP2_AdvancedSubroutines, 1));
                GlobalRallyCallMaturesThisIntoType = AISubroutineType.Annihilator;
                // A weight of 1000 against the default 100 for an ordinary ship makes each of
                // these two ships ten times as likely as such a ship in PickUnitTypeForDrone.
                DronePreferenceTable.Add(new DronePreferenceTableEntry(ShipType.Bomber, 1000, AIPlot.EXP2_Subroutines, 1));
                DronePreferenceTable.Add(new DronePreferenceTableEntry(ShipType.ZenithBombardment, 1000, AIPlot.EXP2_Subroutines, 1));
                break;
            // Terminal attack type. Like Admiral it sets no threshold and no maturation entries,
            // so CanMature is false, and it keeps the Besieger's bomber preference and its
            // 20-drone cap.
            case AISubroutineType.Annihilator:
                MaturityLevel = 4;
                MissionPossibilityTable.Add(new MissionPossibilityTableEntry(AISubroutineMissionType.AttackPlanet, 1, AIPlot.EXP2_Subroutines, 1));
                MaximumCoordinatedDrones = 20;
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModule, 1, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleII, 1, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleIII, 1, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleIV, 1, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModule, 50, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModule, 50, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModuleII, 50, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModuleII, 50, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModuleIII, 50, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModuleIII, 50, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModuleIV, 50, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModuleIV, 50, AIPlot.EXP2_Subroutines, 1));
                DronePreferenceTable.Add(new DronePreferenceTableEntry(ShipType.Bomber, 1000, AIPlot.EXP2_Subroutines, 1));
                DronePreferenceTable.Add(new DronePreferenceTableEntry(ShipType.ZenithBombardment, 1000, AIPlot.EXP2_Subroutines, 1));
                break;
            // Same data as Annihilator, except that its tier IV forcefield entry is gated by
            // EXP2_AdvancedSubroutines instead of the base plot.
            case AISubroutineType.Ninja:
                MaturityLevel = 4;
                MissionPossibilityTable.Add(new MissionPossibilityTableEntry(AISubroutineMissionType.AttackPlanet, 1, AIPlot.EXP2_Subroutines, 1));
                MaximumCoordinatedDrones = 20;
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModule, 1, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleII, 1, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleIII, 1, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleIV, 1, AIPlot.EXP2_AdvancedSubroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModule, 50, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModule, 50, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModuleII, 50, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModuleII, 50, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModuleIII, 50, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModuleIII, 50, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModuleIV, 50, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModuleIV, 50, AIPlot.EXP2_Subroutines, 1));
                DronePreferenceTable.Add(new DronePreferenceTableEntry(ShipType.Bomber, 1000, AIPlot.EXP2_Subroutines, 1));
                DronePreferenceTable.Add(new DronePreferenceTableEntry(ShipType.ZenithBombardment, 1000, AIPlot.EXP2_Subroutines, 1));
                break;
            case AISubroutineType.Defender:
            case AISubroutineType.DefenderOnOffense:
                MaturityLevel = 2;
                MaximumCoordinatedDrones = 20;
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModule, 1, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleII, 1, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModule, 50, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModule, 50, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModuleII, 50, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModuleII, 50, AIPlot.EXP2_Subroutines, 1));
                RequiredMaturityExperiencePointsForMaturingOutOfThisType = SpecialAISubroutineLogic.USE_TESTING_VALUES_FOR_HYBRIDS ? 100 : 27000;
                if (AISubroutineType == AISubroutineType.Defender)
                {
                    MissionPossibilityTable.Add(new MissionPossibilityTableEntry(AISubroutineMissionType.DefendPlanet, 1, AIPlot.EXP2_Subroutines, 1));
                    MaturationPossibilityTable.Add(new MaturationPossibilityTableEntry(AISubroutineType.Stalwart, 1, AIPlot.EXP2_Subroutines, 1));
                    // Only the defensive twin gets a rally target, and it points at its own
                    // offensive twin. The OnOffense variant keeps None.
                    GlobalRallyCallMaturesThisIntoType = AISubroutineType.DefenderOnOffense;
                }
                else
                {
                    MissionPossibilityTable.Add(new MissionPossibilityTableEntry(AISubroutineMissionType.AttackPlanet, 1, AIPlot.EXP2_Subroutines, 1));
                    MaturationPossibilityTable.Add(new MaturationPossibilityTableEntry(AISubroutineType.StalwartOnOffense, 1, AIPlot.EXP2_Subroutines, 1));
                }
                break;
            // Same twin pattern one stage up, at level 3 with 28 drones and 33000 experience. The
            // defensive Stalwart's step to Champion needs EXP2_AdvancedSubroutines, while the step
            // from StalwartOnOffense to ChampionOnOffense needs only EXP2_Subroutines.
            case AISubroutineType.Stalwart:
            case AISubroutineType.StalwartOnOffense:
                MaturityLevel = 3;
                MaximumCoordinatedDrones = 28;
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModule, 1, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleII, 1, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleIII, 1, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModule, 50, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModule, 50, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModuleII, 50, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModuleII, 50, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModuleIII, 50, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModuleIII, 50, AIPlot.EXP2_Subroutines, 1));
                RequiredMaturityExperiencePointsForMaturingOutOfThisType = SpecialAISubroutineLogic.USE_TESTING_VALUES_FOR_HYBRIDS ? 100 : 33000;
                if (AISubroutineType == AISubroutineType.Stalwart)
                {
                    MissionPossibilityTable.Add(new MissionPossibilityTableEntry(AISubroutineMissionType.DefendPlanet, 1, AIPlot.EXP2_Subroutines, 1));
                    MaturationPossibilityTable.Add(new MaturationPossibilityTableEntry(AISubroutineType.Champion, 1, AIPlot.EXP2_AdvancedSubroutines, 1));
                    // As with Defender, only the defensive twin carries a rally target.
                    GlobalRallyCallMaturesThisIntoType = AISubroutineType.StalwartOnOffense;
                }
                else
                {
                    MissionPossibilityTable.Add(new MissionPossibilityTableEntry(AISubroutineMissionType.AttackPlanet, 1, AIPlot.EXP2_Subroutines, 1));
                    MaturationPossibilityTable.Add(new MaturationPossibilityTableEntry(AISubroutineType.ChampionOnOffense, 1, AIPlot.EXP2_Subroutines, 1));
                }
                break;
            // End of the defensive line with a 32-drone cap. Neither twin sets a threshold, so
            // CanMature is false for both, and the branch again splits only the mission and the
            // rally target.
            case AISubroutineType.Champion:
            case AISubroutineType.ChampionOnOffense:
                MaturityLevel = 4;
                MaximumCoordinatedDrones = 32;
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModule, 1, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleII, 1, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleIII, 1, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleIV, 1, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModule, 50, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModule, 50, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModuleII, 50, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModuleII, 50, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModuleIII, 50, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModuleIII, 50, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModuleIV, 50, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModuleIV, 50, AIPlot.EXP2_Subroutines, 1));
                if (AISubroutineType == AISubroutineType.Champion)
                {
                    MissionPossibilityTable.Add(new MissionPossibilityTableEntry(AISubroutineMissionType.DefendPlanet, 1, AIPlot.EXP2_Subroutines, 1));
                    GlobalRallyCallMaturesThisIntoType = AISubroutineType.ChampionOnOffense;
                }
                else
                {
                    MissionPossibilityTable.Add(new MissionPossibilityTableEntry(AISubroutineMissionType.AttackPlanet, 1, AIPlot.EXP2_Subroutines, 1));
                }
                break;
            // Start of the construction line. It takes BuildDefensiveStructure missions and
            // matures at 27000 into Craftsman (75) or Nurturer (25).
            case AISubroutineType.Builder:
                MaturityLevel = 2;
                MissionPossibilityTable.Add(new MissionPossibilityTableEntry(AISubroutineMissionType.BuildDefensiveStructure, 1, AIPlot.EXP2_Subroutines, 1));
                MaximumCoordinatedDrones = 20;
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModule, 1, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleII, 1, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModule, 50, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModule, 50, AIPlot.EXP2_Subroutines, 1));
                // Whether this entry is limited by the equipment or the construction factory level
                // is read from the unit data in GetModuleToBuild, not from this table.
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.DefenseConstructionModule, 1, AIPlot.EXP2_Subroutines, 1));
                RequiredMaturityExperiencePointsForMaturingOutOfThisType = SpecialAISubroutineLogic.USE_TESTING_VALUES_FOR_HYBRIDS ? 100 : 27000;
                MaturationPossibilityTable.Add(new MaturationPossibilityTableEntry(AISubroutineType.Craftsman, 75, AIPlot.EXP2_Subroutines, 1));
                MaturationPossibilityTable.Add(new MaturationPossibilityTableEntry(AISubroutineType.Nurturer, 25, AIPlot.EXP2_Subroutines, 1));
                break;
            // Level 3 of the construction line, with 24 drones and tier II defense construction.
            // Its single weight-1 target Architect is returned without a random draw.
            case AISubroutineType.Craftsman:
                MaturityLevel = 3;
                MissionPossibilityTable.Add(new MissionPossibilityTableEntry(AISubroutineMissionType.BuildDefensiveStructure, 1, AIPlot.EXP2_Subroutines, 1));
                MaximumCoordinatedDrones = 24;
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModule, 1, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleII, 1, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleIII, 1, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModule, 50, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModule, 50, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.DefenseConstructionModule, 1, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.DefenseConstructionModuleII, 1, AIPlot.EXP2_Subroutines, 1));
                RequiredMaturityExperiencePointsForMaturingOutOfThisType = SpecialAISubroutineLogic.USE_TESTING_VALUES_FOR_HYBRIDS ? 100 : 33000;
                MaturationPossibilityTable.Add(new MaturationPossibilityTableEntry(AISubroutineType.Architect, 1, AIPlot.EXP2_Subroutines, 1));
                break;
            // Level 4 with tier III defense construction. It matures at 39000 into MasterBuilder,
            // which needs EXP2_AdvancedSubroutines, so without that plot it cannot mature.
            case AISubroutineType.Architect:
                MaturityLevel = 4;
                MissionPossibilityTable.Add(new MissionPossibilityTableEntry(AISubroutineMissionType.BuildDefensiveStructure, 1, AIPlot.EXP2_Subroutines, 1));
                MaximumCoordinatedDrones = 24;
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModule, 1, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleII, 1, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleIII, 1, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleIV, 1, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModule, 50, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModule, 50, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.DefenseConstructionModule, 1, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.DefenseConstructionModuleII, 1, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.DefenseConstructionModuleIII, 1, AIPlot.EXP2_Subroutines, 1));
                RequiredMaturityExperiencePointsForMaturingOutOfThisType = SpecialAISubroutineLogic.USE_TESTING_VALUES_FOR_HYBRIDS ? 100 : 39000;
                MaturationPossibilityTable.Add(new MaturationPossibilityTableEntry(AISubroutineType.MasterBuilder, 1, AIPlot.EXP2_AdvancedSubroutines, 1));
                break;
            // Top of the construction line at level 5. It lists every forcefield and defense
            // construction tier, but guns only up to tier II. No threshold is set, so CanMature is
            // false.
            case AISubroutineType.MasterBuilder:
                MaturityLevel = 5;
                MissionPossibilityTable.Add(new MissionPossibilityTableEntry(AISubroutineMissionType.BuildDefensiveStructure, 1, AIPlot.EXP2_Subroutines, 1));
                MaximumCoordinatedDrones = 28;
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModule, 1, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleII, 1, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleIII, 1, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleIV, 1, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModule, 50, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModule, 50, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModuleII, 50, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModuleII, 50, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.DefenseConstructionModule, 1, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.DefenseConstructionModuleII, 1, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.DefenseConstructionModuleIII, 1, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.DefenseConstructionModuleIV, 1, AIPlot.EXP2_Subroutines, 1));
                break;
            // Facility branch reached from Builder. It takes BuildSubroutineFacility missions,
            // builds facility construction modules and continues to Matron and then Queen.
            case AISubroutineType.Nurturer:
                MaturityLevel = 3;
                MissionPossibilityTable.Add(new MissionPossibilityTableEntry(AISubroutineMissionType.BuildSubroutineFacility, 1, AIPlot.EXP2_Subroutines, 1));
                MaximumCoordinatedDrones = 28;
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModule, 1, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleII, 1, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleIII, 1, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModule, 50, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModule, 50, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.FacilityConstructionModule, 1, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.FacilityConstructionModuleII, 1, AIPlot.EXP2_Subroutines, 1));
                RequiredMaturityExperiencePointsForMaturingOutOfThisType = SpecialAISubroutineLogic.USE_TESTING_VALUES_FOR_HYBRIDS ? 100 : 33000;
                MaturationPossibilityTable.Add(new MaturationPossibilityTableEntry(AISubroutineType.Matron, 1, AIPlot.EXP2_Subroutines, 1));
                break;
            // Level 4 facility type with 32 drones. It matures at 39000 into Queen, gated by
            // EXP2_AdvancedSubroutines.
            case AISubroutineType.Matron:
                MaturityLevel = 4;
                MissionPossibilityTable.Add(new MissionPossibilityTableEntry(AISubroutineMissionType.BuildSubroutineFacility, 1, AIPlot.EXP2_Subroutines, 1));
                MaximumCoordinatedDrones = 32;
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModule, 1, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleII, 1, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleIII, 1, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleIV, 1, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModule, 50, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModule, 50, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.FacilityConstructionModule, 1, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.FacilityConstructionModuleII, 1, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.FacilityConstructionModuleIII, 1, AIPlot.EXP2_Subroutines, 1));
				RequiredMaturityExperiencePointsForMaturingOutOfThisType = SpecialAISubroutineLogic.USE_TESTING_VALUES_FOR_HYBRIDS ? 100 : 39000;
				MaturationPossibilityTable.Add(new MaturationPossibilityTableEntry(AISubroutineType.Queen, 1, AIPlot.EXP2_AdvancedSubroutines, 1));
                break;
            // Terminal level 5 facility type. Its 36-drone cap is the largest outside the
            // investigator types, and it has no threshold.
            case AISubroutineType.Queen:
                MaturityLevel = 5;
                MissionPossibilityTable.Add(new MissionPossibilityTableEntry(AISubroutineMissionType.BuildSubroutineFacility, 1, AIPlot.EXP2_Subroutines, 1));
                MaximumCoordinatedDrones = 36;
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModule, 1, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleII, 1, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleIII, 1, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleIV, 1, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModule, 50, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModule, 50, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModuleII, 50, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModuleII, 50, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.FacilityConstructionModule, 1, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.FacilityConstructionModuleII, 1, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.FacilityConstructionModuleIII, 1, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.FacilityConstructionModuleIV, 1, AIPlot.EXP2_Subroutines, 1));
                break;
            // Investigator type with the RecoverArtifact mission. At 15000 experience it can
            // mature into its with-artifact form. It prefers Shield ships at 1000 and a set of
            // Zenith and Spire ships at 750 over the default 100.
            case AISubroutineType.SuperHybridInvestigator:
                MaturityLevel = 5;
                MissionPossibilityTable.Add(new MissionPossibilityTableEntry(AISubroutineMissionType.RecoverArtifact, 1, AIPlot.EXP2_Subroutines, 1));
                // The testing flag shrinks the drone cap as well as the experience threshold: 10
                // instead of 60 before scaling.
                MaximumCoordinatedDrones = SpecialAISubroutineLogic.USE_TESTING_VALUES_FOR_HYBRIDS ? 10 : 60;
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModule, 1, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleII, 1, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleIII, 1, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleIV, 1, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModule, 50, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModule, 50, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModuleII, 50, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModuleII, 50, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModuleIII, 50, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModuleIII, 50, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModuleIV, 50, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModuleIV, 50, AIPlot.EXP2_Subroutines, 1));
                RequiredMaturityExperiencePointsForMaturingOutOfThisType = SpecialAISubroutineLogic.USE_TESTING_VALUES_FOR_HYBRIDS ? 100 : 15000;
                MaturationPossibilityTable.Add(new MaturationPossibilityTableEntry(AISubroutineType.SuperHybridInvestigatorWithArtifact, 1, AIPlot.EXP2_Subroutines, 1));
                DronePreferenceTable.Add(new DronePreferenceTableEntry(ShipType.Shield, 1000, AIPlot.EXP2_Subroutines, 1));
                DronePreferenceTable.Add(new DronePreferenceTableEntry(ShipType.ZenithElectricBomber, 750, AIPlot.EXP2_Subroutines, 1));
                DronePreferenceTable.Add(new DronePreferenceTableEntry(ShipType.SentinelFrigate, 750, AIPlot.EXP2_Subroutines, 1));
                DronePreferenceTable.Add(new DronePreferenceTableEntry(ShipType.ZenithBeamFrigate, 750, AIPlot.EXP2_Subroutines, 1));
                DronePreferenceTable.Add(new DronePreferenceTableEntry(ShipType.ZenithMedicFrigate, 750, AIPlot.EXP2_Subroutines, 1));
                DronePreferenceTable.Add(new DronePreferenceTableEntry(ShipType.ZenithSiegeEngine, 750, AIPlot.EXP2_Subroutines, 1));
                DronePreferenceTable.Add(new DronePreferenceTableEntry(ShipType.SpireTractorPlatform, 750, AIPlot.EXP2_Subroutines, 1));
                DronePreferenceTable.Add(new DronePreferenceTableEntry(ShipType.SpireStealthBattleship, 750, AIPlot.EXP2_Subroutines, 1));
                DronePreferenceTable.Add(new DronePreferenceTableEntry(ShipType.SpireCorvette, 750, AIPlot.EXP2_Subroutines, 1));
                DronePreferenceTable.Add(new DronePreferenceTableEntry(ShipType.SpireRailcluster, 750, AIPlot.EXP2_Subroutines, 1));
                break;
            // Three build missions unlocked by rising EXP2_AdvancedSubroutines magnitude. With
            // magnitude 4 enabled, GetCanTakeMissionsOfType allows Antagonizer and Converter but
            // not Annihilator, which needs 7. It keeps the investigator drone preferences, has an
            // 80-drone cap (10 under testing values) and sets no threshold.
            case AISubroutineType.SuperHybridInvestigatorWithArtifact:
                MaturityLevel = 5;
                MissionPossibilityTable.Add(new MissionPossibilityTableEntry(AISubroutineMissionType.BuildDysonAntagonizer, 1, AIPlot.EXP2_AdvancedSubroutines, 2));
                MissionPossibilityTable.Add(new MissionPossibilityTableEntry(AISubroutineMissionType.BuildDysonConverter, 1, AIPlot.EXP2_AdvancedSubroutines, 4));
                MissionPossibilityTable.Add(new MissionPossibilityTableEntry(AISubroutineMissionType.BuildDysonAnnihilator, 1, AIPlot.EXP2_AdvancedSubroutines, 7));
                MaximumCoordinatedDrones = SpecialAISubroutineLogic.USE_TESTING_VALUES_FOR_HYBRIDS ? 10 : 80;
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModule, 1, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleII, 1, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleIII, 1, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.ForcefieldModuleIV, 1, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModule, 50, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModule, 50, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModuleII, 50, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModuleII, 50, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModuleIII, 50, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModuleIII, 50, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.MachineGunModuleIV, 50, AIPlot.EXP2_Subroutines, 1));
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.LaserCannonModuleIV, 50, AIPlot.EXP2_Subroutines, 1));
                // The only construction module this type lists. Like the other entries it needs
                // only the base plot.
                ModuleAutoBuildPossibilityTable.Add(new ModuleAutoBuildPossibilityTableEntry(ForegroundObjectType.DysonAntagonizerConstructionModule, 1, AIPlot.EXP2_Subroutines, 1));
                DronePreferenceTable.Add(new DronePreferenceTableEntry(ShipType.Shield, 1000, AIPlot.EXP2_Subroutines, 1));
                DronePreferenceTable.Add(new DronePreferenceTableEntry(ShipType.ZenithElectricBomber, 750, AIPlot.EXP2_Subroutines, 1));
                DronePreferenceTable.Add(new DronePreferenceTableEntry(ShipType.SentinelFrigate, 750, AIPlot.EXP2_Subroutines, 1));
                DronePreferenceTable.Add(new DronePreferenceTableEntry(ShipType.ZenithBeamFrigate, 750, AIPlot.EXP2_Subroutines, 1));
                DronePreferenceTable.Add(new DronePreferenceTableEntry(ShipType.ZenithBeamFrigate, 750, AIPlot.EXP2_Subroutines, 1));
                DronePreferenceTable.Add(new DronePreferenceTableEntry(ShipType.ZenithMedicFrigate, 750, AIPlot.EXP2_Subroutines, 1));
                DronePreferenceTable.Add(new DronePreferenceTableEntry(ShipType.ZenithSiegeEngine, 750, AIPlot.EXP2_Subroutines, 1));
                DronePreferenceTable.Add(new DronePreferenceTableEntry(ShipType.SpireTractorPlatform, 750, AIPlot.EXP2_Subroutines, 1));
                DronePreferenceTable.Add(new DronePreferenceTableEntry(ShipType.SpireStealthBattleship, 750, AIPlot.EXP2_Subroutines, 1));
                DronePreferenceTable.Add(new DronePreferenceTableEntry(ShipType.SpireCorvette, 750, AIPlot.EXP2_Subroutines, 1));
                DronePreferenceTable.Add(new DronePreferenceTableEntry(ShipType.SpireRailcluster, 750, AIPlot.EXP2_Subroutines, 1));
                break;
        }
        // Must stay after the switch so the unscaled copy captures the per-type value.
        // UpdateForScale reads this copy back.
        NonScaledMaximumCoordinatedDrones = MaximumCoordinatedDrones;
    }

    /// <summary>
    /// True for any type whose case set an experience threshold. Terminal and unhandled types keep
    /// -1 and report false.
    /// </summary>
    public bool CanMature
    {
        get { return (RequiredMaturityExperiencePointsForMaturingOutOfThisType != -1); }
    }

    /// <summary>
    /// Applies two gates in order. The first is the mission type's galaxy-state check for the
    /// asking team; the second is a matching table entry with positive weight whose plot
    /// requirement is met by EnabledPlots. A null EnabledPlots fails the second gate, so the result
    /// is false.
    /// </summary>
    public bool GetCanTakeMissionsOfType(AISubroutineMissionType MissionType, List<Pair<AIPlot, int>> EnabledPlots, int ShipLookingForMissionBasicTeamNumber)
    {
        //Check to see if Current Galaxy State allows UnitMissions of this Type at all:
        if (!AISubroutineMissionTypeData.Lookup[(int)MissionType].GetIsMissionAllowedByCurrentGalaxyState(ShipLookingForMissionBasicTeamNumber))
        {
            return false;
        }

        // Weights are only tested for being positive here, and no random pick is made, so the
        // first qualifying entry settles the answer.
        foreach (MissionPossibilityTableEntry PossibleEntry in MissionPossibilityTable)
        {
            if (PossibleEntry.MissionType == MissionType && PossibleEntry.ChanceOfPickingEntry > 0 && GetDoesPlotListContainPlot(EnabledPlots, PossibleEntry.RequiredPlot, PossibleEntry.RequiredPlotMagnitude))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Linear scan over (plot, magnitude) pairs. A pair for the right plot with too low a magnitude
    /// does not stop the scan, so a later pair for the same plot can still satisfy it. For example,
    /// pairs (EXP2_AdvancedSubroutines, 2) and (EXP2_AdvancedSubroutines, 5) meet a requirement of
    /// 4 through the second pair.
    /// </summary>
    private bool GetDoesPlotListContainPlot(List<Pair<AIPlot, int>> EnabledPlots, AIPlot Plot, int Magnitude)
    {
        // A null list counts as no plots enabled, so every requirement fails.
        if (EnabledPlots == null)
        {
            return false;
        }
        for (int Scan = 0; Scan < EnabledPlots.Count; Scan++)
        {
            if (EnabledPlots[Scan].LeftItem == Plot)
            {
                if (EnabledPlots[Scan].RightItem >= Magnitude)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Takes the plots as an array indexed by AIPlot value and holding each plot's magnitude,
    /// unlike the list form used by the mission and module checks. The array must cover every
    /// RequiredPlot in the table. Returns None when no entry is eligible, which includes types with
    /// an empty maturation table.
    /// </summary>
    public AISubroutineType GetTypeToMatureToSim(int[] EnabledPlots)
    {
        int TotalChance = 0;
        AISubroutineType FirstValidMaturation = AISubroutineType.None;
        // The first pass sums the weights of the eligible entries and remembers the first of them
        // for the single-weight shortcut.
        foreach (MaturationPossibilityTableEntry PossibleEntry in MaturationPossibilityTable)
        {
            if (EnabledPlots[(int)PossibleEntry.RequiredPlot] >= PossibleEntry.RequiredPlotMagnitude)
            {
                if (FirstValidMaturation == AISubroutineType.None)
                {
                    FirstValidMaturation = PossibleEntry.TypeToMatureInto;
                }
                TotalChance += PossibleEntry.ChanceOfPickingEntry;
            }
        }
        // A total of 0 means no target passed its plot check.
        if (TotalChance <= 0)
        {
            return AISubroutineType.None;
        }
        // With the weights set in the constructor, a total of 1 means exactly one eligible entry
        // of weight 1, as in Captain to Admiral. Returning it directly skips the draw from
        // GameRandomSim.
        if (TotalChance == 1)
        {
            return FirstValidMaturation;
        }
        // The second pass repeats the same eligibility test, so the subtraction walks exactly the
        // entries that were summed. Example for Neophyte with both plots met: the total is 100. A
        // roll of 30 drops to -30 after Attacker's 60 and returns Attacker; a roll of 75 drops to
        // 15, then to -25 after Defender's 40, and returns Defender.
        int EntryToReturn = Game.Instance.GameRandomSim.Next(0, TotalChance);
        foreach (MaturationPossibilityTableEntry PossibleEntry in MaturationPossibilityTable)
        {
            if (EnabledPlots[(int)PossibleEntry.RequiredPlot] >= PossibleEntry.RequiredPlotMagnitude)
            {
                EntryToReturn -= PossibleEntry.ChanceOfPickingEntry;
                if (EntryToReturn <= 0)
                {
                    return PossibleEntry.TypeToMatureInto;
                }
            }
        }
        return AISubroutineType.None;
    }

    /// <summary>
    /// Membership test only. Any entry for ModuleType whose plot requirement is met counts,
    /// whatever its weight, and factory levels and slot compatibility are not considered here,
    /// unlike in GetModuleToBuild.
    /// </summary>
    public bool GetCanBuildModuleOfType(ForegroundObjectType ModuleType, List<Pair<AIPlot, int>> EnabledPlots)
    {
        foreach (ModuleAutoBuildPossibilityTableEntry PossibleModule in ModuleAutoBuildPossibilityTable)
        {
            if (PossibleModule.TypeToBuild == ModuleType && GetDoesPlotListContainPlot(EnabledPlots, PossibleModule.RequiredPlot, PossibleModule.RequiredPlotMagnitude))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Scratch list shared by every instance and every call of GetModuleToBuild. It is cleared on
    /// entry and only holds candidates until the method returns its pick.
    /// </summary>
    private readonly static List<ModuleAutoBuildPossibilityTableEntry> GetModuleToBuild_EligibleEntries = new List<ModuleAutoBuildPossibilityTableEntry>();
    /// <summary>
    /// Chooses a module for a slot from the entries that pass three filters: the plot requirement
    /// is met, the type is listed in ModulesPossibleForSlot, and its unit data exists in
    /// DatabaseContent.UnitTypes. Of those, only entries at the highest tech level the relevant
    /// factory can supply are kept. One is then picked by weight using AILoop.Instance.AIRandom,
    /// and None is returned when nothing survives.
    /// </summary>
    public ForegroundObjectType GetModuleToBuild(ForegroundObjectType[] ModulesPossibleForSlot, List<Pair<AIPlot, int>> EnabledPlots, int LevelOfEquipmentFactoryAvailable, int LevelOfConstructionFactoryAvailable)
    {
        GetModuleToBuild_EligibleEntries.Clear();
        int LevelOfModuleFactoryAvailable;
        // Starts at 0, so the first affordable entry at any level of 0 or above is accepted and
        // sets the bar.
        int HighestModuleLevelAdded = 0;
        ForegroundUnitType ModuleType;
        int TotalChance = 0;
        foreach (ModuleAutoBuildPossibilityTableEntry PossibleEntry in ModuleAutoBuildPossibilityTable)
        {
            if (GetDoesPlotListContainPlot(EnabledPlots, PossibleEntry.RequiredPlot, PossibleEntry.RequiredPlotMagnitude))
            {
                // A type listed twice in ModulesPossibleForSlot adds the same entry twice,
                // doubling its share of TotalChance.
                foreach (ForegroundObjectType TypeToBuild in ModulesPossibleForSlot)
                {
                    if (TypeToBuild == PossibleEntry.TypeToBuild && DatabaseContent.UnitTypes[(int)PossibleEntry.TypeToBuild] != null)
                    {
                        ModuleType = DatabaseContent.UnitTypes[(int)PossibleEntry.TypeToBuild];
                        // Modules whose unit data says RequiresConstructionModuleFactory are
                        // limited by the construction factory level. Every other module is limited
                        // by the equipment factory level.
                        LevelOfModuleFactoryAvailable = ModuleType.Immutable.RequiresConstructionModuleFactory ? LevelOfConstructionFactoryAvailable : LevelOfEquipmentFactoryAvailable;
                        // An entry too advanced for the available factory is skipped without
                        // changing the current best level.
                        if (ModuleType.Immutable.ModuleTechLevel > LevelOfModuleFactoryAvailable)
                        {
                            continue;
                        }
                        // An entry below the best level found so far is ignored, so lower tiers
                        // never compete with higher ones.
                        if (ModuleType.Immutable.ModuleTechLevel < HighestModuleLevelAdded)
                        {
                            continue;
                        }
                        // A new, higher level discards everything gathered so far and restarts the
                        // weight total. Example: a level 1 entry of weight 50 is held when a level
                        // 2 entry arrives. The list and total reset, and the level 2 entry is the
                        // only candidate until another level 2 entry joins it.
                        if (ModuleType.Immutable.ModuleTechLevel > HighestModuleLevelAdded)
                        {
                            GetModuleToBuild_EligibleEntries.Clear();
                            TotalChance = 0;
                            HighestModuleLevelAdded = ModuleType.Immutable.ModuleTechLevel;
                        }
                        GetModuleToBuild_EligibleEntries.Add(PossibleEntry);
                        TotalChance += PossibleEntry.ChanceOfPickingEntry;
                    }
                }
            }
        }
        // Nothing passed the filters, for example an empty slot list or a factory level below
        // every listed module.
        if (GetModuleToBuild_EligibleEntries.Count <= 0)
        {
            return ForegroundObjectType.None;
        }
        // A single candidate is returned without drawing from AIRandom, whatever its weight.
        if (GetModuleToBuild_EligibleEntries.Count == 1)
        {
            return GetModuleToBuild_EligibleEntries[0].TypeToBuild;
        }
        // Weighted pick by subtraction, stopping at the first candidate that brings the roll to
        // zero or below. Example with weights 1, 50 and 50 (total 101): a roll of 0 returns the
        // first, a roll of 40 goes 39 then -11 and returns the second, and a roll of 80 goes 79,
        // 29, -21 and returns the third.
        int EntryToReturn = AILoop.Instance.AIRandom.Next(0, TotalChance);
        foreach (ModuleAutoBuildPossibilityTableEntry Entry in GetModuleToBuild_EligibleEntries)
        {
            EntryToReturn -= Entry.ChanceOfPickingEntry;
            if (EntryToReturn <= 0)
            {
                return Entry.TypeToBuild;
            }
        }
        return ForegroundObjectType.None;
    }

    /// <summary>
    /// Scores a candidate drone ship in three steps. Certain ship types, and any unit with
    /// CanUseNeinzulRegenerator, score 0 outright. Otherwise the first DronePreferenceTable entry
    /// for the ship decides, giving its weight if the plot is met and 0 if not. Failing that, a
    /// fixed list of ships scores 10 and everything else scores 100.
    /// </summary>
    private int GetPreferabilityOfDroneType(ForegroundUnitType UnitData, int[] EnabledPlots)
    {
        // A score of 0 gives these ships no share of the roll in PickUnitTypeForDrone. This check
        // runs before the preference table is read.
        switch (UnitData.Immutable.ShipType)
        {
            case ShipType.SpireBladeSpawner:
            case ShipType.SpireMaw:
            case ShipType.SpireMiniRam:
            case ShipType.SpireStealthBattleship:
            case ShipType.SpireTractorPlatform:
            case ShipType.Cutlass:
            case ShipType.Vampire:
            case ShipType.ZenithAutoBomb:
            case ShipType.ZenithViralShredder:
            case ShipType.TackleDroneLauncher:
            case ShipType.NeinzulCombatCarrier:
            case ShipType.Powerslaver:
                return 0;
        }
        // Units that can use the regenerator are excluded the same way, by unit data rather than
        // by ship type.
        if (UnitData.Immutable.CanUseNeinzulRegenerator)
        {
            return 0;
        }
        // Only the first table entry for a ship type is consulted. A failed plot check returns 0
        // at once instead of continuing to the default weights below.
        foreach (DronePreferenceTableEntry Entry in DronePreferenceTable)
        {
            if (Entry.DroneShipType == UnitData.Immutable.ShipType)
            {
                if (EnabledPlots[(int)Entry.RequiredPlot] >= Entry.RequiredPlotMagnitude)
                {
                    return Entry.ChanceOfPickingEntry;
                }
                return 0;
            }
        }
        // Default weights for ships with no table entry: these ships get 10, a tenth of the
        // ordinary 100.
        switch (UnitData.Immutable.ShipType)
        {
            case ShipType.SpireStealthBattleship:
            case ShipType.SpireTractorPlatform:
            case ShipType.ZenithElectricBomber:
            case ShipType.SentinelFrigate:
            case ShipType.ZenithBeamFrigate:
            case ShipType.ZenithMedicFrigate:
            case ShipType.SpireRailcluster:
            case ShipType.ZenithSiegeEngine:
            case ShipType.SpireCorvette:
            case ShipType.ZenithDevestator:
            case ShipType.ProtectorStarship:
                return 10;
        }
        return 100;
    }

    /// <summary>
    /// Per-call weights indexed by position in UnitTypesToChooseFrom and shared by all instances.
    /// The candidate list must hold no more than 2291 units, or the writes below go out of range.
    /// </summary>
    private readonly static int[] PickUnitTypeForDrone_ChanceByListIndex = new int[2291];
    /// <summary>
    /// Weighted pick over the candidate list, using the GetPreferabilityOfDroneType scores and the
    /// caller's generator. Returns null when the list is empty or every candidate scores 0. Unlike
    /// the other pickers, it stops when the running value goes below zero, so a zero-weight unit
    /// cannot absorb a non-negative roll.
    /// </summary>
    public ForegroundUnitType PickUnitTypeForDrone(List<ForegroundUnitType> UnitTypesToChooseFrom, int[] EnabledPlots, MersenneTwister Random)
    {
        int TotalChance = 0;
        ForegroundUnitType FirstValidUnit = null;
        for (int Scan = 0; Scan < UnitTypesToChooseFrom.Count; Scan++)
        {
            // Scores are stored so the second pass can subtract them without calling
            // GetPreferabilityOfDroneType again.
            PickUnitTypeForDrone_ChanceByListIndex[Scan] = GetPreferabilityOfDroneType(UnitTypesToChooseFrom[Scan], EnabledPlots);
            TotalChance += PickUnitTypeForDrone_ChanceByListIndex[Scan];
            if (FirstValidUnit == null)
            {
                FirstValidUnit = UnitTypesToChooseFrom[Scan];
            }
        }
        if (TotalChance <= 0)
        {
            return null;
        }
        if (TotalChance == 1)
        {
            return FirstValidUnit;
        }
        // Example with scores 100, 0 and 10 (total 110): a roll of 50 reaches -50 at the first
        // unit and returns it. A roll of 105 leaves 5 after the first unit, still 5 after the
        // zero-score second, and reaches -5 at the third, which is returned.
        int EntryToReturn = Random.Next(0, TotalChance);
        for (int Scan = 0; Scan < UnitTypesToChooseFrom.Count; Scan++)
        {
            EntryToReturn -= PickUnitTypeForDrone_ChanceByListIndex[Scan];
            if (EntryToReturn < 0)
            {
                return UnitTypesToChooseFrom[Scan];
            }
        }
        return null;
    }

    /// <summary>
    /// Every instance built by Initialize, sorted by OrderIndex. UpdateForScale walks this list.
    /// </summary>
    public static readonly List<AISubroutineTypeData> ListOfAll = new List<AISubroutineTypeData>();
    /// <summary>
    /// Direct lookup by the integer value of an AISubroutineType. It is filled in the same loop as
    /// ListOfAll, so both hold the same instances.
    /// </summary>
    public static readonly AISubroutineTypeData[] Dictionary = new AISubroutineTypeData[(int)AISubroutineType.Length];
    private static bool HasInitialized = false;
    /// <summary>
    /// Builds one instance for every enum value from None up to, but not including, Length. Each
    /// constructor reads the expansion status and the current language for Name, so those must be
    /// ready before the first call; later calls return without doing anything.
    /// </summary>
    public static void Initialize()
    {
        if (HasInitialized)
        {
            return;
        }
        // The flag is set before building, so any later call returns immediately.
        HasInitialized = true;
        AISubroutineTypeData NewReferences;

        // Includes None and every value not handled by the constructor's switch. Those instances
        // carry the empty defaults, so every index of Dictionary is filled.
        for (AISubroutineType AddingType = AISubroutineType.None; AddingType < AISubroutineType.Length; AddingType++)
        {
            NewReferences = new AISubroutineTypeData(AddingType);
            ListOfAll.Add(NewReferences);
            Dictionary[(int)AddingType] = NewReferences;
        }
        // Sorting after the loop leaves Dictionary indexed by enum value, while ListOfAll follows
        // OrderIndex.
        SortList(ListOfAll);
    }

    /// <summary>
    /// Sorts in place by OrderIndex, and compares Name only when two entries share an index.
    /// List.Sort is not stable, so the Name comparison is what settles the order of such ties.
    /// </summary>
    private static void SortList(List<AISubroutineTypeData> ListToSort)
    {
        ListToSort.Sort(
            delegate (AISubroutineTypeData s1, AISubroutineTypeData s2)
            {
                int Result = s1.OrderIndex.CompareTo(s2.OrderIndex);
                if (Result != 0)
                {
                    return Result;
                }
                return s1.Name.CompareTo(s2.Name);
            });
    }

    /// <summary>
    /// Rescales every instance's MaximumCoordinatedDrones from its unscaled value by a right shift:
    /// UltraLow divides by 8, Low by 4, Normal by 2, and High keeps the value, each rounding down.
    /// Example for 20: UltraLow gives 2, Low 5, Normal 10, High 20; for 28, UltraLow gives 3. Any
    /// other scale leaves the current number untouched, and nothing happens before Initialize has
    /// filled ListOfAll.
    /// </summary>
    public static void UpdateForScale()
    {
        foreach (AISubroutineTypeData AITypeData in ListOfAll)
        {
            switch (Game.Instance.Options.UnitCapScale.Type)
            {
                case UnitCapScaleType.UltraLow:
                    // A shift by 3 divides by 8 and rounds down, so any cap below 8 becomes 0,
                    // while a testing-mode investigator cap of 10 becomes 1.
                    AITypeData.MaximumCoordinatedDrones = AITypeData.NonScaledMaximumCoordinatedDrones >> 3;
                    break;
                case UnitCapScaleType.Low:
                    // A shift by 2 divides by 4, so 36 becomes 9 and 60 becomes 15.
                    AITypeData.MaximumCoordinatedDrones = AITypeData.NonScaledMaximumCoordinatedDrones >> 2;
                    break;
                case UnitCapScaleType.Normal:
                    // A shift by 1 halves the cap, so 16 becomes 8 and 28 becomes 14.
                    AITypeData.MaximumCoordinatedDrones = AITypeData.NonScaledMaximumCoordinatedDrones >> 1;
                    break;
                case UnitCapScaleType.High:
                    // High uses the constructor's value unchanged, which restores it after a lower
                    // scale has been applied.
                    AITypeData.MaximumCoordinatedDrones = AITypeData.NonScaledMaximumCoordinatedDrones;
                    break;
            }
        }
    }
}
