// Stand-in for Unity's UnityEngine.Events: events with runtime listeners (AddListener) and persistent listeners, the calls an
// inspector would wire (AddPersistentListener, host-facing), which are serialized so that a clone calls into the clone.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
        public bool hasArgument;
        public string stringArgument;
        public float floatArgument;
        public int intArgument;
        public bool boolArgument;
        public Object objectArgument;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        /// <summary>Host-facing: wires a public method of target as the inspector would, with no argument, a fixed argument
        /// (string, int, float, bool or an Object) or, when argument is null and the method takes one, the event's own.</summary>
        public void AddPersistentListener(Object target, string methodName, object argument = null)
        {
            var call = new PersistentCall { target = target, methodName = methodName, hasArgument = argument != null };
            if (argument is string s) call.stringArgument = s;
            else if (argument is int i) call.intArgument = i;
            else if (argument is float f) call.floatArgument = f;
            else if (argument is bool b) call.boolArgument = b;
            else if (argument is Object o) call.objectArgument = o;
            else if (argument != null) throw new ArgumentException("Unsupported argument " + argument);
            m_PersistentCalls.Add(call);
        }


        protected void InvokePersistent(object[] eventArgs)
        {
            foreach (PersistentCall call in m_PersistentCalls.ToList())
            {
                if (!call.target) continue;
                MethodInfo method = Find(call, eventArgs);
                if (method == null)
                {
                    Debug.LogError("Method " + call.methodName + " not found on " + call.target);
                    continue;
                }
                object[] args = method.GetParameters().Length == 0 ? null
                    : call.hasArgument ? new[] { Argument(call, method.GetParameters()[0].ParameterType) } : eventArgs;
                try
                {
                    method.Invoke(call.target, args);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException);
                }
            }
        }

        static MethodInfo Find(PersistentCall call, object[] eventArgs)
        {
            var methods = call.target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public).Where(m => m.Name == call.methodName);
            int wanted = call.hasArgument ? 1 : eventArgs.Length;
            // Without a fixed argument a method's parameters take the event's own, so they must fit its types.
            return methods.FirstOrDefault(m => m.GetParameters().Length == wanted
                    && (call.hasArgument || m.GetParameters().Zip(eventArgs, (p, a) => a == null || p.ParameterType.IsInstanceOfType(a)).All(fits => fits)))
                ?? methods.FirstOrDefault(m => m.GetParameters().Length == 0);
        }

        static object Argument(PersistentCall call, Type type)
        {
            if (type == typeof(string)) return call.stringArgument;
            if (type == typeof(int)) return call.intArgument;
            if (type == typeof(float)) return call.floatArgument;
            if (type == typeof(bool)) return call.boolArgument;
            return call.objectArgument;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        [NonSerialized] readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }
        /// <summary>
        /// RemoveListener drops only the first delegate in the list that equals call, so a listener
        /// added twice stays subscribed once; Unity instead removes every runtime listener with the
        /// same target and method.
        /// </summary>
        public void RemoveListener(UnityAction call) { listeners.Remove(call); }
        public void RemoveAllListeners() { listeners.Clear(); }

        public void Invoke()
        {
            InvokePersistent(new object[0]);
            foreach (UnityAction listener in listeners.ToList()) listener();
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        [NonSerialized] readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        /// <summary>
        /// Like the parameterless RemoveListener, this drops only the first equal delegate, while
        /// Unity removes every runtime listener with the same target and method.
        /// </summary>
        public void RemoveListener(UnityAction<T0> call) { listeners.Remove(call); }
        public void RemoveAllListeners() { listeners.Clear(); }

        public void Invoke(T0 arg0)
        {
            InvokePersistent(new object[] { arg0 });
            foreach (UnityAction<T0> listener in listeners.ToList()) listener(arg0);
        }
    }
}
