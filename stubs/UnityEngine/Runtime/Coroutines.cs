// Engine stand-in: the coroutine scheduler behind MonoBehaviour.StartCoroutine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class Coroutines
    {
        internal enum Phase
        {
            FixedUpdate,
            Update,
            EndOfFrame
        }

        private static readonly List<Coroutine> s_Running = new List<Coroutine>();
        private static readonly Dictionary<Coroutine, bool> s_WaitInEnd = new Dictionary<Coroutine, bool>();

        internal static void Reset()
        {
            s_Running.Clear();
            s_WaitInEnd.Clear();
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
                return null;
            if (owner.m_GameObject == null || !owner.m_GameObject.m_WasActive)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine();
            co.m_Owner = owner;
            co.m_MethodName = methodName;
            co.m_Stack.Push(routine);
            s_Running.Add(co);
            Advance(co);
            return co;
        }

        private static void Advance(Coroutine co)
        {
            while (!co.m_Done)
            {
                IEnumerator top = co.m_Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(co);
                    return;
                }
                if (co.m_Done)
                    return;
                if (!moved)
                {
                    co.m_Stack.Pop();
                    if (co.m_Stack.Count == 0)
                    {
                        Finish(co);
                        return;
                    }
                    continue;
                }
                object y = top.Current;
                IEnumerator nested = y as IEnumerator;
                if (nested != null)
                {
                    co.m_Stack.Push(nested);
                    continue;
                }
                co.m_Wait = y;
                co.m_WaitFrame = Time.frameCount;
                s_WaitInEnd[co] = Player.s_InEndOfFrame;
                WaitForSeconds seconds = y as WaitForSeconds;
                if (seconds != null)
                    co.m_WaitUntil = Time.time + seconds.m_Seconds;
                return;
            }
        }

        private static bool Ready(Coroutine co, Phase phase)
        {
            object w = co.m_Wait;
            if (w is WaitForEndOfFrame)
            {
                bool inEnd;
                s_WaitInEnd.TryGetValue(co, out inEnd);
                return phase == Phase.EndOfFrame && (co.m_WaitFrame < Time.frameCount || !inEnd);
            }
            if (w is WaitForFixedUpdate)
                return phase == Phase.FixedUpdate && co.m_WaitFrame < Time.frameCount;
            if (phase != Phase.Update)
                return false;
            Coroutine other = w as Coroutine;
            if (other != null)
                return other.m_Done;
            AsyncOperation op = w as AsyncOperation;
            if (op != null)
                return op.isDone;
            if (w is WaitForSeconds)
                return co.m_WaitFrame < Time.frameCount && Time.time >= co.m_WaitUntil - 0.0001f;
            return co.m_WaitFrame < Time.frameCount;
        }

        internal static void Run(Phase phase)
        {
            foreach (Coroutine co in s_Running.ToArray())
            {
                if (co.m_Done)
                    continue;
                if (!Object.IsAlive(co.m_Owner))
                {
                    Finish(co);
                    continue;
                }
                if (Ready(co, phase))
                    Advance(co);
            }
            s_Running.RemoveAll(c => c.m_Done);
        }

        private static void Finish(Coroutine co)
        {
            co.m_Done = true;
            s_WaitInEnd.Remove(co);
        }

        internal static void Stop(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine co in s_Running.ToArray())
            {
                if (co.m_Owner == owner && co.m_MethodName == methodName)
                    Finish(co);
            }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine co in s_Running.ToArray())
            {
                if ((object)co.m_Owner == owner)
                    Finish(co);
            }
        }
    }
}
