using UnityEngine;

/// <summary>
/// Times the gap between Start and Stop with Time.time and reports whether it was within
/// GameConfig.QUICK_SHOT_THRESHOLD_IN_SEC.
/// </summary>
public class QuickShotTracker
{
    private float lastStartTime;
    private float lastStopTime;

    public void Start()
    {
        lastStartTime = Time.time;
    }

    public void Stop()
    {
        lastStopTime = Time.time;
    }

    public void Reset()
    {
        lastStartTime = lastStopTime = 0f;
    }

    public bool WasQuickShot()
    {
        // Only the most recent Start and Stop times are used; after Reset both are 0, so the gap
        // is 0.
        return (lastStopTime - lastStartTime) <= GameConfig.QUICK_SHOT_THRESHOLD_IN_SEC;
    }
}
