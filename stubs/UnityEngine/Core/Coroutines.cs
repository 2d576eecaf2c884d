// Stand-in for the Unity engine's coroutine types (UnityEngine.YieldInstruction, Coroutine, WaitForSeconds,
// WaitForEndOfFrame, WaitForFixedUpdate, AsyncOperation). A Coroutine steps its routine (and the nested routines it
// yields) whenever what it waits on is over; Engine decides when in the frame that is.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public class AsyncOperation : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int waitFrame;
        internal double waitUntil;
        internal bool done;
        internal bool stopped;

        internal Coroutine() { }

        internal void Stop()
        {
            stopped = true;
            Engine.coroutines.Remove(this);
        }

        // runs the routine until it yields something to wait on, ends, or throws
        internal void Step()
        {
            while (!stopped)
            {
                if (stack.Count == 0)
                {
                    Finish();
                    return;
                }
                IEnumerator e = stack.Peek();
                bool more;
                try
                {
                    more = e.MoveNext();
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                    Stop();
                    return;
                }
                if (stopped) return;
                if (!more)
                {
                    stack.Pop();
                    continue;
                }
                object y = e.Current;
                IEnumerator nested = y as IEnumerator;
                if (nested != null)
                {
                    stack.Push(nested);
                    continue;
                }
                Coroutine other = y as Coroutine;
                if (other != null && other.done) continue;
                wait = y;
                waitFrame = Engine.frameCount;
                WaitForSeconds ws = y as WaitForSeconds;
                if (ws != null) waitUntil = Time.now + ws.seconds;
                return;
            }
        }

        void Finish()
        {
            done = true;
            Engine.coroutines.Remove(this);
            // those that wait on this one go on at once
            foreach (Coroutine co in Engine.coroutines.ToArray())
                if (co.wait == this && !co.stopped)
                {
                    co.wait = null;
                    co.Step();
                }
        }
    }
}
