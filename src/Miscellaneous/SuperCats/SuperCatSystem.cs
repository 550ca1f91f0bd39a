using System;
using RenriLia.Data;
using RenriLia.Game;
using UnityEngine;

namespace RenriLia.Miscellaneous.SuperCats
{
    /// <summary>
    /// Persistent singleton for the super cats: their settings and sprites, the owned cards (the
    /// SuperCatCatalog file read through Configurations) and the chosen cat, kept in PlayerPrefs
    /// under "currentSuperCat".
    /// </summary>
    [DisallowMultipleComponent]
    public class SuperCatSystem : MonoBehaviour
    {
        public static SuperCatSystem instance;

        public SuperCatSettings settings;

        /// <summary>
        /// The sprite arrays are indexed by (int)SuperCatType, so their order must follow the enum,
        /// None first; the None entry is what shows while no cat is chosen.
        /// </summary>
        [SerializeField] private Sprite[] superCatSprites;
        [SerializeField] private Sprite[] backgroundSprites;
        [SerializeField] private Sprite[] abilitySprites;
        [SerializeField] private Sprite[] cityBackgrounds;

        [SerializeField] private NewSuperCardPanel newSuperCardPanel;

        private const string CurrentCatKey = "currentSuperCat";

        /// <summary>
        /// The chosen cat, or None while no owned cat is chosen. A saved choice of a cat that is
        /// not in the catalog (for example after loading another save) also reads as None.
        /// </summary>
        public SuperCatType CurrentCatType
        {
            get
            {
                var type = (SuperCatType)PlayerPrefs.GetInt(CurrentCatKey, (int)SuperCatType.None);
                return CatIsUnlocked(type) ? type : SuperCatType.None;
            }
        }

        /// <summary>
        /// Read from the file on every use, because SuperCatAbilityManager keeps and saves its own
        /// copy of the same catalog.
        /// </summary>
        private SuperCatCatalog Catalog
        {
            get { return Configurations.GetSuperCatCatalogHistory(); }
        }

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

        /// <summary>
        /// Null for a type with no entry in the settings.
        /// </summary>
        public SuperCatSetting GetCatSetting(SuperCatType type)
        {
            return settings.GetSetting(type);
        }

        public Sprite GetSuperCatSprite(SuperCatType type)
        {
            return GetSprite(superCatSprites, type);
        }

        public Sprite GetBackgroundSprite(SuperCatType type)
        {
            return GetSprite(backgroundSprites, type);
        }

        public Sprite GetSuperCatAbilitySprite(SuperCatType type)
        {
            return GetSprite(abilitySprites, type);
        }

        /// <summary>
        /// The backdrop of the city district the cat comes from.
        /// </summary>
        public Sprite GetCatCityBackground(SuperCatType type)
        {
            return GetSprite(cityBackgrounds, type);
        }

        public Sprite GetCurrentSuperCatAbilitySprite()
        {
            return GetSuperCatAbilitySprite(CurrentCatType);
        }

        /// <summary>
        /// With no cat chosen this is the None entry, the empty look of the map button.
        /// </summary>
        public Sprite GetCurrentSuperCatSpriteForMapButton()
        {
            return GetSuperCatSprite(CurrentCatType);
        }

        public Sprite GetCurrentCityBackground()
        {
            return GetCatCityBackground(CurrentCatType);
        }

        /// <summary>
        /// The cost in score points that fills the ability button.
        /// </summary>
        public int GetCatAbilityCost(SuperCatType type)
        {
            return settings.GetAbilityCost(type);
        }

        /// <summary>
        /// The same cost told in simple marks, rounded up: 95 points at 10 points a mark are 10
        /// marks.
        /// </summary>
        public int GetCatAbilityCostInMarks(SuperCatType type)
        {
            var markCost = DataManager.instance.commonSettings.DefaultSimpleMarkCost;
            return Mathf.CeilToInt((float)GetCatAbilityCost(type) / markCost);
        }

        /// <summary>
        /// A cat is unlocked once the catalog holds its card; None never is.
        /// </summary>
        public bool CatIsUnlocked(SuperCatType type)
        {
            if (type == SuperCatType.None)
                return false;

            return Catalog.Contains(type);
        }

        /// <summary>
        /// True when the cat can be bought, with goldfish or in the store; owning it does not
        /// change this.
        /// </summary>
        public bool CatIsBuyable(SuperCatType type)
        {
            var setting = GetCatSetting(type);
            return setting != null && setting.buyableType != SuperCatBuyableType.None;
        }

        /// <summary>
        /// Only an unlocked cat can be chosen; any other type leaves the choice as it was.
        /// </summary>
        public void ChooseCatAsCurrent(SuperCatType type)
        {
            if (!CatIsUnlocked(type))
                return;

            PlayerPrefs.SetInt(CurrentCatKey, (int)type);
        }

        /// <summary>
        /// Chooses the next owned cat in catalog order, or the previous one, wrapping at both ends.
        /// </summary>
        public void CycleChoosenCat(bool forward)
        {
            ChooseCatAsCurrent(Catalog.GetNextCycleCat(CurrentCatType, forward));
        }

        /// <summary>
        /// How many different cats are owned.
        /// </summary>
        public int GetSuperCatCount()
        {
            return Catalog.superCats.Length;
        }

        /// <summary>
        /// Adds count cards of the cat and saves the catalog. The first card of a cat unlocks it
        /// and, when showNewCardPanel is set, opens its info panel.
        /// </summary>
        public void AddSuperCatCard(SuperCatType type, int count, bool showNewCardPanel = true)
        {
            var isNewCard = false;
            Catalog.AddCard(type, settings, ref isNewCard, count);

            if (isNewCard && showNewCardPanel)
            {
                ShowSuperCatCardInfoPanel(type, null);
            }
        }

        /// <summary>
        /// Adds cards of a random owned cat whose card is not at its top level; with none such,
        /// nothing is added.
        /// </summary>
        public void AddRandomExistingCard(int count)
        {
            Catalog.AddRandomExistingCard(settings, count);
        }

        /// <summary>
        /// Opens the card panel of the cat. Its choose button is hidden for a cat that is not owned
        /// or is already chosen; closeAction runs when the panel is closed.
        /// </summary>
        public void ShowSuperCatCardInfoPanel(SuperCatType type, Action closeAction)
        {
            var hideChooseButton = !CatIsUnlocked(type) || CurrentCatType == type;
            newSuperCardPanel.Initialize(type, true, hideChooseButton, closeAction);
        }

        public void ShowCurrentSuperCatCardInfoPanel(Action closeAction)
        {
            ShowSuperCatCardInfoPanel(CurrentCatType, closeAction);
        }

        /// <summary>
        /// Null when the array has no entry for the type.
        /// </summary>
        private static Sprite GetSprite(Sprite[] sprites, SuperCatType type)
        {
            var index = (int)type;
            if (sprites == null || index < 0 || index >= sprites.Length)
                return null;

            return sprites[index];
        }
    }
}
