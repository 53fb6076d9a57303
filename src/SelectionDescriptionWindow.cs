/*
 * Lists the current selection grouped by unit type, one row per type showing its short name,
 * count, average health percent and lowest health percent, and lets a click narrow the selection.
 * Each SubclassPreRender pass rebuilds three static dictionaries from Game.Instance.selectedObjs,
 * sorts their keys and hands them to the button set; the display delegate then reads those same
 * dictionaries when it builds each row's text. PerformPreGUILogic decides visibility.
 * SubclassPreRender also resizes the window and anchors it to the bottom edge of the screen.
 */
using System.Collections.Generic;
using Zenmevel.Universal;

public class SelectionDescriptionWindow : AbstractZenmevelWindow {

	public const int LINE_HEIGHT = 16;

	/// <summary>
	/// Row cap before the list stops growing and scrolls: 30 rows of 16 pixels gives a maximum list
	/// height of 480.
	/// </summary>
	private const int MAX_TYPES_WITHOUT_SCROLLING = 30;

	private ZenmevelButtonSet<ForegroundUnitType> buttonSet;

	private int maxButtonSetHeight;



	private SelectionDescriptionWindow() : base( WindowOrderTier.Bottom ) {
		IsPaletteStyleWindow = true;
		AllowsDragging = false;
	}
	/// <summary>
	/// Single shared instance; the constructor is private, so this is the only way to reach the
	/// window.
	/// </summary>
	public static SelectionDescriptionWindow Instance = new SelectionDescriptionWindow();
	private static readonly ZenmevelCharacterBuffer tempBuffer = new ZenmevelCharacterBuffer();
	/// <summary>
	/// These per-type tallies are shared between SubclassPreRender, which fills them, and the
	/// display delegate, which reads them; a type missing here is drawn with its name only.
	/// </summary>
	private static readonly Dictionary<ForegroundUnitType, int> workingCountByUnitType = new Dictionary<ForegroundUnitType, int>();
	private static readonly Dictionary<ForegroundUnitType, FInt> workingTotalHealthByUnitType = new Dictionary<ForegroundUnitType, FInt>();
	private static readonly Dictionary<ForegroundUnitType, int> workingMinimumHealthByUnitType = new Dictionary<ForegroundUnitType, int>();
	private static readonly List<ForegroundUnitType> tempKeysList = new List<ForegroundUnitType>();








