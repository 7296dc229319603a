/*
 * Spawns the blocks that fly onto the playing field, driven by events published through
 * EventsPull. A start event reads the level parameters and launches two loops: one waits
 * newBlockInterval seconds and then spawns one block, or two on boss type 1; the other checks
 * every half second whether any free entry cell is left. Each spawned prefab is handed its
 * direction and entry cell through the StartNewBlock method of its block script, and it is
 * announced only if that call succeeds. A slow-motion event scales the spawn interval and ramps
 * the shared DefineValues.speed down and back up. The stop event ends every coroutine and puts the
 * speed back.
 */
using UnityEngine;
using System.Collections;

public class NewBlocksGenerate : MonoBehaviour {
	/// <summary>
	/// Seconds between spawns, copied from the level at start. CoroutineNewBlocks reads it again
	/// before each wait, so the slow-motion scaling takes effect from the next wait.
	/// </summary>
	private double newBlockInterval;
	private int bossType;
	private bool bossLevel;
	
	/// <summary>
	/// The most recently spawned block; the methods that spawn reuse it in turn, so it only holds a
	/// value between an instantiation and its check.
	/// </summary>
	private GameObject newBlock;
	
	public GameObject alienBlockPrefab;
	public GameObject bombBlockPrefab;
	public GameObject sawBlockPrefab;
	public GameObject boosterBombPrefab;
	public GameObject fieldObject;
	public GameObject bossAlienBlockPrefab;
	
	private void Awake() {
		EventsPull.Instance.SubscibeBlockGeneratorStart(OnBlockGeneratorStart);
		EventsPull.Instance.SubscibeBlockGeneratorStop(OnBlockGeneratorStop);
		EventsPull.Instance.SubscibeGenerateNewBombBooster(OnGenerateNewBombBooster);
		EventsPull.Instance.SubscibeSetSlowMotion(OnSetSlowMotion);
	}
	
	private void OnBlockGeneratorStart(float unit) {

		// The level values are read before the prefab check, so they are stored even when the
		// generator then refuses to start.
		newBlockInterval = ELNETROScenario.Instance.LvlParams.FreqSendBlock;
		bossLevel = ELNETROScenario.Instance.LvlParams.BossLevel;
		bossType = ELNETROScenario.Instance.LvlParams.BossType;

		// If any of these references is missing, neither loop starts and the level gets no blocks.
		// boosterBombPrefab is not part of this check.
		if (alienBlockPrefab == null || bombBlockPrefab == null || sawBlockPrefab == null || fieldObject == null || bossAlienBlockPrefab == null) {
			return;
		}

		if (bossLevel) {
			// This overwrites the field itself, so from here on Chance returns the boss prefab
			// wherever it would return the alien one.
			alienBlockPrefab = bossAlienBlockPrefab;
		}
		
		ELNETROLog.ShowMessage(MESSAGE_TYPE.MT_NORMAL, "Запускаем цикл генерации новых блоков.");
		
		// With an interval of zero or less, neither coroutine runs, so no blocks spawn and no
		// full-field check is published.
		if (newBlockInterval > 0) {
			StartCoroutine(CoroutineNewBlocks());
			StartCoroutine(CoroutineCheckFail());
		}
	}
	
	private void OnGenerateNewBombBooster(BlockPoint pos) {
		
		// The booster does not take a free entry cell; it gets the grid cell it was given by the
		// event.
		GameObject go = Instantiate(boosterBombPrefab, new Vector3(0, 0, 50), Quaternion.identity);
		go.transform.localScale = Vector3.one;
		go.transform.parent = fieldObject.transform;
		go.GetComponent<BoosterBompScript>().Position = pos;
	}
	
	private void OnSetSlowMotion() {
		StartCoroutine(SlowerCoroutine());
	}
	
	private IEnumerator SlowerCoroutine() {
		
		float slowValue = DefineValues.slowMotionMult;
		
		// The interval and the timer factor are changed by the same multiplier and divided back
		// after the second ramp.
		newBlockInterval *= slowValue;
		GameTimer.SlowMotionValue = slowValue;
		
		// Arguments are evaluated when each call is made, so the second ramp starts from the
		// already slowed speed. Example: speed 10 and multiplier 0.5 ramp 10 to 5, wait, then ramp
		// 5 to 10.
		yield return StartCoroutine(SlowDownCoroutine(DefineValues.speed, DefineValues.speed * slowValue));
		// Each ramp takes about 1.5 s, so the whole effect lasts roughly slowMotionDuration.
		yield return new WaitForSeconds(DefineValues.slowMotionDuration - 3);
		yield return StartCoroutine(SlowDownCoroutine(DefineValues.speed, DefineValues.speed / slowValue));
		
		newBlockInterval /= slowValue;
		GameTimer.SlowMotionValue = 1;
		
		GameObject slowmo = GameObject.Find("SlowmoParticles");
		if (slowmo != null) {
			Destroy(slowmo);
		}
	}
	
