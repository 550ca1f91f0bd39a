using RenriLia.Data;
using System.Collections;
using UnityEngine;

namespace RenriLia.Services
{
    public class ConnectionChecker
    {
        /// <summary>
        /// Coroutine; the result is written to the container when the request finishes. Any request
        /// error counts as no connection.
        /// </summary>
        public static IEnumerator CheckInternetConnection(Container<bool> success)
        {
            WWW www = new WWW("https://game-backend.example");
            yield return www;
            if (www.error != null)
            {
                success.Value = false;
            }
            else
            {
                success.Value = true;
            }
        }
    }
}
