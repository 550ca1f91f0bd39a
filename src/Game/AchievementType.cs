/*
 * Lists thirteen achievement kinds with no None member, so the default value is WeekPlaying.
 */
namespace RenriLia.Game
{
    public enum AchievementType
    {
        WeekPlaying,
        ThreeStarLevelsCollect,
        ComboCA,
        CloudDissolve,
        CatsFeed,
        TimeSpent,
        FastFeed,
        BonusUsing,
        LastStepVictory,
        LotMarksDestroyed,
        ThreeCatsSimult,
        BombUsed,
        DailyTaskConsecutive
    }
}
