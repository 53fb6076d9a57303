using System;
using System.Collections.Generic;
using UnityEngine;

public partial class Game
{
    //Music
    private const int MAX_INPROGRESS_WWW = 4;                   //no new track is read while this many files are being read
    public GameMusic currentMusic = null;
    public int inProgressWWWCount = 0;
    private readonly List<string> titleMusicList = new List<string>();
    private readonly List<string> titleMusicRemainingList = new List<string>();
    private readonly List<string> ingameMusicList = new List<string>();
    private readonly List<string> ingameMusicRemainingList = new List<string>();
    private string victoryMusic = string.Empty;
    private string defeatMusic = string.Empty;
    private bool HasGameOverMusicFinished = false;
    public bool WasMusicJustEnabled = false;

    //Instant sounds: the clips of Resources/InstantSounds by name, loaded on the first sound
    private Dictionary<string, AudioClip> instantSounds = null;

    /// <summary>
    /// Plays one of the instant sounds at the volume of its type, on the first sound object that is
    /// not playing. Nothing plays while sound is disabled, or when every sound object is busy.
    /// </summary>
    public void PlaySound( string SoundName, SoundType Type )
    {
        this.PlaySoundInner( SoundName, Type, false );
    }

    /// <summary>
    /// As PlaySound, but nothing plays while the same sound is still playing, so repeated calls do
    /// not stack.
    /// </summary>
    public void PlaySoundIfNotPlaying( string SoundName, SoundType Type )
    {
        this.PlaySoundInner( SoundName, Type, true );
    }

    private void PlaySoundInner( string SoundName, SoundType Type, bool SkipIfAlreadyPlaying )
    {
        // Nothing plays in UI-less mode, before settings exist, or with sound disabled. A volume
        // of zero or less also counts as off.
        if ( IsUILess || this.GameSettings == null || this.GameSettings.DisableSound )
            return;
        float volume = this.GetEffectiveSoundVolume( Type );
        if ( volume <= 0f )
            return;
        AudioClip clip = this.GetInstantSound( SoundName );
        if ( clip == null )
            return;

        AudioSource freeSource = null;
        // The loop visits every source even after finding a free one. That way, with
        // SkipIfAlreadyPlaying set, a busy source with the same clip later in the array still
        // stops the sound.
        for ( int i = 0; i < this.soundObjs.Length; i++ )
        {
            if ( this.soundObjs[i] == null )
                continue;
            AudioSource source = this.soundObjs[i].GetComponent<AudioSource>();
            if ( source == null )
                continue;
            if ( source.isPlaying )
            {
                if ( SkipIfAlreadyPlaying && source.clip == clip )
                    return;
                continue;
            }
            // The first free source is used; any later free ones stay idle.
            if ( freeSource == null )
                freeSource = source;
        }
        // When every source is busy the sound is dropped, not queued.
        if ( freeSource == null )
            return;
        freeSource.clip = clip;
        freeSource.volume = volume;
        freeSource.Play();
    }

    private float GetEffectiveSoundVolume( SoundType Type )
    {
        switch ( Type )
        {
            case SoundType.Weapon:
                return this.GameSettings.EffectiveWeaponVolume;
            case SoundType.Explosion:
                return this.GameSettings.EffectiveExplosionVolume;
            case SoundType.Alerts:
                return this.GameSettings.EffectiveAlertsVolume;
            case SoundType.Interface:
            // Interface and any type not listed use the interface volume.
            default:
                return this.GameSettings.EffectiveInterfaceVolume;
        }
    }

    private AudioClip GetInstantSound( string SoundName )
    {
        // All clips load on the first request. If two clips share a name, the last one loaded
        // wins.
        if ( this.instantSounds == null )
        {
            this.instantSounds = new Dictionary<string, AudioClip>();
            UnityEngine.Object[] clips = Resources.LoadAll( "InstantSounds", typeof( AudioClip ) );
            for ( int i = 0; i < clips.Length; i++ )
            {
                AudioClip clip = clips[i] as AudioClip;
                if ( clip != null )
                    this.instantSounds[clip.name] = clip;
            }
        }
        AudioClip result;
        // An unknown name returns null, and the caller then plays nothing.
        if ( !this.instantSounds.TryGetValue( SoundName, out result ) )
            return null;
        return result;
    }
}
