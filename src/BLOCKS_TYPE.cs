// BT_EMPTY NEVER CAN'T BE 0!!! DEPEND ABSOLUTELY ON FIRST VALUE!!!

public enum BLOCKS_TYPE
{
	BT_EMPTY = -1,
	
	/// <summary>
	/// Real kinds run from 0 to 10, so an unset field reads as BT_FIXED, not empty.
	/// </summary>
	BT_FIXED = 0,
	BT_ALIEN,
	BT_BOMB,
	BT_SAW,
	
	BT_TRAP,
	
	BT_ARROW_VERT,
	BT_ARROW_HOR,
	
	BT_ARROW_UP,
	BT_ARROW_RIGHT,
	BT_ARROW_DOWN,
	BT_ARROW_LEFT,
}
