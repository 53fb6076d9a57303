using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Attachment point definition. 
/// </summary>
public class ShipAttachmentPoint
{
    public readonly int XOffset;
    public readonly int YOffset;
    public readonly ForegroundObjectType[] AllowedObjectTypes;
    public readonly int FillPriority;

    public ShipAttachmentPoint(int XOffset, int YOffset, params ForegroundObjectType[] AllowedObjectTypes)
    {
        this.XOffset = XOffset;
        this.YOffset = YOffset;
        this.AllowedObjectTypes = AllowedObjectTypes;
        this.FillPriority = 0;
    }
    /// <summary>
    /// FillPriority comes first so this overload stays distinct from the params list of the other
    /// constructor.
    /// </summary>
    public ShipAttachmentPoint(int FillPriority, int XOffset, int YOffset, params ForegroundObjectType[] AllowedObjectTypes)
        : this(XOffset, YOffset, AllowedObjectTypes)
    {
        this.FillPriority = FillPriority;
    }
    /// <summary>
    /// An empty AllowedObjectTypes list means nothing can mount here.
    /// </summary>
    public bool CanMountModule( ForegroundObjectType moduleType)
    {
        for (int i = 0; i < AllowedObjectTypes.Length; i++)
            if (AllowedObjectTypes[i] == moduleType)
                return true;

        return false;
    }
}

/// <summary>
/// Pre-defined modular ship configurations. 
/// </summary>
public class ModularShipTemplate
{
    public const int NO_TEMPLATE = -1;

    public ForegroundObjectType ParentShipType;
    public string DisplayName;
    public string Description;
    public string Abbreviation;
    public readonly ForegroundObjectType[] ModuleTypes;

    /// <summary>
    /// Uses the parent type's name as the language key prefix, e.g. "&lt;Type&gt;_Template_2_Full".
    /// </summary>
    public ModularShipTemplate( ForegroundObjectType parentShipType, int templateIndex, params ForegroundObjectType[] ModuleTypes )
        : this (parentShipType, parentShipType.ToString(), templateIndex, ModuleTypes)
    {
    }

    public ModularShipTemplate(ForegroundObjectType parentShipType, string OverrideTemplatePrefix, int templateIndex, params ForegroundObjectType[] ModuleTypes)
    {
        this.ParentShipType = parentShipType;
        this.DisplayName = Language.Current.GetValue(OverrideTemplatePrefix + "_Template_" + templateIndex.ToString() + "_Full");
        this.Description = Language.Current.GetValue(OverrideTemplatePrefix + "_Template_" + templateIndex.ToString() + "_Desc");
        this.Abbreviation = Language.Current.GetValue(OverrideTemplatePrefix + "_Template_" + templateIndex.ToString() + "_Abbr");
        this.ModuleTypes = ModuleTypes;
    }

    /// <summary>
    /// Leaves all three text fields empty, which GetIsAIOnly treats as an AI-only template.
    /// </summary>
    public ModularShipTemplate( ForegroundObjectType parentShipType, params ForegroundObjectType[] ModuleTypes)
    {
        this.ParentShipType = parentShipType;
        this.DisplayName = string.Empty;
        this.Description = string.Empty;
        this.Abbreviation = string.Empty;
        this.ModuleTypes = ModuleTypes;
    }
    
