// Stand-in for the game engine: coroutine runner and the yield instructions it understands.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    // Base of yield objects that hold a coroutine while keepWaiting is true (WWW derives from it).
    public abstract class CustomYieldInstruction
    {
        /// <summary>
        /// Unity's CustomYieldInstruction also implements IEnumerator; this one does not, and the
        /// runner reads keepWaiting itself.
        /// </summary>
        public abstract bool keepWaiting { get; }
    }

    // A finished background operation (assets unload at once here).
    public class AsyncOperation : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        enum Wait { NextFrame, Seconds, EndOfFrame, Routine, Custom }
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal bool done;
        Wait wait;
        object on;
        float until;
        int frame;
        readonly List<Coroutine> waiters = new List<Coroutine>();

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }

        internal bool WaitsForEndOfFrame => wait == Wait.EndOfFrame;
        internal bool Ready =>
            wait == Wait.Routine ? ((Coroutine)on).done :
            wait == Wait.EndOfFrame ? false :
            Time.frameCount > frame && (wait == Wait.NextFrame || (wait == Wait.Seconds && Time.time >= until) ||
                (wait == Wait.Custom && !((CustomYieldInstruction)on).keepWaiting));

        internal void Stop() { done = true; owner.coroutines.Remove(this); }

        // Runs the routine to its next yield and records what it waits for.
        internal void Step()
        {
            while (!done)
            {
                bool more;
                try { more = routine.MoveNext(); }
                catch (System.Exception e) { Debug.LogException(e); more = false; }
                if (done) return;
                if (!more)
                {
                    Stop();
                    foreach (var w in waiters) if (!w.done && w.owner) w.Step();
                    return;
                }
                object y = routine.Current;
                frame = Time.frameCount;
                on = y;
                if (y is WaitForSeconds ws) { wait = Wait.Seconds; until = Time.time + ws.seconds; }
                else if (y is WaitForEndOfFrame) wait = Wait.EndOfFrame;
                else if (y is CustomYieldInstruction) wait = Wait.Custom;
                else if (y is Coroutine || y is IEnumerator)
                {
                    var c = y as Coroutine ?? owner.StartCoroutine((IEnumerator)y);
                    if (c == null || c.done) continue;
                    wait = Wait.Routine; on = c;
                    c.waiters.Add(this);
                }
                else wait = Wait.NextFrame;
                return;
            }
        }
    }
}
