using UnityEngine;

public class DummyEffect : MonoBehaviour
{

    // Update is called once per frame
    void Update()
    {
        // Forces a manual render of the attached camera once every frame.
        this.GetComponent<Camera>().Render();
    }

    void OnPostRender()
    {
        
    }
}
