/*
 * Builds the playing field from level data delivered by an event. Each cell of a row-by-column
 * matrix of BLOCKS_TYPE values becomes an instance of the matching prefab, parented under
 * fieldObject and tagged with its grid cell as a BlockPoint. Aliens, empty cells, bombs and saws
 * are gathered into one list for ObjectsMatrix.AddStaticElements. Traps and arrows are gathered
 * into another list, which goes to AddAdditionalElements first. The result of the static add is
 * then published as the outcome of the read. A won game reports level completion with the timer
 * value.
 */
using System.Collections;
using UnityEngine;

public class LevelRead : MonoBehaviour
{
	/// <summary>
	/// Prefab references set on the component. Every one of them, plus fieldObject, must be
	/// assigned or reading stops at the guard in OnStartReadLevelData.
	/// </summary>
	public GameObject AlienBlockPrefab;
	public GameObject FixedBlockPrefab;
	public GameObject BombBlockPrefab;
	public GameObject SawBlockPrefab;
	public GameObject TrapBlockPrefab;
	public GameObject BlockArrowVertPrefab;
	public GameObject BlockArrowHorPrefab;
	/// <summary>
	/// Parent transform for every spawned block.
	/// </summary>
	public GameObject fieldObject;

	public GameObject BlockArrowRightPrefab;
	public GameObject BlockArrowDownPrefab;
	public GameObject BlockArrowLeftPrefab;
	public GameObject BlockArrowUpPrefab;

	/// <summary>
	/// Takes the place of AlienBlockPrefab when the scenario marks the level as a boss level.
	/// </summary>
	public GameObject BossAlienBlockPrefab;
	
	//============================================================================

	void Awake ()
	{
		// Both handlers only run once EventsPull publishes the matching event, so this component
		// must be awake before level data is sent.
		EventsPull.Instance.SubscibeStartReadLevelData (OnStartReadLevelData);
		EventsPull.Instance.SubscibeGameOver(OnGameOver);
	}

	//============================================================================

