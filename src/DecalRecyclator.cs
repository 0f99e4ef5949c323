/*
 * Hides itself and returns to its pool Duration seconds after each enable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DecalRecyclator : MonoBehaviour, IPoolable
{

    public float Duration;

    public Transform Transform => transform;

    public Pool myPool { get; set; }

    void OnEnable()
    {
        // A new wait starts on every enable. myPool must be set before the wait ends, because Wait
        // calls Recycle on it.
        StartCoroutine(Wait());
    }

    IEnumerator Wait()
    {
        yield return new WaitForSeconds(Duration);
        myPool.Recycle(this);
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void OnGet()
    {

    }

    public void OnRecycle()
    {
        gameObject.SetActive(false);
    }
}
