// Stand-in for the Unity engine: UnityEvent and UnityAction, written from the game's calls.
// Listeners live in a field, so Instantiate's copy of a component keeps them (as the inspector's do).
using System;
using System.Collections.Generic;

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
        [SerializeField] private List<UnityAction> listeners = new List<UnityAction>();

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
            foreach (UnityAction call in listeners.ToArray())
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
