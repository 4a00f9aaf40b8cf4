/*
 * Builds a tile grid from a texture in which each pixel packs terrain type, a charred flag, and
 * scenery and character indices. Tiles link to eight neighbours reciprocally and cache bitmasks of
 * same-type and charred neighbours. A change raises a dirty callback, and that callback makes
 * linked tiles recompute their own masks. Definition adds CloneRows extra rows copied from the
 * image's last row, and ReadPixels re-encodes only the image rows.
 */
using UnityEngine;
using System;

namespace Terrain {
	public class Tile {
		private Action<Tile> onDirtyCallback;
		public event Action<Tile> OnDirtyCallback {
			add {
				onDirtyCallback += value;
			}
			remove {
				onDirtyCallback -= value;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Tile"/> class.
		/// </summary>
		/// <param name="x">x coordinate in the terrain grid</param>
		/// <param name="y">y coordinate in the terrain grid</param>
		public Tile(int x, int y) {
			X = x;
			Y = y;
		}

		public readonly int X;
		public readonly int Y;

		private TerrainType type;
		public TerrainType Type {
			get {
				return type;
			}
			set {
				type = value;
				RecalculateNeighbours ();
				if (onDirtyCallback != null) {
					onDirtyCallback(this);
				}
			}
		}

		public Color32 MapPixel {
			get {
				// Type occupies the top two bits of blue, and charred sets 0x20. Type 2 while
				// charred gives 0x80 | 0x20 = 0xA0.
				byte b = (byte)(((int)Type) << 6);
				if (charred) {
					b = (byte)(b | 0x20);
				}
				return new Color32((byte)(sceneryIndex << 2), (byte)(characterIndex << 3), b, 0xff);
			}
			// Fields are written directly, with no mask recalculation or dirty callback.
			set {
				sceneryIndex = value.r >> 2;
				characterIndex = value.g >> 3;
				charred = (value.b & 0x20) > 0;
				type = (TerrainType)(value.b >> 6);
			}
		}

		/// <summary>
		/// Null until first read or recalculation. Neighbours computes it lazily.
		/// </summary>
		int? neighbourMask;
		public int Neighbours {
			get {
				if (!neighbourMask.HasValue) {
					RecalculateNeighbours();
				}
				return neighbourMask.Value;
			}
		}

		int? charredMask;
		public int CharredMask {
			get {
				if (Charred) {
					if (!charredMask.HasValue) {
						RecalculateNeighbours();
					}
					return charredMask.Value;
				}
				return 0;
			}
		}

		Tile[] neighbours = new Tile[8]; // l-down, left, l-up, up, r-up, right, r-down, down: the sides at odd indices
		/// <summary>
		/// The index wraps modulo 8, and the neighbour stores this tile at the opposite slot, index
		/// + 4. Each call also subscribes each tile to the other's dirty event.
		/// </summary>
		public void SetNeighbour(Tile n, int index) {
			neighbours[index % neighbours.Length] = n;
			if (n != null) {
				n.neighbours[(index + 4) % neighbours.Length] = this; // keep the other side reciprocal
				OnDirtyCallback += delegate {
					n.RecalculateNeighbours();
				};
				n.OnDirtyCallback += delegate {
					RecalculateNeighbours();
				};
			}
		}

		/// <summary>
		/// Missing neighbours count as matching, so a tile at the map edge reads as joined to the
		/// outside. A charred bit is set only when both tiles are charred.
		/// </summary>
		void RecalculateNeighbours() {
			int mask = 0;
			int chMask = 0;
			for (int i = 0; i < neighbours.Length; i++) {
				if (neighbours[i] == null) {
					mask |= (1 << i);
				} else {
					if (neighbours[i].Type == Type) {
						mask |= (1 << i);
					}
					if (Charred && neighbours[i].Charred) {
						chMask |= (1 << i);
					}
				}
			}
			bool dirty = false;
			// The callback fires only when a mask actually changes, so the chain of neighbour
			// recalculations stops once the masks settle.
			if (!neighbourMask.HasValue || neighbourMask.Value != mask) {
				neighbourMask = mask;
				dirty = true;
			}
			// Only updated while charred. Otherwise CharredMask returns 0 without reading this
			// value.
			if (Charred) {
				if (!charredMask.HasValue || charredMask.Value != chMask) {
					charredMask = chMask;
					dirty = true;
				}
			}
			if (dirty && onDirtyCallback != null) {
				onDirtyCallback(this);
			}
		}

		bool charred = false;
		public bool Charred {
			get {
				return charred;
			}
			set {
				if (charred != value) {
					charred = value;
					RecalculateNeighbours ();
					if (onDirtyCallback != null) {
						onDirtyCallback(this);
					}
				}
			}
		}

		int sceneryIndex;
		public int SceneryIndex {
			get {
				return sceneryIndex;
			}
			set {
				sceneryIndex = value;
				if (onDirtyCallback != null) {
					onDirtyCallback(this);
				}
			}
		}

		int characterIndex;
		public int CharacterIndex {
			get {
				return characterIndex;
			}
			set {
				characterIndex = value;
				if (onDirtyCallback != null) {
					onDirtyCallback(this);
				}
			}
		}
	}

	public class Definition {
		private Texture2D mapData;
		public Texture2D MapData {
			get {
				return mapData;
			}
		}

		public static readonly int CloneRows = 2;

		public readonly Tile[,] tiles;
		public Definition(Texture2D map) {
			mapData = map;
			Color32[] pixels = map.GetPixels32 ();

			tiles = new Tile[Width, Height + CloneRows];

			// clockwise, starting at 1,-1
			int[] dirs = { 1, 0, -1, -1, -1, 0 };

			// Tiles are filled row by row over Width × (Height + CloneRows) entries.
			for(int i = 0; i < tiles.Length; i++) {
				int x = i % Width;
				int y = i / Width;

				Tile t = new Tile(x, y);

				// clone rows at the bottom are copies of corresponding upper rows
				int sourcePixelIndex = i < pixels.Length ? i : pixels.Length - Width + x;
				// but without scenery or characters
				Color32 pixelData = pixels[sourcePixelIndex];
				// Indices past the image map to its last row. With width 4 and height 3, i = 13 (x
				// 1, y 3) reads pixel 9. Scenery and characters are then cleared.
				if (sourcePixelIndex != i) {
					pixelData.r = 0;
					pixelData.g = 0;
				}

				t.MapPixel = pixelData;
				tiles[x, y] = t;

				// These offsets reach the right-down, down, left-down and left tiles, stored at
				// slots 6, 7, 0 and 1. All of them come earlier in row order and already exist.
				// The reciprocal link in SetNeighbour fills the other four slots.
				for(int d = 0; d < 4; d++) {
					int targetX = x + dirs[d];
					int targetY = y + dirs[d + 2];
					if (targetX >= 0 && targetX < Width
						&& targetY >= 0 && targetY < tiles.GetLength(1)) {
						t.SetNeighbour(tiles[targetX, targetY], d + 6);
					}
				}
			}
		}

		public int Width {
			get {
				return mapData.width;
			}
		}
		public int Height {
			get {
				return mapData.height;
			}
		}

		/// <summary>
		/// Only the first Width × Height tiles are read, so clone rows are left out.
		/// </summary>
		public Color32[] ReadPixels() {
			int size = Width * Height;
			var output = new Color32[size];
			for (int i = 0; i < size; i++) {
				output[i] = tiles[i%Width, i/Width].MapPixel;
			}
			return output;
		}
	}
}
