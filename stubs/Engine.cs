// A plain stand-in for the Unity engine's player loop, written from what the game's scripts and the
// example call. The host registers scenes, opens one, feeds input and runs frames; the engine calls
// the scripts' messages by name as Unity does, runs invokes, destroys objects at the end of a frame
// and copies objects for Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal class Invocation
    {
        public MonoBehaviour target;
        public string method;
        public double time;
        public float repeat;
    }

    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
        internal static readonly List<Collider> colliders = new List<Collider>();
        internal static readonly List<Rigidbody> bodies = new List<Rigidbody>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<GameObject> toDestroy = new List<GameObject>();
        static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        static readonly Dictionary<(Type, string), (MethodInfo method, bool takesArgument)> methods = new Dictionary<(Type, string), (MethodInfo, bool)>();
        const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        internal static int activeScene = -1;
        internal static int? sceneToLoad;
        internal static long frameCount;
        static float fixedAccumulator;

        /// <summary>True once Application.Quit has run: the host ends the run.</summary>
        public static bool HasQuit { get; private set; }

        /// <summary>The live objects of the open scene, in the order they were made.</summary>
        public static IEnumerable<GameObject> Objects => objects.Where(o => !o.destroyed);

        public static void RegisterScene(int buildIndex, Action build) => scenes[buildIndex] = build;

        /// <summary>Destroys every object of the open scene and builds the one registered under the index.</summary>
        public static void LoadScene(int buildIndex)
        {
            foreach (GameObject root in Objects.Where(o => o.transform.parent == null).ToList())
                toDestroy.Add(root);
            FlushDestroyed();
            invokes.Clear();
            Physics.contacts.Clear();
            activeScene = buildIndex;
            scenes[buildIndex]();
        }

        public static void SetAxis(string axisName, float value) => Input.axes[axisName] = value;

        public static void PressButton(string buttonName) => Input.next.Add(buttonName);

        /// <summary>Sets a field of a component, private serialized fields included, as a scene file would.</summary>
        public static T Set<T>(this T component, string field, object value) where T : Component
        {
            for (Type t = component.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(field, AnyInstance);
                if (f != null)
                {
                    f.SetValue(component, value);
                    return component;
                }
            }
            throw new ArgumentException(component.GetType().Name + " has no field " + field);
        }

        /// <summary>One frame of 1/60 s: starts, fixed steps with physics, updates, invokes, destruction, scene load.</summary>
        public static void Frame()
        {
            Input.BeginFrame();
            RunStarts();
            // Every frame counts as exactly 1/60 s scaled by timeScale. Unity measures the real
            // time the frame took instead.
            Time.deltaTime = Time.timeScale / 60f;
            fixedAccumulator += Time.deltaTime;
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-5f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                float frameDelta = Time.deltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                foreach (Behaviour b in Ready()) Send(b, "FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
                Time.deltaTime = frameDelta;
                RunStarts();
            }
            Time.now += Time.deltaTime;
            foreach (Behaviour b in Ready()) Send(b, "Update");
            RunInvokes();
            FlushDestroyed();
            frameCount++;
            Input.down.Clear();
            if (sceneToLoad is int index)
            {
                sceneToLoad = null;
                LoadScene(index);
            }
        }

        static List<Behaviour> Ready() =>
            behaviours.Where(b => !b.destroyed && b.started && b.enabled && b.gameObject.activeInHierarchy).ToList();

        static void RunStarts()
        {
            for (int i = 0; i < behaviours.Count; i++)
            {
                Behaviour b = behaviours[i];
                if (!b.started && !b.destroyed && b.enabled && b.gameObject.activeInHierarchy)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
        }

        internal static void AddInvoke(MonoBehaviour target, string method, float time, float repeat) =>
            invokes.Add(new Invocation { target = target, method = method, time = Time.now + time, repeat = repeat });

        static void RunInvokes()
        {
            while (true)
            {
                Invocation due = null;
                foreach (Invocation i in invokes)
                    if (i.time <= Time.now + 1e-6 && (due == null || i.time < due.time)) due = i;
                if (due == null) return;
                if (due.repeat > 0) due.time += due.repeat;
                else invokes.Remove(due);
                if (!due.target.destroyed) Send(due.target, due.method);
            }
        }

        /// <summary>Calls a message by name, private methods included; an exception is logged and play goes on.</summary>
        internal static void Send(Behaviour target, string message, object argument = null)
        {
            Type type = target.GetType();
            if (!methods.TryGetValue((type, message), out var found))
            {
                for (Type t = type; t != null && found.method == null; t = t.BaseType)
                    found.method = t.GetMethods(AnyInstance).FirstOrDefault(m => m.Name == message && m.GetParameters().Length <= 1);
                found.takesArgument = found.method?.GetParameters().Length == 1;
                methods[(type, message)] = found;
            }
            if (found.method == null) return;
            try
            {
                found.method.Invoke(target, found.takesArgument ? new[] { argument } : null);
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine("Exception: " + e.InnerException.GetType().Name + ": " + e.InnerException.Message + " in " + type.Name + "." + message);
            }
        }

        internal static void SendToObject(GameObject go, string message, object argument)
        {
            foreach (Behaviour b in go.components.OfType<Behaviour>().ToList())
                if (!b.destroyed) Send(b, message, argument);
        }

        internal static void Quit()
        {
            foreach (Behaviour b in Ready()) Send(b, "OnApplicationQuit");
            HasQuit = true;
        }

        internal static void Destroy(GameObject go)
        {
            if (go != null && !go.destroyed) toDestroy.Add(go);
        }

        static void FlushDestroyed()
        {
            while (toDestroy.Count > 0)
            {
                GameObject go = toDestroy[0];
                toDestroy.RemoveAt(0);
                if (go.destroyed) continue;
                List<GameObject> all = go.transform.SelfAndDescendants().Select(t => t.gameObject).ToList();
                foreach (GameObject o in all)
                    foreach (Behaviour b in o.components.OfType<Behaviour>())
                        if (b.started && b.enabled && o.activeInHierarchy) Send(b, "OnDisable");
                foreach (GameObject o in all)
                    foreach (Behaviour b in o.components.OfType<Behaviour>())
                        if (b.started) Send(b, "OnDestroy");
                go.transform.SetParent(null, false);
                foreach (GameObject o in all)
                {
                    o.destroyed = true;
                    o.components.ForEach(c => c.destroyed = true);
                }
            }
            objects.RemoveAll(o => o.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            colliders.RemoveAll(c => c.destroyed);
            bodies.RemoveAll(b => b.destroyed);
            invokes.RemoveAll(i => i.target.destroyed);
        }

        /// <summary>
        /// Copies the object with its children. Serialized fields (public or SerializeField, of types
        /// Unity serializes) are copied, references into the copied hierarchy point at the copy, and
        /// every other field keeps its initial value.
        /// </summary>
        internal static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<Object, Object>();
            var pairs = new List<(Component from, Component to)>();
            GameObject Clone(GameObject source, Transform parent)
            {
                var copy = new GameObject(source.name) { tag = source.tag };
                copy.SetActive(source.activeSelf);
                copy.transform.SetParent(parent, false);
                copy.transform.localPosition = source.transform.localPosition;
                copy.transform.localRotation = source.transform.localRotation;
                map[source] = copy;
                map[source.transform] = copy.transform;
                foreach (Component c in source.components.Skip(1))
                {
                    Component made = copy.AddComponent(c.GetType());
                    map[c] = made;
                    pairs.Add((c, made));
                }
                for (int i = 0; i < source.transform.childCount; i++)
                    Clone(source.transform.GetChild(i).gameObject, copy.transform);
                return copy;
            }
            GameObject root = Clone(original, null);
            root.name += "(Clone)";
            root.transform.position = position;
            root.transform.rotation = rotation;
            foreach ((Component from, Component to) in pairs)
            {
                if (from is Behaviour b) ((Behaviour)to).isEnabled = b.isEnabled;
                for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(AnyInstance))
                        if ((f.IsPublic && !f.IsDefined(typeof(NonSerializedAttribute)) || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && Serialized(f.FieldType))
                            f.SetValue(to, Copy(f.GetValue(from), map));
            }
            return root;
        }

        /// <summary>
        /// Only the listed types are copied. Unity also serializes other built-in structs such as
        /// Vector2 and Rect, and [Serializable] classes. This stub leaves fields of those types at
        /// their initial values.
        /// </summary>
        static bool Serialized(Type t) =>
            t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(Vector3) || t == typeof(Quaternion) || t == typeof(Color)
            || typeof(Object).IsAssignableFrom(t) || t.IsArray && Serialized(t.GetElementType())
            || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && Serialized(t.GetGenericArguments()[0]);

        static object Copy(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(Copy(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list)
            {
                var copy = (IList)Activator.CreateInstance(list.GetType());
                foreach (object item in list) copy.Add(Copy(item, map));
                return copy;
            }
            return value;
        }
    }
}
