/*
 * Lists promo kinds, with None at 0 as the default.
 */
namespace RenriLia.Game
{
    public enum PromoType
    {
        None,
        StorePromo,
        InGamePromo
    }
}
