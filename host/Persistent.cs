// The persistent singletons: the objects that the first scene holds and that keep themselves across
// scenes (DontDestroyOnLoad), with their inspector fields and settings assets.
using RenriLia.Data;
using RenriLia.Data.Localization;
using RenriLia.Data.Serializable;
using RenriLia.Debug;
using RenriLia.Graphics;
using RenriLia.Graphics.RewardVisualization;
using RenriLia.Miscellaneous;
using RenriLia.Miscellaneous.DailyTasks;
using RenriLia.Miscellaneous.SuperCats;
using RenriLia.Services;
using RenriLia.Sounds;
using UnityEngine;

namespace RenriLia.Host
{
    public static class Persistent
    {
        /// <summary>Creates the singletons unless an earlier scene made them.</summary>
        public static void Create()
        {
            if (DataManager.instance != null)
                return;
            new GameObject("DataManager").AddComponent<DataManager>();
            new GameObject("DebugControlled").AddComponent<DebugControlled>().Settings = Inspector.Settings<DebugSettings>("DebugSettings");
            new GameObject("LocalizationManager").AddComponent<LocalizationManager>();
            new GameObject("SerializeManager").AddComponent<SerializeManager>();

            GameObject sound = new GameObject("SoundSystem");
            sound.AddComponent<SoundSystem>()
                .Set("soundSource", Inspector.Add<AudioSource>(sound, "Sound"))
                .Set("unscaledSoundSource", Inspector.Add<AudioSource>(sound, "UnscaledSound"))
                .Set("musicSource", Inspector.Add<AudioSource>(sound, "Music"))
                .Set("ambientSource", Inspector.Add<AudioSource>(sound, "Ambient"));

            new GameObject("FirebaseSystem").AddComponent<FirebaseSystem>();
            new GameObject("ProgressSystem").AddComponent<ProgressSystem>();
            new GameObject("AppMetricaAnalyticsSystem").AddComponent<AppMetricaAnalyticsSystem>();
            new GameObject("AchievementsSystem").AddComponent<AchievementsSystem>().settings = Inspector.Settings<AchievementSettings>("AchievementSettings");
            new GameObject("PanelSystem").AddComponent<PanelSystem>();
            new GameObject("CoinsManager").AddComponent<CoinsManager>();
            GameObject rewards = new GameObject("RewardVisualizationSystem");
            GameObject flying = Inspector.Prefab("FlyingReward", p => { p.AddComponent<FlyUI>(); p.AddComponent<UnityEngine.UI.Image>(); Inspector.Text(p, "Count"); });
            rewards.AddComponent<RewardVisualizationSystem>()
                .Set("rewardSprites", new Sprite[System.Enum.GetValues(typeof(RenriLia.Game.VisualRewardType)).Length])
                .Set("flyingRewardPrefab", flying.GetComponent<FlyUI>()).Set("visualizationPanel", Inspector.Panel(rewards, "Panel"));
            new GameObject("AutoSynchronization").AddComponent<AutoSynchronization>().AutoSyncSettings = new AutoSynchronizationSettings();
            new GameObject("DailyTasksManager").AddComponent<DailyTasksManager>().Set("settings", Inspector.Settings<DailyTaskSettings>("DailyTaskSettings"));
            new GameObject("SuperCatSystem").AddComponent<SuperCatSystem>().settings = Inspector.Settings<SuperCatSettings>("SuperCatSettings");
            var cityVisitors = new LevelSceneBundleManager.CityVisitors[System.Enum.GetValues(typeof(RenriLia.Game.City)).Length];
            for (int i = 0; i < cityVisitors.Length; i++)
                cityVisitors[i] = new LevelSceneBundleManager.CityVisitors { regularVisitors = new[] { Cat(), Cat(), Cat() }, boss = Cat() };
            new GameObject("LevelSceneBundleManager").AddComponent<LevelSceneBundleManager>()
                .Set("cityVisitors", cityVisitors).Set("businessCat", Cat()).Set("honeyCat", Cat()).Set("birthdayCat", Cat());
        }

        /// <summary>A visitor's sprites: blank art.</summary>
        static VisitorSpritesPackage Cat()
        {
            var sprites = ScriptableObject.CreateInstance<VisitorSpritesPackage>();
            sprites.spriteSad = Placeholder.Create<Sprite>("Sad");
            sprites.spritePleasant = Placeholder.Create<Sprite>("Pleasant");
            sprites.spriteJoy = Placeholder.Create<Sprite>("Joy");
            sprites.spritePaws = Placeholder.Create<Sprite>("Paws");
            return sprites;
        }
    }
}
