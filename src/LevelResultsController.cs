/*
 * Runs the level-results popup. It shows the level's name, comment and earned stars, and tints the
 * satellite sprites and highlight particles from the planet's material colour. The connect, sync,
 * play and back flows move step by step through a PopupContentController. Buttons and social
 * results call CloseSubPopup with a STEP_TYPE; OnSubCloseContext then opens the next text or table
 * popup or leaves the view. When a step's popup is shown, OnSubShowContext starts its work, such
 * as login or sync, and that work's result closes it with the next step. CameraParams.TouchFreeze
 * is set while a step runs and cleared when a result arrives or the popup is revealed.
 */
using System;
using System.Collections;
using UnityEngine;
using Tacticsoft;
using Prime31;

public class LevelResultsController : MonoBehaviour {
	
	[SerializeField] public UnityEngine.UI.Text numberLabel;
	[SerializeField] public GameObject sat1;
	[SerializeField] public GameObject sat2;
	[SerializeField] public GameObject sat3;
	[SerializeField] public GameObject sphere;
	
	[SerializeField] public GameObject[] satellites;
	[SerializeField] public ParticleSystem[] hilightParticleSystems;
	
	[SerializeField] public UnityEngine.UI.Text levelRealNameText;
	[SerializeField] public UnityEngine.UI.Text levelCommentText;
	
	public event Action<GameObject, bool, string> OnCloseLevelResults;
	
	[SerializeField] public GameObject popupHub;
	[SerializeField] public GameObject varWin;
	[SerializeField] public GameObject varChoice;
	
	private void Awake() {
		// If any of these references is missing, it logs an error and subscribes to nothing, so no
		// popup steps or social events are handled afterwards.
		if (levelRealNameText == null || levelCommentText == null || popupHub == null || varWin == null || varChoice == null) {
			ELNETROLog.ShowMessage(MESSAGE_TYPE.MT_ERROR, "Не заданы параметры скрипта LevelResultsController.");
			return;
		}
		LevelsSettingsEventsPull.Instance.SubscibeUpdateOneLevel(SetLevelParams); // обновление изображения уровня
		// These two handlers form the step loop: steps passed to CloseSubPopup and ShowPopup come
		// back through them.
		popupHub.GetComponent<PopupContentController>().OnShowContext += OnSubShowContext;
		popupHub.GetComponent<PopupContentController>().OnCloseContext += OnSubCloseContext;
		
		FBConnectEventsPull.Instance.SubscribeFBConnect(OnNeedFBConnect);
		FBConnectEventsPull.Instance.SubscibeSynchronize(OnNeedSynchronize);
	}
	
	private void Start() {
		SetLevelParams();
		// Touch stays frozen until ShowPopupAnimation releases it.
		CameraParams.TouchFreeze = true;
	}
	
	/// <summary>
	/// The display is rebuilt from scratch: all three satellites are hidden first and then
	/// re-enabled by star count. A repeat call after the stars change therefore leaves no stale
	/// satellite showing.
	/// </summary>
	public void SetLevelParams() {
		sat1.SetActive(false);
		sat2.SetActive(false);
		sat3.SetActive(false);
		
		levelRealNameText.text = ELNETROLocalizationManager.sharedManager.localizedStringForKey(ELNETROScenario.Instance.LvlParams.LevelRealName);
		levelCommentText.text = ELNETROLocalizationManager.sharedManager.localizedStringForKey(ELNETROScenario.Instance.LvlParams.LevelComment);
		STAR_STATE starsCount = ELNETROScenario.Instance.UserParams.StarsCount;
		numberLabel.text   = ELNETROScenario.Instance.LvlParams.LevelName;
		// Relies on the enum's integer value: 1 or more shows the first satellite and 2 or more
		// the second. The third needs exactly SS_THREE_STARS.
		if ((int)starsCount >= 1) {
			sat1.SetActive(true);
		}
		if ((int)starsCount >= 2) {
			sat2.SetActive(true);
		}
		if (starsCount == STAR_STATE.SS_THREE_STARS) {
			sat3.SetActive(true);
		}
		
		bool isBossLevel = ELNETROScenario.Instance.LvlParams.BossLevel;
		// Non-boss levels publish planet type 8 and boss levels publish 9.
		int planetType = (!isBossLevel)? 8 : 9;
		EventsPull.Instance.PublishChangePlanetType(isBossLevel, planetType);
		
		Renderer rend = this.sphere.GetComponent<Renderer>();
		Color originColor = rend.material.color;
		// A brightened copy of the colour: each channel gains 0.5, so (0.2, 0.4, 0.6) becomes
		// (0.7, 0.9, 1.1). Nothing here clamps values above 1.
		Color reflectorColor = rend.material.color;
		reflectorColor.r += 0.5f;
		reflectorColor.g += 0.5f;
		reflectorColor.b += 0.5f;
		
		// The satellite sprites take the unmodified material colour; only the particles get the
		// brightened one.
		foreach(GameObject satellite in satellites) {
			tk2dSprite sprite = satellite.GetComponent<tk2dSprite>();
			sprite.color = originColor;
		}
		
		foreach(ParticleSystem particleSystem in hilightParticleSystems) {
			particleSystem.startColor = reflectorColor;
		}
	}
	
