// Stand-in for Unity's UI (UnityEngine.UI, UnityEngine.EventSystems, UnityEngine.Events): Text,
// Image, Button (Select fires the object's EventTrigger Select entries; Press runs onClick),
// Dropdown and RectTransform, with the members the game's scripts call.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke()
        {
            foreach (var l in listeners.ToArray()) l();
        }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void Invoke(T0 arg)
        {
            foreach (var l in listeners.ToArray()) l(arg);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData { }

    /// <summary>
    /// Only Select and Deselect exist here, so an EventTrigger can react to selection alone;
    /// Unity's EventTriggerType also has pointer, drag, submit and other events.
    /// </summary>
    public enum EventTriggerType { Select, Deselect }

    public class EventTrigger : MonoBehaviour
    {
        public class TriggerEvent : UnityEngine.Events.UnityEvent<BaseEventData> { }

        public class Entry
        {
            public EventTriggerType eventID;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers = new List<Entry>();

        internal void Fire(EventTriggerType type)
        {
            foreach (var e in triggers.ToArray())
                if (e.eventID == type) e.callback.Invoke(new BaseEventData());
        }
    }

    /// <summary>The UI selection: selecting an object fires its EventTriggers' Select entries.</summary>
    static class EventSystem
    {
        internal static GameObject selected;
        internal static void Select(GameObject go)
        {
            if (selected == go) return;
            if (selected != null)
                foreach (var t in selected.GetComponents<EventTrigger>()) t.Fire(EventTriggerType.Deselect);
            selected = go;
            foreach (var t in go.GetComponents<EventTrigger>()) t.Fire(EventTriggerType.Select);
        }
    }
}

namespace UnityEngine
{
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Selectable : Behaviour
    {
        /// <summary>Selects this UI element, as gamepad navigation or a script does.</summary>
        public void Select() => EventSystem.Select(gameObject);
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEngine.Events.UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        /// <summary>Host: the player presses the button (selects it, then clicks it).</summary>
        public void Press()
        {
            if (!isActiveAndEnabled) return;
            Select();
            onClick.Invoke();
        }
    }

    public class Dropdown : Selectable
    {
        public class DropdownEvent : UnityEngine.Events.UnityEvent<int> { }
        int current;
        public DropdownEvent onValueChanged = new DropdownEvent();
        public int value
        {
            get => current;
            set
            {
                // Any int is stored here, since the dropdown holds no options; Unity clamps the
                // value to the option indices before it compares and fires onValueChanged.
                if (current == value) return;
                current = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}
