using System.Collections;
using UnityEngine;

namespace RenriLia.Sounds
{
    /// <summary>
    /// Persistent singleton that plays the game's sounds and music. Clips are indexed by the Sound
    /// and Music enums; nothing plays while its flag is off. The flags start from the PlayerPrefs
    /// keys "SoundOn" and "MusicOn" that FlagButton writes.
    /// </summary>
    [DisallowMultipleComponent]
    public class SoundSystem : MonoBehaviour
    {
        public static SoundSystem instance;

        [SerializeField] private AudioClip[] soundClips = new AudioClip[0];
        [SerializeField] private AudioClip[] musicClips = new AudioClip[0];
        [SerializeField] private AudioSource soundSource;
        [SerializeField] private AudioSource unscaledSoundSource;
        [SerializeField] private AudioSource musicSource;
        [SerializeField] private AudioSource ambientSource;
        [SerializeField] private float comboSequencePitchStep = 0.1f;
        [SerializeField] private float fadeOutTime = 1f;

        private bool soundOn = true;
        private bool musicOn = true;
        private Music currentMusic = Music.None;
        private Music currentAmbient = Music.None;

        public bool SoundOn
        {
            get { return soundOn; }
            set { soundOn = value; }
        }

        public bool MusicOn
        {
            get { return musicOn; }
            set
            {
                musicOn = value;
                if (!musicOn)
                {
                    musicSource.Stop();
                    ambientSource.Stop();
                }
                else
                {
                    Play(musicSource, currentMusic, musicSource.loop);
                    Play(ambientSource, currentAmbient, ambientSource.loop);
                }
            }
        }

        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
                DontDestroyOnLoad(gameObject);
                soundOn = PlayerPrefs.GetInt("SoundOn", 1) == 1;
                musicOn = PlayerPrefs.GetInt("MusicOn", 1) == 1;
            }
            else
            {
                DestroyImmediate(gameObject);
            }
        }

        private AudioClip Clip(AudioClip[] clips, int index)
        {
            return index >= 0 && index < clips.Length ? clips[index] : null;
        }

        /// <summary>
        /// Game sounds follow the time scale: a paused game (time scale 0) plays them silently.
        /// </summary>
        public void PlaySound(Sound sound)
        {
            if (!soundOn) return;
            soundSource.pitch = Time.timeScale;
            soundSource.PlayOneShot(Clip(soundClips, (int) sound));
        }

        /// <summary>
        /// Interface sounds play at normal pitch whatever the time scale.
        /// </summary>
        public void PlaySoundUnscaled(Sound sound)
        {
            if (!soundOn) return;
            unscaledSoundSource.PlayOneShot(Clip(soundClips, (int) sound));
        }

        /// <summary>
        /// Each further combination in a row plays the sequence sound a step higher.
        /// </summary>
        public void PlayComboSequenceSound(int sequenceIndex)
        {
            if (!soundOn) return;
            soundSource.pitch = Time.timeScale * (1f + comboSequencePitchStep * Mathf.Max(0, sequenceIndex));
            soundSource.PlayOneShot(Clip(soundClips, (int) Sound.CombinationSequence));
        }

        public void PlayMusic(Music music, bool loop)
        {
            StopMusic();
            currentMusic = music;
            musicSource.loop = loop;
            if (musicOn) Play(musicSource, music, loop);
        }

        /// <summary>
        /// Plays music together with an ambient track on its own source.
        /// </summary>
        public void PlayMusic(Music music, Music ambient, bool loop, bool ambientLoop)
        {
            PlayMusic(music, loop);
            currentAmbient = ambient;
            ambientSource.loop = ambientLoop;
            if (musicOn) Play(ambientSource, ambient, ambientLoop);
        }

        private void Play(AudioSource source, Music music, bool loop)
        {
            if (music == Music.None) return;
            source.volume = 1f;
            source.loop = loop;
            source.clip = Clip(musicClips, (int) music);
            source.Play();
        }

        /// <summary>
        /// Fades out whichever source plays the given music, then stops it.
        /// </summary>
        public void FadeOutMusic(Music music)
        {
            if (music == currentMusic)
            {
                currentMusic = Music.None;
                StartCoroutine(FadeOut(musicSource));
            }
            else if (music == currentAmbient)
            {
                currentAmbient = Music.None;
                StartCoroutine(FadeOut(ambientSource));
            }
        }

        private IEnumerator FadeOut(AudioSource source)
        {
            float startVolume = source.volume;
            for (float t = 0; t < fadeOutTime; t += Time.unscaledDeltaTime)
            {
                source.volume = startVolume * (1f - t / fadeOutTime);
                yield return null;
            }
            source.Stop();
            source.volume = startVolume;
        }

        public void StopMusic()
        {
            StopAllCoroutines();
            currentMusic = Music.None;
            currentAmbient = Music.None;
            musicSource.Stop();
            ambientSource.Stop();
        }
    }
}
