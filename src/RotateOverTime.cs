using UnityEngine;

public class RotateOverTime : MonoBehaviour
{
    public float Speed = 1;
    public Vector3 Direction = Vector3.forward;

    /// <summary>
    /// The coordinate space in which to operate.
    /// </summary>
    [Tooltip("The coordinate space in which to operate")]
    public Space Space = Space.Self;

    /// <summary>
    /// Rotate FrameDependent or DeltaTime dependent?
    /// </summary>
    [Tooltip("Rotate FrameDependent or DeltaTime dependent?")]
    public Depend Dependency = Depend.DeltaTime;

    public enum Depend { FrameDependent, DeltaTime }

    /// <summary>
    /// Spins around Direction at Speed. In DeltaTime mode the speed is in degrees per second. In
    /// FrameDependent mode it is degrees per frame, so the spin rate changes with the frame rate.
    /// </summary>
    void Update()
    {
        if (Dependency == Depend.DeltaTime)
        {
            transform.Rotate(Direction * Speed * Time.deltaTime, Space);
        }
        else
        {
            transform.Rotate(Direction * Speed, Space);
        }
    }
}
