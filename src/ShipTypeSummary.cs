/*
 * Keeps a per-group tally of unit types (mine, enemy, allied and mine elsewhere) and draws it as
 * one icon button with a count label. Callers fill it through the Add methods, which share one
 * table of up to 100 type slots. Reset zeroes the counts but keeps the slot order and the Max
 * totals. RenderSelf reads the totals, the Max totals and game selection state to pick a cached
 * texture and a label. Textures are built lazily by the nested image classes and shared by every
 * instance through static arrays keyed by unit type or control group number.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenmevel.Universal;

public class ShipTypeSummary : IBoundedSelfRenderer
{
	private const int MAX_FOREGROUND_OBJECT_TYPES_PER_SUMMARY = 100;
	public static int HALF_HEIGHT = 12;

	/// <summary>
	/// Planet of the most recent object passed to any Add or SetTypePresent call; it stays -1 until
	/// an added object has a cold storage or current planet.
	/// </summary>
	public int PlanetNumberOfLastAdd = -1;

	public ForegroundUnitType LocalPlayerUnitData;

	public ForegroundObject GlobalProtoType;

	/// <summary>
	/// Slot table shared by all the per-type arrays below: index i of each count array belongs to
	/// the type stored here at i. Slots are claimed in order, and the first slot holding None ends
	/// every search.
	/// </summary>
	public ForegroundObjectType[] foregroundObjectTypes = new ForegroundObjectType[100];

	/// <summary>
	/// Presence flags set by SetTypePresent and cleared by ClearObjectTypePresence, separate from
	/// the counts.
	/// </summary>
	private bool[] objectTypes = new bool[100];

	private int[] objectTypeMyCounts = new int[100];

	private int[] objectTypeElsewhereCounts = new int[100];

	private int[] objectTypeEnemyCounts = new int[100];

	private int[] objectTypeAlliesCounts = new int[100];

	public bool HasMySinceReset;

	public bool HasAllySinceReset;

	public bool HasEnemySinceReset;

	public bool HasElsewhereSinceReset;

	private int totalMy;

	/// <summary>
	/// Highest TotalMy ever set; the TotalMy setter only raises it and Reset does not lower it, so
	/// RenderSelf keeps using the My textures after the count drops to zero.
	/// </summary>
	public int MaxTotalMy;

	private int totalEnemy;

	public int MaxTotalEnemy;

	private int totalAllies;

	public int MaxTotalAllies;

	public int LastHadGameSecond;

	public int LastRenderGameSecond;

	public int GroupIdentifierNumber;
	public int ControlGroupNumber = -1;
	public int GroupAllegianceType;
	public bool IsControlGroup;

	/// <summary>
	/// Not assigned anywhere in this class.
	/// </summary>
	public List<ForegroundUnitType> unitTypes;

	private GUIStyle style;

	/// <summary>
	/// Texture cache shared by all instances and indexed by unit type, so the type value must stay
	/// below 2291.
	/// </summary>
	private static ShipTypeSummary.SummaryTypeImage[] typeTextures = new ShipTypeSummary.SummaryTypeImage[2291];

	/// <summary>
	/// Texture cache indexed by control group number, so only numbers 0 through 10 fit.
	/// </summary>
	private static ShipTypeSummary.SummaryGroupImage[] groupTextures = new ShipTypeSummary.SummaryGroupImage[11];

	/// <summary>
	/// Builds a summary for one unit type, with the prototype from the database and the local
	/// player's data for that type.
	/// </summary>
	public ShipTypeSummary(ForegroundObjectType Type, int GroupIdentifierNumber, int GroupAllegianceType)
	{
		ForegroundObjectType type = Type;
		// GlobalProtoType stays null when the database has no prototype, and RenderSelf then draws
		// only the plain inner image.
		if (DatabaseContent.FgPrototypes[(int)type] != null)
		{
			this.GlobalProtoType = DatabaseContent.FgPrototypes[(int)type];
		}
		Player localPlayer = Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);
		// The local player's per-type data is indexed by the same type value as the prototype
		// table.
		if (localPlayer.UnitTypes != null)
		{
			this.LocalPlayerUnitData = localPlayer.UnitTypes[(int)type];
		}
		this.GroupIdentifierNumber = GroupIdentifierNumber;
		this.GroupAllegianceType = GroupAllegianceType;
		this.style = MainCameraLogic.Instance.CurrentSkin.customStyles[(int)CustomStyle.PlanetaryButton];
	}

	/// <summary>
	/// Builds a summary for a control group instead of a unit type.
	/// </summary>
	public ShipTypeSummary(int ControlGroupNumber, int GroupIdentifierNumber, int GroupAllegianceType)
	{
		this.GroupIdentifierNumber = GroupIdentifierNumber;
		this.ControlGroupNumber = ControlGroupNumber;
		this.GroupAllegianceType = GroupAllegianceType;
		// Both branches borrow the Cannon1 prototype so that GlobalProtoType and
		// LocalPlayerUnitData are non-null and RenderSelf gets past its early exit. Only number 10
		// leaves IsControlGroup false, which keeps its label drawn like a control group's but lets
		// it skip the control group check elsewhere.
		switch (this.ControlGroupNumber)
		{
		default:
			this.IsControlGroup = true;
			this.GlobalProtoType = DatabaseContent.FgPrototypes[(int)ForegroundObjectType.Cannon1];
			this.LocalPlayerUnitData = this.GlobalProtoType.UnitData;
			break;
		case 10:
			this.GlobalProtoType = DatabaseContent.FgPrototypes[(int)ForegroundObjectType.Cannon1];
			this.LocalPlayerUnitData = this.GlobalProtoType.UnitData;
			break;
		}
		this.style = MainCameraLogic.Instance.CurrentSkin.customStyles[(int)CustomStyle.PlanetaryButton];
	}

	/// <summary>
	/// Marks the object's type as present without changing any count, claiming a new slot if the
	/// type is not yet listed.
	/// </summary>
	public void SetTypePresent(ForegroundObject obj)
	{
		// A cold storage planet takes precedence over the current planet; if both are null the
		// last planet number is left unchanged.
		if (obj.ColdStoragePlanet != null)
		{
			this.PlanetNumberOfLastAdd = obj.ColdStoragePlanet.PlanetNumber;
		}
		else if (obj.CurrentPlanet != null)
		{
			this.PlanetNumberOfLastAdd = obj.CurrentPlanet.PlanetNumber;
		}

		// Walks the slots in order: a matching type is reused, otherwise the first None slot is
		// claimed. If all 100 slots hold other types, the object is ignored.
		for (int index = 0; index < this.foregroundObjectTypes.Length; ++index)
		{
			if (obj.UnitData.Immutable.Type == this.foregroundObjectTypes[index])
			{
				this.objectTypes[index] = true;

				break;
			}

			if (this.foregroundObjectTypes[index] == ForegroundObjectType.None)
			{
				this.foregroundObjectTypes[index] = obj.UnitData.Immutable.Type;
				this.objectTypes[index] = true;

				break;
			}
		}
	}

	/// <summary>
	/// Counts one enemy object under its type. For example, adding two objects of the same new type
	/// claims one slot and leaves its enemy count at 2 and TotalEnemy raised by 2.
	/// </summary>
	public void AddEnemy(ForegroundObject obj)
	{
		if (obj.ColdStoragePlanet != null)
		{
			this.PlanetNumberOfLastAdd = obj.ColdStoragePlanet.PlanetNumber;
		}
		else if (obj.CurrentPlanet != null)
		{
			this.PlanetNumberOfLastAdd = obj.CurrentPlanet.PlanetNumber;
		}

		for (int index = 0; index < this.foregroundObjectTypes.Length; ++index)
		{
			if (obj.UnitData.Immutable.Type == this.foregroundObjectTypes[index])
			{
				++this.objectTypeEnemyCounts[index];
				// Going through the TotalEnemy property, not the field, also updates
				// MaxTotalEnemy.
				++this.TotalEnemy;
				this.HasEnemySinceReset = true;

				return;
			}

			if (this.foregroundObjectTypes[index] == ForegroundObjectType.None)
			{
				this.foregroundObjectTypes[index] = obj.UnitData.Immutable.Type;
				// A newly claimed slot starts at 1 rather than being incremented, which also
				// overwrites any count left from before.
				this.objectTypeEnemyCounts[index] = 1;
				++this.TotalEnemy;
				this.HasEnemySinceReset = true;

				break;
			}
		}
	}

	/// <summary>
	/// Counts one of the local player's objects under its type, following the same slot search as
	/// AddEnemy.
	/// </summary>
	public void AddMy(ForegroundObject obj)
	{
		if (obj.ColdStoragePlanet != null)
		{
			this.PlanetNumberOfLastAdd = obj.ColdStoragePlanet.PlanetNumber;
		}
		else if (obj.CurrentPlanet != null)
		{
			this.PlanetNumberOfLastAdd = obj.CurrentPlanet.PlanetNumber;
		}

		for (int index = 0; index < this.foregroundObjectTypes.Length; ++index)
		{
			if (obj.UnitData.Immutable.Type == this.foregroundObjectTypes[index])
			{
				++this.objectTypeMyCounts[index];
				// Goes through TotalMy so MaxTotalMy and HasMySinceReset follow the new value.
				++this.TotalMy;
				this.HasMySinceReset = true;

				return;
			}

			if (this.foregroundObjectTypes[index] == ForegroundObjectType.None)
			{
				this.foregroundObjectTypes[index] = obj.UnitData.Immutable.Type;
				this.objectTypeMyCounts[index] = 1;
				++this.TotalMy;
				this.HasMySinceReset = true;

				break;
			}
		}
	}

	/// <summary>
	/// Counts one allied object under its type, following the same slot search as AddEnemy.
	/// </summary>
	public void AddAlly(ForegroundObject obj)
	{
		if (obj.ColdStoragePlanet != null)
		{
			this.PlanetNumberOfLastAdd = obj.ColdStoragePlanet.PlanetNumber;
		}
		else if (obj.CurrentPlanet != null)
		{
			this.PlanetNumberOfLastAdd = obj.CurrentPlanet.PlanetNumber;
		}

		for (int index = 0; index < this.foregroundObjectTypes.Length; ++index)
		{
			if (obj.UnitData.Immutable.Type == this.foregroundObjectTypes[index])
			{
				++this.objectTypeAlliesCounts[index];
				++this.TotalAllies;
				this.HasAllySinceReset = true;

				return;
			}

			if (this.foregroundObjectTypes[index] == ForegroundObjectType.None)
			{
				this.foregroundObjectTypes[index] = obj.UnitData.Immutable.Type;
				this.objectTypeAlliesCounts[index] = 1;
				++this.TotalAllies;
				this.HasAllySinceReset = true;

				break;
			}
		}
	}

	/// <summary>
	/// Counts one of the local player's objects that is elsewhere. Only the per-type elsewhere
	/// count and its flag change; no total or Max total is touched.
	/// </summary>
	public void AddMyElsewhere(ForegroundObject obj)
	{
		if (obj.ColdStoragePlanet != null)
		{
			this.PlanetNumberOfLastAdd = obj.ColdStoragePlanet.PlanetNumber;
		}
		else if (obj.CurrentPlanet != null)
		{
			this.PlanetNumberOfLastAdd = obj.CurrentPlanet.PlanetNumber;
		}

		for (int index = 0; index < this.foregroundObjectTypes.Length; ++index)
		{
			if (obj.UnitData.Immutable.Type == this.foregroundObjectTypes[index])
			{
				++this.objectTypeElsewhereCounts[index];
				this.HasElsewhereSinceReset = true;

				return;
			}

			if (this.foregroundObjectTypes[index] == ForegroundObjectType.None)
			{
				this.foregroundObjectTypes[index] = obj.UnitData.Immutable.Type;
				this.objectTypeElsewhereCounts[index] = 1;
				this.HasElsewhereSinceReset = true;

				break;
			}
		}
	}

	/// <summary>
	/// Clears the presence flags of the listed types and stops at the first free slot, so flags
	/// past it are left as they are.
	/// </summary>
	public void ClearObjectTypePresence()
	{
		for (int index = 0; index < this.foregroundObjectTypes.Length; ++index)
		{
			if (this.foregroundObjectTypes[index] == ForegroundObjectType.None)
			{
				break;
			}

			this.objectTypes[index] = false;
		}
	}

	/// <summary>
	/// Returns the enemy count for a type by scanning the listed slots; a type that was never added
	/// gives 0.
	/// </summary>
	public int GetEnemy(ForegroundObjectType type)
	{
		for (int index = 0; index < this.foregroundObjectTypes.Length; ++index)
		{
			if (this.foregroundObjectTypes[index] == ForegroundObjectType.None)
			{
				break;
			}

			if (this.foregroundObjectTypes[index] == type)
			{
				return this.objectTypeEnemyCounts[index];
			}
		}

		return 0;
	}

	/// <summary>
	/// Returns the count of the local player's objects for a type, or 0 if the type has no slot.
	/// </summary>
	public int GetMy(ForegroundObjectType type)
	{
		for (int index = 0; index < this.foregroundObjectTypes.Length; ++index)
		{
			if (this.foregroundObjectTypes[index] == ForegroundObjectType.None)
			{
				break;
			}

			if (this.foregroundObjectTypes[index] == type)
			{
				return this.objectTypeMyCounts[index];
			}
		}

		return 0;
	}

	/// <summary>
	/// Returns the allied count for a type, or 0 if the type has no slot.
	/// </summary>
	public int GetAlly(ForegroundObjectType type)
	{
		for (int index = 0; index < this.foregroundObjectTypes.Length; ++index)
		{
			if (this.foregroundObjectTypes[index] == ForegroundObjectType.None)
			{
				break;
			}

			if (this.foregroundObjectTypes[index] == type)
			{
				return this.objectTypeAlliesCounts[index];
			}
		}

		return 0;
	}

	/// <summary>
	/// Returns the elsewhere count for a type, or 0 if the type has no slot.
	/// </summary>
	public int GetElsewhere(ForegroundObjectType type)
	{
		for (int index = 0; index < this.foregroundObjectTypes.Length; ++index)
		{
			if (this.foregroundObjectTypes[index] == ForegroundObjectType.None)
			{
				break;
			}

			if (this.foregroundObjectTypes[index] == type)
			{
				return this.objectTypeElsewhereCounts[index];
			}
		}

		return 0;
	}

	/// <summary>
	/// Setting a positive value marks the summary as having held my units since the last Reset and
	/// raises MaxTotalMy if needed; setting 0 touches neither.
	/// </summary>
	public int TotalMy
	{
		get
		{
			return this.totalMy;
		}

		set
		{
			this.totalMy = value;
			if (value > 0)
			{
				this.HasMySinceReset = true;
			}

			if (value > this.MaxTotalMy)
			{
				this.MaxTotalMy = value;
			}
		}
	}

	/// <summary>
	/// Same bookkeeping as TotalMy, for enemy units.
	/// </summary>
	public int TotalEnemy
	{
		get
		{
			return this.totalEnemy;
		}

		set
		{
			this.totalEnemy = value;
			if (value > 0)
			{
				this.HasEnemySinceReset = true;
			}

			if (value > this.MaxTotalEnemy)
			{
				this.MaxTotalEnemy = value;
			}
		}
	}

	/// <summary>
	/// Same bookkeeping as TotalMy, for allied units.
	/// </summary>
	public int TotalAllies
	{
		get
		{
			return this.totalAllies;
		}

		set
		{
			this.totalAllies = value;
			if (value > 0)
			{
				this.HasAllySinceReset = true;
			}

			if (value > this.MaxTotalAllies)
			{
				this.MaxTotalAllies = value;
			}
		}
	}

	/// <summary>
	/// Zeroes all counts and flags but keeps the slot types, so a type added again reuses its old
	/// index.
	/// </summary>
	public void Reset()
	{
		for (int index = 0; index < 100; ++index)
		{
			this.objectTypes[index] = false;
			this.objectTypeMyCounts[index] = 0;
			this.objectTypeElsewhereCounts[index] = 0;
			this.objectTypeEnemyCounts[index] = 0;
			this.objectTypeAlliesCounts[index] = 0;
		}

		// Setting 0 through the properties leaves the Max totals unchanged and does not raise the
		// flags, which are then cleared explicitly below.
		this.TotalMy = 0;
		this.TotalEnemy = 0;
		this.TotalAllies = 0;
		this.HasElsewhereSinceReset = false;
		this.HasMySinceReset = false;
		this.HasAllySinceReset = false;
		this.HasEnemySinceReset = false;
	}

	public GUIStyle Style
	{
		get
		{
			return this.style;
		}
	}

	/// <summary>
	/// Draws the icon at a 4 pixel inset inside buttonRect and then the label. IsEnabled is not
	/// read.
	/// </summary>
	public void RenderSelf( Rect buttonRect, bool IsEnabled )
	{
		// Without prototype or unit data there is nothing to pick a texture from, so only the
		// plain inner image is drawn.
		if ( this == null || this.GlobalProtoType == null || this.LocalPlayerUnitData == null )
		{
			Game.Instance.renderer.DrawGUIImage( PlanetarySummary.Inner, buttonRect.xMin + 4, buttonRect.yMin + 4 );
			return;
		}

		// A summary is drawn dark unless the detail window is about to show this very summary or
		// another one of the same unit type.
		bool IsNonSelected = true;
		if ( PlanetarySummaryItemDetailWindow.Instance.ShouldBeDrawnNextGUIFrame && PlanetarySummaryItemDetailWindow.Instance.lastRenderedSummaryItem != null )
		{
			if ( PlanetarySummaryItemDetailWindow.Instance.lastRenderedSummaryItem == this )
				IsNonSelected = false;
			else if ( PlanetarySummaryItemDetailWindow.Instance.lastRenderedSummaryItem.GlobalProtoType != null && this.GlobalProtoType != null
				&& PlanetarySummaryItemDetailWindow.Instance.lastRenderedSummaryItem.GlobalProtoType.UnitData.Immutable.Type == this.GlobalProtoType.UnitData.Immutable.Type )
				IsNonSelected = false; //if the selected one, or another of the same type, don't show this one in dark
		}

		// An empty summary is not drawn dark unless a guide mark is being shown (ShowGuideForMark
		// of 0 or more).
		if ( IsNonSelected && this.TotalAllies == 0 && this.TotalEnemy == 0 && this.TotalMy == 0 && Game.Instance.ShowGuideForMark < 0 ) //if it is empty and not a guide, don't have a dark border
			IsNonSelected = false;

		Texture2D ToUse = null;
		// Control group summaries take their textures from groupTextures, building each number's
		// entry on first use.
		if ( this.ControlGroupNumber >= 0 )
		{
			if ( ShipTypeSummary.groupTextures[this.ControlGroupNumber] == null )
				ShipTypeSummary.groupTextures[this.ControlGroupNumber] = new SummaryGroupImage( this.ControlGroupNumber );
			SummaryGroupImage Check = ShipTypeSummary.groupTextures[this.ControlGroupNumber];

			// Number 10 always uses the bordered texture; other groups use it only when they hold
			// my units and their group is selected.
			bool IsSelected = ( ( this.TotalMy > 0 && Game.Instance.selectedObjControlGroups[this.ControlGroupNumber] ) //normal selected control group
				|| (this.ControlGroupNumber >= 10) );
			if ( IsSelected )
				ToUse = Check.ControlGroupBordered.FinalTexture;
			else
				ToUse = Check.ControlGroup.FinalTexture;
		}
		else
		{
			// The cache is keyed only by unit type, so the niche overlay and icon type of
			// whichever summary renders a type first are used for every later summary of that
			// type.
			if ( ShipTypeSummary.typeTextures[(int)this.GlobalProtoType.UnitData.Immutable.Type] == null )
				ShipTypeSummary.typeTextures[(int)this.GlobalProtoType.UnitData.Immutable.Type] = new SummaryTypeImage( this.GlobalProtoType.UnitData.Immutable.Animator.FarZoomImageSmall, this.GlobalProtoType.UnitData.Immutable.Animator.FarZoomBorderImageSmall, this.LocalPlayerUnitData.Immutable.NicheImageIsUnique ? this.LocalPlayerUnitData.Immutable.NicheImage : null, this.LocalPlayerUnitData.Immutable.SummaryIconType );
			SummaryTypeImage Check = ShipTypeSummary.typeTextures[(int)this.GlobalProtoType.UnitData.Immutable.Type];

			//going for priority
			//MY > Enemy > Allies > Empty
			if ( this.MaxTotalMy > 0 )
			{
				// Selection is looked up by the prototype's group identifier field. A dark summary
				// uses the High textures and a normal one the plain textures, each with or without
				// the border.
				bool IsSelected = Game.Instance.selectedObjIconsMy[this.GlobalProtoType.UnitData.Immutable.GroupIdentifierField];
				if ( IsNonSelected )
				{
					if ( IsSelected )
						ToUse = Check.MyBorderedHigh.FinalTexture;
					else
						ToUse = Check.MyHigh.FinalTexture;
				}
				else
				{
					if ( IsSelected )
						ToUse = Check.MyBordered.FinalTexture;
					else
						ToUse = Check.My.FinalTexture;
				}
			}
			else if ( this.MaxTotalEnemy > 0 )
			{
				// Enemy summaries have no bordered variant, so selection state is not read.
				if ( IsNonSelected )
					ToUse = Check.EnemyHigh.FinalTexture;
				else
					ToUse = Check.Enemy.FinalTexture;
			}
			else if ( this.MaxTotalAllies > 0 )
			{
				// Allied summaries read their own selection array but choose textures the same way
				// as My.
				bool IsSelected = Game.Instance.selectedObjIconsAllies[this.GlobalProtoType.UnitData.Immutable.GroupIdentifierField];
				if ( IsNonSelected )
				{
					if ( IsSelected )
						ToUse = Check.AlliesBorderedHigh.FinalTexture;
					else
						ToUse = Check.AlliesHigh.FinalTexture;
				}
				else
				{
					if ( IsSelected )
						ToUse = Check.AlliesBordered.FinalTexture;
					else
						ToUse = Check.Allies.FinalTexture;
				}
			}
			else
			{
				if ( IsNonSelected )
					ToUse = Check.EmptyHigh.FinalTexture;
				else
					ToUse = Check.Empty.FinalTexture;
			}
		}

		// Any texture picked above is non-null only if its ManyLayerTexture produced a final
		// texture; otherwise the icon is skipped and only the label is drawn.
		if ( ToUse != null )
			Game.Instance.renderer.DrawGUITexture( ToUse, buttonRect.xMin + 4, buttonRect.yMin + 4 );

		//toss text on it
		string LabelText = string.Empty;
		Color LabelColor;
		bool IsExtraSmall = false;
		// While the comparison overlay key is held over an object, the label shows a matchup
		// against that object instead of a count.
		if ( Game.Instance.ActiveKeyBinds[(int)KeyBind.ShowReferenceComparisonsOverlay] && Game.Instance.objectWithCursorOver != null )
		{
			// Control groups and group identifier 10 get an empty white label in this mode.
			if ( !this.IsControlGroup && this.GroupIdentifierNumber != 10 && this.GlobalProtoType != null )
			{
				// The comparison is capacity against capacity while the DPS sort key is held,
				// otherwise one against one.
				InGameStatsWindow.ReferenceCombatMatchupLineItem Match = InGameStatsWindow.ReferenceCombatMatchupLineItem.Create( GlobalProtoType.UnitData, Game.Instance.objectWithCursorOver.UnitData, Game.Instance.ActiveKeyBinds[(int)KeyBind.HighlightDPSComparisonSort] ? InGameStatsWindow.ReferenceComparisonType.CapVsCap : InGameStatsWindow.ReferenceComparisonType.OneVsOne );
				LabelText = Language.Current.GetValue( "ReferenceComparisonResultType_" + Match.ResultType );
				// When a magnitude is present it is added as a whole percentage on a second line,
				// and IsExtraSmall lifts the text 13 pixels so both lines fit.
				if ( Match.ResultMagnitude != Mat.NegativeOne )
				{
					IsExtraSmall = true;
					LabelText = LabelText + "\n" + Match.ResultMagnitude.ToDoubleNonSim().ToString( "0" ) + "%";
				}
				// Win is blue and Loss red; every other result is yellow.
				switch ( Match.ResultType )
				{
					case InGameStatsWindow.ReferenceComparisonResultType.Win:
						LabelColor = ColorMath.Blue;
						break;
					case InGameStatsWindow.ReferenceComparisonResultType.Loss:
						LabelColor = ColorMath.Red;
						break;
					default:
						LabelColor = ColorMath.AlliesYellow;
						break;
				}
			}
			else //control group, or showing 'home' 
			{
				LabelText = string.Empty;
				LabelColor = ColorMath.White;
			}
		}
		else if ( Game.Instance.ShowGuideForMark >= 1 && this.GlobalProtoType != null )
		{
			// With a guide mark of 1 or more, the label shows that mark's level string and colour,
			// indexed by the mark value.
			LabelText = ForegroundObject.ShipLevelStrings[Game.Instance.ShowGuideForMark];
			LabelColor = ForegroundObject.ShipLevelColors[Game.Instance.ShowGuideForMark];
		}
		else if ( this.TotalMy > 0 )
		{
			// Counts use a thousands separator, so 1234 shows as "1,234"; my count wins over
			// enemy, and enemy over allies.
			LabelText = this.TotalMy.ToString( "#,##0" );
			LabelColor = ColorMath.YouBlue;
		}
		else if ( this.TotalEnemy > 0 )
		{
			LabelText = this.TotalEnemy.ToString( "#,##0" );
			LabelColor = ColorMath.EnemyRed;
		}
		else if ( this.TotalAllies > 0 )
		{
			LabelText = this.TotalAllies.ToString( "#,##0" );
			LabelColor = ColorMath.AlliesYellow;
		}
		else
		{
			// LabelText stays empty here, so only the colour needs setting.
			LabelColor = ColorMath.White;
		}

		// The text starts 37 pixels below the button top, or 24 pixels when the two-line
		// comparison label is shown.
		ZenmevelGUIManager.Instance.DrawTextViaRenderer( new Rect( buttonRect.x + 4, buttonRect.y + 44 - 7 + ( IsExtraSmall ? -13 : 0 ),
			buttonRect.width - 4, buttonRect.height ), LabelText, FontType.TinyBold, true, false, LabelColor );
	}

	/// <summary>
	/// Holds all twelve textures for one unit type: six plain and six High versions, for My, Allies
	/// and Enemy (each with a border variant except Enemy) and Empty.
	/// </summary>
	public class SummaryTypeImage
	{
		public ManyLayerTexture My;
		public ManyLayerTexture MyBordered;
		public ManyLayerTexture Allies;
		public ManyLayerTexture AlliesBordered;
		public ManyLayerTexture Enemy;
		public ManyLayerTexture Empty;

		public ManyLayerTexture MyHigh;
		public ManyLayerTexture MyBorderedHigh;
		public ManyLayerTexture AlliesHigh;
		public ManyLayerTexture AlliesBorderedHigh;
		public ManyLayerTexture EnemyHigh;
		public ManyLayerTexture EmptyHigh;

		/// <summary>
		/// Builds every variant from the same icon, border and optional overlay, changing only the
		/// inner background image, the back colour and the border colour.
		/// </summary>
		public SummaryTypeImage( IGameImage IconImage, IGameImage BorderImage, IGameImage OverlayImage, SummaryIconType IconType )
		{
			int OverlayLeft = 0;
			int OverlayTop = 0;
			// The overlay is centred on a 32 pixel width and placed from 32 down; a size 8 overlay
			// gets left 12 and top 34, a size 16 overlay left 8 and top 32.
			if ( OverlayImage != null )
			{
				OverlayLeft = 16 - ( OverlayImage.DesiredImageSize / 2 );
				OverlayTop = 32 + ( OverlayImage.DesiredImageSize == 8 ? 2 : 0 );
			}

			Color BackColor = ColorMath.YouBlue;
			TextureLayerType BackerLayer = TextureLayerType.Diffuse;
			bool AndForegroundLayerZero = false;
			this.My = ManyLayerTexture.CreateQuadLayerMinusZero( GetIconTypeImage( IconType, true, false, false ), IconImage, BorderImage, OverlayImage, //return image, image, border, overlay
				BackColor, ColorMath.PlanetarySummaryBorder, ColorMath.White, //IB, IO, OO
				BackerLayer, TextureLayerType.CopyOver, TextureLayerType.CopyOver, 0.5f, 0, 0, false, AndForegroundLayerZero, false, OverlayLeft, OverlayTop );
			// Bordered variants differ from the plain ones only by YellowFull in place of
			// PlanetarySummaryBorder as the second colour.
			this.MyBordered = ManyLayerTexture.CreateQuadLayerMinusZero( GetIconTypeImage( IconType, true, false, false ), IconImage, BorderImage, OverlayImage, //return image, image, border, overlay
				BackColor, ColorMath.YellowFull, ColorMath.White, //IB, IO, OO
				BackerLayer, TextureLayerType.CopyOver, TextureLayerType.CopyOver, 0.5f, 0, 0, false, AndForegroundLayerZero, false, OverlayLeft, OverlayTop );
			this.Allies = ManyLayerTexture.CreateQuadLayerMinusZero( GetIconTypeImage( IconType, false, false, false ), IconImage, BorderImage, OverlayImage, //return image, image, border, overlay
				ColorMath.AlliesYellow, ColorMath.PlanetarySummaryBorder, ColorMath.White, //IB, IO, OO
				BackerLayer, TextureLayerType.CopyOver, TextureLayerType.CopyOver, 0.5f, 0, 0, false, AndForegroundLayerZero, false, OverlayLeft, OverlayTop );
			this.AlliesBordered = ManyLayerTexture.CreateQuadLayerMinusZero( GetIconTypeImage( IconType, false, false, false ), IconImage, BorderImage, OverlayImage, //return image, image, border, overlay
				ColorMath.AlliesYellow, ColorMath.YellowFull, ColorMath.White, //IB, IO, OO
				BackerLayer, TextureLayerType.CopyOver, TextureLayerType.CopyOver, 0.5f, 0, 0, false, AndForegroundLayerZero, false, OverlayLeft, OverlayTop );
			this.Enemy = ManyLayerTexture.CreateQuadLayerMinusZero( GetIconTypeImage( IconType, false, true, false ), IconImage, BorderImage, OverlayImage, //return image, image, border, overlay
				ColorMath.EnemyRed, ColorMath.PlanetarySummaryBorder, ColorMath.White, //IB, IO, OO
				BackerLayer, TextureLayerType.CopyOver, TextureLayerType.CopyOver, 0.5f, 0, 0, false, AndForegroundLayerZero, false, OverlayLeft, OverlayTop );
			// Empty uses CopyOver for the backer layer and 0 in place of 0.5f, unlike the coloured
			// variants.
			this.Empty = ManyLayerTexture.CreateQuadLayerMinusZero( GetIconTypeImage( IconType, false, false, false ), IconImage, BorderImage, OverlayImage, //return image, image, border, overlay
				ColorMath.White, ColorMath.PlanetarySummaryBorder, ColorMath.White, //IB, IO, OO
				TextureLayerType.CopyOver, TextureLayerType.CopyOver, TextureLayerType.CopyOver, 0, 0, 0, false, AndForegroundLayerZero, false, OverlayLeft, OverlayTop );

			this.MyHigh = ManyLayerTexture.CreateQuadLayerMinusZero( GetIconTypeImage( IconType, true, false, true ), IconImage, BorderImage, OverlayImage, //return image, image, border, overlay
				BackColor, ColorMath.PlanetarySummaryBorder, ColorMath.White, //IB, IO, OO
				BackerLayer, TextureLayerType.CopyOver, TextureLayerType.CopyOver, 0.5f, 0, 0, false, AndForegroundLayerZero, false, OverlayLeft, OverlayTop );
			this.MyBorderedHigh = ManyLayerTexture.CreateQuadLayerMinusZero( GetIconTypeImage( IconType, true, false, true ), IconImage, BorderImage, OverlayImage, //return image, image, border, overlay
				BackColor, ColorMath.YellowFull, ColorMath.White, //IB, IO, OO
				BackerLayer, TextureLayerType.CopyOver, TextureLayerType.CopyOver, 0.5f, 0, 0, false, AndForegroundLayerZero, false, OverlayLeft, OverlayTop );
			this.AlliesHigh = ManyLayerTexture.CreateQuadLayerMinusZero( GetIconTypeImage( IconType, false, false, true ), IconImage, BorderImage, OverlayImage, //return image, image, border, overlay
				ColorMath.AlliesYellow, ColorMath.PlanetarySummaryBorder, ColorMath.White, //IB, IO, OO
				BackerLayer, TextureLayerType.CopyOver, TextureLayerType.CopyOver, 0.5f, 0, 0, false, AndForegroundLayerZero, false, OverlayLeft, OverlayTop );
			this.AlliesBorderedHigh = ManyLayerTexture.CreateQuadLayerMinusZero( GetIconTypeImage( IconType, false, false, true ), IconImage, BorderImage, OverlayImage, //return image, image, border, overlay
				ColorMath.AlliesYellow, ColorMath.YellowFull, ColorMath.White, //IB, IO, OO
				BackerLayer, TextureLayerType.CopyOver, TextureLayerType.CopyOver, 0.5f, 0, 0, false, AndForegroundLayerZero, false, OverlayLeft, OverlayTop );
			this.EnemyHigh = ManyLayerTexture.CreateQuadLayerMinusZero( GetIconTypeImage( IconType, false, true, true ), IconImage, BorderImage, OverlayImage, //return image, image, border, overlay
				ColorMath.EnemyRed, ColorMath.PlanetarySummaryBorder, ColorMath.White, //IB, IO, OO
				BackerLayer, TextureLayerType.CopyOver, TextureLayerType.CopyOver, 0.5f, 0, 0, false, AndForegroundLayerZero, false, OverlayLeft, OverlayTop );
			// With IsMy and IsEnemy both false, GetIconTypeImage gives EmptyHigh the same allied
			// inner image as AlliesHigh.
			this.EmptyHigh = ManyLayerTexture.CreateQuadLayerMinusZero( GetIconTypeImage( IconType, false, false, true ), IconImage, BorderImage, OverlayImage, //return image, image, border, overlay
				ColorMath.White, ColorMath.PlanetarySummaryBorder, ColorMath.White, //IB, IO, OO
				TextureLayerType.CopyOver, TextureLayerType.CopyOver, TextureLayerType.CopyOver, 0, 0, 0, false, AndForegroundLayerZero, false, OverlayLeft, OverlayTop );
		}

		/// <summary>
		/// Picks the inner background for an icon type. Non-highlighted images are shared by all
		/// sides; highlighted ones are per side, with IsMy checked before IsEnemy and allied as the
		/// fallback.
		/// </summary>
		private GameImage GetIconTypeImage( SummaryIconType IconType, bool IsMy, bool IsEnemy, bool IsHighlighted )
		{
			switch ( IconType )
			{
				case SummaryIconType.FixedMilitary:
					if ( IsHighlighted )
					{
						return IsMy ? PlanetarySummary.InnerFixedMilitaryMy :
							IsEnemy ? PlanetarySummary.InnerFixedMilitaryEnemy : PlanetarySummary.InnerFixedMilitaryAllied;
					}
					else
						return PlanetarySummary.InnerFixedMilitary;
				case SummaryIconType.FixedNonMilitary:
					if ( IsHighlighted )
					{
						return IsMy ? PlanetarySummary.InnerFixedNonMilitaryMy :
							IsEnemy ? PlanetarySummary.InnerFixedNonMilitaryEnemy : PlanetarySummary.InnerFixedNonMilitaryAllied;
					}
					else
						return PlanetarySummary.InnerFixedNonMilitary;
				case SummaryIconType.MobileMilitary:
					if ( IsHighlighted )
					{
						return IsMy ? PlanetarySummary.InnerMobileMilitaryMy :
							IsEnemy ? PlanetarySummary.InnerMobileMilitaryEnemy : PlanetarySummary.InnerMobileMilitaryAllied;
					}
					else
						return PlanetarySummary.InnerMobileMilitary;
				case SummaryIconType.MobileNonMilitary:
					if ( IsHighlighted )
					{
						return IsMy ? PlanetarySummary.InnerMobileNonMilitaryMy :
							IsEnemy ? PlanetarySummary.InnerMobileNonMilitaryEnemy : PlanetarySummary.InnerMobileNonMilitaryAllied;
					}
					else
						return PlanetarySummary.InnerMobileNonMilitary;
			}
			// Icon types not handled above fall back to the plain inner image.
			return PlanetarySummary.Inner;
		}
	}

	/// <summary>
	/// Holds the normal and bordered textures for one control group number; they differ only in
	/// background colour.
	/// </summary>
	public class SummaryGroupImage
	{
		public ManyLayerTexture ControlGroup;
		public ManyLayerTexture ControlGroupBordered;
		public SummaryGroupImage( int ControlGroupNumber )
		{
			GameImage Image = null;
			GameImage Border = null;
			Color BackColor = ColorMath.Black;
			Color BackColorBordered = ColorMath.DarkerGray;

			// Numbered groups load images by name, so group 3 loads "ControlGroup3Icon" and
			// "ControlGroupIcon3Border"; number 10 uses the cloaked galaxy star images with white
			// backgrounds in both textures.
			switch ( ControlGroupNumber )
			{
				default:
					Image = Game.Instance.GetGameImage( "ControlGroup" + ControlGroupNumber + "Icon", UnityEngine.TextureWrapMode.Clamp );
					Border = Game.Instance.GetGameImage( "ControlGroupIcon" + ControlGroupNumber + "Border", UnityEngine.TextureWrapMode.Clamp );
					break;
				case 10:
					Image = Game.Instance.GetGameImage( "GalaxyView/Cloaked/Icon", UnityEngine.TextureWrapMode.Clamp ); //using this as an easy star
					Border = Game.Instance.GetGameImage( "GalaxyView/Cloaked/Border", UnityEngine.TextureWrapMode.Clamp );
					BackColor = ColorMath.White;
					BackColorBordered = ColorMath.White;
					break;
			}
			// Both textures share the plain inner image, the icon and the border; only the back
			// colour differs, Black against DarkerGray for numbered groups.
			this.ControlGroup = ManyLayerTexture.CreateTriLayerMinusZero( PlanetarySummary.Inner, Image, Border, //return image, image, border
				BackColor, ColorMath.White, //IB, IO
				TextureLayerType.CopyOver, TextureLayerType.CopyOver, 0, 0, false, false );
			this.ControlGroupBordered = ManyLayerTexture.CreateTriLayerMinusZero( PlanetarySummary.Inner, Image, Border, //return image, image, border
				BackColorBordered, ColorMath.White, //IB, IO
				TextureLayerType.CopyOver, TextureLayerType.CopyOver, 0, 0, false, false );
		}
	}
}
