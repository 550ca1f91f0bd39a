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
            TestWorld.FreshDevice();
            SoundSystem.instance = null;
            FeatureManager.instance = null;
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
                TestWorld.SetField(sounds, field, source);
            TestWorld.SetField(sounds, "soundClips", new[] { Placeholder.Create<AudioClip>("Swipe") });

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
            TestWorld.SetField(features, "settings", settings);

            new RenriLia.Data.Serializable.ProgressFile(new int[1], 1, 2).SaveToJSON();
            Assert.False(features.BonusesAreOpened());

            var progress = Configurations.GetProgressFile();
            progress.AddOpened(new[] { 3 });
            progress.SaveToJSON();
            Assert.True(features.BonusesAreOpened());
        }
    }
}
