/*
 * Bit flags over twenty-five console areas, one power of two each, from SimpleMark = 1 to
 * RemoteConfig = 16777216. Areas combine with |, for example Level | Table = 2 + 4096 = 4098, and
 * are tested with & or HasFlag; no member is 0, so an empty set prints as 0.
 */
using System;

namespace RenriLia.Game
{
    [Flags]
    public enum ConsoleMode
    {
        SimpleMark = 1,
        Level = 2,
        CombinationFinder = 4,
        SwipeControl = 8,
        Combination = 16,
        LevelGenerator = 32,
        Visitor = 64,
        Bar = 128,
        PauseMenu = 256,
        DataManager = 512,
        SubMark = 1024,
        SwapMethods = 2048,
        Table = 4096,
        Prompter = 8192,
        AutoPlayer = 16384,
        LifeController = 32768,
        SerializeManager = 65536,
        MapLevel = 131072,
        FirebaseSystem = 262144,
        SlideMethods = 524288,
        AuthMethods = 1048576,
        Database = 2097152,
        AchievementsSystem = 4194304,
        Facebook = 8388608,
        RemoteConfig = 16777216
    }
}
