/*
 * Paints and clears tiles on tilemaps chosen by environment layer, through one scene-wide
 * instance. Both methods find the tilemap for the given layer and convert the world position to a
 * grid cell. They then write either that one cell or, when the reference is marked triple size,
 * the 3x3 block centred on it. Clearing writes null into the same cells that painting fills.
 */
using System.Linq;
using RenriLia.Debug;
using UnityEngine;
using UnityEngine.Tilemaps;

namespace RenriLia.Game.LevelGeneration
{
    public class TileSystem : MonoBehaviour
    {
        [SerializeField]
        private GameTilemapReference[] tilemaps;
        public static TileSystem instance;

        /// <summary>
        /// The first instance to wake becomes the shared one. Any later object with this component
        /// destroys its whole GameObject at once.
        /// </summary>
        private void Awake()
        {
            if (instance == null)
                instance = this;
            else
                DestroyImmediate(gameObject);
        }

        /// <summary>
        /// Устанавливает тайл в указанной ячейке.
        /// </summary>
        /// <param name="layer">Слой окружения, в который необходимо установить отрисовку.</param>
        /// <param name="cellToFillPosition">Ячейка.</param>
        /// <param name="tile">Тайл.</param>
        public void SetTileOnCell(TilemapLayer layer, Vector3 cellToFillPosition, RuleTile tile)
        {
            var tilemapReference = tilemaps.FirstOrDefault(e => e.layer == layer);
            Tilemap tilemap = tilemapReference.tilemap;

            // A layer whose reference holds no tilemap is skipped and nothing is drawn.
            if (tilemap == null)
                return;

            var cellPosition = tilemap.WorldToCell(cellToFillPosition);
            // With triple size the loops run 0..2 and the -1 shift centres the block: cell (4, 7)
            // fills x 3..5 and y 6..8. Otherwise only (4, 7) is set.
            for (int i = 0; i < (tilemapReference.tripleSize ? 3 : 1); i++)
                for (int j = 0; j < (tilemapReference.tripleSize ? 3 : 1); j++)
                {
                    var currentCellX = cellPosition.x + i + (tilemapReference.tripleSize ? -1 : 0);
                    var curenntCellY = cellPosition.y + j + (tilemapReference.tripleSize ? -1 : 0);
                    tilemap.SetTile(new Vector3Int(currentCellX, curenntCellY, 0), tile);
                }
        }

        /// <summary>
        /// Удаляет тайл в указанной ячейке.
        /// </summary>
        /// <param name="layer">Слой окружения, в который необходимо установить отрисовку.</param>
        /// <param name="cellToClearPosition">Ячейка.</param>
        /// <param name="tile">Тайл.</param>
        public void DeleteTileFromCell(TilemapLayer layer, Vector3 cellToClearPosition, RuleTile tile)
        {
            var tilemapReference = tilemaps.FirstOrDefault(e => e.layer == layer);
            Tilemap tilemap = tilemapReference.tilemap;

            if (tilemap == null)
                return;

            var cellPosition = tilemap.WorldToCell(cellToClearPosition);
            for (int i = 0; i < (tilemapReference.tripleSize ? 3 : 1); i++)
                for (int j = 0; j < (tilemapReference.tripleSize ? 3 : 1); j++)
                {
                    var currentCellX = cellPosition.x + i + (tilemapReference.tripleSize ? -1 : 0);
                    var curenntCellY = cellPosition.y + j + (tilemapReference.tripleSize ? -1 : 0);
                    // Setting null removes whatever tile is there, over the same cells
                    // SetTileOnCell covers.
                    tilemap.SetTile(new Vector3Int(currentCellX, curenntCellY, 0), null);
                }
        }
    }
}
