using UnityEngine;

/// <summary>
/// Sound effects by clip name: one-shots on audioSource as the voice-over plays them, and one looping effect at a
/// time on loopSource.
/// </summary>
public class WAudioSound : WAudioVoiceOver
{
    public AudioSource loopSource;

    #region Sound

    public void PlaySoundLoop(string audioSound)
    {
        AudioClip clip;
        if (soundClips.TryGetValue(audioSound, out clip))
        {
            loopSource.clip = clip;
            loopSource.loop = true;
            loopSource.Play();
        }
    }

    /// <summary>
    /// Stops the loop only if it is the named one.
    /// </summary>
    public void StopSoundLoop(string audioSound)
    {
        if (loopSource.clip != null && loopSource.clip.name == audioSound)
        {
            loopSource.Stop();
        }
    }

    public new void SetVolume()
    {
        base.SetVolume();
        loopSource.volume = soundVolumeMultiplier * maxSoundVolume;
    }

    #endregion //Sound

}
