/*
 * Lazily created shared holder for one callback taking a bool, which PublishShowFBPopup passes
 * straight through.
 */
using System;
using UnityEngine;

public class WinhubEventsPull  {

	static WinhubEventsPull _instance;
	Action<bool> _showFBPopup;

	public static WinhubEventsPull Instance 
	{ 
		get 
		{
			if (_instance == null)
			{
				_instance = new WinhubEventsPull();
			}
			return _instance; 
		}
	}

	public void SubscibeShowFBPopup(Action<bool> callback)
	{
		// Replaces any earlier callback rather than adding to it.
		_showFBPopup = callback;
	}
	public void PublishShowFBPopup(bool show)
	{
		if (_showFBPopup != null)
		{
			_showFBPopup(show);
		}
	}
}
