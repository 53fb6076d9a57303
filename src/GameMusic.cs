using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// One music track on the "audio" object. The file is read through a WWW into a clip when the
/// track is created; a file that cannot be read counts as an error and the track counts as
/// finished, so the next one is chosen. The clip goes to the audio source when it starts. A track
/// starts almost silent and fades to the music volume; pausing fades it out first.
/// </summary>
public class GameMusic {
    //counts for the error log: tracks read, and tracks that could not be read
    public static int LoadedMusicWWWs = 0;
    public static int LoadedMusicWWWErrors = 0;

    public readonly string FullFilename;
    public readonly string PartialFilename;
    public readonly MusicType MusicType;
    private readonly float fadeSpeed;
    private float volume;
    private AudioClip clip;
    private bool isLoaded = false;
    private bool hasFailedToLoad = false;
    private bool isStarted = false;
    private bool isPaused = false;
    private bool isDestroyed = false;
    private bool hasFinished = false;

    /// <param name="FadeSpeed">Volume change per second while fading in.</param>
    /// <param name="StartVolume">The volume the track starts at.</param>
    public GameMusic( string FullFilename, MusicType MusicType, float FadeSpeed, float StartVolume ) {
        this.FullFilename = FullFilename;
        this.PartialFilename = Path.GetFileName( FullFilename );
        this.MusicType = MusicType;
        this.fadeSpeed = FadeSpeed;
        this.volume = StartVolume;
        MainCameraLogic.Instance.StartCoroutine( this.Load() );
    }

    private IEnumerator Load() {
        Game.Instance.inProgressWWWCount++;
        using ( WWW www = new WWW( "file://" + this.FullFilename ) ) {
            yield return www;
            if ( www.error != null ) {
                LoadedMusicWWWErrors++;
                this.hasFailedToLoad = true;
            } else {
                LoadedMusicWWWs++;
                this.clip = www.GetAudioClip( false, true );
                this.isLoaded = true;
            }
        }
        Game.Instance.inProgressWWWCount--;
    }

    /// <summary>
    /// True once EnsurePlaying has found that the track could not be read, or that it played to its
    /// end. It is set there rather than read live, so the game-over music, which replaces a finished
    /// track before it plays the one it holds, sees the end in the frame it is found.
    /// </summary>
    public bool HasFinishedPlaying {
        get { return this.hasFinished; }
    }

    private AudioSource GetSource() {
        if ( Game.Instance.musicObj == null )
            return null;
        return Game.Instance.musicObj.GetComponent<AudioSource>();
    }

    /// <summary>
    /// Once a frame while music should sound: notes whether the track has finished, else starts or
    /// resumes it once it is read and fades it towards the music volume of the settings.
    /// </summary>
    public void EnsurePlaying() {
        AudioSource source = this.GetSource();
        if ( this.hasFailedToLoad || ( this.isStarted && !this.isPaused && source != null && !source.isPlaying ) )
            this.hasFinished = true;
        if ( this.isDestroyed || !this.isLoaded || this.hasFinished )
            return;
        float target = Game.Instance.GameSettings.EffectiveMusicVolume;
        if ( this.volume < target )
            this.volume = System.Math.Min( target, this.volume + this.fadeSpeed * Time.deltaTime );
        else
            this.volume = target;
        if ( source == null )
            return;
        source.volume = this.volume;
        if ( !this.isStarted || this.isPaused ) {
            source.clip = this.clip;
            source.Play();
            this.isStarted = true;
            this.isPaused = false;
        }
    }

    /// <summary>
    /// Once a frame while music should be quiet: fades out at FadeSpeed per second, then pauses.
    /// </summary>
    public void Pause( float FadeSpeed ) {
        if ( this.isDestroyed || !this.isStarted || this.isPaused )
            return;
        this.volume = System.Math.Max( 0f, this.volume - FadeSpeed * Time.deltaTime );
        AudioSource source = this.GetSource();
        if ( source != null )
            source.volume = this.volume;
        if ( this.volume <= 0f ) {
            if ( source != null )
                source.Pause();
            this.isPaused = true;
        }
    }

    /// <summary>
    /// Stops the track for good.
    /// </summary>
    public void Destroy() {
        if ( this.isDestroyed )
            return;
        this.isDestroyed = true;
        AudioSource source = this.GetSource();
        if ( source != null && this.isStarted )
            source.Stop();
    }
}
