/*
 * Editor-created asset choosing which level mechanics the pre-level panel shows and which sprite
 * each one gets, with the sprites ordered by flag bit position.
 */
using System;
using RenriLia.Game;
using RenriLia.Miscellaneous.Attributes;
using UnityEngine;

namespace RenriLia.Data.Serializable
{
    [CreateAssetMenu(menuName = "Game Settings/LevelMechanicsShowing Settings")]
    public class LevelMechanicsShowingSettings : ScriptableObject
    {
        [BitMask(typeof(LevelMechanicType))]
        [Tooltip("Маска механик, которые нужно показывать на преуровневой панели")]
        [SerializeField]
        private LevelMechanicType mechanicsToShow;

        [Tooltip("Спрайты механик, для отображения на преуровневой панели")]
        [SerializeField]
        private Sprite[] mechanicSprites;

        /// <summary>
        /// True only if every bit of the argument is in the mask, so a combined value needs all of
        /// its flags set.
        /// </summary>
        public bool MechanicNeedsToBeShown(LevelMechanicType mechanicType)
        {
            return (mechanicsToShow & mechanicType) == mechanicType;
        }

        /// <summary>
        /// Finds a single flag's bit position by shifting 1 left once per step, for as many steps
        /// as the enum has values; e.g. value 4 matches on the third step and returns 2. A combined
        /// or unmatched value returns -1, and GetSpriteForMechanic then throws
        /// IndexOutOfRangeException.
        /// </summary>
        private int GetIndex(LevelMechanicType mechanicType)
        {
            int bitFlag = 1;
            for (int i = 0; i < Enum.GetValues(typeof(LevelMechanicType)).Length; i++)
            {
                if ((int)mechanicType == bitFlag)
                {
                    return i;
                }
                bitFlag <<= 1;
            }

            return -1;
        }

        public Sprite GetSpriteForMechanic(LevelMechanicType mechanicType)
        {
            return mechanicSprites[GetIndex(mechanicType)];
        }
    }
}
