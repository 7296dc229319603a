// Scene 4, rate the game: the camera, the fader and a panel of four buttons whose labels are named by
// their localization keys.
using UnityEngine;

public static partial class Scenes
{
	public static void Scene4()
	{
		MainCamera();
		Fader();
		GameObject scene = Obj("LikeApp");
		scene.Add<LikeAppSceneController>();
		GameObject panel = UI("RatePanel", scene, 600, 800);
		Label(panel, "LikeApp_Text", "Do you like the game? Rate it!");
		string[,] buttons = { { "Rate", "OnRateApp", "LikeApp_Rate", "Rate" }, { "Later", "OnRemindLater", "LikeApp_Later", "Later" },
			{ "NoThanks", "OnCancelRateApp", "LikeApp_Cancel", "No, thanks" }, { "Feedback", "OnSendFeedBack", "LikeApp_Feedback", "Feedback" } };
		for (int i = 0; i < buttons.GetLength(0); i++)
		{
			GameObject button = Button(panel, buttons[i, 0], scene, buttons[i, 1]).gameObject;
			button.transform.localPosition = new Vector3(0, 100 - i * 120, 0);
			Label(button, buttons[i, 2], buttons[i, 3]);
		}
		panel.Add<ChangeLocalizationText>();
	}
}
