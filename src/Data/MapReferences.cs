/*
 * Scene-level holder of map UI references that other scripts reach through the static instance
 * property. The getter first uses a cached reference, then searches the scene. If none is found,
 * it creates an empty GameObject with a new MapReferences whose fields are all unassigned.
 */
using UnityEngine;
using UnityEngine.UI;
using RenriLia.Graphics;
using RenriLia.Interface;
using RenriLia.Services;

namespace RenriLia.Data
{
    public class MapReferences : MonoBehaviour
    {
        public GameObject preLevelPanel;
        public PreLevelPanel preLevelPanelComponent;
        public GameObject nextCityPanel;
        public Button playButton;
        public GameObject canvas;
        public GameObject map;
        public ButtonAnimationManager[] buttonToControlNotOpened;
        public RectTransform MapScalerTransform;
        public RectTransform mapRectTransform;
        public RectTransform lastLevelRectTransform;
        public PinchZoom pinchZoom;
        public AdFish adFish;
        public AnimationCurve mapLevelSizeCurve;
        public GameObject debugUI;
        public LeftCat leftCat;
        public CoinsManager coinsManager;
        public BuyProposalPanel buyProposalPanel;
        public MapLevelIconSettings MapLevelIconSettings;
        /// <summary>
        /// Cached by the instance getter and dropped in OnApplicationQuit.
        /// </summary>
        private static MapReferences s_Instance;

        public static MapReferences instance
        {
            get
            {
                if (s_Instance == null)
                {
                    s_Instance = FindObjectOfType(typeof(MapReferences)) as MapReferences;
                }
                if (s_Instance == null)
                {
                    var container = new GameObject("MapReferences");
                    s_Instance = container.AddComponent(typeof(MapReferences)) as MapReferences;
                }
                return s_Instance;
            }
        }

        private void OnApplicationQuit()
        {
            s_Instance = null;
        }
    }
}
