// Stand-in for Unity Ads (UnityEngine.Advertisements): no video ever plays.
namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public static class Advertisement
    {
        public static bool isShowing { get { return false; } }
        public static void Initialize(string gameId) { }
    }
}
