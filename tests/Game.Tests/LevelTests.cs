using System.Collections.Generic;
using CoreTaf;
using CoreTaf.Game;
using System.IO;
using System.Linq;
using UnityEngine;
using Utility.AI.PathFinding;
using Utility.JSON;
using Utility.Memory;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Level core: procedural, hand-made and single-room levels from the shipped level-1 data, the load job,
    /// the room validator, the A* tester and the prototype layout generator.
    /// </summary>
    public class LevelTests : EngineTest
    {
        const string LevelPath = "Levels/level1";
        const string StartRoomPath = "Levels/level1/rooms/start/Lvl1_start_000.json";

        public LevelTests()
        {
            // Level data is read from Resources while the test runs; Dispose turns this off again
            // so other tests read from disk.
            FileHelper.ItReadsFromResources = true;
            // A single procedural level with seed 42; tests that need a different first level call
            // Initialize again.
            LevelManager.Instance.Initialize(new LevelInfo[] { NewInfo(LevelInfo.LevelType.Procedural, LevelPath, 42) });
            LevelManager.Instance.GameType = GameType.Battle;  // no enemy presets are needed to initialize rooms
        }

        public override void Dispose()
        {
            // Clears the current level and room so the next test starts with none.
            LevelManager.Instance.Reset();
            FileHelper.ItReadsFromResources = false;
            base.Dispose();
        }

        static LevelInfo NewInfo(LevelInfo.LevelType type, string path, int seed)
        {
            var info = new LevelInfo();
            info.type = type;
            info.path = path;
            info.seed = seed;
            info.tileset = new TilesetResource("Tilesets/RanchTileset");
            return info;
        }

        /// <summary>
        /// The first level of the run, so the room pools read the Lvl1 files.
        /// </summary>
        static LoadLevelJob FirstLevelJob()
        {
            LoadLevelJob job;
            // NextLevel returns false once the levels given to Initialize are used up, so this
            // also checks that a first level exists.
            Assert.True(LevelManager.Instance.NextLevel(out job));
            return job;
        }

        static string Describe(Level level)
        {
            // Doors are sorted by location and named by the index of the target room, so two
            // levels give the same string only if rooms, doors and tiles match. Each tile adds one
            // digit (tile value 12 gives "2"), which keeps the string short.
            return string.Join(";", level.RoomTable.Select(room => room.Type + "/" + room.RoomSize + "/" + room.Width + "x" + room.Height + ":" +
                string.Join(",", room.ConnectedRoomTable.Keys.OrderBy(location => location).Select(location => location + ">" + level.RoomTable.IndexOf(room.ConnectedRoomTable[location]))) +
                ":" + string.Join("", room.TileTable.Select(tile => (int)tile % 10))));
        }

        [Fact]
        public void ProceduralLevel_FromSeed_IsRepeatableWithAPathFromStartToBoss()
        {
            // Called only to advance LevelManager to the first level; the returned job is not
            // used.
            FirstLevelJob();
            Level first = NewInfo(LevelInfo.LevelType.Procedural, LevelPath, 42).LoadLevel();
            Level second = NewInfo(LevelInfo.LevelType.Procedural, LevelPath, 42).LoadLevel();

            Assert.Equal(42, first.Seed);
            Assert.Equal(Describe(first), Describe(second));

            Room start = first.RoomTable.Single(room => room.Type == RoomType.Start);
            Room boss = first.RoomTable.Single(room => room.Type == RoomType.Boss);
            // Breadth-first walk over doors from the start room.
            var reached = new HashSet<Room> { start };
            var queue = new Queue<Room>(reached);
            while (queue.Count > 0)
            {
                foreach (Room next in queue.Dequeue().ConnectedRoomTable.Values)
                {
                    if (reached.Add(next))
                    {
                        queue.Enqueue(next);
                    }
                }
            }
            Assert.Contains(boss, reached);
            // Every room in the table was reached, so the level has no room cut off from the
            // start.
            Assert.Equal(first.RoomTable.Count, reached.Count);
        }

        [Fact]
        public void ProceduralLevel_KeepsItsRules_OverManySeeds()
        {
            FirstLevelJob();
            bool a_secret_room_was_made = false;

            // Twenty-five seeds cover enough layouts to make at least one secret room.
            for (int seed = 1; seed <= 25; seed++)
            {
                Level level = NewInfo(LevelInfo.LevelType.Procedural, LevelPath, seed).LoadLevel();
                List<Room> rooms = level.RoomTable;

                Assert.Single(rooms, room => room.Type == RoomType.Start);
                Assert.Single(rooms, room => room.Type == RoomType.Boss);
                Assert.True(rooms.Count(room => room.Type == RoomType.Item) <= 1);
                Assert.True(rooms.Count(room => room.Type == RoomType.Building) <= 1);
                // totalRange (8, 10) plus the start and the boss; secret rooms come on top.
                Assert.InRange(rooms.Count(room => room.Type != RoomType.Secret), 10, 40);

                foreach (Room room in rooms)
                {
                    foreach (KeyValuePair<Location, Room> pair in room.ConnectedRoomTable)
                    {
                        // Every door has its partner on the opposite side of the other room.
                        Assert.Same(room, pair.Value.ConnectedRoomTable[LocationHelper.GetOpposite(pair.Key)]);
                    }
                }

                Room boss = rooms.Single(room => room.Type == RoomType.Boss);
                Assert.Single(boss.ConnectedRoomTable);
                // The boss room has exactly one door, and that door is on the top or bottom wall.
                Assert.Contains(boss.ConnectedRoomTable.Keys.Single(), new[] { Location.TOP, Location.BOTTOM });
                Assert.DoesNotContain(boss.ConnectedRoomTable.Values, room => room.Type == RoomType.Item);

                foreach (Room secret in rooms.Where(room => room.Type == RoomType.Secret))
                {
                    a_secret_room_was_made = true;
                    // A secret room has a single door, and the room behind it spawns the evil
                    // goat.
                    Assert.True(secret.ConnectedRoomTable.Values.Single().ItSpawnsType(SpawnableType.EVILGOAT));
                }
            }

            // Without this check, a seed range with no secret rooms would skip the secret-room
            // checks and still pass.
            Assert.True(a_secret_room_was_made);
        }

        [Fact]
        public void LoadLevelJob_RunsOverFrames_AndLevelManagerTakesItsLevel()
        {
            // A one-room level replaces the procedural one, so after this level HasNextLevel is
            // false.
            LevelManager.Instance.Initialize(new LevelInfo[] { NewInfo(LevelInfo.LevelType.Room, StartRoomPath, 0) });
            LoadLevelJob job = FirstLevelJob();
            LoadJobBase completed = null;
            job.OnCompleted.AddListener(done => completed = done);

            // Execute only starts the load; the job completes over later Update calls, capped at
            // 20 frames.
            job.Execute();
            Assert.False(job.IsCompleted);
            Assert.True(Headless.FramesUntil(() => { job.Update(); return job.IsCompleted; }, 20));
            Assert.Same(job, completed);

            LevelManager.Instance.LoadLevel(job);

            Assert.Same(job.Level, LevelManager.Instance.CurrentLevel);
            Assert.Same(job.Level.FirstRoom, LevelManager.Instance.CurrentRoom);
            // PlayerLevel is 0 while the first level is loaded.
            Assert.Equal(0, LevelManager.Instance.PlayerLevel);
            Assert.False(LevelManager.Instance.HasNextLevel);
            Assert.Equal("RanchTileset", LevelManager.Instance.Tileset.name);

            // The room's tiles come from the tileset's prefabs.
            Room room = LevelManager.Instance.CurrentRoom;
            room.Generate();
            int walls = room.TileTable.Count(tile => tile == TileType.WALL);
            // Relies on nothing else in the scene having a name that starts with "Wall".
            Assert.Equal(walls, Object.FindObjectsOfType<Transform>().Count(t => t.name.StartsWith("Wall")));
            // Padding + 1 is the first tile inside the room's padding.
            Assert.NotNull(room.MainGrid.GetTileSpawner(room.Padding + 1, room.Padding + 1).Instance);
        }

        [Fact]
        public void HandMadeLevel_AndSingleRoom_Load()
        {
            Level single = NewInfo(LevelInfo.LevelType.Room, StartRoomPath, 0).LoadLevel();
            Assert.Single(single.RoomTable);
            Assert.Equal(StartRoomPath, single.RoomTable[0].Path);

            // A hand-made level is a Level file on disk (Data/...) naming its room files and doors.
            string room_json = Resources.Load<TextAsset>("Levels/level1/rooms/start/Lvl1_start_000").text;
            string previous_directory = Directory.GetCurrentDirectory();
            // The relative "Data/..." paths resolve inside tempFolder; the finally block restores
            // the directory so later tests are unaffected.
            Directory.SetCurrentDirectory(tempFolder);
            try
            {
                // The hand-made files are written to disk, so they must also be read from disk.
                FileHelper.ItReadsFromResources = false;
                Directory.CreateDirectory("Data/Levels/hand");
                File.WriteAllText("Data/Levels/hand/a.json", room_json);
                File.WriteAllText("Data/Levels/hand/b.json", room_json);
                Room a = RoomTechnique.Load("Data/Levels/hand/a.json").InstantiateRoom();
                Room b = RoomTechnique.Load("Data/Levels/hand/b.json").InstantiateRoom();
                // Doors are stored per room, so each side gets its own connection.
                a.AddConnection(b, Location.RIGHT);
                b.AddConnection(a, Location.LEFT);
                var writer = new JSONWriter(false);
                writer.Serialize(new Level(new List<Room> { a, b }, new Point(0, 0), null));
                File.WriteAllText("Data/Levels/hand/level.json", writer.Text);

                Level level = NewInfo(LevelInfo.LevelType.HandMade, "Data/Levels/hand/level.json", 0).LoadLevel();

                Assert.Equal(2, level.RoomTable.Count);
                Assert.Same(level.RoomTable[1], level.RoomTable[0].ConnectedRoomTable[Location.RIGHT]);
                Assert.Same(level.RoomTable[0], level.RoomTable[1].ConnectedRoomTable[Location.LEFT]);
            }
            finally
            {
                Directory.SetCurrentDirectory(previous_directory);
            }
        }

        [Fact]
        public void RoomValidator_AndAStarTester_FindPathsOnAGeneratedRoom()
        {
            FirstLevelJob();
            Level level = NewInfo(LevelInfo.LevelType.Procedural, LevelPath, 7).LoadLevel();
            Room room = level.RoomTable.First(candidate => candidate.Type == RoomType.Standard);

            var validator = new RoomValidator(new TextAsset(string.Empty), room);
            // The validation log becomes the failure message.
            Assert.True(validator.Validate(), validator.ValidationLog);

            // The tester walks the current room: from one door to another around the pillars.
            LoadLevelJob job = new LoadLevelJob(NewInfo(LevelInfo.LevelType.Room, StartRoomPath, 0));
            job.ExecuteImmediate();
            LevelManager.Instance.LoadLevel(job);
            Room current = LevelManager.Instance.CurrentRoom;
            // Connections to null rooms still add doors at the top and bottom, which gives
            // ConnectionTable the two door points the path runs between.
            current.AddConnection(null, Location.TOP);
            current.AddConnection(null, Location.BOTTOM);
            Point[] doors = current.ConnectionTable.Keys.ToArray();

            AStarTester tester = new GameObject("AStar").AddComponent<AStarTester>();
            List<Point> path = new AStar<Point>().FindPath(doors[0], doors[1], tester.GetNeighbours, tester.CalculateCost);

            Assert.NotNull(path);
            Assert.Equal(doors[1], path.Last());
            // No step of the path may cross an indestructible tile.
            Assert.All(path, tile => Assert.NotEqual(TileType.INDESTRUCTIBLE, current.GetTileType(tile.x, tile.y)));
        }

        [Fact]
        public void TestProceduralLevelGenerator_GeneratesItsLayout()
        {
            var errors = new List<string>();
            // The generator works over frames, and errors raised there reach the log instead of
            // failing the test, so they are collected here.
            Application.logMessageReceived += (message, stack, type) => { if (type == LogType.Exception || type == LogType.Error) errors.Add(message + stack); };
            GameObject host = new GameObject("Generator");
            MeshGenerator mesh_generator = host.AddComponent<MeshGenerator>();
            mesh_generator.meshes = new List<GameObject>();  // inspector values of the scene
            mesh_generator.meshMaterial = new Material();
            TestProceduralLevelGenerator generator = host.AddComponent<TestProceduralLevelGenerator>();
            generator.standardRooms = 5;
            generator.itemRooms = 1;
            generator.buildingRooms = 1;
            generator.bossRooms = 1;
            // With every chance at 100, each pass always places its rooms, so the element count is
            // fixed at 9.
            generator.pass1ChanceStandard = 100;
            generator.pass2ChanceStandard = 100;
            generator.pass2ChanceItem = 100;
            generator.pass2ChanceBuilding = 100;
            generator.pass2ChanceBoss = 100;

            Headless.Frames(200);
            Assert.True(errors.Count == 0, string.Join("\n", errors));

            List<GeneratedLevelElement> elements = Object.FindObjectsOfType<GeneratedLevelElement>().ToList();
            Assert.Equal(9, elements.Count);
            Assert.Single(elements, element => element.type == "boss");
            // Distinct positions mean no two generated elements overlap.
            Assert.Equal(elements.Count, elements.Select(element => element.position).Distinct().Count());
        }
    }
}
