/*
 * Super cat kinds; None is 0, then Frank 1 through Helga 9.
 */
namespace RenriLia.Game
{
    public enum SuperCatType
    {
        None = 0,
        Frank,
        William,
        Michael,
        Hoshi,
        Emma,
        Leo,
        Miley,
        Ivan,
        Helga
    }
}
