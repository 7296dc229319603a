/*
 * A grid block that slides across the field after a swipe or when it enters from an edge, and
 * stops according to what lies in its path. Each physics step it casts a 2D ray ahead. It picks a
 * destination cell based on the first hit: a trap, an arrow, a solid block, or nothing. It then
 * moves one interpolation step toward that cell. On arrival it settles, wraps to the opposite edge
 * or leaves, and publishes an event through EventsPull. Callers start motion with StartNewBlock
 * (state BS_NEW) or SwipeBlock (state BS_DYNAMIC); FixedUpdate does nothing while the block is
 * static.
 */
using UnityEngine;
using System.Collections;

public class BombBlockScript : MonoBehaviour
{
	/// <summary>
	/// Endpoints of the current interpolation, and time below is its parameter; time grows past 1
	/// freely because Vector3.Lerp clamps it.
	/// </summary>
	private Vector3 			currentPosition;
	private Vector3				targetPosition;

	/// <summary>
	/// Only swiping, fixed and additional layers are tested, so a moving block on the dynamic layer
	/// never hits itself or other moving blocks.
	/// </summary>
	private int					layerMask;										// слои для определения движения
	private int					layerMaskOnlyAdditional;						// слой добавочных блоков
	private float				time;
	/// <summary>
	/// Holds the cell of the obstacle that decided the destination, which is not always the
	/// destination itself; (-1,-1) means no plan yet.
	/// </summary>
	private BlockPoint			targetPoint;									// точка назначения
	/// <summary>
	/// Holds the layer found behind a passable arrow, or the trap's layer; emptyLayer means none.
	/// </summary>
	private int					targetType;										// тип блока назначения

	private BLOCKS_STATE		blockState;										// состояние блока
	private BLOCKS_DIRECTION	blockDirection;									// направление, в котором движется блок
	
	private BlockPoint			point;											// текущая позиция
	private float				mdistance;										// расстояние до блока назначения

	private Animator anim;

	/// <summary>
	/// Assigning Position also teleports the transform to that cell, unlike writing point directly.
	/// </summary>
	public BlockPoint Position
	{
		get
		{
			return point;
		}
		set
		{
			point = value;

			// изменяем сцену
			gameObject.transform.position = DefineValues.BlockPointToPos(point);
		}
	}

	void Awake()
	{
		// The block starts static on the indefinite layer, which this class's path rays do not
		// test.
		mdistance = 0.0f;

		blockState = BLOCKS_STATE.BS_STATIC;
		blockDirection = BLOCKS_DIRECTION.D_FIXED;

		gameObject.layer = DefineValues.IndefiniteBlockLayer;

		layerMask = (1 << DefineValues.swipingBlockLayer) | (1 << DefineValues.fixedBlockLayer) | (1 << DefineValues.addBlockLayer);
		layerMaskOnlyAdditional = (1 << DefineValues.addBlockLayer);

		anim = gameObject.GetComponent<Animator>();

		if (anim)
		{
			anim.SetBool("isBomb", true);
		}
	}

