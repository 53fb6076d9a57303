using System;
using System.Collections.Generic;
using UnityEngine;
using Ionic.Zlib;
using System.IO;

public partial class Game //non-monobehaviour!
{
   public void UpdateNonFixedAnimations()
   {
      // Skips all non-sim animation while the loading window would cover the screen.
      if ( LoadingWindow.Instance.WouldBeShownIfNotBlocked )
         return;

      if ( !Instance.GameSettings.ReduceVisualStimulation )
         Circle.UpdateCircleRotationNonSim();
      if ( !Instance.GameSettings.ReduceVisualStimulation )
         Flare.UpdateNonSim();
      Starfield.UpdateNonSim();

      if ( !Instance.GameSettings.ReduceVisualStimulation )
         currentEnergyImage = energyImageCounter.Update();
      currentGatherPointImage = gatherPointCounter.Update();

      ResourceWindow.Instance.UpdateNonSim();

     
      if ( Instance != null && Instance.planets != null )
      {
         List<OtherObject> list = null;

         //and again, this is for updating things that are visible, etc
         for ( int k = 0; k < Instance.planets.Count; k++ )
         {
            Planet planet = Instance.planets[k];
            planet.UpdateNonSim();

            // Moving objects and shots only animate while running, so they freeze when paused;
            // planets and type-level animators still update.
            if ( this.RunStatus == RunStatus.Running )
            {
               list = planet.FgOtherMoving;
               OtherObject item;
               for ( int index = 0; index < list.Count; index++ )
               {
                  item = list[index];
                  // Type-based animators are shared by all objects of a type and are updated once
                  // each in the loop below, so updating them per object would advance them several
                  // times a frame.
                  if ( item.Animator != null && !item.Animator.IsTypeBasedAnimator )
                     item.Animator.UpdateNonSim();
                  if ( item.TypeData.MovesNonSim )
                     item.MoveNonSim();
               }

               list = planet.FgOtherShotsExplosions;
               item = null;
               for ( int index = 0; index < list.Count; index++ )
               {
                  item = list[index];
                  if ( item.Animator != null && !item.Animator.IsTypeBasedAnimator )
                     item.Animator.UpdateNonSim();
                  if ( item.TypeData.MovesNonSim )
                     item.MoveNonSim();
               }
            }
         }
      }

      foreach ( ForegroundObjectAnimator zenmevelTypeAnimator in ForegroundObject.TypeAnimators.Values )
      {
         zenmevelTypeAnimator.UpdateNonSim();
      }

      
   }

