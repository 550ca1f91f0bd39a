/*
 * Maps game marks to their sprites and also holds localized text-effect sprites and particle
 * materials. Most lookups cast an enum to int and index an array directly, so each array's order
 * must follow its enum, and an out-of-range value throws. SpriteFromType chooses among sprite
 * groups by its flags. The text-effect lookup goes through a container that
 * SetSpriteEffectContainer must pick first.
 */
using UnityEngine;
using System;
using RenriLia.Game;

namespace RenriLia.Data.Serializable
{
    [CreateAssetMenu(menuName = "Game Settings/Sprites Container")]
    public class SpritesContainer : ScriptableObject
    {
        /// <summary>
        /// SpriteFromType indexes each of the seven simple-mark arrays by the integer value of
        /// ExtraMarkType, so element order must match that enum; the tooltips give the expected
        /// order.
        /// </summary>
        [Header("Простые фишки")]
        [Tooltip("Спрайты 1го простого типа фишек в следующем порядке: обычный, В, Г, ВГ, Б")]
        public Sprite[] spriteBrocolli;
        [Tooltip("Спрайты 2го простого типа фишек в следующем порядке: обычный, В, Г, ВГ, Б")]
        public Sprite[] spriteCheese;
        [Tooltip("Спрайты 3го простого типа фишек в следующем порядке: обычный, В, Г, ВГ, Б")]
        public Sprite[] spriteFish;
        [Tooltip("Спрайты 4го простого типа фишек в следующем порядке: обычный, В, Г, ВГ, Б")]
        public Sprite[] spriteRaspberry;
        [Tooltip("Спрайты 5го простого типа фишек в следующем порядке: обычный, В, Г, ВГ, Б")]
        public Sprite[] spriteMeat;
        [Tooltip("Спрайты 6го простого типа фишек в следующем порядке: обычный, В, Г, ВГ, Б")]
        public Sprite[] spriteMilk;
        [Tooltip("Спрайты 7го простого типа фишек в следующем порядке: обычный, В, Г, ВГ, Б")]
        public Sprite[] spriteMushroom;

        /// <summary>
        /// The four arrays in this group are indexed by the integer value of SimpleMarkType.
        /// </summary>
        [Space]
        [Header("Доп. спрайты для простых фишек")]
        [Tooltip("Спрайты простых типов фишек во льду (каждому элементу перечисления SimpleMark соответствует элемент массива)")]
        public Sprite[] spritesInIce;
        [Tooltip("Спрайты простых типов фишек в пузыре (каждому элементу перечисления SimpleMark соответствует элемент массива)")]
        public Sprite[] spritesInBubble;
        [Tooltip("Спрайты простых типов фишек для отображения в заказе посетителей (каждому элементу перечисления SimpleMark соответствует элемент массива)")]
        public Sprite[] orderSprites;
        [Tooltip("Спрайты летящих кусочков простых типов фишек (каждому элементу перечисления SimpleMark соответствует элемент массива)")]
        public Sprite[] spriteDrops;

        /// <summary>
        /// spritesFodder and spritesBox are indexed directly by the variation argument, in the
        /// order their tooltips give.
        /// </summary>
        [Space]
        [Header("Особые фишки")]
        [Tooltip("Спрайты фишки пакета с печеньем, в следующем порядке: 0 стадия, 2 стадия, 1 стадия")]
        public Sprite[] spritesFodder;
        [Tooltip("Спрайты деревянной коробки, в следующем порядке: целая, поврежденная")]
        public Sprite[] spritesBox;
        /// <summary>
        /// SpriteFromType returns only element 0 of this array.
        /// </summary>
        [Tooltip("Спрайты торта, в порядке возрастания кол-ва кусочков на тарелке: 1,2,3,4")]
        public Sprite[] spritesCake;
        [Tooltip("Спрайт картонной коробки")]
        public Sprite spriteLBox;
        [Tooltip("Спрайт фишки-секунды")]
        public Sprite spriteTimeMark;  

        /// <summary>
        /// spriteYogurt is indexed by extraType in the non-SubMark path, like the simple-mark
        /// arrays.
        /// </summary>
        [Space]
        [Header("Сабфишки (подложки)")]
        [Tooltip("Спрайт йогурта в упаковке")]
        public Sprite[] spriteYogurt;
        [Tooltip("Спрайт йогурта сабфишки")]
        public Sprite spriteSubYogurt;
        [Tooltip("Спрайт печенья сабфишки")]
        public Sprite spriteSubWaffle;
        [Tooltip("Спрайт мёда сабфишки")]
        public Sprite spriteSubHoney;

