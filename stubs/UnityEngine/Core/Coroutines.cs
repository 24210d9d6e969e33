// Stand-in for Unity's coroutine scheduler and Invoke, and the yield instructions the game uses. A coroutine runs at once up to
// its first yield; then each frame, after Update, it resumes when what it yielded is done: null or a number (the next frame),
// WaitForSeconds (scaled time), WaitForSecondsRealtime and other CustomYieldInstructions, another Coroutine, an AsyncOperation,
// a nested IEnumerator; WaitForEndOfFrame at the end of the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float until;
        public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting { get { return Time.realtimeSinceStartup < until; } }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        /// <summary>
        /// In this stub progress jumps from 0 to 1 only when isDone is set, unlike Unity, which
        /// reports values in between while the operation runs.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0f; } }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingOn;
        internal int yieldFrame;
        internal float yieldTime;
        internal bool done;
    }

    internal sealed class Scheduler
    {
        readonly List<Coroutine> running = new List<Coroutine>();
        readonly List<(MonoBehaviour owner, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();

        internal Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, root = routine, methodName = methodName };
            c.stack.Push(routine);
            running.Add(c);
            Advance(c);
            return c;
        }

        void Advance(Coroutine c)
        {
            while (!c.done)
            {
                IEnumerator top = c.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(c);
                    return;
                }
                if (!moved)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) Finish(c);
                    continue;
                }
                if (top.Current is IEnumerator nested && !(top.Current is CustomYieldInstruction))
                {
                    c.stack.Push(nested);
                    continue;
                }
                c.waitingOn = top.Current;
                c.yieldFrame = Time.frameCount;
                c.yieldTime = Time.time;
                return;
            }
        }

        void Finish(Coroutine c)
        {
            c.done = true;
            running.Remove(c);
        }

        bool Ready(Coroutine c, bool endOfFrame)
        {
            object wait = c.waitingOn;
            if (wait is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (wait is Coroutine other) return other.done;
            if (wait is AsyncOperation op) return op.isDone;
            if (Time.frameCount <= c.yieldFrame) return false;
            if (wait is WaitForSeconds seconds) return Time.time >= c.yieldTime + seconds.seconds;
            if (wait is CustomYieldInstruction custom) return !custom.keepWaiting;
            return true;
        }

        /// <summary>Resumes the coroutines whose wait is over, and calls the invokes that are due.</summary>
        internal void Resume(bool endOfFrame)
        {
            foreach (Coroutine c in running.ToList())
            {
                if (c.done) continue;
                if (!c.owner) { Finish(c); continue; }
                if (Ready(c, endOfFrame)) Advance(c);
            }
            if (endOfFrame) return;
            foreach (var call in invokes.ToList())
            {
                if (Time.time < call.due) continue;
                invokes.Remove(call);
                if (call.owner) Messages.Send(call.owner, call.method);
            }
        }

        internal void Stop(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in running.Where(c => c.owner == (object)owner && which(c)).ToList()) Finish(c);
        }

        internal void Invoke(MonoBehaviour owner, string methodName, float time)
        {
            invokes.Add((owner, methodName, Time.time + time));
        }

        internal void CancelInvoke(MonoBehaviour owner, string methodName)
        {
            invokes.RemoveAll(call => call.owner == (object)owner && call.method == methodName);
        }

        internal void Clear()
        {
            foreach (Coroutine c in running.ToList()) Finish(c);
            invokes.Clear();
        }
    }
}
