/*
 * Drives one saw block over the grid. While its state is not BS_STATIC, FixedUpdate casts rays
 * ahead and picks a target cell, then moves the block by lerping from currentPosition to
 * targetPosition. On arrival the block goes static inside the field. If it leaves the field, it
 * either wraps to the opposite edge (after a swipe) or is reported away. StartNewBlock (used by
 * the generator) and SwipeBlock start a move. OnBomb and OnSaw switch the layer and play
 * destruction animations, and OnDie destroys the object.
 */
using UnityEngine;
using System.Collections;

public class SawBlockScript : MonoBehaviour {
	//Useful variables.
	Vector3 currentPosition;
	/// <summary>
	/// These are the two ends of the current movement segment. time is the lerp parameter between
	/// them, reset to 0 whenever a new segment starts.
	/// </summary>
	Vector3 targetPosition;

	private int layerMask;
	private int layerMaskOnlyAdditional;

	private float time;
	/// <summary>
	/// This is the layer and cell of the obstacle the current segment was planned for. Comparing
	/// against them keeps the segment from being restarted every frame. They are reset to empty and
	/// (-1,-1) whenever a new move starts.
	/// </summary>
	private int targetType;
	private BlockPoint targetPoint;
	
	private BLOCKS_STATE blockState;
	private BLOCKS_DIRECTION blockDirection;
	
	private BlockPoint point;
	
	public BlockPoint Position {
		get {
			return point;
		}
		// Setting Position also moves the transform to that cell's world position. FixedUpdate
		// writes the point field directly when it only needs to record the cell.
		set {
			point = value;
			gameObject.transform.position = DefineValues.BlockPointToPos(point);
		}
	}

	private float mdistance;

	Animator anim;

	/// <summary>
	/// True until the first PublishBlockSaw of a move, so only the first hit asks for a sound.
	/// SwipeBlock sets it again.
	/// </summary>
	bool needSound;
	
	//Event functions
	private void Awake() {
		
		mdistance = 0;
		needSound = true;
		blockState = BLOCKS_STATE.BS_STATIC;
		blockDirection = BLOCKS_DIRECTION.D_FIXED;
		
		gameObject.layer = DefineValues.IndefiniteBlockLayer;
		
		// This is a bitmask with one bit per layer. Objects on other layers, including
		// IndefiniteBlockLayer and dynamicBlockLayer, are invisible to these casts.
		layerMask = (1 << DefineValues.swipingBlockLayer) | (1 << DefineValues.fixedBlockLayer) | (1 << DefineValues.addBlockLayer);
		layerMaskOnlyAdditional = (1 << DefineValues.addBlockLayer);

		anim = gameObject.GetComponent<Animator>();
		if (anim) {
			anim.SetBool("isSaw", true);
		}
	}
	
