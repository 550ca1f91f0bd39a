/*
 * Shows the currently chosen super cat's ability icon, localized ability text, cost in marks, card
 * and map button view. The next and previous handlers first advance SuperCatSystem's chosen cat
 * and then redraw, so the view always follows the system's current cat rather than keeping its own
 * index.
 */
using RenriLia.Data.Localization;
using RenriLia.Game;
using RenriLia.Interface;
using RenriLia.Miscellaneous.SuperCats;
using UnityEngine;
using UnityEngine.UI;

public class SmallCatChoosePanel : MonoBehaviour {
    [SerializeField] private GameObject nextButton;
    [SerializeField] private GameObject prevButton;
    [SerializeField] private SuperCatCardObject cardObject;
    [SerializeField] private LocalizedText abilityText;
    [SerializeField] private Image abilityImage;
    [SerializeField] private Text abilityCostText;
    [SerializeField] private MapCatButton mapCatButton;

    public void MoveToNextCat() {
        SuperCatSystem.instance.CycleChoosenCat(true);
        InitializeForCurrentCat();
    }
    public void MoveToPreviousCat() {
        SuperCatSystem.instance.CycleChoosenCat(false);
        InitializeForCurrentCat();
    }
    private void OnEnable() {
        InitializeForCurrentCat();
        // With exactly one super cat the arrows would only cycle back to the same cat, so they are
        // hidden.
        bool hideControls = SuperCatSystem.instance.GetSuperCatCount() == 1;
        nextButton.SetActive(!hideControls);
        prevButton.SetActive(!hideControls);
    }
    /// <summary>
    /// Reads all values from SuperCatSystem for CurrentCatType, so it must run after any change to
    /// the chosen cat.
    /// </summary>
    private void InitializeForCurrentCat() {
        SuperCatType catType = SuperCatSystem.instance.CurrentCatType;
        SuperCatSetting catSetting = SuperCatSystem.instance.GetCatSetting(catType);
        abilityImage.sprite = SuperCatSystem.instance.GetSuperCatAbilitySprite(catType);
        abilityText.SetKey(catSetting.abilityLocId);
        abilityCostText.text = SuperCatSystem.instance.GetCatAbilityCostInMarks(catType).ToString();

        cardObject.Initialize(catType, false, null);
        mapCatButton.SetCurrentCatView();
    }
    /// <summary>
    /// The arrows are set first, then the panel is activated. If the panel was inactive, OnEnable
    /// runs after this and hides the arrows again when there is only one cat.
    /// </summary>
    public void SetActive(bool value) {
        nextButton.SetActive(value);
        prevButton.SetActive(value);
        gameObject.SetActive(value);
    }
}
