// Stand-in for Unity's engine (not the engine): the Android bridge keeps its calls; startActivity prints the intent.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        static readonly Dictionary<string, AndroidJavaObject> statics = new Dictionary<string, AndroidJavaObject>();
        public readonly string className;
        public readonly List<(string method, object[] args)> calls = new List<(string, object[])>();

        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        public void Call(string methodName, params object[] args)
        {
            calls.Add((methodName, args));
            if (methodName == "startActivity" && args[0] is AndroidJavaObject i)
                Console.Out.WriteLine("[intent] action=" + i.Last("setAction") + " type=" + i.Last("setType") + " extras="
                    + string.Join(", ", i.calls.Where(c => c.method == "putExtra").Select(c => c.args[0] + "=" + c.args[1])));
        }

        /// <summary>
        /// Runs no Java code and returns this object or default, unlike Unity, whose Call&lt;T&gt;
        /// returns what the Java method gives back.
        /// </summary>
        public T Call<T>(string methodName, params object[] args)
        {
            calls.Add((methodName, args));
            return this is T self ? self : default;
        }

        // Strings read "<className>.<name>"; objects are kept, one per name.
        public T GetStatic<T>(string fieldName)
        {
            string n = className + "." + fieldName;
            if (typeof(T) == typeof(string)) return (T)(object)n;
            if (typeof(T) != typeof(AndroidJavaObject)) return default;
            if (!statics.TryGetValue(n, out var o)) statics[n] = o = new AndroidJavaObject(n);
            return (T)(object)o;
        }

        string Last(string method) => calls.LastOrDefault(c => c.method == method).args?[0]?.ToString();
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
