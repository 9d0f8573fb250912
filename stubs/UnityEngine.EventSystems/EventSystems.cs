// Stand-in for Unity's event system (UnityEngine.EventSystems): EventSystem.current, and EventTrigger entries that the host fires.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        static readonly List<EventSystem> _enabled = new List<EventSystem>();
        static EventSystem _current;
        // The first enabled EventSystem on an active object that is still alive, or null.
        public static EventSystem current
        {
            get
            {
                if (_current == null || !_current.isActiveAndEnabled)
                    _current = _enabled.Find(s => s != null && s.isActiveAndEnabled);
                return _current;
            }
            set => _current = value;
        }

        // Set by the host: whether the pointer is over a UI object this frame.
        public bool pointerOverGameObject;
        public bool IsPointerOverGameObject() => pointerOverGameObject;

        protected virtual void OnEnable() { if (!_enabled.Contains(this)) _enabled.Add(this); }
        protected virtual void OnDisable() { _enabled.Remove(this); if (ReferenceEquals(_current, this)) _current = null; }
        protected virtual void OnDestroy() => OnDisable();
    }

    // The scripts' trigger callbacks take it but read nothing from it.
    public class BaseEventData { }

    public enum EventTriggerType { PointerDown, PointerUp }

    public class EventTrigger : MonoBehaviour
    {
        public class TriggerEvent : UnityEvent<BaseEventData> { }

        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerDown;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers = new List<Entry>();

        // The host's pointer down/up: invokes the callbacks of the entries for that type, in order, if the trigger is
        // enabled on an active object; returns whether it did.
        public bool Fire(EventTriggerType type)
        {
            if (!isActiveAndEnabled) return false;
            var data = new BaseEventData();
            foreach (var entry in triggers.ToArray())
                if (entry.eventID == type) entry.callback.Invoke(data);
            return true;
        }
    }
}
