// Stand-in for Unity (UnityEngine): AndroidJavaClass/AndroidJavaObject, whose static calls go to the bridge stand-in com.evvotro.brigde.UnityBridge.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { }

        /// <summary>
        /// Ignores the class name given to the constructor: every static call goes to the same
        /// bridge.
        /// </summary>
        public void CallStatic(string methodName, params object[] args) => global::com.evvotro.brigde.UnityBridge.CallStatic(methodName, args);

        public T CallStatic<T>(string methodName, params object[] args)
        {
            object r = global::com.evvotro.brigde.UnityBridge.CallStatic(methodName, args);
            return r == null ? default : r is T t ? t : (T)Convert.ChangeType(r, typeof(T));
        }

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
