/*
 * Routes game events between components through one shared EventsPull that is created on first
 * use. A component registers a callback with a Subscibe method, and another component fires it
 * with the matching Publish method, which passes its arguments straight through. Most channels
 * keep a single callback in one field, so each new subscription replaces the previous one and a
 * null callback clears it. The level-data-read, game-over and target-animation channels instead
 * keep a list and call every callback in subscription order. Publishing with no subscriber does
 * nothing, so a subscription must exist before the publish it should hear.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class EventsPull
{
	/// <summary>
	/// Created on first access to Instance and dropped by Destroy. Every subscription lives in this
	/// object, so after Destroy the next Instance starts with no subscribers and components must
	/// subscribe again.
	/// </summary>
	static EventsPull _instance;
	
	/// <summary>
	/// Single-slot channel: its Subscibe method assigns rather than combines, so only the latest
	/// callback is ever called.
	/// </summary>
	System.Action<float> _blockGeneratorStart;
	System.Action<bool> _blockGeneratorStop;
	System.Action<GameObject> _blockGeneratorNewBlock;
	System.Action<bool> _blockGeneratorCantFindFreePlace;
	System.Action<BlockPoint> _generateNewBombBooster;
	System.Action _setSlowMotion;
	System.Action<object> _startReadLevelData;
	/// <summary>
	/// One of the three list channels. It is created on first subscribe and never shrinks, so the
	/// same callback added twice runs twice per publish.
	/// </summary>
	List<System.Action<bool>> _levelDataReaded;
	System.Action<GameObject,BLOCKS_DIRECTION> _blockSwipeRecognized;
	System.Action<Vector2,BLOCKS_DIRECTION> _blockSwipeNotRecognized;
	System.Action<Vector2,BOOSTER_TYPE> _tapRecognized;
	System.Action<GameObject> _blockAway;
	System.Action<GameObject> _blockStoped;
	System.Action<GameObject> _blockBoom;
	System.Action<GameObject,bool> _blockSaw;
	System.Action<GameObject> _boosterBoom;
	System.Action<TOUCH_RECOGNIZE_TYPE, BOOSTER_TYPE> _touchRecognizeType;
	System.Action<BOOSTER_TYPE, BOOSTER_BUTTON_STATE_TYPE, float> _updateBoosterButton;
	System.Action<object> _startAnimationEnded;
	List<System.Action<bool>> _gameOver;
	System.Action<int> _levelChoice;
	List<System.Action<Targets>> _targetAnimationPosition;
	System.Action<bool> _backToMenu;
	System.Action<SCENES_LIST, float> _fadeNewScene;
	System.Action<GameObject, bool, bool, string> _fadeSubScene;
	System.Action<Hashtable> _fadeUniversal;
	System.Action<SCENES_LIST> _fadeNewSceneFinish;
	System.Action<GameObject, bool, string> _fadeSubSceneFinish;
	System.Action<Hashtable> _fadeUniversalFinish;
	
	System.Action _missionComplete;

	System.Action<bool, int> _changePlanetType;
	System.Action<BG_TYPES, int> _changeBgType;
	System.Action<int> _universal;
	System.Action<GameObject> _startLevelAfterMessage;
	System.Action<STAR_STATE, int> _showStarsState;
	System.Action<int> _showScore;
	
	System.Action<ArrayList, bool> _getData;
	
	/// <summary>
	/// Because this constructor is public, code can build an instance apart from Instance;
	/// subscriptions made on such an instance are not seen by publishers that go through Instance.
	/// </summary>
	public EventsPull()
	{
	}
	
	public static EventsPull Instance
	{
		get
		{
			// Nothing is built until the first call; later calls return the same object until
			// Destroy clears the reference.
			if(_instance==null)
			{
				_instance = new EventsPull();
			}
			return _instance;
		}
	}
	
	public static void Destroy()
	{
		// Only the static reference is cleared; code still holding the old instance keeps using it
		// and its subscriptions.
		_instance=null;
	}
	
	#region UNIVERSAL

	public void SubscibeUniversal(System.Action<int> callback)
	{
		// Assignment replaces any earlier subscriber, and passing null removes it.
		_universal = callback;
	}
	
	public void PublishUniversal (int unit)
	{
		// The null check makes publishing with no subscriber a no-op; an exception thrown by the
		// callback reaches the publisher.
		if(_universal != null)
		{
			_universal.Invoke(unit);
		}
	}

	#endregion
	
	public void SubscibeBlockGeneratorStart(System.Action<float> callback)
	{
		_blockGeneratorStart = callback;
	}
	
	public void PublishBlockGeneratorStart (float unit)
	{
		if(_blockGeneratorStart != null)
		{
			_blockGeneratorStart.Invoke(unit);
		}
	}
	
	public void SubscibeBlockGeneratorStop(System.Action<bool> callback)
	{
		_blockGeneratorStop = callback;
	}
	
	public void PublishBlockGeneratorStop (bool unit)
	{
		if(_blockGeneratorStop != null)
		{
			_blockGeneratorStop.Invoke(unit);
		}
	}
	
	public void SubscibeBlockGeneratorNewBlock(System.Action<GameObject> callback)
	{
		_blockGeneratorNewBlock = callback;
	}
	
	public void PublishBlockGeneratorNewBlock (GameObject unit)
	{
		if(_blockGeneratorNewBlock != null)
		{
			_blockGeneratorNewBlock.Invoke(unit);
		}
	}
	
	public void SubscibeBlockGeneratorCantFindFreePlace(System.Action<bool> callback)
	{
		_blockGeneratorCantFindFreePlace = callback;
	}
	
	public void PublishBlockGeneratorCantFindFreePlace (bool unit)
	{
		if(null != _blockGeneratorCantFindFreePlace)
		{
			_blockGeneratorCantFindFreePlace.Invoke(unit);
		}
	}
	
	public void SubscibeGenerateNewBombBooster(System.Action<BlockPoint> callback)
	{
		_generateNewBombBooster = callback;
	}
	
	public void PublishGenerateNewBombBooster(BlockPoint pos)
	{
		if(null != _generateNewBombBooster)
		{
			_generateNewBombBooster.Invoke(pos);
		}
	}
	
	/// <summary>
	/// Parameterless channel: the subscriber learns only that the event happened.
	/// </summary>
	public void SubscibeSetSlowMotion(System.Action callback)
	{
		_setSlowMotion = callback;
	}
	
	public void PublishSetSlowMotion()
	{
		if(null != _setSlowMotion)
		{
			_setSlowMotion.Invoke();
		}
	}
	
	public void SubscibeStartReadLevelData(System.Action<object> callback)
	{
		_startReadLevelData = callback;
	}
	
	/// <summary>
	/// The payload is an untyped object passed on without checks, so the publisher and the
	/// subscriber must agree on what it holds.
	/// </summary>
	public void PublishStartReadLevelData (object unit)
	{
		if(_startReadLevelData != null)
		{
			_startReadLevelData.Invoke(unit);
		}
	}

	public void SubscibeLevelDataReaded(System.Action<bool> callback)
	{
		// The list exists only after the first subscribe, which is why PublishLevelDataReaded
		// checks it for null.
		if(_levelDataReaded == null)
		{
			_levelDataReaded = new List<System.Action<bool>>();
		}
		// There is no duplicate check and no unsubscribe method, so a callback stays until Destroy
		// drops the instance.
		_levelDataReaded.Add(callback);
	}
	
	public void PublishLevelDataReaded (bool unit)
	{
		if(_levelDataReaded != null)
		{
			// Callbacks run in subscription order, and if one throws, the rest are skipped.
			// Subscribing to this channel from inside a callback changes the list during the
			// foreach, which List<T> rejects with an InvalidOperationException.
			foreach(System.Action<bool> callback in _levelDataReaded)
			{
				callback.Invoke(unit);
			}
		}
	}
	
	public void SubscibeBlockSwipeRecognized(System.Action<GameObject,BLOCKS_DIRECTION> callback)
	{
		_blockSwipeRecognized = callback;
	}
	
	public void PublishBlockSwipeRecognized(GameObject gObj, BLOCKS_DIRECTION dir)
	{
		if(null != _blockSwipeRecognized)
		{
			_blockSwipeRecognized.Invoke(gObj, dir);
		}
	}
	
	public void SubscibeBlockSwipeNotRecognized(System.Action<Vector2,BLOCKS_DIRECTION> callback)
	{
		_blockSwipeNotRecognized = callback;
	}
	
	public void PublishBlockSwipeNotRecognized(Vector2 pos, BLOCKS_DIRECTION dir)
	{
		if(null != _blockSwipeNotRecognized)
		{
			_blockSwipeNotRecognized.Invoke(pos, dir);
		}
	}
	
	public void SubscibeTapRecognized(System.Action<Vector2,BOOSTER_TYPE> callback)
	{
		_tapRecognized = callback;
	}
	
	public void PublishTapRecognized(Vector2 pos, BOOSTER_TYPE type)
	{
		if(null != _tapRecognized)
		{
			_tapRecognized.Invoke(pos, type);
		}
	}
	
	public void SubscibeBlockAway(System.Action<GameObject> callback)
	{
		_blockAway = callback;
	}
	
	public void PublishBlockAway(GameObject gObj)
	{
		if(null != _blockAway)
		{
			_blockAway.Invoke(gObj);
		}
	}
	
	public void SubscibeBlockStoped(System.Action<GameObject> callback)
	{
		_blockStoped = callback;
	}
	
	public void PublishBlockStoped(GameObject gObj)
	{
		if(null != _blockStoped)
		{
			_blockStoped.Invoke(gObj);
		}
	}
	
	public void SubscibeBlockBoom(System.Action<GameObject> callback)
	{
		_blockBoom = callback;
	}
	
	public void PublishBlockBoom(GameObject gObj)
	{
		if(null != _blockBoom)
		{
			_blockBoom.Invoke(gObj);
		}
	}
	
	public void SubscibeBlockSaw(System.Action<GameObject,bool> callback)
	{
		_blockSaw = callback;
	}
	
	public void PublishBlockSaw(GameObject gObj, bool needSound)
	{
		if(null != _blockSaw)
		{
			_blockSaw.Invoke(gObj, needSound);
		}
	}
	
	public void SubscibeBoosterBoom(System.Action<GameObject> callback)
	{
		_boosterBoom = callback;
	}
	
	public void PublishBoosterBoom(GameObject gObj)
	{
		if(null != _boosterBoom)
		{
			_boosterBoom.Invoke(gObj);
		}
	}
	
	public void SubscibeTouchRecognizeType(System.Action<TOUCH_RECOGNIZE_TYPE, BOOSTER_TYPE> callback)
	{
		_touchRecognizeType = callback;
	}
	
	/// <summary>
	/// When boosterType is omitted, subscribers receive BOOSTER_TYPE.BT_EMPTY.
	/// </summary>
	public void PublishTouchRecognizeType(TOUCH_RECOGNIZE_TYPE touchType, BOOSTER_TYPE boosterType = BOOSTER_TYPE.BT_EMPTY)
	{
		if(null != _touchRecognizeType)
		{
			_touchRecognizeType.Invoke(touchType, boosterType);
		}
	}
	
	public void SubscibeUpdateBoosterButton(System.Action<BOOSTER_TYPE, BOOSTER_BUTTON_STATE_TYPE, float> callback)
	{
		_updateBoosterButton = callback;
	}
	
	/// <summary>
	/// timerValue defaults to 0 when omitted, so a state change without a timer still delivers a
	/// value.
	/// </summary>
	public void PublishUpdateBoosterButton(BOOSTER_TYPE type, BOOSTER_BUTTON_STATE_TYPE stateType, float timerValue = 0.0f)
	{
		if(null != _updateBoosterButton)
		{
			_updateBoosterButton.Invoke(type, stateType, timerValue);
		}
	}

	public void SubscibeStartAnimationEnded(System.Action<object> callback)
	{
		_startAnimationEnded = callback;
	}
	
	/// <summary>
	/// Like PublishStartReadLevelData, this passes an untyped object that the subscriber must cast
	/// itself.
	/// </summary>
	public void PublishStartAnimationEnded (object unit)
	{
		if(_startAnimationEnded != null)
		{
			_startAnimationEnded.Invoke(unit);
		}
	}
	
	public void SubscibeGameOver(System.Action<bool> callback)
	{
		if(_gameOver == null)
		{
			_gameOver = new List<System.Action<bool>>();
		}
		// Appends without a duplicate check, so every game-over subscriber added before Destroy is
		// kept.
		_gameOver.Add(callback);
	}
	
	public void PublishGameOver (bool unit)
	{
		if(_gameOver != null)
		{
			// Every subscriber is called, earliest first; this has the same exception and re-entry
			// behaviour as PublishLevelDataReaded.
			foreach(System.Action<bool> callback in _gameOver)
			{
				callback.Invoke(unit);
			}
		}
	}
	
	public void SubscibeLevelChoice (System.Action<int> callback)
	{
		_levelChoice = callback;
	}
	
	public void PublishLevelChoice (int unit)
	{
		if(_levelChoice != null)
		{
			_levelChoice.Invoke(unit);
		}
	}

	public void SubscibeTargetAnimationPosition(System.Action<Targets> callback)
	{
		if(_targetAnimationPosition == null)
		{
			_targetAnimationPosition = new List<System.Action<Targets>>();
		}
		// This is the third list channel, so several components can each receive the same Targets
		// value.
		_targetAnimationPosition.Add(callback);
	}

	public void PublishTargetAnimationPosition(Targets targets)
	{
		if(_targetAnimationPosition != null)
		{
			foreach(System.Action<Targets> callback in _targetAnimationPosition)
			{
				// Each callback gets the same Targets reference, so a change one subscriber makes
				// through its setters or Clear is seen by the callbacks after it.
				callback.Invoke(targets);
			}
		}
	}

	public void SubscibeBackToMenu(System.Action<bool> callback)
	{
		_backToMenu = callback;
	}
	
	public void PublishBackToMenu (bool unit)
	{
		if(_backToMenu != null)
		{
			_backToMenu.Invoke(unit);
		}
	}

	/// <summary>
	/// SubscibeFadeScene has three overloads, each feeding its own field. The compiler picks one by
	/// the callback's delegate type, so a scene, a sub-scene and a Hashtable subscriber can all be
	/// registered without replacing each other.
	/// </summary>
	public void SubscibeFadeScene(System.Action<SCENES_LIST,float> callback)
	{
		_fadeNewScene = callback;
	}
	
	/// <summary>
	/// delay defaults to 0 when omitted.
	/// </summary>
	public void PublishFadeScene (SCENES_LIST sceneIndex, float delay = 0.0f)
	{
		if(null != _fadeNewScene)
		{
			_fadeNewScene.Invoke(sceneIndex, delay);
		}
	}

	public void SubscibeFadeScene (System.Action<GameObject,bool,bool,string> callback)
	{
			_fadeSubScene = callback;
	}

	/// <summary>
	/// nextSubScene defaults to null when omitted and is passed on as is.
	/// </summary>
	public void PublishFadeScene (GameObject subScene, bool needVolumeDown, bool show, string nextSubScene = null)
	{
		if(null != _fadeSubScene)
		{
			_fadeSubScene.Invoke(subScene, needVolumeDown, show, nextSubScene);
		}
	}

	public void SubscibeFadeScene(System.Action<Hashtable> callback)
	{
		_fadeUniversal = callback;
	}
	
	/// <summary>
	/// The Hashtable is passed by reference, so its keys are whatever the publisher and subscriber
	/// agree on, and changes made by the subscriber are visible to the publisher.
	/// </summary>
	public void PublishFadeScene (Hashtable value)
	{
		if(null != _fadeUniversal)
		{
			_fadeUniversal.Invoke (value);
		}
	}
	
	/// <summary>
	/// The three SubscibeFadeSceneFinish overloads mirror the SubscibeFadeScene ones, each with its
	/// own field, so they do not replace one another.
	/// </summary>
	public void SubscibeFadeSceneFinish(System.Action<SCENES_LIST> callback)
	{
		_fadeNewSceneFinish = callback;
	}
	
	public void PublishFadeSceneFinish (SCENES_LIST sceneIndex)
	{
		if(null != _fadeNewSceneFinish)
		{
			_fadeNewSceneFinish.Invoke(sceneIndex);
		}
	}
	
	public void SubscibeFadeSceneFinish (System.Action<GameObject,bool,string> callback)
	{
		_fadeSubSceneFinish = callback;
	}
	
	public void PublishFadeSceneFinish (GameObject subScene, bool show, string nextSubScene)
	{
		if(null != _fadeSubSceneFinish)
		{
			_fadeSubSceneFinish.Invoke(subScene, show, nextSubScene);
		}
	}
	
	public void SubscibeFadeSceneFinish(System.Action<Hashtable> callback)
	{
		_fadeUniversalFinish = callback;
	}
	
	public void PublishFadeSceneFinish (Hashtable value)
	{
		if(null != _fadeUniversalFinish)
		{
			_fadeUniversalFinish.Invoke (value);
		}
	}

	public void SubscibeMissionComplete (System.Action callback)
	{
		_missionComplete = callback;
	}
	
	public void PublishMissionComplete ()
	{
		if(null != _missionComplete)
		{
			_missionComplete.Invoke();
		}
	}

	public void SubscibeChangePlanetType(System.Action<bool,int> callback)
	{
		_changePlanetType = callback;
	}
	
	public void PublishChangePlanetType(bool boss, int type)
	{
		if(null != _changePlanetType)
		{
			_changePlanetType.Invoke(boss, type);
		}
	}

	public void SubscibeChangeBgType(System.Action<BG_TYPES,int> callback)
	{
		_changeBgType = callback;
	}
	
	/// <summary>
	/// lType defaults to 0 when omitted.
	/// </summary>
	public void PublishChangeBgType(BG_TYPES bgType, int lType = 0)
	{
		if(null != _changeBgType)
		{
			_changeBgType.Invoke(bgType, lType);
		}
	}

	public void SubscibeStartLevelAfterMessage(System.Action<GameObject> callback)
	{
		_startLevelAfterMessage = callback;
	}
	
	public void PublishStartLevelAfterMessage(GameObject value)
	{
		if(null != _startLevelAfterMessage)
		{
			_startLevelAfterMessage.Invoke(value);
		}
	}
	
	public void SubscibeShowStarsState(System.Action<STAR_STATE,int> callback)
	{
		_showStarsState = callback;
	}
	
	public void PublishShowStarsState(STAR_STATE state, int hiScore)
	{
		if(null != _showStarsState)
		{
			_showStarsState.Invoke(state, hiScore);
		}
	}
	
	public void SubscibeShowScore(System.Action<int> callback)
	{
		_showScore = callback;
	}
	
	public void PublishShowScore(int currentScore)
	{
		if(null != _showScore)
		{
			_showScore.Invoke(currentScore);
		}
	}

	public void SubscibeGetData(System.Action<ArrayList,bool> callback)
	{
		_getData = callback;
	}
	
	/// <summary>
	/// The ArrayList is a reference, so the subscriber works on the publisher's own list, not a
	/// copy.
	/// </summary>
	public void PublishGetData(ArrayList data,bool gameMode)
	{
		if(_getData != null)
		{
			_getData.Invoke(data,gameMode);
		}
	}
}

/// <summary>
/// Carries a start and finish target index, a time and a snap flag to subscribers of the
/// target-animation channel; -1 in both indices marks an empty value.
/// </summary>
public class Targets
{
	int _targetStart;
	int _targetFinish;
	float _time;

	bool _snap;

	/// <summary>
	/// Starts cleared rather than at the field defaults of 0, so a new Targets reports isClear as
	/// true.
	/// </summary>
	public Targets()
	{
		Clear ();
	}

	/// <summary>
	/// Values are stored as given without checks; passing -1 for both indices gives a value that
	/// isClear treats as empty.
	/// </summary>
	public Targets(int targetStart, int targetFinish, float time, bool snap)
	{
		TargetStart = targetStart;
		TargetFinish = targetFinish;
		Time = time;
		Snap = snap;
	}

	public int TargetStart
	{
		get {return _targetStart;}
		set {_targetStart = value;}
	}

	public int TargetFinish
	{
		get {return _targetFinish;}
		set {_targetFinish = value;}
	}

	public float Time
	{
		get {return _time;}
		set {_time = value;}
	}

	public bool Snap
	{
		get {return _snap;}
		set {_snap = value;}
	}

	public void Clear()
	{
		// -1 is the empty marker for both indices; time is reset to 0 and snap to false.
		_targetStart = _targetFinish = -1;
		_time = 0.0f;
		_snap = false;
	}

	public bool isClear()
	{
		// True only when both indices are -1; for example, start -1 with finish 3 is not clear.
		if(_targetStart == -1 && _targetFinish == -1)
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	public bool isEqual()
	{
		// Compares only the two indices, so a cleared value (-1, -1) also counts as equal; check
		// isClear first when that difference matters.
		if(_targetStart == _targetFinish)
		{
			return true;
		}
		else
		{
			return false;
		}
	}
}
