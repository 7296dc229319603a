using UnityEngine;

/// <summary>
/// The story shown before the first level. A tap, or the end of the story animation, fades to the
/// scene that DefineValues.lastScene names.
/// </summary>
public class StorySceneController : MonoBehaviour
{
	void Awake()
	{
		EventsPull.Instance.SubscibeFadeSceneFinish(OnFadeSceneFinish);
	}

	void Update()
	{
		if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Ended)
		{
			OnStoryEnded();
		}
	}

	// Also the animation event at the end of the story clip. The fade freezes touches, so it runs once.
	public void OnStoryEnded()
	{
		if (CameraParams.TouchFreeze)
		{
			return;
		}
		EventsPull.Instance.PublishFadeScene(DefineValues.lastScene, 0f);
	}

	private void OnFadeSceneFinish(SCENES_LIST sceneIndex)
	{
		Application.LoadLevel((int)sceneIndex);
	}
}
