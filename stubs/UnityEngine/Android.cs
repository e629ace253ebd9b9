// Stand-in for Unity's Java bridge. There is no Java side off a device: making an object of a
// Java class fails, as it does in Unity's editor.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args)
        {
            throw new Exception("No Java class " + className + " outside a device");
        }

        public void Call(string methodName, params object[] args) { }

        public void Dispose() { }
    }
}
