using UnityEngine;

/// <summary>
/// An object that a Pool hands out and takes back.
/// </summary>
public interface IPoolable
{
    Transform Transform { get; }

    Pool myPool { get; set; }

    void OnGet();

    void OnRecycle();
}
