/// <summary>
/// Theme tracks take values 0 to 2, then SL_WIN is 3 and SL_FAIL is 4.
/// </summary>
public enum MUSICS_LIST
{
	SL_THEME_0 = 0,
	SL_THEME_1,
	SL_THEME_2,
	
	SL_WIN,
	SL_FAIL,
}
