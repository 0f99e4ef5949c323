/*
 * Plays a random clip from ClipList whenever the object has moved StepLenght from where the last
 * step sounded.
 */
using UnityEngine;

public class FootStepSystem : MonoBehaviour
{
    public AudioClip[] ClipList;
    public float StepLenght;
    public float Volume = 1;
    public float SpatialBlend = 1;
    Vector3 lastPos;


    void Awake()
    {
        lastPos = transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        if (Vector3.Distance(transform.position, lastPos) >= StepLenght)
        {
            // Integer Random.Range excludes its upper bound, so the index stays valid; ClipList
            // needs at least one clip.
            Utility.PlayClipAtPoint(transform.position, ClipList[Random.Range(0, ClipList.Length)], SpatialBlend, 0.2f, Volume, 256, 100);
            // Resetting to the current position drops any overshoot past StepLenght.
            lastPos = transform.position;
        }
    }
}
