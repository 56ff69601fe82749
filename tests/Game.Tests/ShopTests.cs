/*
 * Tests the start of a level and its shop. A level first shows the comics, then the start dialog,
 * then the shop. In the shop the player buys chairs and station slots, upgrades stations, upgrades
 * the keeper and buys a helper. The tests boot through the LevelWorld helpers and click the real
 * UI. They check object states, money, the save data and posted sound events. Buy and Affordable
 * drive and read the shop's UpgradeButtons, and several checks run after StartGame to confirm what
 * the shop leaves behind once play begins.
 */
using System.Linq;
using ContactZoo;
using ContactZoo.Characters;
using ContactZoo.Controllers;
using ContactZoo.Level;
using ContactZoo.Saving;
using ContactZoo.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.LevelWorld;

namespace Game.Tests
{
    public class ShopTests
    {
        /// <summary>
        /// The text of the first TextMeshProUGUI found among the children, inactive ones included.
        /// </summary>
        private static string Text(Component container) => container.GetComponentInChildren<TextMeshProUGUI>(true).text;

        [Fact]
        public void J17_LevelStart_ComicsThenDialogSpeechByClick_ThenTheShop_SkipOnlyOnceSeen()
        {
            // First entry into level 1: the comics come up with cut-scene music.
            Start();
            ComicsController comics = World.Find<ComicsController>();
            Assert.Contains("Play_CutSceneMusic", AkSoundEngine.PostedEvents);
            Assert.Equal("Our first visitors are on their way. Let's get the zoo ready!", comics.GetComponentInChildren<ComicsBubbleObject>().Text.text);

            comics.OnPointerClick(null);
            Assert.False(comics.gameObject.activeSelf);
            DialogController dialog = World.Find<DialogController>();
            DialogContainer left = Get<DialogContainer>(dialog, "_leftContainer"), right = Get<DialogContainer>(dialog, "_rightContainer");
            Button skip = Get<Button[]>(dialog, "_skipButtons")[0];
            // The skip button stays hidden because the start dialog has not been seen yet.
            Assert.False(skip.gameObject.activeSelf);
            Assert.Equal("Welcome to our contact zoo!", Text(left));
            Assert.False(right.gameObject.activeSelf);

            dialog.OnPointerClick(null);
            Assert.Equal("Can I really pet the animals?", Text(right));
            Assert.Equal("VisitorConfused", Get<Image>(right, "_avatarImage").sprite.name);
            // The right speaker's avatar is mirrored through an x scale of -1.
            Assert.Equal(-1, Get<Image>(right, "_avatarImage").rectTransform.localScale.x);
            Assert.False(left.gameObject.activeSelf);
            dialog.OnPointerClick(null);
            Assert.Equal("Of course! Take a seat, I will show you around.", Text(left));
            // The save records the dialog as shown before its last speech is clicked away.
            Assert.True(Level(Saved(), Level1).IsStartDialogShown);

            dialog.OnPointerClick(null);
            Assert.False(dialog.gameObject.activeSelf);
            Assert.True(World.Find<StartupUIController>().gameObject.activeSelf);
            // Closing the dialog opens the shop with 19 upgrade buttons, and the level music is
            // the latest music event.
            Assert.Equal(19, Object.FindObjectsOfType<UpgradeButton>().Length);
            Assert.Equal("Play_AustraliaMusic", AkSoundEngine.PostedEvents.Last(e => e.StartsWith("Play_") && e.EndsWith("Music")));
            // Another dialog on the same controller starts from its first speech.
            dialog.gameObject.SetActive(true);
            // Init on the reactivated controller restarts at the first speech.
            dialog.Init(GameSettings.CurrentLevel.Dialog, true, false);
            Assert.Equal("Welcome to our contact zoo!", Text(left));
            World.NoExceptions();

            // Seen before: the dialog's skip button ends it at once.
            Start(s => Level(s, Level1).IsStartDialogShown = true);
            World.Find<ComicsController>().OnPointerClick(null);
            // The skip button is fetched again because the restart brings a new dialog controller.
            skip = Get<Button[]>(World.Find<DialogController>(), "_skipButtons")[0];
            World.Click(skip);
            Assert.True(World.Find<StartupUIController>().gameObject.activeSelf);
            World.NoExceptions();
        }

