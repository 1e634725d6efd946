// Stand-in for the Android native functions plug-in: no app is installed, a toast prints a line.
using UnityEngine;

public static class AndroidNativeFunctions
{
    public static bool isInstalledApp(string packageName) { return false; }
    public static void ShowToast(string text, bool longDuration) { Debug.Log("Toast: " + text); }
}
