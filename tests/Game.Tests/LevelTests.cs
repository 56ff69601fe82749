using System.Collections.Generic;
using System.Linq;
using ContactZoo;
using ContactZoo.Characters;
using ContactZoo.Configs;
using ContactZoo.Controllers;
using ContactZoo.Level;
using ContactZoo.Minigames;
using ContactZoo.Chapter;
using ContactZoo.Pathfinding;
using ContactZoo.Saving;
using ContactZoo.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.LevelWorld;
using States = ContactZoo.Characters.CustomerController.States;

namespace Game.Tests
{
    public class LevelTests
    {
        private static bool Walkable(Vector3 p) =>
            GridBase.Instance.GetNode(Mathf.RoundToInt((p.x + 12.25f) / 0.5f), Mathf.RoundToInt((p.y + 4.75f) / 0.5f)).IsWalkable;

        /// <summary>Runs until `done`, with every place the keeper passes on a walkable node.</summary>
        private static void KeeperWalks(System.Func<bool> done)
        {
            PlayerController keeper = World.Find<PlayerController>();
            Assert.True(Engine.RunUntil(() => { Assert.True(Walkable(keeper.transform.position)); return done(); }, 30));
        }

        /// <summary>Sends the keeper to the customer's station and waits until the service (or its minigame) begins.</summary>
        private static MainStationPoint SendKeeper(CustomerController c)
        {
            MainStationPoint station = (MainStationPoint)c.CurrentLevelPoint;
            Click(station);
            KeeperWalks(() => c.CurrentState == States.Service);
            Assert.True(At(station.StationObject.PlayerStandPosition, World.Find<PlayerController>()));
            return station;
        }

