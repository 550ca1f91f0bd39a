/*
 * Life purchase kinds with fixed codes 0 to 2.
 */
namespace RenriLia.Game
{
    public enum LifeBuyType
    {
        None = 0,
        SimpleLife = 1,
        InfiniteLife = 2
    }
}
