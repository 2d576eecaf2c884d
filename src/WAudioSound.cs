using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sound effects by clip name: one-shots on audioSource, one looping effect at a time on loopSource.
/// </summary>
public class WAudioSound : MonoBehaviour
{
    public AudioSource audioSource;
    public AudioSource loopSource;
    public Dictionary<string, AudioClip> soundClips;
    public float maxSoundVolume = 1.0f;
    public float soundVolumeMultiplier = 1.0f;

    /// <summary>
    /// Must run before the other methods, which read soundClips.
    /// </summary>
    public void InitLoad()
    {
        AudioClip[] clips = Resources.LoadAll<AudioClip>("FX/Sounds/");
        soundClips = new Dictionary<string, AudioClip>();

        for (int i = 0; i < clips.Length; ++i)
        {
            soundClips.Add(clips[i].name, clips[i]);
        }
    }

    #region Sound

    public void PlaySound(string audioSound)
    {
        AudioClip clip;
        if (soundClips.TryGetValue(audioSound, out clip))
        {
            audioSource.PlayOneShot(clip);
        }
    }

    public void StopSound(string audioSound)
    {
        if (soundClips.ContainsKey(audioSound))
        {
            audioSource.Stop();
        }
    }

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

    public void SetVolume()
    {
        audioSource.volume = soundVolumeMultiplier * maxSoundVolume;
        loopSource.volume = soundVolumeMultiplier * maxSoundVolume;
    }

    #endregion //Sound

}
