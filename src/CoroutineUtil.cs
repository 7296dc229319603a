/*
 * Waits a span of real seconds that ignores Time.timeScale, so it still finishes while time is
 * scaled to zero.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public static class CoroutineUtil
{
    public static IEnumerator WaitForRealSeconds(float time)
    {
        float start = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup < start + time)
        {
            yield return null;
        }
    }
}
