/*
 * Editor-created asset of help panel entries, each tying a tutorial type to a button sprite, a
 * size multiplier, a tutorial prefab and a level that must be open first.
 */
using System;
using System.Linq;
using UnityEngine;

namespace RenriLia.Data.Serializable
{
    [Serializable]
    public class HelpPanelButtonElement
    {
        [Tooltip("Наименование элемента подсказки (для отображения его в списке массива)")]
        public string name;
        [Tooltip("Тип туториала, которому соответствует данная подсказка")]
        public TutorialType type;
        [Tooltip("Спрайт кнопки подсказки")]
        public Sprite sprite;
        [Tooltip("Множитель размера спрайта кнопки подсказки")]
        public float sizeMultiplier;
        [Tooltip("Префаб туториала")]
        public GameObject tutorialPrefab;
        [Tooltip("Данный уровень должен быть открыт, чтобы эту подсказку можно было посмотреть в меню справки")]
        public int needOpenedLevelIndex;
    }

    [CreateAssetMenu(menuName = "Game Settings/HelpPanel Settings")]
    public class HelpPanelSettings : ScriptableObject
    {
        [Tooltip("Конфиги использумых подсказок")]
        public HelpPanelButtonElement [] elements;

        /// <summary>
        /// Linear search that returns the first entry with a matching type, or null when none
        /// matches; with duplicate types, the later entries are never returned.
        /// </summary>
        public HelpPanelButtonElement GetElementForTutorial(TutorialType type)
        {
            return elements.FirstOrDefault(e => e.type == type);
        }
    }
}
