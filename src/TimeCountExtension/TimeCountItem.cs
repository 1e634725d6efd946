using UnityEngine.Events;

namespace TimeCountExtension
{
    /// <summary>
    /// One named countdown of maxCountValue seconds; count is the seconds gone by.
    /// numCountCompleted turns 1 when it ends and onCountCompleted is called.
    /// </summary>
    [System.Serializable]
    public class TimeCountItem
    {
        public string name;
        public int maxCountValue;
        public UnityEvent onCountCompleted = new UnityEvent();
        [System.NonSerialized]
        public int count;
        [System.NonSerialized]
        public int numCountCompleted;
        [System.NonSerialized]
        public long startTicks;
    }
}