	/// <summary>
	/// Each step rebuilds the plan from a fresh raycast. The destination is reset only when
	/// targetPoint or targetType changes, so an unchanged plan keeps its running time.
	/// </summary>
	void FixedUpdate()
	{
		if (blockState != BLOCKS_STATE.BS_STATIC)
		{
			// Tracks the nearest cell during motion without moving the transform.
			point = DefineValues.PosToBlockPoint(gameObject.transform.position);

			RaycastHit2D hit2d;

			// RaycastAll returns hits ordered by distance, so hits[0] is the nearest obstacle;
			// anything beyond four block widths counts as an empty path.
			RaycastHit2D[] hits = Physics2D.RaycastAll(DefineValues.DirectToSidePos(transform.position, blockDirection), DefineValues.DirectToVector2(blockDirection), DefineValues.blockWidth * 4, layerMask);

			if (hits.Length > 0)
			{
				hit2d = hits[0];

				bool isAdditional = (hit2d.collider.gameObject.layer == DefineValues.addBlockLayer);
				BLOCKS_TYPE type = DefineValues.TagToBlocksType(hit2d.collider.gameObject.tag);

				// 29.12.2014 если первый блок удален, то берем следующий
				if (hits.Length > 1)
				{
					BlockPoint block1 = DefineValues.PosToBlockPoint(hits[0].collider.transform.position);
					BlockPoint block2 = DefineValues.PosToBlockPoint(hits[1].collider.transform.position);

					if (block1 == block2)
					{
						// эти блоки в одинаковых позициях. Значит, первый удален, берем второй
						if (hits[1].collider.gameObject.layer != DefineValues.addBlockLayer)
						{
							// только не доп. блок
							hit2d = hits[1];
							isAdditional = false;

							type = DefineValues.TagToBlocksType(hit2d.collider.gameObject.tag);
						}
					}
				}

				// Zero here means the obstacle is already touching the ray origin.
				mdistance = hit2d.distance;

				if (isAdditional)
				{
					// A trap is the destination itself: the block slides onto the trap's cell, not
					// in front of it.
					if (type == BLOCKS_TYPE.BT_TRAP)
					{
						// ловушка
						if (mdistance >= 0)
						{
							BlockPoint trapPoint = DefineValues.PosToBlockPoint(hit2d.collider.gameObject.transform.position);
							int trapLayer = hit2d.collider.gameObject.layer;

							if ((targetPoint != trapPoint) || (targetType != trapLayer))
							{
								targetPoint = trapPoint;
								targetType = trapLayer;

								targetPosition = DefineValues.BlockPointToPos(trapPoint);
								currentPosition = transform.position;
								time = 0.0f;
							}
						}
					}
					else if (	type == BLOCKS_TYPE.BT_ARROW_HOR ||
								type == BLOCKS_TYPE.BT_ARROW_VERT ||
								type == BLOCKS_TYPE.BT_ARROW_RIGHT ||
								type == BLOCKS_TYPE.BT_ARROW_DOWN ||
								type == BLOCKS_TYPE.BT_ARROW_LEFT ||
								type == BLOCKS_TYPE.BT_ARROW_UP)
					{
						// на пути стрелка
						if (mdistance >= 0)
						{
							BlockPoint arrowPoint = DefineValues.PosToBlockPoint(hit2d.collider.gameObject.transform.position);

							// если стрелка расположена поперек направлению движения блока, то остановка перед ней
							// горизонтальная стрелка, и блок движется вверх или вниз
							// вертикальная стрелка, и блок движется влево или вправо
							if (((type == BLOCKS_TYPE.BT_ARROW_HOR) && (blockDirection == BLOCKS_DIRECTION.D_TOP || blockDirection == BLOCKS_DIRECTION.D_BOTTOM)) ||
							    ((type == BLOCKS_TYPE.BT_ARROW_VERT) && (blockDirection == BLOCKS_DIRECTION.D_LEFT || blockDirection == BLOCKS_DIRECTION.D_RIGHT)) ||
							    ((type == BLOCKS_TYPE.BT_ARROW_LEFT) && (blockDirection != BLOCKS_DIRECTION.D_LEFT)) ||
							    ((type == BLOCKS_TYPE.BT_ARROW_DOWN) && (blockDirection != BLOCKS_DIRECTION.D_BOTTOM)) ||
							    ((type == BLOCKS_TYPE.BT_ARROW_RIGHT) && (blockDirection != BLOCKS_DIRECTION.D_RIGHT)) ||
							    ((type == BLOCKS_TYPE.BT_ARROW_UP) && (blockDirection != BLOCKS_DIRECTION.D_TOP))
							    )
							{
								// остановка перед блоком

								if (targetPoint != arrowPoint)
								{
									targetPoint = arrowPoint;

									// targetPoint keeps the arrow's cell while the destination
									// becomes the cell in front of it, so the next step's
									// comparison still matches and does not restart the move.
									arrowPoint = DefineValues.DirectToForePoint(arrowPoint, blockDirection);

									targetPosition = DefineValues.BlockPointToPos(arrowPoint);
									currentPosition = transform.position;
									time = 0.0f;
								}
							}
							else
							{
								// остановка за блоком
								int behindBlockLayer = DefineValues.emptyLayer;

								// 29.12.2014 ищем ближайший блок за стрелкой
								if (hits.Length > 1)
								{
									BlockPoint directBehindPoint = DefineValues.DirectToBehindPoint(arrowPoint, blockDirection);
									BlockPoint hitPoint = DefineValues.PosToBlockPoint(hits[1].collider.gameObject.transform.position);

									if (directBehindPoint.Equals(hitPoint))
									{
										// блок сразу за стрелкой
										behindBlockLayer = hits[1].collider.gameObject.layer;
									}
								}

								if ((targetPoint != arrowPoint) || (targetType != behindBlockLayer))
								{
									targetType = behindBlockLayer;

									targetPoint = arrowPoint;

									// A solid block right behind the arrow closes the passage, so
									// the block stops in front of the arrow, as for a crossing
									// arrow.
									if ((targetType == DefineValues.fixedBlockLayer) || (targetType == DefineValues.swipingBlockLayer))
									{
										// к блоку вплотную
										arrowPoint = DefineValues.DirectToForePoint(arrowPoint, blockDirection);

										targetPosition = DefineValues.BlockPointToPos(arrowPoint);

										// 08.08.2015
										// Если блок вплотную, то анимация не проигрывается
										if (mdistance > 0)
										{
											currentPosition = transform.position;
										}
										else
										{
											// With zero distance the interpolation starts at the
											// destination, so the block lands there on this step
											// with no sliding.
											currentPosition = targetPosition;
										}

										time = 0.0f;
									}
									else if (targetType == DefineValues.addBlockLayer)
									{
										// сразу за блоком
										arrowPoint = DefineValues.DirectToBehindPoint(arrowPoint, blockDirection);

										targetPosition = DefineValues.BlockPointToPos(arrowPoint);
										currentPosition = transform.position;
										time = 0.0f;
									}
									else
									{
										// на последний блок
										arrowPoint = DefineValues.DirectToLastPoint(arrowPoint, blockDirection);

										targetPosition = DefineValues.BlockPointToPos(arrowPoint);
										currentPosition = transform.position;
										time = 0.0f;
									}
								}
							}
						}
					}
				}
				else
				{
					// остановка перед блоком
					if (mdistance > 0)
					{
						BlockPoint blockPoint = DefineValues.PosToBlockPoint(hit2d.collider.gameObject.transform.position);

						if (targetPoint != blockPoint)
						{
							targetPoint = blockPoint;
							blockPoint = DefineValues.DirectToForePoint(blockPoint, blockDirection);
							targetPosition = DefineValues.BlockPointToPos(blockPoint);
							currentPosition = transform.position;
							time = 0.0f;
						}
					}
					else
					{
						// Touching case: recast from the block's own position instead of the
						// leading side.
						hits = Physics2D.RaycastAll(transform.position, DefineValues.DirectToVector2(blockDirection), DefineValues.blockWidth * 4, layerMask);

						bool accessCondition1 = false;
						bool accessCondition2 = false;

						if (hits.Length >= 1)
						{
							// The first condition is the nearest hit not touching the block; the
							// second is another hit within one block width.
							accessCondition1 = (hits[0].collider != null) && (hits[0].distance > 0);
						}

						if (hits.Length > 1)
						{
							accessCondition2 = (hits[1].collider != null) && (hits[1].distance <= (DefineValues.blockWidth * 1));
						}

						if (accessCondition1 || accessCondition2)
						{
                            // Snaps straight to the cell in front of hits[0] without sliding
                            // (current equals target).
                            BlockPoint blockPoint = DefineValues.PosToBlockPoint(hits[0].collider.gameObject.transform.position);
                            blockPoint = DefineValues.DirectToForePoint(blockPoint, blockDirection);
                            targetPosition = DefineValues.BlockPointToPos(blockPoint);
							currentPosition = targetPosition;
							time = 0.0f;
                            
                            // A zero-length ray with a zero direction only reports an additional
                            // collider covering that point; a non-trap one there pushes the block
                            // one more cell forward.
                            RaycastHit2D hit2dActual = Physics2D.Raycast(currentPosition, Vector2.zero, 0.0f, layerMaskOnlyAdditional);
                            if (hit2dActual.collider != null && (DefineValues.TagToBlocksType(hit2dActual.collider.gameObject.tag) != BLOCKS_TYPE.BT_TRAP))
                            {
                                blockPoint = DefineValues.DirectToForePoint(blockPoint, blockDirection);
                                targetPosition = DefineValues.BlockPointToPos(blockPoint);
                                currentPosition = targetPosition;
                                time = 0.0f;
                            }
                        }
					}
				}
			}
			else
			{
				// блоков на пути нет
				// значит, точка назначения - последняя точка в направлении движения
				BlockPoint blockPoint = DefineValues.PosToBlockPoint(transform.position);
				// With an empty path the destination is the last cell in the direction of motion.
				BlockPoint newTargetPoint = DefineValues.DirectToLastPoint(blockPoint, blockDirection);

				if (targetPoint != newTargetPoint)
				{
					targetPoint = newTargetPoint;
					targetPosition = DefineValues.BlockPointToPos(targetPoint);
					currentPosition = transform.position;
					time = 0.0f;
				}
			}

			gameObject.transform.position = Vector3.Lerp(currentPosition, targetPosition, time);

			float distance = DefineValues.GetDirectDistanceBetweenPoints(currentPosition, targetPosition, blockDirection);
			// The step is dt·fieldWidth/(speed·distance), so the world distance covered per step
			// is dt·fieldWidth/speed whatever the trip length; a trip of one field width takes
			// speed seconds. Zero distance gives an infinite step, which the clamped Lerp turns
			// into an immediate landing.
			time = time + (Time.fixedDeltaTime * DefineValues.fieldWidth / (DefineValues.speed * distance));

			// сравниваем положение блока с позицией для проверки положения
			bool isTarget = DefineValues.ToleranceEqual(transform.position, targetPosition, 3);

			if (isTarget)
			{
				// блок встал на место
				gameObject.transform.position = new Vector3(targetPosition.x, targetPosition.y);
				point = DefineValues.PosToBlockPoint(gameObject.transform.position);

				// The previous state decides which event fires after the state is overwritten
				// below.
				BLOCKS_STATE oldState = blockState;
				// если позиция в пределах поля - переходим в стоячий режим
				if (DefineValues.fieldBounds.Contains(Position))
				{
					blockState = BLOCKS_STATE.BS_STATIC;

					time = 0;
					targetPoint = new BlockPoint(-1, -1);
					targetType = DefineValues.emptyLayer;

					// даем возможность стопорить
					gameObject.layer = DefineValues.swipingBlockLayer;

					blockDirection = BLOCKS_DIRECTION.D_FIXED;

					// Arriving after a swipe or a wrap ends the move and publishes BlockBoom;
					// arriving as a new block plays BlockArrival and publishes BlockStoped
					// instead.
					if (oldState == BLOCKS_STATE.BS_FREE || oldState == BLOCKS_STATE.BS_DYNAMIC)
					{
						// последний шаг после хода
						EventsPull.Instance.PublishBlockBoom(gameObject);
					}
					else
					{ 
						if (anim)
						{
							anim.SetTrigger("BlockArrival");
						}

						// промежуточный шаг перед дальнейшим движением
						EventsPull.Instance.PublishBlockStoped(gameObject);
					}
				}
				else
				{
					// блок вышел за границы
					if (
						(Position.x < 0 && blockDirection == BLOCKS_DIRECTION.D_LEFT) ||
						(Position.x >= DefineValues.blockCountX && blockDirection == BLOCKS_DIRECTION.D_RIGHT) ||
						(Position.y < 0 && blockDirection == BLOCKS_DIRECTION.D_BOTTOM) ||
						(Position.y >= DefineValues.blockCountY && blockDirection == BLOCKS_DIRECTION.D_TOP)
						)
					{
						// A new or already wrapped block that leaves publishes BlockAway; a swiped
						// block wraps once to the start cell on the opposite side and runs again
						// as BS_FREE.
						if (blockState == BLOCKS_STATE.BS_FREE || blockState == BLOCKS_STATE.BS_NEW)
						{
							EventsPull.Instance.PublishBlockAway(gameObject);
						}
						else if (blockState == BLOCKS_STATE.BS_DYNAMIC)
						{
							// 22.08.2015
							Position = DefineValues.DirectToStartPoint(blockDirection, Position);

							BlockPoint startPoint = Position;
							BlockPoint endPoint = DefineValues.DirectToLastPoint(startPoint, blockDirection);

							currentPosition = DefineValues.BlockPointToPos(startPoint);
							targetPosition = DefineValues.BlockPointToPos(endPoint);
							time = 0;
							targetPoint = new BlockPoint(-1, -1);
							targetType = DefineValues.emptyLayer;

							blockState = BLOCKS_STATE.BS_FREE;
						}
					}
					else
					{
						// Outside the field but not heading outward: a wrapped block settles and
						// booms there, any other publishes BlockAway.
						if (oldState == BLOCKS_STATE.BS_FREE)
						{
							blockState = BLOCKS_STATE.BS_STATIC;

							time = 0;
							targetPoint = new BlockPoint(-1, -1);
							targetType = DefineValues.emptyLayer;

							// даем возможность стопорить
							gameObject.layer = DefineValues.swipingBlockLayer;

							blockDirection = BLOCKS_DIRECTION.D_FIXED;

							EventsPull.Instance.PublishBlockBoom(gameObject);
						}
						else
						{
							EventsPull.Instance.PublishBlockAway(gameObject);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Returns false when DirectToStartPoint yields (-1,-1); the Position setter has already moved
	/// the transform there, but state, layer and direction stay as they were.
	/// </summary>
	public bool StartNewBlock(BLOCKS_DIRECTION direction, int position)
	{
		Position = DefineValues.DirectToStartPoint(direction, position);

		if (Position.Compare(new BlockPoint(-1, -1)))
		{
			return false;
		}

		// The dynamic layer keeps this block out of every path ray in this class while it flies.
		gameObject.layer = DefineValues.dynamicBlockLayer;

		if (anim)
		{
			anim.SetTrigger("BlockFly");
		}

		BlockPoint startPoint = Position;
		BlockPoint endPoint = DefineValues.DirectToLastPoint(startPoint, direction);

		currentPosition = DefineValues.BlockPointToPos(startPoint);
		targetPosition = DefineValues.BlockPointToPos(endPoint);
		time = 0;
		targetPoint = new BlockPoint(-1, -1);
		targetType = DefineValues.emptyLayer;

		blockDirection = direction;

		blockState = BLOCKS_STATE.BS_NEW;

		return true;
	}

	// включение бомбы, появление (анимация)
	public void SwitchOn()
	{
		// анимация
		// 17.03.2015 вместо Update() включением займется этот таймер
		StartCoroutine(StartAnim());
	}

	/// <summary>
	/// Random.value lies in [0,1], so the wait is 1 to 3 seconds; the appear animation is skipped
	/// if the block started moving meanwhile.
	/// </summary>
	private IEnumerator StartAnim()
	{
		// 17.03.2015 через 1-3 секунды
		yield return new WaitForSeconds((Random.value * 2) + 1);

		if (blockState == BLOCKS_STATE.BS_STATIC)
		{
			if (anim)
			{
				anim.SetTrigger("BlockAppear");
			}
		}
	}

	// движение или подготовка к движению
	public void SwipeBlock(BLOCKS_DIRECTION direction)
	{
		// The start cell comes from the transform, not from point, so it holds even if point is
		// stale.
		gameObject.layer = DefineValues.dynamicBlockLayer;

		if (anim)
		{
			anim.SetTrigger("BlockFly");
		}

		BlockPoint startPoint = DefineValues.PosToBlockPoint(gameObject.transform.position);
		BlockPoint endPoint = DefineValues.DirectToLastPoint(startPoint, direction);

		currentPosition = DefineValues.BlockPointToPos(startPoint);
		targetPosition = DefineValues.BlockPointToPos(endPoint);
		time = 0;
		targetPoint = new BlockPoint(-1, -1);
		targetType = DefineValues.emptyLayer;

		blockDirection = direction;

		blockState = BLOCKS_STATE.BS_DYNAMIC;
	}

	public void SetSwipingBlockLayer()
	{
		// Moves the block onto a layer the path rays see, so moving blocks stop against it.
		gameObject.layer = DefineValues.swipingBlockLayer;
	}

	// остановка блока на месте
	public void StopBlock()
	{
		// Only the state and layer change; direction, target and time stay until the next
		// SwipeBlock or StartNewBlock resets them.
		blockState = BLOCKS_STATE.BS_STATIC;
	
		gameObject.layer = DefineValues.swipingBlockLayer;
	}

	public void OnBomb()
	{
		// The indefinite layer hides the block from path rays while its destruction animation
		// plays.
		gameObject.layer = DefineValues.IndefiniteBlockLayer;

		if (anim)
		{
			anim.SetTrigger("BlockDestroyByBomb");
		}
	}

	public void OnSaw()
	{
		gameObject.layer = DefineValues.IndefiniteBlockLayer;

		if (anim)
		{
			anim.SetTrigger("BlockDestroyBySaw");
		}
	}

	public void OnDie()
	{
		// Destroys the whole GameObject, not just this component.
		Destroy(gameObject);
	}
}
