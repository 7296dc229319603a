/*
 * Fills the level's start screen with a localized title and message from the current level
 * parameters, and when its button is pressed freezes touch, waits half a second and then announces
 * the level start with its own game object.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

//Старт экран, который показывается когда начинается уровень.
public class MessageHubController : MonoBehaviour {
	//========================================
	//===============PUBLIC VAR===============
	//========================================
	//Текст заголовка и сообщения.
	public Text messageHead;
	public Text messageText;

	//========================================
	//===============LIFE CYCLE===============
	//========================================
	void Awake() {
		// Both text fields must be set in the scene; otherwise only an error is logged and the
		// texts are left as they are.
		if (messageHead == null || messageText == null) {
			ELNETROLog.ShowMessage (MESSAGE_TYPE.MT_ERROR, "Не заданы параметры скрипта MessageHubController.");
			return;
		}

		string head = ELNETROLocalizationManager.sharedManager.localizedStringForKey (ELNETROScenario.Instance.LvlParams.MessageHead);
		string messg = ELNETROLocalizationManager.sharedManager.localizedStringForKey (ELNETROScenario.Instance.LvlParams.MessageText);
		// BossTime is substituted into placeholders such as {0}; a message without placeholders
		// comes out unchanged.
		messg = string.Format (messg, ELNETROScenario.Instance.LvlParams.BossTime);

		messageHead.text = head;
		messageText.text = messg;
	}

	//========================================
	//=================SUB FUNCT==============
	//========================================
	//=================INPUT==================
	public void OnStartLevelAfterMessage() {
		SoundsEventsPull.Instance.PublishPlaySound (SOUNDS_LIST.SL_BUTTON_CLICK);
		CameraParams.TouchFreeze = true;
		StartCoroutine (SubFunctStartLevel ());
	}
	IEnumerator SubFunctStartLevel() {
		yield return new WaitForSeconds(0.5f);
		EventsPull.Instance.PublishStartLevelAfterMessage(gameObject);
	}
}
