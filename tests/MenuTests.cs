/*
 * Drives the main menu the way a player would, issuing text commands and checking the text that
 * "show" prints back. It walks through page changes, the quit prompt, failed purchases, quest
 * unlocking, starting a game, freeplay, the skill tree, the shop and sign-in. Some tests change
 * saved progress through PlayerDataManager and then call Reload, to check that the menu reflects
 * and keeps that progress. Static PlayerGameData is reset before each test, so quest and scenario
 * choices cannot leak from one test into the next.
 */
using System.Linq;
using Assets.Scripts.IAP;
using Assets.Scripts.Managers;
using Assets.Scripts.MainMenu.ScenarioQuestUI;
using Assets.Scripts.PlayerGame;
using Assets.Scripts.Scriptable.Quests;
using Assets.Scripts.Scriptable.Skills;
using Assets.Scripts.Signals.Skills;
using HurricaneOutbreak.Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Zenject;

namespace HurricaneOutbreak.Tests
{
    // The menu as a player uses it, through the host's commands on the host's menu scene.
    public class MenuTests : Game
    {
        public MenuTests()
        {
            // xUnit creates a new instance for each test, so clearing these static fields here
            // gives every test the same Realistic scenario and no chosen quest.
            PlayerGameData.CurrentQuest = null;
            PlayerGameData.GameScenario = GameScenario.Realistic;
            Open("menu");
        }

        private static bool Interactable(string name) => Program.Find(name).GetComponent<Button>().interactable;
        private static string Text(string name) => Program.Find(name).GetComponent<Text>().text;
        /// <summary>
        /// Only Realistic buttons are kept, and they are sorted by quest id, so index 0 is the
        /// first quest in unlock order; the unlocking assertions rely on this order.
        /// </summary>
        private static QuestButton[] QuestButtons() => Object.FindObjectsOfType<QuestButton>().Where(b => b.Scenario == GameScenario.Realistic).OrderBy(b => b.Quest.id).ToArray();
        /// <summary>
        /// Range(1, 5) gives categories Cat1 through Cat5, so this collects every Realistic quest
        /// across all five category folders, sorted by id.
        /// </summary>
        private static Quest[] RealisticQuests() => Enumerable.Range(1, 5).SelectMany(i => Resources.LoadAll<Quest>($"Quests/Realistic/Cat{i}")).OrderBy(q => q.id).ToArray();

        /// <summary>
        /// Reopens the menu and waits one frame before anything is queried, so the buttons are
        /// rebuilt from progress saved earlier in the test.
        /// </summary>
        private static void Reload()
        {
            Open("menu");
            Frames(1);
        }

        [Fact]
        public void PagesSlideAndEscapeAsksBeforeQuitting()
        {
            // The "show" output lists each element as its name followed by a bracketed kind and
            // label, which is what these substrings match.
            Assert.Contains("Play [button \"Play\"]", Run("show"));
            Run("click Play");
            // Thirty frames give the page slide time to finish before the screen is read.
            Frames(30);
            var screen = Run("show");
            Assert.Contains("Realistic [button \"Realistic\"]", screen);
            Assert.DoesNotContain("Play [button", screen);
            Run("click Back");
            Frames(30);
            Assert.Contains("Play [button", Run("show"));
            Assert.DoesNotContain("Realistic [button", Run("show"));

            // Escape does not quit at once: a confirmation appears, "No" dismisses it, and only
            // "Yes" sets QuitRequested.
            Run("key Escape");
            Assert.Contains("\"Quit the game?\"", Run("show"));
            Run("click No");
            Assert.DoesNotContain("Quit the game?", Run("show"));
            Run("key Escape");
            Run("click Yes");
            Assert.True(EngineLoop.QuitRequested);
        }

        [Fact]
        public void RealisticOpensQuestsAndGlobalWarmingStaysLockedWhenThePurchaseFails()
        {
            Run("click OK"); // the sign-in notification
            Run("click Play");
            Frames(30);
            Assert.False(Interactable("GlobalWarming"));
            // Unlock leaves GlobalWarming disabled, and clicking a disabled button reports "not
            // interactable" instead of acting.
            Run("click Unlock");
            Assert.Contains("not interactable", Run("click GlobalWarming"));
            // The failure message names the product id in lower case, and its OK button has to be
            // dismissed before it leaves the screen.
            Assert.Contains("globalwarming", Text("Message"));
            Assert.Contains("OK [button", Run("show"));
            Run("click OK");
            Assert.DoesNotContain("OK [button", Run("show"));
            Assert.False(Resolve<PlayerDataManager>().HasNonConsumableItem(IAPItem.GlobalWarming));
            Assert.False(Interactable("GlobalWarming"));

            Run("click Realistic");
            Frames(30);
            var screen = Run("show");
            Assert.Contains("PageTitle \"Category 1\"", screen);
            Assert.Contains("[button \"First Landfall\"]", screen);
        }

