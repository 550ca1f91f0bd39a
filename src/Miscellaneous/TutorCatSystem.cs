using System;
using RenriLia.Data;
using RenriLia.Data.Serializable;
using RenriLia.Game;
using RenriLia.Interface;
using UnityEngine;

namespace RenriLia.Miscellaneous
{
    /// <summary>
    /// Persistent singleton that shows each tutor-cat dialog once: the dialog for an index opens in
    /// the TutorCatPanel the first time it is asked for and is recorded in TutorCatHistory.
    /// </summary>
    public class TutorCatSystem : MonoBehaviour
    {
        public static TutorCatSystem instance;

        [SerializeField] private TutorCatSettings settings;
        [SerializeField] private TutorCatPanel tutorCatPanel;
        [SerializeField] private Sprite tutorRenriLia;
        /// <summary>
        /// Indexed by the City enum value.
        /// </summary>
        [SerializeField] private Sprite[] tutorCatsByCity;

        private TutorCatHistory history;

        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
                DontDestroyOnLoad(gameObject);
                history = Configurations.GetTutorCatHistory();
            }
            else
            {
                DestroyImmediate(gameObject);
            }
        }

        /// <summary>
        /// Opens the dialog for this index unless it was already shown or none exists; then onDone
        /// runs at once. Otherwise it runs when OK closes the dialog, before the reward is given.
        /// </summary>
        public void ShowTutorialByIndex(int index, Action onDone)
        {
            string tutorialId = index.ToString();
            TutorCatElement tutorial = settings.GetElementForIndex(index);

            if (tutorial == null || history.TutorialHasSeen(tutorialId))
            {
                if (onDone != null)
                    onDone();
                return;
            }

            // Recorded when shown, so the dialog does not come back even if it is never closed.
            history.Add(tutorialId);

            tutorCatPanel.Initialize(tutorial, delegate
            {
                tutorCatPanel.gameObject.SetActive(false);
                if (onDone != null)
                    onDone();
            });
        }

        public Sprite GetTutorRenriLia()
        {
            return tutorRenriLia;
        }

        public Sprite GetTutorCatByCity(City city)
        {
            return tutorCatsByCity[(int)city];
        }
    }
}
