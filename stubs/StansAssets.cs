// Stand-in for Stan's Assets: the gesture singleton base, ids, Android local notifications (kept and reported on the output) and the preview-screen bounds helper.
using System.Collections.Generic;
using UnityEngine;

public class ISN_Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
}

public enum ISN_SwipeDirection
{
}

public static class SA_IdFactory
{
	static int _lastId;

	// A string, as one caller keeps it in a string and the other passes it on to the builder.
	public static string NextId
	{
		get
		{
			_lastId++;
			return _lastId.ToString();
		}
	}
}

public class AndroidNotificationBuilder
{
	public readonly string Id;
	public readonly string Title;
	public readonly string Message;
	public readonly int Time;
	public bool Vibration { get; private set; }

	public AndroidNotificationBuilder(string id, string title, string message, int time)
	{
		Id = id;
		Title = title;
		Message = message;
		Time = time;
	}

	public void SetVibration(bool isEnabled)
	{
		Vibration = isEnabled;
	}
}

public class AndroidNotificationManager
{
	static AndroidNotificationManager _instance;

	public readonly List<AndroidNotificationBuilder> Scheduled = new List<AndroidNotificationBuilder>();

	public static AndroidNotificationManager instance
	{
		get
		{
			if (_instance == null)
				_instance = new AndroidNotificationManager();
			return _instance;
		}
	}

	public void ScheduleLocalNotification(AndroidNotificationBuilder b)
	{
		Scheduled.Add(b);
		Debug.Log("Notification scheduled: id " + b.Id + ", \"" + b.Title + "\": \"" + b.Message + "\" in " + b.Time + " s, vibration " + b.Vibration);
	}

	public void CancelAllLocalNotifications()
	{
		Debug.Log("Notifications cancelled: " + Scheduled.Count);
		Scheduled.Clear();
	}
}

public static class PreviewScreenUtil
{
	/// <summary>
	/// Screen-pixel bounds of the object, its art taken as a unit square (art is a blank
	/// placeholder), seen through the orthographic main camera.
	/// </summary>
	public static Rect getObjectBounds(GameObject go)
	{
		Camera cam = Camera.main;
		float pixelsPerUnit = Screen.height / (2f * cam.orthographicSize);
		Vector3 size = go.transform.lossyScale * pixelsPerUnit;
		Vector3 center = (go.transform.position - cam.transform.position) * pixelsPerUnit;
		return new Rect(center.x + Screen.width / 2f - size.x / 2f, center.y + Screen.height / 2f - size.y / 2f, size.x, size.y);
	}
}
