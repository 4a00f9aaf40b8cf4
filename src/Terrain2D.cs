/*
 * Builds a tile-grid terrain from a map texture. Awake loads the map named by the static LevelMap
 * from Resources/Maps when none is assigned, and Load turns it into a Definition and bakes the nav
 * mesh. Assigning Data destroys the old tile objects, creates one TerrainTile per definition tile,
 * and then adds edge colliders and a row of sky sprites. World-to-grid conversions use tileSize
 * and TileOffset, which centres the grid on the object's local position. SetTile sets the charred
 * state of a cell and its four direct neighbours.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using Terrain;

public class Terrain2D : MonoBehaviour
{
    public TileTextureStore textureStore;
    public TileObjectStore sceneryStore;
    public TileObjectStore characterStore;
    public Texture2D map;

    List<GameObject> skyTiles = new List<GameObject>();
    Definition terrainDef;
    public NavMeshSurface navMeshSurface;
    public Vector2 tileSize = Vector2.one;
    TerrainTile[,] tiles;

    BoxCollider[] bounds = new BoxCollider[4];


    /// <summary>
    /// This is the map used until SetLevelMap accepts another name.
    /// </summary>
    static string levelMap = "Test";

    public static string LevelMap
    {
        get
        {
            return levelMap;
        }
    }

    public static void SetLevelMap (string mapName)
    {
        // A name is accepted only if its texture actually loads from Resources/Maps; otherwise the
        // previous map name stays.
        if (!string.IsNullOrEmpty (mapName) && Resources.Load<Texture2D> ("Maps/" + mapName) != null)
        {
            levelMap = mapName;
        }
    }


    public Definition Data
    {
        get { return terrainDef; }
        set
        {
            terrainDef = value;
            // Reassigning Data rebuilds the tiles, while the sky sprites and boundary colliders
            // are reused and only resized.
            if (tiles != null)
            {
                foreach (var item in tiles)
                {
                    Destroy (item.gameObject);
                }
            }
            if (terrainDef != null)
            {
                // The grid is sized from the definition, and each created tile is stored at its
                // own X and Y.
                tiles = new TerrainTile[terrainDef.tiles.GetLength (0), terrainDef.tiles.GetLength (1)];
                foreach (var item in terrainDef.tiles)
                {
                    var tile = TerrainTile.Create (item, this);
                    tiles[item.X, item.Y] = tile;
                }
                CreateBounds ();
                CreateSky ();
            }
        }
    }

    public int Width
    {
        get { return terrainDef.Width; }
    }

    public int Height
    {
        get { return terrainDef.Height; }
    }

    Vector3 TileOffset
    {
        get
        {
            // Centres the grid on the transform. With Width 10 and tileSize.x 1, x is shifted by
            // -4.5, so tile 0 sits at -4.5 and tile 9 at +4.5.
            return transform.localPosition
                - new Vector3 (tileSize.x * (Width * 0.5f - 0.5f), 0.0f, tileSize.y * (Height * 0.5f - 0.5f));
        }
    }


    /// <summary>
    /// The first sky sprite is created once and used as the template for copies. Copies are laid
    /// left to right from the terrain's left edge until they cover its width. For example, a width
    /// of 10 and a sprite 4 wide gives ceil(2.5) = 3 sprites, at x = -5, -1 and 3. Surplus sprites
    /// from a wider earlier map are destroyed.
    /// </summary>
    void CreateSky ()
    {
        GameObject skyTile;
        if (skyTiles.Count > 0)
            skyTile = skyTiles[0];
        else
        {
            skyTile = new GameObject ("Sky", typeof (SpriteRenderer));
            skyTile.transform.parent = transform;
            // Places the sky beyond the far edge of the grid, past the CloneRows rows.
            skyTile.transform.localPosition = new Vector3 (0.0f, 0.0f, tileSize.y * (Height * 0.5f + Definition.CloneRows));
            var r = skyTile.GetComponent<SpriteRenderer> ();
            r.sprite = textureStore.sky;
            skyTiles.Add (skyTile);
        }
        Vector3 p = skyTile.transform.localPosition;
        p.x = tileSize.x * Width * -0.5f;

        // The width is measured from the rendered bounds, so it includes the sprite's scale.
        float skyW = skyTile.GetComponent<Renderer> ().bounds.size.x;
        int numSkyTiles = Mathf.CeilToInt (tileSize.x * Width / skyW);

        for (int i = 0; i < numSkyTiles; i++)
        {
            if (i >= skyTiles.Count)
                skyTiles.Add (Instantiate (skyTile, transform));
            skyTiles[i].transform.localPosition = p;
            p.x += skyW;
        }

        if (skyTiles.Count > numSkyTiles)
        {
            for (int i = numSkyTiles; i < skyTiles.Count; i++)
                Destroy (skyTiles[i]);
            skyTiles.RemoveRange (numSkyTiles, skyTiles.Count - numSkyTiles);
        }
    }

    public Bounds Bounds
    {
        get { return new Bounds (transform.position, new Vector3 (tileSize.x * Width, 0.0f, tileSize.y * Height)); }
    }

    public void Load()
    {
        if (map != null)
            Data = new Definition (map);
        // The nav mesh is baked even when no map is set, over whatever tiles already exist.
        navMeshSurface.BuildNavMesh ();
    }

    public Vector3 GetPosition (Tile tile)
    {
        return new Vector3 (tileSize.x * tile.X, 0.0f, tileSize.y * tile.Y) + TileOffset;
    }

    public Tile GetTile(Vector3 position)
    {
        // Rounds to the nearest cell and clamps, so positions off the grid map to the edge tiles.
        // For example, with Width 10 and tileSize 1, x = 7.2 becomes 11.7, rounds to 12 and is
        // clamped to 9. The result is the definition tile, not the TerrainTile object.
        position -= TileOffset;
        int x = Mathf.Clamp (Mathf.RoundToInt (position.x / tileSize.x), 0, Width - 1);
        int y = Mathf.Clamp (Mathf.RoundToInt (position.z / tileSize.y), 0, Height - 1);

        return terrainDef.tiles[x, y];
    }


    void Awake ()
    {       
        if (map == null && !string.IsNullOrEmpty (LevelMap))
        {
            map = Resources.Load<Texture2D> ("Maps/" + LevelMap);
        }
        Load ();
    }

    GameObject CreateBoundsObject()
    {
        GameObject go = new GameObject ("Bounds", typeof (BoxCollider));
        go.transform.parent = transform;
        return go;
    }

    /// <summary>
    /// Gives the terrain object itself a flat BoxCollider over the whole grid, then builds or
    /// reuses four 5-unit-thick walls around it. Each wall is a unit box scaled through localScale.
    /// Indices 0 and 2 are walls on the +x and -x sides, long in z; 1 and 3 are walls on the -z and
    /// +z sides, long in x. For a 10 by 10 grid with tileSize 1, centerOffset is (5.5, 6.5). The
    /// side walls are (5, 5, 18) and the end walls (16, 5, 5). They sit at (5.5, 0, -1), (0, 0,
    /// -7.5), (-5.5, 0, -1) and (0, 0, 5.5).
    /// </summary>
    void CreateBounds()
    {
        BoxCollider c = gameObject.GetComponent<BoxCollider>();
        if (c == null)
        {
            c = gameObject.AddComponent<BoxCollider> ();
        }
        c.center = Vector3.zero;
        c.size = new Vector3 (tileSize.x * terrainDef.Width, 0.0f, tileSize.y * terrainDef.Height);

        // Raises the unit box's centre by half, so after scaling by 5 in y each wall spans from
        // ground level up to 5.
        Vector3 center = Vector3.up * 0.5f;
        float dim = 5.0f;
        Vector2 centerOffset = new Vector2 ((c.size.x + dim) * 0.5f - tileSize.x * 2, (c.size.z + dim) * 0.5f - tileSize.y);
        Vector3[] size = { new Vector3 (0.0f, 0.0f, centerOffset.y * 2.0f) + Vector3.one * dim, new Vector3 (centerOffset.x * 2.0f, 0, 0.0f) + Vector3.one * dim };
        Vector3[] offset = {
            new Vector3(centerOffset.x, 0.0f, -tileSize.y),
            new Vector3 (0.0f, 0.0f, -centerOffset.y -tileSize.y),
            new Vector3 (-centerOffset.x, 0.0f, -tileSize.y),
            new Vector3 (0.0f, 0.0f, centerOffset.y - tileSize.y) };

        for (int i = 0; i < bounds.Length; i++)
        {
            BoxCollider bound = bounds[i];
            if (bound == null)
            {
                GameObject go = CreateBoundsObject ();
                bound = go.GetComponent<BoxCollider> ();
                bound.center = center;
                bound.size = Vector3.one;
                bounds[i] = bound;
            }
            bound.transform.localScale = size[i % 2];
            bound.transform.localPosition = offset[i];
        }
    }

    public void SetTile (int x, int y, bool altState)
    {
        // Calls outside the grid are ignored. For edge cells, neighbours that would fall off the
        // grid are skipped, so only the cells inside the grid are changed.
        if (x < 0 || x >= Width || y < 0 || y >= Height)
            return;

        tiles[x, y].Charred = altState;
        if (x > 0) tiles[x - 1, y].Charred = altState;
        if (y > 0) tiles[x, y - 1].Charred = altState;
        if (x + 1 < Width) tiles[x + 1, y].Charred = altState;
        if (y + 1 < Height) tiles[x, y + 1].Charred = altState;
    }

    void OnDrawGizmos ()
    {
        if (terrainDef != null)
        {
            Gizmos.color = new Color (0.0f, 0.0f, 1.0f, 0.5f);
            Vector3 offset = transform.position;
            // Draws the strip of CloneRows rows beyond the far edge, the same area the sky sprites
            // are placed in.
            offset.z += tileSize.y * (Height + Definition.CloneRows) * 0.5f;
            Vector3 size = new Vector3 (tileSize.x * Width, 1.0f, tileSize.y * Definition.CloneRows);
            Gizmos.DrawCube (offset, size);
        }
    }

}
