using System;
using System.Collections.Generic;
using System.Linq;
using ContactZoo;
using ContactZoo.Characters;
using ContactZoo.Configs;
using ContactZoo.Controllers;
using ContactZoo.Level;
using ContactZoo.Minigames;
using ContactZoo.Saving;
using ContactZoo.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.LevelWorld;
using Object = UnityEngine.Object;
using States = ContactZoo.Characters.CustomerController.States;

namespace Game.Tests
{
    /// <summary>
    /// J26: each minigame served at its station of chapter 1's standard level and played to its
    /// results. In each start of the level the station and its extra slot each serve a customer:
    /// two starts play the three results, and the station upgraded.
    /// </summary>
    public class MinigameTests
    {
        // ---------- the route: shop, customers, the station's service ----------

        /// <summary>
        /// Level 1 started from the shop, where earlier play bought the third chair and the
        /// station's extra slot, and upgraded the station or not.
        /// </summary>
        private static void StartWithStationAndSlot(string station, bool upgraded)
        {
            StartInShop(0, s => { s.ChairSaves["Australia_chair_3"] = false; s.StationSaves[station] = upgraded; s.StationSaves[station + "_ADDITIONAL"] = false; });
            World.Find<StandardLevelController>().StartGame();
        }

        /// <summary>
        /// The station's four rounds over two starts of the level: `good` at the station and
        /// `medium` at its slot; then, upgraded, `bad` at the slot and `upgraded` at the station,
        /// to `upgradedResult`.
        /// </summary>
        private static void Rounds<T>(string station, int index, Action<T> good, Action<T> medium, Action<T> bad,
            CompleteStates upgradedResult, Action<T> upgraded) where T : MinigamePanel
        {
            StartWithStationAndSlot(station, false);
            Round(index, false, CompleteStates.GOOD, good);
            Round(index, true, CompleteStates.MEDIUM, medium);
            World.NoExceptions();
            StartWithStationAndSlot(station, true);
            Round(index, true, CompleteStates.BAD, bad);
            Round(index, false, upgradedResult, upgraded);
            World.NoExceptions();
        }

        private static MainStationPoint Point(IStationConfig station, bool slot) =>
            World.Find<StandardLevelController>().GetComponentsInChildren<MainStationPoint>()
                .Single(p => p.StationConfig == station && p is AdditionalStationPoint == slot);

        private static MainStationPoint Point(int index, bool slot) =>
            Point(World.Find<StandardLevelController>().Stations.First(p => p.StationIndex == index).StationConfig, slot);

        /// <summary>
        /// The next customer for the point: one seated or waiting who wishes its station. Customers
        /// who wish it later are taken on the way to their earlier stations, whose minigames are
        /// played well, the one furthest on its way first.
        /// </summary>
        private static CustomerController Customer(MainStationPoint point)
        {
            StandardLevelController level = World.Find<StandardLevelController>();
            var stations = level.GetComponentsInChildren<MainStationPoint>().Where(p => !(p is AdditionalStationPoint) && p.StationConfig != null)
                .ToDictionary(p => p.StationConfig);
            stations[point.StationConfig] = point;
            while (true)
            {
                CustomerController c = null;
                Assert.True(Engine.RunUntil(() => (c = level.Customers
                    .Where(x => (x.CurrentState == States.Sit || x.CurrentState == States.Await) && x.CurrentStationWish != null &&
                        Array.IndexOf(x.Config.WishIndexes, point.StationIndex) >= x.StationsPassed && stations[x.CurrentStationWish].Customer == null)
                    .OrderByDescending(x => x.StationsPassed).FirstOrDefault()) != null, 60), "no customer for " + point.name);
                if (c.CurrentStationWish == point.StationConfig) return c;
                MinigamePanel panel = Serve(c, stations[c.CurrentStationWish]);
                if (panel != null) PlayWell(panel);
                Assert.True(Engine.RunUntil(() => c.CurrentState != States.Service, 30));
            }
        }

