/*
 * Adds a configured count of one bonus type through BonusManager when the object starts, then
 * refreshes the game scene counters.
 */
using UnityEngine;
using RenriLia.Services;

namespace RenriLia.Game.Bonuses
{
    public class GiveBonus : MonoBehaviour
    {
        [SerializeField]
        private BonusType type;
        [SerializeField]
        private int count;
        [SerializeField]
        private bool onlyFirstTime;
        [SerializeField]
        private string playerPrefsParamName;

        /// <summary>
        /// Grants the bonus: with onlyFirstTime once per PlayerPrefs key, without it every time.
        /// </summary>
        void Start()
        {
            if(!onlyFirstTime || !PlayerPrefs.HasKey(this.playerPrefsParamName))
            {
                RenriLia.Game.Bonuses.BonusManager.Add(this.type, this.count);
                BonusManager.RefreshCountersGameSceneStatic();

                // The key is written only after the grant, and only HasKey is checked on later
                // starts, so the stored value itself never matters.
                if (this.onlyFirstTime)
                    PlayerPrefs.SetInt(this.playerPrefsParamName, 1);
            }
        }
    }
}
