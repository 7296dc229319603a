// Scene 6, the free booster: the camera, the fader and the controller that shows the bomb or the slower it
// grants; its clip starts the level when it ends.
using UnityEngine;

public static partial class Scenes
{
	// Length of the free booster's clip in seconds.
	const float UnblockTime = 3f;

	public static void Scene6()
	{
		MainCamera();
		Fader();
		GameObject unblock = Obj("UnblockBooster");
		UnblockBoosterControllerScript script = unblock.Add<UnblockBoosterControllerScript>();
		script.BombBoosterPresentationObject = Obj("BombBoosterPresentation", unblock, false);
		script.SlowerBoosterPresentationObject = Obj("SlowerBoosterPresentation", unblock, false);
		script.InfoSlowText = Label(script.SlowerBoosterPresentationObject, "InfoSlowText");
		unblock.Anim("", UnblockTime, "OnStartLevel");
	}
}
