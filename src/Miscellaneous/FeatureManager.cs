using RenriLia.Data;
using UnityEngine;

namespace RenriLia.Miscellaneous
{
    /// <summary>
    /// Persistent singleton that tells which game features are open: a feature opens once the
    /// level named for it in FeauturesSettings is open in the player's progress.
    /// </summary>
    [DisallowMultipleComponent]
    public class FeatureManager : MonoBehaviour
    {
        public static FeatureManager instance;

        [SerializeField] private FeauturesSettings settings;

        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
                DontDestroyOnLoad(gameObject);
            }
            else
            {
                DestroyImmediate(gameObject);
            }
        }

        private bool LevelIsOpened(int levelId)
        {
            return Configurations.GetProgressFile().LevelIsOpen(levelId);
        }

        public bool BonusesAreOpened()
        {
            return LevelIsOpened(settings.levelIdBonusesOpened);
        }

        public bool SuperCatsAreOpened()
        {
            return LevelIsOpened(settings.levelIdSuperCatsOpened);
        }

        public bool FirstAttemptDailyTaskAreOpened()
        {
            return LevelIsOpened(settings.levelIdFirstAttemptDailyTaskOpened);
        }

        public bool FridgesAreOpened()
        {
            return LevelIsOpened(settings.levelIdFridgesOpened);
        }
    }
}
