// Stand-in for the Unity engine, not the engine's code: UI graphics and controls, text, events,
// pointer events and scene loading, written from the calls in src/. Player delivers the pointer
// events that the typed commands stand for.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public RectTransform rectTransform => (RectTransform)transform;
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; } = 1f;
    }

    public class Button : Behaviour, IPointerClickHandler
    {
        public bool interactable { get; set; } = true;
        public UnityEvent onClick { get; private set; } = new UnityEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            if (interactable) onClick.Invoke();
        }
    }

    public class Slider : Behaviour
    {
        float current;
        public UnityEvent<float> onValueChanged { get; private set; } = new UnityEvent<float>();

        // Kept between 0 and 1, the slider's range
        public float value
        {
            get => current;
            set
            {
                float v = Mathf.Clamp01(value);
                if (v == current) return;
                current = v;
                onValueChanged.Invoke(v);
            }
        }

        public void SetValueWithoutNotify(float input) => current = Mathf.Clamp01(input);
    }

    public class Toggle : Behaviour, IPointerClickHandler
    {
        bool on;
        public UnityEvent<bool> onValueChanged { get; private set; } = new UnityEvent<bool>();

        public bool isOn
        {
            get => on;
            set
            {
                if (on == value) return;
                on = value;
                onValueChanged.Invoke(value);
            }
        }

        public void SetIsOnWithoutNotify(bool value) => on = value;
        public void OnPointerClick(PointerEventData eventData) => isOn = !isOn;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.UI.Graphic
    {
        public string text { get; set; } = "";
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    internal interface IEventCopy { object CopyFor(IDictionary<object, object> map); }

    // Listeners wired in the scene (persistent) run before those added by code, and only those
    // added by code are removed by RemoveAllListeners or left out of a copy.
    public abstract class UnityEventBase<TAction> : IEventCopy where TAction : Delegate
    {
        List<TAction> persistent = new List<TAction>(), runtime = new List<TAction>();

        public void AddListener(TAction call) => runtime.Add(call);
        public void RemoveAllListeners() => runtime.Clear();

        // Stand-in only: a listener wired in the inspector
        public void AddPersistentListener(TAction call) => persistent.Add(call);

        protected TAction[] Calls() => persistent.Concat(runtime).ToArray();

        // In a copied object, a listener on one of the original's parts calls the copy's part
        object IEventCopy.CopyFor(IDictionary<object, object> map)
        {
            var copy = (UnityEventBase<TAction>)MemberwiseClone();
            copy.runtime = new List<TAction>();
            copy.persistent = persistent.Select(d => d.Target != null && map.TryGetValue(d.Target, out var target)
                ? (TAction)Delegate.CreateDelegate(typeof(TAction), target, d.Method) : d).ToList();
            return copy;
        }
    }

    public class UnityEvent : UnityEventBase<UnityAction>
    {
        public void Invoke()
        {
            foreach (var call in Calls()) call();
        }
    }

    public class UnityEvent<T0> : UnityEventBase<UnityAction<T0>>
    {
        public void Invoke(T0 arg0)
        {
            foreach (var call in Calls()) call(arg0);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
        public static EventSystem current { get; } = new EventSystem();

        // True while the pointer is on a UI element rather than on an object with a collider
        public bool IsPointerOverGameObject() => Player.pointerOverUI;
    }

    public class BaseEventData { }

    public class PointerEventData : BaseEventData
    {
        public Vector2 delta { get; set; }
        public GameObject pointerDrag { get; set; }
        public RaycastResult pointerCurrentRaycast { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }

    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IDropHandler { void OnDrop(PointerEventData eventData); }

    public enum EventTriggerType { PointerUp }

    public class EventTrigger : MonoBehaviour
    {
        public List<Entry> triggers = new List<Entry>();

        public class TriggerEvent : UnityEvent<BaseEventData> { }

        public class Entry
        {
            public EventTriggerType eventID;
            public TriggerEvent callback = new TriggerEvent();
        }

        internal void Execute(EventTriggerType id, BaseEventData data)
        {
            foreach (var entry in triggers.ToArray())
                if (entry.eventID == id) entry.callback.Invoke(data);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The current frame finishes, then the scene is built with the builder the start registered
        public static void LoadScene(string sceneName) => Player.LoadScene(sceneName);
    }
}
