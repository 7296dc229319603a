// The scenes, built in code as the scene assets would hold them: only what the scripts look up or are wired to.
// Each scene N is built by a method SceneN of this class, in a file of its own.
using System;
using System.Reflection;
using UnityEngine;

public static partial class Scenes
{
	public static void Register()
	{
		// The project's script order: the camera sets the scene up before the other scripts wake.
		EngineHost.ExecutionOrder.Add(typeof(CameraController));
		foreach (SCENES_LIST scene in Enum.GetValues(typeof(SCENES_LIST)))
		{
			MethodInfo builder = typeof(Scenes).GetMethod("Scene" + (int)scene);
			if (builder != null)
				EngineHost.Scenes[(int)scene] = () => builder.Invoke(null, null);
		}
	}
}