        [Fact]
        public void J21_PlayALevel_SitOrWait_DragToTheWish_KeeperServes_Swap_Checkout_MoodLeaves()
        {
            StandardLevelController level = Play();
            PlayerController keeper = level.Player;
            TablePoint table = (TablePoint)level.TablePoint;
            Assert.Same(keeper, table.Player);
            Assert.True(At(table.TableObject.PlayerStandPosition, keeper));
            Assert.False(Walkable(table.transform.position));

            // The first man and woman take the two chairs and show their first wishes.
            CustomerController man = Seated("Man"), woman = Seated("Woman");
            Assert.IsType<ChairPoint>(man.CurrentLevelPoint);
            Image wish = Get<Image>(man.UI, "_wishImage");
            Assert.True(wish.enabled);
            Assert.Equal(Station(7).StationConfig.Icon, wish.sprite);
            float mood = Mood(man);
            Engine.RunSeconds(1);
            Assert.InRange(mood - Mood(man), 0.99f, 1.01f);

            // Dragged, his ghost follows the mouse; dropped on another station, he stays. Dropped
            // on his wish, he is taken.
            GhostController ghost = Get<GhostController>(man, "_ghost");
            var pointer = new UnityEngine.EventSystems.PointerEventData(null);
            man.OnBeginDrag(pointer);
            Assert.Equal("ManGhost", ghost.GetComponent<SpriteRenderer>().sprite.name);
            Input.mousePosition = Camera.main.WorldToScreenPoint(Station(4).transform.position);
            man.OnDrag(pointer);
            Assert.True(At(Station(4).transform, ghost));
            Station(4).OnDrop(pointer);
            man.OnEndDrag(pointer);
            Assert.False(ghost.gameObject.activeSelf);
            Engine.RunSeconds(0.2f);
            Assert.Null(Station(4).Customer);
            Assert.Equal(States.Sit, man.CurrentState);
            Drag(man, Station(7));
            Assert.Same(man, Station(7).Customer);
            Assert.Equal(States.WaitService, man.CurrentState);

            // A click sends the keeper; he serves 2.7 s (3 s less the man's 10 %), a click hurries it by 1 s.
            SendKeeper(man);
            float start = Time.time;
            Click(Station(7));
            Assert.True(Engine.RunUntil(() => man.CurrentState != States.Service, 10));
            Assert.InRange(Time.time - start, 1.65f, 1.75f);
            Assert.Equal(States.Await, man.CurrentState);

            // His next station lies behind two others: the keeper's path goes around them. A bad
            // minigame lowers his mood.
            Assert.False(Walkable(Station(6).transform.position));
            Drag(man, Station(5));
            SendKeeper(man);
            mood = Mood(man);
            Finish(Station(5), CompleteStates.BAD);
            Assert.True(Engine.RunUntil(() => man.CurrentState != States.Service, 10));
            Assert.True(Mood(man) < mood - 10);

            // A good one raises the woman's.
            Drag(woman, Station(4));
            SendKeeper(woman);
            mood = Mood(woman);
            Finish(Station(4), CompleteStates.GOOD);
            Assert.True(Engine.RunUntil(() => woman.CurrentState != States.Service, 10));
            Assert.True(Mood(woman) > mood);
            Drag(woman, Station(6));
            Assert.True(PlayUntil(() => woman.CurrentState == States.Await, 60, CompleteStates.GOOD, true, woman));

            // Each wants the other's station: dragged onto hers, he swaps places with her, and the
            // keeper still there serves him.
            Assert.True(Get<Image>(man.UI, "_swapIcon").gameObject.activeSelf);
            Drag(man, Station(6));
            Assert.Same(man, Station(6).Customer);
            Assert.Same(woman, Station(5).Customer);
            Engine.RunSeconds(0.2f);
            Assert.Equal(new[] { States.Service, States.WaitService }, new[] { man.CurrentState, woman.CurrentState });

            // After his last station he queues at the table; the keeper, clicked there, takes the money.
            Assert.True(PlayUntil(() => man.CurrentWishType == WishType.MONEY, 120, CompleteStates.GOOD, true, man, woman));
            Assert.True(PlayUntil(() => man.CurrentState == States.Queue, 20, CompleteStates.GOOD, true, woman));
            int score = level.StatisticManager.Score, cash = AkSoundEngine.PostedEvents.Count(e => e == "Play_Cash");
            Click(table);
            Assert.True(PlayUntil(() => man.IsService, 30, CompleteStates.GOOD, true, woman));
            float coefficient = new[] { 0, 0.2f, 0.5f, 1 }[(int)man.CurrentMood];
            int expected = Mathf.FloorToInt(50 * 5 * (1 + coefficient) * (man.IsVip ? 2 : 1));
            // The checkout takes 4.5 s (5 s less the man's 10 %).
            start = Time.time;
            Assert.True(PlayUntil(() => man.CurrentState == States.Leaving, 10, CompleteStates.GOOD, true, woman));
            Assert.InRange(Time.time - start, 4.45f, 4.55f);
            Assert.Equal(score + expected, level.StatisticManager.Score);
            Assert.Equal(1, level.StatisticManager.CustomersCount.Values.Sum());
            Assert.Equal(cash + 1, AkSoundEngine.PostedEvents.Count(e => e == "Play_Cash"));

            // Meanwhile later visitors took the freed chairs, one found none, waited and left; the
            // saddest seated one leaves when its mood runs out, paying nothing.
            Assert.True(PlayUntil(() => woman.CurrentState == States.Leaving, 60, CompleteStates.GOOD, true, woman));
            Assert.True(level.StatisticManager.AwaitersCount > 0);
            Assert.Equal(level.StatisticManager.AwaitersCount, level.StatisticManager.LeaveCount);
            CustomerController sad = level.Customers.Where(c => c.CurrentState == States.Sit).OrderBy(Mood).First();
            score = level.StatisticManager.Score;
            Assert.True(Engine.RunUntil(() => sad.CurrentState == States.Leaving, 120));
            Assert.Equal(CustomerMood.BAD, sad.CurrentMood);
            Assert.True(Engine.RunUntil(() => sad == null, 20));
            Assert.Equal(score, level.StatisticManager.Score);
            World.NoExceptions();
        }

