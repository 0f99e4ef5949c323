/*
 * Creates blood decals until BloodLimit exist, then hands back the oldest one again, so this pool
 * never holds more than BloodLimit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BloodDecalPool : MonoBehaviour
{
	public static BloodDecalPool Instance;

	public int BloodLimit = 10;

	public GameObject DecalPrefab;

	Queue<BloodDecal> usingBlood;

	int counter = 0;

	void Awake()
	{
		Instance = this;
		usingBlood = new Queue<BloodDecal>();
	}

	public BloodDecal Get()
	{
		BloodDecal toReturn = null;

		if(counter < BloodLimit)
		{
			toReturn = Instantiate(DecalPrefab).GetComponent<BloodDecal>();
			counter++;
		}else
		{
			// The oldest decal is recycled and enqueued again below, so reuse cycles in creation
			// order.
			toReturn = usingBlood.Dequeue();
		}

		usingBlood.Enqueue(toReturn);

		return toReturn;
	}
}
