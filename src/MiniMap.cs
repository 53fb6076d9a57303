/*
 * Draws a circular minimap of one planet around the screen centre and turns mouse presses on it
 * into camera moves and move commands. Render picks the planet, draws two backdrop discs, and
 * caches unit blips in three dictionaries keyed by their screen pixel. It rebuilds that cache when
 * the planet or display mode changes, or after a run of frames set by the CyclesPerSecond option.
 * It then draws resources, blips, wormholes, flares and the view box in layer order. Render sets
 * DrewMiniMapLastFrame, and CheckForMouseEvent does nothing until it is set. Both share the scale
 * from GetMinimapScaleFromWorldCoordinatesToScreenCoordinates.
 */
using System;
using System.Collections.Generic;


public class MiniMap {
	/// <summary>
	/// Pairs a harvester blip's owner with the image used to draw it; a negative PlayerNumber is
	/// drawn white instead of indexing the players array.
	/// </summary>
	struct ResourceData
	{
		public int PlayerNumber;
		public GameImage Image;
	}
	private GameImage miniMapArrowImage;
	private GameImage miniMapBlipImage;
	private GameImage miniMapBlipMetalImage;
	private GameImage miniMapFlareImage;
	private GameImage miniMapFlareBorderImage;
	private GameImage miniMapWormholeImage;
	private GameImage miniMapWormholeActiveImage;
	/// <summary>
	/// Rotation angle shared by all wormhole icons, advanced once per Render and wrapped back to
	/// zero after passing two pi.
	/// </summary>
	private FInt WormholeRotation = Mat.Zero;
	
	/// <summary>
	/// Blip cache keyed by minimap screen pixel, valued by owner player number or -1 for
	/// minor-faction units. Units that land on the same pixel collapse to one entry, and the last
	/// unit written wins.
	/// </summary>
	private Dictionary<ZenmevelPoint, int> friendlyPoints;
	private Dictionary<ZenmevelPoint, ResourceData> friendlyResourcePoints;
	private Dictionary<ZenmevelPoint, int> enemyPoints;
	/// <summary>
	/// Mouse state kept between frames: a held left button recentres only when the pointer moves,
	/// and a right press sends one move command per press rather than one per frame.
	/// </summary>
	private ZenmevelPoint CheckForMouseEvent_LastLeftDownPoint = ZenmevelPoint.Create(0,0);
	private bool CheckForMouseEvent_LastWasLeftDown = false;
	private bool CheckForMouseEvent_LastWasRightDown = false;
	/// <summary>
	/// Planet the cache was built for; set when the cache is rebuilt and nulled when it is cleared.
	/// </summary>
	private Planet LastRenderedPlanet = null;
	/// <summary>
	/// Renders since the last rebuild. It only counts while the cache is non-empty, and passing the
	/// CyclesPerSecond option forces a rebuild.
	/// </summary>
	private int NumberCalculationsSkipped = 0;
	private MiniMapDisplayMode lastMiniMapDisplayMode = MiniMapDisplayMode.EnemyShips;
	/// <summary>
	/// Set from outside; Render drops it on any frame where the ShowPlanetMiniMap key bind is not
	/// active.
	/// </summary>
	public Planet OverridePlanet = null;

	/// <summary>
	/// Images load with clamped wrapping, and the dictionaries start empty so the first Render
	/// always builds the cache.
	/// </summary>
	public MiniMap() : base() {
		this.miniMapBlipImage = Game.Instance.GetGameImage( "MiniMapBlip", UnityEngine.TextureWrapMode.Clamp );
		this.miniMapArrowImage = Game.Instance.GetGameImage( "MiniMapArrow", UnityEngine.TextureWrapMode.Clamp );
		this.miniMapBlipMetalImage = Game.Instance.GetGameImage( "MiniMapBlipMetal", UnityEngine.TextureWrapMode.Clamp );
		this.miniMapFlareImage = Game.Instance.GetGameImage( "MiniMapFlare", UnityEngine.TextureWrapMode.Clamp );
		this.miniMapFlareBorderImage = Game.Instance.GetGameImage("MiniMapFlareBorder", UnityEngine.TextureWrapMode.Clamp);
		this.miniMapWormholeImage = Game.Instance.GetGameImage("MiniMapWormhole", UnityEngine.TextureWrapMode.Clamp);
		this.miniMapWormholeActiveImage = Game.Instance.GetGameImage("MiniMapWormholeActive", UnityEngine.TextureWrapMode.Clamp);

		friendlyPoints = new Dictionary<ZenmevelPoint, int>();
		friendlyResourcePoints = new Dictionary<ZenmevelPoint, ResourceData>();
		enemyPoints = new Dictionary<ZenmevelPoint, int>();
	}

