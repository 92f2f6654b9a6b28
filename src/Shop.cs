using System;
using Utility.JSON;

/// <summary>
/// The shop building: a storeyed building whose storeys come from the shop file
/// (FileHelper.ReadBuildingText) when the room initializes it.
/// </summary>
[Serializable]
public class Shop : StoreyedBuilding
{
    public Shop()
    {
    }

    public override void Initialize(Room room, Room.BuildingData building_data)
    {
        base.Initialize(room, building_data);

        JSONReader reader = new JSONReader();
        this.storeyTable = reader.Deserialize<StoreyedBuilding>(FileHelper.ReadBuildingText()).StoreyTable;
    }
}
