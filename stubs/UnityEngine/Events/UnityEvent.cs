// Stand-in for the Unity engine: UnityEvent and UnityAction, written from the game's calls.
// Listeners live in fields, so Instantiate's copy of a component keeps them (as the inspector's do).
// Persistent listeners are those a scene file holds (the host wires them through UnityEventTools):
// they run first, and RemoveAllListeners leaves them, as it leaves the inspector's in Unity.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        public void RemoveAllListeners()
        {
            ClearListeners();
        }

        internal abstract void ClearListeners();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        [SerializeField] private List<UnityAction> persistentListeners = new List<UnityAction>();
        [SerializeField] private List<UnityAction> listeners = new List<UnityAction>();

        internal void AddPersistentListener(UnityAction call)
        {
            persistentListeners.Add(call);
        }

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            listeners.Remove(call);
        }

        internal override void ClearListeners()
        {
            listeners.Clear();
        }

        public void Invoke()
        {
            // A copy: a listener may add or remove listeners while the event runs.
            foreach (UnityAction call in persistentListeners.Concat(listeners).ToArray())
                call();
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        [SerializeField] private List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            listeners.Add(call);
        }

        internal override void ClearListeners()
        {
            listeners.Clear();
        }

        // Raised by the component that owns the event (Slider.value); the game never calls it.
        internal void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in listeners.ToArray())
                call(arg0);
        }
    }
}
