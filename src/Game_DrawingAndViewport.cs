/*
 * Draws the in-game debug overlay, the minimap, shots and explosions, ship-to-ship lines and the
 * lobby galaxy view, and manages zoom and the viewport rectangle that those draws depend on. Zoom
 * is a fixed-point scale clamped between MaxZoom and one. Values below one mean zoomed out and
 * enlarge the viewport, which RecalculateViewport derives from the base size, the zoom and a
 * center point. Zoom changes go through SetZoomInner, either at once or by stepping toward a
 * target in CheckZoom. Each draw routine first picks a render scale through ApplyZoomTransform or
 * ApplyNoZoomTransform before calling into the shared renderer.
 */
using UnityEngine;
using Ionic.Zip;
using System.Text;
using System.Security.Cryptography;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Threading;
using System.Xml.Serialization;
using System.Xml.XPath;
using System.Collections.Generic;
using System;
using System.IO;

public partial class Game {
#region Variables

/// <summary>
/// Rebuilds the overlay string at most every 200 ms and caches it in lastDebugText; between
/// rebuilds the cached text is redrawn each call, so the overlay stays visible without rebuilding
/// every frame.
/// </summary>
private void DrawDebugText()
{
	var timeSinceLastTimeDebugTextWasShown = DateTime.Now - this.lastDebugTextTime;
	if ( timeSinceLastTimeDebugTextWasShown.TotalMilliseconds >= 200 )
	{
		this.lastDebugTextTime = DateTime.Now;

		// A pending NextDebugText is promoted only while the game is running, so text queued while
		// paused waits until the game runs again.
		if ( this.NextDebugText != string.Empty
			&& this.RunStatus == RunStatus.Running )
		{
			this.DebugText = this.NextDebugText;
			this.NextDebugText = string.Empty;
		}
		string outputString = this.DebugText;
		// Detailed stats replace the network report: with DebugOutputOn set, the client and server
		// performance strings are not appended even if NetworkOutputOn is also set.
		if ( Game.Instance.DebugOutputOn )
		{
			int imagesStillActiveCount, imagesInactiveCount, imagesInPermanentCount, customUnmanagedMemoryPtrCount;
			// Fills the four image counters through out parameters so they can be shown on the
			// unmanaged memory line below.
			GameImage.CountImagesInUnmanagedMemory( out imagesStillActiveCount, out imagesInactiveCount,
				out imagesInPermanentCount, out customUnmanagedMemoryPtrCount );

			StringBuilder temp = new StringBuilder();
			temp.AppendLine();
			temp.AppendLine( "------------- COMMANDS -----------------" );
			temp.Append( "Commands Issued / Redundant / AI: " ).Append( Game.CommandSentCount.ToString( "#,##0" ) ).Append( " / " ).Append( Game.RedundantCommandCount.ToString( "#,##0" ) ).Append( " / " ).AppendLine( Game.AICommandSentCount.ToString( "#,##0" ) );
			temp.Append( "Turn / Processing Turn (Cycle) / GameSecond: " ).Append( Game.Instance.Turn.ToString( "#,##0" ) ).Append( " / " ).Append( Game.Instance.ProcessingTurn.ToString( "#,##0" ) ).Append( " (" ).Append( Game.Instance.ProcessCycle ).Append( ") / " ).AppendLine( Game.Instance.GameSecond.ToString( "#,##0" ) );
			temp.Append( "Cycles Per Turn / Second / Perf Profile: " ).Append( Game.Instance.CurrentCyclesPerTurn ).Append( " / " ).Append( Game.Instance.Options.Performance.CyclesPerSecond.ToString() ).Append( " / " ).AppendLine( Game.Instance.Options.Performance.Text );
			temp.AppendLine( "------------- GAME SPEED -----------------" );
			temp.Append( "FPS: " ).Append( Game.AverageFramesPerSecond.ToString( "0.0" ) ).Append( "Game vs Realtime Speed: " ).Append( Game.Instance.Options.Performance.currentRunScale.ToString( "0" ) ).Append( "% Delta Time: " ).Append( Game.Instance.GameDeltaTime.ToString( "0.0000" ) ).Append( " Direct Draws: " ).Append( (DelayedRenderer.LastDirect_RendererCount + DelayedRenderer.LastDirect_TextCount ).ToString() ).Append( " Direct Texture Swaps: " ).AppendLine( DelayedRenderer.LastDirect_MaterialSetCount.ToString() );
			temp.Append( "Managed Memory: " ).Append( System.GC.GetTotalMemory( false ).ToString( "#,##0" ) ).Append( " / Max Gen: " ).Append( System.GC.MaxGeneration.ToString() ).Append( " / Collect0: " ).Append( System.GC.CollectionCount( 0 ).ToString() ).Append( " / CollectMax: " ).AppendLine( System.GC.CollectionCount( System.GC.MaxGeneration ).ToString() );
			temp.Append( "Active Images In Unmanaged Mem: " ).Append( imagesStillActiveCount.ToString( "#,##0" ) ).Append( " / Inactive: " ).Append( imagesInactiveCount.ToString( "#,##0" ) ).Append( " / Custom: " ).Append( customUnmanagedMemoryPtrCount.ToString( "#,##0" ) ).Append( " / Permanent: " ).AppendLine( imagesInPermanentCount.ToString( "#,##0" ) );
			temp.Append( "Last Process/Render MS: " ).Append( this.LastProcessCycleMS ).Append( "/" ).AppendLine( this.LastRenderMS.ToString() );
			temp.Append( "Last Turn Avg Process/Render MS: " ).Append( this.AvgTurnProcessCycleMS ).Append( "/" ).AppendLine( this.AvgTurnRenderMS.ToString() );
			temp.Append( "Max Process/Render MS: " ).Append( this.MaxProcessCycleMS ).Append( "(" ).Append( this.MaxProcessCycleCycle ).Append( ")/" ).AppendLine( this.MaxRenderMS.ToString() );
			// This line is added only when at least one call was skipped while the window lacked
			// focus.
			if ( Game.NumberSkippedCallsWhileApplicationDoesNotHaveFocus > 0 ) {
				temp.Append( "Skipped Frames While Application Did Not Have Focus: " ).AppendLine( Game.NumberSkippedCallsWhileApplicationDoesNotHaveFocus.ToString( "#,##0" ) );
			}
			temp.Append( "Last Turn Part/Full MS (Max): " ).Append( this.LastTurnPartMS ).Append( "/" ).Append( this.LastTurnFullMS.ToString() ).Append( "(" ).Append( this.MaxTurnPartMS ).Append( "/" ).Append( this.MaxTurnFullMS.ToString() ).AppendLine( ")" );
			temp.AppendLine( "------------- MISC STATS -----------------" );
			temp.Append( "Total Ships In Game: " ).AppendLine( Game.Instance.GlobalShipCount.ToString( "#,##0" ) );
			temp.Append( "AI Guard / Spec F. / Free / Train / Mov. Train / Cold Store: " ).Append( Game.NumberAIGuardingShips.ToString( "#,##0" ) ).Append( " / " ).Append( Game.NumberAISpecialForcesShips.ToString( "#,##0" ) ).Append( " / " ).Append( Game.NumberAIFreeShips.ToString( "#,##0" ) ).Append( " / " ).Append( Game.NumberAIAstroTrains.ToString( "#,##0" ) ).Append( " / " ).Append( Game.NumberAIAstroTrainsMoving.ToString( "#,##0" ) ).Append( " / " ).AppendLine( Game.Instance.NumberAIColdStorageShips.ToString( "#,##0" ) );
			temp.Append( "Total Other Moving Objects In Game: " ).AppendLine( Game.NumberOtherMovingObjects.ToString( "#,##0" ) );
			temp.Append( "Total Collisions / Skipped Collisions: " ).Append( Game.CollisionsSoFar.ToString( "#,##0" ) ).Append( " / " ).AppendLine( Game.Instance.NumberOutstandingCollisions.ToString( "#,##0" ) );
			// The last value is how many game seconds have passed since the last full AI sync,
			// worked out from the current GameSecond.
			temp.Append( "Host? / AI Running? / Full AI Sync (Game Secs Ago): " ).Append( Game.Instance.IsGameHostNonSim ).Append( " / " ).Append( AILoop.Instance.IsAIRunning ).Append( " / " ).AppendLine( (GameSecond - LastFullAISyncGameSecond ).ToString() );
			temp.Append( "Messages (Unit Updates) Queued For AI ( Main / AI Thread ) : " ).Append( AILoop.Instance.QueuedCommands.Count.ToString("#,##0") ).Append( " (" ).Append( AILoop.Instance.QueuedUnitUpdates.Count.ToString( "#,##0" ) ).Append( ") / " ).Append( AILoop.Instance.AIThreadQueuedCommandCount.ToString( "#,##0" ) ).Append( " (" ).Append( AILoop.Instance.AIThreadQueuedUnitUpdateCount.ToString( "#,##0" ) ).AppendLine( ")" );
			temp.Append( "Reusable New/Reused Objects : " ).Append( DatabaseContent.NewReusableObjects.ToString( "#,##0" ) ).Append( " / " ).AppendLine( DatabaseContent.ReusedObjects.ToString( "#,##0" ) );
			temp.Append( "Starfield Seed / Cur Zoom: " ).Append( Starfield.LastStarfieldSeed ).Append( " / " ).AppendLine( this.Zoom.ToDoubleNonSim().ToString( "0.0##" ) );
			temp.Append( "Current Music Track / Number Disk Threads : " ).Append( currentMusic == null ? "None" : currentMusic.PartialFilename ).Append( " / " ).AppendLine( Game.Instance.inProgressWWWCount.ToString() );
			temp.Append( "Screen / Viewport : " ).Append( Game.Instance.ActualWidth ).Append( "x" ).Append( Game.Instance.ActualHeight ).Append( "x" ).Append( this.ViewportWidth ).Append( "x" ).Append( this.ViewportHeight ).AppendLine();
			// Planet details are appended only when a current planet exists; previous hacking
			// types are joined with commas and no trailing separator.
			if ( Game.Instance.LocalCurrentPlanetNonSim != null)
			{
				Planet planet = Game.Instance.LocalCurrentPlanetNonSim;
				temp.Append( "Planet: Subcommander: " ).Append( planet.SubcommanderType.ToString() );
				if ( planet.PreviouslyPerformedHackingTypes.Count > 0 )
				{
					temp.Append( " previous_hacks:" );
					for ( int i = 0; i < planet.PreviouslyPerformedHackingTypes.Count; i++ )
					{
						if ( i > 0 )
							temp.Append( "," );
						temp.Append( planet.PreviouslyPerformedHackingTypes[i].ToString() );
					}
				}
				temp.AppendLine();
			}
			outputString += temp.ToString();
		}else if ( Game.NetworkOutputOn )
		{
		
			outputString = outputString + "\n\n**************CLIENT**************\n"+NetworkClientWrapper.Instance.GetPerformanceString()+"\n**************SERVER**************\n"+NetworkServerWrapper.Instance.GetPerformanceString();
		}
		this.lastDebugText = outputString;
	}

	// An empty cached string draws nothing, which also covers the time before the first rebuild.
	if ( this.lastDebugText != string.Empty ) {
		float x;
		float y;
		// The text sits 16 pixels to the right of the alerts window when that window will draw
		// this frame; otherwise it sits 16 pixels below the resource window. The width given is
		// whatever remains from x to the right screen edge.
		if ( AlertsWindow.Instance.ShouldBeDrawnNextGUIFrame )
		{
			x = AlertsWindow.Instance.Bounds.xMax + 16;
			y = AlertsWindow.Instance.Bounds.y;
		}
		else
		{
			x = ResourceWindow.Instance.Bounds.x;
			y = ResourceWindow.Instance.Bounds.yMax + 16;
		}

		this.renderer.DrawDelayedGUITextAutosized( this.lastDebugText,Mathf.RoundToInt(x),
			Mathf.RoundToInt(y), Mathf.FloorToInt( Game.Instance.ActualWidth - x),
			AnchorLocation.DownLeft, ColorMath.LightGray, FontType.SmallInfo, DrawIn.ScreenUnits, SortLayer.ABOVE_NORMAL );
	}
}

