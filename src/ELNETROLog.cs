/*
 * Sends messages to the Unity console, showing each type only when its flag is on; by default only
 * errors appear.
 */
using UnityEngine;


public static class ELNETROLog {

	public static bool showNormals = false;
	public static bool showWarnings = false;
	public static bool showErrors = true;
	
	public static void ShowMessage(MESSAGE_TYPE mType, string mess)
	{
		if (mType == MESSAGE_TYPE.MT_NORMAL && showNormals) { 
			Debug.Log(mess); 
		}
		else if (mType == MESSAGE_TYPE.MT_WARNING && showWarnings) { 
			Debug.LogWarning(mess); 
		}
		else if (mType == MESSAGE_TYPE.MT_ERROR && showErrors) { 
			Debug.LogError(mess); 
		}
		
	}
}
