using System;
using System.Collections.Generic;
using System.Linq;
using ContactZoo;
using ContactZoo.Chapter;
using ContactZoo.Characters;
using ContactZoo.Controllers;
using ContactZoo.Level;
using ContactZoo.Menu;
using ContactZoo.Minigames;
using ContactZoo.Saving;
using ContactZoo.Tutorial;
using ContactZoo.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.LevelWorld;
using Object = UnityEngine.Object;
using States = ContactZoo.Characters.CustomerController.States;

namespace Game.Tests
{
    /// <summary>J27 the tutorial and J28 the bonus level of chapter 1, played from the map.</summary>
    public class TutorialBonusTests
    {
        /// <summary>The finish panel's continue leads back to the map.</summary>
        private static void ContinueToMap()
        {
            FinishPanel finish = Get<FinishPanel>(UI, "_finishPanel");
            Assert.True(Engine.RunUntil(() => finish.gameObject.activeSelf, 10));
            World.Click(finish.ContinueButton);
            World.RunToScene(4);
        }

        [Fact]
        public void J27_Tutorial_AfterTheBeginComics_StepsInOrder_KeeperLimited_NoMoodOrTimerUntilTheLast_SavedDone()
        {
            World.ToMap();
            ComicsController comics = World.Find<ComicsController>();
            for (int i = 0; i < 3; i++) comics.OnPointerClick(null);
            World.RunToScene(3);
            TutorialLevelController level = World.Find<TutorialLevelController>();
            TutorialController tutorial = Get<TutorialController>(level, "_tutorialController");
            TutorialStep[] steps = Get<TutorialStep[]>(tutorial, "_steps");
            LevelUIManager ui = UI;
            GameTimeSlider timer = ui.TimeSlider;
            var shown = new List<int>();
            var moods = new Dictionary<CustomerController, float>();
            // Each frame: the step shown; before the last one, no mood falls and the timer stands.
            void Track()
            {
                if (shown.LastOrDefault(-1) != tutorial.CurrentStep && steps[tutorial.CurrentStep].gameObject.activeSelf) shown.Add(tutorial.CurrentStep);
                if (tutorial.IsTutorialComplete) return;
                Assert.Equal(1, timer.CurrentTime);
                foreach (CustomerController x in level.Customers)
                {
                    float mood = Mood(x);
                    Assert.True(mood >= moods.GetValueOrDefault(x, mood));
                    moods[x] = mood;
                }
            }
            bool Until(Func<bool> done, float seconds = 30) => Engine.RunUntil(() => { Track(); return done(); }, seconds);
            void Touch(int step)
            {
                Assert.True(Until(() => steps[step].gameObject.activeSelf));
                Assert.Equal(0, Time.timeScale);
                ((TouchableTutorialStep)steps[step]).OnPointerClick(null);
                Assert.False(steps[step].gameObject.activeSelf);
                Assert.Equal(1, Time.timeScale);
            }
            MainStationPoint feeding = Station(7), weight = Station(6);
            TablePoint table = (TablePoint)level.TablePoint;
            PlayerController keeper() => level.Player;

            // No shop: the game starts by itself and the welcome stops it until touched.
            Touch(0);
            Assert.True(Until(() => keeper().IsReady));
            CustomerController a = Seated("Boy", Track);
            Click(feeding);
            Assert.False(keeper().IsObjectInQueue(feeding));

            // The first visitor dragged to his station, the keeper sent there, but nowhere else.
            Drag(a, feeding);
            Assert.True(Until(() => steps[2].gameObject.activeSelf));
            Click(weight);
            Click(table);
            Assert.False(keeper().IsObjectInQueue(weight) || keeper().IsObjectInQueue(table));
            Click(feeding);
            Assert.False(steps[2].gameObject.activeSelf);

            // His service brings the second; he goes to the same station, then to the next one.
            CustomerController b = Seated("Man", Track);
            Drag(b, feeding);
            Assert.True(Until(() => b.CurrentState == States.Await && steps[5].gameObject.activeSelf));
            Drag(b, weight);
            Click(weight);
            Assert.True(Until(() => b.CurrentState == States.Service && !b.IsService));
            Finish(weight, CompleteStates.GOOD);
            Touch(6);

            // The third, a man too, is the third in a row at the feeding: a combo.
            CustomerController c = Seated("Boy", Track);
            Drag(c, feeding);
            Click(feeding);
            Touch(8);
            Assert.True(Until(() => steps[9].gameObject.activeSelf));
            Assert.Equal(3, level.Customers.Count(x => x.CurrentWishType == WishType.MONEY));
            Click(table);
            Assert.False(steps[9].gameObject.activeSelf);

            // The first checkout ends the guide: moods fall, the timer runs.
            Touch(10);
            Assert.Equal(new[] { 0, 1, 2, 4, 5, 6, 7, 8, 9, 10 }, shown);
            float left = c.MoodTimeLeft;
            Engine.RunSeconds(1);
            Assert.True(c.MoodTimeLeft < left);
            Assert.Equal(level.Config.LevelTime - 1, timer.CurrentTime, 1);

            // Played on until the timer is over and everyone has left: saved done.
            Assert.True(PlayUntil(() => ui.VictoryEffect.gameObject.activeSelf, 200));
            LevelSave saved = Level(World.SavedData().CurrentProfile.CurrentSave, Tutorial);
            Assert.True(saved.IsDone);
            Assert.Equal(level.StatisticManager.Score, saved.Score);
            ContinueToMap();
            Assert.Equal(saved.IsExpertDone ? "NodeGold" : "NodeSilver", Get<Image>(Node(Tutorial), "_icon").sprite.name);
            Assert.True(Get<Button>(Node(Level1), "_playButton").gameObject.activeSelf);
            World.NoExceptions();
        }

