/*
 * Builds menus, dialogs, the pause screen, the collection list and the audio channels headlessly,
 * then drives them the way a player would: it selects a button, clicks it and polls frames until
 * the focus or the visibility changes. Every test shares the constructor's setup: saves go to the
 * test's temp folder, plus the AudioManager prefab, the session, the input devices, an EventSystem
 * and one ConfirmDialog. The helpers wire each ConfirmDialogButton to that single ConfirmDialog,
 * and Confirm answers it. The focus that each step waits on is read from the EventSystem's current
 * selection. Most waits allow 200 frames and assert that the condition was reached.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using CoreTaf.Game;
using GALNOTIA.Session;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Utility.Audio;
using Utility.Localization;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Menus, dialogs, pause, the HUD and audio, with their objects made as the scenes hold them:
    /// the managers scene's AudioManager prefab, an EventSystem, and dialogs whose pages are
    /// inactive children filled in as the inspector would (PersistentUI comes from its prefab).
    /// </summary>
    public class UiTests : EngineTest
    {
        public UiTests()
        {
            // Saved settings and profiles go under this test's temp folder, so a later
            // Session.OnStart in the same test reads back only what this test wrote.
            DefaultUser.PATH = tempFolder + System.IO.Path.DirectorySeparatorChar;
            UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Managers/AudioManager"));
            Session.OnStart();
            InControlDeviceManager.Initialize();
            new GameObject("EventSystem").AddComponent<EventSystem>();
            // The confirm dialog must exist before any helper calls CreateConfirmButton, because
            // each button copies this field when it is made.
            confirmDialog = CreateConfirmDialog();
            // Ten frames let the newly made objects run their start-up before any test acts on
            // them.
            Headless.Frames(10);
        }

        /// <summary>
        /// The scene's ConfirmDialog, which the ConfirmDialogButtons open.
        /// </summary>
        private readonly ConfirmDialog confirmDialog;

        /// <summary>
        /// The object stays inactive while the Dialog is added, so Unity holds back its Awake and
        /// OnEnable until the caller has set initialPage and activates it.
        /// </summary>
        private static Dialog CreateDialog(string name)
        {
            GameObject dialog_object = new GameObject(name);
            dialog_object.SetActive(false);
            dialog_object.AddComponent<RectTransform>();
            return dialog_object.AddComponent<Dialog>();
        }

        /// <summary>
        /// A page starts inactive under its dialog; the dialog shows it.
        /// </summary>
        private static T CreatePage<T>(Dialog dialog) where T : DialogPage
        {
            GameObject page_object = new GameObject(typeof(T).Name);
            page_object.SetActive(false);
            page_object.AddComponent<RectTransform>();
            // Passing false keeps the page's local layout values instead of changing them to keep
            // its world position under the dialog.
            page_object.transform.SetParent(dialog.transform, false);
            return page_object.AddComponent<T>();
        }

        /// <summary>
        /// The child is active, and it gets a RectTransform before T, so UI components such as
        /// Button or Text sit in a UI transform under their parent.
        /// </summary>
        private static T CreateChild<T>(Component parent, string name) where T : Component
        {
            GameObject child = new GameObject(name);
            child.AddComponent<RectTransform>();
            child.transform.SetParent(parent.transform, false);
            return child.AddComponent<T>();
        }

        /// <summary>
        /// A settings dialog whose first page, the SettingsPage, is shown.
        /// </summary>
        private SettingsPage OpenSettingsPage()
        {
            Dialog dialog = CreateDialog("SettingsDialog");
            SettingsPage page = CreateSettingsPage(dialog);
            // The page must be set before the dialog is activated, because the dialog shows its
            // initial page when it comes on.
            dialog.initialPage = page;
            dialog.gameObject.SetActive(true);
            // The page starts inactive, so becoming active is the sign that the dialog has shown
            // it.
            Assert.True(Headless.FramesUntil(() => page.gameObject.activeSelf, 200));
            return page;
        }

        private SettingsPage CreateSettingsPage(Dialog dialog)
        {
            SettingsPage page = CreatePage<SettingsPage>(dialog);
            // These scrollbars, the back button and the clear-profile button are the fields that
            // the volume, profile and back tests drive.
            page.music = CreateChild<Scrollbar>(page, "Music");
            page.ambience = CreateChild<Scrollbar>(page, "Ambience");
            page.sfx = CreateChild<Scrollbar>(page, "SFX");
            page.back = CreateChild<Button>(page, "Back");
            // The clear-profile button asks through the shared ConfirmDialog, using the
            // ConfirmClearProfile message and the ClearProfile submit label.
            page.clearProfile = CreateConfirmButton(page, "ClearProfile", "ConfirmClearProfile", "ClearProfile");
            return page;
        }

        /// <summary>
        /// A ConfirmDialog whose initial page is its ConfirmPage: the message and the labelled submit and cancel buttons.
        /// </summary>
        private static ConfirmDialog CreateConfirmDialog()
        {
            GameObject dialog_object = new GameObject("ConfirmDialog");
            // The dialog is built inactive and filled in completely before it is activated at the
            // end. It is left active here, while Confirm waits for the dialog to go inactive after
            // each answer.
            dialog_object.SetActive(false);
            dialog_object.AddComponent<RectTransform>();
            ConfirmDialog dialog = dialog_object.AddComponent<ConfirmDialog>();
            ConfirmPage page = CreatePage<ConfirmPage>(dialog);
            page.message = CreateChild<Text>(page, "Message");
            page.btnSubmit = CreateChild<Button>(page, "Submit");
            // The submit and cancel labels are Text children of the buttons, which Confirm later
            // reads with GetComponentInChildren.
            CreateChild<Text>(page.btnSubmit, "Label");
            page.btnCancel = CreateChild<Button>(page, "Cancel");
            CreateChild<Text>(page.btnCancel, "Label");
            dialog.initialPage = page;
            dialog_object.SetActive(true);
            return dialog;
        }

        /// <summary>
        /// A ConfirmDialogButton naming the scene's ConfirmDialog and the shipped term assets (cancel: UI/Terms/Cancel).
        /// </summary>
        private ConfirmDialogButton CreateConfirmButton(Component page, string name, string message_term, string submit_term)
        {
            // The ConfirmDialogButton sits on the same object as a Button, so Click and
            // GetComponent<Button> reach it.
            ConfirmDialogButton button = CreateChild<Button>(page, name).gameObject.AddComponent<ConfirmDialogButton>();
            button.confirmDialog = confirmDialog;
            // The terms are the shipped assets under Resources/UI/Terms. Confirm checks their
            // English text, for example "Quit the game?" for ConfirmQuit.
            button.messageTerm = Resources.Load<ScriptableLocalizationTermBase>("UI/Terms/" + message_term);
            button.submitTerm = Resources.Load<ScriptableLocalizationTermBase>("UI/Terms/" + submit_term);
            button.cancelTerm = Resources.Load<ScriptableLocalizationTermBase>("UI/Terms/Cancel");
            return button;
        }

        /// <summary>
        /// Clicks the selected button; its ConfirmPage shows the message and labels and takes the selection; the answer closes it.
        /// </summary>
        private void Confirm(ConfirmDialogButton button, string message, string submit, bool it_submits)
        {
            // The dialog's initial page is the ConfirmPage that CreateConfirmDialog made, so the
            // cast always holds here.
            ConfirmPage page = (ConfirmPage)confirmDialog.initialPage;
            Click(button.GetComponent<Button>());
            // The ConfirmPage has taken focus once the selected object is a direct child of it,
            // meaning one of its buttons. This must happen before the texts are read.
            Assert.True(Headless.FramesUntil(() => Selected != null && Selected.transform.parent == page.transform, 200));
            Assert.Equal(message, page.message.text);
            Assert.Equal(submit, page.btnSubmit.GetComponentInChildren<Text>().text);
            Assert.Equal("Cancel", page.btnCancel.GetComponentInChildren<Text>().text);
            (it_submits ? page.btnSubmit : page.btnCancel).onClick.Invoke();
            // Either answer closes the dialog, which is why the next Confirm on the same button
            // can open it again.
            Assert.True(Headless.FramesUntil(() => !confirmDialog.gameObject.activeSelf, 200));
        }

        /// <summary>
        /// The menu dialog's MainMenuPage, with the settings and collection pages it opens; the menu is shown.
        /// </summary>
        private MainMenuPage OpenMainMenu()
        {
            Dialog dialog = CreateDialog("MenuDialog");
            // The pages in one dialog are siblings: the main page, the settings page that Settings
            // opens, and the collection page that Collection opens.
            MainMenuPage main_page = CreatePage<MainMenuPage>(dialog);
            main_page.btnAdventure = CreateChild<Button>(main_page, "Adventure");
            main_page.btnFinalBoss = CreateChild<Button>(main_page, "FinalBoss");
            main_page.btnBattle = CreateChild<Button>(main_page, "Battle");
            main_page.btnSettings = CreateChild<Button>(main_page, "Settings");
            main_page.btnAchievements = CreateChild<Button>(main_page, "Achievements");
            main_page.btnCollection = CreateChild<Button>(main_page, "Collection");
            main_page.btnQuit = CreateConfirmButton(main_page, "Quit", "ConfirmQuit", "Quit");
            main_page.settingsStandalonePage = CreateSettingsPage(dialog);
            CollectionPage collection_page = CreatePage<CollectionPage>(dialog);
            // The collection page lists its items through a ScrollRect whose content and vertical
            // scrollbar are set before the dialog is shown.
            ScrollRect scroll_rect = collection_page.gameObject.AddComponent<ScrollRect>();
            scroll_rect.content = CreateChild<RectTransform>(collection_page, "Content");
            scroll_rect.verticalScrollbar = CreateChild<Scrollbar>(collection_page, "Scrollbar");
            // Each listed item is made from the shipped CollectionItem prefab.
            collection_page.collectionItemPrefab = Resources.Load<GameObject>("UI/CollectionItem");
            main_page.collectionPage = collection_page;
            dialog.initialPage = main_page;
            dialog.gameObject.SetActive(true);
            // The menu counts as open when its first button, Adventure, holds the selection.
            Assert.True(Headless.FramesUntil(() => Selected == main_page.btnAdventure.gameObject, 200));
            return main_page;
        }

        /// <summary>
        /// Selects a button of the focused page and clicks it.
        /// </summary>
        private static void Click(Button button)
        {
            EventSystem.current.SetSelectedGameObject(button.gameObject);
            // One frame passes so that the focused page has seen the new selection before the
            // click handler runs.
            Headless.Frame();
            button.onClick.Invoke();
        }

        /// <summary>
        /// The managers scene's shipped ItemManager; returns its items.
        /// </summary>
        private static Item[] CreateItemManager()
        {
            // Items come from the shipped ItemManager prefab, which sets ItemManager.Instance.
            UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Managers/ItemManager"));
            return ItemManager.Instance.items;
        }

        private static GameObject Selected
        {
            get { return EventSystem.current.currentSelectedGameObject; }
        }

        /// <summary>
        /// This converts a linear volume to decibels as 20·log10(v), for example 0.5 → about −6.02
        /// dB and 0.1 → −20 dB. A volume of 0 gives negative infinity.
        /// </summary>
        private static float Decibels(float linear_volume)
        {
            return Mathf.Log10(linear_volume) * 20f;
        }

        private static string[] PlayingClips()
        {
            // These are the names of the clips on every AudioSource that is playing at the moment
            // of the call. The audio tests compare these names before and after a trigger.
            return UnityEngine.Object.FindObjectsOfType<AudioSource>().Where(source => source.isPlaying).Select(source => source.clip.name).ToArray();
        }

        private static float MixerVolume(AudioChannelID channel_id)
        {
            float volume;
            // The mixer's exposed parameter for a channel is its enum name followed by "_Volume",
            // for example "Music_Volume", and its value is in decibels.
            Resources.Load<AudioMixer>("Audio/Mixer").GetFloat(channel_id + "_Volume", out volume);
            return volume;
        }

        [Fact]
        public void MainMenuButtonsOpenTheirPagesAndBackReturnsWithTheFocus()
        {
            MainMenuPage main_page = OpenMainMenu();
            SettingsPage settings_page = (SettingsPage)main_page.settingsStandalonePage;
            // Passing true to GetComponentInChildren also finds an inactive Image, so the
            // assertion checks the back button's icon is shown while the main menu is open.
            Assert.True(PersistentUI.Instance.buttonBack.GetComponentInChildren<Image>(true).gameObject.activeSelf);

            Click(main_page.btnSettings);
            // Opening the settings page hides the main page and moves the focus to its first
            // control, the music scrollbar.
            Assert.True(Headless.FramesUntil(() => Selected == settings_page.music.gameObject, 200));
            Assert.False(main_page.gameObject.activeSelf);

            // Selecting something off the focused page gives the selection back to it.
            EventSystem.current.SetSelectedGameObject(main_page.btnBattle.gameObject);
            Headless.Frame();
            Assert.Equal(settings_page.music.gameObject, Selected);

            settings_page.back.onClick.Invoke();
            // Back hides the settings page and returns the focus to the Settings button that
            // opened it, not to the menu's first button.
            Assert.True(Headless.FramesUntil(() => Selected == main_page.btnSettings.gameObject, 200));
            Assert.False(settings_page.gameObject.activeSelf);
        }

        [Fact]
        public void SettingsPageSetsTheVolumesThroughAudioManagerAndSavesThem()
        {
            SettingsPage page = OpenSettingsPage();
            // The scrollbar starts at the saved music volume.
            Assert.Equal(Settings.MusicVolume, page.music.value);

            page.music.value = 0.25f;
            page.ambience.value = 0.5f;
            page.sfx.value = 0.1f;
            // One frame lets the value changes reach AudioManager and the mixer before the levels
            // are read. The comparison uses three decimal places, for example −12.041 dB for 0.25.
            Headless.Frame();
            Assert.Equal(Decibels(0.25f), MixerVolume(AudioChannelID.Music), 3);
            Assert.Equal(Decibels(0.5f), MixerVolume(AudioChannelID.Ambience), 3);
            Assert.Equal(Decibels(0.1f), MixerVolume(AudioChannelID.SFX), 3);

            // The page's parent is the settings dialog, so this waits for Back to close the whole
            // dialog.
            page.back.onClick.Invoke();
            Assert.True(Headless.FramesUntil(() => !page.transform.parent.gameObject.activeSelf, 200));

            // Starting the session again reloads the saved settings, so these values prove that
            // closing the dialog saved the volumes.
            Session.OnStart();
            Assert.Equal(0.25f, Settings.MusicVolume);
            Assert.Equal(0.5f, Settings.AmbienceVolume);
            Assert.Equal(0.1f, Settings.SfxVolume);
        }

        [Fact]
        public void ChoosingALanguageOnTheLanguagePageLocalizesInItAndSavesIt()
        {
            // The settings page is built by hand here because this test also needs chooseLanguage
            // and languagePage, which CreateSettingsPage does not set.
            Dialog dialog = CreateDialog("SettingsDialog");
            SettingsPage settings_page = CreateSettingsPage(dialog);
            settings_page.chooseLanguage = CreateChild<Button>(settings_page, "Language");
            LanguagePage language_page = CreatePage<LanguagePage>(dialog);
            language_page.backButton = CreateChild<Button>(language_page, "Back");
            var language_buttons = new Dictionary<string, Button>();
            foreach (string language in new[] { "English", "Portuguese (Brazil)" })
            {
                Button button = CreateChild<Button>(language_page, language);
                // Each language button carries an I2 SetLanguage component named after its
                // language, and the button's click calls its OnClick.
                I2.Loc.SetLanguage set_language = button.gameObject.AddComponent<I2.Loc.SetLanguage>();
                set_language._Language = language;
                button.onClick.AddListener(set_language.OnClick);
                language_buttons[language] = button;
            }
            settings_page.languagePage = language_page;
            dialog.initialPage = settings_page;
            dialog.gameObject.SetActive(true);
            Assert.True(Headless.FramesUntil(() => settings_page.gameObject.activeSelf, 200));

            // The current language is static in I2's LocalizationManager, so the finally block
            // puts English back even when an assertion fails. Otherwise the tests after this one
            // would run in Portuguese.
            try
            {
                settings_page.chooseLanguage.onClick.Invoke();
                // Opening the language page moves the focus to its first language button, English.
                Assert.True(Headless.FramesUntil(() => Selected == language_buttons["English"].gameObject, 200));

                language_buttons["Portuguese (Brazil)"].onClick.Invoke();
                Assert.Equal("Portuguese (Brazil)", I2.Loc.LocalizationManager.CurrentLanguage);
                // The shipped BACK term localizes to "Voltar" once the language is Portuguese
                // (Brazil).
                Assert.Equal("Voltar", new I2LocalizationTerm("BACK").Localize());

                language_page.backButton.onClick.Invoke();
                Assert.True(Headless.FramesUntil(() => settings_page.gameObject.activeSelf, 200));
                // Returning to the settings page stores the chosen language in Settings.
                Assert.Equal("Portuguese (Brazil)", Settings.Language);
                settings_page.back.onClick.Invoke();
                Assert.True(Headless.FramesUntil(() => !dialog.gameObject.activeSelf, 200));

                // The language is set to English before the session restarts, so the Portuguese
                // found afterwards can only come from the saved setting, which the session applies
                // within a frame.
                I2.Loc.LocalizationManager.CurrentLanguage = "English";
                Session.OnStart();
                Headless.Frame();
                Assert.Equal("Portuguese (Brazil)", Settings.Language);
                Assert.Equal("Portuguese (Brazil)", I2.Loc.LocalizationManager.CurrentLanguage);
            }
            finally
            {
                I2.Loc.LocalizationManager.CurrentLanguage = "English";
            }
        }

        /// <summary>
        /// The Game scene's AdventureUI with its pause dialog, whose PausePage asks before Restart and Main Menu.
        /// </summary>
        private AdventureUI CreateAdventureUI()
        {
            GameObject ui_object = new GameObject("AdventureUI");
            // The AdventureUI object stays inactive until its container, countdown and pause
            // dialog are set.
            ui_object.SetActive(false);
            AdventureUI ui = ui_object.AddComponent<AdventureUI>();
            ui.playerUIContainer = new GameObject("PlayerUI");
            ui.countdown = new GameObject("Countdown").AddComponent<Countdown>();
            ui.pauseDialog = CreateDialog("PauseDialog");
            // The pause dialog is marked as the pause dialog, and the pause tests check that
            // PauseManager stays paused while it is open.
            ui.pauseDialog.isPauseDialog = true;
            PausePage pause_page = CreatePage<PausePage>(ui.pauseDialog);
            pause_page.btnResume = CreateChild<Button>(pause_page, "Resume");
            // Restart and Main Menu both ask through the shared ConfirmDialog with their own
            // message and submit terms.
            pause_page.btnRestart = CreateConfirmButton(pause_page, "Restart", "ConfirmRestart", "Restart");
            pause_page.btnMainMenu = CreateConfirmButton(pause_page, "MainMenu", "ConfirmMainMenu", "MainMenu");
            ui.pauseDialog.initialPage = pause_page;
            ui_object.SetActive(true);
            return ui;
        }

        [Fact]
        public void QuitAsksInTheConfirmDialogAndQuitsOnlyOnSubmit()
        {
            MainMenuPage main_page = OpenMainMenu();

            // Cancelling returns the focus to the Quit button and does not request a quit. Only
            // the second, submitted Confirm sets Headless.QuitRequested.
            Confirm(main_page.btnQuit, "Quit the game?", "Quit", false);
            Assert.True(Headless.FramesUntil(() => Selected == main_page.btnQuit.gameObject, 200));
            Assert.False(Headless.QuitRequested);

            Confirm(main_page.btnQuit, "Quit the game?", "Quit", true);
            Assert.True(Headless.QuitRequested);
        }

        [Fact]
        public void ClearProfileOnTheSettingsPageAsksThenClearsTheProfile()
        {
            // The shipped ItemManager is created before the profile is requested and a run is
            // played.
            CreateItemManager();
            PlayerProfile profile = null;
            // The profile is used on the next line, so the callback has to run before
            // RequestPlayerProfile returns.
            Session.RequestPlayerProfile(requested => profile = requested);
            GameManager.Profile = profile;
            profile.BeginRun();
            // A single Bandit defeat inside the run gives the profile one defeated enemy, which
            // the clear-profile answer is checked against.
            new EnemyEvent(EnemyType.Bandit, WeaponType.Colt).Dispatch();
            profile.EndRun();
            MainMenuPage main_page = OpenMainMenu();
            SettingsPage settings_page = (SettingsPage)main_page.settingsStandalonePage;
            Click(main_page.btnSettings);
            Assert.True(Headless.FramesUntil(() => Selected == settings_page.music.gameObject, 200));

            Confirm(settings_page.clearProfile, "Clear the profile? All progress will be lost.", "Clear profile", false);
            // Cancelling leaves the statistics untouched. Submitting (next Confirm) resets the
            // total to 0 and returns the focus to the clear-profile button.
            Assert.Equal(1, profile.Statistics.Enemies.GetTotalDefeatedCount());
            Confirm(settings_page.clearProfile, "Clear the profile? All progress will be lost.", "Clear profile", true);
            Assert.Equal(0, profile.Statistics.Enemies.GetTotalDefeatedCount());
            Assert.True(Headless.FramesUntil(() => Selected == settings_page.clearProfile.gameObject, 200));
        }

        /// <summary>
        /// The first case takes Restart into the Loadout scene, and the second takes Main Menu into
        /// the MainMenu scene.
        /// </summary>
        [Theory]
        [InlineData(true, "Restart the run? Its progress will be lost.", "Restart", "Loadout")]
        [InlineData(false, "Return to the main menu? The run will be lost.", "Main menu", "MainMenu")]
        public void PausesRestartAndMainMenuAskThenEndTheRunAndLoadTheirScene(bool it_restarts, string message, string submit, string scene)
        {
            List<GameEventType> events = new List<GameEventType>();
            GameManager.Instance.Initialize(GameType.Adventure, null);
            // Every game event type is recorded, so the test can check that the confirmed answer
            // ends the run.
            GameManager.Instance.GameEvent.AddListener((type, game_event) => events.Add(type));
            AdventureUI ui = CreateAdventureUI();
            PausePage pause_page = (PausePage)ui.pauseDialog.initialPage;
            ConfirmDialogButton button = it_restarts ? pause_page.btnRestart : pause_page.btnMainMenu;
            ui.Pause();
            // Pausing opens the pause dialog with the focus on Resume.
            Assert.True(Headless.FramesUntil(() => Selected == pause_page.btnResume.gameObject, 200));

            Confirm(button, message, submit, false);
            Assert.True(Headless.FramesUntil(() => Selected == button.gameObject, 200));
            // Cancelling keeps the game paused and gives the focus back to the button that asked.
            Assert.True(PauseManager.IsPaused);

            Confirm(button, message, submit, true);
            // Submitting unpauses and raises GAME_END before the scene changes. The scene load is
            // allowed up to 300 frames.
            Assert.False(PauseManager.IsPaused);
            Assert.Contains(GameEventType.GAME_END, events);
            Assert.True(Headless.FramesUntil(() => SceneManager.GetActiveScene().name == scene, 300));
        }

        [Fact]
        public void PauseStopsTheGameAndResumeRestartsIt()
        {
            GameManager.Instance.Initialize(GameType.Adventure, null);
            AdventureUI ui = CreateAdventureUI();
            PausePage pause_page = (PausePage)ui.pauseDialog.initialPage;

            Text countdown_text = ui.countdown.GetComponent<Text>();
            ui.countdown.StartCountdown(3);
            Headless.Frame();
            // One frame after StartCountdown(3), the text shows "3".
            Assert.Equal("3", countdown_text.text);

            // Pausing sets PauseManager, hides the player UI and focuses Resume.
            ui.Pause();
            Assert.True(PauseManager.IsPaused);
            Assert.False(ui.playerUIContainer.activeSelf);
            Assert.True(Headless.FramesUntil(() => Selected == pause_page.btnResume.gameObject, 200));
            // After 120 frames at the default frame time the countdown still shows "3", which
            // shows that it does not advance while paused.
            Headless.Frames(120);
            Assert.Equal("3", countdown_text.text);

            // Resume unpauses immediately. The dialog closes over the following frames, the player
            // UI comes back and the countdown goes on down to "1".
            pause_page.btnResume.onClick.Invoke();
            Assert.False(PauseManager.IsPaused);
            Assert.True(Headless.FramesUntil(() => !ui.pauseDialog.gameObject.activeSelf, 200));
            Assert.True(ui.playerUIContainer.activeSelf);
            Assert.True(Headless.FramesUntil(() => countdown_text.text == "1", 200));

            // The game's own pause, a battle's crate drop, does not end while the player's pause
            // dialog is open.
            ui.Pause();
            // The call with false leaves the game paused while the player's pause is in force.
            // Only the call with true ends it.
            PauseManager.Unpause(false);
            Assert.True(PauseManager.IsPaused);
            PauseManager.Unpause(true);
            Assert.False(PauseManager.IsPaused);
        }

        [Fact]
        public void CollectionFromTheMainMenuListsTheItemsInTheShippedCell()
        {
            Item[] item_table = CreateItemManager();
            MainMenuPage main_page = OpenMainMenu();
            Click(main_page.btnCollection);
            ScrollRect scroll_rect = main_page.collectionPage.GetComponent<ScrollRect>();
            // The collection page is active once the Collection click has opened it.
            Assert.True(Headless.FramesUntil(() => main_page.collectionPage.gameObject.activeSelf, 200));

            // The content holds one child per item, in item order. Child i shows item i's icon and
            // knows its index and its ScrollRect.
            Assert.Equal(item_table.Length, scroll_rect.content.childCount);
            for (int i = 0; i < item_table.Length; i++)
            {
                Transform listed = scroll_rect.content.GetChild(i);
                Assert.Same(item_table[i].icon, listed.GetComponent<Image>().sprite);
                Assert.Equal(i, listed.GetComponent<UIScrollableGridLayoutItem>().index);
                Assert.Same(scroll_rect, listed.GetComponent<UIScrollableGridLayoutItem>().scrollRect);
            }
        }

        [Fact]
        public void AudioManagerPlaysATriggerOnItsChannelAtTheChannelsVolume()
        {
            // The music volume is set before the trigger plays. The mixer then reads
            // 20·log10(0.3), about −10.458 dB.
            Settings.MusicVolume = 0.3f;
            AudioManager.Instance.Play(AudioTrigger.MUSIC_MENU);
            AudioSource source = null;
            // The lambda both finds the AudioSource and keeps it in source, so the following
            // asserts read the source that was found playing within 10 frames.
            Assert.True(Headless.FramesUntil(() => (source = UnityEngine.Object.FindObjectOfType<AudioSource>()) != null && source.isPlaying, 10));
            Assert.Equal("MusicMenu", source.clip.name);
            // The music trigger plays through the master mixer group of the shipped music channel
            // asset.
            Assert.Same(Resources.Load<ChannelMusic>("Audio/ChannelMusic").MasterAudioMixerGroup, source.outputAudioMixerGroup);
            Assert.Equal(Decibels(0.3f), MixerVolume(AudioChannelID.Music), 3);
        }

        [Fact]
        public void MovingTheSfxSliderPlaysItsSampleOnTheSfxChannel()
        {
            SettingsPage page = OpenSettingsPage();
            // Menu music is playing first, so stopping the SFX channel can be shown to leave it
            // running.
            AudioManager.Instance.Play(AudioTrigger.MUSIC_MENU);

            // Moving the SFX scrollbar plays the SettingsSfx sample within 10 frames. Stopping the
            // SFX channel then leaves only MusicMenu playing.
            page.sfx.value = 0.4f;
            Assert.True(Headless.FramesUntil(() => PlayingClips().Contains("SettingsSfx"), 10));
            AudioManager.Instance.Stop(AudioChannelID.SFX);
            Assert.Equal(new[] { "MusicMenu" }, PlayingClips());
        }

        /// <summary>
        /// The triggers that src/ names, and those that the shipped prefabs and tilesets name in their trigger
        /// fields or through an enemy's name (its death sound), each play a clip through the shipped AudioManager.
        /// </summary>
        [Fact]
        public void EveryTriggerTheCodeAndTheShippedDataPlayHasACue()
        {
            // The SortedSet removes duplicate trigger names and plays them in alphabetical order.
            var triggers = new SortedSet<string>();
            // The source folder is found two levels above the Resources path, and every
            // AudioTrigger.NAME used in its .cs files is collected.
            foreach (string file in Directory.GetFiles(Path.Combine(Headless.ResourcesPath, "..", "..", "src"), "*.cs", SearchOption.AllDirectories))
                foreach (Match match in Regex.Matches(File.ReadAllText(file), @"AudioTrigger\.([A-Z_0-9]+)"))
                    triggers.Add(match.Groups[1].Value);
            // In the shipped JSON, a key ending in AudioTrigger gives its value directly. An
            // enemyName gives the death trigger, for example "Bandit" → BANDIT_DEATH.
            foreach (string file in Directory.GetFiles(Headless.ResourcesPath, "*.json", SearchOption.AllDirectories))
                foreach (Match match in Regex.Matches(File.ReadAllText(file), "\"(?:\\w+AudioTrigger\": \"(\\w+)|enemyName\": \"(\\w+))\""))
                    triggers.Add(match.Groups[1].Success ? match.Groups[1].Value : match.Groups[2].Value.ToUpper() + "_DEATH");
            // NONE is removed because it names no sound.
            triggers.Remove("NONE");

            // Requiring more than 90 triggers keeps the test from passing when the scans find few
            // or no files.
            Assert.True(triggers.Count > 90);
            foreach (string trigger in triggers)
            {
                string[] before = PlayingClips();
                // Enum.Parse throws for a collected name that is not an AudioTrigger, which fails
                // the test on that name.
                AudioManager.Instance.Play(Enum.Parse<AudioTrigger>(trigger));
                // Each trigger must add a clip name that was not playing before, within two
                // frames. The failure message names the trigger.
                Assert.True(Headless.FramesUntil(() => PlayingClips().Except(before).Any(), 2), trigger + " plays no clip");
            }
        }
    }
}