   public void UpdateStreaming()
   {
      // earlyGamesGoBlue counts every pending high-priority image; blueLoadingImages counts only
      // those not yet started. Each in-flight load takes one of the 240 capacity slots.
      int earlyGamesGoBlue = 0;
      int blueLoadingImages = 0;
      int loadingImageCapacity = 240;
      LoadingImageCount = 0;

      #region Coordinating Images Loading From Disk
      if ( GameImage.LoadingGameImages.Count > 0 ) //we're loading some images from disk, manage that
      {
         GameImage aggi;
         for ( int i = 0; i < GameImage.LoadingGameImages.Count; i++ )
         {
            aggi = (GameImage)GameImage.LoadingGameImages[i];
            if ( aggi.IsHighPriorityLoad )
               earlyGamesGoBlue++;
            if ( aggi.IsCurrentlyLoading )
            {
               LoadingImageCount++;
               loadingImageCapacity--;  //dont have room to start the next one
            }
            else if ( aggi.IsHighPriorityLoad )
               blueLoadingImages++;
         }
         // Second pass starts or retires loads using the counts from the first pass; removing
         // while walking the list needs the i-- so the next item is not skipped.
         for ( int i = 0; i < GameImage.LoadingGameImages.Count; i++ )
         {
            aggi = (GameImage)GameImage.LoadingGameImages[i];
            // CheckLoad is called again on the next line, so a load that finishes between the two
            // calls is removed next frame instead of this one.
            if ( aggi.IsCurrentlyLoading || aggi.CheckLoad() ) //this will come back as done if it's not currently loading, weird but fine
            {
               if ( aggi.CheckLoad() ) //it's done, because the only way it way false was because... well, that checkload is the only way to change that.  Anyway that tells us it's done
               {
                  GameImage.LoadingGameImages.RemoveAt( i );
                  i--;
               }
            }
            else //not currently loading, and we're not done loading
            {
               if ( loadingImageCapacity > 0 ) //room for more to start!
               {
                  // While any high-priority image still waits to start, only high-priority images
                  // may start, so normal images never take their slots.
                  if ( blueLoadingImages <= 0 || aggi.IsHighPriorityLoad ) //no blue ones, or this is a blue one
                  {
                     // A failed start leaves capacity and counts unchanged, so a later item can
                     // still use the slot this frame.
                     if ( aggi.StartLoading() ) //could have failed to start!
                     {
                        loadingImageCapacity--;
                        LoadingImageCount++;
                        if ( aggi.IsHighPriorityLoad )
                           blueLoadingImages--;
                     }
                  }
               }
            }
            // Runs for every branch, so an item that failed to start or failed mid-load is dropped
            // from the list and not retried.
            if ( aggi.FailedToLoad )
            {
               GameImage.LoadingGameImages.RemoveAt( i );
               i--;
            }
         }
      }
      // Includes high-priority images already loading, not just those waiting.
      this.LoadingHighPriorityItems = earlyGamesGoBlue;
      #endregion

      if ( !IsUILess )
      {
         #region Music
         // Destroying here means re-enabling music always starts a fresh track instead of resuming
         // the old one.
         if ( this.GameSettings.DisableMusic || IsExportingUnitRelativeChart )
         {
            if ( currentMusic != null )
            {
               currentMusic.Destroy();
               this.currentMusic = null;
            }
         }
         else if ( IsGameOver && !HasGameOverMusicFinished )
         {
            string fileToPlay = defeatMusic;
            if ( Instance.GetLocalPlayer( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ).HasWon )
               fileToPlay = victoryMusic;

            //we may be switching music, so first let's see if our music needs to end
            if ( currentMusic != null )
            {
               // A different file or type ends the current track, so a change from defeat to
               // victory, or a new game over, switches music at once.
               if ( currentMusic.HasFinishedPlaying || currentMusic.MusicType != MusicType.GameOver || currentMusic.FullFilename != fileToPlay )
               {
                  currentMusic.Destroy();
                  this.currentMusic = null;
               }
            }

            // While the download limit is reached no track is created; the check repeats every
            // frame until a slot frees.
            if ( currentMusic == null && Instance.inProgressWWWCount < MAX_INPROGRESS_WWW )
               currentMusic = new GameMusic( fileToPlay, MusicType.GameOver, 0.2f, 0.005f );

            if ( currentMusic != null )
            {
               if ( ( this.RunStatus != RunStatus.Paused || this.GameSettings.KeepPlayingMusicWhilePaused ) && Instance.CurrentMultiStageProcess == MultiStageProcessType.None )
                  currentMusic.EnsurePlaying();
               else
                  currentMusic.Pause( 0.2f );

               // Once set, the final branch takes over and title or in-game music resumes after
               // the victory or defeat track ends.
               if ( currentMusic.HasFinishedPlaying )
                  HasGameOverMusicFinished = true;
            }
         }
         else
         {
            // Paused keeps in-game music; only NotRunning selects the title list.
            MusicType typeToPlay = ( this.RunStatus == RunStatus.GameStart ? MusicType.Title : MusicType.InGame );//if we're paused, that doesn't bump us to the title, we only use that for not running at all

            //we may be switching music, so first let's see if our music needs to end
            if ( currentMusic != null )
            {
               if ( currentMusic.HasFinishedPlaying || currentMusic.MusicType != typeToPlay )
               {
                  currentMusic.Destroy();
                  this.currentMusic = null;
               }
            }

            if ( currentMusic == null )
            {
               List<string> musicList = ingameMusicList;
               List<string> musicRemainingList = ingameMusicRemainingList;
               if ( typeToPlay == MusicType.Title )
               {
                  typeToPlay = MusicType.Title;
                  musicList = titleMusicList;
                  musicRemainingList = titleMusicRemainingList;
               }
               // An empty list plays nothing and never touches the remaining list, which avoids
               // indexing an empty list below.
               if ( musicList.Count > 0 )
               {
                  //first, let's see if we've run out of music to play
                  if ( musicRemainingList.Count == 0 )
                  {
                     //build the list again, then shuffle it a few times. 
                     //this way, there's a degree of randomness to the music order, but all the music will get played, and no track will
                     //be played twice until all are played
                     foreach ( string file in musicList ) { musicRemainingList.Add( file ); }
                     Configuration.Randomize( musicRemainingList, Configuration.NonSimRandom );
                     Configuration.Randomize( musicRemainingList, Configuration.NonSimRandom );
                     Configuration.Randomize( musicRemainingList, Configuration.NonSimRandom );
                     Configuration.Randomize( musicRemainingList, Configuration.NonSimRandom );
                     Configuration.Randomize( musicRemainingList, Configuration.NonSimRandom );
                     //make sure the last track doesn't immediately repeat...it can come up again when it loops mid-list, but there's a
                     //1 in X chance it will come up again, rather than a 100% chance if we don't check
                     string lastMusicPlayed = string.Empty;
                     // currentMusic was set to null before this block, so lastMusicPlayed stays
                     // empty here and the repeat check compares against an empty name.
                     if ( currentMusic != null )
                        lastMusicPlayed = currentMusic.FullFilename;
                     // With a one-track list whose only file matched the last track this would
                     // never end; it only ends because the name is empty.
                     while ( musicRemainingList[0] == lastMusicPlayed )
                        Configuration.Randomize( musicRemainingList, Configuration.NonSimRandom );
                  }
                  if ( Instance.inProgressWWWCount < MAX_INPROGRESS_WWW )
                     currentMusic = new GameMusic( musicRemainingList[0], typeToPlay, 0.2f, 0.005f );
                  // The track is removed even if the download limit stopped it from being created,
                  // so under load a track can be skipped.
                  musicRemainingList.RemoveAt( 0 );
               }
            }

            if ( currentMusic != null )
            {
               if ( ( this.RunStatus != RunStatus.Paused || this.GameSettings.KeepPlayingMusicWhilePaused ) && Instance.CurrentMultiStageProcess == MultiStageProcessType.None )
                  currentMusic.EnsurePlaying();
               else
                  currentMusic.Pause( 0.2f );
            }
         }
         #endregion
      }

      #region Download Updates
      // The progress bar shows only while downloading; saving an already-downloaded update runs
      // with the bar hidden.
      if ( Instance.UpdatesToDownload.Count > 0 || Instance.UpdateWWW != null ) //currently trying to download an update
      {
         if ( !UpdateProgress.Instance.ShouldBeDrawnNextGUIFrame )
            UpdateProgress.Instance.ShouldBeDrawnNextGUIFrame = true;

         //do the streaming stuff
         Instance.StartDownloadingNextUpdate();
      }
      else if ( Instance.DownloadedUpdates.Count > 0 ) //not currently trying to download an update, but there's one waiting to save
      {
         UpdateProgress.Instance.ShouldBeDrawnNextGUIFrame = false;

         //do the streaming stuff
         Instance.StartDownloadingNextUpdate();
      }
      else //not trying to download or save updates at all
      {
         UpdateProgress.Instance.ShouldBeDrawnNextGUIFrame = false;
      }
      #endregion
   }