        [Fact]
        public void J21_AHiddenWish_TheKeeperFindsItOut_ARiseCountsEachMoodsOwnTime()
        {
            // Here every visitor's wish is hidden: the keeper, sent to one, finds it out in 3 s
            // less the man's 10 %.
            StandardLevelController level = Play(s => Engine.SetField(Resources.Load<LevelConfig>("Chapters/Chapter1/Levels/Level1"), "_customerNoWish", 1f));
            CustomerController man = Seated("Man");
            Assert.Equal(WishType.UNKNOWN, man.CurrentWishType);
            Click(man);
            Assert.True(Engine.RunUntil(() => level.Player.IsService, 30));
            float start = Time.time;
            Assert.True(Engine.RunUntil(() => !level.Player.IsService, 5));
            Assert.InRange(Time.time - start, 2.65f, 2.75f);
            Assert.Equal((WishType.STATION, man.CurrentStationWish.Icon), (man.CurrentWishType, Get<Image>(man.UI, "_wishImage").sprite));

            // From a full medium mood, a good mood's time and half a perfect one's make him perfect with that half.
            float Full(CustomerMood m) => level.GetMoodTime(m, man.IsVip);
            while (man.CurrentMood > CustomerMood.MEDIUM) man.DecreaseMoodTime(man.MoodTimeLeft);
            man.IncreaseMoodTime(Full(CustomerMood.MEDIUM) - man.MoodTimeLeft + Full(CustomerMood.GOOD) + Full(CustomerMood.PERFECT) / 2);
            Assert.Equal(CustomerMood.PERFECT, man.CurrentMood);
            Assert.Equal(Full(CustomerMood.PERFECT) / 2, man.MoodTimeLeft, 3);
            World.NoExceptions();
        }

        [Fact]
        public void J21_AVisitorWaitingForTheTable_WhoseMoodRunsOut_LeavesThoughAPlaceFrees()
        {
            StandardLevelController level = Play();
            Assert.True(PlayUntil(() => level.Customers.Any(c => c.CurrentState == States.AwaitTableService), 300, CompleteStates.GOOD, false));
            CustomerController waiting = level.Customers.Single(c => c.CurrentState == States.AwaitTableService);
            while (waiting.CurrentState != States.Leaving) waiting.DecreaseMoodTime(waiting.MoodTimeLeft);
            CustomerController last = Get<List<ICharacter>>(level.TablePoint, "_customersQueue").Cast<CustomerController>().Last();
            while (last.CurrentState != States.Leaving) last.DecreaseMoodTime(last.MoodTimeLeft);
            Assert.True(Engine.RunUntil(() => waiting == null, 30));
            World.NoExceptions();
        }

        [Fact]
        public void J21_HardMode_TheLevelsHardModeVisitorsCome()
        {
            // The hard-mode pool (here the boy alone) is the one the level's time and score targets use.
            StandardLevelController level = Play(s =>
            {
                GameSettings.IsHardMode = true;
                Engine.SetField(Resources.Load<LevelConfig>("Chapters/Chapter1/Levels/Level1"), "_availableCustomersHardmode", new[] { Resources.Load<CustomerConfig>("Customers/Boy") });
            });
            Seated("Boy");
            Assert.All(level.Customers, c => Assert.Equal("Boy", c.Config.Name));
            World.NoExceptions();
        }

