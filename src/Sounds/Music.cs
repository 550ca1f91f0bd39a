/*
 * Music tracks; None is last, at 8, so the default is Level.
 */
namespace RenriLia.Sounds
{
    public enum Music
    {
        Level,
        CityVillage,
        CityLondon,
        CityNewYork,
        FirstTutorial,
        Ship,
        ShipAmbi,
        BonusCity,
        None
    }
}
