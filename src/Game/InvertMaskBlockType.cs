/*
 * Lists mask block modes, with None at 0 as the default.
 */
namespace RenriLia.Game
{
    public enum InvertMaskBlockType
    {
        None,
        WholeScreen,
        WholeScreenExceptMaskWindow
    }
}
