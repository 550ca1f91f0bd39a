// Stand-in for the Unity engine: Tilemap and TileBase, written from the game's calls.
// The tilemap keeps its tiles by cell and returns them; cells are one unit of the tilemap's own space.
using System;
using System.Collections.Generic;

namespace UnityEngine.Tilemaps
{
    public class TileBase : Object
    {
        public TileBase()
        {
        }
    }

    public class Tilemap : Behaviour
    {
        private readonly Dictionary<Vector3Int, TileBase> tiles = new Dictionary<Vector3Int, TileBase>();

        /// <summary>The cell that holds a world position: the unit cell of the tilemap's local space around it.</summary>
        public Vector3Int WorldToCell(Vector3 worldPosition)
        {
            Vector3 local = transform.InverseTransformPoint(worldPosition);
            return new Vector3Int(Mathf.FloorToInt(local.x), Mathf.FloorToInt(local.y), Mathf.FloorToInt(local.z));
        }

        /// <summary>Puts a tile on the cell; null clears it.</summary>
        public void SetTile(Vector3Int position, TileBase tile)
        {
            if (tile == null)
                tiles.Remove(position);
            else
                tiles[position] = tile;
        }

        /// <summary>The tile on the cell, or null.</summary>
        public TileBase GetTile(Vector3Int position)
        {
            TileBase tile;
            return tiles.TryGetValue(position, out tile) ? tile : null;
        }
    }
}
