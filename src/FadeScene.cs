/*
 * Runs a full-screen fade overlay in response to three fade requests from EventsPull: load a new
 * scene, switch a sub-scene, or a generic fade carrying a parameter table. Each request starts the
 * Fade coroutine. Fade freezes touch, waits the delay, raises the overlay's alpha from 0 toward 1
 * while optionally stepping the music volume, then publishes a fade-finished event. When a
 * sub-scene fade names a next sub-scene, the overlay stays up and nextstep is set, so the next
 * sub-scene request hides the overlay instead of fading again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FadeScene : MonoBehaviour 
{
	private SpriteRenderer image;

	private BoxCollider faderCollider;

	private float speed = 0.025f;

	/// <summary>
	/// Set when a sub-scene fade named a next sub-scene; the following OnFadeSubScene clears it,
	/// hides the overlay, unfreezes touch and publishes finish without another fade.
	/// </summary>
	private bool nextstep = false;

	void Awake()
	{
		image = GetComponent<SpriteRenderer>();
		
		faderCollider = GetComponent<BoxCollider>();
		
		if(image == null)
		{
			ELNETROLog.ShowMessage(MESSAGE_TYPE.MT_ERROR, "Не заданы параметры скрипта FadeScene.");
			
			return;
		}
		
		image.enabled = false;

		EventsPull.Instance.SubscibeFadeScene(OnFadeNewScene);
		EventsPull.Instance.SubscibeFadeScene(OnFadeSubScene);
		EventsPull.Instance.SubscibeFadeScene(OnFadeUniversal);
	}

	IEnumerator Fade(bool newScene, SCENES_LIST sceneIndex, GameObject subScene, bool needVolumeDown, bool showSubScene, Hashtable paramsValue, float delay, string nextSubScene)
	{
		CameraParams.TouchFreeze = true;

		yield return new WaitForSeconds(delay);

		image.enabled = true;
		faderCollider.enabled = true;

		float deltaValue = 0f;
		if(newScene)
		{
			deltaValue = -speed;
		}
		else if(showSubScene)
		{
			deltaValue = -0.02f;
		}
		else
		{
			deltaValue = 0.02f;
		}

		// At 0.025 per frame the alpha climbs from 0 to about 1 over roughly 40 frames, one step
		// per frame.
		for(float f = 0f; f <= 1f; f += speed)
		{
			Color c = image.color;
			c.a = f;
			image.color = c;

			if(needVolumeDown)
			{
				SoundsEventsPull.Instance.PublishChangeMusicVolume(deltaValue);
			}

			yield return null;
		}
		
		if(newScene)
		{
			SoundsEventsPull.Instance.PublishStopMusic(true);

			// Interstitial ads are tried only once the last opened level is above 4; if none is
			// ready, one is requested so a later fade can show it.
			if(ELNETROScenario.Instance.GetLastOpenedLevel() > 4)
			{
				Debug.Log("TryToShowAds");
				if(Prime31.AdMob.isInterstitialReady())
				{
					if(DefineValues.needShowAds && !ELNETROScenario.Instance.NoAds)
					{
						Prime31.AdMob.displayInterstitial();
					}
				}
				else
				{
					Prime31.AdMob.requestInterstitial(DefineValues.androidInterstitialUnitId, DefineValues.iosInterstitialUnitId);
				}

			}

			DefineValues.needShowAds = true;

			EventsPull.Instance.PublishFadeSceneFinish(sceneIndex);
		}
		else
		{
			if(paramsValue != null)
			{
				EventsPull.Instance.PublishFadeSceneFinish(paramsValue);
			}
			else
			{
				if(nextSubScene == null)
				{
					image.enabled = false;
					faderCollider.enabled = false;

					CameraParams.TouchFreeze = false;
				}
				else
				{
					nextstep = true;
				}
				EventsPull.Instance.PublishFadeSceneFinish(subScene, showSubScene, nextSubScene);
			}
		}
	}

	void OnFadeNewScene(SCENES_LIST sceneIndex, float delay)
	{
		StartCoroutine(Fade(true, sceneIndex, null, true, false, null, delay, null));
	}

	void OnFadeSubScene(GameObject subScene, bool needVolumeDown, bool showSubScene, string nextSubScene)
	{
		if(nextstep)
		{
			nextstep = false;

			image.enabled = false;
			faderCollider.enabled = false;
			
			CameraParams.TouchFreeze = false;

			EventsPull.Instance.PublishFadeSceneFinish(subScene, showSubScene, null);
		}
		else
		{
			StartCoroutine(Fade(false, SCENES_LIST.SL_LOADER_SCENE, subScene, needVolumeDown, showSubScene, null, 0f, nextSubScene));
		}
	}

	void OnFadeUniversal(Hashtable paramsValue)
	{
		StartCoroutine(Fade(false, SCENES_LIST.SL_LOADER_SCENE, null, true, false, paramsValue, 0f, null));
	}
}
