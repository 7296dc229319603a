/*
 * Runs one level of the game scene. Awake reads the level parameters from the scenario singleton,
 * freezes touch, subscribes to the event hubs and spawns the message or tutorial prefabs. From
 * then on, Animator triggers and event callbacks move the level from its start animation to a win
 * or fail hub. Overlay hubs (pause, leaderboard, in-app purchases, get-booster and the universal
 * popup) are instantiated from prefabs and kept in fields. They are shown and hidden through
 * PublishFadeScene, and OnFadeSubSceneFinish receives each fade's result to activate, destroy or
 * chain hubs. CameraParams.TouchFreeze and Time.timeScale are global state that many of these
 * paths switch on and off.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GameSceneController : MonoBehaviour
{
    /// <summary>
    /// Animator on this same GameObject, fetched in Awake. Its triggers sequence the start,
    /// message, win, fail and mission animations, and Rebind is called after each hub is parented
    /// here so the new children are bound.
    /// </summary>
    private Animator anim;
    private Animator animPlanet;

    public Text timerText;
    public Text counterText;
    public Text levelNumText;

    public GameObject sphere;
	public GameObject boosterBombButton;
    public GameObject boosterSlowerButton;
	public Animator counterAnimator;

    /// <summary>
    /// Copied from the level parameters in Awake; it selects the message hub, the count-label
    /// coroutine and the boss win trigger.
    /// </summary>
    private bool bossLevel;
    /// <summary>
    /// Zero-based planet index: PlanetType 1 from the level parameters is stored as 0.
    /// </summary>
    private int planetType;
	/// <summary>
	/// Set once in OnGameOver, so that regaining application focus no longer opens the pause hub
	/// after the level ends.
	/// </summary>
	private bool gameOver;

    /// <summary>
    /// Filled by CalculateScore in StartWinHub and read with the keys "starsCount" and "score".
    /// SetStarsState and OnShowScore must run after StartWinHub, otherwise indexing the null table
    /// throws.
    /// </summary>
    private Hashtable results;

    public GameObject leaderboardHubPref;
    public GameObject inAppPurchasesHubPref;
    public GameObject universalPopupHubPref;

    /// <summary>
    /// Each hub field holds the open instance or null. Unity's == reports destroyed objects as
    /// null, so a hub destroyed in OnFadeSubSceneFinish counts as closed even though the field is
    /// not reset.
    /// </summary>
    private GameObject winHub;
    private GameObject leaderboardHub;
    private GameObject inAppPurchasesHub;
    private GameObject universalPopupHub;
    private GameObject pauseHub;
    private GameObject failHub;
    private GameObject getBoosterHub;

    public GameObject pauseHubPref;
    public GameObject messageHubPref;
    public GameObject failHubPref;
    public GameObject winHubPref;
    public GameObject tutorialHubPref;
    public GameObject getBoosterHubPref;

    public Light directionalLight;

    /// <summary>
    /// Escape closes the topmost overlay in a fixed priority order: leaderboard, purchases,
    /// get-booster, then pause. With nothing open and no win or fail hub, it opens the pause hub
    /// instead.
    /// </summary>
    private void Update()
    {
        // Input is ignored while touch is frozen, which covers the start animation and popups that
        // are mid-transition.
        if (!CameraParams.TouchFreeze && Input.GetKeyDown(KeyCode.Escape))
        {
            // The flag is read right after publishing, so only an answer given during the publish
            // call counts. With no answer it stays false and the Escape handling goes on.
            bool subPanelStatus = false;
            StatusbarEventsPull.Instance.PublishGetSubPanelStatus((result) => { subPanelStatus = result; });
            if (subPanelStatus)
                return;

            if (leaderboardHub != null)
                OnCloseLeaderboard(leaderboardHub, null);
            else if (inAppPurchasesHub != null)
                OnCloseInAppPurchases(inAppPurchasesHub);
            else if (getBoosterHub != null)
                OnCloseBooster(getBoosterHub);
            else if (pauseHub != null)
                OnClosePause(pauseHub);
            else if (failHub == null && winHub == null)
                OnPauseOn();
        }
    }

    /// <summary>
    /// On an incomplete inspector setup, Awake logs an error and returns before freezing touch or
    /// subscribing to any event, so the level never starts through this controller.
    /// </summary>
    void Awake()
    {
        getBoosterHub = null;
        winHub = leaderboardHub = inAppPurchasesHub = universalPopupHub = pauseHub = failHub = null;

        ELNETROScenario.Instance.NewScore = false;

        anim = gameObject.GetComponent<Animator>();

        if (pauseHubPref == null || messageHubPref == null || failHubPref == null || winHubPref == null || tutorialHubPref == null || anim == null || sphere == null || levelNumText == null || counterAnimator == null || messageHubPref == null || directionalLight == null || boosterBombButton == null || boosterSlowerButton == null
			|| getBoosterHubPref == null)
        {
            ELNETROLog.ShowMessage(MESSAGE_TYPE.MT_ERROR, "Не заданы параметры скрипта GameSceneController.");
            return;
        }

        // Touch stays frozen until OnStartAnimationEnded, or until OnLevelDataReaded on the
        // boss-message path.
        CameraParams.TouchFreeze = true;

        bossLevel = ELNETROScenario.Instance.LvlParams.BossLevel;
        planetType = ELNETROScenario.Instance.LvlParams.PlanetType - 1;
        
        DefineValues.speed = (float)ELNETROScenario.Instance.LvlParams.BlocksSpeed;
        levelNumText.text = ELNETROScenario.Instance.LvlParams.LevelName;

        // The two fade-finish subscriptions take different handlers: one gets sub-scene fades
        // (GameObject, show flag, next sub-scene), the other gets whole-scene fades.
        EventsPull.Instance.SubscibeLevelDataReaded(OnLevelDataReaded);
        EventsPull.Instance.SubscibeGameOver(OnGameOver);
        EventsPull.Instance.SubscibeFadeSceneFinish(OnFadeSubSceneFinish);
        EventsPull.Instance.SubscibeFadeSceneFinish(OnFadeSceneFinish);
        EventsPull.Instance.SubscibeMissionComplete(OnMissionComplete);
        EventsPull.Instance.SubscibeUpdateBoosterButton(OnNeedUpdateBoosterButton);

        ELNETROLikeMyApp.Instance.CountNewGame();

        // On boss levels that need a start message, the message hub is spawned at z -50 and the
        // level start waits for OnStartLevelAfterMessage.
        if (bossLevel && DefineValues.needShowStartMessage)
        {
            EventsPull.Instance.SubscibeStartLevelAfterMessage(OnStartLevelAfterMessage);
            GameObject messageHubObj = Instantiate(messageHubPref, new Vector3(0, 0, -50f), Quaternion.identity);
            messageHubObj.name = "MessageHub";
            messageHubObj.transform.SetParent(transform);
            anim.Rebind();
        }

        int currLevel = ELNETROScenario.Instance.CurrentLevel;
        // Only these level indices get a tutorial hub parented to this object.
        if ((currLevel == 0) || (currLevel == 1) || (currLevel == 3) || (currLevel == 15))
        {
            GameObject tutorialHubObj = Instantiate(tutorialHubPref);
            tutorialHubObj.name = "TutorialHub";
            tutorialHubObj.transform.SetParent(transform);
            anim.Rebind();
        }

        SoundsEventsPull.Instance.PublishMusicVolume(1f);

        // FB connect, synchronize, energy store and leaderboard requests from other screens all
        // route into the popup and hub handlers below.
        FBConnectEventsPull.Instance.SubscribeFBConnect(OnNeedFBConnect);
        FBConnectEventsPull.Instance.SubscibeSynchronize(OnNeedSynchronize);
        FBConnectEventsPull.Instance.SubscibeShowEnergyStore(OnShowInAppHub);
        FBConnectEventsPull.Instance.SubscibeShowLeaderboard(OnShowLeaderboard);
    }

    /// <summary>
    /// When the application regains focus during play with no pause hub open, the game pauses
    /// itself.
    /// </summary>
    void OnApplicationFocus(bool focusStatus)
    {
        if (focusStatus && pauseHub == null && !gameOver)
            OnPauseOn();
    }

	/// <summary>
	/// With connect true, any open popup is replaced by a "Connecting" popup; its show handler
	/// publishes the login click and the answer arrives in OnSocialConnectResult. With connect
	/// false, the code logs out, and the callback either reopens the leaderboard after a short
	/// real-time delay (touch stays frozen until then) or unfreezes touch, then refreshes the
	/// status bar and the win hub.
	/// </summary>
	void OnNeedFBConnect(bool connect)
	{
		if (connect)
		{
			// Only one universal popup exists at a time; destroying the old one also drops the
			// handlers attached to it.
			if (universalPopupHub != null)
				Destroy(universalPopupHub);
			
            CameraParams.TouchFreeze = true;
            universalPopupHub = Instantiate(universalPopupHubPref);
            universalPopupHub.name = "universalPopupHub";
            if (universalPopupHub != null)
            {
                universalPopupHub.GetComponent<UniversalPopupController>().OnShowContext += OnShowUniversalPopupHub;
                universalPopupHub.GetComponent<UniversalPopupController>().OnCloseContext += OnCloseUniversalPopupHub;
                universalPopupHub.SetActive(true);
                universalPopupHub.GetComponent<UniversalPopupController>().ShowPopup(POPUP_CONTENT_TYPE.PCT_TEXT, ELNETROLocalizationManager.sharedManager.localizedStringForKey("Connecting"), STEP_TYPE.ST_CONNECTING, 0f);
                SocialEventsPull.Instance.SubscibeSocialConnectResult(OnSocialConnectResult);
            }
        }
        else
        {
            CameraParams.TouchFreeze = true;
            ELNETROSocial.Instance.LogOut(
                (result) =>
                {
                    if (leaderboardHub != null)
                        StartCoroutine(WaitForRealSeconds(0.1f));
                    else
						CameraParams.TouchFreeze = false;
					StatusbarEventsPull.Instance.PublishUpdateContent();
                    OnShowFBPopup();
                });
        }
    }

    /// <summary>
    /// Uses realtimeSinceStartup, so it still finishes when timeScale is 0 under the pause hub. For
    /// example, starting at 5.00 with a delay of 0.1, it yields until the real time reaches 5.10.
    /// It then closes the leaderboard with "leaderboardHub" as the next sub-scene, so
    /// OnFadeSubSceneFinish destroys the leaderboard and builds a fresh one.
    /// </summary>
    IEnumerator WaitForRealSeconds(float delay)
    {
        float start = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup < start + delay)
        {
            yield return null;
        }

        StatusbarEventsPull.Instance.PublishShowStatusbar(false);
        OnCloseLeaderboard(leaderboardHub, "leaderboardHub");
    }

    /// <summary>
    /// Shows a synchronization popup; its show handler runs the synchronization and turns the
    /// result into a closing step.
    /// </summary>
    void OnNeedSynchronize()
    {
        if (universalPopupHub != null)
            Destroy(universalPopupHub);

        CameraParams.TouchFreeze = true;
        universalPopupHub = Instantiate(universalPopupHubPref);
        universalPopupHub.name = "universalPopupHub";
        if (universalPopupHub != null)
        {
            universalPopupHub.GetComponent<UniversalPopupController>().OnShowContext += OnShowUniversalPopupHub;
            universalPopupHub.GetComponent<UniversalPopupController>().OnCloseContext += OnCloseUniversalPopupHub;
            universalPopupHub.SetActive(true);
            universalPopupHub.GetComponent<UniversalPopupController>().ShowPopup(POPUP_CONTENT_TYPE.PCT_TEXT, ELNETROLocalizationManager.sharedManager.localizedStringForKey("Synchronization"), STEP_TYPE.ST_SYNCHRONIZATION, 0f);
        }
    }

    /// <summary>
    /// A second request while the store is open is ignored. If the leaderboard is open, it is faded
    /// out first with "inAppPurchasesHub" as the next sub-scene; after the destroy,
    /// OnFadeSubSceneFinish publishes the energy-store request again, which lands here with the
    /// leaderboard now counted as closed.
    /// </summary>
    void OnShowInAppHub()
    {
        if (inAppPurchasesHub != null)
        {
            return;
        }

        if (leaderboardHub != null)
            OnCloseLeaderboard(leaderboardHub, "inAppPurchasesHub");
        else
        {
            CameraParams.TouchFreeze = true;
            inAppPurchasesHub = Instantiate(inAppPurchasesHubPref);
            inAppPurchasesHub.name = "inAppPurchasesHub";
            if (inAppPurchasesHub != null)
            {
                inAppPurchasesHub.GetComponent<PurchaseHubController>().OnCloseInAppPurchasesHub += OnCloseInAppPurchases;
                StatusbarEventsPull.Instance.PublishShowStatusbar(false);
                EventsPull.Instance.PublishFadeScene(inAppPurchasesHub, false, true);
            }
        }
    }

    /// <summary>
    /// Fades out the tracked purchases hub; its destruction happens in OnFadeSubSceneFinish.
    /// </summary>
    private void OnCloseInAppPurchases(GameObject popupObject)
    {
        EventsPull.Instance.PublishFadeScene(inAppPurchasesHub, false, false);
        StatusbarEventsPull.Instance.PublishShowStatusbar(false);
    }

    /// <summary>
    /// Unsubscribes first, so each subscription handles a single result. A new profile closes with
    /// ST_FINISH_WITH_CLOSE, which sends the player to the levels scene. Otherwise touch is
    /// unfrozen and the result is mapped to an error, no-internet or success step; any other result
    /// value leaves the popup as it is.
    /// </summary>
    void OnSocialConnectResult(CONNECT_RESULT_TYPE result, bool newProfile)
    {
        SocialEventsPull.Instance.UnSubscibeSocialConnectResult();
        if (universalPopupHub != null)
        {
            if (newProfile)
            {
                universalPopupHub.GetComponent<UniversalPopupController>().ClosePopup(STEP_TYPE.ST_FINISH_WITH_CLOSE);
            }
            else
            {
                CameraParams.TouchFreeze = false;
                if (result == CONNECT_RESULT_TYPE.CRT_ERROR)
                    universalPopupHub.GetComponent<UniversalPopupController>().ClosePopup(STEP_TYPE.ST_ERROR);
                else if (result == CONNECT_RESULT_TYPE.CRT_NOT_INTERNET_CONNECTION)
                    universalPopupHub.GetComponent<UniversalPopupController>().ClosePopup(STEP_TYPE.ST_NOT_INTERNET);
                else if (result == CONNECT_RESULT_TYPE.CRT_OK)
                {
                    universalPopupHub.GetComponent<UniversalPopupController>().ClosePopup(STEP_TYPE.ST_FB_CONNECT_OK);
                    // After a successful connect, an open leaderboard is rebuilt so it reflects
                    // the new login.
                    if (leaderboardHub != null)
                        StartCoroutine(WaitForRealSeconds(0.1f));
                }
            }
        }
    }

    /// <summary>
    /// The message is a localization key. The popup carries the caller's buttons, and its step
    /// ST_NEED_CONNECT_TO_FB makes the show handler unfreeze touch so the buttons can be pressed.
    /// </summary>
    void ShowSimpleMessage(string message, UP_BUTTON_TYPE[] buttons)
    {
        if (universalPopupHub != null)
            Destroy(universalPopupHub);

        CameraParams.TouchFreeze = true;
        universalPopupHub = Instantiate(universalPopupHubPref);
        universalPopupHub.name = "universalPopupHub";
        if (universalPopupHub != null)
        {
            universalPopupHub.GetComponent<UniversalPopupController>().OnShowContext += OnShowUniversalPopupHub;
            universalPopupHub.GetComponent<UniversalPopupController>().OnCloseContext += OnCloseUniversalPopupHub;
            universalPopupHub.GetComponent<UniversalPopupController>().OnButtonClick += OnButtonClick;
            universalPopupHub.SetActive(true);
            universalPopupHub.GetComponent<UniversalPopupController>().ShowButtons(buttons);
            universalPopupHub.GetComponent<UniversalPopupController>().ShowPopup(POPUP_CONTENT_TYPE.PCT_TEXT, ELNETROLocalizationManager.sharedManager.localizedStringForKey(message), STEP_TYPE.ST_NEED_CONNECT_TO_FB, 0f);
        }
    }

    /// <summary>
    /// Buttons are hidden before closing so a second press cannot start another close. Close maps
    /// to ST_OK, which destroys the popup; Energy maps to ST_PURCHASE_ENERGY, which opens the
    /// store; Log in maps to ST_NEED_CONNECT_TO_FB, which starts the connect flow.
    /// </summary>
    void OnButtonClick(UP_BUTTON_TYPE buttonType)
    {
        universalPopupHub.GetComponent<UniversalPopupController>().HideButtons();
        if (buttonType == UP_BUTTON_TYPE.UP_CLOSE)
            universalPopupHub.GetComponent<UniversalPopupController>().ClosePopup(STEP_TYPE.ST_OK);
        else if (buttonType == UP_BUTTON_TYPE.UP_ENERGY)
            universalPopupHub.GetComponent<UniversalPopupController>().ClosePopup(STEP_TYPE.ST_PURCHASE_ENERGY);
        else if (buttonType == UP_BUTTON_TYPE.UP_LOG_IN)
            universalPopupHub.GetComponent<UniversalPopupController>().ClosePopup(STEP_TYPE.ST_NEED_CONNECT_TO_FB);
    }

    /// <summary>
    /// Runs when the popup finishes showing a step. Connecting triggers the login, synchronization
    /// runs the sync, and the button steps unfreeze touch. Any other step, including the error
    /// texts re-shown by OnCloseUniversalPopupHub, is closed at once with ST_FINISH.
    /// </summary>
    void OnShowUniversalPopupHub(STEP_TYPE sType)
    {
        if (sType == STEP_TYPE.ST_CONNECTING)
        {
            SocialEventsPull.Instance.PublishFacebookLoginButtonClick();
        }
        else if (sType == STEP_TYPE.ST_SYNCHRONIZATION)
        {
            SocialEventsPull.Instance.PublishNeedSocialSynchronize(
                        (result) =>
                        {
                            if (result == SYNC_DATA_RESULT.SDR_ERROR)
                            {
                                universalPopupHub.GetComponent<UniversalPopupController>().ClosePopup(STEP_TYPE.ST_SYNCHRONIZATION_ERROR);
                            }
                            else if (result == SYNC_DATA_RESULT.SDR_NO_INTERNET)
                            {
                                universalPopupHub.GetComponent<UniversalPopupController>().ClosePopup(STEP_TYPE.ST_NOT_INTERNET);
                            }
                            else
                            {
                                universalPopupHub.GetComponent<UniversalPopupController>().ClosePopup(STEP_TYPE.ST_FINISH);
                                // On a successful synchronization, an open leaderboard is rebuilt
                                // after a short real-time delay.
                                if (leaderboardHub != null)
                                    StartCoroutine(WaitForRealSeconds(0.1f));
                            }
                        }
                    );
        }
		else if (sType == STEP_TYPE.ST_NEED_CONNECT_TO_FB || sType == STEP_TYPE.ST_PURCHASE_ENERGY)
		{
			CameraParams.TouchFreeze = false;
		}
        else
        {
			universalPopupHub.GetComponent<UniversalPopupController>().ClosePopup(STEP_TYPE.ST_FINISH);
        }
    }

    /// <summary>
    /// Errors take two stages. For example, a failed connect closes with ST_ERROR, and this handler
    /// re-shows the "ErrorConnect" text under the same step with the value 2. The show handler then
    /// closes it with ST_FINISH, which falls into the final branch and destroys the popup.
    /// </summary>
    void OnCloseUniversalPopupHub(STEP_TYPE sType)
    {
        if (sType == STEP_TYPE.ST_ERROR)
        {
            universalPopupHub.GetComponent<UniversalPopupController>().ShowPopup(POPUP_CONTENT_TYPE.PCT_TEXT, ELNETROLocalizationManager.sharedManager.localizedStringForKey("ErrorConnect"), STEP_TYPE.ST_ERROR, 2f);
        }
        else if (sType == STEP_TYPE.ST_NOT_INTERNET)
        {
            universalPopupHub.GetComponent<UniversalPopupController>().ShowPopup(POPUP_CONTENT_TYPE.PCT_TEXT, ELNETROLocalizationManager.sharedManager.localizedStringForKey("NoInternetConnection"), STEP_TYPE.ST_NOT_INTERNET, 2f);
        }
        else if (sType == STEP_TYPE.ST_SYNCHRONIZATION_ERROR)
        {
            universalPopupHub.GetComponent<UniversalPopupController>().ShowPopup(POPUP_CONTENT_TYPE.PCT_TEXT, ELNETROLocalizationManager.sharedManager.localizedStringForKey("SynchronizationError"), STEP_TYPE.ST_SYNCHRONIZATION_ERROR, 2f);
        }
        else if (sType == STEP_TYPE.ST_FB_CONNECT_OK)
        {
			StatusbarEventsPull.Instance.PublishUpdateContent();
            Destroy(universalPopupHub);
            CameraParams.TouchFreeze = false;
            OnShowFBPopup();
        }
        else if (sType == STEP_TYPE.ST_FINISH_WITH_CLOSE)
        {
			// The popup is destroyed and the whole scene fades to the levels scene. Touch stays
			// frozen because the level is being left.
			StatusbarEventsPull.Instance.PublishUpdateContent();
            Destroy(universalPopupHub);
			EventsPull.Instance.PublishFadeScene(SCENES_LIST.SL_LEVELS_SCENE);
			StatusbarEventsPull.Instance.PublishShowStatusbar(false);
        }
        else if (sType == STEP_TYPE.ST_NEED_CONNECT_TO_FB)
        {
            universalPopupHub.GetComponent<UniversalPopupController>().ShowPopup(POPUP_CONTENT_TYPE.PCT_TEXT, ELNETROLocalizationManager.sharedManager.localizedStringForKey("Connecting"), STEP_TYPE.ST_CONNECTING, 0f);
            SocialEventsPull.Instance.SubscibeSocialConnectResult(OnSocialConnectResult);
        }
		else if (sType == STEP_TYPE.ST_PURCHASE_ENERGY)
		{
			// The popup is not destroyed here; the energy-store request opens the purchases hub
			// through OnShowInAppHub.
			FBConnectEventsPull.Instance.PublishShowEnergyStore();
		}
        else
        {
            StatusbarEventsPull.Instance.PublishUpdateContent();
            Destroy(universalPopupHub);
            CameraParams.TouchFreeze = false;
        }
    }

    /// <summary>
    /// Instantiates the leaderboard, routes its close event back here and starts its fade-in.
    /// Before it becomes visible, the show branch of OnFadeSubSceneFinish loads the photos.
    /// </summary>
    public void OnShowLeaderboard()
    {
        SoundsEventsPull.Instance.PublishPlaySound(SOUNDS_LIST.SL_BUTTON_CLICK);
        leaderboardHub = Instantiate(leaderboardHubPref);
        leaderboardHub.name = "leaderboardHub";
        if (leaderboardHub != null)
        {
            leaderboardHub.GetComponent<LeaderboardController>().OnCloseLeaderboard += OnCloseLeaderboard;
            EventsPull.Instance.PublishFadeScene(leaderboardHub, false, true);
            StatusbarEventsPull.Instance.PublishShowStatusbar(false);
        }
    }

    /// <summary>
    /// Fades out the tracked leaderboard. nextSubScene names the hub to open once it is destroyed;
    /// null only shows the status bar again.
    /// </summary>
    private void OnCloseLeaderboard(GameObject popupObject, string nextSubScene)
    {
        EventsPull.Instance.PublishFadeScene(leaderboardHub, false, false, nextSubScene);
        StatusbarEventsPull.Instance.PublishShowStatusbar(false);
    }

    public void OnPlayFx(SOUNDS_LIST soundType)
    {
        SoundsEventsPull.Instance.PublishPlaySound(soundType);
    }

    public void OnPlayMusic(MUSICS_LIST musicType)
    {
        SoundsEventsPull.Instance.PublishPlayMusic(musicType);
    }

    /// <summary>
    /// Unfreezes touch and starts the timer display; boss levels also get the count label. The
    /// booster permissions are a bit mask: bit 0x01 enables the bomb and bit 0x02 enables the
    /// slower. For example, 2 disables the bomb with timer 0 and sets the slower to not-active with
    /// timer value 4.
    /// </summary>
    public void OnStartAnimationEnded()
    {
        EventsPull.Instance.PublishUniversal(0);
        SoundsEventsPull.Instance.PublishPlaySound(SOUNDS_LIST.SL_ANNOUNCE_FINISH);
        EventsPull.Instance.PublishStartAnimationEnded(null);
        CameraParams.TouchFreeze = false;
        StartCoroutine(CoroutineShowTimer());
        if (bossLevel)
            StartCoroutine(CoroutineShowCountLabel());

        int boostersPermissions = ELNETROScenario.Instance.GetBoostersPermissions(ELNETROScenario.Instance.CurrentLevel);
        print("boostersPermissions: " + boostersPermissions);
        if ((boostersPermissions & 0x01) == 0x01)
            EventsPull.Instance.PublishUpdateBoosterButton(BOOSTER_TYPE.BT_BOMB, BOOSTER_BUTTON_STATE_TYPE.BBST_NOT_ACTIVE, 4f);
        else
            EventsPull.Instance.PublishUpdateBoosterButton(BOOSTER_TYPE.BT_BOMB, BOOSTER_BUTTON_STATE_TYPE.BBST_DISABLED, 0f);

        if ((boostersPermissions & 0x02) == 0x02)
            EventsPull.Instance.PublishUpdateBoosterButton(BOOSTER_TYPE.BT_SLOWER, BOOSTER_BUTTON_STATE_TYPE.BBST_NOT_ACTIVE, 4f);
        else
            EventsPull.Instance.PublishUpdateBoosterButton(BOOSTER_TYPE.BT_SLOWER, BOOSTER_BUTTON_STATE_TYPE.BBST_DISABLED, 0f);
    }

    /// <summary>
    /// Applies the planet and the level background for the zero-based planet index, and plays the
    /// start announcement.
    /// </summary>
    public void OnStartAnimationBegin()
    {
        EventsPull.Instance.PublishChangePlanetType(bossLevel, planetType);
        EventsPull.Instance.PublishChangeBgType(BG_TYPES.BG_LEVEL, planetType);
        SoundsEventsPull.Instance.PublishPlaySound(SOUNDS_LIST.SL_ANNOUNCE_START);
    }

    /// <summary>
    /// Starts the level animation and removes the message hub one second later; Destroy's delay
    /// follows scaled time.
    /// </summary>
    public void OnStartLevelAfterMessage(GameObject gObj)
    {
        anim.SetTrigger("isLevelStarted");
        Destroy(gObj, 1f);
    }

    /// <summary>
    /// A failed data read returns without a trigger, so the level does not start on this path. On
    /// boss levels with a start message, touch is unfrozen and the message animation plays before
    /// the start.
    /// </summary>
    public void OnLevelDataReaded(bool res)
    {
        if (!res)
            return;

        if (bossLevel && DefineValues.needShowStartMessage)
        {
            CameraParams.TouchFreeze = false;
            anim.SetTrigger("isMessage");
        }
        else
            anim.SetTrigger("isLevelStarted");
    }

    /// <summary>
    /// Marks the level over, removes any slow-motion particles, stops music and freezes touch. The
    /// win or fail hub appears 0.3 scaled seconds later through Invoke by method name, so renaming
    /// StartWinHub or StartFailHub breaks this path without a compile error.
    /// </summary>
    public void OnGameOver(bool gameRes)
    {
		gameOver = true;
        GameObject slowmoParticles = GameObject.Find("SlowmoParticles");
        if (slowmoParticles != null)
            Destroy(slowmoParticles);

        EventsPull.Instance.PublishUniversal(1);
        SoundsEventsPull.Instance.PublishStopMusic(true);
        CameraParams.TouchFreeze = true;

        if (gameRes)
        {
            Invoke("StartWinHub", 0.3f);
            EventsPull.Instance.PublishChangeBgType(BG_TYPES.BG_WIN, 0);
        }
        else
        {
            Invoke("StartFailHub", 0.3f);
            EventsPull.Instance.PublishChangeBgType(BG_TYPES.BG_FAIL, 0);
        }
    }

    private void StartFailHub()
    {
        failHub = Instantiate(failHubPref, new Vector3(0, 0, -50f), Quaternion.identity);
        failHub.name = "FailHub";
        failHub.transform.SetParent(transform);
        anim.Rebind();

        // When the timer ran out, the display shows the exact limit: a MaxValue of 60 prints
        // "60.00".
        if (GameTimer.isFinish)
            timerText.text = string.Format("{0:00.00}", GameTimer.MaxValue);

        SoundsEventsPull.Instance.PublishPlayMusic(MUSICS_LIST.SL_FAIL, false);
        anim.SetTrigger("isFail");
    }

    private void StartWinHub()
    {
        winHub = Instantiate(winHubPref, new Vector3(0, 0, -50f), Quaternion.identity);
        winHub.name = "WinHub";
        winHub.transform.SetParent(transform);
        anim.Rebind();

        // The score comes from the elapsed timer value. The table is kept for the later
        // SetStarsState and OnShowScore calls.
        results = ELNETROScenario.Instance.LvlParams.CalculateScore(GameTimer.Value);

        SoundsEventsPull.Instance.PublishPlayMusic(MUSICS_LIST.SL_WIN, false);
        if (bossLevel)
            anim.SetTrigger("isWinBoss");
        else
            anim.SetTrigger("isWin");
    }

    public void OnNeedUIFreezeDisable()
    {
        CameraParams.TouchFreeze = false;
    }

    /// <summary>
    /// Only a live win hub is told to show the FB popup; on other screens the call does nothing.
    /// </summary>
    public void OnShowFBPopup()
    {
        if (winHub != null)
            WinhubEventsPull.Instance.PublishShowFBPopup(true);
    }

    public void SetStarsState()
    {
        // An unboxing cast: the table entry must hold a type this cast accepts, or it throws.
        STAR_STATE starState = (STAR_STATE)results["starsCount"];
        int bestScore = ELNETROScenario.Instance.UserParams.HiScore;

        EventsPull.Instance.PublishShowStarsState(starState, bestScore);
    }

    public void OnShowScore()
    {
        int currentScore = (int)results["score"];
        EventsPull.Instance.PublishShowScore(currentScore);

        StatusbarEventsPull.Instance.PublishShowStatusbar(true);
    }

    /// <summary>
    /// Refreshes the labels every GameTimer.Freq scaled seconds, so updates stop while paused. For
    /// example, a Value of 7.456 with a MaxValue of 60 shows "07.46" and "52.54". The loop ends
    /// after the first tick at which the timer is no longer started.
    /// </summary>
    IEnumerator CoroutineShowTimer()
    {
        bool noExit = true;
        while (noExit)
        {
            if (GameTimer.isStarted)
            {
                timerText.text = string.Format("{0:00.00}", GameTimer.Value);
                counterText.text = string.Format("{0:00.00}", GameTimer.MaxValue - GameTimer.Value);
            }
            else
                noExit = false;
            yield return new WaitForSeconds(GameTimer.Freq);
        }
    }

    /// <summary>
    /// Pulses the counter when the whole seconds left reach 30, 15, 5 or 0. The cast truncates, so
    /// 15.9 left counts as 15. visibleValue remembers the last pulsed second, so several ticks
    /// inside the same second trigger only once.
    /// </summary>
    IEnumerator CoroutineShowCountLabel()
    {
        int visibleValue = -1;
        bool noExit = true;
        while (noExit)
        {
            if (GameTimer.isStarted)
            {
                int secondsLeft = (int)(GameTimer.MaxValue - GameTimer.Value);
                bool isPulseSecond = secondsLeft == 0 || secondsLeft == 5 || secondsLeft == 15 || secondsLeft == 30;
                
                if (isPulseSecond && (secondsLeft != visibleValue))
                {
                    visibleValue = secondsLeft;
                    counterAnimator.SetTrigger("isShown");
                }
            }
            else
                noExit = false;
            yield return new WaitForSeconds(GameTimer.Freq);
        }
    }

    /// <summary>
    /// Freezes game time with timeScale 0 before fading in the pause hub. WaitForSeconds loops and
    /// Invoke calls stall until OnFadeSubSceneFinish restores the scale.
    /// </summary>
    public void OnPauseOn()
    {
        SoundsEventsPull.Instance.PublishPlaySound(SOUNDS_LIST.SL_BUTTON_CLICK);
        pauseHub = Instantiate(pauseHubPref);
        pauseHub.name = "PauseHub";
        pauseHub.transform.SetParent(transform);
        pauseHub.GetComponent<PauseHubController>().OnClosePause += OnClosePause;
        if (pauseHub != null)
        {
            Time.timeScale = 0;
            EventsPull.Instance.PublishFadeScene(pauseHub, true, true);
        }
    }

    private void OnClosePause(GameObject popupObject)
    {
        EventsPull.Instance.PublishFadeScene(popupObject, true, false);
        StatusbarEventsPull.Instance.PublishShowStatusbar(false);
    }

    /// <summary>
    /// Handles the end of every sub-scene fade. On hide, the hub is destroyed and the next step is
    /// chosen; on show, the hub is activated with per-hub preparation.
    /// </summary>
    private void OnFadeSubSceneFinish(GameObject subScene, bool show, string nextSubScene)
    {
        // The name is read before DestroyImmediate, because the object cannot be used after it is
        // destroyed.
        string currSubSceneName = subScene.name;
        if (!show)
        {
            DestroyImmediate(subScene);
            subScene = null;

            // Closing the pause or get-booster hub restores time and reloads the booster counts,
            // which may have changed by a purchase. Touch recognition goes back to touch mode if
            // either booster is still stuck, otherwise to swipe.
            if (currSubSceneName == "PauseHub" || currSubSceneName == "getBoosterHub")
            {
                Time.timeScale = 1f;
                boosterBombButton.GetComponent<BoosterButtonSctipt>().Count = ELNETROScenario.Instance.BoosterBombCount;
                boosterSlowerButton.GetComponent<BoosterButtonSctipt>().Count = ELNETROScenario.Instance.BoosterSlowerCount;

                bool bombStatus = boosterBombButton.GetComponent<BoosterButtonSctipt>().State == BOOSTER_BUTTON_STATE_TYPE.BBST_STICKED;
                bool slowerStatus = boosterSlowerButton.GetComponent<BoosterButtonSctipt>().State == BOOSTER_BUTTON_STATE_TYPE.BBST_STICKED;

                if (bombStatus || slowerStatus)
                    EventsPull.Instance.PublishTouchRecognizeType(TOUCH_RECOGNIZE_TYPE.TRT_TOUCH, BOOSTER_TYPE.BT_EMPTY);
                else
                    EventsPull.Instance.PublishTouchRecognizeType(TOUCH_RECOGNIZE_TYPE.TRT_SWIPE, BOOSTER_TYPE.BT_EMPTY);
            }
            else if (nextSubScene == "inAppPurchasesHub")
            {
                FBConnectEventsPull.Instance.PublishShowEnergyStore();
            }
            else if (nextSubScene == "leaderboardHub")
            {
                leaderboardHub = Instantiate(leaderboardHubPref);
                leaderboardHub.name = "leaderboardHub";
                if (leaderboardHub != null)
                {
                    leaderboardHub.GetComponent<LeaderboardController>().OnCloseLeaderboard += OnCloseLeaderboard;
                    StatusbarEventsPull.Instance.PublishShowStatusbar(false);
                    EventsPull.Instance.PublishFadeScene(leaderboardHub, false, true);
                }
            }
            else
                StatusbarEventsPull.Instance.PublishShowStatusbar(true);
        }
        else
        {
            if (currSubSceneName == "PauseHub" || currSubSceneName == "getBoosterHub")
            {
                // While the pause or get-booster hub is up, touch recognition is set to empty so
                // the board does not react beneath it.
                EventsPull.Instance.PublishTouchRecognizeType(TOUCH_RECOGNIZE_TYPE.TRT_EMPTY, BOOSTER_TYPE.BT_EMPTY);
                subScene.SetActive(show);
                StatusbarEventsPull.Instance.PublishShowStatusbar(true);
            }
            else if (currSubSceneName == "levelResultsHub")
            {
                // The directional light is off while the results hub is shown.
                directionalLight.enabled = !show;
                subScene.SetActive(show);
            }
            else if (currSubSceneName == "inAppPurchasesHub")
            {
				subScene.SetActive(show);
				PurchaseControllerEventsPull.Instance.PublishUpdateData();
            }
            else if (subScene.name == "leaderboardHub")
            {
                // The camera moves 2000 units along x while the leaderboard photos load, then
                // moves back. pos holds the shifted position, so subtracting inside the callback
                // returns the camera to exactly where it was. For example, 0 becomes 2000 during
                // loading and 0 again afterward.
                Vector3 pos = Camera.main.transform.position;
                pos.x += (2000.0f);
                Camera.main.transform.position = pos;

                if (ELNETROSocial.Instance.LeaderboardData != null)
                {
                    var resList = ELNETROSocial.Instance.LeaderboardData["leaderboard"] as ArrayList;
                    if (resList != null)
                    {
                        ELNETROLoadPhotos.Instance.LoadResources(resList,
                            () =>
                            {
                                subScene.SetActive(show);
                                pos.x -= (2000.0f);
                                Camera.main.transform.position = pos;
                            });
                    }
                    else
                    {
                        subScene.SetActive(show);
                        pos.x -= (2000.0f);
                        Camera.main.transform.position = pos;
                    }
                }
                else
                {
                    subScene.SetActive(show);
                    pos.x -= (2000.0f);
                    Camera.main.transform.position = pos;
                }
            }
        }
    }

    void OnFadeSceneFinish(SCENES_LIST sceneIndex)
    {
        // timeScale is static and outlives scene loads, so it is reset to 1 before loading in case
        // a pause hub left it at 0.
        Time.timeScale = 1f;
        Application.LoadLevel((int)sceneIndex);
    }

    public void OnMissionComplete()
    {
        anim.SetTrigger("isMissionUnlocked");
    }

    public void OnMissionFinish()
    {
		EventsPull.Instance.PublishFadeScene(SCENES_LIST.SL_LEVELS_SCENE);
    }

	public void OnShowStatusbar()
	{
		StatusbarEventsPull.Instance.PublishShowStatusbar(true);
	}

    /// <summary>
    /// With bombs available, the button toggles. When it becomes stuck, the slower is reset to
    /// enabled so only one booster is stuck at a time, and touch targets the bomb; when it is
    /// unstuck, touch returns to swipe. With no bombs left, time is stopped and the get-booster hub
    /// opens for the bomb.
    /// </summary>
    public void OnClickNeedBombBooster()
    {
        SoundsEventsPull.Instance.PublishPlaySound(SOUNDS_LIST.SL_BUTTON_CLICK);
        if (ELNETROScenario.Instance.BoosterBombCount > 0)
        {
            boosterBombButton.GetComponent<BoosterButtonSctipt>().Clicked();
            BOOSTER_BUTTON_STATE_TYPE state = boosterBombButton.GetComponent<BoosterButtonSctipt>().State;
            if (state == BOOSTER_BUTTON_STATE_TYPE.BBST_STICKED)
            {
                boosterSlowerButton.GetComponent<BoosterButtonSctipt>().State = BOOSTER_BUTTON_STATE_TYPE.BBST_ENABLED;
                EventsPull.Instance.PublishTouchRecognizeType(TOUCH_RECOGNIZE_TYPE.TRT_TOUCH, BOOSTER_TYPE.BT_BOMB);
            }
            else
                EventsPull.Instance.PublishTouchRecognizeType(TOUCH_RECOGNIZE_TYPE.TRT_SWIPE, BOOSTER_TYPE.BT_EMPTY);
        }
        else
        {
            getBoosterHub = Instantiate(getBoosterHubPref);
            getBoosterHub.name = "getBoosterHub";
            getBoosterHub.GetComponent<getBoosterController>().OnCloseBooster += OnCloseBooster;
            getBoosterHub.GetComponent<getBoosterController>().UpdateData(BOOSTER_TYPE.BT_BOMB);
            if (getBoosterHub != null)
            {
                Time.timeScale = 0;
                EventsPull.Instance.PublishFadeScene(getBoosterHub, true, true);
            }
        }
    }

    /// <summary>
    /// Fades out the get-booster hub; its hide branch in OnFadeSubSceneFinish restores time and
    /// reloads the counts.
    /// </summary>
    private void OnCloseBooster(GameObject popupObject)
    {
        EventsPull.Instance.PublishFadeScene(popupObject, true, false);
        StatusbarEventsPull.Instance.PublishShowStatusbar(false);
    }

    /// <summary>
    /// Mirrors the bomb handler, with the slower and bomb roles swapped.
    /// </summary>
    public void OnClickNeedSlowerBooster()
    {
        SoundsEventsPull.Instance.PublishPlaySound(SOUNDS_LIST.SL_BUTTON_CLICK);
        if (ELNETROScenario.Instance.BoosterSlowerCount > 0)
        {
            boosterSlowerButton.GetComponent<BoosterButtonSctipt>().Clicked();
            BOOSTER_BUTTON_STATE_TYPE state = boosterSlowerButton.GetComponent<BoosterButtonSctipt>().State;
            if (state == BOOSTER_BUTTON_STATE_TYPE.BBST_STICKED)
            {
                boosterBombButton.GetComponent<BoosterButtonSctipt>().State = BOOSTER_BUTTON_STATE_TYPE.BBST_ENABLED;
                EventsPull.Instance.PublishTouchRecognizeType(TOUCH_RECOGNIZE_TYPE.TRT_TOUCH, BOOSTER_TYPE.BT_SLOWER);
            }
            else
                EventsPull.Instance.PublishTouchRecognizeType(TOUCH_RECOGNIZE_TYPE.TRT_SWIPE, BOOSTER_TYPE.BT_EMPTY);
        }
        else
        {
            getBoosterHub = Instantiate(getBoosterHubPref);
            getBoosterHub.name = "getBoosterHub";
            getBoosterHub.GetComponent<getBoosterController>().OnCloseBooster += OnCloseBooster;
            getBoosterHub.GetComponent<getBoosterController>().UpdateData(BOOSTER_TYPE.BT_SLOWER);
            if (getBoosterHub != null)
            {
                Time.timeScale = 0;
                EventsPull.Instance.PublishFadeScene(getBoosterHub, true, true);
            }
        }
    }

    /// <summary>
    /// Refreshes the count from the scenario and sets the state. A timer starts only for a positive
    /// value, so the disabled updates that pass 0 start none.
    /// </summary>
    void OnNeedUpdateBoosterButton(BOOSTER_TYPE type, BOOSTER_BUTTON_STATE_TYPE stateType, float timerValue)
    {
        if (type == BOOSTER_TYPE.BT_BOMB)
        {
            boosterBombButton.GetComponent<BoosterButtonSctipt>().Count = ELNETROScenario.Instance.BoosterBombCount;
            boosterBombButton.GetComponent<BoosterButtonSctipt>().State = stateType;
            if (timerValue > 0)
                boosterBombButton.GetComponent<BoosterButtonSctipt>().StartTimer(timerValue);
        }
        else if (type == BOOSTER_TYPE.BT_SLOWER)
        {
            boosterSlowerButton.GetComponent<BoosterButtonSctipt>().Count = ELNETROScenario.Instance.BoosterSlowerCount;
            boosterSlowerButton.GetComponent<BoosterButtonSctipt>().State = stateType;
            if (timerValue > 0)
                boosterSlowerButton.GetComponent<BoosterButtonSctipt>().StartTimer(timerValue);
        }
    }

    private void SendFlurry(int levelNum, bool isWin, int score, float time)
    {
    }
}
