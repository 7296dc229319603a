/*
 * Keeps the game board as a lazily created singleton: a grid of static block GameObjects indexed
 * by block coordinates, plus separate lists for moving objects, arrow blocks and trap blocks.
 * Static placements and removals update two counters and then call UpdateBounds, which rescans the
 * grid and rebuilds the list of empty border cells that GetFreePosition picks from at random.
 * Arrow blocks count as occupied in that scan, so AddAdditionalElements has to run before the
 * static change whose border list should see them. ClearVariables sizes the grid from DefineValues
 * and must run before any other call; Instance does this on first access.
 */
using UnityEngine;
using System.Collections;

public class ObjectsMatrix
{
	private static ObjectsMatrix _instance;
    private GameObject[,] blocksArray;
    private int xCount, yCount;
	/// <summary>
	/// Counts static cells whose object is not on the fixed block layer; UpdateBounds does nothing
	/// while it is zero.
	/// </summary>
	private int _staticObjectsCount;
	/// <summary>
	/// Counts every static cell, fixed layer included.
	/// </summary>
	private int _allObjectsCount;
	private ArrayList dynamicObjectsArray;
    private ArrayList arrowsBlocksArray;
    private ArrayList trapsBlocksArray;
	/// <summary>
	/// Hashtables holding a border position under "pos" and a BLOCKS_DIRECTION under "dir", rebuilt
	/// by UpdateBounds.
	/// </summary>
	private ArrayList freeBorderArray;
	
	/// <summary>
	/// Finds the box of columns and rows that hold a static object or an arrow, then checks the
	/// grid's bottom and top rows at each column inside it and the grid's left and right columns at
	/// each row inside it, recording every empty edge cell. Example: if occupied cells span columns
	/// 2 to 4 and cell (3, 0) holds nothing, {pos 3, dir D_TOP} is added.
	/// </summary>
	private void UpdateBounds()
	{
		// With no non-fixed static object the previous border list is kept as it is.
		if (_staticObjectsCount == 0) return;
		BlockRect bounds = new BlockRect(100, 100, -100, -100);
		for (int i = 0; i < xCount; i++) 
		{
			for (int j = 0; j < yCount; j++) 
			{
				if ((blocksArray[i, j] != null) || (GetArrowElement(new BlockPoint(i, j)) != null)) 
				{
					if (i < bounds.xl) bounds.xl = i;
					if (i > bounds.xr) bounds.xr = i;
					if (j < bounds.yb) bounds.yb = j;
					if (j > bounds.yt) bounds.yt = j;
				}
			}
		}
		// The list is replaced rather than appended to, so entries from an earlier layout do not
		// survive.
		freeBorderArray = new ArrayList();
		Hashtable fStep;
		for (int i = bounds.xl; i <= bounds.xr; i++)
		{
			if ((blocksArray[i, 0] == null) && (GetArrowElement(new BlockPoint(i, 0)) == null)) 
			{
                fStep = new Hashtable();
                fStep.Add("pos", i);
                fStep.Add("dir", BLOCKS_DIRECTION.D_TOP);
				freeBorderArray.Add(fStep);
			}
			if ((blocksArray[i, yCount - 1] == null) && (GetArrowElement(new BlockPoint(i, yCount - 1)) == null))
			{
                fStep = new Hashtable();
                fStep.Add("pos", i);
                fStep.Add("dir", BLOCKS_DIRECTION.D_BOTTOM);
				freeBorderArray.Add(fStep);
			}
		}		
		// Empty cells on the left edge are stored with D_RIGHT and those on the right edge with
		// D_LEFT, as the bottom and top rows above store D_TOP and D_BOTTOM.
		for (int i = bounds.yb; i <= bounds.yt; i++)
		{
			if ((blocksArray[0, i] == null) && (GetArrowElement(new BlockPoint(0, i)) == null))
			{
                fStep = new Hashtable();
                fStep.Add("pos", i);
                fStep.Add("dir", BLOCKS_DIRECTION.D_RIGHT);
				freeBorderArray.Add(fStep);
			}
			if ((blocksArray[xCount - 1, i] == null) && (GetArrowElement(new BlockPoint(xCount - 1, i)) == null))
			{
                fStep = new Hashtable();
                fStep.Add("pos", i);
                fStep.Add("dir", BLOCKS_DIRECTION.D_LEFT);
				freeBorderArray.Add(fStep);
			}
		}
	}
	