    //serialize into a string that can be tranmisssed in a setup packet
    public void SerializeToStringBuilder(StringBuilder Builder)
    {
        // Format is type%abbr%name%desc followed by %module for each module. Text containing '%'
        // would shift every later field on reading back.
        Builder.Append((int)ParentShipType).Append('%');
        Builder.Append(Abbreviation).Append('%');
        Builder.Append(DisplayName).Append('%');
        Builder.Append(Description);
        if ( ModuleTypes != null )
        {
            for ( int i = 0; i < ModuleTypes.Length; i++ )
                Builder.Append('%').Append((int)ModuleTypes[i]);
        }
    }
    public static ModularShipTemplate DeserializeFromString( string Data )
    {
        string[] split = Data.Split('%');
        ForegroundObjectType parentShipType = (ForegroundObjectType)Convert.ToInt32(split[0]);
        ForegroundObjectType[] moduleTypes;
        // The first four fields are fixed, so 6 parts means 2 modules; with 4 or fewer the module
        // list is empty, never null.
        if ( split.Length > 4 )
        {
            moduleTypes = new ForegroundObjectType[split.Length - 4];
            for (int i = 4; i < split.Length; i++)
                moduleTypes[i - 4] = (ForegroundObjectType)Convert.ToInt32(split[i]);
        }
        else
        {
            moduleTypes = new ForegroundObjectType[0];
        }
        // The text fields are set after construction so the localised lookup is skipped and the
        // sent strings are kept as-is.
        ModularShipTemplate toReturn = new ModularShipTemplate(parentShipType, moduleTypes);
        toReturn.Abbreviation = split[1];
        toReturn.DisplayName = split[2];
        toReturn.Description = split[3];
        return toReturn;
    }

    //make a deep copy of this object.
    public ModularShipTemplate GetCopy()
    {
        StringBuilder mSB = new StringBuilder();
        this.SerializeToStringBuilder(mSB);
        return DeserializeFromString(mSB.ToString());
    }

    //compare a template with another one to see if they're the same. basically a deep comparison.
    public bool GetIsEquivalentTo(ModularShipTemplate Other)
    {
        if (Other == null)
            return false;

        if (this.ParentShipType != Other.ParentShipType)
            return false;
        if (this.DisplayName != Other.DisplayName)
            return false;
        if (this.Abbreviation != Other.Abbreviation)
            return false;
        if (this.Description != Other.Description)
            return false;
        // Two templates that both lack a module list compare as different.
        if (this.ModuleTypes == null || Other.ModuleTypes == null)
            return false;
        if (this.ModuleTypes.Length != Other.ModuleTypes.Length)
            return false;
        for (int i = 0; i < this.ModuleTypes.Length; i++)
        {
            if (this.ModuleTypes[i] != Other.ModuleTypes[i])
                return false;
        }

        return true;
    }

    /// <summary>
    /// Gets the ModuleTemplate object for a given shipmodule config number.
    /// <param name="UnitData">The ForegroundUnitType for looking up templates (on the DB templates).</param>
    /// <param name="TemplateIndex">The index of a DB template, or the index of a player template (-(playerIndex+1)*100 - design index)</param>
    /// <returns>ModuleTemplate matching the config type, or NULL if not found</returns>
    /// </summary>
    public static ModularShipTemplate GetModuleTemplateObjectFromTemplateIndex(ForegroundUnitType UnitData, int TemplateIndex)
    {   //gets the ModuleTemplate object for a given shipmodule config number
        //passed the unit type, and the config number
        ModularShipTemplate mt = null;
        if (TemplateIndex >= 0)
        {
            //template index is our DB template list index, so just use it.
            if (UnitData.Immutable.ModularShipTemplates != null && TemplateIndex < UnitData.Immutable.ModularShipTemplates.Length)
                mt = UnitData.Immutable.ModularShipTemplates[TemplateIndex];
        }
        else if (TemplateIndex <= -100)
        {
            //<= -100 indicates a player ship type.  templateindex is -(playerIndex+1)*100 - type index...so i.e. -(3+1)*100-47.
            //so we find peel off the last two digits - 47 for instance, which is the index of the player desgin in the
            //list... 
            //then we peel off the hundreds portion, which tells us the player index.  
            int playerIndex = (-TemplateIndex / 100) - 1;
            int templateIndex = (-TemplateIndex) % 100;

            // Only player slots 0 to 7 are looked up.
            if (playerIndex >= 0 && playerIndex < 8 && Game.Instance.players[playerIndex] != null)
            {
                List<PlayerShipDesign> shipDesigns = Game.Instance.players[playerIndex].GalaxySettings.ShipDesigns;
                ModularShipTemplate thisOne;
                int total = 0;
                // The design index counts only designs whose parent matches this unit type, not
                // positions in the whole list.
                for (int i = 0; i < shipDesigns.Count; i++)
                {
                    thisOne = shipDesigns[i].Design;
                    if (thisOne.ParentShipType == UnitData.Immutable.Type)
                    {
                        if (total == templateIndex)
                        {
                            //this is the design we were looking for.
                            mt = thisOne;
                            break;
                        }
                        total++;
                    }
                }
            }
        }
        return mt;
    }

