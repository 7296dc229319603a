/*
 * Drives the tutorial hint Animator from AnimationEventsPull start events and reports back through
 * the finish event when the clip ends.
 */
using UnityEngine;
using System.Collections;

public class TutorialScript : MonoBehaviour {
	private Animator anim;
	private bool animatorEnabled;
	
	void Awake() {
		anim = gameObject.GetComponent<Animator>();
		animatorEnabled = true;
		if (anim) {
			// Subscribes only if an Animator exists. The relay keeps a single start listener, so
			// this replaces any earlier one.
			AnimationEventsPull.SubscibeTutorialAnimationStart(OnAnimationStart);
		} else {
			ELNETROLog.ShowMessage(MESSAGE_TYPE.MT_ERROR, "Не найден Animator.");
		}
	}
	
	
	private void OnAnimationStart(object obj) {
		if (!anim.enabled) {
			anim.enabled = true;
		}
		
		// Clears every hint bool first so that only the one named by the step ends up true.
		anim.SetBool("move01-01",false);
		anim.SetBool("move01-02",false);
		anim.SetBool("move01-03",false);

		anim.SetBool("move02-01",false);
		anim.SetBool("move02-02",false);
		anim.SetBool("move02-03",false);

		anim.SetBool("move03-01",false);
		anim.SetBool("move03-02",false);
		
		anim.SetBool("fixedBlocks",false);
		
		// A null step means the tutorial is over. The trigger still fires, but the Animator is
		// disabled when the clip finishes.
		Hashtable ht = (Hashtable)obj;
		if (ht != null) {
			string boolNum = (string)ht["boolNum"];	
			anim.SetBool(boolNum,true);
			animatorEnabled = true;
		} else {
			animatorEnabled = false;	
		}
		
		anim.SetTrigger("PlayAnimation");
	}
	
	/// <summary>
	/// Called from an animation event. It unlocks swiping through ELNETROTutorial.
	/// </summary>
	private void OnAnimationFinish() {
		// Disables the Animator only after a null-step playback, so it stops once the final clip
		// ends.
		if (!animatorEnabled) {
			anim.enabled = false;
		}
		AnimationEventsPull.PublishTutorialAnimationFinish(null);
	}
}
