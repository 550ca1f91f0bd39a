/*
 * Popup positions with explicit codes; no member is 0, so default(Gravity) has no name.
 */
namespace GooglePlayGames.BasicApi
{
    public enum Gravity
    {
        TOP = 48,
        BOTTOM = 80,
        LEFT = 3,
        RIGHT = 5,
        CENTER_HORIZONTAL = 1
    }
}
