/*
 * Controls the level-win screen. It shows stars and an animated score count, tints satellites and
 * particles from the scene's "Sphere" colour, and routes button presses through a
 * PopupContentController. Each navigation button plays a click, freezes camera touch and asks the
 * popup to close with a STEP_TYPE. When the popup reports closing, OnCloseResultsFBPopup acts on
 * that type: reload, level list, mission end or a results table. Showing the popup unfreezes
 * touch.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class WinHubController : MonoBehaviour {
	public Animator animPlanet;
	public Text scoreText;
	public Text hiScoreText;
	public GameObject[] satellites;
	public ParticleSystem[] hilightParticleSystems;
	
	public GameObject resultsPopupHub;
	
	void Awake() {
		// satellites and hilightParticleSystems are not checked here; they are iterated only if a
		// Sphere is found.
		if ((animPlanet == null) || (scoreText == null) || (hiScoreText == null) || (resultsPopupHub == null)) {
			ELNETROLog.ShowMessage(MESSAGE_TYPE.MT_ERROR, "Не заданы параметры скрипта WinHubController.");
			return;
		}
		
		EventsPull.Instance.SubscibeShowScore(OnShowScore);
		EventsPull.Instance.SubscibeShowStarsState(OnShowStarsState);
		
		
		//попытка вставки результатов
		WinhubEventsPull.Instance.SubscibeShowFBPopup(OnShowFBPopup);
		
		// Both handlers attach to the same popup component that the buttons later ask to close.
		resultsPopupHub.GetComponent<PopupContentController>().OnCloseContext += OnCloseResultsFBPopup;
		resultsPopupHub.GetComponent<PopupContentController>().OnShowContext += OnShowResultsFBPopup;
		
		GameObject sphere = GameObject.Find("Sphere");
		if (sphere) {
			Renderer rnd=sphere.GetComponent<Renderer>();
			Color col=rnd.material.color;
			Color lightColor=rnd.material.color;
			// The highlight colour is the sphere colour brightened by 0.5 per channel; for
			// example, (0.2,0.4,0.6) becomes (0.7,0.9,1.1).
			lightColor.r+=0.5f;lightColor.g+=0.5f;lightColor.b+=0.5f;
			foreach(GameObject satellite in satellites) {
				satellite.GetComponent<tk2dSprite>().color=col;	
			}
	
			foreach(ParticleSystem ps in hilightParticleSystems) {
				ps.startColor=lightColor;
			}
		}
	}
	
	public void OnShowStarsState(STAR_STATE starsCount, int hiScore) {
		// Default trigger for any state other than one, two or three stars.
		string triggerName = "Star-0";

		// Resets the displayed score to 0, matching the starting value of the count-up coroutine.
		scoreText.text="0";
		hiScoreText.text=DefineValues.ToTriadString(hiScore);

		if (starsCount == STAR_STATE.SS_ONE_STAR) {
			triggerName = "Star-1";
		} else if (starsCount == STAR_STATE.SS_TWO_STARS) {
			triggerName = "Star-2";
		} else if (starsCount == STAR_STATE.SS_THREE_STARS) {
			triggerName = "Star-3";
		} 
		
		animPlanet.SetTrigger(triggerName);
	}

	public void OnShowScore(int currentScore) {
		StartCoroutine(CoroutineTimeToScore(currentScore));
	}
	
	/// <summary>
	/// Counts from 0 to toScore over 1.5 s in 0.06 s steps. Progress can pass 1, but Mathf.Lerp
	/// clamps it, so the last text shows toScore exactly. For example, with toScore 1000, the
	/// display shows 500 after 0.75 s.
	/// </summary>
	private IEnumerator CoroutineTimeToScore(int toScore) {
		float fromScore=0.0f;
		float currScore=fromScore;
		float startTime=Time.time;
		float totalTime=1.5f;
		float progress=0.0f;
		bool cycle=true;
		
		while(cycle) {
			yield return new WaitForSeconds(0.06f);
			
			progress=(Time.time-startTime)/totalTime;
			
			currScore=Mathf.Lerp(fromScore,toScore,progress);
			scoreText.text=DefineValues.ToTriadString(currScore);
			
			if (progress>=1.0f)
			{
				cycle=false;
			}
		}
	}
	
	public void OnRestart() {
		SoundsEventsPull.Instance.PublishPlaySound(SOUNDS_LIST.SL_BUTTON_CLICK);
		
		// Touch stays frozen until the popup reports it is shown or a close branch releases it.
		CameraParams.TouchFreeze=true;
		resultsPopupHub.GetComponent<PopupContentController>().CloseSubPopup(STEP_TYPE.ST_RESTART);
	}
	
	public void OnNextLevel() {
		SoundsEventsPull.Instance.PublishPlaySound(SOUNDS_LIST.SL_BUTTON_CLICK);
		
		CameraParams.TouchFreeze=true;
		resultsPopupHub.GetComponent<PopupContentController>().CloseSubPopup(STEP_TYPE.ST_NEXT_LEVEL);
	}
	
	public void OnNextMission() {
		SoundsEventsPull.Instance.PublishPlaySound(SOUNDS_LIST.SL_BUTTON_CLICK);
		
		CameraParams.TouchFreeze=true;
		resultsPopupHub.GetComponent<PopupContentController>().CloseSubPopup(STEP_TYPE.ST_NEXT_MISSION);
	}
	
	public void OnShowLevelResults() {
		SoundsEventsPull.Instance.PublishPlaySound(SOUNDS_LIST.SL_BUTTON_CLICK);
		
		FBConnectEventsPull.Instance.PublishShowLeaderboard();
	}
	
	public void SendFeedback() {
		SoundsEventsPull.Instance.PublishPlaySound(SOUNDS_LIST.SL_BUTTON_CLICK);
		Application.OpenURL(ELNETROLocalizationManager.sharedManager.localizedStringForKey("FBCommunity"));
	}
	
	//результаты из Фб
	private void OnShowFBPopup(bool show) {
		// When show is false, the step is ST_NOT_AVIALABLE, which falls into the final else of the
		// close handler and only unfreezes touch.
		if (show) {
			if (ELNETROSocial.Instance.IsFBLogged()) {
				resultsPopupHub.GetComponent<PopupContentController>().CloseSubPopup(STEP_TYPE.ST_SHOW_FB_RES);
			} else {
				resultsPopupHub.GetComponent<PopupContentController>().CloseSubPopup(STEP_TYPE.ST_SHOW_LOCAL_RES);
			}
		} else {
			resultsPopupHub.GetComponent<PopupContentController>().CloseSubPopup(STEP_TYPE.ST_NOT_AVIALABLE);
		}
	}
	
	private void OnShowResultsFBPopup(STEP_TYPE sType) {
		CameraParams.TouchFreeze=false;
	}
	
	/// <summary>
	/// Runs after the popup closes, with the step type chosen by a button or by OnShowFBPopup.
	/// </summary>
	private void OnCloseResultsFBPopup(STEP_TYPE sType) {
		if (sType == STEP_TYPE.ST_RESTART) {
			EventsPull.Instance.PublishFadeScene(SCENES_LIST.SL_GAME_SCENE, 0.0f);
			StatusbarEventsPull.Instance.PublishShowStatusbar(false);
			
			DefineValues.needShowStartMessage=false;
			
			// On restart, social sync happens only when a new score was set.
			if (ELNETROScenario.Instance.NewScore) {
				SocialEventsPull.Instance.PublishNeedSocialSynchronize(null);
			}
		} else if (sType == STEP_TYPE.ST_NEXT_LEVEL) {
			// Next level index. Past the last level, the targets are cleared instead of created.
			int level=ELNETROScenario.Instance.CurrentLevel+1;
			if (level < ELNETROScenario.Instance.LevelsCount) {
				DefineValues.targets=new Targets(ELNETROScenario.Instance.CurrentLevel, level, 1.0f, false);
			} else {
				DefineValues.targets.Clear();
			}
			
			SocialEventsPull.Instance.PublishNeedSocialSynchronize(null);
			
			// The rate prompt takes precedence over the levels scene and turns off ads for that
			// transition.
			if (ELNETROLikeMyApp.Instance.IsShouldRate()) {
				DefineValues.needShowAds=false;
				EventsPull.Instance.PublishFadeScene(SCENES_LIST.SL_LIKE_APP_SCENE, 0.0f);
			} else {
				EventsPull.Instance.PublishFadeScene(SCENES_LIST.SL_LEVELS_SCENE, 0.0f);
			}
			StatusbarEventsPull.Instance.PublishShowStatusbar(false);
		} else if (sType == STEP_TYPE.ST_NEXT_MISSION) {
			int level=ELNETROScenario.Instance.CurrentLevel+1;
			if (level < ELNETROScenario.Instance.LevelsCount) {
				DefineValues.targets=new Targets(ELNETROScenario.Instance.CurrentLevel, level, 1.0f, false);
			} else {
				DefineValues.targets.Clear();
			}
			
			SocialEventsPull.Instance.PublishNeedSocialSynchronize(null);
			
			EventsPull.Instance.PublishMissionComplete();
		} else if (sType == STEP_TYPE.ST_SHOW_FB_RES) {
			ArrayList friendsResults=ELNETROSocial.Instance.GetFriendsResultByLabelNum(ELNETROScenario.Instance.CurrentLevel);
			// A null result means there is no table to show, so touch is unfrozen directly.
			if (friendsResults != null) {
				resultsPopupHub.GetComponent<PopupContentController>().ShowPopup(POPUP_CONTENT_TYPE.PCT_TABLE, friendsResults, STEP_TYPE.ST_NOT_AVIALABLE, 0.0f);
				
			} else {
				CameraParams.TouchFreeze=false;
			}
		} else if (sType == STEP_TYPE.ST_SHOW_LOCAL_RES) {
			ArrayList localResults=ELNETROUsersStatistic.sharedManager.getUsersStatByCurrentLevel();
			if (localResults != null) {
				resultsPopupHub.GetComponent<PopupContentController>().ShowPopup(POPUP_CONTENT_TYPE.PCT_TABLE, localResults, STEP_TYPE.ST_NOT_AVIALABLE, 0.0f);
				
			} else {
				CameraParams.TouchFreeze=false;
			}
		} else {
			CameraParams.TouchFreeze=false;
		}
	}
}