	/// <summary>
	/// Loads each small HUD icon only if it is still null, so calling this again costs nothing once
	/// everything is loaded.
	/// </summary>
	public void InitializeImages()
	{
		if ( metalImageSmall == null )
			metalImageSmall = this.GetGameImage( "MetalSmall", TextureWrapMode.Clamp );

		if ( aiLevelImageSmall == null )
			aiLevelImageSmall = this.GetGameImage( "AILevelSmall", TextureWrapMode.Clamp );

		if ( knowledgeImageSmall == null )
			knowledgeImageSmall = this.GetGameImage( "KnowledgeSmall", TextureWrapMode.Clamp );

		if ( hackingImageSmall == null )
			hackingImageSmall = this.GetGameImage( "HackingSmall", TextureWrapMode.Clamp );

		// If any of the three energy slots is null, the whole array is replaced and every slot is
		// loaded again, not just the missing one.
		if ( energyImages == null || energyImages[0] == null || energyImages[1] == null || energyImages[2] == null )
		{
			energyImages = new GameImage[3];
			energyImages[0] = this.GetGameImage( "Energy1", TextureWrapMode.Clamp );
			energyImages[1] = this.GetGameImage( "Energy2", TextureWrapMode.Clamp );
			energyImages[2] = this.GetGameImage( "Energy3", TextureWrapMode.Clamp );
		}

		// Same all-or-nothing reload as the energy icons, here for the five gather point images.
		if ( gatherPointImages == null || gatherPointImages[0] == null || gatherPointImages[1] == null || gatherPointImages[2] == null || gatherPointImages[3] == null || gatherPointImages[4] == null )
		{
			gatherPointImages = new GameImage[5];
			gatherPointImages[0] = this.GetGameImage( "Resources/GatherPoint/1", TextureWrapMode.Clamp );
			gatherPointImages[1] = this.GetGameImage( "Resources/GatherPoint/2", TextureWrapMode.Clamp );
			gatherPointImages[2] = this.GetGameImage( "Resources/GatherPoint/3", TextureWrapMode.Clamp );
			gatherPointImages[3] = this.GetGameImage( "Resources/GatherPoint/4", TextureWrapMode.Clamp );
			gatherPointImages[4] = this.GetGameImage( "Resources/GatherPoint/5", TextureWrapMode.Clamp );
		}
	}

#region DrawInInjections

