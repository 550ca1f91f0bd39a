/*
 * Purchase kinds for super cats, with None at 0 as the default.
 */
namespace RenriLia.Miscellaneous.SuperCats
{
    public enum SuperCatBuyableType
    {
        None,
        InGame,
        Store
    }
}
