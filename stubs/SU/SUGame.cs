// Stand-in for the studio SDK's unit registry (plain headless replacement).
using UnityEngine;

public class SUGame : MonoBehaviour
{
    static SUGame instance;
    BaseSUUnit[] units;

    void Awake()
    {
        instance = this;
        units = GetComponentsInChildren<BaseSUUnit>(true);
        foreach (var unit in units) unit.Init();
    }

    public static T Get<T>() where T : BaseSUUnit
    {
        foreach (var unit in instance.units)
            if (unit is T found) return found;
        return null;
    }
}
