/*
 * Drives one level button on the level map. Awake subscribes to level updates and target-animation
 * events, then draws the current state at once. OnUpdateLevels reads the user's saved data for
 * this level, derives a STAR_STATE and switches the satellites, buttons, label and highlight to
 * match. A click publishes the level number, and a target event naming this level scrolls the map
 * to centre it.
 */
using System;
using System.Collections;
using UnityEngine;

public class LevelController : MonoBehaviour {
	[SerializeField] public STAR_STATE levelState;
	[SerializeField] public bool isCurrent;
	[SerializeField] public int levelNumber;

	[SerializeField] public Color enabledColor = new Color(1.0f, 1.0f, 1.0f);
	[SerializeField] public Color disabledColor = new Color(0.0f, 0.45f, 1.0f);
	
	[SerializeField] public GameObject sat1;
	[SerializeField] public GameObject sat2;
	[SerializeField] public GameObject sat3;
	[SerializeField] public GameObject currentHighlight;
	[SerializeField] public GameObject disabledBut;
	[SerializeField] public GameObject planetButton;
	[SerializeField] public UnityEngine.UI.Text numberLabel;
	
	private ScrollRectEnsureVisible _centerScript;
	
	private void Awake() {
		// Starts in the locked look; the OnUpdateLevels call at the end of Awake then replaces it.
		planetButton.SetActive(false);
		disabledBut.SetActive(true);
		
		// This is null when no parent has ScrollRectEnsureVisible, and OnTargetAnimationPosition
		// then does nothing.
		_centerScript = gameObject.GetComponentInParent<ScrollRectEnsureVisible>();
		
		LevelsSettingsEventsPull.Instance.SubscibeUpdateLevels(OnUpdateLevels);
		EventsPull.Instance.SubscibeTargetAnimationPosition(OnTargetAnimationPosition);
		
		// Called with the default -1, so the first draw does not wait for an update event.
		OnUpdateLevels();
	}
	
	public void OnButtonClick() {
		EventsPull.Instance.PublishLevelChoice(levelNumber);
	}
	
	private void OnTargetAnimationPosition(Targets targets) {
		// Only the button whose number equals TargetFinish reacts. It copies the snap flag and
		// animation time onto the scroller before centring, so the move uses this event's
		// settings.
		if (targets.TargetFinish == levelNumber && _centerScript != null) {
			_centerScript.Snap = targets.Snap;
			_centerScript.AnimTime = targets.Time;
			_centerScript.CenterOnItem(transform as RectTransform);
		}
	}
	
	/// <summary>
	/// A value of -1 updates every button. Any other value updates only the matching one: for lvl
	/// 5, every button except level 5 returns here.
	/// </summary>
	public void OnUpdateLevels(int lvl = -1) {
		if (lvl != -1 && lvl != levelNumber) return;
		
		isCurrent = false;
		
		Hashtable userLevelParams = ELNETROScenario.Instance.GetUserDataLevelParams(levelNumber);
		bool levelIsBlocked;
		STAR_STATE starsCount;
		// A level with no saved data is drawn as locked with no stars, and isCurrent stays false.
		if (userLevelParams == null) {
			levelIsBlocked = true;
			starsCount = STAR_STATE.SS_NONE;
		} else {
			levelIsBlocked = (bool)userLevelParams["blocked"] ;
			// The stored value goes through Convert.ToInt32 before the enum cast, so a boxed
			// number of another integer type still converts.
			starsCount = (STAR_STATE)Convert.ToInt32(userLevelParams["starsCount"]);
			if (ELNETROScenario.Instance.CurrentLevel == levelNumber) {
				isCurrent = true;
			} else {
				isCurrent = false;
			}
		}
		
		// A blocked flag overrides any stars the level has earned.
		if (levelIsBlocked) {
			levelState = STAR_STATE.SS_BLOCKED_STAR;
		} else {
			levelState = starsCount;
		}
		
		numberLabel.text = ELNETROScenario.Instance.GetMissionName(levelNumber);
		// Each star state shows that many satellites and enables the planet button and label. The
		// blocked state hides the satellites and the label, shows the disabled button and uses
		// disabledColor. A state not listed here leaves the previous visuals in place.
		switch (levelState) {
			case STAR_STATE.SS_NONE:
                sat1.SetActive(false);
                sat2.SetActive(false);
                sat3.SetActive(false);
				planetButton.SetActive(true);
				disabledBut.SetActive(false);
				numberLabel.color = enabledColor;				
				numberLabel.enabled = true;				
				break;
			case STAR_STATE.SS_ONE_STAR:
                sat1.SetActive(true);
                sat2.SetActive(false);
                sat3.SetActive(false);
				planetButton.SetActive(true);
				disabledBut.SetActive(false);
				numberLabel.color = enabledColor;
				numberLabel.enabled = true;
				break;
			case STAR_STATE.SS_TWO_STARS:
                sat1.SetActive(true);
                sat2.SetActive(true);
                sat3.SetActive(false);
				planetButton.SetActive(true);
				disabledBut.SetActive(false);
				numberLabel.color = enabledColor;		
				numberLabel.enabled = true;
				break;
			case STAR_STATE.SS_THREE_STARS:
                sat1.SetActive(true);
                sat2.SetActive(true);
                sat3.SetActive(true);
				planetButton.SetActive(true);
				disabledBut.SetActive(false);
				numberLabel.color = enabledColor;		
				numberLabel.enabled = true;
				break;
			case STAR_STATE.SS_BLOCKED_STAR:
                sat1.SetActive(false);
                sat2.SetActive(false);
                sat3.SetActive(false);
				planetButton.SetActive(false);
				disabledBut.SetActive(true);
				numberLabel.color = disabledColor;				
				numberLabel.enabled = false;				
				break;
		}
		// Applied after the switch for every state, so the highlight follows isCurrent whatever
		// the star state is.
		currentHighlight.SetActive(isCurrent);
	}
}
