/*
 * Runs a segmented countdown. TimerShow stores the duration and starts a coroutine that first
 * activates segments from last to first, then deactivates them from first to last, and finally
 * raises OnFinished.
 */
using UnityEngine;
using System.Collections;
using System;

public class SimpleTimerController : MonoBehaviour
{
    [SerializeField]
    private GameObject[] timerSegments;

    [SerializeField]
    private float timeToFillUp = 0.5f;

    private float _timeToGo = 5f;

    public event Action OnFinished;
    

    public void TimerShow(float timeToGo)
    {
        _timeToGo = timeToGo;

        StartCoroutine(TimerSequence());
    }

    IEnumerator TimerSequence()
    {
        yield return StartCoroutine(FillUpTimer());

        yield return StartCoroutine(GoTimer());
    }

    IEnumerator FillUpTimer()
    {
        
        for (int i = timerSegments.Length - 1; i >= 0; i--)
        {
            timerSegments[i].SetActive(true);
            // The step divides by 12 rather than by the segment count; with 12 segments the fill
            // lasts exactly timeToFillUp.
            yield return new WaitForSeconds(timeToFillUp/12);
        }
    }

    IEnumerator GoTimer()
    {
        // There is one wait before the first segment goes and one after each. With 12 segments and
        // 6 s, that is 13 steps of 0.5 s, or 6.5 s in all.
        yield return new WaitForSeconds(_timeToGo / 12);

        foreach (GameObject timerSegment in timerSegments)
        {
            timerSegment.SetActive(false);

            yield return new WaitForSeconds(_timeToGo / 12);
        }

        if (OnFinished != null) OnFinished();
    }
}
