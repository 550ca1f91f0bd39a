/*
 * Exposes two parameterless methods that unlock the cloud-dissolve achievement and open the
 * platform achievements UI, logging an analytics event first when the debug setting enables it.
 */
using UnityEngine.SocialPlatforms;
using RenriLia.Debug;
using RenriLia.Game;
using UnityEngine;

namespace RenriLia.Services
{
    public class AchievementsManager : MonoBehaviour
    {
        public void RegisterCloudTap()
        {
            AchievementsSystem.instance.OpenAchievement(AchievementType.CloudDissolve);
        }

        public void OpenPlayServicesUI()
        {
            if (DebugControlled.settings.enableLogEvents)
            {
                FirebaseSystem.instance.LogEvent(AnalyticsEventType.OpenAchievementsPanel);
            }

            Social.ShowAchievementsUI();
        }
    }
}
