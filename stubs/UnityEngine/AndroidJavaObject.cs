// Stand-in for Unity's bridge to Java on Android: no Java stands behind it. Each call is printed and
// kept in m_listCall for the host; strings come back empty, Java objects as new stand-in objects.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        public static List<string> m_listCall = new List<string>();

        string m_strClassName;

        public AndroidJavaObject(string className)
        {
            m_strClassName = className;
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Record(methodName, args);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return Record<T>(methodName, args);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return Record<T>(methodName, args);
        }

        public T GetStatic<T>(string fieldName)
        {
            return Record<T>(fieldName, new object[0]);
        }

        public override string ToString()
        {
            return m_strClassName;
        }

        void Record(string strName, object[] args)
        {
            string strCall = m_strClassName + "." + strName + "(" + string.Join(",", args) + ")";
            Console.WriteLine("AndroidJava: " + strCall);
            m_listCall.Add(strCall);
        }

        T Record<T>(string strName, object[] args)
        {
            Record(strName, args);
            // No Java method runs. A string result is always empty, and other results take their
            // default value. Unity returns what the Java call gives.
            if (typeof(T) == typeof(string))
            {
                return (T)(object)"";
            }
            if (typeof(T) == typeof(AndroidJavaObject))
            {
                return (T)(object)new AndroidJavaObject(m_strClassName + "." + strName);
            }
            return default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
