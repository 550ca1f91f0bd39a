/*
 * Victory panel modes; Award is 0 and so the default.
 */
namespace RenriLia.Interface
{
    public enum VictoryPanelViewMode
    {
        Award,
        AlreadyGiven,
        No3Stars
    }
}
