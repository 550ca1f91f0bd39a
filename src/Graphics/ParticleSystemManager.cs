/*
 * Exposes the serialized particle system's Play call as a public instance method.
 */
using UnityEngine;

namespace RenriLia.Graphics
{
    public class ParticleSystemManager : MonoBehaviour
    {
        [SerializeField] private ParticleSystem particleSystem;

        public void PlayParticleSystem()
        {
            particleSystem.Play();
        }
    }
}
