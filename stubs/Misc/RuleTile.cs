// Stand-in for the 2D Tilemap Extras package: RuleTile, a tile asset the game places on tilemaps (state only).
using UnityEngine.Tilemaps;

namespace UnityEngine
{
    public class RuleTile : TileBase
    {
    }
}
