/*
 * Editor asset of tutor-cat elements; GetElementForIndex returns the first element whose
 * levelIndex matches, or the default value when none does.
 */
using UnityEngine;
using System.Linq;

namespace RenriLia.Data.Serializable
{
    [CreateAssetMenu(menuName = "Game Settings/TutorCat Settings")]
    public class TutorCatSettings : ScriptableObject
    {
        [Tooltip("Элементы реплик")]
        public TutorCatElement[] elements;

        public TutorCatElement GetElementForIndex(int index)
        {
            return elements.FirstOrDefault(e => e.levelIndex == index);
        }
    }
}
