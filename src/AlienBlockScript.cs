/*
 * Moves one block across a grid field in a fixed direction and decides, on every physics step,
 * which cell it should stop in. StartNewBlock launches it from a start point and SwipeBlock
 * launches it from its current cell. Each sets the direction, state, lerp endpoints and the
 * dynamic layer. While the state is not static, FixedUpdate raycasts ahead against the swiping,
 * fixed and additional layers. From traps, arrows, blocks or the field edge it picks a target
 * cell, then lerps toward it at a pace scaled by distance. On arrival the block either settles
 * inside the field and publishes a stop event, wraps around once if it was swiped, or publishes
 * that it left; the bomb, saw and die handlers change its layer, fire animations or destroy it.
 */
using UnityEngine;
using System.Collections;

public class AlienBlockScript : MonoBehaviour
{
	/// <summary>
	/// Start and end of the current lerp, with time as its parameter; time is reset to 0 whenever
	/// either endpoint is rewritten.
	/// </summary>
	Vector3 currentPosition;
	Vector3 targetPosition;
	/// <summary>
	/// Built in Awake: layerMask sees swiping, fixed and additional blocks, while
	/// layerMaskOnlyAdditional sees only the additional layer, for the point check after a head-on
	/// stop.
	/// </summary>
	int layerMask = 0;
	int layerMaskOnlyAdditional = 0;
	float time = 0.0f;
	/// <summary>
	/// Cell and layer aimed at last. FixedUpdate recomputes its target every step but restarts the
	/// lerp only when these differ, so an unchanged hit does not reset time; (-1,-1) and emptyLayer
	/// mean no target yet.
	/// </summary>
	BlockPoint targetPoint;
	int targetType = DefineValues.emptyLayer;

	/// <summary>
	/// BS_STATIC stops all movement in FixedUpdate; StartNewBlock sets BS_NEW, SwipeBlock sets
	/// BS_DYNAMIC, and a dynamic block becomes BS_FREE after it wraps at the edge.
	/// </summary>
	BLOCKS_STATE blockState = BLOCKS_STATE.BS_STATIC; 
	BLOCKS_DIRECTION blockDirection = BLOCKS_DIRECTION.D_FIXED;
	BlockPoint point;
	/// <summary>
	/// Setting Position also snaps the transform to that cell's centre, whereas writing point
	/// directly, as FixedUpdate does, leaves the transform where it is.
	/// </summary>
	public BlockPoint Position
	{
		get{
			return point;
		} 
		set{
			point = value;
			transform.position = DefineValues.BlockPointToPos( point );
		}
	}

	/// <summary>
	/// Distance to the hit chosen in the last step; 0 means the obstacle touches the block's
	/// leading side.
	/// </summary>
	float mdistance = 0f;

	Animator anim;

	/// <summary>
	/// Background child that is turned back to the D_TOP rotation whenever the block itself turns
	/// to face its travel direction.
	/// </summary>
	[SerializeField]
	private Transform bgTransform;

	/// <summary>
	/// Starts at rest on IndefiniteBlockLayer. The Animator is optional, so every animator call in
	/// this class is guarded.
	/// </summary>
	void Awake()
	{
		mdistance = 0.0f;
		blockState = BLOCKS_STATE.BS_STATIC; 
		blockDirection = BLOCKS_DIRECTION.D_FIXED;
		gameObject.layer = DefineValues.IndefiniteBlockLayer;

		layerMask = (1 << DefineValues.swipingBlockLayer) | (1 << DefineValues.fixedBlockLayer) | (1 << DefineValues.addBlockLayer);
		layerMaskOnlyAdditional = (1 << DefineValues.addBlockLayer);

		anim = gameObject.GetComponent<Animator>();
        if (anim)
        {
            anim.SetBool("isInv", true);
        }
	}

	IEnumerator ShowAlienAnim()
	{
        yield return new WaitForSeconds(0.5f);
	}

