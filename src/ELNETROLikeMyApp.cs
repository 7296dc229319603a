/*
 * Tracks whether and when to ask the player to rate the app, and keeps that state in
 * ELNETROUserDefaults. The Instance getter loads or resets the shared static state on first
 * access, so go through Instance before calling the other methods. IsShouldRate decides if the
 * prompt is due. RateApp and CancelRateApp turn the prompt off for good, RemindLater pushes it
 * back, and each change is written and synchronized at once.
 */
using System;
using UnityEngine;

public class ELNETROLikeMyApp
{
	private static ELNETROLikeMyApp _instance;
    private static string applicationBundleID = string.Empty;
	private static string applicationVersion = string.Empty;
	
	private static float remindPeriod; // day

	/// <summary>
	/// Next prompt time as an OLE Automation date, which counts in days, so adding 0.5 means twelve
	/// hours later.
	/// </summary>
	private static double nextUsed;
	private static int countUsed;
	private static Boolean shouldRate;
	private static double ONE_DAY = 1;

	public ELNETROLikeMyApp ()
	{
	}

	public static ELNETROLikeMyApp Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new ELNETROLikeMyApp();
				   
				applicationBundleID = "sk.elnetro.ab";
				applicationVersion = "1.0.1";
				remindPeriod = 0.5f;
				   
				ELNETROUserDefaults userDefaults = ELNETROUserDefaults.standardUserDefaults;
			
				// A missing key or a stored version that differs from applicationVersion resets
				// the state, so raising the version turns the prompt back on for players who
				// declined.
				if (userDefaults.objectForKey("applicationVersion") == null
					|| userDefaults.objectForKey("nextUsed") == null
					|| userDefaults.objectForKey("countUsed") == null
					|| userDefaults.objectForKey("shouldRate") == null
					|| applicationVersion != (string)userDefaults.objectForKey("applicationVersion"))
				{
					// Starting nextUsed at the current time makes the prompt due at once, held
					// back only by the level check.
					nextUsed = DateTime.Now.ToOADate();
					countUsed = 0;
					shouldRate = true;
			       
					userDefaults.setObjectForKey("applicationVersion", applicationVersion);
					userDefaults.setObjectForKey("nextUsed", DateTime.FromOADate(nextUsed));
					userDefaults.setObjectForKey("countUsed", countUsed);
					userDefaults.setObjectForKey("shouldRate", shouldRate);
			        
					userDefaults.synchronize();
				}
				else
				{
					// These casts assume the stored values keep the types written above: DateTime,
					// int and Boolean.
					nextUsed = ((DateTime)userDefaults.objectForKey("nextUsed")).ToOADate();
					countUsed = (int)userDefaults.objectForKey("countUsed");
					shouldRate = (Boolean)userDefaults.objectForKey("shouldRate");
				}
			}
			return _instance;
		}
	}
	
	public void CountNewGame()
	{
		ELNETROUserDefaults userDefaults = ELNETROUserDefaults.standardUserDefaults;	   
		userDefaults.setObjectForKey("countUsed", ++countUsed);
		userDefaults.synchronize();
	}
	
	public bool IsShouldRate()
	{
		if (!shouldRate)
			return false;
		
		double today = DateTime.Now.ToOADate();
		// The prompt is due only once the remind time has passed and the last opened level is
		// above 5.
		if (today >= nextUsed && ELNETROScenario.Instance.GetLastOpenedLevel() > 5)
			return true;
		
		return false;
	}
	
	public void RateApp()
	{
		shouldRate = false;
		ELNETROUserDefaults userDefaults = ELNETROUserDefaults.standardUserDefaults;
		userDefaults.setObjectForKey("shouldRate", shouldRate);
		userDefaults.synchronize();
		
		Application.OpenURL("market://details?id=" + applicationBundleID);
	}
	
	public void RemindLater()
	{
		// set next remind date
		nextUsed = DateTime.Now.ToOADate() + ONE_DAY * remindPeriod ;
		
		ELNETROUserDefaults userDefaults = ELNETROUserDefaults.standardUserDefaults;
		userDefaults.setObjectForKey("nextUsed", DateTime.FromOADate(nextUsed));
		userDefaults.synchronize();
	}
	
	public void CancelRateApp()
	{
		shouldRate = false;
		ELNETROUserDefaults userDefaults = ELNETROUserDefaults.standardUserDefaults;
		userDefaults.setObjectForKey("shouldRate", shouldRate);
		userDefaults.synchronize();
	}
	
	public void SendFeedBack()
	{
		Application.OpenURL(ELNETROLocalizationManager.sharedManager.localizedStringForKey("FBCommunity"));
	}
}
