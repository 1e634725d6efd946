using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Frames per second over each updateInterval of real time, shown in tFps when it is set.
/// </summary>
public class HUDFPS : MonoBehaviour
{
    public static HUDFPS instance;
    public Text tFps;
    public float updateInterval = 0.5f;

    private float accum;
    private int frames;

    void Awake()
    {
        instance = this;
    }

    void Update()
    {
        accum += Time.unscaledDeltaTime;
        frames++;
        if (accum >= updateInterval)
        {
            if (tFps != null)
            {
                tFps.text = (frames / accum).ToString("0.0") + " FPS";
            }
            ClearValue();
        }
    }

    public static void ClearValue()
    {
        instance.accum = 0f;
        instance.frames = 0;
    }
}