        /// <summary>
        /// Drags the customer onto the point, clicks the point to send the keeper, and returns the
        /// minigame that the service opens (its first-visit help closed), or null for a plain service.
        /// </summary>
        private static MinigamePanel Serve(CustomerController c, MainStationPoint point)
        {
            Drag(c, point);
            Click(point);
            var visited = SaveManager.Instance.SaveData.CurrentProfile.VisitedStations;
            int seen = visited.Count;
            Assert.True(Engine.RunUntil(() => c.CurrentState == States.Service, 30), "no service at " + point.name);
            MinigamePanel panel = Panel(point);
            if (panel == null || !panel.gameObject.activeSelf) return null;
            // The help opens over the running game on the profile's first visit, which is saved.
            HelpPanel help = Get<HelpPanel>(panel, "_helpPanel");
            Assert.Equal(visited.Count > seen, help.gameObject.activeSelf);
            if (help.gameObject.activeSelf)
            {
                Assert.Equal(0, Time.timeScale);
                Assert.Equal(visited, World.SavedData().CurrentProfile.VisitedStations);
                World.Click(Get<Button>(help, "_closeButton"));
            }
            Assert.Equal(1, Time.timeScale);
            return panel;
        }

        private static MinigamePanel Panel(MainStationPoint point) => Get<IMinigamePanel>(point, "_minigamePanel") as MinigamePanel;

        /// <summary>
        /// A round at the point: the next customer for it is served there; the minigame opens over
        /// the level, shows its help on the profile's first visit, and `play` plays it to `result`,
        /// which pops up and goes to the service and the customer's mood.
        /// </summary>
        private static void Round<T>(int index, bool slot, CompleteStates result, Action<T> play) where T : MinigamePanel
        {
            MainStationPoint point = Point(index, slot);
            CustomerController c = Customer(point);
            T panel = Assert.IsType<T>(Serve(c, point));
            Assert.Same(MinigamePanelController.Instance.RectTransform, panel.transform.parent);
            int passed = c.StationsPassed, events = AkSoundEngine.PostedEvents.Count;
            float mood = Mood(c);
            play(panel);
            string name = result == CompleteStates.MEDIUM ? "Medium" : result == CompleteStates.GOOD ? "Good" : "Bad";
            Assert.Contains("Play_Minigame" + name, AkSoundEngine.PostedEvents.Skip(events));
            Assert.Contains(Object.FindObjectsOfType<MinigameResult>(), r => r.GetComponent<Image>().sprite.name == "Result" + name);
            Assert.True(Engine.RunUntil(() => !panel.gameObject.activeSelf, 2), "the panel stays open");
            Assert.True(Engine.RunUntil(() => c.StationsPassed == passed + 1, 10), "no service");
            float after = Mood(c);
            if (result == CompleteStates.GOOD) Assert.True(after > mood || c.CurrentMood == CustomerMood.PERFECT, $"mood {mood} -> {after}");
            if (result == CompleteStates.MEDIUM) Assert.InRange(after, mood - 0.1f, mood);
            if (result == CompleteStates.BAD) Assert.True(after < mood, $"mood {mood} -> {after}");
        }

        /// <summary>How a player plays each minigame well, for stations on a customer's way.</summary>
        private static void PlayWell(MinigamePanel panel)
        {
            switch (panel)
            {
                case BallPanel ball: Throw(ball, true); break;
                case HolesPanel holes: Whack(holes, true); Whack(holes, true); break;
                case ImageReactionPanel reaction: Pick(reaction, "KoalaHappy"); break;
                case SnapRightPicturePanel snap: Snap(snap, true); break;
                case TwoFromFourPanel dressing: Wear(dressing, true); Wear(dressing, true); break;
                case UniqueImagePanel unique: Pick(unique, true); break;
                case WeightPanel weight: StopNeedle(weight, v => Math.Abs(v) < 0.1f); break;
            }
        }

        private static Vector2 OnScreen(Component c) => Camera.main.WorldToScreenPoint(c.transform.position);

        /// <summary>The reaction that pops up over a minigame while it goes on.</summary>
        private static void Reaction(string sprite) =>
            Assert.Contains(Object.FindObjectsOfType<MinigameResult>(), r => r.GetComponent<Image>().sprite.name == sprite);

