/*
 * Single persistent entry point for audio; it forwards calls to the sound, music and voice-over
 * components held in its public fields. Awake keeps the first instance, loads all three
 * components, and destroys the game objects of later duplicates. The Instance getter covers access
 * before Awake by finding the object in the scene. Mute, unmute and the clamped multiplier setters
 * change a component's multiplier and then call its SetVolume, so the new level applies at once.
 */
using UnityEngine;

public class WSingletoneAudioController : MonoBehaviour
{
    public WAudioSound sound;
    public WAudioMusic music;
    public WAudioVoiceOver voiceOver;

    private static WSingletoneAudioController _instance;

    //Public accessor for shared object
  public static WSingletoneAudioController Instance
  {
    get 
    {
      if (_instance == null) {
        // If the scene has no such object, _instance stays null and InitLoadFX throws on it.
        _instance = FindObjectOfType<WSingletoneAudioController>();
		InitLoadFX ();
        DontDestroyOnLoad(_instance.gameObject);
      }
      return _instance;
    }
  }

  //Initializes object and makes sure only 1 instance persists among scenes
  void Awake()
  {
    // If an instance exists already, destroy this one
    if(_instance == null)
    {
      _instance = this;
	  // Once _instance is set, a later Instance access skips loading, so each component's InitLoad
	  // runs once for the kept instance.
	  InitLoadFX ();
      DontDestroyOnLoad(this);
    } 
    else if(this != _instance)
          Destroy(this.gameObject);
  }

    /// <summary>
    /// Static and reads _instance, so _instance must be assigned first, as both callers do.
    /// </summary>
    public static void InitLoadFX()
    {
        _instance.sound.InitLoad();
        _instance.music.InitLoad();
        _instance.voiceOver.InitLoad();
    }

    #region Music

    public void PlayMusic(string fxFilename)
    {
        music.PlaySound(fxFilename);
    }

    public void StopMusic()
    {
        // Null is passed because the music component ignores the name when stopping.
        music.StopSound(null);
    }

    public void PauseMusic()
    {
        music.PauseSound();
    }

    public void UnPauseMusic()
    {
        music.UnPauseSound();
    }

    #endregion //Music

	#region Sound

	public void PlaySound(string fxFilename)
	{
		sound.PlaySound(fxFilename);
	}

	public void StopSound(string fxFilename)
	{
		sound.StopSound(fxFilename);
	}

    public void PlaySoundLoop(string fxFilename)
    {
        sound.PlaySoundLoop(fxFilename);
    }

    public void StopSoundLoop(string fxFilename)
    {
        sound.StopSoundLoop(fxFilename);
    }

    #endregion //Sound

    #region VoiceOver

    public void PlayVO(string fxFilename)
    {
        voiceOver.PlaySound(fxFilename);
    }

    public void StopVO(string fxFilename)
    {
        voiceOver.StopSound(fxFilename);
    }

    #endregion

    #region MuteUnMute

    public void MuteSound()
    {
        // Sound effects and voice-over are muted together.
        sound.soundVolumeMultiplier = 0.0f;
        sound.SetVolume();

        voiceOver.soundVolumeMultiplier = 0.0f;
        voiceOver.SetVolume();
    }

    public void MuteMusic()
    {
        music.musicVolumeMultiplier = 0.0f;
        music.SetVolume();
    }

    public void UnMuteSound()
    {
        // Unmuting sets the multiplier to 1, not back to an earlier value from SetSoundMultiplier.
        sound.soundVolumeMultiplier = 1.0f;
        sound.SetVolume();

        voiceOver.soundVolumeMultiplier = 1.0f;
        voiceOver.SetVolume();
    }

    public void UnMuteMusic()
    {
        music.musicVolumeMultiplier = 1.0f;
        music.SetVolume();
    }

    #endregion //MuteUnMute

    #region Volume

    public void SetSoundMultiplier(float multiplierValue)
    {
        // Clamped to 0..1, so 1.5 becomes 1 and -0.2 becomes 0. Only the sound component changes;
        // voice-over keeps its own multiplier.
        if (multiplierValue < 0)
        {
            multiplierValue = 0;
        }

        if (multiplierValue > 1)
        {
            multiplierValue = 1;
        }

        sound.soundVolumeMultiplier = multiplierValue;
        sound.SetVolume();
    }
    public void SetMusicMultiplier(float multiplierValue)
    {
        // Applies the same 0..1 clamp to music.
        if(multiplierValue < 0)
        {
            multiplierValue = 0;
        }

        if(multiplierValue > 1)
        {
            multiplierValue = 1;
        }

        music.musicVolumeMultiplier = multiplierValue;
        music.SetVolume();
    }

    #endregion //Volume

}
