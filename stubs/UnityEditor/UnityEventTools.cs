// Stand-in for the Unity editor: UnityEventTools, with which a scene's author wires a listener into the
// scene file (a persistent listener); the host's scene builders do that part.
using UnityEngine.Events;

namespace UnityEditor.Events
{
    public static class UnityEventTools
    {
        public static void AddPersistentListener(UnityEvent unityEvent, UnityAction call)
        {
            unityEvent.AddPersistentListener(call);
        }
    }
}
