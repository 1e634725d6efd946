/*
 * A serializable plain record holding six SafeInt fields, with no behavior.
 */
using System;

[Serializable]
public class ShipSaveInfo
{
    public SafeInt id;

    public SafeInt skin;

    public SafeInt isUnlocked;

    public SafeInt levelLimit;

    public SafeInt power;

    public SafeInt itemCount;
}