        /// <summary>Follows the pop-up until it goes: it fades in and out by small steps and grows to its end size.</summary>
        private static void PopUp(string sprite)
        {
            MinigameResult popUp = Object.FindObjectsOfType<MinigameResult>().Single(r => r.GetComponent<Image>().sprite.name == sprite);
            var alphas = new List<float>();
            float scale = 0;
            for (; popUp != null; Engine.Step()) { alphas.Add(popUp.GetComponent<Image>().color.a); scale = popUp.transform.localScale.x; }
            Assert.All(alphas.Zip(alphas.Skip(1), (a, b) => Math.Abs(b - a)), step => Assert.InRange(step, 0, 0.3f));
            Assert.Equal(Get<float>(popUp, "_endSize"), scale, 2);
        }

        // ---------- Ball ----------

        /// <summary>
        /// Throws the ball at the corgi or away from it, pulling the ball back and letting go, or
        /// clicking the panel where it should fly when upgraded; runs until it hits or misses.
        /// </summary>
        private static void Throw(BallPanel panel, bool atCorgi, bool click = false, bool regrab = false)
        {
            BallInteractionController ball = Get<BallInteractionController>(panel, "_ball");
            Vector2 from = OnScreen(ball), to = atCorgi ? OnScreen(Get<CorgiPawnController>(panel, "_pawn")) : from + Vector2.down * 100;
            int events = AkSoundEngine.PostedEvents.Count;
            if (click)
            {
                panel.OnPointerClick(new PointerEventData(null) { pointerCurrentRaycast = new RaycastResult { screenPosition = to } });
            }
            else
            {
                ball.OnBeginDrag(new PointerEventData(null) { position = from });
                Assert.True(Get<Image>(ball, "_arrowObject").enabled);
                ball.OnDrag(new PointerEventData(null) { position = from - (to - from) });
                ball.OnEndDrag(new PointerEventData(null) { position = from - (to - from) });
            }
            if (regrab)
            {
                // Grabbed again in flight and let go toward the corgi, the ball flies on as thrown.
                Engine.Step();
                Quaternion aim = ball.transform.rotation;
                Vector2 at = OnScreen(ball), corgi = OnScreen(Get<CorgiPawnController>(panel, "_pawn"));
                ball.OnBeginDrag(new PointerEventData(null) { position = at });
                ball.OnDrag(new PointerEventData(null) { position = at - (corgi - at) });
                ball.OnEndDrag(new PointerEventData(null) { position = at - (corgi - at) });
                Assert.Equal(aim, ball.transform.rotation);
            }
            Assert.Equal("Play_BallThrow", AkSoundEngine.PostedEvents.Skip(events).Single());
            Assert.True(Engine.RunUntil(() => !ball.IsMoving || ball.GetComponent<Rigidbody2D>().bodyType == RigidbodyType2D.Static, 3));
            if (!atCorgi) Assert.Equal(Vector2.zero, ball.RectTransform.anchoredPosition);
        }

        [Fact]
        public void J26_Ball_ThrowAtTheHoppingCorgi_HitGood_MissThenHitMedium_TwoMissesBad_UpgradedByClickOneMissStillGood()
        {
            Rounds<BallPanel>("ball", 0,
                p =>
                {
                    // The corgi hops when its jump clip says so (straight up, or aside, which is never
                    // the same twice in a row); the ball still finds it.
                    CorgiPawnController corgi = Get<CorgiPawnController>(p, "_pawn");
                    Vector3 at = corgi.transform.position;
                    for (int jump = 0; corgi.transform.position == at; jump++)
                    {
                        Assert.True(jump < 2, "the corgi hops in place");
                        corgi.SendMessage("OnJumpStart");
                        Engine.RunSeconds(1);
                        corgi.SendMessage("OnJumpEnd");
                    }
                    Throw(p, true);
                },
                p =>
                {
                    Throw(p, false, regrab: true);
                    PopUp("ReactionWrong");
                    Throw(p, true);
                },
                p => { Throw(p, false); Throw(p, false); },
                CompleteStates.GOOD, p =>
                {
                    BallInteractionController ball = Get<BallInteractionController>(p, "_ball");
                    Assert.False(Get<Image>(ball, "_arrowObject").enabled);
                    ball.OnBeginDrag(new PointerEventData(null));
                    Assert.False(Get<Image>(ball, "_arrowObject").enabled);
                    Throw(p, false, true);
                    Throw(p, true, true);
                });
        }

