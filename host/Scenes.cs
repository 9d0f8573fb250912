// The host's scene builders: the objects of the menu and game scenes that the scripts look up or that carry their
// MonoBehaviours, with the fields Unity's scene files would set and the button listeners Unity would wire.
using System;
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.Clouds;
using Assets.Scripts.Hurricane;
using Assets.Scripts.MainMenu;
using Assets.Scripts.Managers;
using Assets.Scripts.Scriptable.Quests;
using Assets.Scripts.Spawns;
using Assets.Scripts.UI.CityInfo;
using Assets.Scripts.UI.FadingLog;
using Assets.Scripts.UI.GameQuest;
using Assets.Scripts.UI.GameUI;
using Assets.Scripts.UI.Hurricane;
using Assets.Scripts.UI.Leaderboards;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using WorldMapStrategyKit;
using Zenject;

namespace HurricaneOutbreak.Host
{
    public static class Scenes
    {
        /// <summary>
        /// These are the names EngineLoop.LoadScene takes; Program loads "menu" at start.
        /// </summary>
        public static void Register()
        {
            EngineLoop.RegisterScene("menu", BuildMenu);
            EngineLoop.RegisterScene("main", BuildGame);
        }

        /// <summary>
        /// SetParent with false keeps the new object's local values, so it sits at its parent's
        /// origin. An object meant to be inactive is parented first and then switched off.
        /// </summary>
        private static GameObject Make(string name, Transform parent, bool active = true)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            if (!active) go.SetActive(false);
            return go;
        }

        /// <summary>
        /// Creates a child object, adds one component to it and returns that component.
        /// </summary>
        private static T Add<T>(string name, Transform parent, bool active = true) where T : Component => Make(name, parent, active).AddComponent<T>();

        /// <summary>
        /// Each button gets a child Text named "Text" that holds the button's name. This lets click
        /// find the button by name or by label, and show prints it as [button "name"]. With no
        /// onClick, no listener is added.
        /// </summary>
        private static Button Button(string name, Transform parent, Action onClick = null)
        {
            var button = Add<Button>(name, parent);
            Add<Text>("Text", button.transform).text = name;
            if (onClick != null) button.onClick.AddListener(() => onClick());
            return button;
        }

