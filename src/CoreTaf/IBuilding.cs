/*
 * Declares the contract for a building: it is set up from room data, generated with a tileset,
 * updated per player, and read or edited tile by tile. BuildingType names five building kinds.
 */
namespace CoreTaf
{
    public interface IBuilding
    {
        void Initialize(Room room, Room.BuildingData building_data);
        void Generate(Room room, Tileset tileset);
        void Update(Player player);
        void SetTileType(int x, int y, TileType tile_type);
        TileType GetTileType(int x, int y);
        bool ContainsTile(int x, int y);
    }
    public enum BuildingType
    {
        Shop,
        Bank,
        Shack,
        Shaman,
        Storeyed
    }
}
