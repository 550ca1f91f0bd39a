// Stand-in for the Unity engine: LayerMask and the project's layer names, written from the game's calls.
using System;

namespace UnityEngine
{
    /// <summary>
    /// The layer names are the project's settings: the host names its layers with SetLayerName before
    /// the game reads them (RenriLia.Data.LayerMasks reads them once, when that class is first used).
    /// Unity's built-in layers are named from the start.
    /// </summary>
    public struct LayerMask
    {
        static readonly string[] layerNames = NewTable();

        static string[] NewTable()
        {
            var names = new string[32];
            names[0] = "Default";
            names[1] = "TransparentFX";
            names[2] = "Ignore Raycast";
            names[4] = "Water";
            names[5] = "UI";
            return names;
        }

        /// <summary>Names a layer, as the project's tag and layer settings do (host-facing).</summary>
        public static void SetLayerName(int layer, string name)
        {
            if (layer < 0 || layer > 31)
                throw new ArgumentOutOfRangeException("layer", "A layer is a number from 0 to 31.");
            layerNames[layer] = string.IsNullOrEmpty(name) ? null : name;
        }

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName))
                return -1;
            for (int i = 0; i < layerNames.Length; i++)
                if (layerNames[i] == layerName)
                    return i;
            return -1;
        }

        public static int GetMask(params string[] layerNames)
        {
            if (layerNames == null)
                throw new ArgumentNullException("layerNames");
            int mask = 0;
            foreach (string name in layerNames)
            {
                int layer = NameToLayer(name);
                if (layer != -1)
                    mask |= 1 << layer;
            }
            return mask;
        }
    }
}
