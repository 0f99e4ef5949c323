/*
 * Moves a decal holder to a hit point on the floor, turns it toward the enemy and gives it a
 * random material from mats.
 */
using System.Collections.Generic;
using UnityEngine;

public class BloodDecal : MonoBehaviour
{
    public List<Material> mats;

    public MeshRenderer Renderer;
    public Transform Holder;

    private void Awake()
    {
    }

    public void Look(Vector3 point, Vector3 enemy)
    {
        // Y is forced to 0, so the decal lies on the ground whatever the height of the hit.
        Holder.transform.position = new Vector3(point.x, 0, point.z);
        Holder.transform.LookAt(enemy);

        Renderer.material = mats[Random.Range(0, mats.Count)];
    }

    public void OnRecycle()
    {
        gameObject.SetActive(false);
    }

    public void OnGet()
    {
    }
}
