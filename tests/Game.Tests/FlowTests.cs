/*
 * Drives the game's scene flow from start to finish in a headless player. Tests put builders in
 * sceneBuilders, keyed by scene name, and OnSceneLoaded runs the matching builder when that scene
 * loads. Tests then tap keys and use Until to wait, within a frame budget, for a condition. The
 * log handler records every exception and every warning or error, and every test ends by asserting
 * that no exception was logged. Helpers build on each other: StartAdventure boots and starts a
 * run, ContinueFromTheIntermission reaches a loaded room, and EnterRoom, RideTheHorse and WalkTo
 * move the player through rooms and levels.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CoreTaf;
using CoreTaf.Game;
using GALNOTIA.Session;
using InControl;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The scene flow (JOBS.md section 1): boot to MainMenu, the intro to Loadout, a run's level through the
    /// IntermissionScreen to the Game scene, room and level exits, a boss room's intro and dialogue, game over, the
    /// finish, the demo's end and the end, with the objects each loaded scene holds made on SceneManager.sceneLoaded.
    /// </summary>
    public class FlowTests : EngineTest
    {
        /// <summary>
        /// Each logged exception's message with its stack trace. Every test ends by asserting this
        /// list is empty, so an exception thrown inside a frame fails the test even when the flow
        /// still reaches its goal.
        /// </summary>
        private readonly List<string> exceptions = new List<string>();
        /// <summary>
        /// Every message whose type is not plain Log, prefixed with its type. Until prints it when
        /// a wait times out, and the exits test asserts that no line starts with "Error".
        /// </summary>
        private readonly List<string> log = new List<string>();
        /// <summary>
        /// The GameEventType values raised after PlayToTheFirstRoom subscribes. Helpers clear it
        /// before each wait, so a ROOM_LOADED left over from an earlier room cannot satisfy a wait
        /// for the next one.
        /// </summary>
        private readonly List<GameEventType> events = new List<GameEventType>();
        /// <summary>
        /// Scene names in load order. Assertions compare whole sequences, so one unexpected extra
        /// load fails them.
        /// </summary>
        private readonly List<string> loadedScenes = new List<string>();
        /// <summary>
        /// Keyed by scene name and read when a scene loads. An entry must be in place before its
        /// scene loads, because OnSceneLoaded only looks here when the load event fires.
        /// </summary>
        private readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();

        /// <summary>
        /// By the time this body runs, the base constructor has already reset the engine, made
        /// tempFolder and reset the static state.
        /// </summary>
        public FlowTests()
        {
            DefaultUser.PATH = tempFolder + System.IO.Path.DirectorySeparatorChar;
            // Both events are static, so the handlers keep this instance alive and keep receiving
            // until Dispose removes them. Without that, a finished test's handlers would record
            // the next test's logs and run its builders.
            Application.logMessageReceived += OnLog;
            SceneManager.sceneLoaded += OnSceneLoaded;
        }

        /// <summary>
        /// Removes the handlers first, so nothing logged during the teardown below reaches this
        /// test's lists. The game's shared objects are cleared next, and base.Dispose runs last to
        /// reset the engine and delete the temp folder.
        /// </summary>
        public override void Dispose()
        {
            Application.logMessageReceived -= OnLog;
            SceneManager.sceneLoaded -= OnSceneLoaded;
            // The rooms' enemies and items listen on the static LevelManager and GameEvent.
            LevelManager.Instance.Reset();
            // The level manager's three events and the GameEvent listeners are emptied, so objects
            // from this test's rooms do not receive the next test's tile, player or room-cleared
            // events.
            LevelManager.Instance.TileEvent.RemoveAllListeners();
            LevelManager.Instance.PlayerEvent.RemoveAllListeners();
            LevelManager.Instance.RoomClearedEvent.RemoveAllListeners();
            GameEvent.RemoveAllListeners();
            // Profile is set to null so that the next test assigns a new profile in StartAdventure
            // rather than inheriting this run's statistics.
            GameManager.Instance.Clear();
            GameManager.Profile = null;
            // StartAdventure copies this flag from the level information. Putting it back to false
            // keeps tests that never start an adventure from reading files the way the last run
            // did.
            FileHelper.ItReadsFromResources = false;
            base.Dispose();
        }

        /// <summary>
        /// Plain Log messages are ignored. Warnings, errors and asserts go only into log, and
        /// exceptions go into both lists, with their stack trace attached in log. For example, an
        /// Error "missing clip" is added to log as "Error: missing clip".
        /// </summary>
        private void OnLog(string message, string stack_trace, LogType type)
        {
            if (type == LogType.Exception)
            {
                exceptions.Add(message + "\n" + stack_trace);
            }
            if (type != LogType.Log)
            {
                log.Add(type + ": " + message + (type == LogType.Exception ? "\n" + stack_trace : ""));
            }
        }

        /// <summary>
        /// The scene name is recorded before any builder runs, so a builder or a condition that
        /// checks loadedScenes already sees the scene. The managers scene is always filled by
        /// CreateManagers, with no table entry needed, and other scenes are built only if a test
        /// registered a builder for them.
        /// </summary>
        private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            loadedScenes.Add(scene.name);
            if (scene.name == "managers")
            {
                CreateManagers();
            }
            Action builder;
            if (sceneBuilders.TryGetValue(scene.name, out builder))
            {
                builder();
            }
        }

        /// <summary>
        /// The managers scene: the shipped AudioManager and ItemManager.
        /// </summary>
        internal static void CreateManagers()
        {
            UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Managers/AudioManager"));
            UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Managers/ItemManager"));
        }

        /// <summary>
        /// What the boot scene leaves (the managers and the started session) and the MainMenu (InControl's
        /// device manager).
        /// </summary>
        private static void Boot()
        {
            // The boot scene is not loaded in these tests, so CreateManagers is called directly
            // and no "managers" entry is added to loadedScenes. The session is started before
            // InControl's devices, and one frame lets the new objects run before the test goes on.
            CreateManagers();
            Session.OnStart();
            InControlDeviceManager.Initialize();
            Headless.Frame();
        }

        /// <summary>
        /// The child gets a RectTransform and is parented with worldPositionStays false, so it
        /// keeps its local placement under the UI parent. The added component is returned so that
        /// builders can store it in a field in one expression.
        /// </summary>
        private static T Child<T>(Component parent, string name) where T : Component
        {
            GameObject child = new GameObject(name, typeof(RectTransform));
            child.transform.SetParent(parent.transform, false);
            return child.AddComponent<T>();
        }

        /// <summary>
        /// Runs frames until the condition holds; the exceptions logged so far tell why it did not.
        /// </summary>
        private void Until(Func<bool> condition, int max_frames)
        {
            // A wait that times out fails with the scenes loaded so far and the collected
            // warnings, errors and exceptions, which shows how far the flow got.
            Assert.True(Headless.FramesUntil(condition, max_frames), "scenes: " + string.Join(", ", loadedScenes) + "\n" + string.Join("\n", log));
        }

        /// <summary>
        /// A bare UI object with no component, for fields that take a GameObject, such as
        /// containers and bars.
        /// </summary>
        private static GameObject Part(string name, Transform parent)
        {
            GameObject part = new GameObject(name, typeof(RectTransform));
            part.transform.SetParent(parent, false);
            return part;
        }

        /// <summary>
        /// A prompt like the PersistentUI's: an InControlButton with its image and label.
        /// </summary>
        private static InControlButton Prompt(string name, Transform parent)
        {
            // The prompt is cloned from PersistentUI.Instance.buttonSelect at call time, so
            // PersistentUI.Instance must already be set when a builder calls this. Waits such as
            // ContinueFromTheIntermission look for an Image under the clone.
            InControlButton prompt = UnityEngine.Object.Instantiate(PersistentUI.Instance.buttonSelect, parent);
            prompt.name = name;
            return prompt;
        }

        /// <summary>
        /// The IntermissionScreen scene: the screen with its thumbnails, bars, texts, containers and continue prompts.
        /// </summary>
        internal static void CreateIntermissionScene()
        {
            // The object stays inactive while its fields are filled, so IntermissionScreen's Awake
            // and OnEnable run only once it is complete, when it is activated at the end.
            GameObject screen_object = new GameObject("IntermissionScreen", typeof(RectTransform));
            screen_object.SetActive(false);
            IntermissionScreen screen = screen_object.AddComponent<IntermissionScreen>();
            Transform root = screen_object.transform;
            screen.levelsBar = Part("LevelsBar", root);
            // Four thumbnails, Level0 to Level3, each an Image under LevelsBar. The RectTransform
            // of each Image is what the screen stores.
            screen.levelThumbnails = new RectTransform[4];
            for (int i = 0; i < screen.levelThumbnails.Length; i++)
            {
                screen.levelThumbnails[i] = Child<Image>(screen.levelsBar.transform, "Level" + i).rectTransform;
            }
            screen.playerSprite = Part("Player", root);
            screen.progressionBar = Part("ProgressionBar", root);
            screen.progressionBarDot = Part("Dot", root);
            screen.chapterTitle = Child<Text>(root, "ChapterTitle");
            screen.chapterBackground = Child<Image>(root, "ChapterBackground");
            screen.AdventureLoadingContainer = Part("AdventureLoading", root);
            screen.MPLoadingContainer = Part("MPLoading", root);
            screen.AdventureContinueContainer = Part("AdventureContinue", root);
            screen.MPContinueContainer = Part("MPContinue", root);
            // Each continue prompt sits under its own container, so it is shown or hidden with
            // that container. ContinueFromTheIntermission waits for an Image under the adventure
            // one before it presses Return.
            screen.AdventureContinueButton = Prompt("AdventureContinueButton", screen.AdventureContinueContainer.transform);
            screen.MPContinueButton = Prompt("MPContinueButton", screen.MPContinueContainer.transform);
            // Activation comes last, once every field above is set.
            screen_object.SetActive(true);
        }

        /// <summary>
        /// The Game scene: the tracking camera, the shipped FeedbackManager and PickupManager, the AdventureUI with the
        /// player's HUD, the tagged combo popup and the boss's health bar, AdventureSceneManager with its
        /// LevelAudioManager and player prefab table, and the boss intro with its encounter clip and portrait table.
        /// </summary>
        internal static void CreateGameScene()
        {
            // The camera is tagged MainCamera so that Camera.main finds it. The shake and tracking
            // components sit on the camera object itself.
            GameObject camera_object = new GameObject("Main Camera");
            Camera camera = camera_object.AddComponent<Camera>();
            camera.tag = "MainCamera";
            camera.fieldOfView = 30f;
            camera_object.AddComponent<CameraShake>();
            camera_object.AddComponent<CameraTracking>();
            // Both managers come from the shipped prefabs, so they behave as they do in a player.
            UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefab/UI/FeedbackManager"));
            UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefab/Pickups/PickupManager"));
            CreateAdventureUI();
            CreateMinimap();
            // Inactive while both components are added and the player prefab table and boss intro
            // are set, so AdventureSceneManager starts up only with all its fields filled.
            GameObject manager_object = new GameObject("SceneManager");
            manager_object.SetActive(false);
            manager_object.AddComponent<LevelAudioManager>();
            AdventureSceneManager scene_manager = manager_object.AddComponent<AdventureSceneManager>();
            // A single entry that loads the player from its path under Resources.
            scene_manager.playerPrefabTable = new[] { new Utility.Memory.PlayerResource("Prefab/Player/Player") };
            // The intro's animator and BossIntro share one object. The one-second BossEncounter
            // clip is the name the boss room test expects while the fight is held back.
            scene_manager.introAnimationController = new GameObject("BossIntro").AddComponent<SimpleAnimatorController>();
            BossIntro intro = scene_manager.introAnimationController.gameObject.AddComponent<BossIntro>();
            Clip(scene_manager.introAnimationController, "BossEncounter", 1f);
            intro.spriteLoader = intro.gameObject.AddComponent<SpriteLoader>();
            intro.portraitPath = "UI/BossPortraits/";
            // BossPortrait is a non-public nested type, so it is built by reflection. The instance
            // gets the evil goat, the boss these tests look for, and a portrait file name.
            // Array.CreateInstance makes an array of that exact element type, which
            // FieldInfo.SetValue needs to accept it as the portraitFilenames field.
            Type portrait_type = typeof(BossIntro).GetNestedType("BossPortrait", BindingFlags.NonPublic);
            object portrait = Activator.CreateInstance(portrait_type);
            SetField(portrait, "bossType", SpawnableType.BOSS_EVILGOAT);
            SetField(portrait, "filename", "BossPortraitEvilGoat");
            Array portrait_table = Array.CreateInstance(portrait_type, 1);
            portrait_table.SetValue(portrait, 0);
            SetField(intro, "portraitFilenames", portrait_table);
            manager_object.SetActive(true);
        }

        /// <summary>
        /// The Game scene's AdventureUI: the pause dialog with its page, the player's HUD, the combo popup tagged for
        /// the FeedbackManager to find, and the boss's health bar.
        /// </summary>
        private static void CreateAdventureUI()
        {
            // The AdventureUI object stays inactive until all its children and fields exist, and
            // is activated at the end of this method.
            GameObject ui_object = new GameObject("AdventureUI", typeof(RectTransform));
            ui_object.SetActive(false);
            AdventureUI ui = ui_object.AddComponent<AdventureUI>();
            ui.pauseDialog = Child<Dialog>(ui, "PauseDialog");
            // The pause dialog and its page are built hidden, so the game starts with no pause
            // menu shown.
            ui.pauseDialog.gameObject.SetActive(false);
            ui.pauseDialog.isPauseDialog = true;
            GameObject page_object = Part("PausePage", ui.pauseDialog.transform);
            page_object.SetActive(false);
            // The page needs only its Resume button, and it is set as the dialog's first page.
            PausePage pause_page = page_object.AddComponent<PausePage>();
            pause_page.btnResume = Child<Button>(pause_page, "Resume");
            ui.pauseDialog.initialPage = pause_page;
            ui.playerUIContainer = Part("PlayerUI", ui_object.transform);
            // The chained assignment makes hud the same component as ui.playerDataUI, so the HUD
            // test can reach the bars through either.
            PlayerDataUI hud = ui.playerDataUI = Child<PlayerDataUI>(ui.playerUIContainer.transform, "PlayerDataUI");
            hud.healthBar = Child<HealthBar>(hud, "Health");
            // Both slot templates are children of the AdventureUI object, not of the bars they
            // fill.
            hud.healthBar.slotPrefab = Child<HealthBarSlot>(ui, "Heart");
            hud.healthBar.slotPrefab.filled_icon = Part("Filled", hud.healthBar.slotPrefab.transform);
            hud.bombBar = Child<BombBar>(hud, "Bombs");
            hud.bombBar.slotPrefab = Child<BombBarSlot>(ui, "Bomb");
            // The bomb slot's frame Image sits on the slot itself, and its fill is a child Image.
            hud.bombBar.slotPrefab.slot = hud.bombBar.slotPrefab.gameObject.AddComponent<Image>();
            hud.bombBar.slotPrefab.fill = Child<Image>(hud.bombBar.slotPrefab, "Fill");
            hud.xpBar = Bar(hud, "Xp");
            hud.goldText = Child<Text>(hud, "Gold");
            hud.keysText = Child<Text>(hud, "Keys");
            hud.manaBar = Bar(hud, "Mana");
            // One animator for each HUD element. The HUD test reads the current state of the xp,
            // gold, keys and mana animators, expecting "Increase" or "Decrease".
            HudFeedback feedback = hud.hudFeedback = hud.gameObject.AddComponent<HudFeedback>();
            feedback.xpAnimator = hud.xpBar.gameObject.AddComponent<SimpleAnimatorController>();
            feedback.goldAnimator = hud.goldText.gameObject.AddComponent<SimpleAnimatorController>();
            feedback.keysAnimator = hud.keysText.gameObject.AddComponent<SimpleAnimatorController>();
            feedback.manaAnimator = hud.manaBar.gameObject.AddComponent<SimpleAnimatorController>();
            feedback.goldIconAnimator = Child<SimpleAnimatorController>(hud.goldText, "Icon");
            feedback.keysIconAnimator = Child<SimpleAnimatorController>(hud.keysText, "Icon");
            // Both icon animators get the same half-second shine clip, which gives them something
            // to play when gold or keys change.
            Clip(feedback.goldIconAnimator, "Icons_Shiny_Effect_White_Shine", 0.5f);
            Clip(feedback.keysIconAnimator, "Icons_Shiny_Effect_White_Shine", 0.5f);
            ComboPopup combo_popup = Child<ComboPopup>(ui, "ComboPopup");
            combo_popup.tag = "ComboPopup";
            combo_popup.panel = Part("Panel", combo_popup.transform);
            // The panel starts hidden. The hit-count and xp texts go under it, and its
            // RectTransform is passed because Child takes a Component.
            combo_popup.panel.SetActive(false);
            combo_popup.hitCountText = Child<Text>(combo_popup.panel.GetComponent<RectTransform>(), "HitCount");
            combo_popup.xpText = Child<Text>(combo_popup.panel.GetComponent<RectTransform>(), "Xp");
            UIBossHealthBar boss_bar = Child<UIBossHealthBar>(ui, "BossHealthBar");
            boss_bar.fill = Child<RectTransform>(boss_bar, "Fill");
            boss_bar.fillImage = boss_bar.fill.gameObject.AddComponent<Image>();
            boss_bar.borderImage = Child<Image>(boss_bar, "Border");
            boss_bar.backgroundImage = Child<Image>(boss_bar, "Background");
            boss_bar.bossImage = Child<Image>(boss_bar, "Boss");
            // Seven separate empty sprite resources, since Select builds a new one for each index
            // rather than sharing one.
            boss_bar.bossPortraits = Enumerable.Range(0, 7).Select(i => new Utility.Memory.SpriteResource()).ToArray();
            // The boss bar fills horizontally at the same lerp speed, 10, as the bars made by Bar.
            boss_bar.axis = Axis.HORIZONTAL;
            boss_bar.lerpSpeed = 10f;
            ui_object.SetActive(true);
        }

        /// <summary>
        /// Builds a horizontal progress bar: a Fill child with its own Image, and a border Image on
        /// the bar itself. The HUD test reads fill.localScale.x, so progress shows as the fill's
        /// horizontal scale; for example, 3 of 9 xp gives about 0.333.
        /// </summary>
        private static ProgressBar Bar(Component parent, string name)
        {
            ProgressBar bar = Child<ProgressBar>(parent, name);
            bar.fill = Child<RectTransform>(bar, "Fill");
            bar.fillImage = bar.fill.gameObject.AddComponent<Image>();
            bar.borderImage = bar.gameObject.AddComponent<Image>();
            bar.axis = Axis.HORIZONTAL;
            bar.lerpSpeed = 10f;
            return bar;
        }

        /// <summary>
        /// The Game scene's minimap, its sprites blank.
        /// </summary>
        private static void CreateMinimap()
        {
            // The minimap is built inactive, with one room, connection and icon container, and is
            // activated once its sprites are set.
            GameObject minimap_object = new GameObject("Minimap", typeof(RectTransform));
            minimap_object.SetActive(false);
            Minimap minimap = minimap_object.AddComponent<Minimap>();
            minimap.roomMap = Child<Image>(minimap, "RoomMap");
            minimap.levelMap = Child<Image>(minimap, "LevelMap");
            minimap.roomContainer = Part("Rooms", minimap_object.transform).transform;
            minimap.connectionContainer = Part("Connections", minimap_object.transform).transform;
            minimap.iconContainer = Part("Icons", minimap_object.transform).transform;
            // A single blank 32 by 32 sprite stands in for every room, connection and icon sprite.
            // The walking test counts only the children of roomContainer, not what they show.
            Sprite blank = Sprite.Create(new Texture2D(32, 32), new Rect(0, 0, 32, 32), Vector2.zero);
            minimap.roomSprites = new[] { blank };
            minimap.connectionHorizontalSprites = new[] { blank };
            minimap.connectionVerticalSprites = new[] { blank };
            minimap.iconCross = minimap.iconQuestionMark = minimap.iconBoss = minimap.iconBuilding = minimap.iconGoldenChest = blank;
            minimap_object.SetActive(true);
        }

        /// <summary>
        /// A run started as the Loadout starts it: the session's profile begins its run, the GameManager is
        /// initialized for an adventure over the shipped level table and started.
        /// </summary>
        private void StartAdventure()
        {
            // Both builders are registered before the run starts, because GameManager.Start leads
            // to the IntermissionScreen load and then the Game load, and a builder added later
            // would miss them.
            sceneBuilders["IntermissionScreen"] = CreateIntermissionScene;
            sceneBuilders["Game"] = CreateGameScene;
            Boot();
            // The session started by Boot supplies the profile, and BeginRun is called before the
            // GameManager is initialized for the adventure.
            GameManager.Profile = Session.Profile;
            GameManager.Profile.BeginRun();
            GameManager.Instance.Initialize(GameType.Adventure, new AdventureManager());
            // The prefab asset is read straight from Resources without being instantiated, so
            // FixSeeds changes the seeds on the loaded asset itself.
            LevelInformation level_information = Resources.Load<GameObject>("Levels/LevelInformation").GetComponent<LevelInformation>();
            FixSeeds(level_information);
            // File reads follow the level information's loadFromResources flag. Dispose sets the
            // flag back to false.
            FileHelper.ItReadsFromResources = level_information.loadFromResources;
            LevelManager.Instance.Initialize(level_information.adventureLevelTable);
            GameManager.Instance.Start();
        }

        /// <summary>
        /// The shipped levels take their seed from the clock; a fixed seed for each makes every run generate the same rooms.
        /// </summary>
        private static void FixSeeds(LevelInformation level_information)
        {
            // Each level gets its index plus one as its seed; for a table of four levels the seeds
            // are 1, 2, 3 and 4. A test therefore finds the same rooms, shop and boss room on
            // every run.
            for (int index = 0; index < level_information.adventureLevelTable.Length; index++)
            {
                level_information.adventureLevelTable[index].seed = index + 1;
            }
        }

        /// <summary>
        /// From the run's start through the IntermissionScreen (continue when loaded) to a started room.
        /// </summary>
        private void PlayToTheFirstRoom()
        {
            StartAdventure();
            // The listener is added after StartAdventure, so events raised while the run starts
            // are not recorded, and only the event type is kept.
            GameManager.Instance.GameEvent.AddListener((type, message) => events.Add(type));
            ContinueFromTheIntermission();
        }

        /// <summary>
        /// Waits for the IntermissionScreen's level, continues, and waits for the room to be loaded.
        /// </summary>
        private void ContinueFromTheIntermission()
        {
            IntermissionScreen screen = null;
            // The lambda assigns screen as it searches, so the second check can use it. The wait
            // ends only when the continue prompt has its Image, which shows that the prompt is
            // built and Return will be read.
            Until(() => (screen = UnityEngine.Object.FindObjectOfType<IntermissionScreen>()) != null && screen.AdventureContinueButton.GetComponentInChildren<Image>() != null, 600);
            // Cleared just before the tap, so only a ROOM_LOADED raised after continuing can end
            // the next wait.
            events.Clear();
            Tap(KeyCode.Return);
            // The wait also requires that PersistentUI is no longer changing scene, so the room is
            // loaded and the transition has finished.
            Until(() => events.Contains(GameEventType.ROOM_LOADED) && !PersistentUI.Instance.IsChangingScene, 300);
        }

        private static void Tap(KeyCode key)
        {
            // The key is held for one frame and released for one, so each tap gives one press and
            // one release. Taps in a row, such as the dialogue taps, are then read as separate
            // presses.
            Headless.Press(key);
            Headless.Frame();
            Headless.Release(key);
            Headless.Frame();
        }

        /// <summary>
        /// The MainMenu scene: an EventSystem, the intro's "Background", and the GameMenu with its level
        /// tables, title, press start and the menu dialog whose first page is the MainMenuPage.
        /// </summary>
        private MainMenuPage CreateMainMenuScene()
        {
            // An EventSystem with InControl's input module, so keys move the menu's selection. The
            // test waits for currentSelectedGameObject to reach the Adventure button.
            new GameObject("EventSystem").AddComponent<EventSystem>().gameObject.AddComponent<InControlInputModule>();
            // The clip has only a name and a one-second length, and it is the only clip of the
            // Background animator.
            AnimationClip transition = new AnimationClip();
            transition.name = "Transition";
            transition.length = 1f;
            new GameObject("Background").AddComponent<SimpleAnimatorController>().animationClips.Add(transition);

            // The menu object is a clone of the LevelInformation prefab, so GameMenu sits beside a
            // LevelInformation. The test checks that LevelManager's table is that component's
            // adventure table, and the clone's seeds are fixed the same way StartAdventure fixes
            // them.
            GameObject menu_object = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Levels/LevelInformation"));
            menu_object.SetActive(false);
            FixSeeds(menu_object.GetComponent<LevelInformation>());
            // GameMenu is added while the clone is inactive, so it starts up only after its title,
            // prompt, intro prefab, snapshots and dialog are set.
            GameMenu menu = menu_object.AddComponent<GameMenu>();
            menu.gameTitle = new GameObject("Title");
            menu.pressStart = new GameObject("PressStart");
            menu.introPrefab = Resources.Load<GameObject>("UI/Intro3D");
            menu.regularSnapshot = Resources.Load<AudioMixerSnapshot>("Audio/SnapshotRegular");
            menu.introAudioSnapshot = Resources.Load<AudioMixerSnapshot>("Audio/SnapshotIntro");
            // The dialog is created active. The page is parented under it while inactive and is
            // activated with the dialog when the dialog opens it as its first page.
            menu.menuDialog = new GameObject("MenuDialog", typeof(RectTransform)).AddComponent<Dialog>();
            GameObject page_object = new GameObject("MainMenuPage", typeof(RectTransform));
            page_object.SetActive(false);
            page_object.transform.SetParent(menu.menuDialog.transform, false);
            MainMenuPage page = page_object.AddComponent<MainMenuPage>();
            page.mainDialog = menu.menuDialog;
            page.gameMenu = menu;
            // Every menu button is built, although the tests only select Adventure. Quit is a
            // ConfirmDialogButton rather than a plain Button.
            page.btnAdventure = Child<Button>(page, "Adventure");
            page.btnFinalBoss = Child<Button>(page, "FinalBoss");
            page.btnBattle = Child<Button>(page, "Battle");
            page.btnSettings = Child<Button>(page, "Settings");
            page.btnAchievements = Child<Button>(page, "Achievements");
            page.btnCollection = Child<Button>(page, "Collection");
            page.btnQuit = Child<ConfirmDialogButton>(page, "Quit");
            // The same page is the dialog's first page and the menu's main page. It is returned so
            // the test's builder lambda can keep it.
            menu.menuDialog.initialPage = page;
            menu.mainMenuPage = page;
            menu_object.SetActive(true);
            return page;
        }

        /// <summary>
        /// Like Child with Image, but for a Transform parent.
        /// </summary>
        private static Image CreateImage(string name, Transform parent)
        {
            GameObject image_object = new GameObject(name, typeof(RectTransform));
            image_object.transform.SetParent(parent, false);
            return image_object.AddComponent<Image>();
        }

        /// <summary>
        /// The boot scene as the start makes it: LoadingScreen with its SplashScreen and containers.
        /// </summary>
        private static void CreateBootScene()
        {
            // The canvas is inactive until the splash screen and loading screen are both wired, so
            // neither starts up half built.
            GameObject canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas));
            canvas.SetActive(false);
            SplashScreen splash = CreateImage("SplashScreen", canvas.transform).gameObject.AddComponent<SplashScreen>();
            // The fade-in rises linearly from 0 to 1 over half a second, and the logo table is
            // empty.
            splash.fadeInCurve = AnimationCurve.Linear(0f, 0f, 0.5f, 1f);
            splash.logos = new Utility.Memory.SpriteResource[0];
            splash.background = CreateImage("Background", splash.transform);
            splash.logo = CreateImage("Logo", splash.transform);
            splash.foreground = CreateImage("Foreground", splash.transform);
            LoadingScreen loading_screen = CreateImage("LoadingScreen", canvas.transform).gameObject.AddComponent<LoadingScreen>();
            // The loading screen holds the splash screen. Its two containers are new objects with
            // no parent.
            loading_screen.splashScreen = splash;
            loading_screen.loadingContainer = new GameObject("Loading", typeof(RectTransform));
            loading_screen.backgroundContainer = new GameObject("Background", typeof(RectTransform));
            // Activating the canvas starts the boot sequence, which the Boot test then follows to
            // the MainMenu scene.
            canvas.SetActive(true);
        }

        /// <summary>
        /// Only the boot scene's objects are built. The managers and MainMenu scenes are loaded by
        /// the flow itself, and the managers are filled by OnSceneLoaded, because no builder is
        /// registered.
        /// </summary>
        [Fact]
        public void Boot_RunsTheSplashManagersAndSession_ToMainMenu()
        {
            CreateBootScene();

            Until(() => SceneManager.GetActiveScene().name == "MainMenu", 600);

            // The sequence must be exactly managers then MainMenu; any other load in between fails
            // the test.
            Assert.Equal(new[] { "managers", "MainMenu" }, loadedScenes);
            Assert.True(Session.IsReady);
            Assert.Equal(GameEventPlatform.Steam, GameEvent.Platform);
            Assert.NotNull(Utility.Audio.AudioManager.Instance);
            Assert.NotNull(ItemManager.Instance);
            Assert.Empty(exceptions);
        }

        /// <summary>
        /// Runs once skipping the intro with Return and once letting it play out. Both must end in
        /// the Loadout scene.
        /// </summary>
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void Adventure_FromTheMainMenu_RunsTheIntro_ToLoadout(bool it_skips_the_intro)
        {
            MainMenuPage page = null;
            // The builder stores the page when MainMenu loads, so the waits below can test it
            // against null before it exists.
            sceneBuilders["MainMenu"] = () => page = CreateMainMenuScene();
            Boot();
            // Boot here creates the managers without loading a scene, so the first name recorded
            // is MainMenu.
            PersistentUI.Instance.LoadMenuScene("MainMenu");
            // After the intro container exists, one more frame passes before the first tap.
            Until(() => page != null && page.gameMenu.introContainer != null, 200);
            Headless.Frame();

            // The first Return answers press start, and the test then waits until the Adventure
            // button is selected. The second Return chooses Adventure.
            Tap(KeyCode.Return);
            Until(() => EventSystem.current.currentSelectedGameObject == page.btnAdventure.gameObject, 200);
            Tap(KeyCode.Return);
            Intro3DAnimation intro = null;
            // The wait assigns intro as it searches and also requires the skip prompt's Image, so
            // a skip tap after this is read.
            Until(() => (intro = UnityEngine.Object.FindObjectOfType<Intro3DAnimation>()) != null && intro.skipIntroButton.GetComponentInChildren<Image>() != null, 200);
            Assert.Equal("Intro3D_daynightAnimation", intro.GetComponent<SimpleAnimatorController>().CurrentAnimationClip.name);
            // The menu has handed its adventure table to LevelManager by the time the intro plays.
            Assert.Equal(LevelManager.Instance.LevelInfoTable, page.gameMenu.GetComponent<LevelInformation>().adventureLevelTable);

            if (it_skips_the_intro)
            {
                Tap(KeyCode.Return);
            }
            else
            {
                // The clip's events stand Gibson up, show the cuts one after the other, then start the game.
                SimpleAnimatorController gibson = intro.gibsonCharacter.GetComponent<SimpleAnimatorController>();
                // The frame budgets, 900 and then 2400, give the clip's events time to fire. When
                // the second cut shows, the first has been hidden.
                Assert.NotEqual("GibsonStanding", gibson.CurrentAnimationClip.name);
                Until(() => gibson.CurrentAnimationClip.name == "GibsonStanding", 900);
                Until(() => intro.fullScreenCuts[1].activeSelf, 2400);
                Assert.False(intro.fullScreenCuts[0].activeSelf);
            }
            // Either way, the next scene load is Loadout, and Loadout uses the session's own
            // profile.
            Until(() => loadedScenes.Contains("Loadout"), 400);
            Assert.Equal(new[] { "MainMenu", "Loadout" }, loadedScenes);
            Assert.Same(Session.Profile, GameManager.Profile);
            Assert.Empty(exceptions);
        }

        /// <summary>
        /// The first room is the start room of the first level, reached through the
        /// IntermissionScreen and Game scenes only.
        /// </summary>
        [Fact]
        public void Run_LoadsItsLevelThroughTheIntermission_IntoAStartedRoom()
        {
            PlayToTheFirstRoom();

            Assert.Equal(new[] { "IntermissionScreen", "Game" }, loadedScenes);
            Room room = LevelManager.Instance.CurrentRoom;
            Assert.Same(LevelManager.Instance.CurrentLevel.FirstRoom, room);
            Assert.Equal(RoomType.Start, room.Type);
            // The tile one step inside the padding on both axes has a spawned instance, so the
            // room's grid was built.
            Assert.NotNull(room.MainGrid.GetTileSpawner(room.Padding + 1, room.Padding + 1).Instance);
            Player player = LevelManager.Instance.Player;
            Assert.NotNull(player);
            // The player stands on the room's spawn tile.
            Assert.Equal(room.PlayerSpawnPosition, player.Tile);
            Assert.Empty(exceptions);
        }

        [Fact]
        public void Exits_LoadTheNextRoom_AndTheLevelExitTheNextLevel()
        {
            PlayToTheFirstRoom();
            Room first_room = LevelManager.Instance.CurrentRoom;
            // Takes the first connected room, whichever side it is on.
            Room next_room = first_room.ConnectedRoomTable.Values.First();

            // ExitRoom is called as a room exit would call it. The Game scene loads again for the
            // new room, which makes the third scene name.
            UnityEngine.Object.FindObjectOfType<AdventureSceneManager>().ExitRoom(LevelManager.Instance.Player, next_room);
            Until(() => loadedScenes.Count == 3 && events.Contains(GameEventType.ROOM_LOADED), 300);
            Assert.Equal("Game", loadedScenes[2]);
            Assert.Same(next_room, LevelManager.Instance.CurrentRoom);
            // The room left behind becomes PreviousRoom.
            Assert.Same(first_room, LevelManager.Instance.PreviousRoom);
            Point entry;
            Assert.True(next_room.TryGetEntryPoint(out entry));
            // The player is placed at most Padding + 1 from the entry point, which is the door it
            // came in through.
            Assert.InRange(LevelManager.Instance.Player.Tile.VectorDistance(entry), 0, next_room.Padding + 1);

            // The horse, ridden after the boss falls, asks for the next level: the intermission loads the shipped second
            // level (its rooms named Lvl2_).
            RideTheHorse();
            // PlayerLevel counts from zero, so 1 is the second level, and LevelInfo is the table's
            // second entry.
            ContinueFromTheIntermission();
            // Only the last two loads are compared, because the loads of the first level come
            // before them.
            Assert.Equal(new[] { "IntermissionScreen", "Game" }, loadedScenes.Skip(loadedScenes.Count - 2));
            Assert.Equal(1, LevelManager.Instance.PlayerLevel);
            Assert.Same(LevelManager.Instance.LevelInfoTable[1], LevelManager.Instance.LevelInfo);
            Assert.Equal("Levels/level2", LevelManager.Instance.LevelInfo.path);
            Assert.NotNull(LevelManager.Instance.Player);
            // The rooms left behind, gone with their scene, no longer answer the exits.
            Assert.DoesNotContain(log, line => line.StartsWith("Error"));
            Assert.Empty(exceptions);
        }

        /// <summary>
        /// Death with nothing equipped leads to GameOverScreen; with the shaman call equipped it
        /// leads to ResurrectionScreen. The GameOverScreen builder stores the screen for the later
        /// wait.
        /// </summary>
        [Theory]
        [InlineData(false, "GameOverScreen")]
        [InlineData(true, "ResurrectionScreen")]
        public void PlayerDeath_LoadsTheGameOverScreen_OrTheResurrectionScreenWithAResurrectionItem(bool it_holds_a_resurrection_item, string expected_scene)
        {
            sceneBuilders["ResurrectionScreen"] = CreateResurrectionScene;
            GameOverScreen screen = null;
            sceneBuilders["GameOverScreen"] = () =>
            {
                GameObject screen_object = new GameObject("GameOverScreen", typeof(RectTransform));
                screen_object.SetActive(false);
                screen = screen_object.AddComponent<GameOverScreen>();
                screen.button = Prompt("Continue", screen_object.transform);
                screen_object.SetActive(true);
            };
            PlayToTheFirstRoom();
            Player player = LevelManager.Instance.Player;
            // Gold is set before death so the run's retained gold can be checked as 7 after it
            // ends.
            AdventureData.Instance.Gold.Value = 7;
            if (it_holds_a_resurrection_item)
            {
                EquipableItem previous;
                // The shaman call goes into the passive slot with 1 as the equip argument, and
                // Equip must report success for the case to mean anything.
                Assert.True(player.Data.Passive.Equip(player.Data, (EquipableItem)ItemManager.Instance.GetItem(ItemType.SHAMAN_CALL), 1, out previous));
            }

            // A hit of 100 with no damage source is enough to end the run.
            player.GetDamage(null, 100);
            Until(() => loadedScenes.Contains(expected_scene), 600);
            Assert.Contains(GameEventType.GAME_OVER, events);
            // The GameManager holds one resurrection item when the shaman call was equipped and
            // none otherwise.
            Assert.Equal(it_holds_a_resurrection_item ? 1 : 0, GameManager.Instance.ResurrectionItemTable.Count);
            Assert.Equal(new[] { "IntermissionScreen", "Game", expected_scene }, loadedScenes);
            if (it_holds_a_resurrection_item)
            {
                // The shaman call, chosen, brings the player back in a reloaded Game scene.
                Until(() => EventSystem.current.currentSelectedGameObject != null, 200);
                // Return chooses the selected resurrection item. The Game scene loads a fourth
                // time and the player comes back with health above zero.
                Tap(KeyCode.Return);
                Until(() => loadedScenes.Count == 4 && events.Contains(GameEventType.ROOM_LOADED), 600);
                Assert.Equal("Game", loadedScenes[3]);
                Assert.True(LevelManager.Instance.Player.Data.HealthProperties.Health.Value > 0);
            }
            else
            {
                // The game over screen ends the run with the gold it holds; submit ends the game.
                Until(() => screen.button.GetComponentInChildren<Image>() != null && !PersistentUI.Instance.IsChangingScene, 300);
                // The gold set before death was kept in the last run's statistics by the time the
                // game over screen is ready.
                Assert.Equal(7, GameManager.Profile.Statistics.LastRun.RetainedGold);
                // Submitting on the game over screen ends the game and returns to MainMenu.
                Tap(KeyCode.Return);
                Until(() => loadedScenes.Contains("MainMenu"), 300);
                Assert.Contains(GameEventType.GAME_END, events);
            }
            // The condition takes a message, so a failure shows the exceptions themselves.
            Assert.True(exceptions.Count == 0, string.Join("\n", exceptions));
        }

        /// <summary>
        /// The ResurrectionScreen scene: an EventSystem and the ResurrectionUI with its texts, container and item
        /// prefab.
        /// </summary>
        private static void CreateResurrectionScene()
        {
            // This scene gets its own EventSystem, because choosing an item needs a selection that
            // Return can submit.
            new GameObject("EventSystem").AddComponent<EventSystem>().gameObject.AddComponent<InControlInputModule>();
            // The item template is built and kept inactive, and the UI gets it as
            // resurrectionItemPrefab.
            GameObject item_object = new GameObject("ResurrectionItem", typeof(RectTransform));
            item_object.SetActive(false);
            ResurrectionUIItem item = item_object.AddComponent<ResurrectionUIItem>();
            item.selectionImage = Child<Image>(item, "Selection");
            item.itemImage = Child<Image>(item, "Icon");
            SimpleAnimatorController item_animator = item_object.AddComponent<SimpleAnimatorController>();
            // Four half-second clips, for the item's entry, selection, idle and submit states.
            foreach (string clip in new[] { "resurrection_item_in", "resurrection_item_select", "resurrection_item_idle", "resurrection_item_submit" })
            {
                Clip(item_animator, clip, 0.5f);
            }
            // The UI object is inactive until its container, prefab, background and texts are set.
            GameObject ui_object = new GameObject("ResurrectionUI", typeof(RectTransform));
            ui_object.SetActive(false);
            ResurrectionUI ui = ui_object.AddComponent<ResurrectionUI>();
            ui.resurrectionItemContainer = Part("Items", ui_object.transform).transform;
            ui.resurrectionItemPrefab = item;
            ui.background = Part("Background", ui_object.transform);
            ui.title = Child<Text>(ui, "Title");
            ui.choose = Child<Text>(ui, "Choose");
            ui.itemTitle = Child<Text>(ui, "ItemTitle");
            ui.itemDescription = Child<Text>(ui, "ItemDescription");
            ui.resurrectionBackground = Child<Image>(ui, "ItemBackground");
            ui_object.SetActive(true);
        }

        [Fact]
        public void PathTester_FindsAPathBetweenTheTypedTiles()
        {
            PlayToTheFirstRoom();
            // A new tester with testPath set. One frame lets it start in the current room.
            var tester = new GameObject("AStarTester").AddComponent<Utility.AI.PathFinding.AStarTester>();
            tester.testPath = true;
            Headless.Frame();

            // From the player's spawn to the last tile a walk over the tester's neighbours reaches.
            Point start = new Point(LevelManager.Instance.CurrentRoom.PlayerSpawnPosition);
            // A breadth-first flood from the spawn over the tester's own neighbours. The list
            // grows as the index moves along it, and tiles are compared by x and y, so each tile
            // is added once. Its last entry is a tile reached last, as far from the spawn as any.
            var reached = new List<Point> { start };
            for (int i = 0; i < reached.Count; i++)
            {
                reached.AddRange(tester.GetNeighbours(reached[i]).Where(tile => !reached.Any(seen => seen.x == tile.x && seen.y == tile.y)));
            }
            Point exit = reached.Last();
            // The four GUI fields take, in order, the start x, start y, exit x and exit y, and
            // field 0 to 3 are typed to match.
            string[] typed = { start.x.ToString(), start.y.ToString(), exit.x.ToString(), exit.y.ToString() };
            for (int field = 0; field < typed.Length; field++)
            {
                Headless.TypeInGUIField(field, typed[field]);
            }
            Headless.Frame();
            // After the click and one frame, the tester has marked the path with objects named
            // Cube.
            Headless.ClickGUIButton("Calculate Path");
            Headless.Frame();
            // Each cube stands at height 0.5 over its tile, so tile (x, y) is at (x, 0.5, y). The
            // path must start at the spawn, end at the chosen tile, and move exactly one tile
            // between consecutive cubes; the Zip pairs each cube with the one before it.
            Vector3[] cubes = UnityEngine.Object.FindObjectsOfType<MeshFilter>().Where(cube => cube.name == "Cube").Select(cube => cube.transform.position).ToArray();
            Assert.Equal(new Vector3(start.x, 0.5f, start.y), cubes.First());
            Assert.Equal(new Vector3(exit.x, 0.5f, exit.y), cubes.Last());
            Assert.All(cubes.Skip(1).Zip(cubes), step => Assert.Equal(1f, Vector3.Distance(step.First, step.Second)));
            Assert.Empty(exceptions);
        }

        [Fact]
        public void Level_PlaysItsMusicAndAmbience()
        {
            PlayToTheFirstRoom();
            // Sixty frames let the level's audio start before the playing sources are read.
            Headless.Frames(60);
            string[] playing = UnityEngine.Object.FindObjectsOfType<AudioSource>().Where(source => source.isPlaying).Select(source => source.clip.name).ToArray();
            Assert.Contains("MusicRanch", playing);
            Assert.Contains("AmbienceRanch", playing);
            Assert.Empty(exceptions);
        }

        [Fact]
        public void End_ReturnsToTheMainMenu()
        {
            PlayToTheFirstRoom();
            // Ending the game straight from the first room returns to MainMenu, raises GAME_END
            // and leaves no scene manager registered on LevelManager.
            GameManager.Instance.End();
            Until(() => loadedScenes.Contains("MainMenu"), 300);
            Assert.Equal(new[] { "IntermissionScreen", "Game", "MainMenu" }, loadedScenes);
            Assert.Contains(GameEventType.GAME_END, events);
            Assert.Null(LevelManager.Instance.SceneManager);
            Assert.Empty(exceptions);
        }

        /// <summary>
        /// Sets an instance field of any visibility by name. GetField returns null for a wrong
        /// name, so a misspelt field fails the test with a null reference.
        /// </summary>
        private static void SetField(object target, string name, object value)
        {
            target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
        }

        /// <summary>
        /// The clip has only a name and a length, and it is added to the animator's clip list.
        /// </summary>
        private static void Clip(SimpleAnimatorController animator, string name, float length)
        {
            AnimationClip clip = new AnimationClip();
            clip.name = name;
            clip.length = length;
            animator.animationClips.Add(clip);
        }

        /// <summary>
        /// A standard room is entered first to show the HUD staying visible without a boss, in
        /// contrast to the boss room below.
        /// </summary>
        [Fact]
        public void BossRoom_PlaysTheIntroAndTheDialogue_ThenTheFightStarts()
        {
            PlayToTheFirstRoom();
            // The boss brings its dialogue: in a standard room nothing hides the HUD.
            EnterRoom(LevelManager.Instance.CurrentLevel.RoomTable.First(room => room.Type == RoomType.Standard));
            // Three frames let the room settle before the HUD's visibility is read.
            Headless.Frames(3);
            Assert.True(UnityEngine.Object.FindObjectOfType<AdventureSceneManager>().UIManager.playerDataUI.gameObject.activeSelf);
            Room boss_room = LevelManager.Instance.CurrentLevel.RoomTable.First(room => room.ItIsBossRoom);
            UnityEngine.Object.FindObjectOfType<AdventureSceneManager>().ExitRoom(LevelManager.Instance.Player, boss_room);
            BossEvilGoat boss = null;
            // The boss is awaited before events are cleared, so the ROOM_START checked later comes
            // from this room.
            Until(() => (boss = UnityEngine.Object.FindObjectOfType<BossEvilGoat>()) != null, 300);
            events.Clear();
            AdventureSceneManager scene_manager = UnityEngine.Object.FindObjectOfType<AdventureSceneManager>();
            BossDialogue dialogue = UnityEngine.Object.FindObjectOfType<BossDialogue>();
            Assert.Same(boss_room, LevelManager.Instance.CurrentRoom);
            Assert.Equal("BossEncounter", scene_manager.introAnimationController.CurrentAnimationClip.name);
            // The boss's position is kept so the test can show it stays still through the dialogue
            // and moves only once the fight starts.
            Vector3 boss_position = boss.transform.position;

            // The fight waits for the intro's clip; then ROOM_START opens the dialogue, line by line on submit.
            Headless.Frames(30);
            // For 30 frames of the intro's one-second clip, no event is raised.
            Assert.Empty(events);
            // The line is typed a letter at a time: the wait ends on its first letter, and a
            // Return then completes the whole line.
            Until(() => dialogue.textField2.text == "B", 300);
            Assert.Equal(new[] { GameEventType.ROOM_START }, events);
            // The dialogue box is shown inside a Canvas while the player's HUD is hidden.
            Assert.True(dialogue.UIContainer.activeSelf);
            Assert.NotNull(dialogue.UIContainer.GetComponentInParent<Canvas>());
            Assert.False(scene_manager.UIManager.playerDataUI.gameObject.activeSelf);
            Tap(KeyCode.Return);
            Headless.Frames(6);
            Assert.Equal("Baaah! Nobody crosses my ranch.", dialogue.textField2.text);
            // The player stays disabled while the dialogue runs.
            Assert.False(LevelManager.Instance.Player.enabled);
            // Each further Return moves on to the next line; this one shows in the first text
            // field.
            Tap(KeyCode.Return);
            Until(() => dialogue.textField1.text == "Step aside or get blown aside.", 300);
            // Ten frames between taps give each line time to appear before the next Return.
            Headless.Frames(10);
            Tap(KeyCode.Return);
            Until(() => dialogue.textField2.text == "Then come and try me!", 300);
            Headless.Frames(10);
            // The boss has not moved during the whole conversation.
            Assert.Equal(boss_position, boss.transform.position);
            Tap(KeyCode.Return);

            // A destroyed Unity object compares equal to null, so this waits for the dialogue to
            // be destroyed after the last Return.
            Until(() => dialogue == null, 300);
            // Once the boss moves, the player is enabled again and the HUD is shown again.
            Until(() => boss.transform.position != boss_position, 300);
            Assert.True(LevelManager.Instance.Player.enabled);
            Assert.True(scene_manager.UIManager.playerDataUI.gameObject.activeSelf);
            Assert.Empty(exceptions);
        }

        [Fact]
        public void LastLevelExit_RaisesGameFinished_AndTheDemoEndScreenContinuesToTheMainMenu()
        {
            // The first ride and continue reach level index 1. The loop below plays levels 2 and
            // 3, each after its own ride.
            PlayToTheFirstRoom();
            RideTheHorse();
            ContinueFromTheIntermission();
            // Levels 3 and 4 take the level-2 rooms with their own enemies: tomahawk natives and thunder shamans. In a room
            // holding a shaman (and natives, where one does) they appear, and the shaman calls its thunder.
            for (int level = 2; level < 4; level++)
            {
                RideTheHorse();
                ContinueFromTheIntermission();
                Assert.Equal(level, LevelManager.Instance.PlayerLevel);
                // Counts the single spawners of a kind in a room, treating a room with no spawner
                // table as zero.
                Func<Room, SpawnableType, int> count = (room, kind) => room.SpawnerTable == null ? 0 : room.SpawnerTable.OfType<SpawnSingle>().Count(spawner => spawner.Type == kind);
                List<Room> rooms = LevelManager.Instance.CurrentLevel.RoomTable;
                Assert.Contains(rooms, room => count(room, SpawnableType.TOMAHAWKNATIVE) > 0);
                // OrderBy on a boolean puts false first, so rooms holding natives come before
                // rooms without them. For example, with shaman rooms A without natives and B with
                // two, B is entered.
                Room shaman_room = rooms.Where(room => count(room, SpawnableType.SHAMANTHUNDER) > 0).OrderBy(room => count(room, SpawnableType.TOMAHAWKNATIVE) == 0).First();
                EnterRoom(shaman_room);
                // The natives and shamans on screen must match the counts of the room's spawners.
                Assert.Equal(count(shaman_room, SpawnableType.TOMAHAWKNATIVE), UnityEngine.Object.FindObjectsOfType<TomahawkNative>().Length);
                Assert.Equal(count(shaman_room, SpawnableType.SHAMANTHUNDER), UnityEngine.Object.FindObjectsOfType<ShamanThunder>().Length);
                // The wait allows up to 900 frames for a shaman to call its thunder.
                Until(() => UnityEngine.Object.FindObjectOfType<Thunder>() != null, 900);
                // The room's enemies are killed before the loop's next ride.
                KillTheRoomsEnemies();
            }
            DemoEndScreen screen = null;
            // Registered only now, before the ride on the last level, which leads to the
            // DemoEndScreen load.
            sceneBuilders["DemoEndScreen"] = () =>
            {
                GameObject screen_object = new GameObject("DemoEndScreen", typeof(RectTransform));
                screen_object.SetActive(false);
                screen = screen_object.AddComponent<DemoEndScreen>();
                screen.button = Prompt("Continue", screen_object.transform);
                screen_object.SetActive(true);
            };

            // The ride on the last level's horse finds no level left, so the game is finished, the run ends with the
            // gold and chickens it holds, and the demo's end screen opens.
            RideTheHorse();
            // Gold and chickens are set just after the ride's tap. The finished run records them:
            // 7 gold and 2 chickens.
            AdventureData.Instance.Gold.Value = 7;
            AdventureData.Instance.Chickens.Value = 2;
            // GAME_FINISHED must come within 120 frames of the ride.
            Until(() => events.Contains(GameEventType.GAME_FINISHED), 120);
            Until(() => screen != null && screen.button.GetComponentInChildren<Image>() != null && !PersistentUI.Instance.IsChangingScene, 300);
            Assert.Equal(7, GameManager.Profile.Statistics.LastRun.RetainedGold);
            Assert.Equal(2, GameManager.Profile.Statistics.LastRun.Chickens);

            // Continue ends the game; the next run starts with what this one kept.
            Tap(KeyCode.Return);
            Until(() => loadedScenes.Contains("MainMenu"), 300);
            // The last three loads end the flow, and IntermissionScreen was loaded four times:
            // once at the start and after each of the three rides.
            Assert.Equal(new[] { "Game", "DemoEndScreen", "MainMenu" }, loadedScenes.Skip(loadedScenes.Count - 3));
            Assert.Equal(4, loadedScenes.Count(scene => scene == "IntermissionScreen"));
            Assert.Contains(GameEventType.GAME_END, events);
            // A new run on the same profile begins with the 7 gold and 2 chickens the finished run
            // kept.
            GameManager.Profile.BeginRun();
            GameManager.Instance.Initialize(GameType.Adventure, new AdventureManager());
            GameManager.Instance.Start();
            Assert.Equal(7, AdventureData.Instance.Gold.Value);
            Assert.Equal(2, AdventureData.Instance.Chickens.Value);
            Assert.Empty(exceptions);
        }

        [Fact]
        public void WalkingOutOfAnOpenConnection_EntersTheNextRoomByItsDoor_AndTheRoomsAreSeen()
        {
            PlayToTheFirstRoom();
            Room first_room = LevelManager.Instance.CurrentRoom;
            // The first connection to a room that exists and is not secret.
            Room next_room = first_room.ConnectedRoomTable.Values.First(room => room != null && !room.ItIsSecretRoom);
            // Before leaving, the start room and its neighbour are both Discovered.
            Assert.Equal(RoomState.Discovered, first_room.State);
            Assert.Equal(RoomState.Discovered, next_room.State);
            UnityEngine.Object.FindObjectOfType<AdventureSceneManager>().ExitRoom(LevelManager.Instance.Player, next_room);
            Until(() => loadedScenes.Count == 3 && events.Contains(GameEventType.ROOM_LOADED), 300);
            // After the move, the room left is Explored and every neighbour of the new room is at
            // least Discovered.
            Assert.Equal(RoomState.Explored, first_room.State);
            Assert.All(next_room.ConnectedRoomTable.Values.Where(room => room != null), room => Assert.NotEqual(RoomState.Undiscovered, room.State));
            // The minimap draws each room seen: the explored one, this one and its neighbours.
            int seen = LevelManager.Instance.CurrentLevel.RoomTable.Count(room => room.State != RoomState.Undiscovered && !room.ItIsSecretRoom);
            // Secret rooms are not counted, matching the minimap, which draws a child in
            // roomContainer for each room seen.
            Assert.Equal(seen, UnityEngine.Object.FindObjectOfType<Minimap>().roomContainer.childCount);

            // The player stands by the door it came in through; walking on out of it goes back.
            KeyValuePair<Point, Room.Connection> door = next_room.ConnectionTable.First(pair => pair.Value.room == first_room);
            events.Clear();
            // Holding the arrow that points out through that door walks the player out, and the
            // Game scene loads a fourth time for the first room.
            Headless.Press(OUTWARD[door.Value.location]);
            Until(() => loadedScenes.Count == 4 && events.Contains(GameEventType.ROOM_LOADED), 600);
            Assert.Same(first_room, LevelManager.Instance.CurrentRoom);
            Assert.Same(next_room, LevelManager.Instance.PreviousRoom);
            Assert.Equal(RoomState.Explored, next_room.State);
            Point entry;
            Assert.True(first_room.TryGetEntryPoint(out entry));
            // The first room's entry point is the door that connects to the room just left.
            Assert.Same(next_room, first_room.ConnectionTable[entry].room);
            Assert.InRange(LevelManager.Instance.Player.Tile.VectorDistance(entry), 0, first_room.Padding + 1);
            Assert.Empty(exceptions);
        }

        /// <summary>
        /// Maps a door's side to the arrow that walks toward it; a LEFT door is reached with
        /// LeftArrow. Walking in through a door uses the arrow for the opposite side.
        /// </summary>
        private static readonly Dictionary<Location, KeyCode> OUTWARD = new Dictionary<Location, KeyCode>
        {
            { Location.LEFT, KeyCode.LeftArrow }, { Location.RIGHT, KeyCode.RightArrow }, { Location.TOP, KeyCode.UpArrow }, { Location.BOTTOM, KeyCode.DownArrow }
        };

        /// <summary>
        /// Holds key until the condition holds.
        /// </summary>
        private void Walk(KeyCode key, Func<bool> condition)
        {
            // The key stays down, with frames running, until the condition holds or 600 frames
            // pass, and is then released.
            Headless.Press(key);
            Until(condition, 600);
            Headless.Release(key);
        }

        /// <summary>
        /// Plays the level's end: from the room before the boss room into it, fells the boss, walks through the path door
        /// that opens onto the horse and confirms the ride popup with the bomb key.
        /// </summary>
        private void RideTheHorse()
        {
            // The room before is the first room whose connections include the boss room. It is
            // entered only when the player is not already in it.
            Room boss_room = LevelManager.Instance.CurrentLevel.RoomTable.First(room => room.ItIsBossRoom);
            Room room_before = LevelManager.Instance.CurrentLevel.RoomTable.First(room => room.ConnectedRoomTable.ContainsValue(boss_room));
            if (room_before != LevelManager.Instance.CurrentRoom)
            {
                EnterRoom(room_before);
            }
            // Events are cleared just before the exit, so the ROOM_START awaited comes from the
            // boss room.
            events.Clear();
            UnityEngine.Object.FindObjectOfType<AdventureSceneManager>().ExitRoom(LevelManager.Instance.Player, boss_room);
            Until(() => events.Contains(GameEventType.ROOM_START), 600);
            SkipTheBossDialogue();
            Enemy boss = UnityEngine.Object.FindObjectOfType<BossEvilGoat>();
            LevelExit horse = UnityEngine.Object.FindObjectOfType<LevelExit>();
            // The path door is the tile just left of the horse, and it must be closed while the
            // boss lives.
            Point door = horse.Tile + Point.DIRECTION_LEFT;
            Assert.Equal(TileType.DOOR_CLOSED, boss_room.GetTileType(door));

            Player player = LevelManager.Instance.Player;
            // A hit of 1000 from the player fells the boss, after which the door must open.
            boss.GetDamage(player, 1000);
            Until(() => boss_room.GetTileType(door) == TileType.DOOR_OPEN, 600);
            // Three walks: right until one column short of the door, then up or down to the door's
            // row, then right through the door onto the horse. For example, from (3, 5) with the
            // door at (9, 6) the player walks right to x 8, then up to y 6, then right.
            Walk(KeyCode.RightArrow, () => player.Tile.x == door.x - 1);
            Walk(player.Tile.y < door.y ? KeyCode.UpArrow : KeyCode.DownArrow, () => player.Tile.y == door.y);
            Walk(KeyCode.RightArrow, () => player.Tile == horse.Tile);
            PickupPopup popup = UnityEngine.Object.FindObjectOfType<PickupPopup>();
            // The horse's popup must read "Ride" before Space confirms it.
            Until(() => popup.nameText.text == "Ride", 60);
            Tap(KeyCode.Space);
        }

        /// <summary>
        /// Submits through the boss's conversation, line by line, until it is over and the fight begins.
        /// </summary>
        internal static void SkipTheBossDialogue()
        {
            BossDialogue dialogue = UnityEngine.Object.FindObjectOfType<BossDialogue>();
            // Returns are tapped while the dialogue exists, up to 150 taps, since a destroyed
            // dialogue compares equal to null. Up to 10 more frames are then allowed for the
            // dialogue to be gone and the player enabled.
            for (int tap = 0; dialogue != null && tap < 150; tap++)
            {
                Tap(KeyCode.Return);
            }
            Assert.True(Headless.FramesUntil(() => dialogue == null && LevelManager.Instance.Player.enabled, 10));
        }

        /// <summary>
        /// Maps each unit step to its arrow key. Follow looks up the difference between a tile and
        /// the next one, so a way with a step longer than one tile fails with a missing key.
        /// </summary>
        private static readonly Dictionary<Point, KeyCode> STEP = new Dictionary<Point, KeyCode>
        {
            { Point.DIRECTION_LEFT, KeyCode.LeftArrow }, { Point.DIRECTION_RIGHT, KeyCode.RightArrow }, { Point.DIRECTION_UP, KeyCode.UpArrow }, { Point.DIRECTION_DOWN, KeyCode.DownArrow }
        };

        /// <summary>
        /// The shortest way over passable tiles from a tile to the nearest goal, without the tile itself.
        /// </summary>
        private static List<Point> Way(Point from, Func<Point, bool> is_goal, Func<Point, bool> passable)
        {
            var came_from = new Dictionary<Point, Point> { { from, from } };
            var frontier = new List<Point> { from };
            for (int i = 0; i < frontier.Count; i++)
            {
                // The goal test is made when a tile is taken from the queue, so if from is a goal
                // the way is empty.
                if (is_goal(frontier[i]))
                {
                    // Walks back along came_from, inserting each tile at the front. For example,
                    // from (0, 0) to a goal at (2, 0): (2, 0) came from (1, 0), which came from
                    // (0, 0), so the way is (1, 0) then (2, 0).
                    var way = new List<Point>();
                    for (Point tile = frontier[i]; tile != from; tile = came_from[tile])
                    {
                        way.Insert(0, tile);
                    }
                    return way;
                }
                // Neighbours are tried in STEP's order, and a tile is added only the first time it
                // is reached and only if it is passable.
                foreach (Point step in STEP.Keys)
                {
                    Point next = frontier[i] + step;
                    if (!came_from.ContainsKey(next) && passable(next))
                    {
                        came_from[next] = frontier[i];
                        frontier.Add(next);
                    }
                }
            }
            // The queue ran out without reaching any goal tile.
            throw new InvalidOperationException("no way from " + from);
        }

        /// <summary>
        /// Walks the player tile by tile along way.
        /// </summary>
        private void Follow(IEnumerable<Point> way)
        {
            // Each step presses the arrow for the difference between the next tile and the
            // player's tile, and waits until the player stands on it.
            Player player = LevelManager.Instance.Player;
            foreach (Point next in way)
            {
                Walk(STEP[next - player.Tile], () => player.Tile == next);
            }
        }

        /// <summary>
        /// Walks the player to the nearest target tile by a shortest way over open tiles and BLOCKED or DESTRUCTIBLE ones, each of
        /// which it breaks with a bomb dropped before it, waiting out of the flame's reach, and around pickups. Gives the tile it came
        /// to the target from.
        /// </summary>
        private Point WalkTo(Room room, Func<Point, bool> is_target)
        {
            Player player = LevelManager.Instance.Player;
            TileType[] open_types = { TileType.FLOOR, TileType.PATH, TileType.ENEMY, TileType.PLAYER_SPAWN };
            // Floor, path, enemy and spawn tiles can be walked on; BLOCKED and DESTRUCTIBLE tiles
            // count as passable only because they can be bombed.
            Func<Point, bool> open = tile => open_types.Contains(room.GetTileType(tile));
            Func<Point, bool> breakable = tile => room.GetTileType(tile) == TileType.BLOCKED || room.GetTileType(tile) == TileType.DESTRUCTIBLE;
            // Starts at the player's tile, so when the player is already on a target the way is
            // empty and this tile is returned.
            Point previous = player.Tile;
            // Off what the fallen enemies dropped.
            var drops = new HashSet<Point>(UnityEngine.Object.FindObjectsOfType<PickupBase>().Where(drop => !drop.ItIsDisposed && !is_target(drop.Tile)).Select(drop => drop.Tile));
            // The way is computed once, before walking. A pickup tile is avoided unless it is
            // itself a target, so the walk does not pick up drops on the way.
            foreach (Point next in Way(player.Tile, is_target, tile => (open(tile) || breakable(tile)) && !drops.Contains(tile)))
            {
                Point here = player.Tile;
                // Space drops a bomb where the player stands. The player then takes the shortest
                // open way to a tile more than one away from the bomb.
                if (breakable(next))
                {
                    Tap(KeyCode.Space);
                    List<Point> shelter = Way(here, tile => tile.VectorDistance(here) > 1, tile => open(tile) && !drops.Contains(tile));
                    Follow(shelter);
                    // The walk waits until the tile ahead is open, no bomb is left and no flame
                    // burns, so the player never steps into the blast.
                    Until(() => open(next) && Bomb.BombTable.Count == 0 && UnityEngine.Object.FindObjectsOfType<Flame>().Length == 0, 600);
                    // The way back is the shelter way reversed, without its first tile (where the
                    // player stands) and with the bomb tile added. For example, a shelter way (4,
                    // 5), (4, 6) from (4, 4) gives (4, 5), (4, 4).
                    shelter.Reverse();
                    Follow(shelter.Skip(1).Append(here));
                }
                Follow(new[] { next });
                // Records the tile each step left from, so the method returns the tile from which
                // the player stepped onto the target.
                previous = here;
            }
            return previous;
        }

        /// <summary>
        /// The player deals every enemy of the room a deadly hit.
        /// </summary>
        private static void KillTheRoomsEnemies()
        {
            // The loop runs over a copy, so it is not affected if a death removes an enemy from
            // the registered table. Each enemy takes a hit of 1000 from the player.
            foreach (Enemy enemy in LevelManager.Instance.RegisteredEnemyTable.ToList())
            {
                enemy.GetDamage(LevelManager.Instance.Player, 1000);
            }
        }

        /// <summary>
        /// Leaves the current room for room, as its exit does, and waits until room is loaded.
        /// </summary>
        private void EnterRoom(Room room)
        {
            // Events are cleared first, so only the target room's ROOM_LOADED counts, and the wait
            // also requires that room to be current.
            events.Clear();
            UnityEngine.Object.FindObjectOfType<AdventureSceneManager>().ExitRoom(LevelManager.Instance.Player, room);
            Until(() => LevelManager.Instance.CurrentRoom == room && events.Contains(GameEventType.ROOM_LOADED), 300);
        }

        [Theory]
        [InlineData(RoomType.Standard)]
        [InlineData(RoomType.Item)]
        public void ARoomWithEnemies_LocksWhenThePlayerWalksIn_AndOpensWhenCleared(RoomType type)
        {
            PlayToTheFirstRoom();
            // The first room of the given type with at least one enemy. Its first ordinary
            // neighbour is entered first, so the player arrives through a normal door.
            Room locked_room = LevelManager.Instance.CurrentLevel.RoomTable.First(room => room.Type == type && room.EnemyCount > 0);
            Room neighbour = locked_room.ConnectedRoomTable.Values.First(room => room != null && !room.ItIsSecretRoom && !room.ItIsBossRoom);
            if (neighbour != LevelManager.Instance.CurrentRoom)
            {
                EnterRoom(neighbour);
            }
            EnterRoom(locked_room);

            // From the doorway, a step into the room closes its open entrances (a secret one stays shut).
            RoomEntrance[] entrances = UnityEngine.Object.FindObjectsOfType<RoomEntrance>().Where(entrance => entrance.IsOpen).ToArray();
            Assert.Equal(locked_room.ConnectedRoomTable.Values.Count(room => room != null && !room.ItIsSecretRoom && !room.ItIsBossRoom), entrances.Length);
            Location door = locked_room.ConnectionTable.Values.First(connection => connection.room == neighbour).location;
            // The arrow for the side opposite the door, which walks the player into the room; with
            // the door on the LEFT, RightArrow walks in.
            KeyCode inward = OUTWARD[door == Location.LEFT ? Location.RIGHT : door == Location.RIGHT ? Location.LEFT : door == Location.TOP ? Location.BOTTOM : Location.TOP];
            Headless.Press(inward);
            // All entrances must close within 120 frames of the first step in, and the key is then
            // released.
            Until(() => entrances.All(entrance => !entrance.IsOpen), 120);
            Headless.Release(inward);

            // The last enemy's death opens them.
            KillTheRoomsEnemies();
            // After the enemies fall, the same entrances must all open again within 600 frames.
            Until(() => entrances.All(entrance => entrance.IsOpen), 600);
            Assert.Empty(exceptions);
        }

        /// <summary>
        /// The unit step that leads into a room from a door on each side; from a LEFT door it is
        /// DIRECTION_RIGHT.
        /// </summary>
        private static readonly Dictionary<Location, Point> INWARD = new Dictionary<Location, Point>
        {
            { Location.LEFT, Point.DIRECTION_RIGHT }, { Location.RIGHT, Point.DIRECTION_LEFT }, { Location.TOP, Point.DIRECTION_DOWN }, { Location.BOTTOM, Point.DIRECTION_UP }
        };

        /// <summary>
        /// The first tile in from a door that is neither the door, its path nor floor.
        /// </summary>
        private static Point FirstObstacleInFrom(Room room, Point door, Location location)
        {
            // Steps inward from the door while the tile is a connection, path or floor, and
            // returns the first tile of any other type. For example, a LEFT door at (0, 7)
            // followed by path and floor up to (3, 7) gives (3, 7).
            Point tile = door;
            while (room.GetTileType(tile) == TileType.ROOM_CONNECTION || room.GetTileType(tile) == TileType.PATH || room.GetTileType(tile) == TileType.FLOOR)
            {
                tile += INWARD[location];
            }
            return tile;
        }

        /// <summary>
        /// The test looks for, in each standard room, each door to an ordinary room and the first
        /// obstacle straight in from it, and keeps the first door whose obstacle is BLOCKED. First
        /// throws if the level has no such door.
        /// </summary>
        [Fact]
        public void ABombDroppedWhereTheEntryRingStopsThePlayer_BreaksTheBlockedTile()
        {
            PlayToTheFirstRoom();
            // A standard room whose entry ring puts a BLOCKED tile straight in from one of its doors.
            var entry = LevelManager.Instance.CurrentLevel.RoomTable.Where(room => room.Type == RoomType.Standard)
                .SelectMany(room => room.ConnectionTable.Where(door => door.Value.room != null && !door.Value.room.ItIsSecretRoom && !door.Value.room.ItIsBossRoom)
                    .Select(door => new { room, door.Value, blocked = FirstObstacleInFrom(room, door.Key, door.Value.location) }))
                .First(candidate => candidate.room.GetTileType(candidate.blocked) == TileType.BLOCKED);
            // The neighbour on the door's far side is entered first, so the player comes into the
            // chosen room through that door.
            if (entry.Value.room != LevelManager.Instance.CurrentRoom)
            {
                EnterRoom(entry.Value.room);
            }
            EnterRoom(entry.room);

            // The player walks in up to the BLOCKED tile and drops a bomb with the bomb key: the flame breaks it.
            Player player = LevelManager.Instance.Player;
            Location door = entry.Value.location;
            KeyCode inward = OUTWARD[door == Location.LEFT ? Location.RIGHT : door == Location.RIGHT ? Location.LEFT : door == Location.TOP ? Location.BOTTOM : Location.TOP];
            Headless.Press(inward);
            // The player walks in until it stands on the tile just before the BLOCKED one. Twenty
            // more frames with the key held keep it pushing against the tile, then the key is
            // released.
            Until(() => player.Tile == entry.blocked - INWARD[door], 300);
            Headless.Frames(20);
            Headless.Release(inward);
            // One Space tap drops exactly one bomb. Its flame must turn the BLOCKED tile into
            // floor without killing the player.
            Tap(KeyCode.Space);
            Assert.Single(Bomb.BombTable);

            Until(() => entry.room.GetTileType(entry.blocked) == TileType.FLOOR, 600);
            Assert.True(player.IsAlive);
            Assert.Empty(exceptions);
        }

        [Fact]
        public void TheShopRoom_HoldsTheShopBuilding_StockedAndOpenAtItsDoor()
        {
            PlayToTheFirstRoom();
            Room shop_room = LevelManager.Instance.CurrentLevel.RoomTable.First(room => room.Type == RoomType.Building);
            // The stock is drawn at random: from this seed the bronze slot draws the heart.
            UnityEngine.Random.InitState(18);
            EnterRoom(shop_room);
            KillTheRoomsEnemies();

            // The shop room holds exactly one building, a Shop with one storey, and three of its
            // stock slots are filled.
            Shop shop = Assert.IsType<Shop>(Assert.Single(shop_room.buildingTable));
            ShopStorey storey = Assert.IsType<ShopStorey>(Assert.Single(shop.StoreyTable));
            Assert.Equal(3, storey.StockTable.Count(item => item != null));
            // The shop's door at (11, 8) is open, and (9, 11) is a pickup spawn tile.
            Assert.Equal(TileType.DOOR_OPEN, shop_room.GetTileType(11, 8));
            Assert.Equal(TileType.PICKUP_SPAWN, shop_room.GetTileType(9, 11));

            // At the counter the bomb key buys the item in front and lays no bomb; a step back, it lays one.
            WalkTo(shop_room, tile => tile == new Point(11, 7));
            Follow(new[] { new Point(11, 8), new Point(11, 9), new Point(11, 10) });
            AdventureData.Instance.Gold.Value = 1000;
            // Waits for the item information to show, taps Space, and after three frames the
            // information must be gone, whether or not the purchase went through.
            void BuyInFront()
            {
                Until(() => UnityEngine.Object.FindObjectOfType<ShopItemInformation>() != null, 60);
                Tap(KeyCode.Space);
                Headless.Frames(3);
                Assert.Null(UnityEngine.Object.FindObjectOfType<ShopItemInformation>());
            }
            BuyInFront();
            // The first purchase empties stock slot 1 and drops no bomb.
            Assert.Null(storey.StockTable[1]);
            Assert.Empty(Bomb.BombTable);

            // The heart is refused at full health, for nothing; hurt, the player pays its price for a health point and it leaves.
            Item heart = storey.StockTable[0];
            Assert.Equal(ItemType.HEALTH_RESTORE, heart.Type);
            HealthProperty health = LevelManager.Instance.Player.Data.HealthProperties;
            // Health is set to its maximum, so the heart is refused: it stays in its slot and the
            // gold is unchanged.
            health.Health.Value = health.HealthMaximum.Value;
            int gold = AdventureData.Instance.Gold.Value;
            Follow(new[] { new Point(10, 10), new Point(9, 10) });
            BuyInFront();
            Assert.Same(heart, storey.StockTable[0]);
            Assert.Equal(gold, AdventureData.Instance.Gold.Value);
            // With one health point lost, stepping out to (9, 9) and back to (9, 10) shows the
            // heart again, and buying it restores full health for its price.
            health.Health.Value--;
            Follow(new[] { new Point(9, 9), new Point(9, 10) });
            BuyInFront();
            Assert.True(health.HasFullHealth);
            Assert.Equal(gold - heart.GetPrice(null), AdventureData.Instance.Gold.Value);
            Assert.Null(storey.StockTable[0]);
            // The heart is also not left behind as a pickup in the room.
            Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<Pickup>(), pickup => pickup.item == heart);
            // One step back from the counter, Space drops a bomb as usual.
            Follow(new[] { new Point(9, 9) });
            Tap(KeyCode.Space);
            Assert.Single(Bomb.BombTable);
            Assert.Empty(exceptions);
        }

        [Fact]
        public void TheDoorToTheBossRoom_OpensWhenItsRoomIsCleared()
        {
            PlayToTheFirstRoom();
            Room boss_room = LevelManager.Instance.CurrentLevel.RoomTable.First(room => room.ItIsBossRoom);
            // The room before the boss room is entered unless the player is already in it, and its
            // RoomBossDoor must exist.
            Room room_before = LevelManager.Instance.CurrentLevel.RoomTable.First(room => room.ConnectedRoomTable.ContainsValue(boss_room));
            if (room_before != LevelManager.Instance.CurrentRoom)
            {
                EnterRoom(room_before);
            }
            RoomBossDoor door = UnityEngine.Object.FindObjectOfType<RoomBossDoor>();
            Assert.NotNull(door);
            KillTheRoomsEnemies();
            // Once its enemies are killed, the door's tile in that room's grid must turn
            // DOOR_OPEN.
            Until(() => room_before.MainGrid.GetTileType(door.Tile.x, door.Tile.y) == TileType.DOOR_OPEN, 600);
            Assert.Empty(exceptions);
        }

        [Fact]
        public void TheBossRoom_ShowsItsPathOpenOnTheSideItConnects_AndThePathDoorOpensAsTheBossFalls()
        {
            PlayToTheFirstRoom();
            Room boss_room = LevelManager.Instance.CurrentLevel.RoomTable.First(room => room.ItIsBossRoom);
            events.Clear();
            // The boss room is entered straight from the start room, and the test waits for
            // ROOM_START.
            UnityEngine.Object.FindObjectOfType<AdventureSceneManager>().ExitRoom(LevelManager.Instance.Player, boss_room);
            Until(() => events.Contains(GameEventType.ROOM_START), 600);
            RoomBossPath[] paths = UnityEngine.Object.FindObjectsOfType<RoomBossPath>();
            // There are four paths, one for each side. A path shows its open state exactly when
            // the boss room has a connection on that side, and its closed state otherwise.
            Assert.Equal(4, paths.Length);
            Assert.All(paths, path => Assert.Equal(boss_room.ConnectedRoomTable.ContainsKey(path.location), path.openState.activeSelf));
            Assert.All(paths, path => Assert.NotEqual(path.openState.activeSelf, path.closedState.activeSelf));

            // The path door's animator must play "open" after the boss takes a deadly hit.
            SimpleAnimatorController door = UnityEngine.Object.FindObjectOfType<RoomBossPathDoor>().GetComponent<SimpleAnimatorController>();
            UnityEngine.Object.FindObjectOfType<BossEvilGoat>().GetDamage(LevelManager.Instance.Player, 1000);
            Until(() => door.CurrentAnimationClip != null && door.CurrentAnimationClip.name == "open", 300);
            Assert.Empty(exceptions);
        }

        [Fact]
        public void TheItemRoom_ShowsAnItem_ThatThePlayerPicksUpByWalkingOnIt()
        {
            PlayToTheFirstRoom();
            Room item_room = LevelManager.Instance.CurrentLevel.RoomTable.First(room => room.Type == RoomType.Item);
            // The first neighbour that exists is entered first, then the item room.
            Room neighbour = item_room.ConnectedRoomTable.Values.First(room => room != null);
            if (neighbour != LevelManager.Instance.CurrentRoom)
            {
                EnterRoom(neighbour);
            }
            EnterRoom(item_room);
            // Exactly one pickup belongs to this room and is not yet disposed. The shipped level
            // puts BOMB_KICK there.
            Pickup pickup = UnityEngine.Object.FindObjectsOfType<Pickup>().Single(candidate => candidate.Room == item_room && !candidate.ItIsDisposed);
            Assert.Equal(ItemType.BOMB_KICK, pickup.item.itemType.Value);

            // Its evil goat falls; the player walks to the item, bombing a BLOCKED tile of the entry ring in the way.
            Player player = LevelManager.Instance.Player;
            Enemy goat = null;
            // The room's evil goat is awaited and then felled, and the walk starts only once no
            // registered enemy is left.
            Until(() => (goat = UnityEngine.Object.FindObjectOfType<EvilGoat>()) != null, 60);
            goat.GetDamage(player, 1000);
            Until(() => LevelManager.Instance.RegisteredEnemyTable.Count == 0, 600);
            WalkTo(item_room, tile => tile == pickup.Tile);
            // Walking onto the item disposes of the pickup and adds its item to the player's
            // pickup list.
            Until(() => pickup.ItIsDisposed, 60);
            Assert.Contains(pickup.item, player.Data.PickupList);
            Assert.Empty(exceptions);
        }

        [Fact]
        public void AKeyOpensTheChestOfAStandardRoom_OnTheBombKey_WithoutDroppingABomb()
        {
            PlayToTheFirstRoom();
            // The first room whose grid holds an indestructible chest tile must be a standard
            // room.
            Room chest_room = LevelManager.Instance.CurrentLevel.RoomTable.First(room => room.MainGrid.TileTable.Contains(TileType.CHEST_INDESTRUCTIBLE));
            Assert.Equal(RoomType.Standard, chest_room.Type);
            Room neighbour = chest_room.ConnectedRoomTable.Values.First(room => room != null && !room.ItIsSecretRoom && !room.ItIsBossRoom);
            if (neighbour != LevelManager.Instance.CurrentRoom)
            {
                EnterRoom(neighbour);
            }
            EnterRoom(chest_room);
            Player player = LevelManager.Instance.Player;
            // The enemies are killed and the test waits until none is left registered before going
            // for the chest.
            KillTheRoomsEnemies();
            Until(() => LevelManager.Instance.RegisteredEnemyTable.Count == 0, 600);

            // With a key (as an enemy drops one) the player walks to the nearest floor beside the chest; its prompt takes the bomb key.
            AdventureData.Instance.Keys.Value = 1;
            GoldChestIndestructible chest = UnityEngine.Object.FindObjectOfType<GoldChestIndestructible>();
            // The walk ends on the nearest floor tile within distance 2 of the chest.
            WalkTo(chest_room, tile => tile.VectorDistance(chest.Tile) < 2 && chest_room.GetTileType(tile) == TileType.FLOOR);
            // The prompt shows over the chest once the step has ended.
            PickupPopup popup = UnityEngine.Object.FindObjectOfType<PickupPopup>();
            // The popup must stand over the chest and read "Open". Keys and health are read before
            // Space is tapped.
            Until(() => popup.transform.position == new Vector3(chest.Tile.x, 0, chest.Tile.y) && popup.nameText.text == "Open", 60);
            int keys = AdventureData.Instance.Keys.Value;
            int health = player.Data.HealthProperties.Health.Value;
            // Two hundred frames pass after the tap. The chest is then open, one key is spent, no
            // bomb was dropped and the player's health is unchanged.
            Tap(KeyCode.Space);
            Headless.Frames(200);
            Assert.True(chest.spawner.itIsOpened);
            Assert.Equal(keys - 1, AdventureData.Instance.Keys.Value);
            Assert.Empty(Bomb.BombTable);
            Assert.Equal(health, player.Data.HealthProperties.Health.Value);

            // Entered again, the room places its chest opened: beside it with a key, no prompt offers it.
            EnterRoom(neighbour);
            EnterRoom(chest_room);
            chest = UnityEngine.Object.FindObjectOfType<GoldChestIndestructible>();
            WalkTo(chest_room, tile => tile.VectorDistance(chest.Tile) < 2 && chest_room.GetTileType(tile) == TileType.FLOOR);
            Headless.Frames(60);
            popup = UnityEngine.Object.FindObjectOfType<PickupPopup>();
            Assert.NotEqual(new Vector3(chest.Tile.x, 0, chest.Tile.y), popup.transform.position);
            Assert.Empty(exceptions);
        }

        [Fact]
        public void TheHud_FollowsHealthBombsXpGoldKeysAndMana_AndAnimatesTheirContainers()
        {
            PlayToTheFirstRoom();
            Room room = LevelManager.Instance.CurrentRoom;
            Player player = LevelManager.Instance.Player;
            PlayerData data = player.Data;
            PlayerDataUI hud = UnityEngine.Object.FindObjectOfType<PlayerDataUI>();
            // At the start the HUD has one health slot per point of maximum health, as many filled
            // slots as health points and one bomb slot per bomb of the maximum. The xp bar is
            // empty, gold reads "0" and the mana bar is full.
            Assert.Equal(data.HealthProperties.HealthMaximum.Value, hud.healthBar.SlotCount);
            Assert.Equal(data.HealthProperties.Health.Value, hud.healthBar.FilledSlotCount);
            Assert.Equal(data.Bomb.BombMaximum.Value, hud.bombBar.SlotCount);
            Assert.Equal(0f, hud.xpBar.fill.localScale.x);
            Assert.Equal("0", hud.goldText.text);
            Assert.Equal(1f, hud.manaBar.fill.localScale.x);

            // Health is lowered by one, the maximum raised by one, two bombs added to the maximum
            // and one bomb left available, and xp set to 3.
            data.DecreaseValue(PropertyType.HEALTH, 1);
            data.IncreaseValue(PropertyType.HEALTH_MAXIMUM, 1);
            data.IncreaseValue(PropertyType.BOMB_MAXIMUM, 2);
            data.Bomb.BombAvailable.Value = 1;
            data.XP.SetValue(PropertyType.XP, 3);
            // Three xp fill a third of the bar, which means 9 xp fills it at this level. While it
            // grows, the xp animator is in its "Increase" state.
            Until(() => Math.Abs(hud.xpBar.fill.localScale.x - 3f / 9f) < 0.01f, 120);
            Assert.Equal("Increase", hud.hudFeedback.xpAnimator.animator.CurrentState);
            Assert.Equal(data.HealthProperties.HealthMaximum.Value, hud.healthBar.SlotCount);
            Assert.Equal(data.HealthProperties.Health.Value, hud.healthBar.FilledSlotCount);
            Assert.Equal(data.Bomb.BombMaximum.Value, hud.bombBar.SlotCount);
            // One bomb is available, so one bomb slot is filled.
            Assert.Equal(1, hud.bombBar.FilledSlotCount);

            // Mana spent (by a special) shows its fall; gold, a key and mana, each dropped beside the player (as enemies and
            // chests drop them), are taken by stepping onto it and back.
            data.Special.SpecialMana.Value = 50;
            Assert.Equal("Decrease", hud.hudFeedback.manaAnimator.animator.CurrentState);
            Until(() => hud.manaBar.fill.localScale.x < 0.51f, 120);
            Point here = player.Tile;
            // The first floor tile next to the player, in STEP's order.
            Point beside = STEP.Keys.Select(step => here + step).First(tile => room.GetTileType(tile) == TileType.FLOOR);
            foreach (ItemType item_type in new[] { ItemType.GOLD_COIN, ItemType.KEY, ItemType.MANA_SMALL })
            {
                // Each drop is made, initialized and spawned on that tile, and added to the room,
                // as a dropped pickup would be. The player steps onto it and back to take it.
                PickupSpawner drop = new PickupSpawner(item_type, beside);
                drop.Initialize(room);
                drop.Spawn(room, null);
                room.AddSpawner(drop);
                Walk(STEP[beside - here], () => player.Tile == beside);
                Walk(STEP[here - beside], () => player.Tile == here);
            }
            // The gold text follows the gold held, which is no longer "0". One key shows as "1",
            // and the gold, keys and mana animators are in "Increase".
            Assert.Equal(AdventureData.Instance.Gold.Value.ToString(), hud.goldText.text);
            Assert.NotEqual("0", hud.goldText.text);
            Assert.Equal("Increase", hud.hudFeedback.goldAnimator.animator.CurrentState);
            Assert.Equal("1", hud.keysText.text);
            Assert.Equal("Increase", hud.hudFeedback.keysAnimator.animator.CurrentState);
            Assert.Equal("Increase", hud.hudFeedback.manaAnimator.animator.CurrentState);
            // The small mana pickup raises the fill above half again.
            Until(() => hud.manaBar.fill.localScale.x > 0.5f, 120);

            // An instant setting stops the bar's running animation: the fill stays where it was set.
            hud.xpBar.SetProgress(1, 1);
            Headless.Frames(3);
            hud.xpBar.SetInstantProgress(0, 1);
            Headless.Frame();
            Assert.Equal(0f, hud.xpBar.fill.localScale.x);
            Assert.Empty(exceptions);
        }

        [Fact]
        public void TheShedInTheStartRoom_OpensItsLockedDoorWithAKey()
        {
            PlayToTheFirstRoom();
            Room start_room = LevelManager.Instance.CurrentRoom;
            // The shed's door is at (5, 7) and starts closed.
            Point door = new Point(5, 7);
            Assert.Equal(TileType.DOOR_CLOSED, start_room.GetTileType(door));

            // Without a key the door's prompt tells so. A key dropped on the way in (as an enemy drops one) is taken by
            // stepping back over it; back at the door the prompt takes the ability key.
            Player player = LevelManager.Instance.Player;
            // WalkTo returns the tile from which the player stepped under the door. The key is
            // dropped there, and the player steps back onto it and back to the door.
            Point way_in = WalkTo(start_room, tile => tile == door + Point.DIRECTION_DOWN);
            LockedDoor prompt = null;
            // The prompt must first show its no-key state. After the key is picked up it must show
            // its key state.
            Until(() => (prompt = UnityEngine.Object.FindObjectOfType<LockedDoor>()) != null && prompt.hasNoKey.activeSelf, 60);
            PickupSpawner key = new PickupSpawner(ItemType.KEY, way_in);
            key.Initialize(start_room);
            key.Spawn(start_room, null);
            start_room.AddSpawner(key);
            Walk(STEP[way_in - player.Tile], () => player.Tile == way_in);
            Walk(STEP[door + Point.DIRECTION_DOWN - way_in], () => player.Tile == door + Point.DIRECTION_DOWN);
            Assert.Equal(1, AdventureData.Instance.Keys.Value);
            Until(() => prompt.hasKey.activeSelf, 60);
            // D is the ability key. Tapping it opens the door at once and spends the only key.
            Tap(KeyCode.D);
            Assert.Equal(TileType.DOOR_OPEN, start_room.GetTileType(door));
            Assert.Equal(0, AdventureData.Instance.Keys.Value);
            Assert.Empty(exceptions);
        }

}
}
