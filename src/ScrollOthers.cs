/*
 * Moves two transforms vertically in step with a ScrollRect's vertical position, giving a far and
 * a close parallax layer.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollOthers : MonoBehaviour
{
	// The target (in case the scrollrect should immitate something)
	private ScrollRectEnsureVisible _centerScript;

	public float rateFar = 0.01f;
	public float rateClose = 0.05f;
	public Transform targetTransformFar;
	public Transform targetTransformClose;

	private float y;
	
	// Scrollrect component
	private ScrollRect _mScrollRect;
	
	// Reference to this objects ScrollRect Transform
	private RectTransform _mScrollTransform;


	void Awake()
	{
		_mScrollRect = GetComponent<ScrollRect>();
		// The ScrollRect's own rect gives the visible height, which is subtracted from the content
		// height below.
		_mScrollTransform = _mScrollRect.transform as RectTransform;
	}

	public void ScrollParallax()
	{
		Vector3 newPos = targetTransformFar.position;

		// Scrollable height times normalized position times rate, negated. Content of 3000 and a
		// view of 1000 at the top (1) give -20 far and -100 close; at the bottom (0) both are 0.
		// Only world y is set.
		y = -(_mScrollRect.content.rect.size.y - _mScrollTransform.rect.size.y ) * _mScrollRect.verticalNormalizedPosition * rateFar;
		newPos.y = y;
		targetTransformFar.position = newPos;

		newPos = targetTransformClose.position;
		y = -(_mScrollRect.content.rect.size.y - _mScrollTransform.rect.size.y ) * _mScrollRect.verticalNormalizedPosition * rateClose;
		newPos.y = y;
		targetTransformClose.position = newPos;

	}
}
