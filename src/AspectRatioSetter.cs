using UnityEngine;

/// <summary>
/// Sets the attached camera's aspect and viewport rect in Start.
/// </summary>
public class AspectRatioSetter : MonoBehaviour
{
	public Rect Rect;
    public float Ratio;
    private Camera camera;

    private void Awake()
    {
        camera = GetComponent<Camera>();
    }

    // Use this for initialization
    void Start()
	{
        if(Ratio == 0)
        {
            Debug.Log(camera.aspect);
        }
        else
        {
            camera.aspect = Ratio;
        }

		// Any zero field, even an x or y of zero, leaves the camera's rect unchanged.
		if (Rect.x != 0 && Rect.y != 0 && Rect.width != 0 && Rect.height != 0)
		{
			camera.rect = Rect;
		}
	}
}
