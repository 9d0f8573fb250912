/*
 * Checks game-scene behaviour that is easy to break: goal text for area damage, recovery of the
 * turn meter, purchased turning skills surviving a reset, and the GlobalWarming completion check.
 * Play sets the static scenario and quest before opening the main scene, so the scene starts with
 * that quest.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Hurricane;
using Assets.Scripts.Managers;
using Assets.Scripts.Map;
using Assets.Scripts.PlayerGame;
using Assets.Scripts.Scriptable.Quests;
using Assets.Scripts.Signals.Game;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Zenject;
using QuestGoal = Assets.Scripts.Scriptable.Quests.Goal;

namespace HurricaneOutbreak.Tests
{
    public class SlipTests : Game
    {
        private static void Play(Quest quest)
        {
            PlayerGameData.GameScenario = GameScenario.Realistic;
            PlayerGameData.CurrentQuest = quest;
            Open("main");
        }

        [Fact]
        public void DamageAreaGoalShowsTheStructureDamageDoneInTheArea()
        {
            // A single DamageArea goal for Florida with a target of 1000000, built directly
            // instead of loaded from resources.
            var goal = new QuestGoal { name = "Wreck Florida", type = GoalType.DamageArea, value = 1000000, textValue = "Florida" };
            var quest = ScriptableObject.CreateInstance<Quest>();
            quest.questName = "Damage";
            quest.maxstrength = 7;
            quest.goals = new List<QuestGoal> { goal };
            Play(quest);
            // Structure damage is set to 1234 and flood damage to 99; the goal text must show only
            // the 1234, not 1333 or any total that includes flood.
            var florida = Resolve<MapManager>().Areas["Florida"].AreaDamageTotal;
            florida.StructureDamage = 1234;
            florida.FloodDamage = 99;
            Frames(3);

            // Single also checks that exactly one goal row exists.
            var text = Object.FindObjectsOfType<Assets.Scripts.UI.GameQuest.Goal>().Single().GetComponentInChildren<Text>().text;
            Assert.Equal("1234/1000000 Structure Damage in Florida", text);
        }

        [Fact]
        public void AHeldTurnRecoversFromAnEmptyMeterInEitherDirection()
        {
            Play(Resources.Load<Quest>("Quests/Realistic/Cat1/FirstLandfall"));
            Run("click PlayPauseButton");
            var turning = Resolve<TurningManager>();
            // Empties the meter and then ticks ten times with one direction held; in either
            // direction the meter must end above zero.
            float Held(bool left)
            {
                turning.TurnAmountRemaining = 0;
                for (var i = 0; i < 10; i++) turning.Tick(left, !left);
                return turning.TurnAmountRemaining;
            }

            Assert.True(Held(true) > 0);
            Assert.True(Held(false) > 0);
        }

        [Fact]
        public void RetryKeepsTheTurningSkill()
        {
            // These capacity skills must raise TurnSpeed above 15 and TurnRecoveryRate above 2,
            // and a GameResetSignal, as fired on retry, must leave both values unchanged.
            Buy("Capacity1", "Capacity3", "Capacity4");
            Play(Resources.Load<Quest>("Quests/Realistic/Cat1/FirstLandfall"));
            var turning = Resolve<TurningManager>();
            var (speed, recovery) = (turning.TurnSpeed, turning.TurnRecoveryRate);
            Assert.True(speed > 15 && recovery > 2);

            Resolve<SignalBus>().Fire<GameResetSignal>();
            Assert.Equal((speed, recovery), (turning.TurnSpeed, turning.TurnRecoveryRate));
        }

        [Fact]
        public void GlobalWarmingCountsAsCompletedOnlyWhenAllItsQuestsAre()
        {
            Open("menu");
            var data = Resolve<PlayerDataManager>();
            // The scenario is not counted as complete after one quest, only once every quest in
            // Page1 is done.
            Assert.False(data.CompletedAllQuests(GameScenario.GlobalWarming));

            var quests = Resources.LoadAll<Quest>("Quests/GlobalWarming/Page1");
            data.CompleteQuest(quests[0]);
            Assert.False(data.CompletedAllQuests(GameScenario.GlobalWarming));
            foreach (var quest in quests) data.CompleteQuest(quest);
            Assert.True(data.CompletedAllQuests(GameScenario.GlobalWarming));
        }
    }
}
