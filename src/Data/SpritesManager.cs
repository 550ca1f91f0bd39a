/*
 * Gives static access to sprites and part materials. Awake and OnEnable copy the inspector's
 * SpritesContainer into a static field that the static lookups read. Awake also selects the
 * container's sprite effects for the current localization index, so LocalizationManager.instance
 * must exist by then. Visitor sprite packages come from LevelSceneBundleManager.instance instead
 * of the container.
 */
using RenriLia.Data.Localization;
using RenriLia.Data.Serializable;
using RenriLia.Game;
using UnityEngine;

namespace RenriLia.Data
{
    public class SpritesManager : MonoBehaviour
    {
        /// <summary>
        /// Inspector reference, copied into the static field by RetrieveFromSerialized.
        /// </summary>
        [SerializeField] private SpritesContainer SpritesContainer;

        /// <summary>
        /// Static copy read by every lookup. It stays null until an instance wakes or is enabled,
        /// and a later instance overwrites it.
        /// </summary>
        private static SpritesContainer spritesContainer;
        public static SpritesManager instance;


        private void Awake()
        {
            instance = this;
            RetrieveFromSerialized();
            spritesContainer.SetSpriteEffectContainer(LocalizationManager.instance.GetCurrentLocalizationIndex());
        }

        private void OnEnable()
        {
            RetrieveFromSerialized();
        }

        private void OnDestroy()
        {
            // Clears only the instance reference. The static container keeps pointing at the last
            // assigned asset.
            instance = null;
        }

        public static Material[] GetPartMaterials()
        {
            return spritesContainer.partMaterials;
        }

        public static VisitorSpritesPackage[] GetVisitorSpritesPackages()
        {
            return LevelSceneBundleManager.instance.GetAllRegularVisitorSpritesPackages();
        }


        public static VisitorSpritesPackage GetBusinessCatSpritesPackage()
        {
            return LevelSceneBundleManager.instance.GetBusinessCatSpritesPackage();
        }


        public static VisitorSpritesPackage GetHoneyCatSpritesPackage()
        {
            return LevelSceneBundleManager.instance.GetHoneyCatSpritesPackage();
        }

        public static VisitorSpritesPackage GetBirthdayCatSpritesPackage()
        {
            return LevelSceneBundleManager.instance.GetBirthdayCatSpritesPackage();
        }


        /// <summary>
        /// The boss package is chosen by the city that CitySelecter currently holds.
        /// </summary>
        public static VisitorSpritesPackage GetCurrentCityBossSpritesPackage()
        {
            return LevelSceneBundleManager.instance.GetCityBossPackage(CitySelecter.instance.CurrentCity);
        }

        private void RetrieveFromSerialized()
        {
            spritesContainer = SpritesContainer;
        }

        public static Sprite dropSpriteFromType(SimpleMarkType type)
        {
            return spritesContainer.dropSpriteFromType(type);
        }

        public static Sprite OrderSpriteFromType(SimpleMarkType type)
        {
            return spritesContainer.OrderSpriteFromType(type);
        }

        public static Sprite SpriteFromType(SimpleMarkType type, ExtraMarkType extraType = ExtraMarkType.None,
                                            bool SubMark = false,
                                            int variation = 0, bool isIce = false, bool isBubble = false)
        {
            return spritesContainer.SpriteFromType(type, extraType, SubMark, variation, isIce, isBubble);
        }

        public static Sprite TextEffectSpriteeFromType(TextEffectType textEffectType)
        {
            return spritesContainer.TextEffectSpriteeFromType(textEffectType);
        }

        /// <summary>
        /// growingLevel is 1-based, so level 1 maps to spritesCake[0], and the value must be at
        /// least 1.
        /// </summary>
        public static Sprite CakeSprite(int growingLevel)
        {
            return spritesContainer.spritesCake[growingLevel - 1];
        }
    }
}
