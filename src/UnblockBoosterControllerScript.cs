/*
 * Shows a start-of-level screen offering one booster, either a bomb or a slower, chosen when the
 * screen wakes. Once the level starts, the offered booster is applied and a fade to the game scene
 * is requested. When the fade finishes, that scene loads.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnblockBoosterControllerScript : MonoBehaviour {
	//===============================================================
	//	INSPECTOR VARIABLES
	//===============================================================
	[SerializeField] public GameObject BombBoosterPresentationObject;
	[SerializeField] public GameObject SlowerBoosterPresentationObject;
	
	[SerializeField] public Text InfoSlowText;

	private BOOSTER_TYPE boosterType;
	//===============================================================
	//	OVERRIDED METHODS
	//===============================================================
	void Awake()
	{
		EventsPull.Instance.SubscibeFadeSceneFinish(OnFadeSceneFinish);

		// The bomb is checked first. The slower is offered only if the bomb check fails. If both
		// fail, neither object is shown and boosterType keeps its default value.
		if (ELNETROScenario.Instance.tryRefillBoosterBomb(false))
		{
			boosterType = BOOSTER_TYPE.BT_BOMB;
			BombBoosterPresentationObject.SetActive(true);
		}
		else if (ELNETROScenario.Instance.tryRefillBoosterSlower(false))
		{
			boosterType = BOOSTER_TYPE.BT_SLOWER;

			// The localized format string is filled with the slow-motion duration and multiplier.
			InfoSlowText.text = string.Format(ELNETROLocalizationManager.sharedManager.localizedStringForKey("InfoSlowText_Ch"), DefineValues.slowMotionDuration, DefineValues.slowMotionMult);
			SlowerBoosterPresentationObject.SetActive(true);
		}
	}
	
	//===============================================================
	//	PRIVATE METHODS
	//===============================================================
	private void OnStartLevel()
	{
		if (boosterType == BOOSTER_TYPE.BT_BOMB)
		{
			// Here the same calls are made with true, while Awake made them with false.
			ELNETROScenario.Instance.tryRefillBoosterBomb(true);
		}
		else if (boosterType == BOOSTER_TYPE.BT_SLOWER)
		{
			ELNETROScenario.Instance.tryRefillBoosterSlower(true);
		}

		EventsPull.Instance.PublishFadeScene(SCENES_LIST.SL_GAME_SCENE, 0f);
	}
	
	private void OnFadeSceneFinish(SCENES_LIST sceneIndex)
	{
		// The scene loads only after the fade reports that it has finished.
		Application.LoadLevel((int)sceneIndex);
	}
}
