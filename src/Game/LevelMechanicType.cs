/*
 * Bit flags for level mechanics, Waffle = 1 << 0 up to Wall = 1 << 13, which is 8192. Combine with
 * |, for example Honey | Ice = 2 + 32 = 34; no member is 0.
 */
using System;

namespace RenriLia.Game
{
    [Flags]
    public enum LevelMechanicType
    {
        Waffle = 1 << 0,
        Honey = 1 << 1,
        Yogurt = 1 << 2,
        Fodder = 1 << 3,
        Cake = 1 << 4,
        Ice = 1 << 5,
        Bubble = 1 << 6,
        Platform = 1 << 7,
        Portal = 1 << 8,
        TimeMark = 1 << 9,
        LightBox = 1 << 10,
        WoodBox = 1 << 11,
        Chain = 1 << 12,
        Wall = 1 << 13
    }
}
