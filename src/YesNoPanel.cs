/*
 * Yes/No dialog whose buttons invoke serialized UnityEvents. Initialize rewires both events so
 * that each choice also hides the panel through its PanelControler.
 */
using RenriLia.Graphics;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

[RequireComponent(typeof(PanelControler))]
public class YesNoPanel : MonoBehaviour
{
    [SerializeField] private UnityEvent onYes;
    [SerializeField] private UnityEvent onNo;
    [SerializeField] private Button yesButton;
    [SerializeField] private Button noButton;

    public void Initialize()
    {
        gameObject.SetActive(true);
        yesButton.onClick.RemoveAllListeners();
        yesButton.onClick.AddListener(onYes.Invoke);
        noButton.onClick.RemoveAllListeners();
        noButton.onClick.AddListener(onNo.Invoke);
        // RemoveAllListeners on a UnityEvent drops only listeners added at runtime, so listeners
        // set in the Inspector stay. Calls to AddYesListener or AddNoListener must come after
        // Initialize, or these calls clear them.
        InitializeNoButton();
        InitializeYesButton();
    }

    private void InitializeYesButton()
    {
        onYes.RemoveAllListeners();
        onYes.AddListener(GetComponent<PanelControler>().DisappearAndDisable);
    }

    private void InitializeNoButton()
    {
        onNo.RemoveAllListeners();
        onNo.AddListener(GetComponent<PanelControler>().DisappearAndDisable);
    }

    public void AddYesListener(System.Action action)
    {
        onYes.AddListener(delegate { action(); });
    }

    public void AddNoListener(System.Action action)
    {
        onNo.AddListener(delegate { action(); });
    }
}
