// Stand-in for the Unity engine (UnityEngine): coroutines and the yield instructions they wait on,
// resumed by the frame loop (EngineLoop).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed partial class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal readonly string methodName;
        internal bool done;
        List<Coroutine> waiters;
        Coroutine nested;
        Func<bool> ready;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner;
            this.routine = routine;
            this.methodName = methodName;
        }

        internal bool IsReady()
        {
            return ready();
        }

        /// <summary>Steps the routine until it waits on something or ends.</summary>
        internal void Run()
        {
            while (!done)
            {
                object current;
                try
                {
                    if (!routine.MoveNext())
                    {
                        Finish();
                        return;
                    }
                    current = routine.Current;
                }
                catch (Exception e)
                {
                    Debug.LogException(e, owner);
                    Finish();
                    return;
                }
                if (done || Suspend(current))
                {
                    return;
                }
            }
        }

        /// <summary>Sets up the wait for what the routine yielded; false when it may go on at once.</summary>
        bool Suspend(object instruction)
        {
            int frame = Time.frameCount;
            switch (instruction)
            {
                case WaitForEndOfFrame _:
                    EngineLoop.endOfFrame.Add(this);
                    return true;
                case WaitForSeconds wait:
                    float until = Time.time + wait.seconds;
                    ready = () => Time.frameCount > frame && Time.time >= until;
                    break;
                case Coroutine other:
                    if (other.done)
                    {
                        return false;
                    }
                    other.AddWaiter(this);
                    return true;
                case IEnumerator inner:
                    nested = new Coroutine(owner, inner, null);
                    owner.coroutines.Add(nested);
                    nested.Run();
                    if (nested.done)
                    {
                        return false;
                    }
                    nested.AddWaiter(this);
                    return true;
                case AsyncOperation operation:
                    if (operation.isDone)
                    {
                        return false;
                    }
                    ready = () => operation.isDone;
                    break;
                default:
                    ready = () => Time.frameCount > frame;
                    break;
            }
            EngineLoop.waiting.Add(this);
            return true;
        }

        void AddWaiter(Coroutine waiter)
        {
            (waiters ?? (waiters = new List<Coroutine>())).Add(waiter);
        }

        void Finish()
        {
            done = true;
            owner.coroutines.Remove(this);
            var resuming = waiters;
            waiters = null;
            if (resuming != null)
            {
                foreach (var waiter in resuming)
                {
                    if (!waiter.done)
                    {
                        waiter.Run();
                    }
                }
            }
        }

        internal void Stop()
        {
            if (done)
            {
                return;
            }
            done = true;
            nested?.Stop();
            Finish();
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

    /// <summary>A wait that the routine polls once a frame until keepWaiting is false.</summary>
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

        public virtual void Reset()
        {
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return !predicate(); }
        }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;

        public WaitWhile(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return predicate(); }
        }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float until = -1f;

        public WaitForSecondsRealtime(float time)
        {
            waitTime = time;
        }

        public float waitTime { get; set; }

        public override bool keepWaiting
        {
            get
            {
                if (until < 0f)
                {
                    until = Time.realtimeSinceStartup + waitTime;
                }
                if (Time.realtimeSinceStartup < until)
                {
                    return true;
                }
                until = -1f;
                return false;
            }
        }
    }

    /// <summary>Work that finishes over frames; the frame loop advances it at the start of each frame.</summary>
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; private set; }

        public float progress { get; protected set; }

        public int priority { get; set; }

        public bool allowSceneActivation { get; set; } = true;

        public event Action<AsyncOperation> completed
        {
            add
            {
                if (isDone)
                {
                    value(this);
                }
                else
                {
                    onCompleted += value;
                }
            }
            remove { onCompleted -= value; }
        }

        Action<AsyncOperation> onCompleted;
        readonly Func<AsyncOperation, bool> advance;

        protected AsyncOperation()
        {
            EngineLoop.operations.Add(this);
        }

        /// <summary>advance is called once a frame until it answers true.</summary>
        internal AsyncOperation(Func<AsyncOperation, bool> advance) : this()
        {
            this.advance = advance;
        }

        internal virtual bool Advance()
        {
            return advance == null || advance(this);
        }

        internal void SetProgress(float value)
        {
            progress = value;
        }

        internal void Complete()
        {
            progress = 1f;
            isDone = true;
            var handlers = onCompleted;
            onCompleted = null;
            handlers?.Invoke(this);
        }
    }
}
