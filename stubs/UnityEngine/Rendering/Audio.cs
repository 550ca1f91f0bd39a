// Stand-in for the Unity engine: AudioSource and AudioClip (state only), written from the game's calls.
// Nothing is heard: a source keeps its settings, whether it plays, and the one-shot clips it was given.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;

        /// <summary>Every clip given to PlayOneShot, oldest first (so tests can see what was played).</summary>
        public readonly List<AudioClip> playedOneShots = new List<AudioClip>();

        private bool playing;

        /// <summary>True from Play (with a clip) until Stop; a clip never ends by itself here.</summary>
        public bool isPlaying
        {
            get { return playing; }
        }

        // A source that is disabled or on an inactive object plays nothing.
        public void Play()
        {
            if (isActiveAndEnabled && clip != null)
                playing = true;
        }

        public void Stop()
        {
            playing = false;
        }

        public void PlayOneShot(AudioClip clip)
        {
            if (isActiveAndEnabled && clip != null)
                playedOneShots.Add(clip);
        }
    }
}
