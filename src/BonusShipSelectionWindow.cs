/*
 * Lets the player pick the starting bonus ship type for one planet, from a palette-style window in
 * the top tier. Show stores the planet's index and flags the window for drawing. SubclassPreShow
 * then rebuilds the buttons: the planet's current type, a random entry, and the other enabled
 * types sorted by name. A click sends the chosen type to Game.Instance.RequestBonusShipChange and
 * closes the window. The position is recomputed on every render so the window stays above the
 * lobby options window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BonusShipSelectionWindow : AbstractZenmevelWindow
{
    /// <summary>
    /// The one shared instance; the constructor is private, so no other instance can be made.
    /// </summary>
    public static BonusShipSelectionWindow Instance = new BonusShipSelectionWindow();

    private ZenmevelButtonSet<ShipType> buttons;

    /// <summary>
    /// -1 means no planet; GetRelatedPlanet returns null for this value and for any index past the
    /// end of Game.Instance.planets.
    /// </summary>
    private int RelatedPlanetID = -1;

    private BonusShipSelectionWindow() : base( WindowOrderTier.Top )
    {
        IsPaletteStyleWindow = true;
        AllowsDragging = false;
        ShouldEnforceStrictEventHandlingByZOrderIfMouseIsInsideThisWindow = true;
    }

    protected override void SubclassReinitializeForNewGame()
    {
        RelatedPlanetID = -1;
    }

    protected override void SubclassInit()
    {
        AddAutosizedOneLineLabel( Language.Current.GetValue( "ChooseBonusShip" ), FontType.BlackSemiSmall );
        AddAutosizedMultiLineLabel( Language.Current.GetValue( "ChooseBonusShip_Explanation" ), FontType.LightNormal, 400 );

        buttons = AddButtonSet<ShipType>( 400, 400, 26, null, delegate ( ShipType Item, bool IsDoubleClick )
        {
            // ShipType.None stands for the random button, not a real type. The pick comes from the
            // alternatives, which exclude the current type, so choosing random always changes it.
            // With no planet or an empty list the click does nothing and the window stays open.
            if ( Item == ShipType.None )
            {
                Planet relatedPlanet = GetRelatedPlanet();
                if ( relatedPlanet == null )
                    return;
                List<ShipType> possibleTypes = GetPossibleBonusShipTypes( relatedPlanet );
                if ( possibleTypes.Count <= 0 )
                    return;
                // The upper bound of Next is exclusive, so with 3 alternatives the index is 0, 1
                // or 2.
                Item = possibleTypes[Configuration.NonSimRandom.Next( 0, possibleTypes.Count )];
            }

            Game.Instance.RequestBonusShipChange( RelatedPlanetID, Item );
            Close();
        }, delegate ( ShipType Item )
        {
            // This builds each button's label; the planet's current type is drawn light yellow and
            // every other type white.
            ZenmevelGUIContent guiContent = ZenmevelGUIContent.GetNextFree();
            if ( Item == ShipType.None )
                guiContent.Text = Language.Current.GetValue( "RandomBonusShipType" );
            else
            {
                guiContent.Text = ShipTypeData.Dictionary[(int)Item].Name;
                Planet relatedPlanet = GetRelatedPlanet();
                if ( relatedPlanet != null )
                    guiContent.TextMainColor = relatedPlanet.StartingBonusShipType == Item ? ColorMath.LightYellow : ColorMath.White;
            }
            return guiContent;
        } );
        // An empty 20x20 label used as a spacer before the Cancel button.
        AddLabel( 20, 20, string.Empty );

        AddButton( 400, 26, Language.Current.GetValue( "Cancel" ), delegate
        {
            Game.Instance.PlaySound( "TabChange", SoundType.Interface );
            Close();
        } );
        SetFromControls();

        PositionWindow();
    }

    private void PositionWindow()
    {
        CenterWindow();
        // Puts the window's bottom edge 20 pixels above the top of LobbyOptions; with a lobby y of
        // 500 and a height of 300 this gives 180. Values under 20 are clamped, so a tall window
        // still starts 20 pixels from the top.
        int yPosition = Mathf.RoundToInt( LobbyOptions.Instance.Bounds.y - 20 - Bounds.height );
        if ( yPosition < 20 )
            yPosition = 20;
        SetY( yPosition );
    }

    private Planet GetRelatedPlanet()
    {
        if ( RelatedPlanetID < 0 )
            return null;
        if ( RelatedPlanetID >= Game.Instance.planets.Count )
            return null;

        return Game.Instance.planets[RelatedPlanetID];
    }

    private void Close()
    {
        ShouldBeDrawnNextGUIFrame = false;
        ReinitializeForNewGame();
    }

    public void Show( int RelatedPlanetID )
    {
        this.RelatedPlanetID = RelatedPlanetID;
        ShouldBeDrawnNextGUIFrame = true;
    }

    protected override void SubclassPreShow()
    {
        // Items are added in this order: the current type first, then random, then the sorted
        // alternatives. Without a planet the current type is left out and nothing is excluded from
        // the alternatives.
        buttons.ClearItems();

        Planet relatedPlanet = GetRelatedPlanet();
        if ( relatedPlanet != null )
            buttons.AddItem( relatedPlanet.StartingBonusShipType );
        List<ShipType> possibleBonusShipTypes = GetPossibleBonusShipTypes( relatedPlanet );
        possibleBonusShipTypes.Sort( delegate ( ShipType Left, ShipType Right )
        {
            // Sorts by display name, not by enum value.
            return ShipTypeData.Dictionary[(int)Left].Name.CompareTo( ShipTypeData.Dictionary[(int)Right].Name );
        } );
        buttons.AddItem( ShipType.None );
        for ( int i = 0; i < possibleBonusShipTypes.Count; i++ )
            buttons.AddItem( possibleBonusShipTypes[i] );
    }

    private static List<ShipType> GetPossibleBonusShipTypes( Planet relatedPlanet )
    {
        List<ShipType> types = new List<ShipType>();
        for ( int i = 0; i < DatabaseContent.CurrentBonusShipTypes.Count; i++ )
        {
            ShipType type = DatabaseContent.CurrentBonusShipTypes[i];

            // Disabled types are never offered.
            if ( DatabaseContent.IsTriangleOrBonusShipTypeDisabled( type, false, false ) )
                continue;

            if ( relatedPlanet != null )
            {
                // Skipped here because SubclassPreShow already lists the current type as the first
                // button.
                if ( type == relatedPlanet.StartingBonusShipType )
                    continue;
            }

            types.Add( type );
        }
        return types;
    }

    protected override bool SubclassPreRender()
    {
        // Called before each render so the window follows the lobby options window's current
        // bounds.
        PositionWindow();
        return base.SubclassPreRender();
    }
}
