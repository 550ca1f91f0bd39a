using UnityEngine;

namespace RenriLia.Miscellaneous.DailyReward
{
    public class DailyRewardTakePanel : MonoBehaviour //класс панельки взятия ежедневной награды
    {
        [SerializeField] private GameObject DailyRewardButtonPrefab; //префаб кнопки
        [SerializeField] private RectTransform positionForButton; //трансформ, по которому позиционируется панелька взятия награды (сцена Daily Reward Take Scene)
        [SerializeField] private Interface.HideableButton takeButton; //кнопка, отвечающая за отправку награды
        [SerializeField] private DailyRewardManager dailyRewardManager; //запуск скрипта dailyRewardManager для выдачи награды

        private DailyRewardButton tempButton; //текущая кнопка

        
        /// <summary>
        /// Иницилизация панельки награды
        /// </summary>
        /// <param name="aimButton">Цель - на какую кнопку будет указывать панелька? Важно для активации/неактивации кнопки дальше</param>
        public void Initialize(DailyRewardButton aimButton)
        {
            // Stores the target button in the system before the copy is built, for later
            // activation changes.
            DailyRewardSystem.instance.rewardButton = aimButton;

            tempButton = Instantiate(DailyRewardButtonPrefab, positionForButton, false)
                .GetComponent<DailyRewardButton>();

            // The copy takes the target's id before Initialize, which reads the reward by that id.
            tempButton.SetIDFromButton(aimButton); //заполнение кнопки по цели

            // The panel is shown before Initialize so the copy's view is set up active.
            gameObject.SetActive(true);

            tempButton.Initialize();

            bool rewardIsReady = tempButton.ThisRewardCanBeTaken(); //возможно ли взять награду?
            takeButton.SetInteractive(rewardIsReady); //кнопка взятия награды доступна/до if с функцией взять награду
        }

        /// <summary>
        /// Отключение панельки ежедневной награды
        /// </summary>
        public void Disable() //удаление панель
        {
            // Destroys the copy made in Initialize; Disable needs a prior Initialize, or
            // tempButton is null.
            DestroyImmediate(tempButton.gameObject);
            gameObject.SetActive(false);
        }
    }
}
