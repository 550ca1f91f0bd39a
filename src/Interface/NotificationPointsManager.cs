/*
 * Shows notification dots at start when any daily task needs attention, and offers public methods
 * to show or hide every dot.
 */
namespace RenriLia.Interface
{
    using RenriLia.Miscellaneous.DailyTasks;
    using UnityEngine;

    public class NotificationPointsManager : MonoBehaviour
    {
        [SerializeField]
        private GameObject[] notificationPoints;

        private void Start()
        {
            CheckNotificationPointsNeed();
        }

        private void CheckNotificationPointsNeed()
        {
            foreach (DailyTask currentTask in DailyTasksManager.instance.currentTasks)
            {
                // Null entries in currentTasks are skipped.
                if (currentTask == null)
                {
                    continue;
                }
                // A task needs attention when it is completed but not yet rewarded, or when it has
                // not been seen.
                if ((currentTask.isCompleted() && !currentTask.IsRewarded()) || !currentTask.HasSeen())
                {
                    ShowNotificationPoints();
                    // One matching task is enough to show all dots, so the scan stops here.
                    break;
                }
            }
        }

        public void ShowNotificationPoints()
        {
            foreach (GameObject notificationPoint in notificationPoints)
            {
                notificationPoint.SetActive(true);
            }
        }

        public void HideNotificationPoints()
        {
            foreach (GameObject notificationPoint in notificationPoints)
            {
                notificationPoint.SetActive(false);
            }
        }
    }
}
