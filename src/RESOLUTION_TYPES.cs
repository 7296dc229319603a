/// <summary>
/// Three resolution entries numbered 0 to 2; RT_100 is the default.
/// </summary>
public enum RESOLUTION_TYPES
{
	RT_100 = 0,
	RT_150,
	RT_300,
}
