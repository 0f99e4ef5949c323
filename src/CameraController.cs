/*
 * Eases the camera toward a point on the line from the player to Aim, with the point set by
 * Distance and the speed by Damp.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
    public Transform Aim;
    public float Distance;

    public float Damp;

    private CharacterController player;

    private void Awake()
    {
        player = transform.root.GetComponent<CharacterController>();
    }

    // Update is called once per frame
    void Update()
    {
        // With Distance 0.5, the target is halfway from the player to Aim. A larger Damp or frame
        // time moves the camera a larger share of the way each frame.
        transform.position = Vector3.Lerp(transform.position, player.transform.position + (Aim.position - player.transform.position) * Distance, Time.deltaTime * Damp);
    }
}
