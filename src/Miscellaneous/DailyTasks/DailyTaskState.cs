/*
 * Daily task states in order, with None at 0 as the default.
 */
namespace RenriLia.Miscellaneous.DailyTasks
{
    public enum DailyTaskState
    {
        None,
        Active,
        Completed,
        Rewarded
    }
}
