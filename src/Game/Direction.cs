/*
 * Right is 0 and None is 4; the diagonals follow None at 5 to 8.
 */
namespace RenriLia.Game
{
    public enum Direction
    {
        Right = 0,
        Left,
        Up,
        Down,
        None,
        UpLeft,
        UpRight,
        DownLeft,
        DownRight
    }
}
