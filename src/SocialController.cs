/*
 * Keeps one persistent object that handles Facebook login, server sync of user data, level
 * unlocks, energy purchases and daily booster gifts, by subscribing its handlers to the social
 * event hub and replying through callbacks or published results. A login click sets the shared
 * IsConnecting flag and starts a 10-second coroutine, then a connectivity check runs and starts
 * the login. The login reply triggers a sync whose result ends the attempt by clearing that flag.
 * Losing app focus stores a gift time 24 hours ahead and schedules a notification, and regaining
 * focus checks whether that time has passed.
 */
using UnityEngine;
using System.Collections;
using SA.Android.Notifications;
using ForceEngine.JSON2;

public class SocialController : MonoBehaviour
{
	//=============================================================
	//	PRIVATE VARIABLES
	//=============================================================
	private static bool isCreated = false;

	//=============================================================
	//	OVERRIDED METHODS
	//=============================================================
	void Awake()
	{
		// A duplicate copy is destroyed before it subscribes anything, so every handler stays
		// registered only once.
		if (isCreated)
		{
			Destroy(gameObject);
			return;
		}
		isCreated = true;

		DontDestroyOnLoad(transform.gameObject);

		ELNETROSocial.Instance.onSocialLogin += OnSocialLogin;
		
		SocialEventsPull.Instance.SubscibeNeedSocialSynchronizeOnStartGame(OnNeedSocialSynchronizeOnStartGame);
		SocialEventsPull.Instance.SubscibeFacebookLoginButtonClick(OnFacebookLoginButtonClick);
		SocialEventsPull.Instance.SubscibeNeedSocialSynchronize(OnNeedSocialSynchronize);
		SocialEventsPull.Instance.SubscibeUnblockLevel(OnNeedUnblockLevel);
		SocialEventsPull.Instance.SubscibePurchaseEnergy(OnNeedPurchaseEnergy);
		
		SocialEventsPull.Instance.SubscibeGetGift(OnGetGift);

		// Subscriptions come first, so a login event raised during initialization already has a
		// handler.
		ELNETROSocial.Instance.Initialize();
	}
	//---------------------------------------------------
	//	SOCIAL EVENTS
	//---------------------------------------------------
	private void OnSocialLogin(bool isLogin, string fbId, bool newProfile)
	{
		// Login events that arrive while no connect attempt is running are ignored.
		if (!ELNETROSocial.Instance.IsConnecting)
		{
			return;
		}
		
		if (isLogin)
		{
			
			Hashtable userData = ELNETROScenario.Instance.GetProfileFacebookID(fbId);

			ELNETROSocial.Instance.SynchronizeUserDataWithFriends(userData, (SYNC_DATA_RESULT result, Hashtable syncData) => {

				// The sync answers later, so the attempt may already have been cancelled; a stale
				// reply is dropped.
				if (!ELNETROSocial.Instance.IsConnecting)
				{
					return;
				}

				ELNETROSocial.Instance.IsConnecting = false;
				// Ends the 10-second coroutine started by the click, now that the attempt has an
				// answer.
				StopAllCoroutines();
				
				if (result == SYNC_DATA_RESULT.SDR_OK)
				{
					if (syncData != null)
					{
						ELNETROScenario.Instance.SetProfileFacebookID(syncData);
					}
					SocialEventsPull.Instance.PublishSocialConnectResult(CONNECT_RESULT_TYPE.CRT_OK, newProfile);
				}
				else
				{
									
					// A failed sync logs the user out before the error is published.
					ELNETROSocial.Instance.LogOut((bool success) => {
						
						SocialEventsPull.Instance.PublishSocialConnectResult(CONNECT_RESULT_TYPE.CRT_ERROR, false);
					});
					
				}
				
			}, 0);
		}
		else 
		{
			ELNETROSocial.Instance.IsConnecting = false;
			StopAllCoroutines();
			
			ELNETROSocial.Instance.LogOut((bool success) => {
				
				SocialEventsPull.Instance.PublishSocialConnectResult(CONNECT_RESULT_TYPE.CRT_ERROR, false);
			});
		}
	}

	private void OnFacebookLoginButtonClick()
	{
		// Ignores repeated clicks while an attempt is still running.
		if (ELNETROSocial.Instance.IsConnecting)
		{
			return;
		}
		
		ELNETROSocial.Instance.IsConnecting = true;
		
		// This coroutine only waits 10 seconds; the success and failure paths end it through
		// StopAllCoroutines.
		StartCoroutine(CoroutineError());
		
		Gamedonia.Backend.GamedoniaBackend.isInternetConnectionAvailable((bool success) => {
		
			if (!ELNETROSocial.Instance.IsConnecting)
			{
				return;
			}

			if (success)
			{
				ELNETROSocial.Instance.LoginTo(false);
			}
			else
			{
				ELNETROSocial.Instance.IsConnecting = false;
				StopAllCoroutines();
				
				SocialEventsPull.Instance.PublishSocialConnectResult(CONNECT_RESULT_TYPE.CRT_NOT_INTERNET_CONNECTION, false);
			}
		});
	}
	//=================================================================
	//	UTILITY METHODS
	//=================================================================
	private IEnumerator CoroutineError()
	{
		yield return new WaitForSeconds(10);
	}
	
