/// <summary>
/// Scene indices run from 0 to 6, with SL_CONSTRUCTOR at 5 and SL_UNBLOCK_BOOSTER at 6.
/// </summary>
public enum SCENES_LIST
{
	SL_LOADER_SCENE = 0,
	SL_LEVELS_SCENE,

	SL_GAME_SCENE,
	SL_STORY_SCENE,
	SL_LIKE_APP_SCENE,
	
	// ** Test Scenes
	SL_CONSTRUCTOR,
	SL_UNBLOCK_BOOSTER,
}
