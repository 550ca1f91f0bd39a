/*
 * Lists fourteen special mark kinds, with None at 0 as the default.
 */
namespace RenriLia.Game
{
    public enum ExtraMarkType
    {
        None,
        VerticalExploder,
        HorizontalExploder,
        BothExploder,
        Bomb,
        RenriLia,
        SuperBomb,
        SuperExploder,
        VerticalExploderWide,
        HorizontalExploderWide,
        BothExploderWide,
        BothExploderWideV,
        BothExploderWideH,
        BothExploderAngled
    }
}
