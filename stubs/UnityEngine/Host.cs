// Stand-in of the Unity engine, the host's part: what the editor or player does around the scripts.
// Layer names and scenes by name, the frame's input, and the frame loop: Awake, Start, FixedUpdate, the physics
// step with triggers, Update, coroutines, then destruction and scene loading at the end of the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    /// <summary>
    /// Drives the scripts one frame per Step and finds their messages by reflection, caching each
    /// lookup by type and name.
    /// </summary>
    public static class Host
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<Object> destroying = new List<Object>();
        internal static string[] layerNames = new string[0];
        internal static string pendingScene;
        static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static bool building;

        public static Action<string> Log = Console.WriteLine;
        public static bool QuitRequested;
        public static int FrameCount, Loads;
        public static string SceneName { get; private set; }

        public static void Layers(params string[] names) => layerNames = names;
        public static void Scene(string name, Action build) => scenes[name] = build;

        // A prefab is held outside the scene: it gets no messages, and its clones join the scene.
        public static void Prefab(GameObject prefab)
        {
            objects.Remove(prefab);
            foreach (Transform child in prefab.transform.children) Prefab(child.gameObject);
        }

        public static void Reset()
        {
            Time.time = 0;
            Time.timeScale = 1;
            FrameCount = 0;
            QuitRequested = false;
            Physics.ignored.Clear();
            SetInput(new Dictionary<string, float>(), new string[0]);
        }

        public static void Load(string name)
        {
            foreach (GameObject g in objects) g.destroyed = true;
            objects.Clear();
            coroutines.Clear();
            Physics.touching.Clear();
            SceneName = name;
            Loads++;
            building = true;
            scenes[name]();
            building = false;
            foreach (GameObject g in objects.ToList()) Awaken(g);
        }

        public static void SetInput(IDictionary<string, float> axes, IEnumerable<string> held)
        {
            Input.axes = new Dictionary<string, float>(axes);
            Input.previous = Input.held;
            Input.held = new HashSet<string>(held);
        }

        public static IEnumerable<GameObject> Active() => objects.Where(g => g.activeInHierarchy).ToList();

        static List<MonoBehaviour> Behaviours() =>
            Active().SelectMany(g => g.components).OfType<MonoBehaviour>().Where(b => b.enabled && b.awoken).ToList();

        public static void Step()
        {
            FrameCount++;
            // Every frame lasts exactly 0.02 seconds times timeScale and runs FixedUpdate exactly
            // once, unlike Unity, where frame time varies and FixedUpdate may run zero or several
            // times a frame.
            Time.deltaTime = 0.02f * Time.timeScale;
            Time.time += Time.deltaTime;
            foreach (MonoBehaviour b in Behaviours().Where(b => !b.started))
            {
                b.started = true;
                Call(b, "Start");
            }
            foreach (MonoBehaviour b in Behaviours()) Call(b, "FixedUpdate");
            Physics.Step();
            foreach (MonoBehaviour b in Behaviours()) Call(b, "Update");
            foreach (Coroutine c in coroutines.ToList().Where(c => c.lastFrame < FrameCount)) Resume(c);
            foreach (Object o in destroying) Remove(o);
            destroying.Clear();
            if (pendingScene != null)
            {
                string scene = pendingScene;
                pendingScene = null;
                Load(scene);
            }
        }

        static void Remove(Object o)
        {
            o.destroyed = true;
            if (o is Component c) c.gameObject.components.Remove(c);
            if (!(o is GameObject g)) return;
            objects.Remove(g);
            foreach (Transform child in g.transform.children) Remove(child.gameObject);
        }

        internal static void Awaken(GameObject g)
        {
            if (building || !g.activeInHierarchy) return;
            foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().Where(b => !b.awoken).ToList())
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            foreach (Transform child in g.transform.children.ToList()) Awaken(child.gameObject);
        }

        internal static void Resume(Coroutine c)
        {
            if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy)
            {
                coroutines.Remove(c);
                return;
            }
            if (Time.time < c.resumeTime) return;
            c.lastFrame = FrameCount;
            try
            {
                if (!c.routine.MoveNext()) coroutines.Remove(c);
                else c.resumeTime = c.routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
            }
            catch (Exception e)
            {
                coroutines.Remove(c);
                LogException(e);
            }
        }

        // Finds a message by name whatever its access, up the class chain, and starts it as a coroutine where it
        // returns one; an exception is logged and the frame goes on.
        internal static void Call(MonoBehaviour b, string name, object value = null)
        {
            if (!methods.TryGetValue((b.GetType(), name), out MethodInfo method))
            {
                for (Type t = b.GetType(); method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name);
                methods[(b.GetType(), name)] = method;
            }
            if (method == null) return;
            ParameterInfo[] parameters = method.GetParameters();
            object[] args = parameters.Length == 0 ? null
                : new[] { value is IConvertible ? Convert.ChangeType(value, parameters[0].ParameterType) : value };
            try
            {
                if (method.Invoke(b, args) is IEnumerator routine) b.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException);
            }
        }

        static void LogException(Exception e) =>
            Debug.Log(e.GetType().Name + ": " + e.Message + " (in " + e.TargetSite?.DeclaringType?.Name + "." + e.TargetSite?.Name + ")");

        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }

        // As the serializer does: serialized events, strings, arrays and lists start empty, not null.
        internal static void SerializedDefaults(Component component)
        {
            foreach (FieldInfo f in Fields(component.GetType()))
            {
                if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.GetValue(component) != null) continue;
                Type t = f.FieldType;
                if (t == typeof(UnityEvent)) f.SetValue(component, new UnityEvent());
                else if (t == typeof(string)) f.SetValue(component, "");
                else if (t.IsArray) f.SetValue(component, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(component, Activator.CreateInstance(t));
            }
        }
    }
}
