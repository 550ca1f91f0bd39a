/*
 * Lists tutorial kinds; None is last, at 19, so an unset field defaults to SimpleCombo, not None.
 */
namespace RenriLia.Data.Serializable
{
    public enum TutorialType
    {
        SimpleCombo,
        Bomb,
        Cheese,
        Boss,
        RenriLia,
        Boxes,
        TimeMode,
        Yougurt,
        BirthdayMode,
        TimeMarkMode,
        Portal,
        Fodder,
        Honey,
        Bubble,
        Ice,
        VG,
        Paw,
        Bonuses,
        SuperCats,
        None
    }
}
