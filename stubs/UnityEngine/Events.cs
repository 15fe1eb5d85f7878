// Stand-in for the game engine's UnityEvent and UnityAction. Beside runtime listeners an event keeps
// the persistent calls a scene file would hold (a target object and a method name, with or without
// a fixed argument); Instantiate copies those and points them at the clones. Written for this
// project; not the engine's code.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase
    {
        sealed class PersistentCall
        {
            internal Object target;
            internal string methodName;
            internal object argument;
            internal bool hasArgument;
        }

        readonly List<PersistentCall> persistentCalls = new List<PersistentCall>();

        /// <summary>Wires a call as a scene file does: the method is found by name when invoked.</summary>
        public void AddPersistentListener(Object target, string methodName)
        {
            persistentCalls.Add(new PersistentCall { target = target, methodName = methodName });
        }

        /// <summary>Wires a call with a fixed argument, as the inspector sets one.</summary>
        public void AddPersistentListener(Object target, string methodName, object argument)
        {
            persistentCalls.Add(new PersistentCall { target = target, methodName = methodName, argument = argument, hasArgument = true });
        }

        internal UnityEventBase CloneWith(Dictionary<Object, Object> map)
        {
            UnityEventBase copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (PersistentCall call in persistentCalls)
            {
                Object target, argument;
                copy.persistentCalls.Add(new PersistentCall
                {
                    target = map.TryGetValue(call.target, out target) ? target : call.target,
                    methodName = call.methodName,
                    argument = call.argument is Object && map.TryGetValue((Object)call.argument, out argument) ? argument : call.argument,
                    hasArgument = call.hasArgument
                });
            }
            return copy;
        }

        protected void InvokePersistent(object eventArgument, bool hasEventArgument)
        {
            foreach (PersistentCall call in persistentCalls.ToArray())
            {
                if (call.target == null) continue;
                object argument = call.hasArgument ? call.argument : eventArgument;
                bool hasArgument = call.hasArgument || hasEventArgument;
                MethodInfo method = Engine.FindMethod(call.target.GetType(), call.methodName, argument, hasArgument);
                if (method == null) throw new MissingMethodException(call.target.GetType().Name, call.methodName);
                try
                {
                    method.Invoke(call.target, method.GetParameters().Length == 1 ? new[] { argument } : null);
                }
                catch (TargetInvocationException e)
                {
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) { calls.Add(call); }
        public void RemoveListener(UnityAction call) { calls.Remove(call); }

        public void Invoke()
        {
            InvokePersistent(null, false);
            foreach (UnityAction call in calls.ToArray()) call();
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { calls.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { calls.Remove(call); }

        public void Invoke(T0 arg0)
        {
            InvokePersistent(arg0, true);
            foreach (UnityAction<T0> call in calls.ToArray()) call(arg0);
        }
    }
}
