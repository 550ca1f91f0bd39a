/*
 * Swap takes a Direction and two flags and reports the outcome as a bool.
 */
namespace RenriLia.Game
{
    public interface ISwapable
    {
        bool Swap(Direction direction, bool ControlCustom, bool checkIsSwaping);
    }
}
