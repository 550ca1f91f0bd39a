/*
 * Shop kinds; FishShop is 0 and so the default.
 */
namespace RenriLia.Interface
{
    public enum ShopType
    {
        FishShop,
        BonusShop,
        LifeShop,
        FridgeShop
    }
}
