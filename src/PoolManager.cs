using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Object pool: copies of the prefabs in listPrefap (registered by name) are kept per component
/// type under "T_Active_Group" while in use and under the inactive "T_Inactive_Group" when cleared.
/// </summary>
public class PoolManager : MonoBehaviour
{
    public static PoolManager instance;
    public List<GameObject> listPrefap;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Returns null when no prefab is registered under name.
    /// </summary>
    public static T Spawn<T>(string name, Vector3 pos, Quaternion rot, Transform parent = null) where T : Component
    {
        Transform group = parent != null ? parent : GetGroup(true, typeof(T) + "_Active_Group").transform;
        Transform pooled = GetGroup(false, typeof(T) + "_Inactive_Group").transform.Find(name);
        GameObject go;
        if (pooled != null)
        {
            go = pooled.gameObject;
            go.transform.SetParent(group);
        }
        else
        {
            GameObject prefab = instance.listPrefap.Find(p => p.name == name);
            if (prefab == null)
            {
                return null;
            }
            go = Instantiate(prefab, group);
            go.name = name;
        }
        go.transform.position = pos;
        go.transform.rotation = rot;
        go.SetActive(true);
        return go.GetComponent<T>();
    }

    /// <summary>
    /// Deactivates obj and returns it to the pool; true when it was the last active one of its
    /// type in the active group.
    /// </summary>
    public static bool Clear<T>(T obj) where T : Component
    {
        bool wasActive = obj.gameObject.activeSelf;
        obj.gameObject.SetActive(false);
        obj.transform.SetParent(GetGroup(false, typeof(T) + "_Inactive_Group").transform);
        Transform group = GetGroup(true, typeof(T) + "_Active_Group").transform;
        for (int i = 0; i < group.childCount; i++)
        {
            if (group.GetChild(i).gameObject.activeSelf)
            {
                return false;
            }
        }
        return wasActive;
    }

    public static void ClearAll<T>() where T : Component
    {
        Transform group = GetGroup(true, typeof(T) + "_Active_Group").transform;
        for (int i = group.childCount - 1; i >= 0; i--)
        {
            Clear(group.GetChild(i).GetComponent<T>());
        }
    }

    /// <summary>
    /// The group object of that name under the pool, made (active or not) on first use.
    /// </summary>
    public static GameObject GetGroup(bool active, string name)
    {
        Transform group = instance.transform.Find(name);
        if (group == null)
        {
            group = new GameObject(name).transform;
            group.SetParent(instance.transform, false);
            group.gameObject.SetActive(active);
        }
        return group.gameObject;
    }
}
