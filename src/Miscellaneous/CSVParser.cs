/*
 * Reads one named column of a CSV text asset as ints or floats, or pairs two columns into a
 * dictionary. Each reader splits the text into lines and finds the column by an exact header match
 * on the first line. It then parses that field from every later line.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace RenriLia.Miscellaneous
{
    public static class CSVParser
    {
        public static List<int> ReadIntList(string columnName, TextAsset csvFile, string lineSeperator, string fieldSeperator)
        {
            // Empty lines are dropped, so blank lines never count as rows, and the first non-empty
            // line is the header.
            string[] allLines = csvFile.text.Split(new string[] { lineSeperator }, System.StringSplitOptions.RemoveEmptyEntries);
            List<int> valueList = new List<int>();
            int columnNumber = -1;
            for (int i = 0; i < allLines.Length; i++)
            {
                // Empty fields are kept, so a blank cell leaves the later columns in place.
                string[] line = allLines[i].Split(new string[] { fieldSeperator }, System.StringSplitOptions.None);

                if (i == 0)
                {
                    for (int j = 0; j < line.Length; j++)
                    {
                        if (line[j] == columnName)
                        {
                            columnNumber = j;
                            break;
                        }
                    }
                    continue;
                }
                else if (columnNumber == -1)
                {
                    UnityEngine.Debug.LogError("There is no such column!");
                    continue;
                }
                // Rows too short to reach the column are skipped without error, while a field that
                // is not a whole number makes int.Parse throw.
                if (line.Length > columnNumber)
                {
                    valueList.Add(int.Parse(line[columnNumber]));
                }
            }
            return valueList;
        }

        /// <summary>
        /// Follows the same steps as ReadIntList, but parses each field as a float.
        /// </summary>
        public static List<float> ReadFloatList(string columnName, TextAsset csvFile, string lineSeperator, string fieldSeperator)
        {
            string[] allLines = csvFile.text.Split(new string[] { lineSeperator }, System.StringSplitOptions.RemoveEmptyEntries);
            List<float> valueList = new List<float>();
            int columnNumber = -1;
            for (int i = 0; i < allLines.Length; i++)
            {
                string[] line = allLines[i].Split(new string[] { fieldSeperator }, System.StringSplitOptions.None);

                if (i == 0)
                {
                    for (int j = 0; j < line.Length; j++)
                    {
                        if (line[j] == columnName)
                        {
                            columnNumber = j;
                            break;
                        }
                    }
                    continue;
                }
                else if (columnNumber == -1)
                {
                    UnityEngine.Debug.LogError("There is no such column!");
                    continue;
                }
                if (line.Length > columnNumber)
                {
                    // Parses with the invariant culture, so the decimal separator is a dot on
                    // every device.
                    valueList.Add(float.Parse(line[columnNumber], CultureInfo.InvariantCulture));
                }
            }
            return valueList;
        }

        /// <summary>
        /// Pairs the two columns by their position in the returned lists. Keys past the last value
        /// are dropped, and a repeated key makes Dictionary.Add throw. Example: a header id;cost
        /// with rows 1;10 and 2;20 gives {1: 10, 2: 20}.
        /// </summary>
        public static Dictionary<int, int> ReadIntDictionary(string keyColumnName, string valueColumnName, TextAsset csvFile, string lineSeperator, string fieldSeperator)
        {
            List<int> keys = ReadIntList(keyColumnName, csvFile, lineSeperator, fieldSeperator);
            List<int> values = ReadIntList(valueColumnName, csvFile, lineSeperator, fieldSeperator);

            Dictionary<int, int> dict = new Dictionary<int, int>();

            for (int i = 0; i < keys.Count; i++)
            {
                if (values.Count > i)
                {
                    dict.Add(keys[i], values[i]);
                }
            }

            return dict;
        }

        /// <summary>
        /// Uses the same pairing rules as ReadIntDictionary, with keys read as ints and values as
        /// floats.
        /// </summary>
        public static Dictionary<int, float> ReadFloatDictionary(string keyColumnName, string valueColumnName, TextAsset csvFile, string lineSeperator, string fieldSeperator)
        {
            List<int> keys = ReadIntList(keyColumnName, csvFile, lineSeperator, fieldSeperator);
            List<float> values = ReadFloatList(valueColumnName, csvFile, lineSeperator, fieldSeperator);

            Dictionary<int, float> dict = new Dictionary<int, float>();

            for (int i = 0; i < keys.Count; i++)
            {
                if (values.Count > i)
                {
                    dict.Add(keys[i], values[i]);
                }
            }

            return dict;
        }
    }
}
