// Stand-in for the Unity engine, which cannot run here: only the members that the scripts and the
// example call, behaving as the scripts rely on. Engine is the host-facing part: the scene's
// objects, the frame loop, and the hand-on of a loaded scene to the host that builds it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        private static readonly List<(MonoBehaviour owner, string method, double due)> Invokes = new List<(MonoBehaviour, string, double)>();
        private static readonly List<(MonoBehaviour owner, IEnumerator routine)> Routines = new List<(MonoBehaviour, IEnumerator)>();
        private static double clock;

        // The host builds the named scene's objects when a scene is loaded.
        public static Action<string> BuildScene;

        // One frame: Start where due, Update, then the Invokes that fell due and the routines whose wait holds.
        public static void Frame(float seconds)
        {
            Time.deltaTime = seconds * Time.timeScale;
            clock += Time.deltaTime;
            List<MonoBehaviour> behaviours = Objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.started && b.Runs))
            {
                behaviour.started = true;
                Call(behaviour, "Start", null);
            }
            foreach (MonoBehaviour behaviour in behaviours.Where(b => b.Runs))
            {
                Call(behaviour, "Update", null);
            }
            // The small margin lets a delay that is a whole number of float frame times fall due on its last frame.
            foreach (var invoke in Invokes.Where(i => i.due <= clock + 1e-4).ToList())
            {
                Invokes.Remove(invoke);
                if (!invoke.owner.gameObject.destroyed)
                {
                    Call(invoke.owner, invoke.method, null);
                }
            }
            foreach (var routine in Routines.ToList())
            {
                if (!(routine.routine.Current is WaitUntil wait) || wait.predicate())
                {
                    Step(routine);
                }
            }
        }

        internal static void Invoke(MonoBehaviour owner, string method, float time)
        {
            Invokes.Add((owner, method, clock + time));
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Routines.Add((owner, routine));
            Step((owner, routine));
        }

        private static void Step((MonoBehaviour owner, IEnumerator routine) routine)
        {
            if (routine.owner.gameObject.destroyed || !routine.routine.MoveNext())
            {
                Routines.Remove(routine);
            }
        }

        internal static void Clear()
        {
            foreach (GameObject gameObject in Objects)
            {
                gameObject.destroyed = true;
            }
            Objects.Clear();
            Invokes.Clear();
            Routines.Clear();
        }

        // Engine messages reach private methods too; a method with a parameter is handed the value.
        internal static bool Call(MonoBehaviour behaviour, string methodName, object value)
        {
            MethodInfo method = behaviour.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(behaviour, method.GetParameters().Length == 0 ? null : new[] { value });
            return method != null;
        }
    }

    public class Object
    {
        public string name;

        /// <summary>
        /// In Unity, Destroy is deferred to the end of the frame and removes a component passed to
        /// it; this stub removes a GameObject at once and ignores any other object.
        /// </summary>
        public static void Destroy(Object obj)
        {
            (obj as GameObject)?.Remove();
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();
        internal bool destroyed;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.Objects.Add(this);
        }

        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Unity also runs OnEnable or OnDisable here, and Awake on first activation; this stub
        /// only flips the flag, so a behaviour added while inactive never gets Awake.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T GetComponent<T>() where T : Component
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            if (component is MonoBehaviour behaviour && activeInHierarchy)
            {
                Engine.Call(behaviour, "Awake", null);
            }
            return component;
        }

        public static GameObject Find(string name)
        {
            return Engine.Objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }

        public void SendMessage(string methodName, object value = null)
        {
            bool received = false;
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList())
            {
                received |= Engine.Call(behaviour, methodName, value);
            }
            if (!received)
            {
                // Unity reports a missing receiver as a logged error; this stub writes it to
                // standard output, where tests capturing the console will see it.
                Console.WriteLine("SendMessage " + methodName + " has no receiver!");
            }
        }

        internal void Remove()
        {
            foreach (Transform child in transform.children.ToList())
            {
                child.gameObject.Remove();
            }
            transform.parent = null;
            Engine.Objects.Remove(this);
            destroyed = true;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        internal bool Runs => enabled && !gameObject.destroyed && gameObject.activeInHierarchy;

        // The delay counts scaled time, so it stalls while the game is frozen.
        public void Invoke(string methodName, float time)
        {
            Engine.Invoke(this, methodName, time);
        }

        public void StartCoroutine(IEnumerator routine)
        {
            Engine.StartCoroutine(this, routine);
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }

    // Unity's Renderer and Collider are components with their own enabled flag; Behaviour gives them one here.
    public class Renderer : Behaviour
    {
    }

    public class Collider : Behaviour
    {
    }

    public class BoxCollider : Collider
    {
    }

    public class Collision
    {
        public Collision(GameObject gameObject)
        {
            this.gameObject = gameObject;
        }

        public GameObject gameObject { get; }
    }

    public class AudioClip : Object
    {
    }

    public class Sprite : Object
    {
    }

    // Stands in for the speaker.
    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip)
        {
            Console.WriteLine("sound: " + clip.name);
        }
    }

    public class WaitUntil
    {
        internal readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }
    }

    public static class Time
    {
        public static float timeScale = 1;

        public static float deltaTime { get; internal set; }
    }

    public static class AudioListener
    {
        public static bool pause;
    }

    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, int> values = new Dictionary<string, int>();

        public static int GetInt(string key)
        {
            return values.TryGetValue(key, out int value) ? value : 0;
        }

        public static void SetInt(string key, int value)
        {
            values[key] = value;
        }
    }

    public static class Application
    {
        public static string loadedLevelName => SceneManagement.SceneManager.GetActiveScene().name;

        public static void LoadLevel(string name)
        {
            SceneManagement.SceneManager.LoadScene(name);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        private static string activeScene;

        public static Scene GetActiveScene()
        {
            return new Scene { name = activeScene };
        }

        // The open scene's objects go, and the host builds the new one.
        public static void LoadScene(string sceneName)
        {
            // Unity finishes a scene load on a later frame; this stub clears and rebuilds at once,
            // and no frame runs until the host calls Frame.
            Engine.Clear();
            activeScene = sceneName;
            Engine.BuildScene(sceneName);
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }

    public class Image : Behaviour
    {
        public Sprite overrideSprite;
        private float fill = 1;

        public float fillAmount
        {
            get => fill;
            set => fill = Math.Clamp(value, 0, 1);
        }
    }

    public class Slider : Behaviour
    {
        public float minValue;
        public float maxValue = 1;
        private float current;

        public float value
        {
            get => current;
            set => current = Math.Clamp(value, minValue, maxValue);
        }
    }
}

// The scripts name these namespaces and use none of their members; one type makes each exist.
namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
    }
}

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
    }
}
