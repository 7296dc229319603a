/// <summary>
/// Three background kinds, BG_LEVEL, BG_WIN and BG_FAIL, numbered 0 to 2.
/// </summary>
public enum BG_TYPES
{
	BG_LEVEL,
	BG_WIN,
	BG_FAIL,
}
