// Stand-in for the Unity engine's Animator, plain: parameters are stored and no clip plays, but the
// animation events that the game's clips call are kept in a table the host gives, and an enabled
// Animator calls OnAnimatorIK(0) on its object's scripts each frame.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum AvatarIKGoal { LeftFoot, RightFoot, LeftHand, RightHand }

    public class Animator : Behaviour
    {
        /// <summary>
        /// Speed is stored but never read here, so event times are always the table's seconds; in
        /// Unity the Animator plays its clips, and so fires their events, faster or slower by
        /// speed.
        /// </summary>
        public float speed = 1f;
        /// <summary>Trigger or bool name -> the events its clip calls: seconds after it starts, method name.</summary>
        public Dictionary<string, List<(float seconds, string method)>> Events = new Dictionary<string, List<(float, string)>>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly List<(float due, string method)> pending = new List<(float, string)>();
        public readonly Dictionary<AvatarIKGoal, (Vector3 position, Quaternion rotation, float positionWeight, float rotationWeight)> IK =
            new Dictionary<AvatarIKGoal, (Vector3, Quaternion, float, float)>();

        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out var v) ? v : 0f;
        public bool GetBool(string name) => bools.TryGetValue(name, out var v) && v;
        public void SetBool(string name, bool value)
        {
            bool was = GetBool(name);
            bools[name] = value;
            if (value && !was) Play(name);
        }
        public void SetTrigger(string name) => Play(name);

        void Play(string name)
        {
            if (!enabled || !Events.TryGetValue(name, out var list)) return;
            foreach (var e in list) pending.Add((Time.time + e.seconds, e.method));
        }

        public void SetIKPosition(AvatarIKGoal goal, Vector3 position) => IK[goal] = (position, Get(goal).rotation, Get(goal).positionWeight, Get(goal).rotationWeight);
        public void SetIKRotation(AvatarIKGoal goal, Quaternion rotation) => IK[goal] = (Get(goal).position, rotation, Get(goal).positionWeight, Get(goal).rotationWeight);
        public void SetIKPositionWeight(AvatarIKGoal goal, float weight) => IK[goal] = (Get(goal).position, Get(goal).rotation, weight, Get(goal).rotationWeight);
        public void SetIKRotationWeight(AvatarIKGoal goal, float weight) => IK[goal] = (Get(goal).position, Get(goal).rotation, Get(goal).positionWeight, weight);
        (Vector3 position, Quaternion rotation, float positionWeight, float rotationWeight) Get(AvatarIKGoal goal) =>
            IK.TryGetValue(goal, out var v) ? v : (Vector3.zero, Quaternion.identity, 0f, 0f);

        internal static void Step()
        {
            foreach (var a in World.Live().SelectMany(g => g.components.OfType<Animator>()).ToList())
            {
                if (a.destroyed) continue;
                if (!a.enabled) { a.pending.Clear(); continue; }
                foreach (var e in a.pending.Where(e => e.due <= Time.time + 1e-5f).ToList())
                {
                    a.pending.Remove(e);
                    if (a.enabled && a.gameObject.activeInHierarchy) World.Send(a.gameObject, e.method);
                }
                foreach (var mb in a.gameObject.components.OfType<MonoBehaviour>().ToList())
                    if (mb.isActiveAndEnabled) World.Call(mb, "OnAnimatorIK", 0);
            }
        }
    }
}
