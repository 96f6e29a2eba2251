// Stand-in for the Unity engine's Time, Input, Screen and orthographic Camera. The host sets the
// input of each frame through Engine.SetInput; time runs in fixed frames of 1/60 s.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }
        internal static void Reset() { timeScale = 1f; time = deltaTime = unscaledDeltaTime = realtimeSinceStartup = 0; frameCount = 0; }
        internal static void Advance()
        {
            frameCount++;
            unscaledDeltaTime = Engine.FrameTime;
            realtimeSinceStartup += Engine.FrameTime;
            deltaTime = Engine.FrameTime * timeScale;
            time += deltaTime;
        }
    }

    public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32 }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static bool held, wasHeld;
        static Touch[] touches = new Touch[0];
        static KeyCode[] keys = new KeyCode[0], lastKeys = new KeyCode[0];
        public static Vector3 mousePosition { get; private set; }
        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= touches.Length) throw new ArgumentException("Index out of bounds.");
            return touches[index];
        }
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonDown(int button) => button == 0 && held && !wasHeld;
        public static bool GetMouseButtonUp(int button) => button == 0 && !held && wasHeld;
        public static bool GetKey(KeyCode key) => keys.Contains(key);
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key) && !lastKeys.Contains(key);
        internal static void Set(Vector3 mouse, bool mouseHeld, Touch[] frameTouches, params KeyCode[] frameKeys)
        {
            mousePosition = mouse;
            held = mouseHeld;
            touches = frameTouches;
            keys = frameKeys;
        }
        internal static void EndFrame()
        {
            wasHeld = held;
            lastKeys = keys;
        }
    }

    public static class Screen
    {
        public static int width => 1280;
        public static int height => 800;
        public static int sleepTimeout { get; set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public float depth;
        public Rect rect = new Rect(0, 0, 1, 1);

        public static Camera main => allCameras.FirstOrDefault(c => c.tag == "MainCamera");
        public static Camera[] allCameras =>
            Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<Camera>().Where(c => c.enabled).ToArray();
        public static int allCamerasCount => allCameras.Length;

        float Aspect => rect.width * Screen.width / (rect.height * Screen.height);
        internal bool Contains(Vector3 p)
        {
            Vector3 v = ScreenToViewportPoint(p);
            return v.x >= 0 && v.x <= 1 && v.y >= 0 && v.y <= 1;
        }
        public Vector3 ScreenToViewportPoint(Vector3 p) => new Vector3(
            (p.x - rect.x * Screen.width) / (rect.width * Screen.width),
            (p.y - rect.y * Screen.height) / (rect.height * Screen.height), p.z);
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 v = ScreenToViewportPoint(p), c = transform.position;
            return new Vector3(c.x + (v.x * 2 - 1) * orthographicSize * Aspect, c.y + (v.y * 2 - 1) * orthographicSize, c.z + p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 c = transform.position;
            float vx = ((w.x - c.x) / (orthographicSize * Aspect) + 1) / 2, vy = ((w.y - c.y) / orthographicSize + 1) / 2;
            return new Vector3((rect.x + vx * rect.width) * Screen.width, (rect.y + vy * rect.height) * Screen.height, w.z - c.z);
        }
        public Ray ScreenPointToRay(Vector3 p) => new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), Vector3.forward);
    }
}
