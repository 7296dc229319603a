/*
 * Shows one animated popup body. ShowPopup activates only the popupContent child whose index
 * equals the content type, fills its text and fires the "PopupShow" trigger, while CloseSubPopup
 * fires "PopupClose", or reports the close at once if nothing is shown. ShowContext and
 * CloseContext raise OnShowContext and OnCloseContext with the step stored by the last show or
 * close, and the show event fires after showDelay real seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopupContentController : MonoBehaviour {

	public GameObject popupContent;
	public Text messageText;

	public Text userMessageHeadText;
	public Text userMessageScoreText;


	private float showDelay;
	private bool isShow;
	/// <summary>
	/// Set while a close animation runs, so ShowContext is ignored until CloseContext clears it.
	/// </summary>
	private bool wait;
	public event Action<STEP_TYPE> OnCloseContext;
	public event Action<STEP_TYPE> OnShowContext;
	private STEP_TYPE step = STEP_TYPE.ST_NOT_AVIALABLE;
	private Animator popupAnimator;

	//-----------------------------------
	public bool IsShow { get { return isShow; } }
	//-------------------------------------------
	void Awake() {
		popupAnimator = GetComponent<Animator>();
		if (popupContent == null || popupAnimator == null || messageText == null || userMessageHeadText == null || userMessageScoreText == null) {
			ELNETROLog.ShowMessage (MESSAGE_TYPE.MT_ERROR, "Не заданы параметры скрипта PopupContentController.");
			return;
		}
	}
	//-------обработка событий
	private void CloseContext() {
		if (OnCloseContext != null) {
			OnCloseContext (step);
		}
		wait = false;
	}
	private void ShowContext() {
		if (wait) {
			return;
		}
		if (showDelay > 0f) {
			StartCoroutine (WaitForRealSeconds (showDelay));
		} else if (OnShowContext != null) {
			OnShowContext (step);
		}
	}
	private IEnumerator WaitForRealSeconds(float delay) {
		float start = Time.realtimeSinceStartup;
		// realtimeSinceStartup is used, so the delay still runs when Time.timeScale is zero; for
		// example, a delay of 2 fires about 2 s after ShowContext.
		while (Time.realtimeSinceStartup < start + delay) {
			yield return null;
		}
		if (OnShowContext != null) {
			OnShowContext (step);
		}
	}

	//---------открытие и закрытие попапов
	public void CloseSubPopup(STEP_TYPE sType) {
		if (!isShow) {
			step = sType;
			isShow = false;
			CloseContext ();
		} else {
			wait = true;
			step = sType;
			popupAnimator.SetTrigger ("PopupClose");
			isShow = false;
		}
	}
	public void ShowPopup (POPUP_CONTENT_TYPE contentType, object contentData, STEP_TYPE sType, float delay = 0f) {
		// A show request while the popup is already shown is ignored.
		if(isShow) {
			return;
		}
		int childCount = popupContent.transform.childCount;
		// For example, a content type with value 1 activates child 1 and hides the rest; a value
		// past the child count hides them all.
		int activeChildIndex = (int)contentType;
		showDelay = delay;
		for (int i = 0; i < childCount; i++) {
			if (i == activeChildIndex) {
				popupContent.transform.GetChild (i).gameObject.SetActive (true);
			} else {
				popupContent.transform.GetChild (i).gameObject.SetActive (false);
			}
		}
		if (contentData != null) {
			if (contentType == POPUP_CONTENT_TYPE.PCT_TABLE) {
				EventsPull.Instance.PublishGetData (contentData as ArrayList, false);
			} else if (contentType == POPUP_CONTENT_TYPE.PCT_TEXT) {
				messageText.text = Convert.ToString(contentData);
			}
			else if (contentType == POPUP_CONTENT_TYPE.PCT_USER_RESULTS) {
				// PCT_USER_RESULTS expects a Hashtable with "HeadText" and "Result" entries.
				Hashtable textData = contentData as Hashtable;
				userMessageHeadText.text = Convert.ToString (textData ["HeadText"]);
				userMessageScoreText.text = DefineValues.ToTriadString (textData ["Result"]);
			}
		}
		step = sType;
		isShow = true;
		popupAnimator.SetTrigger ("PopupShow");
	}

}
