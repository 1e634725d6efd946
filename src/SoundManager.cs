/*
 * Plays music on one looping source and sound effects as one-shots on another, taking clips from
 * listAudioClip by the number of each AudioClipType. The save's volumes are read each time
 * something plays, and the two setters write them back and save.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Music and sound players. listAudioClip is indexed by AudioClipType; the save's volumes (0 or 1)
/// turn music and sounds on or off.
/// </summary>
public class SoundManager : MonoBehaviour
{
    public static SoundManager instance;
    public AudioSource AS_MUSIC;
    public AudioSource AS_SOUND;
    public List<AudioClip> listAudioClip;

    void Awake()
    {
        instance = this;
    }

    public AudioClip GetMusicClip(AudioClipType type)
    {
        // The enum value is cast straight to an index, so the clips must be listed in
        // AudioClipType's order.
        return listAudioClip[(int)type];
    }

    public void PlayMusic(AudioClipType type)
    {
        AS_MUSIC.clip = GetMusicClip(type);
        AS_MUSIC.loop = true;
        AS_MUSIC.volume = GameManager.dataSave.musicVolume;
        AS_MUSIC.Play();
    }

    public void StopMusic()
    {
        AS_MUSIC.Stop();
    }

    public void PlaySound(AudioClipType type)
    {
        PlaySoundSelf(AS_SOUND, type);
    }

    /// <summary>
    /// Stops the sounds playing and plays this one alone.
    /// </summary>
    public void PlaySoundOnly(AudioClipType type)
    {
        // Stopping AS_SOUND also cuts the one-shots already playing on it.
        StopSound();
        PlaySound(type);
    }

    public void PlaySoundSelf(AudioSource source, AudioClipType type, float volume = 1f)
    {
        // At zero volume nothing is played. Otherwise the volume scales the clip, so 0.5 at
        // soundVolume 1 plays at 0.5.
        if (GameManager.dataSave.soundVolume > 0f)
        {
            source.PlayOneShot(GetMusicClip(type), volume * GameManager.dataSave.soundVolume);
        }
    }

    public void StopSound()
    {
        AS_SOUND.Stop();
    }

    public void SetSoundStatus(bool isOn)
    {
        // Only the next sound reads this value, while music also updates the source that is
        // playing now.
        GameManager.dataSave.soundVolume = isOn ? 1f : 0f;
        GameManager.SaveData();
    }

    public void SetMusicStatus(bool isOn)
    {
        GameManager.dataSave.musicVolume = isOn ? 1f : 0f;
        AS_MUSIC.volume = GameManager.dataSave.musicVolume;
        GameManager.SaveData();
    }
}
