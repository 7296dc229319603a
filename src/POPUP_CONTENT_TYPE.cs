/// <summary>
/// Three popup content kinds numbered 0 to 2; PCT_TEXT is the default.
/// </summary>
public enum POPUP_CONTENT_TYPE
{
	PCT_TEXT = 0,
	PCT_USER_RESULTS,
	PCT_TABLE,
}
