using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The boosters: bomb and slow motion in the game scene, the booster shop, the free booster and the daily gift.
public class BoosterTests : Play
{
	// Opens the levels before this one as finishing them would and stocks the boosters as a purchase does.
	static void Stock(int level, int bombs, int slowers)
	{
		for (int i = 0; i < level; i++)
		{
			ELNETROScenario.Instance.CurrentLevel = i;
			ELNETROScenario.Instance.LevelCompleted(5f);
		}
		ELNETROScenario.Instance.CurrentLevel = level;
		ELNETROScenario.Instance.BoosterBombCount = bombs;
		ELNETROScenario.Instance.BoosterSlowerCount = slowers;
		DefineValues.needShowStartMessage = false;
	}

	// The game scene on its own, started on that level once its buttons are ready.
	void Level(int level, int bombs, int slowers)
	{
		Fresh();
		Stock(level, bombs, slowers);
		Player.Start("--data", Data, "--scene", "2");
		Do("wait 8");
	}

	static string Cell(int x, int y) { return "touch " + (108 + 72 * x) + " " + (388 + 72 * y); }
	static string Up(int x, int y) { return "swipe " + (108 + 72 * x) + " " + (388 + 72 * y) + " " + (108 + 72 * x) + " " + (460 + 72 * y); }

	static BOOSTER_BUTTON_STATE_TYPE State(string button) { return Find(button).GetComponent<BoosterButtonSctipt>().State; }

	static bool Taken(int x, int y) { return ObjectsMatrix.Instance.GetStaticElement(new BlockPoint(x, y)) != null; }

	// The text of the front (latest) object of that name.
	static string Text(string name) { return System.Linq.Enumerable.Last(EngineHost.SceneObjects(), g => g.name == name && g.activeInHierarchy).GetComponent<Text>().text; }

	static float Shown() { return float.Parse(GameObject.Find("GameScene/Timer").GetComponent<Text>().text, CultureInfo.InvariantCulture); }

