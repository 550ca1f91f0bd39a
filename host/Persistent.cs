// The persistent singletons: the objects that the first scene holds and that keep themselves across
// scenes (DontDestroyOnLoad), with their inspector fields and settings assets.
using RenriLia.Data;
using RenriLia.Data.Localization;
using RenriLia.Data.Serializable;
using RenriLia.Debug;
using RenriLia.Graphics;
using RenriLia.Graphics.RewardVisualization;
using RenriLia.Miscellaneous;
using RenriLia.Miscellaneous.DailyReward;
using RenriLia.Miscellaneous.DailyTasks;
using RenriLia.Miscellaneous.Fridges;
using RenriLia.Miscellaneous.InteractiveTutorial;
using RenriLia.Interface;
using RenriLia.Miscellaneous.SuperCats;
using RenriLia.Services;
using RenriLia.Sounds;
using UnityEngine;
using UnityEngine.UI;

namespace RenriLia.Host
{
    /// <summary>
    /// Builds the persistent systems that scene builders ask for before they build their own
    /// objects. Create puts each system on its own GameObject and hands it settings, sources and
    /// panels by field name. The private helpers below build those panels and the visitor sprite
    /// packages. Each Set call returns the component it was called on, which is why the calls chain
    /// and why a helper can return the end of its chain.
    /// </summary>
    public static class Persistent
    {
        /// <summary>Creates the singletons unless an earlier scene made them.</summary>
        public static void Create()
        {
            // DataManager.instance is the only sign checked that an earlier call already ran,
            // because more than one scene builder calls Create. Without the guard a second call
            // would add a second copy of every system below.
            if (DataManager.instance != null)
                return;
            new GameObject("DataManager").AddComponent<DataManager>();
            new GameObject("DebugControlled").AddComponent<DebugControlled>().Settings = Inspector.Settings<DebugSettings>("DebugSettings");
            new GameObject("LocalizationManager").AddComponent<LocalizationManager>();
            new GameObject("SerializeManager").AddComponent<SerializeManager>();

            GameObject sound = new GameObject("SoundSystem");
            // The SoundSystem and its four AudioSources live on one GameObject, each source added
            // under its own name. Each source is handed over by field name, so Sound,
            // UnscaledSound, Music and Ambient stay separate sources.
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
            // The flying reward prefab carries a FlyUI, an Image and a Count text. The reward
            // system is given the prefab's FlyUI component, not the GameObject.
            GameObject flying = Inspector.Prefab("FlyingReward", p => { p.AddComponent<FlyUI>(); p.AddComponent<Image>(); Inspector.Text(p, "Count"); });
            // rewardSprites gets one slot per VisualRewardType value, and every slot starts as
            // null. For example, five enum values give an array of five empty slots.
            rewards.AddComponent<RewardVisualizationSystem>()
                .Set("rewardSprites", new Sprite[System.Enum.GetValues(typeof(RenriLia.Game.VisualRewardType)).Length])
                .Set("flyingRewardPrefab", flying.GetComponent<FlyUI>()).Set("visualizationPanel", Inspector.Panel(rewards, "Panel"));
            // AutoSynchronization gets a newly constructed settings object rather than a named
            // settings asset like its neighbours.
            new GameObject("AutoSynchronization").AddComponent<AutoSynchronization>().AutoSyncSettings = new AutoSynchronizationSettings();
            new GameObject("DailyTasksManager").AddComponent<DailyTasksManager>().Set("settings", Inspector.Settings<DailyTaskSettings>("DailyTaskSettings"));
            GameObject superCats = new GameObject("SuperCatSystem");
            // The super card panel is built under the SuperCatSystem's own GameObject. Set returns
            // the SuperCatSystem, so settings is assigned on that same component.
            superCats.AddComponent<SuperCatSystem>().Set("newSuperCardPanel", NewSuperCardPanel(superCats)).settings = Inspector.Settings<SuperCatSettings>("SuperCatSettings");
            // There is one CityVisitors entry per City value, each with three regular visitors and
            // a boss. Each visitor is a separate package from Cat(), so four cities would make
            // sixteen packages.
            var cityVisitors = new LevelSceneBundleManager.CityVisitors[System.Enum.GetValues(typeof(RenriLia.Game.City)).Length];
            for (int i = 0; i < cityVisitors.Length; i++)
                cityVisitors[i] = new LevelSceneBundleManager.CityVisitors { regularVisitors = new[] { Cat(), Cat(), Cat() }, boss = Cat() };
            // The business, honey and birthday cats each get a package of their own, apart from
            // the city visitors.
            new GameObject("LevelSceneBundleManager").AddComponent<LevelSceneBundleManager>()
                .Set("cityVisitors", cityVisitors).Set("businessCat", Cat()).Set("honeyCat", Cat()).Set("birthdayCat", Cat());

            new GameObject("FeatureManager").AddComponent<FeatureManager>().Set("settings", Inspector.Settings<FeauturesSettings>("FeauturesSettings"));
            new GameObject("ABTestSystem").AddComponent<ABTestSystem>();
            new GameObject("AdsSystem").AddComponent<AdsSystem>();
            new GameObject("FacebookSystem").AddComponent<FacebookSystem>();
            new GameObject("DailyRewardSystem").AddComponent<DailyRewardSystem>().settings = Inspector.Settings<DailyRewardSettings>("DailyRewardSettings");
            GameObject fridges = new GameObject("FridgeSystem");
            fridges.AddComponent<FridgeSystem>().Set("settings", Inspector.Settings<FridgeSettings>("FridgeSettings")).Set("fridgeRewardPanel", FridgeRewardPanel(fridges));
            GameObject tutorCat = new GameObject("TutorCatSystem");
            tutorCat.AddComponent<TutorCatSystem>().Set("settings", Inspector.Settings<TutorCatSettings>("TutorCatSettings"))
                .Set("tutorCatPanel", TutorCatPanel(tutorCat)).Set("tutorCatsByCity", new Sprite[System.Enum.GetValues(typeof(RenriLia.Game.City)).Length]);
            GameObject interactive = new GameObject("InteractiveTutorialSystem");
            // The tutorial panel is made first because the invert mask, both blocks, the step text
            // and the OK button are all created under it.
            GameObject tutorialPanel = Inspector.Panel(interactive, "InteractiveTutorialPanel");
            interactive.AddComponent<InteractiveTutorialSystem>()
                .Set("settings", Inspector.Settings<InteractiveTutorialSettings>("InteractiveTutorialSettings")).Set("tutorialPanel", tutorialPanel)
                .Set("invertMask", Inspector.Add<Image>(tutorialPanel, "InvertMask")).Set("wholeScreenBlock", Inspector.Child(tutorialPanel, "WholeScreenBlock"))
                .Set("exceptMaskWindowBlock", Inspector.Child(tutorialPanel, "ExceptMaskWindowBlock"))
                .Set("stepText", Inspector.Localized(tutorialPanel, "StepText")).Set("okButton", Inspector.Button(tutorialPanel, "TutorialOk"));
            GameObject miniHint = new GameObject("MiniHintSystem");
            GameObject hint = Inspector.ControlledPanel(miniHint, "MiniHint");
            // The hint's PanelControler gets autoDisappear on, an autoDisappearDelay of 2 and
            // ignorePanelSystem on.
            hint.GetComponent<PanelControler>().Set("autoDisappear", true).Set("autoDisappearDelay", 2f).Set("ignorePanelSystem", true);
            // The frame is a child of the hint and carries the HorizontalLayoutGroup. It becomes
            // miniHintRect, while the hint's own RectTransform becomes miniHintObj.
            RectTransform frame = Inspector.Add<RectTransform>(hint, "Frame");
            frame.gameObject.AddComponent<HorizontalLayoutGroup>();
            // CanvasRect is a RectTransform added to the MiniHintSystem's own GameObject, not to
            // the hint or its frame.
            miniHint.AddComponent<MiniHintSystem>().Set("miniHintRect", frame)
                .Set("miniHintObj", hint.AddComponent<RectTransform>()).Set("hintText", Inspector.Localized(hint, "HintText"))
                .Set("CanvasRect", miniHint.AddComponent<RectTransform>());
        }

