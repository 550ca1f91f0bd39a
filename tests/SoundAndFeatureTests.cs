using System;
using System.IO;
using System.Reflection;
using RenriLia.Data;
using RenriLia.Miscellaneous;
using RenriLia.Sounds;
using UnityEngine;
using Xunit;

namespace RenriLia.Tests
{
    /// <summary>The sound flag and the levels at which features open.</summary>
    [Collection("Engine")]
    public class SoundAndFeatureTests
    {
        private static void FreshDevice()
        {
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH",
                Path.Combine(Path.GetTempPath(), "renrilia-sound-" + Guid.NewGuid().ToString("N")));
            Engine.Reset();
            SoundSystem.instance = null;
            FeatureManager.instance = null;
        }

        private static void SetField(object target, string name, object value)
        {
            target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
        }

        [Fact]
        public void SoundSystemPlaysNothingWithSoundOff()
        {
            FreshDevice();
            PlayerPrefs.SetInt("SoundOn", 0);
            var go = new GameObject("SoundSystem");
            var sounds = go.AddComponent<SoundSystem>();
            var source = go.AddComponent<AudioSource>();
            foreach (var field in new[] { "soundSource", "unscaledSoundSource", "musicSource", "ambientSource" })
                SetField(sounds, field, source);
            SetField(sounds, "soundClips", new[] { Placeholder.Create<AudioClip>("Swipe") });

            sounds.PlaySound(Sound.Swipe);
            sounds.PlaySoundUnscaled(Sound.Swipe);
            Assert.False(sounds.SoundOn);
            Assert.Empty(source.playedOneShots);

            sounds.SoundOn = true;
            sounds.PlaySound(Sound.Swipe);
            Assert.Single(source.playedOneShots);
        }

        [Fact]
        public void FeatureOpensExactlyAtItsLevel()
        {
            FreshDevice();
            var settings = ScriptableObject.CreateInstance<FeauturesSettings>();
            settings.levelIdBonusesOpened = 3;
            var features = new GameObject("FeatureManager").AddComponent<FeatureManager>();
            SetField(features, "settings", settings);

            new RenriLia.Data.Serializable.ProgressFile(new int[1], 1, 2).SaveToJSON();
            Assert.False(features.BonusesAreOpened());

            var progress = Configurations.GetProgressFile();
            progress.AddOpened(new[] { 3 });
            progress.SaveToJSON();
            Assert.True(features.BonusesAreOpened());
        }
    }
}
