/*
 * Lists bonus kinds; None is 4, so the default is Bomb.
 */
namespace RenriLia.Game
{
    public enum BonusType
    {
        Bomb,
        RenriLia,
        Paw,
        All,
        None
    }
}
