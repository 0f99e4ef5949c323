/*
 * Promotes the Enemy on the same object to an elite: it enlarges the body and its navigation
 * radius, swaps the minimap icon, adds a ground circle and multiplies health. It then keeps three
 * shuffled modifiers out of those it attaches. Update drives those modifiers each frame and calls
 * OnEnd once when the owner dies. Initialize must run before Update, because it sets owner and
 * modifiers.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.AI;

public class Elite : MonoBehaviour
{

    public float ScaleMultiplier = 1.2f;

    private Queue<EliteModifier> eliteModifiers;
    private List<EliteModifier> modifiers;
    private Enemy owner;
    public bool InitOnStart;
    private bool ended = false;

    void Start()
    {
        if(InitOnStart)
        Initialize();
    }

    public void Initialize()
    {
        modifiers = new List<EliteModifier>();

        owner = GetComponent<Enemy>();
        // Growth compounds with the existing scale, so a scale of 2 becomes 2.4.
        transform.localScale = transform.localScale * ScaleMultiplier;
        owner.MinimapIcon.sprite = Resources.Load<Sprite>("Skullicon");

        owner.MinimapIcon.transform.localScale = owner.MinimapIcon.transform.localScale * 2f;
        GameObject go = Instantiate(Resources.Load("EliteCircle")) as GameObject;
        go.transform.SetParent(transform);
        go.transform.position = new Vector3(transform.position.x, 0.3f, transform.position.z);
        // Set after parenting, so the circle takes on the enlarged parent scale.
        go.transform.localScale = Vector3.one;

        GetComponent<NavMeshAgent>().radius = GetComponent<NavMeshAgent>().radius * ScaleMultiplier;
        
        owner.MaxHealth = owner.MaxHealth * 5;
        owner.Health = owner.MaxHealth;
        gameObject.AddComponent<WallerModifier>();
        gameObject.AddComponent<TeleportModifier>();
        gameObject.AddComponent<ShieldModifier>();
        gameObject.AddComponent<PoisonModifier>();
        gameObject.AddComponent<PlayerPotModifier>();
        gameObject.AddComponent<IcePulseModifier>();
        gameObject.AddComponent<ExtraStatsModifier>();
        gameObject.AddComponent<DuplicateModifier>();
      

        // GetComponents also returns any EliteModifier already on the object, not only the eight
        // added above.
        eliteModifiers = Utility.ToQueue(Utility.Shuffle(GetComponents<EliteModifier>().ToList()));
        for (int i = 0; i < 3; i++)
        {
            modifiers.Add(eliteModifiers.Dequeue());
        }
        for (int i = 0; i < modifiers.Count; i++)
        {
            modifiers[i].OnStart();

        }
        // Unchosen modifiers are destroyed, so only the three picked ones stay on the enemy.
        while (eliteModifiers.Count > 0)
        {
            Object.Destroy(eliteModifiers.Dequeue());
        }
    }

    void Update()
    {
        // On the death frame, OnEnd runs once per modifier and updates are skipped; later frames
        // stop at the next check.
        if(!ended && owner.IsDead) {
            ended = true;
             for(int i = 0; i < modifiers.Count; i++) {
            modifiers[i].OnEnd();
        }
        return;
        }
       
        if(owner.IsDead)
        {
            return;
        }
        for(int i = 0; i < modifiers.Count; i++) {
            modifiers[i].UpdateModifier();
        }
    }

}