        [Fact]
        public void QuestsUnlockOneAfterAnotherAndCompletedOnesShowZeroPoints()
        {
            // Each button's texts and goal list come from its own Quest, with one Text per goal;
            // at first only the first quest is open and every later one shows its lock.
            var buttons = QuestButtons();
            Assert.True(buttons.Length >= 2);
            Assert.All(buttons, b => Assert.False(string.IsNullOrEmpty(b.QuestText.text)));
            Assert.All(buttons, b => Assert.Equal($"{b.Quest.skillPoints} Hurricane Points", b.SPText.text));
            Assert.All(buttons, b => Assert.Equal(b.Quest.goals.Count, b.GoalList.GetComponentsInChildren<Text>().Length));
            Assert.True(buttons[0].GetComponent<Button>().interactable);
            Assert.All(buttons.Skip(1), b => Assert.True(b.Locked.activeSelf && !b.GetComponent<Button>().interactable));

            // Completing the first quest and reloading must mark it completed and show 0 points,
            // since its points were already earned. Only the next quest opens, while the third
            // stays locked.
            Resolve<PlayerDataManager>().CompleteQuest(buttons[0].Quest);
            Reload();
            buttons = QuestButtons();
            Assert.True(buttons[0].Completed.activeSelf);
            Assert.Equal("0 Hurricane Points", buttons[0].SPText.text);
            Assert.True(buttons[1].GetComponent<Button>().interactable);
            Assert.False(buttons[1].Locked.activeSelf);
            Assert.False(buttons[2].GetComponent<Button>().interactable);
        }

        [Fact]
        public void QuestButtonStartsTheGameWithThatQuest()
        {
            Run("click Play");
            Frames(30);
            Run("click Realistic");
            Frames(30);
            var first = QuestButtons()[0];
            first.GetComponent<Button>().Click(); // what `click` does, before the frame that applies the load
            // The quest is assigned during the click itself, before any frame passes.
            Assert.Same(first.Quest, PlayerGameData.CurrentQuest);
            var screen = Run("show");
            // At this point the loading bar stands at 0 and the quest list has already gone from
            // the screen.
            Assert.Contains("LoadingBar [slider 0]", screen);
            Assert.DoesNotContain("First Landfall", screen);
            Frames(1);
            // Once the load is applied, a HurricaneController must appear within the limit given
            // to Until, and MainMenuController must be gone, showing that the scene was replaced.
            Until(() => Object.FindObjectOfType<Assets.Scripts.Hurricane.HurricaneController>() != null, 10);
            Assert.Null(Object.FindObjectOfType<Assets.Scripts.MainMenu.MainMenuController>());
        }

        [Fact]
        public void RealisticFreeplayOpensOnceEveryRealisticQuestIsDone()
        {
            // Freeplay starts locked and shows its locked text.
            Assert.False(Interactable("RealisticFreeplay"));
            Assert.True(Program.Find("RealisticFreeplay").GetComponent<Assets.Scripts.MainMenu.ScenarioUI.FreeplayScenarioButton>().LockedText.gameObject.activeSelf);

            var data = Resolve<PlayerDataManager>();
            // Every Realistic quest is completed here, so the freeplay condition is met.
            foreach (var quest in RealisticQuests()) data.CompleteQuest(quest);
            Reload();
            Run("click Play");
            Frames(30);
            Assert.True(Interactable("RealisticFreeplay"));
            // Clicking freeplay sets the scenario to RealisticFreeplay and then loads the game
            // scene.
            Run("click RealisticFreeplay");
            Assert.Equal(GameScenario.RealisticFreeplay, PlayerGameData.GameScenario);
            Until(() => Object.FindObjectOfType<Assets.Scripts.Hurricane.HurricaneController>() != null, 10);
        }

