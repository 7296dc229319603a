/*
 * Checks the sound player through the map and a level by reading the "[audio]" lines in the log
 * text that Do returns. The player's AudioSource objects, named Music and Sounds, are found by
 * name. One test restarts the process on the same data folder to show that the mute choice is
 * stored and read back.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The sound player (built in scene 0) through the map and a level.
public class SoundTests : Play
{
	/// <summary>
	/// Gets the AudioSource on the scene object of that name.
	/// </summary>
	static AudioSource Source(string name) { return Find(name).GetComponent<AudioSource>(); }

	// Level 0 from the map: the story, then the game.
	string PlayLevelZero()
	{
		// The 17-second wait covers the story and the start of the game.
		return Do("click Level0", "wait 1.5", "click Play", "wait 17");
	}

	[Fact]
	public void SoundsAndMusicPlayThroughALevel()
	{
		Start();
		Assert.Contains("[audio] Music plays theme-0 (loop) at volume 1", Do("wait 2"));
		string start = PlayLevelZero();
		Assert.Contains("[audio] Sounds plays announce", start);
		Assert.Contains("[audio] Music plays theme-1 (loop) at volume 1", start);
		// These are the same three moves that win level 0's tutorial.
		string swipes = Do("swipe 396 604 396 532", "wait 3", "swipe 396 748 468 748", "wait 3", "swipe 396 820 396 892", "wait 4");
		Assert.Contains("[audio] Sounds plays throw-4", swipes);
		Assert.Contains("[audio] Sounds plays throw-2", swipes);
		Assert.Contains("[audio] Sounds plays score", swipes);
		// Line endings are stripped of \r so that the check holds on any platform.
		Assert.Contains("[audio] Music stops\n[audio] Music plays complete-m at volume 1\n", swipes.Replace("\r", ""));
		Do("click Map", "wait 3");
		// Level 2 opened as finishing level 1 would; a full border loses it.
		ELNETROScenario.Instance.CurrentLevel = 1;
		ELNETROScenario.Instance.LevelCompleted(5f);
		Application.LoadLevel(1);
		// The long wait lets the border fill until the level is lost.
		string fail = Do("wait 1", "click Level2", "wait 1.5", "click Play", "wait 163");
		Assert.NotNull(Find("FailHub"));
		Assert.Contains("[audio] Music plays fail at volume 1", fail);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void SoundTogglesMuteAndANewStartKeepsTheChoice()
	{
		Start();
		Do("wait 2", "click Sound");
		// The mute choice is stored under fxMute.
		Assert.True((bool)ELNETROUserDefaults.standardUserDefaults.objectForKey("fxMute"));
		Assert.DoesNotContain("[audio] Sounds", Do("click Level0", "wait 1.5", "click Back", "wait 1"));
		Do("click Sound");
		Assert.Contains("[audio] Sounds plays appear", Do("click Level0", "wait 1.5", "click Back", "wait 1"));
		Do("click Sound");

		// A new process on the same data folder.
		Fresh(true);
		Player.Start("--data", Data);
		Do("wait 2");
		// After the restart, the Sounds source starts muted, read from the stored choice.
		Assert.True(Source("Sounds").mute);
		Assert.DoesNotContain("[audio] Sounds", PlayLevelZero());
		Do("click Pause", "wait 1", "click Sound");
		Assert.False((bool)ELNETROUserDefaults.standardUserDefaults.objectForKey("fxMute"));
		Assert.Contains("[audio] Sounds plays appear", Do("click Resume", "wait 1"));
		Do("click Pause", "wait 1", "click Sound");
		Assert.True((bool)ELNETROUserDefaults.standardUserDefaults.objectForKey("fxMute"));
		Assert.DoesNotContain("[audio] Sounds", Do("click Resume", "wait 1"));
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void ASceneFadeFadesTheMusic()
	{
		Start();
		Do("wait 2", "click Level0", "wait 1.5");
		AudioSource music = Source("Music");
		Assert.Equal(1f, music.volume);
		// The volume goes down frame by frame until the music stops.
		Do("click Play");
		List<float> volumes = new List<float>();
		string fade = "";
		// Samples the volume every 0.05 seconds until the stop line appears, or 60 samples (3
		// seconds) have been taken.
		while (!fade.Contains("[audio] Music stops") && volumes.Count < 60)
		{
			fade += Do("wait 0.05");
			volumes.Add(music.volume);
		}
		// At least one middle value shows that the volume goes down in steps and is not cut at
		// once.
		Assert.Contains(volumes, v => v > 0.2f && v < 0.8f);
		for (int i = 1; i < volumes.Count; i++)
			Assert.True(volumes[i] <= volumes[i - 1]);
		Assert.Contains("[audio] Music stops", fade);
		Assert.False(music.isPlaying);
		Assert.Equal(0f, music.volume);
		Assert.Empty(EngineHost.Errors);
	}
}
