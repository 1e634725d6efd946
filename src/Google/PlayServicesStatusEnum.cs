namespace Google
{
using System.Reflection;
using UnityEngine;

/// <summary>
/// Status codes returned by the Play Services API GooglePlayServicesUtility.
/// </summary>
public enum PlayServicesStatusEnum
{
    /// <summary>
    /// Success.
    /// </summary>
    Success = 0,

    /// <summary>
    /// Play Services are missing.
    /// </summary>
    Missing = 1,

    /// <summary>
    /// Play Services require an update.
    /// </summary>
    Update_Require = 2,

    /// <summary>
    /// Play Services are disabled.
    /// </summary>
    Disable = 3,

    /// <summary>
    /// Play Services are updating, try again later.
    /// </summary>
    Updating = 18,

    /// <summary>
    /// Invalid arguments.
    /// </summary>
    Invalid = 9,
}
}
