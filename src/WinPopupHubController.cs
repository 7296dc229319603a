/*
 * Shows or hides the friends-results hub through its Animator in response to
 * WinPopupHubControllerEventsPull events. OnSetData loads friends' results for the current level
 * and publishes them. Only after that succeeds does isSetting let the show and close triggers
 * fire.
 */
using UnityEngine;
using System.Collections;

public class WinPopupHubController : MonoBehaviour 
{
	private Animator anim;
	private bool isSetting=false;
	
	void Awake() {
		anim=GetComponent<Animator>();
		isSetting=false;
		
		if (anim == null) {
			ELNETROLog.ShowMessage(MESSAGE_TYPE.MT_ERROR, "Не заданы параметры скрипта WinPopupHubController.");
			// Without an Animator, no events are subscribed, so the hub stays inert.
			return;
		}
	
		
		WinPopupHubControllerEventsPull.Instance.SubscibeSetData(OnSetData);
		WinPopupHubControllerEventsPull.Instance.SubscibeNeedShowHub(OnNeedShow);
		WinPopupHubControllerEventsPull.Instance.SubscibeNeedCloseHub(OnNeedClose);
	}
	
	//нужно установить данные
	private void OnSetData() {
		ArrayList friendsResults=ELNETROSocial.Instance.GetFriendsResultByLabelNum(ELNETROScenario.Instance.CurrentLevel);
		// If no results are available, isSetting stays false and later show or close requests are
		// ignored.
		if (friendsResults != null) {
			isSetting=true;
			EventsPull.Instance.PublishGetData(friendsResults, true);
		}
	}
	
	//нужно показать
	private void OnNeedShow() {
		if (isSetting) {
			anim.SetTrigger("PopupShow");
		}
	}
	
	//нужно скрыть
	private void OnNeedClose() {
		if (isSetting) {
			anim.SetTrigger("PopupClose");
		}
	}
}
