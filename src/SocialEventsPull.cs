/*
 * Relays game events between parts of the program through three lazily created singletons. Each
 * event keeps one delegate: a Subscibe call replaces whatever was stored, and the matching Publish
 * call invokes it or does nothing when no subscriber is set. Several events hand the subscriber a
 * callback through which it reports a result, such as a SYNC_DATA_RESULT, back to the publisher.
 */
using UnityEngine;
using System;

public class SocialEventsPull
{
	static private SocialEventsPull _instance = null;
	private Action<Action<SYNC_DATA_RESULT>> _needSocialSynchronize = null;
	private Action _needSocialSynchronizeOnStartGame = null;
	private Action _facebookLoginButtonClick = null;
	private Action<CONNECT_RESULT_TYPE, bool> _socialConnectResult = null;
	private Action<Action<UNLOCK_LEVEL_RESULT>> _unblockLevel = null;
	private Action<Action<SYNC_DATA_RESULT>, int> _purchaseEnergy = null;
	private Action<float> _getGift = null;

	public static SocialEventsPull Instance {
		get {
			if (_instance == null)
				_instance = new SocialEventsPull ();
			return _instance;
		}
	}
	
	/// <summary>
	/// Drops the shared instance with all its subscribers; the next Instance access builds an empty
	/// one, so handlers registered earlier must subscribe again.
	/// </summary>
	public static void Destroy ()
	{
		_instance = null;
	}
	
	/// <summary>
	/// Public, so an instance created directly does not share subscribers with Instance.
	/// </summary>
	public SocialEventsPull ()
	{
	}
	
	public void SubscibeNeedSocialSynchronize (Action<Action<SYNC_DATA_RESULT>> callback)
	{
		// Plain assignment: a second subscriber overwrites the first rather than joining it.
		_needSocialSynchronize = callback;
	}

	public void SubscibeNeedSocialSynchronizeOnStartGame (Action callback)
	{
		_needSocialSynchronizeOnStartGame = callback;
	}
	
	/// <summary>
	/// The caller's result callback goes to the subscriber, which decides when to call it; without
	/// a subscriber nothing here calls it.
	/// </summary>
	public void PublishNeedSocialSynchronize (Action<SYNC_DATA_RESULT> result)
	{
		if (_needSocialSynchronize != null) {
			_needSocialSynchronize (result);
		}
	}
	
	public void PublishNeedSocialSynchronizeOnStartGame ()
	{
		if (_needSocialSynchronizeOnStartGame != null) {
			_needSocialSynchronizeOnStartGame ();
			}
	}

	public void SubscibeFacebookLoginButtonClick (Action callback)
	{
		_facebookLoginButtonClick = callback;
	}

	public void PublishFacebookLoginButtonClick ()
	{
		if (_facebookLoginButtonClick != null) {
			_facebookLoginButtonClick ();
		}
	}
	
	public void SubscibeSocialConnectResult(Action<CONNECT_RESULT_TYPE, bool> callback)
	{
		_socialConnectResult = callback;
	}

	/// <summary>
	/// Clears the subscriber so later results are dropped; passing null to the other Subscibe
	/// methods has the same effect.
	/// </summary>
	public void UnSubscibeSocialConnectResult()
	{
		_socialConnectResult = null;
	}

	public void PublishSocialConnectResult(CONNECT_RESULT_TYPE result, bool newProfile)
	{
		if (_socialConnectResult != null) {
			_socialConnectResult (result, newProfile);
		}
	}
	
	public void SubscibeUnblockLevel (Action<Action<UNLOCK_LEVEL_RESULT>> callback)
	{
		_unblockLevel = callback;
	}

	public void PublishUnblockLevel (Action<UNLOCK_LEVEL_RESULT> result)
	{
		if (_unblockLevel != null) {
			_unblockLevel (result);
		}
	}
	
	public void SubscibePurchaseEnergy (Action<Action<SYNC_DATA_RESULT>, int> callback)
	{
		_purchaseEnergy = callback;
	}

	/// <summary>
	/// payment defaults to 0 and reaches the subscriber unchanged alongside the result callback.
	/// </summary>
	public void PublishPurchaseEnergy (Action<SYNC_DATA_RESULT> result, int payment = 0)
	{
		if (_purchaseEnergy != null) {
			_purchaseEnergy (result, payment);
		}
	}
	
	public void SubscibeGetGift (Action<float> callback)
	{
		_getGift = callback;
	}

	public void PublishGetGift (float sleep)
	{
		if (_getGift != null) {
			_getGift (sleep);
		}
	}
}

/// <summary>
/// Same single-subscriber pattern for connect, synchronize, store and leaderboard requests; it has
/// no Destroy, so its instance is never reset.
/// </summary>
public class FBConnectEventsPull
{
	static private FBConnectEventsPull _instance = null;
	private Action<bool> _fbConnect = null;
	private Action _synchronize = null;
	private Action _showEnergyStore = null;
	private Action _showLeaderboard = null;
	public static FBConnectEventsPull Instance {
		get {
			if (_instance == null)
				_instance = new FBConnectEventsPull ();
			return _instance;
		}
	}
	
	public void SubscribeFBConnect(Action<bool> callback)
	{
		_fbConnect = callback;
	}

	/// <summary>
	/// connect is true for a connect request and false for logout, as StatusBarController publishes
	/// it.
	/// </summary>
	public void PublishFBConnect(bool connect)
	{
		if (_fbConnect != null) {
			_fbConnect (connect);
		}
	}

	public void SubscibeSynchronize(Action callback)
	{
		_synchronize = callback;
	}
	
	public void PublishSynchronize()
	{
		if (_synchronize != null) {
			_synchronize ();
		}
	}

	public void SubscibeShowEnergyStore(Action callback)
	{
		_showEnergyStore = callback;
	}
	
	public void PublishShowEnergyStore()
	{
		if (_showEnergyStore != null) {
			_showEnergyStore ();
		}
	}

	public void SubscibeShowLeaderboard(Action callback)
	{
		_showLeaderboard = callback;
	}
	
	public void PublishShowLeaderboard()
	{
		if (_showLeaderboard != null) {
			_showLeaderboard ();
		}
	}
}

/// <summary>
/// Lets other code drive the status bar; StatusBarController subscribes all three events in its
/// Awake.
/// </summary>
public class StatusbarEventsPull
{
	static private StatusbarEventsPull _instance = null;
	private Action<bool> _showStatusbar = null;
	private Action _updateContent = null;
	private Action<Action<bool>> _getSubPanelStatus = null;
	public static StatusbarEventsPull Instance {
		get {
			if (_instance == null)
				_instance = new StatusbarEventsPull ();
			return _instance;
		}
	}

	public void SubscibeShowStatusbar(Action<bool> callback)
	{
		_showStatusbar = callback;
	}

	public void PublishShowStatusbar(bool show)
	{
		if (_showStatusbar != null) {
			_showStatusbar (show);
		}
	}

	public void SubscibeUpdateContent(Action callback)
	{
		_updateContent = callback;
	}
	
	public void PublishUpdateContent()
	{
		if (_updateContent != null) {
			_updateContent ();
		}
	}

	public void SubscibeGetSubPanelStatus(Action<Action<bool>> callback)
	{
		_getSubPanelStatus = callback;
	}
	
	/// <summary>
	/// The subscriber reports through result whether a sub-panel was open; StatusBarController also
	/// starts closing it in that case.
	/// </summary>
	public void PublishGetSubPanelStatus(Action<bool> result)
	{
		if (_getSubPanelStatus != null) {
			_getSubPanelStatus (result);
		}
	}
}