	private void FixedUpdate() {
		
		if (blockState != BLOCKS_STATE.BS_STATIC) {
			
			point = DefineValues.PosToBlockPoint(gameObject.transform.position);
			
			float step = 0f;
			RaycastHit2D hit;
			// The ray starts at the block's leading side and reaches four block widths ahead;
			// hits[0] is treated as the first obstacle.
			RaycastHit2D[] hits = Physics2D.RaycastAll(DefineValues.DirectToSidePos(transform.position, blockDirection), DefineValues.DirectToVector2(blockDirection), DefineValues.blockWidth * 4, layerMask);
			if (hits.Length > 0) {
				hit = hits[0];
				bool hasHandling = (hit.collider.gameObject.layer == DefineValues.addBlockLayer);
				BLOCKS_TYPE type = DefineValues.TagToBlocksType(hit.collider.gameObject.tag);
				if (hits.Length > 1) {
					BlockPoint p1 = DefineValues.PosToBlockPoint(hits[0].collider.transform.position);
					BlockPoint p2 = DefineValues.PosToBlockPoint(hits[1].collider.transform.position);
					// When the first two hits share a cell and the second is not on the additional
					// layer, the second hit is used. An additional object lying on a block's cell
					// is then handled as that block.
					if (p1 == p2 && hits[1].collider.gameObject.layer != DefineValues.addBlockLayer) {
						hit = hits[1];
						hasHandling = false;
						type = DefineValues.TagToBlocksType(hit.collider.gameObject.tag);
					}
				}
				mdistance = hit.distance;
				//Добиваем последний блок на месте.
				if (blockState == BLOCKS_STATE.BS_FREE || blockState == BLOCKS_STATE.BS_DYNAMIC) {
					if (mdistance == 0) {
						EventsPull.Instance.PublishBlockSaw(hit.collider.gameObject, needSound);
						needSound = false;
					}
				} else if (hasHandling) {
					if (type == BLOCKS_TYPE.BT_TRAP) {
						if (mdistance >= 0) {
							// This local variable hides the field point, so the field keeps the
							// cell set at the top of FixedUpdate.
							BlockPoint point = DefineValues.PosToBlockPoint(hit.collider.gameObject.transform.position);
							int layer = hit.collider.gameObject.layer;
							
							if (targetPoint != point || targetType != layer) {
								
								targetPoint = point;
								targetType = layer;
								
								targetPosition = DefineValues.BlockPointToPos(point);
								currentPosition = transform.position;

								time = 0.0f;
							}
						}
					} else if (type == BLOCKS_TYPE.BT_ARROW_HOR || type == BLOCKS_TYPE.BT_ARROW_VERT ||
							   type == BLOCKS_TYPE.BT_ARROW_RIGHT || type == BLOCKS_TYPE.BT_ARROW_DOWN ||
							   type == BLOCKS_TYPE.BT_ARROW_LEFT || type == BLOCKS_TYPE.BT_ARROW_UP) {
						
						if (mdistance >= 0) {
							BlockPoint point = DefineValues.PosToBlockPoint(hit.collider.gameObject.transform.position);
							
							// These are the arrow and direction pairs that block passage. The
							// block stops on the cell that DirectToForePoint gives for the arrow's
							// cell.
							if ((type == BLOCKS_TYPE.BT_ARROW_HOR && (blockDirection == BLOCKS_DIRECTION.D_TOP || blockDirection == BLOCKS_DIRECTION.D_BOTTOM)) ||
								(type == BLOCKS_TYPE.BT_ARROW_VERT && (blockDirection == BLOCKS_DIRECTION.D_LEFT || blockDirection == BLOCKS_DIRECTION.D_RIGHT)) ||
								(type == BLOCKS_TYPE.BT_ARROW_LEFT && (blockDirection != BLOCKS_DIRECTION.D_LEFT)) ||
								(type == BLOCKS_TYPE.BT_ARROW_DOWN && (blockDirection != BLOCKS_DIRECTION.D_BOTTOM)) ||
								(type == BLOCKS_TYPE.BT_ARROW_RIGHT && (blockDirection != BLOCKS_DIRECTION.D_RIGHT)) ||
							    (type == BLOCKS_TYPE.BT_ARROW_UP && (blockDirection != BLOCKS_DIRECTION.D_TOP))) {
								if (targetPoint != point) {

									targetPoint = point;
									
									point = DefineValues.DirectToForePoint(point, blockDirection);
									
									targetPosition = DefineValues.BlockPointToPos(point);
									currentPosition = transform.position;

									time = 0.0f;
								}
							} else {
								// For a passable arrow, hits[1] counts only if it sits on the cell
								// directly behind the arrow.
								int layer = DefineValues.emptyLayer;
								if (hits.Length > 1) {
									BlockPoint directBehindPoint = DefineValues.DirectToBehindPoint(point, blockDirection);
									BlockPoint hitPoint = DefineValues.PosToBlockPoint(hits[1].collider.gameObject.transform.position);
									if (directBehindPoint.Equals(hitPoint)) {
										layer = hits[1].collider.gameObject.layer;	
									}
								}
								
								if (targetPoint != point || targetType != layer) {

									targetType = layer;
									targetPoint = point;
									
									// A block behind the arrow gives a stop on the fore cell. At
									// distance 0 the block snaps there, because currentPosition
									// equals targetPosition.
									if (targetType == DefineValues.fixedBlockLayer || targetType == DefineValues.swipingBlockLayer) {
										point = DefineValues.DirectToForePoint(point, blockDirection);

										targetPosition = DefineValues.BlockPointToPos(point);
										if (mdistance > 0) {
											currentPosition = transform.position;
										} else {
											currentPosition = targetPosition;
										}

										time = 0.0f;
									} else if (targetType == DefineValues.addBlockLayer) {
										point = DefineValues.DirectToBehindPoint(point, blockDirection);

										targetPosition = DefineValues.BlockPointToPos(point);
										currentPosition = transform.position;

										time = 0.0f;
									} else {
										point = DefineValues.DirectToLastPoint(point, blockDirection);
										targetPosition = DefineValues.BlockPointToPos(point);
										currentPosition = transform.position;

										time = 0.0f;
									}
								}
							}
						}
					}
				} else {
					// A new block facing an ordinary block ahead stops on the fore cell of that
					// block.
					if (mdistance > 0) {
						BlockPoint point = DefineValues.PosToBlockPoint(hit.collider.gameObject.transform.position);
						if (targetPoint != point) {
							
							targetPoint = point;
							
							point = DefineValues.DirectToForePoint(point, blockDirection);
							
							targetPosition = DefineValues.BlockPointToPos(point);

							currentPosition = transform.position;
							
							time = 0.0f;
						}
					} else {
						// At distance 0 the cast is repeated from the block's centre. A hit ahead,
						// or a second hit within one block width, snaps the block at once to the
						// fore cell of the first hit. If that cell also holds a non-trap
						// additional object, the block snaps one cell further.
						hits = Physics2D.RaycastAll(transform.position, DefineValues.DirectToVector2(blockDirection), DefineValues.blockWidth * 4, layerMask);
						bool hit1 = false, hit2 = false;
						if (hits.Length >= 1) {
							hit1 = hits[0].collider != null && hits[0].distance > 0;
						}
						if (hits.Length > 1) {
							hit2 = hits[1].collider != null && hits[1].distance <= DefineValues.blockWidth * 1;	
						}
						if (hit1 || hit2) {
							BlockPoint point = DefineValues.PosToBlockPoint(hits[0].collider.gameObject.transform.position);
							point = DefineValues.DirectToForePoint(point, blockDirection);
							targetPosition = DefineValues.BlockPointToPos(point);
							currentPosition = targetPosition;
							time = 0.0f;

							RaycastHit2D additionalHit = Physics2D.Raycast(currentPosition, Vector2.zero, 0, layerMaskOnlyAdditional);
							if (additionalHit.collider != null) {
								if (DefineValues.TagToBlocksType(additionalHit.collider.gameObject.tag) != BLOCKS_TYPE.BT_TRAP) {
									point = DefineValues.DirectToForePoint(point, blockDirection);
									targetPosition = DefineValues.BlockPointToPos(point);
									currentPosition = targetPosition;
									time = 0.0f;
								}
							}
						}
					}
				}
			} else {
				
				// With nothing ahead, the target is the last cell in the direction of travel.
				BlockPoint point = DefineValues.PosToBlockPoint(transform.position);
				BlockPoint lastPoint = DefineValues.DirectToLastPoint(point, blockDirection);
				
				if (targetPoint != lastPoint) {
					
					targetPoint = lastPoint;
					targetPosition = DefineValues.BlockPointToPos(targetPoint);
					
					currentPosition = transform.position;

					time = 0.0f;
				}
			}
			
			gameObject.transform.position = Vector3.Lerp(currentPosition, targetPosition, time);
			
			step = DefineValues.GetDirectDistanceBetweenPoints(currentPosition, targetPosition, blockDirection);
			
			// This makes a segment last speed*step/fieldWidth seconds. Example: fieldWidth 640,
			// speed 2 and step 320 give one second. A zero step makes the increment infinite,
			// which Lerp clamps, so the block arrives at once.
			time += Time.deltaTime * DefineValues.fieldWidth / (DefineValues.speed * step);

			bool isTarget = DefineValues.ToleranceEqual(transform.position, targetPosition, 3f);
			
			if (isTarget) {
				
				// The z component is dropped here and becomes 0.
				gameObject.transform.position = new Vector3(targetPosition.x, targetPosition.y);
				point = DefineValues.PosToBlockPoint(gameObject.transform.position);
				
				// Arrival inside the field ends every kind of move: the block becomes static, goes
				// to the swiping layer and is announced as stopped.
				if (DefineValues.fieldBounds.Contains(Position)) {
					
					blockState = BLOCKS_STATE.BS_STATIC;
					time = 0;
					targetPoint = new BlockPoint(-1, -1);
					targetType = DefineValues.emptyLayer;
					
					gameObject.layer = DefineValues.swipingBlockLayer;
					
					if (anim) {
						anim.SetTrigger("BlockArrival");
					}
					
					blockDirection = BLOCKS_DIRECTION.D_FIXED;
					
					EventsPull.Instance.PublishBlockStoped(gameObject);
					
				} else if ((this.Position.x < 0 && blockDirection == BLOCKS_DIRECTION.D_LEFT) || //Left.
				   		   (this.Position.x >= DefineValues.blockCountX && blockDirection == BLOCKS_DIRECTION.D_RIGHT) || //Right.
				   		   (this.Position.y < 0 && blockDirection == BLOCKS_DIRECTION.D_BOTTOM) || //Bottom.
				   		   (this.Position.y >= DefineValues.blockCountY && blockDirection == BLOCKS_DIRECTION.D_TOP)) { //Top.
					// A new block or a wrapped block leaving the field is reported away. A swiped
					// block instead restarts from the opposite edge as FREE, so its next exit
					// reports it away.
					if (blockState == BLOCKS_STATE.BS_NEW || blockState == BLOCKS_STATE.BS_FREE) {
						EventsPull.Instance.PublishBlockAway(gameObject);
					} else if (blockState == BLOCKS_STATE.BS_DYNAMIC) {
						this.Position = DefineValues.DirectToStartPoint(blockDirection, this.Position);

						BlockPoint start = this.Position;
						BlockPoint end = DefineValues.DirectToLastPoint(start, blockDirection);
						
						currentPosition = DefineValues.BlockPointToPos(start);
						targetPosition = DefineValues.BlockPointToPos(end);
						
						time = 0;
						
						targetPoint = new BlockPoint(-1, -1);
						targetType = DefineValues.emptyLayer;
						
						blockState = BLOCKS_STATE.BS_FREE;
					}
				} else if (blockState == BLOCKS_STATE.BS_NEW) {
					EventsPull.Instance.PublishBlockAway(gameObject);
				}
			}
		}
	}
	