        [Fact]
        public void J22_LevelEnd_Victory_FinishPanelValues_RecordAndMoneySaved_ContinueToTheMapWithTheNextLevelOpen()
        {
            // An earlier try failed with 100 points and three combos (30 money, not paid then).
            StandardLevelController level = Play(s => { Level(s, Level1).Score = 100; Level(s, Level1).MoneyForCombo = 30; });
            LevelUIManager ui = UI;
            StatisticManager stats = level.StatisticManager;
            // Played well past the pass score, then badly, so that the last visitors leave soon
            // after the timer.
            Assert.True(PlayUntil(() => stats.Score >= level.Config.ScoreToPassLevel, 150));
            Assert.True(PlayUntil(() => ui.VictoryEffect.gameObject.activeSelf, 150, CompleteStates.BAD));
            Assert.True(ui.IsTimerEnd);
            Assert.Empty(level.Customers);
            Assert.True(Get<Animator>(level.Player, "_animator").GetBool("IsHappy"));
            Assert.Contains("Play_WinLevel", AkSoundEngine.PostedEvents);

            // Saved at once: the better record, and the money (for passing, the expert reward past
            // the expert score; for combos; for bonuses) less what the earlier record holds.
            bool expert = stats.Score >= level.Config.ScoreToPassExpertLevel;
            Assert.Equal(expert ? 200 : 150, stats.MoneyForLevel);
            GameSave saved = World.SavedData().CurrentProfile.CurrentSave;
            LevelSave record = Level(saved, Level1);
            Assert.Equal(new object[] { true, expert, stats.Score, stats.MoneyForLevel, stats.Combos * 10, 0, stats.LeaveCount, stats.AwaitersCount },
                new object[] { record.IsDone, record.IsExpertDone, record.Score, record.MoneyForPassing, record.MoneyForCombo, record.BonusMoney, record.CustomersLeft, record.CustomersWait });
            Assert.Equal(stats.CustomersCount.OrderBy(p => p.Key), record.CustomersServed.OrderBy(p => p.Key));
            Assert.Equal(stats.TotalMoney - 30, saved.PlayerSave.Money);

            // The victory closes after 3 s; the finish panel counts the score up and lists the rest.
            FinishPanel finish = Get<FinishPanel>(ui, "_finishPanel");
            Assert.True(Engine.RunUntil(() => finish.gameObject.activeSelf, 4));
            Assert.False(ui.VictoryEffect.gameObject.activeSelf);
            Assert.True(Engine.RunUntil(() => AkSoundEngine.PostedEvents.Last() == "Play_ScoreEnd", 3));
            Assert.Equal(stats.Score.ToString(), World.Text(Get<ScoreSlider>(finish, "_scoreSlider"), "_scoreText"));
            Assert.Equal(new[] { stats.MoneyForLevel, stats.Combos * 10, 0, stats.TotalMoney }.Select(m => m.ToString()),
                new[] { "_moneyForLevelText", "_moneyForComboText", "_bonusMoneyText", "_totalMoneyText" }.Select(f => World.Text(finish, f)));
            Assert.All(Get<List<EmotionCounter>>(finish, "_emotionCounters"), c => Assert.Equal(stats.CustomersCount[c.Mood].ToString(), World.Text(c, "_scoreText")));
            Assert.Equal(stats.LeaveCount.ToString(), World.Text(Get<ScoreCounter>(finish, "_leaveCounter"), "_scoreText"));
            Assert.Equal(stats.AwaitersCount.ToString(), World.Text(Get<ScoreCounter>(finish, "_awaitersCounter"), "_scoreText"));

            // Continue goes back to the map, where the level shows done and the next one is open.
            World.Click(finish.ContinueButton);
            World.RunToScene(4);
            Assert.True(Get<Button>(Node("chapter1_bonus"), "_playButton").gameObject.activeSelf);
            Assert.Equal(expert ? "NodeGold" : "NodeSilver", Get<Image>(Node(Level1), "_icon").sprite.name);
            World.NoExceptions();
        }

        [Fact]
        public void J22_VictoryClickedBeforeItFades_StopsTheFireworks()
        {
            Play();
            // As on a pass, the victory shows; the player clicks it at once.
            UI.VictoryEffect.gameObject.SetActive(true);
            Engine.Step();
            Click(UI.VictoryEffect);
            Assert.Equal("Stop_Fireworks", AkSoundEngine.PostedEvents.Last(e => e.EndsWith("_Fireworks")));
            World.NoExceptions();
        }

