/*
 * Google Play Games achievement ids kept as const strings, which the compiler copies into each
 * caller, so callers in other assemblies see changes only after rebuilding.
 */
namespace RenriLia.Services
{
    public static class GPGSIds
    {
        /// <summary>
        /// Each name's number matches the number in its id string.
        /// </summary>
        public const string achievement_3 = "YOUR_ACHIEVEMENT_ID_3";
        public const string achievement_4 = "YOUR_ACHIEVEMENT_ID_4";
        public const string achievement_5 = "YOUR_ACHIEVEMENT_ID_5";
        public const string achievement_6 = "YOUR_ACHIEVEMENT_ID_6";
        public const string achievement_7 = "YOUR_ACHIEVEMENT_ID_7";
        public const string achievement_8 = "YOUR_ACHIEVEMENT_ID_8";
        public const string achievement_9 = "YOUR_ACHIEVEMENT_ID_9";
        public const string achievement_16 = "YOUR_ACHIEVEMENT_ID_16";
        public const string achievement_17 = "YOUR_ACHIEVEMENT_ID_17";
        public const string achievement_18 = "YOUR_ACHIEVEMENT_ID_18";
        public const string achievement_19 = "YOUR_ACHIEVEMENT_ID_19";
        public const string achievement_10 = "YOUR_ACHIEVEMENT_ID_10";
        public const string achievement_11 = "YOUR_ACHIEVEMENT_ID_11";
        public const string achievement_12 = "YOUR_ACHIEVEMENT_ID_12";
        public const string achievement_13 = "YOUR_ACHIEVEMENT_ID_13";
        public const string achievement_14 = "YOUR_ACHIEVEMENT_ID_14";
        public const string achievement_15 = "YOUR_ACHIEVEMENT_ID_15";
        public const string achievement_20 = "YOUR_ACHIEVEMENT_ID_20";
        public const string achievement_21 = "YOUR_ACHIEVEMENT_ID_21";
        public const string achievement_22 = "YOUR_ACHIEVEMENT_ID_22";
        /// <summary>
        /// The unsuffixed name holds the id ending in 1; members are not in numeric order, with 10
        /// to 15 placed after 19.
        /// </summary>
        public const string achievement = "YOUR_ACHIEVEMENT_ID_1";
        public const string achievement_2 = "YOUR_ACHIEVEMENT_ID_2";
    }
}
