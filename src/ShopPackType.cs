/// <summary>
/// Shop pack kinds with fixed codes: Simple 0, Promo 1.
/// </summary>
public enum ShopPackType
{
    Simple = 0,
    Promo = 1,
}
