/*
 * A clickable map button for one level. On Start it finds its child text, icon and star images by
 * object name, wires its click listeners, and refreshes its look through CheckActive. CheckActive
 * reads saved progress to decide whether the level is open, how many stars show and which icon to
 * use, and makes the button clickable only when the level is open. A click fills the pre-level
 * panel with this level and points the shared play button at LoadLevel. LoadLevel either offers to
 * restore lives when none are left, or sends analytics, saves the map position and loads the
 * loading scene with this level's indexes.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using RenriLia.Data;
using RenriLia.Debug;
using RenriLia.Game;
using RenriLia.Graphics;
using RenriLia.Interface;

using UnityEngine.UI;
using RenriLia.Miscellaneous.Attributes;
using RenriLia.Services;
using static RenriLia.Services.AnalyticsParameters;
using RenriLia.Sounds;

namespace RenriLia.Game.Levels
{
    public class MapLevel : MonoBehaviour
    {
        public int levelIndex;
        public int[] nextLevels;
        public LevelModeType mode;
        [BitMask(typeof(LevelMechanicType))]
        public LevelMechanicType usingMechanics;
        public bool isFinal;
        public bool IsBonusCityLevel;
        
        private Image[] mapLevelStars;
        private Text levelIndexText;

        private Image selfImage;
        private Button selfButton;

        private Text textLevelText;

        bool isActive { get; set; }

        void Start()
        {
            selfButton = GetComponent<Button>();
            // Passing true includes inactive children; First throws if no child text has this
            // exact name.
            levelIndexText = GetComponentsInChildren<Text>(true).First(s => s.name == "LevelIndexText");
            var imagesInChildren = GetComponentsInChildren<Image>(true);
            selfImage = imagesInChildren.First(s => s.gameObject.name == "SpriteLevel");
            // The order matters: CheckActive shows entry 0, 1 and 2 for star counts above 0, 1 and
            // 2.
            mapLevelStars = new[] { imagesInChildren.First(s => s.gameObject.name == "Star1"), 
                imagesInChildren.First(s => s.gameObject.name == "Star2"), 
                imagesInChildren.First(s => s.gameObject.name == "Star3") };
            selfButton.onClick.AddListener(OnMapLevelClick);
            selfButton.onClick.AddListener(() => { MapReferences.instance.preLevelPanel.SetActive(true); });
            foreach (var t in MapReferences.instance.buttonToControlNotOpened)
                selfButton.onClick.AddListener(() => { t.ChangeStateIfShowState(); }); 

            // Looks for the "TextLevel" label among texts under the play button's parent; if no
            // text has that name, textLevelText stays null.
            Text[] playPanelTexts = MapReferences.instance.playButton.transform.parent.GetComponentsInChildren<Text>(true);
            for (int i = 0; i < playPanelTexts.Length; i++)
                if (playPanelTexts[i].name == "TextLevel")
                {
                    textLevelText = playPanelTexts[i];
                    break;
                }
            // isActive starts false, so the first Start always runs CheckActive.
            if (!isActive)
                CheckActive();
        }

        public void ButtonClickSound()
        {
            if (isActive)
                SoundSystem.instance.PlaySound(Sound.ButtonClick);
        }

        public void CheckActive()
        {
            // Indexes above 1000 show only their last two digits, e.g. 1105 shows "5" and 1023
            // shows "23"; 1000 itself is shown in full.
            levelIndexText.text = levelIndex > 1000 ? (levelIndex % 100).ToString() : levelIndex.ToString();

            // The level counts as open if save data marks it open, or if debug test mode lists its
            // index. isActive is only ever set to true here and never back to false.
            if (SerializeManager.LevelIsOpen(levelIndex) || (DebugControlled.settings.testLevelOn && DebugControlled.settings.testLevelIndexes.Contains(levelIndex)))
            {
                isActive = true;
            }

            // For example, 2 stars shows Star1 and Star2 and hides Star3.
            var stars = SerializeManager.GetStarsCountFromHistory(levelIndex);
            mapLevelStars[0].enabled = stars > 0;
            mapLevelStars[1].enabled = stars > 1;
            mapLevelStars[2].enabled = stars > 2;

            var isCompleted = SerializeManager.ContainsHistory(levelIndex, true);
            // The icon depends on the level mode, whether the level is open and whether it has a
            // completed history entry.
            selfImage.sprite = MapReferences.instance.MapLevelIconSettings.GetIcon(mode, 
	            isActive, isCompleted);
            selfButton.interactable = isActive;
        }

        void LoadLevel()
        {
            // With zero lives the level is not loaded: a lives purchase offer opens and the
            // pre-level panel closes.
            if (LifeController.LifesCount == 0)
            {
                MapReferences.instance.buyProposalPanel.Initialize(RewardType.RestoreLifes, BonusType.None);
                MapReferences.instance.preLevelPanel.GetComponent<PanelControler>().DisappearAndDisable();
                return;
            }
            // Replaying an already completed level is logged only when the debug settings enable
            // event logging.
            if (DebugControlled.settings.enableLogEvents && SerializeManager.ContainsHistory(levelIndex, true))
            {
                FirebaseSystem.instance.LogEvent(AnalyticsEventType.StartCompletedLevel,
                    new StartCompletedLevelParameter(levelIndex, SerializeManager.GetLastOpenedIndex()).ToArray());
            }
            if (DebugControlled.settings.enableAppMetricaEvents)
            {
                AppMetricaAnalyticsSystem.instance.SendStartLevelAppMetricaEvent(levelIndex);
            }
            
            SoundSystem.instance.StopMusic();
            SoundSystem.instance.PlaySoundUnscaled(Sound.OpenLevel);
            // The map position is saved before the scene change, while the map still exists.
            MapPositionHistory.SaveLastMapPosition();
            // The level index, follow-up levels and flags are handed to MainMenu before the
            // loading scene replaces the map.
            MainMenu.instance.SetLevelIndexes(levelIndex, nextLevels, isFinal, IsBonusCityLevel);
            MainMenu.instance.LoadScene("LevelLoading");
        }

        void OnMapLevelClick()
        {
	        MapReferences.instance.preLevelPanelComponent.Initialize(this);
            MapReferences.instance.lastLevelRectTransform = gameObject.GetComponent<RectTransform>();
            // The play button is shared by all map levels, so removing old listeners makes it load
            // only the level clicked last.
            MapReferences.instance.playButton.onClick.RemoveAllListeners();
            MapReferences.instance.playButton.onClick.AddListener(LoadLevel);
        }
        
        public void AutoSize(AnimationCurve curve)
        {
            // The map scale is clamped to the zoom range and then normalised, e.g. with MinScale 1
            // and MaxScale 3 a scale of 2 gives (2 - 1) / 2 = 0.5 as the curve input.
            var mapCurrentScale = Mathf.Clamp(MapReferences.instance.MapScalerTransform.localScale.x, PinchZoom.MinScale, PinchZoom.MaxScale);
            var scaleSpread = PinchZoom.MaxScale - PinchZoom.MinScale;
            var zoomCoefficientFromSliderController = (mapCurrentScale - PinchZoom.MinScale) / scaleSpread;
            var safeZoomCoefficient = Mathf.Clamp01(zoomCoefficientFromSliderController);
            var sizeCoefficient = curve.Evaluate(safeZoomCoefficient);
            // The curve output becomes the uniform X and Y scale, and Z stays 1.
            transform.localScale = new Vector3(sizeCoefficient, sizeCoefficient, 1);
        }
    }
}
