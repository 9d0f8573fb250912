/*
 * Zenject installer for the menu context: registers the player data, purchase, social and skill
 * services, the prefab factories for skill, quest and notification UI, and the signals the menu's
 * objects use. PlayerDataManager and SocialManager are built eagerly while the container is
 * created; the other bindings are made when first requested. SignalBusInstaller.Install comes
 * first, and every signal used in this context needs its DeclareSignal entry below.
 */
using Assets.Scripts.Ads;
using Assets.Scripts.IAP;
using Assets.Scripts.MainMenu;
using Assets.Scripts.MainMenu.ScenarioQuestUI;
using Assets.Scripts.Managers;
using Assets.Scripts.PlayerGame;
using Assets.Scripts.Scriptable.Quests;
using Assets.Scripts.Signals.Game;
using Assets.Scripts.Signals.Quests;
using Assets.Scripts.Signals.Settings;
using Assets.Scripts.Signals.Skills;
using Assets.Scripts.Social;
using Assets.Scripts.UI;
using Assets.Scripts.UI.Notification;
using Assets.Scripts.UI.Shop;
using Assets.Scripts.UI.SkillTree;
using Zenject;

namespace Assets.Scripts
{
    public class MenuInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            SignalBusInstaller.Install(Container);
            // Bind<T>().To<T>() is the same binding as Bind<T>(); NonLazy makes the container
            // build the player data up front.
            Container.Bind<PlayerDataManager>().To<PlayerDataManager>().AsSingle().NonLazy();
            Container.Bind<IAPManager>().AsSingle();
            Container.Bind<SocialManager>().AsSingle().NonLazy();

            // One instance per container, bound without its interfaces, so Zenject injects it but
            // does not run lifecycle interfaces it may implement.
            Container.Bind<SkillsManager>().AsSingle();

            Container.BindFactory<SkillLine, SkillLine.Factory>().FromComponentInNewPrefabResource("Prefabs/UI/SkillUI/SkillLine").WithGameObjectName("SkillLine");
            Container.BindFactory<SelectedSkillIcon, SelectedSkillIcon.Factory>().FromComponentInNewPrefabResource("Prefabs/UI/SkillUI/SelectedSkillPrefab").WithGameObjectName("SelectedSkillIcon");

            // Leading type arguments are Create's parameters: QuestPage.Factory.Create takes a
            // GameScenario, an int and a string, and QuestButton's takes a GameScenario and a
            // Quest.
            Container.BindFactory<GameScenario, QuestUI, QuestUI.Factory>().FromComponentInNewPrefabResource("Prefabs/UI/ScenarioQuests/QuestUI");
            Container.BindFactory<GameScenario, int, string, QuestPage, QuestPage.Factory>().FromComponentInNewPrefabResource("Prefabs/UI/ScenarioQuests/QuestPage");
            Container.BindFactory<GameScenario, Quest, QuestButton, QuestButton.Factory>().FromComponentInNewPrefabResource("Prefabs/UI/ScenarioQuests/QuestButton");
            Container.BindFactory<GoalItem, GoalItem.Factory>().FromComponentInNewPrefabResource("Prefabs/UI/ScenarioQuests/QuestGoal").WithGameObjectName("GoalItem");

            Container.BindFactory<string, string, NotificationDialog, NotificationDialog.Factory>().FromComponentInNewPrefabResource("Prefabs/UI/NotificationDialog");

            // Bound the same way in GameInstaller, so each context gets its own instance.
            Container.Bind<UIPrefabFactory>().AsSingle();

            Container.DeclareSignal<SettingsChangedSignal>();

            Container.DeclareSignal<PlayScenarioSignal>();
            Container.DeclareSignal<PlayScenarioQuestSignal>();
            Container.DeclareSignal<ChooseScenarioSignal>();

            Container.DeclareSignal<GameReadySignal>();
            Container.DeclareSignal<ToggleTutorialSignal>();

            Container.DeclareSignal<SkillButtonSignal>();
            Container.DeclareSignal<SkillTreeUIToggleSignal>();
            Container.DeclareSignal<SkillPointChangeSignal>();
            Container.DeclareSignal<PurchaseSkillSignal>();
            Container.DeclareSignal<SkillPointIncreaseSignal>();

            Container.DeclareSignal<WatchVideoSignal>();
            Container.DeclareSignal<RewardVideoCompletedSignal>();

            Container.DeclareSignal<QuestCompleteSignal>();
            Container.DeclareSignal<GoalCompleteSignal>();
            Container.DeclareSignal<QuestFailedSignal>();

            Container.DeclareSignal<PageBackSignal>();

            // Shop and purchase signals are declared only in this installer, not in GameInstaller.
            Container.DeclareSignal<IAPPurchaseItemSignal>();
            Container.DeclareSignal<IAPPurchasedItemSignal>();
            Container.DeclareSignal<ToggleShopSignal>();
            Container.DeclareSignal<IAPProductLoadedSignal>();


            Container.DeclareSignal<SocialLoggedInSignal>();
            Container.DeclareSignal<SocialShowLeaderboardSignal>();
            Container.DeclareSignal<SocialShowAchievementsSignal>();
            Container.DeclareSignal<SocialNewScoreSignal>();
        }
    }
}
