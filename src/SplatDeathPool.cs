/*
 * Singleton wrapper that builds a Pool of DeathToPool in Awake and hands out its objects through
 * Get.
 */
using UnityEngine;

public class SplatDeathPool : MonoBehaviour {

    public static SplatDeathPool Instance;
    public GameObject DeathToPool;
    Pool deathPool;

    private void Awake()
    {
        Instance = this;
        deathPool = new Pool(DeathToPool);
    }

    public IPoolable Get()
    {
        return deathPool.Get();
    }
}
