using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scrolls the ScrollRect on this object so that an item of its content stands in the middle of the view: at once
/// with Snap, else over AnimTime, after which the target run goes on to play.
/// </summary>
public class ScrollRectEnsureVisible : MonoBehaviour
{
	public bool Snap { get; set; }
	public float AnimTime { get; set; }

	private ScrollRect _scrollRect;

	void Awake()
	{
		_scrollRect = GetComponent<ScrollRect>();
	}

	public void CenterOnItem(RectTransform target)
	{
		RectTransform content = _scrollRect.content;
		RectTransform view = transform as RectTransform;
		Vector3 goal = content.position + (view.position - target.position);
		goal.x = Clamp(goal.x, view.position.x, content.rect.width * content.lossyScale.x, view.rect.width * view.lossyScale.x);
		goal.y = Clamp(goal.y, view.position.y, content.rect.height * content.lossyScale.y, view.rect.height * view.lossyScale.y);
		StopAllCoroutines();
		if (Snap || AnimTime <= 0)
			MoveContent(goal);
		else
			StartCoroutine(Animate(content.position, goal));
	}

	// The content may move only as far as its edges stay outside the view.
	private float Clamp(float v, float centre, float contentSize, float viewSize)
	{
		float range = Mathf.Abs(contentSize - viewSize) / 2;
		return Mathf.Clamp(v, centre - range, centre + range);
	}

	private IEnumerator Animate(Vector3 from, Vector3 goal)
	{
		for (float t = 0; t < AnimTime; t += Time.deltaTime)
		{
			MoveContent(Vector3.Lerp(from, goal, t / AnimTime));
			yield return null;
		}
		MoveContent(goal);
		// Nobody waits to play: give back the input that the target run took.
		if (!LevelsSettingsEventsPull.Instance.PublishTargetPlay() && DefineValues.currentEventSystem != null)
			DefineValues.currentEventSystem.enabled = true;
	}

	private void MoveContent(Vector3 position)
	{
		RectTransform content = _scrollRect.content;
		RectTransform view = transform as RectTransform;
		content.position = position;
		float range = (content.rect.height * content.lossyScale.y - view.rect.height * view.lossyScale.y) / 2;
		if (range > 0)
			_scrollRect.verticalNormalizedPosition = Mathf.Clamp01(0.5f - (position.y - view.position.y) / (2 * range));
	}
}
