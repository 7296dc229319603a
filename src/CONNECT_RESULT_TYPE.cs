/// <summary>
/// CRT_OK is 0; both failure kinds have nonzero values, 1 and 2.
/// </summary>
public enum CONNECT_RESULT_TYPE
{
	CRT_OK = 0,
	CRT_ERROR,
	CRT_NOT_INTERNET_CONNECTION,
}
