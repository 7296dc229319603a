/*
 * Turns numeric swipe strings into ISN_SwipeDirection values and raises OnSwipe with them.
 */
using UnityEngine;
using System;

public class ISN_GestureRecognizer : ISN_Singleton<ISN_GestureRecognizer> {


	/// <summary>
	/// The empty default handler lets OnSwipe be invoked without a null check.
	/// </summary>
	public event Action<ISN_SwipeDirection> OnSwipe = delegate {};

	void Awake() {
	}

	void OnSwipeAction(string data) {
		int direction =  Convert.ToInt32(data);
		OnSwipe((ISN_SwipeDirection) direction);
	}
	
}
