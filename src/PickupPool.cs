/*
 * Singleton that makes a new copy of a randomly chosen prefab from ObjectList on each call; it
 * keeps no instances to reuse.
 */
using System.Collections.Generic;
using UnityEngine;

public class PickupPool : MonoBehaviour {

    public static PickupPool Instance;
    public List<GameObject> ObjectList;
    private void Awake()
    {
        Instance = this;
    }
    public GameObject GetObject()
    {
        var obj = Instantiate(ObjectList[Random.Range(0, ObjectList.Count)]) ;

        return obj;
    }
}