        /// <summary>The point's price button, then the upgrade panel's confirm.</summary>
        private static void Buy(ILevelPoint point, string price)
        {
            // Single requires exactly one button for the point; the price must show on the button
            // and again on the upgrade panel before the confirm.
            UpgradeButton button = Object.FindObjectsOfType<UpgradeButton>().Single(b => b.ParentObject == point);
            Assert.Equal(price, Get<TextMeshProUGUI>(button, "_buttonText").text);
            World.Click(Get<Button>(button, "_button"));
            UpgradePanel panel = Get<UpgradePanel>(World.Find<StartupUIController>(), "_upgradePanel");
            Assert.True(panel.gameObject.activeSelf);
            Assert.Equal(price, Get<TextMeshProUGUI>(panel, "_priceText").text);
            World.Click(Get<Button>(panel, "_upgradeButton"));
        }

        /// <summary>
        /// The distinct interactable states of all upgrade buttons: { false, true } means some are
        /// affordable and some are not, and { true } means all are.
        /// </summary>
        private static bool[] Affordable() =>
            Object.FindObjectsOfType<UpgradeButton>().Select(b => Get<Button>(b, "_button").interactable).Distinct().ToArray();

        [Fact]
        public void J18_Shop_BuyAChairAndAStationSlot_UpgradeAStation_UnaffordableButtonsOff()
        {
            // 700 to spend: chair 200 leaves 500, slot 300 leaves 200, and the station upgrade 200
            // leaves 0.
            StartInShop(700);
            StandardLevelController level = World.Find<StandardLevelController>();
            ChairPoint chair = level.GetComponentsInChildren<ChairPoint>().Single(c => c.name == "Chair3");
            IStationPoint station = level.StationPoints.Single(p => p.StationIndex == 0 && !(p is AdditionalStationPoint));
            IStationPoint slot = level.StationPoints.Single(p => p.StationIndex == 0 && p.CurrentState == LevelObjectState.FOR_ADD);

            Buy(chair, "200");
            Assert.Equal(LevelObjectState.ACTIVE, chair.CurrentState);
            // A bought chair is saved as false; an upgraded station is saved as true.
            Assert.False(Saved().ChairSaves["Australia_chair_3"]);
            Assert.Equal(500, Saved().PlayerSave.Money);

            Buy(slot, "300");
            Assert.Equal(LevelObjectState.ACTIVE, slot.CurrentState);
            Assert.False(Saved().StationSaves["ball_ADDITIONAL"]);
            // With 200 left, the chair's button is off while others, such as the 200 station
            // upgrade, stay on.
            Assert.False(Get<Button>(Object.FindObjectsOfType<UpgradeButton>().Single(b => b.ParentObject == chair), "_button").interactable);
            Assert.Equal(new[] { false, true }, Affordable().OrderBy(x => x));

            Buy(station, "200");
            Assert.Equal(LevelObjectState.ACTIVE_UPGRADED, station.CurrentState);
            Assert.True(Saved().StationSaves["ball"]);
            Assert.Equal(0, Saved().PlayerSave.Money);
            Assert.Equal("0", Get<TextMeshProUGUI>(World.Find<StartupUIController>(), "_moneyText").text);
            // A fully upgraded station no longer gets a shop button.
            Assert.DoesNotContain(Object.FindObjectsOfType<UpgradeButton>(), b => b.ParentObject == station);
            Assert.Equal(new[] { false }, Affordable());
            // One Play_Upgrade event for each of the three purchases.
            Assert.Equal(3, AkSoundEngine.PostedEvents.Count(e => e == "Play_Upgrade"));

            // Money earned and the shop set up again, twice: the buttons are on, the keeper, its
            // button and the helper are made once, and no button listens to the money once gone.
            level.AddMoney(1000);
            // Set up twice to prove a repeat setup adds no second keeper button or helper pawn.
            World.Find<StartupUIController>().SetupUpgradeButtons(level.LevelPoints);
            World.Find<StartupUIController>().SetupUpgradeButtons(level.LevelPoints);
            Assert.Equal(new[] { true }, Affordable());
            Assert.Equal((1, 1), (Object.FindObjectsOfType<PlayerUpgradeButton>().Length, Object.FindObjectsOfType<HelperPawn>().Length));
            level.StartGame();
            Engine.Step();
            // Once play has started, no UpgradeButton is left on the level's OnMoneyChange
            // invocation list.
            Assert.DoesNotContain(Get<System.Delegate>(level, "OnMoneyChange").GetInvocationList(), d => d.Target is UpgradeButton);
            World.NoExceptions();
        }

