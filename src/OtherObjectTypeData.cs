/*
 * Defines, for each foreground object type that is not a ship, the fixed settings used to spawn
 * and draw it: shots, shield and explosion flashes, junk and rock debris, energy capsules and
 * wormholes. The constructor switches on the type and calls one of the InitializeAnimator
 * overloads to get an animator. It then sets radius, speed, sound names, the localized shot label
 * and behaviour flags, and finally derives Radius2X and the Needs* flags from what the case set.
 * Every overload funnels into the nine-parameter InitializeAnimator, which reuses or creates an
 * animator and records shared ones in the ForegroundObject.TypeAnimators dictionary, keyed by
 * type. GetAnimatorForUse is called per spawned object and hands out either that shared animator
 * or a copy with its own counter.
 */
using System;
using System.Collections.Generic;

public class OtherObjectTypeData
{
	/// <summary>
	/// Static table of 2291 slots whose entries start null; the constructor does not store the new
	/// instance here.
	/// </summary>
	public static OtherObjectTypeData[] List = new OtherObjectTypeData[2291];

	public ForegroundObjectType Type;
	/// <summary>
	/// Filled by InitializeAnimator during construction. For shared types it is the same object
	/// held in ForegroundObject.TypeAnimators, so changes made through it, like SkipIfSmallerThan
	/// below, affect every user of that type. It stays null for the types whose case does nothing.
	/// </summary>
	public ForegroundObjectAnimator BaseAnimator;

	/// <summary>
	/// IsWormhole and IsShot are turned into NeedsWormholeData and NeedsShotData at the end of the
	/// constructor, while IsResource and IsExplosion feed NeedsMobileData directly.
	/// </summary>
	public bool IsWormhole;
	public bool IsExplosion;
	public bool IsShot;
    public bool IsResource;

    /// <summary>
    /// Additive unless the case changes it; the junk, rock, energy capsule and wormhole cases
    /// switch it to Normal.
    /// </summary>
    public ShaderType Shader = ShaderType.Additive;

	/// <summary>
	/// Set only by the missile cases: ShotMissile, the two armor-piercing missiles and
	/// ShotMLRSMissile.
	/// </summary>
	public bool CanAcquireNewTargetIfFirstGoesAway;

	/// <summary>
	/// Stays 0 for every explosion, debris, capsule and wormhole case; any value above 0 is enough
	/// on its own to make NeedsMobileData true.
	/// </summary>
	public int MoveSpeed = 0;

	/// <summary>
	/// Set by ExplosionGrenade and the two lightning-ball explosions, and counted as one of the
	/// NeedsMobileData inputs.
	/// </summary>
	public bool MovesNonSim;

	/// <summary>
	/// Set by most shot cases; ShotBlades, ShotFusionCutter, ShotRam, ShotBeamWeapon and
	/// ShotRailgun leave it false.
	/// </summary>
	public bool RemovedAtDestination;

	/// <summary>
	/// Set by the shield and explosion cases except the lightning balls, which use
	/// StartingRemainingSecondsNonSim instead. No case sets DiesWithFadingOutNonSim, so it keeps
	/// its false default.
	/// </summary>
	public bool DiesWithAnimatorNonSim;
    public bool DiesWithFadingOutNonSim;

	/// <summary>
	/// 0 unless set; only the two lightning-ball explosions give it a value, 0.4 seconds.
	/// </summary>
	public float StartingRemainingSecondsNonSim;

	/// <summary>
	/// Types whose case never assigns it keep 0, and so get a Radius2X of 0.
	/// </summary>
	public int Radius;
	/// <summary>
	/// Computed once after the switch, so assigning Radius later does not update it; for example
	/// ShotIon's 64 gives 128.
	/// </summary>
	public int Radius2X;
	/// <summary>
	/// Zero for every type except the three wormholes.
	/// </summary>
	public FInt OtherRotationSpeed = Mat.Zero;

	/// <summary>
	/// One or two sound names per shot; ExplosionGrenade and the lightning balls also set it, and
	/// junk, rocks, shields and the other explosions leave it null.
	/// </summary>
	public string[] ShotSounds;

	/// <summary>
	/// Filled from Language strings; types that never assign it keep the empty string.
	/// </summary>
	public string ShotType = string.Empty;

    /// <summary>
    /// None of these is set inside the switch; they are derived from the category flags, MoveSpeed
    /// and MovesNonSim once the switch ends.
    /// </summary>
    public bool NeedsMobileData, NeedsShotData, NeedsWormholeData;

