// Stand-in for the Unity engine, which loads these scripts and can't be had here: only the members that
// the scripts call, with Unity's messages sent by name, and Engine, a stand-in-only player loop.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public static void Destroy(Object obj)
        {
            // Only a GameObject is handled, and it is switched off and dropped at once. Unity also
            // destroys a passed component, and it removes objects at the end of the frame.
            if (obj is GameObject gameObject)
            {
                gameObject.SetActive(false);
                Engine.objects.Remove(gameObject);
            }
        }

        // One scene only: the object stays as it is.
        public static void DontDestroyOnLoad(Object target)
        {
        }
    }

    public class GameObject : Object
    {
        public Transform transform;
        /// <summary>
        /// Any string is accepted as a tag in this stub, unlike Unity, which throws for a tag the
        /// project does not define.
        /// </summary>
        public string tag = "Untagged";
        public int layer;
        public bool activeSelf { get; private set; } = true;
        internal List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            this.transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            if (activeSelf)
            {
                Enable(component);
            }
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public void SetActive(bool value)
        {
            if (value == activeSelf)
            {
                return;
            }

            activeSelf = value;
            foreach (Component component in components.ToArray())
            {
                if (value)
                {
                    Enable(component);
                }
                else
                {
                    component.Send("OnDisable");
                }
            }
        }

        /// <summary>
        /// A method that no component has is passed over silently. Unity's default SendMessage logs
        /// an error when nothing receives it.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (Component component in components.ToArray())
            {
                component.Send(methodName, value);
            }
        }

        void Enable(Component component)
        {
            if (!component.awoken)
            {
                component.awoken = true;
                component.Send("Awake");
            }
            component.Send("OnEnable");
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        internal bool awoken;

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public bool CompareTag(string tag)
        {
            return gameObject.tag == tag;
        }

        internal void Send(string methodName, params object[] args)
        {
            MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public void Invoke(string methodName, float time)
        {
            Engine.invokes.Add((this, methodName, Time.time + time));
        }

        public void CancelInvoke()
        {
            Engine.invokes.RemoveAll(invoke => invoke.behaviour == this);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Vector3 forward
        {
            get { return rotation * new Vector3(0, 0, 1); }
        }
    }

    public class RectTransform : Transform
    {
    }

    public enum ForceMode
    {
        VelocityChange
    }

    // A body of unit mass.
    public class Rigidbody : Component
    {
        public Vector3 velocity;

        public void AddForce(Vector3 force, ForceMode mode)
        {
            velocity += force;
        }

        /// <summary>
        /// Here the push goes straight into velocity as for unit mass, measured from the body's
        /// position and falling linearly to nothing at the radius. Unity applies it as
        /// ForceMode.Force by default, so it is scaled by the physics step and the mass.
        /// </summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
        {
            Vector3 away = transform.position - explosionPosition;
            float distance = away.magnitude;
            if (distance <= explosionRadius)
            {
                velocity += away.normalized * (explosionForce * (1 - distance / explosionRadius));
            }
        }
    }

    public class Collider : Component
    {
        public Rigidbody attachedRigidbody
        {
            get { return gameObject.GetComponent<Rigidbody>(); }
        }
    }

    public static class Physics
    {
        /// <summary>
        /// An object counts only when its position lies within the radius. Unity tests the
        /// collider's shape against the sphere.
        /// </summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            return Engine.objects
                .Where(o => o.activeSelf && (layerMask & (1 << o.layer)) != 0 && Vector3.Distance(o.transform.position, position) <= radius)
                .Select(o => o.GetComponent<Collider>())
                .Where(collider => collider != null)
                .ToArray();
        }
    }

    public static class Random
    {
        static System.Random generator = new System.Random();

        // Uniform over all rotations.
        public static Quaternion rotation
        {
            get
            {
                double u1 = generator.NextDouble(), u2 = 2 * Math.PI * generator.NextDouble(), u3 = 2 * Math.PI * generator.NextDouble();
                double a = Math.Sqrt(1 - u1), b = Math.Sqrt(u1);
                return new Quaternion((float)(a * Math.Sin(u2)), (float)(a * Math.Cos(u2)), (float)(b * Math.Sin(u3)), (float)(b * Math.Cos(u3)));
            }
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    // Kept in memory for the run.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values = new Dictionary<string, object>();

        public static bool HasKey(string key)
        {
            return values.ContainsKey(key);
        }

        public static string GetString(string key)
        {
            return values.TryGetValue(key, out object value) && value is string text ? text : "";
        }

        public static void SetString(string key, string value)
        {
            values[key] = value;
        }

        public static int GetInt(string key)
        {
            return values.TryGetValue(key, out object value) && value is int number ? number : 0;
        }

        public static void SetInt(string key, int value)
        {
            values[key] = value;
        }

        public static void DeleteAll()
        {
            values.Clear();
        }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;

        /// <summary>
        /// The new size applies at once in this stub. Unity switches the resolution only when the
        /// current frame finishes.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class Time
    {
        public static float time;
        public static float deltaTime;
        public static float timeScale = 1;
        static Stopwatch clock = Stopwatch.StartNew();

        public static float realtimeSinceStartup
        {
            get { return (float)clock.Elapsed.TotalSeconds; }
        }
    }

    public enum KeyCode
    {
        UpArrow,
        DownArrow,
        P
    }

    // No keyboard here.
    public static class Input
    {
        public static bool GetKeyDown(KeyCode key)
        {
            return false;
        }
    }

    public static class Application
    {
        static string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "CarGame");

        /// <summary>
        /// Reading the path creates the folder. Unity's persistentDataPath has no setter.
        /// </summary>
        public static string persistentDataPath
        {
            get { return Directory.CreateDirectory(path).FullName; }
            set { path = value; }
        }
    }

    // Stand-in only: what Unity does when it loads a scene and runs its player loop.
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<(MonoBehaviour behaviour, string methodName, float time)> invokes = new List<(MonoBehaviour, string, float)>();

        // An object as a scene loads it: made switched off, its fields filled, then switched on.
        public static T Spawn<T>(string name, Action<T> fill = null) where T : Component, new()
        {
            GameObject gameObject = new GameObject(name);
            gameObject.SetActive(false);
            T component = gameObject.AddComponent<T>();
            fill?.Invoke(component);
            gameObject.SetActive(true);
            return component;
        }

        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.time += Time.deltaTime;

            MonoBehaviour[] behaviours = objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToArray();
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (behaviour.gameObject.activeSelf && !behaviour.started)
                {
                    behaviour.started = true;
                    behaviour.Send("Start");
                }
            }
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (behaviour.gameObject.activeSelf)
                {
                    behaviour.Send("Update");
                }
            }

            // Bodies only drift by their velocity after every Update, with no gravity or
            // collisions. Unity steps physics in fixed steps before Update.
            foreach (GameObject gameObject in objects.Where(o => o.activeSelf))
            {
                Rigidbody body = gameObject.GetComponent<Rigidbody>();
                if (body != null)
                {
                    gameObject.transform.position += body.velocity * Time.deltaTime;
                }
            }

            foreach (var invoke in invokes.Where(i => i.time <= Time.time).ToArray())
            {
                if (invokes.Remove(invoke))
                {
                    invoke.behaviour.Send(invoke.methodName);
                }
            }
        }

        // A new, empty scene at game time 0.
        public static void Clear()
        {
            objects.Clear();
            invokes.Clear();
            Time.time = 0;
            Time.timeScale = 1;
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Color color = Color.white;
    }
}
