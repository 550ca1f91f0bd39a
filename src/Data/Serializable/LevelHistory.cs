/*
 * Per-level record of score, stars and defeat count, keyed by index.
 */
using System;

namespace RenriLia.Data.Serializable
{
    [Serializable]
    public class LevelHistory
    {
        public int index;
        public int score;
        public int stars;
        public int defeatCount;
    }
}
