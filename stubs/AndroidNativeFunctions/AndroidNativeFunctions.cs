// Stand-in for the Android native functions plug-in: no app is installed (unless a test says so), a toast prints a line.
using UnityEngine;

public static class AndroidNativeFunctions
{
    /// <summary>Test-only switch: every app counts as installed; cleared on EngineHost.Reset.</summary>
    public static bool TestAppsInstalled;

    static AndroidNativeFunctions() { EngineHost.OnReset += () => TestAppsInstalled = false; }

    public static bool isInstalledApp(string packageName) { return TestAppsInstalled; }
    public static void ShowToast(string text, bool longDuration) { Debug.Log("Toast: " + text); }
}
