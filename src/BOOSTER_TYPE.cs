/// <summary>
/// BT_EMPTY is 0, so an unset booster field reads as empty.
/// </summary>
public enum BOOSTER_TYPE
{
	BT_EMPTY = 0,
	
	BT_BOMB,
	BT_SLOWER,
}