        // ---------- Holes ----------

        /// <summary>Clicks the hole the critter looks out of (waiting for it), or an empty one.</summary>
        private static void Whack(HolesPanel panel, bool hit)
        {
            HoleObject hole = null;
            Assert.True(Engine.RunUntil(() => (hole = panel.GetComponentsInChildren<HoleObject>().FirstOrDefault(h => h.IsActive == hit)) != null, 5));
            Input.mousePosition = OnScreen(hole);
            hole.OnPointerEnter(null);
            hole.OnPointerClick(new PointerEventData(null));
        }

        [Fact]
        public void J26_Holes_ClickTheCritter_TwoHitsGood_OneEmptyHoleMedium_TwoBad_UpgradedFewerHoles()
        {
            // Played at 75 frames a second, where the sign's fading steps need not land on one half.
            Engine.FrameTime = 1f / 75;
            try { Holes(); } finally { Engine.FrameTime = 1f / 60; }
        }

        private static void Holes()
        {
            Rounds<HolesPanel>("holes", 1,
                p =>
                {
                    // The critter squeaks as its sign fades in.
                    Engine.RunSeconds(1);
                    Assert.Contains("Play_Fenek", AkSoundEngine.PostedEvents);
                    Assert.False(Cursor.visible);
                    Assert.Equal(9, p.GetComponentsInChildren<HoleObject>().Length);
                    Whack(p, true);
                    Reaction("ReactionRight");
                    Engine.Step();
                    Image cursor = Get<Image>(p, "_cursor");
                    Assert.Equal(Camera.main.ScreenToWorldPoint(Input.mousePosition).x, cursor.transform.position.x, 3);
                    Whack(p, true);
                    Assert.True(Cursor.visible);
                },
                p =>
                {
                    Whack(p, false);
                    Assert.Equal("Play_MinigameWrong", AkSoundEngine.PostedEvents.Last());
                    Reaction("ReactionWrong");
                    Whack(p, true);
                },
                p => { Whack(p, false); Whack(p, false); },
                CompleteStates.GOOD, p =>
                {
                    Assert.Equal(6, p.GetComponentsInChildren<HoleObject>().Length);
                    Whack(p, true);
                    Whack(p, true);
                });
        }

        // ---------- Image reaction ----------

        /// <summary>Hovers the pictures in turn and clicks the one at which the koala shows `face`.</summary>
        private static void Pick(ImageReactionPanel panel, string face)
        {
            foreach (ImageReactionButton button in panel.GetComponentsInChildren<ImageReactionButton>())
            {
                button.OnPointerEnter(null);
                if (Get<Image>(panel, "_reactionImage").sprite.name == face)
                {
                    World.Click(button.ReactionButton);
                    return;
                }
            }
            Assert.Fail("no picture makes the koala " + face);
        }

        private static string[] Faces(ImageReactionPanel panel) => panel.GetComponentsInChildren<ImageReactionButton>().Select(b =>
        {
            b.OnPointerEnter(null);
            Assert.Equal(Array.IndexOf(new[] { "KoalaHappy", "KoalaCalm", "KoalaScared" }, Get<Image>(panel, "_reactionImage").sprite.name) + 1,
                Get<Animator>(panel, "_reactionAnimator").GetInteger("EmotionState"));
            return Get<Image>(panel, "_reactionImage").sprite.name;
        }).OrderBy(f => f).ToArray();

