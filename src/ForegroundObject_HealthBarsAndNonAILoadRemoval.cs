/*
 * During save loading, CheckNonAIRemoveUnusedFGTypeOnLoad turns retired control-node object types
 * into flags or counters on a human player's galaxy-wide or per-planet settings. It also rewrites
 * retired reactor types to a current energy type, chosen by looking at other loaded objects.
 * RenderHealth draws per-unit overlays in two passes chosen by its flag: one pass draws the
 * forcefield, hull and attack-recharge bars, and the other draws debug or hover-damage text,
 * control-group icons, status labels, countdowns, cargo counts and the gather point.
 * GetCurrentAndMaxShieldStrength sums forcefield modules for both the forcefield bar and
 * GetShieldPercentNonSim, and GetEffectiveMaxKnowledgeCanGather sets the cap behind the exhausted
 * label.
 */
using System;
using UnityEngine;


public partial class ForegroundObject
{
  #region constructor
  #region load-time constructors
  /// <summary>
  /// Returns true when the type was absorbed into a setting or is not a player unit type, and false
  /// for player units and the rewritten reactor types. Type is passed by ref so the reactor cases
  /// can hand a replacement type back to the caller.
  /// </summary>
  private bool CheckNonAIRemoveUnusedFGTypeOnLoad( Planet PlanetToBe, ref ForegroundObjectType Type, int PlayerNumber )
  {
    // PlayerNumber is used directly as an index into players, so it must be a valid slot.
    Player pToBe = Game.Instance.players[PlayerNumber];
	// AI players return false before any setting is touched, so their objects keep their type
	// unchanged.
	if ( pToBe.Type == PlayerType.AI )
	  return false;

	PlayerPlanetSettings pObjToBe = null;
	if ( PlanetToBe != null )
	{
	  // The per-planet entry is created on demand for every non-AI call that has a planet, even
	  // when Type is not a per-planet case. This guarantees the single-planet counters below have
	  // a target.
	  if ( !pToBe.PerPlanetSettings.ContainsKey( PlanetToBe.PlanetNumber ) )
	    pToBe.PerPlanetSettings[PlanetToBe.PlanetNumber] = new PlayerPlanetSettings();
      pObjToBe = pToBe.PerPlanetSettings[PlanetToBe.PlanetNumber];
	}

    // Flag cases set a bool, so repeated nodes of one type leave it true. Counter cases add one
    // per node: three EngineerI nodes loaded for a player raise AutoBuildEngineerI by 3.
    switch ( Type )
	{
	case ForegroundObjectType.UnusedControlNodeAllowTeamControlOfShips:
	  pToBe.GalaxySettings.AllowTeamControlOfShips = true;
	  return true;
	case ForegroundObjectType.UnusedControlNodeAutoBuildEngineerI:
	  pToBe.GalaxySettings.AutoBuildEngineerI++;
	  return true;
	case ForegroundObjectType.UnusedControlNodeAutoBuildEngineerII:
	  pToBe.GalaxySettings.AutoBuildEngineerII++;
	  return true;
	case ForegroundObjectType.UnusedControlNodeAutoBuildEngineerIII:
	  pToBe.GalaxySettings.AutoBuildEngineerIII++;
	  return true;
	case ForegroundObjectType.UnusedControlNodeAutoBuildRebuilders:
	  pToBe.GalaxySettings.AutoBuildRebuilder++;
	  return true;
	case ForegroundObjectType.UnusedControlNodeAutoFRDMilitary:
	  pToBe.GalaxySettings.AutoFRDMilitary = true;
	  return true;
	case ForegroundObjectType.UnusedControlNodeAutoFRDEngineers:
	  pToBe.GalaxySettings.AutoFRDEngineers = true;
	  return true;
    case ForegroundObjectType.UnusedControlNodeFRDLimitedTo80000:
      pToBe.GalaxySettings.FRDLimitedTo80000 = true;
      return true;
	case ForegroundObjectType.UnusedControlNodeEngineersDoNotAutoAssistAllies:
	  pToBe.GalaxySettings.EngineersDoNotAutoAssistAllies = true;
	  return true;
	case ForegroundObjectType.UnusedControlNodeEngineersDoNotAutoAssistQueues:
	  pToBe.GalaxySettings.EngineersDoNotAutoAssistQueues = true;
	  return true;
	case ForegroundObjectType.UnusedControlNodeMakeFormationOffsetsSticky:
	  pToBe.GalaxySettings.MakeFormationOffsetsSticky = true;
	  return true;
	case ForegroundObjectType.UnusedControlNodeNoEvadeBehaviorOnFriendlyPlanets:
	  pToBe.GalaxySettings.NoEvadeBehaviorOnFriendlyPlanets = true;
	  return true;
	case ForegroundObjectType.UnusedControlNodeMRSRepairedShipsStayAtMRS:
	  pToBe.GalaxySettings.MRSRepairedShipsStayAtMRS = true;
	  return true;
	case ForegroundObjectType.UnusedControlNodeEngineersPreferNonMilitary:
	  pToBe.GalaxySettings.EngineersPreferNonMilitary = true;
	  return true;
	// This type is absorbed with no setting change at all; it only reports true.
	case ForegroundObjectType.UnusedControlNodeDisableAutoManufactoryManagement:
	  return true;
	case ForegroundObjectType.UnusedControlNodeSniperFocusFire:
	  pToBe.GalaxySettings.SniperFocusFire = true;
	  return true;
	case ForegroundObjectType.UnusedControlNodeNonSniperFocusFire:
	  pToBe.GalaxySettings.NonSniperFocusFire = true;
	  return true;
	case ForegroundObjectType.UnusedControlNodeNoRallyingToAlliedRallyPost:
	  pToBe.GalaxySettings.NoRallyingToAlliedRallyPost = true;
	  return true;
	case ForegroundObjectType.UnusedControlNodeReclaimedShipsRallyToRallyPost:
	  pToBe.GalaxySettings.ReclaimedShipsRallyToRallyPost = true;
	  return true;
	case ForegroundObjectType.UnusedControlNodeEngineersDoNotAutoAssistLowPowerShips:
	  pToBe.GalaxySettings.EngineersDoNotAutoAssistLowPowerShips = true;
	  return true;

	// ^Per player settings
	// v Per player per planet settings

	case ForegroundObjectType.UnusedControlNode_SinglePlanet_AutoBuildEngineerI:
	  // With no planet, pObjToBe is null, so the node is still absorbed (true) but nothing is
	  // counted.
	  if ( pObjToBe != null )
		pObjToBe.AutoBuildEngineerI++;
	  return true;
	case ForegroundObjectType.UnusedControlNode_SinglePlanet_AutoBuildEngineerII:
	  if ( pObjToBe != null )
		pObjToBe.AutoBuildEngineerII++;
	  return true;
	case ForegroundObjectType.UnusedControlNode_SinglePlanet_AutoBuildEngineerIII:
	  if ( pObjToBe != null )
		pObjToBe.AutoBuildEngineerIII++;
	  return true;
	case ForegroundObjectType.UnusedControlNode_SinglePlanet_AutoBuildRebuilders:
	  if ( pObjToBe != null )
		pObjToBe.AutoBuildRebuilder++;
	  return true;

	// ^Per player per planet settings
	// v Misc other objects

	case ForegroundObjectType.DeprecatedDoNotUse_EnergyReactor:
	// All three retired reactor tiers share one path that picks MatterConverter or
	// EnergyCollector.
	case ForegroundObjectType.DeprecatedDoNotUse_EnergyReactorII:
    case ForegroundObjectType.DeprecatedDoNotUse_EnergyReactorIII:
      //special case to be safe, converter/reactor merge
      bool result = false;
      // Scans every global object for an EnergyCollector of the same player whose loading data
      // places it on the same planet. The first match stops the scan.
      foreach ( ForegroundObject FGObj in Game.Instance.globalFgObjectsInternal.Values )
      {
        if ( FGObj.UnitData.Immutable.Type != ForegroundObjectType.EnergyCollector )
          continue;
        if ( FGObj.UnitData.Player.Number != PlayerNumber )
          continue;
        if ( FGObj.OnlyForDuringLoadingData == null )
          continue;
        if ( FGObj.OnlyForDuringLoadingData.LoadedPlanet == null )
          continue;
        if ( FGObj.OnlyForDuringLoadingData.LoadedPlanet.PlanetNumber != PlanetToBe.PlanetNumber )
          continue;

        //if we've made it here, then it's a reactor on the same world
        result = true;
        break;
      }

      // If such a collector already exists on that planet, this object becomes a MatterConverter;
      // otherwise it becomes the planet's EnergyCollector.
      if ( result )
        Type = ForegroundObjectType.MatterConverter;
      else
        Type = ForegroundObjectType.EnergyCollector;

      // False keeps the object, now under its replacement type.
      return false;

    default:
      // Types that the DatabaseContent table does not mark as player units are reported true; real
      // player units fall through to false.
      if ( !DatabaseContent.FgObjectIsPlayerUnit[ (int)Type ] )
	    return true;
      return false;
	}
  }
  #endregion
  #endregion

