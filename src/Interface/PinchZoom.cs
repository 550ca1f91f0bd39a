/*
 * Pinch gestures and zoom buttons scale the map's scaler transform, and the map is then shifted so
 * it stays inside the scroll area. While two fingers are down, Update turns scrolling off and
 * MakeZoom sets the scale at once, which may go past [minScale, maxScale] up to the extra limits.
 * When every finger lifts, SmoothZoomCoroutine eases toward aimLocalScale and, if that target is
 * out of range, eases back to the nearest limit. After every scale change the level markers are
 * resized and ClampLinits runs. isZooming keeps more than one easing coroutine from running at a
 * time.
 */
using RenriLia.Data;
using RenriLia.Miscellaneous;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace RenriLia.Interface
{
    public class PinchZoom : MonoBehaviour
    {
        [SerializeField]
        private ScrollRect mapScrollRect;

        private RectTransform mapScaler;
        private GameObject mapObject;

        [SerializeField]
        private Transform scrollCorner1;
        [SerializeField]
        private Transform scrollCorner2;
        [SerializeField]
        private Transform mapCorner1;
        [SerializeField]
        private Transform mapCorner2;

        [SerializeField]
        private float threshold = 0.1f;

        [SerializeField]
        private float minScale;
        [SerializeField]
        private float maxScale;

        [SerializeField]
        private float minExtraScale;
        [SerializeField]
        private float maxExtraScale;

        [Range(0.01f, 1f)]
        public float scaleSensitivity;

        [SerializeField]
        private float buttonStepZoom = 50f;

        /// <summary>
        /// Turns pixels of finger spread into scale; see GetAimScale for a worked number.
        /// </summary>
        private float scaleStep = 0.005f;

        /// <summary>
        /// Multiplied by scaleSensitivity, this gives the largest scale change per frame while
        /// easing.
        /// </summary>
        private float smoothScaleStep = 0.06f;

        /// <summary>
        /// Stays zero until the first zoom, and Update reads zero as "nothing to settle".
        /// </summary>
        private Vector3 aimLocalScale = Vector3.zero;

        /// <summary>
        /// Static copies of the inspector limits, set in Awake.
        /// </summary>
        public static float MinScale;
        public static float MaxScale;

        private bool isZooming;
        private bool zoomIsEnded;
        private bool scrollActive = true;

        private void Awake()
        {
            mapObject = MapReferences.instance.map;
            mapScaler = MapReferences.instance.MapScalerTransform;
            MinScale = minScale;
            MaxScale = maxScale;
        }

        private void Start()
        {
            ClampLinits();
        }

        private void Update()
        {
            if (Input.touchCount >= 2)
            {
                SetScrollActive(false);

                // With three or more touches, scrolling is off but no zoom is made.
                if (Input.touchCount != 2) return;

                if (EventSystem.current.currentSelectedGameObject == mapObject)
                {
                    Touch touchZero = Input.touches[0];
                    Touch touchOne = Input.touches[1];

                    // The previous frame's positions are rebuilt by subtracting each touch's
                    // movement since the last frame.
                    Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
                    Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

                    float currDistance = (touchZero.position - touchOne.position).magnitude;
                    float prevDistance = (touchZeroPrevPos - touchOnePrevPos).magnitude;

                    // Positive when the fingers spread apart (zoom in) and negative when they
                    // pinch together.
                    float deltaDistance = currDistance - prevDistance;

                    if (Mathf.Abs(deltaDistance) > threshold)
                    {
                        MakeZoom(deltaDistance);
                    }
                }
            }
            else
            {
                // Runs only once all fingers are up after a pinch, so lifting one finger of two
                // leaves scrolling off.
                if (scrollActive == false && Input.touchCount == 0)
                {
                    if (!isZooming && aimLocalScale != Vector3.zero)
                    {
                        StartCoroutine(SmoothZoomCoroutine());
                    }

                        SetScrollActive(true);
                }
            }
        }

        private IEnumerator SmoothZoomCoroutine()
        {
            isZooming = true;
            zoomIsEnded = false;

            while (!zoomIsEnded)
            {
                // Reads aimLocalScale every frame, so a button press during easing changes the
                // target mid-way. It compares x only; with sensitivity 0.5 the step is 0.03 per
                // frame, and the loop stops within 0.01 of the target.
                while (Mathf.Abs(mapScaler.localScale.x - aimLocalScale.x) > 0.01f)
                {
                    mapScaler.localScale = Vector3.MoveTowards(mapScaler.localScale, aimLocalScale,
                        scaleSensitivity * smoothScaleStep);

                    LevelObjects.AutoSizeAllLevels(MapReferences.instance.mapLevelSizeCurve);
                    ClampLinits();

                    yield return null;
                }

                // The rubber-band step: with maxScale 2 and a pinch to 2.4, the target becomes 2
                // and the outer loop eases back down.
                if (aimLocalScale.x > maxScale || aimLocalScale.x < minScale)
                {
                    aimLocalScale.x = aimLocalScale.y = Mathf.Clamp(aimLocalScale.x, minScale, maxScale);
                }
                else
                {
                    zoomIsEnded = true;
                }
            }

            isZooming = false;
        }

        private Vector3 GetAimScale(float deltaDistance)
        {
            // For example, sensitivity 0.5 × 0.005 × 40 px = 0.1, so scale 1.0 becomes 1.1 before
            // clamping to the extra limits.
            float deltaScale = scaleSensitivity * scaleStep * deltaDistance;
            float value = Mathf.Clamp(mapScaler.localScale.x + deltaScale, minExtraScale, maxExtraScale);
            return new Vector3(value, value);
        }

        public void MakeSmallZoom(bool zoom)
        {
            // A button press acts like a 50 px pinch: 0.5 × 0.005 × 50 = 0.125 of scale.
            float delta = zoom ? buttonStepZoom : -buttonStepZoom;
            aimLocalScale = GetAimScale(delta);

            if (!isZooming) StartCoroutine(SmoothZoomCoroutine());
        }

        private void MakeZoom(float deltaDistance)
        {
            Vector3 scale = GetAimScale(deltaDistance);
            mapScaler.localScale = scale;

            LevelObjects.AutoSizeAllLevels(MapReferences.instance.mapLevelSizeCurve);
            ClampLinits();
            // Recorded so the release in Update can settle from this scale.
            aimLocalScale = scale;
        }

        private void SetScrollActive(bool value)
        {
            scrollActive = value;
            mapScrollRect.horizontal = value;
            mapScrollRect.vertical = value;
        }

        public void ClampLinits()
        {
            // Each check moves the map by its overshoot d. For example, mapCorner1.x of 90 against
            // scrollCorner1.x of 100 gives d = -10 and moves the map 10 right. Each later check
            // reads the positions left by the earlier shift, so when both bounds on an axis are
            // broken, the later check sets the final position.
            var d = mapCorner1.position.x - scrollCorner1.position.x;

            if (d < 0)
                mapObject.transform.position = new Vector2(mapObject.transform.position.x - d,
                    mapObject.transform.position.y);

            d = mapCorner2.position.x - scrollCorner2.position.x;

            if (d > 0)
                mapObject.transform.position = new Vector2(mapObject.transform.position.x - d,
                    mapObject.transform.position.y);

            // The y checks keep mapCorner2 from going below scrollCorner2 and mapCorner1 from
            // going above scrollCorner1.
            d = mapCorner2.position.y - scrollCorner2.position.y;

            if (d < 0)
                mapObject.transform.position = new Vector2(mapObject.transform.position.x,
                    mapObject.transform.position.y - d);

            d = mapCorner1.position.y - scrollCorner1.position.y;

            if (d > 0)
                mapObject.transform.position = new Vector2(mapObject.transform.position.x,
                    mapObject.transform.position.y - d);
        }
    }
}