	public bool DrewMiniMapLastFrame = false;
	/// <summary>
	/// Returns true when the minimap takes the mouse input this frame. The pointer's offset from
	/// screen centre is divided by the scale to get an absolute world point. On a 1920x1080 screen
	/// the scale is 0.00675, so a pointer at (1060, 540) gives offset (100, 0) and world X 14814.
	/// </summary>
	public bool CheckForMouseEvent() {
		if (!DrewMiniMapLastFrame) {
			CheckForMouseEvent_LastWasLeftDown = false;
			if (!CheckForMouseEvent_LastWasLeftDown) {

				CheckForMouseEvent_LastLeftDownPoint = ZenmevelPoint.Create(0,0);
			}
			CheckForMouseEvent_LastWasRightDown = false;
			return false; //okay, we're done here
		}

		float MinimapScaleFromWorldCoordinatesToScreenCoordinates = GetMinimapScaleFromWorldCoordinatesToScreenCoordinates();

		// Same screen centre that Render uses as the minimap origin.
		ZenmevelPoint BaseScreenPoint = ZenmevelPoint.Create(Game.Instance.ActualWidth >> 1, Game.Instance.ActualHeight >> 1);


		ZenmevelPoint CurrentScreenPoint = ZenmevelPoint.Create( ZenmevelMouseInput.NonGUIInstance.ScreenPoint.X - BaseScreenPoint.X, ZenmevelMouseInput.NonGUIInstance.ScreenPoint.Y - BaseScreenPoint.Y);
		// The scale is zero when the shorter screen side is under 2 pixels. In that case the
		// offset is used unscaled rather than divided by zero.
		if (MinimapScaleFromWorldCoordinatesToScreenCoordinates != 0f) {
			CurrentScreenPoint.X = (int)((float)CurrentScreenPoint.X / MinimapScaleFromWorldCoordinatesToScreenCoordinates);
			CurrentScreenPoint.Y = (int)((float)CurrentScreenPoint.Y / MinimapScaleFromWorldCoordinatesToScreenCoordinates);
		}
		if (ZenmevelMouseInput.NonGUIInstance.LeftBeingHeldDown) {
			// Recentre on the first frame of a press, or whenever the pointer has moved while
			// held; a still, held button does not reissue the call.
			if ( !CheckForMouseEvent_LastWasLeftDown || (CheckForMouseEvent_LastLeftDownPoint != ZenmevelMouseInput.NonGUIInstance.ScreenPoint) ) {
				Game.Instance.SetViewportCenter(CurrentScreenPoint.X, CurrentScreenPoint.Y);
			}
			CheckForMouseEvent_LastWasLeftDown = true;
			CheckForMouseEvent_LastLeftDownPoint = ZenmevelMouseInput.NonGUIInstance.ScreenPoint;
			// Recording the right button here means a right button already held when left is
			// released sends no move command, because it does not count as a new press.
			CheckForMouseEvent_LastWasRightDown = ZenmevelMouseInput.NonGUIInstance.RightBeingHeldDown;
			return true; //we want the input to be eaten
		} else if (ZenmevelMouseInput.NonGUIInstance.RightBeingHeldDown) { //can't be same frame as the left button was, capisce?
			if ( !CheckForMouseEvent_LastWasRightDown ) {
				// Sent only on the first frame of a right press, using the same absolute world
				// point as the left-button recentre.
				Game.Instance.SendMoveCommand(CurrentScreenPoint,null);
			}
			CheckForMouseEvent_LastWasRightDown = true;
			//keep track of whether they're also doing the left mouse button
			CheckForMouseEvent_LastWasLeftDown = ZenmevelMouseInput.NonGUIInstance.LeftBeingHeldDown;
			if (!CheckForMouseEvent_LastWasLeftDown) {
				CheckForMouseEvent_LastLeftDownPoint = ZenmevelPoint.Create(0,0);
			}
			return true; //we want the input to be eaten
		} else {
			//do nothing this frame, reset last left down point
			CheckForMouseEvent_LastWasLeftDown = false;
			if (!CheckForMouseEvent_LastWasLeftDown) {

				CheckForMouseEvent_LastLeftDownPoint = ZenmevelPoint.Create(0,0);
			}
			CheckForMouseEvent_LastWasRightDown = false;
			return false; //we don't want keyboard input blocked
		}
	}

