/*
 * Elite modifier that spawns a shield effect as a child of its owner at zero scale. Every
 * TickTimer seconds it grows the shield to full size, holds it for ShieldDuration, then shrinks it
 * away.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class ShieldModifier : EliteModifier
{
    private PlayerController player;

    private GameObject shield;

    private float timer;

    public float ShieldDuration = 13f;

    public float TickTimer = 30f;

    public override void OnStart()
    {
        if (shield == null)
            shield = Instantiate(Resources.Load("ShieldGfx")) as GameObject;

        // Starting at zero scale keeps the shield invisible until the first tick.
        shield.transform.localScale = Vector3.zero;
        shield.transform.SetParent(transform);
        shield.transform.position = transform.position;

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
            StartCoroutine(ShieldDurationTimer());
        }
	}


    public override void OnEnd()
    {
        // Coroutines stop before the shield is destroyed, so a pending shrink tween never targets
        // a destroyed object.
        StopAllCoroutines();
        Destroy(shield);
        base.OnEnd();
    }

    private IEnumerator ShieldDurationTimer()
    {
        LeanTween.scale(shield, Vector3.one, 0.4f).setEase(LeanTweenType.easeOutElastic);
        yield return new WaitForSeconds(ShieldDuration);
        LeanTween.scale(shield, Vector3.zero, 0.2f).setEase(LeanTweenType.linear);
    }
}
