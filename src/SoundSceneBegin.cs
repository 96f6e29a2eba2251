/*
 * Plays a randomly chosen music clip and one-shot effects for the opening scene. Each AudioSource
 * is enabled or disabled from the SoundNormal and SoundTrack preferences, where 1, the default,
 * means on.
 */
using UnityEngine;

public class SoundSceneBegin : MonoBehaviour
{

    [SerializeField]
    private AudioClip[] clipMusic;
    [SerializeField]
    private AudioSource sourceSingle;
    [SerializeField]
    private AudioSource sourceMusic;

    public static SoundSceneBegin instan;

    // Use this for initialization
    void Start()
    {
        if (instan == null)
        {
            instan = this;
        }
        SoundTrack(clipMusic);
        ControlSoundNormal();
        ControlSoundTrack();
    }

    private void ControlSoundNormal()
    {
        if (PlayerPrefs.GetInt("SoundNormal", 1) == 1)
        {
            sourceSingle.enabled = true;
        }
        else
        {
            sourceSingle.enabled = false;
        }
    }

    private void ControlSoundTrack()
    {
        if (PlayerPrefs.GetInt("SoundTrack", 1) == 1)
        {
            sourceMusic.enabled = true;
        }
        else
        {
            sourceMusic.enabled = false;
        }
    }

    public void PlaySingle(AudioClip clip)
    {
        // Each call replaces the clip on the single source, so a new effect cuts off one still
        // playing.
        sourceSingle.clip = clip;
        sourceSingle.Play();
    }

    void SoundTrack(AudioClip[] clip)
    {
        // The int overload of Random.Range excludes the upper bound, giving an index from 0 to
        // Length-1; clipMusic needs at least one clip.
        int soundRandom=Random.Range(0, clip.Length);
        sourceMusic.clip = clip[soundRandom];
        sourceMusic.Play();
    }

}
