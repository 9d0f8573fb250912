/*
 * Zenject installer for the game scene: InstallBindings registers the managers, workers, UI
 * factories, object pools and signals that the scene's objects receive by injection. Services
 * bound with BindInterfacesAndSelfTo also expose their interfaces, so Zenject runs any
 * IInitializable or ITickable methods they have, while plain Bind types are only injected.
 * Prefab-backed factories and pools load from Resources paths and parent new objects under the
 * container objects set on this component.
 */
using Assets.Scripts.Ads;
using Assets.Scripts.Clouds;
using Assets.Scripts.Hurricane;
using Assets.Scripts.Managers;
using Assets.Scripts.Map;
using Assets.Scripts.PlayerGame;
using Assets.Scripts.Signals.Game;
using Assets.Scripts.Signals.Hurricane;
using Assets.Scripts.Signals.Quests;
using Assets.Scripts.Signals.Settings;
using Assets.Scripts.Signals.Skills;
using Assets.Scripts.Social;
using Assets.Scripts.Spawns;
using Assets.Scripts.UI;
using Assets.Scripts.UI.Bubbles;
using Assets.Scripts.UI.FadingLog;
using Assets.Scripts.UI.GameQuest;
using Assets.Scripts.UI.Map;
using Assets.Scripts.UI.Notification;
using Assets.Scripts.UI.SkillTree;
using Assets.Scripts.WaterZone;
using Assets.Scripts.Workers;
using UnityEngine;
using Zenject;

namespace Assets.Scripts
{
    public class GameInstaller : MonoInstaller
    {
        /// <summary>
        /// Scene objects assigned in the Inspector; all six are read through .transform during
        /// InstallBindings, so an unassigned one throws there and the bindings after that line are
        /// not registered.
        /// </summary>
        public GameObject CityIconContainer;
        public GameObject AreaIconContainer;
        public GameObject ScoreBubbleContainer;
        public GameObject WaterZoneContainer;
        public GameObject GoalContainer;
        public GameObject EffectsContainer;