	public void Render( UnityRenderer R ) {
		// Keeps the override planet shown only while its key bind is held.
		if ( this.OverridePlanet != null && !Game.Instance.ActiveKeyBinds[(int)KeyBind.ShowPlanetMiniMap] ) { //going through the effort to clear it even if it's null just in case some bug got it wedged
			this.OverridePlanet = null;
		}
		// Precedence: the override planet, else nothing in galaxy view, else the local current
		// planet.
		Planet localPlanet = this.OverridePlanet != null ? this.OverridePlanet : Game.Instance.ShowGalaxyView ? null : Game.Instance.LocalCurrentPlanetNonSim;
		if (localPlanet == null) {
			return; //nothing to draw, apparently
		}

		// Lets CheckForMouseEvent know the minimap is on screen.
		DrewMiniMapLastFrame = true;

		Game.Instance.ApplyNoZoomTransform();

		// Dark backdrop at alpha 220, drawn as a single vertical line whose thickness is the full
		// base viewport width.
		R.DrawLineVertical(Game.Instance.ViewportBaseWidth / 2, 0, Game.Instance.ViewportBaseWidth, Game.Instance.ViewportBaseWidth, ColorMath.FromARGB(220, 20, 20, 20), DrawIn.ScreenUnits, DrawLayer.MinimapUnsorted);

		MiniMapDisplayMode forceMode = Game.Instance.MiniMapDisplayEffective;

		// Invalidation only runs on a non-empty cache. Clearing it here empties all three
		// dictionaries, so the rebuild below runs in the same frame.
		if (this.enemyPoints.Count > 0 || this.friendlyPoints.Count > 0 || this.friendlyResourcePoints.Count > 0) {
			this.NumberCalculationsSkipped++;
			// With CyclesPerSecond at 10, the counter reaches 11 on the eleventh render after a
			// rebuild, so the cache refreshes every 11 frames while planet and mode stay the same.
			if (this.LastRenderedPlanet != localPlanet || this.NumberCalculationsSkipped > Game.Instance.Options.Performance.CyclesPerSecond || forceMode != lastMiniMapDisplayMode) {
				this.LastRenderedPlanet = null;
				this.NumberCalculationsSkipped = 0;
				enemyPoints.Clear();
				friendlyPoints.Clear();
				friendlyResourcePoints.Clear();
			}
		}
		// Stored after the comparison, so a mode change triggers only one rebuild.
		this.lastMiniMapDisplayMode = forceMode;

		// The increment is fixed per call, so the spin speed follows the frame rate.
		this.WormholeRotation += FInt.FromParts(0, 30);
		if (this.WormholeRotation > Mat.TwoPIF) {
			this.WormholeRotation = Mat.Zero;
		}


		float MinimapScaleFromWorldCoordinatesToScreenCoordinates = GetMinimapScaleFromWorldCoordinatesToScreenCoordinates();

		ZenmevelPoint BaseScreenPoint = ZenmevelPoint.Create(Game.Instance.ActualWidth >> 1, Game.Instance.ActualHeight >> 1);

		//create rect that shows how large the minimap area is
		float LeftEdgeOfViewAsWorldCoordinate = (80000  * MinimapScaleFromWorldCoordinatesToScreenCoordinates);
		// Each disc's screen radius is divided by 512 to get the DrawImageScaled factor. At scale
		// 0.00675, 80000 world units is 540 px, giving about 1.055, and 60000 is 405 px, giving
		// about 0.791.
		float LeftEdgeOrMaxDistanceAsPercentage = LeftEdgeOfViewAsWorldCoordinate / 512f;

		float LeftEdgeOfViewAsWorldCoordinate2 = (60000  * MinimapScaleFromWorldCoordinatesToScreenCoordinates);
		float LeftEdgeOrMaxDistanceAsPercentage2 = LeftEdgeOfViewAsWorldCoordinate2 / 512f;
		R.DrawImageScaled(Circle.RangeImageFilled, BaseScreenPoint.X, BaseScreenPoint.Y, ColorMath.Gray, ShaderType.Normal, 0f, LeftEdgeOrMaxDistanceAsPercentage, DrawFrom.CenterScreen, DrawLayer.MinimapUnsorted );
		R.DrawImageScaled(Circle.RangeImageFilled, BaseScreenPoint.X, BaseScreenPoint.Y, ColorMath.Gray, ShaderType.Normal, 0f, LeftEdgeOrMaxDistanceAsPercentage2, DrawFrom.CenterScreen, DrawLayer.MinimapUnsorted );

		List<ForegroundObject>[] unitsAsArray = localPlanet.AllUnitLists;
		List<Flare> flares = localPlanet.Flares;
		int localPlayerNumber = Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor );
		// Gives each flare its minimap box once. Flares that already have a width, lie past X
		// 60000, or come from another team are skipped, so a flare's box stays where it was first
		// placed even if the screen size changes.
		foreach (Flare flare in flares) {
			if (flare.MiniMapBounds.Width > 0) {
				continue;
			}
			if ( flare.LocationCenter.X > 60000 ) {
				continue;
			}
			if ( !Player.AreSameTeam(flare.FromPlayer, localPlayerNumber) ) {
				continue;
			}
			ZenmevelPoint point = ZenmevelPoint.Create( (int)(flare.LocationCenter.X * MinimapScaleFromWorldCoordinatesToScreenCoordinates) + BaseScreenPoint.X, (int)(flare.LocationCenter.Y * MinimapScaleFromWorldCoordinatesToScreenCoordinates) + BaseScreenPoint.Y );
			// An 8x8 box centred on the flare's minimap point.
			flare.MiniMapBounds = ZenmevelRectangle.Create(point.X - 4, point.Y - 4, 8, 8);
		}
		PlanetUnitRollup planetUnitRollup0 = localPlanet.TeamUnits[0];
		// Enemies, resources and active wormholes are hidden only when this is false. It stays
		// false under Extra fog on a planet held by another team with no allied scouts. When fog
		// is on, it also needs at least one allied non-blind unit; with no fog it is always true.
		bool HumanAlliedScouts = Game.Instance.Options.FowType != FogOfWarType.Extra || Player.AreSameTeam(localPlanet.ControllingPlayer, localPlayerNumber) || planetUnitRollup0.HumanAlliedScouts.Count > 0;
		if (HumanAlliedScouts && Game.Instance.Options.FowType != FogOfWarType.None) {
			HumanAlliedScouts = planetUnitRollup0.HumanAlliedNonBlind.Count > 0;
		}

