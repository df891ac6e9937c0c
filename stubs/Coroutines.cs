// Stand-in for Unity's coroutines: yield null, WaitForSeconds (scaled time) and WaitForEndOfFrame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float resumeTime;
        internal bool atEndOfFrame;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitForEndOfFrame { }

    static class Coroutines
    {
        static readonly List<Coroutine> running = new();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = owner, routine = routine };
            running.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        internal static void Stop(Coroutine coroutine) => running.Remove(coroutine);
        internal static void StopAll(GameObject gameObject) => running.RemoveAll(c => c.owner.gameObject == gameObject);
        internal static void Clear() => running.Clear();

        internal static void Tick(bool endOfFrame)
        {
            foreach (var coroutine in running.ToArray())
            {
                if (running.Contains(coroutine) && coroutine.atEndOfFrame == endOfFrame && Time.time >= coroutine.resumeTime)
                {
                    Step(coroutine);
                }
            }
        }

        static void Step(Coroutine coroutine)
        {
            try
            {
                if (!coroutine.routine.MoveNext())
                {
                    running.Remove(coroutine);
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                running.Remove(coroutine);
                return;
            }
            object wait = coroutine.routine.Current;
            // A yielded Coroutine resumes on the next tick here; Unity waits for that coroutine to
            // finish.
            coroutine.atEndOfFrame = wait is WaitForEndOfFrame;
            // A little under the delay, so that frames of 0.02 s summed as floats don't miss it.
            coroutine.resumeTime = wait is WaitForSeconds w ? Time.time + w.seconds - 0.001f : float.MinValue;
        }
    }
}
