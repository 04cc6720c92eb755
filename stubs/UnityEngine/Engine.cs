// Stands in for the Unity engine: input, time, screen, files, resources and the plain components
// that the scripts in src/ use. Screen, Application.dataPath and Input.SetKey are set by the host.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum KeyCode { A, D, P, S, W, Z, F5, LeftShift }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), pressed = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => pressed.Contains(key);
        public static bool GetKeyDown(string name) => GetKeyDown(Enum.Parse<KeyCode>(name, true));

        /// <summary>Holds a key down or lets it go; a key that goes down counts as pressed for that frame.</summary>
        public static void SetKey(KeyCode key, bool down)
        {
            if (down && held.Add(key))
                pressed.Add(key);
            if (!down)
                held.Remove(key);
        }

        internal static void EndFrame() => pressed.Clear();
    }

    public static class Time
    {
        public static float deltaTime => 0.02f;
    }

    public static class Screen
    {
        public static int width = 800, height = 600;
    }

    public static class Application
    {
        public static string dataPath;
    }

    public static class Resources
    {
        /// <summary>Loads Assets/Resources/path.png, or gives null when there is none.</summary>
        public static T Load<T>(string path) where T : Object, new()
        {
            return File.Exists(Path.Combine(Application.dataPath, "Resources", path + ".png")) ? new T { name = Path.GetFileName(path) } : null;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeFieldAttribute : Attribute
    {
    }

    public class Sprite : Object
    {
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1;
        public bool blocksRaycasts = true;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
    }

    public class Animator : Component
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public float GetFloat(string name) => floats.GetValueOrDefault(name);
        public void SetFloat(string name, float value) => floats[name] = value;
    }
}
