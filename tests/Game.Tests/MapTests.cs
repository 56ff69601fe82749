/*
 * Checks the chapter map as a player meets it. Each test calls World.ToMap with an edit of the
 * save, so the state earlier play would have left (comics seen, levels done, expert done, a cheat)
 * is in place before the map builds. The tests then click map, node and comics buttons and assert
 * on what shows: node states, bubble texts, the chosen chapter, posted sound events, loaded banks
 * and the scene reached. Done and Seen write save flags, while State and Bubbles turn what the map
 * and comics show into strings so whole rows compare at once. Every test calls World.NoExceptions
 * to catch errors logged along the way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ContactZoo;
using ContactZoo.Chapter;
using ContactZoo.Configs;
using ContactZoo.Characters;
using ContactZoo.Controllers;
using ContactZoo.Level;
using ContactZoo.Menu;
using ContactZoo.Saving;
using ContactZoo.UI;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.LevelWorld;

namespace Game.Tests
{
    public class MapTests
    {
        /// <summary>
        /// Sets the expert flag outright, so a call without `expert` also clears an earlier expert
        /// mark. The progress test shows a done level reading as NodeSilver and one also
        /// expert-done reading as NodeGold.
        /// </summary>
        private static void Done(GameSave save, string id, bool expert = false)
        {
            Level(save, id).IsDone = true;
            Level(save, id).IsExpertDone = expert;
        }

        /// <summary>
        /// Marks a chapter's begin comics as shown so the map opens without playing them; tests
        /// that leave this out see the comics play.
        /// </summary>
        private static void Seen(GameSave save, string chapter) => save.Progress[chapter].IsBeginComicsShown = true;

        /// <summary>"open" when the node's play button shows, else its icon: locked, silver, gold.</summary>
        private static string State(string levelId) =>
            World.Get<Button>(Node(levelId), "_playButton").gameObject.activeSelf ? "open" : World.Get<Image>(Node(levelId), "_icon").sprite.name;

        /// <summary>
        /// Both are looked up again on every read, so after a scene reload they find the new
        /// scene's controllers.
        /// </summary>
        private static ChapterController Map => World.Find<ChapterController>();
        private static ComicsController Comics => World.Find<ComicsController>();

        /// <summary>The texts of the bubbles shown on the top page.</summary>
        private static string[] Bubbles() =>
            World.Get<ComicsPageObject>(Comics, "_currentPage").GetComponentsInChildren<ComicsBubbleObject>().Select(b => b.Text.text).ToArray();

        /// <summary>
        /// With an untouched save, ToMap lands on a first visit: only the tutorial node is open,
        /// and the begin comics play. The first page shows one bubble, the first click adds a
        /// second, the next turns to a page with one bubble, and the third click ends the comics.
        /// </summary>
        [Fact]
        public void J12_FirstVisit_ShowsTheBeginComicsBubbleByBubble_ThenTheFirstLevel()
        {
            World.ToMap();

            // Saved reads the save from disk, so this checks the comics' flag was already written
            // out when they opened, not only set in memory.
            Assert.True(Saved().Progress["chapter1"].IsBeginComicsShown);
            Assert.Equal(new[] { "open", "NodeLocked", "NodeLocked" }, new[] { State(Tutorial), State(Level1), State(Bonus) });
            Assert.Equal("NodeLocked", State("chapter2_tutorial"));
            Assert.True(World.Find<ChapterUIManager>() != null);
            Assert.Contains("Play_CutSceneMusic", AkSoundEngine.PostedEvents);
            Assert.Equal(new[] { "A little contact zoo has opened in Australia." }, Bubbles());

            Comics.OnPointerClick(null);
            Assert.Equal(new[] { "A little contact zoo has opened in Australia.", "The keeper waits for the first visitors." }, Bubbles());
            Comics.OnPointerClick(null);
            Assert.Equal(new[] { "Let's make every visitor happy!" }, Bubbles());
            Comics.OnPointerClick(null);

            // The chapter's first level starts by itself after its begin comics.
            Assert.Equal(Tutorial, GameSettings.CurrentLevel.ID);
            // Only the next scene index is checked here; the load into scene 3, the level scene,
            // is not run.
            Assert.Equal(3, GameSettings.SceneLoadManager.NextSceneIndex);
            World.NoExceptions();
        }

        [Fact]
        public void J12_Progress_UnlocksLevelsAndTheNextChapter_EndComicsOnceAllIsDone_ButtonsReplayThem()
        {
            // Chapter 1 done (tutorial silver, level 1 gold, bonus left): chapter 2 opens and is
            // chosen; its begin comics come once, can be skipped, and its button replays them.
            GameSave save = World.ToMap(s => { Seen(s, "chapter1"); Done(s, Tutorial); Done(s, Level1, true); });
            Assert.Equal("chapter2", GameSettings.CurrentChapter.ID);
            Assert.Equal(new[] { "NodeSilver", "NodeGold", "open", "open" }, new[] { State(Tutorial), State(Level1), State(Bonus), State("chapter2_tutorial") });
            Assert.Equal("NodeBaseGold", World.Get<Image>(Node(Level1), "_baseImage").sprite.name);
            Assert.True(save.Progress["chapter2"].IsBeginComicsShown);
            Assert.Equal(new[] { "Welcome to Brazil, the zoo's new home." }, Bubbles());
            // Skipping closes the comics, so no ChapterUIManager remains, and the menu music is
            // the last event posted.
            World.Click(World.Get<Button>(Comics, "_skipButton"));
            Assert.Null(World.Find<ChapterUIManager>());
            Assert.Equal("Play_MenuMusic", AkSoundEngine.PostedEvents.Last());
            // Chapter 2's end comics aren't earned yet, so their replay button stays hidden while
            // the begin comics button replays them.
            Assert.False(World.Get<Button>(Map, "_endComicsButton").gameObject.activeSelf);
            World.Click(World.Get<Button>(Map, "_beginComicsButton"));
            Assert.Equal(new[] { "Welcome to Brazil, the zoo's new home." }, Bubbles());
            World.Click(World.Get<Button>(Comics, "_skipButton"));
            Assert.Null(World.Find<ChapterUIManager>());

            // Chapter 2 played too (every level but the bonus ones done): back on the map, the end
            // comics come once, then the main menu.
            Done(save, "chapter2_tutorial");
            Done(save, "chapter2_level1");
            SaveManager.Instance.Save();
            World.Find<BackButton>().BackToMenu();
            World.RunToScene(1);
            World.Find<MainMenuController>().NewGameClick();
            World.RunToScene(4);
            Assert.Equal(new[] { "Brazil is won. Thank you for playing!" }, Bubbles());
            Assert.True(Saved().Progress["chapter2"].IsEndComicsShown);
            Comics.OnPointerClick(null);
            World.RunToScene(1);

            // Back on the map the end comics don't come again; a chapter's button replays them.
            World.Find<MainMenuController>().NewGameClick();
            World.RunToScene(4);
            Assert.Null(World.Find<ChapterUIManager>());
            // Slide(-1) moves the map back to chapter 1, whose end comics button replays
            // Australia's end comics; closing them keeps the player on the map, scene 4.
            World.Slide(-1);
            World.Click(World.Get<Button>(Map, "_endComicsButton"));
            Assert.Equal(new[] { "Australia loves its contact zoo. Next stop: Brazil!" }, Bubbles());
            Comics.OnPointerClick(null);
            Assert.Null(World.Find<ChapterUIManager>());
            Assert.Equal(4, SceneManager.GetActiveScene().buildIndex);
            World.NoExceptions();
        }

        /// <summary>
        /// Runs the map twice, once for each order of the tutorial's next nodes.
        /// </summary>
        [Fact]
        public void J12_ALevelAfterADoneAndAnUndoneLevel_IsOpenWhicheverTheMapMeetsFirst()
        {
            // The bonus follows both the done tutorial and the undone level 1, in either order.
            foreach (bool doneFirst in new[] { true, false })
            {
                World.ToMap(s =>
                {
                    Seen(s, "chapter1");
                    Done(s, Tutorial);
                    // Engine.SetField replaces the tutorial node's private _nextNodes before the
                    // map builds. It puts level 1's first next node, which the assertions read as
                    // the bonus, either before or after level 1 itself.
                    ChapterNode[] nodes = GameSettings.ChaptersList.CurrentChapters[0].ChapterObject.GetComponentsInChildren<ChapterNode>(true);
                    ChapterNode tutorial = nodes.Single(n => n.LevelConfig.ID == Tutorial), level1 = nodes.Single(n => n.LevelConfig.ID == Level1);
                    Engine.SetField(tutorial, "_nextNodes",
                        doneFirst ? new[] { level1.NextNodes[0], level1 } : new[] { level1, level1.NextNodes[0] });
                });
                Assert.Equal(new[] { "open", "open" }, new[] { State(Level1), State(Bonus) });
                // Besides its play button, the bonus node's base image must also be plain white in
                // both orders.
                Assert.Equal(Color.white, World.Get<Image>(Node(Bonus), "_baseImage").color);
            }
            World.NoExceptions();
        }

        [Fact]
        public void J12_WithTheLevelsCheat_TheBeginComicsButtonPlaysThemAndTheyClose()
        {
            // The cheat leaves the begin comics unshown; their button plays them, and they close at the end.
            World.ToMap(s => GameSettings.IsLevelsCheat = true);
            Assert.Null(World.Find<ChapterUIManager>());
            World.Click(World.Get<Button>(Map, "_beginComicsButton"));
            Assert.Equal(new[] { "A little contact zoo has opened in Australia." }, Bubbles());
            World.Click(World.Get<Button>(Comics, "_skipButton"));
            Assert.Null(World.Find<ChapterUIManager>());
            World.NoExceptions();
        }

        [Fact]
        public void J13_SliderButtons_BrowseTheChapters()
        {
            World.ToMap(s => Seen(s, "chapter1"));
            TextMeshProUGUI name = World.Get<TextMeshProUGUI>(Map, "_chapterNameText");
            Assert.Equal("Australia", name.text);
            // On the first chapter the left slider button is hidden.
            Assert.False(World.Get<Button>(World.Find<ChapterSlider>(), "_leftButton").gameObject.activeSelf);

            World.Slide(1);
            Assert.Equal("chapter2", GameSettings.CurrentChapter.ID);
            Assert.Equal("Brazil", name.text);
            // One slide right puts the scroll view at its far end, 1, and hides the right button.
            Assert.Equal(1f, World.Find<ScrollRect>().horizontalNormalizedPosition);
            Assert.False(World.Get<Button>(World.Find<ChapterSlider>(), "_rightButton").gameObject.activeSelf);
            // Chapter 2 is still locked, so its comics can't be replayed yet.
            Assert.False(World.Get<Button>(Map, "_beginComicsButton").gameObject.activeSelf);

            World.Slide(-1);
            Assert.Equal("chapter1", GameSettings.CurrentChapter.ID);
            Assert.Equal("Australia", name.text);
            Assert.True(World.Get<Button>(Map, "_beginComicsButton").gameObject.activeSelf);
            World.NoExceptions();
        }

        [Fact]
        public void J14_PlayButton_StartsThatLevel()
        {
            World.ToMap(s => { Seen(s, "chapter1"); Done(s, Tutorial); });
            // Clicking play picks the level and loads the three gameplay banks at once. The menu
            // music stop and the menu bank unload are checked only after scene 3 is reached.
            World.Click(World.Get<Button>(Node(Level1), "_playButton"));

            Assert.Equal(Level1, GameSettings.CurrentLevel.ID);
            Assert.Contains("MusicGameplay", AkSoundEngine.LoadedBanks);
            Assert.Contains("GameplaySounds", AkSoundEngine.LoadedBanks);
            Assert.Contains("MinigameSounds", AkSoundEngine.LoadedBanks);
            World.RunToScene(3);
            Assert.Equal(Level1, World.Find<BaseLevelController>().Config.ID);
            Assert.Contains("Stop_MenuMusic", AkSoundEngine.PostedEvents);
            Assert.DoesNotContain("MusicMenu", AkSoundEngine.LoadedBanks);
            World.NoExceptions();
        }

        [Fact]
        public void J15_ADoneLevel_ShowsItsResults_AndReplays()
        {
            World.ToMap(s =>
            {
                Seen(s, "chapter1");
                LevelSave t = Level(s, Tutorial);
                (t.IsDone, t.Score, t.CustomersLeft, t.CustomersWait, t.MoneyForPassing, t.MoneyForCombo, t.BonusMoney) = (true, 420, 2, 4, 100, 20, 5);
                t.CustomersServed[CustomerMood.PERFECT] = 3;
                t.CustomersServed[CustomerMood.BAD] = 1;
                Level(s, Level1).IsDone = true;
            });
            ChapterObject node = Node(Tutorial);
            // Hovering leaves the play button fully transparent, yet clicking it still opens the
            // level's results rather than starting the level.
            node.OnPointerEnter(null);
            Assert.Equal(0f, World.Get<Button>(node, "_playButton").image.color.a);
            World.Click(World.Get<Button>(node, "_playButton"));

            LevelResultsPanel results = World.Find<LevelResultsPanel>();
            ILevelConfig level = World.Get<ChapterNode>(node, "_nodeParent").LevelConfig;
            ScoreSlider slider = World.Get<ScoreSlider>(results, "_scoreSlider");
            // The slider shows the saved score, 420, beside the level config's silver and gold
            // goals.
            Assert.Equal(new[] { "420", level.ScoreToPassLevel.ToString(), level.ScoreToPassExpertLevel.ToString() },
                new[] { World.Text(slider, "_scoreText"), World.Text(slider, "_silverGoalText"), World.Text(slider, "_goldGoalText") });
            // The counters read 1 for the BAD count and 3 for the PERFECT count at the ends, with
            // 0 for the two unset moods between them.
            Assert.Equal(new[] { "1", "0", "0", "3" }, World.Get<List<EmotionCounter>>(results, "_emotionCounters").Select(c => World.Text(c, "_scoreText")));
            // The total is the sum of the three money lines: 100 + 20 + 5 = 125.
            Assert.Equal(new[] { "2", "4", "100", "20", "5", "125" }, new[] { World.Text(World.Get<ScoreCounter>(results, "_leaveCounter"), "_scoreText"),
                World.Text(World.Get<ScoreCounter>(results, "_awaitersCounter"), "_scoreText"), World.Text(results, "_moneyForLevelText"),
                World.Text(results, "_moneyForComboText"), World.Text(results, "_bonusMoneyText"), World.Text(results, "_totalMoneyText") });

            World.Click(World.Get<Button>(results, "_closeButton"));
            Assert.Null(World.Find<LevelResultsPanel>());
            // A done level that served none counts none.
            Node(Level1).OnPointerEnter(null);
            World.Click(World.Get<Button>(Node(Level1), "_playButton"));
            // The counters are read through the panel found for the tutorial, and all show 0 for a
            // level with no served customers recorded.
            Assert.All(World.Get<List<EmotionCounter>>(results, "_emotionCounters"), c => Assert.Equal("0", World.Text(c, "_scoreText")));
            World.Click(World.Get<Button>(results, "_closeButton"));
            World.Click(World.Get<Button>(node, "_playButton"));
            // Replay starts the tutorial from its results. PlaySceneController appears before
            // scene 3 finishes, and errors are checked at that point too.
            World.Click(World.Get<Button>(World.Find<LevelResultsPanel>(), "_replayButton"));
            Assert.Equal(Tutorial, GameSettings.CurrentLevel.ID);
            Assert.Contains("MusicGameplay", AkSoundEngine.LoadedBanks);
            Assert.True(Engine.RunUntil(() => World.Find<PlaySceneController>() != null, 30));
            World.NoExceptions();
            World.RunToScene(3);
            Assert.Contains("GameplaySounds", AkSoundEngine.LoadedBanks);
            Assert.DoesNotContain("MusicMenu", AkSoundEngine.LoadedBanks);
        }

        [Fact]
        public void J16_BackButton_ReturnsToTheMainMenu()
        {
            World.ToMap(s => Seen(s, "chapter1"));
            // BackToMenu leads from the map to scene 1, where the main menu controller must be
            // found.
            World.Find<BackButton>().BackToMenu();
            World.RunToScene(1);
            Assert.True(World.Find<MainMenuController>() != null);
            World.NoExceptions();
        }
    }
}
