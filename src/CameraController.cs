/*
 * On Awake, caps the frame rate at 60, resets events, reinitializes shared variables and sizes the
 * orthographic camera.
 */
using UnityEngine;

public class CameraController : MonoBehaviour 
{
	void Awake () 
	{
		Application.targetFrameRate = 60;
	
		EventsPull.Destroy();

		PubVars.InitializeVars();
		
		GetComponent<Camera>().orthographicSize = CameraParams.OrthographicSize;
	}
}
