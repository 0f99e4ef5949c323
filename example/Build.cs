/*
 * Builds game objects and attaches components through chained calls. Obj makes a named object,
 * optionally parented and positioned, and With adds one component and runs an optional initializer
 * on it. The remaining helpers combine the two as shortcuts for colliders, bodies, UI elements,
 * particle emitters, buttons, animators and pooled effects. With runs the initializer straight
 * after AddComponent, so every setting is in place before the caller gets the component back.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Example
{
    /// <summary>Small helpers that the scene and prefab code builds objects with.</summary>
    static class Build
    {
        public static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0, bool active = true)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent);
            // The position is set after parenting, so x, y and z are local to the parent when one
            // is given and world coordinates when parent is null.
            go.transform.localPosition = new Vector3(x, y, z);
            // Deactivation comes last, so a hidden object still gets its parent and position.
            if (!active) go.SetActive(false);
            return go;
        }

        public static T With<T>(this GameObject go, Action<T> init = null) where T : Component
        {
            var c = go.AddComponent<T>();
            // With a null initializer the component is added with its default values.
            init?.Invoke(c);
            return c;
        }

        /// <summary>
        /// Only the Y of the center can be set here, so an offset forward or sideways needs
        /// With&lt;Collider&gt; directly, as the boss's melee trigger does.
        /// </summary>
        public static Collider Sphere(this GameObject go, float radius, float centerY = 0, bool trigger = false, bool enabled = true) =>
            go.With<Collider>(c => { c.radius = radius; c.center = new Vector3(0, centerY, 0); c.isTrigger = trigger; c.enabled = enabled; });

        public static Rigidbody Body(this GameObject go, bool kinematic = false, float drag = 0) =>
            go.With<Rigidbody>(r => { r.isKinematic = kinematic; r.drag = drag; });

        /// <summary>
        /// Host.Show reports an Image as a bar only when its type is Filled, so this setting is
        /// what makes bars appear in the printed screen.
        /// </summary>
        public static Image Bar(string name, Transform parent) => Obj(name, parent).With<Image>(i => i.type = Image.Type.Filled);
        public static Image Img(string name, Transform parent) => Obj(name, parent).With<Image>();
        public static TextMeshProUGUI Tmp(string name, Transform parent) => Obj(name, parent).With<TextMeshProUGUI>();
        public static Text Txt(string name, Transform parent) => Obj(name, parent).With<Text>();
        public static ParticleSystem Particles(string name, Transform parent, float y = 0) => Obj(name, parent, 0, y).With<ParticleSystem>();

        public static Button Btn(string name, Transform parent, Action onClick, bool active = true)
        {
            var b = Obj(name, parent, active: active).With<Button>();
            // Host.Click invokes this listener, but only while the button is interactable.
            b.onClick.AddListener(onClick);
            return b;
        }

        public static AudioClip Clip(string name) => new AudioClip(name, 0.5f);
        public static Sprite Sprite(string name) => new Sprite(name);

        /// <summary>
        /// Groups the events by state name, keeping the order given; the Golem's three "Attack"
        /// entries land in one list at 0.2, 0.6 and 1.0. With no arguments the object still gets an
        /// Animator, but with no events.
        /// </summary>
        public static Animator Anim(this GameObject go, params (string name, float seconds, string method)[] events)
        {
            var a = go.With<Animator>();
            foreach (var e in events)
            {
                // The list is created only the first time a name appears, so later entries for the
                // same state append rather than replace.
                if (!a.Events.ContainsKey(e.name)) a.Events[e.name] = new System.Collections.Generic.List<(float, string)>();
                a.Events[e.name].Add((e.seconds, e.method));
            }
            return a;
        }

        /// <summary>A pooled effect: plays on enable and goes back to its pool after Duration.</summary>
        public static GameObject Effect(string name, Transform parent, float duration)
        {
            var go = Obj(name, parent);
            go.With<ParticleSystem>();
            go.With<AudioSource>(a => a.clip = Clip(name));
            go.With<RandomPitch>(r => r.Random = 0.1f);
            go.With<ParticleStarter>();
            // The duration differs per effect: Prefabs gives Impact 1, Blood 2 and Splat 3.
            go.With<DecalRecyclator>(d => d.Duration = duration);
            return go;
        }
    }
}
