/*
 * One lazily created instance passes each published block list to every subscribed callback, in
 * the order they subscribed.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class ConstructorEventsPull
{
	static ConstructorEventsPull _instance;

	// Every cell of the constructor subscribes, so all of them are kept.
	List<Action<ArrayList>> _update;

	public static ConstructorEventsPull Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new ConstructorEventsPull();
			}
			return _instance;
		}
	}

	public void SubscibeUpdate(Action<ArrayList> callback)
	{
		if (_update == null)
		{
			_update = new List<Action<ArrayList>>();
		}
		_update.Add(callback);
	}

	/// <summary>
	/// Publishing before any subscription does nothing; a callback added twice runs twice, and none
	/// is ever removed.
	/// </summary>
	public void PublishUpdate(ArrayList blocks)
	{
		if (_update != null)
		{
			foreach (Action<ArrayList> callback in _update)
			{
				callback(blocks);
			}
		}
	}
}
