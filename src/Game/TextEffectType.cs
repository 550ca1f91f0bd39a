/*
 * Text effect kinds, with None at 0 as the default.
 */
namespace RenriLia.Game
{
    public enum TextEffectType
    {
        None,
        WonderPurr,
        MeowMeowMeow,
        HolyMeow,
        MeowTastic
    }
}
