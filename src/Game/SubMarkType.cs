/*
 * Sub mark kinds; None is 3, so the default is Yogurt.
 */
namespace RenriLia.Game
{
    public enum SubMarkType
    {
        Yogurt,
        Ketchup,
        Cheese,
        None
    }
}
