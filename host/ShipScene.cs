// The scene "Ship": the first run's intro, whose tutor-cat dialog leads on to MainLoading.
using UnityEngine;

namespace RenriLia.Host
{
    public static class ShipScene
    {
        public static void Build()
        {
            Persistent.Create();
            var canvas = new GameObject("Canvas");
            canvas.AddComponent<Canvas>();
            canvas.AddComponent<Miscellaneous.ShipScene>().Set("buttonOk", Inspector.Panel(canvas, "ButtonOk"));
        }
    }
}
