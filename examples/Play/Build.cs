// The start's helpers for building scenes in code, as Unity's editor would have wired them:
// make an object, add a component with fields set by name, make blank sprites and silent clips.
using System;
using System.Reflection;
using UnityEngine;

namespace Play
{
    public static class Build
    {
        /// <summary>
        /// Parents first, then sets localPosition, so x, y and z are relative to the parent when
        /// one is given. Activity is set last, so a child made with active false stays inactive
        /// even under an active parent.
        /// </summary>
        public static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0, bool active = true)
        {
            GameObject go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent.transform);
            go.transform.localPosition = new Vector3(x, y, z);
            go.SetActive(active);
            return go;
        }

        /// <summary>
        /// Adds the component, then hands the name/value pairs to Set. An unknown name throws
        /// ArgumentException after the component already exists on go.
        /// </summary>
        public static T Add<T>(GameObject go, params object[] fields) where T : Component
        {
            T c = go.AddComponent<T>();
            Set(c, fields);
            return c;
        }

        // Sets fields (of any visibility, the most derived first) or properties by name.
        public static void Set(object target, params object[] fields)
        {
            // fields alternates name and value, so ("speed", 5f, "loop", true) is two pairs.
            for (int i = 0; i < fields.Length; i += 2)
            {
                string name = (string)fields[i];
                object value = fields[i + 1];
                bool found = false;
                // Walks from the runtime type up the base chain with DeclaredOnly, so each level
                // is asked only for its own members. The first level with a field or property of
                // that name wins, and a field beats a property on the same level.
                for (Type t = target.GetType(); t != null && !found; t = t.BaseType)
                {
                    const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                    FieldInfo f = t.GetField(name, flags);
                    PropertyInfo p = t.GetProperty(name, flags);
                    // A LayerMask field takes an int such as LayerMask.GetMask("Enemy") and
                    // converts it. Any other value must already fit the member's type, or SetValue
                    // throws.
                    if (f != null) f.SetValue(target, f.FieldType == typeof(LayerMask) ? (LayerMask)(int)value : value);
                    else if (p != null) p.SetValue(target, value);
                    found = f != null || p != null;
                }
                if (!found) throw new ArgumentException("no field " + name + " on " + target.GetType().Name);
            }
        }

        public static Texture2D Tex(string name, int size = 200) => new Texture2D(size, size) { name = name };
        public static Sprite Spr(string name, int size = 200) => UnityEngine.Sprite.Create(Tex(name, size), new Rect(0, 0, size, size), new Vector2(0.5f, 0.5f));
        /// <summary>
        /// Mono at 44100 samples a second, so 1.5 seconds gives 66150 samples.
        /// </summary>
        public static AudioClip Clip(string name, float seconds = 1f) => AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
        public static AudioClip[] Clips(string name, int count, float seconds = 1f)
        {
            AudioClip[] clips = new AudioClip[count];
            // Names are numbered from 1: Clips("Music", 2) makes Music1 and Music2.
            for (int i = 0; i < count; i++) clips[i] = Clip(name + (i + 1), seconds);
            return clips;
        }

        /// <summary>
        /// The sprite is named after the object unless a name is given.
        /// </summary>
        public static SpriteRenderer Sprite(GameObject go, string sprite = null) => Add<SpriteRenderer>(go, "sprite", Spr(sprite ?? go.name));
        public static TextMesh Text(GameObject go, string text = "") => Add<TextMesh>(go, "text", text);
        public static BoxCollider Box(GameObject go, float w, float h) => Add<BoxCollider>(go, "size", new Vector3(w, h, 1));
        public static ParticleSystem Fx(string name, GameObject parent, float duration = 0.2f) =>
            Add<ParticleSystem>(Obj(name, parent, active: false), "duration", duration);

        public static Camera Cam(string name, GameObject parent, float x, float y, float size, float depth, string tag = "Untagged")
        {
            // A camera with no parent sits at z -50; under a parent it stays at the parent's
            // origin in z.
            GameObject go = Obj(name, parent, x, y, parent == null ? -50 : 0);
            go.tag = tag;
            return Add<Camera>(go, "orthographicSize", size, "depth", depth);
        }

        public static AudioSource Source(string name, GameObject parent, bool loop = false) => Add<AudioSource>(Obj(name, parent), "loop", loop);

        public static GameObject Prefab(GameObject root)
        {
            Engine.MakePrefab(root);
            return root;
        }
    }
}
