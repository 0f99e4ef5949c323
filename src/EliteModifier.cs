/*
 * Elite calls OnStart once, UpdateModifier each living frame, and OnEnd at death.
 */
using UnityEngine;

public abstract class EliteModifier : MonoBehaviour
{
    public Enemy Owner { get; set; }

    public virtual void OnEnd() {
        
    }
    
    public abstract void OnStart();

    public abstract void UpdateModifier();
    
}
