/*
 * Keeps a building's health, shows it as fill on an icon and a bar, and turns on three damage
 * effects as it drops. Reaching zero marks the building and all its child Targetable locators as
 * destroyed. ApplyDamage also makes the icon flicker between red and green for 2 seconds.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class Building : MonoBehaviour
{
    [SerializeField] private float health;
    public bool IsDestroyed;

    public List<Targetable> Locators;

    public Image MyIcon;
    public Image HealthBar;

    public List<GameObject> DamageLevelEffects;
    private float flickTimer;
    private float iconSwitch;

    public float Health
    {
        get
        {
            return health;
        }

        set
        {
            // Once the building is destroyed, every write is ignored, so healing cannot bring it
            // back.
            if (IsDestroyed) return;

            health = value;
            if (health > MaxHealth)
            {
                health = MaxHealth;
            }

            // A value of zero or below destroys the building and marks every locator destroyed;
            // health is then clamped to zero.
            if (health <= 0)
            {
                IsDestroyed = true;
                Locators.ForEach(x => x.IsDestroyed = true);

                health = 0;
            }

            // With MaxHealth 90, effect 0 shows below 30, effect 1 below 60 and effect 2 below 90.
            // The list needs at least three entries.
            DamageLevelEffects[0].SetActive(Health < MaxHealth / 3 * 1);
            DamageLevelEffects[1].SetActive(Health < MaxHealth / 3 * 2);
            DamageLevelEffects[2].SetActive(Health < MaxHealth / 3 * 3);
        }
    }

    public float MaxHealth;

    private void Awake()
    {
        // Locators are filled before Health is first set, because a MaxHealth of 0 or less would
        // reach the destroy branch, which touches every locator.
        Locators = GetComponentsInChildren<Targetable>().ToList();
        Health = MaxHealth;
    }

    private void Update()
    {
        MyIcon.fillAmount = Health / MaxHealth;
        HealthBar.fillAmount = Health / MaxHealth;

        if (Health <= 0)
        {
            MyIcon.color = Color.red;
            return;
        }

        // While flickTimer runs, the icon colour swaps every 0.5 s. After that it settles on
        // green, and it is fixed on red once health is zero.
        if (flickTimer > 0)
        {
            flickTimer -= Time.deltaTime;
            if (iconSwitch > 0)
            {
                iconSwitch -= Time.deltaTime;
            }
            else
            {
                iconSwitch = 0.5f;
                if (MyIcon.color == Color.red)
                {
                    MyIcon.color = Color.green;
                }
                else
                {
                    MyIcon.color = Color.red;
                }
            }
        }
        else
        {
            MyIcon.color = Color.green;
        }
    }
    public Targetable GetLocation()
    {
        // Picks a random child locator. The list must not be empty, since Random.Range(0, 0)
        // returns 0 and indexing an empty list throws.
        return Locators[Random.Range(0, Locators.Count)];
    }

    public void ApplyHealt(float amount)
    {
        Health += amount;
    }

    public void ApplyDamage(float amount)
    {
        // Every hit restarts the full 2 second flicker.
        flickTimer = 2;
        Health -= amount;
    }
}