        /// <summary>
        /// Builds the fridge reward panel under the given parent: a reward image prefab, a Rewards
        /// child that is the place for rewards, a Fridge panel and a take button. It returns the
        /// FridgeRewardPanel component.
        /// </summary>
        static FridgeRewardPanel FridgeRewardPanel(GameObject parent)
        {
            GameObject panelObject = Inspector.Panel(parent, "FridgeRewardPanel");
            var panel = panelObject.AddComponent<FridgeRewardPanel>();
            GameObject image = Inspector.Prefab("FridgeRewardImage", p => p.AddComponent<FridgeRewardImage>()
                .Set("image", p.AddComponent<Image>()).Set("textCount", Inspector.Text(p, "Count")));
            // The take handler calls OnTakeButton first and hides the panel object after it, so
            // the panel's own handler runs while its GameObject is still active.
            GameObject takeButton = Inspector.Button(panelObject, "FridgeTake", () => { panel.OnTakeButton(); panelObject.SetActive(false); }).gameObject;
            return panel.Set("rewardImagePrefab", image).Set("placeForRewards", Inspector.Child(panelObject, "Rewards").transform)
                .Set("fridge", Inspector.Panel(panelObject, "Fridge")).Set("takeButton", takeButton);
        }

        /// <summary>A super cat's info panel: its card, the ability's description and cost, choose and close.</summary>
        static NewSuperCardPanel NewSuperCardPanel(GameObject parent)
        {
            GameObject panel = Inspector.ControlledPanel(parent, "NewSuperCardPanel");
            // The card comes from MapScene.Card, built under this panel. The description is a
            // localized text, while the cost is a plain text.
            return panel.AddComponent<NewSuperCardPanel>().Set("superCatCard", MapScene.Card(panel))
                .Set("abilityDescriptionText", Inspector.Localized(panel, "AbilityDescription")).Set("abilityCostText", Inspector.Text(panel, "AbilityCost"))
                .Set("chooseButton", Inspector.Button(panel, "ChooseCat")).Set("closeButton", Inspector.Button(panel, "CloseCatCard"));
        }

