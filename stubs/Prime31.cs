// Stand-in for the Prime31 plugins: AdMob interstitials and the Facebook sign-in (FacebookCombo).
using System;
using UnityEngine;

namespace Prime31
{
	public static class AdMob
	{
		private static bool interstitialReady;

		public static void requestInterstitial(string androidInterstitialUnitId, string iosInterstitialUnitId)
		{
			Debug.Log("AdMob: interstitial requested (" + androidInterstitialUnitId + ", " + iosInterstitialUnitId + ")");
			// The ad is ready as soon as it is requested in this stub; the real plugin loads it
			// over the network, so readiness comes later or not at all.
			interstitialReady = true;
		}

		public static bool isInterstitialReady()
		{
			return interstitialReady;
		}

		public static void displayInterstitial()
		{
			if (!interstitialReady)
			{
				return;
			}
			Debug.Log("AdMob: interstitial displayed");
			interstitialReady = false;
		}
	}

	public static class FacebookCombo
	{
		// The account that signs in, "ID:NAME", set by the player from --user; unset refuses the sign-in.
		public static string Account;
		private static int sessions;

		public static void login(Action<bool, string, string, string> completion)
		{
			if (string.IsNullOrEmpty(Account))
			{
				Debug.Log("Facebook: login refused, no account");
				completion(false, null, null, null);
				return;
			}
			int colon = Account.IndexOf(':');
			string id = colon < 0 ? Account : Account.Substring(0, colon);
			string name = colon < 0 ? Account : Account.Substring(colon + 1);
			Debug.Log("Facebook: logged in as " + id + " (" + name + ")");
			completion(true, id, name, "token-" + id + "-" + (++sessions));
		}

		public static void logout()
		{
			Debug.Log("Facebook: logged out");
		}

		public static void showAppInviteDialog(string appLinkUrl, string previewImageUrl)
		{
			Debug.Log("Facebook: app invite dialog for " + appLinkUrl + (previewImageUrl != null ? " with " + previewImageUrl : ""));
		}
	}
}
