/*
 * Fills a task list element for a cat-tap task, passing the tapped count, the target and the
 * minimum fish award to the shared setup. Other task types get only the base setup.
 */
using Object = System.Object;

namespace RenriLia.Miscellaneous.DailyTasks
{
    public class CatTapDailyTaskPrefab : DailyTaskElementPrefab
    {
        public override void Initialize(DailyTask dailyTask)
        {
            base.Initialize(dailyTask);

            if (dailyTask is CatTapDailyTask catTapDailyTask)
            {
                float progress = catTapDailyTask.GetCountOfTappedCats();
                float aimCount = catTapDailyTask.aimCount;
                SetupInterfaceElements(progress, aimCount, dailyTask.awardFishCountMin);
            }
        }
    }
}