	/// <summary>
	/// The MiniMap is created before the HUD check, so it exists even while the HUD is hidden; it
	/// is rendered only when the HUD is enabled.
	/// </summary>
	private void DrawMinimap()
	{
		if ( miniMap == null ) miniMap = new MiniMap();

		if ( !this.IsHUDEnabled )
			return;

		this.IsDrawingMinimap = true;

		//Make sure it gets set correctly every time.
		miniMap.OverridePlanet = null;
		// The override is cleared first and then set to the hovered planet only while the minimap
		// key is held in galaxy view, so it never carries over from an earlier frame.
		if ( Instance.ActiveKeyBinds[(int)KeyBind.ShowMinimap] && Instance.ShowGalaxyView )
			miniMap.OverridePlanet = Instance.HoverPlanet;

		miniMap.Render( this.renderer );
	}

	/// <summary>
	/// Nothing is drawn when fog-of-war visibility shows only wormholes. Both the shot/explosion
	/// list and the general moving-object list go through the same filter and layer choice.
	/// </summary>
	private void RenderOtherMoving()
	{
		if ( currentVisNonSim == FoWVisibilityType.WormholesOnly )
			return;

		this.ApplyZoomTransform();

		//render otherMoving/explosions
		List<OtherObject> fgOtherMoving = this.LocalCurrentPlanetNonSim.FgOtherShotsExplosions;
		for ( int i = 0; i<fgOtherMoving.Count; i++ )
		{
			OtherObject of = fgOtherMoving[i];
			// Shots and explosions are hidden when the player's setting hides them, and also
			// whenever visibility is anything other than Clear.
			if ( of.TypeData.IsShot && (this.GameSettings.HideShots || currentVisNonSim != FoWVisibilityType.Clear) ) continue;
			if ( of.TypeData.IsExplosion && (this.GameSettings.HideExplosions || currentVisNonSim != FoWVisibilityType.Clear) ) continue;

			// DidRender is set only for objects that pass the filters above.
			of.DidRender = true;
			// Picks one of four layers: explosions or other moving objects, each on the far-zoom
			// or main layer depending on the renderer's current zoom mode.
			of.Render( this.renderer, of.TypeData.IsExplosion ? ( this.renderer.IsFarZoom ? DrawLayer.FarZoomExplosions : DrawLayer.MainExplosions ) : (this.renderer.IsFarZoom ? DrawLayer.FarZoomOtherMoving : DrawLayer.MainOtherMoving) );
		}
		fgOtherMoving = this.LocalCurrentPlanetNonSim.FgOtherMoving;
		for ( int i = 0; i<fgOtherMoving.Count; i++ )
		{
			OtherObject of = fgOtherMoving[i];
			if ( of.TypeData.IsShot && (this.GameSettings.HideShots || currentVisNonSim != FoWVisibilityType.Clear) ) continue;
			if ( of.TypeData.IsExplosion && (this.GameSettings.HideExplosions || currentVisNonSim != FoWVisibilityType.Clear) ) continue;

			of.DidRender = true;
			of.Render( this.renderer, of.TypeData.IsExplosion ? ( this.renderer.IsFarZoom ? DrawLayer.FarZoomExplosions : DrawLayer.MainExplosions ) : (this.renderer.IsFarZoom ? DrawLayer.FarZoomOtherMoving : DrawLayer.MainOtherMoving) );
		}
	}

