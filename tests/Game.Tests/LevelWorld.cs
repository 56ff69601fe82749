using System;
using System.Linq;
using System.Reflection;
using ContactZoo;
using ContactZoo.Configs;
using ContactZoo.Chapter;
using ContactZoo.Characters;
using ContactZoo.Controllers;
using ContactZoo.Level;
using ContactZoo.Menu;
using ContactZoo.Minigames;
using ContactZoo.Saving;
using ContactZoo.UI;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Reaching chapter 1's standard level as a player does: boot, create the first profile, New
    /// Game, the map (its comics seen and the tutorial done, as earlier play would have left the
    /// save), the level's play button, scene 3.
    /// </summary>
    public static class LevelWorld
    {
        public const string Tutorial = "chapter1_tutorial", Level1 = "chapter1_level1", Bonus = "chapter1_bonus";

        /// <summary>`played` gives the save what earlier play left in it (money, flags).</summary>
        public static GameSave Start(Action<GameSave> played = null)
        {
            World.ToMap(save =>
            {
                save.Progress["chapter1"].IsBeginComicsShown = true;
                Level(save, "chapter1_tutorial").IsDone = true;
                played?.Invoke(save);
            });

            World.Click(Get<Button>(Node(Level1), "_playButton"));
            // A level done before shows its results first; their replay button plays it.
            if (World.Find<LevelResultsPanel>() is LevelResultsPanel results) World.Click(Get<Button>(results, "_replayButton"));
            World.RunToScene(3);
            return SaveManager.Instance.SaveData.CurrentProfile.CurrentSave;
        }

        /// <summary>Start, then click through the level's comics and dialog to the shop.</summary>
        public static void StartInShop(int money, Action<GameSave> played = null)
        {
            Start(s => { s.PlayerSave.Money = money; played?.Invoke(s); });
            World.Find<ComicsController>().OnPointerClick(null);
            DialogController dialog = World.Find<DialogController>();
            while (dialog.gameObject.activeSelf) dialog.OnPointerClick(null);
            Assert.True(World.Find<StartupUIController>().gameObject.activeSelf);
        }

        /// <summary>From the shop, the start button; runs until the keeper stands at the table.</summary>
        public static StandardLevelController Play(Action<GameSave> played = null)
        {
            StartInShop(0, played);
            TalkToSuspicious = true;
            StandardLevelController level = World.Find<StandardLevelController>();
            level.StartGame();
            Assert.True(Engine.RunUntil(() => level.Player.IsReady, 30));
            return level;
        }

        public static MainStationPoint Station(int index) =>
            World.Find<StandardLevelController>().GetComponentsInChildren<MainStationPoint>().Single(p => p.StationIndex == index && !(p is AdditionalStationPoint));

        public static void Click(IPointerClickHandler target) => target.OnPointerClick(new PointerEventData(null));

        /// <summary>A customer dragged onto a station: its ghost follows the mouse there, dropped.</summary>
        public static void Drag(CustomerController customer, MainStationPoint station)
        {
            var e = new PointerEventData(null);
            customer.OnBeginDrag(e);
            Input.mousePosition = Camera.main.WorldToScreenPoint(station.transform.position);
            customer.OnDrag(e);
            station.OnDrop(e);
            customer.OnEndDrag(e);
        }

        /// <summary>The minigame that the station opened, once its first-visit help is closed, played to `result`.</summary>
        public static void Finish(MainStationPoint station, CompleteStates result)
        {
            MinigamePanel panel = Get<MinigamePanel>(station, "_minigamePanel");
            HelpPanel help = Get<HelpPanel>(panel, "_helpPanel");
            if (help.gameObject.activeSelf) World.Click(Get<Button>(help, "_closeButton"));
            panel.OnGameFinish(result);
        }

        /// <summary>Whether the customer stands served at a station whose minigame waits for its result.</summary>
        private static bool InMinigame(CustomerController c) => c.CurrentState == CustomerController.States.Service && !c.IsService;

        private static float _nextMove;

        /// <summary>Whether PlayUntil's player talks to seated suspicious visitors; on for each level played.</summary>
        public static bool TalkToSuspicious = true;

        /// <summary>
        /// Plays as an attentive player until `done` (false after maxSeconds): four times a second
        /// it drags each seated or waiting customer to its wished station when that is free or holds
        /// a customer to swap with, sends the keeper to each station where a customer waits and to
        /// the table when someone queues there, to each seated suspicious visitor to talk, plays each
        /// minigame to `result`, and clicks the
        /// busy stations and the table to hurry them. Without `checkout` it leaves the table alone;
        /// `only` limits the customers it moves and leaves suspicious visitors alone.
        /// </summary>
        public static bool PlayUntil(Func<bool> done, float maxSeconds, CompleteStates result = CompleteStates.GOOD, bool checkout = true,
            params CustomerController[] only)
        {
            StandardLevelController level = World.Find<StandardLevelController>();
            _nextMove = 0;
            return Engine.RunUntil(() =>
            {
                if (done()) return true;
                if (Time.unscaledTime >= _nextMove)
                {
                    _nextMove = Time.unscaledTime + 0.25f;
                    Move(level, result, checkout, only);
                }
                return false;
            }, maxSeconds);
        }

        private static void Move(StandardLevelController level, CompleteStates result, bool checkout, CustomerController[] only)
        {
            PlayerController keeper = level.Player;
            MainStationPoint[] stations = level.GetComponentsInChildren<MainStationPoint>().Where(p => !(p is AdditionalStationPoint)).ToArray();
            CustomerController[] customers = level.Customers.Where(c => only.Length == 0 || only.Contains(c)).ToArray();
            foreach (CustomerController c in customers)
            {
                if ((c.CurrentState == CustomerController.States.Sit || c.CurrentState == CustomerController.States.Await) && c.CurrentStationWish != null)
                {
                    MainStationPoint to = stations.First(p => p.StationConfig == c.CurrentStationWish);
                    CustomerController there = to.Customer as CustomerController;
                    if (there == null || (c.CurrentLevelPoint is MainStationPoint from && there.CurrentStationWish == from.StationConfig
                        && there.CurrentState == CustomerController.States.Await))
                        Drag(c, to);
                }
                if (InMinigame(c)) Finish((MainStationPoint)c.CurrentLevelPoint, result);
                if (c.CurrentLevelPoint is MainStationPoint station)
                {
                    if (station.Player == null && station.Helper == null && c.CurrentState == CustomerController.States.WaitService && !keeper.IsObjectInQueue(station))
                        Click(station);
                    else if (station.Player != null && c.IsService)
                        Click(station);
                }
            }
            foreach (SuspiciousController visitor in UnityEngine.Object.FindObjectsOfType<SuspiciousController>())
                if (TalkToSuspicious && only.Length == 0 && visitor.IsSit && !keeper.IsObjectInQueue(visitor)) visitor.OnPointerClick(null);
            if (!checkout) return;
            TablePoint table = (TablePoint)level.TablePoint;
            if (customers.Any(c => c.CurrentWishType == WishType.MONEY) && table.Player == null && !keeper.IsObjectInQueue(table)) Click(table);
            else if (table.Player != null && customers.Contains(table.Customer)) Click(table);
        }

        /// <summary>The map's button of a level.</summary>
        public static ChapterObject Node(string levelId) =>
            Get<ChapterObject>(UnityEngine.Object.FindObjectsOfType<ChapterNode>().Single(n => n.LevelConfig.ID == levelId), "_chapterObject");

        // A level's id starts with its chapter's ("chapter1_...").
        public static LevelSave Level(GameSave save, string id) =>
            save.Progress[id.Substring(0, 8)].ChapterProgress.Single(x => x.ID == id);

        /// <summary>The save as it is on disk.</summary>
        public static GameSave Saved() => World.SavedData().CurrentProfile.CurrentSave;

        /// <summary>A customer's mood as one number: the time it has left before leaving.</summary>
        public static float Mood(CustomerController c) => c.MoodTimeLeft + Enumerable.Range(0, (int)c.CurrentMood)
            .Sum(m => World.Find<BaseLevelController>().GetMoodTime((CustomerMood)m, c.IsVip));

        /// <summary>The first customer of that config to sit on a chair, waited for; `each` runs every frame of the wait.</summary>
        public static CustomerController Seated(string config, Action each = null)
        {
            CustomerController c = null;
            Assert.True(Engine.RunUntil(() => { each?.Invoke(); return (c = UnityEngine.Object.FindObjectsOfType<CustomerController>()
                .FirstOrDefault(x => x.Config.Name == config && x.CurrentState == CustomerController.States.Sit)) != null; }, 60), config + " never sat");
            return c;
        }

        /// <summary>The level's UI: its panels, timer and effects.</summary>
        public static LevelUIManager UI => World.Find<LevelUIManager>();

        public static bool At(Transform place, Component who) => Vector2.Distance(place.position, who.transform.position) < 0.01f;

        /// <summary>Clicks the wombat when the swinging needle is where `when` says; the needle stops there.</summary>
        public static void StopNeedle(WeightPanel panel, Func<float, bool> when)
        {
            Slider needle = Get<Slider>(panel, "_slider");
            Assert.True(Engine.RunUntil(() => when(needle.value), 5));
            float value = needle.value;
            World.Click(Get<Button>(panel, "_wombatButton"));
            Engine.Step();
            Assert.Equal(value, needle.value);
        }

        public static T Get<T>(object target, string field) => World.Get<T>(target, field);
    }
}
