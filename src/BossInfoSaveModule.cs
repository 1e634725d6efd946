/*
 * Serializable container that wraps a list of BossModeInfoModule entries.
 */
using System.Collections.Generic;

[System.Serializable]
public class BossInfoSaveModule
{
    public List<BossModeInfoModule> bossInfo;
}