	/// <summary>
	/// Walks every list in the array and draws each object's lines unless the fog-of-war check
	/// below hides them.
	/// </summary>
	private void RenderShipToShipLines( List<ForegroundObject>[] fgObjects )
	{
		this.ApplyZoomTransform();

		for ( int i = 0; i < fgObjects.Length; i++ )
		{
			List<ForegroundObject> fgs = fgObjects[i];
			for ( int j = 0; j < fgs.Count; j++ )
			{
				ForegroundObject f = fgs[j];
				// The lines are hidden only when visibility is not Clear and the unit belongs to
				// another team or is a minor faction. In that case it must also be mobile, a ship
				// module, or have existed since after the last scouting of both its current and
				// its cold-storage planet, whichever are set. A stationary non-module enemy that
				// was already there when its planet was last scouted still shows its lines.
				if ( currentVisNonSim != FoWVisibilityType.Clear
					&& (!Player.AreSameTeam( f.UnitData.PlayerNumber, Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor) )
					|| f.ActionStatus == ActionStatus.MinorFaction )
					&& ( f.UnitData.MoveSpeed > 0 || f.UnitData.Immutable.ShipType == ShipType.ShipModule
					|| ( (f.CurrentPlanet == null || f.ExistedSinceGameSecond > f.CurrentPlanet.LastScoutedGameSecond)
							&& (f.ColdStoragePlanet == null || f.ExistedSinceGameSecond > f.ColdStoragePlanet.LastScoutedGameSecond) ) ) )
					continue;

				f.RenderShipToShipLines( this.renderer );
			}
		}
	}


#endregion

