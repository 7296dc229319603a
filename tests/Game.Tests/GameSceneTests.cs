using System.Linq;
using UnityEngine;
using Xunit;

// The game scene (2), started directly on the level that the map would have chosen.
public class GameSceneTests : Play
{
	// Opens levels up to this one as finishing them would, and chooses it as the map does.
	void Level(int level, bool bossMessage = false)
	{
		Fresh();
		for (int i = 0; i < level; i++)
		{
			ELNETROScenario.Instance.CurrentLevel = i;
			ELNETROScenario.Instance.LevelCompleted(5f);
		}
		ELNETROScenario.Instance.CurrentLevel = level;
		DefineValues.needShowStartMessage = bossMessage;
		Player.Start("--data", Data, "--scene", "2");
	}

	// A swipe from the centre of cell (x, y) by one cell in (dx, dy), in screen pixels.
	string Swipe(int x, int y, int dx, int dy)
	{
		int sx = 108 + 72 * x, sy = 388 + 72 * y;
		return Do("swipe " + sx + " " + sy + " " + (sx + 72 * dx) + " " + (sy + 72 * dy));
	}

	static GameObject[] Blocks()
	{
		return new[] { "alienBlock", "bombBlock", "sawBlock" }.SelectMany(GameObject.FindGameObjectsWithTag).ToArray();
	}

	static bool Free(int x, int y) { return ObjectsMatrix.Instance.GetStaticElement(new BlockPoint(x, y)) == null; }

	// Throws a resting block whose whole line that way is free, so that it leaves the field.
	bool ThrowOne()
	{
		int[][] dirs = { new[] { 1, 0 }, new[] { -1, 0 }, new[] { 0, 1 }, new[] { 0, -1 } };
		foreach (GameObject b in Blocks().Where(b => b.layer == DefineValues.swipingBlockLayer))
		{
			BlockPoint p = DefineValues.PosToBlockPoint(b.transform.position);
			foreach (int[] d in dirs)
				if (Enumerable.Range(0, 8).All(i => d[0] != 0 ? (i == p.x || Free(i, p.y)) : (i == p.y || Free(p.x, i))))
				{
					Swipe(p.x, p.y, d[0], d[1]);
					return true;
				}
		}
		return false;
	}

	// Level 0's moves as its tutorial shows them: both blocks leave the field.
	void PlayLevelZero()
	{
		Level(0);
		Do("wait 4");
		Swipe(4, 3, 0, -1);
		Do("wait 3");
		Swipe(4, 5, 1, 0);
		Do("wait 3");
		Swipe(4, 6, 0, 1);
		Do("wait 2");
	}