        [Fact]
        public void SaveLevelData_AFailedRunPaysNothing_AndKeepsABetterRecord_ReplayLoadsTheLevelAgain()
        {
            // An earlier try failed with 600 points.
            StandardLevelController level = Play(s => Level(s, Level1).Score = 600);
            LevelUIManager ui = UI;
            FinishPanel finish = Get<FinishPanel>(ui, "_finishPanel");
            // Played badly and nobody sent to the checkout: it ends with the finish panel at once,
            // and neither the money (combos were made) nor the lower score are saved.
            Assert.True(PlayUntil(() => finish.gameObject.activeSelf, 200, CompleteStates.BAD, false));
            StatisticManager stats = level.StatisticManager;
            Assert.True(stats.Score < level.Config.ScoreToPassLevel);
            Assert.True(stats.TotalMoney > 0);
            Assert.False(ui.VictoryEffect.gameObject.activeSelf);
            Assert.True(Engine.RunUntil(() => AkSoundEngine.PostedEvents.Last() == "Play_LoseLevel", 4));
            GameSave saved = World.SavedData().CurrentProfile.CurrentSave;
            Assert.Equal((false, 600, 0), (Level(saved, Level1).IsDone, Level(saved, Level1).Score, Level(saved, Level1).MoneyForCombo));
            Assert.Equal(0, saved.PlayerSave.Money);

            World.Click(Get<Button>(finish, "_replayButton"));
            Assert.True(Engine.RunUntil(() => World.Find<StandardLevelController>() is StandardLevelController l && l != level
                && UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex == 3, 10));
            Assert.Equal(Level1, World.Find<StandardLevelController>().Config.ID);
            Assert.True(World.Find<ComicsController>().gameObject.activeSelf);
            World.NoExceptions();
        }

        [Fact]
        public void J22_AFailedRunAboveTheRecord_IsNotTheBaselineOfLaterPayouts()
        {
            StandardLevelController level = Play();
            StatisticManager stats = level.StatisticManager;
            // One visitor checked out, then nobody: the run ends failed, above the empty record.
            Assert.True(PlayUntil(() => stats.Score > 0, 150, CompleteStates.GOOD, true, Seated("Man")));
            Assert.True(PlayUntil(() => Get<FinishPanel>(UI, "_finishPanel").gameObject.activeSelf, 200, CompleteStates.BAD, false));
            Assert.True(stats.Score < level.Config.ScoreToPassLevel && stats.TotalMoney > 0);
            GameSave saved = World.SavedData().CurrentProfile.CurrentSave;
            Assert.Equal((false, 0, 0, 0), (Level(saved, Level1).IsDone, Level(saved, Level1).Score, Level(saved, Level1).MoneyForCombo, saved.PlayerSave.Money));
            World.NoExceptions();
        }

