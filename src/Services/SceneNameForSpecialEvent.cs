/*
 * Special event scenes, with None at 0 as the default.
 */
namespace RenriLia.Services
{
    public enum SceneNameForSpecialEvent
    {
        None,
        DailyReward,
        SuperCatCatalog
    }
}
