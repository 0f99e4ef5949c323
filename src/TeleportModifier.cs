/*
 * Elite modifier that, while the player is within EnableRange, jumps its owner every TickTimer
 * seconds by a random horizontal offset of up to 10 units.
 */
using UnityEngine;
using UnityEngine.AI;


public class TeleportModifier : EliteModifier
{
	private PlayerController player;

	private float timer;

	NavMeshAgent agent;

	public float EnableRange = 15;

	public float TickTimer = 15f;

	public override void OnStart()
	{
		player = FindObjectOfType<PlayerController>();

		agent = GetComponent<NavMeshAgent>();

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

				agent.enabled = false;
				// E.g. a circle sample of (0.3, -0.5) becomes an offset of (3, 0, -5); the agent
				// is off during the move so the transform is set directly.
				var random = Random.insideUnitCircle * 10;
				var direction = new Vector3(random.x, 0, random.y);

				transform.position = transform.position + direction;

				agent.enabled = true;
			}

		}
	}
}
