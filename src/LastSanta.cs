/*
 * Damageable target that walks by NavMeshAgent to SantaPosition when play starts, shows Health
 * over MaxHealth in a UI fill bar each frame, and triggers game over once its health falls to
 * zero.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.AI;

public class LastSanta : Targetable
{
    public float Health;
    public float MaxHealth;
    public Image HealthBar;

    private NavMeshAgent agent;
    public Transform SantaPosition;

    private void Awake()
    {
        Health = MaxHealth;
        agent = GetComponent<NavMeshAgent>();
    }
    private void Start()
    {
        agent.SetDestination(SantaPosition.position);
    }
    private void Update()
    {
        HealthBar.fillAmount = Health / MaxHealth;
    }

    public override void ApplyDamage(float amount, Vector3 direction)
    {
        Health -= amount;

        if (Health <= 0)
        {
            // Clamping keeps the fill bar at empty instead of a negative fraction.
            Health = 0;
            IsDestroyed = true;
            LevelManager.Instance.OnGameOver(FindObjectOfType<PlayerController>());
        }
    }
}