    /// <summary>
    /// Starts true, and every InitializeAnimator call resets it from the type list in that method,
    /// so a type whose case never calls InitializeAnimator keeps true.
    /// </summary>
    public bool UsesTypeAnimator = true;
	/// <summary>
	/// Builds the settings for one type. A type with no case throws, while None and the listed
	/// unused and deprecated types match an empty case and keep every default. The lightning-ball
	/// cases read Game.Instance.GameSettings, so that chain must be reachable when those types are
	/// built.
	/// </summary>
	public OtherObjectTypeData(ForegroundObjectType Type)
	{
		this.Type = Type;

		switch (this.Type)
		{
			#region Shot
			case ForegroundObjectType.ShotBasic:
				InitializeAnimator("Shots/Basic", 0, 0);

				Radius = 32;

				MoveSpeed = 117;

				RemovedAtDestination = true;

				IsShot = true;

				ShotSounds = new string[] { "ShotBasic" };
                ShotType = Language.ShotShell;
				break;
			case ForegroundObjectType.ShotDouble:
				InitializeAnimator("Shots/Double", 0, 0);

				Radius = 32;

				MoveSpeed = 141;

				RemovedAtDestination = true;

				IsShot = true;

				ShotSounds = new string[] { "ShotDouble" };
                ShotType = Language.ShotShell;
				break;
			case ForegroundObjectType.ShotStar:
				InitializeAnimator("Shots/Star", 0, 0);

				Radius = 32;

				MoveSpeed = 135;

				RemovedAtDestination = true;

				IsShot = true;

				ShotSounds = new string[] { "ShotStar" };
                ShotType = Language.ShotShell;
				break;
			// Same art, radius and speed as ShotStar; only the sound name differs.
			case ForegroundObjectType.ShotShotgun:
				InitializeAnimator("Shots/Star", 0, 0);

				Radius = 32;

				MoveSpeed = 135;

				RemovedAtDestination = true;

				IsShot = true;

				ShotSounds = new string[] { "ShotShotgunIKP" };
                ShotType = Language.ShotShell;
				break;
			case ForegroundObjectType.ShotIon:
				InitializeAnimator("Shots/Ion", 0, 0);

				Radius = 64;

				MoveSpeed = 356;

				RemovedAtDestination = true;

				IsShot = true;

				ShotSounds = new string[] { "ShotIon" };
                ShotType = Language.ShotIonBeam;
				break;
			case ForegroundObjectType.ShotMassDriver:
				InitializeAnimator("Shots/MassDriver", 0, 0);

				Radius = 64;

				MoveSpeed = 208;

				RemovedAtDestination = true;

				IsShot = true;

				ShotSounds = new string[] { "ShotMassDriver" };
                ShotType = Language.ShotMassDriver;
				break;
			case ForegroundObjectType.ShotEnergyWave:
				InitializeAnimator("Shots/EnergyWave", 0, 0);

				Radius = 64;

				MoveSpeed = 178;

				RemovedAtDestination = true;

				IsShot = true;

				ShotSounds = new string[] { "ShotEnergyWave" };
                ShotType = Language.ShotEnergyWave;
				break;
			case ForegroundObjectType.ShotFlameWave:
				InitializeAnimator("Shots/FlameWave", 0, 0);

				Radius = 64;

				MoveSpeed = 178;

				RemovedAtDestination = true;

				IsShot = true;

				ShotSounds = new string[] { "ShotFlameWave" };
                ShotType = Language.ShotFlameWave;
				break;
			case ForegroundObjectType.ShotArtillery:
				InitializeAnimator("Shots/Artillery", 0, 0);

				Radius = 64;

				MoveSpeed = 178;

				RemovedAtDestination = true;

				IsShot = true;

				ShotSounds = new string[] { "ShotArtillery" };
                ShotType = Language.ShotArtillery;
				break;
			case ForegroundObjectType.ShotAcid:
				InitializeAnimator("Shots/Acid", 0, 0);

				Radius = 64;

				MoveSpeed = 88;

				RemovedAtDestination = true;

				IsShot = true;

				ShotSounds = new string[] { "ShotAcid" };
                ShotType = Language.ShotAcid;
				break;
			case ForegroundObjectType.ShotImpulseReactive:
				InitializeAnimator("Shots/ImpulseReactive", 0, 0);

				Radius = 32;

				MoveSpeed = 72;

				RemovedAtDestination = true;

				IsShot = true;

				ShotSounds = new string[] { "ShotImpulseReactive" };
                ShotType = Language.ShotImpulseReactive;
				break;

            // These seven share the impulse-reactive art, radius and sound, but move at 130
            // instead of 72, and differ from each other only in the ShotType label picked by the
            // nested switch.
            case ForegroundObjectType.ShotImplosionQuarterOfAPercent:
            case ForegroundObjectType.ShotImplosionHalfOfAPercent:
            case ForegroundObjectType.ShotImplosionOnePercent:
            case ForegroundObjectType.ShotImplosionTwoPercent:
            case ForegroundObjectType.ShotImplosionFourPercent:
            case ForegroundObjectType.ShotImplosionThreePercent:
            case ForegroundObjectType.ShotImplosionFivePercent:
				InitializeAnimator("Shots/ImpulseReactive", 0, 0);

				Radius = 32;

				MoveSpeed = 130;

                RemovedAtDestination = true;

                IsShot = true;

                ShotSounds = new string[] { "ShotImpulseReactive" };
                
                // The outer case lists exactly these seven types, so exactly one branch here
                // assigns ShotType.
                switch(this.Type)
                {
                    case ForegroundObjectType.ShotImplosionQuarterOfAPercent:
                        ShotType = Language.ShotImplosionQuarterOfAPercent;
                        break;
                    case ForegroundObjectType.ShotImplosionHalfOfAPercent:
                        ShotType = Language.ShotImplosionHalfOfAPercent;
                        break;
                    case ForegroundObjectType.ShotImplosionOnePercent:
                        ShotType = Language.ShotImplosionOnePercent;
                        break;
                    case ForegroundObjectType.ShotImplosionTwoPercent:
                        ShotType = Language.ShotImplosionTwoPercent;
                        break;
                    case ForegroundObjectType.ShotImplosionThreePercent:
                        // This value and the five-percent one are looked up by key through
                        // Language.Current.GetValue rather than read from a Language property;
                        // both yield the label string.
                        ShotType = Language.Current.GetValue("ShotImplosionThreePercent");
                        break;
                    case ForegroundObjectType.ShotImplosionFourPercent:
                        ShotType = Language.ShotImplosionFourPercent;
                        break;
                    case ForegroundObjectType.ShotImplosionFivePercent:
                        ShotType = Language.Current.GetValue("ShotImplosionFivePercent");
                        break;
                }
				break;
			case ForegroundObjectType.ShotTiny:
				InitializeAnimator("Shots/Tiny", 0, 0);

				Radius = 32;

				MoveSpeed = 108;

				RemovedAtDestination = true;

				IsShot = true;

				ShotSounds = new string[] { "ShotTiny" };
                ShotType = Language.ShotShell;
				break;
			case ForegroundObjectType.ShotTinyRapid:
				InitializeAnimator("Shots/TinyRapid", 0, 0);

				Radius = 32;

				MoveSpeed = 129;

				RemovedAtDestination = true;

				IsShot = true;

                if (ShotSounds == null) { ShotSounds = new string[] { "ShotTinyRapid" }; }
                ShotType = Language.ShotShell;
				break;
			// Missiles move at 54 to 120, among the slowest shots, and are the only shots allowed
			// to pick a new target.
			case ForegroundObjectType.ShotMissile:
				InitializeAnimator("Shots/Missile", 0, 0);

				Radius = 32;

				MoveSpeed = 54;

				CanAcquireNewTargetIfFirstGoesAway = true;

				RemovedAtDestination = true;

				IsShot = true;

				ShotSounds = new string[] { "ShotMissile3", "ShotMissile3A" };
                ShotType = Language.ShotMissile;
				break;
			case ForegroundObjectType.ShotArmorPiercingMissle:
				InitializeAnimator("Shots/ArmorPiercingMissile", 0, 0);

				Radius = 32;

				MoveSpeed = 58;

				CanAcquireNewTargetIfFirstGoesAway = true;

				RemovedAtDestination = true;

				IsShot = true;

				ShotSounds = new string[] { "ShotMissile2", "ShotMissile2A" };
                ShotType = Language.ShotMissile;
				break;
			case ForegroundObjectType.ShotArmorPiercingMissleFast:
				InitializeAnimator("Shots/ArmorPiercingMissile", 0, 0);

				Radius = 32;

				MoveSpeed = 120;

				CanAcquireNewTargetIfFirstGoesAway = true;

				RemovedAtDestination = true;

				IsShot = true;

				ShotSounds = new string[] { "ShotMissile2", "ShotMissile2A" };
                ShotType = Language.ShotMissile;
				break;
			
			case ForegroundObjectType.ShotMLRSMissile:
				InitializeAnimator("Shots/MLRSMissile", 0, 0);

				Radius = 32;

				MoveSpeed = 64;

				CanAcquireNewTargetIfFirstGoesAway = true;

				RemovedAtDestination = true;

				IsShot = true;

				ShotSounds = new string[] { "ShotMissile", "ShotMissileA" };
				ShotType = Language.ShotMissile;
				break;

			case ForegroundObjectType.ShotBasicLazer:
				InitializeAnimator("Shots/BasicLazer", 0, 0);

				Radius = 32;

				MoveSpeed = 324;

				RemovedAtDestination = true;

				IsShot = true;

				ShotSounds = new string[] { "ShotBasicLazer" };
                ShotType = Language.ShotLaser;
				break;
			case ForegroundObjectType.ShotDoubleLazer:
				InitializeAnimator("Shots/DoubleLazer", 0, 0);

				Radius = 32;

				MoveSpeed = 324;

				RemovedAtDestination = true;

				IsShot = true;

				ShotSounds = new string[] { "ShotDoubleLazer", "ShotDoubleLazer2" };
                ShotType = Language.ShotLaser;
				break;
			// The five colour variants differ only in the art path picked by the inner switch;
			// speed, radius and sounds match ShotDoubleLazer.
			case ForegroundObjectType.ShotHitmanNLaserDoubleRed:
			case ForegroundObjectType.ShotHitmanNLaserDoubleOrange:
			case ForegroundObjectType.ShotHitmanNLaserDoubleGreen:
			case ForegroundObjectType.ShotHitmanNLaserDoubleBlue:
			case ForegroundObjectType.ShotHitmanNLaserDoublePurple:
				switch(this.Type)
				{
					case ForegroundObjectType.ShotHitmanNLaserDoubleRed:
						InitializeAnimator("Shots/HitmanNLaserDoubleRed", 0, 0);
						break;
					case ForegroundObjectType.ShotHitmanNLaserDoubleOrange:
						InitializeAnimator("Shots/HitmanNLaserDoubleOrange", 0, 0);
						break;
					case ForegroundObjectType.ShotHitmanNLaserDoubleGreen:
						InitializeAnimator("Shots/HitmanNLaserDoubleGreen", 0, 0);
						break;
					case ForegroundObjectType.ShotHitmanNLaserDoubleBlue:
						InitializeAnimator("Shots/HitmanNLaserDoubleBlue", 0, 0);
						break;
					case ForegroundObjectType.ShotHitmanNLaserDoublePurple:
						InitializeAnimator("Shots/HitmanNLaserDoublePurple", 0, 0);
						break;
				}
				

				Radius = 32;

				MoveSpeed = 324;

				RemovedAtDestination = true;

				IsShot = true;

				ShotSounds = new string[] { "ShotDoubleLazer", "ShotDoubleLazer2" };
                ShotType = Language.ShotLaser;
				break;


            case ForegroundObjectType.ShotFastLazer:
				InitializeAnimator("Shots/FastLazer", 0, 0);

				Radius = 32;

				MoveSpeed = 414;

				RemovedAtDestination = true;

				IsShot = true;

				ShotSounds = new string[] { "ShotBasicLazer" };
                ShotType = Language.ShotLaser;
				break;


			case ForegroundObjectType.ShotElectric:
				InitializeAnimator("Shots/Electric", 0, 0);

				Radius = 32;

				MoveSpeed = 196;

				RemovedAtDestination = true;

				IsShot = true;

				ShotSounds = new string[] { "ShotElectric" };
                ShotType = Language.ShotMinElec;
				break;
			case ForegroundObjectType.ShotLightning:
			case ForegroundObjectType.ShotTranslocationLightning:
				// Passes the far-zoom name explicitly as string.Empty, which gives the same
				// animator settings as the three-argument overload, since that overload also
				// passes string.Empty.
				InitializeAnimator("Shots/Lightning", string.Empty, 0, 0);

				Radius = 64;

				MoveSpeed = 236;

				RemovedAtDestination = true;

				IsShot = true;

				ShotSounds = new string[] { "ShotLightning" };
                ShotType = Language.ShotMinElec;
				break;
			case ForegroundObjectType.ShotEnergyBurst:
            // ShotHaltingEnergyBurst shares every setting here with ShotEnergyBurst, including the
            // label.
            case ForegroundObjectType.ShotHaltingEnergyBurst:
				InitializeAnimator("Shots/EnergyBurst", 0, 0);

				Radius = 32;

				MoveSpeed = 98;

				RemovedAtDestination = true;

				IsShot = true;

				ShotSounds = new string[] { "ShotElectric" };
                ShotType = Language.ShotEnergyBurst;
				break;
			case ForegroundObjectType.ShotNegativeEnergy:
				InitializeAnimator("Shots/NegativeEnergy", 0, 0);

				Radius = 32;

				MoveSpeed = 118;

				RemovedAtDestination = true;

				IsShot = true;

				ShotSounds = new string[] { "ShotNegativeEnergy" };
                ShotType = Language.ShotDarkMatter;
				break;
            case ForegroundObjectType.ShotParalyzer:
                InitializeAnimator("Shots/Paralyzer", 0, 0);

                Radius = 32;

                MoveSpeed = 118;

                RemovedAtDestination = true;

                IsShot = true;

                ShotSounds = new string[] { "ShotNegativeEnergy" };
                ShotType = Language.ShotFlare;
                break;
			case ForegroundObjectType.ShotFlare:
				InitializeAnimator("Shots/Flare", 0, 0);

				Radius = 32;

				MoveSpeed = 170;

				RemovedAtDestination = true;

				IsShot = true;

				ShotSounds = new string[] { "ShotFlare" };
                ShotType = Language.ShotFlare;
				break;
			case ForegroundObjectType.ShotNegativeEnergyFlare:
				InitializeAnimator("Shots/NegativeEnergyFlare", 0, 0);

				Radius = 32;

				MoveSpeed = 170;

				RemovedAtDestination = true;

				IsShot = true;

				ShotSounds = new string[] { "ShotFlare" };
                ShotType = Language.ShotFlare;
				break;
			case ForegroundObjectType.ShotEnergyBomb:
				InitializeAnimator("Shots/EnergyBomb", 0, 0);

				Radius = 32;

				MoveSpeed = 68;

				RemovedAtDestination = true;

				IsShot = true;

				ShotSounds = new string[] { "ShotBomb", "ShotBomb2" };
                ShotType = Language.ShotEnergyBomb;
				break;
			case ForegroundObjectType.ShotAntimatterBomb:
				InitializeAnimator("Shots/EnergyBomb", 0, 0);

				Radius = 32;

				MoveSpeed = 196;

				RemovedAtDestination = true;

				IsShot = true;

				ShotSounds = new string[] { "ShotBomb", "ShotBomb2" };
                ShotType = Language.ShotAntimatterBomb;
				break;
			// The five grenade tiers get identical settings here, so nothing in this file tells
			// the tiers apart beyond their Type.
			case ForegroundObjectType.ShotGrenade:
			case ForegroundObjectType.ShotGrenadeII:
			case ForegroundObjectType.ShotGrenadeIII:
			case ForegroundObjectType.ShotGrenadeIV:
			case ForegroundObjectType.ShotGrenadeV:
				InitializeAnimator("Shots/Grenade", 0, 0);

				Radius = 32;

				MoveSpeed = 48;

				RemovedAtDestination = true;

				IsShot = true;

				ShotSounds = new string[] { "ShotBomb", "ShotBomb2" };
                ShotType = Language.ShotEnergyBomb;
				break;

			// Flak grenades reuse the grenade art and label but have a smaller radius, 16, and a
			// faster speed, 200.
			case ForegroundObjectType.ShotFlakGrenade:
			case ForegroundObjectType.ShotFlakGrenadeII:
			case ForegroundObjectType.ShotFlakGrenadeIII:
			case ForegroundObjectType.ShotFlakGrenadeIV:
			case ForegroundObjectType.ShotFlakGrenadeV:
				InitializeAnimator("Shots/Grenade", 0, 0);

				Radius = 16;

				MoveSpeed = 200;

				RemovedAtDestination = true;

				IsShot = true;

				ShotSounds = new string[] { "ShotBomb", "ShotBomb2" };
                ShotType = Language.ShotEnergyBomb;
				break;
			case ForegroundObjectType.ShotSiegePlasma:
				InitializeAnimator("Shots/EnergyBomb", 0, 0);

				Radius = 32;

				MoveSpeed = 68;

				RemovedAtDestination = true;

				IsShot = true;

				ShotSounds = new string[] { "ShotBomb", "ShotBomb2" };
                ShotType = Language.ShotEnergyBomb;
				break;







			// This case and the four after it set only art, IsShot, sounds and label. Radius,
			// Radius2X and MoveSpeed stay 0 and RemovedAtDestination stays false, yet IsShot still
			// makes NeedsShotData and NeedsMobileData true.
			case ForegroundObjectType.ShotBlades:
				InitializeAnimator("Shots/EnergyBomb", 0, 0);

				
				

				IsShot = true;

				ShotSounds = new string[] { "ShotBlades" };
                ShotType = Language.ShotBlades;
				break;
			case ForegroundObjectType.ShotFusionCutter:
				InitializeAnimator("Shots/EnergyBomb", 0, 0);



				IsShot = true;

				ShotSounds = new string[] { "ShotFusionCutter" };
                ShotType = Language.ShotFusionCutter;
				break;
			case ForegroundObjectType.ShotRam:
				InitializeAnimator("Shots/EnergyBomb", 0, 0);



				IsShot = true;

				ShotSounds = new string[] { "ShotBomb", "ShotBomb2" };
                ShotType = Language.ShotRam;
				break;
			case ForegroundObjectType.ShotBeamWeapon:
				InitializeAnimator("Shots/EnergyBomb", 0, 0);



				IsShot = true;

				ShotSounds = new string[] { "ShotElectric" };
                ShotType = Language.ShotBeamWeapon;
				break;
			case ForegroundObjectType.ShotRailgun:
				InitializeAnimator("Shots/EnergyBomb", 0, 0);



				IsShot = true;

				ShotSounds = new string[] { "ShotSniperLazer" };
                ShotType = Language.ShotRailgun;
				break;
			#endregion


			case ForegroundObjectType.Shield:
			case ForegroundObjectType.ShieldBlock: // the flash of a shot that struck (ExplodeNonSim)
				// A folder-style path with 22 as MaxAnimationIndex. Both shield types are on
				// InitializeAnimator's non-shared list, so GetAnimatorForUse gives each flash its
				// own animator copy.
				InitializeAnimator("Shield/", 22, 0);

				Radius = 64;

				MoveSpeed = 0;

				DiesWithAnimatorNonSim = true;

				IsExplosion = true;
				break;
			case ForegroundObjectType.ExplosionLarge:
				// Explosions go through the five-argument overload to pass a SpriteDict layout and
				// an image size, 256 here and 128 for the small explosion.
				InitializeAnimator("Explosion/Large/Large", 25, 0, SpriteDict.d1024_1024, 256);

				Radius = 64;

				MoveSpeed = 0;

				DiesWithAnimatorNonSim = true;

				IsExplosion = true;
				break;















			case ForegroundObjectType.ExplosionLarge2:
				InitializeAnimator("Explosion/Large2/Large2", 32, 0, SpriteDict.d1024_1024, 256);

				Radius = 64;

				MoveSpeed = 0;

				DiesWithAnimatorNonSim = true;

				IsExplosion = true;
				break;






			case ForegroundObjectType.ExplosionLargeGreen:
				InitializeAnimator("Explosion/Green/Green", 29, 0, SpriteDict.d1024_1024, 256);

				Radius = 64;

				MoveSpeed = 0;

				DiesWithAnimatorNonSim = true;

				IsExplosion = true;
				break;
			case ForegroundObjectType.ExplosionLargeBlue:
				InitializeAnimator("Explosion/Blue/Blue", 15, 0, SpriteDict.d1024, 256);

				Radius = 64;

				MoveSpeed = 0;

				DiesWithAnimatorNonSim = true;

				IsExplosion = true;
				break;
			case ForegroundObjectType.ExplosionSmall:
			case ForegroundObjectType.ExplosionShotBlocked: // the flash of a blocked shot (ExplodeNonSim, ShieldBlockNonSim)
				InitializeAnimator("Explosion/Small/Small", 18, 0, SpriteDict.d1024, 128);

				Radius = 16;

				MoveSpeed = 0;

				DiesWithAnimatorNonSim = true;

				IsExplosion = true;
				break;

			case ForegroundObjectType.ExplosionLargeGrenade:
				InitializeAnimator("Explosion/GrenadeExplosion/GrenadeExplosion", 32, 0, SpriteDict.d1024_1024, 256);

				Radius = 64;

				MoveSpeed = 0;

				DiesWithAnimatorNonSim = true;

				IsExplosion = true;
				break;
			// Same art as ExplosionLargeGrenade, but with radius 256, MovesNonSim, a sound and a
			// ShotType. IsShot stays false, so NeedsShotData stays false, and it is IsExplosion
			// that makes NeedsMobileData true.
			case ForegroundObjectType.ExplosionGrenade:
				InitializeAnimator("Explosion/GrenadeExplosion/GrenadeExplosion", 32, 0, SpriteDict.d1024_1024, 256);

				Radius = 256;

				MoveSpeed = 0;

				MovesNonSim = true;

				DiesWithAnimatorNonSim = true;

				IsExplosion = true;

				ShotSounds = new string[] { "ShipExplode" };
                ShotType = Language.ShotEnergyBomb;
				break;
			case ForegroundObjectType.ExplosionLightningBall:
                // The art is picked from ReduceVisualStimulation at construction. Lightning balls
                // are not on the non-shared list, and BaseAnimator is still null here, so an
                // animator already cached for this type is reused whichever path is passed.
                if (Game.Instance.GameSettings.ReduceVisualStimulation)
                {
                    InitializeAnimator("Explosion/ReducedVisLightningBall/", 1, 0);
                }
                else
                {
				    InitializeAnimator("Explosion/LightningBall/", 1, 0);
                }

				Radius = 512;

				MoveSpeed = 0;

				MovesNonSim = true;

				// These explosions get a 0.4-second lifetime instead of DiesWithAnimatorNonSim,
				// and use a single-frame MaxAnimationIndex of 1.
				StartingRemainingSecondsNonSim = 0.4f;

				IsExplosion = true;
                if (ShotSounds == null) { ShotSounds = new string[] { "ShotLightning" }; }
                ShotType = Language.ShotMajElec;
				break;
			// Built exactly like ExplosionLightningBall except for the sound name.
			case ForegroundObjectType.ExplosionTazerLightningBall:
                if (Game.Instance.GameSettings.ReduceVisualStimulation)
                {
                    InitializeAnimator("Explosion/ReducedVisLightningBall/", 1, 0);
                }
                else
                {
				    InitializeAnimator("Explosion/LightningBall/", 1, 0);
                }

				Radius = 512;

				MoveSpeed = 0;

				MovesNonSim = true;
			
				MovesNonSim = true;

				StartingRemainingSecondsNonSim = 0.4f;

				IsExplosion = true;

				if (ShotSounds == null) { ShotSounds = new string[] { "ShotIKPTazer" }; }
                ShotType = Language.ShotMajElec;
				break;

			#region Junk
			case ForegroundObjectType.Junk1:
				// The art path comes from the enum name, for example Junk14 becomes "Junk/14". The
				// junk groups below differ only in radius: 128, 64, 32 or 16.
				InitializeAnimator(this.Type.ToString().Replace("Junk", "Junk/"), 0, 0);

				Radius = 128;

				MoveSpeed = 0;

				// SkipIfSmallerThan is set on the shared animator after the reuse check, so every
				// junk object of this type sees it.
				if (this.BaseAnimator != null) { this.BaseAnimator.SkipIfSmallerThan = 8; }

                Shader = ShaderType.Normal;
				break;
			case ForegroundObjectType.Junk3:
			case ForegroundObjectType.Junk5:
			case ForegroundObjectType.Junk6:
			case ForegroundObjectType.Junk11:
			case ForegroundObjectType.Junk19:
			case ForegroundObjectType.Junk20:
			case ForegroundObjectType.Junk21:
			case ForegroundObjectType.Junk22:
			case ForegroundObjectType.Junk24:
			case ForegroundObjectType.Junk26:
			case ForegroundObjectType.Junk28:
			case ForegroundObjectType.Junk29:
				InitializeAnimator(this.Type.ToString().Replace("Junk", "Junk/"), 0, 0);

				Radius = 64;

				MoveSpeed = 0;

				if (this.BaseAnimator != null) { this.BaseAnimator.SkipIfSmallerThan = 8; }

                Shader = ShaderType.Normal;
				break;

			case ForegroundObjectType.Junk4:
			case ForegroundObjectType.Junk13:
			case ForegroundObjectType.Junk14:
			case ForegroundObjectType.Junk23:
			case ForegroundObjectType.Junk27:
			case ForegroundObjectType.Junk30:
			case ForegroundObjectType.Junk31:
			case ForegroundObjectType.Junk32:
			case ForegroundObjectType.Junk33:
			case ForegroundObjectType.Junk34:
			case ForegroundObjectType.Junk35:
			case ForegroundObjectType.Junk36:
				InitializeAnimator(this.Type.ToString().Replace("Junk", "Junk/"), 0, 0);

				Radius = 32;

				MoveSpeed = 0;

				if (this.BaseAnimator != null) { this.BaseAnimator.SkipIfSmallerThan = 8; }

                Shader = ShaderType.Normal;
				break;



			case ForegroundObjectType.Junk2:
			case ForegroundObjectType.Junk7:
			case ForegroundObjectType.Junk8:
			case ForegroundObjectType.Junk9:
			case ForegroundObjectType.Junk10:
			case ForegroundObjectType.Junk12:
			case ForegroundObjectType.Junk15:
			case ForegroundObjectType.Junk16:
			case ForegroundObjectType.Junk17:
			case ForegroundObjectType.Junk18:
			case ForegroundObjectType.Junk25:
			case ForegroundObjectType.Junk37:
			case ForegroundObjectType.Junk38:
				InitializeAnimator(this.Type.ToString().Replace("Junk", "Junk/"), 0, 0);

				Radius = 16;

				MoveSpeed = 0;

				if (this.BaseAnimator != null) { this.BaseAnimator.SkipIfSmallerThan = 8; }

                Shader = ShaderType.Normal;
				break;
			#endregion

			#region Rock
			// Rocks follow the junk pattern, for example Rock8 becomes "Rock/8", with radii of 64,
			// 32, 16 or 8 by group.
			case ForegroundObjectType.Rock8:
				InitializeAnimator(this.Type.ToString().Replace("Rock", "Rock/"), 0, 0);

				Radius = 64;

				MoveSpeed = 0;

				if (this.BaseAnimator != null) { this.BaseAnimator.SkipIfSmallerThan = 8; }

                Shader = ShaderType.Normal;
				break;

			case ForegroundObjectType.Rock1:
			case ForegroundObjectType.Rock2:
				InitializeAnimator(this.Type.ToString().Replace("Rock", "Rock/"), 0, 0);

				Radius = 32;

				MoveSpeed = 0;

				if (this.BaseAnimator != null) { this.BaseAnimator.SkipIfSmallerThan = 8; }

                Shader = ShaderType.Normal;
				break;

			case ForegroundObjectType.Rock3:
			case ForegroundObjectType.Rock4:
			case ForegroundObjectType.Rock5:
			case ForegroundObjectType.Rock6:
			case ForegroundObjectType.Rock7:
				InitializeAnimator(this.Type.ToString().Replace("Rock", "Rock/"), 0, 0);

				Radius = 16;

				MoveSpeed = 0;

				if (this.BaseAnimator != null) { this.BaseAnimator.SkipIfSmallerThan = 8; }

                Shader = ShaderType.Normal;
				break;

			case ForegroundObjectType.Rock9:
			case ForegroundObjectType.Rock10:
			case ForegroundObjectType.Rock11:
			case ForegroundObjectType.Rock12:
				InitializeAnimator(this.Type.ToString().Replace("Rock", "Rock/"), 0, 0);

				Radius = 8;

				MoveSpeed = 0;

				if (this.BaseAnimator != null) { this.BaseAnimator.SkipIfSmallerThan = 8; }

                Shader = ShaderType.Normal;
				break;
			#endregion

			case ForegroundObjectType.EnergyCapsule:
                // Uses the seven-argument overload to add a far-zoom icon, MaxAnimationIndex 5,
                // skip count 6, a non-rotating far-zoom image and looping animation. IsResource
                // makes it need mobile data even though MoveSpeed is 0.
                InitializeAnimator("Resources/EnergyCapsule/", "GalaxyView/EnergyCapsuleIcon", 5, 6, false, Mat.Zero, true);

				Radius = 16;

				MoveSpeed = 0;

                IsResource = true;

                Shader = ShaderType.Normal;
				break;

			case ForegroundObjectType.Wormhole:
				// Wormholes have a rotating far-zoom image and non-looping animation. IsWormhole,
				// through NeedsWormholeData, makes them need mobile data while standing still.
				InitializeAnimator("Resources/Wormhole/", "GalaxyView/Wormhole", 1, 0, true, Mat.Zero, false);

				Radius = 128;

				MoveSpeed = 0;

                // OtherRotationSpeed is built from FInt parts; the three wormhole types all use
                // the same value.
                OtherRotationSpeed = FInt.FromParts(0, 090);

                IsWormhole = true;

                Shader = ShaderType.Normal;
				break;
			case ForegroundObjectType.WormholeActive:
				InitializeAnimator("Resources/WormholeActive/", "GalaxyView/WormholeActive", 1, 0, true, Mat.Zero, false);

				Radius = 128;

				MoveSpeed = 0;

                OtherRotationSpeed = FInt.FromParts(0, 090);

                IsWormhole = true;

                Shader = ShaderType.Normal;
				break;
			case ForegroundObjectType.WormholeOffroad:
                InitializeAnimator("Resources/WormholeOffroad/", "GalaxyView/WormholeOffroad", 1, 0, true, Mat.Zero, false);

				Radius = 128;

				MoveSpeed = 0;

                OtherRotationSpeed = FInt.FromParts(0, 090);

                IsWormhole = true;

                Shader = ShaderType.Normal;
				break;

			// Every type from here to the break is accepted but configured with nothing.
			// BaseAnimator stays null, Radius and Radius2X stay 0, and NeedsMobileData ends false.
			case ForegroundObjectType.DeprecatedDoNotUse_EnergyReactorII:

			case ForegroundObjectType.DeprecatedDoNotRemove_CrystalDeposit:

			case ForegroundObjectType.DeprecatedDoNotRemove_CrystalHarvester:

			case ForegroundObjectType.DeprecatedDoNotRemove_CrystalManufactory:

			case ForegroundObjectType.DeprecatedDoNotRemove_MetalManufactory:

			case ForegroundObjectType.Unused13:
			case ForegroundObjectType.Unused14:
			case ForegroundObjectType.Unused15:
			case ForegroundObjectType.Unused16:
			case ForegroundObjectType.Unused2:
			case ForegroundObjectType.Unused1:
			case ForegroundObjectType.UnusedCoreCommandStationOld:
			case ForegroundObjectType.UnusedCoreCommandPostOld:
			case ForegroundObjectType.UnusedCoreCommandPostStealthOld:

			case ForegroundObjectType.UnusedControlNodeAllowTeamControlOfShips:
			case ForegroundObjectType.UnusedControlNodeAutoBuildEngineerI:
			case ForegroundObjectType.UnusedControlNodeAutoBuildEngineerII:
			case ForegroundObjectType.UnusedControlNodeAutoBuildEngineerIII:
			case ForegroundObjectType.UnusedControlNodeAutoFRDMilitary:
			case ForegroundObjectType.UnusedControlNodeAutoFRDEngineers:
			case ForegroundObjectType.UnusedControlNodeFRDLimitedTo80000:
			case ForegroundObjectType.UnusedControlNodeAutoBuildRebuilders:
			case ForegroundObjectType.UnusedControlNodeEngineersDoNotAutoAssistAllies:
			case ForegroundObjectType.UnusedControlNodeEngineersDoNotAutoAssistQueues:
			case ForegroundObjectType.Unused12:
			case ForegroundObjectType.UnusedControlNodeMakeFormationOffsetsSticky:
			case ForegroundObjectType.UnusedControlNodeNoEvadeBehaviorOnFriendlyPlanets:
			case ForegroundObjectType.UnusedControlNodeMRSRepairedShipsStayAtMRS:
			case ForegroundObjectType.UnusedControlNodeEngineersPreferNonMilitary:
			case ForegroundObjectType.UnusedControlNodeDisableAutoManufactoryManagement:
			case ForegroundObjectType.UnusedControlNode_SinglePlanet_AutoBuildEngineerI:
			case ForegroundObjectType.UnusedControlNode_SinglePlanet_AutoBuildEngineerII:
			case ForegroundObjectType.UnusedControlNode_SinglePlanet_AutoBuildEngineerIII:
			case ForegroundObjectType.UnusedControlNode_SinglePlanet_AutoBuildRebuilders:
			case ForegroundObjectType.UnusedControlNodeNoRallyingToAlliedRallyPost:
			case ForegroundObjectType.UnusedControlNodeReclaimedShipsRallyToRallyPost:

			case ForegroundObjectType.DeprecatedDoNotUse_EnergyReactor:

			case ForegroundObjectType.None:

			case ForegroundObjectType.Unused4:
			case ForegroundObjectType.Unused5:
			case ForegroundObjectType.Unused6:
			case ForegroundObjectType.Unused7:
			case ForegroundObjectType.Unused8:
			case ForegroundObjectType.DeprecatedDoNotUse_EnergyReactorIII:
			case ForegroundObjectType.UnusedCommandPostOld:
			case ForegroundObjectType.UnusedStealthCommandPostOld:
			case ForegroundObjectType.DeprecatedDoNotUse_EnergyReactorRemains:
			case ForegroundObjectType.DeprecatedDoNotUse_EnergyReactorIIRemains:
			case ForegroundObjectType.DeprecatedDoNotUse_EnergyReactorIIIRemains:
			case ForegroundObjectType.UnusedControlNodeSniperFocusFire:
			case ForegroundObjectType.UnusedControlNodeNonSniperFocusFire:

            case ForegroundObjectType.DeprecatedDoNotRemove_CrystalHarvesterII:
            case ForegroundObjectType.DeprecatedDoNotRemove_CrystalHarvesterIII:
			case ForegroundObjectType.UnusedPermaMineOld:
			case ForegroundObjectType.UnusedControlNodeEngineersDoNotAutoAssistLowPowerShips:
				break;
			// Any enum value without a case reaches this throw, so adding a ForegroundObjectType
			// that is built here requires adding a case.
			default: throw new Exception("Tried to initialize " + this.Type + " on OtherObject!");
		}

		// Runs after the switch, so every case, including the empty one, gets a Radius2X
		// consistent with its Radius.
		this.Radius2X = this.Radius + this.Radius;

        // For example, ShotBasic gets NeedsShotData and therefore NeedsMobileData. A junk piece
        // has no flag, speed 0 and no MovesNonSim, so all three Needs flags stay false.
        if (IsWormhole) { NeedsWormholeData = true; }
        if (IsShot) { NeedsShotData = true; }

        if (IsResource || IsExplosion || NeedsWormholeData || NeedsShotData || MoveSpeed > 0 || MovesNonSim) { NeedsMobileData = true; }
	}

