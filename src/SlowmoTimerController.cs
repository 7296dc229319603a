/*
 * Segmented timer that starts whenever the object is enabled and destroys it at the end. Segments
 * grow in one by one, then fade out one by one. Each grow or fade runs as its own coroutine,
 * overlapping the next steps, while the outer sequence only paces their start times.
 */
using UnityEngine;
using System.Collections;

public class SlowmoTimerController : MonoBehaviour
{
    [SerializeField]
    private GameObject[] timerSegments;

    [SerializeField]
    private float timeToFillUp = 0.5f;

    [SerializeField]
    private float timeToGo = 5f;

    [SerializeField]
    private float fadeDuration = 5f;


    void OnEnable()
    {
        TimerShow();	
    }

    public void TimerShow()
    {
	    StartCoroutine(TimerSequence());
    }

    IEnumerator TimerSequence()
    {
	    yield return StartCoroutine(FillUpTimer());

	    yield return StartCoroutine(GoTimer());

        // Destroy also ends any segment fades still running on this component.
        Destroy(this.gameObject);
    }

    IEnumerator FillUpTimer()
    {
        
	    for (int i = timerSegments.Length - 1; i >= 0; i--)
	    {
	        StartCoroutine(ShowSegment(timerSegments[i]));
            yield return new WaitForSeconds(timeToFillUp/12);
        }
    }

    IEnumerator GoTimer()
    {
        yield return new WaitForSeconds(timeToGo / 12);

        foreach (GameObject timerSeg in timerSegments)
        {
            StartCoroutine(HideSegment(timerSeg));

            yield return new WaitForSeconds(timeToGo / 12);
        }
    }

    IEnumerator ShowSegment(GameObject seg)
    {
        seg.SetActive(true);
        float t = 0f;

        while (t <= 1.0f)
        {
          // Both smoothDeltaTime and WaitForSeconds follow Time.timeScale, so lowering it
          // stretches every step; a segment reaches full size after about fadeDuration scaled
          // seconds.
          t += Time.smoothDeltaTime / fadeDuration;
    	  seg.transform.localScale = Vector3.Lerp(Vector3.zero,Vector3.one,t);
    	  yield return null;
        }

        seg.transform.localScale = Vector3.one;
    }

    IEnumerator HideSegment(GameObject seg)
    {
        seg.transform.localScale = Vector3.one;
        // The colour is read once, so only alpha changes while the other channels keep their
        // starting values; the segment is deactivated once the fade loop ends.
        Color color = seg.GetComponent<tk2dSprite>().color; 
	    float alfaFrom = seg.GetComponent<tk2dSprite>().color.a;
        
	    float t = 0f;
	
	    while(t <= 1.0f)
	    {
		  t += Time.smoothDeltaTime/fadeDuration;
		  color.a = Mathf.Lerp (alfaFrom, 0f, t);
		  seg.GetComponent<tk2dSprite>().color = color;
		  yield return null;
	    }

	    seg.SetActive(false);
    }
}
