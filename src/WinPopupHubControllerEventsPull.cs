/*
 * Lazily created shared holder for three parameterless callbacks; each Publish call does nothing
 * until the matching Subscibe call has stored a callback.
 */
using System;
using UnityEngine;

public class WinPopupHubControllerEventsPull  {

	public static WinPopupHubControllerEventsPull Instance 
	{ 
		get 
		{
			if (_instance == null)
			{
				_instance = new WinPopupHubControllerEventsPull();
			}
			return _instance; 
		}
	}

	public static void Destroy()
	{
		// Drops the instance along with its callbacks, so the next Instance access builds an empty
		// one.
		_instance = null;
	}
	static WinPopupHubControllerEventsPull _instance;

	Action _setData;
	Action _needShowHub;
	Action _needCloseHub;


	public void SubscibeSetData(Action callback)
	{
		// Assignment replaces any earlier subscriber, so only the last one registered is called.
		_setData = callback;
	}
	public void PublishSetData()
	{
		if (_setData != null)
		{
			_setData();
		}

	}

	public void SubscibeNeedShowHub(Action callback)
	{
		_needShowHub = callback;
	}
	public void PublishNeedShowHub()
	{
		if (_needShowHub != null)
		{
			_needShowHub();
		}
	}

	public void SubscibeNeedCloseHub(Action callback)
	{
		_needCloseHub = callback;
	}
	public void PublishNeedCloseHub()
	{
		if (_needCloseHub != null)
		{
			_needCloseHub();
		}
	}


}
