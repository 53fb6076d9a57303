/*
 * Describes each map style for the lobby: which expansion it needs, its localized name and
 * description, and whether it can be picked now. The expansion number is parsed from the enum
 * name's prefix, and Game.GetExpansionStatus then decides between localized text and the raw enum
 * name marked with an asterisk. Text and Description are fixed at construction, while IsEnabled
 * asks for the expansion status again on each read. Initialize builds entries for values 0 to 23
 * and registers each in List and Dictionary.
 */
using System;
using System.Collections.Generic;

public class MapStyleEntry
{
	public MapStyleEntry(MapStyle Style)
	{
		this.Style = Style;
		string text = this.Style.ToString();
		// For a name like EXP3_Grid, splitting on '_' gives "EXP3", removing "EXP" leaves "3", and
		// that number is cast to Expansion. Names without the prefix keep AssociatedExpansion at
		// 0.
		if (text.StartsWith("EXP"))
		{
			this.AssociatedExpansion = (Expansion)Convert.ToInt32(text.Split(new char[]
			{
				'_'
			})[0].Replace("EXP", string.Empty));
		}
		// Styles tied to expansion 0 skip the status query and count as Available.
		ExpansionsStatus expansionStatus = ExpansionsStatus.Available;
		if ((int)this.AssociatedExpansion != 0)
		{
			expansionStatus = Game.GetExpansionStatus(this.AssociatedExpansion);
		}
		// A status with a nonzero numeric value gets localized text; a zero status takes the else
		// branch below.
		if ((int)expansionStatus != 0)
		{
			this.Text = Language.CurrentMapStyles.GetValue(text);
			switch (this.Style)
			{
			case MapStyle.Simple:
				this.Description = Language.Current.GetValue("NMapSimple");
				break;
			case MapStyle.Simple_Hubs:
				this.Description = Language.Current.GetValue("NMapSimpleHubs");
				break;
			case MapStyle.Realistic:
				this.Description = Language.Current.GetValue("NMapReal");
				break;
			case MapStyle.Realistic_Hubs:
				this.Description = Language.Current.GetValue("NMapRealHubs");
				break;
			case MapStyle.EXP1_Tree:
				this.Description = Language.Current.GetValue("NMapTree");
				break;
			case MapStyle.EXP1_Spokes:
				this.Description = Language.Current.GetValue("NMapSpokes");
				break;
			case MapStyle.EXP1_Snake:
				this.Description = Language.Current.GetValue("NMapSnake");
				break;
			case MapStyle.EXP1_Vines:
				this.Description = Language.Current.GetValue("NMapVines");
				break;
			case MapStyle.EXP1_Lattice:
				this.Description = Language.Current.GetValue("NMapLattice");
				break;
			case MapStyle.EXP2_ConcentricCircles:
				this.Description = Language.Current.GetValue("NMapConcentricCircles");
				break;
			case MapStyle.EXP2_XShaped:
				this.Description = Language.Current.GetValue("NMapXShaped");
				break;
			case MapStyle.EXP3_Grid:
				this.Description = Language.Current.GetValue("NMapGrid");
				break;
			case MapStyle.EXP3_Crosshatch:
				this.Description = Language.Current.GetValue("NMapCrosshatch");
				break;
			case MapStyle.EXP3_MazeRecursiveBacktracker:
				this.Description = Language.Current.GetValue("NMapMazeRecursiveBacktracker");
				break;
			case MapStyle.EXP3_MazeRecursiveBacktrackerEasy:
				this.Description = Language.Current.GetValue("NMapMazeRecursiveBacktrackerEasy");
				break;
			case MapStyle.EXP3_MazeRecursiveBacktrackerAngled:
				this.Description = Language.Current.GetValue("NMapMazeRecursiveBacktrackerAngled");
				break;
			case MapStyle.EXP3_MazeRecursiveBacktrackerAngledEasy:
				this.Description = Language.Current.GetValue("NMapMazeRecursiveBacktrackerAngledEasy");
				break;
			case MapStyle.EXP3_MazePrims:
				this.Description = Language.Current.GetValue("NMapMazePrims");
				break;
			case MapStyle.EXP3_MazePrimsAngled:
				this.Description = Language.Current.GetValue("NMapMazePrimsAngled");
				break;
			case MapStyle.EXP4_ClustersSimple:
				this.Description = Language.Current.GetValue("NClustersSimple");
				break;
			case MapStyle.EXP4_ClustersMicrocosm:
				this.Description = Language.Current.GetValue("NClustersMicrocosm");
				break;
			case MapStyle.EXP5_Pie:
				this.Description = Language.Current.GetValue("NMapPie");
				break;
			case MapStyle.EXP5_Honeycomb:
				this.Description = Language.Current.GetValue("NMapHoneycomb");
				break;
			case MapStyle.EXP6_Cookie:
				this.Description = Language.Current.GetValue("NMapCookie");
				break;
			// A style with no description key of its own reuses its localized name as the
			// description.
			default:
				this.Description = this.Text;
				break;
			}
		}
		else
		{
			// The raw enum name with an asterisk, e.g. "EXP5_Pie*", stands in for both fields.
			this.Text = text + "*";
			this.Description = text + "*";
		}
	}

	public static void Initialize()
	{
		// The bound 24 must be raised when MapStyle gains members, or the new ones get no entry.
		for (MapStyle mapStyle = MapStyle.Simple; (int)mapStyle < 24; mapStyle++)
		{
			MapStyleEntry mapStyleEntry = new MapStyleEntry(mapStyle);
			MapStyleEntry.List.Add(mapStyleEntry);
			MapStyleEntry.Dictionary.Add(mapStyle, mapStyleEntry);
		}
	}

	/// <summary>
	/// True for styles of expansion 0; other styles are enabled only while their expansion reports
	/// Available or TrialOnly, checked fresh on every read.
	/// </summary>
	public bool IsEnabled
	{
		get
		{
			if ((int)this.AssociatedExpansion != 0)
			{
				ExpansionsStatus expansionStatus = Game.GetExpansionStatus(this.AssociatedExpansion);
				return expansionStatus == ExpansionsStatus.Available || expansionStatus == ExpansionsStatus.TrialOnly;
			}
			return true;
		}
	}

	public override string ToString()
	{
		return this.Text;
	}

	public MapStyle Style;

	public Expansion AssociatedExpansion;

	public string Text;

	public string Description;

	public static readonly Dictionary<MapStyle, MapStyleEntry> Dictionary = new Dictionary<MapStyle, MapStyleEntry>();

	public static readonly List<MapStyleEntry> List = new List<MapStyleEntry>();
}
