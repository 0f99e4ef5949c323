// Stand-in for Unity UI (Image, Text, Button, Toggle, Dropdown) and its events: values are stored,
// clicks and value changes call their listeners, nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        readonly List<Action> listeners = new List<Action>();
        /// <summary>
        /// Only AddListener is offered here, so a listener stays for the event's whole life;
        /// Unity's UnityEvent also has RemoveListener and RemoveAllListeners.
        /// </summary>
        public void AddListener(Action call) => listeners.Add(call);
        public void Invoke() { foreach (var l in listeners.ToArray()) l(); }
    }

    public class UnityEvent<T>
    {
        readonly List<Action<T>> listeners = new List<Action<T>>();
        public void AddListener(Action<T> call) => listeners.Add(call);
        public void Invoke(T value) { foreach (var l in listeners.ToArray()) l(value); }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public enum Type { Simple, Filled }
        public Type type;
        public Sprite sprite;
        float fill = 1f;
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Toggle : Selectable
    {
        bool on = true;
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
        public bool isOn
        {
            get => on;
            set { if (on == value) return; on = value; onValueChanged.Invoke(value); }
        }
    }

    public class Dropdown : Selectable
    {
        public class OptionData
        {
            public string text;
            public OptionData(string text) { this.text = text; }
        }

        public List<OptionData> options = new List<OptionData>();
        public UnityEvent<int> onValueChanged = new UnityEvent<int>();
        int current;

        public void AddOptions(List<OptionData> list) => options.AddRange(list);

        public int value
        {
            get => current;
            set
            {
                int v = Math.Max(0, Math.Min(value, options.Count - 1));
                if (v == current) return;
                current = v;
                onValueChanged.Invoke(v);
            }
        }
    }
}
