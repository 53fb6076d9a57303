using System.Collections.Generic;

/// <summary>
/// One entry of the popup listbox: its text, what a click does (Type) and the value it acts on,
/// plus the button that listed it.
/// </summary>
public class GameListboxItem
{
    public readonly ListboxItemType Type;
    public readonly object Value;
    public readonly object Button;
    public readonly string Text;

    public GameListboxItem( ListboxItemType Type, object Value, string Text )
        : this( Type, Value, null, Text )
    {
    }

    public GameListboxItem( ListboxItemType Type, object Value, object Button, string Text )
    {
        this.Type = Type;
        this.Value = Value;
        this.Button = Button;
        this.Text = Text == null ? string.Empty : Text;
    }

    /// <summary>
    /// Acts on the entry. Returns true when the list is done with and should close; entries that
    /// open another list in its place (ExecuteDelegate) return false so the new list stays.
    /// </summary>
    public bool DoTypeClicked( bool IsLeftClick )
    {
        switch ( this.Type )
        {
            case ListboxItemType.ExecuteDelegate:
                {
                    ZenmevelProcedureDelegate procedure = this.Value as ZenmevelProcedureDelegate;
                    if ( procedure != null )
                        procedure();
                    return false;
                }
            case ListboxItemType.GotoShip:
                {
                    ForegroundObject ship = this.Value as ForegroundObject;
                    if ( ship != null )
                        ship.InputHelper_GotoUnit();
                    return true;
                }
            case ListboxItemType.GiftShips:
                {
                    Player receiver = this.Value as Player;
                    if ( receiver != null && IsLeftClick )
                        GameListboxItem.GiftSelectedShipsTo( receiver );
                    return true;
                }
            case ListboxItemType.ChangeGalaxyDisplay:
                {
                    GalaxyDisplayMode mode = (GalaxyDisplayMode)this.Value;
                    Game.Instance.GalaxyDisplay = mode;
                    Game.Instance.GameSettings.LastGalaxyDisplay = mode;
                    Game.Instance.GameSettings.SaveToDisk();
                    // The custom display shows one unit type: the picker window opens to choose it.
                    if ( mode == GalaxyDisplayMode.Custom )
                        UnitTypeSelectionWindow.Instance.Show();
                    return true;
                }
            case ListboxItemType.ChangeGalaxyFilter:
                {
                    GalaxyDisplayFilter filter = (GalaxyDisplayFilter)this.Value;
                    Game.Instance.GalaxyFilter = filter;
                    Game.Instance.GameSettings.LastGalaxyFilter = filter;
                    Game.Instance.GameSettings.SaveToDisk();
                    return true;
                }
            case ListboxItemType.ChangeMinimapDisplay:
                {
                    Game.Instance.MiniMapDisplay = (MiniMapDisplayMode)this.Value;
                    // The minimap button names the mode in its tooltip, which is only rebuilt by
                    // InitializeType.
                    GameSmallButton smallButton = this.Button as GameSmallButton;
                    if ( smallButton != null && Game.Instance.renderer != null )
                        smallButton.InitializeType( Game.Instance.renderer );
                    return true;
                }
            case ListboxItemType.GalaxyFindMobileMilitary:
                {
                    // The find counts work per ship type, so all mobile military is found by
                    // counting the player's own mobile military units on the galaxy map.
                    Game.Instance.InputMode = InputMode.Normal;
                    Game.Instance.GalaxyDisplay = GalaxyDisplayMode.My_Ships;
                    Game.Instance.GalaxyFilter = GalaxyDisplayFilter.MobileMilitaryUnits;
                    return true;
                }
            case ListboxItemType.GalaxyFindShipType:
                {
                    // Every planet starts selected for the search; clicks on planets then toggle
                    // them and a right click sends the found ships.
                    for ( int i = 0; i < Game.Instance.planets.Count; i++ )
                        Game.Instance.planets[i].IsFindSelected = true;
                    Game.Instance.FindShipType = null;
                    Game.Instance.IsFindByShipShipType = true;
                    Game.Instance.FindShipShipType = (ShipType)this.Value;
                    Game.Instance.InputMode = InputMode.FindShips;
                    return true;
                }
        }
        return true;
    }

    /// <summary>
    /// Gives the receiver every selected ship it may take, by the same rules the gift list counts
    /// with: a ship of another owner, and unless the receiver is omnipotent, one whose tech it has,
    /// whose bonus type it may use (mercenaries excepted), that can be given, and that fits under
    /// its ship cap on that planet.
    /// </summary>
    private static void GiftSelectedShipsTo( Player Receiver )
    {
        Dictionary<ForegroundObjectType, int> capRemaining = new Dictionary<ForegroundObjectType, int>();
        List<ForegroundObject> selected = new List<ForegroundObject>( Game.Instance.selectedObjs );
        foreach ( ForegroundObject ship in selected )
        {
            if ( ship.UnitData.PlayerNumber == Receiver.Number )
                continue;
            if ( !Receiver.IsOmnipotent )
            {
                if ( !Receiver.GetHasTechForShip( ship ) || DatabaseContent.BonusShipTypeDictionary[(int)ship.UnitData.Immutable.ShipType] && !Receiver.GetCanUseBonusType( ship.UnitData.Immutable.ShipType ) && !ship.UnitData.Immutable.IsMercenaryShip || !ship.UnitData.Immutable.CanGive )
                    continue;
                ForegroundObjectType type = ship.UnitData.Immutable.Type;
                if ( capRemaining.ContainsKey( type ) )
                    --capRemaining[type];
                else
                    capRemaining[type] = Receiver.UnitTypes[(int)type].GetShipCapRemaining( ship.CurrentPlanet ) - 1;
                if ( capRemaining[type] < 0 )
                    continue;
            }
            // -1 asks for a new object number for the given ship.
            GameCommand command = GameCommand.Create( GameCommandType.GiveUnits, false );
            command.Fill( -1, ship.FGObjectNumber, Receiver.Number );
            Game.Instance.RequestGameCommand( command );
        }
    }
}
