/*
 * Unless the resolution type is RT_100, walks this object and all its descendants depth-first.
 * Each Image and SpriteRenderer sprite is swapped for the Resources sprite named by the current
 * sprite name plus CameraParams.ResourcePrefix. A sprite that cannot be found is logged as an
 * error and left unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangeImageResource : MonoBehaviour 
{
	private void ChangeButtonImages(GameObject inObj)
	{
		string tempName;
		Sprite tempSprite;

		Image UIImage = inObj.GetComponent<Image>();
		if(UIImage != null && UIImage.sprite != null)
		{
			// The lookup name is the placed sprite's name with the prefix appended, so the
			// replacement must sit in a Resources folder under that combined name.
			tempName = UIImage.sprite.name + CameraParams.ResourcePrefix;

			tempSprite = Resources.Load<Sprite>(tempName);
			if(tempSprite != null)
			{
				UIImage.sprite = tempSprite;
			}
			else
			{
				ELNETROLog.ShowMessage(MESSAGE_TYPE.MT_ERROR, tempName);
			}
		}

		SpriteRenderer sRenderer = inObj.GetComponent<SpriteRenderer>();
		if(sRenderer != null && sRenderer.sprite != null)
		{
			tempName = sRenderer.sprite.name + CameraParams.ResourcePrefix;

			tempSprite = Resources.Load<Sprite>(tempName);
			if(tempSprite != null)
			{
				sRenderer.sprite = tempSprite;
			}
			else
			{
				ELNETROLog.ShowMessage(MESSAGE_TYPE.MT_ERROR, tempName);
			}
		}

		int childCount = inObj.transform.childCount;
		for(int i = 0; i < childCount; i++)
		{
			ChangeButtonImages(inObj.transform.GetChild(i).gameObject);
		}
	}

	void Awake()
	{
		// At RT_100 the sprites are kept exactly as placed in the scene.
		if(CameraParams.ResolutionType != RESOLUTION_TYPES.RT_100)
		{
			ChangeButtonImages(gameObject);
		}
	}
}
