// The scene "MainLoading": GameSetup and GameLoading, which loads the Ship intro on the first run and
// the map on later ones.
using RenriLia.Data;
using UnityEngine;
using UnityEngine.UI;

namespace RenriLia.Host
{
    public static class MainLoadingScene
    {
        public static void Build()
        {
            Persistent.Create();
            var canvas = new GameObject("Canvas");
            canvas.AddComponent<Canvas>();
            canvas.AddComponent<GameSetup>();
            canvas.AddComponent<GameLoading>().Set("loadingSlider", Inspector.Add<Slider>(canvas, "LoadingSlider"));
        }
    }
}
