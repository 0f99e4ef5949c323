/*
 * Turns this object every frame to face a camera, and uses the main camera when none is assigned.
 */
using UnityEngine;

public class Billboard : MonoBehaviour
{
    public Camera BillboardCamera;

    private void Awake()
    {
        // The fallback runs only once, in Awake, so a main camera that appears later is never
        // picked up.
        if (BillboardCamera == null)
        {
            BillboardCamera = Camera.main;
        }
    }

    private void Update()
    {
        if (BillboardCamera != null)
        {
            this.transform.LookAt(BillboardCamera.transform);
        }
    }
}
