// Stand-in for the Unity engine with the game: only what the plugin, the example and the tests call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        internal static readonly List<Object> Live = new List<Object>();
        internal static readonly HashSet<Object> Kept = new HashSet<Object>();

        public virtual string name { get; set; }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object => Live.OfType<T>().ToArray();

        /// <summary>
        /// This stub removes the object at once, together with anything whose owning GameObject it
        /// is, but not child objects. Unity defers destruction to the end of the frame and also
        /// destroys a GameObject's children.
        /// </summary>
        public static void Destroy(Object obj) => Live.RemoveAll(o => o == obj || Owner(o) == obj);

        public static void DontDestroyOnLoad(Object target) => Kept.Add(target);

        public override string ToString() => name + " (" + GetType().FullName + ")";

        internal static GameObject Owner(Object o) => o as GameObject ?? (o as Component)?.gameObject;

        internal static void Call(Object o, string method) =>
            o.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)?.Invoke(o, null);
    }

    public class GameObject : Object
    {
        public GameObject(string name)
        {
            this.name = name;
            Live.Add(this);
            Live.Add(transform = new Transform { gameObject = this });
        }

        public Transform transform { get; }

        internal GameObject root => transform.parent == null ? this : transform.parent.gameObject.root;

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            Live.Add(component);
            // Only Awake runs here, and frames only call Update. This stub never calls Start,
            // which Unity runs before a behaviour's first Update.
            Call(component, "Awake");
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public override string name { get => gameObject.name; set => gameObject.name = value; }
    }

    public class Transform : Component
    {
        public Transform parent { get; set; }
    }

    public class MonoBehaviour : Component
    {
    }

    public class ReflectionProbe : Component
    {
        public float intensity { get; set; } = 1f;
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly HashSet<string> keywords = new HashSet<string>();

        public Material(string name)
        {
            this.name = name;
            Live.Add(this);
        }

        public void SetFloat(string property, float value) => floats[property] = value;

        public float GetFloat(string property) => floats.TryGetValue(property, out float value) ? value : 0f;

        public void EnableKeyword(string keyword) => keywords.Add(keyword);

        public void DisableKeyword(string keyword) => keywords.Remove(keyword);

        public bool IsKeywordEnabled(string keyword) => keywords.Contains(keyword);
    }

    public static class Resources
    {
        public static T[] FindObjectsOfTypeAll<T>() where T : Object => Object.FindObjectsOfType<T>();
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public enum KeyCode
    {
        F1,
        F2
    }

    public static class Input
    {
        internal static KeyCode? down;

        public static bool GetKeyDown(KeyCode key) => down == key;
    }

    /// <summary>
    /// The game's own part, not Unity's API: what each loaded scene holds, running a frame, and a
    /// fresh game for tests.
    /// </summary>
    public static class Game
    {
        public static Action<string> SceneContents = sceneName => { };

        public static void Reset()
        {
            Object.Live.Clear();
            Object.Kept.Clear();
            SceneManager.Reset();
        }

        public static void Frame(KeyCode? key = null)
        {
            Input.down = key;
            SceneManager.LoadPending();
            foreach (MonoBehaviour behaviour in Object.FindObjectsOfType<MonoBehaviour>())
            {
                Object.Call(behaviour, "Update");
            }
            Input.down = null;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public enum LoadSceneMode
    {
        Single
    }

    public static class SceneManager
    {
        static string pending;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static void LoadScene(string sceneName) => pending = sceneName;

        internal static void Reset()
        {
            pending = null;
            sceneLoaded = null;
        }

        // At a frame's start: objects go unless their root is kept (assets stay), then the scene is made.
        internal static void LoadPending()
        {
            if (pending == null)
            {
                return;
            }
            string sceneName = pending;
            pending = null;
            Object.Live.RemoveAll(o => Object.Owner(o) != null && !Object.Kept.Contains(Object.Owner(o).root));
            Game.SceneContents(sceneName);
            sceneLoaded?.Invoke(new Scene { name = sceneName }, LoadSceneMode.Single);
        }
    }
}
