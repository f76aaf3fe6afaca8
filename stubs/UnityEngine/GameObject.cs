// Stand-in for the Unity engine's objects, components, coroutines and frame loop: only the members
// that the BELNELIO SDK, its example and its tests call. MonoBehaviour.RunFrame() is the host's part.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        bool m_isDestroyed = false;

        public string name { get; set; }

        /// <summary>
        /// This does nothing here, since there are no scene loads. In Unity it keeps the object
        /// alive when a new scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
        }

        public static void Destroy(Object obj)
        {
            // Destruction takes effect at once, so the object equals null right away. Unity delays
            // the actual destruction until after the current Update loop.
            obj.m_isDestroyed = true;
            if (obj is GameObject gb)
            {
                GameObject.m_listGameObject.Remove(gb);
                foreach (Component component in gb.m_listComponent)
                {
                    component.m_isDestroyed = true;
                }
            }
        }

        //as in Unity, a destroyed object equals null
        public static bool operator ==(Object x, Object y)
        {
            bool isNullX = (object)x == null || x.m_isDestroyed;
            bool isNullY = (object)y == null || y.m_isDestroyed;
            return isNullX || isNullY ? isNullX == isNullY : (object)x == (object)y;
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public override bool Equals(object other)
        {
            return this == (other as Object);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
    }

    public class GameObject : Object
    {
        internal static List<GameObject> m_listGameObject = new List<GameObject>();
        internal List<Component> m_listComponent = new List<Component>();

        public GameObject()
        {
            m_listGameObject.Add(this);
        }

        public static GameObject Find(string name)
        {
            return m_listGameObject.Find(gb => gb.name == name);
        }

        public T AddComponent<T>() where T : Component
        {
            T component = Activator.CreateInstance<T>();
            component.gameObject = this;
            m_listComponent.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (Component component in m_listComponent)
            {
                if (component is T)
                {
                    return (T)component;
                }
            }
            return null;
        }

        //calls the method of that name, private or not, on each component, as UnitySendMessage does
        public void SendMessage(string methodName, object value)
        {
            // When no component has a matching method, nothing happens. Unity's SendMessage logs
            // an error by default when there is no receiver.
            foreach (Component component in m_listComponent.ToArray())
            {
                foreach (MethodInfo method in component.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    ParameterInfo[] arrParam = method.GetParameters();
                    if (method.Name == methodName && (arrParam.Length == 0 || (arrParam.Length == 1 && arrParam[0].ParameterType.IsInstanceOfType(value))))
                    {
                        method.Invoke(component, arrParam.Length == 0 ? null : new object[] { value });
                        break;
                    }
                }
            }
        }
    }

    public class Coroutine
    {
        internal IEnumerator m_routine;
        internal MonoBehaviour m_owner;
        internal float m_fDueTime;
    }

    public class WaitForSeconds
    {
        internal float m_fSeconds;

        public WaitForSeconds(float seconds)
        {
            m_fSeconds = seconds;
        }
    }

    public static class Time
    {
        static Stopwatch m_watch = Stopwatch.StartNew();

        public static float realtimeSinceStartup
        {
            get { return (float)m_watch.Elapsed.TotalSeconds; }
        }

        public static float deltaTime { get; internal set; }
    }

    public class MonoBehaviour : Component
    {
        static List<Coroutine> m_listCoroutine = new List<Coroutine>();
        static float m_fLastFrame = 0;

        //coroutines start at once, as in Unity
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine();
            coroutine.m_routine = routine;
            coroutine.m_owner = this;
            Resume(coroutine);
            return coroutine;
        }

        static void Resume(Coroutine coroutine)
        {
            if (coroutine.m_routine.MoveNext())
            {
                // Only WaitForSeconds delays the coroutine. Any other yielded value, a nested
                // coroutine included, resumes on the next frame, while Unity waits for a yielded
                // coroutine to finish.
                WaitForSeconds wait = coroutine.m_routine.Current as WaitForSeconds;
                coroutine.m_fDueTime = Time.realtimeSinceStartup + (wait == null ? 0 : wait.m_fSeconds);
                m_listCoroutine.Add(coroutine);
            }
        }

        //the host's part: one frame, each live MonoBehaviour's Update(), then each coroutine whose wait is over
        public static void RunFrame()
        {
            Time.deltaTime = Math.Min(Time.realtimeSinceStartup - m_fLastFrame, 1 / 3f);
            m_fLastFrame = Time.realtimeSinceStartup;
            foreach (GameObject gb in GameObject.m_listGameObject.ToArray())
            {
                foreach (Component component in gb.m_listComponent.ToArray())
                {
                    MethodInfo update = component.GetType().GetMethod("Update", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
                    if (component is MonoBehaviour && update != null)
                    {
                        update.Invoke(component, null);
                    }
                }
            }
            foreach (Coroutine coroutine in m_listCoroutine.ToArray())
            {
                if (coroutine.m_owner == null || coroutine.m_fDueTime <= Time.realtimeSinceStartup)
                {
                    m_listCoroutine.Remove(coroutine);
                    if (coroutine.m_owner != null)
                    {
                        Resume(coroutine);
                    }
                }
            }
        }
    }
}