    /// <summary>
    /// Single-name form with MaxAnimationIndex 1, skip count 0, no far-zoom image or rotation, no
    /// looping and no SpriteDict.
    /// </summary>
    public void InitializeAnimator(string BaseImageName)
    {
        InitializeAnimator(BaseImageName, string.Empty, 1, 0, false, Mat.Zero, false, SpriteDict.None, 0);
    }
    /// <summary>
    /// Same defaults as above, but the caller supplies the frame index and skip count; most shot
    /// and lightning-ball cases use this form.
    /// </summary>
    public void InitializeAnimator(string BaseImageName, int MaxAnimationIndex,
            int MaxAnimationSkipCount)
    {
        InitializeAnimator(BaseImageName, string.Empty, MaxAnimationIndex, MaxAnimationSkipCount, false, Mat.Zero, false, SpriteDict.None, 0);
    }
    /// <summary>
    /// Adds the SpriteDict layout and image size that the explosion cases pass; the far-zoom and
    /// looping settings keep their defaults.
    /// </summary>
    public void InitializeAnimator(string BaseImageName, int MaxAnimationIndex,
            int MaxAnimationSkipCount, SpriteDict SpriteDict, int SpriteDictImageSize)
    {
        InitializeAnimator(BaseImageName, string.Empty, MaxAnimationIndex, MaxAnimationSkipCount, false, Mat.Zero, false, SpriteDict, SpriteDictImageSize);
    }
    /// <summary>
    /// Lets the caller name a far-zoom image, keeping no rotation, no looping and no SpriteDict.
    /// </summary>
    public void InitializeAnimator(string BaseImageName, string FarZoomImageName, int MaxAnimationIndex,
            int MaxAnimationSkipCount)
    {
        InitializeAnimator(BaseImageName, FarZoomImageName, MaxAnimationIndex, MaxAnimationSkipCount, false, Mat.Zero, false, SpriteDict.None, 0);
    }
	/// <summary>
	/// Full far-zoom and looping control without a SpriteDict; the energy capsule and wormholes use
	/// it.
	/// </summary>
	public void InitializeAnimator(string BaseImageName, string FarZoomImageName, int MaxAnimationIndex,
			int MaxAnimationSkipCount, bool FarZoomImageRotates, FInt FarZoomImageRotationOffsetRadians, bool IsAnimationLooping)
	{
        InitializeAnimator(BaseImageName, FarZoomImageName, MaxAnimationIndex, MaxAnimationSkipCount, FarZoomImageRotates, FarZoomImageRotationOffsetRadians, IsAnimationLooping, SpriteDict.None, 0);
        
	}
    /// <summary>
    /// Does the work for every overload. It decides whether the type shares one animator, returns a
    /// cached one when allowed, and otherwise builds, registers, configures and loads a new one.
    /// </summary>
    public void InitializeAnimator(string BaseImageName, string FarZoomImageName, int MaxAnimationIndex,
            int MaxAnimationSkipCount, bool FarZoomImageRotates, FInt FarZoomImageRotationOffsetRadians, bool IsAnimationLooping, SpriteDict SpriteDict, int SpriteDictImageSize)
    {
        // Reset on every call so the result depends only on Type and not on earlier calls.
        UsesTypeAnimator = true;
        // Listed types get non-shared animators, so each spawned shield or explosion can be given
        // its own counter by GetAnimatorForUse.
        switch (this.Type)
        {
            case ForegroundObjectType.Shield:
            case ForegroundObjectType.ExplosionLarge:
            case ForegroundObjectType.ExplosionLarge2:
            case ForegroundObjectType.ExplosionLargeGrenade:
            case ForegroundObjectType.ExplosionSmall:
            case ForegroundObjectType.ExplosionGrenade:
            case ForegroundObjectType.ExplosionLargeGreen:
            case ForegroundObjectType.ExplosionLargeBlue:
            case ForegroundObjectType.ExplosionShotBlocked:
            case ForegroundObjectType.ShieldBlock:
                UsesTypeAnimator = false;
                break;

        }
        
        // Reuse needs a shared type, a cached entry, and either no animator yet or a matching base
        // image. Returning here skips image loading and ignores every other argument, keeping the
        // cached animator's settings.
        if (UsesTypeAnimator == true && ForegroundObject.TypeAnimators.ContainsKey(Type) == true &&
            (this.BaseAnimator == null || (this.BaseAnimator.BaseImageName == BaseImageName)))
        {//this type has already been initialized (we don't need to reload it)
            this.BaseAnimator = ForegroundObject.TypeAnimators[Type];
            return;
        }
        // For shared types the new animator replaces any cached entry, so instances built later
        // for this type pick it up through the branch above.
        this.BaseAnimator = new ForegroundObjectAnimator(Type);
        this.BaseAnimator.IsTypeBasedAnimator = UsesTypeAnimator;
        if (UsesTypeAnimator == true)
        {
            ForegroundObject.TypeAnimators[this.Type] = this.BaseAnimator;
        }
        
        // All settings are assigned before InitializeImages at the end of this method.
        this.BaseAnimator.BaseImageName = BaseImageName;
        this.BaseAnimator.FarZoomImageName = FarZoomImageName;
        this.BaseAnimator.MaxAnimationIndex = MaxAnimationIndex;
        this.BaseAnimator.MaxAnimationSkipCount = MaxAnimationSkipCount;

        this.BaseAnimator.FarZoomImageRotates = FarZoomImageRotates;
        this.BaseAnimator.FarZoomImageRotationOffsetRadians = FarZoomImageRotationOffsetRadians;
        // Both units are stored; with the usual Mat.Zero offset both are 0.
        this.BaseAnimator.FarZoomImageRotationOffsetDegrees = Mat.RadiansToDegrees(FarZoomImageRotationOffsetRadians);

        this.BaseAnimator.IsAnimationLooping = IsAnimationLooping;

        this.BaseAnimator.SpriteDict = SpriteDict;
        this.BaseAnimator.SpriteDictImageSize = SpriteDictImageSize;

        // Images load only on this path; the reuse branch above relies on images the cached
        // animator already loaded.
        this.BaseAnimator.InitializeImages(false, true, true);
    }

