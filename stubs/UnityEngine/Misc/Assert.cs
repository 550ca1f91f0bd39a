// Stand-in for the Unity engine: UnityEngine.Assertions, written from the game's calls.
using System;

namespace UnityEngine.Assertions
{
    public class AssertionException : Exception
    {
        public AssertionException(string message) : base(message)
        {
        }
    }

    public static class Assert
    {
        /// <summary>Throws AssertionException when the condition is false.</summary>
        public static void IsTrue(bool condition)
        {
            if (!condition)
                throw new AssertionException("Assertion failed: the value was false, true was expected.");
        }
    }
}
