/*
 * Lists level modes, with None at 0 as the default.
 */
namespace RenriLia.Game
{
    public enum LevelModeType
    {
        None,
        Classic,
        Boss,
        Time,
        BusinessCat,
        Birthday,
        Honey
    }
}
