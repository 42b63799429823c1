// Stand-in for Unity's coroutine types (Coroutine, YieldInstruction, WaitForSeconds, WaitForEndOfFrame, WaitForFixedUpdate, CustomYieldInstruction, WaitUntil): what a coroutine waits on, stepped by the engine's frame loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingOn;
        internal double resumeAt;
        internal int resumeFrame;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner;
            Root = routine;
            MethodName = methodName;
            stack.Push(routine);
        }

        internal IEnumerator Root { get; private set; }

        internal string MethodName { get; private set; }

        internal void Stop()
        {
            done = true;
        }

        // Whether what the coroutine last yielded lets it go on now.
        internal bool Ready(bool endOfFrame)
        {
            object w = waitingOn;
            if (w is WaitForEndOfFrame)
            {
                return endOfFrame;
            }
            if (endOfFrame)
            {
                return false;
            }
            if (Time.frameCount < resumeFrame)
            {
                return false;
            }
            if (w is WaitForSeconds)
            {
                return Time.time >= resumeAt;
            }
            if (w is CustomYieldInstruction)
            {
                return !((CustomYieldInstruction)w).keepWaiting;
            }
            if (w is AsyncOperation)
            {
                return ((AsyncOperation)w).isDone;
            }
            if (w is Coroutine)
            {
                return ((Coroutine)w).done;
            }
            return true;
        }

        // Runs the coroutine until it yields something to wait on, or ends.
        internal void Step()
        {
            while (!done)
            {
                IEnumerator top = stack.Peek();
                if (!top.MoveNext())
                {
                    stack.Pop();
                    if (stack.Count == 0)
                    {
                        done = true;
                    }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator && !(current is CustomYieldInstruction))
                {
                    stack.Push((IEnumerator)current);
                    continue;
                }
                waitingOn = current;
                resumeFrame = Time.frameCount + 1;
                if (current is WaitForSeconds)
                {
                    resumeAt = Time.time + ((WaitForSeconds)current).seconds;
                    resumeFrame = Time.frameCount;
                }
                else if (current is WaitForEndOfFrame || current is Coroutine || current is CustomYieldInstruction || current is AsyncOperation)
                {
                    resumeFrame = Time.frameCount;
                }
                return;
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>
    /// In this stub a yielded WaitForFixedUpdate is treated like null and resumes on the next
    /// frame, unlike Unity, which resumes after the next FixedUpdate.
    /// </summary>
    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public void Reset()
        {
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return !predicate(); }
        }
    }
}
