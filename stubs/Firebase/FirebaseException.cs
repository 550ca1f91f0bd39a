// Stand-in for the Firebase SDK: the error a failed Firebase task carries.
using System;

namespace Firebase
{
    public class FirebaseException : Exception
    {
        public FirebaseException(string message) : base(message)
        {
        }
    }
}
