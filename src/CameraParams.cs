/*
 * Works out the screen's height-to-width aspect, its ratio to a reference aspect, a resolution
 * tier and a matching orthographic camera size once, in the static constructor, and exposes them
 * as read-only values. The ResolutionType setter keeps the resource prefix in step with the tier.
 * TouchFreeze switches UI input off or on through the event system and the main camera's
 * tk2dUICamera.
 */
using UnityEngine;

public static class CameraParams
{
	static int baseWidth 							= 720;//Screen width that will be used as a reference.
	static int baseHeight 							= 1280;//Screen heightthat will be used as a reference.
	static float orthographicSize 					= 0;			//Camera size resized to allow Screen Fills 

	static RESOLUTION_TYPES resolutionType 			= RESOLUTION_TYPES.RT_300;	//Resolution Type currently in used
	
	static float scrAspect 							= 0;		//Screen Aspect
	static float scrRate	 						= 0;		//Screen Aspect / (Base height/Base width)

	static string resPrefix							= string.Empty;
	
	static CameraParams()
	{

		float screenWidth 	= Screen.width;
		float screenHeight 	= Screen.height;
		
		scrAspect 	= screenHeight / screenWidth;
		
		// An aspect of 1.4 or less, such as any landscape screen, switches the reference width to
		// 768.
		if(scrAspect <= 1.4f)
			baseWidth = 768;

		// The base aspect: 1280/720 gives about 1.78 and 1280/768 about 1.67.
		float baseAspect = (float)baseHeight / baseWidth;

		// Example: 1080x1920 gives 1.778 / 1.778 = 1.0.
		scrRate = scrAspect / baseAspect;

		// Goes through the property so resPrefix is set too. Widths of 1080, 720 and 480 give
		// RT_300, RT_150 and RT_100.
		if (screenWidth > 800.0f) {
			ResolutionType = RESOLUTION_TYPES.RT_300;
		} else if (screenWidth > 480.0f) {
			ResolutionType = RESOLUTION_TYPES.RT_150;
		} else {
			ResolutionType = RESOLUTION_TYPES.RT_100;
		}

		// Example: aspect 1.778 and base width 720 give 640, so the visible width is always
		// baseWidth world units.
		orthographicSize	= (scrAspect * baseWidth/ 2.0f);
	}

	public static float OrthographicSize
	{
		get
		{
			return orthographicSize;
		}
	}

	public static float ScreenAspect
	{
		get
		{
			return scrAspect;
		}
	}
	
	public static float ScreenRate
	{
		get
		{
			return scrRate;
		}
	}

	public static RESOLUTION_TYPES ResolutionType
	{
		get
		{
			return resolutionType;
		}
		set
		{
			resolutionType = value;

			if(resolutionType == RESOLUTION_TYPES.RT_100)
				resPrefix = "100x";
			else if(resolutionType == RESOLUTION_TYPES.RT_150)
				resPrefix = "150x";
			else if(resolutionType == RESOLUTION_TYPES.RT_300)
				resPrefix = "300x";

		}
	}

	public static int BaseWidth
	{
		get
		{
			return CameraParams.baseWidth;
		}
	}

	public static int BaseHeight
	{
		get
		{
			return CameraParams.baseHeight;
		}
	}

	public static string ResourcePrefix
	{
		get
		{
			return resPrefix;
		}
	}

	public static bool TouchFreeze
	{
		get
		{
			// Reports not frozen when the main camera has no tk2dUICamera.
			bool returnValue = false;

			tk2dUICamera guiCamera = Camera.main.GetComponent<tk2dUICamera>();

			if (guiCamera != null)
			{
				returnValue = !guiCamera.enabled;
			}

			return returnValue;
		}
		set
		{
			// True disables both input paths; false enables them again.
			if (DefineValues.currentEventSystem != null)
				DefineValues.currentEventSystem.enabled = !value;
			
			tk2dUICamera guiCamera = Camera.main.GetComponent<tk2dUICamera>();
			
			if (guiCamera != null)
			{
				guiCamera.enabled = !value;
			}
		}
	}
}
