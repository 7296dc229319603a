/*
 * Drives a booster button's look from a state and a count. Each state shows exactly one of three
 * child objects. Clicked toggles between STICKED and ENABLED, and a finished cooldown timer
 * returns the button to ENABLED. Once DISABLED, the button ignores every later state change and
 * shows no cooldown.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoosterButtonSctipt : MonoBehaviour
{
	[SerializeField]
	private Text countTxt;
	[SerializeField]
	private GameObject buttonSticked;
	[SerializeField]
	private GameObject buttonNonSticked;
	[SerializeField]
	private GameObject buttonDisabled;
	[SerializeField]
	private SimpleTimerController timerController;

	private int _count;
	private BOOSTER_BUTTON_STATE_TYPE _buttonStateType = BOOSTER_BUTTON_STATE_TYPE.BBST_EMPTY;

    /// <summary>
    /// Setting the current value again changes nothing. Setting DISABLED stores it without touching
    /// any graphics, and nothing can leave it afterwards.
    /// </summary>
    public BOOSTER_BUTTON_STATE_TYPE State
    {
        get 
        {
            return _buttonStateType; 
        }
        set
        {
            if (_buttonStateType != value)
            {
                // DISABLED is final: a booster that the level does not allow stays off.
                if (_buttonStateType == BOOSTER_BUTTON_STATE_TYPE.BBST_DISABLED)
                {
                    // если состояние DISABLED - смена невозможна, нет бустера
                }
                else
                {
                    _buttonStateType = value;

                    // EMPTY and NOT_ACTIVE look the same: only the disabled graphic is shown.
                    if (_buttonStateType == BOOSTER_BUTTON_STATE_TYPE.BBST_EMPTY ||
                        _buttonStateType == BOOSTER_BUTTON_STATE_TYPE.BBST_NOT_ACTIVE)
                    {
                        buttonDisabled.SetActive(true);
                        buttonSticked.SetActive(false);
                        buttonNonSticked.SetActive(false);
                    }
                    else if (_buttonStateType == BOOSTER_BUTTON_STATE_TYPE.BBST_STICKED)
                    {
                        buttonDisabled.SetActive(false);
                        buttonSticked.SetActive(true);
                        buttonNonSticked.SetActive(false);

                        // 12.09.2015
                        // если значение 0, то актвный знак - плюс
                        if (_count == 0)
                        {
                            countTxt.text = "+";
                        }
                    }
                    else if (_buttonStateType == BOOSTER_BUTTON_STATE_TYPE.BBST_ENABLED)
                    {
                        buttonDisabled.SetActive(false);
                        buttonSticked.SetActive(false);
                        buttonNonSticked.SetActive(true);

                        // 12.09.2015
                        // если значение 0, то актвный знак - плюс
                        if (_count == 0)
                        {
                            countTxt.text = "+";
                        }
                    }
                }
            }
        }
    }

    public int Count
    {
        // The label depends on the order of calls. Count = 0 followed by State = STICKED shows
        // "+", while STICKED followed by Count = 0 shows "0", because this setter shows "+" only
        // for ENABLED.
        set
        {
            _count = value;

            if (value > 0)
            {
                countTxt.text = _count.ToString();
            }
            else if (value == 0)
            {
                if (_buttonStateType == BOOSTER_BUTTON_STATE_TYPE.BBST_ENABLED)
                {
                    countTxt.text = "+";
                }
                else
                {
                    countTxt.text = _count.ToString();
                }
            }
            else
            {
                // при отрицательном значении - 0
                countTxt.text = "0";
            }
    
        }
    }

    private void Awake()
	{
		// 10.09.2015
		timerController.OnFinished += OnTimerFinished;
	}

	private void OnTimerFinished()
	{
		// Goes through the State setter, so a DISABLED button stays disabled.
		State = BOOSTER_BUTTON_STATE_TYPE.BBST_ENABLED;
	}

    public void Clicked()
    {
        // Clicks in EMPTY, NOT_ACTIVE or DISABLED state are ignored.
        if (_buttonStateType == BOOSTER_BUTTON_STATE_TYPE.BBST_STICKED)
        {
            State = BOOSTER_BUTTON_STATE_TYPE.BBST_ENABLED;
        }
        else if (_buttonStateType == BOOSTER_BUTTON_STATE_TYPE.BBST_ENABLED)
        {
            State = BOOSTER_BUTTON_STATE_TYPE.BBST_STICKED;
        }
    }

	// 10.09.2015
	public void StartTimer(float time)
	{
		// No cooldown is shown on a DISABLED button.
		if (_buttonStateType != BOOSTER_BUTTON_STATE_TYPE.BBST_DISABLED)
		{
			timerController.TimerShow(time);
		}
	}
}
