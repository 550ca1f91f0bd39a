// Stand-in for the Unity engine: ParticleSystem (state only), written from the game's calls.
// Nothing is emitted: the system holds the particles last given to SetParticles.
using System;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        [SerializeField] private int maxParticles = 1000;

        private Particle[] particles = new Particle[0];
        private bool playing;

        public struct Particle
        {
            public Vector3 position;
            public float remainingLifetime;
        }

        /// <summary>A view of the system's main settings; reads go to the system itself.</summary>
        public struct MainModule
        {
            private readonly ParticleSystem system;

            internal MainModule(ParticleSystem system)
            {
                this.system = system;
            }

            public int maxParticles
            {
                get { return system.maxParticles; }
            }
        }

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        public bool isPlaying
        {
            get { return playing; }
        }

        /// <summary>Starts this system and the particle systems under it.</summary>
        public void Play()
        {
            foreach (ParticleSystem system in GetComponentsInChildren<ParticleSystem>(true))
                system.playing = true;
        }

        /// <summary>Copies the alive particles into the buffer, as many as fit; returns how many.</summary>
        public int GetParticles(Particle[] buffer)
        {
            int count = Math.Min(buffer.Length, particles.Length);
            Array.Copy(particles, buffer, count);
            return count;
        }

        /// <summary>Replaces the alive particles with the first size entries of the buffer.</summary>
        public void SetParticles(Particle[] buffer, int size)
        {
            int count = Math.Max(0, Math.Min(Math.Min(size, buffer.Length), maxParticles));
            particles = new Particle[count];
            Array.Copy(buffer, particles, count);
        }
    }
}
