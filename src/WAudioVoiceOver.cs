/*
 * Plays one-shot voice-over clips by name from a dictionary that InitLoad fills from Resources;
 * SetVolume sets the volume.
 */
using System.Collections.Generic;
using UnityEngine;

public class WAudioVoiceOver : MonoBehaviour
{
    public AudioSource audioSource;
    public Dictionary<string, AudioClip> soundClips;
    public float maxSoundVolume = 1.0f;
    public float soundVolumeMultiplier = 1.0f;

    public void InitLoad()
    {
        // Load all the audio clips and store in the dictionary
        AudioClip[] clips = Resources.LoadAll<AudioClip>("FX/Sounds/");
        // InitLoad must run before PlaySound or StopSound, which read this dictionary.
        soundClips = new Dictionary<string, AudioClip>();

        for (int i = 0; i < clips.Length; ++i)
        {
            // Add throws if two clips under the folder share a name.
            soundClips.Add(clips[i].name, clips[i]);
        }
    }

    #region Sound

    public void PlaySound(string audioSound)
    {
        AudioClip clip;
        // Unknown names are ignored.
        if (soundClips.TryGetValue(audioSound, out clip))
        {
            audioSource.PlayOneShot(clip);
        }
    }

    public void StopSound(string audioSound)
    {
        AudioClip clip;
        if (soundClips.TryGetValue(audioSound, out clip))
        {
            audioSource.clip = soundClips[audioSound];
            audioSource.Stop();
        }
    }

    public void SetVolume()
    {
        // A multiplier of 0, as set by muting, gives a volume of 0.
        audioSource.volume = soundVolumeMultiplier * maxSoundVolume;
    }

    #endregion //Sound

}