        [Fact]
        public void J19_KeeperUpgrades_SpeedInThreeSteps_MoodMoneyService_LevelsSavedAtStart()
        {
            // Prices traced: speed 150, then 300 (the label after the first buy), then 450; mood
            // 300, money 400 and service 300. That is 1900 in all, so 100 is left.
            StartInShop(2000);
            StandardLevelController level = World.Find<StandardLevelController>();
            World.Click(World.Find<PlayerUpgradeButton>().GetComponent<Button>());
            CharacterUpgradePanel panel = World.Find<CharacterUpgradePanel>();
            Assert.True(panel.gameObject.activeSelf);

            World.Click(Get<CharacterUpgradeButton>(panel, "_speedButton").Button);
            Assert.Equal("300", Text(Get<CharacterUpgradeButton>(panel, "_speedButton")));
            foreach (string button in new[] { "_speedButton", "_speedButton", "_moodButton", "_moneyButton", "_serviceButton" })
                World.Click(Get<CharacterUpgradeButton>(panel, button).Button);
            Assert.Equal(3, Get<Slider>(panel, "_speedSlider").value);
            Assert.Equal(2000 - 150 - 300 - 450 - 300 - 400 - 300, level.PlayerMoney);
            // With 100 left and speed at level 3, all four upgrade buttons are off.
            Assert.All(new[] { "_speedButton", "_moodButton", "_moneyButton", "_serviceButton" },
                b => Assert.False(Get<CharacterUpgradeButton>(panel, b).Button.interactable));
            // Each keeper purchase is saved at once, before play starts.
            Assert.Equal(100, Saved().PlayerSave.Money);

            level.StartGame();
            Engine.Step();
            PlayerSave saved = Saved().PlayerSave;
            Assert.Equal(new[] { 100, 3, 1, 1, 1 }, new[] { saved.Money, saved.SpeedLevel, saved.MoodLevel, saved.MoneyLevel, saved.ServiceLevel });
            // Starting play removes the shop UI.
            Assert.Null(World.Find<StartupUIController>());
            World.NoExceptions();
        }

        [Fact]
        public void J19_KeeperUpgrades_OffWhilePoor_OnOnceTheMoneyIsThere()
        {
            StartInShop(100);
            Button open = World.Find<PlayerUpgradeButton>().GetComponent<Button>();
            World.Click(open);
            CharacterUpgradePanel panel = World.Find<CharacterUpgradePanel>();
            // 100 is less than the 150 first speed step, so the button is off.
            Assert.False(Get<CharacterUpgradeButton>(panel, "_speedButton").Button.interactable);
            // The panel is closed and opened again so that it rechecks prices after the money
            // arrives.
            panel.Toggle(false);
            World.Find<StandardLevelController>().AddMoney(1000);
            World.Click(open);
            Assert.True(Get<CharacterUpgradeButton>(panel, "_speedButton").Button.interactable);
            World.NoExceptions();
        }

        [Fact]
        public void J20_BuyAHelper_PawnOpaque_HelperSavedAndSpawnedAtStart()
        {
            StartInShop(300);
            StandardLevelController level = World.Find<StandardLevelController>();
            HelperPawn pawn = World.Find<HelperPawn>();
            HelperBuyButton button = World.Find<HelperBuyButton>();
            // The pawn is half transparent until the helper is bought.
            Assert.Equal(0.5f, pawn.GetComponent<SpriteRenderer>().color.a);
            Assert.Equal("300", Get<TextMeshProUGUI>(button, "_buttonText").text);

            World.Click(Get<Button>(button, "_button"));
            UpgradePanel panel = Get<UpgradePanel>(World.Find<StartupUIController>(), "_upgradePanel");
            Assert.Equal("Helper", Get<TextMeshProUGUI>(panel, "_headerText").text);
            World.Click(Get<Button>(panel, "_upgradeButton"));
            Assert.Equal(1f, pawn.GetComponent<SpriteRenderer>().color.a);
            Assert.False(button.gameObject.activeSelf);
            Assert.Equal(0, level.PlayerMoney);
            // Paid and recorded in the same save.
            Assert.True(World.SavedData().CurrentProfile.CurrentSave.PlayerSave.Helpers["helper1"]);

            // After start, the helper stays saved, the money stays spent, and a HelperController
            // appears in the level.
            level.StartGame();
            Engine.Step();
            Assert.True(Saved().PlayerSave.Helpers["helper1"]);
            Assert.Equal(0, Saved().PlayerSave.Money);
            Assert.NotNull(World.Find<HelperController>());
            World.NoExceptions();
        }
    }
}
