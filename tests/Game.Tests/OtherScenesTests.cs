using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;

// The story, rate-the-game and level constructor scenes, each started directly with the state its caller leaves.
public class OtherScenesTests : Play
{
	[Fact]
	public void LevelZeroGoesThroughTheStoryIntoTheGame()
	{
		// Play on level 0 leaves this before fading to the story.
		DefineValues.lastScene = SCENES_LIST.SL_GAME_SCENE;
		Start("--scene", "3");
		Do("wait 1");
		Assert.Equal(3, Application.loadedLevel);
		Assert.Contains("[engine] scene 2", Do("touch 360 640", "wait 1"));
		Assert.Equal(2, Application.loadedLevel);
		Assert.Empty(EngineHost.Errors);

		// Untouched, the story leaves when its animation ends.
		Start("--scene", "3");
		Do("wait 9");
		Assert.Equal(3, Application.loadedLevel);
		Do("wait 2");
		Assert.Equal(2, Application.loadedLevel);
		Assert.Empty(EngineHost.Errors);
	}

	// Opens the rate scene as Next level does while a rating is due (as on a fresh profile), and presses one button.
	string Press(string button)
	{
		Start("--scene", "4");
		DefineValues.targets = new Targets(5, 6, 1f, false);
		string output = Do("click " + button, "wait 1");
		Assert.Equal(1, Application.loadedLevel);
		Assert.Equal(6, DefineValues.targets.TargetFinish);
		Assert.Empty(EngineHost.Errors);
		return output;
	}

	static object Stored(string key)
	{
		return ELNETROUserDefaults.standardUserDefaults.objectForKey(key);
	}

	[Fact]
	public void RateButtonsAnswerAndReturnToTheMap()
	{
		Assert.DoesNotContain("OpenURL", Press("Later"));
		Assert.True((bool)Stored("shouldRate"));
		Assert.True((DateTime)Stored("nextUsed") > DateTime.Now.AddHours(11));

		Assert.Contains("[engine] OpenURL https://", Press("Feedback"));
		Assert.True((bool)Stored("shouldRate"));

		Assert.DoesNotContain("OpenURL", Press("NoThanks"));
		Assert.False((bool)Stored("shouldRate"));

		Assert.Contains("[engine] OpenURL market://", Press("Rate"));
		Assert.False((bool)Stored("shouldRate"));
	}

	[Fact]
	public void ConstructorPlacesRemovesNumbersAndExports()
	{
		// The constructor publishes its list once at start; export refills it. Start would drop a subscriber made before it.
		ArrayList exported = null;
		Fresh();
		ConstructorEventsPull.Instance.SubscibeUpdate(list => exported = exported ?? list);
		Player.Start("--data", Data, "--scene", "5");
		Do("click Select BT_BOMB", "click 3_5", "click 0_0", "click 0_0", "click Select BT_SAW", "click 3_5");
		Assert.Equal("BT_SAW(Clone)", Find("3_5").transform.Find("BlockHolder").GetChild(0).name);
		Assert.Equal("BT_EMPTY(Clone)", Find("0_0").transform.Find("BlockHolder").GetChild(0).name);

		string shown = Do("click ShowNumbers", "show");
		Assert.Contains("BT_SAW(Clone) \"3\"", shown);
		Assert.DoesNotContain("BlockFore [BT_SAW]", shown);

		// An update that has no block for a cell empties it.
		ConstructorEventsPull.Instance.PublishUpdate(new ArrayList { new ConstructedBlock(BLOCKS_TYPE.BT_BOMB, new BlockPoint(0, 7)) });
		Assert.Equal(BLOCKS_TYPE.BT_EMPTY, Find("3_5").GetComponent<BlockPointController>().blockType);
		Do("click Select BT_BOMB", "click 0_0", "click Select BT_SAW", "click 3_5");

		Do("click Export");
		Assert.Equal(2, Application.loadedLevel);
		ConstructedBlock block = Assert.Single(exported.Cast<ConstructedBlock>());
		Assert.Equal(BLOCKS_TYPE.BT_SAW, block.type);
		// Row 3, column 5 is the game's cell x 5, y 4 counted from the bottom.
		Assert.Equal(new BlockPoint(5, 4), block.point);
		Assert.Empty(EngineHost.Errors);
	}
}
