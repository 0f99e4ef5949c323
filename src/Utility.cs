/*
 * Shared static helpers: a percent roll, an in-place list shuffle, list-to-queue copying, one-shot
 * positional audio and a percentage extension on float.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class Utility
{
    /// <summary>
    /// A single generator shared by every Shuffle call.
    /// </summary>
    private static System.Random rng = new System.Random();

    /// <summary>
    /// Rolls an integer from 0 to 99, so Percentual(value) succeeds value times out of 100.
    /// </summary>
    public static bool Percentual(float value)
    {
        var result = UnityEngine.Random.Range(0,100);
        return result < value;
    }
    /// <summary>
    /// Fisher-Yates shuffle in place; the returned list is the same list. Example with 3 items:
    /// index 2 swaps with a random index from 0 to 2, then index 1 swaps with index 0 or 1.
    /// </summary>
    public static IList<T> Shuffle<T>(this IList<T> list)
    {
        int n = list.Count;
        while (n > 1)
        {
            n--;
            int k = rng.Next(n + 1);
            T value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
        return list;
    }

    /// <summary>
    /// Copies in list order, so list[0] is the first item dequeued.
    /// </summary>
    public static Queue<T> ToQueue<T>(this IList<T> list)
    {
        var queue = new Queue<T>();

        for (int i = 0; i < list.Count; i++)
        {
            queue.Enqueue(list[i]);
        }

        return queue;
    }

    /// <summary>
    /// Creates a temporary object holding an AudioSource at the given position and destroys it
    /// after the clip's length. A randomPitch of 0.1 gives a pitch between 0.9 and 1.1; at 0 the
    /// pitch stays 1.
    /// </summary>
    public static void PlayClipAtPoint(Vector3 position, AudioClip hClip, float spatialBlend = 0, float randomPitch = 0,float volume = 1, int priority = 128, float distance = 100)
    {
        GameObject gameObject = new GameObject();
        gameObject.transform.position = position;
        AudioSource source = (AudioSource)gameObject.AddComponent(typeof(AudioSource));
        source.spatialBlend = spatialBlend;


        if(randomPitch != 0)
        {
            float pitch = 1.0f;
            source.pitch = UnityEngine.Random.Range(pitch - randomPitch, pitch + randomPitch);
        }

        source.clip = hClip;
        source.volume = volume;
        source.priority = priority;
        source.maxDistance = distance;
        source.Play();
        GameObject.Destroy(gameObject, source.clip.length);
    }

    /// <summary>
    /// Returns percent percent of f. Example: 200f.Percent(15) gives 30.
    /// </summary>
    public static float Percent(this float f, float percent)
    {
        return ((percent / 100.0f) * f);
    }
}