        /// <summary>
        /// Builds the tutor cat panel under the given parent. titleTextes is an array holding a
        /// single localized title, and the Addition child's transform is the place where additions
        /// go.
        /// </summary>
        static TutorCatPanel TutorCatPanel(GameObject parent)
        {
            GameObject panelObject = Inspector.Panel(parent, "TutorCatPanel");
            return panelObject.AddComponent<TutorCatPanel>().Set("tutorText", Inspector.Localized(panelObject, "TutorText"))
                .Set("titleTextes", new[] { Inspector.Localized(panelObject, "TutorTitle") })
                .Set("okButton", Inspector.Button(panelObject, "TutorOk")).Set("nextButton", Inspector.Button(panelObject, "TutorNext"))
                .Set("placeToAdditionPrefab", Inspector.Child(panelObject, "Addition").transform)
                .Set("catImage", Inspector.Add<Image>(panelObject, "Cat"));
        }

        /// <summary>A visitor's sprites: blank art.</summary>
        static VisitorSpritesPackage Cat()
        {
            // CreateInstance makes a new in-memory ScriptableObject on every call, so no two
            // visitors share a package. Each of the four mood sprites is created under its own
            // name.
            var sprites = ScriptableObject.CreateInstance<VisitorSpritesPackage>();
            sprites.spriteSad = Placeholder.Create<Sprite>("Sad");
            sprites.spritePleasant = Placeholder.Create<Sprite>("Pleasant");
            sprites.spriteJoy = Placeholder.Create<Sprite>("Joy");
            sprites.spritePaws = Placeholder.Create<Sprite>("Paws");
            return sprites;
        }
    }
}
