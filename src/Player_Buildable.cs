using System;
using System.Collections.Generic;

/// <summary>
/// What a player may build, give and design: bonus ship types, tech prerequisites of units and of
/// the modules of a ship design, and where a unit may be placed.
/// </summary>
public partial class Player
{
    /// <summary>
    /// A bonus ship type is usable once unlocked and not corrupted.
    /// </summary>
    public bool GetCanUseBonusType( ShipType ShipType )
    {
        if ( this.IsOmnipotent )
            return true;
        return this.UnlockedBonusShipTypes.Contains( ShipType ) && !this.CorruptedBonusShipTypes.Contains( ShipType );
    }

    public bool GetHasTechForShip( ForegroundObject Ship )
    {
        if ( this.IsOmnipotent )
            return true;
        return Ship.UnitData.Immutable.GetDoesPlayerHavePrerequisite( this );
    }

    /// <summary>
    /// TemplateIndex is ModularShipTemplate.NO_TEMPLATE for the plain unit, else a database
    /// template or a player design (see ModularShipTemplate.GetModuleTemplateObjectFromTemplateIndex).
    /// </summary>
    public bool GetHasTechForShipDesign( ForegroundUnitType UnitData, int TemplateIndex )
    {
        ModularShipTemplate design = null;
        if ( TemplateIndex != ModularShipTemplate.NO_TEMPLATE )
            design = ModularShipTemplate.GetModuleTemplateObjectFromTemplateIndex( UnitData, TemplateIndex );
        return this.GetHasTechForShipDesign( UnitData, design );
    }

    /// <summary>
    /// The hull and every module of the design need their techs.
    /// </summary>
    public bool GetHasTechForShipDesign( ForegroundUnitType UnitData, ModularShipTemplate Design )
    {
        if ( this.IsOmnipotent )
            return true;
        if ( UnitData == null || !UnitData.Immutable.GetDoesPlayerHavePrerequisite( this ) )
            return false;
        if ( Design == null || Design.ModuleTypes == null )
            return true;
        for ( int i = 0; i < Design.ModuleTypes.Length; i++ )
        {
            ForegroundObjectType moduleType = Design.ModuleTypes[i];
            if ( moduleType == ForegroundObjectType.None )
                continue;
            ForegroundUnitType module = this.UnitTypes[(int)moduleType];
            if ( module != null && !module.Immutable.GetDoesPlayerHavePrerequisite( this ) )
                return false;
        }
        return true;
    }

    /// <summary>
    /// Adds to List the types this player's builders offer in their buy menus, each once.
    /// IncludeUnlockable also takes types whose tech is not researched yet; IncludeTypesWithoutABuilder
    /// reads every buy category instead of only those of builders the player holds.
    /// </summary>
    public void FillListWithTypesBuildableByThisPlayer( List<ForegroundObjectType> List, bool IncludeUnlockable, bool IncludeTypesWithoutABuilder )
    {
        if ( IncludeTypesWithoutABuilder )
        {
            for ( int i = 0; i < DatabaseContent.BuyCategories.Length; i++ )
                this.Helper_AddBuildableTypesFrom( DatabaseContent.BuyCategories[i], List, IncludeUnlockable );
            return;
        }
        for ( int i = 0; i < this.HumanBuildQueues.Count; i++ )
        {
            BuyCategory[] categories = this.HumanBuildQueues[i].UnitData.Immutable.BuyCategories;
            if ( categories == null )
                continue;
            for ( int j = 0; j < categories.Length; j++ )
            {
                Buy buy = DatabaseContent.BuyCategories[(int)categories[j]];
                this.Helper_AddBuildableTypesFrom( buy, List, IncludeUnlockable );
                if ( buy == null )
                    continue;
                for ( int k = 0; k < buy.SubCategories.Length; k++ )
                    this.Helper_AddBuildableTypesFrom( DatabaseContent.BuyCategories[(int)buy.SubCategories[k]], List, IncludeUnlockable );
            }
        }
    }

    private void Helper_AddBuildableTypesFrom( Buy Buy, List<ForegroundObjectType> List, bool IncludeUnlockable )
    {
        if ( Buy == null )
            return;
        for ( int i = 0; i < Buy.SubTypes.Count; i++ )
        {
            ForegroundObjectType type = Buy.SubTypes[i];
            if ( List.Contains( type ) )
                continue;
            ForegroundUnitType unitType = this.UnitTypes[(int)type];
            if ( unitType == null )
                continue;
            // Bonus ship types below mark 5 need the type unlocked; mercenaries are exempt.
            if ( unitType.Immutable.ShipLevel < 5 && DatabaseContent.BonusShipTypeDictionary[(int)unitType.Immutable.ShipType]
              && !unitType.Immutable.IsMercenaryShip && !this.GetCanUseBonusType( unitType.Immutable.ShipType ) )
                continue;
            if ( !IncludeUnlockable && !unitType.Immutable.GetDoesPlayerHavePrerequisite( this ) )
                continue;
            List.Add( type );
        }
    }

    /// <summary>
    /// False, with the reason, for a unit that must be built on an AI planet elsewhere, or whose
    /// per-planet cap is used up on the planet.
    /// </summary>
    public bool CanBuildTypeOnPlanet( ForegroundUnitType UnitType, Planet Planet, out string Reason )
    {
        Reason = string.Empty;
        if ( UnitType == null || Planet == null )
            return false;
        if ( UnitType.Immutable.MustBeBuiltOnAIPlanet && PlayerToTeam( Planet.ControllingPlayer, true ) != AI_TEAM )
        {
            Reason = Language.Current.GetValue( "CannotBuild_MustBeBuiltOnAIPlanet" );
            return false;
        }
        if ( UnitType.Immutable.HumanPerPlanetShipCap > 0 )
        {
            int cap = UnitType.GetEffectiveShipCap( Planet, false );
            if ( Planet.GetNumberOfHumanPerPlanetCapUnitsOfThisTypeAndPlayer( UnitType.Immutable.Type, this.Number ) >= cap )
            {
                Reason = Language.Current.GetValue( "CannotBuild_PerPlanetCapReached" );
                return false;
            }
        }
        return true;
    }
}
