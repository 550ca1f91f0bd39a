/*
 * Serializable description of one board mark: its index, type, extra type, length and state flags.
 */
using System;

namespace RenriLia.Data.Serializable
{
    [Serializable]
    public class MarkTypePair
    {
        public int Index;
        public int Type;
        public int ExtraType;
        public int Length = 1;
        public bool isChained;
        public bool isStatic;
        public bool isBreakable;
        public bool isBubbled;

        /// <summary>
        /// Copies every field into a new instance, so editing the copy leaves the source pair
        /// unchanged.
        /// </summary>
        public MarkTypePair Clone()
        {
            return new MarkTypePair
            {
                Index = Index,
                Type = Type,
                ExtraType = ExtraType,
                Length = Length,
                isChained = isChained,
                isStatic = isStatic,
                isBreakable = isBreakable,
                isBubbled = isBubbled
            };
        }
    }

}
