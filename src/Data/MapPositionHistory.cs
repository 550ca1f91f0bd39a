/*
 * Keeps the world map's scroll position and zoom across scene loads, using static fields and the
 * PlayerPrefs keys "LastMapPositionX", "LastMapPositionY" and "LastMapScale". Awake caches the map
 * and scaler transforms from MapReferences, and the static methods depend on that cache. Start
 * restores the saved view unless a one-shot "LastMapPositionZ" marker is present. A frame later it
 * either shows the next-city panel or centres the map on the next level and presses that level's
 * button.
 */
using System.Collections;
using RenriLia.Game.Levels;
using RenriLia.Miscellaneous;
using UnityEngine;
using UnityEngine.UI;

namespace RenriLia.Data
{
    public class MapPositionHistory : MonoBehaviour
    {
        private static Vector3 lastMapPosition;
        private static float lastMapScale;
        private static RectTransform mapTransform;
        private static RectTransform mapScalerTransform;

        private void Awake()
        {
            mapTransform = MapReferences.instance.map.GetComponent<RectTransform>();
            mapScalerTransform = MapReferences.instance.MapScalerTransform;
        }

        private IEnumerator Start()
        {
            // The marker key skips restoring the saved view once and is consumed here.
            if (PlayerPrefs.HasKey("LastMapPositionZ"))
            {
                PlayerPrefs.DeleteKey("LastMapPositionZ");
            }
            else
            {
                LoadAndApplyMapPosition();
            }

            // The level buttons wire their clicks in their own Start, so the next level is opened
            // a frame later. A newly opened city is shown instead, as its first level is on its map.
            yield return null;
            if (SerializeManager.nextCityOpened)
            {
                SerializeManager.nextCityOpened = false;
                // Clearing both flags stops the immediate next-level opening from also running for
                // the new city.
                SerializeManager.immediatelyOpenNext = false;
                MapReferences.instance.nextCityPanel.SetActive(true);
            }
            else if (SerializeManager.immediatelyOpenNext)
            {
                SerializeManager.immediatelyOpenNext = false;
                // After a replayed last level of an older city the next level is on another map.
                MapLevel nextLevel = LevelObjects.GetMapLevel(SerializeManager.NextLevelIndexes[0]);
                if (nextLevel != null)
                {
                    MoveMapToNextLevelPosition();
                    nextLevel.GetComponent<Button>().onClick.Invoke();
                }
            }
        }

        /// <summary>
        /// With a last-level reference set, the map is centred on that level. The level's anchored
        /// position is negated and scaled by the map's x scale, so a level at (200, -300) at scale
        /// 2 gives (-400, 600). Otherwise the current map offset is kept. The scale is read from
        /// the scaler transform.
        /// </summary>
        public static void SaveLastMapPosition()
        {
            if (MapReferences.instance.lastLevelRectTransform != null)
            {
                lastMapPosition = -1f * MapReferences.instance.mapRectTransform.localScale.x *
                                  MapReferences.instance.lastLevelRectTransform.anchoredPosition;
            }
            else
            {
                lastMapPosition = mapTransform.anchoredPosition;
            }
            lastMapScale = mapScalerTransform.localScale.x;
            PlayerPrefs.SetFloat("LastMapPositionX", lastMapPosition.x);
            PlayerPrefs.SetFloat("LastMapPositionY", lastMapPosition.y);
            PlayerPrefs.SetFloat("LastMapScale", lastMapScale);
        }

        /// <summary>
        /// Uses the same negate-and-scale centring for the first entry of NextLevelIndexes, then
        /// calls pinchZoom.ClampLinits on the new position.
        /// </summary>
        public static void MoveMapToNextLevelPosition()
        {
            mapTransform.anchoredPosition =
                -1f * MapReferences.instance.mapRectTransform.localScale.x *
                LevelObjects.GetMapLevel(SerializeManager.NextLevelIndexes[0])
                            .GetComponent<RectTransform>().anchoredPosition;
            MapReferences.instance.pinchZoom.ClampLinits();
        }

        public static void MoveMapToLastOpenedLevelPosition()
        {
            mapTransform.anchoredPosition = -1f * MapReferences.instance.mapRectTransform.localScale.x *
                                            LevelObjects.GetLastOpenedMapLevel().GetComponent<RectTransform>()
                                                        .anchoredPosition;
            MapReferences.instance.pinchZoom.ClampLinits();
        }

        /// <summary>
        /// Position and scale are restored independently, and only the X key is checked before
        /// reading both coordinates. With no saved keys, the map keeps its scene layout.
        /// </summary>
        public static void LoadAndApplyMapPosition()
        {
            if (PlayerPrefs.HasKey("LastMapPositionX"))
            {
                Vector3 anchoredPosition = new Vector3(PlayerPrefs.GetFloat("LastMapPositionX"),
                                                       PlayerPrefs.GetFloat("LastMapPositionY"));
                mapTransform.anchoredPosition = anchoredPosition;
            }

            if (PlayerPrefs.HasKey("LastMapScale"))
            {
                float savedScale = PlayerPrefs.GetFloat("LastMapScale");
                // Applies the saved factor to both axes so the zoom stays uniform.
                mapScalerTransform.localScale = new Vector2(savedScale, savedScale);
            }
        }
    }
}
