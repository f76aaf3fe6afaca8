// Stand-in for the Unity engine's platform, settings, logging, file loading and Game Center user:
// only the members that the BELNELIO SDK, its example and its tests call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor,
        WindowsEditor,
        IPhonePlayer,
        Android,
    }

    //settable by the host; by default the editor
    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.WindowsEditor;
        public static string streamingAssetsPath = "Assets/StreamingAssets";
    }

    //kept in memory
    public static class PlayerPrefs
    {
        static Dictionary<string, string> m_dictPrefs = new Dictionary<string, string>();

        public static string GetString(string key)
        {
            string strValue;
            return m_dictPrefs.TryGetValue(key, out strValue) ? strValue : "";
        }

        public static void SetString(string key, string value)
        {
            m_dictPrefs[key] = value;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine(message);
        }
    }

    public class WWWForm
    {
    }

    //reads a local file path or file:// URL
    public class WWW : IDisposable
    {
        public bool isDone { get; private set; }
        public string error { get; private set; }
        public byte[] bytes { get; private set; }

        public string text
        {
            get { return Encoding.UTF8.GetString(bytes); }
        }

        /// <summary>
        /// The whole read happens in the constructor, so isDone is already true when it returns.
        /// Unity's WWW downloads asynchronously.
        /// </summary>
        public WWW(string url)
        {
            try
            {
                bytes = File.ReadAllBytes(url.StartsWith("file://") ? url.Substring(7) : url);
            }
            catch (Exception e)
            {
                error = e.Message;
            }
            isDone = true;
        }

        /// <summary>
        /// The form is ignored here. Unity sends it as a POST.
        /// </summary>
        public WWW(string url, WWWForm form) : this(url)
        {
        }

        public void Dispose()
        {
        }

        public static string EscapeURL(string s)
        {
            return WebUtility.UrlEncode(s);
        }
    }

    //Game Center's user: signed out by default, the host may set both
    public class LocalUser
    {
        public bool authenticated = false;
        public string id = "";

        public void Authenticate(Action<bool> callback)
        {
            callback(authenticated);
        }
    }

    public static class Social
    {
        public static LocalUser localUser = new LocalUser();
    }
}