    public void ClearVariables()
    {
        xCount = DefineValues.blockCountX;
        yCount = DefineValues.blockCountY;
        _staticObjectsCount = 0;
		_allObjectsCount = 0;
		blocksArray = new GameObject[xCount, yCount];
		freeBorderArray = new ArrayList();
        for (int x = 0; x < xCount; x++)
        {
			for (int y = 0; y < yCount; y++)
            {
				blocksArray[x, y] = null;
            }
        }
        dynamicObjectsArray = new ArrayList();
        arrowsBlocksArray = new ArrayList();
        trapsBlocksArray = new ArrayList();
    }
    
	public static ObjectsMatrix Instance
	{
		get
		{
			if (_instance == null) 
			{
				_instance = new ObjectsMatrix();
                _instance.ClearVariables();
			}
			return _instance;
		}
	}
	
    /// <summary>
    /// Drops the singleton; the next Instance access builds a fresh, empty board.
    /// </summary>
    public static void Destroy()
    {
        _instance = null;
    }

	public int StaticObjectsCount
	{
		get
		{
			return _staticObjectsCount;
		}
	}

	public int AllObjectsCount
	{
		get
		{
			return _allObjectsCount;
		}
	}
	
	public int DynamicObjectsCount 
	{
		get 
		{
			return dynamicObjectsArray.Count;
		}
	}
	
 	/// <summary>
 	/// Logs the static grid one row per message from the top row down, 1 for an occupied cell and 0
 	/// for an empty one; arrows and dynamic objects are not shown.
 	/// </summary>
 	public void ShowMatrix()
	{
        string s;
        for (int y = this.yCount - 1; y >= 0; y--)
        {
			s = string.Empty;
			for (int x = 0; x < this.xCount; x++)
			{
				if (blocksArray[x, y] == null) s += "0 ";
				else s += "1 ";
			}
			ELNETROLog.ShowMessage(MESSAGE_TYPE.MT_WARNING, s);
		}
	}
	
	/// <summary>
	/// Picks a uniformly random entry (Random.Range excludes its upper bound); with an empty list
	/// it returns false, leaving pos at -1.
	/// </summary>
	public bool GetFreePosition(out BLOCKS_DIRECTION direction, out int pos)
	{
        direction = BLOCKS_DIRECTION.D_LEFT;
        pos = -1;
        if (freeBorderArray.Count == 0) return false;
        int index = UnityEngine.Random.Range(0, freeBorderArray.Count);
        Hashtable step = freeBorderArray[index] as Hashtable;
        pos = System.Convert.ToInt16(step["pos"]);
        direction = (BLOCKS_DIRECTION)System.Convert.ToInt16(step["dir"]);
        return true;
	}
	
	/// <summary>
	/// Like the other overload but leaves out the entry matching both withoutDir and withoutPos, so
	/// a caller can ask for a border cell other than one it already has; returns false if nothing
	/// else is free.
	/// </summary>
	public bool GetFreePosition(BLOCKS_DIRECTION withoutDir, int withoutPos, out BLOCKS_DIRECTION direction, out int pos) 
	{
		BLOCKS_DIRECTION dir;
        int bPos;
        direction = BLOCKS_DIRECTION.D_LEFT;
        pos = -1;
		if (freeBorderArray.Count == 0) return false;
		ArrayList fBorderArray = new ArrayList();
		foreach (Hashtable step in freeBorderArray)
		{
            dir = (BLOCKS_DIRECTION)step["dir"];
            bPos = (int)step["pos"];
			if ((dir == withoutDir) && (bPos == withoutPos)) 
			{
				continue;
			}
			fBorderArray.Add(step);
		}
		if (fBorderArray.Count == 0) return false;
		int index = UnityEngine.Random.Range(0, fBorderArray.Count);
        Hashtable step2 = fBorderArray[index] as Hashtable;
        pos = System.Convert.ToInt16(step2["pos"]);
        direction = (BLOCKS_DIRECTION)System.Convert.ToInt16(step2["dir"]);
        return true;
	}
	
	/// <summary>
	/// Keeps only objects on the additional block layer: trap-tagged ones go to the trap list, all
	/// others to the arrow list. The border list is not rebuilt here.
	/// </summary>
	public void AddAdditionalElements(ArrayList gObjArr) 
	{
		if (gObjArr == null) return;
		foreach (GameObject o in gObjArr) 
		{
			if (o.layer == DefineValues.addBlockLayer) 
			{
				if (o.tag == DefineValues.BlocksTypeToTag(BLOCKS_TYPE.BT_TRAP)) 
				{
					trapsBlocksArray.Add(o);
				}
				else
				{
		            arrowsBlocksArray.Add(o);
				}
			}
		}
	}

