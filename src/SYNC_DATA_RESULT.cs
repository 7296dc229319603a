/// <summary>
/// The explicit -3 makes SDR_NO_MONEY -3, SDR_NO_INTERNET -2, SDR_ERROR -1 and SDR_OK 0.
/// </summary>
public enum SYNC_DATA_RESULT
{
	SDR_NO_MONEY = -3,
	SDR_NO_INTERNET,
	SDR_ERROR,
	SDR_OK
}