   public void PingHandling()
   {
   }



   public int GetNextFGObjectNumber()
   {
      // Object numbers must match on every machine, so only the host hands them out and clients
      // throw.
      if ( !this.IsGameHostNonSim )
         throw new Exception( "Desync will be caused -- GetNextFGObjectNumber called on client!" );
      this.GlobalLastFGObjectNumber++;
      return this.GlobalLastFGObjectNumber;
   }

   public void AddToAggregateShipHash( int Value )
   {
      AggregateShipHash += Value;
      // Wraps the sum into the negative range to keep it from overflowing int. Example: 200000005
      // becomes -1999999995.
      if ( AggregateShipHash >= 200000000 )
         AggregateShipHash = -2000000000 + ( AggregateShipHash - 200000000 );
   }

   public int GameSecondDisplay
   {
      get {
         // GameOverSecond is negative until the game ends; after that the displayed second stays
         // frozen at game over.
         if ( Options.GameOverSecond >= 0 )
            return Options.GameOverSecond;
         return GameSecond;
      }
   }


   public void SetIsGameOver( bool value )
   {
      // Repeated calls with the same value do nothing, so end-of-game work such as achievements
      // and logging runs once per change to true.
      if ( value == this.IsGameOver )
         return;
      this.IsGameOver = value;
      this.HasGameOverMusicFinished = false;
      if ( IsGameOver )
      {

         // The map is fully revealed and AI players are re-initialized once the game is over.
         Options.FowType = FogOfWarType.None;
         foreach ( Player player in Instance.players )
         {
            if ( player.Type == PlayerType.AI )
               player.InitializeAIType( false );
         }
         // Keeps the first recorded game-over second if one is already set.
         if ( Options.GameOverSecond < 0 )
            Options.GameOverSecond = GameSecond;
         Achievement.CheckAllEndGameCompletion();

         this.LogGameResult();


      }
   }

