using UnityEngine;

/// <summary>
/// Plays the attached AudioSource each time the object is enabled, with an optional pitch spread.
/// </summary>
public class RandomPitch : MonoBehaviour
{
    public float Random; // Pitch will be defined as 1- Random and 1+ Random
    private void OnEnable()
    {
        var aSource = GetComponent<AudioSource>();
        // A value of 0 leaves the pitch as set in the inspector.
        if (Random != 0)
        {
            aSource.pitch = UnityEngine.Random.Range(1-Random,1+Random);
        }
        aSource.Play();
    }
}
