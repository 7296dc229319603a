/*
 * Sizes the RectTransform by screen aspect, interpolating width and height fractions between
 * aspects a1 and a2.
 */
using UnityEngine;

public class RelSize : MonoBehaviour
{
	public float h1 = 0.9f, h2 = 0.8f, v1 = 0.5f, v2 = 0.7f, a1 = 1.78f, a2 = 1.33f;


	void Start()
	{
		float horSize = 0, vertSize = 0;
		// Equal aspects would make the divisor zero, so the a1 fractions are used directly.
		if (a1 == a2)
		{
			horSize = h1;
			vertSize = v1;
		}
		else
		{
			// A zero fraction at either aspect leaves that size at 0, which ReSize treats as "keep
			// the current size".
			if (h1 != 0 && h2 != 0)
			{
				horSize = Mathf.Clamp( (a2 * h1 - a1 * h2 + (h2 - h1) * CameraParams.ScreenAspect) / (a2 - a1), 0, 1 );
			}

			if (v1 != 0 && v2 != 0)
			{
				vertSize = Mathf.Clamp( (a2 * v1 - a1 * v2 + (v2 - v1) * CameraParams.ScreenAspect) / (a2 - a1), 0, 1 );
			}
		}

		ReSize( horSize, vertSize );
	}

	public void ReSize( float horSize = 0, float vertSize = 0 )
	{
		RectTransform rect = GetComponent<RectTransform>();

		Vector2 size = rect.sizeDelta;
		float newHorSize = CameraParams.BaseWidth * horSize;
		float newVertSize = CameraParams.BaseWidth * CameraParams.ScreenAspect * vertSize;
		// An axis given as 0 is left unchanged. Otherwise x becomes BaseWidth * fraction and y
		// becomes BaseWidth * ScreenAspect * fraction.
		if (horSize != 0)
			size.x = newHorSize;
		if (vertSize != 0)
			size.y = newVertSize;



		rect.sizeDelta = size;
	}
}