#region GalaxyViewStuff...

	/// <summary>
	/// Does nothing unless the lobby options window will draw. Starfield, planets and hover text
	/// are drawn in that order, so hover text ends up on top.
	/// </summary>
	public void DrawLobby()
	{
		if ( !LobbyOptions.Instance.ShouldBeDrawnNextGUIFrame ) return;

		// IsRendering blocks re-entry, and the finally block clears it even if a render step
		// throws, so later frames are not blocked.
		if ( this.IsRendering ) return; //recursion prevention
		this.IsRendering = true;
		try
		{
			this.RenderLobbyStarfield();

			this.RenderLobbyPlanets();

			this.RenderLobbyPlanetHoverText();
		}
		finally
		{
			this.IsRendering = false;
		}
	}


	/// <summary>
	/// Draws a label above each non-obstacle planet flagged to show galaxy text. HoverPlanet ends
	/// as the last such planet found, or null if none is flagged.
	/// </summary>
	private void RenderLobbyPlanetHoverText()
	{
		this.ApplyNoZoomTransform();

		Planet text = null;
		foreach ( Planet p in this.planets )
		{
			if ( p.ShowGalaxyTextAbove && !p.IsObstacle )
			{
				text = p;
				// The label is the planet name plus an optional bracket holding the starting bonus
				// ship name and/or the hop count. Example: a hover path of 3 planets and no bonus
				// gives the name followed by "(2 " and Language.Hops and ")".
				string textStr = p.Name
					+ ((this.HoverPlanetPathNonSim.Count > 1 || p.StartingBonusShipType != ShipType.None) ? " (" + (p.StartingBonusShipType != ShipType.None ? ShipTypeData.Dictionary[(int)p.StartingBonusShipType].Name + (this.HoverPlanetPathNonSim.Count > 1 ? " " : string.Empty) : string.Empty) + (this.HoverPlanetPathNonSim.Count > 1 ? (this.HoverPlanetPathNonSim.Count - 1) + " " + Language.Hops : string.Empty) + ")" : string.Empty);
				int x = this.renderer.MeasureGUIText( textStr, FontType.Normal ).Width;

				int xc = p.DisplayOnly_EffectiveGalaxyLocationCenter.X;
				int yc = p.DisplayOnly_EffectiveGalaxyLocationCenter.Y;
				// The label is lifted 30 pixels above the planet center. It is then pushed left so
				// its measured width does not reach the LobbyPlayer window, kept at least 40
				// pixels from the left edge, and y is clamped to zero or more.
				yc -= 30;
				if ( xc + x > LobbyPlayer.Instance.Bounds.x )
					xc = Mathf.RoundToInt(LobbyPlayer.Instance.Bounds.x) - x;
				if ( xc < 40)
					xc = 40;
				if ( yc < 0 ) yc = 0;
				if ( xc < 0 ) xc = 0;
				this.renderer.DrawDelayedGUITextAutosized( textStr, xc, yc, 10000, AnchorLocation.Down,
					ColorMath.LightBlue, FontType.SmallInfo, DrawIn.ScreenUnits, SortLayer.ABOVE_NORMAL );
			}
		}

		Instance.HoverPlanet = text;
	}


	/// <summary>
	/// Draws the lobby galaxy in layers: obstacles first, then every planet's circle, then path or
	/// adjacency lines, then the non-obstacle planets, then the starting-position adjacency counts.
	/// Returns the number of non-obstacle planets drawn.
	/// </summary>
	private int RenderLobbyPlanets()
	{
		int planetsRendered = 0;
		this.ApplyNoZoomTransform();
		foreach ( Planet p in this.planets )
		{
			if ( p.IsObstacle )
			{
				p.RenderGalaxyView( this.renderer, true );
			}
		}

		foreach ( Planet p in this.planets )
		{
			p.RenderGalaxyViewCircle( this.renderer, true );
		}

		// A hover path is drawn only if humans can see the link between every consecutive pair of
		// planets in it; one hidden link suppresses the whole path.
		if ( this.HoverPlanetPathNonSim != null && this.HoverPlanetPathNonSim.Count > 0 )
		{
			Planet last = null;
			bool showPath = true;
			foreach ( Planet p in this.HoverPlanetPathNonSim )
			{
				if ( last != null && !last.HumansCanSeeLinkTo( p ) )
				{
					showPath = false;
					break;
				}
				last = p;
			}

			if ( showPath )
			{
				last = null;
				foreach ( Planet p in this.HoverPlanetPathNonSim )
				{
					if ( last != null )
						this.renderer.DrawLineAngled( last.DisplayOnly_EffectiveGalaxyLocationCenter.X, last.DisplayOnly_EffectiveGalaxyLocationCenter.Y,
										p.DisplayOnly_EffectiveGalaxyLocationCenter.X, p.DisplayOnly_EffectiveGalaxyLocationCenter.Y, 4, ColorMath.HoverPlanetPath, DrawIn.ScreenUnits, DrawLayer.GalaxyViewHighlightedPaths );
					last = p;
				}
			}
		}
		else
		{
			// Without a hover path, the first planet controlled by the local player is stored as
			// the current lobby planet, and lines are drawn from the hovered planet to each linked
			// planet whose link humans can see.
			Planet friendly = null;
			foreach ( Planet p in this.planets )
			{
				if ( p.ControllingPlayer == Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor) )
				{
					this.currentPlanetLobbyNonSim = p;
					break;
				}
			}

			if ( this.HoverPlanet != null && this.HoverPlanet.LinkedPlanets != null )
			{
				if ( this.HoverPlanet == friendly || friendly == null )
				{
					foreach ( Planet p in this.HoverPlanet.LinkedPlanets )
					{
						if ( this.HoverPlanet.HumansCanSeeLinkTo( p ) )
						{
							this.renderer.DrawLineAngled( this.HoverPlanet.DisplayOnly_EffectiveGalaxyLocationCenter.X, this.HoverPlanet.DisplayOnly_EffectiveGalaxyLocationCenter.Y,
									p.DisplayOnly_EffectiveGalaxyLocationCenter.X, p.DisplayOnly_EffectiveGalaxyLocationCenter.Y, 3, ColorMath.HoverPlanetAdjacent, DrawIn.ScreenUnits, DrawLayer.GalaxyViewHighlightedPaths );
						}
					}
				}
			}
		}

		foreach ( Planet p in this.planets )
		{
			if ( !p.IsObstacle )
			{
				p.RenderGalaxyView( this.renderer, true );
				planetsRendered++;
			}
		}

		this.ApplyNoZoomTransform();

		foreach ( Planet p in this.planets )
		{
			// For each valid starting position, counts its links that are not offroad and prints
			// "x" plus that count beside the planet. Counts of 2 or less are green, 3 is blue, 4
			// to 5 is orange, and 6 or more is red.
			if ( p.IsValidStartingPosition && p.LinkedPlanets != null )
			{
				int beginningAjancencyCount = 0;
				for ( int i = 0; i < p.LinkedPlanets.Count; i++ )
				{
					if ( p.LinkedPlanets[i].IsOffroad ) continue;
					beginningAjancencyCount++;
				}
				this.renderer.DrawDelayedGUITextAutosized( "x" + beginningAjancencyCount, p.DisplayOnly_EffectiveGalaxyLocationCenter.X + 8, p.DisplayOnly_EffectiveGalaxyLocationCenter.Y + 10, 10000, AnchorLocation.DownLeft,
					beginningAjancencyCount <= 2 ? ColorMath.LightGreen : beginningAjancencyCount <= 3 ? ColorMath.LightBlue : beginningAjancencyCount <= 5 ? ColorMath.LightOrange : ColorMath.LightRed, FontType.TinyBold, DrawIn.ScreenUnits, SortLayer.ABOVE_NORMAL );
			}
		}

		return planetsRendered;
	}

	private void RenderLobbyStarfield()
	{
		this.ApplyNoZoomTransform();

		Starfield.RenderGalaxyView( this.renderer, true );
	}
