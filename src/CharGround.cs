/*
 * Marks every tile the tracked object enters by calling Terrain.SetTile with true for that tile's
 * coordinates.
 */
using UnityEngine;

public class CharGround : TileTracker
{
	void UpdateTile(Terrain.Tile tile)
	{
		Terrain.SetTile(tile.X, tile.Y, true);
	}

	protected override void Start ()
	{
		base.Start ();

		OnEnterTile += UpdateTile;
	}
}
