/*
 * Handles pause menu actions: pausing sets Time.timeScale to 0 and Level.onPaused, and resuming
 * restores time through DebugControlled.SetTimeScale. Quit and restart go through QuitChecking and
 * RestartChecking: when steps are unspent or infinite mode is on they proceed at once; otherwise
 * LoseLifePanel asks first and calls GoHome or TryToRestart on OK. Those two methods take a life
 * only when steps were spent. The level field is filled from Level.OnLevelInitialized, while
 * GoHome and the TryToRestart methods use the static Level.level.
 */
namespace RenriLia.Interface
{
    using RenriLia.Data;
    using RenriLia.Debug;
    using RenriLia.Game;
    using RenriLia.Game.Levels;
    using RenriLia.Game.LevelGeneration;
    using RenriLia.ScoreSystem;
    using RenriLia.Services;
    using static RenriLia.Services.AnalyticsParameters;
    using UnityEngine;
    using UnityEngine.SceneManagement;
    using static RenriLia.Game.LevelGeneration.Level;

    public class PauseMenu : MonoBehaviour
    {
        /// <summary>
        /// Null until OnLevelInitialized fires; DefeatGame, ContinueGame and both Restart methods
        /// depend on it.
        /// </summary>
        private Level level;
        [SerializeField]
        private GameObject MenuPanel;
        [SerializeField]
        private GameObject PauseButton;
        [SerializeField]
        private LoseLifePanel loseLifePanel;
        [SerializeField]
        private BuyProposalPanel buyProposalPanel;

        private void Awake()
        {
            // Paired with the unsubscribe in OnDestroy.
            Level.OnLevelInitialized += OnLevelInitialized;
        }

        private void OnLevelInitialized(object sender)
        {
            level = sender as Level;
        }

        private void OnDestroy()
        {
            Level.OnLevelInitialized -= OnLevelInitialized;
        }

        public void VictoryGame(bool immediatelyOpenNext)
        {
            if(immediatelyOpenNext)
            {
                // The flag is only ever set here, never cleared.
                SerializeManager.immediatelyOpenNext = true;
            }
            SceneManager.LoadScene("MapLoading"); // missions scene
        }

        public void DefeatGame()
        {
            level.Defeat(true);
        }

        public void ContinueGame(int stepsToAddCount)
        {
            // Steps are added before the level continues, so play resumes with the extra steps
            // already counted.
            StepManager.Increment(stepsToAddCount);
            level.ContinueGame();
        }

        public void ResumeGame()
        {
            ResumeGameWithoutOpenMenuStatic();
        }

        public void ResumeGameWithoutOpenMenu()
        {
            ResumeGameWithoutOpenMenuStatic();
        }

        public static void ResumeGameWithoutOpenMenuStatic()
        {
            DebugControlled.SetTimeScale();
            Level.onPaused = false;
        }

        public void PauseGame()
        {
            // A finished level cannot be paused, so the menu stays closed.
            if(!Level.isFinished)
            {
                PauseGameWithoutOpenMenu();
                MenuPanel.SetActive(true);
            }
        }

        public static void PauseGameWithoutOpenMenu()
        {
            Time.timeScale = 0f;
            Level.onPaused = true;
        }

        public void RestartGameAfterWin()
        {
            // Time is resumed before the restart, so the restarted level does not start with a
            // time scale of 0.
            ResumeGame();
            level.Restart(RestartMoment.AfterVictory);
        }

        public void RestartGame()
        {
            ResumeGame();
            level.Restart(RestartMoment.BeforeVictoryOrDefeat);
        }

        public void LoadScene(int sceneID)
        {
            SceneManager.LoadScene(sceneID);
        }

        public void LoadScene(string scenename)
        {
            SceneManager.LoadScene(scenename);
        }

        public void GoHome()
        {
            if (DebugControlled.settings.enableLogEvents)
            {
                FirebaseSystem.instance.LogEvent(AnalyticsEventType.QuitFromPlayingLevel, new QuitFromPlayingLevelParameters(SerializeManager.levelIndex, !SerializeManager.ContainsHistoryForCurrentLevel(false)).ToArray());
            }
            ResumeGame();
            // When steps were spent, leaving counts as a defeat: a life is taken and the level is
            // defeated instead of loading the map.
            if(!StepManager.StepsNotSpent())
            {
                LifeController.Decrement(true);
                Level.level.Defeat(true);
            }
            else
            {
                SceneManager.LoadScene("MapLoading"); // missions scene
            }
        }

        /// <summary>
        /// This method may be used in OnClick events for Restart button in pause menu
        /// </summary>
        public void TryToRestart()
        {
            LifeController.CheckingForRestore();
            // A life is taken only when steps were spent; the remaining count then decides between
            // a restart and the offer to restore lives.
            if (!StepManager.StepsNotSpent())
            {
                LifeController.Decrement(true);
            }
            if (LifeController.LifesCount > 0)
            {
                Level.level.Restart(RestartMoment.BeforeVictoryOrDefeat);
            }
            else
            {
                buyProposalPanel.Initialize(RewardType.RestoreLifes, BonusType.None);
            }
        }

        public void TryToRestartAfterDefeat()
        {
            // No life is taken on this path; restarting needs at least one life left.
            if (LifeController.LifesCount > 0)
            {
                Level.level.Restart(RestartMoment.AfterDefeat);
            }
            else
            {
                buyProposalPanel.Initialize(RewardType.RestoreLifes, BonusType.None);
                return;
            }
        }

        public void RestartChecking()
        {
            // Unspent steps or infinite mode skip the warning panel.
            if (StepManager.StepsNotSpent() || LifeController.InfiniteMode)
            {
                TryToRestart();
                return;
            }
            loseLifePanel.InitializeForRestart();
        }

        public void QuitChecking()
        {
            // Same rule as RestartChecking, with GoHome as the action.
            if (StepManager.StepsNotSpent() || LifeController.InfiniteMode)
            {
                GoHome();
                return;
            }
            loseLifePanel.InitializeForQuit();
        }
    }
}
