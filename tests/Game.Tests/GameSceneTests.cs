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

	static ObjectsMatrix M { get { return ObjectsMatrix.Instance; } }
	static GameObject At(int x, int y) { return M.GetStaticElement(new BlockPoint(x, y)); }
	static bool In(BlockPoint c) { return c.x >= 0 && c.x < 8 && c.y >= 0 && c.y < 8; }
	static readonly BlockPoint[] Dirs = { new BlockPoint(1, 0), new BlockPoint(-1, 0), new BlockPoint(0, 1), new BlockPoint(0, -1) };

	// Where a block at p swiped by d comes to rest on a field of blocks: it slides to the edge, comes back once from
	// the other side and stops in front of a block; null if it leaves, p if the swipe is refused.
	static BlockPoint? Land(BlockPoint p, BlockPoint d)
	{
		BlockPoint c = p;
		System.Func<BlockPoint, bool> free = n => In(n) && (n == p || M.GetStaticElement(n) == null);
		while (free(c + d)) c = c + d;
		if (In(c + d)) return c;
		c = new BlockPoint(d.x > 0 ? -1 : d.x < 0 ? 8 : p.x, d.y > 0 ? -1 : d.y < 0 ? 8 : p.y);
		while (free(c + d)) c = c + d;
		return In(c + d) ? c : (BlockPoint?)null;
	}

	// Swipes a resting block chosen from the field: a saw, a bomb, a block that leaves the field (3), one that lands
	// where it can leave next; with `want`, only a move of that worth (9: it comes to rest outside the field).
	bool Move(int want = 0)
	{
		int top = 0;
		BlockPoint from = default(BlockPoint), to = default(BlockPoint);
		foreach (GameObject b in Blocks().Where(b => b.layer == DefineValues.swipingBlockLayer))
			foreach (BlockPoint d in Dirs)
			{
				BlockPoint p = DefineValues.PosToBlockPoint(b.transform.position);
				BlockPoint? l = Land(p, d);
				int worth = l == p ? 0 : b.tag == "sawBlock" ? 5 : b.tag == "bombBlock" ? 4 : l == null ? 3 : !In(l.Value) ? 9
					: Dirs.Any(e => Land(l.Value, e) == null) ? 1 : 0;
				if (want == 0 ? worth > top && worth < 9 : worth == want && top == 0)
				{
					top = worth;
					from = p;
					to = d;
				}
			}
		if (top > 0) Swipe(from.x, from.y, to.x, to.y);
		return top > 0;
	}

	// Plays by Move until the level ends: the last swipe empties the field while its block still flies, and the win
	// waits for it.
	void Solve()
	{
		bool flying = false;
		for (int i = 0; i < 200 && Find("WinHub") == null && Find("FailHub") == null; i++)
		{
			if (Move() && M.StaticObjectsCount == 0)
			{
				Assert.True(M.DynamicObjectsCount > 0 && GameTimer.isStarted);
				flying = true;
			}
			Do("wait 0.3");
			Assert.True(Find("WinHub") == null || M.StaticObjectsCount + M.DynamicObjectsCount == 0);
		}
		Assert.True(flying);
		Assert.NotNull(Find("WinHub"));
	}

	// The text of the active label of that name (booster buttons hold other objects named Timer).
	static string Text(string name)
	{
		return EngineHost.SceneObjects().Select(g => g.activeInHierarchy && g.name == name ? g.GetComponent<UnityEngine.UI.Text>() : null)
			.First(t => t != null).text;
	}
	static int Shown(string name) { return int.Parse(Text(name).Replace(" ", "")); }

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
		Assert.Equal(14, M.StaticObjectsCount);
		Assert.True(Move(3));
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
		Assert.Equal(score.ToString(), Text("Score"));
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
		string time = Text("Time");
		Assert.Equal("3", Text("LevelName"));
		Vector3 block = Blocks().Select(b => b.transform.position).First();
		Do("wait 3");
		Assert.Equal(time, Text("Timer"));
		Do("click Sound");
		Assert.True((bool)ELNETROUserDefaults.standardUserDefaults.objectForKey("fxMute"));
		Do("key escape", "wait 1");
		Assert.Null(Find("PauseHub"));
		Assert.Equal(1, Time.timeScale);
		Assert.False(Find("Fader").GetComponent<BoxCollider>().enabled);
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
		Assert.Equal("Boss attack!", Text("MessageHead"));
		Assert.EndsWith("within 60 seconds!", Text("MessageText"));
		Do("wait 3");
		Assert.DoesNotContain(Blocks(), b => b.layer == DefineValues.dynamicBlockLayer);
		Do("click Start", "wait 3");
		Assert.Equal(60, GameTimer.MaxValue);
		Assert.True(GameTimer.isStarted);
		int before = Blocks().Length;
		Do("wait 4");
		Assert.Equal(before + 2, Blocks().Length);
		Assert.All(Blocks().Where(b => b.tag == "alienBlock"), b => Assert.StartsWith("BossAlienBlock", b.name));
		float left = float.Parse(Text("Counter"), System.Globalization.CultureInfo.InvariantCulture);
		Assert.InRange(left, 50, 56);
		// Kept free by throws, the field outlives the boss's time.
		for (int i = 0; i < 100 && Find("FailHub") == null && Find("WinHub") == null; i++)
		{
			Move(3);
			Do("wait 0.6");
		}
		Assert.NotNull(Find("FailHub"));
		Assert.Equal("60.00", Text("Timer"));
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void TutorialTakesOnlyTheShownMoveThenBlocksFlyIn()
	{
		// Level 0 as a new user reaches it: the hint of each step shows as its animator bool.
		Start();
		Do("wait 3", "click Level0", "wait 3", "click Play", "wait 2", "touch 360 640", "wait 8");
		Assert.Contains("TutorialHub {move01-01} <PlayAnimation>", Do("show"));
		Swipe(4, 3, 0, -1);
		Do("wait 3");
		Assert.Contains("TutorialHub {move01-02} <PlayAnimation>", Do("show"));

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

	[Fact]
	public void SwipesFollowTheRulesOfSawsTrapsBombsArrowsAndNearMisses()
	{
		Level(18);
		Do("wait 2.5");
		Swipe(3, 3, -1, 0);
		Do("wait 1.2");
		Assert.Null(At(4, 3));  // the saw went round and cut the block in its row
		Assert.Equal(10, M.StaticObjectsCount);
		GameObject near = At(6, 5);
		Do("swipe 490 748 490 820", "wait 1");  // from the free cell (5, 5), nearer to (6, 5)
		Assert.Same(near, At(6, 1));
		GameObject below = At(1, 2);
		Swipe(1, 2, 0, 1);  // against the right arrow at (1, 3)
		Swipe(3, 4, -1, 0);
		Do("wait 0.5");
		Assert.Same(below, At(1, 2));
		Assert.NotNull(At(1, 4));  // the trap caught it
		Swipe(4, 4, -1, 0);
		Do("wait 0.5");
		Assert.True(new[] { At(1, 5), At(3, 5), At(1, 4), At(4, 4), At(2, 4) }.All(b => b == null));
		Assert.NotNull(At(4, 5));  // the bomb cleared 3x3 around (2, 4)
		Swipe(3, 2, 0, 1);
		Do("wait 1");
		Assert.NotNull(At(3, 5));  // stopped before the horizontal arrow

		Level(11);
		Do("wait 2.5");
		GameObject up = At(4, 5), left = At(2, 4);
		Swipe(4, 5, 0, 1);
		Swipe(5, 4, 0, 1);
		Do("wait 1");
		Assert.Same(up, At(4, 1));  // through the vertical arrow and round
		Assert.NotNull(At(5, 5));  // stopped before the right arrow
		Swipe(2, 4, -1, 0);
		Do("wait 1");
		Assert.Same(left, At(5, 4));  // through both horizontal arrows
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void ALevelIsWonOnlyWhenNothingIsLeftAndOpensTheNext()
	{
		Level(5);
		Do("wait 2.5");
		Solve();
		Do("wait 1.7");
		int counting = Shown("Score");
		Do("wait 1.5");
		System.Collections.Hashtable saved = ELNETROScenario.Instance.GetUserDataLevelParams(5);
		Assert.InRange(counting, 1, (int)saved["hiScore"] - 1);
		Assert.Equal((int)saved["hiScore"], Shown("Score"));
		Assert.Equal(3, System.Convert.ToInt32(saved["starsCount"]));
		Assert.Contains("Planet <Star-3>", Do("show"));
		Assert.False((bool)ELNETROScenario.Instance.GetUserDataLevelParams(6)["blocked"]);
		Assert.Single(EngineHost.SceneObjects(), g => g.name == "WinHub");
		Assert.Null(Find("FailHub"));
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void PauseRestartsAndABlockStoppedOutsideLoses()
	{
		Level(2);
		Do("wait 2.5");
		Assert.True(Move(3));
		Do("wait 1", "click Pause", "wait 1", "click Restart", "wait 2.5");
		Assert.Null(Find("PauseHub"));
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(14, M.StaticObjectsCount);
		for (int i = 0; i < 40 && !Move(9); i++) Do("wait 0.5");
		Do("wait 1");
		Assert.NotNull(Find("FailHub"));
		Assert.False(GameTimer.isStarted);
		Do("wait 3");
		Assert.Single(EngineHost.SceneObjects(), g => g.name == "FailHub");
		Assert.Null(Find("WinHub"));
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void ABossLevelIsWon()
	{
		Level(9);
		Do("wait 2.5");
		Solve();
		Do("wait 2.6");
		Assert.True(GameTimer.Value < 60);
		Assert.Equal((int)ELNETROScenario.Instance.GetUserDataLevelParams(9)["hiScore"], Shown("Score"));
		Assert.False((bool)ELNETROScenario.Instance.GetUserDataLevelParams(10)["blocked"]);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void TutorialsOfLevelsThreeAndFifteen()
	{
		Level(3);
		Do("wait 4");
		Swipe(5, 2, 1, 0);  // the second step, not yet shown
		Do("wait 1");
		Assert.NotNull(At(5, 2));
		Swipe(2, 4, -1, 0);
		Do("wait 2");
		Swipe(5, 2, 1, 0);
		Do("wait 1");
		Assert.Equal(2, Blocks().Length);
		Do("wait 4");
		Assert.True(Blocks().Length > 2);

		Level(15);  // one free step: any move
		Do("wait 6");
		Assert.Equal(6, Blocks().Length);
		Swipe(3, 5, 0, 1);
		Do("wait 4");
		Assert.True(Blocks().Length > 6);
		Assert.Empty(EngineHost.Errors);
	}
}
