/*
 * When the first touch ends, converts its screen position to world space and searches the live
 * particles for the first one within sqrt(minSqrMagnitude) on the XY plane. If that particle has
 * more lifetime left than remainingLifetimeForClickedParticle, onClick fires and the particle's
 * lifetime is cut to that value. Only touch input is read.
 */
using RenriLia.Sounds;
using UnityEngine;
using UnityEngine.Events;

namespace RenriLia.Graphics
{
    public class ParticleClicker : MonoBehaviour
    {
        [SerializeField] private ParticleSystem particleSystem;
        [SerializeField] private UnityEvent onClick;
        /// <summary>
        /// Squared distance; the default 5 means a radius of about 2.24 world units.
        /// </summary>
        [SerializeField] private float minSqrMagnitude = 5.0f;
        [SerializeField] private float remainingLifetimeForClickedParticle = 0.2f;

        private Camera mainCamera;
        private Touch touch;
        private bool hasTouched;

        private Vector3 lastMousePosition = Vector3.zero;
        private ParticleSystem.Particle[] allParticles;

        private void Awake()
        {
            mainCamera = Camera.main;
        }

        private void Update()
        {
            if (Input.touchCount <= 0)
            {
                return;
            }

            touch = Input.touches[0];
            hasTouched = true;

            if (!hasTouched)
            {
                return;
            }

            if (touch.phase == TouchPhase.Ended)
            {
                Vector3 worldPoint = mainCamera.ScreenToWorldPoint(touch.position);
                // Zeroes z so the comparison is purely 2D.
                worldPoint.Scale(new Vector3(1, 1, 0));

                // The buffer is reallocated only when it is smaller than maxParticles, and is
                // otherwise reused.
                if (allParticles == null || allParticles.Length < particleSystem.main.maxParticles)
                {
                    allParticles = new ParticleSystem.Particle[particleSystem.main.maxParticles];
                }

                int numParticlesAlive = particleSystem.GetParticles(allParticles);

                for (int i = 0; i < numParticlesAlive; i++)
                {
                    // Particle positions are converted through this object's transform before
                    // comparison.
                    Vector3 particleWorldPosition = transform.TransformPoint(allParticles[i].position);
                    particleWorldPosition.Scale(new Vector3(1, 1, 0));
                    if ((particleWorldPosition - worldPoint).sqrMagnitude <= minSqrMagnitude)
                    {
                        // A particle already cut to exactly the threshold fails this strict check,
                        // so it cannot fire onClick twice.
                        if (allParticles[i].remainingLifetime > remainingLifetimeForClickedParticle)
                        {
                            onClick.Invoke();
                            allParticles[i].remainingLifetime = remainingLifetimeForClickedParticle;
                        }
                        // Stops at the first particle in range, even if that particle did not
                        // fire.
                        break;
                    }
                }

                // Writes back the buffer so the shortened lifetime takes effect.
                particleSystem.SetParticles(allParticles, numParticlesAlive);
            }
        }
    }
}