        [Fact]
        public void MoodTime_ByMoodAndVip_LongerByTheKeepersMoodLevel_AsIsTheWaitForAChair_ScoreByMoodAndVip()
        {
            // The keeper's mood level 1 makes every wait 1 / 0.9 as long.
            StandardLevelController level = Play(s => s.PlayerSave.MoodLevel = 1);
            CustomerMood[] moods = { CustomerMood.BAD, CustomerMood.MEDIUM, CustomerMood.GOOD, CustomerMood.PERFECT };
            Assert.All(moods, m => Assert.Equal(GameSettings.GameConfig.GetMoodTime(m, true) / 0.9f, level.GetMoodTime(m, true), 3));

            // Each visitor starts with the full time of its mood.
            var seen = new List<CustomerController>();
            var starts = new List<(float left, float full)>();
            CustomerController waiting = null;
            Assert.True(Engine.RunUntil(() =>
            {
                foreach (CustomerController c in level.Customers.Except(seen).ToArray())
                {
                    seen.Add(c);
                    starts.Add((c.MoodTimeLeft, GameSettings.GameConfig.GetMoodTime(c.CurrentMood, c.IsVip) / 0.9f));
                }
                return (waiting = level.Customers.FirstOrDefault(c => c.CurrentState == States.WaitingChair)) != null;
            }, 60));
            Assert.All(starts, s => Assert.Equal(s.full, s.left, 3));
            // One who finds no chair gives up after 5 s / 0.9.
            float start = Time.time;
            Assert.True(Engine.RunUntil(() => waiting.CurrentState == States.Leaving, 10));
            Assert.Equal(5 / 0.9f, Time.time - start, 1);

            // A visitor's score: 50 a station, plus 0.2, 0.5 or 1 times that for a medium, good or
            // perfect mood, doubled for a VIP. (A mood bonus raises the mood, waiting lowers it.)
            CustomerController one = seen[0];
            Assert.Equal(0, one.CalculateScore(false));
            one.IncreaseMoodTime(100);
            var scores = new List<int> { one.CalculateScore(true) };
            for (int step = 0; step < 3; step++)
            {
                one.DecreaseMoodTime(one.MoodTimeLeft);
                scores.Add(one.CalculateScore(true));
            }
            int vip = one.IsVip ? 2 : 1;
            Assert.Equal(new[] { 100 * vip, 75 * vip, 60 * vip, 50 * vip }, scores);
            Assert.Equal(CustomerMood.BAD, one.CurrentMood);
            World.NoExceptions();
        }

        [Fact]
        public void Generation_NextVisitorAfter5sWithAChairFree_7sWithNone_OneVipInTheFirstFour_NoneAfterTheTimer()
        {
            StandardLevelController level = Play();
            LevelUIManager ui = UI;
            var spawned = new List<(CustomerController c, float t)>();
            var atDoor = new Dictionary<CustomerController, float>();
            float timerEnd = 0;
            Assert.True(Engine.RunUntil(() =>
            {
                foreach (CustomerController c in level.Customers.Except(spawned.Select(x => x.c)).ToArray()) spawned.Add((c, Time.time));
                foreach (CustomerController c in level.Customers.Where(c => !atDoor.ContainsKey(c) && Vector2.Distance(c.transform.position, level.EnterPoint.position) < 0.01f))
                    atDoor[c] = Time.time;
                if (timerEnd == 0 && ui.IsTimerEnd) timerEnd = Time.time;
                return timerEnd > 0 && Time.time > timerEnd + 10;
            }, 120));
            // The first comes at the start; the next once the one before reaches the door: 5 s
            // later while one chair is still free, 7 s later when none is.
            CustomerController first = spawned[0].c, second = spawned[1].c;
            Assert.Equal(5, spawned[1].t - atDoor[first], 1);
            Assert.Equal(7, spawned[2].t - atDoor[second], 1);
            Assert.All(spawned, x => Assert.True(x.t < timerEnd));
            // VIPs: one in this level; the chance grows by a quarter with each other visitor.
            Assert.Single(spawned, x => x.c.IsVip);
            Assert.Contains(spawned.Take(4), x => x.c.IsVip);
            World.NoExceptions();
        }

