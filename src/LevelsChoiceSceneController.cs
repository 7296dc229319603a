/*
 * Drives the level-selection scene. It restores the sound toggle, replays a pending target
 * animation, may prompt a social login, and opens leaderboard, info, level-results and purchase
 * hubs as prefab instances that fade in and out through EventsPull. Each hub's close handler fades
 * it out with the name of an optional next hub, and OnFadeSubSceneFinish then destroys it and
 * opens that next hub if it is "leaderboardHub" or "inAppPurchasesHub"; this is how a hub is
 * swapped or reloaded. A single universalPopupHub carries the connect, sync, error and quit
 * messages. The step passed to ShowPopup comes back through OnShowUniversalPopupHub, and the step
 * passed to ClosePopup is the one OnCloseUniversalPopupHub branches on. CameraParams.TouchFreeze
 * is raised while popups run, and it gates the Escape handling in Update.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;


public class LevelsChoiceSceneController : MonoBehaviour {

	/// <summary>
	/// The toggle shows sound effects as on, while user defaults store the inverse under "fxMute".
	/// </summary>
	public tk2dUIToggleButton fx;
	public GameObject levelResultsHubPref;
	public GameObject leaderboardHubPref;
	public GameObject universalPopupHubPref;
	public GameObject levelsScene;
	public GameObject inAppPurchasesHubPref;
	public GameObject infoHubPref;
	public EventSystem currEventSystem;
	/// <summary>
	/// Each hub field holds the live instance, or compares equal to null once Unity has destroyed
	/// it, and every "is this hub open" check below relies on that.
	/// </summary>
	private GameObject levelsResultsHub;
	private GameObject leaderboardHub;
	private GameObject universalPopupHub;
	private GameObject inAppPurchasesHub;
	private GameObject infoHub;

	void Awake() {
		LevelsSettingsEventsPull.Destroy ();
		// If any reference is unassigned, the method logs and returns before subscribing, so the
		// scene then reacts to none of the events below.
		if (fx == null || levelResultsHubPref == null || levelsScene == null || infoHubPref == null || leaderboardHubPref == null || universalPopupHubPref == null || currEventSystem == null || inAppPurchasesHubPref == null) {
				ELNETROLog.ShowMessage (MESSAGE_TYPE.MT_ERROR, "Не заданы параметры скрипта LevelsChoiceSceneController.");
				return;
		}
		//-------------------eventsSubscribe----------------------------
		EventsPull.Instance.SubscibeLevelChoice (OnLevelChoice);
		// The two SubscibeFadeSceneFinish calls register handlers with different signatures: one
		// loads a whole scene by index, the other finishes a hub fade.
		EventsPull.Instance.SubscibeFadeSceneFinish (OnFadeSceneFinish);
		EventsPull.Instance.SubscibeFadeSceneFinish (OnFadeSubSceneFinish); 
		SoundsEventsPull.Instance.PublishMusicVolume (1f);
		FBConnectEventsPull.Instance.SubscribeFBConnect (OnNeedFBConnect);
		FBConnectEventsPull.Instance.SubscibeSynchronize (OnNeedSynchronize); 
		FBConnectEventsPull.Instance.SubscibeShowEnergyStore (OnShowInAppHub);
		// Shared so that ToTargetScript can switch UI input off through DefineValues.
		DefineValues.currentEventSystem = currEventSystem;
	}

	void Start() {
		ELNETROUsersStatistic.sharedManager.Initialize ();
		ELNETROUserDefaults userDefaults = ELNETROUserDefaults.standardUserDefaults;
		// set the toggle based on value stored in UserDefaults
		if (userDefaults.objectForKey ("fxMute") != null)
			fx.IsOn = !((bool)userDefaults.objectForKey ("fxMute"));
		else {
			// On first run no value is stored, so effects default to on and false is saved as the
			// mute flag.
			fx.IsOn = true;
			userDefaults.setObjectForKey ("fxMute", !fx.IsOn);
			userDefaults.synchronize ();
		}

		//-------------анализ возврата с экрана победы------------------
		Targets targets = new Targets (-1, ELNETROScenario.Instance.CurrentLevel, 0f, true);
		EventsPull.Instance.PublishTargetAnimationPosition (targets);
		float delay = 1f;
		// When DefineValues.targets holds a pending move, that move is animated and the login
		// prompt waits 3 s instead of 1 s, so the prompt appears after the 1.5 s pause in
		// ToTargetScript.
		if (!DefineValues.targets.isClear()) {
			delay = 3f;
			StartCoroutine (ToTargetScript ());
		}

		//------------анализ наличия FB аккаунта-------------
		if(ELNETROScenario.Instance.tryConnectToFb()) {
			// TouchFreeze stays raised from here until the prompt's ST_NEED_CONNECT_TO_FB step
			// reaches OnShowUniversalPopupHub, which releases it.
			StartCoroutine (TryToConnectFB(delay)); 
		}
		else {
			SocialEventsPull.Instance.PublishGetGift(0.5f);
		}
		//--------------------------------
		EventsPull.Instance.PublishUniversal(2);
	}
	private IEnumerator TryToConnectFB(float delay) {
		// Input is frozen before the wait, so no tap can land between the delay and the popup.
		CameraParams.TouchFreeze = true;
		yield return new WaitForSeconds (delay);
		ShowSimpleMessage ("TryToConnectFB", new UP_BUTTON_TYPE[]{ UP_BUTTON_TYPE.UP_CLOSE, UP_BUTTON_TYPE.UP_LOG_IN });
	}
	private IEnumerator ToTargetScript() {
		if (DefineValues.currentEventSystem != null) {
			// UI event handling is switched off while the target animation plays.
			DefineValues.currentEventSystem.enabled = false;
		}
		// The current level moves to the target's finish before the animation, so later level
		// choices start from there.
		ELNETROScenario.Instance.CurrentLevel = DefineValues.targets.TargetFinish;
		yield return new WaitForSeconds (1.5f);
		SoundsEventsPull.Instance.PublishPlaySound (SOUNDS_LIST.SL_PROGRESSION_SHORT);
		EventsPull.Instance.PublishTargetAnimationPosition (DefineValues.targets);
	}

	//---------------
	public void OnFxMute() {
		ELNETROUserDefaults userDefaults = ELNETROUserDefaults.standardUserDefaults;
		// The stored flag is the inverse of the toggle: toggle on saves false.
		userDefaults.setObjectForKey ("fxMute", !fx.IsOn);
		userDefaults.synchronize ();
		SoundsEventsPull.Instance.PublishMuteSound (!fx.IsOn);
	}
	//--------------------------------------
	private void OnLevelChoice(int lvlNum) {
		SoundsEventsPull.Instance.PublishPlaySound (SOUNDS_LIST.SL_BUTTON_CLICK);
		int oldLvl = ELNETROScenario.Instance.CurrentLevel;
		ELNETROScenario.Instance.CurrentLevel = lvlNum;
		// Only a real change refreshes the level buttons. For example, moving from level 3 to 5
		// publishes updates for 3 and then 5, while choosing 5 again publishes none.
		if (oldLvl != lvlNum) {
			LevelsSettingsEventsPull.Instance.PublishUpdateLevels (oldLvl);
			LevelsSettingsEventsPull.Instance.PublishUpdateLevels (lvlNum);
		}
		// The results hub opens on every call, even when the same level is chosen again.
		levelsResultsHub = Instantiate (levelResultsHubPref);
		levelsResultsHub.name = "levelResultsHub";
		if (levelsResultsHub != null) {
			levelsResultsHub.GetComponent<LevelResultsController> ().OnCloseLevelResults += OnCloseLevelResults;
			StatusbarEventsPull.Instance.PublishShowStatusbar (false);
			EventsPull.Instance.PublishFadeScene (levelsResultsHub, false, true, null); //скрываем сцену!!!
		}
	}
	public void OnInfo() {
	}
	//---------------------------------------
	public void OnTarget() {
		// The handler is subscribed before the animation so that the TargetPlay event can start
		// the level. OnTargetPlay unsubscribes, so a single event starts the level once.
		LevelsSettingsEventsPull.Instance.SubscibeTargetPlay (OnTargetPlay);
		SoundsEventsPull.Instance.PublishPlaySound (SOUNDS_LIST.SL_BUTTON_CLICK);
		// The target runs from the current level to the last opened level. CurrentLevel jumps to
		// the finish at once, and that is the level StartLevelWithDelay later opens.
		DefineValues.targets = new Targets (ELNETROScenario.Instance.CurrentLevel, ELNETROScenario.Instance.GetLastOpenedLevel(), 1f, false);
		ELNETROScenario.Instance.CurrentLevel = DefineValues.targets.TargetFinish;
		EventsPull.Instance.PublishTargetAnimationPosition (DefineValues.targets);
		SoundsEventsPull.Instance.PublishPlaySound (SOUNDS_LIST.SL_PROGRESSION_SHORT);
	}
	public void OnTargetPlay() {
		LevelsSettingsEventsPull.Instance.UnSubscibeTargetPlay ();
		StartCoroutine (StartLevelWithDelay());
	}
	private IEnumerator StartLevelWithDelay() {
		// After a half-second pause, the results hub opens for the target level.
		yield return new WaitForSeconds (0.5f);
		OnLevelChoice (ELNETROScenario.Instance.CurrentLevel);
	}
	//---------------------------------------------------
	public void OnShowLeaderboard() {
		SoundsEventsPull.Instance.PublishPlaySound (SOUNDS_LIST.SL_BUTTON_CLICK);
		leaderboardHub = Instantiate (leaderboardHubPref);
		leaderboardHub.name = "leaderboardHub";
		// Same opening pattern as the other hubs: hook the close event, hide the status bar, and
		// fade the scene out with no next hub.
		if (leaderboardHub != null) {
			leaderboardHub.GetComponent<LeaderboardController> ().OnCloseLeaderboard += OnCloseLeaderboard;
			StatusbarEventsPull.Instance.PublishShowStatusbar (false);
			EventsPull.Instance.PublishFadeScene (leaderboardHub, false, true, null); //скрываем сцену!!!
		}
	}
	public void OnShowInfo() {
		SoundsEventsPull.Instance.PublishPlaySound (SOUNDS_LIST.SL_BUTTON_CLICK);
		infoHub = Instantiate (infoHubPref);      
		infoHub.name = "infoHub";
		if (infoHub != null) {
			infoHub.GetComponent<InfoController> ().OnCloseInfo += OnCloseInfo;
			StatusbarEventsPull.Instance.PublishShowStatusbar (false);
			EventsPull.Instance.PublishFadeScene (infoHub, false, true, null); //скрываем сцену!!!
		}
	}
	//--------------------------------------------
	//здесь проссходит установка, переустановка и проверка наличия регистрации сетевого профиля игрока.
	//коннект с фес-аккаунтом
	private void OnNeedFBConnect(bool connect) {
		if (connect) {
			// Any earlier popup is destroyed first, so the field always refers to a single popup.
			if (universalPopupHub != null) { //на случай повторного нажатия клавиши входа в FB-аккаунт
				Destroy (universalPopupHub);
			}
			CameraParams.TouchFreeze = true;
			universalPopupHub = Instantiate (universalPopupHubPref);
			universalPopupHub.name = "universalPopupHub";
			if (universalPopupHub != null) {
				universalPopupHub.GetComponent<UniversalPopupController> ().OnShowContext += OnShowUniversalPopupHub;
				universalPopupHub.GetComponent<UniversalPopupController> ().OnCloseContext += OnCloseUniversalPopupHub;
				universalPopupHub.SetActive (true);
				// ST_CONNECTING with no delay: when the popup reports it is shown,
				// OnShowUniversalPopupHub starts the login, and the answer arrives in
				// OnSocialConnectResult.
				universalPopupHub.GetComponent<UniversalPopupController> ().ShowPopup (POPUP_CONTENT_TYPE.PCT_TEXT, ELNETROLocalizationManager.sharedManager.localizedStringForKey ("Connecting"), STEP_TYPE.ST_CONNECTING, 0f);
				SocialEventsPull.Instance.SubscibeSocialConnectResult (OnSocialConnectResult);
			}
		} else {
			CameraParams.TouchFreeze = true;
			// On logout, an open leaderboard is reloaded through subfun after 0.1 s; otherwise
			// input is released and the status bar is refreshed at once.
			ELNETROSocial.Instance.LogOut ((bool result) => {
				if (leaderboardHub != null) {
					// Invoke calls the method by name, so renaming subfun stops this call without
					// any compile error.
					Invoke ("subfun", 0.1f);
				}
				else {
					CameraParams.TouchFreeze = false;
					StatusbarEventsPull.Instance.PublishUpdateContent ();
				}
			});
		}
	}
	private void subfun() {
		StatusbarEventsPull.Instance.PublishShowStatusbar (false);
		// Passing "leaderboardHub" as the next hub makes OnFadeSubSceneFinish build a fresh
		// leaderboard after this one fades, which reloads its data.
		OnCloseLeaderboard (leaderboardHub, "leaderboardHub");
	}
	//коннект с тел-книгой (регистрация в элекии)
	private void OnNeedSynchronize() {
		if (universalPopupHub != null) { //на случай повторного нажатия клавиши входа в FB-аккаунт
			Destroy (universalPopupHub);
		}
		CameraParams.TouchFreeze = true;
		universalPopupHub = Instantiate (universalPopupHubPref);
		universalPopupHub.name = "universalPopupHub";
		if (universalPopupHub != null) {
			universalPopupHub.GetComponent<UniversalPopupController> ().OnShowContext += OnShowUniversalPopupHub;
			universalPopupHub.GetComponent<UniversalPopupController> ().OnCloseContext += OnCloseUniversalPopupHub;
			universalPopupHub.SetActive (true);
			// ST_SYNCHRONIZATION makes OnShowUniversalPopupHub start the sync once the popup
			// appears.
			universalPopupHub.GetComponent<UniversalPopupController> ().ShowPopup (POPUP_CONTENT_TYPE.PCT_TEXT, ELNETROLocalizationManager.sharedManager.localizedStringForKey ("Synchronization"), STEP_TYPE.ST_SYNCHRONIZATION, 0f);
		}
	}
	private void ShowSimpleMessage(string message, UP_BUTTON_TYPE[] buttons) {
		if (universalPopupHub != null) { //на случай повторного нажатия клавиши входа в FB-аккаунт
			Destroy (universalPopupHub);
		}
		CameraParams.TouchFreeze = true;
		universalPopupHub = Instantiate (universalPopupHubPref);
		universalPopupHub.name = "universalPopupHub";
		if (universalPopupHub != null) {
			universalPopupHub.GetComponent<UniversalPopupController> ().OnShowContext += OnShowUniversalPopupHub;
			universalPopupHub.GetComponent<UniversalPopupController> ().OnCloseContext += OnCloseUniversalPopupHub;
			// Only this kind of popup listens for button clicks; the connect and sync popups
			// finish by steps alone.
			universalPopupHub.GetComponent<UniversalPopupController> ().OnButtonClick += OnButtonClick;
			universalPopupHub.SetActive (true);
			universalPopupHub.GetComponent<UniversalPopupController> ().ShowButtons (buttons);
			// message is a localization key. The ST_NEED_CONNECT_TO_FB step makes
			// OnShowUniversalPopupHub release TouchFreeze once the popup is shown, so its buttons
			// can be tapped.
			universalPopupHub.GetComponent<UniversalPopupController> ().ShowPopup (POPUP_CONTENT_TYPE.PCT_TEXT, ELNETROLocalizationManager.sharedManager.localizedStringForKey (message), STEP_TYPE.ST_NEED_CONNECT_TO_FB);
		}
	}
	//-------------------------
	private void OnButtonClick(UP_BUTTON_TYPE buttonType) {
		// Each button closes the popup with a step that has a branch in OnCloseUniversalPopupHub:
		// close and right give ST_OK, energy opens the store, log-in starts a connect, and left
		// quits.
		if (buttonType == UP_BUTTON_TYPE.UP_CLOSE) {
			universalPopupHub.GetComponent<UniversalPopupController> ().ClosePopup (STEP_TYPE.ST_OK);
		} else if (buttonType == UP_BUTTON_TYPE.UP_ENERGY) {
			universalPopupHub.GetComponent<UniversalPopupController> ().ClosePopup (STEP_TYPE.ST_PURCHASE_ENERGY);
		} else if (buttonType == UP_BUTTON_TYPE.UP_LEFT) {
			universalPopupHub.GetComponent<UniversalPopupController> ().HideButtons ();
			universalPopupHub.GetComponent<UniversalPopupController> ().ClosePopup (STEP_TYPE.ST_FINISH_WITH_CLOSE);
		}
		else if (buttonType == UP_BUTTON_TYPE.UP_LOG_IN) {
			universalPopupHub.GetComponent<UniversalPopupController> ().HideButtons ();
			universalPopupHub.GetComponent<UniversalPopupController> ().ClosePopup (STEP_TYPE.ST_NEED_CONNECT_TO_FB);
		}
		else if (buttonType == UP_BUTTON_TYPE.UP_RIGHT) {
			universalPopupHub.GetComponent<UniversalPopupController> ().HideButtons ();
			universalPopupHub.GetComponent<UniversalPopupController> ().ClosePopup (STEP_TYPE.ST_OK);
		}
	}
	private void OnShowInAppHub() {
		// A second request while the store is open is dropped.
		if (inAppPurchasesHub != null) {
			return;
		}
		// Any other open hub is faded out first, with "inAppPurchasesHub" as the next hub.
		// OnFadeSubSceneFinish then republishes the store event, and this method runs again with
		// that hub destroyed, which reaches the last branch.
		if (leaderboardHub != null) {
			OnCloseLeaderboard (leaderboardHub, "inAppPurchasesHub");
		} else if (infoHub != null) {
			OnCloseInfo (infoHub, "inAppPurchasesHub");
		} else if (levelsResultsHub != null) {
			OnCloseLevelResults (levelsResultsHub, false, "inAppPurchasesHub");
		} else {
			CameraParams.TouchFreeze = true;
			inAppPurchasesHub = Instantiate (inAppPurchasesHubPref);
			inAppPurchasesHub.name = "inAppPurchasesHub";
			if (inAppPurchasesHub != null) {
				inAppPurchasesHub.GetComponent<PurchaseHubController> ().OnCloseInAppPurchasesHub += OnCloseInAppPurchases;
				StatusbarEventsPull.Instance.PublishShowStatusbar (false);
				EventsPull.Instance.PublishFadeScene (inAppPurchasesHub, false, true, null); //скрываем сцену!!!
			}
		}
	}
	public void OnShowInApp() {
		SoundsEventsPull.Instance.PublishPlaySound (SOUNDS_LIST.SL_BUTTON_CLICK);
		// The request goes through the event bus, so the store opens by the same route as requests
		// from other publishers.
		FBConnectEventsPull.Instance.PublishShowEnergyStore ();
	}


	private void OnShowUniversalPopupHub(STEP_TYPE sType) {
		if (sType == STEP_TYPE.ST_CONNECTING) { //выполняем коннект фб-профиля
			SocialEventsPull.Instance.PublishFacebookLoginButtonClick();
		}
		else if (sType == STEP_TYPE.ST_SYNCHRONIZATION) {
			// The sync result maps to a closing step: error and no-internet close into their
			// message popups, and any other result counts as success.
			SocialEventsPull.Instance.PublishNeedSocialSynchronize ((SYNC_DATA_RESULT result) => {
				if (result == SYNC_DATA_RESULT.SDR_ERROR) {
					universalPopupHub.GetComponent<UniversalPopupController> ().ClosePopup (STEP_TYPE.ST_SYNCHRONIZATION_ERROR);
				} else if (result == SYNC_DATA_RESULT.SDR_NO_INTERNET) {
					universalPopupHub.GetComponent<UniversalPopupController> ().ClosePopup (STEP_TYPE.ST_NOT_INTERNET);
				} else {
					universalPopupHub.GetComponent<UniversalPopupController> ().ClosePopup (STEP_TYPE.ST_OK);
					if (leaderboardHub != null) {
						// After a successful sync, an open leaderboard is rebuilt so that it shows
						// the synced data.
						Invoke ("subfun", 0.1f);
					}
				}
			});
		}
		else if (sType == STEP_TYPE.ST_NEED_CONNECT_TO_FB || sType == STEP_TYPE.ST_PURCHASE_ENERGY) { //позднее нажатие входа в фб-аккаунт
			// These popups wait for button taps, so only input is released here.
			CameraParams.TouchFreeze = false;
		} else {
			// Any other shown step, such as the error messages shown with a 2 s delay, closes with
			// ST_FINISH. An error text therefore stays up for its delay and then goes away.
			universalPopupHub.GetComponent<UniversalPopupController> ().ClosePopup (STEP_TYPE.ST_FINISH);
		}
	}

	private void OnCloseUniversalPopupHub(STEP_TYPE sType) {
		if (sType == STEP_TYPE.ST_ERROR) { //ошибка в процессе коннекта
			// Error steps reopen the same popup with a message and a 2 s delay; once it is shown,
			// OnShowUniversalPopupHub closes it with ST_FINISH.
			universalPopupHub.GetComponent<UniversalPopupController> ().ShowPopup (POPUP_CONTENT_TYPE.PCT_TEXT, 
				ELNETROLocalizationManager.sharedManager.localizedStringForKey ("ErrorConnect"), STEP_TYPE.ST_ERROR, 2f);
		}
		else if (sType == STEP_TYPE.ST_NOT_INTERNET) { //нет инета
			universalPopupHub.GetComponent<UniversalPopupController> ().ShowPopup (POPUP_CONTENT_TYPE.PCT_TEXT, 
				ELNETROLocalizationManager.sharedManager.localizedStringForKey ("NoInternetConnection"), STEP_TYPE.ST_NOT_INTERNET, 2f);
		} 
		else if (sType == STEP_TYPE.ST_SYNCHRONIZATION_ERROR) {
			universalPopupHub.GetComponent<UniversalPopupController> ().ShowPopup (POPUP_CONTENT_TYPE.PCT_TEXT, 
				ELNETROLocalizationManager.sharedManager.localizedStringForKey ("SynchronizationError"), STEP_TYPE.ST_SYNCHRONIZATION_ERROR, 2f);
		}
		else if (sType == STEP_TYPE.ST_NEED_CONNECT_TO_FB) { //на случай кнопки нового входа из сообщения об открытии нового уровня
			universalPopupHub.GetComponent<UniversalPopupController> ().ShowPopup (POPUP_CONTENT_TYPE.PCT_TEXT, ELNETROLocalizationManager.sharedManager.localizedStringForKey ("Connecting"), STEP_TYPE.ST_CONNECTING, 0f);
			SocialEventsPull.Instance.SubscibeSocialConnectResult (OnSocialConnectResult);
		}
		else if (sType == STEP_TYPE.ST_PURCHASE_ENERGY) {
			FBConnectEventsPull.Instance.PublishShowEnergyStore ();
		}
		else if (sType == STEP_TYPE.ST_OK) {
			// ST_OK refreshes the status bar, all level buttons (via -1) and the purchase data,
			// then destroys the popup and releases input.
			StatusbarEventsPull.Instance.PublishUpdateContent ();
			LevelsSettingsEventsPull.Instance.PublishUpdateLevels (-1);
			Destroy (universalPopupHub);
			CameraParams.TouchFreeze = false;
			PurchaseControllerEventsPull.Instance.PublishUpdateData ();
		}
		else if (sType == STEP_TYPE.ST_FINISH) {
			Destroy (universalPopupHub);
			CameraParams.TouchFreeze = false;
		}
		else if (sType == STEP_TYPE.ST_FINISH_WITH_CLOSE) {
			Destroy (universalPopupHub);
			// TouchFreeze stays raised, and the app quits 0.2 s later through Invoke by name.
			this.Invoke ("ApplicationQuit", 0.2f);
		}
		else if (sType == STEP_TYPE.ST_NOT_AVIALABLE) {
			Destroy (universalPopupHub);
			CameraParams.TouchFreeze = false;
		}
	}

	//----------------------------------------------------
	private void ApplicationQuit() {
		// Only when tryRefillBoosters returns true: the next gift time is stored 24 h ahead as an
		// OLE Automation date, and an Android notification is scheduled 60*60*24 = 86400 s later.
		if (ELNETROScenario.Instance.tryRefillBoosters ()) { //если энергия не полная, ставим уведомление о награде
			ELNETROUserDefaults userDefaults = ELNETROUserDefaults.standardUserDefaults;
			DateTime nextDate = DateTime.Now.AddHours (24);
			userDefaults.setObjectForKey ("nextGiftTime", nextDate.ToOADate ());
			userDefaults.synchronize ();
			string localNoticationMessage= ELNETROLocalizationManager.sharedManager.localizedStringForKey ("GiftForYou");
			int secondsForward = 60 * 60 * 24;
			AndroidNotificationBuilder notification = new AndroidNotificationBuilder (SA_IdFactory.NextId, "Alien Bricks", localNoticationMessage, secondsForward);
			notification.SetVibration (true);
			AndroidNotificationManager.instance.ScheduleLocalNotification (notification);
		}
		// The app quits in either case.
		Application.Quit ();
	}

	//--------------обработка переходов между сценами----------
	private void OnFadeSubSceneFinish(GameObject subScene, bool show, string nextSubScene) { //выводим на авансцену проявившуюся под затемнением сцену стартового вопроса
		// With no next hub, the level scene's visibility is the inverse of show. With a next hub
		// it is left as it is, so the main scene isn't shown between two hubs.
		if (nextSubScene == null) {
			//устанавливаем главную сцену и сразу вызывам проявление
			levelsScene.SetActive (!show);
		}
		if (!show) { //всплывающая сцена полностью показалась: убираем её и переходим к следующей, или к главной сцене
			if (subScene == levelsResultsHub) {
				// When the results hub goes away, the FB connect and sync handlers are registered
				// again.
				FBConnectEventsPull.Instance.SubscribeFBConnect (OnNeedFBConnect);
				FBConnectEventsPull.Instance.SubscibeSynchronize(OnNeedSynchronize); 
			}
			// DestroyImmediate makes the hub field compare equal to null at once, so the next-hub
			// step below and OnShowInAppHub both see the hub as closed.
			DestroyImmediate (subScene);
			subScene = null;
			if (nextSubScene == "inAppPurchasesHub") {
				FBConnectEventsPull.Instance.PublishShowEnergyStore ();
			} else if (nextSubScene == "leaderboardHub") {
				leaderboardHub = Instantiate (leaderboardHubPref);
				leaderboardHub.name = "leaderboardHub";
				if (leaderboardHub != null) {
					leaderboardHub.GetComponent<LeaderboardController> ().OnCloseLeaderboard += OnCloseLeaderboard;
					StatusbarEventsPull.Instance.PublishShowStatusbar (false);
					EventsPull.Instance.PublishFadeScene (leaderboardHub, false, true, null); //скрываем сцену!!!
				}
			}
		} else { //всплывающая сцена полностью пропала: устанавливаем фокус на сцену переданную в nextSubScene(после этого будет снова запущен этот метод OnFadeSubSceneFinish)
			if (subScene == leaderboardHub) {
				if (ELNETROSocial.Instance.LeaderboardData != null) { //загружаем фото пользователей
					ArrayList items = ELNETROSocial.Instance.LeaderboardData ["leaderboard"] as ArrayList;
					if (items != null) {
						// The leaderboard is shown only after photos for the "leaderboard" list
						// have loaded; with no data or no list it is shown directly.
						ELNETROLoadPhotos.Instance.LoadResources (items, () => {
							subScene.SetActive (show);
						});
					} else {
						subScene.SetActive (show);
					}
				} else {
					subScene.SetActive (show);
				}
			} else if (subScene == inAppPurchasesHub) {
				subScene.SetActive (show);
				// Purchase data is refreshed after the store becomes active.
				PurchaseControllerEventsPull.Instance.PublishUpdateData ();
			}
			else {
				subScene.SetActive (show);
			}
		}
	}
	//-------------------------------
	private void OnCloseLeaderboard(GameObject popupObject, string nextSubScene) { //закрываем окно лидерборда
		StatusbarEventsPull.Instance.PublishShowStatusbar (false);
		EventsPull.Instance.PublishFadeScene (popupObject, false, false, nextSubScene); //возвращаем новую сцену в состояние неактивности
	}
	private void OnCloseInfo(GameObject popupObject, string nextSubScene) { //закрываем окно инфо
		StatusbarEventsPull.Instance.PublishShowStatusbar (false);
		EventsPull.Instance.PublishFadeScene (popupObject, false, false, nextSubScene); //возвращаем новую сцену в состояние неактивности
	}
	private void OnCloseInAppPurchases(GameObject popupObject) { //закрываем окно покупок
		// The handler unsubscribes from purchase updates before fading. No hub follows the store,
		// so the next hub is null.
		PurchaseControllerEventsPull.Instance.UnSubscibeUpdateData ();
		EventsPull.Instance.PublishFadeScene (popupObject, false, false, null); //возвращаем новую сцену в состояние неактивности
		StatusbarEventsPull.Instance.PublishShowStatusbar (false);
	}
	private void OnCloseLevelResults(GameObject popupObject, bool needUpdateLevels, string nextSubScene) { //закрываем окно победы
		// All level buttons are refreshed with the same -1 argument used in the ST_OK branch
		// before the results hub fades.
		LevelsSettingsEventsPull.Instance.PublishUpdateLevels (-1);
		StatusbarEventsPull.Instance.PublishShowStatusbar (false);
		EventsPull.Instance.PublishFadeScene (popupObject, false, false, nextSubScene); //возвращаем новую сцену в состояние неактивности
	}
	//-------------------коннект объекта с Соц-сетью фейсбук
	private void OnSocialConnectResult(CONNECT_RESULT_TYPE result, bool newProfile) {
		// The handler unsubscribes first, so each connect attempt gets one answer; OnNeedFBConnect
		// and the ST_NEED_CONNECT_TO_FB branch subscribe again for each attempt. If the popup is
		// already gone, the answer is dropped, and results other than these three leave the popup
		// open.
		SocialEventsPull.Instance.UnSubscibeSocialConnectResult ();
		if (universalPopupHub != null) {
			if (result == CONNECT_RESULT_TYPE.CRT_ERROR) {
				universalPopupHub.GetComponent<UniversalPopupController> ().ClosePopup (STEP_TYPE.ST_ERROR);
			} else if (result == CONNECT_RESULT_TYPE.CRT_NOT_INTERNET_CONNECTION) {
				universalPopupHub.GetComponent<UniversalPopupController> ().ClosePopup (STEP_TYPE.ST_NOT_INTERNET);
			} else if (result == CONNECT_RESULT_TYPE.CRT_OK) {
				universalPopupHub.GetComponent<UniversalPopupController> ().ClosePopup (STEP_TYPE.ST_OK);
				if (leaderboardHub != null) {
					Invoke ("subfun", 0.1f);
				} 
			} 
		}
	}
	//--------------------------------------
	private void OnFadeSceneFinish(SCENES_LIST sceneIndex) {
		// The enum value is cast directly to a build index.
		Application.LoadLevel ((int)sceneIndex);
	}
	//-------
	void Update() {
		if (!CameraParams.TouchFreeze && Input.GetKeyDown (KeyCode.Escape)) {
			bool subPanelStatus = false;
			// subPanelStatus only changes if the callback runs before PublishGetSubPanelStatus
			// returns; otherwise it stays false and the Escape handling goes on.
			StatusbarEventsPull.Instance.PublishGetSubPanelStatus ((bool result) => {
				subPanelStatus = result;
			});
			if (subPanelStatus) {
				return;
			}

			// Escape closes the first open window in this order: leaderboard, store, results,
			// info, then the popup (as its right button, giving ST_OK). With nothing open, it asks
			// whether to quit: the left button quits and the right button closes the dialog.
			if (leaderboardHub != null) {//поздний вызов всплывающей сцены
				OnCloseLeaderboard (leaderboardHub, null);
			} else if (inAppPurchasesHub != null) {//поздний вызов всплывающей сцены
				OnCloseInAppPurchases (inAppPurchasesHub);
			} else if (levelsResultsHub != null) {//поздний вызов всплывающей сцены
				OnCloseLevelResults (levelsResultsHub, false, null);
			} else if (infoHub != null) {
				OnCloseInfo (infoHub, null);
			}
			else if (universalPopupHub != null) {//поздний вызов всплывающей сцены
				OnButtonClick(UP_BUTTON_TYPE.UP_RIGHT);
			}
			else{
				ShowSimpleMessage ("ApplicationQuit_Text", new UP_BUTTON_TYPE[]{ UP_BUTTON_TYPE.UP_LEFT, UP_BUTTON_TYPE.UP_RIGHT });
			}

		}
	}
	//---------------------

}