        [Fact]
        public void J28_Bonus_StartsByItself_VisitorsQueueAtTheBonusPoint_PlayItsMinigame_ScoreByTheBonusRule_SavedAsBonus()
        {
            // Chapter 1's levels done, chapter 2 open: back to chapter 1, its bonus node.
            World.ToMap(s =>
            {
                s.Progress["chapter1"].IsBeginComicsShown = s.Progress["chapter2"].IsBeginComicsShown = true;
                Level(s, Tutorial).IsDone = Level(s, Level1).IsDone = true;
            });
            World.Slide(-1);
            World.Click(Get<Button>(Node(Bonus), "_playButton"));
            World.RunToScene(3);
            BonusLevelController level = World.Find<BonusLevelController>();
            BonusPoint point = (BonusPoint)level.BonusPoint;
            LevelUIManager ui = UI;

            // No shop: the keeper takes the bonus point; visitors come and queue there, three at
            // most, each two cells left of and one up from the one before.
            Assert.True(Engine.RunUntil(() => level.Player != null && level.Player.IsReady, 30));
            Assert.Same(level.Player, point.Player);
            Assert.True(Engine.RunUntil(() => level.Player.CurrentPoint == (ILevelPoint)point, 1));
            List<ICharacter> queue = Get<List<ICharacter>>(point, "_customersQueue");
            var first = (CustomerController)queue[0];
            Assert.True(Engine.RunUntil(() => first.CurrentState == States.Service, 30));
            WeightPanel panel = Get<WeightPanel>(point, "_minigamePanel");
            // Its minigame opens, on this first visit with its help, which stops the game until closed.
            HelpPanel help = Get<HelpPanel>(panel, "_helpPanel");
            Assert.Equal((true, 0f), (help.gameObject.activeSelf, Time.timeScale));
            World.Click(Get<Button>(help, "_closeButton"));
            Assert.True(Engine.RunUntil(() => queue.Count == 3 && ((CustomerController)queue[2]).CurrentState == States.Queue, 30));
            Vector3 head = Get<Transform>(point.LevelObject, "_standPosition").position;
            Assert.All(Enumerable.Range(0, 3), i => Assert.True(Vector2.Distance(head + new Vector3(-i, 0.5f * i), ((Component)queue[i]).transform.position) < 0.01f));
            Engine.RunSeconds(5);
            Assert.Equal(3, level.Customers.Count);

            // The head plays the weight game: a good round makes a medium visitor good, 75 points;
            // a bad one makes the next bad, 50 points. Clicks hurry the service.
            Assert.Equal(CustomerMood.MEDIUM, first.CurrentMood);
            StopNeedle(panel, v => Math.Abs(v) < 0.1f);
            Assert.True(Engine.RunUntil(() => first.IsService, 5));
            Click(point);
            Assert.True(Engine.RunUntil(() => first.CurrentState == States.Leaving, 2));
            Assert.Equal((CustomerMood.GOOD, 75), (first.CurrentMood, level.StatisticManager.Score));
            var second = (CustomerController)queue[0];
            Assert.True(Engine.RunUntil(() => second.CurrentState == States.Service, 10));
            StopNeedle(panel, v => Math.Abs(v) > 0.9f);
            Assert.True(Engine.RunUntil(() => second.CurrentState == States.Leaving, 5));
            Assert.Equal((CustomerMood.BAD, 125), (second.CurrentMood, level.StatisticManager.Score));

            // Played on until the timer is over and the last visitor has left, a lone one hurried so
            // that the queue runs empty, each served at the stand: saved as a bonus level.
            float timerEnd = 0;
            Assert.True(Engine.RunUntil(() =>
            {
                if (timerEnd == 0 && ui.IsTimerEnd) timerEnd = Time.time;
                if (point.Customer is CustomerController served && served.CurrentState == States.Service) Assert.True(Vector2.Distance(head, served.transform.position) < 0.01f);
                if (queue.Count == 1 && point.Customer is CustomerController lone && lone.IsService) Click(point);
                if (point.Customer is CustomerController c && c.CurrentState == States.Service && !c.IsService && Math.Abs(Get<Slider>(panel, "_slider").value) < 0.1f)
                    Click(Get<Button>(panel, "_wombatButton"));
                return ui.VictoryEffect.gameObject.activeSelf;
            }, 120));
            Assert.True(timerEnd > 0 && level.Customers.Count == 0);
            LevelSave saved = Level(World.SavedData().CurrentProfile.CurrentSave, Bonus);
            Assert.Equal((true, true, level.StatisticManager.Score), (saved.IsBonus, saved.IsDone, saved.Score));
            ContinueToMap();
            Assert.Equal(saved.IsExpertDone ? "NodeGoldAnimal" : "NodeSilverAnimal", Get<Image>(Node(Bonus), "_icon").sprite.name);
            World.NoExceptions();
        }
    }
}