        [Fact]
        public void Combo_TheThirdVisitorOfOneGenderInARowAtAStation_SkipsItsMinigame_RaisesTheMood()
        {
            StandardLevelController level = Play();
            var sequences = new Dictionary<MainStationPoint, List<CustomerController>>();
            var minigames = new List<(MainStationPoint, CustomerController)>();
            var combos = new List<(MainStationPoint station, CustomerController c, float mood)>();
            foreach (MainStationPoint station in level.GetComponentsInChildren<MainStationPoint>())
            {
                sequences[station] = new List<CustomerController>();
                station.OnCustomerSet += (p, c) => sequences[station].Add((CustomerController)c);
                station.OnMinigameOpen += panel => minigames.Add((station, (CustomerController)station.Customer));
                station.OnCombo += p => combos.Add((station, (CustomerController)station.Customer, Mood((CustomerController)station.Customer)));
            }
            Assert.True(PlayUntil(() => combos.Any(x => x.station.StationConfig.MinigamePanel != null), 300));
            var combo = combos.Last();
            List<CustomerController> there = sequences[combo.station];
            Assert.Single(there.TakeLast(3).Select(c => c.Config.Gender).Distinct());
            Assert.Equal(there.SkipLast(1), minigames.Where(m => m.Item1 == combo.station).Select(m => m.Item2));
            // Served as a plain service would be, the combo adds a full base wait to the mood.
            Assert.True(PlayUntil(() => combo.c.CurrentState != States.Service, 10));
            Assert.True(Mood(combo.c) > combo.mood);
            Assert.Equal(combos.Count, level.StatisticManager.Combos);
            Assert.Equal(combos.Count * 10, level.StatisticManager.ComboMoney);
            World.NoExceptions();
        }

        [Fact]
        public void J21_TableQueueAtTheTopOfTheGrid_TheOnesWithoutAPlaceWaitWhereTheyAre()
        {
            // The table moved up so that the third place in its queue lies above the grid; the head pays and goes.
            StandardLevelController level = Play(s => Resources.Load<GameObject>("Prefabs/Level/Chapter1Level1View").transform.Find("Table").position = new Vector3(8.75f, 3.75f, 0));
            TablePoint table = (TablePoint)level.TablePoint;
            List<ICharacter> queue = Get<List<ICharacter>>(table, "_customersQueue");
            Assert.True(PlayUntil(() => queue.Count(c => ((CustomerController)c).CurrentState == States.Queue) >= 4 || Engine.Exceptions.Count > 0, 300, CompleteStates.GOOD, false));
            CustomerController head = (CustomerController)queue[0];
            Click(table);
            Assert.True(PlayUntil(() => head.CurrentState == States.Leaving || Engine.Exceptions.Count > 0, 30, CompleteStates.GOOD, false));
            World.NoExceptions();
        }

        [Fact]
        public void TableQueue_FiveAtMost_EachTwoCellsLeftAndOneUp_TheSixthWaitsForAPlace()
        {
            StandardLevelController level = Play();
            TablePoint table = (TablePoint)level.TablePoint;
            // Nobody sent to the checkout: the served visitors line up at the table.
            Assert.True(PlayUntil(() => level.Customers.Any(c => c.CurrentState == States.AwaitTableService), 300, CompleteStates.GOOD, false));
            CustomerController[] queue = Get<List<ICharacter>>(table, "_customersQueue").Cast<CustomerController>().ToArray();
            Assert.Equal(5, queue.Length);
            Assert.True(Engine.RunUntil(() => queue.All(c => c.CurrentState == States.Queue), 10));
            Vector3 head = Get<Transform>(table.TableObject, "_standPosition").position;
            Assert.All(Enumerable.Range(0, 5), i => Assert.True(Vector2.Distance(head + new Vector3(-i, 0.5f * i), queue[i].transform.position) < 0.01f));
            CustomerController sixth = level.Customers.Single(c => c.CurrentState == States.AwaitTableService);

            // The head pays and goes; the rest step up and the sixth takes the last place.
            Click(table);
            Assert.True(PlayUntil(() => queue[0].CurrentState == States.Leaving, 30, CompleteStates.GOOD, false));
            Assert.True(Engine.RunUntil(() => sixth.CurrentState == States.Queue, 20));
            Assert.True(Vector2.Distance(head + new Vector3(-4, 2), sixth.transform.position) < 0.01f);
            Assert.True(Vector2.Distance(head, queue[1].transform.position) < 0.01f);
            World.NoExceptions();
        }
    }
}
