/*
 * Elite modifier that, while the player is within EnableRange, spawns a FirePot prefab at the
 * player's position every TickTimer seconds. The timer pauses, rather than resets, while the
 * player is out of range.
 */
using UnityEngine;


public class PlayerPotModifier : EliteModifier
{
	private PlayerController player;

	private float timer;

	public float EnableRange = 15f;

	public float TickTimer = 6f;

	public override void OnStart()
	{
		player = FindObjectOfType<PlayerController>();
	}

	public override void UpdateModifier()
	{

		if (Vector3.Distance(transform.position, player.transform.position) < EnableRange)
        {

			if (timer < TickTimer)
			{
				timer += Time.deltaTime;
			}
			else
			{
				timer = 0f;

				Instantiate(Resources.Load("FirePot"), player.transform.position, Quaternion.identity);
			}

		}

	}

}