	[Fact]
	public void BlocksFlyInAndAClearedFieldWins()
	{
		Level(2);
		Do("wait 2.5");
		Assert.Equal(14, ObjectsMatrix.Instance.StaticObjectsCount);
		Assert.True(ThrowOne());
		Do("wait 1");
		Assert.Equal(13, Blocks().Length);
		Do("wait 3");
		Assert.Equal(14, Blocks().Length);

		PlayLevelZero();
		Assert.NotNull(Find("WinHub"));
		Assert.Equal(0, ObjectsMatrix.Instance.StaticObjectsCount + ObjectsMatrix.Instance.DynamicObjectsCount);
		Do("wait 5");
		Assert.Null(Find("FailHub"));
		Assert.Single(EngineHost.SceneObjects(), g => g.name == "WinHub");
		int score = (int)ELNETROScenario.Instance.GetUserDataLevelParams(0)["hiScore"];
		Assert.True(score > 0);
		Assert.Equal(score.ToString(), Find("Score").GetComponent<UnityEngine.UI.Text>().text);
		Assert.False((bool)ELNETROScenario.Instance.GetUserDataLevelParams(1)["blocked"]);
		Do("click Restart", "wait 2");
		Assert.Equal(2, Application.loadedLevel);
		Assert.Null(Find("WinHub"));
		PlayLevelZero();
		Do("wait 5", "click Map", "wait 3");
		Assert.Equal(1, Application.loadedLevel);
		PlayLevelZero();
		Do("wait 5", "click NextLevel", "wait 2");
		Assert.Equal(1, Application.loadedLevel);
		Assert.Equal(1, DefineValues.targets.TargetFinish);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void AFullBorderLosesAndFailHubButtonsWork()
	{
		Level(2);
		Do("wait 160");
		Assert.NotNull(Find("FailHub"));
		Assert.Null(Find("WinHub"));
		Assert.False(GameTimer.isStarted);
		Do("click Restart", "wait 2");
		Assert.Equal(2, Application.loadedLevel);
		Assert.Null(Find("FailHub"));
		Assert.Equal(14, Blocks().Length);
		Do("wait 160", "click Map", "wait 2");
		Assert.Equal(1, Application.loadedLevel);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void PauseStopsTimeAndItsButtonsWork()
	{
		Level(2);
		Do("wait 3", "click Pause", "wait 1");
		Assert.Equal(0, Time.timeScale);
		string time = Find("Time").GetComponent<UnityEngine.UI.Text>().text;
		Assert.Equal("3", Find("LevelName").GetComponent<UnityEngine.UI.Text>().text);
		Vector3 block = Blocks().Select(b => b.transform.position).First();
		Do("wait 3");
		Assert.Equal(time, Find("Timer").GetComponent<UnityEngine.UI.Text>().text);
		Do("click Sound");
		Assert.True((bool)ELNETROUserDefaults.standardUserDefaults.objectForKey("fxMute"));
		Do("key escape", "wait 1");
		Assert.Null(Find("PauseHub"));
		Assert.Equal(1, Time.timeScale);
		Do("focus off", "focus on", "wait 1");
		Assert.NotNull(Find("PauseHub"));
		Do("click Resume", "wait 1", "key escape", "wait 1");
		Assert.NotNull(Find("PauseHub"));
		Do("click Map", "wait 2");
		Assert.Equal(1, Application.loadedLevel);
		Assert.Equal(1, Time.timeScale);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void BossLevelShowsItsMessageThrowsTwoBlocksAndTimesOut()
	{
		Level(9, true);
		Do("wait 1");
		Assert.Equal("Boss attack!", Find("MessageHead").GetComponent<UnityEngine.UI.Text>().text);
		Do("wait 3");
		Assert.DoesNotContain(Blocks(), b => b.layer == DefineValues.dynamicBlockLayer);
		Do("click Start", "wait 3");
		Assert.Equal(60, GameTimer.MaxValue);
		Assert.True(GameTimer.isStarted);
		int before = Blocks().Length;
		Do("wait 4");
		Assert.Equal(before + 2, Blocks().Length);
		Assert.All(Blocks().Where(b => b.tag == "alienBlock"), b => Assert.StartsWith("BossAlienBlock", b.name));
		float left = float.Parse(Find("Counter").GetComponent<UnityEngine.UI.Text>().text, System.Globalization.CultureInfo.InvariantCulture);
		Assert.InRange(left, 50, 56);
		// Kept free by throws, the field outlives the boss's time.
		for (int i = 0; i < 100 && Find("FailHub") == null && Find("WinHub") == null; i++)
			Do(ThrowOne() ? "wait 0.6" : "wait 0.6");
		Assert.NotNull(Find("FailHub"));
		Assert.Equal("60.00", Find("Timer").GetComponent<UnityEngine.UI.Text>().text);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void TutorialTakesOnlyTheShownMoveThenBlocksFlyIn()
	{
		Level(1);
		Do("wait 4");
		Swipe(3, 4, 0, 1);
		Do("wait 1");
		Assert.Equal(4, ObjectsMatrix.Instance.StaticObjectsCount);
		Assert.NotNull(ObjectsMatrix.Instance.GetStaticElement(new BlockPoint(3, 4)));
		Swipe(4, 3, 0, -1);
		Do("wait 3");
		Swipe(3, 3, 1, 0);
		Do("wait 3");
		Swipe(3, 4, 0, -1);
		Do("wait 3");
		int resting = Blocks().Length;
		Do("wait 4");
		Assert.True(Blocks().Length > resting);
		Assert.Empty(EngineHost.Errors);
	}
}
