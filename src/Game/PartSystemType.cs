/*
 * Lists part system kinds, with None at 0 as the default.
 */
namespace RenriLia.Game
{
    public enum PartSystemType
    {
        None,
        Wood,
        Cartboard,
        Chain,
        Ice,
        Fodder
    }
}
