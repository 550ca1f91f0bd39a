/*
 * Lists bonus rewards; combined ones such as BombPaw are values of their own, not flag sums.
 */
namespace RenriLia.Game
{
    public enum BonusRewardType
    {
        None,
        Bomb,
        RenriLia,
        Paw,
        BombPaw,
        BombAngel,
        All,
        PawAngel
    }
}
