// Stand-in for the Firebase SDK: Remote Config ConfigValue, written from the game's calls.
// A missing key reads as "" (0, false); text that is not a number or a boolean throws FormatException.
using System;
using System.Globalization;

namespace Firebase.RemoteConfig
{
    /// <summary>
    /// Unlike Firebase's ConfigValue, this stub has no Source or ByteValues property, so a missing
    /// key cannot be told apart from one set to "".
    /// </summary>
    public struct ConfigValue
    {
        readonly string text;

        internal ConfigValue(string text)
        {
            this.text = text;
        }

        public string StringValue
        {
            get { return text ?? ""; }
        }

        public long LongValue
        {
            get
            {
                if (string.IsNullOrEmpty(text))
                    return 0;
                return long.Parse(text.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture);
            }
        }

        public double DoubleValue
        {
            get
            {
                if (string.IsNullOrEmpty(text))
                    return 0;
                return double.Parse(text.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture);
            }
        }

        public bool BooleanValue
        {
            get
            {
                if (string.IsNullOrEmpty(text))
                    return false;
                switch (text.Trim().ToLowerInvariant())
                {
                    case "1":
                    case "true":
                    case "t":
                    case "yes":
                    case "y":
                    case "on":
                        return true;
                    case "0":
                    case "false":
                    case "f":
                    case "no":
                    case "n":
                    case "off":
                        return false;
                    default:
                        throw new FormatException("Not a boolean: " + text);
                }
            }
        }
    }
}
