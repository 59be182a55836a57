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

        internal bool Ready() {
            if (stamp >= Time.frameCount) return false;
            switch (wait) {
                case WaitForSeconds w: return Time.time >= resumeAt;
                case Coroutine c: return c.done;
                case CustomYieldInstruction y: return !y.keepWaiting;
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }

        internal void Next() {
            object cur;
            try {
                if (done || !routine.MoveNext()) { Stop(); return; }
                cur = routine.Current;
            } catch (Exception e) {
                Debug.LogException(e);
                Stop();
                return;
            }
            stamp = Time.frameCount;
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

    public class AsyncOperation : YieldInstruction {
        public bool isDone { get; internal set; }
    }
}
