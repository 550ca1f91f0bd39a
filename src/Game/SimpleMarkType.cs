/*
 * Lists simple mark kinds; None is last, at 16, so the default is Brocolli, and inserting a member
 * shifts later numbers.
 */
namespace RenriLia.Game
{
    [System.Serializable]
    public enum SimpleMarkType
    {
        Brocolli,
        Cheese,
        Fish,
        Raspberry,
        Meat,
        Milk,
        Yogurt,
        Special,
        LightBox,
        Waffle,
        Honey,
        Fodder,
        Box,
        Mushroom,
        TimeMark,
        Cake,
        None
    }
}
