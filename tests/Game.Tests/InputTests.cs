using System.Collections.Generic;
using System.Reflection;
using GALNOTIA.Session;
using InControl;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Controls (job 8): players' actions over the keys in Settings, rebinding on the controls page,
    /// the default keys, and gamepads. The objects are made as the scenes hold them: an EventSystem
    /// with the game's input module, the PersistentUI with its prompts, and the controls page with its
    /// six key fields.
    /// </summary>
    public class InputTests : EngineTest
    {
        public InputTests()
        {
            DefaultUser.PATH = tempFolder + System.IO.Path.DirectorySeparatorChar;
            Settings.Load(new DefaultUser(), null);
            InControlDeviceManager.Initialize();
            // What Settings.Apply does once the audio manager is up.
            InControlDeviceManager.UpdateDefaultActionSetBindings();
            GameObject event_system = new GameObject("EventSystem");
            event_system.AddComponent<EventSystem>();
            event_system.AddComponent<InControlUIInputModule>();
            PersistentUI persistent_ui = new GameObject("Persistent").AddComponent<PersistentUI>();
            persistent_ui.buttonBack = CreatePrompt("Back");
            persistent_ui.buttonSelect = CreatePrompt("Select");
            Headless.Frame();
        }

        public override void Dispose()
        {
            InControlSingleton.Instance.ClearAllPlayerActions();
            base.Dispose();
        }

        private static InControlButton CreatePrompt(string name)
        {
            GameObject prompt_object = new GameObject(name);
            prompt_object.SetActive(false);
            InControlButton prompt = prompt_object.AddComponent<InControlButton>();
            Image image = new GameObject(name + "Image").AddComponent<Image>();
            image.transform.SetParent(prompt_object.transform, false);
            typeof(InControlButton).GetField("button", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(prompt, image);
            prompt_object.SetActive(true);
            return prompt;
        }

        private static InputHandler CreateField(ConfigureControlsPage page, params string[] labels)
        {
            GameObject field_object = new GameObject("Field");
            field_object.transform.SetParent(page.transform, false);
            Text text = field_object.AddComponent<Text>();
            InputHandler field = field_object.AddComponent<InputHandler>();
            field.inputField = text;
            field.inputLabels = labels;
            return field;
        }

        /// <summary>
        /// The controls page, inactive until the settings dialog shows it.
        /// </summary>
        private static ConfigureControlsPage CreateControlsPage()
        {
            GameObject page_object = new GameObject("ConfigureControlsPage");
            page_object.SetActive(false);
            ConfigureControlsPage page = page_object.AddComponent<ConfigureControlsPage>();
            page.movementField = CreateField(page, "Up", "Left", "Down", "Right");
            page.bombField = CreateField(page, "Bomb");
            page.specialField = CreateField(page, "Special");
            page.abilityField = CreateField(page, "Ability");
            page.consumableField = CreateField(page, "Consumable");
            page.timerField = CreateField(page, "Faster", "Slower");
            return page;
        }

        private static void Tap(KeyCode key)
        {
            Headless.Press(key);
            Headless.Frame();
            Headless.Release(key);
            Headless.Frame();
        }

        /// <summary>
        /// Selects the field and submits it with Return, as a player does, so it waits for a key.
        /// </summary>
        private static void BeginCapture(InputHandler field)
        {
            EventSystem.current.SetSelectedGameObject(field.gameObject);
            Tap(KeyCode.Return);
            Assert.True(field.itIsWaitingForInput);
        }

        private static IPlayerActions PlayerOne()
        {
            IPlayerActions actions;
            Assert.True(InControlSingleton.Instance.GetPlayerActions(Player.ID.P1, out actions));
            return actions;
        }

        [Fact]
        public void APlayersActionsReadTheKeysOfTheSettings()
        {
            IPlayerActions actions = PlayerOne();
            Headless.Press(KeyCode.Space);
            Headless.Press(KeyCode.LeftArrow);
            Headless.Frame();
            Assert.True(actions.UseBombWasPressed);
            Assert.Equal(-1f, actions.DirectionX);
            Headless.Release(KeyCode.Space);
            Headless.Press(KeyCode.D);
            Headless.Frame();
            Assert.False(actions.UseBombIsPressed);
            Assert.True(actions.UseAbilityWasPressed);
        }

        [Fact]
        public void RebindingAKeyOnTheControlsPageBindsItAndKeepsItInTheSettingsFile()
        {
            ConfigureControlsPage page = CreateControlsPage();
            page.gameObject.SetActive(true);
            Headless.Frame();
            BeginCapture(page.abilityField);
            Tap(KeyCode.X);
            Assert.False(page.abilityField.IsWaitingForInput);
            Assert.Equal("X", page.abilityField.inputField.text);
            Assert.Equal(Key.X, Settings.AbilityKey);
            // X and Z down in one frame with one slot to fill: the field takes X, and nothing throws.
            List<string> exception_table = new List<string>();
            // The test's PersistentUI has no readouts, so only the field's own exceptions count.
            Application.LogCallback on_log = (message, stack_trace, log_type) => { if (log_type == LogType.Exception && stack_trace.Contains("InputHandler")) exception_table.Add(message); };
            Application.logMessageReceived += on_log;
            BeginCapture(page.abilityField);
            Headless.Press(KeyCode.Z);
            Tap(KeyCode.X);
            Headless.Release(KeyCode.Z);
            Application.logMessageReceived -= on_log;
            Assert.Empty(exception_table);
            Assert.Equal("X", page.abilityField.inputField.text);
            // Closed while a field waits for a key, the page gives navigation back.
            BeginCapture(page.abilityField);
            page.gameObject.SetActive(false);
            Assert.True(EventSystem.current.sendNavigationEvents);

            IPlayerActions actions = PlayerOne();
            Headless.Press(KeyCode.X);
            Headless.Frame();
            Assert.True(actions.UseAbilityWasPressed);
            Settings.Load(new DefaultUser(), null);
            Assert.Equal(Key.X, Settings.AbilityKey);
        }

        [Fact]
        public void AReservedKeyIsRefusedAndAKeyTakenFromAnotherActionLeavesItUnbound()
        {
            Assert.False(ConfigureControlsPage.IsValidKey(Key.Escape));
            Assert.False(ConfigureControlsPage.IsValidKey(Key.LeftShift));
            Assert.True(ConfigureControlsPage.IsValidKey(Key.X));

            ConfigureControlsPage page = CreateControlsPage();
            page.gameObject.SetActive(true);
            Headless.Frame();
            BeginCapture(page.bombField);
            Tap(KeyCode.F1);
            Assert.True(page.bombField.itIsWaitingForInput);
            Assert.Equal(Key.Space, Settings.BombKey);
            // S is the special key: the special field gives it up and waits for a new one.
            Tap(KeyCode.S);
            Assert.Equal(Key.S, Settings.BombKey);
            Assert.True(page.specialField.IsWaitingForInput);
            // D, the ability key, taken into the special field leaves the ability unbound once the page closes.
            BeginCapture(page.specialField);
            Tap(KeyCode.D);
            page.gameObject.SetActive(false);
            Assert.Equal(Key.D, Settings.SpecialKey);
            Assert.Equal(Key.None, Settings.AbilityKey);
        }

        [Fact]
        public void RestoringTheDefaultKeysBindsThemAgain()
        {
            Settings.BombKey = Key.X;
            Settings.MovementKeys = new Key[] { Key.W, Key.A, Key.S, Key.D };
            Settings.RestoreDefaultKeys();
            InControlDeviceManager.UpdateDefaultActionSetBindings();
            Assert.True(Settings.HasDefaultKeys);

            IPlayerActions actions = PlayerOne();
            Headless.Press(KeyCode.Space);
            Headless.Press(KeyCode.UpArrow);
            Headless.Frame();
            Assert.True(actions.UseBombIsPressed);
            Assert.Equal(1f, actions.DirectionY);
        }

        [Fact]
        public void AGamepadAttachedAndDetachedReachesTheActionSets()
        {
            UnityInputDevice pad = new UnityInputDevice(1);
            InputManager.AttachDevice(pad);
            Assert.Contains(pad, InControlDeviceManager.Devices);
            InControlSingleton.Instance.AddPlayerActions(Player.ID.P2, pad);
            IPlayerActions actions;
            InControlSingleton.Instance.GetPlayerActions(Player.ID.P2, out actions);
            pad.SetControlState(InputControlType.Action1, true);
            Headless.Frame();
            Assert.True(actions.UseBombWasPressed);
            Assert.True(PlayerOne().UseBombIsPressed);

            InputManager.DetachDevice(pad);
            Assert.DoesNotContain(pad, InControlDeviceManager.Devices);
            Assert.False(((InControlPlayerActions)actions).IsAttached);

            // The same pad plugged in again comes back as a new device with its joystick number.
            UnityInputDevice replugged_pad = new UnityInputDevice(1);
            InputManager.AttachDevice(replugged_pad);
            Assert.True(((InControlPlayerActions)actions).IsAttached);
            replugged_pad.SetControlState(InputControlType.Action3, true);
            Headless.Frame();
            Assert.True(actions.UseSpecialIsPressed);
            InputManager.DetachDevice(replugged_pad);
        }
    }
}
