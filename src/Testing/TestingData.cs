using System;

namespace RenriLia.Testing
{
    /// <summary>
    /// What a tester's won level reports about its balance: the score and the steps or seconds
    /// left when the final mode began, and the fewest seconds the timer reached in time mode.
    /// </summary>
    [Serializable]
    public class TestingData
    {
        public int scoreBeforeFinalMode;
        public int stepsOrSecondsBeforeFinalMode;
        public int minimalSeconds;
    }
}
