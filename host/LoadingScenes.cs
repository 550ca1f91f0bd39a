// The loading scenes: a slider and a hint while the next scene loads in the background.
using RenriLia.Data;
using RenriLia.LoadingSceneHints;
using UnityEngine;
using UnityEngine.UI;

namespace RenriLia.Host
{
    public static class LoadingScenes
    {
        /// <summary>
        /// The level and the map share one loading layout; only the name of the scene loaded next
        /// differs.
        /// </summary>
        public static void BuildLevelLoading()
        {
            Build(LevelScene.Name);
        }

        public static void BuildMapLoading()
        {
            Build(MapScene.Name);
        }

        static void Build(string sceneName)
        {
            Persistent.Create();
            var canvas = new GameObject("Canvas");
            var hints = Inspector.Settings<LoadingSceneHintsSettings>("LoadingSceneHintsSettings");
            // The hint and LevelLoading receive the same hints settings object.
            Inspector.Localized(canvas, "Hint").gameObject.AddComponent<LoadingSceneHintObject>()
                .Set("settings", hints).Set("placeForImage", Inspector.Child(canvas, "HintImage").transform);
            canvas.AddComponent<LevelLoading>()
                .Set("hintsSettings", hints)
                .Set("sceneName", sceneName)
                .Set("loadingSlider", Inspector.Add<Slider>(canvas, "LoadingSlider"));
        }
    }
}
