/*
 * Pairs a game object with a float distance, and sorts such pairs in ascending distance through
 * the non-generic IComparer, with equal distances treated as ties.
 */
using UnityEngine;
using System.Collections;

public struct BlockDistance
{
	public GameObject gObj;
	public float distance;
	
	public BlockDistance(GameObject gObj, float distance)
	{
		this.gObj = gObj;
		this.distance = distance;
	}
}

public class BlockDistanceComparer : IComparer  {

	int IComparer.Compare(object x, object y)  {
		BlockDistance xp = (BlockDistance)x;
		BlockDistance yp = (BlockDistance)y;

		if (xp.distance > yp.distance)  {
			return 1;
		}
		else if (xp.distance < yp.distance)  {
			return -1;		
		} else {
			return 0;
		}
	}
}
