/// <summary>
/// Internal enum of six values, 0 through 5, with SPT_EMPTY as the zero default.
/// </summary>
internal enum SUB_PANEL_TYPE
{
	SPT_EMPTY,
	SPT_FB_CONNECT,
	SPT_FB_LOGOUT,
	SPT_REFILL_BOMB_BOOSTERS,
	SPT_REFILL_SLOW_BOOSTERS,
	SPT_ENERGY_STORE
}
