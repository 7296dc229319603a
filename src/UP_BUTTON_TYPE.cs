/// <summary>
/// Six values numbered 0 through 5, so a default-initialized value is UP_LEFT.
/// </summary>
public enum UP_BUTTON_TYPE
{
	UP_LEFT,
	UP_RIGHT,
	UP_MID,
	UP_CLOSE,
	UP_LOG_IN,
	UP_ENERGY
}
