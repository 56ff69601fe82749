using System.Collections.Generic;
using ContactZoo;
using ContactZoo.Characters;
using ContactZoo.Pathfinding;
using ContactZoo.Saving;
using ContactZoo.Sound;
using ContactZoo.Translate;
using MonsterLove.StateMachine;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class FoundationTests
    {
        public class Door : MonoBehaviour
        {
            public enum States { Closed, Open }

            public readonly List<string> Calls = new List<string>();
            public StateMachine<States> Fsm;

            private void Awake() { Fsm = StateMachine<States>.Initialize(this); }
            private void Closed_Enter() { Calls.Add("Closed_Enter"); }
            private void Closed_Exit() { Calls.Add("Closed_Exit"); }
            private void Closed_Update() { Calls.Add("Closed_Update"); }
            private void Open_Enter() { Calls.Add("Open_Enter"); }
            private void Open_Update() { Calls.Add("Open_Update"); }
            private void Open_UpdateLater() { Calls.Add("Open_UpdateLater"); }
        }

        [Fact]
        public void StateMachine_RunsExitThenEnter_AndTheCurrentStatesUpdateEachFrame()
        {
            World.Fresh();
            Engine.RegisterScene(0, "Doors", () => new GameObject("Door").AddComponent<Door>());
            Engine.Boot();
            Door door = World.Find<Door>();

            door.Fsm.ChangeState(Door.States.Closed);
            door.Fsm.ChangeState(Door.States.Open);
            Engine.Run(2);

            Assert.Equal(Door.States.Open, door.Fsm.State);
            Assert.Equal(new[] { "Closed_Enter", "Closed_Exit", "Open_Enter", "Open_Update", "Open_Update" }, door.Calls);
            World.NoExceptions();
        }

        [Fact]
        public void Singleton_FindsTheScenesObject_AndForgetsItWhenDestroyed()
        {
            World.Fresh();
            Engine.RegisterScene(0, "Grid", () => new GameObject("Grid").AddComponent<GridBase>());
            Engine.Boot();
            GridBase first = World.Find<GridBase>();

            Assert.Same(first, GridBase.Instance);
            Object.Destroy(first.gameObject);
            Engine.Step();
            Assert.True(GridBase.Instance == null);

            GridBase second = new GameObject("Grid2").AddComponent<GridBase>();
            Assert.Same(second, GridBase.Instance);
        }

        [Fact]
        public void GlobalSingleton_MakesItsObjectOnce_AndKeepsItAcrossASceneLoad()
        {
            World.Boot();
            WwiseAudioControlService service = GlobalSingleton<WwiseAudioControlService>.Instance;
            Assert.Same(service, GlobalSingleton<WwiseAudioControlService>.Instance);

            SceneManager.LoadScene(4);
            Engine.Run(3);

            Assert.Equal(4, SceneManager.GetActiveScene().buildIndex);
            Assert.False(service == null);
            Assert.Same(service, GlobalSingleton<WwiseAudioControlService>.Instance);
            Assert.Single(Object.FindObjectsOfType<WwiseAudioControlService>());
        }

        [Fact]
        public void LocalizationService_ReturnsTheTablesText_AndNullForAMissingKey()
        {
            World.Boot();

            Assert.Equal("English", LocalizationService.Instance.Localization);
            Assert.Equal("Loading", LocalizationService.Instance.GetTextByKey("LOADING"));
            Assert.Null(LocalizationService.Instance.GetTextByKey("NO_SUCH_KEY"));
        }

        [Fact]
        public void PathfindController_HandsAPathAroundAWallToTheRequester()
        {
            World.Fresh();
            Engine.RegisterScene(0, "Grid", () =>
            {
                GridBase grid = new GameObject("Grid").AddComponent<GridBase>();
                Engine.SetField(grid, "_maxX", 5);
                Engine.SetField(grid, "_maxY", 5);
                Engine.SetField(grid, "_nodeSizeX", 1f);
                Engine.SetField(grid, "_nodeSizeY", 1f);
                Engine.SetField(grid, "_layerMask", (LayerMask)1);
                new GameObject("Pathfinding").AddComponent<PathfindController>();
                // A wall over the middle column, from the bottom row to the fourth.
                GameObject wall = new GameObject("Wall");
                wall.transform.position = new Vector3(0, -0.5f, 0);
                wall.transform.localScale = new Vector3(0.5f, 3.5f, 1);
                wall.AddComponent<BoxCollider2D>();
            });
            Engine.Boot();
            GridBase.Instance.InitGrid();
            List<Node> found = null;

            PathfindController.Instance.RequestPathfind(GridBase.Instance.GetNode(0, 0), GridBase.Instance.GetNode(4, 0),
                path => found = new List<Node>(path));
            Engine.Step();

            Assert.NotNull(found);
            Assert.Same(GridBase.Instance.GetNode(4, 0), found[found.Count - 1]);
            Assert.All(found, node => Assert.True(node.IsWalkable));
            Assert.Contains(found, node => node.X == 2 && node.Y == 4);
        }

        [Fact]
        public void SaveData_GoesThroughPlayerPrefsSaveProvider_AndComesBackWhole()
        {
            World.Fresh();
            var provider = new PlayerPrefsSaveProvider();
            var data = new SaveData { IsFirstGameEnter = false, MusicValue = 0.25f, IsSoundActive = false };
            var profile = new ProfileSave { Name = "Ann", IsHard = true, VisitedStations = new List<string> { "ball" } };
            var level = new LevelSave("c1_l1", false) { IsDone = true, Score = 420, BonusMoney = 15 };
            level.CustomersServed.Add(CustomerMood.GOOD, 3);
            var chapter = new ChapterSave { IsBeginComicsShown = true };
            chapter.ChapterProgress.Add(level);
            profile.HardGameSave.Progress.Add("c1", chapter);
            profile.HardGameSave.StationSaves.Add("station_1", true);
            profile.HardGameSave.PlayerSave.Money = 1234;
            data.ProfileSaves.Add(profile);
            data.SetCurrentProfile(profile);

            provider.Save(data);
            SaveData loaded = provider.Load();

            Assert.Equal("Ann", loaded.CurrentProfile.Name);
            Assert.Equal(0.25f, loaded.MusicValue);
            Assert.False(loaded.IsSoundActive);
            Assert.Equal(new[] { "ball" }, loaded.CurrentProfile.VisitedStations);
            GameSave save = loaded.CurrentProfile.CurrentSave;
            Assert.Equal(1234, save.PlayerSave.Money);
            Assert.True(save.StationSaves["station_1"]);
            Assert.True(save.Progress["c1"].IsBeginComicsShown);
            LevelSave loadedLevel = save.Progress["c1"].ChapterProgress[0];
            Assert.Equal(("c1_l1", true, 420, 15), (loadedLevel.ID, loadedLevel.IsDone, loadedLevel.Score, loadedLevel.BonusMoney));
            Assert.Equal(3, loadedLevel.CustomersServed[CustomerMood.GOOD]);
        }
    }
}
