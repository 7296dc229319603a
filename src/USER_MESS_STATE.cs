/// <summary>
/// UMS_EMPTY is zero, and the values 1, 2 and 4 each occupy a separate bit.
/// </summary>
public enum USER_MESS_STATE
{
	UMS_EMPTY,
	UMS_CONNECTED_TO_FB,
	UMS_REFILLED_BOMB = 2,
	UMS_REFILLED_SLOWER = 4
}
