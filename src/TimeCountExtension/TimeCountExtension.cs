/*
 * Restores each countdown's saved start time on Awake, then every frame turns elapsed real seconds
 * into count, capped at maxCountValue. It fires onCountCompleted once per countdown until
 * ResetTimeCount restarts it and saves the new start.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TimeCountExtension
{
    /// <summary>
    /// Real-time countdowns kept across launches: each item's start time (DateTime ticks) is saved
    /// in PlayerPrefs under "TimeCount_" + name. A countdown never started counts as finished.
    /// </summary>
    public class TimeCountExtension : MonoBehaviour
    {
        public static TimeCountExtension instance;
        public List<TimeCountItem> listTimeCount;

        void Awake()
        {
            instance = this;
            foreach (TimeCountItem item in listTimeCount)
            {
                // With nothing saved the start is tick 0, so the elapsed time is huge and the
                // first Update completes the countdown.
                item.startTicks = long.Parse(PlayerPrefs.GetString("TimeCount_" + item.name, "0"));
            }
        }

        void Update()
        {
            foreach (TimeCountItem item in listTimeCount)
            {
                // Once this is set to 1, the item stops updating and firing.
                if (item.numCountCompleted == 0)
                {
                    // Example: 90 seconds after the start with maxCountValue 60, count becomes 60
                    // and the countdown completes.
                    long seconds = (DateTime.Now.Ticks - item.startTicks) / TimeSpan.TicksPerSecond;
                    item.count = (int)Math.Min(seconds, item.maxCountValue);
                    if (item.count >= item.maxCountValue)
                    {
                        item.numCountCompleted = 1;
                        item.onCountCompleted.Invoke();
                    }
                }
            }
        }

        public static TimeCountItem GetTimeCountItem(string name)
        {
            // Find returns null when no item has that name.
            return instance.listTimeCount.Find(item => item.name == name);
        }

        /// <summary>
        /// Starts the countdown again from now.
        /// </summary>
        public void ResetTimeCount(string name)
        {
            TimeCountItem item = GetTimeCountItem(name);
            item.startTicks = DateTime.Now.Ticks;
            item.count = 0;
            item.numCountCompleted = 0;
            // Awake parses this string back on the next launch.
            PlayerPrefs.SetString("TimeCount_" + name, item.startTicks.ToString());
            PlayerPrefs.Save();
        }
    }
}
