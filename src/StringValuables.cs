/*
 * Keeps string values as public static fields on a MonoBehaviour, so other code reads them through
 * the class name without a scene object; none is readonly, so any code can reassign them.
 */
using UnityEngine;

public class StringValuables : MonoBehaviour
{
    /// <summary>
    /// Nothing in this class assigns it, so it stays null until other code sets it.
    /// </summary>
    public static StringValuables instance;
    public static string item_rate = "item_rate";

    public static string display_ad_level = "display_ad_level";
    /// <summary>
    /// The stored text can differ from the field name: backNumber holds "return_number".
    /// </summary>
    public static string backNumber = "return_number";
    public static string replayNumber = "replay_number";
    public static string minLevelShowRate = "rating_level";
    public static string minLevelShowAds = "level_show_fullscreen";
    public static string showing_fullscreen_each_level = "showing_fullscreen_each_level";
    public static string level_not_show_fullscreen = "level_not_show_fullscreen";
    public static string video_network = "video_network";
    public static string reborn_time = "reborn_time";

    public static string admob = "google";
    public static string unity = "unity";
    public static string facebook = "facebook";
    /// <summary>
    /// Capitalised "Both", unlike its neighbours, so case-sensitive comparisons must match it
    /// exactly.
    /// </summary>
    public static string both = "Both";
    public static string AdNework = "ad_network";
    public static string gamename = "Bird mania match 3";
    public static string fulllivesMessage = "Full live";
    public static string noMoreMove_stepLimit = "No more move , get 5 move";
    public static string noMoreMove_timeBomb = "add 5 times";
    public static string password = "YOUR_PASSWORD";
    /// <summary>
    /// These fields are not const, so they cannot serve as switch case labels.
    /// </summary>
    public static string level_show_related_app = "level_show_related_app";
    public static string related_app_url = "related_app_url";
    public static string icon_url = "icon_url";
    public static string level_hide_related_app = "level_hide_related_app";
}
