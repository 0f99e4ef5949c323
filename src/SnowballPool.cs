/*
 * Scene-wide access point to one Pool of ObjectToPool; callers cast the returned IPoolable, as
 * Golem does to SnowballBall.
 */
using UnityEngine;

public class SnowballPool : MonoBehaviour
{
    public static SnowballPool Instance;

    Pool myPool;

    public GameObject ObjectToPool;

    private void Awake()
    {
        Instance = this;

        myPool = new Pool(ObjectToPool);
    }

    public IPoolable Get()
    {
        return myPool.Get();
    }
}
