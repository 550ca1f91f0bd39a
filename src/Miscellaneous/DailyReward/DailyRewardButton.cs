using System;
using RenriLia.Game;
using UnityEngine;
using UnityEngine.UI;

namespace RenriLia.Miscellaneous.DailyReward
{
    public class DailyRewardButton : MonoBehaviour //класс кнопки на панельке 
    {
        [SerializeField] private int id; //ID кнопки (исходя из емкости массива наград)
        [SerializeField] private GameObject[] bonusImages; //массив доступных иконок наград
        [SerializeField] private Text[] dayTextes; //массив текстов с днями
        [SerializeField] private RuntimeAnimatorController simpleAnimatorController; //аниматор при неактивной кнопке
        [SerializeField] private RuntimeAnimatorController pulseAnimatorController; //аниматор при доступной кнопке
        [SerializeField] private Text countText; //текст количества

        [SerializeField] private GameObject openedView; //Меню доступной кнопки
        [SerializeField] private GameObject closedView; //Меню заблокированной кнопки
        
        private DailyReward thisReward; //информация о награде кнопки
        private Animator thisAnimator; //аниматор кнопки
        private Button thisButton; //кнопка
        private bool wasInitialized = false;

        

        //проверка на то, можно ли забрать награду текущей кнопки
        /// <summary>
        /// Возможно ли получить награду, на которую указывает кнопка?
        /// </summary>
        /// <returns></returns>
        public bool ThisRewardCanBeTaken()
        {
            return DailyRewardSystem.instance.ThisRewardCanBeTaken(id);
        }

        private void Start()
        {
            // Skipped when the take panel has already called Initialize, so the view and text
            // replacement are not applied twice.
            if (wasInitialized) return;
            Initialize();

        }

        /// <summary>
        /// Иницилизация кнопки
        /// </summary>
        public void Initialize()
        {
            thisAnimator = GetComponent<Animator>();
            thisButton = GetComponent<Button>();
            // id must be a valid index into settings.dailyRewards, or this throws.
            thisReward = DailyRewardSystem.instance.settings.dailyRewards[id];
            SetUpView();
            wasInitialized = true;
        }

        private void SetUpView() //устанавликвает основной вид кнопке(с учетом награды, размещения и все такое)
        {
            // -1 means no icon; the check before SetActive skips the array access for
            // BonusRewardType.None.
            int spriteInd = -1;          //номер картинки, которую нужно включить (-1 так как может быть так, что нет картинок которые нужно будет включить (!crash))\

            switch (thisReward.rewardType)
            {
                case RewardType.Goldfish:
                    spriteInd = 3;
                    break;
                case RewardType.Bonus:
                    switch (thisReward.bonusType)
                    {
                        case BonusRewardType.Bomb:
                            spriteInd = 0;
                            break;
                        case BonusRewardType.RenriLia:
                            spriteInd = 2;
                            break;
                        case BonusRewardType.Paw:
                            spriteInd = 1;
                            break;
                        case BonusRewardType.All:
                            spriteInd = 6;
                            break;
                        case BonusRewardType.BombAngel:
                            spriteInd = 5;
                            break;
                        case BonusRewardType.BombPaw:
                            spriteInd = 4;
                            break;
                        case BonusRewardType.PawAngel:
                            spriteInd = 7;
                            break;
                        case BonusRewardType.None:
                            break;
                    }

                    break;
                case RewardType.Fridge:
                    spriteInd = 8;
                    break;
                case RewardType.RestoreLifes:
                    spriteInd = 9;
                    break;
                case RewardType.InfiniteLifes:
                    spriteInd = 10;
                    break;
                case RewardType.SuperCatCard:
                    // A helper-cat card in the daily settings stops the button setup here, before
                    // the icon, count and day text are filled.
                    throw new Exception("Ошибка! На данный момент выдача карточек котов-помощников в качестве ежедневной награды не доступна");
            }

            if (spriteInd >= 0)
                bonusImages[spriteInd].SetActive(true); //вкл соответствующую картинку, если она есть
            // Replaces the {N} placeholder, so it works only once per Text; later calls find no
            // placeholder and change nothing.
            countText.text = countText.text.Replace("{N}", thisReward.count.ToString()); //вывод количества получаемых предметов

            int lastRewardId = DailyRewardSystem.instance.GetLastRewardID();
            
            // Disabled first, so closed buttons and opened but already claimed buttons stay
            // non-interactive.
            thisButton.interactable = false; //сразу выключаем певозможность взаимодействия с кнопкой

            // Only the button just after the last claimed one can be open but unclaimed; for
            // example, with last ID 2, buttons 0 to 3 are open and button 4 is closed.
            if (this.id > lastRewardId + 1) //если награда закрыта
            {
                SetClosedView();
            }
            else //иначе (награда доступна)
            {
                if (ThisRewardCanBeTaken()) //если награду можно забрать
                { //то включаем пульсирующую анимацию кнопки
                    thisAnimator.runtimeAnimatorController = pulseAnimatorController;
                    thisButton.interactable = true;
                }

                SetOpenedView();

            }

            foreach (Text dayText in dayTextes)
            {
                // The stored id counts from zero, so the text shows days from 1.
                dayText.text = dayText.text.Replace("{X}", (this.id + 1).ToString());
            }
        }

        public void SetIDFromButton(DailyRewardButton button)
        {
            id = button.id;
        }

        /// <summary>
        /// Загружает закрытый вид кнопки
        /// </summary>
        public void SetClosedView()
        {
            openedView.SetActive(false);
            closedView.SetActive(true);
        }
        
        /// <summary>
        /// Загружает открытый вид кнопки
        /// </summary>
        public void SetOpenedView()
        {
            openedView.SetActive(true);
            closedView.SetActive(false);
        }

        [ContextMenu("AutoID")]

        /// <summary>
        /// Определяет значение ID кнопки автоматически по названию из иерархии
        /// </summary>
        private void AutoID()
        {
            // Expects an object name like "Day_3"; the text after the first underscore must be an
            // integer, or int.Parse throws.
            id = int.Parse(name.Substring(name.IndexOf('_') + 1));
        }

        public void SetID(int id)
        {
            this.id = id;
        }
        
        /// <summary>
        /// Вызывается действие по нажатию кнопки
        /// </summary>
        /// <param name="action">Действие</param>
        public void AssignToOnClick(Action action)
        {
            // Adds a listener each call; calling twice runs the action twice per click.
            GetComponent<Button>().onClick.AddListener(() => action());
        }

        /// <summary>
        /// Проверяет, является ли награда этой кнопки холодильником
        /// </summary>
        /// <returns>true - если награда - холодильник. Если нет,то false</returns>
        public bool ThisRewardIsFridge()
        {
            return (thisReward.rewardType == RewardType.Fridge);
        }
        
        /// <summary>
        /// Забрать и деактивировать кнопку
        /// </summary>
        public void GetRewardAndDisable()
        {
            // Claims the system's next reward, not the reward with this button's id.
            DailyRewardSystem.instance.GetNextReward(true);
            thisButton.interactable = false;
        }

    }

}
