/*
 * Makes the HideableButton on the same object non-interactive at Start and interactive again after
 * delayInSeconds. Real time is used, so the wait still ends while Time.timeScale is zero.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class AutoSetInteractive : MonoBehaviour
{
    [SerializeField] private float delayInSeconds;
    private RenriLia.Interface.HideableButton thisButton;

    private void Awake()
    {
        thisButton = GetComponent<RenriLia.Interface.HideableButton>();
    }

    private void Start()
    {
        thisButton.Disinteract();
        StartCoroutine(SetInteractiveIn(delayInSeconds));
    }

    private IEnumerator SetInteractiveIn(float delayInSeconds)
    {
        yield return new WaitForSecondsRealtime(delayInSeconds);
        thisButton.Interact();
    }
}
