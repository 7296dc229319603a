/*
 * Checks the field geometry, the object matrix and level scoring by calling the game's classes
 * directly, without loading a scene. Each test gets a new instance, so the constructor runs before
 * every test: it resets the engine host, sets 72-unit cells on a 576-unit field, and destroys the
 * matrix singleton. Test parallelization is off because all of these tests share that static
 * state.
 */
using System.Collections;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The field's rules that every job rests on, through the game's own classes.
public class RulesTests
{
	public RulesTests()
	{
		EngineHost.Reset();
		// 576 / 72 gives an 8x8 grid centred on the origin, so the field spans -288 to 288 on both
		// axes.
		DefineValues.blockWidth = DefineValues.blockHeight = 72;
		DefineValues.fieldWidth = DefineValues.fieldHeight = 576;
		// Destroyed before each test, because the tests below read ObjectsMatrix.Instance again.
		ObjectsMatrix.Destroy();
	}

	[Fact]
	public void CellsPositionsAndDirectionsConvert()
	{
		// (-288 + 288) / 72 = 0 puts the lower-left corner in cell 0, and (0 + 288) / 72 = 4 puts
		// the origin in cell (4, 4).
		Assert.Equal(new BlockPoint(0, 0), DefineValues.PosToBlockPoint(new Vector3(-288, -288, 0)));
		Assert.Equal(new BlockPoint(4, 4), DefineValues.PosToBlockPoint(Vector3.zero));
		// x = -289 lies one unit left of the field and maps to -1, while (287 + 288) / 72 = 7.98
		// maps to 7.
		Assert.Equal(new BlockPoint(-1, 7), DefineValues.PosToBlockPoint(new Vector3(-289, 287, 0)));
		// Cell centre: -288 + 0 * 72 + 36 = -252 and -288 + 7 * 72 + 36 = 252.
		Assert.Equal(new Vector3(-252, 252, 0), DefineValues.BlockPointToPos(new BlockPoint(0, 7)));
		Assert.True(DefineValues.BorderPoint(new BlockPoint(7, 3)));
		Assert.False(DefineValues.BorderPoint(new BlockPoint(3, 3)));
		Assert.Equal(new Vector2(-1, 1), DefineValues.DirectToVector2(BLOCKS_DIRECTION.D_LT));
		Assert.Equal(new Vector2(0, 0), DefineValues.DirectToVector2(BLOCKS_DIRECTION.D_FIXED));
		// From (2, 5) going up, the last point is row 8, one past the top row 7.
		Assert.Equal(new BlockPoint(2, 8), DefineValues.DirectToLastPoint(new BlockPoint(2, 5), BLOCKS_DIRECTION.D_TOP));
		Assert.Equal(new BlockPoint(1, 5), DefineValues.DirectToBehindPoint(new BlockPoint(2, 5), BLOCKS_DIRECTION.D_LEFT));
		// The 720x1280 screen has the base aspect.
		Assert.Equal(1f, CameraParams.ScreenRate, 3);
	}

	/// <summary>
	/// Places a new object at the centre of cell (x, y); the layer and tag decide how the matrix
	/// files it.
	/// </summary>
	static GameObject Block(int x, int y, int layer, string tag = "Untagged")
	{
		GameObject go = new GameObject("block");
		go.layer = layer;
		go.tag = tag;
		go.transform.position = DefineValues.BlockPointToPos(new BlockPoint(x, y));
		return go;
	}

	/// <summary>
	/// Calls GetFreePosition 200 times and keeps the distinct answers sorted, so the string does
	/// not depend on what any single call returns.
	/// </summary>
	static string Spots(ObjectsMatrix m)
	{
		System.Collections.Generic.SortedSet<string> spots = new System.Collections.Generic.SortedSet<string>();
		BLOCKS_DIRECTION dir;
		int pos;
		for (int i = 0; i < 200; i++)
			if (m.GetFreePosition(out dir, out pos)) spots.Add(dir + " " + pos);
		return string.Join(",", spots);
	}

	[Fact]
	public void MatrixKeepsFreeBorderCellsAndCounts()
	{
		ObjectsMatrix m = ObjectsMatrix.Instance;
		GameObject a = Block(0, 0, DefineValues.dynamicBlockLayer);
		// The block on the fixed layer with the fixed tag counts toward all objects but not toward
		// static ones: 3 in all, 2 static.
		Assert.True(m.AddStaticElements(new ArrayList { a, Block(1, 0, DefineValues.fixedBlockLayer, DefineValues.BlocksTypeToTag(BLOCKS_TYPE.BT_FIXED)), Block(0, 1, DefineValues.dynamicBlockLayer) }));
		Assert.Equal(2, m.StaticObjectsCount);
		Assert.Equal(3, m.AllObjectsCount);
		// Free edge cells within the box of taken cells (x 0..1, y 0..1), with the direction a block enters by.
		Assert.Equal("D_BOTTOM 0,D_BOTTOM 1,D_LEFT 0,D_LEFT 1", Spots(m));
		// Cell (0, 0) is already taken, so the add is refused.
		Assert.False(m.AddStaticElements(new ArrayList { Block(0, 0, DefineValues.dynamicBlockLayer) }));
		Assert.True(m.StaticToDynamicElement(a));
		Assert.Equal(1, m.StaticObjectsCount);
		Assert.Equal(1, m.DynamicObjectsCount);
		Assert.Equal("D_BOTTOM 0,D_BOTTOM 1,D_LEFT 0,D_LEFT 1,D_RIGHT 0,D_TOP 0", Spots(m));
		BLOCKS_DIRECTION dir;
		int pos;
		// Asking for D_TOP 0 gives back some other spot.
		Assert.True(m.GetFreePosition(BLOCKS_DIRECTION.D_TOP, 0, out dir, out pos));
		Assert.False(dir == BLOCKS_DIRECTION.D_TOP && pos == 0);
		// The fixed block at (1, 0) is not static, so nothing is removed.
		Assert.Null(m.RemoveStaticElement(new BlockPoint(1, 0)));
		Assert.True(m.DynamicToStaticElement(a));
		Assert.Equal(0, m.DynamicObjectsCount);
		Assert.Equal(2, m.StaticObjectsCount);
	}

	static Hashtable Level()
	{
		// Star limits are in seconds: three stars up to 30, two up to 60.
		return new Hashtable { { "boss_level", false }, { "kStar2", 60 }, { "kStar3", 30 }, { "maxTime", 100.0 },
			{ "maxScore", 1000.0 }, { "minScore", 100.0 }, { "curveK", 0.5 } };
	}

	[Fact]
	public void ScoreFollowsTheCurveAndStarsTheWholeSeconds()
	{
		LevelsParams p = new LevelsParams(Level());
		// 50 of the 100 seconds scores 325, between minScore 100 and maxScore 1000; 50 is within
		// kStar2 60, so two stars.
		Hashtable r = p.CalculateScore(50);
		Assert.Equal(325, r["score"]);
		Assert.Equal(STAR_STATE.SS_TWO_STARS, r["starsCount"]);
		Assert.Equal(1000, p.CalculateScore(0)["score"]);
		// 30.9 counts as 30 whole seconds, which is within kStar3, so three stars; 61 is past
		// kStar2, so one star.
		Assert.Equal(STAR_STATE.SS_THREE_STARS, p.CalculateScore(30.9f)["starsCount"]);
		Assert.Equal(STAR_STATE.SS_ONE_STAR, p.CalculateScore(61)["starsCount"]);
	}
}
