// Stand-in for the Unity engine's bridge to the device's Java classes (UnityEngine.AndroidJavaObject,
// AndroidJavaClass). There is no Java here: each call is logged with its arguments and answers an empty value.
using System;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        internal string className;

        internal AndroidJavaObject(string className) { this.className = className; }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            Log("Call", methodName, args);
            return Empty<ReturnType>(methodName);
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Log("CallStatic", methodName, args);
        }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            Log("GetStatic", fieldName, new object[0]);
            return Empty<FieldType>(fieldName);
        }

        public void Dispose() { }

        void Log(string kind, string member, object[] args)
        {
            Debug.Log("AndroidJava " + className + "." + kind + " " + member + "(" + string.Join(", ", (args ?? new object[0]).Select(a => a == null ? "null" : a.ToString())) + ")");
        }

        // a Java object answers a new bridge object named after the member, a string answers "", anything else its default
        T Empty<T>(string member)
        {
            if (typeof(T) == typeof(string)) return (T)(object)"";
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(className + "." + member);
            return default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