	// ---------------------------------------------------------
	
	private void OnNeedFBConnect(bool connect) {
		CameraParams.TouchFreeze = true;
		// On connect, the result handler is subscribed before the sub-popup closes with
		// ST_CONNECTING. It is therefore in place before OnSubShowContext publishes the login
		// click.
		if (connect) {
			SocialEventsPull.Instance.SubscibeSocialConnectResult(OnSocialConnectResult);
			popupHub.GetComponent<PopupContentController>().CloseSubPopup(STEP_TYPE.ST_CONNECTING);
		} else {
			// On disconnect, the callback refreshes the status bar and closes with ST_OK, which
			// shows the results again.
			ELNETROSocial.Instance.LogOut((result) => {
				StatusbarEventsPull.Instance.PublishUpdateContent();
				popupHub.GetComponent<PopupContentController>().CloseSubPopup(STEP_TYPE.ST_OK);
				CameraParams.TouchFreeze = false;
			});
		}
	}
	
	private void OnNeedSynchronize() {
		CameraParams.TouchFreeze = true;
		popupHub.GetComponent<PopupContentController>().CloseSubPopup(STEP_TYPE.ST_SYNCHRONIZATION);
	}
	
	// ---------------------------------------------------------
	
	private void ConnectFBPressed() {
		// A logged-in player gets the invite dialog. Otherwise the flow shows the not-connected
		// text, which closes itself with ST_FINISH.
		if (ELNETROSocial.Instance.IsFBLogged()) {
			FacebookCombo.showAppInviteDialog("https://fb.me/APP_LINK_ID", null);
		} else {
			CameraParams.TouchFreeze = true;
			popupHub.GetComponent<PopupContentController>().CloseSubPopup(STEP_TYPE.ST_NOT_FB_CONNECTION);
		}
	}
	
 	private void PlayButtonPressed() {
		CameraParams.TouchFreeze = true;
		SoundsEventsPull.Instance.PublishPlaySound(SOUNDS_LIST.SL_BUTTON_CLICK);
		popupHub.GetComponent<PopupContentController>().CloseSubPopup(STEP_TYPE.ST_PLAY);
	}
	
 	private void BackButtonPressed() {
		CameraParams.TouchFreeze = true;
		SoundsEventsPull.Instance.PublishPlaySound(SOUNDS_LIST.SL_BUTTON_CLICK);
		popupHub.GetComponent<PopupContentController>().CloseSubPopup(STEP_TYPE.ST_FINISH_WITH_CLOSE);
	}
	
 	/// <summary>
 	/// Clears the touch freeze set in Start, then fills the popup with results.
 	/// </summary>
 	private void ShowPopupAnimation() {
		CameraParams.TouchFreeze = false;
		
		ShowResults();
		
		StatusbarEventsPull.Instance.PublishShowStatusbar(true);
	}
	
   	/// <summary>
   	/// A logged-in player first gets friends' results for the current level, and a null list falls
   	/// back to local results. The status bar content is refreshed either way.
   	/// </summary>
   	private void ShowResults() {
		if (ELNETROSocial.Instance.IsFBLogged()) {
			ArrayList facebookResults = ELNETROSocial.Instance.GetFriendsResultByLabelNum(ELNETROScenario.Instance.CurrentLevel);
			
			if (facebookResults != null) {
				popupHub.GetComponent<PopupContentController>().ShowPopup(POPUP_CONTENT_TYPE.PCT_TABLE, facebookResults, STEP_TYPE.ST_SHOW_LOCAL_RESULTS, 0f);
			} else {
				ShowLocalResults();
			}
		} else {
			ShowLocalResults();
		}
		StatusbarEventsPull.Instance.PublishUpdateContent();
	}
	
