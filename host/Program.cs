// The start: plays Unity's part. Registers the scene builders, loads the menu, runs frames of 1/30 s and reads the
// player's commands from standard input (see README.md).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Assets.Scripts.Hurricane;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using WorldMapStrategyKit;
using Zenject;

namespace HurricaneOutbreak.Host
{
    public static class Program
    {
        /// <summary>
        /// Each frame advances the engine by exactly this step, in real time or not. The wait
        /// command turns seconds into frame counts with it, so 1 s is 30 frames.
        /// </summary>
        public const float FrameTime = 1f / 30f;

        public static int Main()
        {
            RealTime = true;
            Scenes.Register();
            EngineLoop.LoadScene("menu");
            Frames(2);
            string line;
            // The quit flag is checked before each read, so no line after a quit is read; end of
            // input also ends the loop.
            while (!EngineLoop.QuitRequested && (line = Console.ReadLine()) != null)
            {
                var output = Run(line);
                if (output.Length > 0) Console.Write(output);
            }
            Environment.Exit(0);
            return 0;
        }

        // The interactive start paces frames at 1/30 s of real time, as a device does; tests run them at once.
        public static bool RealTime;

        /// <summary>
        /// Frame i is due at (i + 1) × FrameTime after the call starts. In real time the loop
        /// sleeps only while it is ahead of that schedule, so slow frames are caught up instead of
        /// pushing later ones back. For example, if the first two frames take 0.05 s, the sleep
        /// after the second is 2/30 − 0.05 ≈ 0.017 s.
        /// </summary>
        public static void Frames(int count)
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            for (var i = 0; i < count && !EngineLoop.QuitRequested; i++)
            {
                EngineLoop.Frame(FrameTime);
                var ahead = (i + 1) * FrameTime - (float)clock.Elapsed.TotalSeconds;
                if (RealTime && ahead > 0) System.Threading.Thread.Sleep(TimeSpan.FromSeconds(ahead));
            }
        }

        // Runs one command and returns what it prints.
        public static string Run(string line)
        {
            // Runs of spaces count as one separator, and arg rejoins every word after the command
            // with single spaces, so "click  Play   Now" gives arg "Play Now". A bare command
            // leaves arg null.
            var parts = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return "";
            var arg = parts.Length > 1 ? string.Join(" ", parts.Skip(1)) : null;
            try
            {
                switch (parts[0])
                {
                    case "click": return Click(arg);
                    case "press": return Trigger(arg, EventTriggerType.PointerDown);
                    case "release": return Trigger(arg, EventTriggerType.PointerUp);
                    case "slide":
                        // All words but the last name the slider, and the last is its value:
                        // "slide Music Volume 0.5" looks for "Music Volume" and sets 0.5. Numbers
                        // use the invariant culture, so a decimal comma throws a FormatException.
                        var slider = FindOnScreen(string.Join(" ", parts.Skip(1).SkipLast(1)))?.GetComponent<Slider>();
                        if (slider == null) return "error: no slider " + arg + "\n";
                        slider.value = float.Parse(parts[^1], CultureInfo.InvariantCulture);
                        Frames(1);
                        return "";
                    case "key":
                        // KeyCode names match ignoring case. An unknown name, or none at all (null
                        // arg), throws an ArgumentException, which comes back as an error line.
                        Input.KeysDown.Add(Enum.Parse<KeyCode>(arg, true));
                        Frames(1);
                        return "";
                    case "drag": return Drag(float.Parse(parts[1], CultureInfo.InvariantCulture), float.Parse(parts[2], CultureInfo.InvariantCulture));
                    case "scroll":
                        Input.mouseScrollDelta = new Vector2(0, float.Parse(arg, CultureInfo.InvariantCulture));
                        Frames(1);
                        return "";
                    case "wait":
                        // Seconds become a rounded frame count: 0.5 / (1/30) gives 15 frames. A
                        // time of 0.01 rounds to 0 and runs none, as does a negative time.
                        Frames((int)Math.Round(float.Parse(arg, CultureInfo.InvariantCulture) / FrameTime));
                        return "";
                    case "show": return Show();
                    case "quit":
                        EngineLoop.QuitRequested = true;
                        return "";
                    default: return "error: unknown command " + parts[0] + "\n";
                }
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
            {
                // Only parse, argument and index errors get here, including float.Parse on a null
                // arg; any other exception leaves Run.
                return "error: " + e.Message + "\n";
            }
        }

        // A GameObject name, or a path A/B whose last parts match the object's parents; active objects first.
        public static GameObject Find(string name) => Named(name).OrderBy(g => g.activeInHierarchy ? 0 : 1).FirstOrDefault();

        // What a finger can touch: an object that show prints, i.e. active and, under a Canvas, with it and its parents on the screen.
        private static GameObject FindOnScreen(string name) => Named(name).FirstOrDefault(g => OnScreen(g.transform));

        private static IEnumerable<GameObject> Named(string name)
        {
            if (string.IsNullOrEmpty(name)) return Enumerable.Empty<GameObject>();
            // The path is reversed so that its first part is the object's own name. "Panel/Fast"
            // becomes [Fast, Panel], which matches an object named Fast whose parent is named
            // Panel, whatever lies above that.
            var path = name.Split('/').Reverse().ToArray();
            return EngineLoop.AllObjects.Where(g => Matches(g.transform, path));
        }

        /// <summary>
        /// Every ancestor up to the root must be visible, so an inactive or off-screen parent hides
        /// all its children.
        /// </summary>
        private static bool OnScreen(Transform t)
        {
            for (var a = t; a != null; a = a.parent)
                if (!Visible(a)) return false;
            return true;
        }

        // UI positions are screen pixels: a page slid off the screen (menu pages move by their width) is not shown.
        private static bool Visible(Transform t)
        {
            var p = t.position;
            // Outside any Canvas, being active is enough. Under one, the object's position must
            // lie in [0, width) × [0, height), so with a width of 800 a page moved to x = 1200 is
            // hidden. Only the position is tested, not the rectangle's extent.
            return t.gameObject.activeInHierarchy && (t.GetComponentInParent<Canvas>() == null || p.x >= 0 && p.x < Screen.width && p.y >= 0 && p.y < Screen.height);
        }

        private static bool Matches(Transform t, string[] path)
        {
            foreach (var part in path)
            {
                if (t == null || t.gameObject.name != part) return false;
                t = t.parent;
            }
            return true;
        }

        private static string Click(string name)
        {
            // When nothing by that name is on screen, this falls back to a visible Button whose
            // first Text child reads the given words, so a button can also be clicked by its
            // label. The fallback is not tried when a named object is found but has neither
            // control.
            var go = FindOnScreen(name) ?? UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.GetComponentInChildren<Text>()?.text == name && OnScreen(b.transform))?.gameObject;
            var clicked = go?.GetComponent<Button>()?.Click() ?? go?.GetComponent<Toggle>()?.Click();
            if (clicked == null) return $"error: no button or toggle {name}\n";
            Frames(1);
            return clicked.Value ? "" : $"{name} is not interactable\n";
        }

