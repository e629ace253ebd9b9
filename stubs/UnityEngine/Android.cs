// Stand-in for Unity's Java bridge on a device that carries the game's APK but not the operator's
// service: the game's SDK adapter class (com.*.sdk.Adapter) exists and answers as it does there (no
// login, no user name, no pay order); any other Java class fails to load. Every call made
// is kept in Calls ("method arg,arg,...").
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public static readonly List<string> Calls = new List<string>();

        public AndroidJavaObject(string className, params object[] args)
        {
            if (!className.StartsWith("com.") || !className.EndsWith(".sdk.Adapter"))
                throw new Exception("No Java class " + className + " on this device");
        }

        public void Call(string methodName, params object[] args)
        {
            Calls.Add(methodName + " " + string.Join(",", args.Select(a => Convert.ToString(a))));
        }

        /// <summary>No operator's service: every answer is empty (no user, no order) or false.</summary>
        public T Call<T>(string methodName, params object[] args)
        {
            Call(methodName, args);
            return default(T);
        }

        public void Dispose() { }
    }
}
