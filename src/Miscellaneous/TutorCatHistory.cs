/*
 * Keeps a serializable list of tutorial ids the player has seen and writes it as indented JSON to
 * TutorCatHistory.json under Application.persistentDataPath. Add appends an id only if the private
 * indexer's linear search does not already find it, so the array holds no duplicates, and a null
 * array is treated as empty.
 */
using UnityEngine;
using System.IO;

namespace RenriLia.Miscellaneous
{
    [System.Serializable]
    public class TutorCatHistoryElement
    {
        public string elementId;
    }

    [System.Serializable]
    public class TutorCatHistory
    {
        public TutorCatHistoryElement[] elements;

        public void SaveToJSON()
        {
            System.IO.File.WriteAllText(Application.persistentDataPath + "/TutorCatHistory.json", JsonUtility.ToJson(this, true));
        }
        public bool TutorialHasSeen(string tutorialId)
        {
            return this[tutorialId] != null;
        }

        /// <summary>
        /// The file is rewritten on every call, even when the id was already present and nothing
        /// changed.
        /// </summary>
        public void Add(string tutorialId)
        {
            if (!TutorialHasSeen(tutorialId))
            {
                // Copying into a List and back to an array is how the fixed-size array grows by
                // one, e.g. two stored ids become three.
                var tempElements = elements == null ? new System.Collections.Generic.List<TutorCatHistoryElement>() : new System.Collections.Generic.List<TutorCatHistoryElement>(elements);
                tempElements.Add(new TutorCatHistoryElement { elementId = tutorialId });

                elements = tempElements.ToArray();
            }

            SaveToJSON();
        }

        private TutorCatHistoryElement this[string tutorialId]
        {
            get
            {
                if (elements != null)
                {
                    for (int i = 0; i < elements.Length; i++)
                    {
                        if (elements[i].elementId == tutorialId)
                        {
                            return elements[i];
                        }
                    }
                }
                return null;
            }
        }
    }
}
