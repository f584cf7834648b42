// Stand-in for the device's Java side (AndroidJavaObject, AndroidJavaClass): records each call as a line instead of calling Java.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// No Java runs, and each call only logs a line. Results are default values, except a new
    /// object of the same class name where an AndroidJavaObject is asked for, and a string
    /// GetStatic returns the logged line.
    /// </summary>
    public class AndroidJavaObject
    {
        public static List<string> calls = new List<string>();
        internal readonly string className;

        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        public void Call(string methodName, params object[] args) { Record(methodName, args); }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            Record(methodName, args);
            return Result<ReturnType>(className);
        }

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
        {
            Record(methodName, args);
            return Result<ReturnType>(className);
        }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            string line = className + "." + fieldName;
            calls.Add(line);
            Debug.Log(line);
            if (typeof(FieldType) == typeof(string)) return (FieldType)(object)line;
            return Result<FieldType>(line);
        }

        static T Result<T>(string cls) { return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(cls) : default(T); }

        void Record(string methodName, object[] args)
        {
            string line = className + "." + methodName + "(" + string.Join(", ", (args ?? new object[0]).Select(a => a is AndroidJavaObject j ? j.className : a == null ? "null" : a.ToString())) + ")";
            calls.Add(line);
            Debug.Log(line);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
