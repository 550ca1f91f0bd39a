// Stand-in for the Firebase SDK: Analytics Parameter, written from the game's calls.
namespace Firebase.Analytics
{
    public class Parameter
    {
        internal readonly string name;
        internal readonly object value;

        public Parameter(string parameterName, string parameterValue)
        {
            name = parameterName;
            value = parameterValue;
        }

        public Parameter(string parameterName, long parameterValue)
        {
            name = parameterName;
            value = parameterValue;
        }

        public Parameter(string parameterName, double parameterValue)
        {
            name = parameterName;
            value = parameterValue;
        }
    }
}
