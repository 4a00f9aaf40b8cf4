/*
 * Each frame looks up the Terrain2D tile under this object and raises OnEnterTile whenever that
 * tile differs from the previous frame's.
 */
using UnityEngine;
using System;

public class TileTracker : PauseBehaviour {

	private Action<Terrain.Tile> onEnterTile;
	public event Action<Terrain.Tile> OnEnterTile {
		add {
			onEnterTile += value;
		}
		remove {
			onEnterTile -= value;
		}
	}

	Terrain2D terrain;
	public Terrain2D Terrain { get { return terrain; } }

	void Awake() {
		terrain = FindObjectOfType<Terrain2D>();
	}

	Terrain.Tile lastTile;
	void Update() {
		Terrain.Tile newTile = terrain.GetTile(transform.position);
		// The null check makes the first frame always report a tile.
		if (lastTile == null || lastTile != newTile) {
			if (onEnterTile != null) {
				onEnterTile(newTile);
			}
			lastTile = newTile;
		}
	}
}
