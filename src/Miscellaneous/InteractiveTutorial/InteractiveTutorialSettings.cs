/*
 * Designer asset for interactive tutorials. It holds mask sprites indexed by InvertMaskType and a
 * list of sequences, each an ordered array of steps. A step names the masked element and the
 * global event that completes it, picks a mask shape and block type, and sets a scale bias, a
 * swipe-disable flag and a localization text id.
 */
using System;
using UnityEngine;
using NaughtyAttributes;
using RenriLia.Game;
namespace RenriLia.Miscellaneous.InteractiveTutorial
{
    [CreateAssetMenu(menuName = "Game Settings/Interactive Tutorial Settings")]
    public class InteractiveTutorialSettings : ScriptableObject
    {
        [Tooltip("Окошки обратной маски. Должны соответствовать индексам перечисления InvertMaskType")] public Sprite[] invertMaskSprites;
        [Tooltip("Настройки последовательностей туториалов. Вызов туториалов из кода должен происходить с помощью индексов этого массива")] public InteractiveTutorialSequence[] sequences;
    }

    [Serializable]public class InteractiveTutorialSequence
    {
        public InteractiveTutorialSequenceStep[] sequenceSteps;
    }
    [Serializable]public class InteractiveTutorialSequenceStep
    {
        /// <summary>
        /// Unity serializes these fields by name, so renaming any of them drops the values stored
        /// in existing settings assets.
        /// </summary>
        public string maskElementId;
        public GlobalEventType stepCompletitionEvent;
        public InvertMaskType invertMaskType;
        public InvertMaskBlockType InvertMaskBlockType;
        public float scaleBias;
        public bool disableSwipeControl;
        public string textLocId;
    }

}
