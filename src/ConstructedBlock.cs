/// <summary>
/// A block placed in the level constructor: its type and its cell.
/// </summary>
public class ConstructedBlock
{
	public readonly BLOCKS_TYPE type;
	public readonly BlockPoint point;

	public ConstructedBlock(BLOCKS_TYPE type, BlockPoint point)
	{
		this.type = type;
		this.point = point;
	}
}