#endregion

#region Viewport

public int ViewportX { get { return this.viewportX; } }
public int ViewportY { get { return this.viewportY; } }
public int ViewportWidth { get{ return this.viewportWidth; } }
public int ViewportHeight { get{ return this.viewportHeight; } }
public int ViewportBaseWidth { get { return this.viewportBaseWidth; } }
public int ViewportBaseHeight { get { return this.viewportBaseHeight; } }
public int ViewportCenterX { get { return this.viewportCenterX; } }
public int ViewportCenterY { get { return this.viewportCenterY; } }
public FInt Zoom { get{ return this.zoom; } }

/// <summary>
/// While an animated zoom is running in the requested direction, returns the target instead of the
/// current zoom, so repeated zoom requests add onto where the animation is heading. For example,
/// zooming in toward 0.8 from 0.5 returns 0.8 for a zoom-in request and 0.5 for a zoom-out request.
/// </summary>
public FInt GetEffectiveAdditiveZoom( bool IsForZoomIn )
{
	if ( this.isTargetZooming )
	{
		if ( ( this.Zoom < this.targetZoom ) == IsForZoomIn )
			return this.targetZoom;
		else
			return this.zoom;
	}
	else
		return this.zoom;
}

/// <summary>
/// Records the cursor screen point so a non-centered animated zoom can keep the world point under
/// it fixed. An immediate change cancels any animation and applies the clamped value at once;
/// otherwise CheckZoom steps toward value at Speed.
/// </summary>
public void SetZoomWithSpeed( FInt value, bool GoImmediately, bool CenterZoom, FInt Speed )
{
	this.nonCenterZoomScreenPoint = ZenmevelMouseInput.NonGUIInstance.ScreenPoint;

	if ( GoImmediately )
	{
		this.targetZoom = Mat.Zero;
		this.targetZoomSpeed = Mat.Zero;
		this.isTargetZooming = false;
		this.isCenterZooming = true;

		this.SetZoomInner( value );
	}
	else
	{
		this.targetZoom = value;
		this.targetZoomSpeed = Speed;
		this.isTargetZooming = true;
		this.isCenterZooming = CenterZoom;
	}
}

/// <summary>
/// Every zoom change ends here. The value is clamped to at most one and at least MaxZoom, and the
/// viewport is rebuilt so its size matches the new zoom.
/// </summary>
private void SetZoomInner( FInt value )
{
	this.zoom = value;

	if ( this.zoom > Mat.One ) { this.zoom = Mat.One; }
	if ( this.zoom < MaxZoom ) { this.zoom = MaxZoom; }

	this.RecalculateViewport();
}

