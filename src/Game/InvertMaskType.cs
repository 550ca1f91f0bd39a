/*
 * Lists mask shapes, with None at 0 as the default.
 */
namespace RenriLia.Game
{
    public enum InvertMaskType
    {
        None,
        Round,
        Corner,
        Square
    }
}
