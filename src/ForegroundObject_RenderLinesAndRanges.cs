/*
 * Draws a unit's overlays: screen-space command lines to its focal point, kill target, destination
 * and queued orders; textured beams in game space for assist, beam weapons, repair, tractor,
 * tachyon, cloaking, boost and exo-shield links; force-field sprites; and range circles for
 * attack, counter-shot, engineering and build reach. Attack and counter-shot circles share static
 * lists of circles already drawn. ResetRangeDrawingData has to run before a batch of range calls,
 * so those lists start empty and the duplicate cutoff matches the current zoom. Each later range
 * call skips a circle whose screen radius and center nearly match a listed one. Two helpers
 * compare buy queues item by item and scale energy or kill experience.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public partial class ForegroundObject {
    #region new implementation for 155

    /// <summary>
    /// Works in two phases. First come screen-space command lines, gated by the HUD, the
    /// command-line key binds and team. Then come game-space beams, which are drawn even with the
    /// HUD off, except boost and exo-shield lines, which also need the HUD.
    /// </summary>
    public void RenderShipToShipLines( UnityRenderer R ) {
        if (Game.Instance.IsHUDEnabled) {
            // The command lines use screen coordinates from PointToCursor, so render scaling is
            // turned off here. It is turned back on before the beams whether or not this block
            // ran.
            R.UseRenderScale = false;

            // Lines show when the global bind is held, or when the per-unit bind is held and this
            // unit is selected.
            if (Game.Instance.ActiveKeyBinds[(int)KeyBind.GlobalShowCommandLines] || (Game.Instance.ActiveKeyBinds[(int)KeyBind.ShowCommandLinesPerUnit] && this.IsSelectedNonSim ) ) {
                // Units on another team, and minor factions not allied to the player, get no lines
                // unless test mode is on. The team check uses the player whose UI this process is
                // showing.
                if ( ( !Player.AreSameTeam(UnitData.PlayerNumber, Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) ) ||
                       ( this.ActionStatus == ActionStatus.MinorFaction && UnitData.Immutable.MinorFactionStance != MinorFactionStance.PlayerAlly ) )
                     && !Game.Instance.TestMode ) {
                    //not on the player's team
                    //skip now
                } else {
                    // The bottom junk layer marks "no layer picked yet". The checks below call
                    // GetLinesLayer only on the first line that needs it, so the focal-point and
                    // kill-target lines share one lookup.
                    DrawLayer linesLayer = DrawLayer.BottommostHiddenJunkUnsorted;
                    if ( this.IsAttackMoving || this.IsFreeRoaming ) {
                        // The attack-move or free-roam line to the focal point is drawn only while
                        // ActionStatus holds its default value; any other status skips it.
                        if ( this.ActionStatus == default( ActionStatus ) ) {
                            if(linesLayer == DrawLayer.BottommostHiddenJunkUnsorted)
                                linesLayer = this.GetLinesLayer(false, false);

                            ZenmevelPoint center = Game.Instance.PointToCursor(this.LocationCenter);
                            ZenmevelPoint target = Game.Instance.PointToCursor(this.FocalPoint);
                            // Culling works in screen coordinates from the origin. A line is drawn
                            // when some part of it crosses that rectangle, so lines that start off
                            // screen can still show.
                            if (Mat.LineIntersectsRectangle(0, 0, Game.Instance.ViewportBaseWidth, Game.Instance.ViewportBaseWidth, center, target))
                                R.DrawLineAngled(center.X, center.Y,
                                    target.X, target.Y, 1f, UnitData.GetPlayerColorFullTrans( this.ActionStatus == ActionStatus.MinorFaction ), ShaderType.Additive, null, DrawIn.ScreenUnits, linesLayer);
                        }
                    }
                    // The kill-target line is 1.5 units wide, against 1 for the focal-point line,
                    // and both go on the same layer.
                    if ( this.ObjectToKill != null ) {
                        if( linesLayer == DrawLayer.BottommostHiddenJunkUnsorted )
                            linesLayer = this.GetLinesLayer(false, false);

                        ZenmevelPoint center = Game.Instance.PointToCursor( this.LocationCenter );
                        ZenmevelPoint target = Game.Instance.PointToCursor(this.ObjectToKill.LocationCenter );
                        if (Mat.LineIntersectsRectangle(0, 0, Game.Instance.ViewportBaseWidth, Game.Instance.ViewportBaseWidth, center, target))
                            R.DrawLineAngled( center.X, center.Y,
                                target.X, target.Y, 1.5f, UnitData.GetPlayerColorFullTrans( this.ActionStatus == ActionStatus.MinorFaction ), ShaderType.Additive, null, DrawIn.ScreenUnits, linesLayer);
                    }
                }
            }

            if (Game.Instance.ActiveKeyBinds[(int)KeyBind.GlobalShowCommandLines] || (Game.Instance.ActiveKeyBinds[(int)KeyBind.ShowCommandLinesPerUnit] && this.IsSelectedNonSim ) ) {

                // Destination and queued-order lines need a unit that moves, or one with buy
                // categories, a build queue and gather points allowed, or one flagged as able to
                // set a gather point.
                if( UnitData.MoveSpeed > 0 || ( UnitData.Immutable.BuyCategories.Length > 0 && UnitData.Immutable.HasBuildQueue && !UnitData.Immutable.CanNotSetGatherPointDespiteBuyMenu ) || UnitData.Immutable.CanSetGatherPoint ) {
                    if ( ( !Player.AreSameTeam(UnitData.PlayerNumber, Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) ) ||
                           ( this.ActionStatus == ActionStatus.MinorFaction && UnitData.Immutable.MinorFactionStance != MinorFactionStance.PlayerAlly ) )
                         && !Game.Instance.TestMode ) {
                        //not on the player's team
                        //skip now
                    } else {
                        // An empty DestinationPoint means there is no current move target, so no
                        // line leaves the unit.
                        if ( !Mat.IsPointEmpty( DestinationPoint ) ) {
                            DrawLayer destinationLayer = GetLinesLayer(true, false);
                            ZenmevelPoint center = Game.Instance.PointToCursor( this.LocationCenter );
                            ZenmevelPoint target = Game.Instance.PointToCursor( this.DestinationPoint );
                            if(Mat.LineIntersectsRectangle(0, 0, Game.Instance.ViewportBaseWidth, Game.Instance.ViewportBaseWidth, center, target))
                                R.DrawLineAngled( center.X, center.Y,
                                    target.X, target.Y, 2f,
                                    UnitData.GetPlayerColorPartTrans( this.ActionStatus == ActionStatus.MinorFaction ), ShaderType.Additive, null, DrawIn.ScreenUnits, destinationLayer );
                        }

                        // Queued commands form a chain in which each line starts where the last
                        // one ended. The chain begins at the current destination, or at the unit
                        // when there is none.
                        if ( this.CurrentCommands != null && this.CurrentCommands.Count > 0 ) {
                            DrawLayer commandLinesLayer = GetLinesLayer(false, true);
                            ZenmevelPoint center = Game.Instance.PointToCursor(Mat.IsPointEmpty(DestinationPoint) ? LocationCenter : DestinationPoint);
                            ZenmevelPoint target;
                            bool first = true;
                            bool done = false;
                            // For example, with destination D and commands Move A, Attack B, Move
                            // C, the lines run D to A, A to B's center, then B to C.
                            for ( int i = 0; i < this.CurrentCommands.Count; i++ ) {
                                if ( done )
                                    break;
                                UnitCommand command = this.CurrentCommands[i];
                                ZenmevelPoint nextCenter;

                                switch ( command.Type ) {
                                    case UnitCommandType.Attack:
                                    case UnitCommandType.Assist:
                                    case UnitCommandType.GetInTransport:
                                        // A command whose target object is null is passed over
                                        // without moving the chain start, so the next drawable
                                        // command connects from the last drawn point.
                                        if ( command.TargetObject != null )
                                            nextCenter = command.TargetObject.LocationCenter;
                                        else
                                            continue;
                                        break;
                                    case UnitCommandType.Move:
                                        nextCenter = command.TargetPoint;
                                        break;
                                    // A wormhole command sets done before drawing its own line.
                                    // The flag is checked at the top of the next pass, so no later
                                    // command is drawn.
                                    case UnitCommandType.Wormhole:
                                        done = true;
                                        if ( command.TargetPlanet != null ) {
                                            OtherObject wh = this.GetWormholeToPlanet( command.TargetPlanet );
                                            // With no wormhole to that planet, continue still
                                            // leaves done set, so the loop ends on the next pass
                                            // and draws nothing for this command.
                                            if ( wh == null )
                                                continue;
                                            else
                                                nextCenter = wh.LocationCenter;
                                        } else {
                                            continue;
                                        }
                                        break;
                                    // Any other command type adds no point, and the chain start
                                    // stays where it was.
                                    default:
                                        continue;
                                }
                                // Only the first drawable command gets this check. If it targets
                                // the current destination, the line would repeat the destination
                                // line drawn above with zero length, so it is skipped and the
                                // chain keeps starting from there.
                                if ( first ) {
                                    first = false;
                                    if ( nextCenter == DestinationPoint )
                                        continue;
                                }

                                target = Game.Instance.PointToCursor( nextCenter );
                                if(Mat.LineIntersectsRectangle(0, 0, Game.Instance.ViewportBaseWidth, Game.Instance.ViewportBaseWidth, center, target))
                                    R.DrawLineAngled( center.X, center.Y,
                                        target.X, target.Y, 2f,
                                        UnitData.GetPlayerColorMidTrans( this.ActionStatus == ActionStatus.MinorFaction ), ShaderType.Additive, 
                                        null, DrawIn.ScreenUnits, commandLinesLayer );

                                // center already holds screen coordinates, so the next segment
                                // starts here without a second conversion.
                                center = target; //now we need to go from this line's destination to the next one's
                            } //end for loop over commands
                        } //end if we had commands to draw
                    } //end if on the player's team
                } //end if we have a move speed
            }
        }

        // The beams below are given in game units, so scaling is restored. This runs even when the
        // HUD is off.
        R.UseRenderScale = true;
        // The assist beam needs the assisted object on this planet, assistance range, an enabled
        // buy queue and a unit that is not building itself.
        if ( this.IsInAssistanceRange && this.ObjectToAssist != null && this.ObjectToAssist.CurrentPlanet == this.CurrentPlanet && IsBuyQueueEnabled && !IsSelfBuilding ) {
            ZenmevelPoint center = LocationCenter;
            ZenmevelPoint target = this.ObjectToAssist.LocationCenter;
            // Game-space culling uses the viewport's world position and size, unlike the
            // screen-space test above.
            if (Mat.LineIntersectsRectangle(Game.Instance.ViewportX, Game.Instance.ViewportY, Game.Instance.ViewportWidth, Game.Instance.ViewportHeight, center, target)) {
                // A failing assist swaps only the image and layer; width, color and animation
                // offset are shared.
                if(this.IsFailingToAssist)
                    R.DrawLineAngled( center.X, center.Y,
                        target.X, target.Y, 32f, UnityEngine.Color.white,
                        ShaderType.Additive, BeamRepairFailureImage, Circle.Offset32MediumNonSim.Count, 0f, UVUseType.ExtendedStretched, DrawIn.GameUnits, true, DrawLayer.ShipRepairFailBeamsUnsorted );
                else
                    R.DrawLineAngled( center.X, center.Y,
                        target.X, target.Y, 32f, UnityEngine.Color.white,
                        ShaderType.Additive, BeamRepairImage, Circle.Offset32MediumNonSim.Count, 0f, UVUseType.ExtendedStretched, DrawIn.GameUnits, true, DrawLayer.ShipRepairSuccessBeamsUnsorted );
            }
        }
        // The beam weapon is drawn while seconds remain on it. BeamWeaponLevel 0 to 5 selects the
        // image and layer.
        if ( BeamWeaponSecondsRemaining > Mat.Zero ) {
            ZenmevelPoint center = LocationCenter;
            ZenmevelPoint target = BeamWeaponPoint;
            GameImage image = null;
            int beamWeaponImageWidth = 32;
            DrawLayer beamWeaponLayer = DrawLayer.ShipBeamWeapons0Unsorted;
            // A level outside 0 to 5 keeps a null image and the level-0 layer. Level 5 is 128
            // units wide; the others are 32.
            switch(UnitData.Immutable.BeamWeaponLevel ) {
                case 0:
                    image = BeamWeaponImage;
                    break;
                case 1:
                    image = BeamWeaponIImage;
                    beamWeaponLayer = DrawLayer.ShipBeamWeapons1Unsorted;
                    break;
                case 2:
                    image = BeamWeaponIIImage;
                    beamWeaponLayer = DrawLayer.ShipBeamWeapons2Unsorted;
                    break;
                case 3:
                    image = BeamWeaponIIIImage;
                    beamWeaponLayer = DrawLayer.ShipBeamWeapons3Unsorted;
                    break;
                case 4:
                    image = BeamWeaponIVImage;
                    beamWeaponLayer = DrawLayer.ShipBeamWeapons4Unsorted;
                    break;
                case 5:
                    image = BeamWeaponVImage;
                    beamWeaponImageWidth = 128;
                    beamWeaponLayer = DrawLayer.ShipBeamWeapons5Unsorted;
                    break;
            }
            if ( Mat.LineIntersectsRectangle( Game.Instance.ViewportX, Game.Instance.ViewportY, Game.Instance.ViewportWidth, Game.Instance.ViewportHeight, center, target ) ) {
                R.DrawLineAngled( center.X, center.Y,
                    target.X, target.Y, beamWeaponImageWidth, UnityEngine.Color.white,
                    ShaderType.Additive, image, Circle.Offset64FastNonSim.Count, 0f, UVUseType.ExtendedStretched, DrawIn.GameUnits, true, beamWeaponLayer );
            }
            // Extra beam points reuse the level's image, width and layer, and each is drawn from
            // the unit's center.
            if ( ExtraBeamWeaponPoints != null && ExtraBeamWeaponPoints.Count > 0 ) {
                foreach(ZenmevelPoint point in ExtraBeamWeaponPoints ) {
                    target = point;
                    if ( Mat.LineIntersectsRectangle( Game.Instance.ViewportX, Game.Instance.ViewportY, Game.Instance.ViewportWidth, Game.Instance.ViewportHeight, center, target ) ) {
                        R.DrawLineAngled( center.X, center.Y,
                            target.X, target.Y, beamWeaponImageWidth, UnityEngine.Color.white,
                            ShaderType.Additive, image, Circle.Offset64FastNonSim.Count, 0f, UVUseType.ExtendedStretched, DrawIn.GameUnits, true, beamWeaponLayer );

                    }
                }
            }
        }
        // Repair, tractor and tachyon beams go to each listed object on this unit's planet.
        // Objects on another planet are skipped, since a line between them would join points on
        // different planets.
        if ( this.MultiRepairObjects != null && MultiRepairObjects.Count > 0 ) {
            ZenmevelPoint center = LocationCenter;
            ZenmevelPoint target;
            foreach ( ForegroundObject otherObject in this.MultiRepairObjects ) {
                if ( otherObject.CurrentPlanet != this.CurrentPlanet )
                    continue;
                target = otherObject.LocationCenter;
                if ( Mat.LineIntersectsRectangle( Game.Instance.ViewportX, Game.Instance.ViewportY, Game.Instance.ViewportWidth, Game.Instance.ViewportHeight, center, target ) ) {
                    R.DrawLineAngled( center.X, center.Y,
                        target.X, target.Y, 32f, UnityEngine.Color.white,
                        ShaderType.Additive, BeamRepairImage, Circle.Offset32MediumNonSim.Count, 0f, UVUseType.ExtendedStretched, DrawIn.GameUnits, true, DrawLayer.ShipRepairSuccessBeamsUnsorted );
                }
            }
        }
        if ( this.TractorBeamObjects != null && TractorBeamObjects.Count > 0 ) {
            ZenmevelPoint center = LocationCenter;
            ZenmevelPoint target;
            foreach ( ForegroundObject otherObject in this.TractorBeamObjects ) {
                if ( otherObject.CurrentPlanet != this.CurrentPlanet )
                    continue;
                target = otherObject.LocationCenter;
                if ( Mat.LineIntersectsRectangle( Game.Instance.ViewportX, Game.Instance.ViewportY, Game.Instance.ViewportWidth, Game.Instance.ViewportHeight, center, target ) ) {
                    R.DrawLineAngled( center.X, center.Y,
                        target.X, target.Y, 32f, UnityEngine.Color.white,
                        ShaderType.Additive, BeamTractorImage, Circle.Offset32MediumNonSim.Count, 0f, UVUseType.ExtendedStretched, DrawIn.GameUnits, true, DrawLayer.ShipTractorBeamsUnsorted );
                }
            }
        }
        if ( this.TachyonBeamObjects != null && TachyonBeamObjects.Count > 0 ) {
            ZenmevelPoint center = LocationCenter;
            ZenmevelPoint target;
            foreach ( ForegroundObject otherObject in this.TachyonBeamObjects ) {
                if ( otherObject.CurrentPlanet != this.CurrentPlanet )
                    continue;
                target = otherObject.LocationCenter;
                if ( Mat.LineIntersectsRectangle( Game.Instance.ViewportX, Game.Instance.ViewportY, Game.Instance.ViewportWidth, Game.Instance.ViewportHeight, center, target ) ) {
                    R.DrawLineAngled( center.X, center.Y,
                        target.X, target.Y, 32f, UnityEngine.Color.white,
                        ShaderType.Additive, BeamTachyonImage, Circle.Offset32MediumNonSim.Count, 0f, UVUseType.ExtendedStretched, DrawIn.GameUnits, true, DrawLayer.ShipTachyonBeamsUnsorted );
                }
            }
        }
        // Cloaking boost beams show only to the viewing player's team, and only toward objects
        // that have cloaking.
        if ( this.CloakingBoostObjects != null && CloakingBoostObjects.Count > 0
             && Player.AreSameTeam(UnitData.PlayerNumber, Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) )) {
            ZenmevelPoint center = LocationCenter;
            ZenmevelPoint target;
            foreach ( ForegroundObject otherObject in this.CloakingBoostObjects ) {
                if( otherObject.CurrentPlanet != this.CurrentPlanet || !otherObject.UnitData.Immutable.HasCloaking )
                    continue;
                target = otherObject.LocationCenter;
                if ( Mat.LineIntersectsRectangle( Game.Instance.ViewportX, Game.Instance.ViewportY, Game.Instance.ViewportWidth, Game.Instance.ViewportHeight, center, target ) ) {
                    R.DrawLineAngled( center.X, center.Y,
                        target.X, target.Y, 32f, UnityEngine.Color.white,
                        ShaderType.Additive, BeamCloakingBoostImage, Circle.Offset32MediumNonSim.Count, 0f, UVUseType.ExtendedStretched, DrawIn.GameUnits, true, DrawLayer.ShipCloakingBoostBeamsUnsorted );
                }
            }
        }
        // Boost and exo-shield lines count as HUD and vanish when the HUD is off. The settings
        // flag hides boost lines but not the exo-shield line.
        if (Game.Instance.IsHUDEnabled) {
            if (!Game.Instance.GameSettings.DisableBoostLines) {
                // A munitions boost range of 100000 or more draws no lines. These lines are thin,
                // 2 units wide, and use a slower animation offset.
                if ( this.MunitionsBoostObjects != null && MunitionsBoostObjects.Count > 0 && UnitData.Immutable.MunitionsBoostRange < 100000 ) {
                    ZenmevelPoint center = LocationCenter;
                    ZenmevelPoint target;
                    foreach ( ForegroundObject otherObject in this.MunitionsBoostObjects ) {
                        if ( otherObject.CurrentPlanet != this.CurrentPlanet )
                            continue;
                        target = otherObject.LocationCenter;
                        if ( Mat.LineIntersectsRectangle( Game.Instance.ViewportX, Game.Instance.ViewportY, Game.Instance.ViewportWidth, Game.Instance.ViewportHeight, center, target ) ) {
                            R.DrawLineAngled( center.X, center.Y,
                                target.X, target.Y, 2f, UnityEngine.Color.white,
                                ShaderType.Additive, BeamMunitionsBoostImage, Circle.Offset8SlowNonSim.Count, 0f, UVUseType.ExtendedStretched, DrawIn.GameUnits, true, DrawLayer.ShipMunitionsBoostBeamsUnsorted );
                        }
                    }
                }
                // Armor boost lines reuse the shield boost image and layer.
                if ( this.ArmorBoostObjects != null && ArmorBoostObjects.Count > 0 ) {
                    ZenmevelPoint center = LocationCenter;
                    ZenmevelPoint target;
                    foreach ( ForegroundObject otherObject in this.ArmorBoostObjects ) {
                        if ( otherObject.CurrentPlanet != this.CurrentPlanet )
                            continue;
                        target = otherObject.LocationCenter;
                        if ( Mat.LineIntersectsRectangle( Game.Instance.ViewportX, Game.Instance.ViewportY, Game.Instance.ViewportWidth, Game.Instance.ViewportHeight, center, target ) ) {
                            R.DrawLineAngled( center.X, center.Y,
                                target.X, target.Y, 32f, UnityEngine.Color.white,
                                ShaderType.Additive, BeamShieldBoostImage, Circle.Offset32SlowNonSim.Count, 0f, UVUseType.ExtendedStretched, DrawIn.GameUnits, true, DrawLayer.ShipShieldBoostBeamsUnsorted );


                        }
                    }
                }
            }
            // Links this unit to its exo-shield when both are on the same planet, with the shield
            // boost image.
            if ( this.CurrentExoShield != null && CurrentExoShield.CurrentPlanet == CurrentPlanet ) {
                ZenmevelPoint center = LocationCenter;
                ZenmevelPoint target = CurrentExoShield.LocationCenter;
                if (Mat.LineIntersectsRectangle(Game.Instance.ViewportX, Game.Instance.ViewportY, Game.Instance.ViewportWidth, Game.Instance.ViewportHeight, center, target)) {
                    R.DrawLineAngled( center.X, center.Y,
                        target.X, target.Y, 32f, UnityEngine.Color.white,
                        ShaderType.Additive, BeamShieldBoostImage, Circle.Offset32SlowNonSim.Count, 0f, UVUseType.ExtendedStretched, DrawIn.GameUnits, true, DrawLayer.ShipShieldBoostBeamsUnsorted );
                }
            }
        }
    }

    /// <summary>
    /// Draws one force-field sprite per call. The invincibility bubble and the exo-shield case each
    /// return early, and only the last case is culled, against ViewportRight and ViewportBottom as
    /// the far edges.
    /// </summary>
    public void RenderForceField( UnityRenderer R, bool IsForTemporaryInvincibility, int ViewportBottom, int ViewportRight ) {
        GameImage field;
        FInt radius;
        int alpha;
        // Rotation follows a shared animated angle unless the settings turn it off, and then it
        // stays at 0.
        float rotation = Circle.InverseRotationDegreesFloatNonSim;
        if ( Game.Instance.GameSettings.DisableForceFieldRotation )
            rotation = 0;

        // The invincibility bubble scales by the unit's radius over 256, so a radius of 512 draws
        // at scale 2.
        if( IsForTemporaryInvincibility ) {
            int x = LocationCenter.X;
            int y = LocationCenter.Y;

            FInt unitSize = (FInt)UnitData.Immutable.LoneUnitRadius / 256;
            // Alpha rises as brightness falls with the animated offset. An offset of 30 gives
            // alpha 150 and gray 225.
            int value = 255 - Circle.Offset50NonSim.IntValue;
            R.DrawImageScaled( TemporaryInvincibilityForceFieldImage, x, y,
                ColorMath.FromARGB( 120 + Circle.Offset50NonSim.IntValue, value, value, value ),
                ShaderType.Normal, rotation, unitSize.ToFloatNonSim(), DrawFrom.CenterGameUnits, DrawLayer.MainForceFields );
            return;
        }

        // Each kind sets the image, the reference radius the current field radius is divided by,
        // and the base alpha. The AI home command station uses its own unit radius as that
        // reference.
        if ( UnitData.Immutable.IsShipBasedForceField ) {
            field = ForegroundObject.ShipBasedForceFieldImage;
            radius = 256;
            alpha = 120;
        } else if ( UnitData.Immutable.IsWeakForceField ) {
            field = ForegroundObject.WeakForceFieldImage;
            radius = 512;
            alpha = 120;
        } else if ( UnitData.Immutable.IsAIHomeCommandStation ) {
            field = ForegroundObject.StrongForceFieldImage;
            radius = UnitData.Immutable.LoneUnitRadius;
            alpha = 120;
        } else {
            field = ForegroundObject.StrongForceFieldImage;
            radius = 512;
            alpha = 120;
        }

        // When this object is the exo-shield of the unit it guards, the bubble is drawn on the
        // guarded unit and sized by that unit's radius over 256. The type choice above is ignored,
        // and nothing is drawn while the field is off.
        if ( this.GuardingObject != null && this.GuardingObject.CurrentExoShield == this ) {
            if ( !IsForceFieldOn )
                return;
            int x = this.GuardingObject.LocationCenter.X;
            int y = this.GuardingObject.LocationCenter.Y;

            FInt unitSize = (FInt)this.GuardingObject.UnitData.Immutable.LoneUnitRadius / 256;
            int value = 255 - Circle.Offset50NonSim.IntValue;
            R.DrawImageScaled( ForegroundObject.ShipBasedForceFieldImage, x, y,
                ColorMath.FromARGB( 120 + Circle.Offset50NonSim.IntValue, value, value, value ),
                ShaderType.Normal, rotation, unitSize.ToFloatNonSim(), DrawFrom.CenterGameUnits, DrawLayer.MainForceFields );
            return;
        }

        if ( IsForceFieldOn ) {
            // Returns when the field's bounding square lies wholly outside the viewport on any
            // side, tested in game units.
            if ( LocationCenter.X + CurrentForceFieldRadius < Game.Instance.ViewportX ) return;
            if ( LocationCenter.Y + CurrentForceFieldRadius < Game.Instance.ViewportY ) return;
            if ( LocationCenter.X - CurrentForceFieldRadius > ViewportRight ) return;
            if ( LocationCenter.Y - CurrentForceFieldRadius > ViewportBottom ) return;
            // Scale is the current radius over the reference. A radius of 1024 on a reference of
            // 512 draws at 2.
            FInt size = (FInt)CurrentForceFieldRadius / radius;
            int value = 255 - Circle.Offset50NonSim.IntValue;
            R.DrawImageScaled( field, LocationCenter.X, LocationCenter.Y,
                ColorMath.FromARGB( alpha + Circle.Offset50NonSim.IntValue, value, value, value ),
                ShaderType.Normal, rotation, size.ToFloatNonSim(), DrawFrom.CenterGameUnits, DrawLayer.MainForceFields );
        }
    }
    /// <summary>
    /// Draws one circle: the counter-shot radius when the unit has one, otherwise an engineering
    /// range. Filled selects the filled image and stops the rotation.
    /// </summary>
    public void RenderCounterShotRange( UnityRenderer R, bool Filled ) {
        bool hasCounterShotRadius = UnitData.Immutable.CounterShooterRadius > 0;
        // Engineering range is considered only without a counter-shot radius, so the two branches
        // below never both apply.
        bool hasEngineeringRange = !hasCounterShotRadius && ( UnitData.Immutable.EngineeringRange > 0 || UnitData.Immutable.SecondaryEngineeringRange > 0 );

        if ( !hasCounterShotRadius && !hasEngineeringRange )
            return;

        if( hasCounterShotRadius ) {
            // Holding the range-at-mouse bind centers the circle on the mouse's world point
            // instead of the unit.
            ZenmevelPoint center = Game.Instance.ActiveKeyBinds[(int)KeyBind.ShowUnitRangeAtMousePoint] ? ZenmevelMouseInput.NonGUIInstance.WorldPoint : LocationCenter;
            int radius = UnitData.Immutable.CounterShooterRadius;

            ZenmevelPoint localCenter = Game.Instance.PointToCursor( center );
            // The radius in screen pixels at the current zoom is the key for duplicate checks. For
            // example, a radius of 1000 at zoom 0.5 gives 500.
            int screenRadius = ( radius * Game.Instance.Zoom ).IntValue;
            List<RangeData> listToUse = Filled ? counterRangesFilled : counterRanges;

            // A circle with the same screen radius, listed within CounterRangeCutoff pixels of
            // this center since the last reset, suppresses this one and bumps the skip count. Many
            // stacked identical units then draw one circle.
            foreach ( RangeData rData in listToUse ) {
                if ( rData.Radius != screenRadius )
                    continue;
                if ( Mat.ApproxDistanceBetweenPointsFast( localCenter, rData.Center, CounterRangeCutoff ) <= CounterRangeCutoff ) {
                    SkippedCounterRanges++;
                    return;
                }
            }

            // The circle is recorded before drawing, so later calls that use this list are checked
            // against it.
            RangeData newData;
            newData.Center = localCenter;
            newData.Radius = screenRadius;
            listToUse.Add( newData );

            //this is just a counter-shot radius, so draw that. Cause we know it has one.
            FInt mult = (FInt)radius / 512;
            // Scale is radius over 512. The circle is placed in game coordinates, so zoom is not
            // applied here, unlike attack and build circles.
            R.DrawImageScaled( Filled ? ForegroundObject.CounterShotImage : Circle.RangeImage, center.X, center.Y, UnitData.GetPlayerColorPartTrans( this.ActionStatus == ActionStatus.MinorFaction ),
                ShaderType.Normal, Filled ? 0f : Circle.RotationDegreesFloatNonSim, mult.ToFloatNonSim(), DrawFrom.CenterGameUnits, DrawLayer.ShipRangesAndDestinations_CirclesUnsorted );
        } else {
            ZenmevelPoint center = Game.Instance.ActiveKeyBinds[(int)KeyBind.ShowUnitRangeAtMousePoint] ? ZenmevelMouseInput.NonGUIInstance.WorldPoint : LocationCenter;

            //this is an engineering range, so draw that.  cause it can't have a counter-shot one, because this is an else of that
            FInt mult = (FInt)( UnitData.Immutable.EngineeringRange > 0 ? UnitData.Immutable.EngineeringRange : UnitData.Immutable.SecondaryEngineeringRange ) / 512;
            R.DrawImageScaled( Filled ? ForegroundObject.EngineeringRangeImage : Circle.RangeImage, center.X, center.Y, UnitData.GetPlayerColorPartTrans( this.ActionStatus == ActionStatus.MinorFaction ),
                ShaderType.Normal, Filled ? 0f : Circle.RotationDegreesFloatNonSim, mult.ToFloatNonSim(), DrawFrom.CenterGameUnits, DrawLayer.ShipRangesAndDestinations_CirclesUnsorted );
        }
    }

    /// <summary>
    /// Two null queues are identical, and one null queue differs. Otherwise items are compared by
    /// position on type, number scheduled and number built, so the same items in a different order
    /// are not identical.
    /// </summary>
    public bool AreBuyQueuesIdentical( List<BuyQueueItem> OtherQueue ) {
        if ( OtherQueue == null || BuyQueue == null ) {
            if( OtherQueue == null && BuyQueue == null )
                return true;
            return false; //one was null, one wasn't
        }

        if ( BuyQueue.Count != OtherQueue.Count )
            return false;
        BuyQueueItem localItem;
        BuyQueueItem remoteItem;
        for ( int i = 0; i < BuyQueue.Count; i++ ) {
            localItem = BuyQueue[i];
            remoteItem = OtherQueue[i];
            if ( localItem.TypeToBuild != remoteItem.TypeToBuild )
                return false;
            if ( localItem.NumberScheduled != remoteItem.NumberScheduled )
                return false;
            if ( localItem.NumberBuilt != remoteItem.NumberBuilt )
                return false;
        }
        return true;
    }
    /// <summary>
    /// Every type except energy collectors returns EnergyProduction unchanged. A collector
    /// multiplies it by the owner's home command station count with a floor of 1, so 3 stations
    /// triple it and 0 stations leave it as is.
    /// </summary>
    public int ComputeActualEnergyOutput() {
        Player player = UnitData.Player;
        int rate = UnitData.EnergyProduction;
        int otherPlanet = CurrentPlanet.PlanetNumber;
        int homesOnOtherPlanet;
        switch ( UnitData.Immutable.Type ) {
            default: return rate;
            case ForegroundObjectType.EnergyCollector:
                homesOnOtherPlanet = UnitData.Player.CommandStationsHome.Count;
                if ( homesOnOtherPlanet < 1 )
                    homesOnOtherPlanet = 1;
                return rate * homesOnOtherPlanet;
        }
    }
    /// <summary>
    /// Returns the unit's experience worth. The exception is a positive worth for a moving unit of
    /// a non-default splinter faction killed on a given planet: an off-road planet divides the
    /// worth by OLD_TARGET_LIST_THRESHOLD_IN_SECONDS with a floor of 1, and any other planet grants
    /// 0.
    /// </summary>
    public int GetExperienceThatShouldBeGrantedForKill( Planet Planet ) { //this is a very specialized FO function
        int granted = UnitData.Immutable.WorthThisManyExperiencePoints;
        if ( granted > 0 && Planet != null && UnitData.Immutable.SplinterFactionType != SplinterFactionType.Default && UnitData.Immutable.BaseMoveSpeed > 0 ) {
            if ( Planet.IsOffroad ) {
                granted /= OLD_TARGET_LIST_THRESHOLD_IN_SECONDS;
                if ( granted < 1 ) granted = 1;
            } else {
                granted = 0;
            }
        }
        return granted;
    }
    /// <summary>
    /// Draws the build range in screen coordinates around the unit. Scale is range over 512 times
    /// zoom, and there is no duplicate check, so every call draws.
    /// </summary>
    public void RenderBuildRange( UnityRenderer R, bool Filled, int BuildRange ) {
        ZenmevelPoint center = this.LocationCenter;
        ZenmevelPoint localCenter = Game.Instance.PointToCursor( center );
        int screenRadius = ( BuildRange * Game.Instance.Zoom ).IntValue;

        FInt mult = (FInt) BuildRange / 512;
        mult *= Game.Instance.Zoom;

        R.DrawImageScaled( Filled ? Circle.RangeImageFilled : Circle.RangeImage, localCenter.X, localCenter.Y, UnitData.GetPlayerColor( this.ActionStatus == ActionStatus.MinorFaction ),
            ShaderType.Normal, Circle.RotationDegreesFloatNonSim, mult.ToFloatNonSim(), DrawFrom.CenterScreen, DrawLayer.ShipRangesAndDestinations_CirclesUnsorted );
    }
    /// <summary>
    /// Returns at once for units with no attack power and no death explosion, since neither can
    /// give a range.
    /// </summary>
    public void RenderAttackRange( UnityRenderer R, bool Filled ) {
        if ( UnitData.AttackPower <= 0 && UnitData.Immutable.ExplosionAfterDeathPower <= 0 )
            return; //no attack range or explosion anything, so we can't possibly have a range

        int rangeToDraw = 0;

        // With attack power, a melee shooter draws its target seek range and others draw their
        // attack range.
        if ( UnitData.AttackPower > 0 ) {
            rangeToDraw = UnitData.Immutable.AttackRange;

            if ( UnitData.Immutable.ShotIsMelee ) {
                //melee range should just be attack range
                rangeToDraw = UnitData.Immutable.TargetSeekRange;
            }
        }
        // The death-explosion range is used only when no attack range was found. For example, 0
        // attack power with an explosion range of 300 draws 300.
        if ( rangeToDraw <= 0 && UnitData.Immutable.ExplosionAfterDeathRange > 0 ) {
            rangeToDraw = UnitData.Immutable.ExplosionAfterDeathRange;
        }


        if ( rangeToDraw <= 0 )
            return; //no range after checking everything            
        // Ranges above ten million are not drawn.
        if ( rangeToDraw > 10000000 )
            return; //if something is trying to draw a range of 10 mil, clearly we don't intend to show it.  This was mostly added when trying to set subterra launcher max range to 2 billion.  that whole field should maybe just go away

        //make all regular ranges smaller by half if offroad (except for explosive units, we don't modify their range)
        if ( !UnitData.Immutable.ShotIsMelee && !UnitData.Immutable.ExplosionsEqualsDeath ) {
            // Non-melee units whose explosion is not their death draw half range when the rollup
            // has enemy radar jammers or the planet is off-road. 4000 becomes 2000, and both
            // causes together still halve it only once.
            if ( ( this.CurrentRollup != null && this.CurrentRollup.EnemyRadarJammers.Count > 0 ) ||
                 ( this.CurrentPlanet != null && this.CurrentPlanet.IsOffroad ) ) {
                rangeToDraw /= 2;
            }
        }

        CloakingLevel cloakLevel = CloakingLevel;
        bool isOnOurTeam = this.GetIsOnPlayersTeam( Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor) ); //note that this, if we're running a AI process, isnt really accurate, because its the local player number for THAT one, not yours. That's okay here
        // In test mode, holding the detailed tooltip bind treats any unit as ours, so cloaked
        // enemy ranges show too.
        if ( Game.Instance.TestMode && Game.Instance.ActiveKeyBinds[(int)KeyBind.ShowDetailedTooltip] )
            isOnOurTeam = true;

        // Fully cloaked units of other teams show no range at all.
        if ( cloakLevel == CloakingLevel.Full && !isOnOurTeam )
            return; //NOTHING can see these things.  Not even radar or ray shielding detect it

        ZenmevelPoint center = Game.Instance.ActiveKeyBinds[(int)KeyBind.ShowUnitRangeAtMousePoint] ? ZenmevelMouseInput.NonGUIInstance.WorldPoint : LocationCenter;
        ZenmevelPoint localCenter = Game.Instance.PointToCursor( center );
        int screenRadius = ( rangeToDraw * Game.Instance.Zoom ).IntValue;

        //static cache of ranges to draw, to avoid weird outliers
        List<RangeData> listToUse = Filled ? firingRangesFilled : firingRanges;
        // Same duplicate rule as counter-shot circles, using FiringRangeCutoff and the firing
        // lists for filled or outline circles.
        foreach(RangeData rData in listToUse ) {
            if ( rData.Radius != screenRadius )
                continue;
            if ( Mat.ApproxDistanceBetweenPointsFast( localCenter, rData.Center, FiringRangeCutoff ) <= FiringRangeCutoff ) {
                SkippedFiringRanges++;
                return;
            }
        }

        RangeData newData;
        newData.Center = localCenter;
        newData.Radius = screenRadius;
        listToUse.Add( newData );

        // Scale is range over 512 times zoom because the circle is placed in screen coordinates. A
        // range of 1024 at zoom 0.5 gives scale 1.
        FInt mult = (FInt) rangeToDraw / 512;
        mult *= Game.Instance.Zoom;
        R.DrawImageScaled( Filled ? Circle.RangeImageFilled : Circle.RangeImage, localCenter.X, localCenter.Y, UnitData.GetPlayerColor( this.ActionStatus == ActionStatus.MinorFaction ),
            ShaderType.Normal, Circle.RotationDegreesFloatNonSim, mult.ToFloatNonSim(), DrawFrom.CenterScreen, DrawLayer.ShipRangesAndDestinations_CirclesUnsorted );
    }

    /// <summary>
    /// Empties all four duplicate lists, zeroes both skip counts and sets both cutoffs to 275 game
    /// units at the current zoom, which is 550 pixels at zoom 2. Without a reset, new circles are
    /// checked against stale entries from earlier calls and the lists keep growing.
    /// </summary>
    public static void ResetRangeDrawingData() {
        firingRanges.Clear();
        firingRangesFilled.Clear();
        counterRanges.Clear();
        counterRangesFilled.Clear();
        SkippedFiringRanges = 0;
        SkippedCounterRanges = 0;
        FiringRangeCutoff = ( 275 * Game.Instance.Zoom ).IntValue;
        CounterRangeCutoff = ( 275 * Game.Instance.Zoom ).IntValue;
    }

    #endregion
}
