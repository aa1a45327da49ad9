// Stand-in for the Unity engine's Android Java bridge: each Java object records the calls made on
// it; starting an activity prints the intent (its action, type and extras) instead of opening it.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        internal readonly string className;
        internal readonly object[] args;
        internal readonly List<(string method, object[] args)> calls = new List<(string, object[])>();

        public AndroidJavaObject(string className, params object[] args) { this.className = className; this.args = args; }

        public T Call<T>(string methodName, params object[] args)
        {
            calls.Add((methodName, args));
            // Returns this object or default, not the Java method's result as in Unity.
            return this is T self ? self : default;
        }

        public void Call(string methodName, params object[] args)
        {
            calls.Add((methodName, args));
            if (methodName == "startActivity") Debug.Log("[android] startActivity " + Describe(args[0]));
        }

        /// <summary>
        /// Strings come back as class.field text, not the Java field's value Unity reads.
        /// </summary>
        public T GetStatic<T>(string fieldName) =>
            typeof(T) == typeof(string) ? (T)(object)(className + "." + fieldName) : (T)(object)new AndroidJavaObject(className + "." + fieldName);

        public T CallStatic<T>(string methodName, params object[] args) => (T)(object)new AndroidJavaObject(className + "." + methodName, args);

        static string Describe(object o) =>
            o is AndroidJavaObject j
                ? j.className + "(" + string.Join(", ", j.args.Select(Describe)) + ")" + string.Concat(j.calls.Select(c => " " + c.method + "(" + string.Join(", ", c.args.Select(Describe)) + ")"))
                : o?.ToString();
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
