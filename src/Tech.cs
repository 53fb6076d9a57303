using System;
using System.Collections.Generic;

/// <summary>
/// One researchable tech: what it costs, what it needs first and how its button shows. The entries
/// follow the tech's name: a mark (II to V at the end of the name) needs the mark below it, costs
/// more per mark, and stacks on the button of the mark below; hero unlocks cost hero unlock points
/// instead of knowledge. Names and descriptions come from the language file.
/// </summary>
public class Tech
{
    private const int KnowledgeCostPerMark = 2000;

    public readonly TechType Type;
    public readonly TechType Prerequisite = TechType.None;
    public readonly int PurchaseCost;
    public readonly bool CostsHeroUnlockPointsInsteadOfKnowledge;
    public readonly int Mark = 1;
    /// <summary>
    /// The tech group whose last opened category the tech bar remembers; 0 for none.
    /// </summary>
    public readonly int Group;
    /// <summary>
    /// The techs a category button opens; empty for a plain tech.
    /// </summary>
    public readonly List<TechType> SubTypes = new List<TechType>();
    public readonly bool IsShipDesignHackingCategory;
    public readonly string ImageName;

    public Tech( TechType Type )
    {
        this.Type = Type;
        string name = Type.ToString();
        this.ImageName = name;
        this.CostsHeroUnlockPointsInsteadOfKnowledge = GetIsHeroUnlock( Type );

        string baseName = name;
        // Longer endings first, so "III" is not read as "II" and "IV" not as "V".
        string[] marks = { "III", "IV", "II", "V" };
        int[] markValues = { 3, 4, 2, 5 };
        string[] suffixOfMark = { string.Empty, string.Empty, string.Empty, "II", "III", "IV" };
        for ( int i = 0; i < marks.Length; i++ )
        {
            if ( name.EndsWith( marks[i] ) && name.Length > marks[i].Length )
            {
                this.Mark = markValues[i];
                baseName = name.Substring( 0, name.Length - marks[i].Length );
                break;
            }
        }
        if ( this.Mark > 1 )
        {
            string priorName = baseName + suffixOfMark[this.Mark];
            if ( Enum.IsDefined( typeof( TechType ), priorName ) )
                this.Prerequisite = (TechType)Enum.Parse( typeof( TechType ), priorName );
        }

        // The research category holds every tech bought with knowledge, in enum order; it is the
        // tech group 1 category whose last opening the tech bar remembers.
        if ( Type == TechType.Research )
        {
            this.Group = 1;
            for ( TechType t = TechType.UnlockSensor; t < TechType.Research; t++ )
            {
                if ( !GetIsHeroUnlock( t ) )
                    this.SubTypes.Add( t );
            }
        }

        if ( Type == TechType.None )
            this.PurchaseCost = 0;
        else if ( this.CostsHeroUnlockPointsInsteadOfKnowledge )
            this.PurchaseCost = 1;
        else
            this.PurchaseCost = KnowledgeCostPerMark * this.Mark;
    }

    private static bool GetIsHeroUnlock( TechType Type )
    {
        return Type.ToString().StartsWith( "UnlockHero" );
    }

    public bool IsCategory
    {
        get { return this.SubTypes.Count > 0; }
    }

    /// <summary>
    /// A higher mark shares the button of the mark it builds on.
    /// </summary>
    public bool IsStackedOnPriorBuyEntry
    {
        get { return this.Prerequisite != TechType.None && this.Mark > 1; }
    }

    public string NameFull
    {
        get { return Language.Current.GetValue( "Tech_" + this.Type ); }
    }

    public string NamePart
    {
        get { return Language.Current.GetValue( "Tech_" + this.Type ); }
    }

    public string ButtonText
    {
        get { return this.Mark > 1 ? "Mk " + this.Mark : string.Empty; }
    }

    public string CategoryDescription
    {
        get { return Language.Current.GetValue( "TechCategory_" + this.Type + "_Description" ); }
    }

    /// <summary>
    /// For a ship design hacking category, only the techs whose ship types the planet offers.
    /// </summary>
    public List<TechType> GetEffectiveSubTypeListForPlanet( Planet Planet )
    {
        List<TechType> result = new List<TechType>();
        if ( Planet == null )
            return result;
        for ( int i = 0; i < this.SubTypes.Count; i++ )
        {
            if ( Planet.AvailableBonusTypes.Contains( DatabaseContent.TechShipTypes[(int)this.SubTypes[i]] ) )
                result.Add( this.SubTypes[i] );
        }
        return result;
    }

    public bool GetHasSubTypesAvailableForPlanet( Planet Planet )
    {
        return GetEffectiveSubTypeListForPlanet( Planet ).Count > 0;
    }
}
