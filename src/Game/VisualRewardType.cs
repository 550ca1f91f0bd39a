/*
 * Fixed codes 0 to 7; InfiniteLifes is 6 here but 5 in RewardType.
 */
namespace RenriLia.Game
{
    public enum VisualRewardType
    {
        None = 0,
        GoldFish = 1,
        Bomb = 2,
        RenriLia = 3,
        Paw = 4,
        SuperCatCard = 5,
        InfiniteLifes = 6,
        LifesRestore = 7
    }
}
