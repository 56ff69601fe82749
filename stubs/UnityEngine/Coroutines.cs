// Stand-in for Unity: the things a coroutine can yield. The Engine runs coroutines each frame after Update.
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool finished;
        // What the coroutine waits for before its next step.
        internal int waitFrame;          // resume in a later frame than this
        internal double resumeTime;      // scaled time for WaitForSeconds
        internal Coroutine waitCoroutine;
        internal AsyncOperation waitOperation;
        internal Coroutine waiter;       // a coroutine waiting for this one

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        internal System.Action<AsyncOperation> step;   // called once a frame by the Engine until isDone
        internal int frames;
    }
}
