using UnityEngine;
using Utility.JSON;
using Xunit;

namespace Game.Tests
{
    public class SerializationTests : EngineTest
    {
        private const string RoomPath = "Levels/level1/rooms/start/Lvl1_start_000";

        private static Room ReadRoom(string json)
        {
            // The JSON wraps the technique, so the reader rebuilds its concrete type, here
            // RoomSetPiece.
            return new JSONReader().Deserialize<JSONSerializableBase<RoomTechnique>>(json).Instance.InstantiateRoom();
        }

        [Fact]
        public void RoomWrittenByJsonWriterReadsBackWithItsTilesAndSpawners()
        {
            string shipped = Resources.Load<TextAsset>(RoomPath).text;
            RoomTechnique technique = new JSONReader().Deserialize<JSONSerializableBase<RoomTechnique>>(shipped).Instance;
            Assert.IsType<RoomSetPiece>(technique);

            JSONWriter writer = new JSONWriter(false);
            // Written with the same wrapper, so the copy reads back as the same technique type.
            writer.Serialize(new JSONSerializableBase<RoomTechnique>(technique));
            Room original = ReadRoom(shipped);
            Room copy = ReadRoom(writer.Text);

            Assert.Equal(original.Width, copy.Width);
            Assert.Equal(original.Height, copy.Height);
            for (int x = 0; x < original.Width; x++)
            {
                for (int y = 0; y < original.Height; y++)
                {
                    Assert.Equal(original.GetTileType(x, y, false), copy.GetTileType(x, y, false));
                }
            }
            // A room without spawners may have a null table; two null tables compare as equal.
            Assert.Equal(original.SpawnerTable?.Count, copy.SpawnerTable?.Count);
        }

        [Fact]
        public void EditorStateKeepsEachValueWithItsType()
        {
            EditorState state = new EditorState();
            state.SetValue("zoom", 2.5f);
            state.SetValue("count", 3);
            state.SetValue("file", "rooms/a.json");
            JSONWriter writer = new JSONWriter(true);
            writer.Serialize(state);

            EditorState read = new JSONReader().Deserialize<EditorState>(writer.Text);

            // Each value is read back with the type it was stored with.
            Assert.Equal(2.5f, read.GetValue<float>("zoom"));
            Assert.Equal(3, read.GetValue<int>("count"));
            Assert.Equal("rooms/a.json", read.GetValue<string>("file"));
        }

        [Fact]
        public void RoomCloneDeepCopiesItsSpawnPoints()
        {
            Room room = ReadRoom(Resources.Load<TextAsset>(RoomPath).text);
            room.AddSpawnPoint(1, 1);

            Room clone = room.Clone();
            // Changing the clone's point must leave the original's point unchanged; a shared point
            // object would fail this.
            clone.SpawnPoints[0].x = 5;

            Assert.Equal(room.SpawnPoints.Count, clone.SpawnPoints.Count);
            Assert.Equal(1, room.SpawnPoints[0].x);
        }
    }
}
