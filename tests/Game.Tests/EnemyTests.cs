using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CoreTaf;
using CoreTaf.Game;
using UnityEngine;
using Utility.Memory;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Jobs 12, 16 and 17's fight: a generated level's rooms get enemies from the presets; in a room each enemy kind
    /// runs its states over frames (idle or roam, spot the player, shoot or attack, flee), walks A* paths on the grid,
    /// takes damage and dies, and its defeat reaches the profile's statistics; a boss's health bar follows it.
    /// </summary>
    public class EnemyTests : EngineTest
    {
        private readonly List<string> errors = new List<string>();

        /// <summary>
        /// What the boot and the menu leave: key bindings, input, an adventure game and a profile in a run.
        /// </summary>
        public EnemyTests()
        {
            Application.logMessageReceived += OnLog;
            GALNOTIA.Session.Settings.Load(new GALNOTIA.Session.DefaultUser(), null);
            InControlDeviceManager.Initialize();
            GameManager.Instance.Initialize(GameType.Adventure, new AdventureManager());
            GameManager.Profile = new PlayerProfile(new GALNOTIA.Session.DefaultUser());
            typeof(PlayerProfile).GetProperty("Run").SetValue(GameManager.Profile, new PlayerRun());
            typeof(PlayerProfile).GetProperty("Statistics").SetValue(GameManager.Profile, new PlayerStatistics());
        }

        public override void Dispose()
        {
            Application.logMessageReceived -= OnLog;
            LevelManager.Instance.Reset();
            GameManager.Profile = null;
            FileHelper.ItReadsFromResources = false;
            base.Dispose();
        }

        private void OnLog(string message, string stack_trace, LogType type)
        {
            if (type == LogType.Exception || type == LogType.Error)
            {
                errors.Add(message + "\n" + stack_trace);
            }
        }

        private void Until(System.Func<bool> condition, int max_frames)
        {
            Assert.True(Headless.FramesUntil(condition, max_frames), string.Join("\n", errors));
        }

        /// <summary>
        /// The room scene: audio, a shaking camera, the Game scene's shipped FeedbackManager and a room of rows read top down ('#' wall, '.' floor), set as
        /// the current room, initialized and generated; 'x' is floor that enemies do not walk on.
        /// </summary>
        private static Room CreateRoom(params string[] rows)
        {
            Object.Instantiate(Resources.Load<GameObject>("Managers/AudioManager"));
            new GameObject("Camera").AddComponent<CameraShake>();
            Object.Instantiate(Resources.Load<GameObject>("Managers/ItemManager"));
            Object.Instantiate(Resources.Load<GameObject>("Prefab/Pickups/PickupManager"));
            Object.Instantiate(Resources.Load<GameObject>("Prefab/UI/FeedbackManager"));
            AdventureData.Instance.Reset();
            LevelManager.Instance.Reset();
            LevelManager.Instance.IsRuntime = true;

            int width = rows[0].Length;
            int height = rows.Length;
            TileType[] tile_table = new TileType[width * height];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    tile_table[y * width + x] = rows[height - 1 - y][x] == '#' ? TileType.INDESTRUCTIBLE : rows[height - 1 - y][x] == 'x' ? TileType.BLOCKS_ENEMY : TileType.FLOOR;
                }
            }
            Room room = new Room(tile_table, width, height, 0, new Dictionary<Location, Point> { { Location.BOTTOM, new Point(1, 0) } });
            MakeCurrentOnRanchTileset(room);
            room.Generate();
            return room;
        }

        /// <summary>
        /// A room of floor inside a wall.
        /// </summary>
        private static Room OpenRoom(int width, int height)
        {
            string wall = new string('#', width);
            string floor = "#" + new string('.', width - 2) + "#";
            return CreateRoom(Enumerable.Range(0, height).Select(y => y == 0 || y == height - 1 ? wall : floor).ToArray());
        }

        private static Player SpawnPlayer(Room room, int x, int y)
        {
            Player player = Object.Instantiate(Resources.Load<Player>("Prefab/Player/Player"));
            player.Initialize(Player.ID.P1, room, new Point(x, y));
            LevelManager.Instance.Players.Add(player);
            return player;
        }

        private static T SpawnEnemy<T>(Room room, int x, int y) where T : Enemy
        {
            T enemy = Object.Instantiate(Resources.Load<T>("Prefab/Enemies/" + typeof(T).Name));
            enemy.Initialize(room, new Point(x, y));
            return enemy;
        }

        private static int Health(Player player)
        {
            return player.Data.HealthProperties.Health.Value;
        }

        [Fact]
        public void Bandit_SpotsThePlayerOnItsLane_AndItsBulletHurtsThem()
        {
            Room room = OpenRoom(10, 5);
            Player player = SpawnPlayer(room, 6, 2);
            int health = Health(player);
            Bandit bandit = SpawnEnemy<Bandit>(room, 2, 2);

            Until(() => bandit.GetComponent<BanditStateContext>().CurrentState is BanditShoot, 600);
            Until(() => Bullet.BulletTable.Count > 0, 300);
            Until(() => Health(player) < health, 300);
            Assert.Empty(errors);
        }

        [Fact]
        public void Wolf_DashesAlongTheLaneAtThePlayer_AndHurtsThemOnContact()
        {
            Room room = OpenRoom(10, 5);
            Player player = SpawnPlayer(room, 8, 2);
            int health = Health(player);
            Wolf wolf = SpawnEnemy<Wolf>(room, 2, 2);

            Until(() => wolf.GetComponent<WolfStateContext>().CurrentState is WolfDash, 60);
            Until(() => Health(player) < health, 300);
            Assert.True(wolf.Tile.x >= 7);
            Assert.Empty(errors);
        }

        [Fact]
        public void Wolf_SeeingThePlayerAsItsIdleWaitEnds_DashesAtThem()
        {
            Room room = OpenRoom(10, 5);
            Player player = SpawnPlayer(room, 8, 3);
            Wolf wolf = SpawnEnemy<Wolf>(room, 2, 2);
            WolfStateContext states = wolf.GetComponent<WolfStateContext>();

            // The player walks down onto the wolf's lane; the wolf's wait then ends in the frame it sees them.
            Headless.Press(KeyCode.DownArrow);
            Until(() => player.Tile == new Point(8, 2), 60);
            Headless.Release(KeyCode.DownArrow);
            Assert.IsType<WolfIdle>(states.CurrentState);
            Headless.Frame(2f);
            Assert.IsType<WolfDash>(states.CurrentState);
            Assert.Empty(errors);
        }

        [Fact]
        public void Wolf_WithOpenWaysAndAWallToLeap_RoamsWhenItsIdleWaitEnds()
        {
            Room room = CreateRoom(
                "##########",
                "#...#....#",
                "#...#....#",
                "#...#....#",
                "##########");
            SpawnPlayer(room, 7, 3);
            Wolf wolf = SpawnEnemy<Wolf>(room, 3, 2);
            WolfStateContext states = wolf.GetComponent<WolfStateContext>();

            Until(() => states.CurrentState is WolfRoam || states.CurrentState is WolfJump, 300);
            Assert.IsType<WolfRoam>(states.CurrentState);
            Assert.Empty(errors);
        }

        [Fact]
        public void Redneck_WakesAtABlast_WalksAroundTheWallToIt_AndGoesBackToSleep()
        {
            Room room = CreateRoom(
                "############",
                "#..........#",
                "#.########.#",
                "#..........#",
                "############");
            SpawnPlayer(room, 10, 1);
            Redneck redneck = SpawnEnemy<Redneck>(room, 2, 1);
            RedneckStateContext states = redneck.GetComponent<RedneckStateContext>();
            Headless.Frames(2);
            Assert.IsType<RedneckIdle>(states.CurrentState);

            // A bomb on the far side of the wall: the redneck hears it and walks round the wall's end.
            BombSpawner spawner = new BombSpawner(null, 2, 3);
            spawner.Power = 1;
            spawner.Initialize(Resources.Load<Bomb>("Prefab/Bombs/Bomb").gameObject);
            Assert.True(room.MainGrid.SetTileSpawner(spawner));
            spawner.Spawn(room.MainGrid);
            Until(() => states.CurrentState is RedneckInvestigate, 300);
            HashSet<Point> walked = new HashSet<Point>();
            Until(() => { walked.Add(redneck.Tile); return states.CurrentState is RedneckReturnToIdle; }, 600);
            Assert.Contains(new Point(1, 2), walked);
            Assert.Contains(new Point(1, 3), walked);
            Until(() => states.CurrentState is RedneckIdle, 600);
            Assert.Equal(new Point(2, 1), redneck.Tile);
            Assert.Equal(redneck.maxHealth, redneck.CurrentHealth);
            Assert.Empty(errors);
        }

        [Fact]
        public void TomahawkNative_ThrowsItsAxe_ItsShieldBreaksAfterThreeBlocks_AndItFlees()
        {
            Room room = OpenRoom(11, 5);
            Player player = SpawnPlayer(room, 6, 2);
            int health = Health(player);
            TomahawkNative native = SpawnEnemy<TomahawkNative>(room, 2, 2);

            Until(() => Object.FindObjectOfType<Tomahawk>() != null, 600);
            Until(() => Health(player) < health, 300);
            Until(() => native.GetComponent<TomahawkNativeStateContext>().CurrentState is TomahawkNativeIdle, 600);

            for (int i = 0; i < 3; i++)
            {
                Assert.True(native.CanBlockAttack(new Point(1, 0), player));
                Headless.Frames(40);
            }
            Until(() => native.GetComponent<TomahawkNativeStateContext>().CurrentState is TomahawkNativeFlee, 300);
            Assert.False(native.hasShield);
            Assert.Equal("TomahawkNativeNoShield", native.enemyName);
            // It runs along an A* path to a floor tile farthest from the player: a far corner.
            Until(() => native.Tile == new Point(1, 1) || native.Tile == new Point(1, 3), 300);
            Assert.Empty(errors);
        }

        [Fact]
        public void ShamanThunder_TeleportsAway_AndItsThunderStrikesNextToThePlayer()
        {
            Room room = OpenRoom(10, 7);
            Player player = SpawnPlayer(room, 5, 3);
            int health = Health(player);
            ShamanThunder shaman = SpawnEnemy<ShamanThunder>(room, 1, 1);
            ShamanThunderStateContext states = shaman.GetComponent<ShamanThunderStateContext>();

            Until(() => states.CurrentState is ShamanThunderAttack, 600);
            Assert.True(Vector3.Distance(shaman.transform.position, player.transform.position) > 3);
            Thunder[] thunders = Object.FindObjectsOfType<Thunder>();
            Assert.InRange(thunders.Length, 1, shaman.attacks);
            Thunder near = thunders.First(thunder => Vector3.Distance(thunder.transform.position, player.transform.position) < 1.5f);
            // The player steps onto the charging bolt and is struck.
            ((TileBehaviour)player).Initialize(room, new Point(near.transform.position));
            Until(() => Health(player) < health, 300);
            Until(() => states.CurrentState is ShamanThunderIdle, 600);
            Assert.Empty(errors);
        }

        [Fact]
        public void EvilGoat_SpotsThePlayerUnderItsMark_ChargesThem_TakesDamage_AndItsDefeatReachesTheStatistics()
        {
            Room room = OpenRoom(10, 5);
            Player player = SpawnPlayer(room, 5, 2);
            int health = Health(player);
            EvilGoat goat = SpawnEnemy<EvilGoat>(room, 2, 2);

            Until(() => GameObject.Find("ExclamationMark(Clone)") != null, 300);
            Until(() => Health(player) < health, 300);
            int xp = player.Data.XP.Value;
            Assert.True(goat.GetDamage(player, 1));
            Assert.True(goat.GetDamage(player, 1));
            Assert.Equal(0, goat.CurrentHealth);
            Assert.False(goat.GetDamage(player, 1));
            Assert.Equal(1, GameManager.Profile.Statistics.Enemies.GetEnemyDefeatedCount(EnemyType.EvilGoat));
            Assert.Equal(xp + goat.xpDrop, player.Data.XP.Value);
            Until(() => goat == null, 300);
            Assert.Empty(errors);
        }

        [Fact]
        public void GeneratedLevel_RoomsGetEnemiesFromTheirSizesPresets_InZonesOfAtLeast5x5()
        {
            FileHelper.ItReadsFromResources = true;
            SpawnableManager.Instance.Initialize("Prefab/Spawnables", null);
            LevelInfo info = new LevelInfo();
            info.type = LevelInfo.LevelType.Procedural;
            info.path = "Levels/level1";
            info.seed = 42;
            info.tileset = new TilesetResource("Tilesets/RanchTileset");
            LevelManager.Instance.Initialize(new LevelInfo[] { info });
            LoadLevelJob job;
            Assert.True(LevelManager.Instance.NextLevel(out job));
            job.ExecuteImmediate();
            Level level = job.Level;

            // Small rooms take the grunts, medium ones the majors and big ones the shooters of level 1.
            Dictionary<RoomSize, ListEnemyPreset> presets = new Dictionary<RoomSize, ListEnemyPreset>
            {
                { RoomSize.Small, level.DeserializeEnemyPreset("Levels/enemies/level1_grunt.json") },
                { RoomSize.Medium, level.DeserializeEnemyPreset("Levels/enemies/level1_major.json") },
                { RoomSize.Big, level.DeserializeEnemyPreset("Levels/enemies/level1_shooter.json") },
            };
            var zone_tables = (Dictionary<Room, List<ProceduralEnemySpawnerZone>>)typeof(ProceduralEnemySpawner)
                .GetField("roomZoneTable", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(level.EnemySpawnManager);
            int total = 0;
            foreach (Room room in level.RoomTable.Where(room => room.Type == RoomType.Standard || room.Type == RoomType.Building))
            {
                List<SpawnSingle> enemies = room.SpawnerTable.OfType<SpawnSingle>().Where(spawner => spawner.ItIsEnemySpawner).ToList();
                total += enemies.Count;
                Assert.Equal(room.EnemyCount, enemies.Count);
                foreach (IGrouping<SpawnableType, SpawnSingle> kind in enemies.GroupBy(enemy => enemy.Type))
                {
                    Assert.True(kind.Count() <= presets[room.RoomSize].EnemyPreset.Single(preset => preset.enemy_name == kind.Key.ToString()).max_occurence);
                }
                foreach (ProceduralEnemySpawnerZone zone in zone_tables[room])
                {
                    Assert.True(zone.max.x - zone.min.x >= 5 && zone.max.y - zone.min.y >= 5);
                    List<Point> in_zone = enemies.Select(enemy => enemy.Tile).Where(tile => zone.grid.Any(cell => cell.Tile == tile)).ToList();
                    Assert.Equal(zone.enemyInZone, in_zone.Count);
                    // Never two enemies side by side in a zone, never on a door's row or column.
                    Assert.All(in_zone, tile => Assert.Single(in_zone, other => Mathf.Abs(other.x - tile.x) <= 1 && Mathf.Abs(other.y - tile.y) <= 1));
                    Assert.All(in_zone, tile => Assert.False(room.IsInSafeZone(tile)));
                }
            }
            Assert.True(total > 10);

            // The weights: a kind of weight 0 never comes; the other comes up to its maximum.
            Room medium = level.RoomTable.First(room => room.Type == RoomType.Standard && room.RoomSize == RoomSize.Medium);
            ListEnemyPreset wolves = new ListEnemyPreset();
            wolves.EnemyPreset.Add(new EnemyPreset("WOLF", 100, 2));
            wolves.EnemyPreset.Add(new EnemyPreset("BANDIT", 0, 5));
            new ProceduralEnemySpawner(wolves).Initialize(medium);
            Assert.Equal(new[] { SpawnableType.WOLF, SpawnableType.WOLF }, medium.SpawnerTable.OfType<SpawnSingle>().Where(spawner => spawner.ItIsEnemySpawner).Select(spawner => spawner.Type));
        }

        /// <summary>
        /// The Game scene around the room, as a boss plays in it: its AdventureUI (the HUD, the boss's health bar) and
        /// the AdventureSceneManager, which starts the room and spawns the player, here put on the tile.
        /// </summary>
        private static Player StartGameScene(Room room, int x, int y)
        {
            FlowTests.CreateGameScene();
            Headless.Frame();
            Player player = LevelManager.Instance.Player;
            ((TileBehaviour)player).Initialize(room, new Point(x, y));
            return player;
        }

        /// <summary>
        /// Job 17's fight: the boss waits for ROOM_START (sent after the intro), the health bar shows it and follows
        /// its health, and its defeat is raised.
        /// </summary>
        [Fact]
        public void BossEvilGoat_WaitsForTheRoomStart_AndTheBossHealthBarFollowsItsHealth()
        {
            Room room = OpenRoom(10, 5);
            Player player = StartGameScene(room, 7, 2);
            UIBossHealthBar bar = Object.FindObjectOfType<UIBossHealthBar>();
            List<GameEventType> events = new List<GameEventType>();
            GameManager.Instance.GameEvent.AddListener((type, message) => events.Add(type));

            int health = Health(player);
            BossEvilGoat boss = SpawnEnemy<BossEvilGoat>(room, 2, 2);
            Headless.Frames(120);
            Assert.True(bar.fill.gameObject.activeSelf);
            Assert.Equal(health, Health(player));

            GameManager.Instance.HandleGameEvent(GameEventType.ROOM_START, null);
            FlowTests.SkipTheBossDialogue();
            Until(() => Health(player) < health, 300);

            Assert.True(boss.GetDamage(player, 3));
            Until(() => Mathf.Abs(bar.fill.localScale.x - 0.5f) < 0.01f, 120);
            boss.GetDamage(player, 3);
            Until(() => !bar.fill.gameObject.activeSelf, 120);
            Until(() => boss == null, 300);
            Assert.Contains(GameEventType.BOSS_DEFEATED, events);
            Assert.Empty(errors);
        }

        /// <summary>
        /// An enemy as a level's room spawns it: its SpawnSingle reserves the tile as ENEMY, then spawns the kind.
        /// </summary>
        private static Enemy SpawnFromPreset(Room room, SpawnableType kind, int x, int y)
        {
            SpawnableManager.Instance.Initialize("Prefab/Spawnables", null);
            SpawnSingle spawner = new SpawnSingle(kind, new Point(x, y));
            spawner.Initialize(room);
            spawner.Spawn(room, null);
            return (Enemy)spawner.Instance;
        }

        /// <summary>
        /// Holds the arrow key until the player is on the tile; let go there, it ends its step on the tile.
        /// </summary>
        private void Walk(Player player, KeyCode key, int x, int y)
        {
            Headless.Press(key);
            Until(() => player.Tile == new Point(x, y), 120);
            Headless.Release(key);
            Until(() => player.transform.position == new Vector3(x, player.transform.position.y, y), 60);
        }

        /// <summary>
        /// Job 16: the kinds that stood on the tile their spawner reserved walk off it, roaming as their states say.
        /// </summary>
        [Theory]
        [InlineData(SpawnableType.BANDIT)]
        [InlineData(SpawnableType.WOLF)]
        [InlineData(SpawnableType.EVILGOAT)]
        public void AnEnemySpawnedOnItsReservedTile_WalksOffIt(SpawnableType kind)
        {
            Room room = OpenRoom(12, 9);
            SpawnPlayer(room, 8, 6);
            Enemy enemy = SpawnFromPreset(room, kind, 4, 3);
            Assert.Equal(TileType.ENEMY, room.GetTileType(4, 3));

            Until(() => enemy.Tile != new Point(4, 3), 600);
            Assert.Empty(errors);
        }

        /// <summary>
        /// Jobs 15 and 16: a redneck in a pocket, on the tile its spawner reserved, is reached there by the flames of
        /// a bomb placed with the bomb key at the pocket's mouth; it wakes, looks at the blast and goes back to its
        /// tile, and the second bomb kills it: its XP goes to the player, it drops an item of its list, and its defeat
        /// reaches the statistics.
        /// </summary>
        [Fact]
        public void BombsPlacedWithTheBombKey_ReachARedneckOnItsSpawnTile_AndKillIt()
        {
            Room room = CreateRoom(
                "#######",
                "#.....#",
                "#.....#",
                "##.####",
                "#######");
            Player player = SpawnPlayer(room, 3, 3);
            Redneck redneck = (Redneck)SpawnFromPreset(room, SpawnableType.REDNECK, 2, 1);
            RedneckStateContext states = redneck.GetComponent<RedneckStateContext>();
            int xp = player.Data.XP.Value + AdventureData.Instance.ApplyXpBonus(redneck.xpDrop);

            for (int health = redneck.maxHealth - 1; health >= 0; health--)
            {
                Until(() => states.CurrentState is RedneckIdle && redneck.Tile == new Point(2, 1) && Bomb.BombTable.Count == 0, 900);
                Walk(player, KeyCode.DownArrow, 3, 2);
                Walk(player, KeyCode.LeftArrow, 2, 2);
                Headless.Press(KeyCode.Space);
                Headless.Frame();
                Headless.Release(KeyCode.Space);
                Walk(player, KeyCode.UpArrow, 2, 3);
                Walk(player, KeyCode.RightArrow, 3, 3);
                Until(() => redneck.CurrentHealth == health, 300);
                Assert.Equal(new Point(2, 1), redneck.Tile);
            }
            Until(() => redneck == null, 300);
            Assert.Equal(xp, player.Data.XP.Value);
            Assert.Contains(room.SpawnerTable.Concat(room.PickupSpawnerTable), drop => drop is GoldSpawner || drop is ManaSpawner || drop is PickupSpawner);
            Assert.Equal(1, GameManager.Profile.Statistics.Enemies.GetEnemyDefeatedCount(EnemyType.Redneck));
            Assert.Empty(errors);
        }

        /// <summary>
        /// Job 17's fight by bombs: after ROOM_START the goat roams its corridor. From a nook at the corridor's end
        /// (which the goat does not enter) the player shows itself on the corridor, goes back and leaves a bomb at the
        /// nook's mouth; the goat charges, is stunned against the end wall, and the bomb's flames reach it there. Six
        /// rounds defeat it: BOSS_DEFEATED, and the health bar is gone.
        /// </summary>
        [Fact]
        public void BossEvilGoat_StunnedAgainstTheWallByItsCharge_IsDefeatedByBombsPlacedWithTheBombKey()
        {
            Room room = CreateRoom(
                "#########",
                "######..#",
                "#######x#",
                "#.......#",
                "#########");
            Player player = StartGameScene(room, 6, 3);
            UIBossHealthBar bar = Object.FindObjectOfType<UIBossHealthBar>();
            List<GameEventType> events = new List<GameEventType>();
            GameManager.Instance.GameEvent.AddListener((type, message) => events.Add(type));
            BossEvilGoat boss = SpawnEnemy<BossEvilGoat>(room, 1, 1);
            Headless.Frame();
            GameManager.Instance.HandleGameEvent(GameEventType.ROOM_START, null);
            FlowTests.SkipTheBossDialogue();

            for (int health = boss.maxHealth - 1; health >= 0; health--)
            {
                Headless.Frames(60);
                Until(() => boss.Tile.x <= 4 && Bomb.BombTable.Count == 0, 900);
                Walk(player, KeyCode.RightArrow, 7, 3);
                Walk(player, KeyCode.DownArrow, 7, 2);
                Walk(player, KeyCode.DownArrow, 7, 1);
                Walk(player, KeyCode.UpArrow, 7, 2);
                Headless.Press(KeyCode.Space);
                Headless.Frame();
                Headless.Release(KeyCode.Space);
                Walk(player, KeyCode.UpArrow, 7, 3);
                Walk(player, KeyCode.LeftArrow, 6, 3);
                Until(() => boss.CurrentHealth == health, 300);
            }
            Until(() => boss == null, 300);
            Assert.Contains(GameEventType.BOSS_DEFEATED, events);
            Assert.False(bar.fill.gameObject.activeSelf);
            Assert.True(player.IsAlive);
            Assert.Empty(errors);
        }
    }
}
