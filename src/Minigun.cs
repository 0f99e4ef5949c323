using UnityEngine;

/// <summary>
/// Has no behaviour and does not derive from Weapon.
/// </summary>
public class Minigun : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
