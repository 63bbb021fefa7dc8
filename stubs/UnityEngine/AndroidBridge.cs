// Stand-in for Unity's Android bridge (AndroidJavaObject, AndroidJavaClass, AndroidJNI): there is no Java here, each call is logged.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine {
    public class AndroidJavaObject : IDisposable {
        internal static readonly Dictionary<nint, AndroidJavaObject> handles = new Dictionary<nint, AndroidJavaObject>();
        static nint lastHandle;

        readonly string className;
        readonly string value;
        internal readonly List<string> map;
        readonly nint handle;

        public AndroidJavaObject(string className, params object[] args) {
            this.className = className;
            if (className == "java.lang.String" && args.Length > 0) value = Format(args[0]);
            if (className == "java.util.HashMap") map = new List<string>();
            handle = ++lastHandle;
            handles[handle] = this;
        }

        public void Call(string methodName, params object[] args) { Log(methodName, args); }
        public T Call<T>(string methodName, params object[] args) { return Result<T>(methodName, args); }
        public void CallStatic(string methodName, params object[] args) { Log(methodName, args); }
        public T CallStatic<T>(string methodName, params object[] args) { return Result<T>(methodName, args); }
        public T GetStatic<T>(string fieldName) { return Result<T>(fieldName, null); }
        public nint GetRawClass() { return handle; }
        public nint GetRawObject() { return handle; }
        public void Dispose() { handles.Remove(handle); }

        T Result<T>(string name, object[] args) {
            Log(name, args);
            // Typed calls and GetStatic return default(T) here (0, false or null), or a new object
            // named after the method, where Unity returns the Java result.
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(name) : default(T);
        }

        internal void Log(string name, object[] args) {
            Engine.Log("[AndroidJava] " + className + "." + name + (args == null ? "" : "(" + string.Join(", ", args.Select(Format)) + ")"));
        }

        static string Format(object arg) {
            if (arg is bool b) return b ? "true" : "false";
            return Convert.ToString(arg, CultureInfo.InvariantCulture);
        }

        public override string ToString() {
            if (map != null) return "{" + string.Join(", ", map) + "}";
            return value ?? className;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject {
        public AndroidJavaClass(string className) : base(className) { }
    }

#pragma warning disable CS8981
    public struct jvalue {
        public nint l;
    }

    public static class AndroidJNIHelper {
        internal static readonly List<string> methods = new List<string>();

        public static nint GetMethodID(nint javaClass, string methodName, string signature) {
            if (!methods.Contains(methodName)) methods.Add(methodName);
            return methods.IndexOf(methodName) + 1;
        }

        public static jvalue[] CreateJNIArgArray(object[] args) {
            return args.Select(a => new jvalue { l = (a as AndroidJavaObject ?? new AndroidJavaObject("java.lang.String", a)).GetRawObject() }).ToArray();
        }
    }

    public static class AndroidJNI {
        public static nint CallObjectMethod(nint obj, nint methodID, jvalue[] args) {
            AndroidJavaObject target = AndroidJavaObject.handles[obj];
            string method = AndroidJNIHelper.methods[(int)methodID - 1];
            object[] values = args.Select(a => (object)AndroidJavaObject.handles[a.l]).ToArray();
            // Only HashMap put calls change state here, recording key=value for ToString. No Java
            // method runs, and the call returns 0.
            if (target.map != null && method == "put") target.map.Add(values[0] + "=" + values[1]);
            target.Log(method, values);
            return 0;
        }
    }
}
