// The loading scenes: a slider while the next scene loads in the background.
using RenriLia.Data;
using UnityEngine;
using UnityEngine.UI;

namespace RenriLia.Host
{
    public static class LoadingScenes
    {
        public static void BuildLevelLoading()
        {
            Persistent.Create();
            var canvas = new GameObject("Canvas");
            canvas.AddComponent<LevelLoading>()
                .Set("sceneName", LevelScene.Name)
                .Set("loadingSlider", Inspector.Add<Slider>(canvas, "LoadingSlider"));
        }
    }
}