        public override void InstallBindings()
        {
            // Gives this container the SignalBus that the DeclareSignal entries below and any
            // injected SignalBus rely on.
            SignalBusInstaller.Install(Container);

            // AsSingle gives one shared instance per container; BindInterfacesAndSelfTo also binds
            // each interface the class implements, which is how Zenject finds lifecycle interfaces
            // such as ITickable on it.
            Container.BindInterfacesAndSelfTo<AdManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<RewardVideoManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<SkipableVideoManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<BannerAdManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<FadingLogger>().AsSingle();

            // NonLazy creates InitManager while the container is built instead of waiting until
            // something requests it.
            Container.BindInterfacesAndSelfTo<InitManager>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<GameManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<MapManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<DamageManager>().AsSingle();
            // Bound with Bind only, so these are injectable by concrete type, but Zenject does not
            // call interface lifecycle methods on them even if they implement them.
            Container.Bind<PlayerDataManager>().AsSingle();
            Container.Bind<CloudManager>().AsSingle();
            Container.Bind<TurningController>().AsSingle();
            Container.Bind<WorkerManager>().AsSingle();

            Container.Bind<MapHelper>().AsSingle();
            Container.Bind<AreaWorker>().AsSingle();
            Container.Bind<CityWarnWorker>().AsSingle();
            Container.Bind<ActiveAreaWorker>().AsSingle();
            Container.Bind<HurricanePathWorker>().AsSingle();

            Container.Bind<HurricaneManager>().AsSingle();
            Container.Bind<GameStatManager>().AsSingle();
            Container.Bind<TurningManager>().AsSingle();
            Container.Bind<SkillsManager>().AsSingle();

            Container.BindInterfacesAndSelfTo<SpawnManager>().AsSingle();
            // SocialManager is created eagerly with NonLazy, unlike the plain-bound managers
            // above.
            Container.Bind<SocialManager>().AsSingle().NonLazy();

            // Order -1 places these two ahead of bindings left at the default order 0 in Zenject's
            // initialize and tick passes.
            Container.BindExecutionOrder<InitManager>(-1);
            Container.BindExecutionOrder<AdManager>(-1);

            Container.Bind<UIPrefabFactory>().AsSingle();
            // Each Create instantiates a new copy of the prefab at this Resources path, renames
            // its GameObject and returns its component of the bound type.
            Container.BindFactory<SkillLine, SkillLine.Factory>().FromComponentInNewPrefabResource("Prefabs/UI/SkillUI/SkillLine").WithGameObjectName("SkillLine");
            Container.BindFactory<SelectedSkillIcon, SelectedSkillIcon.Factory>().FromComponentInNewPrefabResource("Prefabs/UI/SkillUI/SelectedSkillPrefab").WithGameObjectName("SelectedSkillIcon");
            // Pools reuse instances: Spawn hands back a released one when available and otherwise
            // instantiates the prefab, and Despawn returns it to the pool instead of destroying
            // it.
            Container.BindMemoryPool<Cloud, Cloud.Pool>().FromComponentInNewPrefabResource("Prefabs/Cloud").WithGameObjectName("Cloud").UnderTransform(WaterZoneContainer.transform);
            Container.BindMemoryPool<WarnedCityIcon, WarnedCityIcon.Pool>().FromComponentInNewPrefabResource("Prefabs/UI/CityInfo/WarnedCityIcon").WithGameObjectName("WarnedCityIcon").UnderTransform(CityIconContainer.transform);
            Container.BindMemoryPool<WarnedAreaIcon, WarnedAreaIcon.Pool>().FromComponentInNewPrefabResource("Prefabs/UI/CityInfo/WarnedAreaIcon").WithGameObjectName("WarnedAreaIcon").UnderTransform(AreaIconContainer.transform);
            Container.BindMemoryPool<ScoreBubble, ScoreBubble.Pool>().FromComponentInNewPrefabResource("Prefabs/UI/Scores/ScoreBubble").WithGameObjectName("ScoreBubble").UnderTransform(ScoreBubbleContainer.transform);

            Container.BindFactory<Goal, Goal.Factory>().FromComponentInNewPrefabResource("Prefabs/UI/Quest/Goal").WithGameObjectName("GoalItem").UnderTransform(GoalContainer.transform);
            Container.BindFactory<QuestCompleted, QuestCompleted.Factory>().FromComponentInNewPrefabResource("Prefabs/UI/Quest/CompleteQuestEffect").WithGameObjectName("CompletedQuest").UnderTransform(EffectsContainer.transform);
            // Leading type arguments are Create's parameters, so QuestFailed.Factory.Create takes
            // a string and the AreaIndicatorController factory takes a Vector2, both passed into
            // the new component.
            Container.BindFactory<string, QuestFailed, QuestFailed.Factory>().FromComponentInNewPrefabResource("Prefabs/UI/Quest/FailedQuest").WithGameObjectName("FailedQuest").UnderTransform(EffectsContainer.transform);
            Container.BindFactory<Vector2, AreaIndicatorController, AreaIndicatorController.Factory>().FromComponentInNewPrefabResource("Prefabs/UI/Quest/AreaIndicator").WithGameObjectName("AreaIndicator").UnderTransform(EffectsContainer.transform);

            // No UnderTransform here, so dialogs are not parented under any of the container
            // objects.
            Container.BindFactory<string, string, NotificationDialog, NotificationDialog.Factory>().FromComponentInNewPrefabResource("Prefabs/UI/NotificationDialog");

            // With no From method these factories build PlayerArea and PlayerCity with new rather
            // than from a prefab, passing the file data, plus a PlayerArea for cities, into the
            // new object.
            Container.BindFactory<AreaFileData, PlayerArea, PlayerArea.Factory>();
            Container.BindFactory<PlayerArea, CityFileData, PlayerCity, PlayerCity.Factory>();

            // A pool of plain objects with no prefab, created by Zenject as needed.
            Container.BindMemoryPool<AreaDamageInterval, AreaDamageInterval.Pool>();

            // Every signal fired or subscribed to through this container's SignalBus needs a
            // declaration here; Zenject raises an error for undeclared signal types.
            Container.DeclareSignal<SkillPointChangeSignal>();
            Container.DeclareSignal<SkillButtonSignal>();
            Container.DeclareSignal<SkillCategorySignal>();
            Container.DeclareSignal<SkillTreeUIToggleSignal>();
            Container.DeclareSignal<PurchaseSkillSignal>();
            Container.DeclareSignal<SkillPointIncreaseSignal>();

            Container.DeclareSignal<SettingsChangedSignal>();
            Container.DeclareSignal<ToggleSettingsSignal>();

            Container.DeclareSignal<AreaDamageSignal>();

            Container.DeclareSignal<GameReadySignal>();

            Container.DeclareSignal<MainMenuSignal>();
            Container.DeclareSignal<GamePauseToggleSignal>();
            Container.DeclareSignal<GameFastForwardSignal>();
            Container.DeclareSignal<SummaryToggleSignal>();
            Container.DeclareSignal<GameOverSignal>();
            Container.DeclareSignal<GameResetSignal>();


            Container.DeclareSignal<QuestCompleteSignal>();
            Container.DeclareSignal<GoalCompleteSignal>();
            Container.DeclareSignal<QuestFailedSignal>();

            Container.DeclareSignal<WatchVideoSignal>();
            Container.DeclareSignal<RewardVideoCompletedSignal>();

            Container.DeclareSignal<HurricaneTurnEndSignal>();
            Container.DeclareSignal<HurricaneTurnStartSignal>();
            Container.DeclareSignal<HurricaneSpeedSignal>();

            Container.DeclareSignal<CloudEnterSignal>();
            Container.DeclareSignal<CloudExitSignal>();
            Container.DeclareSignal<CloudDrainedSignal>();
            Container.DeclareSignal<CloudCreatedSignal>();
            Container.DeclareSignal<CloudDestroyedSignal>();

            Container.DeclareSignal<WaterZoneEnterSignal>();
            Container.DeclareSignal<WaterZoneExitSignal>();

            Container.DeclareSignal<SocialLoggedInSignal>();
            Container.DeclareSignal<SocialShowLeaderboardSignal>();
            Container.DeclareSignal<SocialShowAchievementsSignal>();
            Container.DeclareSignal<SocialNewScoreSignal>();
        }
    }
}