	void FixedUpdate()
	{
		if (blockState != BLOCKS_STATE.BS_STATIC)
		{
			point = DefineValues.PosToBlockPoint( gameObject.transform.position );

			RaycastHit2D hit;
			//определяем, есть ли впереди что-нибудь
			RaycastHit2D[] hitArray = Physics2D.RaycastAll( DefineValues.DirectToSidePos( transform.position, blockDirection ), DefineValues.DirectToVector2( blockDirection ), DefineValues.blockWidth * 4, layerMask );
			if (hitArray.Length > 0)
			{
				hit = hitArray[0];

				//если блок лежит на доступном месте...
				bool isAdd = hit.collider.gameObject.layer == DefineValues.addBlockLayer;
				BLOCKS_TYPE hitType = DefineValues.TagToBlocksType( hit.collider.gameObject.tag );

				// When the two nearest hits share one cell and the second is not on the additional
				// layer, that solid block wins over the item, so a block standing on an item cell
				// counts as an obstacle.
				if (hitArray.Length > 1)
				{
					BlockPoint hit1 = DefineValues.PosToBlockPoint( hitArray[0].collider.transform.position );
					BlockPoint hit2 = DefineValues.PosToBlockPoint( hitArray[1].collider.transform.position );
					if (hit1 == hit2)
					{
						if (hitArray[1].collider.gameObject.layer != DefineValues.addBlockLayer)
						{
							hit = hitArray[1];
							isAdd = false;
							hitType = DefineValues.TagToBlocksType( hit.collider.gameObject.tag );
						}
					}
				}
				
				mdistance = hit.distance;
				if (isAdd)
				{
					// A trap is entered: the target is the trap's own cell. The trap's layer is
					// recorded too, so a change of layer in that cell also restarts the lerp.
					if (hitType == BLOCKS_TYPE.BT_TRAP)
					{
						if (mdistance >= 0)
						{
							BlockPoint newTarget = DefineValues.PosToBlockPoint( hit.collider.gameObject.transform.position );
							int newType = hit.collider.gameObject.layer;
							if (targetPoint != newTarget || targetType != newType)
							{
								targetPoint = newTarget;
								targetType = newType;
								targetPosition = DefineValues.BlockPointToPos( newTarget );
								currentPosition = transform.position;
								time = 0;
							}
						}

					}
					else if (hitType == BLOCKS_TYPE.BT_ARROW_HOR || hitType == BLOCKS_TYPE.BT_ARROW_VERT ||
						hitType == BLOCKS_TYPE.BT_ARROW_RIGHT || hitType == BLOCKS_TYPE.BT_ARROW_DOWN ||
						hitType == BLOCKS_TYPE.BT_ARROW_LEFT || hitType == BLOCKS_TYPE.BT_ARROW_UP)
					{
						if (mdistance >= 0)
						{
							BlockPoint newTarget = DefineValues.PosToBlockPoint( hit.collider.gameObject.transform.position );
							// The arrow refuses entry when it lies across the travel direction (a
							// horizontal arrow met moving up or down, a vertical one met moving
							// sideways) or points any way other than the travel direction; the
							// block then aims one step back from the arrow's cell with
							// DirectToForePoint.
							if ((hitType == BLOCKS_TYPE.BT_ARROW_HOR && (blockDirection == BLOCKS_DIRECTION.D_TOP || blockDirection == BLOCKS_DIRECTION.D_BOTTOM)) ||
								(hitType == BLOCKS_TYPE.BT_ARROW_VERT && (blockDirection == BLOCKS_DIRECTION.D_LEFT || blockDirection == BLOCKS_DIRECTION.D_RIGHT)) ||
								(hitType == BLOCKS_TYPE.BT_ARROW_LEFT && blockDirection != BLOCKS_DIRECTION.D_LEFT) || 
								(hitType == BLOCKS_TYPE.BT_ARROW_DOWN && blockDirection != BLOCKS_DIRECTION.D_BOTTOM) ||
								(hitType == BLOCKS_TYPE.BT_ARROW_RIGHT && blockDirection != BLOCKS_DIRECTION.D_RIGHT) || 
								(hitType == BLOCKS_TYPE.BT_ARROW_UP && blockDirection != BLOCKS_DIRECTION.D_TOP))

							{
								if (targetPoint != newTarget)
								{
									targetPoint = newTarget;
									newTarget = DefineValues.DirectToForePoint( newTarget, blockDirection );
									targetPosition = DefineValues.BlockPointToPos( newTarget );
									currentPosition = transform.position;
									time = 0;
								}
							}
							else
							{//в другом направлении ставим за стрелку
								int newType = DefineValues.emptyLayer;

								//проверяем, возможно, там другой блок, тогда надо отступить на блок дальше
								if (hitArray.Length > 1)
								{
									// Only a second hit lying exactly in the cell behind the arrow
									// counts, and its layer decides where the block ends up.
									BlockPoint newTargetCompare = DefineValues.DirectToBehindPoint( newTarget, blockDirection );
									BlockPoint newPoint = DefineValues.PosToBlockPoint( hitArray[1].collider.gameObject.transform.position );
									if (newTargetCompare.Equals( newPoint ))
									{
										newType = hitArray[1].collider.gameObject.layer;
									}
								}

								if (targetPoint != newTarget || targetType != newType)
								{
									targetType = newType;
									targetPoint = newTarget;
									// With a solid block behind the arrow, the target is the cell
									// DirectToForePoint gives from the arrow. With mdistance 0
									// both lerp ends are that cell, so the block appears there at
									// once.
									if (targetType == DefineValues.fixedBlockLayer || targetType == DefineValues.swipingBlockLayer)
									{//упираемся в блок
										newTarget = DefineValues.DirectToForePoint( newTarget, blockDirection );
										targetPosition = DefineValues.BlockPointToPos( newTarget );
										if (mdistance > 0)//блок в пути
											currentPosition = transform.position;
										else//блок на нужном месте
											currentPosition = targetPosition;
										time = 0;

									}
									else if (targetType == DefineValues.addBlockLayer)
									{//упираемся в клетку
										// With an item behind the arrow, the block carries on into
										// that item's cell.
										newTarget = DefineValues.DirectToBehindPoint( newTarget, blockDirection );
										targetPosition = DefineValues.BlockPointToPos( newTarget );
										currentPosition = transform.position;
										time = 0;
									}
									else
									{//упираемся в край поля

										// With nothing behind the arrow, the block runs on to the
										// last cell in this direction.
										newTarget = DefineValues.DirectToLastPoint( newTarget, blockDirection );
										targetPosition = DefineValues.BlockPointToPos( newTarget );

										currentPosition = transform.position;
										time = 0;
									}
									
								}
							}
						}
					}
				}
				else //место недоступно
				{
					//вообще-то недоступно, но промашка нам невыгодна. поэтому на дистанцию > 0 разрешается двигаться
					if (mdistance > 0)
					{
						//проверяем, если эта цель другая, то пробуем встать за ней
						BlockPoint newTarget = DefineValues.PosToBlockPoint( hit.collider.gameObject.transform.position );
						// Only a change of hit cell restarts the lerp; the block aims one step
						// back from the obstacle.
						if (targetPoint != newTarget)
						{
							targetPoint = newTarget;
							newTarget = DefineValues.DirectToForePoint( newTarget, blockDirection );
							targetPosition = DefineValues.BlockPointToPos( newTarget );
							currentPosition = transform.position;
							time = 0.0f;
						}
					}
					else //встречаемся в лоб
					{
						// The obstacle touches the leading side, so the cast is repeated from the
						// centre. isPointMiss means the nearest hit has a gap before it;
						// isPointNear means a second hit lies within one block width.
						hitArray = Physics2D.RaycastAll( transform.position, DefineValues.DirectToVector2( blockDirection ), DefineValues.blockWidth * 4, layerMask );
                        
                        bool isPointMiss = false;
						bool isPointNear = false;

						if( hitArray.Length >= 1 )
						{
							isPointMiss = hitArray[0].collider != null && hitArray[0].distance > 0f;
						}

						if( hitArray.Length > 1 )
						{
							isPointNear = hitArray[1].collider != null && hitArray[1].distance <= DefineValues.blockWidth * 1f;
						}

						if(isPointMiss || isPointNear) //заставляем встать в неправильном направлении
						{
							// Forced placement: both lerp ends are set to the cell before the
							// nearest hit, so the block jumps there without sliding; targetPoint
							// is left unchanged.
							BlockPoint newTarget = DefineValues.PosToBlockPoint( hitArray[0].collider.gameObject.transform.position );
							newTarget = DefineValues.DirectToForePoint( newTarget, blockDirection );
							targetPosition = DefineValues.BlockPointToPos( newTarget );
							currentPosition = targetPosition;
							time = 0;
                            
							//проверяем, не упираемся ли мы в кого-то
							RaycastHit2D hit1 = Physics2D.Raycast( currentPosition, Vector2.zero, 0.0f, layerMaskOnlyAdditional );
							if (hit1.collider != null && DefineValues.TagToBlocksType( hit1.collider.gameObject.tag ) != BLOCKS_TYPE.BT_TRAP)
							{ //если встали насильно на занятое место, сдвигаемся дальше, на доступное место
								newTarget = DefineValues.DirectToForePoint( newTarget, blockDirection );
								targetPosition = DefineValues.BlockPointToPos( newTarget );
								currentPosition = targetPosition;
								time = 0;
							}
						}
					}
				}
			}
			else //движемся на границу
			{
				// With no hit within four widths, the block heads for the last cell of its line in
				// this direction.
				BlockPoint newPoint = DefineValues.PosToBlockPoint( transform.position );
				BlockPoint newTarget = DefineValues.DirectToLastPoint( newPoint, blockDirection );
				if (targetPoint != newTarget)
				{
					targetPoint = newTarget;
					targetPosition = DefineValues.BlockPointToPos( targetPoint );
					currentPosition = transform.position;
					time = 0.0f;
				}
			}
			// Lerp clamps time to 0..1, so once time passes 1 the block sits on targetPosition.
			gameObject.transform.position = Vector3.Lerp( currentPosition, targetPosition, time );
			float distTime = DefineValues.GetDirectDistanceBetweenPoints( currentPosition, targetPosition, blockDirection );
			// Makes travel time proportional to distance: a move lasts speed * distTime /
			// fieldWidth seconds, so half a field width takes speed/2 seconds.
			time += Time.fixedDeltaTime * DefineValues.fieldWidth / (DefineValues.speed * distTime);

			bool isEnd = DefineValues.ToleranceEqual( transform.position, targetPosition, 3f );

			if (isEnd)
			{
				// Snaps exactly onto the target, dropping z to 0, and resyncs point before the
				// bounds checks.
				gameObject.transform.position = new Vector3( targetPosition.x, targetPosition.y );
				point = DefineValues.PosToBlockPoint( gameObject.transform.position );
				//если мы въехали на поле...
				if (DefineValues.fieldBounds.Contains( Position ))
				{
					// Inside the field, the block settles as a static swiping block, clears its
					// target and announces the stop.
					blockState = BLOCKS_STATE.BS_STATIC;
					time = 0.0f;
					targetPoint = new BlockPoint( -1, -1 );
					targetType = DefineValues.emptyLayer;
					gameObject.layer = DefineValues.swipingBlockLayer;
                    if (anim)
                    {
                        anim.SetTrigger("BlockArrival");
                    }
                    blockDirection = BLOCKS_DIRECTION.D_FIXED;

					EventsPull.Instance.PublishBlockStoped( gameObject );
				}
				else if (Position.x < 0 && blockDirection == BLOCKS_DIRECTION.D_LEFT ||
						 Position.x >= DefineValues.blockCountX && blockDirection == BLOCKS_DIRECTION.D_RIGHT ||
						 Position.y < 0 && blockDirection == BLOCKS_DIRECTION.D_BOTTOM ||
						 Position.y >= DefineValues.blockCountY && blockDirection == BLOCKS_DIRECTION.D_TOP)
				{
					// Past the edge in its own direction, a new or free block leaves. A dynamic
					// (swiped) block restarts from the start point for its direction and runs once
					// more as BS_FREE, so its second exit sends it away.
					if (blockState == BLOCKS_STATE.BS_FREE || blockState == BLOCKS_STATE.BS_NEW)
					{
						EventsPull.Instance.PublishBlockAway( gameObject );
					}
					else if (blockState == BLOCKS_STATE.BS_DYNAMIC)
					{
						Position = DefineValues.DirectToStartPoint( blockDirection, Position );
						BlockPoint newPoint = Position;
						BlockPoint newTarget = DefineValues.DirectToLastPoint( newPoint, blockDirection );
						currentPosition = DefineValues.BlockPointToPos( newPoint );
						targetPosition = DefineValues.BlockPointToPos( newTarget );
						time = 0.0f;
						targetPoint = new BlockPoint( -1, -1 );
						targetType = DefineValues.emptyLayer;
						blockState = BLOCKS_STATE.BS_FREE;
					}
				}
				else
				{
					//встали на место
					if (blockState == BLOCKS_STATE.BS_FREE)
					{
						// Outside the field but not beyond the edge in its direction, only a free
						// block may settle, and it does so without the BlockArrival trigger; any
						// other state leaves.
						blockState = BLOCKS_STATE.BS_STATIC;
						time = 0.0f;
						targetPoint = new BlockPoint( -1, -1 );
						targetType = DefineValues.emptyLayer;
						gameObject.layer = DefineValues.swipingBlockLayer;
						blockDirection = BLOCKS_DIRECTION.D_FIXED;

						EventsPull.Instance.PublishBlockStoped( gameObject );
					}
					else//ну никак не смогли встать. уводим блок из поля
					{
						EventsPull.Instance.PublishBlockAway( gameObject );
					}
				}
			}
		}
	}

