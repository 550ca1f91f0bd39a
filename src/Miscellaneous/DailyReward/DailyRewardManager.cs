using UnityEngine;

namespace RenriLia.Miscellaneous.DailyReward
{
    public class DailyRewardManager : MonoBehaviour //управляющий класс взятия наград. Отвечает за визуализацию и засчитывание награды
    
    {
        /// <summary>
        /// Забрать награду
        /// </summary>
        public void GetReward()
        {
            // Passes true to GetNextReward, the same call the day button makes.
            DailyRewardSystem.instance.GetNextReward(true);
        }
    }
}
