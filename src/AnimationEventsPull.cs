/*
 * Static relay for two tutorial-animation events, start and finish. Each event holds one
 * Action<object> callback, and publishing with no subscriber does nothing.
 */
using System;

public static class AnimationEventsPull {
	//определяем события
	public static void SubscibeTutorialAnimationStart(Action<object> callback) {
		// This is an assignment, not +=, so a later subscriber replaces the earlier one and only
		// the last registered listener gets start events.
		_tutorialAnimationStart = callback;
	}
	
	public static void PublishTutorialAnimationStart(object obj) {
		if (_tutorialAnimationStart != null) {
			_tutorialAnimationStart(obj);
		}
	}
	
	public static void SubscibeTutorialAnimationFinish(Action<object> callback) {
		_tutorialAnimationFinish = callback;
	}
	
	public static void PublishTutorialAnimationFinish(object obj) {
		if (_tutorialAnimationFinish != null) {
			_tutorialAnimationFinish(obj);
		}
	}

	private static Action<object> _tutorialAnimationStart = null;
	private static Action<object> _tutorialAnimationFinish = null;
}
