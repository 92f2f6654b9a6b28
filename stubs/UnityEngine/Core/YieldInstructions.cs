// Engine stand-in: coroutine yield instructions of UnityEngine, run by Headless's frame loop.
using System;
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal bool isDone;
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

        public virtual void Reset()
        {
        }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private float endTime = -1f;

        public float waitTime { get; set; }

        public WaitForSecondsRealtime(float time)
        {
            waitTime = time;
        }

        public override bool keepWaiting
        {
            get
            {
                if (endTime < 0)
                {
                    endTime = Time.realtimeSinceStartup + waitTime;
                }
                bool waiting = Time.realtimeSinceStartup < endTime;
                if (!waiting)
                {
                    endTime = -1f;
                }
                return waiting;
            }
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

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;

        public WaitWhile(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return predicate(); }
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal Action onDone;
        internal bool done;

        public bool allowSceneActivation = true;

        public bool isDone
        {
            get { return done; }
        }

        /// <summary>
        /// Progress here is 0.9 until completion and then jumps to 1, while Unity reports a value
        /// that grows as the work advances.
        /// </summary>
        public float progress
        {
            get { return done ? 1f : 0.9f; }
        }

        /// <summary>
        /// The priority is only stored in this stub, while Unity uses it to order pending
        /// operations.
        /// </summary>
        public int priority { get; set; }

        public event Action<AsyncOperation> completed;

        internal void Complete()
        {
            done = true;
            if (completed != null)
            {
                completed(this);
            }
        }
    }
}