/// <summary>
/// Called repeatedly; held zoom keys take priority and cancel any animated zoom. Otherwise an
/// active target zoom is advanced. Steps are applied only after at least 0.032 seconds of real time
/// have built up, and they are sized by that elapsed time.
/// </summary>
public void CheckZoom()
{
	bool canIncrease = ActiveKeyBinds[(int)KeyBind.ZoomIn];
	bool canDecrease = ActiveKeyBinds[(int)KeyBind.ZoomOut];

	if ( canIncrease || canDecrease )
	{
		this.targetZoom = Mat.Zero;
		this.targetZoomSpeed = Mat.Zero;
		this.isTargetZooming = false;

		FInt speed = this.GameSettings.KeyboardDirectZoomSpeed;
		// With ReverseZoomSpeed, Shift slows zooming by leaving the doubled speed off; without it,
		// Shift doubles the speed.
		if ( this.GameSettings.ReverseZoomSpeed )
		{
			if ( !ActiveKeyBinds[(int)KeyBind.Shift] )
				speed *= 2;
		}
		else
		{
			if ( ActiveKeyBinds[(int)KeyBind.Shift] )
				speed *= 2;
		}

		// Below zoom 0.5, speed is scaled in proportion to zoom; at zoom 0.25 the speed is halved,
		// so zooming far out does not jump in large steps.
		if ( this.zoom < FInt.FromParts( 0, 500 ) )
			speed *= this.zoom / FInt.FromParts( 0, 500 );

		this.accumulatedCheckZoomTicks += Instance.RealControlsDeltaTime;
		
		//Only every 32ms.
		if ( this.accumulatedCheckZoomTicks < 0.032 ) return;

		// Example: a speed of 1.0 with 0.04 seconds built up gives a step of 0.04. A step that
		// rounds to zero or less returns early and keeps the built-up time, so it can grow into a
		// usable step later.
		speed = FInt.CreateFromDoubleNonSim( speed.ToDoubleNonSim() * this.accumulatedCheckZoomTicks );
		if ( speed.RawValue <= 0 )
			return;

		this.accumulatedCheckZoomTicks = 0f;

		if ( canIncrease )
		{
			// The world point under the cursor is taken before and after the zoom. The center is
			// then shifted by the difference so that point stays under the cursor.
			ZenmevelPoint startedAt = Instance.PointFromCursor( ZenmevelMouseInput.NonGUIInstance.ScreenPoint );

			FInt newValue = this.Zoom + speed;
			this.SetZoomInner( newValue );

			if ( this.GameSettings.ZoomInHotkeysCenterOnCursor && !ActiveKeyBinds[(int)KeyBind.ZoomWithoutCenteringOnCursor] )
			{
				ZenmevelPoint movedTo = Instance.PointFromCursor( ZenmevelMouseInput.NonGUIInstance.ScreenPoint );
				int newX = this.ViewportCenterX + startedAt.X - movedTo.X;
				int newY = this.ViewportCenterY + startedAt.Y - movedTo.Y;
				this.SetViewportCenter( newX, newY );
			}
		}
		else
		{
			this.SetZoomInner( this.Zoom - speed );
		}
	}
	else if ( this.isTargetZooming )
	{
		FInt speed = this.targetZoomSpeed;

		if ( this.zoom < FInt.FromParts( 0, 500 ) )
			speed *= this.zoom / FInt.FromParts( 0, 500 );

		// The animated path counts full real delta time, while the keyboard path above counts
		// controls delta time.
		this.accumulatedCheckZoomTicks += Instance.RealFullDeltaTime;
		//Only every 32ms.
		if ( this.accumulatedCheckZoomTicks < 0.032 ) return;

		speed = FInt.CreateFromDoubleNonSim( speed.ToDoubleNonSim() * this.accumulatedCheckZoomTicks );
		if ( speed.RawValue <= 0 )
			return;

		this.accumulatedCheckZoomTicks = 0f;

		if ( this.Zoom < this.targetZoom )
		{
			ZenmevelPoint startedAt = Instance.PointFromCursor( this.nonCenterZoomScreenPoint );

			FInt newValue = this.Zoom + speed;
			// The step is capped at the target. Once the target is reached, the animation state is
			// cleared in the block that follows.
			if ( newValue >= this.targetZoom )
			{
				newValue = this.targetZoom;
			}

			this.SetZoomInner( newValue );

			if ( newValue >= this.targetZoom )
			{
				this.targetZoom = Mat.Zero;
				this.targetZoomSpeed = Mat.Zero;
				this.isTargetZooming = false;
			}

			// For a non-centered zoom, the recorded screen point set in SetZoomWithSpeed is kept
			// over the same world point, unless the no-centering key is held.
			if ( !this.isCenterZooming )
			{
				if ( !ActiveKeyBinds[(int)KeyBind.ZoomWithoutCenteringOnCursor] )
				{
					ZenmevelPoint movedTo = Instance.PointFromCursor( this.nonCenterZoomScreenPoint );
					int newX = this.ViewportCenterX + startedAt.X - movedTo.X;
					int newY = this.ViewportCenterY + startedAt.Y - movedTo.Y;
					this.SetViewportCenter( newX, newY );
				}
			}
		}
		else
		{
			this.SetZoomInner( this.Zoom - speed );

			this.isCenterZooming = true; //so don't run the code that would correct for ctrl+scroll centering

			if ( this.Zoom <= this.targetZoom )
			{
				// Overshoot when zooming out is corrected by snapping to the target, after which
				// the animation state is cleared.
				this.SetZoomInner( this.targetZoom );

				this.targetZoom = Mat.Zero;
				this.targetZoomSpeed = Mat.Zero;
				this.isTargetZooming = false;
			}
		}
	}
}

/// <summary>
/// Far zoom means the zoom is below the icon threshold set in the game settings; without settings
/// loaded it is false.
/// </summary>
public bool GetIsFarZoom()
{
	if ( Instance.GameSettings == null )
		return false;
	return this.Zoom < Instance.GameSettings.ShowIconsAtLevel;
}

public void SetViewportCenter(int CenterX, int CenterY)
{
	this.viewportCenterX = CenterX;
	this.viewportCenterY = CenterY;
	this.RecalculateViewport();
}

/// <summary>
/// Switches to the first non-obstacle planet with the given number. A center of (0, 0) counts as no
/// center given, so the view stays where SetPlanet puts it. An unknown number does nothing.
/// </summary>
public void GoToPlanet(int PlanetNumber, int X, int Y)
{
	foreach (Planet p in Instance.planets)
	{
		if (p.IsObstacle) continue;
		if (p.PlanetNumber == PlanetNumber)
		{
			Instance.SetPlanet(p, false, true);
			if ( X != 0 || Y != 0 )
				Instance.SetViewportCenter(X, Y);
			return;
		}
	}
}

/// <summary>
/// Viewport size is the base size divided by zoom; at zoom 0.5 a 1000-wide base gives a 2000-wide
/// viewport. The center is then clamped so the viewport stays within plus or minus 20,000,000 on
/// each axis.
/// </summary>
public void RecalculateViewport()
{
	// Recalculate viewport dimensions
	float scale = this.zoom.ToFloatNonSim();
	this.viewportWidth = Mathf.RoundToInt( this.viewportBaseWidth / scale );
	this.viewportHeight = Mathf.RoundToInt( this.viewportBaseHeight / scale );

	ZenmevelRectangle potentialViewport = ZenmevelRectangle.Create( this.viewportCenterX - this.viewportWidth / 2,
		this.viewportCenterY - this.viewportHeight / 2, this.viewportWidth, this.viewportHeight );

	int boundDistance = 20000000;
	// A viewport wider than the full 40,000,000 span cannot fit, so its center is set so the left
	// edge sits at the negative bound.
	if ( potentialViewport.Width > boundDistance + boundDistance )
	{
		this.viewportCenterX = -boundDistance + ( potentialViewport.Width / 2 ); //centered
	}
	else
	{
		if ( potentialViewport.Left < -boundDistance )
			this.viewportCenterX = -boundDistance + ( potentialViewport.Width / 2 );
		if ( potentialViewport.Right > boundDistance )
			this.viewportCenterX = boundDistance - ( potentialViewport.Width / 2 );
	}

	if ( potentialViewport.Height > boundDistance + boundDistance )
	{
		this.viewportCenterY = -boundDistance + ( potentialViewport.Height / 2 ); //centered
	}
	else
	{
		if ( potentialViewport.Top < -boundDistance )
			this.viewportCenterY = -boundDistance + ( potentialViewport.Height / 2 );
		if ( potentialViewport.Bottom > boundDistance )
			this.viewportCenterY = boundDistance - ( potentialViewport.Height / 2 );
	}

	this.viewportX = potentialViewport.X;
	this.viewportY = potentialViewport.Y;

}
#endregion

