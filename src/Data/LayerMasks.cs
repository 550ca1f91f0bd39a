/*
 * Physics layer masks built once, when the class is first used. Some look up a layer by name;
 * others shift 1 by a fixed layer index, so 1 << 13 selects layer 13 alone.
 */
using UnityEngine;

namespace RenriLia.Data 
{
    public static class LayerMasks
    {
        public static readonly int markLayer = LayerMask.GetMask("Marks");
        public static readonly int slidePointLayer = 1 << 13;
        public static readonly int cellLayer = 1 << 2;
        public static readonly int subMarkLayer = 1 << 10;
        public static readonly int spawnPointsLayer = 1 << 12;
        public static readonly int platformLayer = 1 << 16;
        public static readonly int wallLayer = LayerMask.GetMask("Wall");
        public static readonly int portalLayer = LayerMask.GetMask("Portal");
    }
}