        [Fact]
        public void J26_ImageReaction_HoverPreviewsTheKoala_ClickedPictureGivesItsResult_UpgradedNoScaringPicture()
        {
            Rounds<ImageReactionPanel>("image_reaction", 2,
                p =>
                {
                    Assert.Equal(new[] { "KoalaCalm", "KoalaHappy", "KoalaScared" }, Faces(p));
                    Pick(p, "KoalaHappy");
                    Assert.Equal("Play_SelectClick", AkSoundEngine.PostedEvents.Last());
                },
                p => Pick(p, "KoalaCalm"),
                p =>
                {
                    Pick(p, "KoalaScared");
                    Assert.Equal("Play_MinigameWrong", AkSoundEngine.PostedEvents.Last());
                },
                CompleteStates.MEDIUM, p =>
                {
                    Assert.Equal(new[] { "KoalaCalm", "KoalaHappy" }, Faces(p));
                    Pick(p, "KoalaCalm");
                });
        }

        // ---------- Snap picture ----------

        /// <summary>
        /// Lets the fox change pose at the end of each clip until the frame shows the right pose (or a
        /// wrong one), then snaps.
        /// </summary>
        private static void Snap(SnapRightPicturePanel panel, bool right)
        {
            SnapObjectController fox = Get<SnapObjectController>(panel, "_snapObject");
            SnapshotPanelController frame = Get<SnapshotPanelController>(panel, "_snapshotPanel");
            for (int clip = 0; (frame.GetComponent<Image>().sprite.name == "FrameRight") != right; clip++)
            {
                Assert.True(clip < 10, "the fox keeps its pose");
                Engine.RunSeconds(1);
                fox.SendMessage("OnAnimationEnd", fox.GetComponent<Animator>().GetInteger("IdleState"));
            }
            Assert.Equal(right, fox.GetComponent<Animator>().GetInteger("IdleState") == 3);
            frame.OnPointerClick(new PointerEventData(null));
        }

        [Fact]
        public void J26_SnapPicture_SnapTheFoxInTheRightPose_FirstGood_AfterAMissMedium_TwoMissesBad_UpgradedDrawsOnlyTheGamesPoses()
        {
            Rounds<SnapRightPicturePanel>("snap_picture", 3,
                p =>
                {
                    Snap(p, true);
                    Assert.Contains("Play_Photo", AkSoundEngine.PostedEvents);
                },
                p =>
                {
                    Snap(p, false);
                    Assert.Equal("Play_PhotoFail", AkSoundEngine.PostedEvents.Last());
                    Reaction("ReactionWrong");
                    Snap(p, true);
                },
                p => { Snap(p, false); Snap(p, false); },
                CompleteStates.GOOD, p =>
                {
                    SnapObjectController fox = Get<SnapObjectController>(p, "_snapObject");
                    int events = AkSoundEngine.PostedEvents.Count;
                    // Upgraded, the poses drawn stay the game's own, 1 to 4, the right one among them.
                    var poses = new List<int>();
                    for (int clip = 0; clip < 8; clip++)
                    {
                        Engine.RunSeconds(1);
                        fox.SendMessage("OnAnimationEnd", fox.GetComponent<Animator>().GetInteger("IdleState"));
                        poses.Add(fox.GetComponent<Animator>().GetInteger("IdleState"));
                    }
                    Assert.All(poses, pose => Assert.InRange(pose, 1, 4));
                    Assert.Contains(3, poses);
                    Assert.Contains("Play_Fox", AkSoundEngine.PostedEvents.Skip(events));
                    Snap(p, true);
                });
        }

        // ---------- Dressing ----------

        /// <summary>Clicks a garment button still to choose, the right one or a wrong one, for the slot if given.</summary>
        private static void Wear(TwoFromFourPanel panel, bool right, WearType? slot = null) => World.Click(panel.GetComponentsInChildren<SelectWearButton>()
            .First(b => b.IsRight == right && b.Button.interactable && (slot == null || b.Slot == slot)).Button);

