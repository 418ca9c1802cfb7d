// Stand-in for UnityEngine.MonoBehaviour (engine not rebuilt): messages found by reflection, coroutines and
// their yield instructions, Invoke/InvokeRepeating. The player loop that drives them is in StandInPlayer.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// MonoBehaviour finds message methods by name through cached reflection and calls them, runs
    /// coroutines as a stack of enumerators that Step advances until one yields a wait object, and
    /// queues Invoke calls in StandInPlayer lists for the player loop to read. Sync must run after
    /// activity changes: it awakes a behaviour once, on its first activation, then pairs OnEnable
    /// with OnDisable, while Shutdown gives OnDestroy only to awoken behaviours.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, enabledCalled, started, shut;

        public static void print(object message) => Debug.Log(message);

        internal void Sync()
        {
            if (destroyed || shut || go == null || go.isAsset || StandInPlayer.defer > 0) return;
            if (!awoken)
            {
                if (!go.activeInHierarchy) return;
                awoken = true;
                StandInPlayer.behaviours.Add(this);
                StandInPlayer.pendingStart.Add(this);
                Message("Awake");
                if (destroyed || shut) return;
            }
            bool active = go.activeInHierarchy, want = on && active;
            if (want && !enabledCalled) { enabledCalled = true; Message("OnEnable"); }
            else if (!want && enabledCalled) { enabledCalled = false; Message("OnDisable"); }
            if (!active) StopAllCoroutines();
        }

        internal void Shutdown(bool destroying)
        {
            if (shut) return;
            if (enabledCalled) { enabledCalled = false; Message("OnDisable"); }
            if (!destroying) return;
            shut = true;
            StopAllCoroutines();
            CancelInvoke();
            if (awoken) Message("OnDestroy");
        }

        // ---- messages ----
        static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();

        internal static MethodInfo[] FindMethods(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var r)) return r;
            var l = new List<MethodInfo>();
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                l.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition));
            return methods[(type, name)] = l.ToArray();
        }

        internal bool HasMessage(string name) => FindMethods(GetType(), name).Length > 0;

        internal bool Message(string name, object value = null, bool withArg = false)
        {
            var ms = FindMethods(GetType(), name);
            if (ms.Length == 0) return false;
            MethodInfo m = null;
            if (withArg && value != null) m = ms.FirstOrDefault(x => x.GetParameters().Length == 1 && x.GetParameters()[0].ParameterType.IsInstanceOfType(value));
            m ??= ms.FirstOrDefault(x => x.GetParameters().Length == 0) ?? ms[0];
            var ps = m.GetParameters();
            object[] args = null;
            if (ps.Length == 1)
            {
                var pt = ps[0].ParameterType;
                args = new[] { value != null && pt.IsInstanceOfType(value) ? value : pt.IsValueType ? Activator.CreateInstance(pt) : null };
            }
            try
            {
                // Any message method that returns an IEnumerator is run as a coroutine here,
                // Update included; Unity starts message coroutines only for some messages, such as
                // Start, and logs an error that Update can not be a coroutine.
                if (m.Invoke(this, args) is IEnumerator e) StartCoroutine(e);
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex); }
            catch (Exception ex) { Debug.LogException(ex); }
            return true;
        }

        // ---- coroutines ----
        public Coroutine StartCoroutine(IEnumerator routine) => Begin(routine, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = FindMethods(GetType(), methodName).FirstOrDefault(x => typeof(IEnumerator).IsAssignableFrom(x.ReturnType));
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            var e = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null);
            return Begin(e, methodName);
        }

        Coroutine Begin(IEnumerator routine, string name)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!gameObject.activeInHierarchy || destroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + gameObject.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = this, name = name };
            co.stack.Push(routine);
            StandInPlayer.routines.Add(co);
            co.Step();
            return co;
        }

        public void StopCoroutine(Coroutine routine) { if (routine != null && routine.owner == this) routine.done = true; }
        public void StopCoroutine(string methodName) { foreach (var c in Mine()) if (c.name == methodName) c.done = true; }
        public void StopAllCoroutines() { foreach (var c in Mine()) c.done = true; }
        IEnumerable<Coroutine> Mine() => StandInPlayer.routines.Where(c => c.owner == this && !c.done).ToArray();

        // ---- Invoke ----
        public void Invoke(string methodName, float time) => StandInPlayer.invokes.Add(new InvokeCall { owner = this, method = methodName, due = Time.time + time, rate = -1 });
        public void InvokeRepeating(string methodName, float time, float repeatRate) => StandInPlayer.invokes.Add(new InvokeCall { owner = this, method = methodName, due = Time.time + time, rate = repeatRate });
        public void CancelInvoke() { foreach (var i in StandInPlayer.invokes) if (i.owner == this) i.cancelled = true; }
        public void CancelInvoke(string methodName) { foreach (var i in StandInPlayer.invokes) if (i.owner == this && i.method == methodName) i.cancelled = true; }
        public bool IsInvoking(string methodName) => StandInPlayer.invokes.Any(i => i.owner == this && !i.cancelled && i.method == methodName);
    }

    internal class InvokeCall
    {
        public MonoBehaviour owner;
        public string method;
        public float due, rate;
        public bool cancelled;
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal string name;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int waitFrame;
        internal long waitFixed;
        internal float waitUntil;
        internal bool done;

        internal Coroutine() { }

        internal void Step()
        {
            while (!done)
            {
                var top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); done = true; return; }
                if (done) return;
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0) { done = true; return; }
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator nested) { stack.Push(nested); continue; }
                wait = y;
                waitFrame = Time.frameCount;
                waitFixed = StandInPlayer.fixedSteps;
                if (y is WaitForSeconds w) waitUntil = Time.time + w.seconds;
                return;
            }
        }

        // phase 0: after Update, 1: after a fixed step, 2: end of frame
        internal bool Ready(int phase) => wait switch
        {
            WaitForFixedUpdate _ => phase == 1 && StandInPlayer.fixedSteps > waitFixed,
            WaitForEndOfFrame _ => phase == 2,
            _ => phase == 0 && Time.frameCount > waitFrame && wait switch
            {
                WaitForSeconds _ => Time.time >= waitUntil,
                Coroutine c => c.done,
                AsyncOperation a => a.isDone,
                _ => true
            }
        };
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float until;
        public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting => Time.realtimeSinceStartup < until;
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool done;
        public bool isDone => done;
        internal void Finish() { done = true; }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object loaded;
        public Object asset => loaded;
    }
}
