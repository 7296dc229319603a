/*
 * Drives a reusable animated popup. ShowPopup activates one content child chosen by content type,
 * sets the message text and fires the show animation trigger; ClosePopup records a step and fires
 * the close trigger. ShowContext and CloseContext report the stored step to subscribers of
 * OnShowContext and OnCloseContext. The click handlers forward a button type through
 * OnButtonClick, and ShowButtons and HideButtons toggle which buttons are visible.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;

public class UniversalPopupController : MonoBehaviour 
{
	public event Action<STEP_TYPE> OnCloseContext;
	public event Action<STEP_TYPE> OnShowContext;

	public event Action<UP_BUTTON_TYPE> OnButtonClick;
	
	public GameObject popupContent;
	
	public Text messageText;
	
	public GameObject buttonLeft;
	
	public GameObject buttonMid;
	
	public GameObject buttonRight;
	
	public GameObject logInButton;

	public GameObject closeButton;

	public GameObject energyButton;

	public GameObject boostersIcon;
	
	private Animator popupAnimator;
	
	private float showDelay = 0f;
	
	/// <summary>
	/// The step set by the latest ShowPopup or ClosePopup call; ShowContext and CloseContext pass
	/// this value, so a later call overwrites one not yet reported.
	/// </summary>
	private STEP_TYPE step = STEP_TYPE.ST_NOT_AVIALABLE;
	
	void Awake()
	{
		popupAnimator = gameObject.GetComponent<Animator>();
	}
	
	private void CloseContext()
	{
		if(OnCloseContext != null)
		{
			OnCloseContext(step);
		}
	}
	
	/// <summary>
	/// With a positive delay, the show event is raised after that many real seconds, so it fires
	/// even when timeScale is zero; step is read when the wait ends, not when it starts.
	/// </summary>
	private void ShowContext()
	{
		if(showDelay > 0f)
		{
			StartCoroutine(WaitForRealSeconds(showDelay));
		}
		else
		{
			if(OnShowContext != null)
			{
				OnShowContext(step);
			}
		}
	}
	
	IEnumerator WaitForRealSeconds(float delay)
	{
 		float start = Time.realtimeSinceStartup;
		while (Time.realtimeSinceStartup < start + delay)
		{
    		yield return null;
		}
		
		if(OnShowContext != null)
		{
			OnShowContext(step);
		}
	}

	public void ShowPopup(POPUP_CONTENT_TYPE contentType, object contentData, STEP_TYPE sType = STEP_TYPE.ST_NOT_AVIALABLE, float delay = 0f)
	{
		int count = popupContent.transform.childCount;
		int ct = (int)contentType;
		
		step = sType;
		showDelay = delay;
		
		// The content type's integer value is used as a child index: a value of 0 activates the
		// first child and hides the rest, and a value past the child count hides all of them.
		for(int i = 0; i < count; i++)
		{
			if(i == ct)
			{
				popupContent.transform.GetChild(i).gameObject.SetActive(true);
			}
			else
			{
				popupContent.transform.GetChild(i).gameObject.SetActive(false);
			}
		}

		if(contentData != null && contentType == POPUP_CONTENT_TYPE.PCT_TEXT)
		{
			messageText.text = Convert.ToString(contentData);
		}
		
		popupAnimator.SetTrigger("PopupShow");
	}
	
	public void ClosePopup(STEP_TYPE sType = STEP_TYPE.ST_NOT_AVIALABLE)
	{
		step = sType;
		
		popupAnimator.SetTrigger("PopupClose");
	}
	
	public void OnClickButtonLeft()
	{
		if(OnButtonClick != null)
		{
			OnButtonClick(UP_BUTTON_TYPE.UP_LEFT);
		}
	}
	
	public void OnClickButtonMid()
	{
		if(OnButtonClick != null)
		{
			OnButtonClick(UP_BUTTON_TYPE.UP_MID);
		}
	}
	
	public void OnClickButtonRight()
	{
		if(OnButtonClick != null)
		{
			OnButtonClick(UP_BUTTON_TYPE.UP_RIGHT);
		}
	}
	
	public void OnClickLogInButton()
	{
		if(OnButtonClick != null)
		{
			OnButtonClick(UP_BUTTON_TYPE.UP_LOG_IN);
		}
	}
	
	public void OnClickCloseButton()
	{
		if(OnButtonClick != null)
		{
			OnButtonClick(UP_BUTTON_TYPE.UP_CLOSE);
		}
	}
	
	public void OnClickEnergyButton()
	{
		if(OnButtonClick != null)
		{
			OnButtonClick(UP_BUTTON_TYPE.UP_ENERGY);
		}
	}
	
	/// <summary>
	/// Only turns buttons on; HideButtons must be called first to clear buttons left visible from
	/// an earlier state.
	/// </summary>
	public void ShowButtons(UP_BUTTON_TYPE[] buttons)
	{
		foreach(UP_BUTTON_TYPE buttonType in buttons)
		{
			if(buttonType == UP_BUTTON_TYPE.UP_CLOSE)
			{
				closeButton.SetActive(true);
			}
			else if(buttonType == UP_BUTTON_TYPE.UP_ENERGY)
			{
				energyButton.SetActive(true);
			}
			else if(buttonType == UP_BUTTON_TYPE.UP_LEFT)
			{
				buttonLeft.SetActive(true);
			}
			else if(buttonType == UP_BUTTON_TYPE.UP_LOG_IN)
			{
				logInButton.SetActive(true);
			}
			else if(buttonType == UP_BUTTON_TYPE.UP_MID)
			{
				buttonMid.SetActive(true);
			}
			else if(buttonType == UP_BUTTON_TYPE.UP_RIGHT)
			{
				buttonRight.SetActive(true);
			}
		}
	}
	
	public void HideButtons()
	{
		closeButton.SetActive(false);
		
		energyButton.SetActive(false);
		
		buttonLeft.SetActive(false);
		
		logInButton.SetActive(false);
		
		buttonMid.SetActive(false);
		
		buttonRight.SetActive(false);
	}
}
