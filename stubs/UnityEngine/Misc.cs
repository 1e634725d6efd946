// Stand-in for the Unity engine's Debug, Application, SystemInfo, WWW, attributes and SceneManagement (headless).
using System;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>
        /// Output reaches the console only while EngineHost.LogEnabled is set, and Unity's log has
        /// no such switch.
        /// </summary>
        static void Print(string line) { if (EngineHost.LogEnabled) Console.WriteLine(line); }
        public static void Log(object message) => Print(message?.ToString() ?? "Null");
        public static void LogError(object message) => Print("Error: " + message);
        internal static void Exception(Exception e) => Print("Error: " + e);
    }

    public enum RuntimePlatform { Android = 11, LinuxPlayer = 13 }
    public enum NetworkReachability { NotReachable }

    public static class Application
    {
        public static string identifier => "com.example.spaceshooter";
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static NetworkReachability internetReachability => NetworkReachability.NotReachable;
        public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
    }

    public static class SystemInfo
    {
        public static string deviceModel => "Headless";
        public static string operatingSystem => "Linux";
    }

    public class AndroidJavaClass
    {
        public AndroidJavaClass(string className) { }
        public T CallStatic<T>(string methodName, params object[] args) => default(T);
    }

    public class WWW : YieldInstruction
    {
        /// <summary>
        /// No request is made: every WWW is done at once with the error "no network" and a null
        /// texture.
        /// </summary>
        public WWW(string url) { }
        public bool isDone => true;
        public string error => "no network";
        public Texture2D texture => null;
        public static string EscapeURL(string s) => Uri.EscapeDataString(s).Replace("%20", "+");
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute { public string fileName, menuName; public int order; }
}

namespace UnityEngine.SceneManagement
{
    // The game names only the namespace (a using line).
    public static class SceneManager { }
}
