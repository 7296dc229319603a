/*
 * Measures game time from Time.timeSinceLevelLoad, divided by a slow-motion factor, with an
 * optional cap. timerValue holds the time already banked, and currTimerValue holds the level time
 * at which the running span began. Value is the banked time plus the running span divided by
 * slowValue, and SlowMotionValue and StopTimer bank that same sum. ClearTimer returns to a
 * stopped, zero, full-speed state. Value also sets the finish flag, which isFinish reads just
 * after calling it.
 */
using System.Xml.Serialization;
using UnityEngine;

public static class GameTimer {
    static float timerValue;
    static float currTimerValue;
    static float slowValue = 1;
    static bool started = false;
    static float maxTimerValue = 0;
    static bool finish = false;

    public static float MaxValue {
        get { return maxTimerValue; }
        set { maxTimerValue = value; }
    }

    public static float SlowMotionValue {
        get { return slowValue; }
        set
        {
            // Banks the time elapsed under the old rate before the rate changes, so earlier time
            // is not rescaled by the new one; a stopped timer has nothing running to bank.
            if (started)
            {
                timerValue = timerValue + (Time.timeSinceLevelLoad - currTimerValue) / slowValue;
                currTimerValue = Time.timeSinceLevelLoad;
            }
            slowValue = value;
        }
    }

    public static float Freq {
        // 0.01 at the normal rate, and 0.1 whenever any slow-motion factor other than 1 is set.
        get { return (slowValue == 1 ? 0.01f : 0.1f); }
    }

    public static float Value { 
        get
        { 
            float v = 0;
            if (started)
            {
                // Example: with slowValue 3, 6 s of level time since the span began adds 2 s to
                // the banked time.
                v = timerValue + (Time.timeSinceLevelLoad - currTimerValue) / slowValue;

                // The cap applies only when MaxValue is positive: with a 60 s cap and 61 s
                // elapsed, Value returns 60 and sets finish. finish is updated only while running,
                // so a stopped timer keeps its last flag and is not clamped.
                if (maxTimerValue > 0 && v >= maxTimerValue)
                {
                    v = maxTimerValue;
                    finish = true;
                }
                else
                {
                    finish = false;
                }
            }
            else
            {
                v = timerValue;
            }
            return v;
        }
    }

    public static bool isStarted { get { return started; } }

    public static bool isFinish { 
        get { 
            // Reading Value refreshes finish before it is returned.
            _ = Value;
            return finish;
        } 
    }

    public static void StartTimer()
    {
        // A second start while running is ignored, so the span already running is not reset.
        if (started)
            return;
        started = true;
        currTimerValue = Time.timeSinceLevelLoad;
    }

    public static void StopTimer()
    {
        if (!started)
            return;
        started = false;
        // Adds the running span at the current rate, as Value does.
        currTimerValue = Time.timeSinceLevelLoad - currTimerValue;
        timerValue += currTimerValue / slowValue;
    }

    public static void ClearTimer()
    {
        // maxTimerValue is left as it is, so a cap set before clearing still applies.
        started = false;
        timerValue = 0;
        slowValue = 1;
        currTimerValue = 0;
        finish = false;
    }
}
