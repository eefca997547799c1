// Stand-in for Unity's player loop, main-thread synchronization context and serializer; not part of
// Unity's API. The host program (the VBook player, the tests) drives the frames here: each frame
// runs Start on components that have not started, FixedUpdate on enabled components, then the
// continuations posted to the main thread. Calls that Unity makes by message name (Awake, OnEnable,
// ...) are found by reflection, as Unity does.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FixedStep = 0.02f;

        private static readonly List<GameObject> objects = new();
        private static readonly List<Component> enabled = new();
        private static readonly HashSet<Component> awoken = new();
        private static readonly HashSet<Component> started = new();
        private static readonly MainThreadContext context = new();

        public static bool HasQuit { get; private set; }

        /// <summary>
        /// Async void methods started on the main thread and not finished yet.
        /// </summary>
        public static int PendingOperations => context.Operations;

        /// <summary>
        /// Destroys every object and starts a fresh main thread on the calling thread.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject gameObject in objects.ToArray())
            {
                Destroy(gameObject);
            }
            objects.Clear();
            enabled.Clear();
            awoken.Clear();
            started.Clear();
            context.Clear();
            HasQuit = false;
            SynchronizationContext.SetSynchronizationContext(context);
        }

        /// <summary>
        /// Each frame calls only Start and FixedUpdate, once each. Unity also calls Update and
        /// LateUpdate every frame, and may run FixedUpdate zero or several times per frame to keep
        /// a fixed timestep.
        /// </summary>
        public static void Frame()
        {
            SynchronizationContext.SetSynchronizationContext(context);
            foreach (Component component in enabled.ToArray())
            {
                if (enabled.Contains(component) && started.Add(component))
                {
                    Call(component, "Start");
                }
            }
            foreach (Component component in enabled.ToArray())
            {
                if (enabled.Contains(component))
                {
                    Call(component, "FixedUpdate");
                }
            }
            context.RunPending();
        }

        /// <summary>
        /// Runs at least one frame, then frames until done holds and nothing waits to run on the
        /// main thread, or until the time is up. Returns done().
        /// </summary>
        public static bool RunUntil(Func<bool> done, double seconds = 10)
        {
            Stopwatch watch = Stopwatch.StartNew();
            do
            {
                Frame();
                if (!context.HasPending)
                {
                    Thread.Sleep(1);
                }
            }
            while (!(done() && !context.HasPending) && !HasQuit && watch.Elapsed.TotalSeconds < seconds);
            return done();
        }

        public static void Quit()
        {
            foreach (Component component in enabled.ToArray())
            {
                Call(component, "OnApplicationQuit");
            }
            HasQuit = true;
        }

        /// <summary>
        /// Sets a serialized field by name, as Unity's scene loading does.
        /// </summary>
        public static T SetSerialized<T>(this T target, string field, object value) where T : Object
        {
            SerializedFields(target.GetType()).First(f => f.Name == field).SetValue(target, value);
            return target;
        }

        internal static void Post(Action action) => context.Post(_ => action(), null);

        internal static IEnumerable<Component> Enabled => enabled;

        internal static void Register(GameObject gameObject) => objects.Add(gameObject);

        internal static void Propagate(GameObject gameObject, bool active)
        {
            foreach (Component component in gameObject.GetComponents<Component>())
            {
                if (active)
                {
                    Enable(component);
                }
                else if (enabled.Remove(component))
                {
                    Call(component, "OnDisable");
                }
            }
            foreach (Transform child in gameObject.transform)
            {
                if (child.gameObject.activeSelf)
                {
                    Propagate(child.gameObject, active);
                }
            }
        }

        internal static void Enable(Component component)
        {
            if (awoken.Add(component))
            {
                // What the editor did when the scene was saved.
                Call(component, "OnValidate");
                Call(component, "Awake");
            }
            enabled.Add(component);
            Call(component, "OnEnable");
        }

        /// <summary>
        /// Destruction, OnDisable and OnDestroy included, takes effect at once here. Unity's
        /// Object.Destroy delays it until after the current Update loop.
        /// </summary>
        internal static void Destroy(Object obj)
        {
            if (!obj)
            {
                return;
            }
            if (obj is GameObject gameObject)
            {
                foreach (Transform child in gameObject.transform)
                {
                    Destroy(child.gameObject);
                }
                foreach (Component component in gameObject.GetComponents<Component>())
                {
                    if (enabled.Remove(component))
                    {
                        Call(component, "OnDisable");
                    }
                    if (awoken.Remove(component))
                    {
                        Call(component, "OnDestroy");
                    }
                    component.destroyed = true;
                }
                gameObject.transform.Detach();
                objects.Remove(gameObject);
            }
            obj.destroyed = true;
        }

        /// <summary>
        /// Each serialized field value is copied as it is. A [Serializable] class instance is
        /// therefore shared by original and copy, and references to objects inside the cloned tree
        /// still point at the original's. Unity's Instantiate gives the copy its own serialized
        /// data and remaps such references to the new objects.
        /// </summary>
        internal static GameObject Clone(GameObject original, Transform parent, Vector3 position, Quaternion rotation)
        {
            GameObject copy = CloneTree(original, parent, original.name + "(Clone)");
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            copy.SetActive(original.activeSelf);
            return copy;
        }

        private static GameObject CloneTree(GameObject original, Transform parent, string name)
        {
            var copy = new GameObject(name) { layer = original.layer, tag = original.tag };
            copy.SetActive(false);
            copy.transform.SetParent(parent);
            copy.transform.position = original.transform.position;
            copy.transform.rotation = original.transform.rotation;
            foreach (Component component in original.GetComponents<Component>())
            {
                var clone = (Component)Activator.CreateInstance(component.GetType());
                foreach (FieldInfo field in SerializedFields(component.GetType()))
                {
                    field.SetValue(clone, field.GetValue(component));
                }
                copy.Attach(clone);
            }
            foreach (Transform child in original.transform)
            {
                CloneTree(child.gameObject, copy.transform, child.gameObject.name).SetActive(child.gameObject.activeSelf);
            }
            return copy;
        }

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((field.IsPublic || field.IsDefined(typeof(SerializeField))) && !field.IsNotSerialized && !field.IsInitOnly
                        && !typeof(Delegate).IsAssignableFrom(field.FieldType))
                    {
                        yield return field;
                    }
                }
            }
        }

        /// <summary>
        /// Unity's serializer leaves no serialized field of a [Serializable] class null.
        /// </summary>
        internal static void Fill(object target)
        {
            foreach (FieldInfo field in SerializedFields(target.GetType()))
            {
                Type type = field.FieldType;
                if (field.GetValue(target) == null && type.IsSerializable && !type.IsAbstract && type != typeof(string)
                    && !type.IsArray && !typeof(Object).IsAssignableFrom(type))
                {
                    field.SetValue(target, type.GetConstructor(Type.EmptyTypes) != null
                        ? Activator.CreateInstance(type)
                        : RuntimeHelpers.GetUninitializedObject(type));
                }
            }
        }

        private static void Call(Component component, string message)
        {
            for (Type type = component.GetType(); type != null; type = type.BaseType)
            {
                MethodInfo method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (method != null)
                {
                    Guard(() => method.Invoke(component, null));
                    return;
                }
            }
        }

        /// <summary>
        /// As in Unity, an exception in a script is logged and the frame goes on.
        /// </summary>
        private static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogError((e is TargetInvocationException { InnerException: not null } ? e.InnerException : e).ToString());
            }
        }

        private sealed class MainThreadContext : SynchronizationContext
        {
            private readonly ConcurrentQueue<(SendOrPostCallback callback, object state)> queue = new();
            private int operations;

            public int Operations => Volatile.Read(ref operations);
            public bool HasPending => !queue.IsEmpty;

            public override void Post(SendOrPostCallback callback, object state) => queue.Enqueue((callback, state));
            public override void OperationStarted() => Interlocked.Increment(ref operations);
            public override void OperationCompleted() => Interlocked.Decrement(ref operations);
            public override SynchronizationContext CreateCopy() => this;

            /// <summary>
            /// Runs what was posted before this frame; what those post runs on a later frame.
            /// </summary>
            public void RunPending()
            {
                for (int count = queue.Count; count > 0 && queue.TryDequeue(out var item); count--)
                {
                    Guard(() => item.callback(item.state));
                }
            }

            public void Clear()
            {
                queue.Clear();
                operations = 0;
            }
        }
    }
}
