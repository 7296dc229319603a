/*
 * Places the object by screen aspect: fractions h1 and v1 apply at aspect a1, h2 and v2 at a2,
 * with linear interpolation in between.
 */
using UnityEngine;

public class RelPosition : MonoBehaviour
{
	public float h1 = 0.7f, h2 = 0.8f, v1 = 0.2f, v2 = 0.1f, a1 = 1.78f, a2 = 1.33f;
	private float horPosition = 0.5f, vertPosition = 0.5f;

	void Start()
	{
		// Returns h1 at aspect a1 and h2 at a2, clamped to 0..1; with the defaults, aspect 1.555
		// gives 0.75.
		horPosition = Mathf.Clamp( (a2 * h1 - a1 * h2 + (h2 - h1) * CameraParams.ScreenAspect) / (a2 - a1), 0, 1 );
		vertPosition = Mathf.Clamp( (a2 * v1 - a1 * v2 + (v2 - v1) * CameraParams.ScreenAspect) / (a2 - a1), 0, 1 );
		RePosition();

	}

	public void RePosition()
	{
		Vector3 pos = transform.position;
		// Maps 0..1 onto -BaseWidth/2..+BaseWidth/2 on x, and onto the same range scaled by
		// ScreenAspect on y.
		pos.x = CameraParams.BaseWidth * (2 * horPosition - 1) / 2;
		pos.y = CameraParams.BaseWidth * (2 * vertPosition - 1) / 2 * CameraParams.ScreenAspect;
		transform.position = pos;
	}

}
