/*
 * Holds scripted tutorial steps and checks player swipes against them. The static constructor
 * builds four tutorials, each a list of Hashtable steps with a position, a direction, an "isfree"
 * flag and an animator bool name, and registers for animation-finish events. Setting tutorialLevel
 * picks a tutorial and starts at step 0. From then on, maySwipe allows only the step's expected
 * move and nextSwipe advances. Every start or advance sets isAnimation and publishes a start
 * event, so swipes stay blocked until the finish event clears the flag.
 */
using System;
using UnityEngine;
using System.Collections;

public static class ELNETROTutorial {
	private static ArrayList tutorialsParams;
	/// <summary>
	/// Index into tutorialsParams, or -1 when the current level has no tutorial.
	/// </summary>
	private static int tutorialNum;
	/// <summary>
	/// Index of the current step inside the tutorial. -1 means no step is active, either because no
	/// tutorial is set or because its last step is done.
	/// </summary>
	private static int swipingStep;
	/// <summary>
	/// True while a hint animation plays. It blocks maySwipe until OnAnimationFinish resets it.
	/// </summary>
	private static bool isAnimation;
	
	static ELNETROTutorial() {
		tutorialsParams = new ArrayList();
		{
			ArrayList steps = new ArrayList();
			
			Hashtable step = new Hashtable();
			// With isfree 1, any swipe passes for that step; with 0, only this exact position and
			// direction pass.
			step.Add("isfree",0);
			step.Add("position",new BlockPoint(4,3));
			step.Add("direction",BLOCKS_DIRECTION.D_BOTTOM);
			step.Add("boolNum","move01-01");
			steps.Add(step);
			
			step = new Hashtable();
			step.Add("isfree",0);
			step.Add("position",new BlockPoint(4,5));
			step.Add("direction",BLOCKS_DIRECTION.D_RIGHT);
			step.Add("boolNum","move01-02");
			steps.Add(step);
			
			step = new Hashtable();
			step.Add("isfree",1);
			step.Add("boolNum","move01-03");
			step.Add("position",new BlockPoint(4,5));
			step.Add("direction",BLOCKS_DIRECTION.D_RIGHT);
			steps.Add(step);

			tutorialsParams.Add(steps);
		}
		
		{
			ArrayList steps = new ArrayList();
			
			Hashtable step = new Hashtable();
			step.Add("isfree",0);
			step.Add("position",new BlockPoint(4,3));
			step.Add("direction",BLOCKS_DIRECTION.D_BOTTOM);
			step.Add("boolNum","move02-01");
			steps.Add(step);
			
			step = new Hashtable();
			step.Add("isfree",0);
			step.Add("position",new BlockPoint(3,3));
			step.Add("direction",BLOCKS_DIRECTION.D_RIGHT);
			step.Add("boolNum","move02-02");
			steps.Add(step);
			
			step = new Hashtable();
			step.Add("isfree",0);
			step.Add("position",new BlockPoint(3,4));
			step.Add("direction",BLOCKS_DIRECTION.D_BOTTOM);
			step.Add("boolNum","move02-03");
			steps.Add(step);
			
			tutorialsParams.Add(steps);
		}

		{
			ArrayList steps = new ArrayList();
			
			Hashtable step = new Hashtable();
			step.Add("isfree",0);
			step.Add("position",new BlockPoint(2,4));
			step.Add("direction",BLOCKS_DIRECTION.D_LEFT);
			step.Add("boolNum","move03-01");
			steps.Add(step);
			
			step = new Hashtable();
			step.Add("isfree",0);
			step.Add("position",new BlockPoint(5,2));
			step.Add("direction",BLOCKS_DIRECTION.D_RIGHT);
			step.Add("boolNum","move03-02");
			steps.Add(step);
			
			tutorialsParams.Add(steps);
		}
		
		{
			ArrayList steps = new ArrayList();
			
			Hashtable step = new Hashtable();
			step.Add("isfree",1);
			step.Add("boolNum","fixedBlocks");
			step.Add("position",new BlockPoint(4,5));
			step.Add("direction",BLOCKS_DIRECTION.D_RIGHT);
			steps.Add(step);
			
			tutorialsParams.Add(steps);
		}
		
		
		tutorialNum = -1;
		swipingStep = -1;
		
		// The relay keeps a single callback, so any later SubscibeTutorialAnimationFinish call
		// would disconnect this handler and leave isAnimation stuck at true.
		AnimationEventsPull.SubscibeTutorialAnimationFinish(OnAnimationFinish);
	}
	