	//Functions.
	public bool StartNewBlock(BLOCKS_DIRECTION direction, int position) {
		
		// DirectToStartPoint returns (-1,-1) for an entry it rejects. StartNewBlock then returns
		// false without starting the move, and the generator destroys the block.
		this.Position = DefineValues.DirectToStartPoint(direction, position);
		
		if (this.Position.Compare(new BlockPoint(-1, -1))) {
			return false;
		}
		
		// dynamicBlockLayer is outside layerMask, so this block's own casts ignore it while it
		// moves.
		gameObject.layer = DefineValues.dynamicBlockLayer;
		
		if (anim) {
			anim.SetTrigger("BlockFly");
		}
		
		BlockPoint start = this.Position;
		BlockPoint end = DefineValues.DirectToLastPoint(start, direction);
		
		currentPosition = DefineValues.BlockPointToPos(start);
		targetPosition = DefineValues.BlockPointToPos(end);
		
		time = 0;
		
		targetPoint = new BlockPoint(-1, -1);
		targetType = DefineValues.emptyLayer;
		
		blockDirection = direction;
		blockState = BLOCKS_STATE.BS_NEW;
		
		return true;
	}

	public void SwitchOn() {
		StartCoroutine(StartAnim());
	}
	
	private IEnumerator StartAnim() {
		// After a random delay of one to three seconds, the appear animation plays only if the
		// block is still resting.
		yield return new WaitForSeconds(Random.value * 2f + 1);
		if (blockState == BLOCKS_STATE.BS_STATIC) {
			if (anim) {
				anim.SetTrigger("BlockAppear");	
			}
		}
	}
		
