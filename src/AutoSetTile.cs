/*
 * Keeps a rule tile on the tilemap cell under this object's position: it is placed on Start,
 * removed on disable, and replaced through ChangeTile.
 */
using UnityEngine;
using RenriLia.Game.LevelGeneration;

public class AutoSetTile : MonoBehaviour 
{
	[SerializeField] private TilemapLayer layer;
	[SerializeField] private RuleTile tile;

	private void Start()
	{
		if (TileSystem.instance != null)
			TileSystem.instance.SetTileOnCell(layer, transform.position, tile); 
	}

	private void OnDisable()
	{
		if (TileSystem.instance != null)
            TileSystem.instance.DeleteTileFromCell(layer, transform.position, tile);
	}
	
	public void ChangeTile(RuleTile tile)
	{
		// The new tile is stored first, so a later OnDisable removes this tile and not the one set
		// at start.
		this.tile = tile;
		TileSystem.instance.SetTileOnCell(layer, transform.position, tile);
	}
}
