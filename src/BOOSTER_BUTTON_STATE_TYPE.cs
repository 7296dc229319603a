/// <summary>
/// BBST_EMPTY is -1, so a zero-initialised field reads as BBST_DISABLED, not empty.
/// </summary>
public enum BOOSTER_BUTTON_STATE_TYPE
{
	BBST_EMPTY = -1,
	
	BBST_DISABLED = 0,
	BBST_NOT_ACTIVE,
	BBST_STICKED,
	BBST_ENABLED,
}