	/// <summary>
	/// Places each object in the cell under its position. Stops at the first object outside the
	/// grid or on an occupied cell and returns false; objects placed before it stay placed and the
	/// border list is not rebuilt.
	/// </summary>
	public bool AddStaticElements(ArrayList gObjArr) 
	{
		if (gObjArr == null) return false;
		BlockPoint bPoint = new BlockPoint(0, 0);
		foreach (GameObject o in gObjArr) 
		{
			bPoint = DefineValues.PosToBlockPoint(o.transform.position);
			if ((bPoint.x < 0) || (bPoint.y <0) || (bPoint.x >= xCount) || (bPoint.y >= yCount)) return false;
			if (blocksArray[bPoint.x, bPoint.y] != null) return false;
            blocksArray[bPoint.x, bPoint.y] = o;
			if (o.layer != DefineValues.fixedBlockLayer) 
			{
		        _staticObjectsCount++;
			}
		    _allObjectsCount++;
		}
		UpdateBounds();
		return true;
	}
	
	public void AddDynamicElement(GameObject gObj)
	{
		dynamicObjectsArray.Add(gObj);
	}
	
	/// <summary>
	/// Clears the cell under the object's position, decrements both counters, rebuilds the border
	/// list and then tracks the object as dynamic.
	/// </summary>
	public bool StaticToDynamicElement(GameObject gObj)
	{
		if (gObj == null) return false;
		BlockPoint bPoint = DefineValues.PosToBlockPoint(gObj.transform.position);
		if ((bPoint.x < 0) || (bPoint.y <0) || (bPoint.x >= xCount) || (bPoint.y >= yCount)) return false;
   		blocksArray[bPoint.x, bPoint.y] = null;
		_staticObjectsCount--;
		_allObjectsCount--;
		UpdateBounds();
		dynamicObjectsArray.Add(gObj);
        return true;
	}
	
	/// <summary>
	/// The object leaves the dynamic list first in every non-null case. Off the grid it returns
	/// true without placing it; on an occupied cell it returns false and the object ends up in
	/// neither store.
	/// </summary>
	public bool DynamicToStaticElement(GameObject gObj)
	{
		if (gObj == null) return false;
		BlockPoint bPoint = DefineValues.PosToBlockPoint(gObj.transform.position);
		dynamicObjectsArray.Remove(gObj);
		if ((bPoint.x < 0) || (bPoint.y < 0) || (bPoint.x >= xCount) || (bPoint.y >= yCount)) return true;
		if (blocksArray[bPoint.x, bPoint.y] != null) return false;
        blocksArray[bPoint.x, bPoint.y] = gObj;
		_staticObjectsCount++;
		_allObjectsCount++;
		UpdateBounds();
        return true;
	}

	public GameObject GetStaticElement(BlockPoint bp)
	{
        // Coordinates outside the grid give null, just like an empty cell.
        if ((bp.x < 0) || (bp.y < 0) || (bp.x >= xCount) || (bp.y >= yCount)) return null;
		return blocksArray[bp.x, bp.y];
	}
    
    public GameObject GetArrowElement(BlockPoint bp)
    {
        GameObject result = null;
        foreach (GameObject obj in arrowsBlocksArray) 
        { 
            if (DefineValues.PosToBlockPoint(obj.transform.position).Equals(bp)) 
            {
                result = obj;
                break;
            }
        }
        return result;
    }
    
    public void SwitchTraps(bool value)
    {
        foreach (GameObject obj in trapsBlocksArray) { obj.SetActive(value); };
    }

	public void RemoveDynamicElement(GameObject gObj)
	{
        dynamicObjectsArray.Remove(gObj);
	}

	/// <summary>
	/// Hands back a separate list of the dynamic objects and empties the board's own list.
	/// </summary>
	public ArrayList RemoveDynamicElements()
	{
		ArrayList result = new ArrayList();
		result.AddRange(dynamicObjectsArray);
		dynamicObjectsArray.Clear();
		return result;
	}

	public GameObject RemoveStaticElement(BlockPoint bp)
	{
		if ((bp.x < 0) || (bp.y < 0) || (bp.x >= xCount) || (bp.y >= yCount)) return null;
		GameObject result = blocksArray[bp.x, bp.y];
		// Fixed-tagged objects are never removed and give null; Unity's object test also treats a
		// destroyed object as absent.
		if (result && (result.tag != DefineValues.BlocksTypeToTag(BLOCKS_TYPE.BT_FIXED))) 
		{
            blocksArray[bp.x, bp.y] = null;
			_staticObjectsCount--;
			_allObjectsCount--;
			UpdateBounds();
		    return result;
		}
		return null;
	}

}
