// Purchase type list

public enum PURCHASE_TYPE
{
	PT_EMPTY = -1,
	
	/// <summary>
	/// Energy packs take 0 to 3 and PT_DISABLE_ADS takes 4, while -1 means empty.
	/// </summary>
	PT_ENERGY_1 = 0,
	PT_ENERGY_2,
	PT_ENERGY_3,
	PT_ENERGY_4,
	
	PT_DISABLE_ADS,
}
