// Stand-in for Unity's player loop: what the host calls to run the scene (Frame, MakePrefab, Reset), and the cloning
// behind Object.Instantiate.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new();
        internal static readonly List<MonoBehaviour> pending = new();
        internal static readonly List<GameObject> destroyQueue = new();
        static readonly List<MonoBehaviour> behaviours = new();
        static readonly List<Coroutine> coroutines = new();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new();
        static Button pressedButton;

        public static void Frame()
        {
            while (pending.Count > 0)
            {
                var added = pending.ToList();
                pending.Clear();
                foreach (var behaviour in added)
                {
                    behaviours.Add(behaviour);
                    Send(behaviour, "Awake");
                    if (behaviour.enabled) Send(behaviour, "OnEnable");
                }
            }
            foreach (var behaviour in Enabled().Where(b => !b.started))
            {
                behaviour.started = true;
                Send(behaviour, "Start");
            }
            Time.frameCount++;
            Time.time = Time.frameCount * Time.fixedDeltaTime;
            // This stub runs exactly one FixedUpdate per frame, before Update. Unity can run zero
            // or several FixedUpdate calls in a frame, depending on elapsed time.
            foreach (var behaviour in Enabled()) Send(behaviour, "FixedUpdate");
            Physics.Step();
            foreach (var behaviour in Enabled()) Send(behaviour, "Update");
            foreach (var coroutine in coroutines.ToList().Where(Due)) Resume(coroutine);
            ClickButton();
            Input.EndFrame();
            foreach (var gameObject in destroyQueue.SelectMany(g => g.transform.Walk()).Select(t => t.gameObject).ToList())
            {
                objects.Remove(gameObject);
                gameObject.destroyed = true;
                foreach (var component in gameObject.components) component.destroyed = true;
            }
            foreach (var gameObject in destroyQueue) gameObject.transform.parent?.children.Remove(gameObject.transform);
            destroyQueue.Clear();
            behaviours.RemoveAll(b => b.destroyed);
            coroutines.RemoveAll(c => c.owner.destroyed);
        }

        // a prefab is not live: no messages, not found, no physics; its clones are
        public static void MakePrefab(GameObject root)
        {
            foreach (var gameObject in root.transform.Walk().Select(t => t.gameObject))
            {
                objects.Remove(gameObject);
                pending.RemoveAll(b => ReferenceEquals(b.gameObject, gameObject));
            }
        }

        public static void Reset()
        {
            objects.Clear();
            pending.Clear();
            destroyQueue.Clear();
            behaviours.Clear();
            coroutines.Clear();
            pressedButton = null;
            Time.time = 0;
            Time.frameCount = 0;
            Mouse.current = new Mouse();
            Keyboard.current = new Keyboard();
            Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
            Physics.Reset();
        }

        static List<MonoBehaviour> Enabled() => behaviours.Where(b => b.enabled && !b.destroyed).ToList();

        internal static void Send(Component component, string message, params object[] args)
        {
            var key = (component.GetType(), message);
            if (!messages.TryGetValue(key, out var method))
                messages[key] = method = key.Item1.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method != null) Run(() => method.Invoke(component, args.Length == 0 ? null : args));
        }

        // as in Unity, an exception in a script is logged and the frame goes on
        static void Run(Action action)
        {
            try { action(); }
            catch (Exception e) { Console.Error.WriteLine(e is TargetInvocationException ? e.InnerException : e); }
        }

        static bool Due(Coroutine coroutine) => coroutine.routine.Current is WaitForSeconds
            ? Time.time >= coroutine.resumeTime - 1e-4f
            : Time.frameCount > coroutine.frame;

        internal static void Resume(Coroutine coroutine)
        {
            coroutines.Remove(coroutine);
            bool running = false;
            Run(() => running = coroutine.routine.MoveNext());
            if (!running) return;
            coroutine.frame = Time.frameCount;
            coroutine.resumeTime = Time.time + (coroutine.routine.Current is WaitForSeconds wait ? wait.seconds : 0);
            coroutines.Add(coroutine);
        }

        // the event system: a left press and release on the UI collider of a Button clicks it
        static void ClickButton()
        {
            var left = Mouse.current.leftButton;
            if (left.wasPressedThisFrame) pressedButton = ButtonUnderPointer();
            if (!left.wasReleasedThisFrame) return;
            if (pressedButton != null && ButtonUnderPointer() == pressedButton) Run(pressedButton.onClick.Invoke);
            pressedButton = null;
        }

        static Button ButtonUnderPointer() =>
            Camera.main != null && Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out var hit, Mathf.Infinity, LayerMask.GetMask("UI"))
                ? hit.collider.GetComponent<Button>() : null;

        // references inside the tree point at the clones, references outside it stay; plain objects are copied
        internal static GameObject Clone(GameObject original, Transform parent, Dictionary<object, object> map = null)
        {
            bool root = map == null;
            map ??= new(ReferenceEqualityComparer.Instance);
            var clone = new GameObject(original.name) { tag = original.tag, layer = original.layer };
            map[original] = clone;
            map[original.transform] = clone.transform;
            clone.transform.localPosition = original.transform.localPosition;
            clone.transform.localRotation = original.transform.localRotation;
            clone.transform.localScale = original.transform.localScale;
            clone.transform.SetParent(parent, false);
            foreach (var component in original.components.Where(c => c is not Transform))
                map[component] = clone.AddComponent(component.GetType());
            foreach (Transform child in original.transform) Clone(child.gameObject, clone.transform, map);
            if (root)
                foreach (var (source, copy) in map.Where(p => p.Key is Component && p.Key is not Transform).ToList())
                    CopyFields(source, copy, map);
            return clone;
        }

        /// <summary>
        /// Every instance field without NonSerialized is copied, private ones and dictionaries
        /// included. Unity's Instantiate copies only serialized fields, so a private unmarked field
        /// or a Dictionary keeps its initializer value on a Unity clone but is copied here.
        /// </summary>
        static void CopyFields(object source, object copy, Dictionary<object, object> map)
        {
            for (var type = source.GetType(); type != typeof(Component) && type != typeof(object); type = type.BaseType)
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!field.IsDefined(typeof(NonSerializedAttribute), false)) field.SetValue(copy, CloneValue(field.GetValue(source), map));
        }

        static object CloneValue(object value, Dictionary<object, object> map)
        {
            if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum) return value;
            if (map.TryGetValue(value, out var mapped)) return mapped;
            if (value is Object) return value;
            if (value is Array array)
            {
                var arrayCopy = (Array)array.Clone();
                map[value] = arrayCopy;
                for (int i = 0; i < array.Length; i++) arrayCopy.SetValue(CloneValue(array.GetValue(i), map), i);
                return arrayCopy;
            }
            var copy = RuntimeHelpers.GetUninitializedObject(value.GetType());
            if (!value.GetType().IsValueType) map[value] = copy;
            CopyFields(value, copy, map);
            return copy;
        }
    }
}
