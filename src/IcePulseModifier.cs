/*
 * Elite modifier that every TickRate seconds replays a frost effect at the owner and damages each
 * PlayerController whose collider is within DamageRange. The direction passed is the vector from
 * the player toward the owner.
 */
using UnityEngine;


public class IcePulseModifier : EliteModifier
{
	public GameObject Gfx;

	private float timer;

	public float TickRate = 6;

	public float DamageRange = 8;

    public float Damage = 15;

    public override void OnStart()
    {
        Damage *= GameManager.DifficultyMultiplier;
    }

    public override void UpdateModifier()
	{
		if (timer < TickRate)
        {
			timer += Time.deltaTime;
        }
        else
        {
			timer = 0f;

			// The effect is loaded once and reused; toggling it off and on restarts it at the new
			// position.
			if (Gfx == null)
				Gfx = Instantiate(Resources.Load("SnowEnchantedGfx")) as GameObject;

			Gfx.SetActive(false);
			Gfx.transform.position = transform.position;
			Gfx.SetActive(true);

			var colliders = Physics.OverlapSphere(transform.position, DamageRange);

			for (int i = 0; i < colliders.Length; i++)
			{
				PlayerController player = colliders[i].GetComponent<PlayerController>();

				if (player != null)
					player.ApplyDamage(Damage, transform.position - player.transform.position);

			}

		}
	}

	public override void OnEnd()
	{
		Destroy(Gfx);
		base.OnEnd();
	}

	public void OnDrawGizmos()
	{
		Gizmos.DrawWireSphere(transform.position, DamageRange);
	}

}
