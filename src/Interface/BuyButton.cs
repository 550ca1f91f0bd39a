/*
 * Base class for buy buttons. On Awake, it routes the button's click to Confirm, which subclasses
 * override, and reads the count and cost. CollectSettings takes both values from the assigned item
 * settings and writes them into child texts named TextCountToBuy and TextCost. Without settings,
 * it parses the values from those texts instead. Buy here only plays the purchase sound, for
 * subclasses to build on.
 */
using RenriLia.Data.Serializable;
using RenriLia.Sounds;
using UnityEngine;
using UnityEngine.UI;

namespace RenriLia.Interface
{
    public class BuyButton : HideableButton
    {
        protected int countToBuy;
        protected int costToBuy;

        [SerializeField] public ConsumableItemSettings consumableItemSettings;



        protected override void Awake()
        {
            base.Awake();
            
            selfButton.onClick.AddListener(Confirm);

            // Runs once at Awake. Callers that swap consumableItemSettings later must call
            // CollectSettings again to refresh the count, cost and labels.
            CollectSettings();
        }

        public void CollectSettings()
        {
            if (consumableItemSettings)
            {
                countToBuy = consumableItemSettings.Count;
                costToBuy = consumableItemSettings.Cost;
            }

            var textes = GetComponentsInChildren<Text>();

            for (int i = 0; i < textes.Length; i++)
            {
                if (textes[i].name == "TextCountToBuy")
                {
                    if (consumableItemSettings)
                    {
                        textes[i].text = consumableItemSettings.Count.ToString();
                    }
                    else
                    {
                        countToBuy = int.Parse(textes[i].text);
                    }
                }
                
                if (textes[i].name == "TextCost")
                {
                    if (consumableItemSettings)
                    {
                        textes[i].text = consumableItemSettings.Cost.ToString("N0");
                    }
                    else
                    {
                        // int.Parse throws on text it cannot read. Without settings, each label
                        // must therefore hold a plain integer such as "1000"; a grouped value like
                        // the "N0" format writes would fail.
                        costToBuy = int.Parse(textes[i].text);
                    }
                }
            }
        }

        protected virtual void Confirm()
        {
            
        }
        
        protected virtual void Buy()
        {
            SoundSystem.instance.PlaySoundUnscaled(Sound.ItemBuy);
        }

        /// <summary>
        /// Negative counts are ignored and the previous value is kept. Zero is accepted, and
        /// BonusBuyButton then grants no bonus.
        /// </summary>
        public void SetCountToBuy(int count)
        {
            if (count >= 0)
            {
                countToBuy = count;
            }
        }
        
        public void ClickSound()
        {
            // Plays the click sound when the button is interactable and the not-allowed sound
            // otherwise.
            if (selfButton.interactable)
            {
                SoundSystem.instance.PlaySound(Sound.ButtonClick);
            }
            else
            {
                SoundSystem.instance.PlaySound(Sound.NotAllow);
            }
        }
    }
}
