/*
 * Drives the running game with scripted commands ("click", "wait", "swipe", "key", "show") sent
 * through Do. Each test then checks on-screen texts, the log text Do returns and the scenario's
 * stored state. Reach opens levels by completing each earlier one in turn. Game then loads the
 * game scene with the start message off and ads on. Text reads the latest active object of a name.
 * Outside services are driven by hand: Billing.ApproveNextPurchase lets the next purchase be paid,
 * FacebookCombo.Account sets the account a connect finds, and GamedoniaBackend.Offline cuts the
 * connection.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The shop, the ads, the social connection, the invite and the leaderboard, on the map and in the game scene.
public class ShopSocialTests : Play
{
	// Opens the levels up to `level` as finishing the ones before would, and makes it the current one.
	static void Reach(int level)
	{
		// Marks each level before `level` as completed in 5 seconds, which opens the one after it.
		for (int i = 0; i < level; i++)
		{
			ELNETROScenario.Instance.CurrentLevel = i;
			ELNETROScenario.Instance.LevelCompleted(5f);
		}
		ELNETROScenario.Instance.CurrentLevel = level;
	}

	// Loads the game scene on `level` as the map's Play would; the loader's objects stay.
	void Game(int level, float wait = 8)
	{
		Reach(level);
		DefineValues.needShowStartMessage = false;
		DefineValues.needShowAds = true;
		// Scene 2 is the game scene; scene 1 is the map.
		Application.LoadLevel(2);
		Do("wait " + wait);
	}

	// Level 0 won with its tutorial's three moves (cell (x, y) at 108 + 72x, 388 + 72y).
	void WinLevelZero()
	{
		Game(0, 4);
		// Worked from the cell formula: 396 = 108 + 72 * 4, and 604 = 388 + 72 * 3, so the first
		// swipe drags cell (4, 3) down to (4, 2). The second drags (4, 5) to (5, 5), and the third
		// drags (4, 6) to (4, 7).
		Do("swipe 396 604 396 532", "wait 3", "swipe 396 748 468 748", "wait 3", "swipe 396 820 396 892", "wait 7");
	}

	// The text of the front (latest) object of that name: a closed popup may linger behind.
	static string Text(string name)
	{
		return EngineHost.SceneObjects().Last(g => g.name == name && g.activeInHierarchy).GetComponent<Text>().text;
	}

	const string Connect = "click Profile|wait 1|click Connect|wait 3";

	/// <summary>
	/// Lets a whole command string such as Connect run as one call, split on '|'.
	/// </summary>
	string Do(string commands) { return Do(commands.Split('|')); }

	[Fact]
	public void ShopShowsThePacksAndCreditsOnlyAPaidPurchaseOnce()
	{
		Start();
		Do("wait 1", "click Shop", "wait 2");
		Assert.Equal("150", Text("EnergyCountText2"));
		Assert.Equal("$1.99", Text("EnergyPriceText2"));
		Assert.NotNull(Find("NoAdsNotPurchased"));
		// Without ApproveNextPurchase the buy is logged as not paid and credits nothing.
		Assert.Contains("Billing: purchase of energy_2 not paid", Do("click buyenergy2", "wait 1"));
		Assert.Equal("Could not connect to the store.", Text("PopupMessage"));
		Do("wait 3");
		// The error popup closes by itself within the 3 seconds.
		Assert.Null(Find("universalPopupHub"));
		Billing.ApproveNextPurchase();
		string paid = Do("click buyenergy2", "wait 1");
		Assert.Equal("Thank you! You got 150 energy.", Text("PopupMessage"));
		// The starting 20 energy plus the 150 from pack 2 makes 170.
		Assert.Equal("170", Text("EnergyCount"));
		// The transaction id is taken from the paid purchase's log; replaying it is refused, so
		// the pack is credited only once.
		Assert.False(ELNETROScenario.Instance.PurchaseEnergy(Regex.Match(paid, "transaction (\\w+)").Groups[1].Value, 150));
		// A fresh scenario object also reports 170, not 320.
		Assert.Equal(170, new ELNETROScenario().EnergyCurrency);
		Do("wait 3", "click Back", "wait 2");
		Assert.Null(Find("inAppPurchasesHub"));
		Do("click EnergyStore", "wait 2");
		Assert.NotNull(Find("buyenergy1"));
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void AdsShowOnSceneFadesPastLevelFourUntilDisabledInTheShop()
	{
		Start();
		Do("wait 1");
		// Level 14 is past level four, so a scene fade here shows an interstitial.
		Game(14);
		Assert.Contains("AdMob: interstitial displayed", Do("click Pause", "wait 1", "click Restart", "wait 8"));
		// No energy for a bomb pack: the popup's Energy button opens the shop.
		Do("click BombBooster", "wait 1", "click BuyBooster2", "wait 1");
		Assert.Equal("Not enough energy.", Text("PopupMessage"));
		Do("click Energy", "wait 2");
		Billing.ApproveNextPurchase();
		Do("click disableads", "wait 1");
		Assert.Equal("Thank you! Ads are turned off.", Text("PopupMessage"));
		Assert.True(ELNETROScenario.Instance.NoAds);
		Assert.NotNull(Find("NoAdsPurchased"));
		// A second buy of the no-ads item is answered as already bought, and a restore message
		// follows 2.5 seconds later.
		Do("wait 3", "click disableads", "wait 1");
		Assert.Equal("You have already bought this.", Text("PopupMessage"));
		Do("wait 2.5");
		Assert.Equal("Your purchases are restored.", Text("PopupMessage"));
		// With ads off, the restart's fade only requests an ad and does not display one.
		Assert.Contains("AdMob: interstitial requested", Do("wait 3", "key escape", "wait 1", "key escape", "wait 1", "click Pause", "wait 1", "click Restart", "wait 8"));
		// From the pause hub: the shop's restore, then a fade with an ad ready shows none.
		Do("click Pause", "wait 1", "click Shop", "wait 2", "click disableadsRestore", "wait 1");
		Assert.Equal("Your purchases are restored.", Text("PopupMessage"));
		// Even with an ad ready, the fade calls TryToShowAds but shows nothing.
		string fade = Do("wait 3", "key escape", "wait 1", "click Restart", "wait 3");
		Assert.Contains("TryToShowAds", fade);
		Assert.DoesNotContain("AdMob: interstitial displayed", fade);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void SocialConnectsFromTheStatusBarAndTheLevelPromptSyncsAndLogsOut()
	{
		Start();
		// Offline, connecting gives the no-internet message; online with no account set, it fails
		// in a different way.
		Gamedonia.Backend.GamedoniaBackend.Offline = true;
		Do("wait 1", "click Profile", "wait 1", "click Connect", "wait 1");
		Assert.Equal("No internet connection.", Text("PopupMessage"));
		Gamedonia.Backend.GamedoniaBackend.Offline = false;
		Do("wait 3", "click Profile", "wait 1", "click Connect", "wait 1");
		Assert.Equal("Could not connect. Please try again later.", Text("PopupMessage"));
		Assert.False(ELNETROSocial.Instance.IsFBLogged());
		// The account is given as id and name: 7 is the id the server syncs and Ann is the name
		// shown.
		Prime31.FacebookCombo.Account = "7:Ann";
		Do("wait 3");
		// Reaching levelToTryFBConnect and reloading the map brings up the connect prompt.
		Reach(DefineValues.levelToTryFBConnect);
		Application.LoadLevel(1);
		Do("wait 2");
		Assert.StartsWith("Connect to Facebook", Text("PopupMessage"));
		// A short wait catches the Connecting... popup before the sync ends.
		Do("click LogIn", "wait 0.4");
		Assert.Equal("Connecting...", Text("PopupMessage"));
		Assert.Contains("Game server: sync of 7 with payment 0", Do("wait 3"));
		Assert.Equal("Ann", Text("UserName"));
		Do("click Profile", "wait 1", "click LogOut", "wait 1");
		Assert.Equal("Player", Text("UserName"));
		Assert.False(ELNETROSocial.Instance.IsFBLogged());
		Do(Connect);
		Assert.Equal("Ann", Text("UserName"));
		// After connecting, the status bar shows 20 energy and 0 bombs.
		Assert.Equal("20", Text("EnergyCount"));
		Assert.Equal("0", Text("BombCount"));
		Assert.Contains("Game server: sync of 7", Do("click Profile", "wait 1", "click Sync", "wait 3"));
		Assert.Null(Find("universalPopupHub"));
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void ResultsConnectButtonInvitesWhenSignedInElseSaysSo()
	{
		Start();
		// Not signed in, the results hub's ConnectFB button only shows a message.
		Do("wait 1", "click Level0", "wait 1.5", "click ConnectFB", "wait 0.5");
		Assert.Equal("You are not connected to Facebook.", Text("ResultsMessage"));
		Prime31.FacebookCombo.Account = "7:Ann";
		Do("wait 3");
		Do(Connect);
		Assert.True(ELNETROSocial.Instance.IsFBLogged());
		Assert.Equal("Ann", Text("Name"));
		// Signed in, the same button opens the app invite dialog.
		Assert.Contains("Facebook: app invite dialog", Do("click ConnectFB", "wait 1"));
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void LeaderboardShowsLocalOrServerRowsAndResultsTablesFriends()
	{
		// Bob (id 8) connects first, so the server holds his row before Ann plays.
		Start("--user", "8:Bob");
		Do("wait 1");
		Do(Connect);
		// Logged out, the leaderboard has only the local Player row and no Row2.
		Do("click Profile", "wait 1", "click LogOut", "wait 1", "click Leaderboard", "wait 2");
		Assert.Equal("Player", Text("Name"));
		Assert.Null(Find("Row2"));
		Do("click Back", "wait 2");
		Assert.Null(Find("leaderboardHub"));
		Prime31.FacebookCombo.Account = "7:Ann";
		Do(Connect);
		WinLevelZero();
		int score = (int)ELNETROScenario.Instance.GetUserDataLevelParams(0)["hiScore"];
		Assert.Contains("Name \"Ann\"", Do("show"));
		// The results table's first row shows Ann's new high score for level 0.
		Assert.Equal(score.ToString(), Find("Row0").transform.Find("HiScore").GetComponent<Text>().text);
		// Opening the leaderboard after the next level syncs Ann, and the server rows list Ann
		// with that score and then Bob.
		Assert.Contains("Game server: sync of 7", Do("click NextLevel", "wait 5", "click Leaderboard", "wait 2"));
		Assert.Equal("Ann", Find("Row1").transform.Find("Name").GetComponent<Text>().text);
		Assert.Equal(score.ToString(), Find("Row1").transform.Find("Score").GetComponent<Text>().text);
		Assert.Equal("Bob", Find("Row2").transform.Find("Name").GetComponent<Text>().text);
		Do("click Back", "wait 2");
		Game(1);
		// The pause hub in the game scene opens the same server rows.
		Do("click Pause", "wait 1", "click Leaderboard", "wait 2");
		Assert.Equal("Bob", Find("Row2").transform.Find("Name").GetComponent<Text>().text);
		Do("click Back", "wait 2");
		Assert.Null(Find("leaderboardHub"));
		Assert.Empty(EngineHost.Errors);
	}
}