	/// <summary>
	/// Without local statistics, only the stored high score is shown under the localized heading.
	/// </summary>
	private void ShowLocalResults() {
		ArrayList localResults = ELNETROUsersStatistic.sharedManager.getUsersStatByCurrentLevel();
		if (localResults != null) {
			popupHub.GetComponent<PopupContentController>().ShowPopup(POPUP_CONTENT_TYPE.PCT_TABLE, localResults, STEP_TYPE.ST_SHOW_LOCAL_RESULTS, 0f);
		} else {
			Hashtable res = new Hashtable();
			res.Add("HeadText", ELNETROLocalizationManager.sharedManager.localizedStringForKey("HiScoreText"));
			res.Add("Result", ELNETROScenario.Instance.UserParams.HiScore);
			popupHub.GetComponent<PopupContentController>().ShowPopup(POPUP_CONTENT_TYPE.PCT_USER_RESULTS, res, STEP_TYPE.ST_SHOW_LOCAL_RESULTS, 0f);
		}
	}
	
	// ---------------------------------------------------------
	
	public bool isWinScene {
		// Write-only: true shows the win variant and false the choice variant, so exactly one of
		// them is active.
		set {
			varWin.SetActive(value);
			varChoice.SetActive(!value);
		}
	}
	
	/// <summary>
	/// Called with the step whose sub-popup just closed; each branch opens that step's popup or
	/// acts on it.
	/// </summary>
	private void OnSubCloseContext(STEP_TYPE sType) {
		// ST_CONNECTING is the step after the connect request closes; it shows the connecting text,
		// which in turn starts the login in OnSubShowContext.
		if (sType == STEP_TYPE.ST_CONNECTING) {
			popupHub.GetComponent<PopupContentController>().ShowPopup(POPUP_CONTENT_TYPE.PCT_TEXT, ELNETROLocalizationManager.sharedManager.localizedStringForKey("Connecting"), STEP_TYPE.ST_CONNECTING, 0f);
		} else if (sType == STEP_TYPE.ST_ERROR) {
			popupHub.GetComponent<PopupContentController>().ShowPopup(POPUP_CONTENT_TYPE.PCT_TEXT, ELNETROLocalizationManager.sharedManager.localizedStringForKey("ErrorConnect"), STEP_TYPE.ST_ERROR, 2.0f);
		} else if (sType == STEP_TYPE.ST_NOT_INTERNET) {
			popupHub.GetComponent<PopupContentController>().ShowPopup(POPUP_CONTENT_TYPE.PCT_TEXT, ELNETROLocalizationManager.sharedManager.localizedStringForKey("NoInternetConnection"), STEP_TYPE.ST_NOT_INTERNET, 2.0f);
		} else if (sType == STEP_TYPE.ST_SYNCHRONIZATION) {
			popupHub.GetComponent<PopupContentController>().ShowPopup(POPUP_CONTENT_TYPE.PCT_TEXT, ELNETROLocalizationManager.sharedManager.localizedStringForKey("Synchronization"), STEP_TYPE.ST_SYNCHRONIZATION, 2.0f);
		} else if (sType == STEP_TYPE.ST_NOT_FB_CONNECTION) {
			popupHub.GetComponent<PopupContentController>().ShowPopup(POPUP_CONTENT_TYPE.PCT_TEXT, ELNETROLocalizationManager.sharedManager.localizedStringForKey("NoConnectToFB"), STEP_TYPE.ST_NOT_FB_CONNECTION, 2.0f);
		} else if (sType == STEP_TYPE.ST_OK || sType == STEP_TYPE.ST_FINISH) {
			ShowResults();
		} else if (sType == STEP_TYPE.ST_FINISH_WITH_CLOSE) {
			if (OnCloseLevelResults != null) {
				OnCloseLevelResults(gameObject, false, null);
			}
		} else if (sType == STEP_TYPE.ST_PLAY) {
			// Resets shared game setup before leaving: the targets are cleared, the start message
			// is turned on and ads are turned off.
			DefineValues.targets.Clear();
			DefineValues.needShowStartMessage = true;
			DefineValues.needShowAds = false;
			// Level 0 goes to the story scene first, and the game scene is recorded as lastScene.
			if (ELNETROScenario.Instance.CurrentLevel == 0) {
				DefineValues.lastScene = SCENES_LIST.SL_GAME_SCENE;
				EventsPull.Instance.PublishFadeScene(SCENES_LIST.SL_STORY_SCENE, 0f);
			} else {
				// Both refills are tried before the test, since each result is stored first. If
				// either succeeds, the player goes to the booster-unlock scene.
				bool refillBomb = ELNETROScenario.Instance.tryRefillBoosterBomb(false);
				bool refillSlower = ELNETROScenario.Instance.tryRefillBoosterSlower(false);
				if (refillBomb || refillSlower) {
					EventsPull.Instance.PublishFadeScene(SCENES_LIST.SL_UNBLOCK_BOOSTER, 0f);
				} else {
					EventsPull.Instance.PublishFadeScene(SCENES_LIST.SL_GAME_SCENE, 0f);
				}
			}
			StatusbarEventsPull.Instance.PublishShowStatusbar(false);
		}
	}
	
