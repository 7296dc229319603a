/*
 * Turns single-finger touches into block swipes or taps, depending on the recognize mode set
 * through EventsPull. In swipe mode, a Began touch raycasts into the swiping-block layer and
 * records the start point. A later Moved touch beyond the drag threshold yields one direction,
 * published either with the hit block or with the raw world point. In touch mode, each Ended touch
 * publishes a tap with the current booster type. canSwipe carries the swipe state between frames.
 */
using UnityEngine;

public class TouchScript:MonoBehaviour
{
	private Vector2 fp; //First touch position
	private Vector2 lp; //Last touch position
	private float dragDistanceSmall;  //minimal distance for a swipe
	private float dragDistanceNormal;  //minimal distance for a swipe
	private float dragDistance;  //minimal distance for a swipe
	
	private bool canSwipe = false;
	private GameObject gObject = null;
	private Vector3 pointNotRecognized = Vector3.zero;
	
	private BLOCKS_DIRECTION bDirection;
	private TOUCH_RECOGNIZE_TYPE touchRecognizeType = TOUCH_RECOGNIZE_TYPE.TRT_EMPTY;
	private BOOSTER_TYPE boosterType = BOOSTER_TYPE.BT_EMPTY;
	
	private BlockPoint bp;
	private int layerMask;
	private float lastSwipeTime = 0.0f;
	
	private int currentLevel;
	
	void Awake() {
		lastSwipeTime = 0;
		
		currentLevel=ELNETROScenario.Instance.CurrentLevel;
		dragDistanceSmall = Screen.width * 0.03f; //dragDistance is 3% width of the screen
		dragDistanceNormal = Screen.width * 0.03f; //dragDistance is 3% width of the screen
		Input.multiTouchEnabled = false;
		canSwipe = false;
		
		pointNotRecognized = Vector3.zero;
		// Bitmask with only the swiping-block layer bit set, so the raycast ignores colliders on
		// other layers.
		layerMask = 1 << DefineValues.swipingBlockLayer;
		touchRecognizeType = TOUCH_RECOGNIZE_TYPE.TRT_EMPTY;
		boosterType = BOOSTER_TYPE.BT_EMPTY;
		
		EventsPull.Instance.SubscibeTouchRecognizeType(OnTouchRecognizeType);
	}
	
	/// <summary>
	/// The booster type is kept when bType is empty, so switching modes without a booster does not
	/// clear the last one.
	/// </summary>
	void OnTouchRecognizeType(TOUCH_RECOGNIZE_TYPE tType, BOOSTER_TYPE bType = BOOSTER_TYPE.BT_EMPTY) {
		touchRecognizeType = tType;
		
		if (bType != BOOSTER_TYPE.BT_EMPTY) {
			boosterType = bType;
		}
	}
	
	void Update() {
		// On levels up to maxLevelToNoSwipe, input is ignored for 0.6 s after each swipe. Because
		// lastSwipeTime starts at 0, this also covers the first 0.6 s after level load.
		if ((touchRecognizeType != TOUCH_RECOGNIZE_TYPE.TRT_EMPTY) && (currentLevel <= DefineValues.maxLevelToNoSwipe && Time.timeSinceLevelLoad - lastSwipeTime < 0.6f)) {
			return;
		}
		
		if ((touchRecognizeType != TOUCH_RECOGNIZE_TYPE.TRT_EMPTY) && (Input.touchCount == 1)) {
			Touch touch = Input.GetTouch(0);
			
			if (touchRecognizeType == TOUCH_RECOGNIZE_TYPE.TRT_SWIPE) {
				if (!canSwipe) {
					if (touch.phase == TouchPhase.Began) {
						fp = touch.position;
						 
						Ray ray = Camera.main.ScreenPointToRay(fp);
						// A zero-direction raycast tests only the touched point itself for a
						// collider.
						RaycastHit2D hit = Physics2D.Raycast(ray.origin,Vector2.zero, float.PositiveInfinity , layerMask);
						
						canSwipe = true;
						// The start point is kept in world space so a swipe over an empty cell can
						// still be reported.
						pointNotRecognized = ray.origin;
						gObject = null;
						
						if (hit.collider != null) { 
							gObject = hit.collider.gameObject;
						}
					}
				} else {
					if (touch.phase == TouchPhase.Moved) {
						lp = touch.position;
						
						if (gObject) {
							bp=DefineValues.PosToBlockPoint(gObject.transform.position);
						} else {
							bp=DefineValues.PosToBlockPoint(pointNotRecognized);
						}
						
						// Inner cells, those off the border rows and columns, use the normal
						// threshold, and border cells use the small one. For example, with a width
						// of 7, x from 1 to 5 counts as inner.
						if (bp.x > 0 && bp.x < DefineValues.blockCountX - 1 && bp.y > 0 && bp.y < DefineValues.blockCountY-1) {
							dragDistance = dragDistanceNormal;
						} else {
							dragDistance = dragDistanceSmall;
						}
						
						// A swipe fires once per touch: clearing canSwipe makes further moves wait
						// for a new Began.
						if (Mathf.Abs(lp.x - fp.x) > dragDistance || Mathf.Abs(lp.y - fp.y) > dragDistance) {
							canSwipe = false;
							
							bDirection = BLOCKS_DIRECTION.D_FIXED;
							// The larger axis wins, and a tie takes the vertical branch. For
							// example, dx 40 and dy -60 give D_BOTTOM.
							if (Mathf.Abs(lp.x - fp.x) > Mathf.Abs(lp.y - fp.y)) {
								if (lp.x > fp.x) {
									bDirection = BLOCKS_DIRECTION.D_RIGHT;
								} else {
									bDirection = BLOCKS_DIRECTION.D_LEFT;
								}
							} else {
								if (lp.y > fp.y) {
									bDirection = BLOCKS_DIRECTION.D_TOP;
								} else {
									bDirection = BLOCKS_DIRECTION.D_BOTTOM;
								}
							}
							
							// This timestamp feeds the cooldown check at the top of Update.
							lastSwipeTime = Time.timeSinceLevelLoad;
							
							if (bDirection != BLOCKS_DIRECTION.D_FIXED) {
								if (gObject) {
									EventsPull.Instance.PublishBlockSwipeRecognized(gObject, bDirection);
								} else {
									EventsPull.Instance.PublishBlockSwipeNotRecognized(pointNotRecognized, bDirection);
								}
							}
						}
					} else if ((touch.phase == TouchPhase.Canceled) || (touch.phase == TouchPhase.Ended)) {
						canSwipe = false;
					}
				}
			}
			
			if (touchRecognizeType == TOUCH_RECOGNIZE_TYPE.TRT_TOUCH) {
				// Drops any half-started swipe while in touch mode.
				canSwipe = false;
				
				if (touch.phase == TouchPhase.Ended) {
					fp = touch.position;
					
					Ray ray = Camera.main.ScreenPointToRay(fp);
					// The tap is sent on release as a world-space point.
					EventsPull.Instance.PublishTapRecognized(ray.origin, boosterType);
				}
			}
		}
	}
}
