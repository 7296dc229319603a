/*
 * An inclusive integer rectangle on the block grid, with tests for whether a point or another
 * rectangle lies inside it, edges included.
 */
using UnityEngine;

public struct BlockRect
{
	public int xl;	// xleft
	public int yb;	// ybottom
	public int xr;	// xright
	public int yt;	// yttop
	
	public BlockRect(int xl, int yb, int xr, int yt)
	{
		this.xl = xl;
		this.yb = yb;
		this.xr = xr;
		this.yt = yt;
	}
	
	public bool Contains(BlockPoint bp)
	{
		if (bp.x >= xl && bp.x <= xr && bp.y >= yb && bp.y <= yt)
		{
			return true;
		}
		
		return false;
	}
	
	public bool Contains(BlockRect bp)
	{
		// The other rectangle passes only if each of its four edges lies within or on this one's
		// edges.
		if (bp.xl >= xl && bp.xr <= xr && bp.yb >= yb && bp.yt <= yt)
		{
			return true;
		}
		
		return false;
	}
	
	public override string ToString() {
		return string.Format("xl:{0} yb: {1} xr:{2} yt: {3}", xl, yb,xr,yt);
	}
}
