/*
 * Per-mark-type level entry: a type number, a spawn phase code, an ice flag and a probability
 * modifier that defaults to 100.
 */
using System;

namespace RenriLia.Data.Serializable
{
    [Serializable]
    public class MarkConfigData
    {
        public int type;
        public int spawnType; // 0:both 1:onlySpawn 2:onlyProcess
        public bool inIce;
        public int probabilityModifier = 100;
    }
}