/// <summary>
/// Does nothing in galaxy view. Renderer scaling is switched on only when zoomed out below one; at
/// zoom one the scale value is stored but not used.
/// </summary>
public void ApplyZoomTransform()
{
	if ( Instance.ShowGalaxyView )
		return;
	if ( this.zoom < Mat.One )
	{
		this.renderer.UseRenderScale = true;
		this.renderer.RenderScale = this.zoom.ToFloatNonSim();
	}
	else
	{
		this.renderer.UseRenderScale = false;
		this.renderer.RenderScale = this.zoom.ToFloatNonSim();
	}
}

/// <summary>
/// Turns renderer scaling off for screen-space drawing such as the lobby and labels, while still
/// storing the current zoom in RenderScale.
/// </summary>
public void ApplyNoZoomTransform()
{
	this.renderer.UseRenderScale = false;
	this.renderer.RenderScale = zoom.ToFloatNonSim();
}

	/// <summary>
	/// Returns early until the screen has a nonzero size. The scale factors are the reference width
	/// MIN_WIDTH and height 768 divided by the actual size. For example, a height of 1536 gives
	/// HeightScaleF 0.5, and exactly the reference size gives one.
	/// </summary>
	public void InitializeDisplayVariablesFromDeviceDimensions()
	{
		{
			if ( ActualWidth == 0 || ActualHeight == 0 ) return;

			if ( ActualWidth != MIN_WIDTH || ActualHeight != 768 )
			{
				WidthScale = (FInt)MIN_WIDTH / (FInt)ActualWidth;
				WidthScaleF = (FInt)MIN_WIDTH / (FInt)ActualWidth;
				HeightScaleF = (FInt)768 / (FInt)ActualHeight;

			}
			else
			{
				WidthScale = Mat.One;
				WidthScaleF = Mat.One;
				HeightScaleF = Mat.One;
			}
			WidthScaleFGalaxy = (FInt)MIN_WIDTH / ( (FInt)ActualWidth - LAYER_NORMAL );
			HeightScaleFGalaxy = (FInt)768 / ( (FInt)ActualHeight - 90 );

			// The lobby area runs up to the LobbyPlayer window's left edge and the LobbyOptions
			// window's top edge. A zero or negative result falls back to the reference size, so
			// the divisions below never use a nonpositive width.
			int tempWidth = ActualWidth - Mathf.CeilToInt( (float)ActualWidth - LobbyPlayer.Instance.Bounds.x );
			int tempHeight = ActualHeight - Mathf.CeilToInt( (float)ActualHeight - LobbyOptions.Instance.Bounds.y );

			if ( tempWidth <= 0 ) tempWidth = MIN_WIDTH;
			if ( tempHeight <= 0 ) tempHeight = 768;

			WidthScaleFGalaxyLobby = (FInt)MIN_WIDTH / (FInt)( tempWidth );
			HeightScaleFGalaxyLobby = (FInt)768 / (FInt)( tempHeight - 10 );

			// Only the base size is stored here; viewportWidth and viewportHeight change only when
			// RecalculateViewport runs next.
			this.SetViewportSize( ActualWidth, ActualHeight );
		}
	}

	/// <summary>
	/// Sets the unzoomed viewport size that RecalculateViewport divides by the zoom.
	/// </summary>
	private void SetViewportSize(int Width, int Height)
	{
		this.viewportBaseHeight = Height;
		this.viewportBaseWidth = Width;
	}

	/// <summary>
	/// Adds elapsed real time to a running total and moves whole seconds into
	/// NonSimRealSecondsElapsedDuringGame, keeping the fraction. Example: 2.7 seconds built up adds
	/// 2 and keeps 0.7.
	/// </summary>
	public void RunFrame()
	{
		this.IsRunningCycle = true;
		// Time is added only when the stored time is earlier than now, so a clock that moves
		// backward never subtracts time.
		if ( this.RunFrame_LastDateTime < DateTime.Now )
		{
			this.RunFrame_AccumulatedSubSecondRealTime += DateTime.Now - this.RunFrame_LastDateTime;

			if ( this.RunFrame_AccumulatedSubSecondRealTime.TotalSeconds >= 1 )
			{
				int deltaSeconds = (int)Math.Floor( this.RunFrame_AccumulatedSubSecondRealTime.TotalSeconds );
				Instance.NonSimRealSecondsElapsedDuringGame += deltaSeconds;
				this.RunFrame_AccumulatedSubSecondRealTime -= TimeSpan.FromSeconds( deltaSeconds );
			}
			this.RunFrame_LastDateTime = DateTime.Now;
		}

		// While exporting the unit relative chart, 500 cycles run per frame and only the first is
		// passed true; normally one cycle runs with true.
		if ( this.IsExportingUnitRelativeChart )
		{
			for ( int index = 0; index < 500; index++ )
			{
				this.RunNextCycle( index == 0 );
			}
		}else
		{
			this.RunNextCycle( true );
		}
		this.IsRunningCycle = false;
	}
#endregion
}