	private IEnumerator SlowDownCoroutine(float startSpeed, float finishSpeed) {
		
		float time = 0;
		do {
			// The step adds fixedDeltaTime/1.5 per physics step, so t reaches 1 after 1.5 s of
			// fixed time whatever the step size. Lerp clamps t, so the speed settles on
			// finishSpeed and the loop ends once it is within 0.01 of it.
			DefineValues.speed = Mathf.Lerp(startSpeed, finishSpeed, time);
			time += Time.fixedDeltaTime / 1.5f;
			yield return new WaitForFixedUpdate();
		} while (Mathf.Abs(DefineValues.speed - finishSpeed) > 0.01f);
	}
	
	/// <summary>
	/// Tests the edge cell that a block entering from this side would take: D_LEFT checks column
	/// blockCountX-1, D_RIGHT column 0, D_TOP row 0, D_BOTTOM row blockCountY-1. The cell is free
	/// only if it holds neither a static element nor an arrow element. Any other direction gives
	/// false.
	/// </summary>
	private bool isFreePosition(BLOCKS_DIRECTION direction, int pos) {
		BlockPoint point = new BlockPoint(-1, -1);
		if (direction == BLOCKS_DIRECTION.D_LEFT) {
			point.x = DefineValues.blockCountX - 1;
			point.y = pos;
		} else if (direction == BLOCKS_DIRECTION.D_RIGHT) {
			point.x = 0;
			point.y = pos;
		} else if (direction == BLOCKS_DIRECTION.D_TOP) {
			point.x = pos;
			point.y = 0;
		} else if (direction == BLOCKS_DIRECTION.D_BOTTOM) {
			point.x = pos;
			point.y = DefineValues.blockCountY - 1;
		} else {
			return false;
		}
		if (ObjectsMatrix.Instance.GetStaticElement(point) == null) {
			if (ObjectsMatrix.Instance.GetArrowElement(point) == null) {
				return true;
			} else {
				return false;
			}
		} else {
			return false;
		}
	}

	private GameObject Chance() {
		int chanceFirstWave = ELNETROScenario.Instance.LvlParams.Chance_0;
		int chanceMaxBlocks = ELNETROScenario.Instance.LvlParams.Chance_100;
		int currentFilled = ObjectsMatrix.Instance.AllObjectsCount;
		// Integer arithmetic interpolates the special-block chance in percent as the field fills.
		// Example: Chance_0 10, Chance_100 50 and 32 objects give 10 + 40*32/64 = 30.
		int currentChance = chanceFirstWave + (chanceMaxBlocks - chanceFirstWave) * currentFilled / 64;
		
		int rnd = (int)(Random.value * 1000);
		// rnd falls in 0..1000 and is compared with the percentage times ten, so a chance of 30
		// passes for about 30% of rolls. A passing roll then picks bomb or saw with equal odds,
		// because Random.Range with int bounds excludes 2.
		if (rnd <= currentChance * 10) {
			rnd = Random.Range(0, 2);
			if (rnd == 0) {
				return bombBlockPrefab;
			} else {
				return sawBlockPrefab;
			}
		} else {
			return alienBlockPrefab;
		}
	}

	private void GenerateNewBlock() {
		
		BLOCKS_DIRECTION direction;
		int pos;
		// With no free position, nothing is instantiated; CoroutineCheckFail reports that state on
		// its own.
		if (ObjectsMatrix.Instance.GetFreePosition(out direction, out pos)) {
			GameObject prefab = Chance();
			
			newBlock = Instantiate(prefab, new Vector3(0, 0, 50), Quaternion.identity);
			newBlock.transform.localScale = Vector3.one;
			newBlock.transform.parent = fieldObject.transform;
			
			bool res = false;
			// The tag picks the block script to start. A prefab that matches none of the three
			// tags leaves res false and is destroyed below.
			if (newBlock.tag == DefineValues.BlocksTypeToTag(BLOCKS_TYPE.BT_ALIEN)) {
				res = newBlock.GetComponent<AlienBlockScript>().StartNewBlock(direction, pos);
			} else if (newBlock.tag == DefineValues.BlocksTypeToTag(BLOCKS_TYPE.BT_BOMB)) {
				res = newBlock.GetComponent<BombBlockScript>().StartNewBlock(direction, pos);
			} else if (newBlock.tag == DefineValues.BlocksTypeToTag(BLOCKS_TYPE.BT_SAW)) {
				res = newBlock.GetComponent<SawBlockScript>().StartNewBlock(direction, pos);
			}

			if (res) {
				EventsPull.Instance.PublishBlockGeneratorNewBlock(newBlock);
			} else {
				// A block whose script rejects the entry cell is removed at once and is never
				// announced to subscribers.
				Destroy(newBlock);
			}
		}
	}

