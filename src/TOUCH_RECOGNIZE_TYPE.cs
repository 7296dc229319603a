/// <summary>
/// Three values numbered 0 to 2, so a default-initialized value is TRT_EMPTY.
/// </summary>
public enum TOUCH_RECOGNIZE_TYPE
{
	TRT_EMPTY,
	TRT_TOUCH,
	TRT_SWIPE
}