		// Rebuilds the cache from every live unit on the planet, which happens on the first frame
		// and after each invalidation.
		if (this.enemyPoints.Count == 0 && this.friendlyPoints.Count == 0 && this.friendlyResourcePoints.Count == 0) {
			this.LastRenderedPlanet = localPlanet;
			this.friendlyPoints.Clear();
			this.friendlyResourcePoints.Clear();
			this.enemyPoints.Clear();
			ResourceData rd;
			for (int i = 0; i < unitsAsArray.Length; i++) {
				List<ForegroundObject> listOfUnits = unitsAsArray[i];
				foreach (ForegroundObject unit in listOfUnits) {
					if (unit.ToBeRemoved || unit.Health <= 0) {
						continue;
					}
					bool forceResource = false;
					Dictionary<ZenmevelPoint, int> targetDict;
					// Friendly units: EnemyShips mode shows none of them. Harvesters become
					// resource blips, and other units are dropped in ResourcesAndWormholes mode.
					if (Player.AreSameTeam(unit.UnitData.PlayerNumber, localPlayerNumber)) {
						if (forceMode == MiniMapDisplayMode.EnemyShips) {
							continue;
						}
						switch (unit.UnitData.Immutable.Type) {
							case ForegroundObjectType.MetalHarvesterII:
							case ForegroundObjectType.MetalHarvesterIII:
							case ForegroundObjectType.MetalHarvester:
							targetDict = friendlyPoints;
							forceResource = true;
							break;
							default:
							if (forceMode == MiniMapDisplayMode.ResourcesAndWormholes) {
								continue;
							}
							targetDict = friendlyPoints;
							break;
						}
						// Also applies to harvesters, so harvesters with zero attack power are
						// hidden in MilitaryShips mode.
						if (forceMode == MiniMapDisplayMode.MilitaryShips && unit.UnitData.AttackPower == 0) {
							continue;
						}
					} else {
						// Enemies need normal visibility, no full cloak and HumanAlliedScouts.
						// Enemy harvesters stay in enemyPoints rather than the resource
						// dictionary.
						if (Game.Instance.currentVisNonSim != FoWVisibilityType.Normal) {
							continue; //don't show enemies in the fog
						}
						if (unit.CloakingLevel == CloakingLevel.Full) {
							continue; //don't show enemy units that are cloaked and something triggered the cloak
						}
						if (!HumanAlliedScouts) {
							continue; //don't display it
						}
						switch (unit.UnitData.Immutable.Type) {
							case ForegroundObjectType.MetalHarvesterII:
							case ForegroundObjectType.MetalHarvesterIII:
							case ForegroundObjectType.MetalHarvester:
							break;
							default:
							if (forceMode == MiniMapDisplayMode.ResourcesAndWormholes) {
								continue;
							}
							break;
						}
						if (forceMode == MiniMapDisplayMode.MilitaryShips && unit.UnitData.AttackPower == 0) {
							continue;
						}
						targetDict = enemyPoints;
					}
					// World to screen: the world position times the scale, offset by the screen
					// centre, so world (0,0) sits at the centre of the minimap.
					ZenmevelPoint p = ZenmevelPoint.Create( (int)(unit.LocationCenter.X * MinimapScaleFromWorldCoordinatesToScreenCoordinates) + BaseScreenPoint.X, (int)(unit.LocationCenter.Y * MinimapScaleFromWorldCoordinatesToScreenCoordinates) + BaseScreenPoint.Y );
					// Harvesters go only to the resource dictionary, so the targetDict chosen for
					// them is unused.
					if (forceResource) {
						rd = new ResourceData();
						rd.PlayerNumber = unit.UnitData.PlayerNumber;
						rd.Image = this.miniMapBlipMetalImage;
						this.friendlyResourcePoints[p] = rd;
					} else if (unit.ActionStatus == ActionStatus.MinorFaction) {
						targetDict[p] = -1;
					} else {
						targetDict[p] = unit.UnitData.PlayerNumber;
					}
				}
			}
		}