        // SceneContext's object is created first and inactive; every scene object goes under it, so that the
        // context installs and injects before any Awake (see stubs/Zenject/SceneContext.cs).
        private static GameObject Common(out GameObject root)
        {
            root = new GameObject("SceneContext");
            root.SetActive(false);
            root.AddComponent<SceneContext>();
            // Tagged MainCamera, the tag that Unity's Camera.main looks for.
            var camera = Make("Main Camera", root.transform);
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
            Add<EventSystem>("EventSystem", root.transform);
            var canvas = Make("Canvas", root.transform);
            canvas.AddComponent<Canvas>();
            ((RectTransform)canvas.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
            // The canvas centre is the screen centre, e.g. (400, 300) on an 800×600 screen.
            // Children left at their local origin therefore fall inside the bounds that Program's
            // Visible checks.
            canvas.transform.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
            return canvas;
        }

        /// <summary>
        /// The installer must be in the list before the root is activated, because activation
        /// starts the context and wakes every object built beneath it. Both builders call this only
        /// after all their objects exist.
        /// </summary>
        private static void Start(GameObject root, MonoInstaller installer)
        {
            root.GetComponent<SceneContext>().Installers.Add(installer);
            root.SetActive(true);
        }

        public static void BuildMenu()
        {
            var canvas = Common(out var root).transform;
            // The installer and the menu controller sit on the context's own object, not under the
            // canvas.
            var installer = root.AddComponent<MenuInstaller>();
            var menu = root.AddComponent<MainMenuController>();
            var menuUI = Make("MenuUI", canvas);
            ((RectTransform)menuUI.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
            menu.menuUI = menuUI;
            menu.loadingBar = Add<Slider>("LoadingBar", canvas);
            // The quit dialog starts inactive, so show and click pass it over until something
            // activates it.
            menu.quitDialog = Make("QuitDialog", canvas, false);
            Add<Text>("Text", menu.quitDialog.transform).text = "Quit the game?";
            Button("Yes", menu.quitDialog.transform, menu.QuitGame);
            Button("No", menu.quitDialog.transform, menu.CancelQuit);
            Button("Play", menuUI.transform, menu.QuestMode);
            // Yes, No and Play call the menu controller's methods, while Shop, Premium, Tutorial
            // and Leaderboard get no listener here, only a component on their object.
            Button("Shop", menuUI.transform).gameObject.AddComponent<StoreButtonController>();
            Button("Premium", menuUI.transform).gameObject.AddComponent<PremiumAdController>();
            Button("Tutorial", menuUI.transform).gameObject.AddComponent<TutorialButton>();
            Button("Leaderboard", menuUI.transform).gameObject.AddComponent<LeaderboardButton>();
            Start(root, installer);
        }

        /// <summary>
        /// Every object is built while the root is still inactive, and the installer's containers
        /// are set before Start activates it.
        /// </summary>
        public static void BuildGame()
        {
            var canvas = Common(out var root).transform;
            var installer = root.AddComponent<GameInstaller>();
            installer.CityIconContainer = Make("CityIconUI", canvas);
            installer.AreaIconContainer = Make("AreaIconUI", canvas);
            installer.ScoreBubbleContainer = Make("ScoreBubbles", canvas);
            installer.WaterZoneContainer = Make("Clouds", root.transform);
            installer.GoalContainer = Make("Goals", canvas);
            installer.EffectsContainer = Make("Effects", canvas);

            var map = Add<WMSK>("WorldMap", root.transform);
            map.transform.localScale = new Vector3(200, 100, 1);

            var quest = Add<CurrentQuest>("CurrentQuest", canvas);
            quest.Current = Resources.Load<Quest>("Quests/Freeplay");
            quest.QuestName = Add<Text>("QuestName", quest.transform);

            var storm = Make("Hurricane", root.transform);
            // The storm carries a HurricaneController, which is what makes show print its map
            // position, heading and country.
            storm.tag = "Hurricane";
            storm.AddComponent<CircleCollider2D>();
            storm.AddComponent<TrailRenderer>();
            storm.AddComponent<LineRenderer>();
            storm.AddComponent<HurricaneController>();

            var camera = root.transform.Find("Main Camera").gameObject;
            // The camera starts at x −38, y 11, beside the spawn points below and 10 units back on
            // z, with the storm as its target.
            camera.transform.position = new Vector3(-38, 11, -10);
            camera.AddComponent<CameraController>().target = storm.transform;

            var gameUI = Add<GameUI>("GameUI", canvas);
            Button("Settings", gameUI.transform, gameUI.OnSettingsButton);
            Button("Upgrades", gameUI.transform, gameUI.OnSkillTreeUIButton);
            // Each turn control is an Image with an EventTrigger that starts with no entries, so
            // press and release on it do nothing until a script adds entries.
            foreach (var side in new[] { "TurnLeft", "TurnRight" })
            {
                Add<Image>(side, gameUI.transform).gameObject.AddComponent<EventTrigger>();
            }
            var fast = Button("FastForwardButton", gameUI.transform, gameUI.OnFastForwardButton);
            fast.gameObject.AddComponent<CanvasRenderer>();
            fast.gameObject.AddComponent<GameSpeedButton>();
            var pause = Button("PlayPauseButton", gameUI.transform, gameUI.OnPauseToggleButton);
            pause.gameObject.AddComponent<CanvasRenderer>();
            pause.gameObject.AddComponent<GameSpeedButton>();

            var hud = Add<HurricaneHud>("HurricaneHUDUI", canvas);
            hud.HurricaneStrength = Add<Text>("Strength", hud.transform);
            hud.HurricaneCategory = Add<Text>("Category", hud.transform);
            hud.WindSpeed = Make("WindSpeed", hud.transform).GetComponent<RectTransform>();
            hud.GustSpeed = Make("GustSpeed", hud.transform).GetComponent<RectTransform>();
            hud.HurricaneStrengthRadial = Add<Image>("StrengthRadial", hud.transform);

            var speed = Make("SpeedUI", canvas);
            var speedPanel = Make("Panel", speed.transform);
            var speedUI = speed.AddComponent<SpeedUI>();
            // Fast and Slow sit in a panel under SpeedUI and get no listener here.
            speedUI.FastButton = Button("Fast", speedPanel.transform);
            speedUI.SlowButton = Button("Slow", speedPanel.transform);
            speedUI.SpeedText = Add<Text>("Speed", speedPanel.transform);

            var info = Add<CityInfoManager>("CityInfo", canvas);
            info.Panel = Make("Panel", info.transform).GetComponent<RectTransform>();
            info.Damage = Add<Text>("Damage", info.Panel);
            info.Flood = Add<Text>("Flood", info.Panel);
            info.Deaths = Add<Text>("Deaths", info.Panel);

            var sound = Make("SoundManager", root.transform);
            sound.AddComponent<AudioSource>();
            var soundManager = sound.AddComponent<SoundManager>();
            // The sound manager gets four named child sources, besides the AudioSource on its own
            // object.
            soundManager.HurricaneWind = Add<AudioSource>("HurricaneWind", sound.transform);
            soundManager.HurricaneDamage = Add<AudioSource>("HurricaneDamage", sound.transform);
            soundManager.MainMusicTrack = Add<AudioSource>("MainMusicTrack", sound.transform);
            soundManager.SlaveMusicTrack = Add<AudioSource>("SlaveMusicTrack", sound.transform);
            soundManager.TurnSound = new AudioClip { name = "Turn" };

            var log = Make("Log", canvas);
            // Seven log lines, each with a FadingLog whose Order is its index, 0 to 6.
            for (var i = 0; i < 7; i++)
            {
                var line = Add<Text>("LogLine" + i, log.transform);
                line.gameObject.AddComponent<FadingLog>().Order = i;
            }

            // Three ordinary spawn points close together, turned 178° to 182° about z.
            foreach (var (x, y, angle) in new[] { (-36.5f, 10.3f, 180f), (-36.8f, 10.6f, 178f), (-36.2f, 10.1f, 182f) })
                Spawn<SpawnPoint>("SpawnPoint", root.transform, x, y, angle);
            foreach (var (name, x, y, angle) in Historical)
                Spawn<SpawnPointHistorical>(name, root.transform, x, y, angle);

            // Three cloud spawn points, all west of the first spawn point.
            foreach (var (x, y) in new[] { (-45f, 8f), (-50f, 14f), (-38f, 13f) })
                Add<CloudSpawn>("CloudSpawn", root.transform).transform.position = new Vector3(x, y, 0);
            // Each zone's box is centred on its position. The first spans x −54.4 to −32.2 (−43.3
            // ± 11.1) and the second −32.2 to −25.0 (−28.6 ± 3.6), so they meet at x −32.2, and
            // both cover y 4.4 to 17.2.
            foreach (var (x, y, w, h) in new[] { (-43.3f, 10.8f, 22.2f, 12.8f), (-28.6f, 10.8f, 7.2f, 12.8f) })
            {
                var zone = Add<Assets.Scripts.WaterZone.WaterZone>("WaterZone", root.transform);
                zone.transform.position = new Vector3(x, y, 0);
                zone.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(w, h);
            }

            // The skill tree that the Upgrades button toggles: enabled with the scene, so that its panel selects its first
            // skill, then hidden, as the menu creates and hides its own.
            var tree = Resources.InstantiatePrefab("Prefabs/UI/SkillTreeUI", root.transform, null);
            Start(root, installer);
            tree.SetActive(false);
        }

        // One historical spawn point per quest that has one, named after the quest.
        public static readonly (string name, float x, float y, float angle)[] Historical = { ("HurricaneAndrew", -41.667f, 14.111f, 180f) };

        /// <summary>
        /// The position is set in world space and the rotation locally; under the unrotated root
        /// both describe the same turn about z.
        /// </summary>
        private static void Spawn<T>(string name, Transform parent, float x, float y, float angle) where T : Component
        {
            var spawn = Add<T>(name, parent);
            spawn.transform.position = new Vector3(x, y, 0);
            spawn.transform.localRotation = Quaternion.Euler(0, 0, angle);
        }
    }
}