        [Fact]
        public void J26_TwoFromFour_DressTheMannequinAsThought_BothRightGood_OneWrongMedium_BothWrongBad_UpgradedOneGarmentGiven()
        {
            Rounds<TwoFromFourPanel>("two_from_four", 4,
                p =>
                {
                    Assert.Equal(4, p.GetComponentsInChildren<SelectWearButton>().Length);
                    int clothes = AkSoundEngine.PostedEvents.Count(e => e == "Play_Clothes");
                    string thought = p.GetComponentInChildren<ClothesThoughtObject>().Image.sprite.name;
                    Wear(p, true, WearType.BODY);
                    Reaction("ReactionRight");
                    Wear(p, true, WearType.NECK);
                    MannequinObject mannequin = Get<MannequinObject>(p, "_mannequin");
                    Assert.Equal(thought, Get<Image>(mannequin, "_bodyWearImage").sprite.name + "And" + Get<Image>(mannequin, "_neckWearImage").sprite.name);
                    Assert.Equal(clothes + 2, AkSoundEngine.PostedEvents.Count(e => e == "Play_Clothes"));
                },
                p => { Wear(p, true); Wear(p, false); },
                p => { Wear(p, false); Wear(p, false); },
                CompleteStates.MEDIUM, p =>
                {
                    Assert.Equal(2, p.GetComponentsInChildren<SelectWearButton>().Length);
                    Wear(p, false);
                });
        }

        // ---------- Unique image ----------

        /// <summary>Clicks the picture that is on the ring once, or one of a pair.</summary>
        private static void Pick(UniqueImagePanel panel, bool unique)
        {
            var buttons = panel.GetComponentsInChildren<UniqueImageButton>();
            Sprite Of(UniqueImageButton b) => Get<Image>(b, "_image").sprite;
            World.Click(buttons.First(b => buttons.Count(x => Of(x) == Of(b)) == 1 == unique).Button);
        }

        [Fact]
        public void J26_UniqueImage_ClickTheFoodOnTheRingOnce_FirstGood_AfterAPairMedium_TwoPairsBad_UpgradedFewerPictures()
        {
            Rounds<UniqueImagePanel>("unique_image", 5,
                p =>
                {
                    Assert.Equal(5, p.GetComponentsInChildren<UniqueImageButton>().Length);
                    Quaternion turn = Get<RectTransform>(p, "_buttonContainer").rotation;
                    Engine.RunSeconds(0.5f);
                    Assert.NotEqual(turn, Get<RectTransform>(p, "_buttonContainer").rotation);
                    Pick(p, true);
                    Assert.Equal("Stop_FoodCircle", AkSoundEngine.PostedEvents.Last());
                },
                p =>
                {
                    Pick(p, false);
                    Reaction("ReactionMiss");
                    Pick(p, true);
                },
                p => { Pick(p, false); Pick(p, false); },
                CompleteStates.GOOD, p =>
                {
                    Assert.Equal(3, p.GetComponentsInChildren<UniqueImageButton>().Length);
                    Pick(p, true);
                });
        }

        // ---------- Weight ----------

        [Fact]
        public void J26_Weight_StopTheSwingingNeedleNearZero_GoodMediumBad_UpgradedRangesWider()
        {
            Rounds<WeightPanel>("weight", 6,
                p =>
                {
                    // The help button opens the help again, and it pauses the game until closed.
                    HelpPanel help = Get<HelpPanel>(p, "_helpPanel");
                    World.Click(Get<Button>(p, "_helpButton"));
                    Assert.True(help.gameObject.activeSelf);
                    Assert.Equal(0, Time.timeScale);
                    World.Click(Get<Button>(help, "_closeButton"));
                    Assert.False(help.gameObject.activeSelf);
                    StopNeedle(p, v => Math.Abs(v) < 0.2f);
                },
                p => StopNeedle(p, v => v > 0.3f && v < 0.5f),
                p => StopNeedle(p, v => v < -0.6f),
                CompleteStates.GOOD, p =>
                {
                    Assert.Equal("WeightScaleUpgraded", Get<Image>(p, "_sliderBackground").sprite.name);
                    StopNeedle(p, v => v > 0.3f && v < 0.5f);
                });
        }
    }
}
