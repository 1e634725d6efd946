// Stand-in for the studio SDK's analytics unit: each event prints one line.
using UnityEngine;

public class SUAnalytics : BaseSUUnit
{
    static void Log(string line) { Debug.Log("Analytics: " + line); }

    public void LevelComplete(int level) { Log("LevelComplete " + level); }
    public void LevelRetry(int level) { Log("LevelRetry " + level); }
    public void Rating(int star, string action) { Log("Rating " + star + " " + action); }
    public void FreeBooster(string placement) { Log("FreeBooster " + placement); }
    public void TryOtherGame() { Log("TryOtherGame"); }
}
