/*
 * Counts presses on its Button. On reaching the set count, it saves a "cheatsWereUsed" flag and
 * either shows the debug UI or grants coins, a card for each super cat type from 1 up, and all
 * unlocks.
 */
using RenriLia.Data;
using RenriLia.Game;
using RenriLia.Services;
using RenriLia.Debug;
using RenriLia.Miscellaneous.SuperCats;
using UnityEngine;
using UnityEngine.UI;

namespace RenriLia.Miscellaneous
{
    [RequireComponent(typeof(Button))]
    public class CheatButton : MonoBehaviour
    {
        [SerializeField] private int cheatCounter = 5;
        [SerializeField] private bool isUltraCheat;
        private int counter;
        private Button thisButton;

        private void Awake()
        {
            thisButton = GetComponent<Button>();
            thisButton.onClick.AddListener(AddCounter);
        }

        private void OnDestroy()
        {
            thisButton.onClick.RemoveListener(AddCounter);
        }

        public void AddCounter()
        {
            // The counter is compared before it is incremented, so with cheatCounter at 5 the
            // sixth press triggers, and later presses never match again.
            if (counter++ == cheatCounter)
            {
                PlayerPrefs.SetInt("cheatsWereUsed", 1);
                if (isUltraCheat)
                {
                    UltraCheat();
                }
                else
                {
                    DebugControlled.ShowDebugUI();
                }

                
            }
        }

        private void UltraCheat()
        {
            CoinsManager.Add(500, false);            
            // Starts at 1, skipping the enum's first value. The index is cast back to
            // SuperCatType, so this relies on the enum values running from 0 with no gaps.
            for (int i = 1, count = System.Enum.GetValues(typeof(SuperCatType)).Length; i < count; i++)
            {
                SuperCatSystem.instance.AddSuperCatCard((SuperCatType) i, 1, true);
            }
            SerializeManager.UnlockAllStatic();
        }
    }
}