	private static Hashtable getCurrSwipeParams() {
		//swipingStep может равняться -1
		if ((tutorialNum == -1) || (swipingStep == -1)){
			return null;
		}
		
		ArrayList steps = tutorialsParams[tutorialNum] as ArrayList;
		return steps[swipingStep] as Hashtable;
	}
	
	/// <summary>
	/// Maps level numbers to tutorials as 0→0, 1→1, 3→2 and 15→3. Any other level clears both
	/// indices, so isTutorialLevel becomes false; that branch leaves isAnimation unchanged.
	/// </summary>
	public static int tutorialLevel {
		set{
			if (value == 0) {
				tutorialNum = 0;
				swipingStep = 0;
				isAnimation = true;
				AnimationEventsPull.PublishTutorialAnimationStart(getCurrSwipeParams());
			} else if (value == 1) {
				tutorialNum = 1;
				swipingStep = 0;
				isAnimation = true;
				AnimationEventsPull.PublishTutorialAnimationStart(getCurrSwipeParams());
			} else if (value == 3) {
				tutorialNum = 2;
				swipingStep = 0;
				isAnimation = true;
				AnimationEventsPull.PublishTutorialAnimationStart(getCurrSwipeParams());
			} else if (value == 15) {
				tutorialNum = 3;
				swipingStep = 0;
				isAnimation = true;
				AnimationEventsPull.PublishTutorialAnimationStart(getCurrSwipeParams());
			} else {
				tutorialNum = -1;
				swipingStep = -1;
			}
		}
	}
	
	public static bool isTutorialLevel {
		get{
			if (tutorialNum == -1) {
				return false;
			} else {
				return true;
			}
		}
	}
	
	//ход может быть выполнен
	public static bool maySwipe(BlockPoint pos, BLOCKS_DIRECTION dir) {
		if (isAnimation) {
			return false;
		}
		if (tutorialNum == -1) {
			return false;
		}
		
		// Once a tutorial's steps are done (swipingStep is -1), the player swipes freely as long
		// as no animation is playing.
		if (swipingStep == -1) {
			return true;
		}

		
		
		Hashtable step = getCurrSwipeParams();
		
		// The value was stored as a boxed int, so this unboxing cast must be exactly int.
		int isfree = (int)step["isfree"];
		if (isfree == 1) {
			return true;
		}
		
		BlockPoint bp = (BlockPoint)step["position"];
		BLOCKS_DIRECTION direction = (BLOCKS_DIRECTION)step["direction"];

		// For example, in tutorial 0, step 0 accepts only a bottom swipe on block (4,3).
		if ( (pos == bp) && (dir == direction)) {
			return true;
		} else {
			return false;
		}
	}
	
	/// <summary>
	/// Returns true only when the step just completed was the last one; swipingStep then becomes -1
	/// and a null start event is published. For example, tutorial 2 has two steps: the first call
	/// moves 0→1 and returns false, the second moves 1→2, which is ≥ 2, so the index becomes -1 and
	/// the call returns true.
	/// </summary>
	public static bool nextSwipe() {
		if ((tutorialNum == -1) || (swipingStep == -1)) {
			return false;
		}
		
		ArrayList steps = tutorialsParams[tutorialNum] as ArrayList;
		swipingStep++;
		if (swipingStep >= steps.Count) {
			swipingStep = -1;
			isAnimation = true;
			AnimationEventsPull.PublishTutorialAnimationStart(getCurrSwipeParams());
			return true;
		}
		
		isAnimation = true;
		AnimationEventsPull.PublishTutorialAnimationStart(getCurrSwipeParams());
		return false;
	}
	
	/// <summary>
	/// The payload is ignored, so any finish event unlocks swiping.
	/// </summary>
	private static void OnAnimationFinish(object obj) {
		isAnimation = false;
	}
}
