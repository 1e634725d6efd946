/*
 * Keeps an editable, serialized list of BossModeInfoModule entries on a component.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class BossInfoEditor : MonoBehaviour
{
    public List<BossModeInfoModule> bossInfo;

}
