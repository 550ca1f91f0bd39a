// Stand-in for the devtodev SDK: the value types the game passes to DevToDev.Analytics.
using System.Collections.Generic;

namespace DevToDev
{
    public enum AccrualType
    {
        Earned,
        Purchased
    }

    public enum SocialNetwork
    {
        Facebook
    }

    /// <summary>Tutorial steps are numbers from 1; Finish marks the last one.</summary>
    public static class TutorialState
    {
        public const int Finish = -2;
    }

    public class CustomEventParams
    {
        internal readonly List<KeyValuePair<string, string>> parameters = new List<KeyValuePair<string, string>>();

        public void AddParam(string name, string value)
        {
            parameters.Add(new KeyValuePair<string, string>(name, value));
        }
    }

    public class LocationEventParams
    {
        internal string source;
        internal bool? successfulCompletion;
        internal Dictionary<string, int> spent;
        internal Dictionary<string, int> earned;

        public void SetSource(string source)
        {
            this.source = source;
        }

        public void SetSuccessfulCompletion(bool successfulCompletion)
        {
            this.successfulCompletion = successfulCompletion;
        }

        public void SetSpent(Dictionary<string, int> spent)
        {
            this.spent = new Dictionary<string, int>(spent);
        }

        public void SetEarned(Dictionary<string, int> earned)
        {
            this.earned = new Dictionary<string, int>(earned);
        }
    }
}
