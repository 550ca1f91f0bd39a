/*
 * Sets device-wide rendering limits on Awake. Smaller screens get lower texture resolution: a
 * width of 480 gives masterTextureLimit 1, or half-size textures. Frames are capped at 30, and
 * sleep is blocked if CommonSettings asks.
 */
using UnityEngine;

namespace RenriLia.Data
{
    public class GameSetup : MonoBehaviour
    {
        private void Awake()
        {
            if (Screen.width <= 360)
            {
                QualitySettings.masterTextureLimit = 2;
            }
            else if (Screen.width <= 540)
            {
                QualitySettings.masterTextureLimit = 1;
            }
            else
            {
                QualitySettings.masterTextureLimit = 0;
            }
            Application.targetFrameRate = 30;

            // Needs DataManager.instance already set, so DataManager must wake before this.
            if (DataManager.instance.commonSettings.blockSleep)
            {
                Screen.sleepTimeout = SleepTimeout.NeverSleep;
            }
        }
    }
}
