// Scene 1, the level map: the camera, the fader, the scene controller with its hubs, and the map (a ScrollRect
// whose content holds one level a mission in a column, level 0 at the bottom) with the scene's buttons.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes
{
	// Height of one level on the map.
	const float LevelStep = 200f;

	public static void Scene1()
	{
		MainCamera();
		Fader();
		GameObject controllerObj = Obj("LevelsChoice");
		LevelsChoiceSceneController controller = controllerObj.Add<LevelsChoiceSceneController>();
		// The map's opening animation starts the theme and shows the status bar, each time the map shows.
		GameObject levels = Obj("LevelsScene");
		levels.Add<PlayMusicAndSFX>();
		levels.Add<Animator>().On("", 0f, "OnPlayMusic", MUSICS_LIST.SL_THEME_0);
		levels.Anim("", 0.5f, "OnShowButtons");
		controller.levelsScene = levels;
		controller.currEventSystem = Obj("EventSystem").Add<EventSystem>();
		controller.levelResultsHubPref = LevelResultsHub();
		controller.leaderboardHubPref = LeaderboardHub();
		controller.universalPopupHubPref = UniversalPopupHub();
		controller.inAppPurchasesHubPref = ShopHub();
		controller.infoHubPref = InfoHub();

		GameObject map = UI("Map", levels, 720, 1280);
		ScrollRect scroll = map.Add<ScrollRect>();
		map.Add<ScrollRectEnsureVisible>();
		int count = ELNETROScenario.Instance.LevelsCount;
		GameObject content = UI("MapContent", map, 720, count * LevelStep);
		scroll.content = (RectTransform)content.transform;
		for (int i = 0; i < count; i++)
			Level(content, i, count);

		string[,] buttons = { { "Leaderboard", "OnShowLeaderboard" }, { "Info", "OnShowInfo" }, { "Shop", "OnShowInApp" }, { "Target", "OnTarget" } };
		for (int i = 0; i < buttons.GetLength(0); i++)
			Button(levels, buttons[i, 0], controllerObj, buttons[i, 1]).transform.localPosition = new Vector3(i * 150 - 300, -560, 0);
		controller.fx = Toggle(levels, "Sound", controllerObj, "OnFxMute");
		controller.fx.transform.localPosition = new Vector3(300, -560, 0);
	}

	// One level: Level{i} is its planet button when open, or the lock (which takes no action) when locked.
	static void Level(GameObject content, int i, int count)
	{
		GameObject mission = UI("Mission" + i, content, LevelStep, LevelStep);
		mission.transform.localPosition = new Vector3(0, (i + 0.5f) * LevelStep - count * LevelStep / 2, 0);
		LevelController level = mission.Add<LevelController>();
		level.levelNumber = i;
		level.numberLabel = Label(mission, "Number");
		level.planetButton = Button(mission, "Level" + i, mission, "OnButtonClick").gameObject;
		level.disabledBut = Obj("Level" + i, mission, false);
		level.disabledBut.Add<tk2dUIItem>();
		level.disabledBut.Add<tk2dSprite>().SetSprite("lock");
		level.sat1 = Obj("Star1", mission, false);
		level.sat2 = Obj("Star2", mission, false);
		level.sat3 = Obj("Star3", mission, false);
		level.currentHighlight = Obj("Current", mission, false);
	}

	// The results popup of a level: name, comment, number, stars and planet; Play / Back / ConnectFB; and the
	// sub-popup whose content children follow POPUP_CONTENT_TYPE (text, hi-score, table of rows).
	static GameObject LevelResultsHub()
	{
		GameObject hub = Prefab("levelResultsHub", true);
		hub.SetActive(false);
		LevelResultsController results = hub.Add<LevelResultsController>();
		hub.Anim("", 0.5f, "ShowPopupAnimation");
		results.levelRealNameText = Label(hub, "LevelName");
		results.levelCommentText = Label(hub, "LevelComment");
		results.numberLabel = Label(hub, "LevelNumber");
		results.sphere = Obj("Planet", hub);
		results.sphere.Add<MeshRenderer>();
		results.sat1 = Obj("Star1", hub);
		results.sat2 = Obj("Star2", hub);
		results.sat3 = Obj("Star3", hub);
		results.satellites = new[] { results.sat1, results.sat2, results.sat3 };
		foreach (GameObject sat in results.satellites) sat.Add<tk2dSprite>();
		results.hilightParticleSystems = new[] { Obj("PlanetLight", hub).Add<ParticleSystem>() };
		results.varWin = Obj("VarWin", hub, false);
		results.varChoice = Obj("VarChoice", hub);
		Button(results.varChoice, "Play", hub, "PlayButtonPressed").transform.localPosition = new Vector3(150, -450, 0);
		Button(results.varChoice, "Back", hub, "BackButtonPressed").transform.localPosition = new Vector3(-150, -450, 0);
		Button(results.varChoice, "ConnectFB", hub, "ConnectFBPressed").transform.localPosition = new Vector3(0, -300, 0);

		GameObject sub = UI("ResultsPopup", hub, 600, 400);
		PopupContentController popup = sub.Add<PopupContentController>();
		sub.Anim("PopupShow", 0.3f, "ShowContext", "PopupClose", 0.3f, "CloseContext");
		results.popupHub = sub;
		popup.popupContent = UI("ResultsContent", sub, 600, 400);
		popup.messageText = Label(UI("TextPanel", popup.popupContent), "ResultsMessage");
		GameObject user = UI("HiScorePanel", popup.popupContent);
		popup.userMessageHeadText = Label(user, "HeadText");
		popup.userMessageScoreText = Label(user, "ScoreText");
		GameObject view = UI("ResultsTable", popup.popupContent, 600, 200);
		GameObject rows = UI("Rows", view, 600, 200);
		view.Add<ScrollRect>().content = (RectTransform)rows.transform;
		rows.Add<HorizontalLayoutGroup>();
		rows.Add<FillTableRows>()._centerScript = view.Add<ScrollRectEnsureVisible>();
		for (int i = 0; i < 5; i++)
		{
			GameObject row = UI("Row" + (i + 1), rows, 200, 200);
			row.transform.localPosition = new Vector3(i * 200 - 200, 0, 0);
			Label(row, "Rank").gameObject.Add<ColorSwap>();
			UI("Highlight", row).Add<Image>().gameObject.Add<ColorSwap>();
			UI("Photo", row).Add<Image>().gameObject.Add<GetPhotoScript>();
			Label(row, "Name").gameObject.Add<ColorSwap>();
			Label(row, "Score").gameObject.Add<ColorSwap>();
		}
		return hub;
	}

	// The info panel: its text is named by its localization key; Back closes it.
	static GameObject InfoHub()
	{
		GameObject hub = Prefab("infoHub", true);
		hub.SetActive(false);
		hub.Add<InfoController>();
		Label(hub, "InfoText");
		hub.Add<ChangeLocalizationText>();
		Button(hub, "Back", hub, "BackButtonPressed").transform.localPosition = new Vector3(-250, 550, 0);
		return hub;
	}
}