	#region Manipulation behavior

	/// <summary>
	/// Places the block on the start point for this direction and edge index and launches it toward
	/// the far end. Position and rotation are applied before the check, so for a (-1,-1) start
	/// point it returns false with the transform already moved and the state untouched.
	/// </summary>
	public bool StartNewBlock( BLOCKS_DIRECTION direction, int position )
	{
		Position = DefineValues.DirectToStartPoint( direction, position );
		transform.rotation = DefineValues.DirectToQuaternion( direction );
        bgTransform.rotation = DefineValues.DirectToQuaternion(BLOCKS_DIRECTION.D_TOP);

        if (Position.Compare(new BlockPoint(-1, -1)))//нет стартовой точки
		{
			return false;
		}
		gameObject.layer = DefineValues.dynamicBlockLayer;
        if (anim)
        {
            anim.SetTrigger("BlockFly");    
        }

		BlockPoint newPoint = Position;
		BlockPoint newTarget = DefineValues.DirectToLastPoint( newPoint, direction );
		currentPosition = DefineValues.BlockPointToPos( newPoint );
		targetPosition = DefineValues.BlockPointToPos( newTarget );
		time = 0.0f;
		targetPoint = new BlockPoint( -1, -1 );
		targetType = DefineValues.emptyLayer;
		blockDirection = direction;
		blockState = BLOCKS_STATE.BS_NEW;
		return true;
	}

