/*
 * Plays background music as an intro clip followed by a looping clip, using two AudioSources.
 * PlaySound maps a track name to a pair of clips, starts the intro and schedules the loop source
 * to begin after the intro's length. A static record of the playing track's name keeps repeated
 * requests from restarting the music, and StopSound clears it. SetVolume applies the product of
 * the two volume fields to both sources.
 */
using System.Collections.Generic;
using UnityEngine;

public class WAudioMusic : MonoBehaviour
{
    public AudioSource introSource;
    public AudioSource loopSource;
    /// <summary>
    /// Indexed in step with clipLoops: 0 for musicMapStart, 1 for musicGameLoop1, 2 for
    /// musicMapSecond.
    /// </summary>
    public AudioClip[] clipIntros;
    public AudioClip[] clipLoops;

    public Dictionary<string, AudioClip> musicClips;
    /// <summary>
    /// Static, so the name is shared by every WAudioMusic instance.
    /// </summary>
    private static string playingMusic = string.Empty;
    public float maxMusicVolume = 1.0f;
    public float musicVolumeMultiplier = 1.0f;

    public void InitLoad()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    #region Music

    public void PlaySound(string audioSound)
    {
        // Asking for the track already playing does nothing, so it is not restarted.
        if (playingMusic != audioSound)
        {
            playingMusic = audioSound;
            introSource.Stop();
            loopSource.Stop();
            DelayPlaybackTime(audioSound);
        }
    }

    private void DelayPlaybackTime(string audioSound)
    {
        switch(audioSound){
        case "musicGameLoop1":
            introSource.clip = clipIntros[1];
            introSource.loop = false;
            introSource.Play();

            loopSource.clip = clipLoops[1];
            loopSource.loop = true;
            // PlayDelayed takes seconds, so with a 4.5 second intro the loop source starts 4.5
            // seconds after the intro starts.
            loopSource.PlayDelayed(introSource.clip.length);
            break;
        case "musicMapStart":
            introSource.clip = clipIntros[0];
            introSource.loop = false;
            introSource.Play();

            loopSource.clip = clipLoops[0];
            loopSource.loop = true;
            loopSource.PlayDelayed(introSource.clip.length);
            break;
        case "musicMapSecond":
            introSource.clip = clipIntros[2];
            introSource.loop = false;
            introSource.Play();

            loopSource.clip = clipLoops[2];
            loopSource.loop = true;
            loopSource.PlayDelayed(introSource.clip.length);
            break;
        // An unknown name has already stopped both sources and been stored as playing, so nothing
        // plays and a repeat of that name is ignored.
        default:
            break;
        }
    }

    public void PauseSound()
    {
        introSource.Pause();
        loopSource.Pause();
    }

    public void UnPauseSound()
    {
        introSource.UnPause();
        loopSource.UnPause();
    }

    /// <summary>
    /// The audioSound argument is ignored. Clearing playingMusic lets the next PlaySound start any
    /// track, even the same one.
    /// </summary>
    public void StopSound(string audioSound)
    {
        introSource.Stop();
        loopSource.Stop();
        introSource.loop = true;
        playingMusic = string.Empty;
    }

    public void SetVolume()
    {
        // Example: a multiplier of 0.5 and a max of 0.8 give a volume of 0.4 on both sources.
        introSource.volume = musicVolumeMultiplier * maxMusicVolume;
        loopSource.volume = musicVolumeMultiplier * maxMusicVolume;
    }

    #endregion //Music

}
