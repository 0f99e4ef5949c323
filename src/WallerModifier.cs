/*
 * Elite modifier that, while the player is within EnableRange, places an IceWall at the player's
 * position every TickTimer seconds, turned to face the owner.
 */
using UnityEngine;


public class WallerModifier : EliteModifier
{
	private PlayerController player;

	private GameObject wall;

	private float timer;

	public float EnableRange = 15;

	public float TickTimer = 10f;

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

				// A single wall is loaded once and moved on later ticks; OnEnd destroys it along
				// with the modifier.
				if (wall == null)
					wall = Instantiate(Resources.Load("IceWall")) as GameObject;

				wall.SetActive(false);
				wall.transform.position = player.transform.position;
				wall.transform.LookAt(transform.position);
				wall.SetActive(true);

			}

		}

    }

    public override void OnEnd()
    {
        Destroy(wall);
        base.OnEnd();
    }

    private void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.green;
		Gizmos.DrawWireSphere(transform.position, EnableRange);
	}
}
