/*
 * Elite modifier that drops a PoisonPot prefab at the owner's position about every TickTimer
 * seconds, whatever the player's distance.
 */
using UnityEngine;


public class PoisonModifier : EliteModifier
{
    private PlayerController player;

    private float timer;

	public float TickTimer = 1f;

	public override void OnStart()
    {
        player = FindObjectOfType<PlayerController>();
    }

    public override void UpdateModifier()
	{
        if (timer < TickTimer)
        {
            timer += Time.deltaTime;
        }
        else
        {
			timer = 0f;
			var obj = Instantiate(Resources.Load("PoisonPot"), transform.position, Quaternion.identity) as GameObject;

			// Integer Range, so the yaw is a whole number of degrees from 0 to 179.
			obj.transform.Rotate(Vector3.up * Random.Range(0, 180));

        }
	}
}
