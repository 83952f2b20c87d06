// Stand-in for the Unity engine: not Unity, only the members that the game's scripts call,
// and what the host side needs to play the engine's part. There are no scenes and no frames here.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        // Components on live GameObjects only.
        public static Object[] FindObjectsOfType(Type type)
        {
            // Components of inactive GameObjects are found too, unlike Unity's FindObjectsOfType,
            // which skips inactive objects.
            return GameObject.live.SelectMany(go => go.components).Where(type.IsInstanceOfType).ToArray();
        }

        public static void Destroy(Object obj)
        {
            // A component passed in is left in place, unlike Unity, which removes it from its
            // GameObject.
            GameObject.live.Remove(obj as GameObject);
        }

        // No scenes are loaded here, so there is nothing to keep.
        public static void DontDestroyOnLoad(Object target)
        {
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> live = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        public string name;
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            live.Add(this);
            transform = AddComponent<Transform>();
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        // As Unity does, runs the new component's Awake.
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            typeof(T).GetMethod("Awake", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(component, null);
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public T GetComponent<T>()
        {
            return gameObject.components.OfType<T>().FirstOrDefault();
        }
    }

    public class MonoBehaviour : Component
    {
    }

    public class Transform : Component
    {
        private readonly List<Transform> children = new List<Transform>();

        public void SetParent(Transform parent)
        {
            // The child is not taken off an earlier parent's list, unlike Unity, where SetParent
            // moves it.
            parent.children.Add(this);
        }

        // Walks a path of child names such as "Comment/Yes"; null when one is missing.
        public Transform Find(string path)
        {
            Transform found = this;
            foreach (string name in path.Split('/'))
            {
                found = found?.children.FirstOrDefault(child => child.gameObject.name == name);
            }
            return found;
        }
    }

    public enum RuntimePlatform
    {
        LinuxEditor,
        Android,
    }

    public static class Application
    {
        // The host chooses the platform; an editor unless it says Android.
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxEditor;
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    // Kept in memory only.
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue)
        {
            return ints.TryGetValue(key, out int value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            ints[key] = value;
        }

        public static void DeleteAll()
        {
            ints.Clear();
        }
    }

    public static class Screen
    {
        public static int width = 1080;
        public static int height = 1920;
    }

    // Stands in for the game's Android side (com.util.JniUtil, com.unity3d.player.UnityPlayer): there is no
    // Java VM here. Each call is written as one line; Call<T> answers from a table that the host fills.
    public class AndroidJavaObject
    {
        // The Java side's values by key (its remote config).
        public static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        private readonly string name;

        public AndroidJavaObject(string name)
        {
            this.name = name;
        }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            return (FieldType)(object)new AndroidJavaObject(name + "." + fieldName);
        }

        public void Call(string methodName, params object[] args)
        {
            Console.WriteLine("[Android] " + name + "." + methodName + "(" + string.Join(", ", args) + ")");
        }

        // A key that the table lacks throws, as a failed JNI call does.
        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            Call(methodName, args);
            return (ReturnType)values[(string)args[0]];
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}

namespace UnityEngine.UI
{
    public class Button : Component
    {
        public class ButtonClickedEvent
        {
            private Action listeners;

            public void AddListener(Action call)
            {
                listeners += call;
            }

            public void RemoveAllListeners()
            {
                listeners = null;
            }

            // A click.
            public void Invoke()
            {
                listeners?.Invoke();
            }
        }

        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
    }
}
