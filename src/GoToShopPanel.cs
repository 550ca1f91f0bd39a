/*
 * Keeps a static reference to the live panel, cleared on destroy, and loads the Shop scene
 * additively over the current scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GoToShopPanel : MonoBehaviour
{
    public static GoToShopPanel instance;

    private void Awake() => instance = this;

    private void OnDestroy() => instance = null;

    public void Initialize()
    {
        SceneManager.LoadScene("Shop", LoadSceneMode.Additive);
    }
}
