/*
 * Tracks one offroad scenario's state: its type data, current stage, involved planet IDs, object
 * entries, and enemy and enclave counters. SerializeTo writes these fields in a fixed order, and
 * DeserializeFrom reads them back in that same order, skipping fields newer than the save's
 * version. During map generation, MapGenOnly_DoPlanetSeeding places an offroad planet near an
 * entrance planet, links the two, and records the new planet's number. The private Stage setter
 * stamps the game second when the scenario first leaves NotStarted, and stamps it again once the
 * scenario counts as completed.
 */
using Zenmevel.Universal;
using System;
using System.Collections.Generic;
using System.Linq;

public partial class OffroadScenario {
  public OffroadScenarioTypeData TypeData;
  private OffroadScenarioStage _Stage;
  public readonly List<Int32> InvolvedPlanetIDs = new List<Int32>();
  private readonly List<OffroadScenarioObjectEntry> ObjectEntries = new List<OffroadScenarioObjectEntry>();

  private Int32 HighestExperienceValueOfEnemiesAtOnce;

  private Int32 EnemySpawnCounter;
  private Int32 TimePassedCounter;

  private Int32 EnclaveSpawnsLeft;
  private Int32 NumberOfEnclavesSaved;

  /// <summary>
  /// A value of -1 means not yet recorded. The Stage setter fills both of these fields in the first
  /// time each condition is met, and deserialization can overwrite them.
  /// </summary>
  public Int32 GameSecondStarted = -1;
  public Int32 GameSecondConcluded = -1;

  private FInt logging_lastAllyMultiplier = Mat.Zero;
  private FInt logging_lastEnemyMultiplier = Mat.Zero;

  private Int32 temp_GetShouldThisUnitTargetThisOtherUnit_LastCalled_AttackingFGObjectNumber = -1;
  private Int32 temp_GetShouldThisUnitTargetThisOtherUnit_LastCalled_GameSecond = -1;
  private Int32 temp_GetShouldThisUnitTargetThisOtherUnit_LastCalled_NearestStarbaseFGObjectNumber = -1;

  private static readonly ZenmevelCharacterBuffer logging_DoQuasiBuildingIncrement = new ZenmevelCharacterBuffer();


  private OffroadScenario( OffroadScenarioTypeData TypeData ) {
    this.TypeData = TypeData;
  }

  public static OffroadScenario Create( OffroadScenarioType Type ) {
    // The enum value is cast to an int and used as the index into the type-data lookup table.
    return new OffroadScenario( OffroadScenarioTypeData.Lookup[(int)Type] );
  }
  public void SerializeTo( ZenmevelSerializationBuffer Buffer ) {
    // Pruning runs before the entry count is written, so the count matches the entries serialized
    // after it.
    CleanOutUnusedObjectEntries();
    Buffer.Add( (Int32)TypeData.Type );
    Buffer.AddDelimiterAnd( (Int32)Stage );
    Buffer.AddDelimiterAnd( InvolvedPlanetIDs.Count );
    for ( Int32 i = 0; i < InvolvedPlanetIDs.Count; i++ ) {
      Buffer.AddDelimiterAnd( InvolvedPlanetIDs[i] );
    }

    Buffer.AddDelimiterAnd( ObjectEntries.Count );
    for ( Int32 i = 0; i < ObjectEntries.Count; i++ ) {
      Buffer.AddDelimiter();
      ObjectEntries[i].SerializeTo( Buffer );
    }

    Buffer.AddDelimiterAnd( this.HighestExperienceValueOfEnemiesAtOnce );

    Buffer.AddDelimiterAnd( this.EnemySpawnCounter );
    Buffer.AddDelimiterAnd( this.TimePassedCounter );

    Buffer.AddDelimiterAnd( this.EnclaveSpawnsLeft );
    Buffer.AddDelimiterAnd( this.NumberOfEnclavesSaved );

    // Concluded is written before Started, and DeserializeFrom reads them in that same order.
    Buffer.AddDelimiterAnd( this.GameSecondConcluded );
    Buffer.AddDelimiterAnd( this.GameSecondStarted );
  }

  public static OffroadScenario DeserializeFrom( ZenmevelDeserializationBuffer InputBuffer, Int32 ScenarioDataVersion ) {
    OffroadScenarioType Type = (OffroadScenarioType)InputBuffer.ReadInt32();
    OffroadScenario toReturn = Create( Type );
    if ( ScenarioDataVersion >= 2 ) {
      // This goes through the Stage setter, so it can stamp GameSecondStarted or
      // GameSecondConcluded with the current game second. Saves at version 8 or 9 and above then
      // overwrite those stamps with the stored values.
      toReturn.Stage = (OffroadScenarioStage)InputBuffer.ReadInt32();
    }
    Int32 Count = InputBuffer.ReadInt32();
    for ( Int32 i = 0; i < Count; i++ ) {
      toReturn.InvolvedPlanetIDs.Add( InputBuffer.ReadInt32() );
    }
    if ( ScenarioDataVersion >= 3 ) {
      Count = InputBuffer.ReadInt32();
      for ( Int32 i = 0; i < Count; i++ ) {
        toReturn.ObjectEntries.Add( OffroadScenarioObjectEntry.DeserializeFrom( InputBuffer, ScenarioDataVersion ) );
      }
    }
    // Saves older than a given version leave the fields it gates at their defaults: 0 for counters
    // and -1 for the game seconds.
    if ( ScenarioDataVersion >= 5) {
      toReturn.HighestExperienceValueOfEnemiesAtOnce = InputBuffer.ReadInt32();
    }
    if ( ScenarioDataVersion >= 6) {
      toReturn.EnemySpawnCounter = InputBuffer.ReadInt32();
      toReturn.TimePassedCounter = InputBuffer.ReadInt32();
    }
    if ( ScenarioDataVersion >= 7) {
      toReturn.EnclaveSpawnsLeft = InputBuffer.ReadInt32();
      toReturn.NumberOfEnclavesSaved = InputBuffer.ReadInt32();
    }
    if ( ScenarioDataVersion >= 8 ) {
      toReturn.GameSecondConcluded = InputBuffer.ReadInt32();
    }
    if ( ScenarioDataVersion >= 9 ) {
      toReturn.GameSecondStarted = InputBuffer.ReadInt32();
    }
    return toReturn;
  }