   public void HideAllWindows()
   {
   }
   public void SetRunStatus( RunStatus Status, bool ShowWindows )
   {
      RunStatus oldRunStatus = this.RunStatus;
      this.RunStatus = Status;
      // Input mode and the selection rectangle reset only when entering or leaving NotRunning, not
      // between running and paused.
      if ( oldRunStatus == RunStatus.GameStart || Status == RunStatus.GameStart )
      {
         this.InputMode = InputMode.Normal;
         SelectionRectangle = ZenmevelRectangle.Create( -1, -1, -1, -1 );
      }
      switch ( this.RunStatus )
      {
         case RunStatus.GameStart:
         {
            if ( ShowWindows )
            {
               // Next's upper bound is exclusive, so the style is from 1 to 14000000.
               Instance.BaseStarfieldStyle = Configuration.NonSimRandom.Next( 1, 14000001 );
               this.SetViewportCenter( 0, 0 );
               SetZoomWithSpeed( Mat.One, true, true, Mat.Zero );
            }

            break;
         }
      }
   }

   /// <summary>
   /// Use when a drastic latency error has occurred and you want to report it to the user, but don't
   /// actually need it to infect future turns
   /// </summary>
   public void ResetLatency()
   {
      this.ConsecutiveTurnCount = 0;
   }

   private string LastProcessingTimesByPlanetSortedDescending
   {
      get {
         List<RefPair<int, long>> list = new List<RefPair<int, long>>();
         for ( int i = 0; i < this.lastProcessingTimeByPlanet.Length; i++ )
         {
            long val = this.lastProcessingTimeByPlanet[i];
            list.Add( new RefPair<int, long>( i, val ) );
         }

         // Highest processing time first; equal times are ordered by ascending planet index, so
         // the output order is stable.
         list.Sort( ( Left, Right ) => {
            if ( Left.RightItem > Right.RightItem ) return -1;
            if ( Right.RightItem > Left.RightItem ) return 1;
            if ( Left.LeftItem > Right.LeftItem ) return 1;
            if ( Right.LeftItem > Left.LeftItem ) return -1;
            return 0;
         } );

         System.Text.StringBuilder builder = new System.Text.StringBuilder();

         foreach ( RefPair<int, long> pair in list )
         {
            builder.Append( pair.LeftItem ).Append( "\t" );
            // Planets without an entry in the list, or null ones, are written with index and time
            // only.
            if ( Instance.planets.Count > pair.LeftItem && Instance.planets[ pair.LeftItem ] != null )
               builder.Append( Instance.planets[ pair.LeftItem ].Name ).Append( "\t" );

            builder.Append( pair.RightItem ).Append( "\n" );
         }

         return builder.ToString();
      }
   }

   private void RunNextCycle( bool DoRendering )
   {
      if ( this.FreezeGameLoop )
         return;

      if ( this.RunStatus == RunStatus.Running || this.RunStatus == RunStatus.Paused )
      {
         if ( this.planets.Count > 0 )
         {
#region Run one cycle
            // True means the sim is waiting for cycles to start, so the turn-timer checks below
            // are skipped this frame.
            if ( RunOneCycleOfSimulation() ) return; //we're waiting on cycles to start
            
            #endregion
         }
      }
      if ( this.ProcessingTurn >= this.Turn ) //it's time to check...but the game is running while we're waiting, so that loop needs to be broken.  We check this at the top
      {
         turnSWPart.Stop();

         //wait until we did the full turn so that the sim is caught up, then pause if this is actually paused, because
         //we need that to happen because otherwise the UI wouldn't be accepting turn requests
         if ( this.IsPausing ) //we're waiting until the last turn to pause (this is so that the user can disable "pause on email" and "pause on invasion" in important situations)
         {
            // Pausing waits until no queued turns remain or the current turn is not a full run, so
            // the sim is caught up before the UI pauses.
            if ( this.NextTurns.Count == 0 || !this.DoFullRunOnCurrentTurn )
            {
               this.IsPausing = false;
               this.SetRunStatus( RunStatus.Paused, false );
            }
         }
      }
      // Checked after the cycle ran, so timers stop if that cycle stopped or disconnected the
      // game. The chart export keeps its timers running.
      if ( this.RunStatus != RunStatus.Running && ( this.RunStatus != RunStatus.Paused || !this.DoFullRunOnCurrentTurn ) || ( this.WaitingOnNextTurn || this.DisconnectedFromServer ) ) //this comes after the actual running, so that we abort if the game shut down at that point
      {
         if ( !this.IsExportingUnitRelativeChart )
         {
            turnSWPart.Stop();
            turnSWFull.Stop();
         }
      }
   }
}
