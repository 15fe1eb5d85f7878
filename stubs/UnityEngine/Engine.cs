// Stand-in for the game engine's player loop: object lifetime (Awake, OnEnable, Start, OnDisable,
// OnDestroy), the frame order (FixedUpdate with the physics step, Update, coroutines, LateUpdate,
// destroys), Instantiate's cloning of hierarchies, and the host-facing calls (Step, Build, Prefab,
// Later, Reset). Written for this project; not the engine's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal object current;
        internal int yieldFrame;
        internal float resumeTime;
        internal bool done;
        internal readonly List<Coroutine> waiters = new List<Coroutine>();
    }

    /// <summary>The host's side of the engine: runs frames and builds scenes and prefabs.</summary>
    public static class Engine
    {
        static List<GameObject> gameObjects = new List<GameObject>();
        static List<Component> components = new List<Component>();
        static List<Component> pending = new List<Component>();
        static List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
        static List<Coroutine> coroutines = new List<Coroutine>();
        static List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static List<Action> later = new List<Action>();
        static int building;
        static readonly Dictionary<(Type, string, bool, Type), MethodInfo> methods = new Dictionary<(Type, string, bool, Type), MethodInfo>();

        internal static void Register(GameObject go) { gameObjects.Add(go); }
        internal static void Register(Component c) { components.Add(c); }

        /// <summary>Runs one frame.</summary>
        public static void Step()
        {
            Input.BeginFrame();
            Time.BeginFrame();
            SceneManagement.SceneManager.ProcessLoads();
            List<Action> due = later;
            later = new List<Action>();
            foreach (Action action in due) Guard(action);
            RunStarts();
            // Runs as many fixed steps as fit into the game time so far, with 1E-05 of slack for
            // float error and no cap such as Unity's maximumDeltaTime. At 60 frames per second and
            // 0.02 s steps, frame 1 (time 0.0167) gets no step. Frames 2 to 6 get one each, taking
            // fixedTime from 0.02 up to 0.1, and frame 7 gets none again. So five steps fall in
            // every six frames.
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1E-05f)
            {
                Time.BeginFixedStep();
                RunStarts();
                Broadcast("FixedUpdate");
                Physics2D.Simulate(Time.fixedDeltaTime);
                Time.EndFixedStep();
            }
            RunStarts();
            Broadcast("Update");
            StepCoroutines();
            foreach (Component c in components.ToArray())
            {
                AudioSource source = c as AudioSource;
                if (source != null && !source.destroyed) source.Advance(Time.unscaledDeltaTime);
            }
            Broadcast("LateUpdate");
            ProcessDestroys();
        }

        public static void Run(int frames) { for (int i = 0; i < frames; i++) Step(); }

        /// <summary>Builds objects as a scene file would: their Awake and OnEnable run once all are made.</summary>
        public static void Build(Action build)
        {
            building++;
            try { build(); }
            finally
            {
                building--;
                if (building == 0) Flush();
            }
        }

        /// <summary>Keeps an object as a prefab: out of the scene, never updated, never unloaded.</summary>
        public static GameObject Prefab(GameObject go)
        {
            go.transform.SetParent(null, false);
            go.isAsset = true;
            return go;
        }

        /// <summary>Runs an action at the start of the next frame, as a service's answer arrives.</summary>
        public static void Later(Action action) { later.Add(action); }

        /// <summary>Forgets every object and all state, as a fresh start of the player.</summary>
        public static void Reset()
        {
            foreach (GameObject go in gameObjects) go.destroyed = true;
            foreach (Component c in components) c.destroyed = true;
            gameObjects = new List<GameObject>();
            components = new List<Component>();
            pending = new List<Component>();
            startQueue = new List<MonoBehaviour>();
            coroutines = new List<Coroutine>();
            destroyQueue = new List<KeyValuePair<Object, float>>();
            later = new List<Action>();
            building = 0;
            Object.ResetIds();
            Time.Reset();
            Input.Reset();
            Physics2D.Reset();
            PlayerPrefs.Reset();
            SceneManagement.SceneManager.Reset();
            EventSystems.EventSystem.current = null;
            Purchasing.UnityPurchasing.Reset();
            Advertisements.Advertisement.Reset();
            GooglePlayGames.PlayGamesPlatform.Reset();
            TouchKit.Reset();
        }

        static bool Live(GameObject go) { return go != null && !go.destroyed && !go.IsAsset && go.activeInHierarchy; }

        internal static List<Object> FindAll(Type type)
        {
            List<Object> found = new List<Object>();
            if (typeof(GameObject).IsAssignableFrom(type))
            {
                foreach (GameObject go in gameObjects) if (Live(go)) found.Add(go);
                return found;
            }
            foreach (Component c in LiveComponents<Component>()) if (type.IsInstanceOfType(c)) found.Add(c);
            return found;
        }

        internal static IEnumerable<T> LiveComponents<T>() where T : Component
        {
            foreach (Component c in components.ToArray())
                if (c is T && !c.destroyed && Live(c.gameObject)) yield return (T)c;
        }

        // ---- lifetime ----

        internal static void Activate(Component c)
        {
            GameObject go = c.gameObject;
            if (c.destroyed || !Live(go)) return;
            if (building > 0) { pending.Add(c); return; }
            MonoBehaviour mb = c as MonoBehaviour;
            if (!c.awoken)
            {
                c.awoken = true;
                c.OnAwakeInternal();
                if (mb != null) Send(mb, "Awake", null, false);
                if (c.destroyed || !go.activeInHierarchy) return;
            }
            Behaviour b = c as Behaviour;
            if ((b == null || b.m_Enabled) && !c.onEnableCalled)
            {
                c.onEnableCalled = true;
                c.OnEnableInternal();
                if (mb != null)
                {
                    Send(mb, "OnEnable", null, false);
                    if (!mb.started) startQueue.Add(mb);
                }
            }
        }

        internal static void Deactivate(Component c)
        {
            if (!c.onEnableCalled) return;
            c.onEnableCalled = false;
            c.OnDisableInternal();
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null) Send(mb, "OnDisable", null, false);
        }

        static void Flush()
        {
            while (pending.Count > 0)
            {
                List<Component> batch = pending;
                pending = new List<Component>();
                foreach (Component c in batch) Activate(c);
            }
        }

        static List<GameObject> Subtree(GameObject root)
        {
            List<GameObject> all = new List<GameObject>();
            Stack<Transform> stack = new Stack<Transform>();
            stack.Push(root.transform);
            while (stack.Count > 0)
            {
                Transform t = stack.Pop();
                all.Add(t.gameObject);
                for (int i = t.children.Count - 1; i >= 0; i--) stack.Push(t.children[i]);
            }
            return all;
        }

        internal static void Deactivating(GameObject go)
        {
            foreach (GameObject g in Subtree(go))
                foreach (Component c in g.components.ToArray())
                {
                    Deactivate(c);
                    if (c is MonoBehaviour) StopCoroutines((MonoBehaviour)c);
                }
        }

        internal static void Activated(GameObject go)
        {
            foreach (GameObject g in Subtree(go))
                foreach (Component c in g.components.ToArray()) Activate(c);
        }

        static void RunStarts()
        {
            while (startQueue.Count > 0)
            {
                List<MonoBehaviour> batch = startQueue;
                startQueue = new List<MonoBehaviour>();
                foreach (MonoBehaviour b in batch)
                {
                    if (b.started || b.destroyed || !b.m_Enabled || !b.onEnableCalled || !Live(b.gameObject)) continue;
                    b.started = true;
                    object result;
                    Call(b, "Start", null, false, out result);
                    IEnumerator routine = result as IEnumerator;
                    if (routine != null) StartCoroutine(b, routine);
                }
            }
        }

        static void Broadcast(string message)
        {
            foreach (Component c in components.ToArray())
            {
                MonoBehaviour b = c as MonoBehaviour;
                if (b != null && b.started && !b.destroyed && b.m_Enabled && Live(b.gameObject)) Send(b, message, null, false);
            }
        }

        internal static void QueueDestroy(Object obj, float t)
        {
            destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        static void ProcessDestroys()
        {
            List<KeyValuePair<Object, float>> queue = destroyQueue;
            destroyQueue = new List<KeyValuePair<Object, float>>();
            foreach (KeyValuePair<Object, float> entry in queue)
            {
                if (entry.Value <= Time.time) DestroyNow(entry.Key);
                else destroyQueue.Add(entry);
            }
            gameObjects.RemoveAll(go => go.destroyed);
            components.RemoveAll(c => c.destroyed);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            GameObject go = obj as GameObject;
            Component component = obj as Component;
            if (go != null)
            {
                List<GameObject> all = Subtree(go);
                foreach (GameObject g in all) foreach (Component c in g.components.ToArray()) Deactivate(c);
                foreach (GameObject g in all)
                {
                    foreach (Component c in g.components.ToArray()) Kill(c);
                    g.destroyed = true;
                }
                Transform parent = go.transform.m_Parent;
                if (parent != null) parent.children.Remove(go.transform);
            }
            else if (component != null)
            {
                Deactivate(component);
                Kill(component);
                component.gameObject.components.Remove(component);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        static void Kill(Component c)
        {
            if (c.destroyed) return;
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                StopCoroutines(mb);
                if (c.awoken) Send(mb, "OnDestroy", null, false);
            }
            c.OnDestroyInternal();
            c.destroyed = true;
        }

        /// <summary>Unloads the scene: every root object but those kept with DontDestroyOnLoad.</summary>
        internal static void UnloadScene()
        {
            List<GameObject> roots = gameObjects.FindAll(go => !go.destroyed && !go.IsAsset && go.transform.parent == null && !go.dontDestroyOnLoad);
            foreach (GameObject root in roots) foreach (GameObject g in Subtree(root)) foreach (Component c in g.components.ToArray()) Deactivate(c);
            foreach (GameObject root in roots) DestroyNow(root);
            gameObjects.RemoveAll(go => go.destroyed);
            components.RemoveAll(c => c.destroyed);
            destroyQueue.RemoveAll(entry => entry.Key == null);
        }

        // ---- messages ----

        internal static bool Send(MonoBehaviour target, string name, object argument, bool hasArgument)
        {
            object result;
            return Call(target, name, argument, hasArgument, out result);
        }

        internal static bool Call(object target, string name, object argument, bool hasArgument, out object result)
        {
            result = null;
            MethodInfo method = FindMethod(target.GetType(), name, argument, hasArgument);
            if (method == null) return false;
            try
            {
                result = method.Invoke(target, method.GetParameters().Length == 1 ? new[] { argument } : null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return true;
        }

        internal static MethodInfo FindMethod(Type type, string name, object argument, bool hasArgument)
        {
            (Type, string, bool, Type) key = (type, name, hasArgument, hasArgument && argument != null ? argument.GetType() : null);
            MethodInfo found;
            if (methods.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object) && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 0 || (hasArgument && ps.Length == 1 && (argument == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(argument))))
                    {
                        if (found == null || ps.Length > found.GetParameters().Length) found = m;
                    }
                }
            }
            methods[key] = found;
            return found;
        }

        static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { routine = routine, owner = owner };
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutine(Coroutine c)
        {
            if (c == null) return;
            c.done = true;
            coroutines.Remove(c);
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in coroutines.ToArray()) if (c.owner == (object)owner) StopCoroutine(c);
        }

        static void Advance(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (c.done) return;
            if (!more)
            {
                c.done = true;
                coroutines.Remove(c);
                foreach (Coroutine waiter in c.waiters) if (!waiter.done && !waiter.owner.destroyed && waiter.current == (object)c) Advance(waiter);
                return;
            }
            c.current = c.routine.Current;
            c.yieldFrame = Time.frameCount;
            WaitForSeconds wait = c.current as WaitForSeconds;
            if (wait != null) c.resumeTime = Time.time + wait.seconds;
            Coroutine inner = c.current as Coroutine;
            if (inner != null && !inner.done) inner.waiters.Add(c);
        }

        static bool Ready(Coroutine c)
        {
            object current = c.current;
            Coroutine inner = current as Coroutine;
            if (inner != null) return inner.done;
            AsyncOperation op = current as AsyncOperation;
            if (op != null) return op.isDone;
            if (Time.frameCount <= c.yieldFrame) return false;
            WaitForSeconds wait = current as WaitForSeconds;
            if (wait != null) return Time.time >= c.resumeTime;
            return true;
        }

        static void StepCoroutines()
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done) continue;
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { StopCoroutine(c); continue; }
                if (Ready(c)) Advance(c);
            }
        }

        // ---- Instantiate ----

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation, Transform parent)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject;
            if (source == null && original is Component) source = ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            if (source == null)
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, typeof(Object), map);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            GameObject clone = null;
            Build(() =>
            {
                clone = CloneHierarchy(source, null, map);
                foreach (KeyValuePair<Object, Object> pair in map)
                    if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, typeof(Component), map);
                clone.name = source.name + "(Clone)";
                if (parent != null) clone.transform.SetParent(parent, false);
                if (position.HasValue)
                {
                    clone.transform.position = position.Value;
                    clone.transform.rotation = rotation.Value;
                }
            });
            return original is GameObject ? clone : map[original];
        }

        static GameObject CloneHierarchy(GameObject source, GameObject parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name);
            go.layer = source.layer;
            go.tag = source.tag;
            go.activeSelfFlag = source.activeSelfFlag;
            if (source.transform is RectTransform)
            {
                // Of a source RectTransform only sizeDelta is carried over, beside the local
                // position, rotation and scale set below, whereas Unity's Instantiate copies all
                // of its serialized values such as anchors and pivot.
                go.AddComponent(typeof(RectTransform));
                ((RectTransform)go.transform).sizeDelta = ((RectTransform)source.transform).sizeDelta;
            }
            map[source] = go;
            map[source.transform] = go.transform;
            Transform t = go.transform;
            t.m_LocalPosition = source.transform.m_LocalPosition;
            t.m_LocalRotation = source.transform.m_LocalRotation;
            t.m_LocalScale = source.transform.m_LocalScale;
            if (parent != null)
            {
                t.m_Parent = parent.transform;
                parent.transform.children.Add(t);
            }
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                map[c] = copy;
                Activate(copy);
            }
            foreach (Transform child in source.transform.children)
                if (!child.destroyed) CloneHierarchy(child.gameObject, go, map);
            return go;
        }

        internal static void CopyFields(object source, object target, Type stop, Dictionary<Object, Object> map)
        {
            for (Type t = source.GetType(); t != null && t != stop && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                    if (!Serializable(f.FieldType)) continue;
                    f.SetValue(target, DeepCopy(f.GetValue(source), map));
                }
            }
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t) || typeof(Events.UnityEventBase).IsAssignableFrom(t) || t == typeof(AnimationCurve)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && !IsList(t.GetElementType()) && Serializable(t.GetElementType());
            if (IsList(t)) { Type e = t.GetGenericArguments()[0]; return !e.IsArray && !IsList(e) && Serializable(e); }
            if (t.IsValueType && t.Namespace == "UnityEngine") return true;
            return !t.IsAbstract && !t.IsGenericType && !t.IsInterface && t.Assembly != typeof(object).Assembly
                && !typeof(Delegate).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false);
        }

        static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

        static object DeepCopy(object value, Dictionary<Object, Object> map)
        {
            if (value == null) return null;
            if (value is Object)
            {
                Object mapped;
                return map.TryGetValue((Object)value, out mapped) ? mapped : value;
            }
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string || t.IsValueType) return value;
            Array array = value as Array;
            if (array != null)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(DeepCopy(array.GetValue(i), map), i);
                return copy;
            }
            if (IsList(t))
            {
                IList list = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value) list.Add(DeepCopy(item, map));
                return list;
            }
            Events.UnityEventBase unityEvent = value as Events.UnityEventBase;
            if (unityEvent != null) return unityEvent.CloneWith(map);
            AnimationCurve curve = value as AnimationCurve;
            if (curve != null) return new AnimationCurve((Keyframe[])curve.keys.Clone());
            object instance = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : FormatterServices.GetUninitializedObject(t);
            CopyFields(value, instance, typeof(object), map);
            return instance;
        }
    }
}
