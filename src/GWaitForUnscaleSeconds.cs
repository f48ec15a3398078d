using UnityEngine;

/// <summary>
/// Waits the given seconds of unscaled time, so a paused or sped-up timeScale does not change the wait.
/// </summary>
public class GWaitForUnscaleSeconds : CustomYieldInstruction
{
    float endTime;

    public GWaitForUnscaleSeconds(float t)
    {
        endTime = Time.unscaledTime + t;
    }

    public override bool keepWaiting
    {
        get { return Time.unscaledTime < endTime; }
    }
}
