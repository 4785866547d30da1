// Stand-in for the Unity engine, a host these machines lack: only what the scripts call. Host runs the
// frames and coroutines; the renderer is stood in for by writing each visible change to standard output.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine.UI;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Method)]
    public class SerializeField : Attribute
    {
    }

    public class HideInInspector : Attribute
    {
    }

    public enum KeyCode
    {
        Tab,
        Return,
        Escape,
        KeypadEnter
    }

    public enum RuntimePlatform
    {
        OSXPlayer,
        WindowsPlayer,
        WindowsEditor,
        IPhonePlayer,
        Android,
        LinuxPlayer
    }

    public static class Host
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<IEnumerator> coroutines = new List<IEnumerator>();
        internal static HashSet<KeyCode> keys = new HashSet<KeyCode>();
        public static bool quit;

        // A new scene: the objects, coroutines and state of the last one are gone.
        public static void Reset()
        {
            objects.Clear();
            coroutines.Clear();
            keys.Clear();
            quit = false;
            InputField.focused = null;
            SceneManagement.SceneManager.loadedScene = null;
        }

        public static void Press(KeyCode key)
        {
            keys.Add(key);
        }

        // Runs frames, the first with the keys pressed since the last, until no coroutine is pending.
        public static void RunUntilIdle()
        {
            do
            {
                var behaviours = ActiveComponents().OfType<MonoBehaviour>().ToList();
                // Only Start is called, on a component's first active frame. Awake and OnEnable
                // are never called, unlike Unity, which calls them before Start.
                foreach (var behaviour in behaviours.Where(b => !b.started))
                {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
                behaviours.ForEach(b => Call(b, "Update"));
                keys.Clear();
                foreach (var routine in coroutines.ToList())
                {
                    // Only an unfinished AsyncOperation holds a coroutine back; any other yielded
                    // value resumes it next frame. Unity instead runs a yielded IEnumerator as a
                    // nested coroutine and resumes the outer one only when that ends.
                    if (!(routine.Current is AsyncOperation operation && !operation.isDone) && !routine.MoveNext())
                    {
                        coroutines.Remove(routine);
                    }
                }
                Thread.Sleep(coroutines.Count > 0 ? 5 : 0);
            }
            while (coroutines.Count > 0 && !quit);
        }

        internal static IEnumerable<Component> ActiveComponents()
        {
            return objects.Where(o => o.activeSelf).SelectMany(o => o.components);
        }

        private static void Call(MonoBehaviour behaviour, string method)
        {
            behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(behaviour, null);
        }

        internal static void Show(Object target, string what, object value)
        {
            Console.WriteLine(target.name + "." + what + " = " + value);
        }
    }

    public class Object
    {
        public string name;

        public static T FindObjectOfType<T>()
        {
            return Host.ActiveComponents().OfType<T>().FirstOrDefault();
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();

        public bool activeSelf { get; private set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            Host.objects.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this, name = name };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
            Host.Show(this, "active", value);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        // As in Unity, the coroutine runs at once up to its first yield.
        public void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                Host.coroutines.Add(routine);
            }
        }
    }

    public class AsyncOperation
    {
        internal Task task;

        public bool isDone => task.IsCompleted;
    }

    public static class Input
    {
        public static bool anyKeyDown => Host.keys.Count > 0;

        public static bool GetKeyDown(KeyCode key)
        {
            return Host.keys.Contains(key);
        }
    }

    public static class Application
    {
        public static RuntimePlatform platform => OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;

        public static void Quit()
        {
            Host.quit = true;
            Console.WriteLine("Application.Quit");
        }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier => File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
    }

    public class Sprite : Object
    {
    }

    public record struct Color(float r, float g, float b, float a = 1)
    {
        public static Color red => new Color(1, 0, 0);
        public static Color green => new Color(0, 1, 0);
        public static Color blue => new Color(0, 0, 1);
        public static Color yellow => new Color(1, 0.92f, 0.016f);
        public static Color black => new Color(0, 0, 0);
        public static Color white => new Color(1, 1, 1);
    }

    public class Animator : Component
    {
        public void SetBool(string name, bool value)
        {
            Host.Show(this, name, value);
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent<T0>
    {
        private UnityAction<T0> calls;

        public void AddListener(UnityAction<T0> call)
        {
            calls += call;
        }

        public void Invoke(T0 arg0)
        {
            calls?.Invoke(arg0);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static string loadedScene;

        // There are no scenes: the name is written and kept.
        public static void LoadScene(string sceneName)
        {
            // The current objects stay registered and keep running, unlike Unity, which unloads
            // them when the new scene loads.
            loadedScene = sceneName;
            Console.WriteLine("LoadScene " + sceneName);
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        private string _text;
        private Color _color;

        public string text { get => _text; set => Host.Show(this, "text", _text = value); }
        public Color color { get => _color; set => Host.Show(this, "color", _color = value); }
    }

    public class Image : Component
    {
        private Sprite _sprite;
        private bool _enabled = true;

        public Sprite sprite { get => _sprite; set => Host.Show(this, "sprite", (_sprite = value)?.name); }
        public bool enabled { get => _enabled; set => Host.Show(this, "enabled", _enabled = value); }
    }

    public class InputField : Component
    {
        public static InputField focused;
        private string _text = "";
        public bool readOnly;

        public string text { get => _text; set => Host.Show(this, "text", _text = value); }
        public bool isFocused => focused == this;

        public void Select()
        {
            focused = this;
            Host.Show(this, "focused", true);
        }
    }

    public class Toggle : Component
    {
        private bool _isOn;
        public Events.UnityEvent<bool> onValueChanged = new Events.UnityEvent<bool>();

        public bool isOn
        {
            get => _isOn;
            set
            {
                // onValueChanged fires on every set, even when the value is unchanged, unlike
                // Unity's Toggle, which notifies only on a real change.
                SetIsOnWithoutNotify(value);
                onValueChanged.Invoke(value);
            }
        }

        public void SetIsOnWithoutNotify(bool value)
        {
            Host.Show(this, "isOn", _isOn = value);
        }
    }
}