        [Space]
        [Header("Другое")]
        [Tooltip("Спрайт фишки Кота Ангела")]
        public Sprite spriteRenriLia;
        /// <summary>
        /// SetSpriteEffectContainer indexes this by language index.
        /// </summary>
        [Tooltip("Контейнеры локализованных текстовых эффектов по порядку языков в LocalizationManager")]
        public TextEffectContainer[] spritesTextEffectsLocalized;
        [Tooltip ("Материалы частиц (осколков) фишек")]
        public Material[] partMaterials;

        /// <summary>
        /// This field is private and not marked SerializeField, so Unity does not save it. It stays
        /// null until SetSpriteEffectContainer runs, and TextEffectSpriteeFromType throws before
        /// that.
        /// </summary>
        TextEffectContainer spritesTextEffectsCurrent;

        public Sprite dropSpriteFromType(SimpleMarkType type)
        {
            return spriteDrops[(int)type];
        }

        public Sprite OrderSpriteFromType(SimpleMarkType type)
        {
            return orderSprites[(int)type];
        }

        /// <summary>
        /// The checks run in a fixed order: a RenriLia extra type wins first, then SubMark, then
        /// ice, then bubble, then the base type. For example, an iced RenriLia mark shows the
        /// RenriLia sprite.
        /// </summary>
        public Sprite SpriteFromType(
            SimpleMarkType type,
            ExtraMarkType extraType = ExtraMarkType.None,
            bool SubMark = false, 
            int variation = 0, 
            bool isIce = false, 
            bool isBubble = false)
        {
            // RenriLia overrides every other argument.
            if(extraType == ExtraMarkType.RenriLia)
            {
                return spriteRenriLia;
            }
            
            // Only Yogurt, Waffle and Honey have a sub-mark sprite; any other type returns null
            // here even if ice or bubble is set.
            if (SubMark)
            {
                switch (type)
                {
                    case SimpleMarkType.Yogurt:
                        return spriteSubYogurt;
                    case SimpleMarkType.Waffle:
                        return spriteSubWaffle;
                    case SimpleMarkType.Honey:
                        return spriteSubHoney;
                    default:
                        return null;
                }
            }
            
            // Ice and bubble sprites ignore extraType and variation, and ice wins when both flags
            // are set.
            if (isIce)
            {
                return spritesInIce[(int)type];
            }
            
            if (isBubble)
            {
                return spritesInBubble[(int)type];
            }

            // Waffle and Honey give the same sprites as in the SubMark path, and only Fodder and
            // Box use variation. Types not listed return null.
            switch (type)
            {
                case SimpleMarkType.Brocolli:
                    return spriteBrocolli[(int)extraType];
                case SimpleMarkType.Meat:
                    return spriteMeat[(int)extraType];
                case SimpleMarkType.Cheese:
                    return spriteCheese[(int)extraType];
                case SimpleMarkType.Raspberry:
                    return spriteRaspberry[(int)extraType];
                case SimpleMarkType.Yogurt:
                    return spriteYogurt[(int)extraType];
                case SimpleMarkType.Milk:
                    return spriteMilk[(int)extraType];
                case SimpleMarkType.Fish:
                    return spriteFish[(int)extraType];
                case SimpleMarkType.Mushroom:
                    return spriteMushroom[(int)extraType];
                case SimpleMarkType.LightBox:
                    return spriteLBox;
                case SimpleMarkType.Waffle:
                    return spriteSubWaffle;
                case SimpleMarkType.Honey:
                    return spriteSubHoney;
                case SimpleMarkType.Fodder:
                    return spritesFodder[variation];
                case SimpleMarkType.Box:
                    return spritesBox[variation];
                case SimpleMarkType.TimeMark:
                    return spriteTimeMark;                
                case SimpleMarkType.Cake:
                    return spritesCake[0];
                default:
                    return null;
            }
        }

        /// <summary>
        /// Must be called before any text-effect lookup, with an index inside
        /// spritesTextEffectsLocalized.
        /// </summary>
        public void SetSpriteEffectContainer(int languageIndex)
        {
            this.spritesTextEffectsCurrent = spritesTextEffectsLocalized[languageIndex];
        }

        public Sprite TextEffectSpriteeFromType(TextEffectType textEffectType)
        {
            return spritesTextEffectsCurrent.TextEffectSpriteeFromType(textEffectType);
        }
    }
}
