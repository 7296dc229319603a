/// <summary>
/// Four block states numbered 0 to 3; BS_STATIC is the default value.
/// </summary>
public enum BLOCKS_STATE
{
	BS_STATIC,
	BS_DYNAMIC,
	BS_FREE,
	BS_NEW,
}
