/*
 * Lists terrain kinds with explicit integer values 0 through 3.
 */
namespace Terrain
{
    public enum TerrainType
    {
        Sand = 0,
        Grass = 1,
        Water = 2,
        Path = 3,
    }
}
