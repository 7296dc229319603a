// Scene 3, the story before the first level: the camera, the fader and the story's controller, whose
// animation tells it when the story ends.
using UnityEngine;

public static partial class Scenes
{
	// Length of the story clip in seconds.
	const float StoryTime = 10f;

	public static void Scene3()
	{
		MainCamera();
		Fader();
		GameObject story = Obj("Story");
		story.Add<StorySceneController>();
		story.Anim("", StoryTime, "OnStoryEnded");
	}
}