	void OnStartReadLevelData (object fMatrix)
	{
		// A missing reference or a null matrix logs an error and returns before
		// PublishLevelDataReaded. Listeners then receive no result at all, not even a false one.
		if (AlienBlockPrefab == null || FixedBlockPrefab == null || BombBlockPrefab == null || SawBlockPrefab == null || TrapBlockPrefab == null || fieldObject == null || BlockArrowVertPrefab == null || BlockArrowHorPrefab == null || fMatrix == null || BlockArrowRightPrefab == null || BlockArrowDownPrefab == null || BlockArrowLeftPrefab == null || BlockArrowUpPrefab == null || BossAlienBlockPrefab == null)
		{
			ELNETROLog.ShowMessage(MESSAGE_TYPE.MT_ERROR, "Не заданы параметры скрипта LevelRead.");
			return;
		}

		ELNETROLog.ShowMessage (MESSAGE_TYPE.MT_NORMAL, "Начинаем считывать данные уровня.");

		// Outer index i walks rows and inner index j walks columns. Each row is itself an
		// ArrayList of boxed block types.
		ArrayList matrix = fMatrix as ArrayList;

		ArrayList line;
		BLOCKS_TYPE block;
		GameObject obj;

		ArrayList aliensList = new ArrayList();
		ArrayList DynamicMatrix = new ArrayList();
		BlockPoint point;

		// The assignment stays on this component, so later reads also use the boss prefab.
		if(ELNETROScenario.Instance.LvlParams.BossLevel)
		{
			this.AlienBlockPrefab = this.BossAlienBlockPrefab;
		}

		for (int i = 0; i < matrix.Count; i++)
		{
			line = matrix[i] as ArrayList;
			for (int j = 0; j < line.Count; j++)
			{
				// A cell value that matches none of the checks below spawns nothing and leaves no
				// entry in either list.
				block = (BLOCKS_TYPE)line[j];
				if (block == BLOCKS_TYPE.BT_ALIEN)
				{
					// Spawned at the origin with unit scale. Its place on the grid is carried only
					// by the Position set below.
					obj = Instantiate(AlienBlockPrefab, new Vector3(0, 0, 0), Quaternion.identity);
					obj.transform.localScale = Vector3.one;
					if (obj != null)
					{
						obj.transform.parent = fieldObject.transform;
						// Grid coordinates are row then column. For example, the cell in the third
						// row and second column gives BlockPoint(2, 1).
						point = new BlockPoint(i,j);
						obj.GetComponent<AlienBlockScript>().SetSwipingBlockLayer();
						obj.GetComponent<AlienBlockScript>().Position = point;
						aliensList.Add(obj);
					}
				}

				// An empty cell still produces an object, built from FixedBlockPrefab, and it
				// joins the static list with the aliens.
				if (block == BLOCKS_TYPE.BT_EMPTY)
				{
					obj = Instantiate(FixedBlockPrefab, new Vector3(0, 0, 0), Quaternion.identity);
					obj.transform.localScale = Vector3.one;
					if (obj != null)
					{
						obj.transform.parent = fieldObject.transform;
						point = new BlockPoint(i,j);
						obj.GetComponent<fixedBlock>().Position = point;
						aliensList.Add(obj);
					}
				}

				if (block == BLOCKS_TYPE.BT_BOMB)
				{
					obj = Instantiate(BombBlockPrefab, new Vector3(0, 0, 0), Quaternion.identity);
					obj.transform.localScale = Vector3.one;
					if (obj != null)
					{
						obj.transform.parent = fieldObject.transform;
						point = new BlockPoint(i,j);
						obj.GetComponent<BombBlockScript>().SetSwipingBlockLayer();
						obj.GetComponent<BombBlockScript>().Position = point;
						// Bombs, like saws below, are switched on only after their layer and
						// position are set.
						obj.GetComponent<BombBlockScript>().SwitchOn();
						aliensList.Add(obj);
					}
				}

				if (block == BLOCKS_TYPE.BT_SAW)
				{
					obj = Instantiate(SawBlockPrefab, new Vector3(0, 0, 0), Quaternion.identity);
					obj.transform.localScale = Vector3.one;
					if (obj != null)
					{
						obj.transform.parent = fieldObject.transform;
						point = new BlockPoint(i,j);
						obj.GetComponent<SawBlockScript>().SetSwipingBlockLayer();
						obj.GetComponent<SawBlockScript>().Position = point;
						obj.GetComponent<SawBlockScript>().SwitchOn();
						aliensList.Add(obj);
					}
				}
				
				if (block == BLOCKS_TYPE.BT_TRAP)
				{
					obj = Instantiate(TrapBlockPrefab, new Vector3(0, 0, 0), Quaternion.identity);
					obj.transform.localScale = Vector3.one;
					// Traps start deactivated and go to the dynamic list, not the static one.
					obj.SetActive(false);
					if (obj != null)
					{
						obj.transform.parent = fieldObject.transform;
						point = new BlockPoint(i,j);
						obj.GetComponent<fixedBlock>().Position = point;
						DynamicMatrix.Add(obj);
					}
				}

				// All arrow variants share the fixedBlock component and the dynamic list. They
				// differ only in the prefab used.
				if (block == BLOCKS_TYPE.BT_ARROW_VERT) {
					obj = Instantiate(BlockArrowVertPrefab, new Vector3(0, 0, 0), Quaternion.identity);
					obj.transform.localScale = Vector3.one;
					if (obj != null)
					{
						obj.transform.parent = fieldObject.transform;
						point = new BlockPoint(i,j);
						obj.GetComponent<fixedBlock>().Position = point;
						DynamicMatrix.Add(obj);
					}
				}

				if (block == BLOCKS_TYPE.BT_ARROW_HOR) {
					obj = Instantiate(BlockArrowHorPrefab, new Vector3(0, 0, 0), Quaternion.identity);
					obj.transform.localScale = Vector3.one;
					if (obj != null)
					{
						obj.transform.parent = fieldObject.transform;
						point = new BlockPoint(i,j);
						obj.GetComponent<fixedBlock>().Position = point;
						DynamicMatrix.Add(obj);
					}
				}

				if (block == BLOCKS_TYPE.BT_ARROW_RIGHT) {
					obj = Instantiate(BlockArrowRightPrefab, new Vector3(0, 0, 0), Quaternion.identity);
					obj.transform.localScale = Vector3.one;
					if (obj != null)
					{
						obj.transform.parent = fieldObject.transform;
						point = new BlockPoint(i,j);
						obj.GetComponent<fixedBlock>().Position = point;
						DynamicMatrix.Add(obj);
					}
				}

				if (block == BLOCKS_TYPE.BT_ARROW_DOWN) {
					obj = Instantiate(BlockArrowDownPrefab, new Vector3(0, 0, 0), Quaternion.identity);
					obj.transform.localScale = Vector3.one;
					if (obj != null)
					{
						obj.transform.parent = fieldObject.transform;
						point = new BlockPoint(i,j);
						obj.GetComponent<fixedBlock>().Position = point;
						DynamicMatrix.Add(obj);
					}
				}

				if (block == BLOCKS_TYPE.BT_ARROW_LEFT) {
					obj = Instantiate(BlockArrowLeftPrefab, new Vector3(0, 0, 0), Quaternion.identity);
					obj.transform.localScale = Vector3.one;
					if (obj != null)
					{
						obj.transform.parent = fieldObject.transform;
						point = new BlockPoint(i,j);
						obj.GetComponent<fixedBlock>().Position = point;
						DynamicMatrix.Add(obj);
					}
				}

				if (block == BLOCKS_TYPE.BT_ARROW_UP) {
					obj = Instantiate(BlockArrowUpPrefab, new Vector3(0, 0, 0), Quaternion.identity);
					obj.transform.localScale = Vector3.one;
					if (obj != null)
					{
						obj.transform.parent = fieldObject.transform;
						point = new BlockPoint(i,j);
						obj.GetComponent<fixedBlock>().Position = point;
						DynamicMatrix.Add(obj);
					}
				}

			}
		}
		// запись матрицы динамических объектов в ObjectsMatrix
		ObjectsMatrix.Instance.AddAdditionalElements(DynamicMatrix);

		// The dynamic objects are registered first, but the published flag reflects only whether
		// the static list was accepted.
		if(!ObjectsMatrix.Instance.AddStaticElements(aliensList) )
		{
			EventsPull.Instance.PublishLevelDataReaded(false);
		}
		else
		{
			EventsPull.Instance.PublishLevelDataReaded(true);
		}
	}

	/// <summary>
	/// Only a win calls LevelCompleted, passing GameTimer.Value. A loss does nothing in this
	/// handler.
	/// </summary>
	public void OnGameOver (bool gameRes)
	{
        if (gameRes)
        {
            ELNETROScenario.Instance.LevelCompleted(GameTimer.Value);
        }
	}

	//============================================================================
}	
