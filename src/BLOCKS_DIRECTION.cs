/// <summary>
/// Nine block directions; D_FIXED is 0, so it is the default value.
/// </summary>
public enum BLOCKS_DIRECTION
{
	D_FIXED,
	D_LEFT,
	D_RIGHT,
	D_TOP,
	D_BOTTOM,
	D_LB,
	D_LT,
	D_RB,
	D_RT,
}
