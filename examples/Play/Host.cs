// The start: resets the engine stand-in, loads scene 0 ("Loading") and plays typed commands,
// one a line (wait, tap, drag, swipe, pinch, key, show, inspect, prefs), until the input ends or
// the game quits.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Play
{
    public static class Host
    {
        public static void Start(string prefsFile)
        {
            Engine.Reset(typeof(GameController).Assembly);
            PlayerPrefs.Load(prefsFile);
            Scenes.Register();
            Engine.LoadScene("Loading");
        }

        public static void Main(string[] args)
        {
            // "--prefs path" picks the prefs file. Without the flag, or with the flag as the last
            // argument, null is passed.
            int i = Array.IndexOf(args, "--prefs");
            Start(i >= 0 && i + 1 < args.Length ? args[i + 1] : null);
            string line;
            // The quit check comes first, so no line is read once the game has asked to quit.
            // Blank lines are skipped, so a[0] always exists in Run.
            while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
                if (line.Trim().Length > 0) Run(line);
        }

        /// <summary>
        /// Only active objects match. When names repeat, the first in Engine.SceneObjects order
        /// wins.
        /// </summary>
        public static GameObject Find(string name) =>
            Engine.SceneObjects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

        static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

        public static void Run(string line)
        {
            string[] a = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // name is everything after the command, so names may contain spaces. dragged drops the
            // last two tokens, which drag reads as the world target: "drag Ghost Normal 1.5 -2"
            // drags "Ghost Normal" to (1.5, -2).
            string name = string.Join(" ", a.Skip(1)), dragged = string.Join(" ", a.Skip(1).SkipLast(2));
            try
            {
                switch (a[0])
                {
                    // Sixty frames a second, so "wait 0.5" steps 30 frames.
                    case "wait": Frames((int)Math.Round(F(a[1]) * 60)); break;
                    case "tap": Pointer(ScreenOf(name), ScreenOf(name), 0); break;
                    case "drag": Pointer(ScreenOf(dragged), ScreenOfWorld(F(a[^2]), F(a[^1])), 10); break;
                    case "swipe": Pointer(ScreenOfWorld(F(a[1]), F(a[2])), ScreenOfWorld(F(a[3]), F(a[4])), 10); break;
                    case "pinch": Pinch(F(a[1]), F(a[2])); break;
                    // An unknown key name makes Enum.Parse throw ArgumentException, which is
                    // reported below like other bad input.
                    case "key": Frame(Vector3.zero, false, new Touch[0], Enum.Parse<KeyCode>(a[1])); break;
                    case "show": Show(); break;
                    case "inspect": Inspect(name); break;
                    case "prefs": foreach (string p in PlayerPrefs.Lines) Engine.Print(p); break;
                    default: Engine.Print("unknown command: " + a[0]); break;
                }
            }
            catch (Exception e) when (e is ArgumentException || e is IndexOutOfRangeException || e is FormatException)
            {
                // Only argument, index and format errors are reported here, and play goes on. Any
                // other exception propagates out of Run.
                Engine.Print("cannot " + line + ": " + e.Message);
            }
        }

        static void Frame(Vector3 mouse, bool held, Touch[] touches, params KeyCode[] keys)
        {
            // Once quit is requested every later frame is skipped, so the rest of a long wait or
            // drag does nothing.
            if (Engine.QuitRequested) return;
            Engine.SetInput(mouse, held, touches, keys);
            Engine.Step();
        }

        static void Frames(int count)
        {
            for (int i = 0; i < count; i++) Frame(Vector3.zero, false, new Touch[0]);
        }

        static Touch[] One(Vector3 p, TouchPhase phase) => new[] { new Touch { position = p, phase = phase } };

        // One finger (touch and mouse): press at from, move over the given frames to to, release there.
        static void Pointer(Vector3 from, Vector3 to, int moves)
        {
            // A tap passes 0 moves, so the loop is skipped and the gesture is press, release, then
            // one empty frame. A drag passes 10 moves, for 13 frames in all.
            Frame(from, true, One(from, TouchPhase.Began));
            for (int i = 1; i <= moves; i++)
            {
                // i runs from 1 to moves, so the last moved frame lands exactly on to.
                Vector3 p = Vector3.Lerp(from, to, (float)i / moves);
                Frame(p, true, One(p, TouchPhase.Moved));
            }
            Frame(to, false, One(to, TouchPhase.Ended));
            // A final frame with no touches and the button up closes the gesture.
            Frame(to, false, new Touch[0]);
        }

        // Two fingers about the screen centre, moving from d1 to d2 pixels apart.
        static void Pinch(float d1, float d2)
        {
            for (int i = 0; i <= 11; i++)
            {
                // Frames 0 and 1 both use d1, frames 2 to 10 step by a tenth, and frame 11 ends at
                // d2. For example, "pinch 100 300" gives 100, 100, 120, ..., 280, 300.
                float d = i == 0 ? d1 : Mathf.Clamp01((i - 1) / 10f) * (d2 - d1) + d1;
                TouchPhase phase = i == 0 ? TouchPhase.Began : i == 11 ? TouchPhase.Ended : TouchPhase.Moved;
                // The two fingers sit on either side of (640, 400), d apart.
                Vector3 p0 = new Vector3(640 - d / 2, 400), p1 = new Vector3(640 + d / 2, 400);
                Frame(p0, i < 11, new[] { new Touch { position = p0, phase = phase }, new Touch { position = p1, phase = phase } });
            }
            Frame(Vector3.zero, false, new Touch[0]);
        }

        // The screen point of an active object, through the highest camera whose view holds it.
        static Vector3 ScreenOf(string name)
        {
            GameObject go = Find(name) ?? throw new ArgumentException("no active object " + name);
            // Cameras are tried from the highest depth down. The first whose viewport, edges
            // included, holds the object's position gives the point, with z dropped.
            foreach (Camera cam in Camera.allCameras.OrderByDescending(c => c.depth))
            {
                Vector3 p = cam.WorldToScreenPoint(go.transform.position);
                if (cam.ScreenToViewportPoint(p) is var v && v.x >= 0 && v.x <= 1 && v.y >= 0 && v.y <= 1) return new Vector3(p.x, p.y, 0);
            }
            throw new ArgumentException(name + " is not in any camera's view");
        }

        static Vector3 ScreenOfWorld(float x, float y)
        {
            // World targets for drag and swipe use CameraZoomMove while it is active, and
            // Camera.main otherwise.
            Camera cam = Find("CameraZoomMove")?.GetComponent<Camera>() ?? Camera.main;
            Vector3 p = cam.WorldToScreenPoint(new Vector3(x, y, 0));
            return new Vector3(p.x, p.y, 0);
        }

        static void Show()
        {
            // Iterates a copy of the active objects. An object with both a TextMesh and a UILabel
            // prints two lines.
            foreach (GameObject go in Engine.SceneObjects.Where(g => g.activeInHierarchy).ToList())
            {
                TextMesh t = go.GetComponent<TextMesh>();
                UILabel l = go.GetComponent<UILabel>();
                if (t != null) Engine.Print(go.name + ": " + t.text);
                if (l != null) Engine.Print(go.name + ": " + l.text);
            }
        }

        static void Inspect(string name)
        {
            GameObject go = Find(name) ?? throw new ArgumentException("no active object " + name);
            Transform t = go.transform;
            Engine.Print($"{go.name}: position {t.position} rotation {t.eulerAngles} scale {t.localScale} active {go.activeSelf} layer {go.layer}");
            foreach (Component c in go.GetComponents<Component>())
            {
                Engine.Print("  " + c.GetType().Name);
                // Components from the Engine's assembly, and UILabel, are listed by their public
                // properties. The game's own scripts are listed by their fields of any visibility.
                bool stub = c.GetType().Assembly == typeof(Engine).Assembly || c is UILabel;
                // Climbs from the component's own type and stops before MonoBehaviour, Behaviour
                // or Component, so their members are not listed.
                for (Type type = c.GetType(); type != typeof(MonoBehaviour) && type != typeof(Component) && type != typeof(Behaviour); type = type.BaseType)
                {
                    // Names containing '<' are skipped, which leaves out auto-property backing
                    // fields.
                    foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!stub && !f.Name.Contains('<')) Engine.Print("    " + f.Name + " = " + Format(f.GetValue(c)));
                    if (stub)
                        foreach (PropertyInfo p in type.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                            Engine.Print("    " + p.Name + " = " + Format(p.GetValue(c)));
                }
            }
        }

        /// <summary>
        /// Arms are tried in order. string comes before IEnumerable, so text is not printed as
        /// characters. A destroyed UnityEngine.Object tests false and prints "null". Floats show up
        /// to three decimals, so 1.66666 prints as "1.667".
        /// </summary>
        static string Format(object v) => v switch
        {
            null => "null",
            UnityEngine.Object o => o ? o.name : "null",
            string s => s,
            IEnumerable e => "[" + string.Join(", ", e.Cast<object>().Select(Format)) + "]",
            float f => f.ToString("0.###", CultureInfo.InvariantCulture),
            _ => v.ToString()
        };
    }
}
