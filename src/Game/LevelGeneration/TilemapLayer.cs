/*
 * Lists tilemap layers, with None at 0 as the default.
 */
namespace RenriLia.Game.LevelGeneration
{
    public enum TilemapLayer
    {
        None,
        Cells,
        Submarks,
        Walls
    }
}
