using UnityEngine;

/// <summary>
/// Asks for a rating after a win. Each button answers through ELNETROLikeMyApp and then fades to
/// the level map, which still holds DefineValues.targets.
/// </summary>
public class LikeAppSceneController : MonoBehaviour
{
	void Awake()
	{
		EventsPull.Instance.SubscibeFadeSceneFinish(OnFadeSceneFinish);
	}

	public void OnRateApp()
	{
		ELNETROLikeMyApp.Instance.RateApp();
		ToLevels();
	}

	public void OnRemindLater()
	{
		ELNETROLikeMyApp.Instance.RemindLater();
		ToLevels();
	}

	public void OnCancelRateApp()
	{
		ELNETROLikeMyApp.Instance.CancelRateApp();
		ToLevels();
	}

	public void OnSendFeedBack()
	{
		ELNETROLikeMyApp.Instance.SendFeedBack();
		ToLevels();
	}

	private void ToLevels()
	{
		EventsPull.Instance.PublishFadeScene(SCENES_LIST.SL_LEVELS_SCENE, 0f);
	}

	private void OnFadeSceneFinish(SCENES_LIST sceneIndex)
	{
		Application.LoadLevel((int)sceneIndex);
	}
}
