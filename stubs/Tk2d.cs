// Stand-in for 2D Toolkit: its sprite, animator and UI button types hold their values, nothing is drawn; a click sends the configured message as the real buttons do.
using UnityEngine;

public static class tk2dSystem
{
	public static string CurrentPlatform { get; set; }
}

public class tk2dUICamera : MonoBehaviour
{
}

public class tk2dUIItem : MonoBehaviour
{
	public GameObject sendMessageTarget;
	public string SendMessageOnClickMethodName = "";

	/// <summary>
	/// The host's press. As with the real button, a disabled or inactive item, or a disabled UI
	/// camera on the main camera, takes no click.
	/// </summary>
	public virtual void SimulateClick()
	{
		if (TakesInput())
			Send(SendMessageOnClickMethodName);
	}

	protected bool TakesInput()
	{
		if (!enabled || !gameObject.activeInHierarchy)
			return false;
		tk2dUICamera uiCamera = Camera.main != null ? Camera.main.GetComponent<tk2dUICamera>() : null;
		return uiCamera == null || uiCamera.enabled;
	}

	protected void Send(string methodName)
	{
		if (sendMessageTarget != null && !string.IsNullOrEmpty(methodName))
			sendMessageTarget.SendMessage(methodName, this);
	}
}

public class tk2dUIToggleButton : tk2dUIItem
{
	public string SendMessageOnToggleMethodName = "";

	public bool IsOn { get; set; }

	public override void SimulateClick()
	{
		if (!TakesInput())
			return;
		IsOn = !IsOn;
		Send(SendMessageOnClickMethodName);
		Send(SendMessageOnToggleMethodName);
	}
}

public class tk2dBaseSprite : MonoBehaviour
{
	public Color color = new Color(1f, 1f, 1f, 1f);

	public string SpriteName { get; private set; }

	public bool SetSprite(string spriteName)
	{
		SpriteName = spriteName;
		return true;
	}
}

public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dSpriteAnimator : MonoBehaviour
{
	public float ClipTimeSeconds { get; private set; }

	public void PlayFrom(float clipStartTime)
	{
		ClipTimeSeconds = clipStartTime;
	}
}