	/// <summary>
	/// Called with the step whose popup has just been shown. ST_CONNECTING starts the Facebook
	/// login, whose result arrives in OnSocialConnectResult.
	/// </summary>
	private void OnSubShowContext(STEP_TYPE sType) {
		if (sType == STEP_TYPE.ST_CONNECTING) {
			SocialEventsPull.Instance.PublishFacebookLoginButtonClick();
		} else if (sType == STEP_TYPE.ST_SYNCHRONIZATION) {
			// The sync callback releases touch and maps its result to the next step. Error and
			// no-internet results close with their own steps; anything else closes with ST_FINISH,
			// which shows the results.
			SocialEventsPull.Instance.PublishNeedSocialSynchronize((result) => {
				CameraParams.TouchFreeze = false;
				if (result == SYNC_DATA_RESULT.SDR_ERROR) {
					popupHub.GetComponent<PopupContentController>().CloseSubPopup(STEP_TYPE.ST_SYNCHRONIZATION_ERROR);
				} else if (result == SYNC_DATA_RESULT.SDR_NO_INTERNET) {
					popupHub.GetComponent<PopupContentController>().CloseSubPopup(STEP_TYPE.ST_NOT_INTERNET);
				} else {
					popupHub.GetComponent<PopupContentController>().CloseSubPopup(STEP_TYPE.ST_FINISH);
				}
			});
		} else if (sType == STEP_TYPE.ST_SHOW_LOCAL_RESULTS) {
		} else if (sType == STEP_TYPE.ST_NOT_FB_CONNECTION) {
			CameraParams.TouchFreeze = false;
			popupHub.GetComponent<PopupContentController>().CloseSubPopup(STEP_TYPE.ST_FINISH);
		}  else {
			// Any other shown step closes at once with ST_FINISH. ST_SHOW_LOCAL_RESULTS, the empty
			// branch above, is the only step left open.
			popupHub.GetComponent<PopupContentController>().CloseSubPopup(STEP_TYPE.ST_FINISH);
		}
	}
	
	private void OnSocialConnectResult(CONNECT_RESULT_TYPE result, bool newProfile) {
		// The handler unsubscribes first, so it runs once per attempt; OnNeedFBConnect subscribes
		// again for the next one.
		SocialEventsPull.Instance.UnSubscibeSocialConnectResult();
		// A new profile closes the whole results view and keeps touch frozen. Otherwise touch is
		// released and the result picks the next step; a result not listed leaves the popup as it
		// is.
		if (newProfile) {
			popupHub.GetComponent<PopupContentController>().CloseSubPopup(STEP_TYPE.ST_FINISH_WITH_CLOSE);
		} else {
			CameraParams.TouchFreeze = false;
			if (result == CONNECT_RESULT_TYPE.CRT_ERROR) {
				popupHub.GetComponent<PopupContentController>().CloseSubPopup(STEP_TYPE.ST_ERROR);
			} else if (result == CONNECT_RESULT_TYPE.CRT_NOT_INTERNET_CONNECTION) {
				popupHub.GetComponent<PopupContentController>().CloseSubPopup(STEP_TYPE.ST_NOT_INTERNET);
			} else if (result == CONNECT_RESULT_TYPE.CRT_OK) {
				popupHub.GetComponent<PopupContentController>().CloseSubPopup(STEP_TYPE.ST_OK);
			}
		}
	}
}