		//draw view rect border
		ZenmevelPoint PlanetBaseScreenPoint = ZenmevelPoint.Create((int)(Game.Instance.ViewportCenterX * MinimapScaleFromWorldCoordinatesToScreenCoordinates) + BaseScreenPoint.X, (int)(Game.Instance.ViewportCenterY * MinimapScaleFromWorldCoordinatesToScreenCoordinates) + BaseScreenPoint.Y);
		// The main camera's view in world units, scaled down to a minimap box centred on the
		// viewport centre.
		int viewRectHalfWidth = (int)Math.Round((Game.Instance.ViewportWidth / 2.0) * MinimapScaleFromWorldCoordinatesToScreenCoordinates);
		int viewRectHalfHeight = (int)Math.Round((Game.Instance.ViewportHeight / 2.0) * MinimapScaleFromWorldCoordinatesToScreenCoordinates);
		ZenmevelRectangle viewRect = ZenmevelRectangle.Create(PlanetBaseScreenPoint.X - viewRectHalfWidth, PlanetBaseScreenPoint.Y - viewRectHalfHeight, viewRectHalfWidth + viewRectHalfWidth, viewRectHalfHeight + viewRectHalfHeight);
		// Drawn here, under the blips, or at the end of Render, over everything, depending on
		// ShowMinimapBoxOnTopOfShipBlips. It is never drawn while an override planet is shown.
		if (!Game.Instance.GameSettings.ShowMinimapBoxOnTopOfShipBlips && localPlanet == Game.Instance.LocalCurrentPlanetNonSim) { 
			this.DrawViewRect(R, viewRect);
		}

