/*
 * Back-button handler that plays a click sound and raises OnCloseInfo with its own GameObject and
 * a null string, so a listener can close the panel.
 */
using System;
using UnityEngine;

public class InfoController : MonoBehaviour {
	public event Action<GameObject,string> OnCloseInfo; //заглушка для анимации

	private void BackButtonPressed() {
		SoundsEventsPull.Instance.PublishPlaySound(SOUNDS_LIST.SL_BUTTON_CLICK);
		
		if (OnCloseInfo != null) {
			OnCloseInfo(gameObject,null);
		}
	}
}
