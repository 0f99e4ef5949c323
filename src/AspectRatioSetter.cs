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

		// A zero width or height leaves the camera's rect unchanged.
		if (Rect.width != 0 && Rect.height != 0)
		{
			camera.rect = Rect;
		}
	}
}
