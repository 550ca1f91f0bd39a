/*
 * Lists global events, with None at 0 as the default.
 */
namespace RenriLia.Game
{
    public enum GlobalEventType
    {
        None,
        InteractiveTutorialOkButtonClicked
    }
}
