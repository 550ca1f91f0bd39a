// The scene builders: what each scene and its prefabs would hold, one file a scene.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace RenriLia.Host
{
    public static class Scenes
    {
        /// <summary>In the order of the build settings: the map is scene 1, as CitySelecter.OnLevelWasLoaded expects.</summary>
        static readonly List<KeyValuePair<string, Action>> builders = new List<KeyValuePair<string, Action>>
        {
            new KeyValuePair<string, Action>(Player.FirstScene, AuthorizationScene.Build),
            new KeyValuePair<string, Action>(MapScene.Name, MapScene.Build),
            new KeyValuePair<string, Action>("MainLoading", MainLoadingScene.Build),
            new KeyValuePair<string, Action>("Ship", ShipScene.Build),
            new KeyValuePair<string, Action>("MapLoading", LoadingScenes.BuildMapLoading),
            new KeyValuePair<string, Action>("LevelLoading", LoadingScenes.BuildLevelLoading),
            new KeyValuePair<string, Action>(LevelScene.Name, LevelScene.Build),
            new KeyValuePair<string, Action>("Shop", ShopScenes.BuildShop),
            new KeyValuePair<string, Action>("SuperCatCatalog", ShopScenes.BuildSuperCatCatalog)
        };

        public static void Register()
        {
            for (int i = 0; i < builders.Count; i++)
                SceneManager.Register(builders[i].Key, builders[i].Value, i);
        }

        public static bool Has(string name)
        {
            return builders.Any(pair => pair.Key == name);
        }
    }
}
