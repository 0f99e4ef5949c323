/*
 * Keeps recycled IPoolable objects in a first-in, first-out queue. Get hands back the oldest
 * recycled object, or instantiates a new copy of ObjectToPool when none is waiting, and calls
 * OnGet either way. Recycle calls OnRecycle and queues the object again. Objects return themselves
 * through the myPool reference stamped on them when they are created.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Pool
{
    private Queue<IPoolable> pool;
    GameObject ObjectToPool;

    public Pool(GameObject objectToPool)
    {
        pool = new Queue<IPoolable>();
        ObjectToPool = objectToPool;
    }

    public IPoolable Get()
    {
        IPoolable obj = null;

        if (pool.Count <= 0)
        {
            obj = Object.Instantiate(ObjectToPool).GetComponent<IPoolable>();
                // Only new instances get the back reference; reused ones already carry it from
                // their first Get.
                obj.myPool = this;
        }
        else
        {
            obj = pool.Dequeue();
        }

        obj.OnGet();
        return obj;
    }

    public void Recycle(IPoolable obj)
    {
        obj.OnRecycle();
        pool.Enqueue(obj);
    }
}