	/// <summary>
	/// Launches the same way from the block's current cell, without a start-point check, and as
	/// BS_DYNAMIC, so the block may wrap around once at the edge.
	/// </summary>
	public void SwipeBlock( BLOCKS_DIRECTION direction )
	{
		gameObject.layer = DefineValues.dynamicBlockLayer;
        transform.rotation = DefineValues.DirectToQuaternion(direction);
        bgTransform.rotation = DefineValues.DirectToQuaternion(BLOCKS_DIRECTION.D_TOP);
        if (anim)
        {
            anim.SetTrigger("BlockFly");    
        }
		BlockPoint newPoint = DefineValues.PosToBlockPoint( gameObject.transform.position );
		BlockPoint newTarget = DefineValues.DirectToLastPoint( newPoint, direction );
		currentPosition = DefineValues.BlockPointToPos( newPoint );
		targetPosition = DefineValues.BlockPointToPos( newTarget );
		time = 0.0f;
		targetPoint = new BlockPoint( -1, -1 );
		targetType = DefineValues.emptyLayer;
		blockDirection = direction;
		blockState = BLOCKS_STATE.BS_DYNAMIC;
	}

	public void SetSwipingBlockLayer()
	{
	    gameObject.layer = DefineValues.swipingBlockLayer;
	}

	/// <summary>
	/// Halts movement at once by going static on the swiping layer; direction and target are kept
	/// until the next launch resets them.
	/// </summary>
	public void StopBlock()
	{
		blockState = BLOCKS_STATE.BS_STATIC;
		gameObject.layer = DefineValues.swipingBlockLayer;
	}

	#endregion

	#region Items interactions

	/// <summary>
	/// Bomb and saw both move the block to IndefiniteBlockLayer and fire their own destroy
	/// animation; the object itself is removed only through OnDie.
	/// </summary>
	public void OnBomb()
	{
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

	/// <summary>
	/// Unity removes the object at the end of the current frame.
	/// </summary>
	public void OnDie()
	{
		Destroy( gameObject );
	}
	#endregion
}
