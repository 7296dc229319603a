/// <summary>
/// Five states numbered 0 through 4, so a default-initialized value is SS_NONE.
/// </summary>
public enum STAR_STATE
{
	SS_NONE,
	SS_ONE_STAR,
	SS_TWO_STARS,
	SS_THREE_STARS,
	SS_BLOCKED_STAR
}
