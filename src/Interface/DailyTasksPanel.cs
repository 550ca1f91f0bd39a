/*
 * Fills a container with one UI element per current daily task and shows a big-prize panel once
 * every task has been rewarded. On enable it subscribes to the task manager's all-rewarded event,
 * rebuilds the task list from scratch and hides notification points. If a prize is already
 * pending, it opens the prize panel at once. The prize button grants the generated reward and then
 * clears the manager's prize flag. EnablePanel rewinds the animator and activates the object a
 * tenth of a second later, and that activation runs the enable path.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using RenriLia.Miscellaneous.DailyReward;
using RenriLia.Miscellaneous.DailyTasks;

namespace RenriLia.Interface
{
    public class DailyTasksPanel : MonoBehaviour
    {
        [SerializeField] private GameObject[] taskPrefabs;
        [SerializeField] private GameObject noTaskPrefab;
        [SerializeField] private RectTransform placeToTask;
        [SerializeField] private Animator thisAnimator;

        [SerializeField] private GameObject bigPrizePanel;
        [SerializeField] private ImageCountElement prizeElement;
        [SerializeField] private Button bigPrizeButton;

        [SerializeField] private NotificationPointsManager notificationPointsManager;

        private List<DailyTaskElementPrefab> tasks;

        private void InitializeBigPrizePanel()
        {
            bigPrizePanel.SetActive(true);
            DailyReward bigPrize = DailyTasksManager.instance.GenerateRandomBigPrize();
            prizeElement.Initialize(bigPrize);
            // Old listeners are cleared first so that a reopened panel does not grant earlier
            // prizes again on one click.
            bigPrizeButton.onClick.RemoveAllListeners();
            bigPrizeButton.onClick.AddListener(delegate {
                bigPrizePanel.SetActive(false);
                DailyRewardGiver.GiveReward(bigPrize, true, false);
                // The flag is reset only after the reward has been given, so a pending prize is
                // cleared only once it has actually been paid out.
                DailyTasksManager.instance.ResetBigPrizeFlag();
            });
        }

        private void OnEnable()
        {
            DailyTasksManager.instance.OnAllTasksRewarded += InitializeBigPrizePanel;
            CreateTaskPrefabs();
            notificationPointsManager.HideNotificationPoints();
            if (DailyTasksManager.instance.BigPrizeReadyToGive) InitializeBigPrizePanel();
        }

        private void OnDisable()
        {
            if (DailyTasksManager.instance.OnAllTasksRewarded != null) DailyTasksManager.instance.OnAllTasksRewarded -= InitializeBigPrizePanel;
        }

        private void CreateTaskPrefabs()
        {
            DestroyAllChildsOfTaskPlace();
            GameObject thisTask = null;
            // Each task type maps to a fixed prefab slot: CatTap uses slot 0, StarCollect slot 1
            // and FirstAttempt slot 2. Any other task type creates no element.
            foreach (var task in DailyTasksManager.instance.currentTasks)
            {
                if (task is CatTapDailyTask)
                {
                    thisTask = Instantiate(taskPrefabs[0], placeToTask, false);
                }
                else if (task is StarCollectDailyTask)
                {
                    thisTask = Instantiate(taskPrefabs[1], placeToTask, false);
                }
                else if (task is FirstAttemptDailyTask)
                {
                    thisTask = Instantiate(taskPrefabs[2], placeToTask, false);
                }

                if (thisTask != null)
                {
                    DailyTaskElementPrefab thisPrefab = thisTask.GetComponent<DailyTaskElementPrefab>();
                    thisPrefab.Initialize(task);
                }
                // Resetting to null stops a task of an unmatched type from initializing the
                // element created for the previous task.
                thisTask = null;
            }

            // When there are exactly two tasks, a placeholder element is appended after them. Any
            // other count adds no placeholder.
            if (DailyTasksManager.instance.currentTasks.Count == 2)
                Instantiate(noTaskPrefab, placeToTask, false);
        }

        public void EnablePanel()
        {
            thisAnimator.playbackTime = 0.0f;
            // Invoke looks the method up by its name string, so renaming EnablePanelAdjourned
            // breaks this call silently with no compile error.
            Invoke("EnablePanelAdjourned", 0.1f);
        }
        private void EnablePanelAdjourned()
        {
            gameObject.SetActive(true);
        }

        private void DestroyAllChildsOfTaskPlace()
        {
            // The child count is read once because DestroyImmediate removes each child at once and
            // shifts the rest down. With 3 children, the loop runs three times and removes index 0
            // each time.
            int childs = placeToTask.childCount;
            for (int i = 0; i < childs; i++)
            {
                DestroyImmediate(placeToTask.GetChild(0).gameObject);
            }
        }
    }
}
