/*
 * Turns a tile definition into a texture choice. The inspector lists are wrapped into one
 * TileCollection per terrain kind on the first GetTextureDefinition call. Sand always uses one
 * fixed texture with transform 0. Path, grass and water are looked up by the tile's neighbour
 * mask, and other types get null. Charred overlays are looked up by the charred mask, and null is
 * returned when the tile is not charred or has no matching group.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TileTextureStore : MonoBehaviour
{
    public Sprite sky;
    TileCollection grassTiles;
    TileCollection waterTiles;
    TileCollection pathTiles;
    TileCollection charredTiles;
    public TileCollection.TexturePair sandTile;

    public List<TileCollection.TexturePair> grassTextures = new List<TileCollection.TexturePair>();
    public List<TileCollection.TexturePair> waterTextures = new List<TileCollection.TexturePair>();
    public List<TileCollection.TexturePair> pathTextures = new List<TileCollection.TexturePair>();
    public List<TileCollection.TexturePair> charredTextures = new List<TileCollection.TexturePair>();

    /// <summary>
    /// The collections are built only once, so later edits to the lists do not reach them.
    /// </summary>
    bool collectionsLoaded = false;

    void LoadCollections()
    {
        if (!collectionsLoaded)
        {
            grassTiles = new TileCollection(grassTextures);
            waterTiles = new TileCollection (waterTextures);
            pathTiles = new TileCollection (pathTextures);
            charredTiles = new TileCollection (charredTextures);
            collectionsLoaded = true;
        }
    }

    /// <summary>
    /// This method does not call LoadCollections, so GetTextureDefinition must have run first;
    /// TerrainTile's first ApplyTileDefinition does this.
    /// </summary>
    public TileCollection.Definition? GetCharredTextureDefinition(Terrain.Tile tileDef)
    {
        try
        {
            if (tileDef.Charred) return charredTiles[tileDef.CharredMask];
        } catch (KeyNotFoundException) {}
        return null;
    }

    public TileCollection.Definition? GetTextureDefinition(Terrain.Tile tileDef)
    {
        LoadCollections();
        switch (tileDef.Type)
        {
            case Terrain.TerrainType.Sand:
                return new TileCollection.Definition(sandTile, 0);
            case Terrain.TerrainType.Path:
                // A missing group here is not caught, so its exception leaves this method.
                return pathTiles[tileDef.Neighbours];
            case Terrain.TerrainType.Grass:
                return grassTiles[tileDef.Neighbours];
            case Terrain.TerrainType.Water:
                return waterTiles[tileDef.Neighbours];
            default:
                break;
        }
        return null;
    }
}