		// Resources are read from the planet every frame rather than cached. Energy capsules use
		// the metal blip image, and everything is skipped in ship-only modes or when visibility is
		// WormholesOnly.
		if (HumanAlliedScouts) {
			switch (forceMode) {
				case MiniMapDisplayMode.MilitaryShips:
				case MiniMapDisplayMode.EnemyShips:
				//we don't show these
				break;
				default:
				if (Game.Instance.currentVisNonSim != FoWVisibilityType.WormholesOnly) {
					foreach (OtherObject resource in localPlanet.FgResources) {
						if (!resource.TypeData.IsResource) {
							continue;
						}
						ZenmevelPoint p = ZenmevelPoint.Create( (int)(resource.LocationCenter.X * MinimapScaleFromWorldCoordinatesToScreenCoordinates) + BaseScreenPoint.X, (int)(resource.LocationCenter.Y * MinimapScaleFromWorldCoordinatesToScreenCoordinates) + BaseScreenPoint.Y );

						if (resource.TypeData.Type == ForegroundObjectType.EnergyCapsule) {
							R.DrawImage(this.miniMapBlipMetalImage, p.X-4, p.Y-4, DrawFrom.UpperLeftScreen, DrawLayer.MinimapResources);
						} else {
							R.DrawImage(this.miniMapBlipImage, p.X-4, p.Y-4, DrawFrom.UpperLeftScreen, DrawLayer.MinimapResources);
						}
					}
				}
				break;
			}
		}

		switch (forceMode) {
			case MiniMapDisplayMode.MilitaryShips:
			case MiniMapDisplayMode.EnemyShips:
			//we don't show these
			break;
			default:
			//yellow dots for resources go down first. This is so that they don't block the other things
			foreach (KeyValuePair<ZenmevelPoint, ResourceData> kv in this.friendlyResourcePoints) {
				// A non-negative PlayerNumber indexes Game.Instance.players directly for the tint.
				R.DrawImage(kv.Value.Image, kv.Key.X - 4, kv.Key.Y - 4, kv.Value.PlayerNumber < 0 ? ColorMath.White : Game.Instance.players[kv.Value.PlayerNumber].Color, ShaderType.Normal, 0f, DrawFrom.UpperLeftScreen, DrawLayer.MinimapResources2);
			}
			break;
		}

		//friendlies go down first, hopefully under any layered screen junk
		foreach (KeyValuePair<ZenmevelPoint, int> kv in this.friendlyPoints) {
			R.DrawImage(this.miniMapBlipImage, kv.Key.X - 4, kv.Key.Y - 4, kv.Value < 0 ? ColorMath.White : Game.Instance.players[kv.Value].Color, ShaderType.Normal, 0f, DrawFrom.UpperLeftScreen, DrawLayer.MinimapFriendly);
		}

		//enemies next, so that they override the allied unless for some reason two players have the same color
		if (HumanAlliedScouts) {
			foreach (KeyValuePair<ZenmevelPoint, int> kv in this.enemyPoints) {
				R.DrawImage(this.miniMapBlipImage, kv.Key.X - 4, kv.Key.Y - 4, kv.Value < 0 ? ColorMath.White : Game.Instance.players[kv.Value].Color, ShaderType.Normal, 0f, DrawFrom.UpperLeftScreen, DrawLayer.MinimapEnemies);
			}
		}
		
