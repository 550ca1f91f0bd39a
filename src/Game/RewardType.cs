/*
 * Reward kinds with fixed codes 0 to 6, None at 0.
 */
namespace RenriLia.Game
{
    public enum RewardType
    {
        None = 0,
        Bonus = 1,
        Goldfish = 2,
        Fridge = 3,
        SuperCatCard = 4,
        InfiniteLifes = 5,
        RestoreLifes = 6
    }
}
