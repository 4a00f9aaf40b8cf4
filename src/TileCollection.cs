/*
 * Groups tile textures by TileType, where each type value is a canonical neighbour mask. It
 * returns a random texture for a raw mask together with the transform index that fits it. The
 * indexer sends the raw mask through TileValueMapper to get the canonical key and transform index,
 * picks a random member of that key's group, and wraps both in a Definition. Some names share a
 * value: PathEnd with A, PathStraight with G.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TileCollection
{
    public enum TileType
    {
        Empty = 0,
        A = 2,
        PathEnd = 2,
        B = 3,
        C = 7,
        PathCorner = 10,
        D = 14,
        E = 15,
        F = 31,
        G = 34,
        PathStraight = 34,
        H = 35,
        I = 39,
        Path3Way = 42,
        J = 51,
        K = 54,
        L = 55,
        M = 62,
        N = 63,
        O = 119,
        P = 127,
        Path4Way = 170,
        Filled = 255
    }

    [Serializable]
    public struct TexturePair
    {
        public Texture2D MainTexture;
        public TileType Type;

        public TexturePair(Texture2D mainTex)
        {
            this.MainTexture = mainTex;
            // Pairs built with this constructor go into the A group.
            this.Type = TileType.A;
        }
    }

    public struct Definition
    {
        public readonly TexturePair Textures;
        /// <summary>
        /// This is the index TerrainTile passes to UVWithTransform to rotate or mirror the texture.
        /// </summary>
        public readonly int Transform;

        public Definition(TexturePair texturePair, int transform)
        {
            this.Textures = texturePair;
            this.Transform = transform;
        }

        public Definition(Texture2D mainTex, int transform)
        {
            this.Textures = new TexturePair(mainTex);
            this.Transform = transform;
        }
    }

    TileValueMapper keyMap;
    Dictionary<TileType, HashSet<TexturePair>> container = new Dictionary<TileType, HashSet<TexturePair>>();

    public TileCollection(IEnumerable<TexturePair> textures, bool maskSecondary = false)
    {
        keyMap = new TileValueMapper(maskSecondary);
        AddRange(textures);
    }

    public void Add(TexturePair texture)
    {
        if (!container.ContainsKey(texture.Type))
        {
            container.Add(texture.Type, new HashSet<TexturePair>());
        }
        // Struct equality compares the fields, so adding an identical pair twice keeps one copy.
        container[texture.Type].Add(texture);
    }

    public void AddRange(IEnumerable<TexturePair> textures)
    {
        foreach (var texture in textures)
            Add(texture);
    }

    public void Remove(int key)
    {
        // This removes the whole group for the canonical form of the raw mask, not a single
        // texture.
        container.Remove(GetStandardisedKey(key).Key);
    }

    public Definition this[int key]
    {
        get
        {
            var pair = GetStandardisedKey(key);

            TexturePair textures;
            try
            {
                var group = container[pair.Key];
                // Random.Range with integers excludes the upper bound, so any member of the group
                // can be picked.
                textures = group.ElementAt(UnityEngine.Random.Range (0, group.Count));
            }
            catch (KeyNotFoundException exception)
            {
                // Logs both the canonical key and the raw mask, then rethrows, so callers see the
                // KeyNotFoundException.
                Debug.LogError("Texture type missing: " + pair.Key + ", " + key);
                throw exception;
            }
            return new Definition (textures, pair.Value);
        }
    }

    public KeyValuePair<TileType, int> GetStandardisedKey(int key)
    {
        var pair = keyMap.GetMappedValue(key);
        if (Enum.IsDefined(typeof(TileType), pair.Key))
        {
            return new KeyValuePair<TileType, int>((TileType)pair.Key, pair.Value);
        }
        // A canonical value that is not a TileType is logged and replaced by Empty with transform
        // 0.
        Debug.LogError(pair.Key + " is not a valid tile type.");
        return new KeyValuePair<TileType, int>(TileType.Empty, 0);
    }
}
