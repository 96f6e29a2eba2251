using System.Linq;
using System.Reflection;
using Play;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    // Starts the game through the host as a player would, with a saved game, and reads its state.
    public static class G
    {
        public static void Start(string scene = "Menu", params (string key, int value)[] prefs)
        {
            Load(scene, prefs);
            Host.Run("wait 0.1");
        }

        // Builds the scene without running a frame in it, so a test can change it before Start.
        public static void Load(string scene, params (string key, int value)[] prefs)
        {
            Host.Start(null);
            foreach (var (key, value) in prefs) PlayerPrefs.SetInt(key, value);
            Host.Run("wait 0.05");
            if (scene != "Menu") Engine.LoadScene(scene);
        }

        public static void Run(params string[] commands)
        {
            foreach (string c in commands) Host.Run(c);
        }

        public static GameObject Find(string name) => Host.Find(name);
        public static string Text(string name) => Find(name).GetComponent<TextMesh>().text;
        public static bool Printed(string start) => Engine.Output.Any(l => l != null && l.StartsWith(start));

        public static T Get<T>(object target, string field)
        {
            for (System.Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (f != null) return (T)f.GetValue(target);
            }
            throw new System.ArgumentException(field);
        }
    }
}