	public void SwipeBlock(BLOCKS_DIRECTION direction) {

		gameObject.layer = DefineValues.dynamicBlockLayer;

		if (anim) {
			anim.SetTrigger("BlockFly");
		}

		// The move starts from the centre of the block's current cell, not from its exact
		// transform position.
		BlockPoint point = DefineValues.PosToBlockPoint(gameObject.transform.position);
		BlockPoint lastPoint = DefineValues.DirectToLastPoint(point, direction);
		
		currentPosition = DefineValues.BlockPointToPos(point);
		targetPosition = DefineValues.BlockPointToPos(lastPoint);
		
		time = 0;
		
		targetPoint = new BlockPoint(-1, -1);
		targetType = DefineValues.emptyLayer;
		
		blockDirection = direction;
		blockState = BLOCKS_STATE.BS_DYNAMIC;
		needSound = true;
	}
	
	public void SetSwipingBlockLayer() {
		
		gameObject.layer = DefineValues.swipingBlockLayer;
	}
	
	/// <summary>
	/// This only stops the move and changes the layer. Direction, target and animation are left as
	/// they are.
	/// </summary>
	public void StopBlock() {
		
		blockState = BLOCKS_STATE.BS_STATIC;
		
		gameObject.layer = DefineValues.swipingBlockLayer;
	}
	
	public void OnBomb() {
		
		// IndefiniteBlockLayer is outside layerMask, so a block being destroyed is no longer hit
		// by this class's casts.
		gameObject.layer = DefineValues.IndefiniteBlockLayer;

		if (anim) {
			anim.SetTrigger("BlockDestroyByBomb");
		}
	}
	
	public void OnSaw() {
		
		gameObject.layer = DefineValues.IndefiniteBlockLayer;

		if (anim) {
			anim.SetTrigger("BlockDestroyBySaw");
		}
	}
	
	public void OnDie() {
		
		Destroy(gameObject);
	}
}
