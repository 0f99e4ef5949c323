// Stand-in for the Unity engine's Transform: a local pose under an optional parent, whose world
// position and rotation follow the parent's (scale is kept but does not move children).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World, Self }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        [System.NonSerialized] internal Transform parentValue;
        [System.NonSerialized] internal List<Transform> children = new List<Transform>();

        public Transform parent { get => parentValue; set => SetParent(value); }
        public Transform root => parentValue == null ? this : parentValue.root;

        public Vector3 position
        {
            get => parentValue == null ? localPosition : parentValue.position + parentValue.rotation * localPosition;
            set => localPosition = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * (value - parentValue.position);
        }

        public Quaternion rotation
        {
            get => parentValue == null ? localRotation : parentValue.rotation * localRotation;
            set => localRotation = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value;
        }

        /// <summary>
        /// Read-only here, while Unity's Transform.eulerAngles can also be set.
        /// </summary>
        public Vector3 eulerAngles => rotation.eulerAngles;
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }

        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
        /// <summary>
        /// right and up are read-only here, while Unity also lets both be set to turn the
        /// transform.
        /// </summary>
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        /// <summary>Keeps the world position and rotation.</summary>
        public void SetParent(Transform newParent)
        {
            var pos = position; var rot = rotation;
            bool wasActive = gameObject.activeInHierarchy;
            parentValue?.children.Remove(this);
            parentValue = newParent;
            newParent?.children.Add(this);
            position = pos; rotation = rot;
            World.Reparented(gameObject, wasActive);
        }

        public void LookAt(Transform target) => LookAt(target.position);
        public void LookAt(Vector3 worldPosition)
        {
            var dir = worldPosition - position;
            if (dir != Vector3.zero) rotation = Quaternion.LookRotation(dir);
        }

        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
        {
            var q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) localRotation = localRotation * q;
            else rotation = q * rotation;
        }
    }
}