    public string GetDebugString()
    {
        string toReturn = string.Empty;

        toReturn += this.ParentShipType.ToString() + " : " + this.Abbreviation + " : " + this.DisplayName + " : ";
        // Throws if ModuleTypes is null.
        for (int i = 0; i < this.ModuleTypes.Length; i++)
        {
            toReturn += this.ModuleTypes[i].ToString() + ",";
        }

        return toReturn;
    }

    public bool GetIsAIOnly()
    {
        return (this.Abbreviation == string.Empty && this.Description == string.Empty && this.DisplayName == string.Empty);
    }
}

/// <summary>
/// Which types of hero modules are upgradeable. This is determined by whether the module has a number
/// at the end of its type.  If the module does not then it will not have a columm or reference on the ship.
/// </summary>
public enum SpecialModuleType
{
    None,
    HeroSmall,
    HeroLarge,
    CorvetteSmall,
    CorvetteLarge,
    HeroIon
}

public static class SpecialModuleTypeExtensionMethods
{
    // READ_ME: We have a number of modules that must be restricted to most advanced version on Design Window, Buy Menu etc
    // But we cannot have a hardcoded (i.e. const readonly static) set because some dbs have only generic hero/corvette modules
    // Therefore we have created these extension methods to determine if any modules fall into these restricted sets
    // READ_ME: Exception, this does not include HeroIon, which is allowed to be seen/bought while having a locked ship's prereq on the BuyMenu

    public static bool GetIsHeroType(this SpecialModuleType SpecialModuleType)
    {
        switch (SpecialModuleType)
        {
            case global::SpecialModuleType.HeroSmall:
            case global::SpecialModuleType.HeroLarge:
                return true;
            default:
                return false;
        }
    }
    public static bool GetIsCorvetteType(this SpecialModuleType SpecialModuleType)
    {
        switch (SpecialModuleType)
        {
            case global::SpecialModuleType.CorvetteSmall:
            case global::SpecialModuleType.CorvetteLarge:
                return true;
            default:
                return false;
        }
    }

    public static bool GetShouldNotShowOnShipDesignWindowIfHigherMarkEligible(this SpecialModuleType SpecialModuleType)
    {
        // READ_ME: If not ALL modules that are on Design Window for one ship are restricted then Design Window will allow purchasing higher mark on instance
        return  SpecialModuleType.GetIsHeroType() 
            ||  SpecialModuleType.GetIsCorvetteType();
    }
    public static bool GetShouldNotShowCostLine(this SpecialModuleType SpecialModuleType)
    {
        // READ_ME: Deprecation of GameCost attributes from these modules, because the Design Window is no longer allowed to allow ability to purchase these modules.
        // At this time GameCost checks and the modules are not deleted, and the modules CAN still appear in the Cost Summary if any module such as UpgradedLaser is purchased.
        // With ui restrictions now some of these GameCost checks and Cost Summary inclusion is redundant but kept for existing user ability and comparable counting code
        return  SpecialModuleType.GetIsHeroType()
            ||  SpecialModuleType.GetIsCorvetteType();
    }
    public static bool GetShouldNotShowOnBuyMenuIfPrereqLocked(this SpecialModuleType SpecialModuleType)
    {
        // READ_ME: HeroIon cannot be in this set! If this module were in this set then this would do two things-- hide HeroIon altogether (bad, player can buy ship in main atm) and
        // hide HeroIon if the prereq-restricted ship is unlocked (bad, no IonArray in main, blocking purchase order completion, HeroIon upgrade path improperly enforced)
        return  SpecialModuleType.GetIsHeroType();
    }
}
