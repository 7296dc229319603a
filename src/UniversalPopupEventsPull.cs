/*
 * Passes refill and gift requests from popups to a single subscriber per event; each Subscibe
 * replaces the previous handler and each Publish is skipped when none is set.
 */
using UnityEngine;
using System;

public class UniversalPopupEventsPull
{
	static private UniversalPopupEventsPull _instance = null;
	private Action<int, Action<SYNC_DATA_RESULT>> _refillBombBoosters = null;
	private Action<int, Action<SYNC_DATA_RESULT>> _refillSlowerBoosters = null;
	private Action<bool, bool> _getGift = null;

	/// <summary>
	/// Built on first access and never reset, as this class has no Destroy.
	/// </summary>
	public static UniversalPopupEventsPull Instance {
		get {
			if (_instance == null)
				_instance = new UniversalPopupEventsPull ();
			return _instance;
		}
	}

	public UniversalPopupEventsPull ()
	{
	}

	public void SubscibeRefillBombBoosters (Action<int, Action<SYNC_DATA_RESULT>> callback)
	{
		_refillBombBoosters = callback;
	}

	/// <summary>
	/// index reaches the subscriber unchanged along with the result callback, through which it
	/// reports the outcome.
	/// </summary>
	public void PublishRefillBombBoosters (int index, Action<SYNC_DATA_RESULT> result)
	{
		if (_refillBombBoosters != null) {
			_refillBombBoosters (index, result);
			}
	}
	
	public void SubscibeRefillSlowerBoosters (Action<int, Action<SYNC_DATA_RESULT>> callback)
	{
		_refillSlowerBoosters = callback;
	}

	public void PublishRefillSlowerBoosters (int index, Action<SYNC_DATA_RESULT> result)
	{
		if (_refillSlowerBoosters != null) {
			_refillSlowerBoosters (index, result);
		}
	}
	
	public void SubscibeGetGift (Action<bool, bool> callback)
	{
		_getGift = callback;
	}

	public void PublishGetGift (bool refillBombBuster, bool refillSlowerBuster)
	{
		if (_getGift != null) {
			_getGift (refillBombBuster, refillSlowerBuster);
		}
	}
}
