using System.Collections.Generic;
using System.Linq;
using ContactZoo;
using ContactZoo.Characters;
using ContactZoo.Configs;
using ContactZoo.Controllers;
using ContactZoo.Level;
using ContactZoo.Minigames;
using ContactZoo.Pathfinding;
using ContactZoo.UI;
using UnityEngine;
using Xunit;
using static Game.Tests.LevelWorld;
using States = ContactZoo.Characters.CustomerController.States;

namespace Game.Tests
{
    public class VisitorTests
    {
        [Fact]
        public void J23_ABoughtHelper_WalksToItsStation_ServesWithItsOwnStats_AClickSpeedsItUp()
        {
            // Bought in earlier play; the level has one station where a helper may stand.
            StandardLevelController level = Play(s => s.PlayerSave.Helpers["helper1"] = true);
            HelperController helper = World.Find<HelperController>();
            MainStationPoint feeding = Station(7);
            Assert.Same(helper, feeding.Helper);

            // It walks up from below the grid; a click speeds it up by 1 for a second.
            Assert.Equal(2, helper.Speed);
            Click(helper);
            Assert.Equal(3, helper.Speed);
            Engine.RunSeconds(1.05f);
            Assert.Equal(2, helper.Speed);
            Assert.True(Engine.RunUntil(() => helper.IsReady && feeding.Player == (ICharacter)helper, 30));
            Assert.True(At(feeding.StationObject.PlayerStandPosition, helper));
            // The keeper is not sent to the helper's station.
            Click(feeding);
            Assert.False(level.Player.IsObjectInQueue(feeding));

            // A man who wishes to feed the animals, dropped there, is served by the helper at
            // once: 3 s less the helper's 10 % and the man's 10 %.
            CustomerController man = null;
            Assert.True(Engine.RunUntil(() => (man = level.Customers.FirstOrDefault(c => c.CurrentState == States.Sit
                && c.CurrentStationWish == feeding.StationConfig)) != null, 60));
            Drag(man, feeding);
            Assert.True(Engine.RunUntil(() => man.CurrentState == States.Service, 1));
            float start = Time.time;
            Assert.True(Get<Animator>(helper, "_animator").GetBool("IsConversating"));
            Assert.True(Engine.RunUntil(() => man.CurrentState != States.Service, 10));
            Assert.InRange(Time.time - start, 2.4f, 2.47f);
            Assert.Equal(States.Await, man.CurrentState);
            Assert.Same(helper, feeding.Player);
            World.NoExceptions();
        }

        [Fact]
        public void J24_Bonuses_OneOfAKindEachPeriodOnAFreeCell_MoneyCounted_MoodToTheSaddest()
        {
            StandardLevelController level = Play();
            StatisticManager stats = level.StatisticManager;
            List<LevelBonus> bonuses = Get<List<LevelBonus>>(level, "_bonuses");
            // Every 10 s a bonus of a kind not yet on the scene fades in on a free cell, behind the characters.
            Engine.RunSeconds(9.9f);
            Assert.Empty(bonuses);
            Engine.RunSeconds(0.2f);
            Assert.Single(bonuses);
            Engine.RunSeconds(20);
            Assert.Equal(new[] { LevelBonus.BONUS_TYPE.MOOD, LevelBonus.BONUS_TYPE.MONEY }, bonuses.Select(b => b.BonusType).OrderBy(t => t));
            Assert.All(bonuses, b =>
            {
                Node node = GridBase.Instance.GetNodeFromVector(b.transform.position);
                Assert.True(node.IsBonusCanStay);
                Assert.Equal(node.WorldObject.transform.position + new Vector3(0, 0, 5), b.transform.position);
                Assert.Equal(0.5f, b.SpriteRenderer.color.a);
            });

            // A click on the money bonus counts its money; it is gone in a moment.
            MoneyBonus money = bonuses.OfType<MoneyBonus>().Single();
            int cash = Get<int>(money, "_intValue"), before = level.PlayerMoney;
            Assert.InRange(cash, 10, 49);
            Click(money);
            Assert.Equal("Play_GetBonus", AkSoundEngine.PostedEvents.Last());
            Assert.Equal((cash, before + cash), (stats.BonusMoney, level.PlayerMoney));
            Assert.False(money.Collider.enabled);
            Engine.RunSeconds(0.5f);
            Assert.True(money == null);

            // One on the mood bonus gives its seconds to the saddest visitor: here past the full
            // time of a VIP's medium mood, so she moves a mood up with the rest.
            MoodBonus mood = bonuses.OfType<MoodBonus>().Single();
            float seconds = Get<float>(mood, "_floatValue");
            Assert.InRange(seconds, 5, 10);
            CustomerController sad = level.Customers.OrderBy(c => c.CurrentMood).ThenBy(c => c.MoodTimeLeft).First();
            float left = sad.MoodTimeLeft;
            Assert.Equal((CustomerMood.MEDIUM, true), (sad.CurrentMood, sad.IsVip));
            // Another leaves in a bad mood just then: the bonus still goes to the saddest who stays.
            CustomerController gone = level.Customers.First(c => c != sad);
            while (gone.CurrentState != CustomerController.States.Leaving) gone.DecreaseMoodTime(1000);
            Click(mood);
            Assert.Equal(CustomerMood.GOOD, sad.CurrentMood);
            Assert.Equal(left + seconds - level.GetMoodTime(CustomerMood.MEDIUM, true), sad.MoodTimeLeft, 3);
            World.NoExceptions();
        }

