/*
 * Thin wrappers over SceneManager by scene name: instance methods that UnityEvents can bind to, a
 * static load for code such as ShipScene, and an asynchronous unload whose operation is discarded.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace RenriLia.Miscellaneous
{

    public class SceneLoadManager : MonoBehaviour
    {

        public void LoadScene(string sceneName)
        {
            SceneManager.LoadScene(sceneName);
        }

        public static void LoadSceneStatic(string sceneName)
        {
            SceneManager.LoadScene(sceneName);
        }

        public void UnloadScene(string sceneName)
        {
            SceneManager.UnloadSceneAsync(sceneName);
        }
    }

}
