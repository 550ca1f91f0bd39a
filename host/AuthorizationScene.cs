// The first scene, "Authorization": the persistent singletons, the sign-in try and the loading bar with
// its timeout prompt, after which MainLoading loads.
using RenriLia.Graphics;
using RenriLia.Miscellaneous;
using RenriLia.Services;
using UnityEngine;
using UnityEngine.UI;

namespace RenriLia.Host
{
    public static class AuthorizationScene
    {
        public static void Build()
        {
            Persistent.Create();
            new GameObject("GooglePlayServicesSystem").AddComponent<GooglePlayServicesSystem>();
            var canvas = new GameObject("Canvas");
            canvas.AddComponent<Canvas>();
            canvas.AddComponent<Miscellaneous.AuthorizationScene>()
                .Set("loadingSlider", Inspector.Add<Slider>(canvas, "LoadingSlider"))
                .Set("connectionTimeoutInSec", 10f)
                .Set("timeoutPanel", YesNo(canvas, "TimeoutPanel"));
        }

        /// <summary>A yes/no dialog with its two buttons, waiting closed.</summary>
        public static YesNoPanel YesNo(GameObject parent, string name)
        {
            GameObject panel = Inspector.ControlledPanel(parent, name);
            return panel.AddComponent<YesNoPanel>()
                .Set("yesButton", Inspector.Button(panel, "Yes")).Set("noButton", Inspector.Button(panel, "No"));
        }
    }
}