  #region other functions
  /// <summary>
  /// With IsForHealthBarsOnly false, debug or hover-damage text is drawn before the cloak check, so
  /// it can appear even for cloaked enemies. Both passes then stop for cloaked units that are not
  /// on the local UI player's team.
  /// </summary>
  public void RenderHealth( UnityRenderer R, bool IsForHealthBarsOnly )
  {
	if ( !IsForHealthBarsOnly )
	{
	  if ( Game.Instance.ShowShipTargetingInfoDisplay )
	  {
		if ( Game.Instance.DebugOutputOn )
		{
		  // In debug mode, the text is shown only for uncloaked units unless TestMode is on.
		  if ( this.CloakingLevel == CloakingLevel.None || Game.Instance.TestMode )
		  {
			// The anchor is the top of the sprite, converted from world coordinates to screen
			// coordinates and shifted 10 to the right.
			ZenmevelPoint HealthPoint = Game.Instance.PointToCursor( locationCenter.X, locationCenter.Y - this.UnitData.Immutable.Animator.Image.SpriteHalfHeight );

			HealthPoint.X += 10;
			R.DrawDelayedGUIText( "S:" + -1 + "/" + FailedToFindAttackTarget
			 + "\nAI:" + LastAISyncCycleNonSim
			 , HealthPoint.X, HealthPoint.Y, ColorMath.LightGreen, FontType.MediumInfo, DrawIn.ScreenUnits );
		  }
		}
		else if ( this.IsSelectedNonSim || this.CursorIsOver )
		{
		  // Hover damage is shown only when the unit has a kill target and shares a team with the
		  // player this process shows UI for. The value comes from the target's
		  // GetAttackPowerAgainstThis with this unit passed in, formatted with separators, e.g.
		  // 12345 becomes "12,345".
		  if ( this.ObjectToKill != null && Player.AreSameTeam(this.UnitData.PlayerNumber, Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor)) )
		  {
			int AttackDamage = this.ObjectToKill.GetAttackPowerAgainstThis( this );
			ZenmevelPoint HoverDamagePoint = Game.Instance.PointToCursor( locationCenter.X, locationCenter.Y - this.UnitData.Immutable.Animator.Image.SpriteHalfHeight );
			R.DrawDelayedGUIText( Language.HoverDamage + AttackDamage.ToString( "#,##0" ), HoverDamagePoint.X, HoverDamagePoint.Y, ColorMath.HitChanceGT70, FontType.TinyBold, DrawIn.ScreenUnits );
		  }
		}
	  }

      // Debug text ignores the targeting-display setting and is anchored at the sprite's
      // upper-left corner.
      if ( this.DebugText.Length > 0 )
      {
        ZenmevelPoint DebugPoint = Game.Instance.PointToCursor( locationCenter.X - this.UnitData.Immutable.Animator.Image.SpriteHalfWidth, locationCenter.Y - this.UnitData.Immutable.Animator.Image.SpriteHalfHeight );
        R.DrawDelayedGUIText( this.DebugText, DebugPoint.X, DebugPoint.Y, ColorMath.LightRed, FontType.TinyBold, DrawIn.ScreenUnits );
      }
	}

