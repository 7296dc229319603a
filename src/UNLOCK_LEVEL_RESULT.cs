/// <summary>
/// Counting from -3 puts ULR_OK at zero, with three codes below it and three above it.
/// </summary>
public enum UNLOCK_LEVEL_RESULT
{
	ULR_NO_INTERNET = -3,
	ULR_NO_FB_CONNECTED,
	ULR_ERROR,
	ULR_OK,
	ULR_RANGE_OUTSIDE,
	ULR_NO_MONEY,
	ULR_ALREADY_UNBLOCKED
}
