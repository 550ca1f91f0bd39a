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
        /// Grants the bonus once per PlayerPrefs key. When onlyFirstTime is false, nothing is
        /// granted at all.
        /// </summary>
        void Start()
        {
            if(onlyFirstTime)
                if(!PlayerPrefs.HasKey(this.playerPrefsParamName))
                {
                    RenriLia.Game.Bonuses.BonusManager.Add(this.type, this.count);
                    BonusManager.RefreshCountersGameSceneStatic();

                    if (this.onlyFirstTime)
                        PlayerPrefs.SetInt(this.playerPrefsParamName, 1);
                }
        }
    }
}
