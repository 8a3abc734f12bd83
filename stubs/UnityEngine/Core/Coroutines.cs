// Stand-in for Unity's coroutine types (Unity engine): Coroutine, YieldInstruction and the waits.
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
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingOn;
        internal int waitFrame;
        internal double waitStart;
        internal bool done;

        internal Coroutine() { }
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

    // Stand-in for UnityEngine.AsyncOperation: finishes on a later frame (scene and bundle loads).
    public class AsyncOperation : YieldInstruction
    {
        internal bool doneFlag;

        public bool isDone { get { return doneFlag; } }

        internal void Finish() { doneFlag = true; }
    }
}
