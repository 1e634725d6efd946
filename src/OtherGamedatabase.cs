/*
 * Holds a list of other games in an asset made from the editor menu, each with store links, an
 * icon link or sprite, and a name.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Data", menuName = "OtherGame/OtherGame", order = 1)]
public class OtherGameDatabase : ScriptableObject
{
    public List<OtherGameModule> listOtherGames;
}

[System.Serializable]
public class OtherGameModule
{
    public string playStoreUrl;
    public string appStoreUrl;
    public string iconUrl;
    public Sprite appIcon;
    public string appName;
}
