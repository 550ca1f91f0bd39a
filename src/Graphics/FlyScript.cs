/*
 * Moves this object along a randomised cubic Bezier curve toward a target point, then hands the
 * object to a callback and deactivates it. Awake caches the components and copies the flight
 * tuning from DataManager's common settings into static fields, so all instances share whatever
 * values were loaded last. FlyTo takes one of two paths. If the sprite is hidden, it waits half a
 * second of real time without moving. Otherwise it sets the sprite for the mark type and runs
 * FlyVisible. FlyVisible builds two random control points and advances the curve parameter every
 * frame using unscaled time.
 */
using System.Collections;
using RenriLia.Data;
using RenriLia.Game;
using RenriLia.Graphics;
using UnityEngine;

namespace RenriLia.Graphics
{
    public class FlyScript : MonoBehaviour
    {
        /// <summary>
        /// Static, so every instance reads the same values, and each Awake overwrites them.
        /// </summary>
        private static float forwardSpeed;
        private static float deviationForceP1;
        private static float deviationForceP2;
        private static float stepSize;
        private static float forwardSpeedDelta;

        private TrailRenderer trailRenderer;
        private SpriteRenderer spriteRenderer;
        private Transform thisTransform;

        private void Awake()
        {
            trailRenderer = GetComponent<TrailRenderer>();
            Initialize();
        }

        private void Initialize()
        {
            thisTransform = transform;
            forwardSpeed = DataManager.instance.commonSettings.flyingFoodForwardSpeed;
            deviationForceP1 = DataManager.instance.commonSettings.flyingFoodDeviationForceP1;
            deviationForceP2 = DataManager.instance.commonSettings.flyingFoodDeviationForceP2;
            stepSize = DataManager.instance.commonSettings.flyingFoodStepSize;
            forwardSpeedDelta = DataManager.instance.commonSettings.flyingFoodForwardSpeedDelta;

            spriteRenderer = gameObject.GetComponentInChildren<SpriteRenderer>();
        }

        public IEnumerator FlyTo(Vector3 aimPosition, SimpleMarkType type, bool showSprite, System.Action<GameObject, SimpleMarkType> actionAfterFly)
        {
            var startPos = thisTransform.position;

            if (!showSprite)
            {
                spriteRenderer.enabled = false;
                // In the hidden path the object does not move; it only waits before the callback
                // fires.
                yield return new WaitForSecondsRealtime(0.5f);
            }
            else
            {
                spriteRenderer.sprite = SpritesManager.dropSpriteFromType(type);
                yield return StartCoroutine(FlyVisible(startPos, aimPosition));
            }

            actionAfterFly(gameObject, type);
            gameObject.SetActive(false);
            // Re-enables the renderer after deactivation, so the next FlyTo on this object starts
            // with the sprite visible.
            spriteRenderer.enabled = true;
        }

        private IEnumerator FlyVisible(Vector3 startPos, Vector3 aimPosition)
        {
            var t = 0f;
            // Picks a per-flight speed in the range forwardSpeed to forwardSpeed +
            // forwardSpeedDelta.
            var currentSpeed = forwardSpeed + Random.Range(0f, forwardSpeedDelta);
            var speedStep = currentSpeed * stepSize;
            // The first control point sits near the start and is pushed at least 0.5 away on each
            // axis. The second sits near the target, with 0.25 always added to y whatever the sign
            // of the random offset, and x left as drawn.
            var p1 = CalculateP(startPos, deviationForceP1, 0.5f, 0.5f);
            var p2 = CalculateP(aimPosition, deviationForceP2, 0, 0.25f, true);

            while (Vector3.Distance(thisTransform.position, aimPosition) > 0.001f)
            {
                currentSpeed += speedStep;
                currentSpeed *= Time.unscaledDeltaTime;

                // The step is in curve-parameter units, not world units. MoveTowards clamps t at
                // 1, where the curve returns aimPosition exactly, so the distance check ends the
                // loop.
                t = Mathf.MoveTowards(t, 1, currentSpeed);
                Vector3 nextPos = CalculateBezierPoint(t, startPos, p1, p2, aimPosition);

                // The rotation is taken before the move, so it faces from the current position
                // toward the next one.
                thisTransform.rotation = LookAtQuaternion(nextPos);
                thisTransform.position = nextPos;
                yield return null;
            }
        }

        /// <summary>
        /// Returns a Z-axis rotation that points the local +X axis at the target; for example, a
        /// difference of (0, 1) gives 90 degrees.
        /// </summary>
        private Quaternion LookAtQuaternion(Vector3 aimPosition)
        {
            Vector3 different = aimPosition - thisTransform.position;
            float angle = Mathf.Atan2(different.y, different.x) * Mathf.Rad2Deg;
            return Quaternion.AngleAxis(angle, Vector3.forward);
        }

        /// <summary>
        /// Offsets p by a random point inside a circle of radius devForce and enforces minimum
        /// magnitudes. For example, random (0.2, -0.1) with minimums 0.5 and 0.5 gives (0.7, -0.6).
        /// With OnlyAddY and a y minimum of 0.25, y becomes -0.1 + 0.25 = 0.15.
        /// </summary>
        private Vector3 CalculateP(Vector3 p, float devForce, float AddMinValuesX = 0, float AddMinValuesY = 0, bool OnlyAddY = false)
        {
            Vector2 random = Random.insideUnitCircle * devForce;

            if (AddMinValuesX > 0)
            {
                random.x += random.x > 0 ? AddMinValuesX : -AddMinValuesX;
            }
            if (AddMinValuesY > 0)
            {
                random.y += random.y > 0 ? AddMinValuesY : OnlyAddY ? AddMinValuesY : -AddMinValuesY;
            }
            
            Vector3 offset = new Vector3(random.x, random.y, 0);
            return offset + p;
        }

        /// <summary>
        /// Standard cubic Bezier: t = 0 yields p0 and t = 1 yields p3, with p1 and p2 bending the
        /// path.
        /// </summary>
        private Vector3 CalculateBezierPoint(float t, Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3)
        {
            var u = 1 - t;
            var tt = t * t;
            var uu = u * u;
            var uuu = uu * u;
            var ttt = tt * t;

            Vector3 p = uuu * p0;

            p += 3 * uu * t * p1;
            p += 3 * u * tt * p2;
            p += ttt * p3;

            return p;
        }
    }
}
