/// <summary>
/// Three message severities numbered 0 to 2; MT_NORMAL is the default.
/// </summary>
public enum MESSAGE_TYPE
{
	MT_NORMAL,
	MT_WARNING,
	MT_ERROR,
}
