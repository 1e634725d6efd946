// Stand-in for the studio SDK's unit registry (plain headless replacement).
using UnityEngine;

public class SUGame : MonoBehaviour
{
    static SUGame instance;

    void Awake()
    {
        instance = this;
        foreach (var unit in GetComponentsInChildren<BaseSUUnit>(true)) unit.Init();
    }

    public static T Get<T>() where T : BaseSUUnit
    {
        return instance.GetComponentInChildren<T>(true);
    }
}
