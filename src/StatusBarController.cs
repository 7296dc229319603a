/*
 * Drives a persistent status bar showing score, energy, booster counts and the social profile,
 * plus a sub-panel. It subscribes to StatusbarEventsPull for show, refresh and sub-panel queries,
 * and publishes button presses through FBConnectEventsPull and SoundsEventsPull. Switching panels
 * takes two phases: closesubpanel stores the next panel and plays the hide animation, then
 * onSubPaneHideAnimationFinished fills in and shows that panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class StatusBarController : MonoBehaviour {
	/// <summary>
	/// Static, so it outlives scene loads; the first controller to run Awake sets it and nothing
	/// here clears it.
	/// </summary>
	private static bool isCreated = false;
	[SerializeField] private GameObject contentConnect = null;
	[SerializeField] private GameObject contentSynchLogOut = null;
	[SerializeField] private Text HiScoreText = null;
	[SerializeField] private Text EnergyCurrency = null;
	[SerializeField] private Text UserName = null;
	[SerializeField] private Text BoosterBombCount = null;
	[SerializeField] private Text BoosterSlowerCount = null;
	[SerializeField] private Image UserPhoto = null;
	[SerializeField] private GameObject BoosterBomb = null;
	[SerializeField] private GameObject BoosterSlower = null;
	[SerializeField] private GameObject animHintConnectToFB = null;
	private Animator anim = null;
	/// <summary>
	/// Panel shown, or the panel to show once the hide animation ends; SPT_EMPTY means none.
	/// </summary>
	private SUB_PANEL_TYPE currentSubPanel = SUB_PANEL_TYPE.SPT_EMPTY;
	/// <summary>
	/// True only between ShowConnection and the end of the next hide animation; other panels do not
	/// set it.
	/// </summary>
	private bool subPanelShow = false;
	void Awake ()
	{
		// Any later copy destroys itself before subscribing, so the events keep the first
		// controller's handlers.
		if (isCreated) {
			Destroy (gameObject);
			return;
		}
		
		isCreated = true;
		DontDestroyOnLoad (transform.gameObject);
		currentSubPanel = SUB_PANEL_TYPE.SPT_EMPTY;
		StatusbarEventsPull.Instance.SubscibeShowStatusbar (OnShowStatusbar);
		StatusbarEventsPull.Instance.SubscibeUpdateContent (ShowUserParams);
		StatusbarEventsPull.Instance.SubscibeGetSubPanelStatus (OnGetSubPanelStatus);
	}
	
	void Start ()
	{
		// Until this runs anim is null and SetTrigger ignores requests, so events arriving between
		// Awake and Start change no animation.
		anim = GetComponent<Animator> ();
	}
	
	private void OnShowStatusbar (bool show)
	{
		if (show) {
			ShowUserParams ();
			SetTrigger ("StatusBarShow");
		} else {
			animHintConnectToFB.SetActive(false);
			SetTrigger ("StatusBarHide");
		}
	}

	private void SetTrigger (string triggerName)
	{
		if (anim == null)
			return;
		// Clearing every trigger first stops one queued earlier, such as a pending hide, from
		// firing after the new one.
		anim.ResetTrigger ("StatusBarShow");
		anim.ResetTrigger ("StatusBarHide");
		anim.ResetTrigger ("SubPanelShow");
		anim.ResetTrigger ("SubPanelHide");
		anim.SetTrigger (triggerName);
	}
	
	private void ShowUserParams ()
	{
		HiScoreText.text = ELNETROScenario.Instance.HiScore;
		EnergyCurrency.text = DefineValues.ToTriadString (ELNETROScenario.Instance.EnergyCurrency);
		BoosterBombCount.text = ELNETROScenario.Instance.BoosterBombCount.ToString();
		BoosterSlowerCount.text = ELNETROScenario.Instance.BoosterSlowerCount.ToString();

		USER_MESS_STATE state = ELNETROScenario.Instance.UserStates;
		if ((state & USER_MESS_STATE.UMS_REFILLED_BOMB) == USER_MESS_STATE.UMS_REFILLED_BOMB) {
			BoosterBomb.transform.GetChild(1).gameObject.SetActive(false);		// No Price Tag
			BoosterBomb.transform.GetChild(2).gameObject.SetActive(true);		// Preloader - Waiting for next Coins
		} else {
			BoosterBomb.transform.GetChild(1).gameObject.SetActive(true);
			BoosterBomb.transform.GetChild(2).gameObject.SetActive(false);
		}

		if ((state & USER_MESS_STATE.UMS_REFILLED_SLOWER) == USER_MESS_STATE.UMS_REFILLED_SLOWER) {
			BoosterSlower.transform.GetChild(1).gameObject.SetActive(false);	// No Price Tag
			BoosterSlower.transform.GetChild(2).gameObject.SetActive(true);		// Preloader - Waiting for next Coins
		} else {
			BoosterSlower.transform.GetChild(1).gameObject.SetActive(true);
			BoosterSlower.transform.GetChild(2).gameObject.SetActive(false);
		}
			
		// With a social login the name and photo come from the profile; otherwise the photo is
		// hidden and a localized placeholder name is shown.
		if (ELNETROSocial.Instance.IsFBLogged()) {
			UserName.text = ELNETROScenario.Instance.UserFBName;
			UserPhoto.enabled = true;
			GetComponent<GetPhotoScript>().StartGetPhoto(UserPhoto, ELNETROScenario.Instance.UserFBID);
		} else {
			UserPhoto.enabled = false;
			UserName.text = ELNETROLocalizationManager.sharedManager.localizedStringForKey ("PlayerName");
		}
	}

	private void setcontent(SUB_PANEL_TYPE type)
	{
		// Only the connect and logout panels have content of their own; every other type,
		// SPT_EMPTY included, hides both.
		if(type == SUB_PANEL_TYPE.SPT_FB_CONNECT) { // Connect panel
			contentConnect.SetActive(true);
			contentSynchLogOut.SetActive(false);
		} else if(type == SUB_PANEL_TYPE.SPT_FB_LOGOUT) { // SynchLogout panel
			contentConnect.SetActive(false);
			contentSynchLogOut.SetActive(true);
		} else if(type == SUB_PANEL_TYPE.SPT_REFILL_BOMB_BOOSTERS) { // nothing
			contentConnect.SetActive(false);
			contentSynchLogOut.SetActive(false);
		} else if(type == SUB_PANEL_TYPE.SPT_REFILL_SLOW_BOOSTERS) { // nothing
			contentConnect.SetActive(false);
			contentSynchLogOut.SetActive(false);
		} else {
			contentConnect.SetActive(false);
			contentSynchLogOut.SetActive(false);
		}
	}
	
	private void showsubpanel(SUB_PANEL_TYPE type)
	{
		animHintConnectToFB.SetActive(false);
		if(currentSubPanel == type) return;
		
		if(currentSubPanel == SUB_PANEL_TYPE.SPT_EMPTY) {
			currentSubPanel = type;
			setcontent(currentSubPanel);
			SetTrigger ("SubPanelShow");
		} else {
			// Another panel is open: hide it first, and the hide-finished handler then shows type.
			closesubpanel(type);
		}
	}
	
	private void closesubpanel(SUB_PANEL_TYPE type)
	{
		currentSubPanel = type;
		SetTrigger ("SubPanelHide");
	}
	
	public void ShowConnection()
	{
		subPanelShow = true;
		SUB_PANEL_TYPE type;
		if (ELNETROSocial.Instance.IsFBLogged()) {
			type = SUB_PANEL_TYPE.SPT_FB_LOGOUT;
		} else  {
			type = SUB_PANEL_TYPE.SPT_FB_CONNECT;
		}
		SoundsEventsPull.Instance.PublishPlaySound(SOUNDS_LIST.SL_BUTTON_CLICK);
		showsubpanel(type);
	}
	
	public void ShowRefillBombBoosters()
	{
		// The refill panel opens only when the booster is used up; with a count of 3 the call
		// returns at once.
		if (ELNETROScenario.Instance.BoosterBombCount != 0)
			return;
		showsubpanel(SUB_PANEL_TYPE.SPT_REFILL_BOMB_BOOSTERS);
	}
	
	public void ShowRefillSlowerBoosters()
	{
		if (ELNETROScenario.Instance.BoosterSlowerCount != 0)
			return;
		showsubpanel(SUB_PANEL_TYPE.SPT_REFILL_SLOW_BOOSTERS);
	}
	
	public void ShowEnrgyStore()
	{
		SoundsEventsPull.Instance.PublishPlaySound(SOUNDS_LIST.SL_BUTTON_CLICK);
		// With no panel open the store opens at once; otherwise SPT_ENERGY_STORE is queued and
		// opens after the hide animation finishes.
		if(currentSubPanel == SUB_PANEL_TYPE.SPT_EMPTY) {
			FBConnectEventsPull.Instance.PublishShowEnergyStore();
		} else {
			closesubpanel(SUB_PANEL_TYPE.SPT_ENERGY_STORE);
		}
	}
	
	public void HideSubpanel()
	{
		closesubpanel(SUB_PANEL_TYPE.SPT_EMPTY);
	}
	
	public void onConnectButtonPressed()
	{
		SoundsEventsPull.Instance.PublishPlaySound(SOUNDS_LIST.SL_BUTTON_CLICK);
		FBConnectEventsPull.Instance.PublishFBConnect(true);
		closesubpanel(SUB_PANEL_TYPE.SPT_EMPTY);
	}
	
	public void onSynchronizeButtonPressed()
	{
		SoundsEventsPull.Instance.PublishPlaySound(SOUNDS_LIST.SL_BUTTON_CLICK);
		FBConnectEventsPull.Instance.PublishSynchronize();
		closesubpanel(SUB_PANEL_TYPE.SPT_EMPTY);
	}
	
	public void onLogoutButtonPressed()
	{
		SoundsEventsPull.Instance.PublishPlaySound(SOUNDS_LIST.SL_BUTTON_CLICK);
		FBConnectEventsPull.Instance.PublishFBConnect(false);
		closesubpanel(SUB_PANEL_TYPE.SPT_EMPTY);
	}
	
	public void onStatusBarShowAnimationFinished ()
	{
		if (ELNETROScenario.Instance.EmptyFBProfile) {
			animHintConnectToFB.SetActive(true);
			// The hint object is active whenever the profile is empty; its animation plays only
			// when Chance(20) returns true.
			if (DefineValues.Chance(20)) {
				animHintConnectToFB.GetComponent<Animator>().SetTrigger("HintConnectShow");
			}
		}
	}
	
	// Статус-бар ушел
	public void onStatusBarHideAnimationFinished ()
	{
	}
	
	
	public void onSubPanelShowAnimationFinished ()
	{
	}
	
	public void onSubPaneHideAnimationFinished ()
	{
		// Second phase: content for the queued panel is set even for SPT_EMPTY, which hides both
		// content objects.
		setcontent(currentSubPanel);
		if (currentSubPanel != SUB_PANEL_TYPE.SPT_EMPTY) {

			if (currentSubPanel == SUB_PANEL_TYPE.SPT_ENERGY_STORE) {
				// The store is not a sub-panel, so the state goes back to empty before the store
				// is requested.
				currentSubPanel = SUB_PANEL_TYPE.SPT_EMPTY;
				FBConnectEventsPull.Instance.PublishShowEnergyStore();
			} else {
				SetTrigger("SubPanelShow");
			}
		}
		subPanelShow = false;
	}
	
	private void OnGetSubPanelStatus(Action<bool> result)
	{
		if (result != null) {
			// The caller learns the value first, then an open panel starts closing.
			result (subPanelShow);
		}
		if (subPanelShow) {
			closesubpanel (SUB_PANEL_TYPE.SPT_EMPTY);
			}
	}

}
