// Engine stand-in: UnityEngine.Events, the events a button or field raises: listeners added by
// code, and the persistent calls that a saved view holds.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        internal class PersistentCall
        {
            public Object Target;
            public MethodInfo Method;
            public object Argument;
        }

        internal List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        protected readonly List<Delegate> m_Calls = new List<Delegate>();

        internal void AddPersistentCall(Object target, MethodInfo method, object argument)
        {
            PersistentCall call = new PersistentCall();
            call.Target = target;
            call.Method = method;
            call.Argument = argument;
            m_PersistentCalls.Add(call);
        }

        internal UnityEventBase CopyPersistent(Dictionary<Object, Object> map)
        {
            UnityEventBase copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (PersistentCall call in m_PersistentCalls)
            {
                Object target;
                if (!map.TryGetValue(call.Target, out target))
                    target = call.Target;
                object argument = call.Argument;
                Object argumentObject = argument as Object;
                Object mapped;
                if (argumentObject != null && map.TryGetValue(argumentObject, out mapped))
                    argument = mapped;
                copy.AddPersistentCall(target, call.Method, argument);
            }
            return copy;
        }

        /// <summary>
        /// A listener that throws is logged and later ones still run; in Unity the exception leaves
        /// Invoke and the remaining listeners are skipped.
        /// </summary>
        protected void InvokeAll(object[] args)
        {
            foreach (PersistentCall call in m_PersistentCalls.ToArray())
            {
                if (!call.Target)
                    continue;
                object[] callArgs = args;
                if (call.Method.GetParameters().Length == 0)
                    callArgs = null;
                else if (call.Argument != null || args == null)
                    callArgs = new object[] { call.Argument };
                try
                {
                    call.Method.Invoke(call.Target, callArgs);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException ?? e);
                }
            }
            foreach (Delegate d in m_Calls.ToArray())
            {
                try
                {
                    d.DynamicInvoke(args);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException ?? e);
                }
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            m_Calls.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            m_Calls.Remove(call);
        }

        public void Invoke()
        {
            InvokeAll(null);
        }
    }

    /// <summary>
    /// Unlike Unity's, this UnityEvent&lt;T0&gt; has no RemoveListener.
    /// </summary>
    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            m_Calls.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            InvokeAll(new object[] { arg0 });
        }
    }
}
