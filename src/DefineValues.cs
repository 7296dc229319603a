/*
 * Holds the board's shared constants and global settings, and converts between grid cells, world
 * positions, directions, vectors, rotations, sounds and tags. The board is blockCountX by
 * blockCountY cells of blockWidth by blockHeight units, centred on the world origin, so
 * PosToBlockPoint and BlockPointToPos agree at cell centres. Static field initializers run first
 * in textual order, and then the static constructor fills in the sizes and tolerances derived from
 * them. Those derived values are therefore fixed when the type loads and do not follow later
 * changes to the counts. Chance keeps state between calls in wasAChance.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.EventSystems;

public static class DefineValues
{
	/// <summary>
	/// Sentinel values far outside the field; NULL_POINT fails fieldBounds.Contains because both
	/// coordinates are negative.
	/// </summary>
	public static Vector3 NULL_POS = new Vector3(-100000, -100000, 0);
	public static BlockPoint NULL_POINT = new BlockPoint(-100, -100);

	/// <summary>
	/// The grid size; fieldWidth, fieldHeight and fieldBounds are computed from these counts once
	/// at type load, so assigning new counts later leaves them at the 8 by 8 values.
	/// </summary>
	public static int blockCountX = 8;
	public static int blockCountY = 8;

	public static float blockWidth;
	public static float blockHeight;

	public static float fieldWidth;
	public static float fieldHeight;	
	
	public static float speed = 0.25f; // second

	/// <summary>
	/// NameToLayer returns -1 for a layer name the project does not define, which is the same value
	/// as emptyLayer.
	/// </summary>
	public static int IndefiniteBlockLayer = LayerMask.NameToLayer("IndefiniteBlock");
	public static int swipingBlockLayer = LayerMask.NameToLayer("SwipingBlock");
	public static int dynamicBlockLayer = LayerMask.NameToLayer("DynamicBlock");
	public static int fixedBlockLayer = LayerMask.NameToLayer("FixedBlock");
	public static int addBlockLayer = LayerMask.NameToLayer("AddBlock");
	public static int emptyLayer = -1;
	public static int fieldLayer = LayerMask.NameToLayer("Field");
	
	/// <summary>
	/// Inclusive cell range 0..7 on each axis, taken from the counts during field initialization;
	/// cells such as DirectToLastPoint's x = -1 or x = 8 lie outside it.
	/// </summary>
	public static BlockRect fieldBounds = new BlockRect(0, 0, blockCountX - 1, blockCountY - 1);

	public static float straightTolerance;
	public static float diagonalTolerance;
	
	public static SCENES_LIST lastScene;

	public static int minFPS;
	public static int maxFPS;
	public static int avgFPS;
	
	public static int minFPSw;
	public static int maxFPSw;
	public static int avgFPSw;
	
	/// <summary>
	/// Runs after all field initializers, including those written below it. With 72-unit blocks the
	/// field is 576 by 576 units. straightTolerance is 144, which is two blocks. diagonalTolerance
	/// is 2.6 times half a block's diagonal: 2.6 × 50.91 ≈ 132.4.
	/// </summary>
	static DefineValues() 
	{
		blockWidth = 72;
		blockHeight = 72;

		fieldWidth = blockWidth * blockCountX;
		fieldHeight = blockHeight * blockCountY;

		straightTolerance = 2 * blockWidth;
		diagonalTolerance = 2.6f * Mathf.Sqrt(blockWidth * blockWidth / 2);
		
		avgFPS = avgFPSw = 0;
		maxFPS = maxFPSw = 0;
		minFPS = minFPSw = 100;
	}

    public static Targets targets = new Targets();
    
    public static EventSystem currentEventSystem = null;
    
    public static bool needShowStartMessage = false;

    public static int versionUserDataFile = 1;// if value = 0 there is no user data file;

    public static int[] boosterBombPrice = new int[]{ 10, 20, 30 };
    public static int[] boosterSlowerPrice = new int[] { 10, 20, 30 };
    public static int[] maxBoosterBombCount = new int[] { 1, 3, 5 };
    public static int[] maxBoosterSlowerCount = new int[] { 1, 3, 5 };
    public static int levelToRefillBomb = 6;
    public static int levelToRefillSlower = 13;
    public static int levelToTryFBConnect = 18;
    public static float slowMotionDuration = 20; // sec
    public static float slowMotionMult = 3;
    public static int maxLevelToNoSwipe = 4;

    public static string androidInterstitialUnitId = "YOUR_ANDROID_INTERSTITIAL_UNIT_ID";
    public static string iosInterstitialUnitId = "YOUR_IOS_INTERSTITIAL_UNIT_ID";

    public static string flurryApiKey = "YOUR_FLURRY_API_KEY";

    public static bool needShowAds = true;

    public static string globalMessageText = string.Empty;

    // Return true or false
    public static bool RandomBool()
    {
        // Random.Range with integer bounds excludes the upper bound, so it yields 0 or 1 with even
        // odds, and Convert.ToBoolean maps 0 to false and 1 to true.
        return Convert.ToBoolean(UnityEngine.Random.Range(0, 2));
    }

	/// <summary>
	/// Adding half the field size moves the field's left and bottom edges to 0 before dividing by
	/// the block size. FloorToInt keeps positions outside the field negative: x = -288 gives cell
	/// 0, and x = 0 gives cell 4. x = -300 gives -0.17, which floors to -1 rather than truncating
	/// to 0. There is no clamping, so off-field positions give out-of-range cells.
	/// </summary>
	public static BlockPoint PosToBlockPoint(Vector3 pos)
	{
        Vector2 value;
        value.x = (pos.x + fieldWidth / 2) / blockWidth;
        value.y = (pos.y + fieldHeight / 2) / blockHeight;

        BlockPoint point;
        point.x = Mathf.FloorToInt(value.x);
        point.y = Mathf.FloorToInt(value.y);

		return point;
	}

	/// <summary>
	/// Returns the cell's centre: cell x = 0 gives 0 + 36 - 288 = -252, and PosToBlockPoint(-252)
	/// floors 0.5 back to 0. z is always 0.
	/// </summary>
	public static Vector3 BlockPointToPos(BlockPoint point)
	{
        Vector3 value;
        value.x = point.x * blockWidth + blockWidth / 2 - fieldWidth / 2;
        value.y = point.y * blockHeight + blockHeight / 2 - fieldHeight / 2;
        value.z = 0;

        return value;
	}

	/// <summary>
	/// Checks only whether either coordinate equals an edge index, with no range check: (0, 20)
	/// counts as a border point, while (-1, 3) does not.
	/// </summary>
	public static bool BorderPoint(BlockPoint point)
	{
		if (point.x == 0 || point.x == blockCountX - 1 || point.y == 0 || point.y == blockCountY - 1) {
			return true;
		} 

		return false;
	}

	/// <summary>
	/// Maps each of the eight directions to a unit grid step, with +y toward D_TOP. Diagonals have
	/// length √2, not 1, and D_FIXED or any other value gives the zero vector.
	/// </summary>
	public static Vector2 DirectToVector2(BLOCKS_DIRECTION direct)
	{
		if (direct == BLOCKS_DIRECTION.D_LEFT)
		{
			return new Vector2(-1, 0);
		} else if (direct == BLOCKS_DIRECTION.D_RIGHT)
		{
			return new Vector2(1, 0);
		} else if (direct == BLOCKS_DIRECTION.D_TOP)
		{
			return new Vector2(0, 1);
		} else if (direct == BLOCKS_DIRECTION.D_BOTTOM)
		{
			return new Vector2(0, -1);
		} else if (direct == BLOCKS_DIRECTION.D_LB) {
			return new Vector2(-1, -1);
		} else if (direct == BLOCKS_DIRECTION.D_LT) {
			return new Vector2(-1, 1);
		} else if (direct == BLOCKS_DIRECTION.D_RB) {
			return new Vector2(1, -1);
		} else if (direct == BLOCKS_DIRECTION.D_RT) {
			return new Vector2(1, 1);
		}

		return new Vector2(0, 0);		
	}

	/// <summary>
	/// Same mapping as DirectToVector2, with z set to 0.
	/// </summary>
	public static Vector3 DirectToVector3(BLOCKS_DIRECTION direct)
	{
		if (direct == BLOCKS_DIRECTION.D_LEFT)
		{
			return new Vector3(-1, 0);
		} else if (direct == BLOCKS_DIRECTION.D_RIGHT)
		{
			return new Vector3(1, 0);
		} else if (direct == BLOCKS_DIRECTION.D_TOP)
		{
			return new Vector3(0, 1);
		} else if (direct == BLOCKS_DIRECTION.D_BOTTOM)
		{
			return new Vector3(0, -1);
		} else if (direct == BLOCKS_DIRECTION.D_LB) {
			return new Vector3(-1, -1);
		} else if (direct == BLOCKS_DIRECTION.D_LT) {
			return new Vector3(-1, 1);
		} else if (direct == BLOCKS_DIRECTION.D_RB) {
			return new Vector3(1, -1);
		} else if (direct == BLOCKS_DIRECTION.D_RT) {
			return new Vector3(1, 1);
		}

		return Vector3.zero;
	}

	/// <summary>
	/// Returns the negation of DirectToVector3 for each of the eight directions, and zero for the
	/// rest.
	/// </summary>
	public static Vector3 ReverseDirectionVector3(BLOCKS_DIRECTION direct)
	{
		if (direct == BLOCKS_DIRECTION.D_LEFT)
		{
			return new Vector3(1, 0, 0);
		} else if (direct == BLOCKS_DIRECTION.D_RIGHT)
		{
			return new Vector3(-1, 0, 0);
		} else if (direct == BLOCKS_DIRECTION.D_TOP)
		{
			return new Vector3(0, -1, 0);
		} else if (direct == BLOCKS_DIRECTION.D_BOTTOM)
		{
			return new Vector3(0, 1, 0);
		} else if (direct == BLOCKS_DIRECTION.D_LB) {
			return new Vector3(1, 1, 0);
		} else if (direct == BLOCKS_DIRECTION.D_LT) {
			return new Vector3(1, -1, 0);
		} else if (direct == BLOCKS_DIRECTION.D_RB) {
			return new Vector3(-1, 1, 0);
		} else if (direct == BLOCKS_DIRECTION.D_RT) {
			return new Vector3(-1, -1, 0);
		}

		return Vector3.zero;
	}

	/// <summary>
	/// Integer grid offset for a direction, matching DirectToVector2 component by component.
	/// </summary>
	public static BlockPoint DirectToBlockPoint(BLOCKS_DIRECTION direct)
	{
		if (direct == BLOCKS_DIRECTION.D_LEFT)
		{
			return new BlockPoint(-1, 0);
		} else if (direct == BLOCKS_DIRECTION.D_RIGHT)
		{
			return new BlockPoint(1, 0);
		} else if (direct == BLOCKS_DIRECTION.D_TOP)
		{
			return new BlockPoint(0, 1);
		} else if (direct == BLOCKS_DIRECTION.D_BOTTOM)
		{
			return new BlockPoint(0, -1);
		} else if (direct == BLOCKS_DIRECTION.D_LB) {
			return new BlockPoint(-1, -1);
		} else if (direct == BLOCKS_DIRECTION.D_LT) {
			return new BlockPoint(-1, 1);
		} else if (direct == BLOCKS_DIRECTION.D_RB) {
			return new BlockPoint(1, -1);
		} else if (direct == BLOCKS_DIRECTION.D_RT) {
			return new BlockPoint(1, 1);
		}

		return new BlockPoint(0, 0);		
	}

	// last point for swiped block
	public static BlockPoint DirectToLastPoint(BlockPoint point, BLOCKS_DIRECTION direct)
	{
		// Returns the first cell past the field edge in the direction of travel and keeps the
		// other coordinate: D_RIGHT from (3, 5) gives (8, 5). Diagonal and other directions return
		// the point unchanged.
		if (direct == BLOCKS_DIRECTION.D_LEFT)
		{
			return new BlockPoint(-1, point.y);
		} else if (direct == BLOCKS_DIRECTION.D_RIGHT)
		{
			return new BlockPoint(blockCountX, point.y);
		} else if (direct == BLOCKS_DIRECTION.D_TOP)
		{
			return new BlockPoint(point.x, blockCountY);
		} else if (direct == BLOCKS_DIRECTION.D_BOTTOM)
		{
			return new BlockPoint(point.x, -1);
		}
		
		return point;
	}
	
	// fore point
	public static BlockPoint DirectToForePoint(BlockPoint point, BLOCKS_DIRECTION direct)
	{
		// For the four straight directions this returns the neighbour on the side opposite travel,
		// e.g. D_LEFT from (3, 5) gives (4, 5). For the four diagonals it returns the neighbour in
		// the direction of travel, e.g. D_LB from (3, 5) gives (2, 4). Other values return the
		// point unchanged.
		if (direct == BLOCKS_DIRECTION.D_LEFT)
		{
			return new BlockPoint(point.x + 1, point.y);
		} else if (direct == BLOCKS_DIRECTION.D_RIGHT)
		{
			return new BlockPoint(point.x - 1, point.y);
		} else if (direct == BLOCKS_DIRECTION.D_TOP)
		{
			return new BlockPoint(point.x, point.y - 1);
		} else if (direct == BLOCKS_DIRECTION.D_BOTTOM)
		{
			return new BlockPoint(point.x, point.y + 1);
		} else if (direct == BLOCKS_DIRECTION.D_LB){
			return new BlockPoint(point.x - 1, point.y - 1);
		} else if (direct == BLOCKS_DIRECTION.D_LT){
			return new BlockPoint(point.x - 1, point.y + 1);
		} else if (direct == BLOCKS_DIRECTION.D_RB){
			return new BlockPoint(point.x + 1, point.y - 1);
		} else if (direct == BLOCKS_DIRECTION.D_RT){
			return new BlockPoint(point.x + 1, point.y + 1);
		}

		return point;
	}

	// Behind point for moving block
	public static BlockPoint DirectToBehindPoint(BlockPoint point, BLOCKS_DIRECTION direct)
	{
		// Returns the neighbour in the direction of travel for straight directions only, the
		// mirror of DirectToForePoint for them: D_LEFT from (3, 5) gives (2, 5). Diagonals return
		// the point unchanged.
		if (direct == BLOCKS_DIRECTION.D_LEFT)
		{
			return new BlockPoint(point.x - 1, point.y);
		} else if (direct == BLOCKS_DIRECTION.D_RIGHT)
		{
			return new BlockPoint(point.x + 1, point.y);
		} else if (direct == BLOCKS_DIRECTION.D_TOP)
		{
			return new BlockPoint(point.x, point.y + 1);
		} else if (direct == BLOCKS_DIRECTION.D_BOTTOM)
		{
			return new BlockPoint(point.x, point.y - 1);
		}
		
		return point;
	}

	// Postion for moving block in sidePtr
	public static Vector3 DirectToSidePos(Vector3 pos, BLOCKS_DIRECTION direct)
	{
        // Moves the position half a block plus 2 units along the travel axis and casts that
        // coordinate to int, truncating toward zero, while the other axis keeps its fraction. From
        // x = 36 with D_LEFT: 36 - 36 - 2 = -2. Diagonals return pos unchanged.
        Vector3 value = pos;

		if (direct == BLOCKS_DIRECTION.D_LEFT)
		{
			value.x = (int)(pos.x - blockWidth / 2 - 2);
		} else if (direct == BLOCKS_DIRECTION.D_RIGHT)
		{
			value.x = (int)(pos.x + blockWidth / 2 + 2);
		} else if (direct == BLOCKS_DIRECTION.D_TOP)
		{
			value.y = (int)(pos.y + blockHeight / 2 + 2);
		} else if (direct == BLOCKS_DIRECTION.D_BOTTOM)
		{
			value.y = (int)(pos.y - blockHeight / 2 - 2);
		}
		
		return value;
	}

	public static bool isDiagonalDirect(BLOCKS_DIRECTION direct)
	{
        // Relies on D_LB through D_RT being declared consecutively in BLOCKS_DIRECTION, with no
        // straight direction between them.
        if (direct >= BLOCKS_DIRECTION.D_LB && direct <= BLOCKS_DIRECTION.D_RT)
        {
            return true;
        }

		return false;
	}

	public static float GetDirectDistanceBetweenPoints(Vector3 point1, Vector3 point2, BLOCKS_DIRECTION direct)
	{
		// Measures only along the axis of travel and ignores the other axis; diagonal and fixed
		// directions give 0.
		if (direct == BLOCKS_DIRECTION.D_LEFT || direct == BLOCKS_DIRECTION.D_RIGHT)
		{
			return Mathf.Abs(point1.x - point2.x);
		} else if (direct == BLOCKS_DIRECTION.D_TOP || direct == BLOCKS_DIRECTION.D_BOTTOM)
		{
			return Mathf.Abs(point1.y - point2.y);
		} 
		
		return 0;
	}

	public static BlockPoint DirectToStartPoint(BLOCKS_DIRECTION direction, int position)
	{
		BlockPoint blockPoint;

		// The start cell is two cells outside the field on the side opposite travel, and position
		// picks the row or column. A D_LEFT block starts at x = 9, and a D_TOP block at y = -2.
		// Any other direction gives (-1, -1).
		if (direction == BLOCKS_DIRECTION.D_LEFT)
		{
			blockPoint = new BlockPoint(blockCountX + 1, position);
		} else if (direction == BLOCKS_DIRECTION.D_RIGHT)
		{
			blockPoint = new BlockPoint(-2, position);
		} else if (direction == BLOCKS_DIRECTION.D_TOP)
		{
			blockPoint = new BlockPoint(position, -2);
		} else if (direction == BLOCKS_DIRECTION.D_BOTTOM)
		{
			blockPoint = new BlockPoint(position, blockCountY + 1);
		} else
		{
			blockPoint = new BlockPoint(-1, -1);
		}

		return blockPoint;
	}

	public static BlockPoint DirectToStartPoint(BLOCKS_DIRECTION direction, BlockPoint point)
	{
		BlockPoint blockPoint;
		
		// Same rule as the int overload, with the row or column taken from point.
		if (direction == BLOCKS_DIRECTION.D_LEFT)
		{
			blockPoint = new BlockPoint(blockCountX + 1, point.y);
		} else if (direction == BLOCKS_DIRECTION.D_RIGHT)
		{
			blockPoint = new BlockPoint(-2, point.y);
		} else if (direction == BLOCKS_DIRECTION.D_TOP)
		{
			blockPoint = new BlockPoint(point.x, -2);
		} else if (direction == BLOCKS_DIRECTION.D_BOTTOM)
		{
			blockPoint = new BlockPoint(point.x, blockCountY + 1);
		} else
		{
			blockPoint = new BlockPoint(-1, -1);
		}
		
		return blockPoint;
	}

	public static BLOCKS_DIRECTION GetReverseDirection(BLOCKS_DIRECTION direction)
	{
		// Only straight directions flip; diagonals, D_FIXED and any other value come back
		// unchanged.
		if (direction == BLOCKS_DIRECTION.D_LEFT)
		{
			return BLOCKS_DIRECTION.D_RIGHT;
		} else if (direction == BLOCKS_DIRECTION.D_RIGHT)
		{
			return BLOCKS_DIRECTION.D_LEFT;
		} else if (direction == BLOCKS_DIRECTION.D_TOP)
		{
			return BLOCKS_DIRECTION.D_BOTTOM;		
		} else if (direction == BLOCKS_DIRECTION.D_BOTTOM)
		{
			return BLOCKS_DIRECTION.D_TOP;		
		} 

		return direction;
	}

	public static Quaternion DirectToQuaternion(BLOCKS_DIRECTION direction)
	{
        Quaternion result = Quaternion.identity;

		// Rotations about z are +90 for D_LEFT, -90 for D_RIGHT and 180 for D_BOTTOM; D_TOP and
		// all other values keep the identity.
		if (direction == BLOCKS_DIRECTION.D_LEFT)
		{
			result = Quaternion.Euler(new Vector3(0, 0, 90));
		} else if (direction == BLOCKS_DIRECTION.D_RIGHT)
		{
			result = Quaternion.Euler(new Vector3(0, 0, -90));
		}  else if (direction == BLOCKS_DIRECTION.D_BOTTOM)
		{
			result = Quaternion.Euler(new Vector3(0, 0, 180));
		}

        return result;
	}

	public static SOUNDS_LIST DirectToSoundList(BLOCKS_DIRECTION direction)
	{
		// D_TOP, the diagonals, D_FIXED and any other value all fall through to the top throw
		// sound.
		if (direction == BLOCKS_DIRECTION.D_LEFT)
		{
			return SOUNDS_LIST.SL_BLOCK_THROW_LEFT;
		} else if (direction == BLOCKS_DIRECTION.D_RIGHT)
		{
			return SOUNDS_LIST.SL_BLOCK_THROW_RIGHT;
		}  else if (direction == BLOCKS_DIRECTION.D_BOTTOM)
		{
			return SOUNDS_LIST.SL_BLOCK_THROW_BOTTOM;
		} 

		return SOUNDS_LIST.SL_BLOCK_THROW_TOP;
	}

	public static BLOCKS_DIRECTION vectorToDirection(Vector2 vector)
	{	
		// Components are compared exactly with zero, so only axis-aligned vectors map to a
		// direction: (3, 0) gives D_RIGHT, while (1, 0.01) and the zero vector give D_FIXED.
		if (vector.x > 0 && vector.y == 0)
		{
			return BLOCKS_DIRECTION.D_RIGHT;	
		} else if (vector.x < 0 && vector.y == 0)
		{
			return BLOCKS_DIRECTION.D_LEFT;
		} else if (vector.x == 0 && vector.y > 0)
		{
			return BLOCKS_DIRECTION.D_TOP;
		} else if (vector.x == 0 && vector.y < 0)
		{
			return BLOCKS_DIRECTION.D_BOTTOM;
		} 
		
		return BLOCKS_DIRECTION.D_FIXED;
	}

	public static bool CompareNormalizedVectorWithDirection(BLOCKS_DIRECTION direction, BlockPoint nVector)
	{
		BLOCKS_DIRECTION vectorDirect;

		// Only unit straight steps and the zero vector map to a direction. Anything else, such as
		// (2, 0) or (1, 1), returns false even when the direction matches, while (0, 0) matches
		// D_FIXED.
		if (nVector.x == 1 && nVector.y == 0)
		{
			vectorDirect = BLOCKS_DIRECTION.D_RIGHT;	
		} else if (nVector.x == -1 && nVector.y == 0)
		{
			vectorDirect = BLOCKS_DIRECTION.D_LEFT;
		} else if (nVector.x == 0 && nVector.y == 1)
		{
			vectorDirect = BLOCKS_DIRECTION.D_TOP;
		} else if (nVector.x == 0 && nVector.y == -1)
		{
			vectorDirect = BLOCKS_DIRECTION.D_BOTTOM;
		} else if (nVector.x == 0 && nVector.y == 0)
		{
			vectorDirect = BLOCKS_DIRECTION.D_FIXED;
		} else {
			return false;
		}

		if (vectorDirect == direction) {
			return true;
		}
		
		return false;
	}

	public static string DirectionToString(BLOCKS_DIRECTION dir)
	{
		string str = string.Empty;

		// A value not listed here returns the empty string.
		if (dir == BLOCKS_DIRECTION.D_FIXED)
		{
			str = "D_FIXED";
		} else if (dir == BLOCKS_DIRECTION.D_LEFT)
		{
			str = "D_LEFT";
		} else if (dir == BLOCKS_DIRECTION.D_RIGHT)
		{
			str = "D_RIGHT";
		} else if (dir == BLOCKS_DIRECTION.D_TOP)
		{
			str = "D_TOP";
		} else if (dir == BLOCKS_DIRECTION.D_BOTTOM)
		{
			str = "D_BOTTOM";
		} else if (dir == BLOCKS_DIRECTION.D_LB) {
			str = "D_LB";
		} else if (dir == BLOCKS_DIRECTION.D_LT) {
			str = "D_LT";
		} else if (dir == BLOCKS_DIRECTION.D_RB) {
			str = "D_RB";
		} else if (dir == BLOCKS_DIRECTION.D_RT) {
			str = "D_RT";
		}

		return str;
	}

    public static string BlocksTypeToTag(BLOCKS_TYPE bt)
    {
        string tag = string.Empty;

        // Types without a case, BT_EMPTY among them, get the empty tag.
        switch (bt)
        {
            case BLOCKS_TYPE.BT_FIXED: tag = "fixBlock"; break;
            case BLOCKS_TYPE.BT_ALIEN: tag = "alienBlock"; break;
            case BLOCKS_TYPE.BT_BOMB: tag = "bombBlock"; break;
            case BLOCKS_TYPE.BT_SAW: tag = "sawBlock"; break;
            case BLOCKS_TYPE.BT_TRAP: tag = "trapBlock"; break;
            case BLOCKS_TYPE.BT_ARROW_HOR: tag = "arrowHorBlock"; break;
            case BLOCKS_TYPE.BT_ARROW_VERT: tag = "arrowVertBlock"; break;
            case BLOCKS_TYPE.BT_ARROW_RIGHT: tag = "arrowRightBlock"; break;
            case BLOCKS_TYPE.BT_ARROW_DOWN: tag = "arrowDownBlock"; break;
            case BLOCKS_TYPE.BT_ARROW_LEFT: tag = "arrowLeftBlock"; break;
            case BLOCKS_TYPE.BT_ARROW_UP: tag = "arrowUpBlock"; break;
        }
        return tag;
    }

    public static BLOCKS_TYPE TagToBlocksType(string name)
    {
        BLOCKS_TYPE blockType = BLOCKS_TYPE.BT_EMPTY;

        // Reverses BlocksTypeToTag for the eleven listed tags. The comparison is case-sensitive,
        // and any other name, including the empty tag, gives BT_EMPTY.
        if (name == "fixBlock") blockType = BLOCKS_TYPE.BT_FIXED;
        else if (name == "alienBlock") blockType = BLOCKS_TYPE.BT_ALIEN;
        else if (name == "bombBlock") blockType = BLOCKS_TYPE.BT_BOMB;
        else if (name == "sawBlock") blockType = BLOCKS_TYPE.BT_SAW;
        else if (name == "trapBlock") blockType = BLOCKS_TYPE.BT_TRAP;
        else if (name == "arrowHorBlock") blockType = BLOCKS_TYPE.BT_ARROW_HOR;
        else if (name == "arrowVertBlock") blockType = BLOCKS_TYPE.BT_ARROW_VERT;
        else if (name == "arrowRightBlock") blockType = BLOCKS_TYPE.BT_ARROW_RIGHT;
        else if (name == "arrowDownBlock") blockType = BLOCKS_TYPE.BT_ARROW_DOWN;
        else if (name == "arrowLeftBlock") blockType = BLOCKS_TYPE.BT_ARROW_LEFT;
        else if (name == "arrowUpBlock") blockType = BLOCKS_TYPE.BT_ARROW_UP;

        return blockType;
    }

    /// <summary>
    /// Shared by all Chance calls; it is set after a success so that the next call is forced to
    /// fail.
    /// </summary>
    static bool wasAChance = false;

    public static bool Chance(int ch)
    {
        // After any success the very next call returns false without rolling and clears the flag,
        // so two successes never come on consecutive calls.
        if (wasAChance)
        {
            wasAChance = false;
            return false;
        }

        // ch is a percentage. Random.value lies in 0..1 inclusive, so rnd runs from 0 to 1000, and
        // ch = 25 succeeds for rnd 0..250. ch = 0 still succeeds when rnd is 0, and ch of 100 or
        // more succeeds on every roll.
        int rnd = (int)(UnityEngine.Random.value * 1000);
        if (rnd <= ch * 10)
        {
            return wasAChance = true;
        }
        return false;
    }

    public static string ToTriadString(object value)
    {
        string s = string.Empty;
        int v = Convert.ToInt32(value);
        // In these custom formats # is a digit placeholder and the space is copied literally,
        // grouping from the right: 1234 gives "1 234" and 1234567 gives "1 234 567". Values below
        // 1000, negatives included, use the empty format, which prints the plain number.
        if (v >= 1000000) s = "### ### ###";
        else if (v >= 1000) s = "### ###";
        return v.ToString(s);
    }

    public static bool ToleranceEqual(Vector3 pos1, Vector3 pos2, float tolerance)
    {
        // Euclidean distance in the xy plane, with z ignored and the tolerance itself counting as
        // equal: (0, 0) and (3, 4) with tolerance 5 give true.
        float difX = Mathf.Abs(pos1.x - pos2.x);
        float difY = Mathf.Abs(pos1.y - pos2.y);
        float distance = Mathf.Sqrt(Mathf.Pow(difX,2) + Mathf.Pow(difY,2));

        return distance <= tolerance;
    }
}