	/// <summary>
	/// Emptying the items and tallies keeps unit types from a previous game from being drawn or
	/// looked up.
	/// </summary>
	protected override void SubclassReinitializeForNewGame() {
		if ( this.buttonSet != null ) {
			this.buttonSet.ClearItems();
		}
		if ( SelectionDescriptionWindow.tempKeysList != null ) {
			SelectionDescriptionWindow.tempKeysList.Clear();
		}
		SelectionDescriptionWindow.workingCountByUnitType.Clear();
		SelectionDescriptionWindow.workingTotalHealthByUnitType.Clear();
		SelectionDescriptionWindow.workingMinimumHealthByUnitType.Clear();
	}
	protected override void SubclassInit() {
		this.ToolbarTextFont = FontType.BlackSmall;
		this.ToolbarText = Language.WindowHeader_Selection;
		this.maxButtonSetHeight = LINE_HEIGHT * SelectionDescriptionWindow.MAX_TYPES_WITHOUT_SCROLLING;
		// The list is 200 wide and starts with no items; SubclassPreRender supplies them.
		this.buttonSet = AddButtonSet<ForegroundUnitType>( 200, this.maxButtonSetHeight, LINE_HEIGHT, null, //no new items to set yet
			delegate( ForegroundUnitType ClickedItem, bool IsDoubleClick ) {
				//clicked
				if ( Game.Instance == null || Game.Instance.selectedObjs == null ) {
					return;
				}
				// Ctrl-click deselects every unit of the clicked type. Shift-click keeps only
				// units sharing its ShipType. A plain click keeps only units of exactly that type.
				// Deselection is done by clearing IsSelectedNonSim.
				foreach ( ForegroundObject obj in Game.Instance.selectedObjs ) {
					if ( Game.Instance.ActiveKeyBinds[ (int)KeyBind.Ctrl ] ) {
						if ( obj.UnitData == ClickedItem ) {
							obj.IsSelectedNonSim = false;
						}
					} else if ( Game.Instance.ActiveKeyBinds[ (int)KeyBind.Shift ] ) {
						if ( obj.UnitData.Immutable.ShipType != ClickedItem.Immutable.ShipType ) {
							obj.IsSelectedNonSim = false;
						}
					} else {
						if ( obj.UnitData != ClickedItem ) {
							obj.IsSelectedNonSim = false;
						}
					}
				}
			}, delegate( ForegroundUnitType ItemToDisplay ) {
				//display
				ZenmevelGUIContent content = ZenmevelGUIContent.GetNextFree();
				// Produces text such as "name x3  85%/60%", meaning count, average percent and
				// lowest percent.
				if ( SelectionDescriptionWindow.workingCountByUnitType.ContainsKey( ItemToDisplay ) ) {
					SelectionDescriptionWindow.tempBuffer.Clear();
					FInt count = SelectionDescriptionWindow.workingCountByUnitType[ ItemToDisplay ];
					// Dividing a health value by one hundredth of MaxHealth yields a percentage;
					// for example, MaxHealth 2000 gives a divisor of 20.
					FInt maxHealthRoundedTo100PercentageCeil = ( (FInt)ItemToDisplay.MaxHealth ) / 100;
					// Only a MaxHealth of zero or less reaches this branch, and it would otherwise
					// divide by zero.
					if ( maxHealthRoundedTo100PercentageCeil <= 0 ) {
						maxHealthRoundedTo100PercentageCeil = Mat.One; //can't ever be zero
					}
					// Example: three units totalling 5100 health with MaxHealth 2000 give 1700 /
					// 20 = 85 percent.
					FInt averagePercentHealth = ( SelectionDescriptionWindow.workingTotalHealthByUnitType[ ItemToDisplay ] / count ) / maxHealthRoundedTo100PercentageCeil;
					FInt lowestPercentHealth = SelectionDescriptionWindow.workingMinimumHealthByUnitType[ ItemToDisplay ] / maxHealthRoundedTo100PercentageCeil;
					SelectionDescriptionWindow.tempBuffer.Add( ItemToDisplay.Immutable.ShortName ).Add( " x" ).Add( count.IntValue ).Add( "  " ).Add( averagePercentHealth.IntValue ).Add( "%/" ).Add( lowestPercentHealth.IntValue ).Add( "%" );
					content.Text = SelectionDescriptionWindow.tempBuffer.ToString();
				} else {
					content.Text = ItemToDisplay.Immutable.ShortName;
				}
				content.TextFont = FontType.SmallInfo;
				return content;
			} );
		this.buttonSet.AlwaysShowScrollbar = false;
		// Every row uses the same custom skin style.
		this.buttonSet.SetGetGUIStyleForItemDelegate( delegate( ForegroundUnitType obj ) {
			return MainCameraLogic.Instance.CurrentSkin.customStyles[1];
		} );
		SetFromControls();
	}
	public override void PerformPreGUILogic() {
		// Hidden with no game, in the lobby, at game start, with an empty or null selection, while
		// a HUD-suppressing window is open, or in galaxy view.
		if ( Game.Instance == null || Game.Instance.InLobby || Game.Instance.RunStatus == RunStatus.GameStart || Game.Instance.selectedObjs == null
			|| Game.Instance.selectedObjs.Count == 0 || ZenmevelGUIManager.Instance.GetHasOpenGameHUDSuppressingWindow() || Game.Instance.ShowGalaxyView ) {
			ShouldBeDrawnNextGUIFrame = false;
		} else {
			ShouldBeDrawnNextGUIFrame = true;
		}
	}
	protected override bool SubclassPreRender() {
		// The header is followed by the total number of selected objects, not the number of types.
		this.ToolbarText    = Language.WindowHeader_Selection + Game.Instance.selectedObjs.Count;
		SelectionDescriptionWindow.workingCountByUnitType.Clear();
		SelectionDescriptionWindow.workingTotalHealthByUnitType.Clear();
		SelectionDescriptionWindow.workingMinimumHealthByUnitType.Clear();
		// One pass seeds each type on its first occurrence, then adds to the count and total and
		// lowers the minimum for later ones.
		foreach ( ForegroundObject obj in Game.Instance.selectedObjs ) {
			if ( !SelectionDescriptionWindow.workingCountByUnitType.ContainsKey( obj.UnitData ) ) {
				SelectionDescriptionWindow.workingCountByUnitType[ obj.UnitData ] = 1;
			} else {
				SelectionDescriptionWindow.workingCountByUnitType[ obj.UnitData ]++;
			}
			if ( !SelectionDescriptionWindow.workingTotalHealthByUnitType.ContainsKey( obj.UnitData ) ) {
				SelectionDescriptionWindow.workingTotalHealthByUnitType[ obj.UnitData ] = obj.Health;
			} else {
				SelectionDescriptionWindow.workingTotalHealthByUnitType[ obj.UnitData ] += obj.Health;
			}
			if ( !SelectionDescriptionWindow.workingMinimumHealthByUnitType.ContainsKey( obj.UnitData ) ) {
				SelectionDescriptionWindow.workingMinimumHealthByUnitType[ obj.UnitData ] = obj.Health;
			} else if ( SelectionDescriptionWindow.workingMinimumHealthByUnitType[ obj.UnitData ] > obj.Health ) {
				SelectionDescriptionWindow.workingMinimumHealthByUnitType[ obj.UnitData ] = obj.Health;
			}
		}
		SelectionDescriptionWindow.tempKeysList.Clear();
		SelectionDescriptionWindow.tempKeysList.AddRange( SelectionDescriptionWindow.workingCountByUnitType.Keys );
		// Orders by ship type name, then ship level, then type name, so related types sit
		// together.
		SelectionDescriptionWindow.tempKeysList.Sort( delegate( ForegroundUnitType Left, ForegroundUnitType Right ) {
			if ( Left.Immutable.ShipType != Right.Immutable.ShipType ) {
				return Left.Immutable.ShipTypeName.CompareTo( Right.Immutable.ShipTypeName );
			} else if ( Left.Immutable.ShipLevel != Right.Immutable.ShipLevel ) {
				return Left.Immutable.ShipLevel.CompareTo( Right.Immutable.ShipLevel );
			} else if ( Left.Immutable.Type != Right.Immutable.Type ) {
				return Left.Immutable.TypeName.CompareTo( Right.Immutable.TypeName );
			}
			return 0; //no need for a tiebreaker, since we just need matches to be adjacent to one another
		} );
		buttonSet.SetItems( SelectionDescriptionWindow.tempKeysList );
		// Height follows the row count, for example 5 types give 80 pixels, up to the 480 cap,
		// after which the list scrolls.
		if ( SelectionDescriptionWindow.tempKeysList.Count >= SelectionDescriptionWindow.MAX_TYPES_WITHOUT_SCROLLING ) {
			buttonSet.SetHeight( this.maxButtonSetHeight );
		} else {
			buttonSet.SetHeight( SelectionDescriptionWindow.tempKeysList.Count * SelectionDescriptionWindow.LINE_HEIGHT );
		}
		// This runs before positioning because both SetPosition calls use Bounds.width and
		// Bounds.height.
		SetFromControls();
		// Sits 15 pixels left of the planetary summary window when it is shown, otherwise in the
		// bottom-right corner; both keep a 10 pixel bottom margin.
		if ( PlanetarySummaryWindow.Instance.ShouldBeDrawnNextGUIFrame ) {
			SetPosition( PlanetarySummaryWindow.Instance.Bounds.x - Bounds.width - 15, Game.Instance.ActualHeight - Bounds.height - 10 );
		} else {
			SetPosition( Game.Instance.ActualWidth - Bounds.width - 10, Game.Instance.ActualHeight - Bounds.height - 10 );
		}
			
		return true;
	}
}