    /// <summary>
    /// Returns the animator a spawned object should drive. Shared types get the type's single
    /// instance, which is null for the types whose case does nothing, because UsesTypeAnimator
    /// keeps its true default. Non-shared types get a copy, which requires BaseAnimator and its
    /// counter to be non-null.
    /// </summary>
    public ForegroundObjectAnimator GetAnimatorForUse()
    {
        if (this.UsesTypeAnimator == true)
        {//animator will be shared
            return this.BaseAnimator;
        }
        //create a new animator for this individual object
        ForegroundObjectAnimator newAnimator = new ForegroundObjectAnimator(this.Type);
        
        // The copy is marked as non-shared like its source, since only non-shared types reach this
        // point.
        newAnimator.IsTypeBasedAnimator = false;

        // Copies the frame, far-zoom and looping settings so the copy draws exactly like
        // BaseAnimator.
        newAnimator.BaseImageName = this.BaseAnimator.BaseImageName;
        newAnimator.FarZoomImageName = this.BaseAnimator.FarZoomImageName;
        newAnimator.MaxAnimationIndex = this.BaseAnimator.MaxAnimationIndex;
        newAnimator.MaxAnimationSkipCount = this.BaseAnimator.MaxAnimationSkipCount;

        newAnimator.FarZoomImageRotates = this.BaseAnimator.FarZoomImageRotates;
        newAnimator.FarZoomImageRotationOffsetRadians = this.BaseAnimator.FarZoomImageRotationOffsetRadians;
        newAnimator.FarZoomImageRotationOffsetDegrees = this.BaseAnimator.FarZoomImageRotationOffsetDegrees;

        newAnimator.IsAnimationLooping = this.BaseAnimator.IsAnimationLooping;

        //Should already be initialized.  These are just references, not copies:
        newAnimator.Images = this.BaseAnimator.Images;
        newAnimator.Image = this.BaseAnimator.Image;
        newAnimator.ColorMaskImage = this.BaseAnimator.ColorMaskImage;
        newAnimator.FarZoomImage = this.BaseAnimator.FarZoomImage;
        newAnimator.FarZoomBorderImage = this.BaseAnimator.FarZoomBorderImage;

        // Builds a new Counter with the same increment, range and flags, so each explosion or
        // shield flash advances its own count instead of stepping one shared counter.
        newAnimator.counter = new Counter(this.BaseAnimator.counter.Increment, this.BaseAnimator.counter.MinIntCount,
        this.BaseAnimator.counter.MaxIntCount, this.BaseAnimator.counter.CountsUpAndDown, this.BaseAnimator.counter.UsesRealtime);

        // The caller owns this copy; nothing here stores it, so each call yields a distinct
        // animator.
        return newAnimator;
        
    }
}
