/*
 * Lists ten cities, with Village at 0 as the default.
 */
namespace RenriLia.Game
{
    public enum City
    {
        Village,
        London,
        NewYork,
        Tokyo,
        Village2,
        Paris,
        Pekin,
        Russia,
        Berlin,
        BonusCity
    }
}
