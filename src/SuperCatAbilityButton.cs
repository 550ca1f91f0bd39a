/*
 * Charge meter and toggle for the current super cat's ability. Initialize must run first: it
 * caches components, binds clicks and reads the cost. Fill adds points up to the cost, then the
 * button turns ready and accepts quick presses. A click enters ability mode and asks the manager
 * to use it; FinishAbility empties the charge. A long press pauses the game and shows the cat's
 * card info.
 */
using UnityEngine;
using UnityEngine.UI;
using RenriLia.InputSystem;
using RenriLia.Game.LevelGeneration;
using RenriLia.Interface;
using RenriLia.Sounds;
using RenriLia.Services;
using RenriLia.Game;

public class SuperCatAbilityButton : MonoBehaviour
{

    [SerializeField] private Image emptyImage;
    [SerializeField] private Image fillingImage;

    [SerializeField] private GameObject ps_Ready;


    private ButtonLongPress thisButtonLongPress;
    private Animator thisAnimator;


    private int costInPoints;
    private int currentPoints;



    private RenriLia.Miscellaneous.SuperCats.SuperCatAbilityManager manager;

    private bool isReady = false;
    public bool isActiveNow { get; private set; }


    /// <summary>
    /// Trigger names are hashed once so SetTrigger does no string lookup per call.
    /// </summary>
    private static readonly int triggerEnlarge = Animator.StringToHash("Enlarge");
    private static readonly int triggerNormal = Animator.StringToHash("Normal");






    public void Initialize(RenriLia.Miscellaneous.SuperCats.SuperCatAbilityManager manager, SuperCatType currentCatType)
    {
        this.manager = manager;
        thisButtonLongPress = GetComponent<ButtonLongPress>();
        thisAnimator = GetComponent<Animator>();

        // Quick presses stay off until the charge is full.
        thisButtonLongPress.interactableForQuickPress = false;
        thisButtonLongPress.onClick.AddListener(OnButtonClick);
        thisButtonLongPress.onLongPress.AddListener(OnLongPress);

        fillingImage.sprite =
            emptyImage.sprite = RenriLia.Miscellaneous.SuperCats.SuperCatSystem.instance.GetCurrentSuperCatAbilitySprite();


        costInPoints = RenriLia.Miscellaneous.SuperCats.SuperCatSystem.instance.GetCatAbilityCost(currentCatType);
        fillingImage.fillAmount = 0;
    }






    void OnLongPress()
    {
        PauseMenu.PauseGameWithoutOpenMenu();
        // The game stays paused until the panel calls the resume method passed here.
        RenriLia.Miscellaneous.SuperCats.SuperCatSystem.instance.ShowCurrentSuperCatCardInfoPanel(PauseMenu.ResumeGameWithoutOpenMenuStatic);
    }







    public void Fill(int score)
    {
        // Points stop counting while the charge is full. E.g. cost 100, current 80, score 30: the
        // total 110 makes the button ready, is capped at 100 and fills the image fully.
        if (isReady)
            return;


        currentPoints += score;

        if (currentPoints >= costInPoints)
        {
            AbilityIsReady();
            currentPoints = costInPoints;
        }

        RefreshFilling();
    }


    void RefreshFilling()
    {
        fillingImage.fillAmount = (float)currentPoints / costInPoints;
    }








    void AbilityIsReady()
    {
        SoundSystem.instance.PlaySoundUnscaled(Sound.SuperCatReadyToUse);



        isReady = true;
        ps_Ready.SetActive(true);

        thisButtonLongPress.interactableForQuickPress = true;

        FirebaseSystem.instance.LogEvent(AnalyticsEventType.IsSuperCatButtonActive);
    }









    public void SetActiveNow(bool value)
    {
        isActiveNow = value;
        thisAnimator.SetTrigger(value ? triggerEnlarge : triggerNormal);
    }



    public void OnButtonClick()
    {
        // Clicks are ignored while the level's swipe control is not playable.
        if (!Level.level.swipeControl.isPlayable)
            return;

        Level.level.swipeControl.BreakTapPlayMode();


        if (!isActiveNow)
        {
            SetActiveNow(true);
            // When UseAbility reports true the ability ends at once; otherwise the button stays
            // enlarged in ability mode until BreakAbilityMode or FinishAbility runs.
            bool abilityIsUsed = manager.UseAbility();
            if (abilityIsUsed) FinishAbility();
        }

        else
        {
            BreakAbilityMode();
        }
    }



    /// <summary>
    /// Cancels ability mode only; charge and ready state are kept, so the ability can be started
    /// again.
    /// </summary>
    public void BreakAbilityMode()
    {
        if (isActiveNow)
        {
            Level.level.DisableMarkChooseMode();
            SetActiveNow(false);
        }
    }







    public void FinishAbility()
    {
        RenriLia.Miscellaneous.SuperCats.SuperCatAbilityManager.IncrementUsedCount();


        // Empties the meter and turns off quick presses and the ready effect, so charging starts
        // over.
        isReady = false;
        SetActiveNow(false);

        currentPoints = 0;
        RefreshFilling();
        thisButtonLongPress.interactableForQuickPress = false;
        ps_Ready.SetActive(false);


        SoundSystem.instance.PlaySoundUnscaled(Sound.SuperCatUse);
    }
}