        [Fact]
        public void SkillTreeBuysWhatPointsAndPrerequisitesAllowAndKeepsIt()
        {
            var data = Resolve<PlayerDataManager>();
            var first = (BaseSkill)Program.Find("WindDamage").GetComponent<Assets.Scripts.UI.SkillTree.SkillButton>().Skill;
            var second = (BaseSkill)Program.Find("StormSurge").GetComponent<Assets.Scripts.UI.SkillTree.SkillButton>().Skill;
            // The player is given exactly the cost of WindDamage. For example, if it costs N, N
            // points show as available and the purchase leaves 0, which is why StormSurge cannot
            // be bought afterwards.
            Resolve<SignalBus>().Fire(new SkillPointIncreaseSignal(first.cost));
            Run("click Play");
            Frames(30);
            Run("click Realistic");
            Frames(30);
            Run("click Upgrades");
            Assert.Contains($"\"{first.cost} Hurricane Points Available\"", Run("show"));

            Run("click StormSurge"); // needs WindDamage first
            // Selecting a skill shows its description and cost even while it cannot be bought.
            Assert.Equal(second.description, Text("DescriptionText"));
            Assert.Equal($"{second.cost}", Text("Cost"));
            Assert.False(Interactable("Buy"));

            Run("click WindDamage");
            Assert.Equal(first.description, Text("DescriptionText"));
            Assert.True(Interactable("Buy"));
            Run("click Buy");
            Assert.True(data.HasSkill(first));
            Assert.Equal(0, data.SkillPoints);
            Assert.Contains("\"0 Hurricane Points Available\"", Run("show"));
            Run("click StormSurge");
            Assert.False(Interactable("Buy")); // too few points now

            // The Ability tab reveals AbilitySkills, and Close removes the whole skill tree,
            // including its points line.
            Run("click Ability");
            Assert.True(Program.Find("AbilitySkills").activeInHierarchy);
            Run("click Close");
            Assert.DoesNotContain("Hurricane Points Available", Run("show"));

            Reload(); // kept in the same data folder
            data = Resolve<PlayerDataManager>();
            Assert.True(data.HasSkill(first));
            Assert.Equal(0, data.SkillPoints);
        }

        [Fact]
        public void ShopAndPremiumEndUnpaid()
        {
            // Dismisses the sign-in notification first, so the Shop button can be reached.
            Run("click OK");
            Run("click Shop");
            var screen = Run("show");
            foreach (var item in new[] { "Premium", "GlobalWarming", "Booster1", "Booster2" }) Assert.Contains($"Buy{item} [button", screen);
            // IAPManager lists only products with a receipt, so an unpaid product's price text stays empty.
            Assert.Equal("", Text("BuyPremium/Price"));
            // Buying a booster fails, and the message names its lower-case product id with a
            // PurchaseFailureReason.
            Run("click BuyBooster1");
            Assert.Contains("booster1', PurchaseFailureReason", Text("Message"));
            Run("click OK");
            // An empty reply means the click went through; the shop must then be gone from the
            // screen.
            Assert.Equal("", Run("click ShopUI/Panel/Back"));
            Assert.DoesNotContain("BuyPremium", Run("show"));

            // The menu's Premium button fails the same way: the button stays, no Premium item is
            // recorded and no points are granted.
            Run("click Premium");
            Assert.Contains("premium', PurchaseFailureReason", Text("Message"));
            Run("click OK");
            Assert.Contains("Premium [button \"Premium\"]", Run("show"));
            Assert.False(Resolve<PlayerDataManager>().HasNonConsumableItem(IAPItem.Premium));
            Assert.Equal(0, Resolve<PlayerDataManager>().SkillPoints);
        }

        [Fact]
        public void TutorialSignInAndLeaderboard()
        {
            // Without sign-in, a login failure is shown and the leaderboard button is disabled
            // with a note saying so.
            var screen = Run("show");
            Assert.Contains("Failed to login", screen);
            Assert.Contains("Leaderboard [button \"High Scores (not signed into google play)\" disabled]", screen);
            // The tutorial shows UpgradesText until it is closed.
            Run("click Tutorial");
            Assert.Contains("UpgradesText", Run("show"));
            Run("click Close");
            Assert.DoesNotContain("UpgradesText", Run("show"));
        }

        [Fact]
        public void CompletedQuestsSurviveANewMenu()
        {
            // Completing the first Realistic quest must grant its skillPoints. Both the completion
            // and the points must still be there on a new menu, and the second quest button must
            // be open.
            var first = RealisticQuests()[0];
            Resolve<PlayerDataManager>().CompleteQuest(first);
            Reload();
            Assert.True(Resolve<PlayerDataManager>().QuestCompleted(first.id));
            Assert.Equal(first.skillPoints, Resolve<PlayerDataManager>().SkillPoints);
            Assert.True(QuestButtons()[1].GetComponent<Button>().interactable);
        }
    }
}
