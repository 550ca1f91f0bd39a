using System;

namespace RenriLia.Miscellaneous
{
    /// <summary>
    /// Auto-sync switch, kept in PlayerPrefs by FlagButton, and how many victories pass between
    /// two synchronizations.
    /// </summary>
    [Serializable]
    public class AutoSynchronizationSettings
    {
        public bool IsActive;
        public int EachLevelCount = 3;
    }
}