		switch (forceMode) {
			case MiniMapDisplayMode.MilitaryShips:
			case MiniMapDisplayMode.EnemyShips:
			//we don't show these
			break;
			default:
			// A wormhole gets the active icon when it is active, UseAltColorForBuilding is set and
			// scouts are present. Otherwise it gets the plain icon, tinted by its endpoint's
			// controller, if scouts are present, it has no endpoint, or the endpoint is on the
			// local team. If none of these hold, it is not drawn.
			foreach (OtherObject otherObject in localPlanet.FgWormholes) {
				ZenmevelPoint p = ZenmevelPoint.Create( (int)(otherObject.LocationCenter.X * MinimapScaleFromWorldCoordinatesToScreenCoordinates) + BaseScreenPoint.X, (int)(otherObject.LocationCenter.Y * MinimapScaleFromWorldCoordinatesToScreenCoordinates) + BaseScreenPoint.Y );

				if ( otherObject.MobileData.WormholeData.IsWormholeActive && Circle.UseAltColorForBuilding && HumanAlliedScouts ) {
					R.DrawImage(this.miniMapWormholeActiveImage, p.X - 8, p.Y - 8, ColorMath.White, ShaderType.Normal, this.WormholeRotation.ToFloatNonSim(), DrawFrom.UpperLeftScreen, DrawLayer.MinimapWormholes);
				} else if (HumanAlliedScouts || otherObject.MobileData.WormholeData.WormholeEndpoint == null || Player.AreSameTeam(otherObject.MobileData.WormholeData.WormholeEndpoint.ControllingPlayer, localPlayerNumber)) {
					R.DrawImage(this.miniMapWormholeImage, p.X - 8, p.Y - 8, otherObject.MobileData.WormholeData.WormholeEndpoint == null ? ColorMath.White : otherObject.MobileData.WormholeData.WormholeEndpoint.ControllingPlayerColor, ShaderType.Normal, this.WormholeRotation.ToFloatNonSim(), DrawFrom.UpperLeftScreen, DrawLayer.MinimapWormholes);
				}
			}
			// AI wormholes are drawn only when HumanAlliedScouts is true, tinted by their owner's
			// colour.
			foreach (ForegroundObject otherObject in localPlanet.FgAIWormholes) {
				if (!HumanAlliedScouts) {
					continue;
				}
				ZenmevelPoint p = ZenmevelPoint.Create( (int)(otherObject.LocationCenter.X * MinimapScaleFromWorldCoordinatesToScreenCoordinates) + BaseScreenPoint.X, (int)(otherObject.LocationCenter.Y * MinimapScaleFromWorldCoordinatesToScreenCoordinates) + BaseScreenPoint.Y );

				R.DrawImage(this.miniMapWormholeActiveImage, p.X - 8, p.Y - 8, otherObject.UnitData.GetPlayerColor(otherObject.ActionStatus == ActionStatus.MinorFaction), ShaderType.Normal, this.WormholeRotation.ToFloatNonSim(), DrawFrom.UpperLeftScreen, DrawLayer.MinimapWormholes);
			}
			break;
		}

		//flares go on top
		if (Circle.UseAltColorForBuilding) {
			// Uses the boxes computed earlier in Render; the border is offset 4 px up and left of
			// the flare icon.
			foreach (Flare flare in flares) {
				if (flare.LocationCenter.X > 60000) {
					continue;
				}
				if ( !Player.AreSameTeam(flare.FromPlayer, localPlayerNumber) ) {
					continue;
				}
				R.DrawImage(this.miniMapFlareBorderImage, flare.MiniMapBounds.X - 4, flare.MiniMapBounds.Y - 4, ColorMath.A140White, ShaderType.Normal, Circle.RotationDegreesFloatNonSim, DrawFrom.UpperLeftScreen, DrawLayer.MinimapFlares );
				R.DrawImage(this.miniMapFlareImage, flare.MiniMapBounds.X, flare.MiniMapBounds.Y, flare.FlareColor, ShaderType.Normal, Circle.RotationDegreesFloatNonSim, DrawFrom.UpperLeftScreen, DrawLayer.MinimapFlares);
			}
		}