	private void OnNeedSocialSynchronize(System.Action<SYNC_DATA_RESULT> res) 
	{
		ELNETROSocial.Instance.SynchronizeUserDataWithFriends(ELNETROScenario.Instance.UserData,(SYNC_DATA_RESULT result, Hashtable syncData) => {
			
			// New data replaces UserData only on success and only when the server sent some; the
			// caller gets the result code either way.
			if (result == SYNC_DATA_RESULT.SDR_OK)
			{
				if (syncData != null)
				{
					ELNETROScenario.Instance.UserData = syncData;
				}

				if (res != null)
				{
					res(SYNC_DATA_RESULT.SDR_OK);
				}
			}
			else
			{
				if (res != null)
				{
					res(result);
				}
			}
		}, 0);
	}
	
	private void OnNeedSocialSynchronizeOnStartGame() 
	{
		OnNeedSocialSynchronize((SYNC_DATA_RESULT result) => {
			
			if (result == SYNC_DATA_RESULT.SDR_OK)
			{
				StatusbarEventsPull.Instance.PublishUpdateContent();
			}
		});
	}

	/// <summary>
	/// Unlike the plain sync, which passes 0, this passes the payment, and SDR_NO_MONEY still
	/// applies the returned data.
	/// </summary>
	private void OnNeedPurchaseEnergy(System.Action<SYNC_DATA_RESULT> res, int payment = 0)
	{
		print("30");
		ELNETROSocial.Instance.SynchronizeUserDataWithFriends(ELNETROScenario.Instance.UserData, (SYNC_DATA_RESULT result, Hashtable syncData) => {
			if (result == SYNC_DATA_RESULT.SDR_OK || result == SYNC_DATA_RESULT.SDR_NO_MONEY)
			{
				if (syncData != null)
				{
					ELNETROScenario.Instance.UserData = syncData;
				}
			}

			if (res != null)
			{
				res(result);
			}
		}, payment);
	}
	
	
	private void OnNeedUnblockLevel(System.Action<UNLOCK_LEVEL_RESULT> unblockResult)
	{
		// Example: if the last opened level is 5, level 6 is unlocked at level 6's price.
		int nextLevel = ELNETROScenario.Instance.GetLastOpenedLevel() + 1;
		int payment = ELNETROScenario.Instance.GetUnblockLevelPrice(nextLevel);

		ELNETROSocial.Instance.UnblockLevel(ELNETROScenario.Instance.UserData, nextLevel, payment, (bool result, Hashtable syncData, UNLOCK_LEVEL_RESULT res) => {
			
			// The returned data is applied only when the bool result is true, but the unlock
			// result code always reaches the caller.
			if (result)
			{
				if (syncData != null)
				{
					ELNETROScenario.Instance.UserData = syncData;
				}
			}

			if (unblockResult != null)
			{
				unblockResult(res);
			}
		});
	}
	
	private void OnApplicationFocus(bool focusStatus) {
		// Leaving the app sets up the next gift; coming back checks it, but not in the loader
		// scene.
		if(!focusStatus) {
			NextGift();
		}
		else {
			if(Application.loadedLevel != (int)SCENES_LIST.SL_LOADER_SCENE) {
				OnGetGift(1);
			}
		}
	}

	private void OnGetGift(float sleep)
	{
		StartCoroutine(GetGift(sleep));
	}
	
	private IEnumerator GetGift(float delay)
	{
		// Waits one frame before reading the stored gift time.
		yield return null;

		ELNETROUserDefaults userDefaults 		= ELNETROUserDefaults.standardUserDefaults;
		
		// Clears the pending gift reminder, since the player is back in the app.
		AndroidNotificationManager.instance.CancelAllLocalNotifications();
		
		if(userDefaults.objectForKey("nextGiftTime") != null) {
			// Stored as an OLE Automation date. The key is removed right after reading, so each
			// stored time is checked only once, whether or not it is due.
			double nextGift = System.Convert.ToDouble(userDefaults.objectForKey("nextGiftTime"));
			
			userDefaults.removeObjectForKey("nextGiftTime");
			userDefaults.synchronize();
			
			// Example: leaving at noon stores noon tomorrow, so a return at 1 pm tomorrow is due
			// and a return at 11 am is not.
			if(nextGift <= System.DateTime.Now.ToOADate()) {
				if(ELNETROScenario.Instance.refillAllBoosters()) {
					yield return new WaitForSeconds(delay);
					UniversalPopupEventsPull.Instance.PublishGetGift(true, true);
				}
			}
		}
	}

	private void NextGift() {
		
		// No gift time or reminder is stored unless tryRefillBoosters returns true.
		if(ELNETROScenario.Instance.tryRefillBoosters()) {
			ELNETROUserDefaults userDefaults 		= ELNETROUserDefaults.standardUserDefaults;

			System.DateTime nextGiftDateTime  	 = System.DateTime.Now.AddHours(24);

			userDefaults.setObjectForKey("nextGiftTime", nextGiftDateTime.ToOADate());
			userDefaults.synchronize();
			
			string msg 			= ELNETROLocalizationManager.sharedManager.localizedStringForKey("GiftForYou");
			string notificationId  	= SA_IdFactory.NextId;

			// 24*60*60 = 86400, the same 24 hours stored above, written as seconds.
			int time = 24 * 60 * 60;
			
			AndroidNotificationBuilder notif = new AndroidNotificationBuilder(notificationId, "Alien Bricks", msg, time);
			notif.SetVibration(true);
			
			AndroidNotificationManager.instance.ScheduleLocalNotification(notif);
		}
	}
}
