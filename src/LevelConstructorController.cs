/*
 * Turns the editor grid of BlockPointController children into ConstructedBlock entries and then
 * loads the game scene with CurrentLevel set to -1. The list is created in Awake and handed to
 * ConstructorEventsPull in Start, and ExportMatrix clears and refills that same list object.
 * ShowNumbers swaps number labels for block graphics and back.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class LevelConstructorController : MonoBehaviour
{
	private BLOCKS_TYPE _currentBlockType = BLOCKS_TYPE.BT_ALIEN;

	public BLOCKS_TYPE CurrentBlockType
	{
		get { return _currentBlockType; }
		set { _currentBlockType = value; }
	}

	[SerializeField] private GameObject[] _blocksPrefabs;
	private GameObject _blockExample;

	ArrayList constructedBlocksArr;

	/// <summary>
	/// The array is indexed one past the enum value, so element 0 belongs to the value -1.
	/// </summary>
	public GameObject BlockPrefabs( BLOCKS_TYPE anyBlockType )
	{
		return _blocksPrefabs[(int)anyBlockType + 1];
	}

	void Awake()
	{
		constructedBlocksArr = new ArrayList();
	}

	void Start()
	{
		ConstructorEventsPull.Instance.PublishUpdate( constructedBlocksArr );
	}

	public void ExportMatrix()
	{	
		constructedBlocksArr.Clear();

		BlockPointController[] bpsArray = GetComponentsInChildren<BlockPointController>();
		foreach( BlockPointController bp in bpsArray )
		{
			if( bp.blockType != BLOCKS_TYPE.BT_EMPTY )
			{
				// Empty cells are skipped and rows are flipped: row 0 becomes y 7 and row 2
				// becomes y 5.
				constructedBlocksArr.Add( 
					new ConstructedBlock( bp.blockType, 
					                     new BlockPoint( bp.blockColumn, 7 - bp.blockRow ) ) );
			}
		}

		ELNETROScenario.Instance.CurrentLevel = -1;
		Application.LoadLevel( (int)SCENES_LIST.SL_GAME_SCENE );
	}

	private bool numbersShown = false;

	public void ShowNumbers()
	{
		numbersShown = !numbersShown;

		// Each toggle shows either the Text labels or the BlockFore child of every constrBlock
		// object, never both.
		GameObject[] constructorBlocks = GameObject.FindGameObjectsWithTag("constrBlock");
		foreach (GameObject go in constructorBlocks)
		{
			Text text = go.GetComponent<Text>();
			if( text != null )
				text.enabled = numbersShown;

			Transform blockFore = go.transform.FindChild("BlockFore");
			if(blockFore != null)
				blockFore.gameObject.SetActive(!numbersShown);
		}


	}
}
