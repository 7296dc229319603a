/*
 * Tests the loader scene and the level map through player commands, starting each game with Launch
 * as a new process would. A test then clicks, presses keys and waits, and checks the active scene
 * objects, the stored profile and defaults, and the printed log. Opened edits the in-memory
 * profile and reloads the map so that it draws that state. Every test ends by requiring that the
 * engine logged no errors.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using Xunit;

// The loader and the level map (scenes 0 and 1), driven through the player.
public class MapTests : Play
{
	// Starts the game as a new process would and runs to the map; returns what the start printed.
	string Launch()
	{
		Start();
		// Log already holds what the start printed; the one-second wait adds the map's first
		// output to it.
		return Log + Do("wait 1");
	}

	// Opens levels 0..last with the given stars, makes `current` the current level and loads the map again.
	void Opened(int last, int current, params int[] stars)
	{
		// The table is edited in memory without saving, and the reload below makes the map read
		// it. Example: Opened(3, 3, 3, 2, 1) opens levels 0 to 3 with 3, 2, 1 and 0 stars, and
		// makes level 3 current.
		Hashtable user = ELNETROScenario.Instance.UserData;
		ArrayList missions = (ArrayList)user["missions"];
		for (int i = 0; i <= last; i++)
		{
			((Hashtable)missions[i])["blocked"] = false;
			((Hashtable)missions[i])["starsCount"] = i < stars.Length ? stars[i] : 0;
		}
		user["lastOpenedMission"] = last;
		ELNETROScenario.Instance.CurrentLevel = current;
		// Loads scene 1, the map, again; the wait gives it time to build.
		Application.LoadLevel(1);
		Do("wait 1");
	}

	/// <summary>
	/// World y of the last active object with that name, as Find returns.
	/// </summary>
	static float Y(string name) { return Find(name).transform.position.y; }

	[Fact]
	public void StartRunsTheServicesAndOpensTheMap()
	{
		string log = Launch();
		Assert.Contains("Analytics: session started", log);
		Assert.Contains("AdMob: interstitial requested", log);
		Assert.Contains("Billing: product data asked", log);
		Assert.Contains("Game server: sync refused", log);
		Assert.Equal(1, Application.loadedLevel);
		Assert.NotNull(Find("StatusBar"));
		Assert.NotNull(Find("Mission0"));
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void MapShowsLocksStarsAndCurrentCentred()
	{
		Launch();
		Opened(3, 3, 3, 2, 1);
		string shown = Do("show");
		// Level4 is the first level past the opened ones, so it shows a lock.
		Assert.Contains("Level4 [lock]", shown);
		Assert.True(Find("Mission0").transform.Find("Star3").gameObject.activeSelf);
		// Level 2 has 1 star, so its second star stays hidden.
		Assert.False(Find("Mission2").transform.Find("Star2").gameObject.activeSelf);
		Assert.True(Find("Mission3").transform.Find("Current").gameObject.activeSelf);
		Assert.False(Find("Mission0").transform.Find("Current").gameObject.activeSelf);
		// The map is scrolled so that the current level sits at y 0.
		Assert.Equal(0f, Y("Mission3"), 1);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void LevelOpensItsResultsBackClosesAndPlayGoesOn()
	{
		Launch();
		Do("click Level0", "wait 1.5");
		// The results hub shows the localized real name of the level, and that name must not be
		// empty.
		string name = ELNETROLocalizationManager.sharedManager.localizedStringForKey(ELNETROScenario.Instance.LvlParams.LevelRealName);
		Assert.False(string.IsNullOrEmpty(name));
		Assert.Equal(name, Find("LevelName").GetComponent<UnityEngine.UI.Text>().text);
		Assert.Contains("Name \"Player\"", Do("show"));
		Do("click Back", "wait 1");
		Assert.Null(Find("levelResultsHub"));
		Assert.NotNull(Find("LevelsScene"));
		// Level 1 is still blocked on a new profile, so clicking it opens nothing and leaves level
		// 0 current.
		Do("click Level1", "wait 1");
		Assert.Null(Find("levelResultsHub"));
		Assert.Equal(0, ELNETROScenario.Instance.CurrentLevel);
		Do("click Level0", "wait 1.5", "click Play", "wait 2");
		// Play on level 0 goes to the story scene first.
		Assert.Equal((int)SCENES_LIST.SL_STORY_SCENE, Application.loadedLevel);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void TargetScrollsToTheLastOpenedLevelAndOpensIt()
	{
		Launch();
		Opened(3, 0);
		// With level 0 current, the map starts with it at -540.
		Assert.Equal(-540f, Y("Mission0"), 1);
		Do("click Target", "wait 0.5");
		// Half a second after the click the map is still scrolling: level 3 is above its start but
		// below 599.
		Assert.InRange(Y("Mission3"), 1f, 599f);
		Do("wait 2");
		// When the scroll ends, level 3 is current and its results hub shows its mission name.
		Assert.Equal(3, ELNETROScenario.Instance.CurrentLevel);
		Assert.Equal(ELNETROScenario.Instance.GetMissionName(3), Find("LevelNumber").GetComponent<UnityEngine.UI.Text>().text);
		// Back from a won level: the run takes input away and, with nobody to play, gives it back at its end.
		DefineValues.targets = new Targets(0, 3, 1f, false);
		Application.LoadLevel(1);
		Do("wait 1");
		// Input is off while the run plays and comes back when it ends, with level 3 centred and
		// no results hub opened.
		Assert.False(DefineValues.currentEventSystem.enabled);
		Do("wait 2");
		Assert.True(DefineValues.currentEventSystem.enabled);
		Assert.Equal(0f, Y("Mission3"), 1);
		Assert.Null(Find("levelResultsHub"));
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void InfoOpensAndBackClosesIt()
	{
		Launch();
		Do("click Info", "wait 1");
		Assert.StartsWith("Swipe the blocks", Find("InfoText").GetComponent<UnityEngine.UI.Text>().text);
		Do("click Back", "wait 1");
		Assert.Null(Find("infoHub"));
		Assert.NotNull(Find("Info"));
		Do("click Info", "wait 1", "key escape", "wait 1");
		// Escape on the info hub closes it without also opening the quit popup.
		Assert.Null(Find("infoHub"));
		Assert.Null(Find("universalPopupHub"));
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void EscapeAsksToQuitRightCancelsLeftQuits()
	{
		Launch();
		Hashtable user = ELNETROScenario.Instance.UserData;
		// Set before quitting; the output of the Left answer below must then report a scheduled
		// notification.
		user["messagesForUserStates"] = (int)USER_MESS_STATE.UMS_REFILLED_BOMB;
		Do("key escape", "wait 1");
		Assert.Equal("Do you want to quit the game?", Find("PopupMessage").GetComponent<UnityEngine.UI.Text>().text);
		// Right cancels: the popup closes and nothing prints Application.Quit.
		Assert.DoesNotContain("Application.Quit", Do("click Right", "wait 1"));
		Assert.Null(Find("universalPopupHub"));
		string quit = Do("key escape", "wait 1", "click Left", "wait 1");
		Assert.Contains("Notification scheduled", quit);
		Assert.Contains("[engine] Application.Quit", quit);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void SoundToggleStoresAndPublishesTheMute()
	{
		Launch();
		// Sound starts on; one click stores fxMute, mutes the Sounds source, and keeps the next
		// click from playing a sound.
		Assert.True(Find("Sound").GetComponent<tk2dUIToggleButton>().IsOn);
		Do("click Sound");
		Assert.Equal(true, ELNETROUserDefaults.standardUserDefaults.objectForKey("fxMute"));
		Assert.True(Find("Sounds").GetComponent<AudioSource>().mute);
		Assert.DoesNotContain("[audio] Sounds plays", Do("click Info", "wait 1"));
		Assert.Empty(EngineHost.Errors);
	}
}