        [Fact]
        public void J25_Suspicious_TakesAChair_TheKeeperTalks_ByChanceACustomerOfThatChairOrLeaves_NoEndWhileOneSits()
        {
            // Level 1's data brings one: two come to this run of it.
            StandardLevelController level = Play(s => Engine.SetField(Resources.Load<LevelConfig>("Chapters/Chapter1/Levels/Level1"), "_suspiciousAmount", 2));
            LevelUIManager ui = UI;
            FinishPanel finish = Get<FinishPanel>(ui, "_finishPanel");
            PlayerController keeper = level.Player;
            SuspiciousController visitor = null;
            // One comes in place of a customer and sits on a free chair.
            Assert.True(PlayUntil(() => (visitor = World.Find<SuspiciousController>()) != null && visitor.IsSit, 100));
            IChairPoint chair = visitor.Chair;
            Assert.Same(visitor, chair.Customer);
            Assert.True(At(chair.LevelObject.StandPosition, visitor));

            // A click sends the keeper to talk for 1.5 s; then, past the success chance (0.1), it
            // gets up and leaves.
            Click(visitor);
            Assert.True(PlayUntil(() => keeper.IsService && At(visitor.PlayerStandPosition, keeper), 30));
            float start = Time.time;
            Assert.True(Engine.RunUntil(() => !keeper.IsService, 3));
            Assert.Equal(1.5f, Time.time - start, 1);
            Assert.False(chair.IsBusy);
            Assert.True(Engine.RunUntil(() => visitor == null, 20));

            // The next one (its chance set to 1 here) sits while the others are served and gone:
            // the level does not end.
            Engine.SetField(GameSettings.GameConfig, "_suspiciousBaseChance", 1f);
            TalkToSuspicious = false;
            Assert.True(PlayUntil(() => (visitor = World.Find<SuspiciousController>()) != null && visitor.IsSit, 60));
            chair = visitor.Chair;
            Assert.True(PlayUntil(() => ui.IsTimerEnd && level.Customers.Count == 0, 200));
            Engine.RunSeconds(5);
            Assert.False(ui.VictoryEffect.gameObject.activeSelf || finish.gameObject.activeSelf);

            // Talked round (the success chance set to 1 here), it turns into a customer on its
            // chair, who is served and leaves, and the level ends.
            // With the keeper's service raised a level, the talk is 10 % shorter.
            Engine.SetField(GameSettings.GameConfig, "_suspiciousSuccessChance", 1f);
            ((PlayerStats)keeper.Stats).SetServiceLevel(1);
            Click(visitor);
            Assert.True(Engine.RunUntil(() => keeper.IsService, 30));
            start = Time.time;
            Assert.True(Engine.RunUntil(() => !keeper.IsService, 3));
            Assert.InRange(Time.time - start, 1.3f, 1.4f);
            Assert.True(Engine.RunUntil(() => visitor == null, 30));
            CustomerController customer = level.Customers.Single();
            Assert.Equal((States.Sit, chair), (customer.CurrentState, (IChairPoint)customer.CurrentLevelPoint));
            Assert.True(PlayUntil(() => ui.VictoryEffect.gameObject.activeSelf || finish.gameObject.activeSelf, 100));
            World.NoExceptions();
        }
    }
}
