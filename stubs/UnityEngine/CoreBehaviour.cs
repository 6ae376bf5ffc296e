// Stand-in for the Unity engine (UnityEngine): MonoBehaviour, coroutines, Invoke, Time and the attributes.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// Here the routine runs to its first yield even on an inactive object and is only dropped
        /// at the next coroutine pass, whereas Unity refuses to start a coroutine on an inactive
        /// game object and logs an error.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine { owner = this, root = routine };
            co.stack.Push(routine);
            Engine.Coroutines.Add(co);
            co.Advance();
            return co;
        }
        /// <summary>Starts the coroutine method of that name; only a coroutine started this way stops by its name.</summary>
        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            var method = GetType().GetMethod(methodName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
            var co = StartCoroutine((IEnumerator)method.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { value }));
            co.methodName = methodName;
            return co;
        }
        public void StopCoroutine(IEnumerator routine) { Engine.Coroutines.ForEach(c => { if (c.owner == this && c.root == routine) c.done = true; }); }
        public void StopCoroutine(string methodName)
        {
            Engine.Coroutines.ForEach(c => { if (c.owner == this && c.methodName == methodName) c.done = true; });
        }

        public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.Invokes.Add(new Engine.PendingInvoke { owner = this, method = methodName, at = Time.time + time, repeat = repeatRate });
        }
        public void CancelInvoke() { Engine.Invokes.RemoveAll(i => i.owner == this); }
        public void CancelInvoke(string methodName) { Engine.Invokes.RemoveAll(i => i.owner == this && i.method == methodName); }

        public static void print(object message) { Debug.Log(message); }
    }

    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public class WaitForSecondsRealtime : YieldInstruction
    {
        internal float seconds;
        public WaitForSecondsRealtime(float time) { seconds = time; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done, atEndOfFrame;
        internal int afterFrame;
        internal float untilTime = float.MinValue, untilRealtime = float.MinValue;
        internal Func<bool> until;

        internal bool Ready(bool endOfFrame)
        {
            if (done || endOfFrame != atEndOfFrame) return false;
            return Time.frameCount > afterFrame && Time.time >= untilTime && Time.unscaledTime >= untilRealtime && (until == null || until());
        }

        internal void Advance()
        {
            atEndOfFrame = false; until = null; untilTime = untilRealtime = float.MinValue;
            afterFrame = Time.frameCount;
            while (!done)
            {
                var top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Engine.Report(e); done = true; return; }
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0) done = true;
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator nested) { stack.Push(nested); continue; }
                if (y is WaitForSeconds w) untilTime = Time.time + w.seconds;
                else if (y is WaitForSecondsRealtime r) untilRealtime = Time.unscaledTime + r.seconds;
                else if (y is WaitForEndOfFrame) { atEndOfFrame = true; afterFrame = Time.frameCount - 1; }
                else if (y is Coroutine c) until = () => c.done;
                else if (y is AsyncOperation op) until = () => op.isDone;
                return;
            }
        }
    }

    public static class Time
    {
        public static float timeScale = 1f;
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float timeSinceLevelLoad { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}
