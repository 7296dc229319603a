/*
 * At startup, sets the tk2d platform to the resource prefix, starts analytics, requests an
 * interstitial ad, initializes social and purchase data, requests a sync, then loads the levels
 * scene asynchronously.
 */
using UnityEngine;

public class loaderControllerScript : MonoBehaviour 
{
	void Start() 
	{
		tk2dSystem.CurrentPlatform = CameraParams.ResourcePrefix;

		ELNETROFlurryAnalitics.Instance.StartSession();

		Prime31.AdMob.requestInterstitial(DefineValues.androidInterstitialUnitId, DefineValues.iosInterstitialUnitId);

		ELNETROSocial.Instance.Initialize();

		ELNETROPurchases.Instance.GetProductData(null);

		SocialEventsPull.Instance.PublishNeedSocialSynchronizeOnStartGame();

		Application.LoadLevelAsync((int)SCENES_LIST.SL_LEVELS_SCENE);
	}
}
