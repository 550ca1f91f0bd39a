/*
 * Lists the board effect kinds, seventeen members numbered in order from None at 0 to ZipMark at
 * 16, so None is the default value.
 */
namespace RenriLia.Data
{
    public enum MarkEffectType
    {
        None,
        SimpleMarkDestroy,
        BombDestroy,
        RenriLiaBonus,
        PawBonus,
        ExtraCombo,
        ChainDestroy,
        SuperAbility,
        BoxDestroy,
        SuperBombDestroy,
        ExtraExploder,
        BubbleDestroy,
        SuperAbilityReady,
        Portal,
        SuperRenriLia,
        SwapPlaces,
        ZipMark
    }
}
