// Stand-in for Unity's UI, events, event-system interfaces and scene manager: the members the scripts
// in src/ call, plus SceneManager.Register for a host to lay out each scene.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        private UnityAction calls;

        public void AddListener(UnityAction call) { calls += call; }
        public void Invoke() { if (calls != null) calls(); }
    }

    public class UnityEvent<T0>
    {
        private UnityAction<T0> calls;

        public void AddListener(UnityAction<T0> call) { calls += call; }
        public void Invoke(T0 arg0) { if (calls != null) calls(arg0); }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Image : Component
    {
        public Sprite sprite;

        public override string ToString() { return "image " + (sprite == null ? "none" : sprite.name); }
    }

    public class Slider : Behaviour
    {
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();
        private float current;

        // A new value fires onValueChanged.
        public float value
        {
            get { return current; }
            set
            {
                // Unity's Slider clamps its value to minValue and maxValue, 0 to 1 by default.
                // Here any float is kept.
                if (current == value) return;
                current = value;
                onValueChanged.Invoke(value);
            }
        }

        public override string ToString() { return "slider " + value; }
    }

    public class Button : Behaviour, IPointerClickHandler
    {
        public UnityEvent onClick = new UnityEvent();

        /// <summary>
        /// Only enabled is checked here. Unity's Button also needs its object active and
        /// interactable set.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData) { if (enabled) onClick.Invoke(); }

        public override string ToString() { return "button " + (enabled ? "enabled" : "disabled"); }
    }

    public class Toggle : Behaviour, IPointerClickHandler
    {
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
        private bool on;

        // A new value fires onValueChanged.
        public bool isOn
        {
            get { return on; }
            set
            {
                if (on == value) return;
                on = value;
                onValueChanged.Invoke(value);
            }
        }

        public void OnPointerClick(PointerEventData eventData) { if (enabled) isOn = !isOn; }

        public override string ToString() { return "toggle " + (on ? "on" : "off") + (enabled ? " enabled" : " locked"); }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        private static readonly Dictionary<string, Action> layouts = new Dictionary<string, Action>();
        private static string pending;

        public static event Action<string> sceneLoaded;

        public static void Register(string sceneName, Action layout) { layouts[sceneName] = layout; }

        // As in Unity, the scene loads at the start of the next frame.
        public static void LoadScene(string sceneName) { pending = sceneName; }

        internal static void LoadPending()
        {
            if (pending == null) return;
            string sceneName = pending;
            pending = null;
            foreach (GameObject root in GameObject.roots.ToList()) Object.Destroy(root);
            layouts[sceneName]();
            if (sceneLoaded != null) sceneLoaded(sceneName);
        }
    }
}
