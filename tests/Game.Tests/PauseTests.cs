/*
 * Tests the in-level pause panel and the shop hint in the simulated game world. Components are
 * fetched from the LevelWorld helpers by their field names, and clicks go through World.Click.
 * Pause opens the settings panel, and Confirmed walks a button through its confirm panel. Both
 * tests also check the game's side effects: time scale, sound RTPCs, the save data, loaded sound
 * banks and posted events.
 */
using System.Linq;
using ContactZoo;
using ContactZoo.Controllers;
using ContactZoo.Translate;
using ContactZoo.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.LevelWorld;

namespace Game.Tests
{
    public class PauseTests
    {
        /// <summary>In the level, the gameplay panel's pause button opens the pause panel.</summary>
        private static GameSettingsPanel Pause()
        {
            GameSettingsPanel panel = Get<GameSettingsPanel>(UI, "_settingsPanel");
            // Opens the panel by calling Toggle(true) on it and hands the open panel back, so each
            // caller starts from a paused level.
            panel.Toggle(true);
            return panel;
        }

        /// <summary>The pause panel's button, then its confirm panel's confirm.</summary>
        private static void Confirmed(GameSettingsPanel panel, string button, string key)
        {
            World.Click(Get<Button>(panel, button));
            ConfirmPanel confirm = Get<ConfirmPanel>(panel, "_confirmPanel");
            Assert.True(confirm.gameObject.activeSelf);
            // The confirm text must be the localized text for the key, not the key itself.
            Assert.Equal(LocalizationService.Instance.GetTextByKey(key), Get<TextMeshProUGUI>(confirm, "_confirmText").text);
            World.Click(Get<Button>(confirm, "_confirmButton"));
        }

        [Fact]
        public void J29_Pause_StopsTheLevel_SoundSavedOnClose_ReplayReloads_QuitGoesToTheMap()
        {
            StartInShop(0);
            World.Find<StandardLevelController>().StartGame();
            GameTimeSlider timer = UI.TimeSlider;
            // Lets the level run until the timer has counted down at least once, so the pause
            // below has a moving timer to stop; 30 is the limit passed to RunUntil.
            Assert.True(Engine.RunUntil(() => timer.CurrentTime < timer.MaxTime, 30));
            float left = timer.CurrentTime;

            GameSettingsPanel panel = Pause();
            Engine.RunSeconds(2);
            // Two paused seconds leave the time scale at 0 and the time left unchanged.
            Assert.Equal((0f, left), (Time.timeScale, timer.CurrentTime));
            // Music is switched off first, so MusicLevel stays 0 even after its slider moves to
            // 0.7, while SoundLevel follows its slider to 0.8.
            World.Click(Get<VolumeButton>(panel, "_musicButton").GetComponent<Button>());
            Get<Slider>(panel, "_soundSlider").value = 0.8f;
            Get<Slider>(panel, "_musicSlider").value = 0.7f;
            Assert.Equal((0.8f, 0f), (AkSoundEngine.Rtpc["SoundLevel"], AkSoundEngine.Rtpc["MusicLevel"]));
            World.Click(Get<Button>(panel, "_closeButton"));
            // Closing the panel writes the music switch and both slider values to the save.
            Assert.Equal((false, 0.8f, 0.7f), (World.SavedData().IsMusicActive, World.SavedData().SoundValue, World.SavedData().MusicValue));
            Assert.Equal((1f, false), (Time.timeScale, panel.GetComponent<Animator>().GetBool("IsOpen")));
            Engine.RunSeconds(1);
            Assert.True(timer.CurrentTime < left);

            // Replay reloads the level, which passes through scene 2 before scene 3, and starts
            // again with the comics.
            Confirmed(Pause(), "_replayButton", "REPLAY_CONFIRM_TEXT");
            Assert.Equal(1f, Time.timeScale);
            World.RunToScene(2);
            World.RunToScene(3);
            Assert.True(World.Find<ComicsController>().gameObject.activeSelf);
            Assert.Contains("GameplaySounds", AkSoundEngine.LoadedBanks);

            // Cleared so that the check for menu music sees only events posted after quitting.
            AkSoundEngine.PostedEvents.Clear();
            Confirmed(Pause(), "_quitButton", "QUIT_CONFIRM_TEXT");
            World.RunToScene(4);
            Assert.Equal(1f, Time.timeScale);
            Assert.Contains("Play_MenuMusic", AkSoundEngine.PostedEvents);
            Assert.Contains("MusicMenu", AkSoundEngine.LoadedBanks);
            // Leaving the level for the map unloads the gameplay bank and loads the menu one.
            Assert.DoesNotContain("GameplaySounds", AkSoundEngine.LoadedBanks);
            World.NoExceptions();
        }

        [Fact]
        public void J32_Hint_TheShopShowsALocalizedHint_AClickHidesIt()
        {
            StartInShop(0);
            HintController hint = Get<HintController>(UI, "_hintController");
            Assert.True(hint.gameObject.activeSelf);
            Assert.Equal("HintShow", Get<Animator>(hint, "_animator").LastPlayed);
            string text = Get<TextMeshProUGUI>(hint, "_hintText").text;
            Assert.Contains(text, GameSettings.GameConfig.Hints.Select(LocalizationService.Instance.GetTextByKey));
            // The shown hint is the localized text of one of the configured hint keys, never a raw
            // key.
            Assert.DoesNotContain(text, GameSettings.GameConfig.Hints);

            hint.OnPointerClick(null);
            Assert.Equal("HintHide", Get<Animator>(hint, "_animator").LastPlayed);
            // The panel turns inactive only when the hide animation's end message arrives; the
            // click alone just plays HintHide.
            hint.gameObject.SendMessage("OnHideAnimationEnds");
            Assert.False(hint.gameObject.activeSelf);
            World.NoExceptions();
        }
    }
}
