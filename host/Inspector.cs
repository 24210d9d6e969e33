using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// What a scene's inspector holds: serialized fields set by name, and UI events wired to public methods.
    /// </summary>
    public static class Inspector
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>Sets a serialized field (public or [SerializeField]) declared on the object's class or a base.</summary>
        public static T Set<T>(this T target, string field, object value)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(field, Fields | BindingFlags.DeclaredOnly);
                if (f == null) continue;
                f.SetValue(target, value);
                return target;
            }
            throw new ArgumentException(target.GetType().Name + " has no field " + field);
        }

        public static Button OnClick(this Button button, UnityEngine.Object target, string method, object argument = null)
        {
            button.onClick.AddPersistentListener(target, method, argument);
            return button;
        }

        public static void Wire(this UnityEventBase e, UnityEngine.Object target, string method, object argument = null)
        {
            e.AddPersistentListener(target, method, argument);
        }
    }
}
