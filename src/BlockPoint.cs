/// <summary>
/// A cell of the field: x from the left, y from the bottom.
/// </summary>
public struct BlockPoint
{
	public int x;
	public int y;

	public BlockPoint(int x, int y)
	{
		this.x = x;
		this.y = y;
	}

	public bool Compare(BlockPoint other)
	{
		return x == other.x && y == other.y;
	}

	public static bool operator ==(BlockPoint a, BlockPoint b)
	{
		return a.Compare(b);
	}

	public static bool operator !=(BlockPoint a, BlockPoint b)
	{
		return !a.Compare(b);
	}

	public static BlockPoint operator +(BlockPoint a, BlockPoint b)
	{
		return new BlockPoint(a.x + b.x, a.y + b.y);
	}

	public override bool Equals(object obj)
	{
		return obj is BlockPoint && Compare((BlockPoint)obj);
	}

	public override int GetHashCode()
	{
		return x * 397 ^ y;
	}
}
