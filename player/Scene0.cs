// Scene 0, the loader: the script that starts the services and opens the map, and the objects that live on
// across scenes: the social layer, the status bar, the universal popups and the sound player.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	public static void Scene0()
	{
		Obj("Loader").Add<loaderControllerScript>();
		Obj("SocialController").Add<SocialController>();
		Obj("UniversalPopups").Add<UniversalPopupControllerScript>().universalPopupHubPref = UniversalPopupHub();
		Obj("SoundsController").Add<SoundsController>();
		StatusBar();
	}

	// The status bar: hi-score, energy, player, the two boosters (child 1 the price tag, child 2 the refill
	// wait), the connect and sync / log-out sub-panels, and its show / hide animations.
	static void StatusBar()
	{
		GameObject bar = UI("StatusBar", null, 720, 160);
		bar.transform.localPosition = new Vector3(0, 560, 0);
		StatusBarController status = bar.Add<StatusBarController>();
		bar.Add<GetPhotoScript>();
		bar.Add<Animator>().unscaledTime = true;
		bar.Anim("StatusBarShow", 0.5f, "onStatusBarShowAnimationFinished", "StatusBarHide", 0.5f, "onStatusBarHideAnimationFinished",
			"SubPanelShow", 0.3f, "onSubPanelShowAnimationFinished", "SubPanelHide", 0.3f, "onSubPaneHideAnimationFinished");
		GameObject profile = Button(bar, "Profile", bar, "ShowConnection").gameObject;
		profile.transform.localPosition = new Vector3(-250, 0, 0);
		status.Set("UserName", Label(profile, "UserName")).Set("UserPhoto", UI("UserPhoto", profile).Add<Image>());
		status.Set("HiScoreText", Label(bar, "HiScore"));
		GameObject store = Button(bar, "EnergyStore", bar, "ShowEnrgyStore").gameObject;
		store.transform.localPosition = new Vector3(250, 0, 0);
		status.Set("EnergyCurrency", Label(store, "EnergyCount"));
		string[,] boosters = { { "BombRefill", "ShowRefillBombBoosters", "BombCount", "BoosterBomb", "BoosterBombCount" },
			{ "SlowerRefill", "ShowRefillSlowerBoosters", "SlowerCount", "BoosterSlower", "BoosterSlowerCount" } };
		for (int i = 0; i < 2; i++)
		{
			GameObject booster = Button(bar, boosters[i, 0], bar, boosters[i, 1]).gameObject;
			booster.transform.localPosition = new Vector3(i * 150 - 75, 0, 0);
			status.Set(boosters[i, 4], Label(booster, boosters[i, 2])).Set(boosters[i, 3], booster);
			Obj(boosters[i, 0] + "Price", booster);
			Obj(boosters[i, 0] + "Refill", booster, false);
		}
		GameObject connect = Obj("ConnectPanel", bar, false);
		Button(connect, "Connect", bar, "onConnectButtonPressed");
		GameObject synchLogOut = Obj("SyncPanel", bar, false);
		Button(synchLogOut, "Sync", bar, "onSynchronizeButtonPressed");
		Button(synchLogOut, "LogOut", bar, "onLogoutButtonPressed");
		GameObject hint = Obj("ConnectHint", bar, false);
		hint.Add<Animator>();
		status.Set("contentConnect", connect).Set("contentSynchLogOut", synchLogOut).Set("animHintConnectToFB", hint);
	}
}
