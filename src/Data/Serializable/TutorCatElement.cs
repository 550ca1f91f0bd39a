using System;
using RenriLia.Game;
using RenriLia.Miscellaneous.DailyReward;
using UnityEngine;

namespace RenriLia.Data.Serializable
{
    /// <summary>
    /// One tutor-cat dialog: the index it is shown for, its title and pages of text, an optional
    /// extra prefab, which cat is drawn and the reward given on OK.
    /// </summary>
    [Serializable]
    public class TutorCatElement
    {
        public int levelIndex;
        public string titleLocalizationId;
        /// <summary>
        /// One localization id per page; at least one is needed.
        /// </summary>
        public string[] textLocalizationIds;
        public GameObject additionPrefab;
        /// <summary>
        /// When set, RenriLia is drawn instead of the cat of cityForImage.
        /// </summary>
        public bool isRenriLiaImage;
        public City cityForImage;
        /// <summary>
        /// A reward of type None gives nothing.
        /// </summary>
        public DailyReward reward;
    }
}
