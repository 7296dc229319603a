// This is planet choice behaviour's enum

public enum PLANET_CHOICE_TYPE
{
	/// <summary>
	/// PCT_NONE is 0, so an unset choice behaves as no choice.
	/// </summary>
	PCT_NONE = 0,
	
	PCT_CURRENT,
	PCT_LAST_OPENED,
}
