/*
 * Renders one grid cell as a unit quad scaled to the terrain's tileSize. Assigning TileDefinition
 * subscribes to the definition's dirty callback and applies it at once. Applying picks the texture
 * and UV rotation from the terrain's texture store, spawns scenery and character prefabs, and
 * gives water tiles whose neighbour mask is not 255 a collider and a carving nav obstacle. The
 * component also runs in edit mode, where each tile has its own material and objects are destroyed
 * immediately. In play mode the full setup runs once, and later changes only refresh the charred
 * overlay on the second UV channel.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.AI;

[ExecuteInEditMode]
public class TerrainTile : MonoBehaviour
{

    public Terrain2D terrain;
    Terrain.Tile tileDef;
    static Material sharedMaterial;


    GameObject scenery;
    GameObject character;

    bool objectSpawned = false;

    /// <summary>
    /// The corners are listed in the mesh's vertex order: (-,-) gets (0,0), (-,+) gets (0,1), (+,+)
    /// gets (1,1) and (+,-) gets (1,0).
    /// </summary>
    static Vector2 [] standardUV = {
        Vector2.zero,
        Vector2.up,
        Vector2.one,
        Vector2.right};

    static Vector2[] UVWithTransform(int transformIndex)
    {
        Vector2[] transformUV = new Vector2 [standardUV.Length];

        // Index 0 leaves the list as it is. Even indices rotate it by index/2 steps, and odd
        // indices rotate it one step more and then reverse it, which mirrors the quad. Index 2
        // gives up, one, right, zero; index 1 gives zero, right, one, up.
        int j = transformUV.Length - transformIndex / 2 - transformIndex % 2;
        foreach (var item in standardUV)
        {
            transformUV[j++ % transformUV.Length] = item;
        }
        if (transformIndex % 2 == 1)
            System.Array.Reverse (transformUV);
        return transformUV;
    }

    static Mesh CreateMesh()
    {
        Mesh m = new Mesh ();
        // The winding is clockwise seen from above, so the quad faces up, and RecalculateNormals
        // points the normals along +y.
        m.vertices = new Vector3[] {
                new Vector3 (-0.5f, 0.0f, -0.5f),
                new Vector3 (-0.5f, 0.0f, 0.5f),
                new Vector3 (0.5f, 0.0f, 0.5f),
                new Vector3 (0.5f, 0.0f, -0.5f)
            };
        m.triangles = new int[] { 0, 1, 2, 0, 2, 3 };
        m.RecalculateNormals ();
        m.RecalculateBounds ();
        return m;
    }


    public static Material CreateMaterial()
    {
        return new Material (Shader.Find ("Unlit/Terrain"));
    }

    public static Material SharedMaterial
    {
        get
        {
            // Created on first use and then kept for the whole app in a static field, so every
            // play-mode tile gets this same material assigned.
            if (sharedMaterial == null)
                sharedMaterial = CreateMaterial ();
            return sharedMaterial;
        }
    }


    public static TerrainTile Create (Terrain.Tile tileDef, Terrain2D terrain)
    {
        var go = new GameObject ("Tile" + tileDef.X + "," + tileDef.Y, typeof (MeshFilter), typeof (MeshRenderer), typeof (TerrainTile));
        // terrain is assigned before TileDefinition, because applying the definition reads the
        // terrain's size, stores and position conversion.
        go.transform.parent = terrain.transform;
        if (Application.isPlaying)
        {
            go.GetComponent<Renderer> ().material = SharedMaterial;
        }
        else 
            go.GetComponent<Renderer>().sharedMaterial = CreateMaterial ();            
      
        var meshFilter = go.GetComponent<MeshFilter> ();
        meshFilter.mesh = CreateMesh ();

        var tile = go.GetComponent<TerrainTile> ();
        tile.terrain = terrain;
        tile.TileDefinition = tileDef;

        return tile;
    }

    public Terrain.Tile TileDefinition
    {
        get { return tileDef; }
        private set
        {
            // The old definition is unsubscribed first, so a replaced definition no longer redraws
            // this tile. A null value is not allowed, since it is subscribed to straight away.
            if (tileDef != null)
            {
                tileDef.OnDirtyCallback -= ApplyTileDefinition;
            }
            tileDef = value;
            tileDef.OnDirtyCallback += ApplyTileDefinition;

            ApplyTileDefinition (tileDef);
        }
    }

    public Terrain.TerrainType Type
    {
        get { return tileDef.Type; }
        set
        {
            // Unlike SceneryIndex and CharacterIndex, these setters only write to the definition
            // and re-apply nothing themselves.
            if (Type != value)
                tileDef.Type = value;
        }
    }

    public bool Charred
    {
        get { return tileDef.Charred; }
        set
        {
            if (Charred != value)
                tileDef.Charred = value;
        }
    }


    public int SceneryIndex
    {
        get { return tileDef.SceneryIndex; }
        set
        {
            if (SceneryIndex != value)
            {
                tileDef.SceneryIndex = value;
                ApplySceneryIndex ();
            }
        }
    }

    /// <summary>
    /// Destroy is refused in edit mode, where the tile also runs, so there it destroys at once.
    /// </summary>
    static void DestroyInEitherMode (Object obj)
    {
        if (Application.isPlaying)
            Object.Destroy (obj);
        else
            Object.DestroyImmediate (obj);
    }

    void ApplySceneryIndex()
    {
        if (scenery != null)
            DestroyInEitherMode (scenery);
        // A new scenery object is spawned at the tile's position, not as a child of the tile.
        scenery = SpawnObject (SceneryIndex, terrain.sceneryStore);

    }


    public int CharacterIndex
    {
        get { return tileDef.CharacterIndex; }
        set
        {
            if (CharacterIndex != value)
            {
                tileDef.CharacterIndex = value;
                ApplyCharacterIndex ();
            }
        }
    }

    void ApplyCharacterIndex ()
    {
        if (character != null)
            DestroyInEitherMode (character);
        character = SpawnObject (CharacterIndex, terrain.characterStore);
    }


    /// <summary>
    /// The primary UV set positions the main texture, and the secondary set (uv2) positions the
    /// charred overlay.
    /// </summary>
    void SetUV (int transformIndex, bool primary = true)
    {
        Vector2[] uv = UVWithTransform (transformIndex);
        Mesh mesh = GetComponent<MeshFilter> ().mesh;
        if (primary)
            mesh.uv = uv;
        else mesh.uv2 = uv;
    }

    void SetTexture (Texture tex)
    {
        // In play mode, reading Renderer.material gives each tile its own copy of the material. In
        // edit mode the per-tile material made in Create is changed directly.
        var material = Application.isPlaying ? GetComponent<Renderer> ().material : GetComponent<Renderer> ().sharedMaterial;
        if (material != null)
            material.mainTexture = tex;
    }

    public void SetTextureDefinition (TileCollection.Definition texDef)
    {
        SetTexture (texDef.Textures.MainTexture);
        SetUV (texDef.Transform);
    }

    void ApplyTileDefinition (Terrain.Tile tile)
    {

        // The objectSpawned flag limits the full setup to the first call in play mode, while edit
        // mode redoes it on every call. After that, play mode only updates the charred overlay
        // below.
        if (!objectSpawned || !Application.isPlaying)
        {
            transform.position = terrain.GetPosition (tileDef);
            transform.localScale = new Vector3 (terrain.tileSize.x, terrain.tileSize.x, terrain.tileSize.y);

            var tex = terrain.textureStore.GetTextureDefinition (tile);
            if (tex != null)
            {
                SetTextureDefinition (tex.Value);
            }

            ApplySceneryIndex ();
            ApplyCharacterIndex ();

            gameObject.layer = LayerMask.NameToLayer (tile.Type == Terrain.TerrainType.Water ? "Water" : "Default");
            // A water tile whose neighbour mask is not the full 255 gets a sphere collider raised
            // one unit, with radius 0.5, and a carving NavMeshObstacle. Other tiles lose any
            // collider they have.
            if (tile.Type == Terrain.TerrainType.Water && tile.Neighbours != 255)
            {
                if (GetComponent<Collider>() == null)
                {
                    var c = gameObject.AddComponent<SphereCollider> ();
                    c.center = Vector3.up;
                    c.radius = 0.5f;
                }
                var o = GetComponent<NavMeshObstacle> ();
                if (o == null)
                    o = gameObject.AddComponent<NavMeshObstacle> ();
                o.carving = true;
            }
            else if (GetComponent<Collider>() != null)
                DestroyInEitherMode (GetComponent<Collider> ());
            objectSpawned = true;
        }

        if (Application.isPlaying)
        {
            var charred = terrain.textureStore.GetCharredTextureDefinition(tile);
            if (charred != null)
            {
                GetComponent<Renderer>().material.SetTexture ("_CharTex", charred.Value.Textures.MainTexture);
                SetUV (charred.Value.Transform, false);
            }
            else
            {
                GetComponent<Renderer>().material.SetTexture ("_CharTex", null);
                SetUV (0, false);
            }
        }
    }

    GameObject SpawnObject(int index, TileObjectStore objectStore)
    {
        // Indices are one-based, and 0 means nothing to spawn. For example, 3 spawns prefabs[2],
        // and an index past the end returns null.
        index--;
        if (index >= 0 && index < objectStore.prefabs.Count)
        {
            return GameObject.Instantiate (objectStore.prefabs[index], transform.position, Quaternion.identity);
        }
        return null;
    }
}
