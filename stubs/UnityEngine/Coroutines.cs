// Stand-in for Unity's coroutine types (UnityEngine): Coroutine, yield instructions and AsyncOperation, resumed by EngineHost.Step.
using System;
using System.Collections;

namespace UnityEngine {
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal readonly string methodName;
        internal bool done;
        object wait;
        float resumeAt;
        int stamp;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName) {
            this.owner = owner; this.routine = routine; this.methodName = methodName;
        }

        internal void Stop() {
            done = true;
            owner.routines.Remove(this);
            EngineHost.coroutines.Remove(this);
        }

        // Stamps count half-frames: a wait made in the end-of-frame phase is not over in the same frame.
        internal bool Ready(bool endOfFrame) {
            int now = Time.frameCount * 2 + (endOfFrame ? 1 : 0);
            if (wait is WaitForEndOfFrame) return endOfFrame && stamp < now;
            if (endOfFrame || stamp >= Time.frameCount * 2) return false;
            switch (wait) {
                case WaitForSeconds w: return Time.time >= resumeAt;
                case Coroutine c: return c.done;
                case CustomYieldInstruction y: return !y.keepWaiting;
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }

        internal void Next(bool endOfFrame) {
            object cur;
            try {
                if (done || !routine.MoveNext()) { Stop(); return; }
                cur = routine.Current;
            } catch (Exception e) {
                Debug.LogException(e);
                Stop();
                return;
            }
            stamp = Time.frameCount * 2 + (endOfFrame ? 1 : 0);
            wait = cur;
            if (cur is WaitForSeconds w) resumeAt = Time.time + w.seconds;
            else if (cur is CustomYieldInstruction y) { bool _ = y.keepWaiting; }
            else if (cur is IEnumerator e && !done) wait = owner.StartCoroutine(e);
        }
    }

    public sealed class WaitForSeconds : YieldInstruction {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction {
        float until = -1;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting {
            get {
                if (until < 0) until = Time.realtimeSinceStartup + waitTime;
                if (Time.realtimeSinceStartup < until) return true;
                until = -1;
                return false;
            }
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }

    public class AsyncOperation : YieldInstruction {
        public bool isDone { get; private set; }
        public float progress { get; private set; }
        public bool allowSceneActivation { get; set; } = true;
        public event Action<AsyncOperation> completed;

        internal void Finish() {
            isDone = true;
            progress = 1;
            completed?.Invoke(this);
        }
    }
}
