// Stand-in for Unity's Android bridge: UnityPlayer's "currentActivity" is a stand-in device that
// prints each Call as "[device] method(arg, ...)" and keeps the latest arguments of each method in
// AndroidJavaObject.Calls (clipboard text, status bar colour, opened URL, analytics key).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        /// <summary>The latest arguments of each method called on the device; lock it to read it while
        /// the game runs on another thread.</summary>
        public static readonly Dictionary<string, object[]> Calls = new Dictionary<string, object[]>();

        internal AndroidJavaObject() { }

        public void Call(string methodName, params object[] args)
        {
            lock (Calls)
                Calls[methodName] = args;
            Console.WriteLine("[device] " + methodName + "(" + string.Join(", ", args) + ")");
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { }

        /// <summary>"currentActivity" is the device; any other field is the type's default.</summary>
        public T GetStatic<T>(string fieldName)
        {
            if (fieldName == "currentActivity" && typeof(T) == typeof(AndroidJavaObject))
                return (T)(object)new AndroidJavaObject();
            return default(T);
        }
    }
}
