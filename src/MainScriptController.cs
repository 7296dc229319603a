/*
 * Runs one level of the block game: it subscribes to the shared event hub in Awake, asks for level
 * data in Start, and from then on reacts to published events rather than reading input itself. New
 * and swiped blocks move from the static set of ObjectsMatrix into its dynamic set, and stopped
 * blocks move back; bombs, boosters and saws remove static elements. The flag scriptEnable is set
 * when the start animation ends and cleared by the ending paths, so Update checks for timeout and
 * win only in between. Losses are published at once; a win is published by a coroutine once no
 * block objects remain in the scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MainScriptController : MonoBehaviour {
	//========================================
	//===============PUBLIC VAR===============
	//========================================
	//Объекты на сцене.
	//Префаб поля.
	public GameObject fieldObject;
	//Префаб блока.
	public GameObject blockPrefab;
	//Префаб частиц замедления.
	public GameObject slowmoParticlesPrefab;

	//========================================
	//==============PRIVATE VAR===============
	//========================================
	//Инфо о скрипте.
	private bool scriptEnable = false;

	//========================================
	//======PRIVATE CONSTANT VAR (STATIC)=====
	//========================================
	private int appearCount = 0;
	//========================================
	//===============LIFE CYCLE===============
	//========================================
	void Awake(){
		// Called before the subscriptions below, so every handler that later reaches
		// ObjectsMatrix.Instance does so after this call.
		ObjectsMatrix.Destroy();

		// Subscribing in Awake means the handlers exist before Start publishes the level-data
		// request, since Unity runs Awake before Start on the same object.
		EventsPull.Instance.SubscibeBlockGeneratorNewBlock (OnBlockGeneratorNewBlock);
		EventsPull.Instance.SubscibeLevelDataReaded (OnLevelDataReaded);
		EventsPull.Instance.SubscibeBlockSwipeRecognized (OnBlockSwipeRecognized);
		EventsPull.Instance.SubscibeBlockSwipeNotRecognized (OnBlockSwipeNotRecognized);
		EventsPull.Instance.SubscibeTapRecognized (OnTapRecognized);
		EventsPull.Instance.SubscibeBlockAway (OnBlockAway);
		EventsPull.Instance.SubscibeBlockStoped (OnBlockStoped);
		EventsPull.Instance.SubscibeBlockBoom (OnBlockBoom);
		EventsPull.Instance.SubscibeBlockSaw(OnBlockSaw);
		EventsPull.Instance.SubscibeBoosterBoom(OnBoosterBoom);
		EventsPull.Instance.SubscibeBlockGeneratorCantFindFreePlace(OnBlockGeneratorCantFindFreePlace);
		EventsPull.Instance.SubscibeStartAnimationEnded(OnStartAnimationEnded);
	}
	// Use this for initialization
	void Start () {
		// The field matrix from the current level parameters is handed to whichever subscriber
		// reads level data; this controller is already listening by now.
		EventsPull.Instance.PublishStartReadLevelData (ELNETROScenario.Instance.LvlParams.FieldMatrix);
	}

	//========================================
	//=================SUB FUNCT==============
	//========================================
	//=================INPUT==================
	void OnBlockGeneratorNewBlock(GameObject gObject) {
		//Пришел блок на добавление.
		if (gObject) {
			appearCount++;
			// Every fourth block gets the second sound: counts 1, 2 and 3 play
			// SL_BLOCK_APPEAR_ONE, 4 plays SL_BLOCK_APPEAR_TWO, then 5 to 7 play the first again
			// and 8 the second.
			if (appearCount % 4 == 0) {
				SoundsEventsPull.Instance.PublishPlaySound (SOUNDS_LIST.SL_BLOCK_APPEAR_TWO);	
			} else {
				SoundsEventsPull.Instance.PublishPlaySound (SOUNDS_LIST.SL_BLOCK_APPEAR_ONE);
			}

			// The new block joins the dynamic set, which Update counts together with the static
			// set to detect a win.
			ObjectsMatrix.Instance.AddDynamicElement (gObject);
			ELNETROLog.ShowMessage (MESSAGE_TYPE.MT_NORMAL, "Сгенерен новый блок.");
		}
	}

	void OnLevelDataReaded(bool res) {
		//Пришло сообщение о формировании данных уровня.
		if (!res) {
			ELNETROLog.ShowMessage (MESSAGE_TYPE.MT_ERROR, "Ошибка формирования данных уровня.");
			// Only failure is acted on, and only by logging; a successful read changes no state in
			// this controller.
			return;
		}
	}

	public void OnStartAnimationEnded (object obj) {
		//Пришло сообщение о том, что старт анимация закончилась.
		//Подписываеммся на сообщения свайпов.
		EventsPull.Instance.PublishTouchRecognizeType(TOUCH_RECOGNIZE_TYPE.TRT_SWIPE, BOOSTER_TYPE.BT_EMPTY);

		// The tutorial level must be assigned before isTutorialLevel is read on the next line.
		ELNETROTutorial.tutorialLevel = ELNETROScenario.Instance.CurrentLevel;
		if (!ELNETROTutorial.isTutorialLevel) {
			// Tutorial levels do not start the generator here; the swipe handlers start it once
			// ELNETROTutorial.nextSwipe returns true.
			EventsPull.Instance.PublishBlockGeneratorStart(0.0f);
		}
		// From now on Update checks each frame for timeout and an empty field.
		scriptEnable = true;

		bool isBossLevel = ELNETROScenario.Instance.LvlParams.BossLevel;
		if (isBossLevel) {
			// Boss levels use the level's own time limit and the second theme; other levels use
			// 999 and the first theme.
			GameTimer.MaxValue = ELNETROScenario.Instance.LvlParams.BossTime;
		} else {
			GameTimer.MaxValue = 999.0f;
		}

		GameTimer.ClearTimer ();
		GameTimer.StartTimer ();

		if (isBossLevel) {
			SoundsEventsPull.Instance.PublishPlayMusic(MUSICS_LIST.SL_THEME_2, true);
		} else {
			SoundsEventsPull.Instance.PublishPlayMusic(MUSICS_LIST.SL_THEME_1, true);
		}

		// Traps stay on until the win coroutine switches them off.
		ObjectsMatrix.Instance.SwitchTraps (true);
	}

	void OnTapRecognized(Vector2 pos, BOOSTER_TYPE type) {
		//Пришло сообщение о регистрации тапа по полю.
		BlockPoint fieldCoordinate = DefineValues.PosToBlockPoint((Vector3)pos);

		// Taps outside the field bounds are ignored, and so is any booster type other than bomb or
		// slower.
		if (DefineValues.fieldBounds.Contains (fieldCoordinate)) {
			if (type == BOOSTER_TYPE.BT_BOMB) {
				ELNETROFlurryAnalitics.Instance.BoosterUse (BOOSTER_TYPE.BT_BOMB.ToString(),
					ELNETROScenario.Instance.CurrentLevel);
				// BoosterBombCount is not changed here; OnBoosterBoom decrements it when the bomb
				// booster goes off.
				EventsPull.Instance.PublishGenerateNewBombBooster (fieldCoordinate);
			} else if (type == BOOSTER_TYPE.BT_SLOWER) {
				ELNETROFlurryAnalitics.Instance.BoosterUse (BOOSTER_TYPE.BT_SLOWER.ToString(),
					ELNETROScenario.Instance.CurrentLevel);
				//После нажатия на бустер убираем возможность свайпать и нажимать.
				EventsPull.Instance.PublishTouchRecognizeType(TOUCH_RECOGNIZE_TYPE.TRT_SWIPE, BOOSTER_TYPE.BT_EMPTY);
				//Отнимаем бустер.
				ELNETROScenario.Instance.BoosterSlowerCount--;
				//Сообщаем всем о состоянии бустера.
				EventsPull.Instance.PublishUpdateBoosterButton(BOOSTER_TYPE.BT_BOMB, BOOSTER_BUTTON_STATE_TYPE.BBST_NOT_ACTIVE, DefineValues.slowMotionDuration - 2f); 
				// Both buttons are disabled for slowMotionDuration minus 2 seconds, so a duration
				// of 10 gives 8; unlike the bomb, the slower count drops as soon as it is tapped.
				EventsPull.Instance.PublishUpdateBoosterButton(BOOSTER_TYPE.BT_SLOWER, BOOSTER_BUTTON_STATE_TYPE.BBST_NOT_ACTIVE, DefineValues.slowMotionDuration - 2f); 
				EventsPull.Instance.PublishSetSlowMotion();

				//Вспышка.
				GameObject slowmoParticles = Object.Instantiate(slowmoParticlesPrefab);
				// The flash is named, scaled to one and placed under the field object so it
				// follows the field's transform.
				slowmoParticles.name = "SlowmoParticles";
				slowmoParticles.transform.localScale = Vector3.one;
				if(slowmoParticles != null) {
					slowmoParticles.transform.parent = fieldObject.transform;
				}
			}
		}
	}

	/// <summary>
	/// Handles a swipe that landed on a block: the block moves only when the next cell has no
	/// static element and, if that cell holds an arrow, the arrow accepts the direction and the
	/// cell beyond it is free too.
	/// </summary>
	void OnBlockSwipeRecognized(GameObject gObject, BLOCKS_DIRECTION direction) {
		//Пришло сообщение о распознавании свайпа.
		if (gObject) {
			BlockPoint fieldCoordinate = DefineValues.PosToBlockPoint (gObject.transform.position);

			// In a tutorial the scripted step is checked first, so a swipe the tutorial does not
			// expect is dropped before any field check.
			if (ELNETROTutorial.isTutorialLevel) {
				if (!ELNETROTutorial.maySwipe (fieldCoordinate, direction)) {
					return;
				}
			}

			BlockPoint fieldDirection = DefineValues.DirectToBlockPoint (direction);
			BlockPoint newCoordinate = fieldCoordinate + fieldDirection;

			GameObject neighbourStaticObject = ObjectsMatrix.Instance.GetStaticElement (newCoordinate);
			if (neighbourStaticObject == null) {
				GameObject neighbourArrowObject = ObjectsMatrix.Instance.GetArrowElement (newCoordinate);
				if (neighbourArrowObject != null) {
					// Vertical arrows reject left and right, horizontal arrows reject top and
					// bottom, and each one-way arrow accepts only its own direction; for example a
					// D_TOP swipe into an ARROW_RIGHT cell returns here.
					if ((neighbourArrowObject.tag == DefineValues.BlocksTypeToTag (BLOCKS_TYPE.BT_ARROW_VERT) && (direction == BLOCKS_DIRECTION.D_LEFT || direction == BLOCKS_DIRECTION.D_RIGHT)) ||
						(neighbourArrowObject.tag == DefineValues.BlocksTypeToTag (BLOCKS_TYPE.BT_ARROW_HOR) && (direction == BLOCKS_DIRECTION.D_TOP || direction == BLOCKS_DIRECTION.D_BOTTOM)) ||
						(neighbourArrowObject.tag == DefineValues.BlocksTypeToTag (BLOCKS_TYPE.BT_ARROW_RIGHT) && direction != BLOCKS_DIRECTION.D_RIGHT) ||
						(neighbourArrowObject.tag == DefineValues.BlocksTypeToTag (BLOCKS_TYPE.BT_ARROW_DOWN) && direction != BLOCKS_DIRECTION.D_BOTTOM) ||
						(neighbourArrowObject.tag == DefineValues.BlocksTypeToTag (BLOCKS_TYPE.BT_ARROW_LEFT) && direction != BLOCKS_DIRECTION.D_LEFT) ||
						(neighbourArrowObject.tag == DefineValues.BlocksTypeToTag (BLOCKS_TYPE.BT_ARROW_UP) && direction != BLOCKS_DIRECTION.D_TOP)) {
						return;
					}

					// The block passes through the arrow cell, so the cell two steps from the
					// block must also lack a static element.
					newCoordinate += DefineValues.DirectToBlockPoint (direction);
					neighbourStaticObject = ObjectsMatrix.Instance.GetStaticElement (newCoordinate);
					if (neighbourStaticObject != null) {
						return;
					}
				}

				// The tag picks the block script; a tag outside these three gets no SwipeBlock
				// call but still plays the sound and is offered to StaticToDynamicElement.
				if (gObject.tag == DefineValues.BlocksTypeToTag (BLOCKS_TYPE.BT_ALIEN)) {
					gObject.GetComponent<AlienBlockScript> ().SwipeBlock (direction);
				} else if (gObject.tag == DefineValues.BlocksTypeToTag (BLOCKS_TYPE.BT_BOMB)) {
					gObject.GetComponent<BombBlockScript> ().SwipeBlock (direction);
				} else if (gObject.tag == DefineValues.BlocksTypeToTag (BLOCKS_TYPE.BT_SAW)) {
					gObject.GetComponent<SawBlockScript> ().SwipeBlock (direction);
				}

				SoundsEventsPull.Instance.PublishPlaySound (DefineValues.DirectToSoundList (direction));

				// The tutorial advances, and the log is written, only when the block actually
				// moves from the static to the dynamic set.
				if (ObjectsMatrix.Instance.StaticToDynamicElement (gObject)) {
					if (ELNETROTutorial.isTutorialLevel) {
						// This is where tutorial levels start the generator that
						// OnStartAnimationEnded skipped.
						if (ELNETROTutorial.nextSwipe ()) {
							EventsPull.Instance.PublishBlockGeneratorStart(0.0f);
						}
					}

					ELNETROLog.ShowMessage (MESSAGE_TYPE.MT_NORMAL, "Свайпнули блок.");
				}
			}
		}
	}

	/// <summary>
	/// Handles a swipe that missed every block: each neighbour of the touched cell, for direction
	/// values from D_LEFT to D_BOTTOM, becomes a candidate if it is a static, non-fixed block close
	/// enough to the touch and its cell in the swipe direction has no static element; the nearest
	/// valid candidate is then swiped under the same arrow rules as OnBlockSwipeRecognized.
	/// </summary>
	void OnBlockSwipeNotRecognized(Vector2 pos, BLOCKS_DIRECTION dir) {
		//LOCAL VAR sections.
		ArrayList distanceList = new ArrayList();

		//ACTIONS sections.
		for (int i = (int)BLOCKS_DIRECTION.D_LEFT; i <= (int)BLOCKS_DIRECTION.D_BOTTOM; i++) {
			// Recomputed on every pass because a matching candidate overwrites fieldCoordinate
			// further down.
			BlockPoint fieldCoordinate = DefineValues.PosToBlockPoint ((Vector3)pos);
			BlockPoint fieldDirection = DefineValues.DirectToBlockPoint ((BLOCKS_DIRECTION)i);

			BlockPoint newCoordinate = fieldCoordinate + fieldDirection;
			if (DefineValues.fieldBounds.Contains (newCoordinate)) {
				GameObject neighbourStaticObject = ObjectsMatrix.Instance.GetStaticElement (newCoordinate);
				// Blocks on the fixed layer are never candidates.
				if (neighbourStaticObject && neighbourStaticObject.layer != DefineValues.fixedBlockLayer) {
					float dist = Vector2.Distance (pos, (Vector2)neighbourStaticObject.transform.position);
					float tolerance;

					//Здесь определяем, для диагонального или прямого направления, расчитывать толеранс.
					if (DefineValues.isDiagonalDirect ((BLOCKS_DIRECTION)i)) {
						tolerance = DefineValues.diagonalTolerance;
					} else {
						tolerance = DefineValues.straightTolerance;
					}

					if (dist <= tolerance) {
						fieldCoordinate = DefineValues.PosToBlockPoint (neighbourStaticObject.transform.position);

						fieldDirection = DefineValues.DirectToBlockPoint (dir);
						newCoordinate = fieldCoordinate + fieldDirection;

						// Only static elements are tested here; arrows in the target cell are
						// checked after sorting.
						if (!ObjectsMatrix.Instance.GetStaticElement (newCoordinate)) {
							distanceList.Add (new BlockDistance (neighbourStaticObject, dist));
						}
					}
				}
			}
		}

		IComparer distanceComparer = new BlockDistanceComparer();
		// Sorted with BlockDistanceComparer. The first candidate that passes the checks below is swiped,
		// and the loop then stops at the break.
		distanceList.Sort( distanceComparer );

		// With no candidates the swipe has no effect.
		if (distanceList.Count > 0) {
			for (int i = 0; i < distanceList.Count; i++) {
				BlockDistance blockDistance = (BlockDistance)distanceList [i];
				BlockPoint fieldCoordinate = DefineValues.PosToBlockPoint (blockDistance.gObj.transform.position);

				BlockPoint fieldDirection = DefineValues.DirectToBlockPoint (dir);
				BlockPoint newCoordinate = fieldCoordinate + fieldDirection;

				GameObject neighbourArrowObject = ObjectsMatrix.Instance.GetArrowElement(newCoordinate);
				if (neighbourArrowObject != null) {
					if ((neighbourArrowObject.tag == DefineValues.BlocksTypeToTag (BLOCKS_TYPE.BT_ARROW_VERT) && (dir == BLOCKS_DIRECTION.D_LEFT || dir == BLOCKS_DIRECTION.D_RIGHT)) ||
						(neighbourArrowObject.tag == DefineValues.BlocksTypeToTag (BLOCKS_TYPE.BT_ARROW_HOR) && (dir == BLOCKS_DIRECTION.D_TOP || dir == BLOCKS_DIRECTION.D_BOTTOM)) ||
						(neighbourArrowObject.tag == DefineValues.BlocksTypeToTag (BLOCKS_TYPE.BT_ARROW_RIGHT) && dir != BLOCKS_DIRECTION.D_RIGHT) ||
						(neighbourArrowObject.tag == DefineValues.BlocksTypeToTag (BLOCKS_TYPE.BT_ARROW_DOWN) && dir != BLOCKS_DIRECTION.D_BOTTOM) ||
						(neighbourArrowObject.tag == DefineValues.BlocksTypeToTag (BLOCKS_TYPE.BT_ARROW_LEFT) && dir != BLOCKS_DIRECTION.D_LEFT) ||
						(neighbourArrowObject.tag == DefineValues.BlocksTypeToTag (BLOCKS_TYPE.BT_ARROW_UP) && dir != BLOCKS_DIRECTION.D_TOP)) {
						// Unlike the recognized-swipe handler, a rejected candidate does not end
						// the search; the next one in sorted order is tried.
						continue;
					}

					newCoordinate += DefineValues.DirectToBlockPoint (dir);
					GameObject neighbourStaticObject = ObjectsMatrix.Instance.GetStaticElement (newCoordinate);
					if (neighbourStaticObject != null) {
						continue;
					}
				}

				// The tutorial check comes after the arrow check here, the reverse of
				// OnBlockSwipeRecognized; since every check must pass, the outcome is the same.
				if (ELNETROTutorial.isTutorialLevel) {
					fieldCoordinate = DefineValues.PosToBlockPoint (blockDistance.gObj.transform.position);
					if (!ELNETROTutorial.maySwipe (fieldCoordinate, dir)) {
						continue;
					}
				}

				if (blockDistance.gObj.tag == DefineValues.BlocksTypeToTag (BLOCKS_TYPE.BT_ALIEN)) {
					blockDistance.gObj.GetComponent<AlienBlockScript> ().SwipeBlock (dir);
				} else if (blockDistance.gObj.tag == DefineValues.BlocksTypeToTag (BLOCKS_TYPE.BT_BOMB)) {
					blockDistance.gObj.GetComponent<BombBlockScript> ().SwipeBlock (dir);
				} else if (blockDistance.gObj.tag == DefineValues.BlocksTypeToTag (BLOCKS_TYPE.BT_SAW)) {
					blockDistance.gObj.GetComponent<SawBlockScript> ().SwipeBlock (dir);
				}

				SoundsEventsPull.Instance.PublishPlaySound (DefineValues.DirectToSoundList(dir));

				if (ObjectsMatrix.Instance.StaticToDynamicElement (blockDistance.gObj)) {
					if (ELNETROTutorial.isTutorialLevel) {
						if (ELNETROTutorial.nextSwipe ()) {
							EventsPull.Instance.PublishBlockGeneratorStart (0.0f);
						}
					}

					ELNETROLog.ShowMessage (MESSAGE_TYPE.MT_NORMAL, "Свайпнули блок.");
				}

				// Reached even when StaticToDynamicElement returns false, so once one candidate
				// passes every check no other is tried.
				break;
			}
		}
	}

	void OnBlockAway(GameObject gObject) {
		//Когда блок вылетает.
		if (gObject) {
			SoundsEventsPull.Instance.PublishPlaySound (SOUNDS_LIST.SL_BLOCK_DISAPPEAR);

			ELNETROLog.ShowMessage (MESSAGE_TYPE.MT_NORMAL, "Блок улетел навсегда.");

			// The block leaves the dynamic set before the object is destroyed, so the matrix drops
			// it first.
			ObjectsMatrix.Instance.RemoveDynamicElement (gObject);
			Object.Destroy (gObject);
		}
	}

	/// <summary>
	/// Detonates a placed bomb booster: touches go back to plain swipes, the bomb count drops by
	/// one, both booster buttons are disabled with zero duration, and every static neighbour around
	/// the bomb is removed from the matrix and blown up.
	/// </summary>
	void OnBoosterBoom(GameObject gObject) {
		//Отрабатываем применение бомбы.
		if (gObject) {
			EventsPull.Instance.PublishTouchRecognizeType(TOUCH_RECOGNIZE_TYPE.TRT_SWIPE, BOOSTER_TYPE.BT_EMPTY);

			ELNETROScenario.Instance.BoosterBombCount--;
			EventsPull.Instance.PublishUpdateBoosterButton(BOOSTER_TYPE.BT_BOMB, BOOSTER_BUTTON_STATE_TYPE.BBST_NOT_ACTIVE, 0.0f); 
			EventsPull.Instance.PublishUpdateBoosterButton(BOOSTER_TYPE.BT_SLOWER, BOOSTER_BUTTON_STATE_TYPE.BBST_NOT_ACTIVE, 0.0f); 

			BlockPoint fieldCoordinate = DefineValues.PosToBlockPoint (gObject.transform.position);

			gObject.GetComponent<BoosterBompScript> ().OnBomb ();

			SoundsEventsPull.Instance.PublishPlaySound (SOUNDS_LIST.SL_BLOCK_BOMB);
			// Every BLOCKS_DIRECTION value is used as an offset, so the blast reaches as many
			// neighbouring cells as the enum has values.
			foreach (BLOCKS_DIRECTION dir in System.Enum.GetValues (typeof(BLOCKS_DIRECTION))) {
				BlockPoint newCoordinate = fieldCoordinate + DefineValues.DirectToBlockPoint (dir);

				// RemoveStaticElement hands back the removed object; cells that give nothing are
				// skipped.
				GameObject neighbourStaticObject = ObjectsMatrix.Instance.RemoveStaticElement (newCoordinate);
				if (neighbourStaticObject) {
					if (neighbourStaticObject.tag == DefineValues.BlocksTypeToTag (BLOCKS_TYPE.BT_ALIEN)) {
						neighbourStaticObject.GetComponent<AlienBlockScript> ().OnBomb ();
					} else if (neighbourStaticObject.tag == DefineValues.BlocksTypeToTag (BLOCKS_TYPE.BT_BOMB)) {
						neighbourStaticObject.GetComponent<BombBlockScript> ().OnBomb ();
					} else if (neighbourStaticObject.tag == DefineValues.BlocksTypeToTag (BLOCKS_TYPE.BT_SAW)) {
						neighbourStaticObject.GetComponent<SawBlockScript> ().OnBomb ();
					}
				}
			}
		}
	}

	/// <summary>
	/// A moving bomb hit something: it leaves the dynamic set and explodes, then its neighbours are
	/// cleared with the same loop as OnBoosterBoom, without touching booster counts, buttons or
	/// touch mode.
	/// </summary>
	void OnBlockBoom(GameObject gObject) {
		//Отрабатываем попадание на бомбу снаружи.
		if (gObject) {
			BlockPoint fieldCoordinate = DefineValues.PosToBlockPoint (gObject.transform.position);

			//Бомба, которая попала на бомбу. Первая бомба преобразуется в динамическую и взрывается.
			ObjectsMatrix.Instance.RemoveDynamicElement(gObject);
			gObject.GetComponent<BombBlockScript> ().OnBomb ();

			SoundsEventsPull.Instance.PublishPlaySound (SOUNDS_LIST.SL_BLOCK_BOMB);
			foreach (BLOCKS_DIRECTION dir in System.Enum.GetValues (typeof(BLOCKS_DIRECTION))) {
				BlockPoint newCoordinate = fieldCoordinate + DefineValues.DirectToBlockPoint (dir);

				GameObject neighbourStaticObject = ObjectsMatrix.Instance.RemoveStaticElement (newCoordinate);
				if (neighbourStaticObject) {
					if (neighbourStaticObject.tag == DefineValues.BlocksTypeToTag (BLOCKS_TYPE.BT_ALIEN)) {
						neighbourStaticObject.GetComponent<AlienBlockScript> ().OnBomb ();
					} else if (neighbourStaticObject.tag == DefineValues.BlocksTypeToTag (BLOCKS_TYPE.BT_BOMB)) {
						neighbourStaticObject.GetComponent<BombBlockScript> ().OnBomb ();
					} else if (neighbourStaticObject.tag == DefineValues.BlocksTypeToTag (BLOCKS_TYPE.BT_SAW)) {
						neighbourStaticObject.GetComponent<SawBlockScript> ().OnBomb ();
					}
				}
			}
		}
	}

	/// <summary>
	/// A saw hit: the static element in the saw's cell is removed and told it was sawn; needSound
	/// lets the publisher suppress the sound.
	/// </summary>
	void OnBlockSaw(GameObject gObject, bool needSound) {
		//Отрабатываем попадание пилы.
		if (gObject) {
			if (needSound) {
				SoundsEventsPull.Instance.PublishPlaySound (SOUNDS_LIST.SL_BLOCK_SAW);
			}
				
			BlockPoint fieldCoordinate = DefineValues.PosToBlockPoint (gObject.transform.position);

			// The script that gets OnSaw belongs to whatever the matrix held at that cell, chosen
			// by its tag.
			GameObject sawObject = ObjectsMatrix.Instance.RemoveStaticElement(fieldCoordinate);
			if (sawObject) {
				if (sawObject.tag == DefineValues.BlocksTypeToTag (BLOCKS_TYPE.BT_ALIEN)) {
					sawObject.GetComponent<AlienBlockScript> ().OnSaw ();
				} else if (sawObject.tag == DefineValues.BlocksTypeToTag (BLOCKS_TYPE.BT_BOMB)) {
					sawObject.GetComponent<BombBlockScript> ().OnSaw ();
				} else if (sawObject.tag == DefineValues.BlocksTypeToTag (BLOCKS_TYPE.BT_SAW)) {
					sawObject.GetComponent<SawBlockScript> ().OnSaw ();
				}
			}
		}
	}

	/// <summary>
	/// Loss when the generator finds no free cell: it runs the same shutdown as the other endings,
	/// stopping the timer and generator and clearing touch recognition before GameOver(false).
	/// </summary>
	void OnBlockGeneratorCantFindFreePlace(bool res) {
		//Отрабатываем проигрыш.
		//Освобождение полей контроллера параметров экрана.
		scriptEnable = false;

		GameTimer.StopTimer ();

		EventsPull.Instance.PublishBlockGeneratorStop (true);
		//Снимаем регистратор тачей. Чтобы случайно не заработали бустеры после окончания игры.
		EventsPull.Instance.PublishTouchRecognizeType(TOUCH_RECOGNIZE_TYPE.TRT_EMPTY, BOOSTER_TYPE.BT_EMPTY);
		//Отправляем сообщение о поражении.
		EventsPull.Instance.PublishGameOver(false);
		ELNETROLog.ShowMessage (MESSAGE_TYPE.MT_WARNING, "Проигрыш. Игра закончена. staticCount: " + ObjectsMatrix.Instance.StaticObjectsCount.ToString());
	}

	/// <summary>
	/// A block came to rest: outside the field it ends the game as a loss; inside, it joins the
	/// static set, or is destroyed when DynamicToStaticElement refuses it, which the log reports as
	/// overlapping blocks.
	/// </summary>
	void OnBlockStoped(GameObject gObject) {
		//Когда блок остановился внутри поля.
		if (gObject) {
			SoundsEventsPull.Instance.PublishPlaySound (SOUNDS_LIST.SL_BLOCK_STOP);

			BlockPoint fieldCoordinate = DefineValues.PosToBlockPoint (gObject.transform.position);
			BlockPoint blockPoolCoordinate = DefineValues.NULL_POINT;
			if (!DefineValues.fieldBounds.Contains (fieldCoordinate)) {
				// A game that has already ended publishes no second outcome.
				if (!scriptEnable) {
					return;
				}
				//Отрабатываем проигрыш.
				//Освобождение полей контроллера параметров экрана.
				scriptEnable = false;

				GameTimer.StopTimer ();

				//Стоп генератора блоков.
				EventsPull.Instance.PublishBlockGeneratorStop(true);
				//Снимаем регистратор тачей. Чтобы случайно не заработали бустеры после окончания игры.
				EventsPull.Instance.PublishTouchRecognizeType(TOUCH_RECOGNIZE_TYPE.TRT_EMPTY, BOOSTER_TYPE.BT_EMPTY);

				//Триггер для превращения ближайших блоков в лабиринт.
				if (fieldCoordinate.x == -1) {
					blockPoolCoordinate.x = 0;
					blockPoolCoordinate.y = fieldCoordinate.y;
				} else if (fieldCoordinate.y == -1) {
					blockPoolCoordinate.x = fieldCoordinate.x;
					blockPoolCoordinate.y = 0;
				} else if (fieldCoordinate.x == DefineValues.blockCountX ) {
					blockPoolCoordinate.x = DefineValues.blockCountX - 1;
					blockPoolCoordinate.y = fieldCoordinate.y;
				} else if (fieldCoordinate.y == DefineValues.blockCountY) {
					blockPoolCoordinate.x = fieldCoordinate.x;
					blockPoolCoordinate.y = DefineValues.blockCountY - 1;
				}

				if (blockPoolCoordinate != DefineValues.NULL_POINT) {
					// Whatever object stands at that cell is destroyed and a fresh blockPrefab
					// copy is put at the same cell under the field object.
					GameObject blockInPool = ObjectsMatrix.Instance.GetStaticElement (blockPoolCoordinate);
					if (blockInPool != null) {
						Object.Destroy (blockInPool);
					}
					GameObject blockPrefabClone = Object.Instantiate(blockPrefab);
					blockPrefabClone.transform.localScale = Vector3.one;
					if(blockPrefabClone != null) {
						blockPrefabClone.transform.parent = fieldObject.transform;
						blockPrefabClone.transform.position = DefineValues.BlockPointToPos(blockPoolCoordinate);
					}
				}

				// All moving blocks are taken out of the dynamic set and stopped, so nothing keeps
				// flying after the loss.
				ArrayList arrayWithObjects = ObjectsMatrix.Instance.RemoveDynamicElements ();
				foreach (GameObject currObject in arrayWithObjects) {
					if (currObject.tag == DefineValues.BlocksTypeToTag (BLOCKS_TYPE.BT_ALIEN)) {
						currObject.GetComponent<AlienBlockScript> ().StopBlock ();
					} else if (currObject.tag == DefineValues.BlocksTypeToTag (BLOCKS_TYPE.BT_BOMB)) {
						currObject.GetComponent<BombBlockScript> ().StopBlock ();
					} else if (currObject.tag == DefineValues.BlocksTypeToTag (BLOCKS_TYPE.BT_SAW)) {
						currObject.GetComponent<SawBlockScript> ().StopBlock ();
					}
				}

				//Отправляем сообщение о поражении.
				EventsPull.Instance.PublishGameOver(false);
				ELNETROLog.ShowMessage (MESSAGE_TYPE.MT_WARNING, "Проигрыш. Игра закончена. staticCount: " + ObjectsMatrix.Instance.StaticObjectsCount.ToString());
			} else if (ObjectsMatrix.Instance.DynamicToStaticElement (gObject)) {
				ELNETROLog.ShowMessage (MESSAGE_TYPE.MT_NORMAL, "Блок уперся.");
			} else {
				Object.Destroy (gObject);
				ELNETROLog.ShowMessage (MESSAGE_TYPE.MT_ERROR, "Блок уперся. Удален. Наложение блоков.");
			}
		}
	}

	//=================OUTPUT=================
	// Update is called once per frame
	void Update () {
		// Nothing is checked before the start animation ends or after an ending has cleared the
		// flag; timeout is tested before the win, so if time runs out in the frame the field
		// empties, the level is lost.
		if (!scriptEnable) {
			return;
		}

		//Проверка на окончания времени.
		if (GameTimer.isFinish) {
			//Освобождение полей контроллера параметров экрана.
			scriptEnable = false;

			GameTimer.StopTimer ();

			//Стоп генератора блоков.
			EventsPull.Instance.PublishBlockGeneratorStop(true);
			//Снимаем регистратор тачей. Чтобы случайно не заработали бустеры после окончания игры.
			EventsPull.Instance.PublishTouchRecognizeType(TOUCH_RECOGNIZE_TYPE.TRT_EMPTY, BOOSTER_TYPE.BT_EMPTY);
			//Отправляем сообщение о поражении.
			EventsPull.Instance.PublishGameOver(false);
			ELNETROLog.ShowMessage (MESSAGE_TYPE.MT_WARNING, "TimeOut. Игра закончена. staticCount: " + ObjectsMatrix.Instance.StaticObjectsCount.ToString());
		} else {
			//Проверка на окончания уровня, выигрыш.
			int statObjCount = ObjectsMatrix.Instance.StaticObjectsCount;
			int dynObjCount = ObjectsMatrix.Instance.DynamicObjectsCount;
			// A win needs both sets empty; GameOver(true) is not published here but by the
			// coroutine, which also waits for block objects to leave the scene.
			if (statObjCount == 0 && dynObjCount == 0) {
				//Освобождение полей контроллера параметров экрана.
				GameTimer.StopTimer ();

				scriptEnable = false;
				//Стоп генератора блоков.
				EventsPull.Instance.PublishBlockGeneratorStop(true);
				//Снимаем регистратор тачей. Чтобы случайно не заработали бустеры после окончания игры.
				EventsPull.Instance.PublishTouchRecognizeType(TOUCH_RECOGNIZE_TYPE.TRT_EMPTY, BOOSTER_TYPE.BT_EMPTY);

				//Корутина окончания.
				StartCoroutine (CoroutineEndOfFame ());
			}
		}
	}

	//========================================
	//==============СOROUTINE=================
	//========================================
	IEnumerator CoroutineEndOfFame() {
		// Polls every 0.3 seconds until no object tagged bombBlock, sawBlock or alienBlock is left
		// in the scene, then switches traps off and publishes the win once. The first check
		// happens at once, and after success the coroutine still waits one more interval before
		// ending.
		bool waitingForBlocks = true;
		while (waitingForBlocks) {
			GameObject bomb = GameObject.FindWithTag("bombBlock");
			GameObject saw  = GameObject.FindWithTag("sawBlock");
			GameObject alien = GameObject.FindWithTag("alienBlock");

			if (bomb == null && saw == null && alien == null) {
				ObjectsMatrix.Instance.SwitchTraps (false);

				//Отправляем сообщение о выигрыше.
				EventsPull.Instance.PublishGameOver(true);
				ELNETROLog.ShowMessage (MESSAGE_TYPE.MT_WARNING, "Выигрыш. Игра закончена. staticCount: " + ObjectsMatrix.Instance.StaticObjectsCount.ToString());
				waitingForBlocks = false;
			}
			yield return new WaitForSeconds (0.3f);
		}
	}
}
