// Scene 2, the game: the field and its block prefabs, the level's controllers, the game scene controller
// with its clips, hubs (pause, win, fail, message, tutorial, get booster), the sphere, the background
// and the booster buttons.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	public static void Scene2()
	{
		MainCamera();
		Fader();
		GameObject field = Obj("field");
		field.layer = LayerMask.NameToLayer("Field");

		GameObject alien = MovingBlock<AlienBlockScript>("AlienBlock", "alienBlock");
		GameObject boss = MovingBlock<AlienBlockScript>("BossAlienBlock", "alienBlock");
		GameObject bomb = MovingBlock<BombBlockScript>("BombBlock", "bombBlock");
		GameObject saw = MovingBlock<SawBlockScript>("SawBlock", "sawBlock");

		GameObject controller = Obj("GameController");
		MainScriptController main = controller.Add<MainScriptController>();
		main.fieldObject = field;
		main.blockPrefab = Prefab("Block");
		main.blockPrefab.Add<SpriteRenderer>();
		main.slowmoParticlesPrefab = Prefab("SlowmoParticles");
		main.slowmoParticlesPrefab.Add<ParticleSystem>();

		LevelRead read = controller.Add<LevelRead>();
		read.fieldObject = field;
		read.AlienBlockPrefab = alien;
		read.BossAlienBlockPrefab = boss;
		read.BombBlockPrefab = bomb;
		read.SawBlockPrefab = saw;
		read.FixedBlockPrefab = CellBlock("FixedBlock", "fixBlock", "FixedBlock");
		read.TrapBlockPrefab = CellBlock("TrapBlock", "trapBlock", "AddBlock");
		read.BlockArrowVertPrefab = CellBlock("ArrowVert", "arrowVertBlock", "AddBlock");
		read.BlockArrowHorPrefab = CellBlock("ArrowHor", "arrowHorBlock", "AddBlock");
		read.BlockArrowRightPrefab = CellBlock("ArrowRight", "arrowRightBlock", "AddBlock");
		read.BlockArrowDownPrefab = CellBlock("ArrowDown", "arrowDownBlock", "AddBlock");
		read.BlockArrowLeftPrefab = CellBlock("ArrowLeft", "arrowLeftBlock", "AddBlock");
		read.BlockArrowUpPrefab = CellBlock("ArrowUp", "arrowUpBlock", "AddBlock");

		NewBlocksGenerate generate = controller.Add<NewBlocksGenerate>();
		generate.fieldObject = field;
		generate.alienBlockPrefab = alien;
		generate.bossAlienBlockPrefab = boss;
		generate.bombBlockPrefab = bomb;
		generate.sawBlockPrefab = saw;
		generate.boosterBombPrefab = Prefab("BoosterBomb");
		generate.boosterBombPrefab.Add<BoosterBompScript>();
		generate.boosterBombPrefab.Anim("BlockDestroyByBomb", 0.5f, "OnDie");
		controller.Add<TouchScript>();

		GameObject sphere = Obj("Sphere");
		sphere.Add<MeshFilter>();
		sphere.Add<MeshRenderer>();
		ChangeMyLook look = sphere.Add<ChangeMyLook>();
		look.myMaterials = Enumerable.Range(1, 8).Select(i => new Material { name = "Planet" + i }).ToArray();
		look.myMeshes = new[] { new Mesh { name = "Planet" }, new Mesh { name = "BossPlanet" } };
		GameObject bg = Obj("Background");
		bg.Add<MeshRenderer>();
		BgGradientChanger gradient = bg.Add<BgGradientChanger>();
		gradient.gArray = Enumerable.Range(0, 8).Select(i => new Gradient()).ToArray();
		gradient.winGradient = new Gradient();
		gradient.failGradient = new Gradient();

		GameObject scene = UI("GameScene", null, 720, 1280);
		GameSceneController game = scene.Add<GameSceneController>();
		scene.Anim("isLevelStarted", 0.2f, "OnStartAnimationBegin", "isLevelStarted", 2f, "OnStartAnimationEnded",
			"isWin", 0.5f, "SetStarsState", "isWin", 1f, "OnShowScore", "isWin", 3f, "OnShowFBPopup",
			"isWinBoss", 0.5f, "SetStarsState", "isWinBoss", 1f, "OnShowScore", "isWinBoss", 3f, "OnShowFBPopup",
			"isFail", 1f, "OnNeedUIFreezeDisable", "isMissionUnlocked", 1f, "OnMissionFinish");
		game.sphere = sphere;
		game.directionalLight = Obj("Directional Light").Add<Light>();
		game.levelNumText = Label(scene, "LevelNum");
		game.timerText = Label(scene, "Timer");
		game.counterText = Label(scene, "Counter");
		game.counterAnimator = game.counterText.gameObject.Add<Animator>();
		Button(scene, "Pause", scene, "OnPauseOn");
		game.boosterBombButton = BoosterButton(scene, "BombBooster", "OnClickNeedBombBooster");
		game.boosterSlowerButton = BoosterButton(scene, "SlowerBooster", "OnClickNeedSlowerBooster");
		game.pauseHubPref = PauseHub();
		game.failHubPref = FailHub();
		game.winHubPref = WinHub();
		game.messageHubPref = MessageHub();
		game.tutorialHubPref = Prefab("TutorialHub");
		game.tutorialHubPref.Add<TutorialScript>();
		game.tutorialHubPref.Anim("PlayAnimation", 1.5f, "OnAnimationFinish");
		game.getBoosterHubPref = GetBoosterHub();
		game.universalPopupHubPref = UniversalPopupHub();
		game.leaderboardHubPref = LeaderboardHub();
		game.inAppPurchasesHubPref = ShopHub();
	}

	// An alien, bomb or saw: one cell's box, its script, and destroy clips that end in OnDie.
	static GameObject MovingBlock<T>(string name, string tag) where T : MonoBehaviour
	{
		GameObject block = Prefab(name);
		block.tag = tag;
		block.Add<BoxCollider2D>().size = new Vector2(DefineValues.blockWidth, DefineValues.blockHeight);
		block.Add<SpriteRenderer>();
		T script = block.Add<T>();
		if (script is AlienBlockScript)
			script.Set("bgTransform", Obj("bg", block).transform);
		block.Anim("BlockDestroyByBomb", 0.5f, "OnDie", "BlockDestroyBySaw", 0.5f, "OnDie");
		return block;
	}

	// A block that stays on its cell: fixed, trap or arrow (LevelRead places each with fixedBlock).
	static GameObject CellBlock(string name, string tag, string layer)
	{
		GameObject block = Prefab(name);
		block.tag = tag;
		block.layer = LayerMask.NameToLayer(layer);
		block.Add<BoxCollider2D>().size = new Vector2(DefineValues.blockWidth, DefineValues.blockHeight);
		block.Add<SpriteRenderer>();
		block.Add<fixedBlock>();
		return block;
	}

	static GameObject BoosterButton(GameObject parent, string name, string method)
	{
		GameObject button = Button(parent, name, parent, method).gameObject;
		SimpleTimerController timer = Obj("Timer", button).Add<SimpleTimerController>();
		timer.Set("timerSegments", Enumerable.Range(0, 12).Select(i => Obj("Segment" + i, timer.gameObject, false)).ToArray());
		button.Add<BoosterButtonSctipt>().Set("countTxt", Label(button, "Count")).Set("timerController", timer)
			.Set("buttonSticked", Obj("Sticked", button, false)).Set("buttonNonSticked", Obj("NonSticked", button, false))
			.Set("buttonDisabled", Obj("Disabled", button));
		return button;
	}

	static GameObject PauseHub()
	{
		GameObject hub = Prefab("PauseHub", true);
		hub.SetActive(false);
		PauseHubController pause = hub.Add<PauseHubController>();
		pause.levelNameText = Label(hub, "LevelName");
		pause.timeText = Label(hub, "Time");
		pause.fx = Toggle(hub, "Sound", hub, "OnFxMute");
		Button(hub, "Resume", hub, "OnPauseOff");
		Button(hub, "Restart", hub, "OnRestart");
		Button(hub, "Map", hub, "OnLevelChoice");
		Button(hub, "Shop", hub, "OnShowInApp");
		Button(hub, "Leaderboard", hub, "OnShowLeaderboard");
		return hub;
	}

	static GameObject FailHub()
	{
		GameObject hub = Prefab("FailHub", true);
		hub.Add<FailHubController>();
		Button(hub, "Restart", hub, "OnRestart");
		Button(hub, "Map", hub, "OnLevelChoice");
		return hub;
	}

	static GameObject MessageHub()
	{
		GameObject hub = Prefab("MessageHub", true);
		MessageHubController message = hub.Add<MessageHubController>();
		message.messageHead = Label(hub, "MessageHead");
		message.messageText = Label(hub, "MessageText");
		Button(hub, "Start", hub, "OnStartLevelAfterMessage");
		return hub;
	}

	// The win hub: planet with stars, score, satellites, and the results popup with its table of rows.
	static GameObject WinHub()
	{
		GameObject hub = Prefab("WinHub", true);
		WinHubController win = hub.Add<WinHubController>();
		win.animPlanet = Obj("Planet", hub).Add<Animator>();
		win.scoreText = Label(hub, "Score");
		win.hiScoreText = Label(hub, "HiScore");
		win.satellites = new[] { Obj("Satellite1", hub), Obj("Satellite2", hub) };
		foreach (GameObject s in win.satellites) s.Add<tk2dSprite>();
		win.hilightParticleSystems = new[] { Obj("Hilight", hub).Add<ParticleSystem>() };

		GameObject results = UI("ResultsPopup", hub, 600, 400);
		PopupContentController popup = results.Add<PopupContentController>();
		results.Anim("PopupShow", 0.5f, "ShowContext", "PopupClose", 0.5f, "CloseContext");
		popup.popupContent = UI("PopupContent", results);
		popup.messageText = Label(UI("Text", popup.popupContent), "Message");
		GameObject user = UI("UserResults", popup.popupContent);
		popup.userMessageHeadText = Label(user, "Head");
		popup.userMessageScoreText = Label(user, "Result");
		GameObject table = UI("Table", popup.popupContent, 600, 200);
		table.Add<HorizontalLayoutGroup>();
		table.Add<FillTableRows>();
		for (int i = 0; i < 3; i++)
		{
			GameObject row = UI("Row" + i, table);
			foreach (string cell in new[] { "Num", "Frame", "Photo", "Name", "HiScore" })
			{
				GameObject c = UI(cell, row);
				if (cell == "Frame" || cell == "Photo") c.Add<Image>(); else c.Add<Text>();
				if (cell == "Photo") c.Add<GetPhotoScript>().emptyImage = new Sprite { name = "emptyPhoto" };
				else c.Add<ColorSwap>();
			}
			row.SetActive(false);
		}
		foreach (Transform content in popup.popupContent.transform) content.gameObject.SetActive(false);
		win.resultsPopupHub = results;
		Button(hub, "NextLevel", hub, "OnNextLevel");
		Button(hub, "Restart", hub, "OnRestart");
		Button(hub, "Map", hub, "OnNextMission");
		return hub;
	}

	static GameObject GetBoosterHub()
	{
		GameObject hub = Prefab("getBoosterHub", true);
		hub.SetActive(false);
		getBoosterController booster = hub.Add<getBoosterController>();
		// A paid offer hides the hub; its clip plays while time stands still and closes it at the end.
		hub.Add<Animator>().unscaledTime = true;
		hub.Anim("HidePurchases", 0.5f, "BackButton_Pressed");
		booster.BombBoosterInfo = Obj("BombBoosterInfo", hub, false);
		booster.SlowBoosterInfo = Obj("SlowBoosterInfo", hub, false);
		foreach (string field in new[] { "BoosterCountText1", "BoosterCountText2", "BoosterCountText3",
			"BoosterPriceText1", "BoosterPriceText2", "BoosterPriceText3" })
			booster.Set(field, Label(hub, field));
		for (int i = 0; i < 3; i++)
			Button(hub, "BuyBooster" + i, hub, "PurchaseButton_Pressed");
		Button(hub, "Back", hub, "BackButton_Pressed");
		return hub;
	}
}
