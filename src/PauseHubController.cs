/*
 * Backs the pause panel. On start it shows the level name and elapsed time and sets the sound
 * toggle from the stored "fxMute" preference. Its button handlers play a click, then publish
 * scene, status bar, sound, store or leaderboard events, or raise OnClosePause.
 */
using UnityEngine;

using UnityEngine.UI;

public class PauseHubController : MonoBehaviour {

	public tk2dUIToggleButton fx;

	public Text levelNameText;
	public Text timeText;

	/// <summary>
	/// Raised by OnPauseOff with the panel's own GameObject, so the subscriber knows which panel to
	/// close.
	/// </summary>
	public event System.Action<GameObject> OnClosePause;

	private void Awake() {
		
		if (fx == null) {
			
			ELNETROLog.ShowMessage(MESSAGE_TYPE.MT_ERROR, "Не заданы параметры скрипта PauseHubController.");
			
			return;
		}
	}

	private void Start() {
		
		ELNETROUserDefaults standardUserDefaults = ELNETROUserDefaults.standardUserDefaults;

		levelNameText.text = ELNETROScenario.Instance.LvlParams.LevelName;
		// The timer is shown with two digits on each side of the point, e.g. 5.678 becomes
		// "05.68".
		timeText.text = string.Format("{0:00.00}", GameTimer.Value);
		
		if (standardUserDefaults.objectForKey("fxMute") != null) {
			// The preference stores mute, which is the inverse of the toggle's on state.
			fx.IsOn = !((bool)standardUserDefaults.objectForKey("fxMute"));
		} else {
			// On the first run, sound defaults to on, and that choice is saved at once so later
			// reads find a value.
			fx.IsOn = true;
			standardUserDefaults.setObjectForKey("fxMute", !fx.IsOn);
			standardUserDefaults.synchronize();
		}

		// The audio side is told the state on every open, not only when it changes.
		SoundsEventsPull.Instance.PublishMuteSound(!fx.IsOn);
	}
	
	public void OnFxMute() {
		ELNETROUserDefaults standardUserDefaults = ELNETROUserDefaults.standardUserDefaults;

		// This runs after the toggle has changed, so it stores and publishes the new state.
		standardUserDefaults.setObjectForKey("fxMute", !fx.IsOn);
		standardUserDefaults.synchronize();
		
		SoundsEventsPull.Instance.PublishMuteSound(!fx.IsOn);
	}
	
	public void OnRestart() {

		SoundsEventsPull.Instance.PublishPlaySound(SOUNDS_LIST.SL_BUTTON_CLICK);
		EventsPull.Instance.PublishFadeScene(SCENES_LIST.SL_GAME_SCENE, 0f);
		StatusbarEventsPull.Instance.PublishShowStatusbar(false);
		// Cleared so the reloaded game scene skips its start message.
		DefineValues.needShowStartMessage = false;
	}

	public void OnLevelChoice() {

		SoundsEventsPull.Instance.PublishPlaySound(SOUNDS_LIST.SL_BUTTON_CLICK);
		EventsPull.Instance.PublishFadeScene(SCENES_LIST.SL_LEVELS_SCENE, 0f);
		StatusbarEventsPull.Instance.PublishShowStatusbar(false);
		SocialEventsPull.Instance.PublishNeedSocialSynchronize(null);

	}
	
	public void OnPauseOff() {
		
		SoundsEventsPull.Instance.PublishPlaySound(SOUNDS_LIST.SL_BUTTON_CLICK);
		
		if (OnClosePause != null) {
			OnClosePause(gameObject);
		}
	}

	public void OnShowInApp() {

		SoundsEventsPull.Instance.PublishPlaySound(SOUNDS_LIST.SL_BUTTON_CLICK);
		FBConnectEventsPull.Instance.PublishShowEnergyStore();
	}

	public void OnShowLeaderboard() {
		
		FBConnectEventsPull.Instance.PublishShowLeaderboard();
	}

	public void OnInfo() {

	}


}
