// Stand-in for the Unity engine, not the engine itself: the frame loop that the host drives, with
// Awake, Start, Update, Invoke, coroutines and the layout pass, and the engine's clock.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<(MonoBehaviour target, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        // Float time builds up rounding error; this much early still counts as due.
        internal const float Epsilon = 1e-4f;

        /// <summary>Advances one frame by deltaTime: Awake of components added since (creation order,
        /// active objects only), Start, Update, due Invokes, coroutines, then the layout pass.</summary>
        public static void Step(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;

            // Awake runs here, at the next frame, in the order components were added; Unity calls
            // Awake inside AddComponent when the object is active.
            foreach (var b in behaviours.ToList().Where(b => !b.awoken && !b.destroyed && b.gameObject.activeInHierarchy))
            {
                b.awoken = true;
                Call(b, "Awake");
            }

            foreach (var b in behaviours.ToList().Where(b => b.awoken && !b.started && Active(b)))
            {
                b.started = true;
                Call(b, "Start");
            }

            foreach (var b in behaviours.ToList().Where(b => b.started && Find(b.GetType(), "Update", 0) != null && Active(b)))
                Call(b, "Update");

            foreach (var invoke in invokes.Where(i => i.time <= Time.time + Epsilon).ToList())
            {
                invokes.Remove(invoke);
                Call(invoke.target, invoke.method);
            }

            foreach (var c in coroutines.ToList().Where(c => !c.done && c.Due()))
                c.Advance();
            coroutines.RemoveAll(c => c.done);

            foreach (var group in objects.ToList().Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<LayoutGroup>()).Where(g => g.enabled))
            {
                group.CalculateLayoutInputHorizontal();
                group.SetLayoutHorizontal();
                group.CalculateLayoutInputVertical();
                group.SetLayoutVertical();
            }
        }

        /// <summary>Unloads the scene: every object is destroyed and the clock starts again.</summary>
        public static void Reset()
        {
            foreach (var o in objects.ToList().Where(o => o.transform.parent == null))
                o.DestroyTree();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            Time.time = 0;
        }

        private static bool Active(MonoBehaviour b) => !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;

        internal static void Forget(Component c)
        {
            c.destroyed = true;
            if (!(c is MonoBehaviour b)) return;
            behaviours.Remove(b);
            invokes.RemoveAll(i => i.target == b);
            foreach (var co in coroutines.Where(co => co.owner == b)) co.done = true;
        }

        internal static void StopCoroutines(GameObject root)
        {
            foreach (var c in coroutines.Where(c => Within(c.owner.transform, root.transform)))
                c.done = true;
        }

        private static bool Within(Transform t, Transform root) => t != null && (t == root || Within(t.parent, root));

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{owner.name}' is inactive!");
                return null;
            }

            var c = new Coroutine {owner = owner, routine = routine};
            coroutines.Add(c);
            c.Advance();
            return c;
        }

        internal static void Invoke(MonoBehaviour target, string method, float time) => invokes.Add((target, method, Time.time + time));

        internal static void CancelInvoke(MonoBehaviour target, string method) => invokes.RemoveAll(i => i.target == target && i.method == method);

        private static MethodInfo Find(Type type, string name, int parameters)
        {
            if (methods.TryGetValue((type, name, parameters), out var found)) return found;
            for (var t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters);
            return methods[(type, name, parameters)] = found;
        }

        /// <summary>Calls a script's method by name; what it throws is logged and the frame goes on.</summary>
        internal static void Call(MonoBehaviour target, string name, params object[] args)
        {
            try
            {
                Find(target.GetType(), name, args.Length)?.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public static class Input
    {
        public static Vector3 mousePosition;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine(message);
        public static void LogException(Exception exception) => Console.Error.WriteLine(exception);
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        private float _resumeAt;

        internal bool Due()
        {
            try
            {
                switch (routine.Current)
                {
                    case WaitForSeconds _: return Time.time + Engine.Epsilon >= _resumeAt;
                    case WaitUntil until: return until.predicate();
                    // WaitForEndOfFrame, a yielded Coroutine or a nested IEnumerator all land here
                    // and resume at the next frame's coroutine pass. Unity resumes
                    // WaitForEndOfFrame at the end of the same frame and waits for a yielded
                    // coroutine to finish.
                    default: return true;
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                done = true;
                return false;
            }
        }

        internal void Advance()
        {
            try
            {
                if (routine.MoveNext())
                {
                    if (routine.Current is WaitForSeconds wait) _resumeAt = Time.time + wait.seconds;
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }

            done = true;
        }
    }

    public class YieldInstruction
    {
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class WaitForEndOfFrame : YieldInstruction
    {
    }

    public class WaitUntil : YieldInstruction
    {
        internal readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) => this.predicate = predicate;
    }
}
