// The scene builders: what each scene and its prefabs would hold, one file a scene.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace RenriLia.Host
{
    public static class Scenes
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>
        {
            { "LevelLoading", LoadingScenes.BuildLevelLoading },
            { LevelScene.Name, LevelScene.Build },
            { "Shop", ShopScenes.BuildShop },
            { "SuperCatCatalog", ShopScenes.BuildSuperCatCatalog }
        };

        public static void Register()
        {
            foreach (var pair in builders)
                SceneManager.Register(pair.Key, pair.Value);
        }

        public static bool Has(string name)
        {
            return builders.ContainsKey(name);
        }
    }
}
