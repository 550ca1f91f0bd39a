using System.Collections;
using System.Linq;
using RenriLia.Data.Localization;
using RenriLia.Game;
using RenriLia.Game.LevelGeneration;
using RenriLia.InputSystem;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace RenriLia.Miscellaneous.InteractiveTutorial
{
    /// <summary>
    /// Persistent singleton that plays an interactive tutorial sequence step by step: each step
    /// puts the invert mask over a scene element, blocks input as set, shows its text and waits
    /// for the event that completes it.
    /// </summary>
    public class InteractiveTutorialSystem : MonoBehaviour
    {
        public static InteractiveTutorialSystem instance;

        [SerializeField] private InteractiveTutorialSettings settings;
        /// <summary>
        /// A child of this object: the sequence runs here, so hiding the panel does not stop it.
        /// </summary>
        [SerializeField] private GameObject tutorialPanel;
        [SerializeField] private Image invertMask;
        [SerializeField] private GameObject wholeScreenBlock;
        [SerializeField] private GameObject exceptMaskWindowBlock;
        [SerializeField] private LocalizedText stepText;
        [SerializeField] private Button okButton;

        private Coroutine sequenceCoroutine;
        private GlobalEventType raisedEvent;
        private bool playerActed;
        private bool swipeControlDisabled;

        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
                DontDestroyOnLoad(gameObject);
                okButton.onClick.AddListener(OnOkButtonClicked);
                SceneManager.sceneLoaded += OnSceneLoaded;
            }
            else
            {
                DestroyImmediate(gameObject);
            }
        }

        private void OnDestroy()
        {
            if (instance == this)
            {
                SwipeControl.OnPlayerAction -= OnPlayerAction;
                SceneManager.sceneLoaded -= OnSceneLoaded;
            }
        }

        /// <summary>
        /// Starts the sequence with this index in the settings; a sequence still running is
        /// dropped.
        /// </summary>
        public void EnableInteractiveTutorial(int index)
        {
            StopSequence();
            // SwipeControl.OnDestroy clears its event with each level, so every tutorial subscribes
            // anew; the handler is removed first so it is never added twice.
            SwipeControl.OnPlayerAction -= OnPlayerAction;
            SwipeControl.OnPlayerAction += OnPlayerAction;
            sequenceCoroutine = StartCoroutine(SequenceProcess(settings.sequences[index]));
        }

        private IEnumerator SequenceProcess(InteractiveTutorialSequence sequence)
        {
            tutorialPanel.SetActive(true);
            foreach (InteractiveTutorialSequenceStep step in sequence.sequenceSteps)
            {
                yield return StepProcess(step);
            }
            tutorialPanel.SetActive(false);
            sequenceCoroutine = null;
        }

        /// <summary>
        /// A step whose event is InteractiveTutorialOkButtonClicked shows the OK button and ends
        /// on its click; a step with None ends on the player's next move on the board.
        /// </summary>
        private IEnumerator StepProcess(InteractiveTutorialSequenceStep step)
        {
            SetMask(step);
            wholeScreenBlock.SetActive(step.InvertMaskBlockType == InvertMaskBlockType.WholeScreen);
            exceptMaskWindowBlock.SetActive(step.InvertMaskBlockType == InvertMaskBlockType.WholeScreenExceptMaskWindow);
            stepText.SetKey(step.textLocId);

            if (step.disableSwipeControl)
            {
                Level.level.SwipeControlSetActive(false);
                swipeControlDisabled = true;
            }

            raisedEvent = GlobalEventType.None;
            playerActed = false;
            if (step.stepCompletitionEvent == GlobalEventType.None)
            {
                okButton.gameObject.SetActive(false);
                yield return new WaitUntil(() => playerActed);
            }
            else
            {
                okButton.gameObject.SetActive(step.stepCompletitionEvent == GlobalEventType.InteractiveTutorialOkButtonClicked);
                yield return new WaitUntil(() => raisedEvent == step.stepCompletitionEvent);
            }

            EnableSwipeControl();
        }

        private void EnableSwipeControl()
        {
            if (swipeControlDisabled && Level.level != null)
                Level.level.SwipeControlSetActive(true);
            swipeControlDisabled = false;
        }

        /// <summary>
        /// Drops a running sequence, gives the board back its swipes and hides the panel.
        /// </summary>
        private void StopSequence()
        {
            if (sequenceCoroutine == null)
                return;
            StopCoroutine(sequenceCoroutine);
            sequenceCoroutine = null;
            EnableSwipeControl();
            tutorialPanel.SetActive(false);
        }

        /// <summary>
        /// A tutorial belongs to the level it was started in, so loading another single scene
        /// drops it.
        /// </summary>
        private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
                StopSequence();
        }

        /// <summary>
        /// The mask is hidden when its type is None or no element in the scene has the step's id.
        /// Its sprite is taken by the InvertMaskType value, and scaleBias is added to its scale.
        /// </summary>
        private void SetMask(InteractiveTutorialSequenceStep step)
        {
            InteractiveTutorialElement element = FindObjectsOfType<InteractiveTutorialElement>()
                .FirstOrDefault(e => e.id == step.maskElementId);

            bool showMask = step.invertMaskType != InvertMaskType.None && element != null;
            invertMask.gameObject.SetActive(showMask);
            if (showMask)
            {
                invertMask.sprite = settings.invertMaskSprites[(int)step.invertMaskType];
                invertMask.transform.position = element.transform.position;
                invertMask.transform.localScale = Vector3.one * (1f + step.scaleBias);
            }
        }

        private void OnOkButtonClicked()
        {
            raisedEvent = GlobalEventType.InteractiveTutorialOkButtonClicked;
        }

        private void OnPlayerAction()
        {
            playerActed = true;
        }
    }
}
