/*
 * Plays boss voice clips through one AudioSource, either a random entry from clips or DeathClip,
 * replacing whatever clip was playing.
 */
using UnityEngine;
using System.Collections.Generic;

public class RandomBossSound : MonoBehaviour
{
    public List<AudioClip> clips;
    public AudioClip DeathClip;

    public AudioSource source;

    public void PlayQuote()
    {
        source.clip = clips[Random.Range(0, clips.Count)];
        source.Play();
    }

    public void PlayDeathQuote()
    {
        source.clip = DeathClip;
        source.Play();
    }
}
