/*
 * Adds an elite ability that spawns three weak copies at intervals while the player is within
 * EnableRange. A line renderer draws a closed chain through this enemy and all its copies, and
 * segments of the chain damage the player on contact.
 */
using System.Collections.Generic;
using UnityEngine;

public class DuplicateModifier : EliteModifier
{
    public float EnableRange = 15;
    public float TickTimer = 45;

    public float Damage = 3;

    private PlayerController player;

    private float timer;
    private float tickTimer;

    private List<Transform> elites;

    private LineRenderer renderer;

    public override void OnStart()
    {
        elites = new List<Transform>();
        elites.Add(transform);
        // With TickTimer 45, the timer starts at 40, so the first set of copies appears after 5 s
        // in range. The timer advances only while the player is in range.
        timer = TickTimer - 5;
        player = FindObjectOfType<PlayerController>();

        renderer = (Instantiate(Resources.Load("ChainRender")) as GameObject).GetComponent<LineRenderer>();
    }

    public override void OnEnd()
    {
        // The chain renderer is a separate instantiated object, so it is destroyed here along with
        // the modifier.
        Destroy(renderer.gameObject);
        base.OnEnd();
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
                timer = 0;

                // Each copy clones this object. Its Elite and DuplicateModifier are removed so it
                // cannot copy itself, its cloned MaxHealth is halved and it deals no damage.
                for (int i = 0; i < 3; i++)
                {
                    Enemy shadow = Instantiate(gameObject, transform.position, Quaternion.identity).GetComponent<Enemy>();
                    elites.Add(shadow.transform);

                    Destroy(shadow.GetComponent<Elite>());
                    shadow.MaxHealth = shadow.MaxHealth / 2;
                    shadow.Health = shadow.MaxHealth;
                    shadow.Damage = 0;
                    shadow.Target = GetComponent<Enemy>().Target;
                    Destroy(shadow.GetComponent<DuplicateModifier>());
                }
            }
        }

        // One point more than there are entries in elites, because the chain ends back at this
        // enemy. Index 0 in elites is this enemy, so the loop starts at 1.
        renderer.positionCount = elites.Count + 1;
        renderer.SetPosition(0, new Vector3(transform.position.x, 1, transform.position.z));

        for (int i = 1; i < elites.Count; i++)
        {
            renderer.SetPosition(i, new Vector3(elites[i].transform.position.x, 1, elites[i].transform.position.z));
        }

        renderer.SetPosition(elites.Count, new Vector3(transform.position.x, 1, transform.position.z));

        // Every 0.5 s a ray runs along each segment of the chain, as long as that segment; a
        // player it hits first takes Damage.
        if (tickTimer > 0)
        {
            tickTimer -= Time.deltaTime;
        }
        else
        {
            tickTimer = 0.5f;

            for (int i = 0; i < renderer.positionCount - 1; i++)
            {
                Vector3 segment = renderer.GetPosition(i + 1) - renderer.GetPosition(i);
                Ray ray = new Ray(renderer.GetPosition(i), segment);
                RaycastHit hit;

                if (Physics.Raycast(ray, out hit, segment.magnitude))
                {
                    PlayerController player = hit.collider.GetComponent<PlayerController>();
                    if (player)
                    {
                        player.ApplyDamage(Damage, hit.point);
                    }
                }
            }
        }
    }

}