		if (Game.Instance.GameSettings.ShowMinimapBoxOnTopOfShipBlips && localPlanet == Game.Instance.LocalCurrentPlanetNonSim) {
			this.DrawViewRect(R, viewRect);
		}
	}

	/// <summary>
	/// Maps 80000 world units to half the shorter screen side. On 1920x1080 that is 540/80000 =
	/// 0.00675; the integer shift truncates, so a height of 1081 also gives 540.
	/// </summary>
	static float GetMinimapScaleFromWorldCoordinatesToScreenCoordinates() {
		//Scales to same resolution independent of platform

		float returnMe;

		int min = Game.Instance.ActualHeight;
		if (min > Game.Instance.ActualWidth) {
			min = Game.Instance.ActualWidth;
		}
		min = min >> 1;

		returnMe = min / (80000f);
		return returnMe;
	}

	/// <summary>
	/// Unlike CheckForMouseEvent, which sets an absolute centre, this adds the world offset to the
	/// current viewport centre, so it pans relative to the present view. A click 100 px right of
	/// BaseScreenPoint at scale 0.00675 moves the centre 14814 units right.
	/// </summary>
	public void SimulateMinimapClickFromScreenClick(ZenmevelPoint CurrentScreenPoint,ZenmevelPoint BaseScreenPoint) {
		double screenOffsetX;
		double screenOffsetY;
		screenOffsetX = CurrentScreenPoint.X - BaseScreenPoint.X;
		screenOffsetY = CurrentScreenPoint.Y - BaseScreenPoint.Y;
		double scale = GetMinimapScaleFromWorldCoordinatesToScreenCoordinates();
		double worldOffsetX = screenOffsetX / scale;
		double worldOffsetY = screenOffsetY / scale;
		int newCenterX = Game.Instance.ViewportCenterX + (int)worldOffsetX;
		int newCenterY = Game.Instance.ViewportCenterY + (int)worldOffsetY;
		Game.Instance.SetViewportCenter(newCenterX, newCenterY);
	}

	/// <summary>
	/// If the view box centre lies outside a square reaching half the shorter screen side from the
	/// screen centre, an arrow is drawn instead of the box.
	/// </summary>
	void DrawViewRect(UnityRenderer R, ZenmevelRectangle viewRect) {
		ZenmevelPoint screenCenter = ZenmevelPoint.Create(Game.Instance.ActualWidth >> 1, Game.Instance.ActualHeight >> 1);

		int validHeight = Game.Instance.ActualHeight;
		if (validHeight > Game.Instance.ActualWidth) {
			validHeight = Game.Instance.ActualWidth;
		}
		int halfValidHeight = (validHeight >> 1);
		ZenmevelPoint middle = ZenmevelPoint.Create(viewRect.Left + viewRect.Width / 2, viewRect.Top + viewRect.Height / 2);
		if ( Math.Abs(middle.X - screenCenter.X) > halfValidHeight || Math.Abs(middle.Y - screenCenter.Y) > (halfValidHeight - 0) ) {
			// The arrow sits on a circle of that radius around the screen centre, at the angle
			// toward the box centre, and is rotated by the same angle converted to degrees.
			FInt angleFrom = Mat.AngleBetweenPointsRadians(screenCenter,middle);
			ZenmevelPoint offscreenIndicatorMiddle = ZenmevelPoint.Create(screenCenter.X, screenCenter.Y);
			offscreenIndicatorMiddle.Y += (halfValidHeight * Mat.Sin(angleFrom)).IntValue;
			offscreenIndicatorMiddle.X += (halfValidHeight * Mat.Cos(angleFrom)).IntValue;
			R.DrawImage(miniMapArrowImage, offscreenIndicatorMiddle.X - 8, offscreenIndicatorMiddle.Y - 8, Circle.UseAltColorForBuilding ? ColorMath.Gray : ColorMath.White, ShaderType.Normal, angleFrom.ToFloatNonSimRadiansToDegrees(), DrawFrom.UpperLeftScreen, DrawLayer.MinimapFlares );
		} else {
			//top minus 1 to make a corner
			R.DrawLineHorizontal(viewRect.Left - 1, viewRect.Right, viewRect.Top, 0.5f, ColorMath.A140Gray, DrawIn.ScreenUnits, DrawLayer.MinimapViewRect);
			R.DrawLineHorizontal(viewRect.Left - 1, viewRect.Right, viewRect.Bottom, 0.5f, ColorMath.A140Gray, DrawIn.ScreenUnits, DrawLayer.MinimapViewRect);
			R.DrawLineVertical(viewRect.Left, viewRect.Top, viewRect.Bottom, 0.5f, ColorMath.A140Gray, DrawIn.ScreenUnits, DrawLayer.MinimapViewRect);
			R.DrawLineVertical(viewRect.Right, viewRect.Top, viewRect.Bottom, 0.5f, ColorMath.A140Gray, DrawIn.ScreenUnits, DrawLayer.MinimapViewRect);
		}
	}
}