	/// <summary>
	/// Spawns up to two blocks in one tick. The second one first tries the opposite side in the
	/// same row or column as the first. If that cell is taken, it asks ObjectsMatrix for another
	/// free position relative to the first. If neither gives a place, only the first block spawns.
	/// </summary>
	private void GenerateDoubleBlocks() {
		int curPos = -1;
		BLOCKS_DIRECTION curDirection, firstDirection, secondDirection;
		GameObject firstPrefab, secondPrefab;
		int firstPosition, secondPosition;
		firstPosition = secondPosition = -1;
		secondDirection = firstDirection = curDirection = BLOCKS_DIRECTION.D_FIXED;
		secondPrefab = firstPrefab = null;
		
		if (ObjectsMatrix.Instance.GetFreePosition(out curDirection, out curPos)) {
			firstDirection = curDirection;
			firstPosition = curPos;
			
			firstPrefab = Chance();
			// Example: a first block at D_LEFT, position 3 makes the second try the reversed
			// direction at position 3.
			curDirection =  DefineValues.GetReverseDirection(curDirection);
			if (isFreePosition(curDirection, curPos)) {
				secondDirection = curDirection;
				secondPosition = curPos;
				secondPrefab = Chance();
			} else {
				if (ObjectsMatrix.Instance.GetFreePosition(firstDirection, firstPosition, out curDirection, out curPos)) {
					secondDirection = curDirection;
					secondPosition = curPos;
					
					secondPrefab = Chance();
				}
			}
			
			bool res;
			if (firstPrefab != null) {
				newBlock = Instantiate(firstPrefab, new Vector3(0, 0, 50), Quaternion.identity);
				newBlock.transform.localScale = Vector3.one;
				newBlock.transform.parent = fieldObject.transform;
				
				res = false;
				if (newBlock.tag == DefineValues.BlocksTypeToTag(BLOCKS_TYPE.BT_ALIEN)) {
					res = newBlock.GetComponent<AlienBlockScript>().StartNewBlock(firstDirection, firstPosition);
				} else if (newBlock.tag == DefineValues.BlocksTypeToTag(BLOCKS_TYPE.BT_BOMB)) {
					res = newBlock.GetComponent<BombBlockScript>().StartNewBlock(firstDirection, firstPosition);
				} else if (newBlock.tag == DefineValues.BlocksTypeToTag(BLOCKS_TYPE.BT_SAW)) {
					res = newBlock.GetComponent<SawBlockScript>().StartNewBlock(firstDirection, firstPosition);
				}
				
				if (res) {
					EventsPull.Instance.PublishBlockGeneratorNewBlock(newBlock);
				} else {
					Destroy(newBlock);
				}
			}
			
			if (secondPrefab != null) {
				newBlock = Instantiate(secondPrefab, new Vector3(0, 0, 50), Quaternion.identity);
				newBlock.transform.parent = fieldObject.transform;
				
				res = false;
				if (newBlock.tag == DefineValues.BlocksTypeToTag(BLOCKS_TYPE.BT_ALIEN)) {
					res = newBlock.GetComponent<AlienBlockScript>().StartNewBlock(secondDirection, secondPosition);
				} else if (newBlock.tag == DefineValues.BlocksTypeToTag(BLOCKS_TYPE.BT_BOMB)) {
					res = newBlock.GetComponent<BombBlockScript>().StartNewBlock(secondDirection, secondPosition);
				} else if (newBlock.tag == DefineValues.BlocksTypeToTag(BLOCKS_TYPE.BT_SAW)) {
					res = newBlock.GetComponent<SawBlockScript>().StartNewBlock(secondDirection, secondPosition);
				}
				
				if (res) {
					EventsPull.Instance.PublishBlockGeneratorNewBlock(newBlock);
				} else {
					Destroy(newBlock);
				}
			}
		}
	}
	
	//Coroutines function.
	private IEnumerator CoroutineNewBlocks() {
		
		while (true) {
			yield return new WaitForSeconds((float)newBlockInterval);
			
			// On a boss level, a bossType other than 1 or 2 keeps the loop waiting but spawns
			// nothing.
			if (bossLevel) {
				if (bossType == 1) {
					GenerateDoubleBlocks();
				} else if (bossType == 2) {
					GenerateNewBlock();
				}
			} else {
				GenerateNewBlock();
			}
		}
	}
	
	private IEnumerator CoroutineCheckFail() {

		while (true) {
			yield return new WaitForSeconds(0.5f);
			
			BLOCKS_DIRECTION bdir;
			int pos;
			// This publishes again every half second for as long as the field has no free entry
			// cell.
			if (!ObjectsMatrix.Instance.GetFreePosition(out bdir, out pos)) {
				EventsPull.Instance.PublishBlockGeneratorCantFindFreePlace(true);
			}
		}
	}
	
	private void OnBlockGeneratorStop(bool unit) {
		
		ELNETROLog.ShowMessage(MESSAGE_TYPE.MT_NORMAL, "Цикл генерации новых блоков остановлен.");
		StopAllCoroutines();
		// A slow motion stopped with the rest is not restored by its coroutine, so it is here.
		if (GameTimer.SlowMotionValue != 1) {
			DefineValues.speed = (float)ELNETROScenario.Instance.LvlParams.BlocksSpeed;
			GameTimer.SlowMotionValue = 1;
		}
	}
}
