// Stand-in for the Unity engine's audio, camera, particle, line and mesh rendering types: their
// settings are stored and counted, nothing is heard or drawn. Art (Sprite, AudioClip, Material) is a
// blank placeholder with a name.
using System.Linq;

namespace UnityEngine
{
    public class Sprite : Object { public Sprite(string name) { this.name = name; } }
    public class Material : Object { public Material(string name) { this.name = name; } }
    public class AudioClip : Object
    {
        public float length;
        public AudioClip(string name, float length = 0f) { this.name = name; this.length = length; }
    }

    public static class AudioListener { public static float volume = 1f; }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1f, volume = 1f, spatialBlend, maxDistance = 500f;
        public int priority = 128;
        public int playCount;
        /// <summary>
        /// isPlaying becomes true at the first Play and stays true, since nothing ever lowers
        /// playCount; in Unity it turns false once the clip ends or the source is stopped.
        /// </summary>
        public bool isPlaying => playCount > 0;
        public void Play() => playCount++;
    }

    public class Camera : Behaviour
    {
        public float aspect = 16f / 9f;
        public Rect rect = new Rect(0, 0, 1, 1);
        public int renderCount;
        public void Render() => renderCount++;
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera");
    }

    public class Canvas : Behaviour { }

    public class ParticleSystem : Component
    {
        public bool isPlaying;
        public int emitted;
        public void Play(bool withChildren = true)
        {
            foreach (var p in withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this }) p.isPlaying = true;
        }
        public void Stop(bool withChildren = true)
        {
            foreach (var p in withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this }) p.isPlaying = false;
        }
        public void Emit(int count) => emitted += count;
    }

    public class LineRenderer : Component
    {
        Vector3[] positions = new Vector3[0];
        public int positionCount { get => positions.Length; set => System.Array.Resize(ref positions, value); }
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
        public Vector3 GetPosition(int index) => positions[index];
    }

    public class MeshRenderer : Component { public Material material; }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }
}
