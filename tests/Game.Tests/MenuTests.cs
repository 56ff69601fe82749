/*
 * Drives the main menu through its player journeys as xUnit tests, each booting the game and
 * running it to scene 1, where the MainMenuController lives. Every test either boots on an empty
 * save, which forces the create-profile panel, or writes a two-profile save before starting. It
 * then works the menu's panels by clicking controls looked up by private field name, and checks
 * the stored SaveData, the calls reaching AkSoundEngine, and the state of the UI. Each test ends
 * with World.NoExceptions, so an error logged anywhere along the way fails it.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using ContactZoo;
using ContactZoo.Menu;
using ContactZoo.Saving;
using ContactZoo.Translate;
using ContactZoo.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class MenuTests
    {
        private static MainMenuController Menu
        {
            // Looked up on every access rather than cached, so after the menu scene reloads (J7,
            // J10) the tests reach the new controller instead of a destroyed one.
            get { return World.Find<MainMenuController>(); }
        }

        private static void BootToMenu()
        {
            World.Boot();
            World.RunToScene(1);
        }

        /// <summary>
        /// Two profiles, Ann who has played in expert mode and Bob who hasn't played; Bob is current.
        /// </summary>
        private static void BootWithAnnAndBob()
        {
            // The save is written between Fresh and Start so that the started game finds Ann and
            // Bob, with Bob current, in its stored data.
            World.Fresh();
            var data = new SaveData { IsFirstGameEnter = false };
            data.ProfileSaves.Add(new ProfileSave { Name = "Ann", IsFirstEnter = false, IsHard = true });
            data.ProfileSaves.Add(new ProfileSave { Name = "Bob" });
            data.CurrentProfileName = "Bob";
            new PlayerPrefsSaveProvider().Save(data);
            World.Start();
            World.RunToScene(1);
        }

        private static void Type(CreateProfilePanel panel, string name)
        {
            // Setting the text alone submits nothing; the name is only checked and stored when the
            // confirm button is clicked.
            World.Get<TMP_InputField>(panel, "_inputField").text = name;
            World.Click(World.Get<Button>(panel, "_confirmButton"));
        }

        private static string Text(string key)
        {
            // Expected messages go through the localization service, so the checks hold for
            // whichever language it has loaded.
            return LocalizationService.Instance.GetTextByKey(key);
        }

        /// <summary>
        /// The menu's profile button opens the list.
        /// </summary>
        private static ProfileListPanel OpenProfileList()
        {
            ProfileListPanel list = World.Get<ProfileListPanel>(Menu, "_profileListPanel");
            // Opens the list directly instead of clicking the menu's profile button.
            list.Toggle(true);
            return list;
        }

        private static ProfileRow Row(string name)
        {
            // Single throws when no row or more than one row shows the name, so each lookup also
            // checks that row names stay unique.
            return UnityEngine.Object.FindObjectsOfType<ProfileRow>().Single(row => row.ProfileSave.Name == name);
        }

        private static void Confirm()
        {
            // The same ConfirmPanel backs delete, window mode, quit, reset and open-folder, and
            // each of those acts only after this click.
            World.Click(World.Get<Button>(World.Find<ConfirmPanel>(), "_confirmButton"));
        }

        [Fact]
        public void J1_Boot_ReachesTheMainMenuThroughTheLoader()
        {
            World.Boot();
            Assert.Contains("MainSoundBank", AkSoundEngine.LoadedBanks);
            Assert.Contains("MusicMenu", AkSoundEngine.LoadedBanks);
            // On a fresh save both volume parameters start at 0.5.
            Assert.Equal(0.5f, AkSoundEngine.Rtpc["SoundLevel"]);
            Assert.Equal(0.5f, AkSoundEngine.Rtpc["MusicLevel"]);

            // Scene 2 comes before the menu, and the menu music must not start there.
            World.RunToScene(2);
            Assert.DoesNotContain("Play_MenuMusic", AkSoundEngine.PostedEvents);
            World.RunToScene(1);

            Assert.Equal("Play_MenuMusic", AkSoundEngine.PostedEvents[AkSoundEngine.PostedEvents.Count - 1]);
            // With no profiles yet, the menu opens on the create-profile panel.
            Assert.True(World.Find<CreateProfilePanel>().gameObject.activeSelf);

            int Clicks() => AkSoundEngine.PostedEvents.Count(e => e == "PlayerClick");
            // Three frames with no input post no click sound.
            Engine.Run(3);
            Assert.Equal(0, Clicks());
            // Each press is held for three frames yet adds exactly one click: press 1 gives a
            // count of 1 and press 2 gives 2, so the sound fires once per press, not once per held
            // frame.
            for (int press = 1; press <= 2; press++)
            {
                Input.SetKey(KeyCode.Mouse0, true);
                Engine.Run(3);
                Assert.Equal(press, Clicks());
                Input.SetKey(KeyCode.Mouse0, false);
                Engine.Step();
            }
            World.NoExceptions();
        }

        [Fact]
        public void J2_CreateProfile_ForcedOnFirstLaunch_ThenAddedFromTheList()
        {
            BootToMenu();
            CreateProfilePanel panel = World.Find<CreateProfilePanel>();
            TextMeshProUGUI error = World.Get<TextMeshProUGUI>(panel, "_errorText");

            // A name of only spaces counts as empty: the error shows and nothing is saved.
            Type(panel, "  ");
            Assert.True(error.gameObject.activeSelf);
            Assert.Equal(Text("NULL_NAME_ERROR"), error.text);
            Assert.Empty(World.SavedData().ProfileSaves);

            // The first valid name becomes the current profile, closes the panel and appears on
            // the menu label.
            Type(panel, "Ann");
            Assert.Equal("Ann", World.SavedData().CurrentProfileName);
            Assert.False(World.Get<Animator>(panel, "_animator").GetBool("IsOpen"));
            Assert.Equal("Ann", World.Get<TextMeshProUGUI>(Menu, "_profileLabel").text);

            // The add button reuses the same CreateProfilePanel, so the same error text object is
            // checked.
            World.Click(World.Get<Button>(OpenProfileList(), "_addButton"));
            Type(panel, "Ann");
            // A duplicate name is refused and the save still holds one profile.
            Assert.Equal(Text("SAME_NAME_ERROR"), error.text);
            Assert.Single(World.SavedData().ProfileSaves);
            // Adding Bob keeps Ann current; the list now holds two rows.
            Type(panel, "Bob");

            Assert.Equal(new[] { "Ann", "Bob" }, World.SavedData().ProfileSaves.Select(p => p.Name));
            Assert.Equal("Ann", World.SavedData().CurrentProfileName);
            Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<ProfileRow>().Length);
            World.NoExceptions();
        }

        [Fact]
        public void J3_PickProfile_SavesItAndShowsContinueOrNewGame()
        {
            BootWithAnnAndBob();
            OpenProfileList();
            // Bob has not played, so New Game is offered and expert mode is off.
            Assert.True(World.Get<GameObject>(Menu, "_newGameButton").activeSelf);
            Assert.False(GameSettings.IsHardMode);

            World.Click(World.Get<Button>(Row("Ann"), "_selectButton"));

            Assert.Equal("Ann", World.SavedData().CurrentProfileName);
            Assert.False(World.Get<GameObject>(Menu, "_newGameButton").activeSelf);
            Assert.True(World.Get<GameObject>(Menu, "_continueGameButton").activeSelf);
            // The selected profile's own select button is disabled.
            Assert.False(World.Get<Button>(Row("Ann"), "_selectButton").interactable);
            // Her game goes on in expert mode, hers.
            Assert.True(GameSettings.IsHardMode);
            World.NoExceptions();
        }

        [Fact]
        public void J4_RenameProfile_SavesTheNameAndUpdatesTheLabels()
        {
            BootWithAnnAndBob();
            OpenProfileList();

            World.Click(World.Get<Button>(Row("Bob"), "_renameButton"));
            // Renaming Bob to an existing name is refused and leaves him as he was.
            Type(World.Find<CreateProfilePanel>(), "Ann");
            Assert.Equal("Bob", World.SavedData().CurrentProfile.Name);
            Type(World.Find<CreateProfilePanel>(), "Zoe");

            // A rename keeps the profile's place in the list, and the current profile follows its
            // new name.
            Assert.Equal(new[] { "Ann", "Zoe" }, World.SavedData().ProfileSaves.Select(p => p.Name));
            Assert.Equal("Zoe", World.SavedData().CurrentProfile.Name);
            Assert.Equal("Zoe", World.Get<TextMeshProUGUI>(Row("Zoe"), "_profileName").text);
            Assert.Equal("Zoe", World.Get<TextMeshProUGUI>(Menu, "_profileLabel").text);

            // Renaming a profile that is not the current one leaves the current one as it was.
            World.Click(World.Get<Button>(Row("Ann"), "_renameButton"));
            Type(World.Find<CreateProfilePanel>(), "Maya");
            Assert.Equal(new[] { "Maya", "Zoe" }, World.SavedData().ProfileSaves.Select(p => p.Name));
            Assert.Equal("Zoe", World.SavedData().CurrentProfile.Name);
            Assert.Equal("Zoe", World.Get<TextMeshProUGUI>(Menu, "_profileLabel").text);
            World.NoExceptions();
        }

        [Fact]
        public void J5_DeleteProfile_AfterConfirming()
        {
            BootWithAnnAndBob();
            OpenProfileList();
            // The current profile cannot be deleted; its delete button is disabled.
            Assert.False(World.Get<Button>(Row("Bob"), "_deleteButton").interactable);

            World.Click(World.Get<Button>(Row("Ann"), "_deleteButton"));
            Assert.Equal(Text("DELETE_CONFIRM"), World.Get<TextMeshProUGUI>(World.Find<ConfirmPanel>(), "_confirmText").text);
            Confirm();
            // One frame runs before the rows are counted.
            Engine.Step();

            Assert.Equal(new[] { "Bob" }, World.SavedData().ProfileSaves.Select(p => p.Name));
            Assert.Single(UnityEngine.Object.FindObjectsOfType<ProfileRow>());
            World.NoExceptions();
        }

        [Fact]
        public void J6_SoundAndMusic_SwitchAndVolume_SavedOnClose()
        {
            BootWithAnnAndBob();
            Menu.OpenSettingsPanel();
            SettingsPanel settings = World.Find<SettingsPanel>();

            // With sound switched off, moving its slider to 0.3 does not reach the engine, which
            // stays at 0, while the music slider reaches it at once.
            World.Click(World.Get<VolumeButton>(settings, "_soundButton").GetComponent<Button>());
            World.Get<Slider>(settings, "_soundSlider").value = 0.3f;
            Assert.Equal(0f, AkSoundEngine.Rtpc["SoundLevel"]);
            World.Get<Slider>(settings, "_musicSlider").value = 0.8f;
            Assert.Equal(0.8f, AkSoundEngine.Rtpc["MusicLevel"]);
            // Nothing is saved until the panel closes.
            Assert.True(World.SavedData().IsSoundActive);

            World.Click(World.Get<Button>(settings, "_closeButton"));

            Assert.False(World.SavedData().IsSoundActive);
            Assert.Equal(0.8f, World.SavedData().MusicValue);
            // Switching sound back on applies the 0.3 held by the slider.
            World.Click(World.Get<VolumeButton>(settings, "_soundButton").GetComponent<Button>());
            Assert.Equal(0.3f, AkSoundEngine.Rtpc["SoundLevel"]);

            // Set up again, a click still switches once.
            bool? on = null;
            VolumeButton music = World.Get<VolumeButton>(settings, "_musicButton");
            // After a second Init the click must switch only once: starting from true, one switch
            // gives false, while two would give true again.
            music.Init(true, v => on = v);
            World.Click(music.GetComponent<Button>());
            Assert.False(on);
            World.NoExceptions();
        }

        [Fact]
        public void J7_FullScreenToWindow_AfterConfirming_ReloadsTheMenu()
        {
            BootWithAnnAndBob();
            Menu.OpenSettingsPanel();

            // Leaving full screen asks for confirmation first.
            World.Click(World.Get<Button>(World.Find<SettingsPanel>(), "_fullScreenButton"));
            Assert.Equal(Text("WINDOW_CONFIRM"), World.Get<TextMeshProUGUI>(World.Find<ConfirmPanel>(), "_confirmText").text);
            Confirm();

            Assert.False(Screen.fullScreen);
            // Windowed mode uses 800 by 600 and is saved; the menu then reloads through scene 2.
            Assert.Equal((800, 600), (Screen.width, Screen.height));
            Assert.False(World.SavedData().IsFullScreen);
            World.RunToScene(2);
            World.RunToScene(1);
            World.NoExceptions();
        }

        [Fact]
        public void J8_Quit_AfterConfirming_EndsTheRun()
        {
            BootWithAnnAndBob();

            Menu.OpenQuitPanel();
            // Opening the quit panel alone does not quit.
            Assert.False(Engine.QuitRequested);
            Confirm();

            Assert.True(Engine.QuitRequested);
            World.NoExceptions();
        }

        [Fact]
        public void J9_NewGame_SavesTheChaptersAndOpensTheMap()
        {
            BootWithAnnAndBob();

            Menu.NewGameClick();

            ProfileSave bob = World.SavedData().CurrentProfile;
            // New Game clears the first-enter flag and stores progress keyed by the current
            // chapters' IDs, in their order; scene 4 then loads.
            Assert.False(bob.IsFirstEnter);
            Assert.Equal(GameSettings.ChaptersList.CurrentChapters.Select(c => c.ID), bob.CurrentSave.Progress.Keys);
            World.RunToScene(4);
            World.NoExceptions();
        }

        [Fact]
        public void J10_StartExpertMode_WipesProgressAndOpensTheMap()
        {
            BootWithAnnAndBob();
            Menu.NewGameClick();
            World.RunToScene(4);
            // Marks one step of a chapter done and saves, so the reset below has progress to wipe.
            SaveManager.Instance.SaveData.CurrentProfile.GameSave.Progress.Values.First().ChapterProgress[0].IsDone = true;
            SaveManager.Instance.Save();
            GameSettings.SceneLoadManager.LoadMainMenu(null);
            World.RunToScene(1);

            // Confirming the expert-mode reset sets IsHard on the profile and in the settings,
            // empties the standard progress, and starts hard progress for every current chapter.
            Menu.OpenResetGamePanel(true);
            Confirm();

            ProfileSave bob = World.SavedData().CurrentProfile;
            Assert.True(bob.IsHard);
            Assert.True(GameSettings.IsHardMode);
            Assert.Empty(bob.GameSave.Progress);
            Assert.Equal(GameSettings.ChaptersList.CurrentChapters.Select(c => c.ID), bob.HardGameSave.Progress.Keys);
            World.RunToScene(4);
            World.NoExceptions();
        }

        [Fact]
        public void J11_Extras_HiddenInTheStandardEdition_OpenFolderAsksTheFileBrowser()
        {
            // Keeps the old PATH and EXPLORER_REPORT so the finally block can put them back.
            string report = Path.GetTempFileName(), path = Environment.GetEnvironmentVariable("PATH"), reported = Environment.GetEnvironmentVariable("EXPLORER_REPORT");
            string stubs = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../../stubs"));
            // The stubs folder goes first on PATH so its program is found before any other; the
            // test expects that program to write its arguments to the file named by
            // EXPLORER_REPORT.
            Environment.SetEnvironmentVariable("PATH", stubs + Path.PathSeparator + path);
            Environment.SetEnvironmentVariable("EXPLORER_REPORT", report);
            try
            {
                BootWithAnnAndBob();
                // The extras button is hidden in the standard edition.
                Assert.False(World.Get<GameObject>(Menu, "_extraButton").activeSelf);

                Menu.OpenFolder("Extras");
                Confirm();

                // The expected folder is the working directory's Extras with backslashes, as the
                // file browser is handed a Windows-style path.
                string folder = Path.Combine(Path.GetFullPath("."), "Extras").Replace("/", "\\");
                // The program runs separately, so the report is polled for up to 10000 ms.
                Assert.True(SpinWait.SpinUntil(() => File.ReadAllText(report).Contains(folder), 10000), "the file browser was not asked");
            }
            finally
            {
                // Restored in finally, so a failed assert does not leave the stubs on PATH for
                // other tests.
                Environment.SetEnvironmentVariable("PATH", path);
                Environment.SetEnvironmentVariable("EXPLORER_REPORT", reported);
            }
            World.NoExceptions();
        }
    }
}
