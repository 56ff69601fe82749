/*
 * Tests game-wide systems after boot: the cheat panel on the chapter map, and what happens to time
 * and sound when the window loses or regains focus. BootWithProfile writes a save with one named
 * profile through PlayerPrefsSaveProvider, then boots to scene 1. PressCtrlA feeds the shortcut to
 * the game frame by frame through the simulated Input.
 */
using ContactZoo;
using ContactZoo.Chapter;
using ContactZoo.Menu;
using ContactZoo.Saving;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class SystemTests
    {
        private static void BootWithProfile(SaveData data)
        {
            // Clears earlier state so the save written next is the only one the game reads at
            // boot.
            World.Fresh();
            data.IsFirstGameEnter = false;
            data.ProfileSaves.Add(new ProfileSave { Name = "Ann", IsFirstEnter = false });
            // Saved before World.Start so the game loads this profile when it boots.
            new PlayerPrefsSaveProvider().Save(data);
            World.Start();
            World.RunToScene(1);
        }

        private static void PressCtrlA()
        {
            // Control goes down first, and A is held for a full step, so the game's update sees
            // both keys together; A is released and stepped before Control lets go.
            Input.SetKey(KeyCode.LeftControl, true);
            Input.SetKey(KeyCode.A, true);
            Engine.Step();
            Input.SetKey(KeyCode.A, false);
            Engine.Step();
            Input.SetKey(KeyCode.LeftControl, false);
        }

        [Fact]
        public void J30_CheatPanel_CtrlAShowsIt_MoneyAddsTenThousandAndReloadsTheMap_LevelsOpensEveryLevelUntilPressedAgain()
        {
            BootWithProfile(new SaveData());
            World.Find<MainMenuController>().NewGameClick();
            World.RunToScene(4);
            CheatPanel cheats = World.Find<CheatPanel>();
            GameObject canvas = World.Get<GameObject>(cheats, "_buttonCanvas");
            Assert.False(canvas.activeSelf);
            // At least one chapter node starts out unplayable, which gives the levels cheat
            // something to change.
            Assert.Contains(UnityEngine.Object.FindObjectsOfType<ChapterObject>(), node => !World.Get<bool>(node, "_isPlayable"));

            PressCtrlA();
            Assert.True(canvas.activeSelf);
            World.Click(World.Get<Button>(cheats, "_moneyButton"));
            Assert.False(canvas.activeSelf);
            // The money cheat closes the panel, writes 10000 to the current save, and reloads the
            // map through scene 2.
            Assert.Equal(10000, World.SavedData().CurrentProfile.CurrentSave.PlayerSave.Money);
            World.RunToScene(2);
            World.RunToScene(4);
            Assert.Contains("MusicMenu", AkSoundEngine.LoadedBanks);

            PressCtrlA();
            World.Click(World.Get<Button>(cheats, "_levelButton"));
            World.RunToScene(2);
            World.RunToScene(4);
            Assert.True(GameSettings.IsLevelsCheat);
            // After the reload, every chapter node is playable.
            Assert.All(UnityEngine.Object.FindObjectsOfType<ChapterObject>(), node => Assert.True(World.Get<bool>(node, "_isPlayable")));
            PressCtrlA();
            // A second press of the levels button turns the cheat off again.
            World.Click(World.Get<Button>(cheats, "_levelButton"));
            Assert.False(GameSettings.IsLevelsCheat);
            World.NoExceptions();
        }

        [Fact]
        public void J31_WindowFocus_StopsTimeAndSound_ThenRestoresTheSavedLevels()
        {
            BootWithProfile(new SaveData { IsSoundActive = false, MusicValue = 0.3f });

            Engine.SetFocus(false);
            Assert.Equal(0f, Time.timeScale);
            // Losing focus stops time and sets both sound levels to 0.
            Assert.Equal((0f, 0f), (AkSoundEngine.Rtpc["SoundLevel"], AkSoundEngine.Rtpc["MusicLevel"]));
            Engine.SetFocus(true);
            Assert.Equal(1f, Time.timeScale);
            // Regaining focus restores the saved levels: sound stays 0 because it is switched off
            // in the save, and music returns to 0.3.
            Assert.Equal((0f, 0.3f), (AkSoundEngine.Rtpc["SoundLevel"], AkSoundEngine.Rtpc["MusicLevel"]));

            // A pause that was on when focus went stays on when it comes back.
            Time.timeScale = 0;
            Engine.SetFocus(false);
            Engine.SetFocus(true);
            Assert.Equal(0f, Time.timeScale);
            World.NoExceptions();
        }
    }
}