	//stealthed and not our ship?
	if ( this.CloakingLevel != CloakingLevel.None && !Player.AreSameTeam(this.UnitData.PlayerNumber, Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor)) )
	  return;

	if ( IsForHealthBarsOnly )
	{
	  // IsTooSmall applies only when the user hides bars in far zoom and the renderer is at far
	  // zoom. It suppresses the forcefield and hull bars and the setting-driven recharge bar.
	  bool IsTooSmall = Game.Instance.GameSettings.HideShipBarsInFarZoom && R.IsFarZoom;

      #region forcefield shield strength bar -- this is done first so the others can cover the colored end caps
      if ( !IsTooSmall && this.Modules != null && this.Modules.Length > 0 )
      {
        int TotalForcefieldMaxStrength;
        int TotalForcefieldCurrentStrength;
        this.GetCurrentAndMaxShieldStrength( out TotalForcefieldMaxStrength, out TotalForcefieldCurrentStrength );

        // Example: 300 current of 1000 max gives healthPercent 0.3, while 1000 of 1000 draws
        // nothing.
        if ( TotalForcefieldCurrentStrength != 0 && TotalForcefieldMaxStrength != 0 && TotalForcefieldMaxStrength != TotalForcefieldCurrentStrength ) //don't render the forcefield bar if there is no forcefield, or if we don't have any intel on what the max is, or if it is exactly the max
        {
          // At far zoom, the world center is converted to screen coordinates and the far-zoom
          // sprite width sets the size. Otherwise world coordinates and the unit's doubled radius
          // are used, matching the DrawIn choice passed to the line calls.
          ZenmevelPoint centerPoint = R.IsFarZoom ? Game.Instance.PointToCursor( LocationCenter ) : LocationCenter;
          int narrowWidth = R.IsFarZoom ? this.UnitData.Immutable.Animator.FarZoomImage.SpriteWidth : this.UnitData.Immutable.LoneUnitRadius2X;

          FInt healthPercent = (FInt)TotalForcefieldCurrentStrength / (FInt)TotalForcefieldMaxStrength;
          if ( healthPercent < Mat.Zero ) //shouldn't ever happen but just to be safe
            healthPercent = Mat.Zero;

          // Bar height and width are fractions of narrowWidth built with FInt.FromParts, and the
          // width is capped at 60 so large units do not get oversized bars.
          int barHeightY = centerPoint.Y - ( narrowWidth * FInt.FromParts( 0, 400 ) ).IntValue;
          int barWidthX = ( narrowWidth * FInt.FromParts( 0, 700 ) ).IntValue;
          if ( barWidthX > 60 )
            barWidthX = 60;
          int outerWidth = barWidthX - 2;
          // The fill is the inner span times the percent: a 60-wide bar at 0.3 gives outerWidth 58
          // and an inner fill of about 17.
          int innerWidth = ( (FInt)outerWidth * healthPercent ).IntValue;
          // The forcefield bar sits above the hull bar: 4 more at far zoom, otherwise 7*(2-Zoom),
          // which is 7 at Zoom 1 and grows as Zoom drops.
          if ( R.IsFarZoom )
            barHeightY -= 4;
          else
            barHeightY -= ( 7 * ( 1 + ( 1 - Game.Instance.Zoom ) ) ).IntValue;

          //at some combination of settings, a straight center align is *slightly* wrong, so we have to handle this semi-manually
          ZenmevelPoint outerLeft = ZenmevelPoint.Create( centerPoint.X - ( barWidthX / 2 ), barHeightY );
          // Integer halving means odd widths lose a pixel: a width of 41 spans center-20 to
          // center+20.
          ZenmevelPoint outerRight = ZenmevelPoint.Create( centerPoint.X + ( barWidthX / 2 ), barHeightY );

          // The thicker outer line is drawn first, then the thin fill starts one unit in from the
          // left edge and is innerWidth long, so an empty shield shows only the outer line.
          R.DrawLineHorizontal( outerLeft.X, outerRight.X, outerLeft.Y, 1.5f, ColorMath.ShipBasedForcefieldStrengthOuter, R.IsFarZoom ? DrawIn.ScreenUnits : DrawIn.ScreenSpace, DrawLayer.ShipLowBarsUnsorted );
          outerLeft.X += 1;
          outerRight.X = outerLeft.X + innerWidth;
          R.DrawLineHorizontal( outerLeft.X, outerRight.X, outerLeft.Y, 0.5f, ColorMath.ShipBasedForcefieldStrengthInner, R.IsFarZoom ? DrawIn.ScreenUnits : DrawIn.ScreenSpace, DrawLayer.ShipLowBarsUnsorted );
        }
      }
      #endregion

      #region hp bar -- this is done second so that the hull bars can cover the colored end caps
      int health = this.Health;
      int MaxHealth = this.UnitData.MaxHealth;
	  // For a carrier that holds units and has partial damage, the bar shows the most recently
	  // added contained unit instead. Example: that type has 5000 max and 1200 partial damage, so
	  // the bar shows 3800 of 5000, clamped at 0.
	  if ( this.UnitData.Immutable.ShipType == ShipType.Carrier &&
		this.BarracksContainedUnits.Count > 0 &&
		this.CarrierOnly_PartialDamageDone > 0 )
	  {
		ForegroundObjectType CurrentContainedType = this.BarracksContainedUnits[this.BarracksContainedUnits.Count-1];
		// If the player has no unit type for that entry, the carrier's own health and max are
		// kept.
		ForegroundUnitType CurrentContainedUnit = this.UnitData.Player.UnitTypes[(int)CurrentContainedType];
		if ( CurrentContainedUnit != null )
		{
		  MaxHealth = CurrentContainedUnit.MaxHealth;
		  health = MaxHealth - this.CarrierOnly_PartialDamageDone;
		  if ( health < 0 )
			health = 0;
		}
	  }

	  // The bar appears only when health differs from max, so full-health units show no hull bar.
	  if ( !IsTooSmall && health != MaxHealth )
	  {
		ZenmevelPoint centerPoint = R.IsFarZoom ? Game.Instance.PointToCursor( LocationCenter ) : LocationCenter;
        int narrowWidth = R.IsFarZoom ? this.UnitData.Immutable.Animator.FarZoomImage.SpriteWidth : this.UnitData.Immutable.LoneUnitRadius2X;

		int yTopOfBar = centerPoint.Y - ( narrowWidth * FInt.FromParts( 0, 400 ) ).IntValue;
		int tagWidth = ( narrowWidth * FInt.FromParts( 0, 700 ) ).IntValue;
        if ( tagWidth > 60 )
            tagWidth = 60;

        // Health is quantised into 0 to 20 steps for the cached texture lookup: 750 of 1000 gives
        // 15. A non-positive max falls back to the full 20.
        int useThis = 20;
        if ( MaxHealth > 0 )
          useThis = Mathf.RoundToInt( ( (float)health / (float)MaxHealth ) * 20 );

        #region new way
        // tagWidth >> 1 halves the width to find the left edge, so the image is centered on the
        // unit.
        int xLeft = centerPoint.X - ( tagWidth >> 1 );
        int yUp = yTopOfBar;

        // Render scale is turned on only around the near-zoom draw and reset right after, so later
        // draws are not scaled.
        if ( !R.IsFarZoom )
          R.UseRenderScale = true;

        R.DrawImage( ColorMath.GetHealthBarTexture( tagWidth, useThis ), xLeft, yUp, R.IsFarZoom ? DrawFrom.UpperLeftWorld : DrawFrom.UpperLeftScreen, DrawLayer.ShipHealthBars );

        if ( !R.IsFarZoom )
          R.UseRenderScale = false;
        #endregion
      }
      #endregion

      #region attack recharge bar
      // The bar shows while recharging, either by the user setting for units whose full recharge
      // exceeds 2 seconds, or always for non-AI units with the buy queue off and no minor-faction
      // status. The second case ignores IsTooSmall.
      if ( this.AttackRechargeSeconds > 0 )
      {
        if ( ( !IsTooSmall && this.FullAttackRechargeSeconds > 2 && Game.Instance.GameSettings.ShowShipRechargeBars ) ||
             ( !this.IsBuyQueueEnabled && this.UnitData.Player.Type != PlayerType.AI && this.ActionStatus != ActionStatus.MinorFaction ) )
        {
          ZenmevelPoint centerPoint = R.IsFarZoom ? Game.Instance.PointToCursor( LocationCenter ) : LocationCenter;
          int narrowWidth = R.IsFarZoom ? this.UnitData.Immutable.Animator.FarZoomImage.SpriteWidth : this.UnitData.Immutable.LoneUnitRadius2X;

          // Example: 3 of 6 seconds remaining fills half the bar, so the fill shrinks as the
          // recharge completes.
          FInt healthPercent = (FInt)this.AttackRechargeSeconds / (FInt)this.FullAttackRechargeSeconds;
          if ( healthPercent < Mat.Zero ) //shouldn't ever happen but just to be safe
            healthPercent = Mat.Zero;

          int barHeightY = centerPoint.Y - ( narrowWidth * FInt.FromParts( 0, 400 ) ).IntValue;
          int barWidthX = ( narrowWidth * FInt.FromParts( 0, 700 ) ).IntValue;
          if ( barWidthX > 60 )
            barWidthX = 60;
          int outerWidth = barWidthX - 2;
          int innerWidth = ( (FInt)outerWidth * healthPercent ).IntValue;
          if ( R.IsFarZoom )
            barHeightY += 4; //this being plus instead of minus is different than in the health bar; that is because the health bar is on the top, but this one is on the bottom
          else
            barHeightY += ( 7 * ( 1 + ( 1 - Game.Instance.Zoom ) ) ).IntValue; //this being plus instead of minus is different than in the health bar; that is because the health bar is on the top, but this one is on the bottom

          //at some combination of settings, a straight center align is *slightly* wrong, so we have to handle this semi-manually
          ZenmevelPoint outerLeft = ZenmevelPoint.Create( centerPoint.X - ( barWidthX / 2 ), barHeightY );
          ZenmevelPoint outerRight = ZenmevelPoint.Create( centerPoint.X + ( barWidthX / 2 ), barHeightY );

          R.DrawLineHorizontal( outerLeft.X, outerRight.X, outerLeft.Y, 1.5f, ColorMath.RechargeOuter, R.IsFarZoom ? DrawIn.ScreenUnits : DrawIn.ScreenSpace, DrawLayer.ShipLowBarsUnsorted );
          outerLeft.X += 1;
          outerRight.X = outerLeft.X + innerWidth;
          R.DrawLineHorizontal( outerLeft.X, outerRight.X, outerLeft.Y, 0.5f, ColorMath.RechargeInner, R.IsFarZoom ? DrawIn.ScreenUnits : DrawIn.ScreenSpace, DrawLayer.ShipLowBarsUnsorted );
        }
      }
      #endregion
    }
	else
	{
      // Control-group icons are shown only for the local player's own units, and only while
      // ShowControlGroups is active.
      if ( this.UnitData.PlayerNumber == Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) &&
		Game.Instance.ActiveKeyBinds[(int)KeyBind.ShowControlGroups] )
	  {
		// The shared list is cleared before each use so icons from another unit are not carried
		// over.
		ShipLevelImagesToDraw.Clear();
		if ( this.ControlGroup != null )
		{
		  // Each of the 10 control-group flags maps to the image at the same index.
		  for ( int i = 0; i < 10; i++ )
		  {
			if ( this.ControlGroup[i] && this.UnitData.PlayerNumber == Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) )
			  ShipLevelImagesToDraw.Add( ControlGroupImages[i] );
		  }
		}
		if( ShipLevelImagesToDraw.Count > 0 )
		{
		  // Icons start at the left edge of the unit radius and step 16 to the right: radius 20
		  // with groups 1 and 3 puts them at -20 and -4.
		  int xOffset = -this.UnitData.Immutable.LoneUnitRadius;
		  {
			GameImage Img;
			for ( int i = 0; i < ShipLevelImagesToDraw.Count; i++ )
			{
			  Img = ShipLevelImagesToDraw[i];

			  // Icons sit 7 above the top of the sprite.
			  ZenmevelPoint useP = Game.Instance.PointToCursor( this.locationCenter.X + xOffset, this.locationCenter.Y - this.UnitData.Immutable.Animator.Image.SpriteHalfHeight - 7 );

			  R.DrawImage( Img, useP.X, useP.Y, DrawFrom.UpperLeftScreen, DrawLayer.ShipControlGroups );

			  xOffset += 16;
			}
		  }
		}
	  }

	  // Everything below is skipped while HideUnitStatusText is active: energy, knowledge, countdowns,
	  // cargo and rally markers.
	  if ( Game.Instance.ActiveKeyBinds[(int)KeyBind.HideUnitStatusText] )
        return; //dont want to obscure the CTRL text for manual kill

	  // Only same-team units in Normal status get these labels. The else-if chain shows at most
	  // one of poor efficiency, exhausted, paused, or the knowledge/story number, in that
	  // priority.
	  if ( Player.AreSameTeam(this.UnitData.PlayerNumber, Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor))&& this.ActionStatus == ActionStatus.Normal )
	  {
		int modifierToTop = 0;
		// < binds tighter than !=, so this is a XOR of low net energy (under 2000) and the
		// ShowEnergyDisplay toggle. Low energy with the toggle off shows the number, high energy
		// with it on shows it, and low energy with it on hides it. A resource event is also
		// required.
		if ( this.UnitData.PlayerNumber == Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) &&
		  this.UnitData.Player.GetNetEnergyIgnoringBuffer() < 2000 != Game.Instance.ShowEnergyDisplay &&
		  this.UnitData.Player.HasHadResourceEvent )
		{
		  // The unit and everything it transports are summed, using full energy use for
		  // buy-queue-enabled units and low-power use otherwise; only totals of 500 or more are
		  // drawn.
		  int energyToShow = this.IsBuyQueueEnabled ? this.UnitData.EnergyUse : this.UnitData.LowPowerEnergyUse;
		  if ( this.TransportObjects != null )
		  {
			ForegroundObject FGObj;
			for ( int i = 0; i < this.TransportObjects.Count; i++ )
			{
			  FGObj = this.TransportObjects[i];
			  energyToShow += FGObj.IsBuyQueueEnabled ? FGObj.UnitData.EnergyUse : FGObj.UnitData.LowPowerEnergyUse;
			}
		  }
          if ( energyToShow >= 500 )
          {
            ZenmevelPoint useP = Game.Instance.PointToCursor( locationCenter.X, locationCenter.Y - this.UnitData.Immutable.Animator.Image.SpriteHalfHeight );
            R.DrawDelayedGUITextAutosized( energyToShow.ToString( "#,##0" ), useP.X, useP.Y, 10000, AnchorLocation.Up, ColorMath.EnergyInner, FontType.IngameOverlay, DrawIn.ScreenUnits, 6 );
          }
		}

		// Poor efficiency means the last tick produced something but less than the unit's listed
		// production.
		if ( this.LastEnergyProduced > 0 &&
			this.UnitData.EnergyProduction > this.LastEnergyProduced )
		{
		  ZenmevelPoint usePoint = Game.Instance.PointToCursor( locationCenter.X, locationCenter.Y - this.UnitData.Immutable.Animator.Image.SpriteHalfHeight );
		  R.DrawDelayedGUITextAutosized( Language.PoorEfficiency, usePoint.X, usePoint.Y, 10000, AnchorLocation.Up, ColorMath.LightRed, FontType.IngameOverlay, DrawIn.ScreenUnits, 6 );
		}
		else if ( this.UnitData.Immutable.BaseKnowledgeProduction > 0 &&
			!this.IsSelfBuilding &&
			this.CurrentPlanet != null &&
			this.UnitData.Player.KnowledgeFromPlanets[CurrentPlanet.PlanetNumber] >= this.GetEffectiveMaxKnowledgeCanGather() )
		{
		  // Exhausted means the player's knowledge from this planet has reached the cap from
		  // GetEffectiveMaxKnowledgeCanGather.
		  ZenmevelPoint usePoint = Game.Instance.PointToCursor( locationCenter.X, locationCenter.Y - this.UnitData.Immutable.Animator.Image.SpriteHalfHeight );
		  R.DrawDelayedGUITextAutosized( Language.Exhausted, usePoint.X, usePoint.Y, 10000, AnchorLocation.Up, ColorMath.LightRed, FontType.IngameOverlay, DrawIn.ScreenUnits, 6 );
		}
		else if ( this.IsSelfBuilding == false &&
			this.BuyQueue != null &&
			this.BuyQueue.Count > 0 &&
			this.UnitData.Player.GalaxySettings.PauseAllConstructors )
		{
		  // Paused is shown for a non-self-building unit with queued items while the player has
		  // all constructors paused.
		  ZenmevelPoint usePoint = Game.Instance.PointToCursor( locationCenter.X, locationCenter.Y - this.UnitData.Immutable.Animator.Image.SpriteHalfHeight );
		  R.DrawDelayedGUITextAutosized( Language.HoverPauseAll, usePoint.X, usePoint.Y, 10000, AnchorLocation.Up, ColorMath.LightRed, FontType.IngameOverlay, DrawIn.ScreenUnits, 6 );
		}
		else
		{
		  bool DrewKnowledge = false;
		  if ( this.UnitData.EffectiveKnowledgeProduction > 0 &&
			this.CurrentPlanet != null &&
			this.IsSelfBuilding == false )
		  {
			// Knowledge is shown if the unit is a knowledge hacker, the planet has no command
			// station, or the station is on this unit's team.
			if ( this.UnitData.Immutable.HackerType == HackerType.KnowledgeHacker ||
			  this.CurrentPlanet.OrbitalCommandStation == null ||
			  Player.AreSameTeam(this.UnitData.PlayerNumber, this.CurrentPlanet.OrbitalCommandStation.UnitData.PlayerNumber) )
			{
			  string JustTheNumber = "0";
			  if ( this.UnitData.Player.KnowledgeFromPlanets[CurrentPlanet.PlanetNumber] > 0 )
				JustTheNumber = this.UnitData.Player.KnowledgeFromPlanets[CurrentPlanet.PlanetNumber].ToString( "#,##0" );
              ZenmevelPoint useP = Game.Instance.PointToCursor( locationCenter.X, locationCenter.Y - this.UnitData.Immutable.Animator.Image.SpriteHalfHeight );
			  // The text is shifted left 5 per character to roughly center it: "12,000" has 6
			  // characters and moves 30 left.
			  useP.X = useP.X - ( JustTheNumber.Length * 5 );
			  useP.Y += modifierToTop;
              R.DrawDelayedGUITextAutosized( JustTheNumber, useP.X, useP.Y, 10000, AnchorLocation.Up, ColorMath.KnowledgeInner, FontType.IngameOverlay, DrawIn.ScreenUnits, 6 );
			  DrewKnowledge = true;
			}
		  }
		  // Story-related units fall back to a label from the Fallen Spire logic when no knowledge
		  // number was drawn; a null label draws nothing.
		  if ( !DrewKnowledge && this.UnitData.Immutable.IsRelatedToFallenSpireSpecialLogic )
		  {
			string JustTheNumber = SpecialLogic_FallenSpire.Instance.GetLabelForRenderHealthPhaseOfStoryRelatedObject( this );
			if ( JustTheNumber != null )
			{
			  ZenmevelPoint useP = Game.Instance.PointToCursor( locationCenter.X, locationCenter.Y - this.UnitData.Immutable.Animator.Image.SpriteHalfHeight );
			  useP.X = useP.X - ( JustTheNumber.Length * 5 );
			  useP.Y += modifierToTop;
              R.DrawDelayedGUITextAutosized( JustTheNumber, useP.X, useP.Y, 10000, AnchorLocation.Up, ColorMath.KnowledgeInner, FontType.IngameOverlay, DrawIn.ScreenUnits, 6 );
			}
		  }
		}
	  }

	  // Ability and attack countdowns are exclusive, and the ability countdown wins when both are
	  // enabled.
	  if ( this.UnitData.Immutable.ShowAbilityRechargeCountdown )
	  {
		bool DoBail = false;
		if ( this.UnitData.Immutable.SuppressAbilityRechargeCountdownIfPlanetNotHackable )
		{
		  // With suppression on, the countdown shows only on a planet whose command station
		  // belongs to an AI player and where the unit's hacker type reports itself active.
		  if ( this.CurrentPlanet == null || this.CurrentPlanet.OrbitalCommandStation == null ||
			this.CurrentPlanet.OrbitalCommandStation.UnitData.Player.Type != PlayerType.AI )
			DoBail = true;
		  if ( !DoBail )
		  {
			if ( !this.UnitData.Immutable.HackerType.GetIsHackerActive( this.CurrentPlanet, this ) )
			  DoBail = true;
		  }
		}
		if ( !DoBail )
	    {
		  ZenmevelPoint useP = Game.Instance.PointToCursor( locationCenter.X, locationCenter.Y - this.UnitData.Immutable.Animator.Image.SpriteHalfHeight );
          // The countdown is drawn 18 below the sprite-top anchor, as minutes text.
          R.DrawDelayedGUITextAutosized( Configuration.ToMinutesString( this.AbilityRechargeSeconds ), useP.X, useP.Y + 18, 10000, AnchorLocation.Up, ColorMath.White, FontType.IngameOverlay, DrawIn.ScreenUnits, 6 );
		}
      }
	  else if ( this.UnitData.Immutable.ShowAttackRechargeCountdown )
	  {
		if ( this.AttackRechargeSeconds > 0 )
	    {
		  ZenmevelPoint useP = Game.Instance.PointToCursor( locationCenter.X, locationCenter.Y - this.UnitData.Immutable.Animator.Image.SpriteHalfHeight );
          R.DrawDelayedGUITextAutosized( Configuration.ToMinutesString( this.AttackRechargeSeconds ), useP.X, useP.Y + 18, 10000, AnchorLocation.Up, ColorMath.White, FontType.IngameOverlay, DrawIn.ScreenUnits, 6 );
        }
      }

	  // Transports on the local team show loaded over capacity, e.g. "(3 / 8)". Otherwise any unit
	  // with a barracks list shows its contained count.
	  if ( this.UnitData.Immutable.TransportCapacity > 0 && Player.AreSameTeam(this.UnitData.PlayerNumber, Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor)) )
      {
        ZenmevelPoint useP = Game.Instance.PointToCursor( locationCenter.X, locationCenter.Y - this.UnitData.Immutable.Animator.Image.SpriteHalfHeight );
        R.DrawDelayedGUITextAutosized( "(" + ( this.TransportObjects == null ? 0 : this.TransportObjects.Count ) + " / " + this.UnitData.Immutable.TransportCapacity + ")", useP.X, useP.Y + 18, 10000, AnchorLocation.Up, ColorMath.SkyBlue, FontType.IngameOverlay, DrawIn.ScreenUnits, 6 );
      }
      else if ( this.BarracksContainedUnits != null )
      {
        ZenmevelPoint useP = Game.Instance.PointToCursor( locationCenter.X, locationCenter.Y - this.UnitData.Immutable.Animator.Image.SpriteHalfHeight );
        R.DrawDelayedGUITextAutosized( "(" + this.BarracksContainedUnits.Count + ")", useP.X, useP.Y + 18, 10000, AnchorLocation.Up, ColorMath.SkyBlue, FontType.IngameOverlay, DrawIn.ScreenUnits, 6 );
      }

      // The gather point is shown only while selected and set. Half the image size is subtracted
      // so the marker centers on the point.
      if ( this.IsSelectedNonSim && !Mat.IsPointEmpty( this.GatherPoint ) )
      {
        GameImage GatherPointImage = Game.gatherPointImage;
        if ( GatherPointImage != null )
        {
          ZenmevelPoint useP = Game.Instance.PointToCursor( this.GatherPoint.X, this.GatherPoint.Y );
          useP.X -= GatherPointImage.SpriteHalfWidth;
          useP.Y -= GatherPointImage.SpriteHalfHeight;
          R.DrawImage( GatherPointImage, useP.X, useP.Y, ColorMath.White, ShaderType.Normal, 0f, DrawFrom.UpperLeftScreen, DrawLayer.Flares );
        }
      }
    }
  }

  /// <summary>
  /// Both outputs start at 0 and accumulate over every module slot. An empty slot adds the max
  /// health of the forcefield type last mapped to it but no current strength, so destroyed
  /// generators lower the percentage. Example: two 1000-max forcefield slots, one destroyed and one
  /// at 600, give 600 of 2000.
  /// </summary>
  private void GetCurrentAndMaxShieldStrength( out int TotalForcefieldMaxStrength, out int TotalForcefieldCurrentStrength )
  {
    TotalForcefieldMaxStrength = 0;
    TotalForcefieldCurrentStrength = 0;

    for ( int i = 0; i < this.Modules.Length; i++ )
    {
      ForegroundObject Module = this.Modules[i];
      if ( Module == null )
      {
        // The mapping array may be shorter than Modules, so its length is checked before indexing.
        if ( this.LastModuleTypeToAttachmentPointMappings != null &&
          this.LastModuleTypeToAttachmentPointMappings.Length > i )
        {
          ForegroundObjectType lastForCurrentIndex = this.LastModuleTypeToAttachmentPointMappings[i];
          if ( lastForCurrentIndex != ForegroundObjectType.None &&
            this.UnitData.Player.UnitTypes[(int)lastForCurrentIndex] != null )
          {
            ForegroundUnitType unit = this.UnitData.Player.UnitTypes[(int)lastForCurrentIndex];
            if( unit.Immutable.CreatesForceField )
              TotalForcefieldMaxStrength += unit.MaxHealth;
          }
        }
        continue;
      }
      if ( Module.UnitData.Immutable.CreatesForceField )
      {
        TotalForcefieldMaxStrength += Module.UnitData.MaxHealth;
        TotalForcefieldCurrentStrength += Module.Health;
      }
    }
  }
  /// <summary>
  /// Zero max returns 0 instead of dividing. Otherwise the result is rounded, e.g. 600 of 2000
  /// gives 30.
  /// </summary>
  public int GetShieldPercentNonSim() //uses stale values
  {
    int currentShield;
    int maxShield;
    this.GetCurrentAndMaxShieldStrength( out maxShield, out currentShield );

    if ( maxShield == 0 )
      return 0;

    return Mathf.RoundToInt( ( (float)currentShield / (float)maxShield ) * 100 );
  }

  public int GetHealthPercentNonSim() //uses stale values
  {
    // Example: 450 of 600 health rounds to 75.
    return Mathf.RoundToInt( ( (float)this.Health / (float)this.UnitData.MaxHealth ) * 100 );
  }

  public int GetEffectiveMaxKnowledgeCanGather()
  {
	// Units using Spire archive knowledge rules get a cap of 9000; all others get 3000.
	if ( this.UnitData.Immutable.UsesSpireArchiveKnowledgeProductionRules )
	  return 9000;
    return 3000;
  }


  /// <summary>
  /// Returns true only for fully cloaked units that are not in Normal status, belong to an AI
  /// player, or are not ship modules. A fully cloaked, normal-status, human-owned ship module is
  /// the one cloaked case that returns false.
  /// </summary>
  private bool GetEffectiveIsForcefieldSuppressedByCloak()
  {
    bool result = false;
    #region forcefields
    if ( this.CloakingLevel == CloakingLevel.Full )
    {
      if ( this.ActionStatus != ActionStatus.Normal ||
        this.UnitData.Player.Type == PlayerType.AI )
        result = true;
      else if ( this.UnitData.Immutable.ShipType != ShipType.ShipModule )
        result = true;
    }
    #endregion
    return result;
  }
  #endregion
}
