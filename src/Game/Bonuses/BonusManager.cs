/*
 * Keeps the player's bonus counts in static properties backed by PlayerPrefs keys, and coordinates
 * the bonus buttons with SwipeControl's bonus mode. Awake publishes the inspector references as
 * statics, loads history from Configurations and resets the per-level usage counters. Counts also
 * load lazily on the first GetBonusCount call, and each count setter raises its change event.
 * SpendBonus records the use, decrements and saves the count, refreshes the matching button,
 * tracks a lifetime total for an achievement and clears the mode. Add and ResetBonuses write
 * counts to PlayerPrefs without refreshing buttons.
 */
using RenriLia.Data;
using RenriLia.Debug;
using RenriLia.Game.LevelGeneration;
using RenriLia.Interface;
using RenriLia.InputSystem;
using RenriLia.Sounds;
using System;
using RenriLia.Services;
using static RenriLia.Services.AnalyticsParameters;
using UnityEngine;

namespace RenriLia.Game.Bonuses
{
    public class BonusManager : MonoBehaviour
    {
        #region Inspector

        [SerializeField] private ShopBonusesPanel BonusShopPanel;
        [SerializeField] private BonusButton[] BonusButtons;
        [SerializeField] private SwipeControl SwipeControl;

        #endregion

        public static ShopBonusesPanel bonusShopPanel;

        public static BonusButton[] bonusButtons;

        public static SwipeControl swipeControl;

        /// <summary>
        /// Per-level usage indexed by the integer value of BonusType. It is recreated in every
        /// Awake, so the counts restart whenever this component's scene loads.
        /// </summary>
        public static int[] useBonusCountOnCurrentLevel;

        private static BonusHistory history;

        /// <summary>
        /// The setter raises OnRenriLiaChanged on every assignment, even an unchanged value, and
        /// the other two counts behave the same way.
        /// </summary>
        private static int RenriLiaBonusCount
        {
            get => _renriLiaBonusCount;
            set
            {
                _renriLiaBonusCount = value;
                OnRenriLiaChanged?.Invoke();
            }
        }

        private static int _renriLiaBonusCount;

        private static int BombBonusCount
        {
            get => _bombBonusCount;
            set
            {
                _bombBonusCount = value;
                OnBombChanged?.Invoke();
            }
        }

        private static int _bombBonusCount;

        private static int PawBonusCount
        {
            get => _pawBonusCount;
            set
            {
                _pawBonusCount = value;
                OnPawChanged?.Invoke();
            }
        }

        private static int _pawBonusCount;

        public static Action OnBombChanged;
        public static Action OnRenriLiaChanged;
        public static Action OnPawChanged;

        /// <summary>
        /// Set at the start of LoadBonusesCount, so a GetBonusCount call made before Awake loads
        /// from PlayerPrefs only once. Awake loads again regardless of this flag.
        /// </summary>
        private static bool wasInitialized;


        private void Awake()
        {
            history = Configurations.GetBonusHistory();
            useBonusCountOnCurrentLevel = new int[3];
            bonusButtons = BonusButtons;
            swipeControl = SwipeControl;
            bonusShopPanel = BonusShopPanel;

            LoadBonusesCount();
        }

        /// <summary>
        /// Deactivates every active button of another type. Passing None therefore deactivates all
        /// of them.
        /// </summary>
        private static void CheckOnlyOneActiveBonus(BonusType type)
        {
            for (int i = 0; i < bonusButtons.Length; i++)
            {
                if (bonusButtons[i].type != type && bonusButtons[i].isActiveNow)
                {
                    bonusButtons[i].SetActiveNow(false);
                }
            }
        }

        /// <summary>
        /// Choosing a real bonus first breaks the super cat ability mode, so both modes are never
        /// armed together. None only clears the mode.
        /// </summary>
        public static void SetBonusMode(BonusType type)
        {
            if(type != BonusType.None)
                Level.level.superCatAbilityManager.BreakAbilityMode();
            swipeControl.SetBonusMode(type);
            CheckOnlyOneActiveBonus(type);
        }