	[Fact]
	public void BombClearsTheCellsAroundTheTap()
	{
		Level(14, 2, 0);
		Assert.Equal(BOOSTER_BUTTON_STATE_TYPE.BBST_ENABLED, State("BombBooster"));
		Do("click BombBooster");
		Assert.Equal(BOOSTER_BUTTON_STATE_TYPE.BBST_STICKED, State("BombBooster"));
		Assert.Contains("BoosterUse booster=BT_BOMB", Do(Cell(3, 4), "wait 0.4"));
		Assert.False(Taken(3, 4) || Taken(2, 3) || Taken(4, 5) || Taken(3, 5));
		Assert.True(Taken(3, 6));
		Assert.Equal(1, new ELNETROScenario().BoosterBombCount);
		Assert.Equal(BOOSTER_BUTTON_STATE_TYPE.BBST_NOT_ACTIVE, State("SlowerBooster"));
		Do("wait 1");
		Assert.Null(Find("BoosterBomb(Clone)"));
		Assert.Equal(BOOSTER_BUTTON_STATE_TYPE.BBST_ENABLED, State("BombBooster"));
		Assert.Equal(BOOSTER_BUTTON_STATE_TYPE.BBST_ENABLED, State("SlowerBooster"));
		Assert.Equal("1", Find("BombBooster").transform.Find("Count").GetComponent<Text>().text);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void SlowMotionSlowsBlocksAndTimerForItsDuration()
	{
		Level(14, 0, 1);
		float speed = DefineValues.speed;
		Do("click SlowerBooster", Cell(0, 0), "wait 0.1");
		Assert.NotNull(Find("SlowmoParticles"));
		Assert.Equal(0, new ELNETROScenario().BoosterSlowerCount);
		Assert.Equal(BOOSTER_BUTTON_STATE_TYPE.BBST_NOT_ACTIVE, State("BombBooster"));
		Assert.True(Find("BombBooster").transform.Find("Timer/Segment11").gameObject.activeSelf);
		float value = GameTimer.Value;
		Do("wait 3");
		Assert.InRange(GameTimer.Value - value, 0.98f, 1.02f);
		Assert.InRange(DefineValues.speed, speed * DefineValues.slowMotionMult - 0.02f, speed * DefineValues.slowMotionMult);
		Do("wait 18");
		Assert.InRange(DefineValues.speed, speed, speed + 0.02f);
		Assert.Null(Find("SlowmoParticles"));
		Assert.Equal(BOOSTER_BUTTON_STATE_TYPE.BBST_ENABLED, State("SlowerBooster"));
		Assert.Empty(EngineHost.Errors);

		// Won while slow motion runs (the bomb clears most of level 15, two throws the rest): the time kept is the one shown.
		Level(15, 1, 1);
		// The first throw starts the flow of blocks (the next comes in 4 s); the tutorial's hint plays after it.
		Do("click BombBooster", Cell(4, 5), "wait 1", Up(3, 3), "wait 1.6", "click SlowerBooster", Cell(0, 0), Up(4, 3), "wait 1.5");
		Assert.NotNull(Find("WinHub"));
		Assert.Equal(1, GameTimer.SlowMotionValue);
		Assert.Equal((float)ELNETROScenario.Instance.LvlParams.BlocksSpeed, DefineValues.speed);
		Assert.InRange((double)ELNETROScenario.Instance.GetUserDataLevelParams(15)["bestTime"], Shown(), Shown() + 0.05);
		Assert.Empty(EngineHost.Errors);
	}

	// From the loader and the map, the game scene on that level (the loader's objects stay).
	void Game(int level, int bombs)
	{
		Start();
		Do("wait 1");
		Stock(level, bombs, 0);
		Application.LoadLevel(2);
		Do("wait 8");
	}

	[Fact]
	public void ShopSellsBoostersForEnergyLocallyOrThroughTheServer()
	{
		Game(14, 0);
		Do("click BombBooster", "wait 1");
		Assert.Equal(0, Time.timeScale);
		Assert.Equal("3", Text("BoosterCountText2"));
		Assert.Equal("30", Text("BoosterPriceText3"));
		Do("click BuyBooster2", "wait 1");
		Assert.Equal("Not enough energy.", Text("PopupMessage"));
		Do("click Energy", "wait 2");
		Assert.NotNull(Find("inAppPurchasesHub"));
		Do("key escape", "wait 2");
		Assert.Null(Find("inAppPurchasesHub"));
		Do("click BuyBooster0", "wait 2");
		Assert.Null(Find("getBoosterHub"));
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(10, new ELNETROScenario().EnergyCurrency);
		Assert.Equal("1", Find("BombBooster").transform.Find("Count").GetComponent<Text>().text);
		Assert.Empty(EngineHost.Errors);

		// Signed in, the game server takes the payment.
		Start("--user", "7:Ann");
		Do("wait 1", "click Profile", "wait 1", "click Connect", "wait 3");
		Assert.True(ELNETROSocial.Instance.IsFBLogged());
		Stock(14, 0, 0);
		Application.LoadLevel(2);
		Do("wait 8", "click BombBooster", "wait 1");
		Assert.Contains("payment 20", Do("click BuyBooster1", "wait 4"));
		Assert.Equal(3, ELNETROScenario.Instance.BoosterBombCount);
		Assert.Equal(0, ELNETROScenario.Instance.EnergyCurrency);
		Assert.Null(Find("getBoosterHub"));
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void PlayFromLevelSixGoesThroughTheFreeBooster()
	{
		Start();
		Do("wait 1");
		Stock(6, 0, 0);
		Application.LoadLevel(1);
		Do("wait 1", "click Level6", "wait 1.5", "click Play", "wait 2");
		Assert.Equal((int)SCENES_LIST.SL_UNBLOCK_BOOSTER, Application.loadedLevel);
		Assert.NotNull(Find("BombBoosterPresentation"));
		Assert.Null(Find("SlowerBoosterPresentation"));
		Do("wait 4");
		Assert.Equal(2, Application.loadedLevel);
		Assert.Equal(3, new ELNETROScenario().BoosterBombCount);
		Assert.False(ELNETROScenario.Instance.tryRefillBoosterBomb(false));
		Do("wait 6");
		Assert.Equal("3", Find("BombBooster").transform.Find("Count").GetComponent<Text>().text);

		// From level 13 the slower, once.
		Stock(13, 3, 0);
		Application.LoadLevel((int)SCENES_LIST.SL_UNBLOCK_BOOSTER);
		Do("wait 1");
		Assert.Equal("Slows the game down 3 times for 20 seconds.", Text("InfoSlowText"));
		Do("wait 4");
		Assert.Equal(3, ELNETROScenario.Instance.BoosterSlowerCount);
		Assert.False(ELNETROScenario.Instance.tryRefillBoosterSlower(false));
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void GiftRefillsTheBoostersOnlyOnceItsTimeHasCome()
	{
		Start();
		Do("wait 1");
		// The free bomb was given and used up.
		Stock(6, 0, 0);
		ELNETROScenario.Instance.tryRefillBoosterBomb(true);
		// A refill asked for while boosters are left answers at once, and once only.
		int answers = 0;
		UniversalPopupEventsPull.Instance.PublishRefillBombBoosters(0, r => answers++);
		ELNETROScenario.Instance.BoosterBombCount = 0;
		ELNETROUserDefaults defaults = ELNETROUserDefaults.standardUserDefaults;
		Assert.Contains("Notification scheduled", Do("focus off"));
		double next = Convert.ToDouble(defaults.objectForKey("nextGiftTime"));
		Assert.InRange(next - DateTime.Now.ToOADate(), 0.99, 1.01);
		Do("focus on", "wait 2");
		Assert.Null(Find("universalPopupHub"));
		Assert.Equal(0, ELNETROScenario.Instance.BoosterBombCount);

		// A day later.
		Do("focus off");
		defaults.setObjectForKey("nextGiftTime", DateTime.Now.AddMinutes(-1).ToOADate());
		defaults.synchronize();
		Do("focus on", "wait 2");
		Assert.Equal("Your boosters have been refilled!", Text("PopupMessage"));
		Assert.Equal(3, new ELNETROScenario().BoosterBombCount);
		Assert.Equal(0, ELNETROScenario.Instance.BoosterSlowerCount);
		Do("click Mid", "wait 1");
		Assert.Null(Find("universalPopupHub"));
		Assert.Equal(1, answers);
		Assert.Empty(EngineHost.Errors);
	}
}
