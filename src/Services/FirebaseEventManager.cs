/*
 * Forwards an event name to the shared FirebaseSystem for logging.
 */
using UnityEngine;

namespace RenriLia.Services
{
    public class FirebaseEventManager : MonoBehaviour
    {
        public void LogEvent(string name)
        {
            FirebaseSystem.instance.LogEvent(name);
        }
    }
}