        public static int GetBonusCount(BonusType type)
        {
            if (!wasInitialized)
                LoadBonusesCount();

            switch (type)
            {
                case BonusType.Bomb:
                    return BombBonusCount;
                case BonusType.RenriLia:
                    return RenriLiaBonusCount;
                case BonusType.Paw:
                    return PawBonusCount;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// History, analytics and the per-level counter are updated before the count check, so they
        /// grow even when the matching count is already zero.
        /// </summary>
        public static void SpendBonus(BonusType type)
        {
            if (type == BonusType.None)
            {
                SetBonusMode(BonusType.None);
                return;
            }

            history.IncreaseBonusTypeCount(type);
            if (DebugControlled.settings.enableLogEvents)
                FirebaseSystem.instance.LogEvent(AnalyticsEventType.UseBonus,
                    new BonusUseParameter(SerializeManager.levelIndex, type).ToArray());
            useBonusCountOnCurrentLevel[(int) type]++;
            switch (type)
            {
                case BonusType.Bomb:
                    if (BombBonusCount > 0)
                    {
                        SoundSystem.instance.PlaySoundUnscaled(Sound.UseBomb);
                        BombBonusCount--;
                        PlayerPrefs.SetInt("BombBonusCount", BombBonusCount);
                        // Button indexes 0, 1 and 2 are assumed to hold Bomb, RenriLia and Paw.
                        bonusButtons[0].UpdateCounter();
                    }

                    break;
                case BonusType.RenriLia:
                    if (RenriLiaBonusCount > 0)
                    {
                        SoundSystem.instance.PlaySoundUnscaled(Sound.UseRenriLiaBonus);
                        RenriLiaBonusCount--;
                        PlayerPrefs.SetInt("RenriLiaBonusCount", RenriLiaBonusCount);
                        bonusButtons[1].UpdateCounter();
                    }

                    break;
                case BonusType.Paw:
                    if (PawBonusCount > 0)
                    {
                        SoundSystem.instance.PlaySound(Sound.UsePawBonus);
                        PawBonusCount--;
                        PlayerPrefs.SetInt("PawBonusCount", PawBonusCount);
                        bonusButtons[2].UpdateCounter();
                    }

                    break;
            }

            // BonusUsedCount is a lifetime total across levels. The equality check opens the
            // achievement on exactly one spend; with a setting of 10, that is the tenth.
            PlayerPrefs.SetInt("BonusUsedCount", PlayerPrefs.GetInt("BonusUsedCount", 0) + 1);

            if (PlayerPrefs.GetInt("BonusUsedCount") == AchievementsSystem.instance.settings.BonusSpentCount)
            {
                AchievementsSystem.instance.OpenAchievement(AchievementType.BonusUsing);
            }

            SetBonusMode(BonusType.None);
        }

        /// <summary>
        /// A missing key is created with value 0 and the in-memory count is left at its default. A
        /// present key is assigned through the setter and fires its change event.
        /// </summary>
        private static void LoadBonusesCount()
        {
            wasInitialized = true;
            if (PlayerPrefs.HasKey("RenriLiaBonusCount"))
            {
                RenriLiaBonusCount = PlayerPrefs.GetInt("RenriLiaBonusCount");
            }
            else
                PlayerPrefs.SetInt("RenriLiaBonusCount", 0);

            if (PlayerPrefs.HasKey("BombBonusCount"))
            {
                BombBonusCount = PlayerPrefs.GetInt("BombBonusCount");
            }
            else
                PlayerPrefs.SetInt("BombBonusCount", 0);

            if (PlayerPrefs.HasKey("PawBonusCount"))
            {
                PawBonusCount = PlayerPrefs.GetInt("PawBonusCount");
            }
            else
                PlayerPrefs.SetInt("PawBonusCount", 0);
        }

        /// <summary>
        /// Counts of zero or less are ignored, and None does nothing. All adds the amount to all
        /// three counts, so Add(All, 2) turns Bomb 1, RenriLia 0, Paw 3 into 3, 2, 5. Buttons are
        /// not refreshed here; RefreshCountersGameSceneStatic does that.
        /// </summary>
        public static void Add(BonusType type, int count)
        {
            if (count <= 0)
                return;

            switch (type)
            {
                case BonusType.Bomb:
                    BombBonusCount += count;
                    PlayerPrefs.SetInt("BombBonusCount", BombBonusCount);
                    break;
                case BonusType.RenriLia:
                    RenriLiaBonusCount += count;
                    PlayerPrefs.SetInt("RenriLiaBonusCount", RenriLiaBonusCount);
                    break;
                case BonusType.Paw:
                    PawBonusCount += count;
                    PlayerPrefs.SetInt("PawBonusCount", PawBonusCount);
                    break;
                case BonusType.All:
                    PawBonusCount += count;
                    RenriLiaBonusCount += count;
                    BombBonusCount += count;
                    PlayerPrefs.SetInt("PawBonusCount", PawBonusCount);
                    PlayerPrefs.SetInt("RenriLiaBonusCount", RenriLiaBonusCount);
                    PlayerPrefs.SetInt("BombBonusCount", BombBonusCount);
                    break;
                case BonusType.None:
                    break;
            }
        }

        public static void OpenBonusShop(int folderType)
        {
            bonusShopPanel.Initialize(folderType);
            PauseMenu.PauseGameWithoutOpenMenu();
        }

        /// <summary>
        /// These instance wrappers forward to the static Add with a fixed type.
        /// </summary>
        public void AddBomb(int count)
        {
            Add(BonusType.Bomb, count);
        }

        public void AddAngel(int count)
        {
            Add(BonusType.RenriLia, count);
        }

        public void AddPaw(int count)
        {
            Add(BonusType.Paw, count);
        }

        public void RefreshCountersGameScene()
        {
            RefreshCountersGameSceneStatic();
        }

        public static void RefreshCountersGameSceneStatic()
        {
            for (int i = 0; i < bonusButtons.Length; i++)
                bonusButtons[i].UpdateCounter();
        }

        /// <summary>
        /// Zeroes and saves all three counts, firing each change event. Buttons keep showing their
        /// old numbers until they are refreshed.
        /// </summary>
        public void ResetBonuses()
        {
            RenriLiaBonusCount = 0;
            BombBonusCount = 0;
            PawBonusCount = 0;
            PlayerPrefs.SetInt("BombBonusCount", BombBonusCount);
            PlayerPrefs.SetInt("RenriLiaBonusCount", RenriLiaBonusCount);
            PlayerPrefs.SetInt("PawBonusCount", PawBonusCount);
        }

        /// <summary>
        /// Returns this level's uses, so bonusType must have a value from 0 to 2.
        /// </summary>
        public static int GetUsedBonusCount(BonusType bonusType)
        {
            return useBonusCountOnCurrentLevel[(int) bonusType];
        }
    }
}