  #region Baked Map Stuff

  #region Planet Gen

  public void MapGenOnly_DoPlanetSeeding( Planet NormalSpaceEntrancePlanet, MapGenerator MapGenerator, MersenneTwister Random ) {
    OffroadScenarioType Type = this.TypeData.Type;
    switch ( Type ) {
      case OffroadScenarioType.ScenarioNotYetSelected: {
          FInt baseAngle = Mat.Zero;
          ZenmevelPoint location = ZenmevelPoint.ZeroZeroInstance;
          bool conflicts = true;
          Int32 extraRadius = 0;
          bool isRotating = false;
          Int32 angleOffset = 0;
          // Tries an offset of about 20 units from the entrance planet in a random direction. On
          // each conflict it rotates 10 degrees, up to 350 degrees. After that it grows the radius
          // by 4 and picks a fresh random angle. For example, a base of 300 with an offset of 80
          // gives 380, which wraps to 20.
          while ( conflicts ) {
            if ( !isRotating ) {
              baseAngle = (FInt)Random.Next( 1, 359 );
            }
            FInt angle = baseAngle + angleOffset;
            if ( angle > (FInt)360 ) {
              angle -= (FInt)360;
            }
            Int32 radius = 20 + extraRadius;
            location = NormalSpaceEntrancePlanet.GalaxyLocationOriginalCenter;
            location.X += ( Mat.Cos( Mat.DegreesToRadiansF( angle ) ) * radius ).IntValue;
            location.Y += ( Mat.Sin( Mat.DegreesToRadiansF( angle ) ) * radius ).IntValue;
            location = global::MapGenerator.ConstrainPlanetLocationToMapArea( location, 20 );
            conflicts = GetDoesProposedPlanetLocationConflictWithExistingPlanet( location, 40 );
            if ( conflicts ) {
              // The check only applies while rotating. So after the radius grows, the next
              // conflict starts a new sweep from an offset of 10.
              if ( isRotating && angleOffset >= 350 ) {
                extraRadius += 4;
                isRotating = false;
                angleOffset = 0;
              } else {
                isRotating = true;
                angleOffset += 10;
              }
            }
            // Once the extra radius passes 1000, the loop stops and the last tried location is
            // used whether or not it conflicts.
            if ( extraRadius > 1000 ) {
              break;
            }
          }
          // A fixed 16-unit shift applied to both coordinates after the search. The conflict test
          // ran on the unshifted point.
          location.X -= 16;
          location.Y -= 16;
          Planet newPlanet = MapGenerator.PlacePlanet( location );
          newPlanet.IsOffroad = true;
          NormalSpaceEntrancePlanet.AddLinkedPlanet( newPlanet );
          newPlanet.SetRandomName( Random, false );
          MapGenOnly_AddPlanet( newPlanet.PlanetNumber );
        }
        break;
      default: break;
    }
  }

  /// <summary>
  /// Obstacle planets are ignored. Any other planet whose original center lies closer than
  /// RoomNeeded counts as a conflict.
  /// </summary>
  private static bool GetDoesProposedPlanetLocationConflictWithExistingPlanet( ZenmevelPoint ProposedLocation, Int32 RoomNeeded ) {
    Planet testPlanet;
    for ( int i = 0; i < Game.Instance.planets.Count; i++ ) {
      testPlanet = Game.Instance.planets[i];
      if ( testPlanet.IsObstacle ) {
        continue;
      }
      if ( Mat.DistanceBetweenPoints( testPlanet.GalaxyLocationOriginalCenter, ProposedLocation ) < RoomNeeded ) {
        return true; //it's too darn close
      }
    }
    return false;
  }

  private void MapGenOnly_AddPlanet( Int32 PlanetID ) {
    this.InvolvedPlanetIDs.Add( PlanetID );
  }
  #endregion
  #endregion

    private OffroadScenarioStage Stage {
    get {
      return _Stage;
    }
    set {
      if ( _Stage == value )
        return;
      // The completion checks run before _Stage is assigned, so any stage they read is still the
      // outgoing one. Once set, GameSecondConcluded is never changed again here.
      if ( this.GameSecondConcluded == -1 ) {
        if ( this.GetHasBeenCompletedSuccessfully() || this.GetHasBeenCompletedUnsuccessfully() ) {
          this.GameSecondConcluded = Game.Instance.GameSecond;
        }
      }
      // Only the first move to a stage other than NotStarted records the start second, and later
      // stage changes leave it as it is.
      if ( this.GameSecondStarted == -1 && value != OffroadScenarioStage.NotStarted ) {
        this.GameSecondStarted = Game.Instance.GameSecond;
      }
      _Stage = value;
    }
  }
}
