// Scene 5, the level constructor (a test scene): a prefab a block type, the 8x8 grid of cells named
// "row_column", a selector button a type, Show numbers and Export.
using System;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	public static void Scene5()
	{
		MainCamera();
		GameObject root = Obj("LevelConstructor");
		LevelConstructorController constructor = root.Add<LevelConstructorController>();
		BLOCKS_TYPE[] types = (BLOCKS_TYPE[])Enum.GetValues(typeof(BLOCKS_TYPE));
		GameObject[] prefabs = new GameObject[types.Length];
		foreach (BLOCKS_TYPE type in types)
			prefabs[(int)type + 1] = ConstructorBlock(type);
		constructor.Set("_blocksPrefabs", prefabs);

		GameObject grid = Obj("Grid", root);
		for (int row = 0; row < 8; row++)
			for (int column = 0; column < 8; column++)
			{
				GameObject cell = Button(grid, row + "_" + column, null, "onBlockClicked").gameObject;
				cell.GetComponent<tk2dUIItem>().sendMessageTarget = cell;
				cell.transform.localPosition = new Vector3(column * 72 - 252, 252 - row * 72, 0);
				cell.Add<BlockPointController>().Set("blockHolder", Obj("BlockHolder", cell));
			}

		GameObject selectors = Obj("Selectors", root);
		selectors.transform.localPosition = new Vector3(0, -450, 0);
		foreach (BLOCKS_TYPE type in types)
		{
			if (type == BLOCKS_TYPE.BT_EMPTY)
				continue;
			GameObject selector = Button(selectors, "Select " + type, null, "onSelectorClicked").gameObject;
			selector.GetComponent<tk2dUIItem>().sendMessageTarget = selector;
			selector.transform.localPosition = new Vector3((int)type * 60 - 300, 0, 0);
			selector.Add<BlockSelectorController>().Set("hiLight", Obj("HiLight", selector, false))
				.Set("blockHolder", Obj("BlockHolder", selector)).Set("blockType", type);
		}
		Button(root, "ShowNumbers", root, "ShowNumbers").transform.localPosition = new Vector3(-200, 500, 0);
		Button(root, "Export", root, "ExportMatrix").transform.localPosition = new Vector3(200, 500, 0);
	}

	// A block of the constructor: its code as a hidden number and its picture as BlockFore; the empty
	// block is blank.
	static GameObject ConstructorBlock(BLOCKS_TYPE type)
	{
		GameObject block = Prefab(type.ToString(), true);
		if (type == BLOCKS_TYPE.BT_EMPTY)
			return block;
		block.tag = "constrBlock";
		Text number = block.Add<Text>();
		number.text = ((int)type).ToString();
		number.enabled = false;
		Obj("BlockFore", block).Add<SpriteRenderer>().sprite = new Sprite { name = type.ToString() };
		return block;
	}
}