        private static string Trigger(string name, EventTriggerType type)
        {
            var trigger = FindOnScreen(name)?.GetComponent<EventTrigger>();
            if (trigger == null) return $"error: no event trigger {name}\n";
            trigger.Fire(type);
            Frames(1);
            return "";
        }

        /// <summary>
        /// The pointer rests at the screen centre for one frame, then button 0 goes down and the
        /// pointer moves in ten equal steps of one frame each. For example, "drag 100 0" on an
        /// 800×600 screen goes from (400, 300) to (500, 300) in 10-pixel steps. The button is
        /// released with no frame after it, so only a later command's frames see the release.
        /// </summary>
        private static string Drag(float dx, float dy)
        {
            var start = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
            Input.mousePosition = start;
            Frames(1);
            Input.MouseButtons.Add(0);
            for (var i = 1; i <= 10; i++)
            {
                Input.mousePosition = start + new Vector3(dx * i / 10, dy * i / 10, 0);
                Frames(1);
            }
            Input.MouseButtons.Remove(0);
            return "";
        }

        // The screen: every active object with something to read, indented by depth.
        public static string Show()
        {
            var text = new StringBuilder();
            foreach (var root in EngineLoop.AllObjects.Where(g => g.transform.parent == null && g.activeInHierarchy).ToList())
                Show(root.transform, 0, text);
            return text.ToString();
        }

        private static void Show(Transform t, int depth, StringBuilder text)
        {
            if (!Visible(t)) return;
            var go = t.gameObject;
            var parts = new StringBuilder();
            // A label gets no line of its own when its object is a button, or when it is the first
            // label of its parent button, which the button's line already shows.
            if (go.GetComponent<Text>() is Text label && !string.IsNullOrEmpty(label.text) && t.parent?.GetComponent<Button>()?.GetComponentInChildren<Text>() != label && go.GetComponent<Button>() == null) parts.Append(" \"" + label.text + "\"");
            if (go.GetComponent<Button>() is Button b) parts.Append($" [button \"{go.GetComponentInChildren<Text>()?.text ?? go.name}\"{(b.interactable ? "" : " disabled")}]");
            if (go.GetComponent<Toggle>() is Toggle tg) parts.Append($" [toggle {(tg.isOn ? "on" : "off")}{(tg.interactable ? "" : " disabled")}]");
            if (go.GetComponent<Slider>() is Slider s) parts.Append($" [slider {s.value:0.##}]");
            if (go.GetComponent<Image>() is Image img && img.FillSet) parts.Append($" [fill {img.fillAmount:0.##}]");
            if (go.GetComponent<HurricaneController>() != null) parts.Append(Storm(t));
            if (parts.Length > 0) text.Append(new string(' ', depth * 2)).Append(go.name).Append(parts).Append('\n');
            // Objects with nothing printed add no indent, so depth counts printed ancestors only.
            foreach (Transform child in t) Show(child, parts.Length > 0 ? depth + 1 : depth, text);
        }

        // The storm as the map sees it: map position, heading of its course, and the country and province under it.
        private static string Storm(Transform t)
        {
            var map = WMSK.instance;
            var at = map.WorldToMap2DPosition(t.position);
            var course = UnityEngine.Object.FindObjectOfType<SceneContext>().Container.Resolve<HurricaneManager>().velocity;
            // The heading is the course angle counter-clockwise from east, kept in 0–360. A course
            // of (−1, 1) gives atan2(1, −1) = 135°, and 135 / 45 = 3 picks NW. A heading of 350°
            // rounds to 8, which % 8 turns back into E.
            var heading = (Mathf.Atan2(course.y, course.x) * Mathf.Rad2Deg + 360) % 360;
            var compass = new[] { "E", "NE", "N", "NW", "W", "SW", "S", "SE" }[(int)Math.Round(heading / 45) % 8];
            var under = map.GetCountry(at) is Country country ? " over " + country.name + (map.GetProvince(at) is Province province ? " / " + province.name : "") : " over sea";
            return string.Format(CultureInfo.InvariantCulture, " map ({0:0.0000}, {1:0.0000}) heading {2:0}° {3}{4}", at.x, at.y, heading, compass, under);
        }
    }
}
