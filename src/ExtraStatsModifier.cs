/*
 * Multiplies health, movement speed and damage by Multiplier and refills health.
 */
using UnityEngine;

public class ExtraStatsModifier : EliteModifier
{
    public float Multiplier = 1.5f;

    public override void OnStart()
    {
       Enemy e = GetComponent<Enemy>();
       // Runs after Elite's fivefold boost, so with 1.5 MaxHealth ends at 7.5 times its base.
       e.MaxHealth = e.MaxHealth * Multiplier;
       e.Health = e.MaxHealth;
       e.MovementSpeed = e.MovementSpeed * Multiplier;
       e.Damage = e.Damage * Multiplier;

    }

    public override void UpdateModifier()
    {
    }
}
